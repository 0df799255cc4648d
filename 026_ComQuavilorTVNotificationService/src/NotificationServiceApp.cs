/*
 * Runs a background notification service that gets messages from a push connection and from app
 * controls, turns them into posted notifications or actions, and exits itself once it has been
 * idle for a while. OnCreate sets the locale, prepares the shared resource directory, may wipe
 * notifications, connects push and registers services, in that order. Push messages and
 * app-control keys both go through HandleNotification or the matching controller. ExitManager
 * instances mark busy periods, and a shared timer posts ExitApp to the main context once push
 * registration is complete and no instance is still in use.
 */
namespace Com.Quavilor.TV.NotificationServiceApp
{
    using System;
    using System.Collections.Generic;
    using System.Diagnostics;
    using System.Linq;
    using System.Runtime;
    using Tizen.Applications;
    using Tizen.Applications.NotificationEventListener;
    using LitJson;
    using System.IO;
    using System.Threading;
    using Tizen.Applications.DataControl;

    class NotificationServiceApp : ServiceApplication
    {
        /**
        * if FirstBoot is true, all notification of firstboot is inactive as default
        * until activated by command.
        */
        private PushManager pushManager = null;
        public static bool FirstBoot { get; internal set; } = false;

        const string ServiceRegisteredDB = "/tmp/noti_service_registered";
        /// <summary>
        /// Captured from the calling thread in OnCreate before anything else runs.
        /// </summary>
        public static SynchronizationContext currentContext;

        /// <summary>
        /// Stops the idle timer before asking the application to exit, so no later tick can post a
        /// second exit.
        /// </summary>
        public static void ExitApp()
        {
            ComUtil.LOGI("exit app");

            ExitManager.DestroyTimer();
            Tizen.Applications.Application.Current.Exit();
        }

        /// <summary>
        /// Parses the payload and handles it according to its message type. Push messages that
        /// arrive while FirstBoot is set are made invisible. Types other than None and Action are
        /// dropped. A payload that fails to parse is logged and ignored.
        /// </summary>
        private void HandleNotification(string message, bool isPushMessage = false)
        {
            NotificationInfo notiInfo;

            notiInfo = NotificationPayloadParser.ParseMessage(message);

            if (notiInfo == null)
            {
                ComUtil.LOGI("notiInfo is null");
                return;
            }

            if (isPushMessage && FirstBoot)
            {
                notiInfo.VisibleState = false;
            }

            // Any pending reminder with the same tag is cancelled before the new notification is
            // posted or acted on.
            if (notiInfo.IsRemindable)
            {
                NotificationRemindController.CancelRemind(notiInfo.Tag);
            }

            switch (notiInfo.MessageType)
            {
                case NotificationPayloadData.MessageType.None:
                    NotificationController.PostNotifcation(notiInfo);
                    break;

                case NotificationPayloadData.MessageType.Action:
                    ActionHandler.RequestAction(notiInfo.ActionType, notiInfo.Action);
                    break;

                default:
                    break;
            }
            // The parsed info is disposed on every path that gets past the null check, including
            // unknown message types.
            notiInfo.Dispose();
            notiInfo = null;
        }

        /// <summary>
        /// Handler for push messages. The ExitManager re-arms the exit timer to fire no sooner than
        /// 5 seconds from now, and it counts as busy until the message has been handled.
        /// </summary>
        public void OnReceiveNotification(string message)
        {
            using (ExitManager exitManager = new ExitManager(5))
            {
                HandleNotification(message, true);
            }
        }

        /// <summary>
        /// A push error ends the service at once instead of waiting for the idle timer.
        /// </summary>
        public void OnReceiveNotificationError(string message)
        {
            ComUtil.LOGE("OnReceiveNotificationError : " + message);
            ExitApp();
        }

        protected override void OnCreate()
        {
            ComUtil.LOGI("OnCreate");

            // The main context must be recorded before the init steps below, because ExitManager
            // later posts ExitApp through it.
            currentContext = SynchronizationContext.Current;

            base.OnCreate();
            AppDomain.CurrentDomain.UnhandledException += new UnhandledExceptionEventHandler(OnCurrentDomainUnhandledException);
            MainContextHandler.Instance.SetMainContext();
            SetLocale();
            // InitResourceDir runs CheckNeedToResetNoti while pushManager is still null, so the
            // disconnect inside that check is skipped at startup.
            InitResourceDir();
            InitPushManager();
            // Registration comes last, after push has connected, and only happens if the marker
            // file exists.
            RegisterService();
        }

        protected override void OnAppControlReceived(AppControlReceivedEventArgs args)
        {
            ComUtil.LOGI("OnAppControlReceived");

            base.OnAppControlReceived(args);

            // Covers the whole dispatch, so the early return on empty extra data also disposes the
            // manager and lets the idle countdown go on.
            using (ExitManager exitManager = new ExitManager(5))
            {
                try
                {
                    ReceivedAppControl appControl = args.ReceivedAppControl;
                    if (appControl.ExtraData.Count() == 0)
                    {
                        ComUtil.LOGI("ExtraData is null");
                        return;
                    }
                    else
                    {
                        ComUtil.LOGI("CallerAppId:" + appControl.CallerApplicationId);
                    }

                    AppControlHandler(appControl);
                }
                catch (NullReferenceException e)
                {
                    ComUtil.LOGE(e.ToString());
                }
            }
        }

        protected override void OnTerminate()
        {
            ComUtil.LOGI("OnTerminate");

            base.OnTerminate();

            //Terminate Message Service
            if (pushManager != null)
            {
                // Removing the handlers means a late push event cannot reach a service that is
                // shutting down.
                pushManager.NotiReceivedEvent -= OnReceiveNotification;
                pushManager.NotiReceivedError -= OnReceiveNotificationError;
            }

            NotificationController.CheckExpiredResource();

            // Removing a new delegate works because delegates with the same target and method
            // compare equal, so this detaches the handler that OnCreate added.
            AppDomain.CurrentDomain.UnhandledException -= new UnhandledExceptionEventHandler(OnCurrentDomainUnhandledException);

            ComUtil.LOGI("complete OnTerminate");
        }

        protected override void OnLowMemory(LowMemoryEventArgs e)
        {
            ComUtil.LOGI("OnLowMemory");

            base.OnLowMemory(e);
        }

        protected override void OnLocaleChanged(LocaleChangedEventArgs e)
        {
            ComUtil.LOGI("OnLocaleChanged");

            base.OnLocaleChanged(e);
            SetLocale();
        }

        /// <summary>
        /// Only logs. The exception still goes on its normal course after this handler runs.
        /// </summary>
        private void OnCurrentDomainUnhandledException(object sender, UnhandledExceptionEventArgs e)
        {
            if (e.ExceptionObject is Exception)
            {
                Exception emsg = e.ExceptionObject as Exception;

                ComUtil.LOGE(emsg.Message);
                ComUtil.LOGE(emsg.StackTrace);
            }
            else
            {
                ComUtil.LOGE("failed to get exception object");
            }
        }

        /// <summary>
        /// The marker file is a one-shot trigger. When it exists, services are registered and
        /// verified, and the file is deleted so the next start skips this step. When it is absent,
        /// nothing happens.
        /// </summary>
        private void RegisterService()
        {
            if (File.Exists(ServiceRegisteredDB))
            {
                /* To support prev ver of 2017 and 2016 tv */
                ServiceController.RegisterServiceByDisclaimerAgree();
                ServiceController.VerifyService();
                ComUtil.LOGE("RegisterService done");
                File.Delete(ServiceRegisteredDB);
            }
            else
            {
                ComUtil.LOGE("RegisterService skip");
            }
        }

        /// <summary>
        /// Treats each extra-data key as a command and uses its string value as the argument. Keys
        /// whose value is null, empty or not a string are skipped. If GetKeys does not return a
        /// List&lt;string&gt;, nothing is handled.
        /// </summary>
        private void AppControlHandler(ReceivedAppControl appControl)
        {
            List<string> keyList = appControl.ExtraData.GetKeys() as List<string>;
            if (keyList == null)
            {
                ComUtil.LOGI("keyList is null");
                return;
            }

            foreach (string key in keyList)
            {
                string data = appControl.ExtraData.Get(key) as string;
                if (string.IsNullOrEmpty(data))
                {
                    continue;
                }

                ComUtil.LOGI("key: " + key + ", data: " + data);

                switch (key)
                {
                    case "tomato":
                        ComUtil.LOGI("Do nothing");
                        break;

                    // Sets FirstBoot and writes the marker file, then calls RegisterService
                    // straight away, which consumes the marker. It also clears every scheduled
                    // reminder.
                    case "firstboot":
                        FirstBoot = true;
                        File.Create(ServiceRegisteredDB);
                        RegisterService();
                        NotificationRemindController.CancelAllReminds();
                        break;

                    case "smarthub_reset":
                        CheckNeedToResetNoti();
                        break;

                    case "ocf_noti":
                        // The value itself is the payload. It goes through the non-push path, so
                        // FirstBoot does not hide it.
                        HandleNotification(data);
                        break;

                    case "test":
                        HandleNotification(MessageTester.GetTestMessage(data));
                        break;

                    case "NotiEvent":
                        if (data.Equals("Tune"))
                        {
                            ActionHandler.TuneChannelRequest(appControl);
                        }
                        else if (data.Equals("Deeplink"))
                        {
                            ActionHandler.SealRequest(appControl);
                        }
                        break;

                    case "__OSP_DATACONTROL_DATA__":
                        // Uses a longer first delay of 10 seconds, which keeps the service alive
                        // longer after a data-control provider is added.
                        using (ExitManager exitManager = new ExitManager(10))
                        {
                            ServiceIdProvider.Instance.AddServiceInfoProvider(data);
                        }
                        break;

                    case "__OSP_LAUNCH_TYPE__":
                        if (data.Equals("datacontrol"))
                        {
                            ServiceIdProvider.Instance.LoadServiceInfoProvider();
                        }
                        break;

                    case "update_onoff_option":
                        // The value is a count N, and services are read from keys changed_service0
                        // to changed_service{N-1}. For example, "2" reads changed_service0 and
                        // changed_service1. Missing or empty entries are skipped.
                        int dataCnt = int.Parse(data);

                        for (int i = 0; i < dataCnt; i++)
                        {
                            string serviceId = appControl.ExtraData.Get(string.Format("changed_service{0}", i)) as string;
                            if (!string.IsNullOrEmpty(serviceId))
                            {
                                ComUtil.LOGI("service id:" + serviceId);
                                ServiceIdProvider.Instance.UpdateServiceInfoProvider(serviceId);
                            }
                        }

                        break;

                    case "cmd":
                        if (data.Equals("scan_package_info"))
                        {
                            ServiceController.RegisterServiceByDisclaimerAgree();
                        }
                        break;

                    case "appid":
                        ServiceController.RegisterServiceByWas(data);
                        break;

                    case "memory":
                        if (data.Equals("clear"))
                        {
                            GC.Collect();
                        }
                        break;

                    case "KEY_NOTIFICATION_REMIND_REQUESTED":
                        NotificationRemindController.SetRemind(data);
                        break;

                    case "deviceCodeTest":
                        HandleNotification(GetDeviceCodeTestMessage(data));
                        break;

                    default:
                        ComUtil.LOGI("Do nothing");
                        break;
                }
            }
            // Clears the key list after every key has been handled.
            keyList.Clear();
        }

        /// <summary>
        /// The shared path must be set before CheckNeedToResetNoti, which deletes files in that
        /// directory. The directory is created afterwards if it is still missing.
        /// </summary>
        private void InitResourceDir()
        {
            Resource.Path.SharedRes = Tizen.System.PlatformConfig.GetEnv("TZ_USER_SHARE");
            ComUtil.LOGI("shared dir:" + Resource.Path.SharedRes);

            CheckNeedToResetNoti();

            if (Directory.Exists(Resource.Path.SharedRes) == false)
            {
                Directory.CreateDirectory(Resource.Path.SharedRes);
                ComUtil.LOGI("create shared resource dir");
            }
        }

        /// <summary>
        /// The existing PushManager is reused if there is one. Handlers are attached before
        /// PushConnect so that no early event is missed.
        /// </summary>
        private void InitPushManager()
        {
            if (pushManager == null)
            {
                pushManager = new PushManager();
            }

            pushManager.NotiReceivedEvent += OnReceiveNotification;
            pushManager.NotiReceivedError += OnReceiveNotificationError;

            pushManager.PushConnect();
        }

        /// <summary>
        /// Points the text resources at the current culture. If that throws ArgumentException, it
        /// falls back to en-US, so localized strings always have a culture.
        /// </summary>
        private void SetLocale()
        {
            try
            {
                NotificationServiceAppTextResources.Resources.Culture = System.Globalization.CultureInfo.CurrentCulture;
                ComUtil.LOGI("locale changed:" + NotificationServiceAppTextResources.Resources.Culture?.ToString());
            }
            catch (ArgumentException e)
            {
                ComUtil.LOGE("failed to get current locale:" + e.Message);
                NotificationServiceAppTextResources.Resources.Culture = new System.Globalization.CultureInfo("en-US");
            }
        }

        /// <summary>
        /// Runs only when the setting is read successfully and its value is 0. It then deletes
        /// every notification, clears the push-connected setting, empties the shared directory and
        /// writes 1 back. Later calls do nothing until the value is 0 again. Listed I/O, access and
        /// state exceptions are logged and not rethrown.
        /// </summary>
        private void CheckNeedToResetNoti()
        {
            try
            {
                int resetValue;
                if ((Tizen.TV.System.Information.SystemSettings.GetValueInt(Tizen.TV.System.Information.SystemSettingsKey.FactoryResetUnderProcessing, out resetValue) == 0) && (resetValue == 0))
                {
                    ComUtil.LOGI("notification delete all");
                    NotificationListenerManager.DeleteAll();
                    Tizen.TV.System.Information.SystemSettings.SetValueInt(Tizen.TV.System.Information.SystemSettingsKey.MessagingPushConnected, 0);

                    /* delete reboot interveiw result file */
                    if (Directory.Exists(Resource.Path.SharedRes))
                    {
                        IEnumerable<string> files = Directory.EnumerateFiles(Resource.Path.SharedRes);
                        foreach (string file in files)
                        {
                            File.Delete(file);
                            ComUtil.LOGI("delete:" + file);
                        }
                        ComUtil.LOGI("reset resource dir:" + Resource.Path.SharedRes);
                    }

                    Tizen.TV.System.Information.SystemSettings.SetValueInt(Tizen.TV.System.Information.SystemSettingsKey.FactoryResetUnderProcessing, 1);
                    // Null when called from OnCreate, so this disconnect happens only on later
                    // calls, such as the smarthub_reset command.
                    pushManager?.PushDisconnect();
                }
            }
            catch (IOException e)
            {
                ComUtil.LOGE("failed to get reset value:" + e.Message);
            }
            catch (ArgumentException e)
            {
                ComUtil.LOGE("failed to get reset value:" + e.Message);
            }
            catch (MethodAccessException e)
            {
                ComUtil.LOGE("failed to get reset value:" + e.Message);
            }
            catch (UnauthorizedAccessException e)
            {
                ComUtil.LOGE("failed to get reset value:" + e.Message);
            }
            catch (InvalidOperationException e)
            {
                ComUtil.LOGE("failed to get reset value:" + e.Message);
            }
        }

        /// <summary>
        /// Builds a test payload from a JSON template. Doubled braces stand for literal braces in
        /// string.Format, and the same code fills both placeholders. For example, code "A1" sets
        /// the code field to "A1" and starts the content text with "A1".
        /// </summary>
        internal static string GetDeviceCodeTestMessage(string code)
        {
            string format = "{{\r\n" +
                "                \"x.com.quavilor.code\":\"{0}\",\r\n" +
                "                \"x.com.quavilor.data\":{{\r\n" +
                "                    \"dname\":\"[robot vacuum] Examplebrand\",\r\n" +
                "                    \"dt\":\"oic.d.refrigerator\"\r\n" +
                "                }},\r\n" +
                "                \"x.org.iotivity.ns.messageid\":1,\r\n" +
                "                \"x.org.iotivity.ns.providerid\":\"97785cac-854a-4fee-a314-6ce4dda60e55\",\r\n" +
                "                \"x.org.iotivity.ns.type\":1,\r\n" +
                "                \"x.org.iotivity.ns.contenttext\":\"{1}?? ? ??, ??, ?? ? ?? ??. ???? ?? ?????? ? ? ?? ??? ????? ???? ???.\"\r\n" +
                "            }}";

            return string.Format(format, code, code);
        }
    }

    /// <summary>
    /// Marks a busy period for the idle-exit logic. Every instance adds to a shared live count and
    /// re-arms a single shared timer, and Dispose takes it away again. Instances are meant to be
    /// used in a using block around the work that must finish before exit.
    /// </summary>
    class ExitManager : IDisposable
    {
        /// <summary>
        /// Limit on timer ticks. Once the tick count goes past it, the service exits even if push
        /// is not registered or work is still open.
        /// </summary>
        private const int MAX_WAITING_COUNT = 15;
        private static object lockObject = new object();
        /// <summary>
        /// Counts every tick since the service started. Re-arming the timer does not reset it.
        /// </summary>
        private static int waitingCountToExit = 0;
        private static Timer exitTimer = null;
        private static volatile int exitObjCount = 0;

        /// <summary>
        /// Runs on a timer thread. Exit is chosen when push registration is complete and no
        /// instance is alive, or on the 16th tick overall. With sec 5 and no re-arming, that is 5 +
        /// 15 × 5 = 80 seconds.
        /// </summary>
        public static void OnTimerCb(Object state)
        {
            waitingCountToExit++;
            ComUtil.LOGI(string.Format("wait count...{0}", waitingCountToExit));

            bool foundCondition = false;
            lock (lockObject)
            {
                foundCondition = (PushManager.IsCompleteRegisterPush && exitObjCount == 0) || (waitingCountToExit > MAX_WAITING_COUNT);
            }

            if (foundCondition)
            {
                lock (lockObject)
                {
                    try
                    {
                        // The timer is stopped first, so no further ticks follow while the exit is
                        // posted.
                        exitTimer?.Change(-1, -1);
                        // ExitApp is posted to the main context instead of being called here, so
                        // the exit runs on the main thread. If no main context was recorded,
                        // nothing is posted.
                        MainContextHandler.Instance.GetMainContext()?.Post(delegate (object a) { NotificationServiceApp.ExitApp(); }, null);
                    }
                    catch (Exception e)
                    {
                        ComUtil.LOGI(e.ToString());
                        if (e is ObjectDisposedException)
                        {
                            ComUtil.LOGI("Timer has already been disposed.");
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Creates the shared timer if needed and sets its first tick to sec seconds from now, then
        /// every 5 seconds. This delays any tick that was already pending.
        /// </summary>
        public ExitManager(int sec = 5)
        {
            lock (lockObject)
            {
                if (exitTimer == null)
                {
                    exitTimer = new Timer(new TimerCallback(OnTimerCb));
                }
                exitTimer.Change(sec * 1000, 5000);
                exitObjCount++;
                ComUtil.LOGI(string.Format("make exit manager:{0}", exitObjCount));
            }
        }

        public void Dispose()
        {
            lock (lockObject)
            {
                // The count is only decremented. Actual exit still waits for the next timer tick.
                exitObjCount--;
                ComUtil.LOGI(string.Format("remove object to exit:{0}", exitObjCount));
            }
        }

        /// <summary>
        /// Disposes the timer and sets it to null under the lock. The next ExitManager built after
        /// this creates a fresh timer, and a second call returns early.
        /// </summary>
        public static void DestroyTimer()
        {
            lock (lockObject)
            {
                if (exitTimer == null)
                {
                    return;
                }

                ComUtil.LOGI("DestroyTimer");

                try
                {
                    exitTimer.Dispose();
                }
                catch (Exception e)
                {
                    ComUtil.LOGI(e.ToString());
                    if (e is ObjectDisposedException)
                    {
                        ComUtil.LOGI("Timer has already been disposed.");
                    }
                }
                finally
                {
                    exitTimer = null;
                }
            }
        }
    }
}
