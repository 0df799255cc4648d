/*
 * Speaks text through a Tizen TTS client, and only while the accessibility TTS setting in vconf is
 * on. The constructor creates the client and watches that setting. Init runs when it is called or
 * when the setting turns on. It sets screen-reader mode, hooks the state and error events, and
 * prepares the client. Play checks the setting and the init flag, then Run either appends text,
 * plays at once when the client is Ready, or keeps the text until TtsStateChanged sees Ready. Text
 * is cut to maxTextSize. Deinitialize unhooks everything and disposes the client.
 */
using System;

using tas = System.Threading.Tasks;
using Tizen.Uix.Tts;
using Tizen.TV.System;

namespace Tizen.TV.Service.SAF
{
    public class TtsWrapper
    {
        /// <summary>
        /// Shared instance created by the static initializer; the constructor is public, so each
        /// extra instance would create its own client and subscription.
        /// </summary>
        static readonly TtsWrapper instance = new TtsWrapper();

        public static TtsWrapper GetInstance() { return instance; }

        /// <summary>
        /// Stays null if construction throws and is set to null by Deinitialize; every method that
        /// uses it checks for null first.
        /// </summary>
        private TtsClient client = null;
        /// <summary>
        /// Text waiting for the Ready state; a later Run overwrites it, and TtsStateChanged plays
        /// it and clears it.
        /// </summary>
        private String strNeedRead = null;
        /// <summary>
        /// 1900 also serves as a marker: getMaxText asks the client for its real limit only while
        /// the value still equals 1900.
        /// </summary>
        private UInt32 maxTextSize = 1900;
        /// <summary>
        /// Set only by Init, after Prepare; Play and Stop do nothing until it is true.
        /// </summary>
        private bool bTtsInit = false;

        public TtsWrapper()
        {
            SAFLogger.Log("new TtsClient start");
            try
            {
                client = new TtsClient();
            }
            catch (Exception e)
            {
                SAFLogger.Log("new TtsClient error" + e);
            }
            SAFLogger.Log("new TtsClient end");
            // Deinitialize removes this same callback.
            Vconf.NotifyKeyChanged("db/setting/accessibility/tts", ttsChangedCallBack, IntPtr.Zero);
        }

        /// <summary>
        /// Returns 1900 until getMaxText has run once while the client was Ready.
        /// </summary>
        public UInt32 GetMaxTextSize()
        {
            return maxTextSize;
        }

        public void Init()
        {
            SAFLogger.Log("@lmoreau, init in~");
            if (client == null)
            {
                SAFLogger.Log("tts client null");
                return;
            }
            bool ifTtsOn = isTtsOn();
            // The bTtsInit check stops a second call from attaching the event handlers twice.
            if (ifTtsOn == false || bTtsInit == true)
            {
                SAFLogger.Log("Tts is off");
                return;
            }
            client.CurrentMode = Mode.ScreenReader;
            client.StateChanged += TtsStateChanged;
            client.ErrorOccurred += ErrorOccuredChanged;

            // The client reaches Ready through StateChanged, so text asked for before then waits
            // in strNeedRead.
            client.Prepare();
            bTtsInit = true;
            SAFLogger.Log("init out");
        }

        private void ttsChangedCallBack(IntPtr node, IntPtr userData)
        {
            SAFLogger.Log("tts value changed");
            bool ttsIsOn = false;
            Vconf.GetBool("db/setting/accessibility/tts", out ttsIsOn);
            // Only an off-to-on change before init does anything; turning the setting off does not
            // deinitialize the client.
            if (ttsIsOn == true && bTtsInit == false)
            {
                Init();
                bTtsInit = true;
            }
        }

        private String getMaxText(String srcStr)
        {
            SAFLogger.Log("");
            if (client == null)
            {
                SAFLogger.Log("tts client null");
                return "";
            }
            // The client's limit can only be read in Ready, so it is fetched here once and then
            // cached in maxTextSize.
            if (client.CurrentState == State.Ready && maxTextSize == 1900)
            {
                maxTextSize = client.MaxTextSize;
            }

            // For example, a 2500-character string with a limit of 1900 comes back as its first
            // 1900 characters.
            if (srcStr.Length > maxTextSize)
            {
                srcStr = srcStr.Substring(0, Convert.ToInt32(maxTextSize));
            }

            SAFLogger.Log("src string length = " + srcStr.Length);

            return srcStr;
        }

        public void Deinitialize()
        {
            SAFLogger.Log("Deinitialize func in");
            // The unsubscribe happens before the early return, so the callback is removed even
            // when TTS is off.
            Vconf.IgnoreKeyChanged("db/setting/accessibility/tts", ttsChangedCallBack);
            bool ifTtsOn = isTtsOn();
            if (ifTtsOn == false || bTtsInit == false)
            {
                SAFLogger.Log("Tts is off");
                return;
            }
            if (client != null)
            {
                client.StateChanged -= TtsStateChanged;
                client.ErrorOccurred -= ErrorOccuredChanged;

                // Stopping a Playing or Paused client returns it to Ready so it can be unprepared;
                // the next check covers a client that was already Ready.
                if (client.CurrentState == State.Playing || client.CurrentState == State.Paused)
                {
                    client.Stop();
                    client.Unprepare();
                }

                if (client.CurrentState == State.Ready)
                    client.Unprepare();

                client.Dispose();
                client = null;
            }
        }

        private bool isTtsOn()
        {
            bool ttsOn = false;
            Vconf.GetBool("db/setting/accessibility/tts", out ttsOn);
            return ttsOn;
        }

        public void Stop()
        {
            if (client == null)
            {
                SAFLogger.Log("tts client null");
                return;
            }
            bool ifTtsOn = isTtsOn();
            if (ifTtsOn == false || bTtsInit == false)
            {
                SAFLogger.Log("ttsOn is turn off, do not play tts voice, return");
                return;
            }
            // Only the Playing state is stopped; a Paused client is left as it is.
            if (client.CurrentState == State.Playing)
            {
                SAFLogger.Log("stop playing tts");
                client.Stop();
                SAFLogger.Log("current state = " + client.CurrentState);
            }
            else
            {
                SAFLogger.Log("tts is not playing");
            }
        }

        public void Play(string contents, bool ifContinue = false)
        {
            // Empty input returns before the setting is read.
            if (String.IsNullOrEmpty(contents))
            {
                SAFLogger.Log("tts text is null or empty, return");
                return;
            }
            SAFLogger.Log(" contents.length:" + contents.Length);
            bool flag = isTtsOn();
            if (flag == false || bTtsInit == false)
            {
                SAFLogger.Log("ttsOn is turn off, do not play tts voice, return");
                return;
            }
            Run(contents, ifContinue);
        }

        private void Run(string contents, bool ifContinue = false)
        {
            if (client == null)
            {
                SAFLogger.Log("tts client null");
                return;
            }
            SAFLogger.Log("Contents.length : " + contents.Length + ",Contents : " + contents);
            SAFLogger.Log("currentState: " + client.CurrentState);
            // The switch tries to bring the client to Ready; the check after it then decides
            // whether to play now or defer.
            switch (client.CurrentState)
            {
                case State.Created: //or state = unprepared;just do it,need to check result;
                    // Prepare finishes through StateChanged; if the state is not yet Ready below,
                    // the text is stored for TtsStateChanged.
                    client.Prepare();
                    break;
                case State.Playing: //playing the content;just stop it and play the others.
                    SAFLogger.Log("ifContinue22222:" + ifContinue);
                    // With ifContinue true, the text is queued behind the speech already playing
                    // without interrupting it; with false, the speech stops and this text plays
                    // alone.
                    if (ifContinue == false)
                    {
                        client.Stop();
                    }
                    else
                    {
                        SAFLogger.Log("");
                        contents = getMaxText(contents);
                        client.AddText(contents, null, 0, 0);
                        return;
                    }
                    break;
                case State.Paused:  //paused the content,need to stop it.
                    client.Stop();
                    break;
            }

            SAFLogger.Log("current state = " + client.CurrentState);
            // Any state other than Ready stores contents, replacing any earlier pending text, so
            // only the latest request is read.
            if (client.CurrentState == State.Ready) //ready to play, just play it.
            {
                contents = getMaxText(contents);
                client.AddText(contents, null, 0, 0);
                client.Play();
            }
            else
            {
                SAFLogger.Log("CurrentState is not ready, need to wait state==ready");
                strNeedRead = contents;
            }
        }

        private void TtsStateChanged(object sender, StateChangedEventArgs e)
        {
            if (client == null)
            {
                SAFLogger.Log("tts client null");
                return;
            }
            SAFLogger.Log(("State Changed, Previous State: " + e.Previous + " /Current State: " + e.Current));
            // Each move into Ready plays the pending text once; clearing it stops a later Ready
            // from reading it again.
            if (client.CurrentState == State.Ready)
            {
                if (!string.IsNullOrEmpty(strNeedRead))
                {
                    strNeedRead = getMaxText(strNeedRead);
                    client.AddText(strNeedRead, null, 0, 0);
                    strNeedRead = null;
                    client.Play();
                }
            }
            else
            {
                SAFLogger.Log("");
            }
        }

        private void ErrorOccuredChanged(object sender, ErrorOccurredEventArgs e)
        {
            // Errors are only logged; the state and the pending text are left unchanged.
            SAFLogger.Log("error occurred, and error=" + e.ErrorMessage);
        }
    }
}
