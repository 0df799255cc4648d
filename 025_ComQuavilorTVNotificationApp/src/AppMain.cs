/*
 * Runs a transparent overlay window that shows notification banners, a notification center and a
 * settings popup, and exits once nothing is on screen. AppMain handles lifecycle callbacks and
 * app-control requests and routes them to the notification provider, the views and the static
 * AppStatus. AppStatus holds the shared state: the current status value, which sets window type,
 * notification level and a published state key, plus one exit timer. Most paths end in
 * TryExitAfter, which moves the status to Background and arms that timer. When the timer fires
 * with no views left, TryExit runs the PreExit handlers and ends the application.
 */
using System;
using System.Linq;

using Tizen.TV.FLUX;

using Tizen.Applications;
using Tizen.Applications.NotificationEventListener;

namespace Com.Quavilor.TV.NotificationApp
{
    using Tizen.NUI;
    using TVKeyGrabModes = Tizen.TV.FLUX.TVKeyGrabModes;
    using TVWindow = Tizen.TV.FLUX.TVWindow;

    using Com.Quavilor.TV.NotificationApp.Common;

    /// <summary>
    /// Application entry and lifecycle handler; most of its state lives in the static AppStatus so
    /// that views and timers can read and change it without holding this instance.
    /// </summary>
    class AppMain : FluxApplication
    {
        // Ambient app type
        // 1) normal : display between hard-keyboard and soft-keyboard
        // 2) overlay : display above soft-keyboard
        const string AMBIENT_APP_TYPE = "overlay";

        /// <summary>
        /// The window is created transparent; the shown views draw over whatever is beneath it.
        /// </summary>
        public AppMain() : base(WindowMode.Transparent)
        { 
        }

        /// <summary>
        /// Window hints are set here, before OnCreate, so the window manager reads them when the
        /// window is first mapped.
        /// </summary>
        protected override void OnPreCreate()
        {
            base.OnPreCreate();

            // The window refuses focus until OnResume allows it, so a hidden overlay does not take
            // key input.
            Window.Instance.AddAuxiliaryHint("wm.comp.win.effect.enable", "0");
            Window.Instance.AddAuxiliaryHint("wm.ambient.app.type", AMBIENT_APP_TYPE);
            Window.Instance.BackgroundColor = Color.Transparent;
            Window.Instance.SetAcceptFocus(false);
        }

        protected override void OnCreate()
        {
            NotiLogger.Info("OnCreate!! ");

            // The reset check runs before Initialize, so a pending reset deletes the stored
            // notifications before the data provider loads any of them.
            CheckNeedToResetNoti();

            Initialize();
            base.OnCreate();
        }

        /// <summary>
        /// Order matters: configuration and settings first, then the data provider, then the app
        /// singleton that builds on them; the UI context is captured and the keys are grabbed last.
        /// </summary>
        static void Initialize()
        {
            // CONFIG 
            SystemConfig.Init();
            NotificationSetting.Init();
            Voice.BixbyManager.Init();

            // DataProvider
            NotificationDataProvider.Init();

            // NotificationApp
            NotificationApp.Instance.Init();

            // Captured on the thread running OnCreate, which is the UI thread, so other code can
            // post work back to it through this static property.
            UISynchronizationContext = System.Threading.SynchronizationContext.Current;

            Tizen.TV.NUI.AudioFeedback.Instance.StateAudioFeedbackEnable = true;

            GrabKeys();
        }

        /// <summary>
        /// Each extra-data key is handled independently, in the order the keys are returned. After
        /// the loop the app tries to schedule exit in 5 seconds unless it is already in Background;
        /// TryExitAfter refuses while a view is showing (status 1 to 99), so in practice this only
        /// arms the timer from None or Exit.
        /// </summary>
        protected override void OnAppControlReceived(AppControlReceivedEventArgs e)
        {
            var appControl = e.ReceivedAppControl;
            foreach (var key in appControl?.ExtraData?.GetKeys())
            {
                NotiLogger.Info("Appcontrol received key " + key);
                var currentValue = appControl.ExtraData.Get(key) as string;
                switch (key)
                {
                    case "view": 
                        OnDrawViewRequested(currentValue, appControl);
                        break;

                    case "NOTIFICATION_PRIVATE_ID":
                        OnNotificationEventReceived(currentValue);
                        break;

                    // A preload value that parses as uint is clamped by TryExitAfter, so "20"
                    // gives a 10 second wait and "1" gives 3 seconds; a value that does not parse
                    // is ignored.
                    case "preload":
                    {
                        uint preloadTime;
                        if (uint.TryParse(currentValue, out preloadTime))
                        {
                            AppStatus.TryExitAfter(preloadTime);
                        }
                        break;
                    }

                    // Both keys rerun the same reset check used at creation; it does nothing
                    // unless the Reset setting reads 0.
                    case "smarthub_reset": //fall through
                    case "firstboot":
                        NotiLogger.Info(key);
                        CheckNeedToResetNoti();
                        break;

                    case "service_register":
                        NotificationSetting.RegisterService(currentValue);
                        break;

                    case "service_unregister":
                        NotificationSetting.UnregisterService(currentValue);
                        break;

                    // Only the value "clear" forces a collection; any other value does nothing.
                    case "memory":
                        if (currentValue == "clear")
                        {
                            GC.Collect();
                        }

                        break;

                    case "tomato":
                        Tests.Test.Instance.TomatoTest();
                        break;

                    // The value is expected as "id,packageName" and is parsed by
                    // OnExpiredNotiAlarmReceived.
                    case "expired_notification":
                        NotiLogger.Error("[Alarm] Expired");
                        OnExpiredNotiAlarmReceived(currentValue);
                        break;

                    case "testtest":
                        if (currentValue == "send")
                        {
                            Tests.Test.Instance.SendDummyNotification();
                        }
                        else if (currentValue == "send2")
                        {
                            Tests.Test.Instance.TestVideoNotification();
                        }
                        break;
                }
            }

            //  앱이 시작하는 경우는 ( background->launch , terminate-> launch ) 두가지. 
            if (AppStatus.CurrentStatus != AppStatus.StatusValue.Background)
                AppStatus.TryExitAfter(5);


            base.OnAppControlReceived(e);

        }

        /// <summary>
        /// Handles a launch tied to one notification id. Only the first such event is processed:
        /// once initialUniqueNumber is set below, later calls return at the check that follows. A
        /// value of -1 means the notification is already gone.
        /// </summary>
        static void OnNotificationEventReceived(string uniqueId)
        {
            int resultValue;
            // NumberStyles.Any with the invariant culture accepts signs and surrounding spaces; if
            // parsing fails, resultValue stays 0 and is then looked up as id 0.
            int.TryParse(uniqueId, System.Globalization.NumberStyles.Any, System.Globalization.CultureInfo.InvariantCulture, out resultValue);
            if (NotificationDataProvider.initialUniqueNumber != ComDef.UNDEFINED)
            {
                NotiLogger.Error("ignored");
                return;
            }

            if (resultValue == -1)
            {
                NotiLogger.Info("notification has been deleted");
                return;
            }
            try
            {
                var eventArgs = NotificationListenerManager.GetNotificationEventArgs(resultValue);

                if (eventArgs == null)
                {
                    NotiLogger.Error("notification " + resultValue + " not found.");
                    return;
                }

                // Recorded before processing, so even if processing fails the id still blocks
                // later events.
                NotificationDataProvider.initialUniqueNumber = resultValue;
                // process notification here
                NotificationDataProvider.ProcessNotificationAddEvent(eventArgs);

            }
            catch (Exception ex)
            {
                NotiLogger.Error("Failed to GetNotificationEventArgs :" + ex.Message);
            }
        }

        /// <summary>
        /// Deletes one expired notification unless the center is open, then always schedules exit
        /// after 3 seconds through the finally block.
        /// </summary>
        static void OnExpiredNotiAlarmReceived(string info)
        {
            if (AppStatus.CurrentStatus == AppStatus.StatusValue.Center)
            {
                return;
            }

            try
            {
                // A string without a comma throws at infoString[1] and lands in the catch; a
                // non-numeric id leaves id at 0 and the delete still runs.
                var infoString = info.Split(",");
                int id;
                int.TryParse(infoString[0], out id);
                var packageName = infoString[1];

                NotificationDataController.Instance.Delete(packageName, id);
            }
            catch
            {
                NotiLogger.Error("Failed to parse expiredInfo");
            }
            finally
            {
                AppStatus.TryExitAfter(3);
            }
        }

        /// <summary>
        /// Maps the requested view name to a view; unknown names are ignored.
        /// </summary>
        static void OnDrawViewRequested(string viewName , ReceivedAppControl appControl)
        {
            switch (viewName)
            {
                case "center":
                    NotificationApp.Instance.ShowNotificationCenter();
                    break;


                case "setting":
                {
                    string launchedFromCenter;
                    // TryGet leaves launchedFromCenter null when "focus_to" is absent, and null is
                    // passed on as is.
                    appControl.ExtraData.TryGet("focus_to", out launchedFromCenter);
                    NotificationApp.Instance.ShowSettingPopup(launchedFromCenter);
                    break;
                }

                case "banner":
                    NotiLogger.Info("[BannerView Type Check] Start");
                    Tests.Test.Instance.SendBannerViewTestNotification(appControl);
                    break;
            }
        }

        //*************************
        //* Override Methods
        //*************************

        protected override void OnPause()
        {
            // app is explicitly DAMAGED by system under some condition.
            base.OnPause();

            
            // The flag is set by SetOrChangeVirtualScreenId when it hides a visible window to move
            // it to another virtual screen; the pause that hide causes is answered by showing the
            // window again instead of tearing the views down, and the flag is cleared so it covers
            // one pause only.
            if (AppStatus.WantToPreventAppTerminatingOnPauseOnce == true)
            {
                NotiLogger.Info("Show Window");
                Window.Instance.Show();
                Window.Instance.Activate(); 
                AppStatus.WantToPreventAppTerminatingOnPauseOnce = false;
            }
            else
            {
                isHidden = true;
                Window.Instance.SetAcceptFocus(false);
                NotiLogger.Info("OnPause");
                if (AppStatus.CurrentStatus != AppStatus.StatusValue.Background && !isTerminating)
                {
                    // Iterates a copied list, so views that leave the ViewManager while pausing do
                    // not disturb the loop.
                    var list = ViewManager.Instance.GetViews().ToList();
                    for (int i = 0; i < list.Count; i++)
                    {
                        var view = list[i];
                        view.Pause();
                    }

                    // Views are removed before the status becomes Background, so when the exit
                    // timer fires ViewCount is already 0 and exit can go ahead.
                    ViewManager.Instance.RemoveAll();

                    AppStatus.CurrentStatus = AppStatus.StatusValue.Background;

                    AppStatus.TryExitAfter(5);
                }
            }
        }

        /// <summary>
        /// isHidden is cleared here and set on pause; SetOrChangeVirtualScreenId reads it to decide
        /// whether a hide is needed.
        /// </summary>
        protected override void OnResume()
        {
            isHidden = false;
            NotiLogger.Info("OnResume");
            base.OnResume();
            ViewManager.Instance.HideTimer.StartTimer();
            Window.Instance.SetAcceptFocus(true);
        }

        protected override void OnTerminate()
        {
            NotiLogger.Info("OnTerminate");

            UngrabKeys();
            // The exit timer is stopped and disposed by Finish after the key grabs and retry timer
            // are released.
            NotificationDataProvider.RemoveRetryTimer();
            AppStatus.Finish();
            Voice.BixbyManager.DeInit();

            SystemConfig.DeInit();
            base.OnTerminate();
        }

        protected override void OnLocaleChanged(LocaleChangedEventArgs e)
        {
            base.OnLocaleChanged(e);
            NotiLogger.Info(string.Format("Local has been changed to : {0} . CurrentCulture is {1}", e.Locale, System.Globalization.CultureInfo.CurrentCulture));
            // change culture if exists

            try
            {
                // Tizen locale strings are converted to .NET culture names first; if the result is
                // not a valid culture the catch falls back to en-US.
                var cultureInfo = new System.Globalization.CultureInfo(Tizen.TV.Application.Utility.LanguageUtil.ConvertTizenLocaleToDotnetLocale(e.Locale));
                NotificationAppTextResources.Resources.Culture = cultureInfo;
            }
            catch
            {
                NotiLogger.Error("Failed to change culture info. restart required.");
                NotificationAppTextResources.Resources.Culture = new System.Globalization.CultureInfo("en-US");
            }
            
        }

        /// <summary>
        /// Logs the memory status with the generation 0 collection count; nothing is freed beyond
        /// what the base class does.
        /// </summary>
        protected override void OnLowMemory(LowMemoryEventArgs e)
        {
            NotiLogger.Error(string.Format("{0} LowMemory !!!{1}" , e.LowMemoryStatus ,  System.GC.CollectionCount(0)));

            // free memory if needed
            base.OnLowMemory(e);
        }

        /// <summary>
        /// Blocks until the window manager is ready before the application object and its window
        /// are created; Run returns only when the app exits.
        /// </summary>
        static void Main(string[] args)
        {
            NotiLogger.Error("Start Main");

            WaitForWmReady();
            AppMain app = new AppMain();
            app.Run(args);

            NotiLogger.Info("Dispose appMain");
            app.Dispose();
        }

        /// <summary>
        /// Each wait is given 10000 as its timeout and the loop repeats, logging a warning, until
        /// WaitEvent on "/run/.wm_ready" returns 0.
        /// </summary>
        static void WaitForWmReady()
        {
            while (Tizen.TV.System.Framework.Lwipc.Lwipc.WaitEvent("/run/.wm_ready", 10000) != 0)
            {
                NotiLogger.Warn("Waiting for wm_ready..");
            }
        }

        /// <summary>
        /// FlagKeyGrab keeps the grab from running twice; UngrabKeys checks the same flag and
        /// releases the same keys with the same modes.
        /// </summary>
        static void GrabKeys()
        {
            if (AppStatus.FlagKeyGrab == false)
            {
                NotiLogger.Debug("GrabKeys");
                AppStatus.FlagKeyGrab = true;
                // 앱 상태에 따라 키 입력을 분기하는 경우 이용하세요 .. 
                TVWindow.GrabKey(Window.Instance, "Up", TVKeyGrabModes.TOP | TVKeyGrabModes.EXCLUSIVE);
                TVWindow.GrabKey(Window.Instance, "Left", TVKeyGrabModes.TOP | TVKeyGrabModes.EXCLUSIVE);
                TVWindow.GrabKey(Window.Instance, "Right", TVKeyGrabModes.TOP | TVKeyGrabModes.EXCLUSIVE);
                TVWindow.GrabKey(Window.Instance, "Down", TVKeyGrabModes.TOP | TVKeyGrabModes.EXCLUSIVE);
                TVWindow.GrabKey(Window.Instance, "Return", TVKeyGrabModes.TOP | TVKeyGrabModes.EXCLUSIVE);
                TVWindow.GrabKey(Window.Instance, "XF86Back", TVKeyGrabModes.TOP | TVKeyGrabModes.EXCLUSIVE);
                // XF86Exit is grabbed with TOP only, not EXCLUSIVE, unlike the other keys.
                TVWindow.GrabKey(Window.Instance, "XF86Exit", TVKeyGrabModes.TOP);
            }
        }

        static void UngrabKeys()
        {
            if (AppStatus.FlagKeyGrab == true)
            {
                NotiLogger.Debug("UngrabKeys");
                AppStatus.FlagKeyGrab = false;
                TVWindow.UnGrabKey(Window.Instance, "Up", TVKeyGrabModes.TOP | TVKeyGrabModes.EXCLUSIVE);
                TVWindow.UnGrabKey(Window.Instance, "Left", TVKeyGrabModes.TOP | TVKeyGrabModes.EXCLUSIVE);
                TVWindow.UnGrabKey(Window.Instance, "Right", TVKeyGrabModes.TOP | TVKeyGrabModes.EXCLUSIVE);
                TVWindow.UnGrabKey(Window.Instance, "Down", TVKeyGrabModes.TOP | TVKeyGrabModes.EXCLUSIVE);
                TVWindow.UnGrabKey(Window.Instance, "Return", TVKeyGrabModes.TOP | TVKeyGrabModes.EXCLUSIVE);
                TVWindow.UnGrabKey(Window.Instance, "XF86Back", TVKeyGrabModes.TOP | TVKeyGrabModes.EXCLUSIVE);
                TVWindow.UnGrabKey(Window.Instance, "XF86Exit", TVKeyGrabModes.TOP);
            }
        }

        /// <summary>
        /// Runs the reset only when the Reset setting is read successfully (return 0) and its value
        /// is 0. The last step writes Reset as 1, so later calls skip the block until the setting
        /// is written back to 0; an exception at any step is logged and the remaining steps are
        /// skipped.
        /// </summary>
        private static void CheckNeedToResetNoti()
        {
            try
            {
                int resetTriggered;
                if (Tizen.TV.System.Information.SystemSettings.GetValueInt(Tizen.TV.System.Information.SystemSettingsKey.Reset, out resetTriggered) == 0 && resetTriggered == 0)
                {
                    NotiLogger.Info("reset notification");
                    NotificationListenerManager.DeleteAll();

                    // ResetTriggered is a separate setting from Reset and is written as 0 here.
                    Tizen.TV.System.Information.SystemSettings.SetValueInt(Tizen.TV.System.Information.SystemSettingsKey.ResetTriggered, 0);
                    
                    // remove shared resource
                    if (System.IO.Directory.Exists(Resource.SharedResPath))
                    {
                        var files = System.IO.Directory.EnumerateFiles(Resource.SharedResPath);
                        foreach (var file in files)
                        {
                            System.IO.File.Delete(file);
                            NotiLogger.Info("delete:" + file);
                        }
                        NotiLogger.Info("reset shared resource dir:" + Resource.SharedResPath);
                    }

                    // 마지막에 설정해준다. device API 를 호출하여 notification 을 모두 삭제했을 때 
                    // 삭제한 노티를 무시하고 종료해버리는 경우가 있음.
                    Tizen.TV.System.Information.SystemSettings.SetValueInt(Tizen.TV.System.Information.SystemSettingsKey.Reset, 1);
                }
            }
            catch(Exception ex)
            {
                NotiLogger.Error("Failed to get reset value:" + ex.Message);
            }
        }

        /// <summary>
        /// Set by TryExit before the PreExit handlers run; OnPause reads it to skip view teardown
        /// while exiting.
        /// </summary>
        public static bool isTerminating = false;
        /// <summary>
        /// Starts true because the window is not shown until the first resume.
        /// </summary>
        public static bool isHidden = true;
        /// <summary>
        /// Null until Initialize runs.
        /// </summary>
        public static System.Threading.SynchronizationContext UISynchronizationContext { get; private set; } = null;
    }

    /// <summary>
    /// Shared application state. Status values are ordered so that range checks work: Exit and None
    /// are at or below 0, the visible views are 1 to 3, and Background is 100.
    /// </summary>
    public static class AppStatus
    {
        static int status = StatusValue.None;

        /// <summary>
        /// Setting the same value again does nothing. A change records PrevStatus, then applies
        /// window settings for the new value; for example Background (100) to Center (2) shows and
        /// activates the window, stops the exit timer, makes the window Normal at Base level, sets
        /// the Menu UI type, writes 2 to the state key and updates the virtual screen.
        /// </summary>
        public static int CurrentStatus
        {
            get { return status; }
            set
            {
                if (status != value)
                {
                    NotiLogger.Info("status : " + value.ToString());
                    PrevStatus = status;
                    // The window is shown again only when coming out of Background or Exit into a
                    // view status from 1 to 99; coming from None it is not shown here.
                    if (PrevStatus == StatusValue.Background || PrevStatus == StatusValue.Exit)
                    {
                        if (value > 0 && value < 100)
                        {
                            NotiLogger.Error("Show Window");
                            Window.Instance.Show();
                            Window.Instance.Activate();
                            StopWaitingTimer();
                        }
                    }
                    status = value;
                    // Banner is the only case using a Notification window type at High level;
                    // Center and Setting share one setup.
                    switch (value)
                    {
                        case StatusValue.Center:
                        case StatusValue.Setting: //fall through
                            Window.Instance.Type = WindowType.Normal;
                            Window.Instance.SetNotificationLevel(NotificationLevel.Base);
                            Tizen.TV.Application.AppContextExtension.SetUIType(Tizen.TV.Application.UIType.Menu);
                            Tizen.TV.System.Vconf.SetInt("memory/notification/current_state", value);
                            SetOrChangeVirtualScreenId(value);
                            break;

                        case StatusValue.Banner:
                            Window.Instance.Type = WindowType.Notification;
                            Window.Instance.SetNotificationLevel(NotificationLevel.High);
                            Tizen.TV.Application.AppContextExtension.SetUIType(Tizen.TV.Application.UIType.Quasi);
                            Tizen.TV.System.Vconf.SetInt("memory/notification/current_state", value);
                            SetOrChangeVirtualScreenId(value);
                            break;

                        case StatusValue.Background:
                            Window.Instance.Hide();
                            break;

                        default:
                            // Exit (-1) and None (0) both publish None, so the published state
                            // never holds -1.
                            if (value <= StatusValue.None)
                            {
                                Tizen.TV.System.Vconf.SetInt("memory/notification/current_state", StatusValue.None);
                            }
                            break;
                    }
                }
            }
        }

        /// <summary>
        /// True for None, Exit and Background; any view status blocks exit.
        /// </summary>
        public static bool CanExit
        {
            get
            {
                if (CurrentStatus <= StatusValue.None ||
                    CurrentStatus == StatusValue.Background)
                {
                    return true;
                }

                return false;
            }
        }

        public static int PrevStatus { get; private set; } = StatusValue.None;
        public static bool FlagKeyGrab { get; set; } = false;
        /// <summary>
        /// True only for Banner, Center and Setting; it does not include Background.
        /// </summary>
        public static bool IsViewShowing { get => (CurrentStatus > StatusValue.None && CurrentStatus < StatusValue.Background); }
        public static bool IsNewNotification { get; set; } = false;
        public static bool WantToPreventAppTerminatingOnPauseOnce { get; set; } = false;
        public static bool IsFirstEnterIntoNotificationCenter { get; internal set; } = true;
        public static long firstShownNotificationTime = -1;
        /// <summary>
        /// Raised by TryExit just before exiting; a handler can move the status to a view value to
        /// cancel the exit.
        /// </summary>
        public static event Action PreExit;

        /// <summary>
        /// The numeric values are compared by range elsewhere, so new values must keep views
        /// between None and Background.
        /// </summary>
        public static class StatusValue
        {
            public const int Exit = -1;
            public const int None = 0;
            public const int Banner = 1;
            public const int Center = 2;
            public const int Setting = 3;
            public const int Background = 100;
        }

        /// <summary>The views' other names for the status values.</summary>
        public static class Status
        {
            public const int Idle = StatusValue.None;
            public const int Foreground = StatusValue.Banner;
            public const int NotiBanner = StatusValue.Banner;
            public const int NotiCenter = StatusValue.Center;
            public const int Dialogue = StatusValue.Setting;
        }

        public static class AppState
        {
            public const int NONE = StatusValue.None;
        }

        /// <summary>
        /// Refused while a view is showing. Otherwise the delay is clamped to 3 to 10 seconds (1
        /// gives 3, 5 stays 5, 30 gives 10), one shared timer is created or restarted, and the
        /// status moves to Background, which hides the window.
        /// </summary>
        internal static void TryExitAfter(uint second)
        {
            if (IsViewShowing)
            {
                NotiLogger.Error("Failed to change the state to Waiting.");
                return;
            }

            if (second <= 3)
            {
                second = 3;
            }
            else if (second > 10)
            {
                second = 10;
            }

            NotiLogger.Info(second.ToString());

            if (exitTimer == null)
            {
                NotiLogger.Info(second.ToString() + "s timer start");
                CreateExitTimer(second);
            }
            else
            {
                // Interval is stored in milliseconds while second is in seconds; when they differ
                // the timer is stopped and given the new length in milliseconds before the restart
                // below.
                if (exitTimer.Interval != second)
                {
                    exitTimer.Stop();
                    exitTimer.Interval = second * 1000;
                }
            }
            
            exitTimer.Start();

            // The status is set after the timer starts; if the status was already Background the
            // setter does nothing.
            CurrentStatus = StatusValue.Background;
        }

        /// <summary>
        /// CanExit is checked again after PreExit because handlers may have changed the status; the
        /// exit goes ahead only if it is still allowed.
        /// </summary>
        async static void TryExit()
        {
            if (!CanExit)
            {
                NotiLogger.Error("Failed to exit : Current AppStatus is " + CurrentStatus.ToString());
                return;
            }

            if (CanExit)
            {
                NotiLogger.Info("Try Exit");
                AppMain.isTerminating = true;
                PreExit?.Invoke();

                if (!CanExit)
                {
                    NotiLogger.Error("Termination Cancelled!!");
                    return;
                }
                NotiLogger.Error("Exit");
                Tizen.Applications.Application.Current.Exit();
            }
        }

        /// <summary>
        /// One timer for the whole app; it is created on first use and cleared only by Finish.
        /// </summary>
        private static Timer exitTimer = null;

        /// <summary>
        /// The timer is built with the interval in milliseconds and is not started here;
        /// TryExitAfter starts it.
        /// </summary>
        private static void CreateExitTimer(uint second)
        {
            if (exitTimer != null)
                return;

            exitTimer = new Timer(second * 1000);
            exitTimer.Tick += OnTimedEvent;
        }

        /// <summary>
        /// Stops without disposing, so TryExitAfter can restart the same timer.
        /// </summary>
        internal static void StopWaitingTimer()
        {
            exitTimer?.Stop();
        }

        /// <summary>
        /// Called from OnTerminate; after this a later TryExitAfter would create a new timer.
        /// </summary>
        internal static void Finish()
        {
            if (exitTimer != null)
            {
                exitTimer.Stop();
                exitTimer.Dispose();
                exitTimer = null;
            }
        }

        /// <summary>
        /// Holds the id of the virtual screen window hint once SetOrChangeVirtualScreenId has added
        /// it; until then the set call below uses this starting value.
        /// </summary>
        public static uint virtualWindowId = 0xffffffff;
        /// <summary>
        /// Moves the window to the virtual screen matching the status, only when wall support is
        /// on; Banner uses the top layout, Center and Setting the center layout, and any other
        /// status leaves the hint alone.
        /// </summary>
        internal static void SetOrChangeVirtualScreenId(int value)
        {

            if (!SystemConfig.TheWallSupport)
                return;

            string virtualScreenType;
            switch (value)
            {
                case StatusValue.Banner:
                    virtualScreenType = "Top_RightEdge_80";
                    break;

                case StatusValue.Center:
                case StatusValue.Setting:
                    virtualScreenType = "Center_RightEdge_80";
                    break;

                default:
                    return;
            }
            
            // Nothing is done when the hint already holds the wanted layout, which avoids a
            // needless hide and pause.
            if ( Window.Instance.GetAuxiliaryHintValue(virtualWindowId) == virtualScreenType)
            {
                NotiLogger.Info("no need to change");
                return;
            }

            // A visible window is hidden after the hint changes; the flag makes the pause caused
            // by that hide show the window again instead of sending the app to Background.
            if (AppMain.isHidden == false)
            {
                NotiLogger.Info("Need to Hide window!");
                WantToPreventAppTerminatingOnPauseOnce = true;
            }

            NotiLogger.Info("virtualScreenType is (" + virtualScreenType + ")");
            // If the stored id cannot be updated, the hint is added and its returned id kept for
            // later calls.
            if (Window.Instance.SetAuxiliaryHintValue(virtualWindowId, virtualScreenType) == false)
            {
                virtualWindowId = Window.Instance.AddAuxiliaryHint("wm.virtualscreen.id", virtualScreenType);
            }

            if (WantToPreventAppTerminatingOnPauseOnce == true)
            {
                // if currently visible state change , transition effect occur and hide call occurs
                NotiLogger.Error("Hide Window");
                Window.Instance.Hide();
            }
        }

        /// <summary>
        /// Returning false ends the timer's repeats, so each Start gives one tick. If a view status
        /// was set meanwhile, the wait just stops; if the status is still Background but views
        /// remain, the tick ends without exiting.
        /// </summary>
        private static bool OnTimedEvent(object sender, Timer.TickEventArgs e)
        {
            if (CurrentStatus != StatusValue.Background)
            {
                NotiLogger.Info("Stop waiting Status :" + CurrentStatus.ToString());
                StopWaitingTimer();
                return false;
            }
            NotiLogger.Info("time's up");
            if (ViewManager.Instance.ViewCount == 0)
            {
                // Exit is set first so CanExit holds inside TryExit and the published state is
                // written as None.
                CurrentStatus = StatusValue.Exit;
                TryExit();
            }
            return false;
        }
    }
}
