/*
 * Holds the launch settings a content app reads from its app control extras. It also drives
 * background music through a BGMusicUtil and exchanges bundle messages with the ambient app over a
 * local message port. InitBackgroundMusic must run before the MusicFeasibility property, any music
 * call or HandleAppControlReceivedEventArgs, because all of them use musicUtil.
 * InitMessageHandling opens the port and remembers its handler, so SendMessageToAmbientApp can
 * reopen a port that has stopped listening. Music start and end events come back from BGMusicUtil
 * through OnUtilEvent and are forwarded to the ambient app as status messages.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

using Tizen.Applications;
using Tizen.Applications.Messages;

using Tizen.TV.Service.Ambient.Util;

using SerialLogUtil = Tizen.TV.Service.Ambient.Util.SerialLog;
using StandardLogUtil = Tizen.TV.Service.Ambient.Util.StandardLog;

namespace Tizen.TV.Service.Ambient
{
    internal class ContentAppBaseControl
    {
        /// <summary>
        /// Stays E_INVALID_FONT until an app control or UpdateFontColor sets it.
        /// </summary>
        internal EFontStyle FontColor = EFontStyle.E_INVALID_FONT;
        internal ELaunchStyle FirstRender = ELaunchStyle.E_LAUNCH_NORMAL;
        internal bool IsColdboot = false;
        internal string AmbientVersion = null;
        internal string UserData = null;

        /// <summary>
        /// Only forwards to musicUtil, so it requires InitBackgroundMusic to have run first.
        /// </summary>
        internal bool MusicFeasibility
        {
            set
            {
                musicUtil.MusicFeasibility = value;
            }
            get
            {
                return musicUtil.MusicFeasibility;
            }
        }

        /// <summary>
        /// Font, launch style and music feasibility are reset to defaults first, so a key missing
        /// from this launch does not keep an earlier value. IsColdboot, AmbientVersion and UserData
        /// are not reset and keep their previous values when absent. Keys are handled in the order
        /// GetKeys returns them, so if both FontColor and BackgroundImage are present, the later
        /// one decides FontColor.
        /// </summary>
        internal void HandleAppControlReceivedEventArgs(AppControlReceivedEventArgs e)
        {
            FontColor = EFontStyle.E_BLACK_FONT;
            FirstRender = ELaunchStyle.E_LAUNCH_NORMAL;
            musicUtil.MusicFeasibility = false;

            foreach (string key in e.ReceivedAppControl.ExtraData.GetKeys())
            {
                // Extras that cannot be read as a string are skipped.
                if (!e.ReceivedAppControl.ExtraData.TryGet(key, out string value))
                {
                    continue;
                }
                SerialLogUtil.E($@"{key} : {value}");
                switch (key)
                {
                    case "FontColor":
                        FontColor = CheckFontStyleUtil.ConverFontStyle(value);
                        break;
                    case "BackgroundImage":
                        // Here the font style is derived from the background image value instead
                        // of being given directly.
                        FontColor = CheckFontStyleUtil.GetFontStyle(value);
                        break;
                    case "MusicFeasibility":
                        // Only the exact lowercase "true" enables music; "True" or "1" give false.
                        musicUtil.MusicFeasibility = value == "true" ? true : false;
                        break;
                    case "LaunchStyle":
                        // Any other LaunchStyle value leaves the E_LAUNCH_NORMAL set at the top.
                        if (value == "FirstRenderPause")
                        {
                            FirstRender = ELaunchStyle.E_LAUNCH_FIRST_RENDER_PAUSE;
                        }
                        break;
                    case "isColdboot":
                        IsColdboot = value == "true" ? true : false;
                        break;
                    case "AmbientVersion":
                        AmbientVersion = value;
                        break;
                    case "userData":
                        UserData = value;
                        break;
                    default:
                        break;
                }
            }
        }

        /// <summary>
        /// Subscribing OnUtilEvent is what lets music start and end be relayed to the ambient app.
        /// </summary>
        internal void InitBackgroundMusic()
        {
            musicUtil = new BGMusicUtil();
            musicUtil.utilEventHandler += OnUtilEvent;
        }
        internal void PlayMusic(string path, bool isLooping)
        {
            musicUtil.RequestAudioPlay(path, isLooping);
        }
        internal void PlayMusicWithVolumeIncrease()
        {
            musicUtil.PlayWithVolumeIncrease();
        }
        internal void StopMusic()
        {
            musicUtil.RequestAudioStop();
        }
        internal void StopMusicWithVolumeDecrease()
        {
            musicUtil.StopWithVolumeDecrease();
        }

        /// <summary>
        /// Any existing port is torn down first, so a repeated call replaces the port instead of
        /// adding a second one. Errors are only logged. If construction throws, msgPort stays null.
        /// If Listen throws, msgPort is left open but not listening.
        /// </summary>
        internal void InitMessageHandling(EventHandler<MessageReceivedEventArgs> onMessageReceived)
        {
            try
            {
                FinishMessageHandling(onMessageReceived);

                SerialLogUtil.E($@"Message PortName : {Definitions.PortName}");
                msgPort = new MessagePort(Definitions.PortName, false);
                msgPort.MessageReceived += onMessageReceived;
                // Remembered so SendMessageToAmbientApp can call this method again with the same
                // handler.
                onMessageHandler = onMessageReceived;
                // Listening starts only after the handler is attached, so no message arrives
                // without a subscriber.
                msgPort.Listen();
            }
            catch (Exception e)
            {
                SerialLogUtil.E($@"error : {e}");
            }
        }

        /// <summary>
        /// Clearing onMessageHandler stops SendMessageToAmbientApp from reopening the port after a
        /// deliberate shutdown. The finally block disposes and nulls the port even if StopListening
        /// throws. A second call just logs and returns.
        /// </summary>
        internal void FinishMessageHandling(EventHandler<MessageReceivedEventArgs> onMessageReceived)
        {
            if (msgPort == null)
            {
                StandardLogUtil.I("msgPort is already null");
                return;
            }

            StandardLogUtil.I("FinishMessageHandling");
            try
            {
                onMessageHandler = null;
                msgPort.MessageReceived -= onMessageReceived;
                msgPort.StopListening();
            }
            catch (Exception e)
            {
                SerialLogUtil.E($@"error : {e}");
            }
            finally
            {
                msgPort.Dispose();
                msgPort = null;
            }
        }

        internal void SendMessageToAmbientApp(EMessageToAmbientApp messageType)
        {
            // The port is reopened only when it is missing or not listening and a handler from an
            // earlier InitMessageHandling is still stored. After FinishMessageHandling no reopen
            // happens, and the send below fails inside its try and is only logged.
            if (msgPort?.Listening != true
                && onMessageHandler != null)
            {
                SerialLogUtil.E("msgPort is null " +
                    "or isn't listening. " +
                    "Re-Initialize message handling !!!");
                InitMessageHandling(onMessageHandler);
            }

            using (var bundle = new Bundle())
            {
                // A message type missing from MessageMap yields an empty bundle, which is still
                // sent.
                if (Definitions.MessageMap.TryGetValue(messageType, out var kv))
                {
                    bundle.AddItem(kv.Key, kv.Value);
                }

                SerialLogUtil.E("################## portName :  " +
                    $"[{Definitions.PortName}] Message Type : {messageType}");
                try
                {
                    // The bundle goes to the ambient app's port with the same name as the local
                    // one. Failures are logged, not rethrown.
                    msgPort.Send(bundle,
                        Definitions.AmbientAppID,
                        Definitions.PortName);
                }
                catch (Exception e)
                {
                    SerialLogUtil.E($@"error : {e}");
                }
            }
        }

        internal void UpdateFontColor(string fontColor)
        {
            // FontColor is updated before the event is raised, so handlers read the new value.
            FontColor = CheckFontStyleUtil.ConverFontStyle(fontColor);
            var e = new ContentAppEventArgs();
            e.eventType = EContentAppEvent.E_EVENT_FONT_COLOR_CHANGED;
            InvokeAppEventHandler(this, e);
            SerialLogUtil.E(
                $"Font color. string : [{fontColor}], EFontStyle : [{FontColor}]");
        }

        internal void RegisterAppEventHandler(EventHandler<ContentAppEventArgs> handler)
        {
            appEventHandler += handler;
        }
        internal void InvokeAppEventHandler(object sender, ContentAppEventArgs args)
        {
            // Handlers run synchronously on the caller's thread.
            appEventHandler?.Invoke(sender, args);
        }

        /// <summary>
        /// Its signature matches AppDomain.UnhandledException. It only logs the stack trace and
        /// assumes the exception object is an Exception.
        /// </summary>
        internal void ExceptionHandler(object sender,
            UnhandledExceptionEventArgs args)
        {
            Exception e = (Exception)args.ExceptionObject;
            SerialLogUtil.E($@"Exception Handler caught : {e.StackTrace}");
        }

        /// <summary>
        /// A one-shot 100 ms timer whose Elapsed handler runs on a thread-pool thread. It polls the
        /// app state up to 15 times, 100 ms apart, so it waits about 1.5 s (15 × 100 ms) plus
        /// lookup time at most. It then sends E_MESSAGE_PREPARED_LAUNCH whether or not the app
        /// reached the foreground.
        /// </summary>
        internal void StartLaunchTimer(string appId)
        {
            launchTimer = new global::System.Timers.Timer(100) { AutoReset = false };
            launchTimer.Elapsed += delegate (object sender,
                global::System.Timers.ElapsedEventArgs e)
            {
                // The timer is disposed before the slow polling begins, so launchTimer is already
                // null while the loop runs.
                StopLaunchTimer();

                SerialLogUtil.E($"appId : [{appId}]");
                if (string.IsNullOrEmpty(appId))
                {
                    SerialLogUtil.E("appId is null or empty");
                    return;
                }

                SerialLogUtil.E("Send Launch Message ");
                try
                {
                    for (int t = 0; t < 15; ++t)
                    {
                        try
                        {
                            // The lookup can throw while the app is not running yet. Catching each
                            // attempt separately keeps the loop polling.
                            var runningContext = new ApplicationRunningContext(appId);
                            if (runningContext.State.Equals(ApplicationRunningContext.AppState.Foreground))
                            {
                                SerialLogUtil.E(" app window show state ");
                                break;
                            }
                        }
                        catch (Exception re)
                        {
                            SerialLogUtil.E(re.ToString());
                        }

                        global::System.Threading.Thread.Sleep(100);
                    }

                    SendMessageToAmbientApp(EMessageToAmbientApp.E_MESSAGE_PREPARED_LAUNCH);
                }
                catch (Exception je)
                {
                    SerialLogUtil.E(je.ToString());

                }
            };
            launchTimer.Start();

        }
        /// <summary>
        /// The null check makes every call after the first a no-op.
        /// </summary>
        internal void StopLaunchTimer()
        {
            SerialLogUtil.E("StopLaunchTimer");
            if (launchTimer != null)
            {
                launchTimer.Stop();
                launchTimer.Dispose();
                launchTimer = null;
            }
        }

        /// <summary>
        /// Only music start and end are forwarded; every other event type is just logged.
        /// </summary>
        internal void OnUtilEvent(object sender, ContentAppEventArgs e)
        {
            SerialLogUtil.E(" Event Type : " + e.eventType);
            HWLog.H("[HW][TOMATO][ContentAppBase] OnEvent ");

            if (e.eventType == EContentAppEvent.E_EVENT_BG_MUSIC_START)
            {
                SendMessageToAmbientApp(EMessageToAmbientApp.E_MESSAGE_MUSIC_STATUS_PLAY);
            }
            else if (e.eventType == EContentAppEvent.E_EVENT_BG_MUSIC_END)
            {
                SendMessageToAmbientApp(EMessageToAmbientApp.E_MESSAGE_MUSIC_STATUS_STOP);
            }
        }

        public delegate void CheckAmbientAppRunningHandler();
        /// <summary>
        /// The query runs on the thread pool without being awaited, so exceptions inside the task
        /// are not observed. The handler runs only when the ambient app is not found, and it is
        /// posted through UIContext, which must be set beforehand.
        /// </summary>
        internal void CheckAmbientAppRunning(CheckAmbientAppRunningHandler handler)
        {
            SerialLogUtil.E("CheckAmbientAppRunning");
            _ = Task.Run(async () =>
            {
                if (!await IsAmbientAppRunningAsync())
                {
                    UIContext.Post((o) => handler(), null);
                }
            });
        }

        /// <summary>
        /// Scans all running applications for an exact match with AmbientAppID and stops at the
        /// first hit.
        /// </summary>
        private async Task<bool> IsAmbientAppRunningAsync()
        {
            Task<IEnumerable<ApplicationRunningContext>> runningApps =
                ApplicationManager.GetRunningApplicationsAsync();
            IEnumerable<ApplicationRunningContext> list = await runningApps;
            bool ret = false;
            foreach (ApplicationRunningContext appContext in list)
            {
                if (appContext.ApplicationId.Equals(Definitions.AmbientAppID))
                {
                    SerialLogUtil.E($"AmbientApp({appContext.ApplicationId}) is running");
                    ret = true;
                    break;
                }
            }
            SerialLogUtil.E($"Is AmbientApp running ? {ret}");
            return ret;
        }

        /// <summary>
        /// Null whenever message handling is not active.
        /// </summary>
        private MessagePort msgPort;

        private BGMusicUtil musicUtil;

        private global::System.Timers.Timer launchTimer;

        private event EventHandler<ContentAppEventArgs> appEventHandler;

        /// <summary>
        /// Holds the handler for reopening the port; null after FinishMessageHandling.
        /// </summary>
        private event EventHandler<MessageReceivedEventArgs> onMessageHandler;

        internal global::System.Threading.SynchronizationContext UIContext;
    }
}
