/*
 * Speaks text through one shared TTS client held by a singleton, but only while the TTS config
 * flag is on. Play checks the flag and lazily creates the client in screen-reader mode after the
 * message bus is ready. Run then stops or prepares the client, polls through WaitFlag until it is
 * Ready, and plays the text. The finalizer unprepares and disposes the client.
 */
using System;
using System.Threading.Tasks;
using Tizen.TV.Service.CoBA.Common;
using Tizen.Uix.Tts;
using Tizen.TV.Service.CoBA;

namespace Tizen.Tv.App.CoBA.Widget.Source
{
    public class TtsWrapper
    {
        /// <summary>
        /// Created eagerly; the private constructor leaves GetInstance as the only way to reach it.
        /// </summary>
        private static readonly TtsWrapper instance = new TtsWrapper();
        /// <summary>
        /// Shared by every Play call once created, until the finalizer disposes it.
        /// </summary>
        private TtsClient client = null;
        public static TtsWrapper GetInstance()
        {
            return instance;
        }

        private TtsWrapper()
        {
        }

        ~TtsWrapper()
        {
            if (client != null)
            {
                // Unprepare runs only from states other than Created and Unavailable, while
                // Dispose runs in every case.
                if (client.CurrentState != State.Created && client.CurrentState != State.Unavailable)
                {
                    FSLogger.Info("client.CurrentState: " + client.CurrentState);
                    client.Unprepare();
                }
                client.Dispose();
                client = null;
            }            
        }

        public bool FlagEnable()
        {
            bool bValue;
            // The success result of GetConfigBool is ignored and the out value is returned as is.
            FSConfigAdapter.GetInstance()
                .GetConfigBool(FSConfigAdapter.BoolKey.CobaTTSOn, out bValue);
            return bValue;
        }

        /// <summary>
        /// Being async void, callers cannot await it; Run catches and logs its own exceptions.
        /// </summary>
        public async void Play(string contents)
        {
            if (!FlagEnable())
            {
                FSLogger.Info("ttsOn is false do nothing");
                return;
            }

            // An empty call still reaches Run, so it still stops any speech in progress.
            if (contents == null || contents == "")
            {
                contents = " ";
            }

            FSLogger.Info("Current call plays total content = " + contents);
            if (client == null)
            {
                
                // Waits up to 10000 ms for the message bus. A return of 258 is treated as not
                // ready; it is logged and the call returns before any client exists, so the next call waits again.
                using (new CheckTime("CT:Wait dbus_launch_user ready")) 
                {
                    if (Tizen.TV.System.Framework.Lwipc.Lwipc.WaitEvent("/tmp/dbus_launch_user", 10000u) == 258) {
                        FSLogger.Error("/tmp/dbus_launch_user is not ready");
                        return;
                    }
                }
                try
                {
                    // client is assigned before Prepare, so if Prepare throws it stays non-null
                    // and Run retries Prepare through its Created case; if the constructor throws,
                    // client stays null and Run waits out the full poll before logging.
                    client = new TtsClient();
                    client.CurrentMode = Mode.ScreenReader;
                    client.Prepare();
                }
                catch (InvalidOperationException e)
                {
                    // An "AudioPolicyBlocked" message is logged as a plain error, while other
                    // failures are logged as exceptions.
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
                FSLogger.Info($"Contents : {contents}");
                FSLogger.Info($"currentState: {client?.CurrentState}");
                var currentState = client?.CurrentState;

                // Playing or Paused speech is stopped so the new text replaces it.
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

                // Any state other than Ready, including a null client, costs up to ten one-second
                // polls.
                if (client?.CurrentState != State.Ready)
                {
                    await WaitFlag(10);
                }

                // If the client is still not Ready, nothing is queued and only the state is
                // logged.
                if (client?.CurrentState == State.Ready)
                {
                    client.AddText(contents, null, 0, 0);
                    client.Play();
                }
                else
                {
                    FSLogger.Info("tts is not played current state: " + client?.CurrentState);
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
            // Each pass sleeps one second before checking; with times = 10 the loop ends at i = 9
            // after about ten seconds, unless Ready comes first.
            for (var i = 0; ; i++)
            {
                FSLogger.Info($"Wait currentState: {client?.CurrentState.ToString()} /count: {i.ToString()}");
                await Task.Delay(1000);
                if (client?.CurrentState == State.Ready)
                {
                    break;
                }
                else
                {
                    if (i + 1 == times)
                    {
                        FSLogger.Info("count : " + times +"   expired");
                        break;
                    }
                }
            }
        }
    }
}
