/*
 * Speaks text through the platform text-to-speech client, which is held in one shared instance.
 * Play first checks the TTS_ON setting, then joins a front piece and a back piece into one
 * utterance. A back piece that arrives alone waits 500 ms for a front piece; if none comes, the
 * timer tick speaks it by itself. The speech client is created on first use, once the user bus
 * launch event has been signalled. Run then brings the client to the Ready state, waiting up to
 * ten seconds, before it queues the text and plays it, and failures are logged rather than thrown
 * to the caller.
 */
using System;
using System.Runtime.ExceptionServices;
using System.Threading.Tasks;
using Tizen.Uix.Tts;
using Timer = Tizen.NUI.Timer;
using Tizen.TV.Service.CoBA.Common;

namespace Tizen.TV.Service.VIV.Voice
{
    public class TtsWrapper
    {
        /// <summary>
        /// Tells Play which half of a combined utterance a call carries; Total means the text is
        /// spoken exactly as given.
        /// </summary>
        public enum ContentPosition
        {
            Front,
            Back,
            Total
        }

        /// <summary>
        /// Created once when the type is initialised and returned by GetInstance; the private
        /// constructor keeps other code from making another.
        /// </summary>
        private readonly static TtsWrapper instance = new TtsWrapper();

        private TtsClient client = null;
        /// <summary>
        /// Waits 500 ms for a front piece after a lone back piece; its tick handler returns false,
        /// so the timer fires once and then stops.
        /// </summary>
        private Timer waitFrontContentTimer = null;

        /// <summary>
        /// Holds the pending halves; both are cleared before anything is spoken, so a stored piece
        /// is never spoken twice as part of a pair.
        /// </summary>
        private string frontContent = null;
        private string backContent = null;

        private TtsWrapper()
        {
            waitFrontContentTimer = new Timer(500);
            waitFrontContentTimer.Tick += WaitFrontContentTimerTick;
        }

        /// <summary>
        /// On finalisation, a client that is past Created and is not Unavailable is unprepared
        /// first and then disposed.
        /// </summary>
        ~TtsWrapper()
        {
            if (client != null)
            {
                if (client.CurrentState != State.Created && client.CurrentState != State.Unavailable)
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
            bool isOn;
            FSConfigAdapter.GetInstance().GetConfigBool(FSConfigAdapter.BoolKey.TTS_ON, out isOn);

            return isOn;
        }

        /// <summary>
        /// This is async void, so callers cannot await it; Run catches its own exceptions.
        /// </summary>
        public async void Play(string contents, ContentPosition position = ContentPosition.Total)
        {
            if (FlagEnable() == false)
            {
                FSLogger.Debug("ttsOn is false do nothing");
                return;
            }

            // Null or empty text becomes a single space, so the request still reaches the client.
            if (contents == null || contents == "")
            {
                contents = " ";
            }
            FSLogger.Debug("contents: " + contents);
            
            if (position == ContentPosition.Front)
            {
                // A front piece with no back piece pending is stored without starting the timer,
                // so it waits for the next Back call; for example, Front "A" then Back "B" speaks
                // "A, B".
                if (backContent == null)
                {
                    FSLogger.Debug("Wait back content, current content is " + contents);
                    frontContent = contents;
                    return;
                }
                else
                {
                    // The back piece came first and its timer is running, so the pair is still
                    // spoken in the order front, back.
                    contents += ", " + backContent;
                }
            }
            else if (position == ContentPosition.Back)
            {
                // If a back piece is already pending, this one falls through and is spoken alone
                // in place of the pending one.
                if (backContent == null)
                {
                    if (frontContent == null)
                    {
                        FSLogger.Debug("Wait front content, current content is " + contents);
                        backContent = contents;
                        waitFrontContentTimer.Start();
                        return;
                    }
                    else
                    {
                        contents = frontContent + ", " + contents;
                    }
                }
            }
            else
            {
                FSLogger.Debug("Current call plays total content = " + contents);
            }

            // Clearing the pending halves and stopping the timer here keeps the tick from
            // replaying a piece that was just spoken.
            frontContent = null;
            backContent = null;
            waitFrontContentTimer.Stop();

            if (client == null)
            {
                using (var ct = new CheckTime("CT:Wait dbus_launch_user ready"))
                {
                    // A result of 258 from the 10 second wait is treated as a timeout: it is
                    // logged, and the speech client is not created.
                    if (System.Framework.Lwipc.Lwipc.WaitEvent("/tmp/dbus_launch_user", 10000) == 258)
                    {
                        FSLogger.Error("/tmp/dbus_launch_user is not ready");
                        return;
                    }
                }

                try
                {
                    // The client is assigned before Prepare runs, so if Prepare throws, the client
                    // stays non-null and Run retries Prepare when its state is Created.
                    client = new TtsClient();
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

            await Run(contents);
        }

        private async Task Run(string contents)
        {
            try
            {
                FSLogger.Debug("Contents : " + contents);

                FSLogger.Debug("currentState: " + client?.CurrentState);
                var currentState = client?.CurrentState;
                if (currentState != null)
                {
                    // A Created client needs Prepare; a Playing or Paused client is stopped so the
                    // new text replaces what is being spoken.
                    switch (currentState)
                    {
                        case State.Created:
                            client.Prepare();
                            break;
                        case State.Playing:
                        case State.Paused:
                            client.Stop();
                            break;
                    }
                }

                if (client?.CurrentState != State.Ready)
                {
                    // Run carries on only after the state is Ready or after ten one-second checks
                    // have passed.
                    await WaitFlag(10); // 1s * 10counts = 10s
                }

                if (client?.CurrentState == State.Ready)
                {
                    // Text is queued and played only in the Ready state; otherwise it is dropped
                    // with a log line.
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

        /// <summary>
        /// Checks the client state after each one-second delay, so the wait lasts at most the given
        /// number of seconds and ends early once the client is Ready.
        /// </summary>
        private async Task WaitFlag(int times)
        {
            int             count = 0;
            while (true)
            {
                FSLogger.Debug("Wait currentState: " + client?.CurrentState + " /count: " + (count));
                await Task.Delay(1000);
                count++;

                if (client?.CurrentState == State.Ready)
                {
                    break;
                }
                else
                {
                    if (count == times)
                    {
                        FSLogger.Debug("count : " + times + "   expired");
                        break;
                    }
                }
            }
        }

        private bool WaitFrontContentTimerTick(object o, EventArgs args)
        {
            // Uses the default Total position, so the pending back piece is spoken alone and the
            // pending state is cleared.
            Play(backContent);

            return false;
        }
    }
}
