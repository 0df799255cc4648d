/*
 * Main is the application's entry point. It builds the CoBA init data around a new Program
 * instance, passes a block list of app IDs to ComponentManager, sets up VIV, an image directory
 * and the download manager, and then calls CoBA.Start; the public lifecycle methods here implement
 * the BPIMain callbacks. OnCreate brings up the singleton managers in a fixed order, writes an
 * empty ready marker file, starts a timer whose handler loads widgets, and subscribes to two vconf
 * keys, a config integer and window focus changes. InitView, OnFullScreenShowCB,
 * OnAppControlReceived and OnFocusChanged decide whether the window is shown, lowered or hidden
 * and whether ambient mode is on, all reading shared flags on TVStatusController and the state of
 * RotateManager. OnTerminate removes the focus handler, installer listener, vconf and config
 * subscriptions made in OnCreate.
 */
using System;
using System.IO;
using System.Runtime.InteropServices;
using System.Collections.Generic;
using Tizen.TV.System;
using Tizen.TV.System.Framework.Lwipc;
using Tizen.TV.NUI;
using Tizen.TV.Service.IoT.Server;
using Tizen.TV.Service.CoBA.BPI;
using Tizen.TV.Service.CoBA.BPI.Library;
using Tizen.TV.Service.CoBA.Common;
using Tizen.TV.Service.CoBA.Core;
using Tizen.TV.Service.VIV;
using Tizen.Applications;
using Tizen.Tv.App.Aod.Manager;
using Tizen.Tv.App.Aod.Util;
using Window = Tizen.NUI.Window;
using DB = Tizen.TV.Service.CoBA.Common.DB;
using DirectoryInfo = System.IO.DirectoryInfo;
using ToastPopup = Tizen.TV.Service.CoBA.BPI.ToastPopup;

namespace Com.Quavilor.TV.Aod
{
    /// <summary>
    /// Main Program code.
    /// </summary>
    internal class Program : BPIMain, FSPackageInstaller.IListener, ITimer, IConfigIntListener
    {
        /// <summary>
        /// attribute name about 'Mode'
        /// </summary>
        private const string KEY_MODE = "mode";
        /// <summary>
        /// attribute name about 'LaunchType'
        /// </summary>
        private const string KEY_LAUNCHTYPE = "launch_type";
        /// <summary>
        /// attribute name about '학습연결'
        /// </summary>
        private const string KEY_MOTION = "motion";
        /// <summary>
        /// attribute name about '리모콘 조합키'
        /// </summary>
        private const string KEY_BUTTON = "button";
        /// <summary>
        /// attribute name about 'Option
        /// </summary>
        private const string KEY_OPTION = "option";
        /// <summary>
        /// attribute name about 'type'
        /// </summary>
        private const string KEY_TYPE = "type";
        /// <summary>
        /// attribute value about 'Support'
        /// </summary>
        private const string VALUE_SUPPORT = "support";
        /// <summary>
        /// attribute value about 'Not Support'
        /// </summary>
        private const string VALUE_NOT_SUPPORT = "not_support";
        /// <summary>
        /// attribute value about 'Force'
        /// </summary>
        private const string VALUE_FORCE = "force";
        /// <summary>
        /// attribute value about 'Show Forced'
        /// </summary>
        private const string VALUE_SHOW_FORCED = "show_forced";
        /// <summary>
        /// attribute value about 'Activate'
        /// </summary>
        private const string VALUE_ACTIVATE = "activate";
        /// <summary>
        /// attribute value about 'Script Launch'
        /// </summary>
        private const string VALUE_SCRIPT_LAUNCH = "script_launch";
        /// <summary>
        /// attribute value about 'Power Standby'
        /// </summary>
        private const string VALUE_POWER_STANDBY = "power_standby";
        /// <summary>
        /// attribute value about 'Lower'
        /// </summary>
        private const string VALUE_LOWER = "lower";
        /// <summary>
        /// attribute value about 'ON_LANDSCAPE'
        /// </summary>
        private const string VALUE_ON_LANDSCAPE = "on_landscape";
        /// <summary>
        /// VCONF which indicate the latest Full screen appID.
        /// </summary>
        private const string VCONF_CURRENT_FULLSCREEN_APPID = "memory/appfw/current_fullscreen_appid";
        /// <summary>
        /// attribute name about BLE notification popup value
        /// </summary>
        private const string KEY_BLE_NOTIPOPUP_OPERATION = "ble_notipopup_operation";
        /// <summary>
        /// READY FILE for Portrait OOBE
        /// </summary>
        private const string AOD_READY = "/run/user/5001/.aod_ready";
        /// <summary>
        /// PORTLAND indicate the appId of Portrait AoD.
        /// </summary>
        private const string PORTLAND = "com.quavilor.tv.aod";
        /// <summary>
        /// PRESENTATION_PACKAGE_ID indicate the presentationPackageName of Portrait AoD.
        /// </summary>
        private const string PRESENTATION_PACKAGE_ID = "com.quavilor.tv.coba.aodview";
        /// <summary>
        /// PRESENTATION_DLL_NAME indicate the dll file name
        /// </summary>
        private const string PRESENTATION_DLL_NAME = "ImplAodNUI.dll";

        /// <summary>
        /// lazy init timer
        /// </summary>
        /// <remarks>TV entered portrait mode, interworking FSM setting led to launch AoD(before rotate manager OFF --> ON)</remarks>
        private CSTimer lazyInitTimer = null;

        /// <summary>
        /// Created in OnCreate with this class registered as its listener, so install events arrive
        /// in OnInstallEvent; OnTerminate removes the listener and clears the field.
        /// </summary>
        private FSPackageInstaller packageInstaller = null;
        /// <summary>
		/// Title Property
		/// </summary>
		public string Title
		{
			get { return "AOD"; }
		}

        /// <summary>
		/// Implement IMain OnCreate
		/// this event is immediately executed at application startup.
		/// </summary>
		public Program()
		{
		}

		/// <summary>
		/// Implement IMain OnCreate
		/// </summary>
		public void OnCreate()
		{
            FSLogger.Info("OnCreate");

            // Only the instance is fetched here, so RotateManager is constructed before
            // TVStatusController is initialized and before any callback registered below reads its
            // rotation state.
            Singleton<RotateManager>.GetInstance();

            // TVStatusController holds the flags firstBooting, focused, autoPowerBLE and paused,
            // which the window and ambient-mode decisions in this class read and write.
            Singleton<TVStatusController>.GetInstance().Initialize();

            // The listener must be registered before any install happens, or OnInstallEvent would
            // miss progress events.
            this.packageInstaller = new FSPackageInstaller();
            this.packageInstaller.AddListener(this);

            // Command and IoT notification data load before AodSettingManager; the comment below
            // requires AmbientSettingManager to come after these loads.
            Singleton<CommandManager>.GetInstance().Load();
            Singleton<IoTNotificationControl>.GetInstance().Load();

            Singleton<AodSettingManager>.GetInstance().Load();

            // it must to be created after plugin load
            Singleton<AmbientSettingManager>.GetInstance();

            // The logger and ExtWorker are created only for their construction side effects;
            // nothing here keeps a reference.
            Singleton<AodKPILogger>.GetInstance();

            Singleton<ExtWorker>.GetInstance();
            
            //create file for unity check point
            try
            {
                // A timing checkpoint is logged right before the marker file is written, so it
                // marks when startup reached this point.
                FSLogger.CheckTime("aod_ready");

                // FileMode.Create truncates any existing marker, and the empty using block only
                // disposes the writer, closing the stream and leaving a zero-length file; any
                // failure is logged and startup continues.
                Stream outPut = File.Open(AOD_READY, FileMode.Create);
                using (BinaryWriter binWriter = new BinaryWriter(outPut))
                {
                }
            }
            catch(Exception e)
            {
                FSLogger.Error(e);
            }
            
            // lazy init
            this.lazyInitTimer = BPIFactory.GetInstance().GetLibrary().GetTimer(5000);
            // This class's OnTimer is the handler, so widget loading is deferred until the timer
            // fires rather than slowing OnCreate.
            this.lazyInitTimer.SetHandler(this);
            this.lazyInitTimer.Start();


           // Changes of the current full-screen app ID go to OnFullScreenShowCB, changes of the
           // BLE mobile key list go to OnMobileKeyListChangeCB, and PRIVACY_RESET_COUNTER changes
           // go to OnChange; OnTerminate undoes all three.
           Vconf.NotifyKeyChanged(VCONF_CURRENT_FULLSCREEN_APPID, OnFullScreenShowCB, IntPtr.Zero);
            Vconf.NotifyKeyChanged("db/org.tizen.bleapp/added_mobile_keylist", OnMobileKeyListChangeCB, IntPtr.Zero);
            FSConfigAdapter.GetInstance().RegisterConfigIntChanged(FSConfigAdapter.IntKey.PRIVACY_RESET_COUNTER, this);

            // register window's focus change event.
            Tizen.NUI.Window.Instance.FocusChanged += OnFocusChanged;

            // ScreenStatusManager is created last; OnFocusChanged asks it for the dim state before
            // enabling ambient mode.
            Singleton<ScreenStatusManager>.GetInstance();
            FSLogger.Info("ScreenStatusManager done");
            FSLogger.Info("OnCreate done");
		}

        /// <summary>
        /// Event callback function
        /// </summary>
        /// <param name="node">vconf value</param>
        /// <param name="userData">user data</param>
        /// <remarks>PORTLAND will show aod window</remarks>
        private void OnFullScreenShowCB(IntPtr node, IntPtr userData)
        {
            // The native node is copied into a VconfKeyNode so its string value, the new
            // full-screen app ID, can be read.
            VconfKeyNode keyNode = (VconfKeyNode)Marshal.PtrToStructure(node, typeof(VconfKeyNode));
            string appId = Vconf.KeynodeGetStr(ref keyNode);

            // Logged at error level on every change so the app ID and rotation state are always
            // visible in the log.
            FSLogger.Error(String.Format("appId = {0}, state = {1}",
                appId,
                Singleton<RotateManager>.GetInstance().GetRotationState())
                );

            // Acts only while firstBooting is still true and the full-screen app is some app other
            // than AoD itself; once this block clears the flag, later key changes skip it while
            // the flag stays false.
            if(appId != PORTLAND && Singleton<TVStatusController>.GetInstance().firstBooting)
            {
                // In portrait, ambient mode is switched off with the force flag before the window
                // is lowered, so the other full-screen app is not covered by an ambient view.
                if(Singleton<RotateManager>.GetInstance().GetRotationState() == RotateManager.State.Portrait)
                {
                    FSLogger.Error("[SetAmbientMode] Current full screen app is not AOD, SetAmbientMode force off");
                    // HOME error case -> launch aod portrait view from using hosted Mode(Show) Command
                    Singleton<AmbientSettingManager>.GetInstance().SetAmbientMode(false, true);
                }

                FSLogger.Info("lower aod window");
                    // Lowering and then showing keeps the window visible but stacked beneath the
                    // app that now owns the full screen.
                    Window.Instance.Lower();
                    Window.Instance.Show();
       
                Singleton<TVStatusController>.GetInstance().firstBooting = false;
                // The window-ready marker is written once the first foreign full-screen app has
                // been handled.
                CreateWindowReadyFile();
            }
        }

        /// <summary>
        /// create file for disable LED
        /// </summary>
        private void CreateWindowReadyFile()
        {
            // The existence check makes every call after the first a no-op; the file is created
            // empty and closed at once, so only its presence matters.
            if (!File.Exists("/run/user/5001/.aod_window_ready"))
            {
                FileStream win_ready_fs = File.Open("/run/user/5001/.aod_window_ready", FileMode.Create);
                FSLogger.Error("create aod_window_ready");
                win_ready_fs.Close();
            }
        }

        /// <summary>
        /// init whole window
        /// </summary>
        private void InitView()
        {
            FSLogger.Error("InitView");

            // By De Morgan the first branch is taken when the orientation is Landscape, OOBE is
            // running, or the OS is upgrading; for example portrait with no OOBE and no upgrade
            // goes to the else branch and shows AoD.
            if(!(Singleton<RotateManager>.GetInstance().CurrentOrientation() != RotateManager.State.Landscape && !AodUtil.IsOOBERunning()) || AodUtil.IsOSUpgrading())
            {
                string appId = Vconf.GetString(VCONF_CURRENT_FULLSCREEN_APPID);
                FSLogger.Error("App Id : " + appId);

                // An empty app ID or AoD's own ID means no other app is in front, so the window is
                // lowered and hidden and firstBooting stays true, leaving OnFullScreenShowCB to
                // handle the first foreign full-screen app later.
                if (appId == String.Empty || appId == PORTLAND)
                {
                    FSLogger.Error("hide aod");
                    Window.Instance.Lower();
                    Window.Instance.Hide();
                }
                else
                {
                    FSLogger.Error("lower aod");
                    // Another app owns the full screen, so the window stays shown beneath it, the
                    // same handling as OnFullScreenShowCB.
                    Window.Instance.Lower();
                    Window.Instance.Show();
                    Singleton<TVStatusController>.GetInstance().firstBooting = false;
                    CreateWindowReadyFile();
                }
            }
            else
            {
                try
                {
                    // Blocks until the screen manager's ready event or the timeout; a nonzero
                    // result is turned into an exception so ambient mode is not enabled, and the
                    // catch only logs it.
                    int result = Lwipc.WaitEvent("/tmp/.screen_manager_ready", 5000);
                    if(result != 0)
                    {
                        throw new Exception("/tmp/.screen_manager_ready is not ready");
                    }
                    FSLogger.Error("/tmp/.screen_manager_ready is ready");

                    FSLogger.Error("[SetAmbientMode] InitView SetAmbientMode true");
                    Singleton<AmbientSettingManager>.GetInstance().SetAmbientMode(true, false);
                }
                catch (Exception e)
                {
                    FSLogger.Exception(e);
                }

                // The window is shown, activated and rendered once whether or not the wait
                // succeeded, so AoD appears even when ambient mode was not turned on.
                FSLogger.Error("show aod");
                Window.Instance.Show();
                Window.Instance.Activate();
                Window.Instance.RenderOnce();
                Singleton<TVStatusController>.GetInstance().firstBooting = false;
                CreateWindowReadyFile();

            }
            // Runs after either branch, so the flags it resets are cleared on every InitView call.
            AodUtil.InitFlag();
        }

        /// <summary>
        /// Event callback function
        /// </summary>
        /// <param name="node">vconf value</param>
        /// <param name="userData">user data</param>
        private void OnMobileKeyListChangeCB(IntPtr node, IntPtr userData)
        {
            try
            {
                // Only the key name is logged; the raw string value is handed unparsed to
                // AodSettingManager, and any exception is reduced to a logged message.
                VconfKeyNode keyNode = (VconfKeyNode)Marshal.PtrToStructure(node, typeof(VconfKeyNode));

                string strKeyName = Marshal.PtrToStringAnsi(keyNode.keyname);
                FSLogger.Info("keyNode keyname: " + strKeyName);


                string strSettingData = Marshal.PtrToStringAnsi(keyNode.strValue);
                FSLogger.Info("keyNode strValue: " + strSettingData);

                Singleton<AodSettingManager>.GetInstance().UpdateSettingDataAutoAmbientDeviceInfo(strSettingData);
            }
            catch(Exception exception)
            {
                FSLogger.Error(exception.Message);
            }
        }

        // It is called when AoD is already running, and a new AppControl is received.
        // e contains the app_control data passed by other applications
        /// <summary>
        /// Implement IMain OnAppControlReceived
        /// </summary>
        public void OnAppControlReceived(AppControlEventArgs e)
        {
            // AppControl Parameter List
            // launch_type = power_standby
            // mode = show_forced, activate, script_launch, lower
            FSLogger.Error("OnAppControlReceive: " + e.CallerAppId);

            bool forcedShow = false;

            string appControlMode = string.Empty;
            string powerState = string.Empty;
            string type = string.Empty;

            // autoPowerBLE is cleared on every app control and set again only by the BLE
            // notification extra or the power-standby case below, so a stale value from an earlier
            // request cannot suppress this one.
            Singleton<TVStatusController>.GetInstance().autoPowerBLE = false;

            // A request coming from the voice client initializes the Bixby manager before the
            // extras are processed.
            if (e.receivedApp.CallerApplicationId == "org.tizen.voice-client")
            {
                Singleton<Voice.BixbyManager>.GetInstance().Initialize();
            }

            // Every extra key is logged; only mode, launch type, BLE notification operation and
            // type are acted on, and other keys are ignored.
            foreach (string key in e.receivedApp.ExtraData.GetKeys())
            {
                FSLogger.Info(String.Format("{0} : {1}", key, e.receivedApp.ExtraData.Get(key)));

                if (key == KEY_MODE)
                {
                    appControlMode = e.receivedApp.ExtraData.Get(key).ToString();
                }
                else if (key == KEY_LAUNCHTYPE)
                {
                    powerState = e.receivedApp.ExtraData.Get(key).ToString();
                }
                else if (key == KEY_BLE_NOTIPOPUP_OPERATION)
                {
                    // The notification result is passed on at once, and setting autoPowerBLE makes
                    // the final decision below skip showing AoD.
                    Singleton<AmbientSettingManager>.GetInstance().SetNotiResult(e.receivedApp.ExtraData.Get(key).ToString());
                    Singleton<TVStatusController>.GetInstance().autoPowerBLE = true;
                }
                else if (key == KEY_TYPE)
                {
                    type = e.receivedApp.ExtraData.Get(key).ToString();
                }
            }

            // [MODE]
            if (appControlMode != string.Empty)
            {
                // show_forced only sets a flag, and activate breaks rather than returns, so both
                // still reach the show decision below; script_launch and lower return early and
                // skip it.
                switch (appControlMode)
                {
                    case VALUE_SHOW_FORCED:
                        {
                            forcedShow = true;
                            break;
                        }
                    case VALUE_ACTIVATE:
                        {
                            // The window is shown and rendered now, and the request still goes on
                            // through the power-state and show checks below.
                            Window.Instance.Show();
                            Window.Instance.Activate();
                            Window.Instance.RenderOnce();
                            CreateWindowReadyFile();

                            break;
                        }
                    case VALUE_SCRIPT_LAUNCH:
                        {
                            // in restart case
                            FSLogger.Error("Cold Booting or Restart");

                            Singleton<AodKPILogger>.GetInstance().SetLaunchedByPowerOn(true);

                            // A cold boot or restart takes the full InitView path and returns, so
                            // none of the later checks apply.
                            InitView();
                            return;
                        }
                     case VALUE_LOWER:
                        {
                            //Exception case: press HML key -> portrait AoD launching -> TV power standby -> press HML key -> restart homeTV
                            FSLogger.Error(VALUE_LOWER);
                            // The window is lowered only when the type is on_landscape and
                            // rotation has ended in landscape; in every other case lower does
                            // nothing but return.
                            if (type == VALUE_ON_LANDSCAPE && (Singleton<RotateManager>.GetInstance().GetRotationStatus() == RotateManager.Status.End && Singleton<RotateManager>.GetInstance().GetRotationState() == RotateManager.State.Landscape))
                            {
                                FSLogger.Info("lower aod window");
                                Window.Instance.Lower();

                                Window.Instance.Show();
                                Singleton<TVStatusController>.GetInstance().firstBooting = false;
                                CreateWindowReadyFile();
                            }

                            return;
                        }
                    default:
                        {
                            break;
                        }
                }
            }

            if (powerState != string.Empty)
            {
                // A standby launch turns a pending notificationLaunchBLE into autoPowerBLE and
                // clears it, so the BLE power-off sequence is not interrupted by showing AoD.
                if (powerState == VALUE_POWER_STANDBY)
                {
                    FSLogger.Error("powerStandby");

                    if (Singleton<TVStatusController>.GetInstance().notificationLaunchBLE)
                    {
                        FSLogger.Error("autoPowerBLE case, BLE power off scenario has power stanby step.");
                        Singleton<TVStatusController>.GetInstance().autoPowerBLE = true;
                        Singleton<TVStatusController>.GetInstance().notificationLaunchBLE = false;
                    }
                }
            }


            FSLogger.Info(String.Format("forcedShow: {0}", forcedShow));
            FSLogger.Info(String.Format("powerStandby: {0}", Singleton<TVStatusController>.GetInstance().IsPowerStandby()));
            FSLogger.Info(String.Format("autoPowerBLE: {0}", Singleton<TVStatusController>.GetInstance().autoPowerBLE));
            FSLogger.Info(String.Format("focused: {0}", Singleton<TVStatusController>.GetInstance().focused));

            // Exception case, power standby -> OFF -> dim state case.
            if (Singleton<TVStatusController>.GetInstance().autoPowerBLE)
            {
                FSLogger.Error("autoPowerBLE OnAppControlReceived case, do nothing");
            }
            else if (!Singleton<TVStatusController>.GetInstance().focused && Singleton<TVStatusController>.GetInstance().IsPowerStandby())
            {
                FSLogger.Error("focused false and powerStandby case, do nothing");
            }
            else if (!AodUtil.IsOOBERunning() || forcedShow)
            {
                // ShowAodBrowser is followed by the window-ready marker, which is created only if
                // it does not already exist.
                Singleton<TVStatusController>.GetInstance().ShowAodBrowser();

                CreateWindowReadyFile();
                FSLogger.Info("[SetAmbientMode] OnAppControlReceived SetAmbientMode true for ShowAodBrowser");
            }

            else
            {
                FSLogger.Error("fail to show Aod App.");
            }
        }

        /// Reference : IBPIMain CheckShowStatus Function
        private static bool CheckShowStatus()
        {
            // Always reports true; Main registers it with BPIFactory as the show-status check.
            FSLogger.Info("");
            return true;
        }

        /// <summary>
        /// Implement IMain OnLocaleChanged
        /// It is activated when changing language of the system.
        /// </summary>
        public void OnLocaleChanged(String changedLocale)
		{
            FSLogger.Info(String.Format("changedLocale : {0}, / Current Culture {1}", changedLocale, System.Globalization.CultureInfo.CurrentCulture));

        }

		/// <summary>
		/// Implement IMain OnPause
		/// If this state, the rendering operation is not operated.
		/// </summary>
		public void OnPause()
		{
            FSLogger.Info("OnPause");
            // Other components are told of the pause, the paused flag is set, and ambient mode is
            // forced off while the app is paused.
            AodUtil.AodStatusBroadcast(AodUtil.AOD_STATUS.Pause);
            Singleton<TVStatusController>.GetInstance().paused = true;

            FSLogger.Error("[SetAmbientMode] OnPause, SetAmbientMode force off");
            Singleton<AmbientSettingManager>.GetInstance().SetAmbientMode(false, true);
        }

        /// <summary>
        /// Implement IMain OnResume
        /// </summary>
        public void OnResume()
        {
            FSLogger.Info("OnResume");
            // Only the broadcast and the paused flag are reversed here; ambient mode is not turned
            // back on, which is left to focus and app-control handling.
            AodUtil.AodStatusBroadcast(AodUtil.AOD_STATUS.Resume);
            Singleton<TVStatusController>.GetInstance().paused = false;
        }

        /// <summary>
        /// Not Used
        /// </summary>
        public void OnShow()
        {
            FSLogger.Info("OnShow");
        }

        /// <summary>
        /// Not Used
        /// </summary>
        public void OnHide()
        {
            FSLogger.Info("OnHide");
        }

        /// <summary>
        /// Implement IMain OnLowMemory
        /// It is executed when the system is in shortage of memory.
        /// </summary>
        public void OnLowMemory()
        {
            FSLogger.Info("OnLowMemory");
        }

        /// <summary>
        /// Implement IMain onTerminate
        /// It is specified when the allocated object is destroyed and destructed.
        /// </summary>
        public void OnTerminate()
        {
            FSLogger.Info("OnTerminate");
            // Each registration made in OnCreate is removed here, so no callback reaches this
            // instance after termination.
            Window.Instance.FocusChanged -= OnFocusChanged;

            this.packageInstaller.RemoveListener(this);
            this.packageInstaller = null;

            Vconf.IgnoreKeyChanged("db/org.tizen.bleapp/added_mobile_keylist", OnMobileKeyListChangeCB);
            Vconf.IgnoreKeyChanged(VCONF_CURRENT_FULLSCREEN_APPID, OnFullScreenShowCB);
            // TVStatusController is torn down after the vconf callbacks that write its flags have
            // been removed.
            Singleton<TVStatusController>.GetInstance().DeInitiallize();
            // reset backup config data
            FSConfigAdapter.GetInstance().UnregisterConfigIntChanged(FSConfigAdapter.IntKey.PRIVACY_RESET_COUNTER, this);

            Singleton<global::Com.Quavilor.TV.Aod.Voice.BixbyManager>.GetInstance().Close();
		}

		/// <summary>
		/// The main entry point for the application.
		/// </summary>
		static void Main(string[] args)
        {
            // The build configuration is set up first, before the init data that reads the last
            // focus ID is built.
            AodUtil.BuildConfiguration();

            // bpiMain is the Program instance that receives the lifecycle, app-control, timer and
            // focus callbacks; presentation and resource packages both use the same view package
            // ID.
            CoBAInitData initData = new CoBAInitData
            {
                packageName = PORTLAND,
                packageOwnerEmail = "aod.owner@mail.example",
                logTag = "Aod",
                fileLogPath = "/run/user/5001/aod.txt",
                presentationPackageName = PRESENTATION_PACKAGE_ID,
                presentationDllName = PRESENTATION_DLL_NAME,
                resourcePackageName = PRESENTATION_PACKAGE_ID,
                initialFocusID = AodUtil.LastFocusId(),
                audioFeedback = false,
                bpiMain = new Program(),
            };


            FSLogger.Info("STEP");

            // The app IDs collected here are handed to ComponentManager before CoBA.Initialize
            // runs, so the list is in place when initialization starts.
            List<string> blackList = new List<string>();

            //intent launch mode
            blackList.Add("com.quavilor.tv.ambientsetting");

            //OOB
            blackList.Add("com.quavilor.tv.coba.edenview");
            blackList.Add("com.quavilor.ep.coba.hotel");
            blackList.Add("com.quavilor.tv.coba.remoteworkspace");
            blackList.Add("com.quavilor.tv.coba.search");
            blackList.Add("com.quavilor.tv.coba.setting.aitech");
            blackList.Add("com.quavilor.tv.coba.livetv");
            blackList.Add("com.quavilor.tv.coba.notification");
            blackList.Add("com.quavilor.tv.coba.source");
            blackList.Add("com.quavilor.tv.coba.setting");
            blackList.Add("com.quavilor.tv.coba.setting.devicemanager");
            blackList.Add("com.quavilor.tv.coba.edenview");
            blackList.Add("com.quavilor.tv.coba.apps");
            blackList.Add("com.quavilor.tv.coba.internet");
            blackList.Add("com.quavilor.tv.coba.advertise");
            blackList.Add("com.quavilor.tv.coba.multiscreen");
            blackList.Add("com.quavilor.tv.coba.mviotcamera");
            blackList.Add("com.quavilor.tv.coba.mvscreensize");
            blackList.Add("com.quavilor.tv.coba.mvicon");
            blackList.Add("com.quavilor.tv.coba.mvsound");
            blackList.Add("com.quavilor.tv.coba.mvpictureinpicture");
            blackList.Add("com.quavilor.tv.coba.mvcontents");
            blackList.Add("com.quavilor.tv.coba.mvmobile");
            blackList.Add("com.quavilor.tv.coba.art");
            blackList.Add("com.quavilor.tv.ContentsBrowser");
            blackList.Add("com.quavilor.tv.coba.usbcam");
            blackList.Add("com.quavilor.tv.coba.privacy_app");
            blackList.Add("com.quavilor.tv.coba.smartthings");
            blackList.Add("com.quavilor.tv.coba.adagent");
            blackList.Add("com.quavilor.tv.coba.quaviloraccount");
            blackList.Add("com.quavilor.tv.coba.dhcategory");
            blackList.Add("com.quavilor.tv.coba.home");
            blackList.Add("com.quavilor.tv.coba.home-notification");
            blackList.Add("com.quavilor.tv.coba.mobilebff");

            // The ambient app IDs below go into the same list as the entries above.
            blackList.Add("com.quavilor.tv.coba.ambient");

            //Ambient
            blackList.Add("com.quavilor.tv.coba.ambientcontentapp");
            blackList.Add("com.quavilor.tv.coba.ambientcontentart");
            blackList.Add("com.quavilor.tv.coba.ambientsetting");
            blackList.Add("com.quavilor.tv.coba.ambientcontentroutine");
            blackList.Add("com.quavilor.tv.coba.ambientcontentabout");
            blackList.Add("com.quavilor.tv.coba.ambientcontentsoundwall");
            blackList.Add("com.quavilor.tv.coba.ambienttv");
            blackList.Add("org.tizen.ambientapp");
            blackList.Add("org.tizen.art-app");

            // SetBlackList receives the whole list in one call.
            Singleton<ComponentManager>.GetInstance().SetBlackList(blackList);

            // CoBA is initialized only after the component block list is set.
            CoBA.Initialize(initData, 0);

            VIV.Initiailize(PORTLAND);

            // The image directory under the data path is created if missing; a failure is logged
            // and setup continues, so the download manager is still given this path.
            string VIV_IMAGE_PATH = DB.PATH_DATA + "image/";
            try
            {
                DirectoryInfo di = new DirectoryInfo(VIV_IMAGE_PATH);
                if (!di.Exists)
                {
                    di.Create();
                }
            }
            catch (Exception e)
            {
                FSLogger.Exception(e);
            }

            // The download manager is given the data path and image path with fixed numeric
            // limits, before CoBA.Start.
            FSDownloadManager.Initialize(
                DB.PATH_DATA,
                VIV_IMAGE_PATH,
                16,
                524288000,
                5242880);


            // The show-status handler is registered before the app starts running.
            BPIFactory.GetInstance().SetCheckShowStatusHandler(CheckShowStatus);

            // CoBA.Start is the final step of Main and runs the application with the command-line
            // arguments.
            CoBA.Start(args);
		}

        /// <summary>
        /// FSPackageInstaller Listener implement function.
        /// </summary>
        public void OnInstallEvent(FSPackageInstaller.EventType eventType, int progress, string storeId)
        {
            FSLogger.Info(String.Format("{0} {1} {2}", storeId, eventType, progress));

            // The event text is built now and passed as the event object's user data, so the
            // queued handler uses the values from this call.
            string eventText = string.Format("{0} install {1} {2}", storeId, eventType, progress);

            /// launch Update Loading service
            FSEventManager.Send(
                (FSEventManager.Object o) =>
                {
                    // The loading service is called only when it is ready; progress and complete
                    // events send update=show and every other event type sends update=hide, so
                    // INSTALL_COMPLETE for store ID X sends runApp=X and update=show.
                    if(Singleton<ServiceManager>.GetInstance().IsServiceReady("update_aod_loading"))
                    {
                        Dictionary<string, string> args = new Dictionary<string, string>();
                        args.Add("runApp", storeId);
                        switch (eventType)
                        {
                            case FSPackageInstaller.EventType.INSTALL_PROGRESS:
                            case FSPackageInstaller.EventType.INSTALL_COMPLETE:
                                args.Add("update", "show");
                                break;
                            default:
                                args.Add("update", "hide");
                                break;
                        }

                        Singleton<ServiceManager>.GetInstance().InvokeService("update_aod_loading", args);
                    }
                    else
                    {
                        FSLogger.Error("Update Loading service is not ready");
                    }

                    /// OOB WorkStation Support
                    if (FSSystemProperty.IsDevelopMode)
                    {
                        // In develop mode every install event also appears as a toast showing the
                        // event text taken from the user data.
                        string message = o.userdata as string;
                        BPIFactory.GetInstance().ShowToastPopup(new ToastPopup(message));
                    }
                }, new FSEventManager.Object(eventText), FSEventManager.Priority.MIDDLE);
        }

        /// <summary>
        /// Lazy initialization
        /// </summary>
        public bool OnTimer()
        {
            // CheckTime measures from construction to Dispose, which here covers only the creation
            // of WidgetLoader.
            CheckTime checker = new CheckTime("Lazy Init");

            Singleton<WidgetLoader>.GetInstance();

            checker.Dispose();

            // Returns false after widget loading; the return value goes back to the timer that
            // calls this handler.
            return false;
        }

        /// <summary>
        /// Only PRIVACY_RESET_COUNTER is handled, and only a value of 0 acts: all files under the
        /// data path are deleted and the counter is written back as 1. Since 1 and any other
        /// nonzero value are ignored here, that write-back does not delete again.
        /// </summary>
        public void OnChange(FSConfigAdapter.IntKey key, int changedValue)
        {
            switch (key)
            {
                // File cache clear for test
                case FSConfigAdapter.IntKey.PRIVACY_RESET_COUNTER:
                    if(changedValue == 0)
                    {
                        AodUtil.DeleteAllFiles(DB.PATH_DATA, false);
                        FSConfigAdapter.GetInstance().SetConfigInt(FSConfigAdapter.IntKey.PRIVACY_RESET_COUNTER, 1);
                    }
                    break;
                default:
                    break;
            }

        }

        /// <summary>
        /// Gaining focus sets focused first, then returns early if the orientation is not portrait,
        /// OOBE is running, autoPowerBLE is set, the TV is in power standby, or the screen is
        /// dimmed; ambient mode is enabled only if every check passes.
        /// </summary>
        private void OnFocusChanged(object sender, Tizen.NUI.Window.FocusChangedEventArgs e)
        {
            FSLogger.Info(String.Format("Focus Gained {0}", e.FocusGained));

            if(e.FocusGained) {
                FSLogger.Info("Aod Focused");
                Singleton<TVStatusController>.GetInstance().focused = true;

                if (Singleton<RotateManager>.GetInstance().GetRotationState() != RotateManager.State.Portrait)
                {
                    FSLogger.Info("Aod Focused, Not Portrait case so return");
                    return;
                }

                if (AodUtil.IsOOBERunning())
                {
                    FSLogger.Info("Aod Focused, IsOOBERunning case so return");
                    return;
                }

                if (Singleton<TVStatusController>.GetInstance().autoPowerBLE)
                {
                    FSLogger.Info("Aod Focused, autoPowerBLE exception case so return");
                    return;
                }

                FSLogger.Info(String.Format("PowerStandby: {0}", Singleton<TVStatusController>.GetInstance().IsPowerStandby()));
                if (Singleton<TVStatusController>.GetInstance().IsPowerStandby())
                {
                    FSLogger.Info("Aod Focused, powerState Standby so return");
                    return;
                }

                if (Singleton<ScreenStatusManager>.GetInstance().IsDimState())
                {
                    FSLogger.Info("Aod Focused, DimState so return");
                    return;
                }

                /// last widget is maintained in portrait emulator(forErrorWhileChangingLanscapePortraitLandscape() false case)
                /// -> So that, landscape -> portrait forcedly AmbientSettingManager().SetAmbientMode(true, false);
                FSLogger.Error("[SetAmbientMode] Portrait focused SetAmbientMode true");
                Singleton<AmbientSettingManager>.GetInstance().SetAmbientMode(true, false);

            }

            else
            {
                FSLogger.Info("Aod Unfocused");
                // Losing focus only clears focused, which OnAppControlReceived reads to skip
                // showing AoD while in power standby.
                Singleton<TVStatusController>.GetInstance().focused = false;
            }
        }
    }
}
