/*
 * Holds one shared text-to-speech client that speaks voice-guide text and keeps the ViewManager
 * hide timer from firing while speech plays. The client is created on first access in ScreenReader
 * mode, and its handlers stop the hide timer when playback starts. They reset the timer once an
 * utterance completes or is cancelled, but only when the timer is stopped. PlayVoiceGuide checks
 * the TTS setting, then Run brings the client to Ready by preparing it or stopping current speech,
 * polls for up to ten seconds, and queues and plays the text. The static builders produce the
 * comma-separated phrases that callers pass in.
 */
using System;
using System.Linq;
using System.Text;
using System.Threading.Tasks;
using Tizen.Uix.Tts;
using Tizen.TV.Service.IoTPlayer;
using System.Diagnostics;
using System.Runtime.CompilerServices;
using Com.Quavilor.TV.NotificationApp.Views;

namespace Com.Quavilor.TV.NotificationApp.Voice
{
    class TtsHelper
    {
        private TtsClient client = null;
        /// <summary>
        /// Holds the previous state reported by the last StateChanged event.
        /// </summary>
        private State previousState;
        /// <summary>
        /// True from UtteranceStarted until UtteranceCompleted; it tells a cancelled utterance
        /// apart from a cancel that came before any speech started.
        /// </summary>
        private bool isUttPlaying = false;

        private static TtsHelper instance = new TtsHelper();
        internal static TtsHelper Instance
        {
            get { return instance; }
        }


        private TtsClient Client
        {
            get
            {
                // If the constructor throws, client stays null and the next access tries again; if
                // Prepare throws, the client is kept unprepared and Run prepares it later.
                if (client == null)
                {
                    // This only warns; the client is still created when the setting is off.
                    if (!SystemConfig.IsTTSON)
                    {
                        NotiLogger.Warn("the VoiceGuide option is not enabled.");
                    }
                    try
                    {
                        client = new TtsClient();
                        client.CurrentMode = Mode.ScreenReader;

                        client.StateChanged += OnVoiceGuideStateChanged;
                        client.UtteranceStarted += OnUtteranceStarted;
                        client.UtteranceCompleted += OnUtteranceCompleted;

                        // Ready is reached later through StateChanged, which is why Run waits for
                        // it.
                        client.Prepare();
                        
                    }
                    catch (Exception error)
                    {
                        NotiLogger.Error(error.Message);
                    }   
                }

                return client;
            }
            set
            {
                client = value;
            }
        }

        private void OnUtteranceStarted(object sender, UtteranceEventArgs e)
        {
            isUttPlaying = true;
            NotiLogger.Info("Start");
            // Keeps the view from being hidden while speech is playing.
            ViewManager.Instance.HideTimer.Stop();
        }

        private void OnUtteranceCompleted(object sender, UtteranceEventArgs e)
        {
            NotiLogger.Info("Completed");
            isUttPlaying = false;
            // Only a stopped timer is reset, so a timer that is already running is left alone.
            if (ViewManager.Instance.HideTimer.State == ViewManager.ViewHideTimer.TimerState.Stop)
            {
                ViewManager.Instance.HideTimer.Reset();
            }
        }

        private void OnVoiceGuideStateChanged(object sender, StateChangedEventArgs e)
        {      
            NotiLogger.Info($"Current : {e.Current} Prev : {e.Previous }");

            previousState = e.Previous;
            if ((State)e.Current == State.Playing)
            {
                ViewManager.Instance.HideTimer.Stop();
            }
            else if ((State)e.Current == State.Ready && (State)e.Previous == State.Playing)
            {
                // A move from Playing to Ready without a completion event counts as a cancel; if
                // an utterance had started, the timer is reset as it would be on completion.
                NotiLogger.Info("VoiceGuide was canceled");
                if (isUttPlaying)
                {
                    if (ViewManager.Instance.HideTimer.State == ViewManager.ViewHideTimer.TimerState.Stop)
                    {
                        ViewManager.Instance.HideTimer.Reset();
                    }      
                }
            }
        }

        ~TtsHelper()
        {
            if (client != null)
            {
                // Unprepare is skipped in Created and Unavailable, the states in which the client
                // was never prepared or cannot be used.
                if (client.CurrentState != State.Created && client.CurrentState != State.Unavailable)
                {
                    NotiLogger.Debug("client.CurrentState: " + client.CurrentState);
                    client.Unprepare();
                }
                client.Dispose();
                client = null;
            }
        }

        /// <summary>
        /// Callers cannot await this method; failures inside Run are caught and logged there.
        /// </summary>
        public async void PlayVoiceGuide(string toSpeak)
        {
            if (!SystemConfig.IsTTSON)
            {
                NotiLogger.Debug("ttsOn is false do nothing");
                return;
            }

            if (toSpeak == null || toSpeak == "")
            {
                // A null or empty string becomes a single space so that AddText always gets some
                // text.
                toSpeak = " ";
            }

            await Run(toSpeak);
        }

        /// <summary>
        /// For title "Update", description "Ready" and progress 30 of 60, this gives
        /// ",Update,Ready,50%,&lt;please wait&gt;," plus the focused button and button word when
        /// the index is valid.
        /// </summary>
        internal static string BuildVoiceText(Models.NotificationInfo info, int focusedButtonIndex = 0)
        {
            if (info == null)
            {
                return string.Empty;
            }

            StringBuilder digestedMessage = new StringBuilder(",");
            digestedMessage.Append(info.TitleText).Append(",").Append(info.DescriptionText).Append(",");
            if (info.BannerType == Models.BannerViewType.Progress)
            {
                digestedMessage.Append((double)info.CurrentProgressValue / (double)info.MaxProgressValue * 100).Append("%,")
                    .Append(NotificationAppTextResources.Resources.COM_SID_PLEASE_WAIT_DOT_KR_MEDIA).Append(",");
            }
            // concatenate focused button text and button type explicitly
            if (info.ButtonNum > 0 && focusedButtonIndex >= 0 && focusedButtonIndex < info.ButtonNum)
            {
                // An index outside 0 to ButtonNum-1 leaves out the button part entirely.
                digestedMessage.Append(info.GetButtonText(focusedButtonIndex)).Append(",")
                    .Append(NotificationAppTextResources.Resources.TV_SID_BUTTON).Append(",");
            }
            return digestedMessage.ToString();
        }

        public string BuildVoiceGuideSelectionText(string targetText, bool isChecked)
        {
            // For example "Wi-Fi" and true give "Wi-Fi, " followed by the localized checked word.
            return targetText + ", " + (isChecked ? NotificationAppTextResources.Resources.COM_TV_SID_CHECKED : NotificationAppTextResources.Resources.COM_TV_SID_UNCHECKED_KR_UN);
        }

        /// <summary>
        /// play TTS {contents}
        /// waits for the client to become ready before playing.
        /// </summary>
        /// <param name="contents">string for play</param>
        private async Task Run(string contents)
        {
            try
            {
                NotiLogger.Info(contents);
                NotiLogger.Info("currentState: " + Client.CurrentState.ToString());
                var currentState = Client.CurrentState;
                // Created needs Prepare, and Playing or Paused is stopped so the new text replaces
                // the current speech; Ready needs no action.
                switch (currentState)
                {
                    case State.Created:
                        Client.Prepare();
                        break;
                    case State.Playing:
                    case State.Paused:
                        Client.Stop();
                        break;
                }

                if (Client.CurrentState != State.Ready)
                {
                    // Allows up to ten one-second polls for Ready.
                    await WaitFlag(10);
                }

                if (Client.CurrentState == State.Ready)
                {
                    // A null language and zero voice type and speed ask for the client's defaults.
                    Client.AddText(contents, null, 0, 0);
                    Client.Play();
                }
                else
                {
                    // Gives up silently when Ready was not reached in time.
                    NotiLogger.Debug("tts is not played in current state: " + Client.CurrentState);
                }
            }
            catch (Exception e)
            {
                NotiLogger.Error(e.Message);
            }
        }

        /// <summary>
        /// The first check happens only after a one-second delay, so it returns after one to
        /// `times` seconds, as soon as Ready is seen or the count reaches `times`.
        /// </summary>
        private async Task WaitFlag(int times)
        {
            int count = 0;
            while (true)
            {
                NotiLogger.Debug("Wait currentState: " + Client.CurrentState.ToString() + " /count: " + count.ToString());
                await Task.Delay(1000);
                count++;
                if (Client.CurrentState == State.Ready || count == times)
                {
                    if (Client.CurrentState != State.Ready)
                    {
                        NotiLogger.Debug("count : " + times.ToString() + "   expired");
                    }
                    return;
                }
            }
        }
    }
}
