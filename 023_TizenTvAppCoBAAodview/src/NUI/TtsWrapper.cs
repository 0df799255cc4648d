/*
 * Wraps a lazily created Tizen TtsClient in a process-wide singleton that speaks text on request.
 * Play drops requests when the view controller is absent or has TTS disabled, or when the config
 * flag is off. It joins Front and Back fragments into one utterance and holds a lone Back for 500
 * ms before speaking it alone. On first use it waits for an Lwipc event, then creates and prepares
 * the client in screen-reader mode. Run stops any current speech, waits up to about ten seconds
 * for the Ready state, then adds and plays the text.
 */
using System;
using System.Threading.Tasks;
using Tizen.NUI;
using Tizen.TV.Service.CoBA.Common;
using Tizen.TV.System.Framework.Lwipc;
using Tizen.Uix.Tts;

namespace Tizen.Tv.App.CoBA.Aodview.NUI
{
    public class TtsWrapper
    {
        private Tizen.Uix.Tts.TtsClient client = null;
        private Timer waitFrontContentTimer = null;

        static readonly TtsWrapper instance = new TtsWrapper();
        /// <summary>
        /// Fragments are held here until their partner arrives. Both are cleared whenever something
        /// is spoken.
        /// </summary>
        private string frontContent = null;
        private string backContent = null;

        TtsWrapper()
        {
            // This timer is started only when a Back fragment arrives with no Front; its tick
            // speaks that Back fragment on its own.
            waitFrontContentTimer = new Timer(500);
            waitFrontContentTimer.Tick += WaitFrontContentTimerTick;
        }

        ~TtsWrapper()
        {
            if (client != null)
            {
                // Unprepare is skipped in the Created and Unavailable states; Dispose runs
                // whenever a client exists.
                if (client.CurrentState != Tizen.Uix.Tts.State.Created &&
                    client.CurrentState != Tizen.Uix.Tts.State.Unavailable)
                {
                    FSLogger.Debug("client.CurrentState: " + client.CurrentState.ToString());
                    client.Unprepare();
                }
                client.Dispose();
                client = null;
            }
        }

        public static TtsWrapper GetInstance()
        {
            return instance;
        }

        public bool FlagEnable()
        {
            FSConfigAdapter.GetInstance().GetConfigBool(FSConfigAdapter.BoolKey.CobaTTsOn, out bool isEnable);
            return isEnable;
        }
        /// <summary>
        /// Front and Back mark halves of one utterance that Play joins as "front, back"; Total is
        /// spoken at once.
        /// </summary>
        public enum ContentPosition
        {
            Front,
            Back,
            Total
        }

        public async void Play(string contents, ContentPosition position = ContentPosition.Total)
        {
            // If ViewController resolves to null, this counts as TTS disabled.
            if (!(Singleton.Resolve<ViewController>()?.TtsEnabled ?? false))
            {
                FSLogger.Debug("daldatra isn't focused, no need play tts");
                return;
            }
            if (!FlagEnable())
            {
                FSLogger.Debug("ttsOn is false do nothing");
                return;
            }

            // Null or empty input becomes a single space, so there is still text to add.
            if (contents == null || contents == "")
            {
                contents = " ";
            }
            FSLogger.Debug("contents: " + contents);

            if (position == ContentPosition.Front)
            {
                // A lone Front is stored without starting the timer, so it is spoken only once a
                // Back arrives. A later Front overwrites it.
                if (backContent == null)
                {
                    FSLogger.Debug("Wait back content, current content is " + contents);
                    frontContent = contents;
                    return;
                }
                contents += ", " + backContent;
            }
            else if (position == ContentPosition.Back)
            {
                // When a Back is already pending, the new Back is spoken as given, and the older
                // one is discarded by the reset below.
                if (backContent == null)
                {
                    if (frontContent == null)
                    {
                        FSLogger.Debug("Wait front content, current content is " + contents);
                        backContent = contents;
                        waitFrontContentTimer.Start();
                        return;
                    }
                    // Example: with Front "Movies" stored, a Back of "3 items" yields "Movies, 3
                    // items".
                    contents = frontContent + ", " + contents;
                }
            }
            else
            {
                FSLogger.Debug("Current call plays total content = " + contents);
            }

            // The reset also covers the timer's own Total call, so the held Back is not replayed.
            frontContent = null;
            backContent = null;
            waitFrontContentTimer.Stop();

            if (client == null)
            {
                using (new CheckTime("CT:Wait dbus_launch_user ready"))
                {
                    var ret = Lwipc.WaitEvent("/tmp/dbus_launch_user", 10000);
                    // A result of 258 is treated as the wait failing, and speech is skipped.
                    if (ret == 258)
                    {
                        FSLogger.Error("/tmp/dbus_launch_user is not ready");
                        return;
                    }
                }

                try
                {
                    // If construction succeeds but Prepare throws, client stays assigned, and Run
                    // calls Prepare again while the state is still Created. If construction
                    // throws, client stays null, Run waits out its polling, and the next Play
                    // tries to create the client again.
                    client = new Tizen.Uix.Tts.TtsClient();
                    client.CurrentMode = Mode.ScreenReader;
                    client.Prepare();
                }
                catch (InvalidOperationException e)
                {
                    if (e.Message == "AudioPolicyBlocked")
                    {
                        FSLogger.Error("AudioPolicyBlocked do nothing");
                    }
                    else
                    {
                        FSLogger.Exception(e);
                    }
                }
                catch (Exception e)
                {
                    FSLogger.Exception(e);
                }
            }

            // Play is async void, so callers return before speech starts.
            await Run(contents);
        }

        private async Task Run(string contents)
        {
            try
            {
                FSLogger.Debug("Contents : " + contents);
                FSLogger.Debug("currentState: " + client?.CurrentState);
                State? currentState = client?.CurrentState;
                switch (currentState)
                {
                    case State.Created:
                        client.Prepare();
                        break;
                    // Stopping current speech lets the new text replace it instead of queueing
                    // behind it.
                    case State.Paused:
                    case State.Playing:
                        client.Stop();
                        break;
                    default:
                        break;
                }
                currentState = null;

                // After Stop or Prepare the state may not yet be Ready, so it is polled.
                if (client?.CurrentState != State.Ready)
                {
                    await WaitFlag(10);
                }

                if (client?.CurrentState == State.Ready)
                {
                    client.AddText(contents, null, 0, 0);
                    client.Play();
                }
                else
                {
                    FSLogger.Debug("tts is not played current state: " + client?.CurrentState);
                }
            }
            catch (InvalidOperationException e)
            {
                if (e.Message == "AudioPolicyBlocked")
                {
                    FSLogger.Error("AudioPolicyBlocked do nothing");
                }
                else
                {
                    FSLogger.Exception(e);
                }
            }
            catch (Exception e)
            {
                FSLogger.Exception(e);
            }
        }

        private async Task WaitFlag(int times)
        {
            // Polls once per second. The times argument must be positive; otherwise count never
            // equals it and the loop ends only on Ready. With times 10, the wait lasts at most
            // about ten seconds.
            int count = 0;
            while (true)
            {
                FSLogger.Debug("Wait currentState: " + client?.CurrentState + " /count: " + count);
                await Task.Delay(1000);

                count++;

                if (client?.CurrentState == State.Ready)
                {
                    break;
                }

                if (count == times)
                {
                    FSLogger.Debug("count : " + times + "   expired");
                    break;
                }
            }
        }

        private bool WaitFrontContentTimerTick(object o, EventArgs args)
        {
            // Speaks the held Back fragment alone. Play clears both fragments and stops this
            // timer, and returning false also keeps it from repeating.
            Play(backContent, ContentPosition.Total);
            return false;
        }
    }
}
