/*
 * Provides an abstract base application for TV ambient content apps, forwarding its state, music
 * and messaging work to one ContentAppBaseControl instance. OnCreate prepares a transparent
 * window, background music, an app event handler, an unhandled-exception hook, a key grab and a
 * watch for the ambient app ending. OnAppControlReceived hands launch data to that control and,
 * unless the launch is a reset or standalone, starts message handling and possibly a launch timer.
 * Incoming messages flow through OnMessage into ReceivedEventMessage, which calls overridable
 * hooks or raises ContentAppEventArgs. The Noti* methods send EMessageToAmbientApp values the
 * other way.
 */
using System;
using Tizen.Applications;
using Tizen.Applications.Messages;
using Tizen.NUI;
using Tizen.TV.NUI;
using Tizen.TV.NUI.Component;

using Tizen.TV.Service.Ambient.Util;

namespace Tizen.TV.Service.Ambient
{
    /// <summary>
    /// Subclasses override the protected virtual hooks; the default hooks only log, except
    /// OnIconified, which also does teardown work.
    /// </summary>
    public abstract class NUIContentAppBase : TVUIApplication
    {
        /// <summary>
        /// Created in the constructor and used by nearly every member, so it is non-null for the
        /// object's whole life.
        /// </summary>
        private ContentAppBaseControl baseControl;
        /// <summary>
        /// Static, and set in Run, so it points to the most recently run instance.
        /// </summary>
        public static NUIContentAppBase CurrentInfo { get; private set; }

        /// <summary>
        /// Pure pass-through to baseControl; this class keeps no copy of the value.
        /// </summary>
        public ELaunchStyle FirstRender
        {
            get
            {
                return this.baseControl.FirstRender;
            }
            set
            {
                this.baseControl.FirstRender = value;
            }
        }

        /// <summary>
        /// The private setter only forwards to baseControl.
        /// </summary>
        public bool IsColdboot
        {
            get
            {
                return this.baseControl.IsColdboot;
            }
            private set
            {
                this.baseControl.IsColdboot = value;
            }
        }

        public string AmbientVersion
        {
            get
            {
                return this.baseControl.AmbientVersion;
            }
            private set
            {
                this.baseControl.AmbientVersion = value;
            }
        }

        public string UserData
        {
            get
            {
                return this.baseControl.UserData;
            }
            private set
            {
                this.baseControl.UserData = value;
            }
        }

        /// <summary>
        /// Read-only here; ReceivedEventMessage updates the underlying value when a
        /// MusicFeasibility message arrives.
        /// </summary>
        public bool MusicFeasibility
        {
            get
            {
                return this.baseControl.MusicFeasibility;
            }
        }

        public NUIContentAppBase(NUIApplication.WindowMode windowMode = NUIApplication.WindowMode.Transparent, bool isPlayMusic = false) : base(windowMode) {
            baseControl = new ContentAppBaseControl();
            // Captures the constructing thread's SynchronizationContext, which is null on a thread
            // that has none set.
            this.baseControl.UIContext = global::System.Threading.SynchronizationContext.Current;
        }
        public override void Run(string[] args)
        {
            HWLog.H("[HW][TOMATO][ContentAppBase] Run Template App ");
            SerialLog.E(" run run run ", "template-app");
            // Assigned before base.Run, which runs the application main loop, so the static is
            // already set when OnCreate and later callbacks run.
            CurrentInfo = this;
            base.Run(args);
        }

        /// <summary>
        /// Play audio file.
        /// </summary>
        /// <param name="path">local audio file path</param>
        /// <param name="isLooping">true : loop , false : once</param>
        public void PlayAudio(string path, bool isLooping)
        {
            HWLog.H("[HW][TOMATO][ContentAppBase] PlayAudio ");
            // isLooping true repeats the file; false plays it once, as the summary states.
            this.baseControl.PlayMusic(path, isLooping);
        }

        public void StopAudio()
        {
            HWLog.H("[HW][TOMATO][ContentAppBase] StopAudio ");
            this.baseControl.StopMusic();
        }

        public EFontStyle GetFontColor()
        {
            HWLog.H("[HW][TOMATO][ContentAppBase] GetFontColor ");
            // Returns the colour kept in baseControl, which ReceivedEventMessage updates on a
            // BgImageUpdate message.
            return this.baseControl.FontColor;
        }

        public void NotiFirstRenderFinished()
        {
            SerialLog.E("NotiFirstRenderFinished", "template-app");
            this.baseControl.SendMessageToAmbientApp(EMessageToAmbientApp.E_MESSAGE_FIRST_RENDERING_FINISH);
        }
        public void NotiSettingModeFinished(bool isCompleted)
        {
            SerialLog.E("NotiFirstRenderFinished : " + isCompleted.ToString(), "template-app");
            // For example, isCompleted true sends E_MESSAGE_SETTING_SUCCEED and false sends
            // E_MESSAGE_SETTING_FAIL.
            EMessageToAmbientApp nextEvent = isCompleted ? EMessageToAmbientApp.E_MESSAGE_SETTING_SUCCEED : EMessageToAmbientApp.E_MESSAGE_SETTING_FAIL;
            this.baseControl.SendMessageToAmbientApp(nextEvent);
        }
        public void NotiContentsPrepare()
        {
            SerialLog.E("NotiContentsPrepare", "template-app");
            this.baseControl.SendMessageToAmbientApp(EMessageToAmbientApp.E_MESSAGE_WANT_TO_SHOW_CONTENT);
        }
        public void NotiDownloadState(EDownloadType downloadType)
        {
            SerialLog.E("NotiDownloadState : " + downloadType.ToString(), "template-app");
            // Maps each known download type one-to-one onto the message of the same name; any
            // other value sends nothing.
            switch (downloadType)
            {
                case EDownloadType.E_MESSAGE_NEED_DOWNLOAD:
                    this.baseControl.SendMessageToAmbientApp(EMessageToAmbientApp.E_MESSAGE_NEED_DOWNLOAD);
                    break;
                case EDownloadType.E_MESSAGE_DOWNLOAD_SUCCESS:
                    this.baseControl.SendMessageToAmbientApp(EMessageToAmbientApp.E_MESSAGE_DOWNLOAD_SUCCESS);
                    break;
                case EDownloadType.E_MESSAGE_DOWNLOAD_FAIL:
                    this.baseControl.SendMessageToAmbientApp(EMessageToAmbientApp.E_MESSAGE_DOWNLOAD_FAIL);
                    break;
                default:
                    break;
            }
        }
        protected override void OnCreate()
        {
            base.OnCreate();
            SerialLog.E("[TOMATO] OnCreate ", "template-app");
            HWLog.H("[HW][TOMATO][ContentAppBase] OnCreate ");

            // Hands baseControl the exit callback; when that callback fires is decided inside
            // baseControl.
            this.baseControl.CheckAmbientAppRunning(ContentAppExitHandler);

            // A transparent background lets whatever lies beneath show through areas the content
            // does not paint.
            Window.Instance.BackgroundColor = Color.Transparent;
            Window.Instance.AddAuxiliaryHint("wm.comp.win.effect.enable", "1");
            Window.Instance.AddAuxiliaryHint("wm.hwc.window", "2");

            // Music is initialised before OnEvent is registered, so the music setup does not
            // report to subclass hooks through that handler.
            this.baseControl.InitBackgroundMusic();
            this.baseControl.RegisterAppEventHandler(this.OnEvent);

            SerialLog.E("SET osdp top", "template-app");

            AppDomain currentDomain = AppDomain.CurrentDomain;
            // Every unhandled exception in this application domain goes to baseControl's handler.
            currentDomain.UnhandledException += new UnhandledExceptionEventHandler(this.baseControl.ExceptionHandler);
            // The key is grabbed exclusive and topmost; a failed grab is logged and startup
            // continues.
            RegisterUnusedDefaultKey();

            // Subscribes to termination of every application; TerminateOtherAppHandler filters for
            // the ambient app.
            ApplicationManager.ApplicationTerminated += this.TerminateOtherAppHandler;
            HWLog.H("[HW]End OnCreate");
        }

        /// <summary>
        /// Teardown order: stop the launch timer and music, tell the ambient app this app is about
        /// to end, then detach OnMessage, lower the window and release the key grab.
        /// </summary>
        protected override void OnTerminate() {
            base.OnTerminate();
            SerialLog.E("OnTerminate", "template-app");
            HWLog.H("[HW][TOMATO][ContentAppBase] OnTerminate ");
            this.baseControl.StopLaunchTimer();
            this.baseControl.StopMusic();
            // Sent before FinishMessageHandling is called with OnMessage.
            this.baseControl.SendMessageToAmbientApp(EMessageToAmbientApp.E_MESSAGE_PREPARED_TERMINATE);
            this.baseControl.FinishMessageHandling(this.OnMessage);
            // Lowering the window takes it off the top of the stack while the process shuts down.
            Window.Instance.Lower();

            // Releases the key grabbed in OnCreate, with the same key name and modes.
            UnRegisterUnusedDefaultKey();
        }

        protected override void OnAppControlReceived(AppControlReceivedEventArgs e) {
            base.OnAppControlReceived(e);
            SerialLog.E("[TOMATO] OnAppControlReceived ", "template-app");

            HWLog.H("[HW][TOMATO][ContentAppBase] OnAppControlReceived ");

            string command;
            // A RESET command returns at once, so launch data, message handling, key setup and the
            // launch timer are all skipped.
            if ((e.ReceivedAppControl as AppControl).ExtraData.TryGet("command", out command)
                && command == "RESET")
            {
                SerialLog.E(" Reset Case, not Normal Launch");
                return;
            }

            // Launch data reaches baseControl in every non-reset case, standalone included.
            this.baseControl.HandleAppControlReceivedEventArgs(e);

            HWLog.H("[HW][TOMATO][ContentAppBase] Check StandAlone");
            string standAlone;
            // Only the exact string "true" counts as standalone; a missing key or any other value
            // takes the normal path.
            if ((e.ReceivedAppControl as AppControl).ExtraData.TryGet("StandAlone", out standAlone)
                && standAlone == "true")
            {
                // do nothing.
            }
            else
            {
                SerialLog.E(" normal mode ");
                // Normal mode only: the window is tagged with an app-type hint, messages are wired
                // to OnMessage and key handling is set up.
                Window.Instance.AddAuxiliaryHint("wm.ambient.app.type", "template");
                HWLog.H("[HW][TOMATO][ContentAppBase] Init Message ");
                this.baseControl.InitMessageHandling(OnMessage);
                HWLog.H("[HW][TOMATO][ContentAppBase] Init Key Handling");
                InitKeyHandling();
                // Errors from reading the running context are logged and swallowed, so
                // OnAppControlReceived still completes.
                try
                {
                    HWLog.H("[HW][TOMATO][ContentAppBase] Check Running ");
                    string packageID = Tizen.Applications.Application.Current.ApplicationInfo.ApplicationId;
                    ApplicationRunningContext runningInstance = new ApplicationRunningContext(packageID);
                    SerialLog.E($"[{packageID}] app context state {runningInstance.State}");
                    // The launch timer starts only when this app is not already in the foreground;
                    // a foreground launch skips it.
                    if (!runningInstance.State.Equals(ApplicationRunningContext.AppState.Foreground))
                        this.baseControl.StartLaunchTimer(packageID);
                }
                catch (Exception except)
                {
                    SerialLog.E(except.ToString());
                }
            }

            HWLog.H("[HW][TOMATO][ContentAppBase] End OnAppControlReceived ");
        }

        /// <summary>
        /// Called from ReceivedEventMessage only for the exact values On and Off.
        /// </summary>
        protected virtual void OnHighContrastChanged(bool isHighContrast) {
            SerialLog.E(" High contrast changed : " + isHighContrast.ToString());
        }

        protected virtual void OnWallMotionSensorChanged(bool isUseWallMotionSensor) {
            SerialLog.E(" Wall Motion Sensor changed : " + isUseWallMotionSensor.ToString());
        }

        protected virtual void OnConfigUpdated() {
            SerialLog.E(" OnConfigUpdated");
        }

        /// <summary>
        /// Overrides that skip base lose the timer stop, window lowering and prepared-terminate
        /// message below.
        /// </summary>
        protected virtual void OnIconified() {
            SerialLog.E(" OnIconified");
            this.baseControl.StopLaunchTimer();
            Window.Instance.Lower();
            // Sends the same message as OnTerminate, although the process keeps running.
            this.baseControl.SendMessageToAmbientApp(EMessageToAmbientApp.E_MESSAGE_PREPARED_TERMINATE);
        }

        protected virtual void OnWindowTransitionEnd() {
            SerialLog.E(" On Window Transiton End");
        }

        /// <summary>
        /// Registered with baseControl in OnCreate, so every event that InvokeAppEventHandler
        /// raises arrives here.
        /// </summary>
        protected virtual void OnEvent(object sender, ContentAppEventArgs e) {
            SerialLog.E($" Event Type : {e.eventType} , value : {e.value}");
            HWLog.H("[HW][TOMATO][ContentAppBase] OnEvent ");
        }

        protected virtual void OnTTS(ETTSType type) {
            SerialLog.E(" TTS TYPE : " + type.ToString());
        }

        /// <summary>
        /// Invoked by the OnEnteredSetting and OnFinishSetting messages.
        /// </summary>
        [Obsolete("This method is supported on '19 StudioApp Only. Please do NOT use this method on other content apps.", false)]
        protected virtual void OnSettingMode(bool isOn) {
            SerialLog.E(" Setting Mode isOn : " + isOn.ToString());
        }

        protected virtual void OnContentSettingMode(bool isOn) {
            SerialLog.E(" Content Setting Mode isOn : " + isOn.ToString());
        }

        protected virtual void OnSettingChanged(string type, string value) {
            SerialLog.E(" Setting changed type : " + type + " value : " + value);
        }

        protected virtual void OnShow() {
            SerialLog.E("OnShow");
        }

        /// <summary>
        /// Reached when a message carries Status Exit and no Event item; the hook alone does not
        /// end the app.
        /// </summary>
        protected virtual void OnPreTerminate() {
            SerialLog.E(" On Pre Terminate ");
        }


        /// <summary>
        /// Values other than the three handled ones throw instead of sending a message.
        /// </summary>
        protected void NotiChangingIntensityResult(IntensityResultTypes resultType) {
            SerialLog.E("NotiChangingIntensityResult : " + resultType.ToString());
            switch (resultType) {
                case IntensityResultTypes.Success:
                    this.baseControl.SendMessageToAmbientApp(EMessageToAmbientApp.E_MESSAGE_SUCCEED_CHANGING_INTENSITY);
                    break;
                case IntensityResultTypes.FailMax:
                    this.baseControl.SendMessageToAmbientApp(EMessageToAmbientApp.E_MESSAGE_INTENSITY_MAX);
                    break;
                case IntensityResultTypes.FailMin:
                    this.baseControl.SendMessageToAmbientApp(EMessageToAmbientApp.E_MESSAGE_INTENSITY_MIN);
                    break;
                default:
                    throw new Exception("Invalid intensity result type.");
            }
        }

        /// <summary>
        /// This method is just for notification to Ambient App.
        /// NOT NEEDED to other applications.
        /// </summary>
        protected void NotiMusicStatusChanged(bool isPlayed) {
            // For example, isPlayed true yields E_EVENT_MUSIC_PLAYED.
            EContentAppEvent eventType = isPlayed ? EContentAppEvent.E_EVENT_MUSIC_PLAYED : EContentAppEvent.E_EVENT_MUSIC_STOPPED;
            SerialLog.E($"Music status : {isPlayed} , event : {eventType}");
            ContentAppEventArgs eventArgs = new ContentAppEventArgs();
            eventArgs.eventType = eventType;
            // Goes through OnUtilEvent rather than InvokeAppEventHandler, which the message
            // handlers use.
            this.baseControl.OnUtilEvent(this, eventArgs);
        }


        [Obsolete("This method is obsolete. Please do NOT use it.", false)]
        protected string GetAppConfigPath()
        {
            // The path is built from the application id; for an id "x.y" it is
            // /home/owner/share/AmbientConfigs/x.y/Configfile.json.
            string path = "/home/owner/share/AmbientConfigs/" + Tizen.Applications.Application.Current.ApplicationInfo.ApplicationId + "/Configfile.json";
            Console.WriteLine(" Config Path : " + path);
            HWLog.H("[HW][TOMATO][ContentAppBase] GetAppConfigPath ");
            return path;
        }

        /// <summary>
        /// Handles messages from the ambient app once InitMessageHandling has registered it in
        /// OnAppControlReceived.
        /// </summary>
        private void OnMessage(object sender, MessageReceivedEventArgs e)
        {
            SerialLog.E("Message Get", "template-app");
            HWLog.H("[HW][TOMATO][ContentAppBase] OnMessage ");
            // A message with no event args, no bundle or no key set is logged and dropped.
            if (e == null || e.Message == null || e.Message.Keys == null)
            {
                SerialLog.E("wrong parameter.", "template-app");
                return;
            }

            // Logs every item first, which helps trace messages that no case below handles.
            foreach(var key in e.Message.Keys)
            {
                SerialLog.E(key + " : " + e.Message.GetItem(key)?.ToString(), "template-app");
            }

            string evt;
            // When an Event item is present, it takes precedence and Status is never read.
            if (e.Message.TryGetItem("Event", out evt))
            {
                ReceivedEventMessage(evt, e);
            }
            else
            {
                string isStop;
                if (e.Message.TryGetItem("Status", out isStop))
                {
                    SerialLog.E("Event : " + isStop);
                    // Only Exit is acted on; other status values are ignored.
                    switch (isStop)
                    {
                        case "Exit" :
                            OnPreTerminate();
                            break;
                        default:
                            break;
                    }
                }
            }
        }

        /// <summary>
        /// Maps each event name to a hook, a baseControl call or a raised ContentAppEventArgs;
        /// names match exactly and case-sensitively, and unknown names do nothing.
        /// </summary>
        private void ReceivedEventMessage(string evt, MessageReceivedEventArgs e)
        {
            switch (evt)
            {
                case "ConfigUpdate" :
                    this.OnConfigUpdated();
                    break;
                case "BgImageUpdate" :
                    string fontValue;
                    // The font value is passed on even when the item could not be read.
                    e.Message.TryGetItem("fontValue", out fontValue);
                    SerialLog.E("Font color : " + fontValue);
                    this.baseControl.UpdateFontColor(fontValue);
                    break;
                case "HighContrast" :
                    string highContrastValue;
                    if (e.Message.TryGetItem("Value", out highContrastValue))
                    {
                        SerialLog.E("Value : " + highContrastValue);
                        // Values other than On and Off are logged but change nothing.
                        if (highContrastValue == "On")
                        {
                            OnHighContrastChanged(true);
                        }
                        else if (highContrastValue == "Off")
                        {
                            OnHighContrastChanged(false);
                        }
                    }
                    break;
                case "MusicStatus" :
                    string musicStatusValue;
                    if (e.Message.TryGetItem("Value", out musicStatusValue))
                    {
                        SerialLog.E("Value : " + musicStatusValue);
                        // Music is started or stopped through baseControl before subscribers hear
                        // the request event.
                        if (musicStatusValue == "RequestPlay")
                        {
                            this.baseControl.PlayMusicWithVolumeIncrease();
                            ContentAppEventArgs eventArgs = new ContentAppEventArgs();
                            eventArgs.eventType = EContentAppEvent.E_EVENT_REQUEST_MUSIC_PLAY;
                            this.baseControl.InvokeAppEventHandler(this, eventArgs);
                        }
                        else if (musicStatusValue == "RequestStop")
                        {
                            this.baseControl.StopMusicWithVolumeDecrease();
                            ContentAppEventArgs eventArgs = new ContentAppEventArgs();
                            eventArgs.eventType = EContentAppEvent.E_EVENT_REQUEST_MUSIC_STOP;
                            this.baseControl.InvokeAppEventHandler(this, eventArgs);
                        }
                    }
                    break;
                case "TemplateAppKey":
                    string templateAppKeyValue;
                    // Raises the same E_EVENT_KEY_RECEIVED type as OnKeyEventReceived, so
                    // subscribers cannot tell message keys from window keys by type.
                    if (e.Message.TryGetItem("Value", out templateAppKeyValue))
                    {
                        SerialLog.E("Value : " + templateAppKeyValue);
                        ContentAppEventArgs eventArgs = new ContentAppEventArgs();
                        eventArgs.eventType = EContentAppEvent.E_EVENT_KEY_RECEIVED;
                        eventArgs.value = templateAppKeyValue;
                        this.baseControl.InvokeAppEventHandler(this, eventArgs);
                    }
                    break;
                case "MusicFeasibility":
                    string musicFeasibilityValue;
                    if (e.Message.TryGetItem("Value", out musicFeasibilityValue))
                    {
                        SerialLog.E("Value : " + musicFeasibilityValue);
                        // Only exact true or false changes the flag; other values leave it as it
                        // was.
                        if (musicFeasibilityValue == "true")
                        {
                            this.baseControl.MusicFeasibility = true;
                        }
                        else if (musicFeasibilityValue == "false")
                        {
                            this.baseControl.MusicFeasibility = false;
                        }
                    }
                    break;
                case "finishtransition" :
                    OnWindowTransitionEnd();
                    break;
                case "OnPause" :
                    SerialLog.E("Message : OnPause");
                    // The ambient app drives the application's own pause and resume callbacks
                    // through messages.
                    this.OnPause();
                    break;
                case "OnResume" :
                    SerialLog.E("Message : OnResume");
                    this.OnResume();
                    break;
                case "OnIconified" :
                    SerialLog.E("Message : OnIconified");
                    OnIconified();
                    break;
                case "OnEnteredTTS" :
                    SerialLog.E("Message : OnEnteredTTS");
                    OnTTS(ETTSType.E_EVENT_ENTERED_TTS);
                    break;
                case "OnResumeTTS" :
                    SerialLog.E("Message : OnResumeTTS");
                    OnTTS(ETTSType.E_EVENT_RESUME_TTS);
                    break;
                case "OnEnteredSetting" :
                    SerialLog.E("Message : OnEnteredSetting");
                    // Both setting messages go to the obsolete OnSettingMode hook.
                    OnSettingMode(true);
                    break;
                case "OnFinishSetting" :
                    SerialLog.E("Message : OnFinishSetting");
                    OnSettingMode(false);
                    break;
                case "OnContentSetting" :
                    SerialLog.E("Message : OnContentSetting");
                    string contentSettingValue;
                    if(e.Message.TryGetItem("Value", out contentSettingValue))
                    {
                        SerialLog.E("Value : " + contentSettingValue);
                        // Only On and Off reach OnContentSettingMode.
                        if( contentSettingValue == "On")
                        {
                            OnContentSettingMode(true);
                        }
                        else if( contentSettingValue == "Off")
                        {
                            OnContentSettingMode(false);
                        }
                    }
                    break;
                case "OnSettingChanged" :
                    string settingValue;
                    if(e.Message.TryGetItem("Value", out settingValue))
                    {
                        SerialLog.E(" value param : " + settingValue);
                        // The value must have exactly one '?'; "mode?2" becomes ("mode", "2"),
                        // while "a?b?c" (3 parts) or a value with no '?' (1 part) is ignored.
                        string[] settingParameter = settingValue.Split('?');
                        if(settingParameter.Length == 2)
                        {
                            OnSettingChanged(settingParameter[0],settingParameter[1]);
                        }
                    }
                    break;
                case "OnShow" :
                    SerialLog.E("Message : " + evt);
                    OnShow();
                    break;
                case "OnIntensityChanged" :
                    string intensityInfo;
                    // The raw intensity text goes to subscribers unparsed, in eventArgs.value.
                    if(e.Message.TryGetItem("Value", out intensityInfo))
                    {
                        ContentAppEventArgs eventArgs = new ContentAppEventArgs();
                        eventArgs.eventType = EContentAppEvent.E_EVENT_INTENSITY_CHANGED;
                        eventArgs.value = intensityInfo;
                        this.baseControl.InvokeAppEventHandler(this, eventArgs);
                    }
                    break;
                default:
                    break;
            }
        }

        private void OnKeyEventReceived(object sender, Window.KeyEventArgs e) {
            SerialLog.E("");
            // Only key-down events are forwarded; key-up events are dropped.
            if (e.Key.State == Key.StateType.Down) {
                SerialLog.E("e.Key.KeyPressedName : " + e.Key.KeyPressedName);
                ContentAppEventArgs eventArgs = new ContentAppEventArgs();
                eventArgs.eventType = EContentAppEvent.E_EVENT_KEY_RECEIVED;
                // The pressed key name becomes the event value.
                eventArgs.value = e.Key.KeyPressedName;
                this.baseControl.InvokeAppEventHandler(this, eventArgs);
            }
        }

        /// <summary>
        /// Called only in normal (non-standalone) launches; the window stops accepting focus and
        /// TVWindow is told to ignore its key events.
        /// </summary>
        private void InitKeyHandling() {
            Window.Instance.SetAcceptFocus(false);
            TVWindow.IgnoreKeyEvent(Window.Instance);
        }

        private void RegisterUnusedDefaultKey() {
            try {
                // The same key name and mode flags must be used when ungrabbing.
                TVWindow.GrabKey(Window.Instance, "XF863XSpeed", TVKeyGrabModes.Exclusive | TVKeyGrabModes.Topmost);
            } catch (Exception e) {
                SerialLog.E(e.ToString());
            }
        }

        private void UnRegisterUnusedDefaultKey() {
            try {
                // Exceptions are logged only, so termination continues even if the key was never
                // grabbed.
                TVWindow.UnGrabKey(Window.Instance, "XF863XSpeed", TVKeyGrabModes.Exclusive | TVKeyGrabModes.Topmost);
            } catch (Exception e) {
                SerialLog.E(e.ToString());
            }
        }

        private void TerminateOtherAppHandler(object sender, ApplicationTerminatedEventArgs e) {
            SerialLog.E("app : " + e.ApplicationRunningContext.ApplicationId);
            // Exact, case-sensitive match on the ambient app's id; other apps ending are ignored.
            if (e.ApplicationRunningContext.ApplicationId.Equals("org.tizen.ambientapp")) {
                ContentAppExitHandler();
            }
        }

        private void ContentAppExitHandler() {
            SerialLog.E("EXIT content app");
            // Exit asks the framework to end the application, which then leads to the OnTerminate
            // cleanup.
            Exit();
        }
    }
}
