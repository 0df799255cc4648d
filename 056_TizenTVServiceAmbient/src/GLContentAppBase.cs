/*
 * Base class for a TV GL content app that runs beside a separate ambient host app. It forwards
 * playback, font-color and notification calls to one shared ContentAppBaseControl, and it turns
 * host messages into overridable callbacks. OnCreate wires up music events, crash handling, a
 * grabbed key and exiting when the host ends. OnAppControlReceived then shows the window, starts
 * message handling and, if the app is not yet in the foreground, a launch timer. Incoming messages
 * flow from OnMessage to ReceivedEventMessage, which dispatches on the Event value; OnTerminate
 * and OnIconified both tell the host the app is preparing to terminate.
 */
using System;
using System.Timers;
using System.Threading;
using Tizen.Applications;
using Tizen.TV.NUI;
using Tizen.Applications.Messages;
using Tizen.TV.Service.Ambient.Util;

namespace Tizen.TV.Service.Ambient
{
    /// <summary>
    /// Subclasses override the protected virtual hooks to react to host messages; the defaults only
    /// log, except OnIconified, which also stops the launch timer, lowers the window and notifies
    /// the host.
    /// </summary>
    public abstract class GLContentAppBase : TVGLApplication
    {
        /// <summary>
        /// Holds all the state the properties below read and write; it is created in the
        /// constructor, so every property and method delegates to the same instance for the app's
        /// lifetime.
        /// </summary>
        private ContentAppBaseControl baseControl;

        /// <summary>
        /// Read-write passthrough: the value lives in baseControl, so subclasses and baseControl
        /// always see the same launch style.
        /// </summary>
        public ELaunchStyle FirstRender
        {
            get
            {
                return baseControl.FirstRender;
            }
            set
            {
                baseControl.FirstRender = value;
            }
        }

        /// <summary>
        /// Readable from outside but never assigned in this class, so its value is whatever
        /// baseControl holds.
        /// </summary>
        public bool IsColdboot
        {
            get
            {
                return baseControl.IsColdboot;
            }
            private set
            {
                baseControl.IsColdboot = value;
            }
        }

        public string AmbientVersion
        {
            get
            {
                return baseControl.AmbientVersion;
            }
            private set
            {
                baseControl.AmbientVersion = value;
            }
        }

        public string UserData
        {
            get
            {
                return baseControl.UserData;
            }
            private set
            {
                baseControl.UserData = value;
            }
        }

        /// <summary>
        /// Read-only here; ReceivedEventMessage sets it on baseControl when the host sends a
        /// MusicFeasibility message whose Value is true or false.
        /// </summary>
        public bool MusicFeasibility
        {
            get
            {
                return baseControl.MusicFeasibility;
            }
        }

        /// <summary>
        /// The defaults give a transparent 1920x1080 window with one sample; all arguments go
        /// unchanged to the TVGLApplication base constructor.
        /// </summary>
        public GLContentAppBase(
            int width = 1920,
            int height = 1080,
            bool isTransparent = true,
            string windowTitle = "GLContentApp",
            string windowClassName = "GLContentAppClass",
            int nSample = 1)
            : base(width, height, isTransparent, windowTitle, windowClassName, nSample)
        {
            baseControl = new ContentAppBaseControl();

            // Stores the synchronization context of the thread running the constructor in
            // baseControl; SynchronizationContext.Current is null on a thread that has none
            // installed.
            baseControl.UIContext = SynchronizationContext.Current;
        }

        public void PlayAudio(string path, bool isLooping)
        {
            HWLog.H("[HW][TOMATO][ContentAppBase] PlayAudio ");
            // baseControl does the playback itself; path and isLooping are passed through
            // unchanged.
            baseControl.PlayMusic(path, isLooping);
        }

        public void StopAudio()
        {
            HWLog.H("[HW][TOMATO][ContentAppBase] StopAudio ");
            baseControl.StopMusic();
        }

        public EFontStyle GetFontColor()
        {
            HWLog.H("[HW][TOMATO][ContentAppBase] GetFontColor ");
            // Reads FontColor from baseControl; the only font-related update in this class is the
            // BgImageUpdate message, which passes fontValue to baseControl.UpdateFontColor.
            return baseControl.FontColor;
        }

        public void NotiFirstRenderFinished()
        {
            SerialLog.E("NotiFirstRenderFinished");
            // Sends the first-rendering-finished message to the host app; nothing else in this
            // class sends it, so a subclass must call this itself.
            baseControl.SendMessageToAmbientApp(EMessageToAmbientApp.E_MESSAGE_FIRST_RENDERING_FINISH);
        }

        public void NotiSettingModeFinished(bool isCompleted)
        {
            SerialLog.E("NotiSettingModeFinished : " + isCompleted);

            // isCompleted true sends setting-mode-finished and false sends the launching-timeout
            // message; keep this mapping in step with the host app.
            EMessageToAmbientApp msg = isCompleted ? EMessageToAmbientApp.E_MESSAGE_SETTING_MODE_FINISHED : EMessageToAmbientApp.E_MESSAGE_LAUNCHING_TIMEOUT;
            baseControl.SendMessageToAmbientApp(msg);
        }

        public void NotiDownloadState(EDownloadType downloadType)
        {
            SerialLog.E("NotiDownloadState : " + downloadType);

            // Each of the three download states maps to the message of the same name; any other
            // value sends nothing.
            switch(downloadType)
            {
                case EDownloadType.E_MESSAGE_NEED_DOWNLOAD:
                    baseControl.SendMessageToAmbientApp(EMessageToAmbientApp.E_MESSAGE_NEED_DOWNLOAD);
                    break;
                case EDownloadType.E_MESSAGE_DOWNLOAD_SUCCESS:
                    baseControl.SendMessageToAmbientApp(EMessageToAmbientApp.E_MESSAGE_DOWNLOAD_SUCCESS);
                    break;
                case EDownloadType.E_MESSAGE_DOWNLOAD_FAIL:
                    baseControl.SendMessageToAmbientApp(EMessageToAmbientApp.E_MESSAGE_DOWNLOAD_FAIL);
                    break;
            }
        }

        protected override void OnCreate()
        {
            base.OnCreate();
            SerialLog.E("[TOMATO] OnCreate ");
            HWLog.H("[HW][TOMATO][ContentAppBase] OnCreate ");

            // Gives baseControl ContentAppExitHandler, which calls Exit, as the callback for its
            // check on the ambient app.
            baseControl.CheckAmbientAppRunning(ContentAppExitHandler);
            // Window hints are added at creation, before OnAppControlReceived shows the window.
            GetTVGLWindow().AddAuxiliaryHint("wm.hwc.window", "2");
            GetTVGLWindow().AddAuxiliaryHint("wm.comp.win.effect.enable", "1");

            SerialLog.E(" Create API");
            // Background music is set up before the music event handler below is registered.
            baseControl.InitBackgroundMusic();

            //Event setting for music event of internal api
            baseControl.RegisterAppEventHandler(OnEvent);

            //Event setting of APP crash.
            AppDomain currentDomain = AppDomain.CurrentDomain;
            // Unhandled exceptions anywhere in the app domain go to baseControl's handler;
            // OnTerminate does not remove this subscription.
            currentDomain.UnhandledException += baseControl.ExceptionHandler;

            // Grabs the 3xSpeed key; OnTerminate releases it with the same grab modes.
            RegisterUnusedDefaultKey();

            //Terminate after ambient app terminated.
            ApplicationManager.ApplicationTerminated += TerminateOtherAppHandler;
        }

        protected override void OnTerminate()
        {
            base.OnTerminate();
            SerialLog.E("OnTerminate");
            HWLog.H("[HW][TOMATO][ContentAppBase] OnTerminate ");
            // The launch timer and the music stop before the host is told the app is preparing to
            // terminate, and message handling ends only after that last message is sent.
            baseControl.StopLaunchTimer();
            baseControl.StopMusic();
            baseControl.SendMessageToAmbientApp(EMessageToAmbientApp.E_MESSAGE_PREPARED_TERMINATE);
            baseControl.FinishMessageHandling(OnMessage);
            UnRegisterUnusedDefaultKey();
        }

        protected override void OnAppControlReceived(AppControlReceivedEventArgs e)
        {
            base.OnAppControlReceived(e);
            SerialLog.E("[TOMATO] OnAppControlReceived ");
            HWLog.H("[HW][TOMATO][ContentAppBase] OnAppControlReceived ");
            String cmd;
            // A RESET command returns before any setup, so for that launch the window is not shown
            // and message handling does not start.
            if (e.ReceivedAppControl.ExtraData.TryGet("command", out cmd) && cmd == "RESET")
            {
                SerialLog.E(" Reset Case, not Normal Launch");
                return;
            }

            // The launch arguments reach baseControl before the StandAlone check, so they are
            // handled even for stand-alone launches.
            baseControl.HandleAppControlReceivedEventArgs(e);

            string standAlone;
            // With StandAlone set to the string true, the app skips the template hint, message
            // handling, key setup and showing the window.
            if (e.ReceivedAppControl.ExtraData.TryGet("StandAlone", out standAlone) && standAlone == "true")
            {
                return;
            }
            GetTVGLWindow().AddAuxiliaryHint("wm.ambient.app.type", "template");
            // OnMessage is registered here and removed through FinishMessageHandling in
            // OnTerminate.
            baseControl.InitMessageHandling(OnMessage);
            InitKeyHandling();

            GetTVGLWindow().Show();
            GetTVGLWindow().Raise();

            // Any failure while reading the running context is logged and swallowed, and the
            // launch timer then does not start.
            try
            {
                string appId = Tizen.Applications.Application.Current.ApplicationInfo.ApplicationId;
                ApplicationRunningContext context = new ApplicationRunningContext(appId);
                SerialLog.E(string.Format("[{0}] app context state {1}", appId, context.State));

                // The launch timer starts only when the app is still not in the foreground after
                // Show and Raise.
                if (!context.State.Equals(ApplicationRunningContext.AppState.Foreground))
                {
                    baseControl.StartLaunchTimer(appId);
                }
            }
            catch(Exception ex)
            {
                SerialLog.E(ex.ToString());
            }
        }

        protected virtual void OnHighContrastChanged(bool isHighContrast)
        {
            SerialLog.E(" High contrast changed : " + isHighContrast);
        }

        protected virtual void OnConfigUpdated()
        {
            SerialLog.E(" OnConfigUpdated");
        }

        /// <summary>
        /// Besides logging, this stops the launch timer, lowers the window and sends the same
        /// prepared-terminate message as OnTerminate; an override that skips the base call loses
        /// these steps.
        /// </summary>
        protected virtual void OnIconified()
        {
            SerialLog.E(" OnIconified");
            baseControl.StopLaunchTimer();
            GetTVGLWindow().Lower();
            baseControl.SendMessageToAmbientApp(EMessageToAmbientApp.E_MESSAGE_PREPARED_TERMINATE);
        }

        /// <summary>
        /// Registered with baseControl through RegisterAppEventHandler in OnCreate; by default it
        /// only logs the event type and value.
        /// </summary>
        protected virtual void OnEvent(object sender, ContentAppEventArgs e)
        {
            SerialLog.E(String.Format("Event Type : {0}, value : {1}", e.eventType, e.value));
            HWLog.H("[HW][TOMATO][ContentAppBase] OnEvent ");
        }

        protected virtual void OnWindowTransitionEnd()
        {
            SerialLog.E(" On Window Transiton End");
        }

        /// <summary>
        /// Called with the entered type for OnEnteredTTS messages and the resume type for
        /// OnResumeTTS messages.
        /// </summary>
        protected virtual void OnTTS(ETTSType type)
        {
            SerialLog.E(" TTS TYPE : " + type);
        }

        protected virtual void OnContentSettingMode(bool isOn)
        {
            SerialLog.E(" Content Setting Mode isOn : " + isOn);
        }

        protected virtual void OnSettingChanged(string type, string value)
        {
            SerialLog.E(" Setting changed type : " + type + " value : " + value);
        }

        /// <summary>
        /// Called when a message carries Status Exit rather than Event; it does not exit the app
        /// itself.
        /// </summary>
        protected virtual void OnPreTerminate()
        {
            SerialLog.E(" OnPreTerminate ");
        }

        protected void NotiChangingIntensityResult(IntensityResultTypes resultType)
        {
            SerialLog.E("NotiChangingIntensityResult : " + resultType);

            // Unlike the download switch, an unknown value here throws an exception instead of
            // sending nothing.
            switch(resultType)
            {
                case IntensityResultTypes.Success:
                    baseControl.SendMessageToAmbientApp(EMessageToAmbientApp.E_MESSAGE_SUCCEED_CHANGING_INTENSITY);
                    break;
                case IntensityResultTypes.FailMax:
                    baseControl.SendMessageToAmbientApp(EMessageToAmbientApp.E_MESSAGE_INTENSITY_MAX);
                    break;
                case IntensityResultTypes.FailMin:
                    baseControl.SendMessageToAmbientApp(EMessageToAmbientApp.E_MESSAGE_INTENSITY_MIN);
                    break;
                default:
                    throw new Exception("Invalid intensity result type.");
            }
        }

        protected void NotiMusicStatusChanged(bool isPlayed)
        {
            // true maps to the music-played event and false to music-stopped; args.value is left
            // unset.
            EContentAppEvent type = isPlayed == true ? EContentAppEvent.E_EVENT_MUSIC_PLAYED : EContentAppEvent.E_EVENT_MUSIC_STOPPED;
            SerialLog.E(String.Format("Music status : {0} , event : {1}", isPlayed, type));

            ContentAppEventArgs args = new ContentAppEventArgs();
            args.eventType = type;
            // This goes through OnUtilEvent, not InvokeAppEventHandler, which the host-driven
            // music requests use.
            baseControl.OnUtilEvent(this, args);
        }
		
        #region

        /// <summary>
        /// Builds the path from a fixed shared folder, the current app id and Configfile.json,
        /// without checking that the file exists.
        /// </summary>
        [Obsolete("This method is obsolete. Please do NOT use it.")]
        protected string GetAppConfigPath()
        {
            string configPath = "/home/owner/share/AmbientConfigs/" + Tizen.Applications.Application.Current.ApplicationInfo.ApplicationId + "/Configfile.json";
            Console.WriteLine(" Config Path : " + configPath);
            HWLog.H("[HW][TOMATO][TemplateAppBase] GetAppConfigPath ");
            return configPath;
        }
        #endregion

        #region Message_Control

        private void OnMessage(object sender, MessageReceivedEventArgs e)
        {
            SerialLog.E(" Message Get");
            HWLog.H("[HW][TOMATO][ContentAppBase] OnMessage ");

            // A null argument, message or key set is logged and dropped.
            if (e == null || e.Message == null || e.Message.Keys == null)
            {
                SerialLog.E("wrong parameter.");
                return;
            }

            // Every key and its value are logged before dispatch.
            foreach (string key in e.Message.Keys)
            {
                SerialLog.E(key + " : " + e.Message.GetItem(key));
            }

            string eventResult;
            // Event takes priority: a message that carries both Event and Status is dispatched by
            // Event only.
            if (e.Message.TryGetItem("Event", out eventResult))
            {
                // Remote Control Event
                ReceivedEventMessage(eventResult, e);
            }
            else if (e.Message.TryGetItem("Status", out eventResult))
            {
                SerialLog.E("Event : " + eventResult);

                // Only Exit is acted on; other Status values are logged and ignored.
                switch(eventResult)
                {
                    case "Exit":
                        OnPreTerminate();
                        break;
                }
            }
        }

        private void ReceivedEventMessage(string evt, MessageReceivedEventArgs e)
        {
            // Unknown event names fall through the switch and are ignored. Most cases read an
            // extra Value item and do nothing when it is missing or is not one of the expected
            // strings.
            switch (evt)
            {
                case "ConfigUpdate":
                    OnConfigUpdated();
                    break;
                case "BgImageUpdate":
                    string fontValue;
                    // fontValue is passed on whether or not the item was found.
                    e.Message.TryGetItem("fontValue", out fontValue);
                    SerialLog.E("Font color : " + fontValue);

                    baseControl.UpdateFontColor(fontValue);
                    break;
                case "HighContrast":
                    string expertMode;
                    if (e.Message.TryGetItem("Value", out expertMode))
                    {
                        SerialLog.E("Value : " + expertMode);
                        // Matching is exact and case-sensitive: only On and Off trigger the
                        // callback, and any other value is just logged.
                        if (expertMode == "On")
                        {
                            OnHighContrastChanged(true);
                        }
                        else if(expertMode == "Off")
                        {
                            OnHighContrastChanged(false);
                        }
                    }
                    break;
                case "MusicStatus":
                    string musicStatus;
                    if (e.Message.TryGetItem("Value", out musicStatus))
                    {
                        // RequestPlay starts music through baseControl with a volume increase and
                        // then raises the request-music-play event; RequestStop does the reverse
                        // with a volume decrease and the stop event.
                        if(musicStatus == "RequestPlay")
                        {
                            baseControl.PlayMusicWithVolumeIncrease();

                            ContentAppEventArgs args = new ContentAppEventArgs();
                            args.eventType = EContentAppEvent.E_EVENT_REQUEST_MUSIC_PLAY;
                            baseControl.InvokeAppEventHandler(this, args);
                        }
                        else if(musicStatus == "RequestStop")
                        {
                            baseControl.StopMusicWithVolumeDecrease();

                            ContentAppEventArgs args = new ContentAppEventArgs();
                            args.eventType = EContentAppEvent.E_EVENT_REQUEST_MUSIC_STOP;
                            baseControl.InvokeAppEventHandler(this, args);
                        }
                    }
                    break;
                case "TemplateAppKey":
                    string key;
                    if(e.Message.TryGetItem("Value", out key))
                    {
                        SerialLog.E("Value : " + key);

                        ContentAppEventArgs keyArgs = new ContentAppEventArgs();
                        keyArgs.eventType = EContentAppEvent.E_EVENT_KEY_RECEIVED;
                        // The raw key string is forwarded as the event value.
                        keyArgs.value = key;
                        baseControl.InvokeAppEventHandler(this, keyArgs);
                    }
                    break;
                case "MusicFeasibility":
                    string musicFeasibility;
                    if(e.Message.TryGetItem("Value", out musicFeasibility))
                    {
                        SerialLog.E("Value : " + musicFeasibility);
                        // Only the exact strings true and false change the flag; anything else
                        // keeps the previous value.
                        if(musicFeasibility == "true")
                        {
                            baseControl.MusicFeasibility = true;
                        }
                        else if(musicFeasibility == "false")
                        {
                            baseControl.MusicFeasibility = false;
                        }
                    }
                    break;
                case "finishtransition":
                    OnWindowTransitionEnd();
                    break;
                case "OnPause":
                    SerialLog.E("Message : " + "OnPause");
                    // The host's pause and resume messages call the application's own OnPause and
                    // OnResume directly.
                    OnPause();
                    break;
                case "OnResume":
                    SerialLog.E("Message : " + "OnResume");
                    OnResume();
                    break;
                case "OnIconified":
                    SerialLog.E("Message : " + "OnIconified");
                    OnIconified();
                    break;
                case "OnEnteredTTS":
                    SerialLog.E("Message : " + "OnEnteredTTS");
                    OnTTS(ETTSType.E_EVENT_ENTERED_TTS);
                    break;
                case "OnResumeTTS":
                    SerialLog.E("Message : " + "OnResumeTTS");
                    OnTTS(ETTSType.E_EVENT_RESUME_TTS);
                    break;
                case "OnContentSetting":
                    SerialLog.E("Message : " + "OnContentSetting");
                    string contentSetting;
                    if (e.Message.TryGetItem("Value", out contentSetting))
                    {
                        SerialLog.E("Value : " + contentSetting);
                        if(contentSetting == "On")
                        {
                            OnContentSettingMode(true);
                        }
                        else if(contentSetting == "Off")
                        {
                            OnContentSettingMode(false);
                        }
                    }
                    break;
                case "OnSettingChanged":
                    string settingValue;
                    if (e.Message.TryGetItem("Value", out settingValue))
                    {
                        SerialLog.E(" value param : " + settingValue);
                        // Value holds a type and a value joined by a question mark, so Mode?On
                        // splits into Mode and On; with no question mark, or more than one, the
                        // length is not 2 and nothing is called.
                        string[] dividedValues = settingValue.Split('?');
                        if(dividedValues.Length == 2)
                        {
                            OnSettingChanged(dividedValues[0], dividedValues[1]);
                        }
                    }
                    break;
                case "OnIntensityChanged":
                    string intensity;
                    if(e.Message.TryGetItem("Value", out intensity))
                    {
                        ContentAppEventArgs intensityArgs = new ContentAppEventArgs();
                        intensityArgs.eventType = EContentAppEvent.E_EVENT_INTENSITY_CHANGED;
                        // The intensity string is passed on as received, without parsing.
                        intensityArgs.value = intensity;
                        baseControl.InvokeAppEventHandler(this, intensityArgs);
                    }
                    break;
            }
        }
 #endregion

 #region UI_Control
        private void InitKeyHandling()
        {
            // The window refuses focus; the key presses handled in this class arrive as
            // TemplateAppKey messages from the host.
            GetTVGLWindow().SetAcceptFocus(false);
        }
#endregion

        #region Exit
        private void RegisterUnusedDefaultKey()
        {
            try
            {
                SerialLog.E(" Register unused Key 3xSpeed");
                // Takes an exclusive top-position grab that overrides private exclusive grabs; any
                // failure is only logged.
                GetTVGLWindow().GrabKey("XF863XSpeed", TVGLWindow.TVKeyGrabModes.ExclusiveTopPosition | TVGLWindow.TVKeyGrabModes.OverridePrivateExclusive);
            }
            catch (Exception e)
            {
                SerialLog.E(e.ToString());
            }
        }

        private void UnRegisterUnusedDefaultKey()
        {
            try
            {
                // Uses the same key name and modes as the grab in RegisterUnusedDefaultKey.
                GetTVGLWindow().UnGrabKey("XF863XSpeed", TVGLWindow.TVKeyGrabModes.ExclusiveTopPosition | TVGLWindow.TVKeyGrabModes.OverridePrivateExclusive);
            }
            catch (Exception e)
            {
                SerialLog.E(e.ToString());
            }
        }

        private void TerminateOtherAppHandler(object sender, ApplicationTerminatedEventArgs e)
        {
            // This handler runs when any app terminates; only the ambient host app's id triggers
            // an exit.
            if (e.ApplicationRunningContext.ApplicationId.Equals("org.tizen.ambientapp"))
            {
                ContentAppExitHandler();
            }
        }

        private void ContentAppExitHandler()
        {
            SerialLog.E("EXIT content app");
            // Shared by the ambient-app check in OnCreate and the termination handler above.
            Exit();
        }
        #endregion
    }
}
