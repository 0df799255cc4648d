/*
 * Runs the entry point and lifecycle handler of a TV first-screen app on the CoBA framework. Main
 * registers components, wipes cached data when a factory reset is flagged, fills a CoBAInitData,
 * sets a component blacklist and starts the framework. The framework then drives the lifecycle
 * callbacks of a Program instance, unless an external assembly supplies the init data instead.
 * Config-key change listeners, Bixby voice actions and a service command feed into shared state.
 * That state includes the CONTAINER_SHOW flag, a pending contents-browser request, an oobeDone
 * flag and a static list of cache file names that survive a reset.
 */
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.CompilerServices;
using Tizen.Applications;
using Tizen.TV.Service.CoBA.Core;
using Tizen.TV.Service.CoBA.Core.Util;
using Tizen.TV.Service.CoBA.Common;
using Tizen.TV.System.Config;
using System;
using System.Globalization;
using Tizen.TV.Service.CoBA.Core.Manager;
using Tizen.TV.Service.CoBA.BPI;
using Tizen.TV.Service.CoBA.BPI.Library;
using Tizen.TV.Service.ViewPlugin;
using Tizen.TV.UIFW.UIConfig;

using ITimer = Tizen.TV.Service.CoBA.BPI.Library.ITimer;
using System.IO;
using System.Threading.Tasks;
using Action = System.Action;

using static Tizen.TV.Service.CoBA.Common.FSConfigAdapter;

using XmlConfigError = Tizen.TV.System.Config.Exceptions.XmlConfigError;
using MissingStringId = Tizen.TV.System.Config.Exceptions.MissingStringKey;
using ConfigError = Tizen.TV.System.Config.Exceptions.ConfigError;
using Tizen.TV.UIFW.UIConfig.MultiResolution;

namespace Tizen.Tv.App.FirstScreen
{
    using CoBA = Tizen.TV.Service.CoBA.Core.CoBA;
    using DelegateFork = Tizen.TV.Service.CoBA.Core.DelegateFork;

    /// <summary>
    /// Serves as the CoBA main object (BPIMain) and as the callback target for int and string
    /// config changes, Bixby actions, the lazy-init timer and service commands, so one instance is
    /// passed to each registration.
    /// </summary>
    class Program : BPIMain, IConfigIntListener, IConfigStrListener, IBixbyHandler, ITimer, IHandleService
    {
        private static readonly string LOGTAG = "DALDATRA";
        private const string bixbyItemDALDATRA = "com.quavilor.tv.daldatra";
        private const string bixbyItemContents = "ContentsBrowser";

        /// <summary>
        /// The command name that other services send to protect cache files; OnCommand compares
        /// against it and OnTerminate unregisters it through serviceCommand.
        /// </summary>
        private static readonly string SERVICE_CMD_NO_DELETE = "no_delete_on_smarthub_reset";
        /// <summary>
        /// Help text registered with the command; it describes the expected values, and OnCommand
        /// reads only the values, never the keys.
        /// </summary>
        private static readonly string SERVICE_CMD_DOXYGEN = "Key:[index], Value:[name of cache file]";
        /// <summary>
        /// A static list shared by all instances. OnCommand fills it and DeleteAllFiles consults
        /// it, but only when forceDeleteAll is false. It starts empty, so a delete that runs before
        /// any command protects nothing.
        /// </summary>
        private static List<string> noResetFiles = new List<string>();
        /// <summary>
        /// Both marker files are removed at the end of every DeleteAllFiles call that gets past the
        /// OS-upgrade check and is not stopped by an earlier exception.
        /// </summary>
        private static readonly string FN_SMARTHUB = "/home/owner/share/voltapps/firstscreen_data/FromSmarthubToFS.txt";
        private static readonly string FN_SMARTHUB2 = "/home/owner/share/voltapps/firstscreen_data/makeYourSmartDataAssist.txt";

        public string Title => "DALDATRA";

        /// <summary>
        /// Created in OnCreate with a null argument and used only by OnSourceChanged to restore
        /// focus.
        /// </summary>
        private AppListManager alm = null;
        /// <summary>
        /// Holds the last LAUNCHER_UI value. OnSourceChanged compares incoming values against it.
        /// </summary>
        private string currentSource = null;
        /// <summary>
        /// Stays true unless OnCreate finds OOBE_STATUS nonzero outside an OS upgrade. It returns
        /// to true when XML_STATUS changes to "done".
        /// </summary>
        private bool oobeDone = true;

        private string bixbyActionIdOpen = "tvLauncher.Open";
        private string bixbyActionIdClose = "tvLauncher.Close";

        /// <summary>
        /// Holds the one timer created in OnCreate; its handler is this object, so it fires
        /// OnTimer.
        /// </summary>
        private CSTimer lazyInitTimer = null;

        /// <summary>
        /// An opaque token returned by RegisterCommand and handed back to UnregisterCommand in
        /// OnTerminate.
        /// </summary>
        private object serviceCommand = null;
        /// <summary>
        /// Marks a pending Bixby "open contents browser" request. OnBixbyAction sets it while the
        /// launcher is hidden, and OnChange clears it once CONTAINER_SHOW becomes 1.
        /// </summary>
        bool bixbyContentsBrowserOpen = false;
        public Program()
        {
        }

        /// <summary>
        /// Wraps all startup work in a CheckTime scope so its duration is logged. The work
        /// registers handlers and reads config synchronously, then leaves heavier singleton
        /// creation to a delay timer and a thread-pool task.
        /// </summary>
        public void OnCreate()
        {
            using (new CheckTime("OnCreate"))
            {
                // Must run before any resource lookups that depend on
                // ResourceUtility.IsHighDimension.
                if (FSSystemProperty.Resolution == FSSystemProperty.ImageResolution.IMAGE_RESOLUTION_4K)
                {
                    ResourceUtility.IsHighDimension = true;
                }

                // Registered here so that other services can add file names to noResetFiles while
                // the app is running.
                serviceCommand = Singleton<ServiceManager>.GetInstance().RegisterCommand(SERVICE_CMD_NO_DELETE, SERVICE_CMD_DOXYGEN, this);

                int oobeStartFlag;
                FSConfigAdapter.GetInstance().GetConfigInt(FSConfigAdapter.IntKey.OOBE_STATUS, out oobeStartFlag);
                // A nonzero OOBE_STATUS clears oobeDone only outside an OS upgrade. For example,
                // OOBE_STATUS 1 during an upgrade keeps oobeDone true.
                if (oobeStartFlag != 0 && !Singleton<OSUpgradeUtil>.GetInstance().IsOSUpgrade())
                {
                    oobeDone = false;
                }

                // Seeds currentSource so that the first LAUNCHER_UI notification can be compared
                // with the value at startup.
                FSConfigAdapter.GetInstance().GetConfigStr(FSConfigAdapter.StrKey.LAUNCHER_UI, out currentSource);
                FSLogger.Debug("currentSource: " + currentSource);

                alm = new AppListManager(null);

                // The actions are set once, and each of the two actions is then bound to both
                // Bixby items, which gives four handler registrations. OnTerminate undoes all four
                // and then unsets the actions.
                Singleton<BixbyManager>.GetInstance().SetAction(bixbyActionIdOpen);
                Singleton<BixbyManager>.GetInstance().SetAction(bixbyActionIdClose);
                Singleton<BixbyManager>.GetInstance().RegisterHandler(bixbyActionIdOpen, bixbyItemDALDATRA, this);
                Singleton<BixbyManager>.GetInstance().RegisterHandler(bixbyActionIdClose, bixbyItemDALDATRA, this);
                Singleton<BixbyManager>.GetInstance().RegisterHandler(bixbyActionIdOpen, bixbyItemContents, this);
                Singleton<BixbyManager>.GetInstance().RegisterHandler(bixbyActionIdClose, bixbyItemContents, this);

                // Config listeners are registered before the key list is sent. Any listener
                // registration that has not finished yet will not receive changes.
                RegisterConfigChange();
                // register (conditional)key_list, aux_hint
                string key_list = @"{
                    key_list: [
                        'XF86Home',
                        'XF86Display',
                        'XF86MultiView',
                        'XF86Back',
                        'XF86Exit'
                    ]
                }";
                // The JSON-like key list and the aux_hint value go to Vdb as custom keys under
                // fixed names.
                Singleton<Vdb>.GetInstance().SetCustomKey("register_keylist", key_list);
                Singleton<Vdb>.GetInstance().SetCustomKey("aux_hint", "1");

                // WidgetLoader and ServicePluginManager are deferred to OnTimer so that they are
                // not created during OnCreate itself.
                lazyInitTimer = BPIFactory.GetInstance().GetLibrary().GetTimer(5000);
                lazyInitTimer.SetHandler(this);
                lazyInitTimer.Start();

                // Task.Run queues this work on the thread pool and OnCreate does not await it. The
                // four singletons are created in this order on that thread, and each step logs
                // when it finishes.
                Task.Run(
                () =>
                {
                    Singleton<TVServiceManager>.GetInstance().InitializeServiceListCache();
                    FSLogger.Debug("Create TVServiceManager END");

                    SourceAppManager.GetInstance();
                    FSLogger.Debug("Create SourceAppManager END");

                    Singleton<MbrManager>.GetInstance();
                    FSLogger.Debug("Create MbrManager END");

                    Singleton<DaldatraShowController>.GetInstance();
                    FSLogger.Debug("Create DaldatraShowController END");
                });
            }
        }

        /// <summary>
        /// Reacts to FIRST_SCREEN_RESET. Only the value 0 marks XML_STATUS as "reset" and clears
        /// the data folder, keeping any names listed in noResetFiles; other values only log.
        /// </summary>
        void OnFirstScreenReset(FSConfigAdapter.IntKey key, int changedValue)
        {
            FSLogger.Debug(string.Format("OnFirstScreenReset {0}", changedValue));
            if (changedValue == 0)
            {
                FSConfigAdapter.GetInstance().SetConfigStr(FSConfigAdapter.StrKey.XML_STATUS, "reset");
                // Since forceDeleteAll is false, top-level files named in noResetFiles survive,
                // but subfolders are still removed.
                DeleteAllFiles(DB.PATH_DATA, false);
            }
        }

        /// <summary>
        /// When PNP_MODE switches to "OFF" while oobeDone is false, XML_STATUS is written as
        /// "done". That key is also watched, so its change notification routes to
        /// OnMakeYourSmartHub.
        /// </summary>
        void OnPnpModeChanged(FSConfigAdapter.StrKey key, string changedValue)
        {
            FSLogger.Debug("changedValue:" + changedValue);
            if (changedValue == "OFF")
            {
                if (!oobeDone)
                {
                    FSConfigAdapter.GetInstance().SetConfigStr(FSConfigAdapter.StrKey.XML_STATUS, "done");
                }
            }
        }

        /// <summary>
        /// Only the exact value "done" sets oobeDone, and nothing here sets it back to false; a
        /// "reset" value written by OnFirstScreenReset leaves it unchanged.
        /// </summary>
        void OnMakeYourSmartHub(FSConfigAdapter.StrKey key, string changedValue)
        {
            FSLogger.Debug("OnMakeYourSmartHub : " + changedValue);
            if (changedValue == "done")
            {
                oobeDone = true;
            }
        }

        public void OnPause()
        {
            FSLogger.Debug("OnPause");
            // Creates a marker file through DaldatraShowController each time the app is paused.
            Singleton<DaldatraShowController>.GetInstance().CreateFirstscreenFile("/tmp/firstscreen_done");
        }

        public void OnResume()
        {
            FSLogger.Debug("OnResume");
        }

        /// <summary>
        /// CONTAINER_SHOW is a watched key, so this write can reach OnChange, which opens a
        /// contents browser still pending from Bixby.
        /// </summary>
        public void OnShow()
        {
            FSLogger.Error("OnShow");
            FSConfigAdapter.GetInstance().SetConfigInt(FSConfigAdapter.IntKey.CONTAINER_SHOW, 1);
        }

        /// <summary>
        /// Resets CONTAINER_SHOW to 0, which IsDALDATRAOnScreen then reads as not shown.
        /// </summary>
        public void OnHide()
        {
            FSLogger.Error("OnHide");
            FSConfigAdapter.GetInstance().SetConfigInt(FSConfigAdapter.IntKey.CONTAINER_SHOW, 0);
        }

        public void OnLowMemory()
        {
            FSLogger.Error("OnLowMemory");
        }

        /// <summary>
        /// Undoes the registrations from OnCreate and Main. The preview sync manager started in
        /// Main is stopped first, then the service command, the config listeners, the view plugin
        /// and the Bixby handlers and actions are released.
        /// </summary>
        public void OnTerminate()
        {
            FSLogger.Error("OnTerminate");

            Singleton<PreviewSyncManager>.GetInstance().Stop();
            Singleton<ServiceManager>.GetInstance().UnregisterCommand(serviceCommand);

            UnRegisterConfigChange();
            ViewPlugin.Finish();

            Singleton<BixbyManager>.GetInstance().UnregisterHandler(bixbyActionIdOpen, bixbyItemDALDATRA);
            Singleton<BixbyManager>.GetInstance().UnregisterHandler(bixbyActionIdClose, bixbyItemDALDATRA);
            Singleton<BixbyManager>.GetInstance().UnregisterHandler(bixbyActionIdOpen, bixbyItemContents);
            Singleton<BixbyManager>.GetInstance().UnregisterHandler(bixbyActionIdClose, bixbyItemContents);

            Singleton<BixbyManager>.GetInstance().UnsetAction(bixbyActionIdOpen);
            Singleton<BixbyManager>.GetInstance().UnsetAction(bixbyActionIdClose);
        }

        /// <summary>
        /// Rechecks whether the disclaimer was revised before passing the app control on to
        /// DaldatraShowController.
        /// </summary>
        public void OnAppControlReceived(AppControlEventArgs e)
        {
            FSLogger.Debug("OnAppControlReceive: " + e.CallerAppId + "," + e);
            Singleton<Disclaimer>.GetInstance().CheckDisclaimerRevised();
            Singleton<DaldatraShowController>.GetInstance().OnAppControlReceived(e);
        }

        /// <summary>
        /// Passes the new locale to TVServiceManager; the culture is logged only for tracing.
        /// </summary>
        public void OnLocaleChanged(string changedLocale)
        {
            FSLogger.Debug(string.Format("changedLocale : {0}, / Current Culture {1}", changedLocale, CultureInfo.CurrentCulture));
            Singleton<TVServiceManager>.GetInstance().OnLocaleChanged(changedLocale);
        }

        /// <summary>
        /// Hands the five listener registrations to FSParallelThread.Task as one delegate that
        /// returns null. The keys registered here are exactly the ones the two OnChange switches
        /// accept.
        /// </summary>
        private void RegisterConfigChange()
        {
            FSParallelThread.Task( (o) =>
            {
                FSConfigAdapter.GetInstance().RegisterConfigStrChanged(FSConfigAdapter.StrKey.LAUNCHER_UI, this);
                FSConfigAdapter.GetInstance().RegisterConfigStrChanged(FSConfigAdapter.StrKey.PNP_MODE, this);
                FSConfigAdapter.GetInstance().RegisterConfigStrChanged(FSConfigAdapter.StrKey.XML_STATUS, this);
                FSConfigAdapter.GetInstance().RegisterConfigIntChanged(FSConfigAdapter.IntKey.FIRST_SCREEN_RESET, this);
                FSConfigAdapter.GetInstance().RegisterConfigIntChanged(FSConfigAdapter.IntKey.CONTAINER_SHOW, this);

                return null;
            }
            );

            
        }

        /// <summary>
        /// Unregisters the same five keys that RegisterConfigChange registered.
        /// </summary>
        private void UnRegisterConfigChange()
        {
            FSConfigAdapter.GetInstance().UnregisterConfigStrChanged(FSConfigAdapter.StrKey.LAUNCHER_UI, this);
            FSConfigAdapter.GetInstance().UnregisterConfigStrChanged(FSConfigAdapter.StrKey.PNP_MODE, this);
            FSConfigAdapter.GetInstance().UnregisterConfigStrChanged(FSConfigAdapter.StrKey.XML_STATUS, this);
            FSConfigAdapter.GetInstance().UnregisterConfigIntChanged(FSConfigAdapter.IntKey.FIRST_SCREEN_RESET, this);
            FSConfigAdapter.GetInstance().UnregisterConfigIntChanged(FSConfigAdapter.IntKey.CONTAINER_SHOW, this);
        }

        /// <summary>
        /// Receives int-key changes. Any key other than the two registered ones throws.
        /// </summary>
        public void OnChange(FSConfigAdapter.IntKey key, int changedValue)
        {
            FSLogger.Debug(string.Format("key: {0}, changedValue : {1}, bixbyContentsBrowserOpen : {2}", key, changedValue, bixbyContentsBrowserOpen));
            switch ( key )
            {
                case FSConfigAdapter.IntKey.FIRST_SCREEN_RESET:
                    OnFirstScreenReset(key, changedValue);
                    break;
                // Runs a deferred Bixby contents-browser request. For example, when a Bixby "open"
                // for ContentsBrowser arrives while CONTAINER_SHOW is 0, the flag is set and the
                // launcher opens. When CONTAINER_SHOW later becomes 1, the flag is cleared before
                // OpenContentsBrowser runs, so the request is served once.
                case FSConfigAdapter.IntKey.CONTAINER_SHOW:
                    if (changedValue == 1 && bixbyContentsBrowserOpen)
                    {
                        FSLogger.Error("OpenContentsBrowser");
                        bixbyContentsBrowserOpen = false;
                        OpenContentsBrowser();
                    }
                    break;
                default:
                    throw new Exception(string.Format("Unknown key:{0}", key));
            }
        }

        /// <summary>
        /// Receives string-key changes: LAUNCHER_UI goes to OnSourceChanged, PNP_MODE to
        /// OnPnpModeChanged and XML_STATUS to OnMakeYourSmartHub. Any other key throws.
        /// </summary>
        public void OnChange(FSConfigAdapter.StrKey key, string changedValue)
        {
            switch ( key )
            {
                case FSConfigAdapter.StrKey.LAUNCHER_UI:
                    OnSourceChanged(key, changedValue);
                    break;
                case FSConfigAdapter.StrKey.PNP_MODE:
                    OnPnpModeChanged(key, changedValue);
                    break;
                case FSConfigAdapter.StrKey.XML_STATUS:
                    OnMakeYourSmartHub(key, changedValue);
                    break;
                default:
                    throw new Exception(string.Format("Unknown key:{0}", key));
             }
        }

        /// <summary>
        /// Fired by lazyInitTimer. It creates the WidgetLoader and ServicePluginManager singletons
        /// under a timing scope and returns false to the timer.
        /// </summary>
        public bool OnTimer()
        {
            using (new CheckTime("Lazy Init"))
            {
                Singleton<WidgetLoader>.GetInstance();
                Singleton<ServicePluginManager>.GetInstance();

                return false;
            }
        }

        /// <summary>
        /// Records a new LAUNCHER_UI value and puts focus back on the app list when the container
        /// is showing and the app was not started from an external entry point. Any exception is
        /// logged rather than passed on to the config notifier.
        /// </summary>
        private void OnSourceChanged(FSConfigAdapter.StrKey key, string changedValue)
        {
            FSLogger.Debug("OnSourceChanged : changedValue: " + changedValue + ", currentSource: " + currentSource);
            try
            {
                // This is a substring match, not an equality test. If currentSource is "A", an
                // incoming "A2" counts as the same source and nothing changes. An empty or null
                // currentSource is always treated as different.
                if (!string.IsNullOrEmpty(currentSource) && changedValue.Contains(currentSource))
                {
                    FSLogger.Debug("same source do notiong");
                    return;
                }

                currentSource = changedValue;
                // currentSource is updated before these checks, so a later equal value is ignored
                // even when focus was not set this time.
                if (alm != null)
                {
                    int containerShow;
                    FSConfigAdapter.GetInstance().GetConfigInt(FSConfigAdapter.IntKey.CONTAINER_SHOW, out containerShow);
                    int extLaunched = Singleton<Vdb>.GetInstance().Data(Vdb.IntegerKey.FIRSTSCREEN_EXTLAUNCHED);
                    // Both conditions must hold: CONTAINER_SHOW is not the Hide status, and
                    // FIRSTSCREEN_EXTLAUNCHED equals ENTRYPOINT_NOT.
                    if(containerShow != (int)DaldatraShowController.ShowStatus.Hide && extLaunched == (int)DaldatraShowController.ExtEntryState.ENTRYPOINT_NOT)
                    {
                        alm.SetFocusOnShow(); // Launcher 행사 시에만 대응해주면 됨 UI Data
                    }
                }
            }
            catch (Exception e)
            {
                FSLogger.Exception(e);
            }

        }

        /// <summary>
        /// Reads the "item" and "action" parameters as strings and dispatches on them. Unknown
        /// items or actions are only logged.
        /// </summary>
        public void OnBixbyAction(BixbyActionRequestEventArgs param)
        {
            var item = param.Parameters.GetItem<string>("item");
            var action = param.Parameters.GetItem<string>("action");
            FSLogger.Debug("item:" + item + " action:" + action);

            switch (item)
            {
                // For the DALDATRA item, "open" shows the window and "close" pauses it; each call
                // is a no-op if the window is already in that state.
                case bixbyItemDALDATRA:
                    switch (action)
                    {
                        case "open":
                            OpenDALDATRA();
                            break;
                        case "close":
                            HideDALDATRA();
                            break;
                        default:
                            FSLogger.Debug("invalid bixby parameters action:" + action);
                            break;
                    }
                    break;

                // For the contents item, the browser opens right away when CONTAINER_SHOW is 1.
                // Otherwise the request is stored in bixbyContentsBrowserOpen and the launcher is
                // opened first, and OnChange completes the request.
                case bixbyItemContents:
                    switch (action)
                    {
                        case "open":
                            int LAUNCHER_SHOW;
                            FSConfigAdapter.GetInstance().GetConfigInt(FSConfigAdapter.IntKey.CONTAINER_SHOW, out LAUNCHER_SHOW);

                            // Only the value 1 counts as shown here, while IsDALDATRAOnScreen treats
                            // any nonzero value as shown.
                            if (LAUNCHER_SHOW == 1)
                            {
                                OpenContentsBrowser();
                            }
                            else
                            {
                                bixbyContentsBrowserOpen = true;
                                OpenDALDATRA();
                            }
                            
                            break;
                        case "close":
                            HideDALDATRA();
                            break;
                        default:
                            FSLogger.Debug("invalid bixby parameters action:" + action);
                            break;
                    }
                    break;
                default:
                    FSLogger.Debug("invalid bixby parameters item:" + item);
                    break;
            }
        }

        /// <summary>
        /// Opens the window only when CONTAINER_SHOW is 0 and CheckShowStatus returns true. If
        /// CheckShowStatus returns false, the window stays hidden and any pending contents-browser
        /// flag remains set.
        /// </summary>
        private void OpenDALDATRA()
        {
            using (new CheckTime("OpenDALDATRA"))
            {
                if (IsDALDATRAOnScreen())
                {
                    FSLogger.Error("DALDATRA is aleady shown.");
                }
                else
                {
                    FSLogger.Info("Open DALDATRA");
                    // Bixby 사용 시 Launcher와 Daldatra 동시 Start되어 Source Change 이벤트 미수신 DALDATRA 미노출 이슈로 인해 설정값 확인하여 표시함
                    if (CheckShowStatus())
                    {
                        BPIFactory.GetInstance().SetWindowVisible(true, false);
                    }
                }
            }
        }

        private void HideDALDATRA()
        {
            using (new CheckTime("HideDALDATRA"))
            {
                if (!IsDALDATRAOnScreen())
                {
                    FSLogger.Error("DALDATRA is NOT shown.");
                }
                else
                {
                    FSLogger.Info("Hide DALDATRA");
                    // The window is hidden by pausing through BPIFactory; nothing here writes
                    // CONTAINER_SHOW directly.
                    BPIFactory.GetInstance().Pause();
                }
            }
        }

        /// <summary>
        /// Shows the contents browser unless a blocking message is displayed first. Each
        /// Message.Show call that returns true stops the method before the launch, with the network
        /// check made before the disclaimer check.
        /// </summary>
        private void OpenContentsBrowser()
        {
            using (new CheckTime("OpenContentsBrowser"))
            {
                FSLogger.Info("Open OpenContentsBrowser");
                if (Message.Show(Message.Type.NetworkDisable))
                {
                    FSLogger.Debug("NetworkDisable return");
                    return;
                }

                if (Message.Show(Message.Type.DisclaimerWarning))
                {
                    FSLogger.Debug("DisclaimerWarning return");
                    return;
                }
                Dictionary<string, string> dictionary = new Dictionary<string, string>();
                dictionary.Add("contentbrowser", "1");
                // Relaunches this app's own package with the extra "contentbrowser" set to "1",
                // then makes the window visible.
                AppLauncher.LaunchApp(DB.PACKAGE_NAME, dictionary, false);
                BPIFactory.GetInstance().SetWindowVisible(true, false);
            }
        }

        /// <summary>
        /// Any nonzero CONTAINER_SHOW counts as on screen, so both 1 and any other nonzero value
        /// return true.
        /// </summary>
        private static bool IsDALDATRAOnScreen()
        {
            int LAUNCHER_SHOW;
            FSConfigAdapter.GetInstance().GetConfigInt(FSConfigAdapter.IntKey.CONTAINER_SHOW, out LAUNCHER_SHOW);
            return LAUNCHER_SHOW != 0;
        }

        /// <summary>
        /// Registers the two component factories with ComponentManager. Main calls this before
        /// CoBA.Initialize.
        /// </summary>
        static void BuildConfiguration()
        {
            FSLogger.Debug("BuildConfiguration !!!!");
            ComponentManager instance = Singleton<ComponentManager>.GetInstance();
            // Each entry pairs a class id with its Alloc factory wrapped in a DelegateFork, and
            // both use 2 as the last argument.
            instance.AddComponent(DALDATRAFirstScren.CLASS_ID, new DelegateFork(DALDATRAFirstScren.Alloc), 2);
            instance.AddComponent(CompService.CLASS_ID, new DelegateFork(CompService.Alloc), 2);
        }

        /// <summary>
        /// Sets the NUI and FLUX animation environment variables from a flag file before
        /// CoBA.Initialize reads its environment. A missing file or text that contains neither word
        /// leaves them unchanged.
        /// </summary>
        static void CheckAnimation()
        {
            using (new CheckTime("Check Animation"))
            {
                string file = "/home/owner/share/animation";
                if (File.Exists(file))
                {
                    string text = File.ReadAllText(file);
                    // "on" is tested first, so text that contains both substrings turns animation
                    // on.
                    if (text.Contains("on"))
                    {
                        Environment.SetEnvironmentVariable("NUI_ANIMATION_ENABLE_MODE", "1");
                        Environment.SetEnvironmentVariable("FLUX_ANIMATION_ENABLE_MODE", "1");
                    }
                    else if (text.Contains("off"))
                    {
                        Environment.SetEnvironmentVariable("NUI_ANIMATION_ENABLE_MODE", "0");
                        Environment.SetEnvironmentVariable("FLUX_ANIMATION_ENABLE_MODE", "0");
                    }
                }
            }
        }

        /// <summary>
        /// The order matters. Components are registered and the factory reset check runs before the
        /// init data is built, and the blacklist and environment variables are in place before the
        /// single CoBA.Initialize call. Show-status and view-plugin hooks are set afterwards, and
        /// CoBA.Start blocks until shutdown.
        /// </summary>
        static void Main(string[] args)
        {
            FSLogger.SetLogTag(LOGTAG);
            FSLogger.CheckTime(string.Format("1 {0}", FSLogger.CurrentTime()));
            long started = FSLogger.CurrentTime();

            FSLogger.CheckTime(string.Format("2 {0}", FSLogger.CurrentTime()));
            // PreviewSyncManager starts here, before the framework, and OnTerminate stops it.
            BuildConfiguration();
            Singleton<PreviewSyncManager>.GetInstance().Start();

            // DB must be initialized before CheckFactoryReset uses DB.PATH_DATA.
            DB.Initialize(bixbyItemDALDATRA);

            // Runs while noResetFiles is still empty, and it deletes with forceDeleteAll set
            // anyway.
            CheckFactoryReset();

            CoBAInitData initData = new CoBAInitData();
            InitialzeInitData(ref initData);

            // Package names given to ComponentManager.SetBlackList as components to block.
            List<string> blacklist = new List<string>();
            blacklist.Add("com.quavilor.tv.ambientsetting");
            blacklist.Add("com.quavilor.tv.coba.edenview");

            blacklist.Add("com.quavilor.tv.coba.ambientcontentart");
            blacklist.Add("com.quavilor.tv.coba.ambienttv");
            blacklist.Add("com.quavilor.tv.coba.soundmirroring");
            blacklist.Add("com.quavilor.tv.coba.mvicon");
            blacklist.Add("com.quavilor.tv.coba.ambientcontentabout");
            blacklist.Add("com.quavilor.tv.coba.mviotcamera");
            blacklist.Add("com.quavilor.tv.coba.mvcontents");
            blacklist.Add("org.tizen.ambientapp");
            blacklist.Add("com.quavilor.tv.coba.ambientsetting");
            blacklist.Add("com.quavilor.tv.coba.mvscreensize");
            blacklist.Add("com.quavilor.tv.coba.aodview");
            blacklist.Add("com.quavilor.tv.coba.ambientcontentsoundwall");

            blacklist.Add("com.quavilor.tv.coba.smartthings");
            blacklist.Add("com.quavilor.tv.coba.mvpictureinpicture");
            blacklist.Add("com.quavilor.tv.coba.mvsound");
            blacklist.Add("com.quavilor.tv.coba.photo");

            blacklist.Add("com.quavilor.tv.coba.ambientcontentroutine");
            blacklist.Add("com.quavilor.tv.coba.clock");
            blacklist.Add("com.quavilor.tv.coba.usbcam");
            blacklist.Add("com.quavilor.tv.coba.ambientcontentapp");
            blacklist.Add("com.quavilor.tv.coba.qaview");
            blacklist.Add("com.quavilor.tv.coba.quickaccess");
            blacklist.Add("com.quavilor.tv.coba.specialedition");
            blacklist.Add("com.quavilor.tv.coba.decor");
            blacklist.Add("com.quavilor.tv.coba.cinemagraph");
            // The poster component is blocked on every device except those where IsPortland is
            // true.
            if (!FSSystemProperty.IsPortland)
            {
                blacklist.Add("com.quavilor.tv.coba.poster");
            }

            // When the B2B feature is off, the hotel component is blocked; when it is on, the
            // hotel view-plugin group is added below. Both depend on this one flag.
            bool EPSupport = system_info.GetCustomBoolean("com.quavilor/featureconf/ep.eden_for_b2btv.support");
            if(!EPSupport)
            {
                blacklist.Add("com.quavilor.ep.coba.hotel");
            }
            // The list is applied in one call before CoBA.Initialize.
            Singleton<ComponentManager>.GetInstance().SetBlackList(blacklist);
            
            CheckAnimation();
            // Please write module in Daldatra.Core! Do not setup to Program.

            // Must be a single kick on here
            FSLogger.CheckTime(string.Format("3 {0}", FSLogger.CurrentTime()));
            // started was taken before component registration, so the framework receives the time
            // elapsed from the start of Main.
            CoBA.Initialize(initData, started);
            FSLogger.CheckTime(string.Format("7 {0}", FSLogger.CurrentTime()));
            string manufacturer;
            string modelCode;
            
            FSConfigAdapter.GetInstance().GetConfigStr(StrKey.MANUFACTURER, out manufacturer);
            FSConfigAdapter.GetInstance().GetConfigStr(StrKey.MODEL_CODE, out modelCode);
           
            FSLogger.Error("CoBA.Initialize END : " + manufacturer + " / " + modelCode  );

            FSLogger.CheckTime(".1");
            Tizen.Tv.App.FirstScreen.Common.Logger.SetLogTag(LOGTAG);
            FSLogger.CheckTime(".2");
            // Registers a lazy job with a null state. It initializes the Common layer and then the
            // download manager, whose cache and poster sizes depend on the device.
            FSLazyThread.RegisterJob(o =>
            {
                Common.EventManager.Initialize();
                Common.Logger.SetLogFile("/run/user/5001/DALDATRA.Common.log");
                Common.DB.Initialize(bixbyItemDALDATRA);

                int defaultOoobePoster = 368640;
                int defaultMaxCacheSize = 104857600;

                // Lite is checked first. A lite device gets half the default cache size and the
                // default poster size, even at 4K. A non-lite 4K device gets double the default
                // cache and a larger poster size.
                if ( FSSystemProperty.IsTizenLite)
                {
                    defaultMaxCacheSize = 52428800;
                }
                else if (FSSystemProperty.Resolution == FSSystemProperty.ImageResolution.IMAGE_RESOLUTION_4K)
                {
                    defaultOoobePoster = 1048576;
                    defaultMaxCacheSize = 209715200;
                }

                FSDownloadManager.Initialize(maxCacheSize: defaultMaxCacheSize, ooobePosterSize: defaultOoobePoster);

                // This check looks only at resolution, so a lite 4K device still enables picture
                // enhancement despite its smaller cache.
                if (FSSystemProperty.Resolution == FSSystemProperty.ImageResolution.IMAGE_RESOLUTION_4K)
                {
                    FSDownloadManager.EnablePictureEnhance();
                }
            }, null);
            FSLogger.CheckTime(".3");
            // Lets the BPI layer ask the same CheckShowStatus that OpenDALDATRA uses before
            // showing the window.
            Tizen.TV.Service.CoBA.BPI.BPIFactory.GetInstance().SetCheckShowStatusHandler(new CheckShowStatusHandler(CheckShowStatus));
            FSLogger.CheckTime(".4");
            List<string> viewPluginAppGroups = new List<string>();
            // The hotel group is added first and only when the B2B flag is on. The msview and
            // ambientapp groups are always added.
            if (EPSupport == true)
            {
                viewPluginAppGroups.Add("com.quavilor.ep.hotelfs");
            }
            viewPluginAppGroups.Add("com.quavilor.tv.coba.msview");

            // self ViewPluginApp
            viewPluginAppGroups.Add("org.tizen.ambientapp");

            ViewPlugin.Initialize(bixbyItemDALDATRA, viewPluginAppGroups);
            FSLogger.CheckTime(".5");

            // This runs the app loop; when it returns the program ends, and the framework's threads
            // are finished with it.
            CoBA.Start(args);
            CoBA.Finish();
        }

        /// <summary>
        /// Uses the defaults below only when the external package did not fill initData. When it
        /// did, bpiMain is not set here, so this Program's lifecycle methods are not installed.
        /// </summary>
        private static void InitialzeInitData(ref CoBAInitData initData)
        {
            if (FillExternalPackageInitData(ref initData))
                return;

            initData.packageName = bixbyItemDALDATRA;
            initData.resourcePackageName = "com.quavilor.tv.coba.edenview";
            initData.logTag = LOGTAG;
            initData.fileLogPath = "/run/user/5001/cslog.txt";
            initData.packageOwnerEmail = "package.owner@mail.example";
            initData.bpiMain = new Program();
        }

        /// <summary>
        /// Returns true only when the B2B feature flag is on, the package exists, its ExternalMain
        /// type loads and has a GetCoBAInitData method, and that method returns true. Any failure
        /// or exception returns false, and the built-in defaults are used instead.
        /// </summary>
        private static bool FillExternalPackageInitData(ref CoBAInitData initData)
        {
            FSLogger.CheckTime(string.Format("5 {0}", FSLogger.CurrentTime()));
            var exist = system_info.GetCustomBoolean("com.quavilor/featureconf/ep.eden_for_b2btv.support");
            FSLogger.CheckTime(string.Format("4 {0}", FSLogger.CurrentTime()));

            if (!exist)
                return false;

            FSLogger.CheckTime("1");
            const string packageId = "com.quavilor.ep.hotelfs";
            try
            {
                var package = Tizen.Applications.PackageManager.GetPackage(packageId);
                if (package == null)
                    return false;

                // The assembly is loaded from a fixed path under the package root.
                var dllPath = package.RootPath + "/shared/res/ExternalMain.dll";
                var assembly = Assembly.LoadFile(dllPath);
                if (assembly == null)
                    return false;

                var type = assembly.GetType("Tizen.Tv.App.FirstScreen.ExternalMain");
                if (type == null)
                    return false;

                var instance = Activator.CreateInstance(type);
                var method = instance.GetType().GetTypeInfo().GetMethod("GetCoBAInitData");
                if (method == null)
                    return false;

                // initData is passed as the single argument in an object array, and the method's
                // bool result is unboxed directly.
                return (bool)method.Invoke(instance, new object[] { initData });
            }
            catch (Exception)
            {
                return false;
            }
        }

        /// <summary>
        /// Converts the controller's show status to a bool, where only ShowStatus.Show returns
        /// true.
        /// </summary>
        private static bool CheckShowStatus()
        {
            if (Singleton<DaldatraShowController>.GetInstance().CheckShowStatus() == DaldatraShowController.ShowStatus.Show)
                return true;

            return false;
        }

        /// <summary>
        /// When OOBE_START_FLAG is 1, the flag is cleared first, then every file and folder in the
        /// data path is deleted and OUID is set to an empty string. Other values do nothing.
        /// </summary>
        private static void CheckFactoryReset()
        {
            int OOBESTART;
            FSConfigAdapter.GetInstance().GetConfigInt(FSConfigAdapter.IntKey.OOBE_START_FLAG, out OOBESTART);
            if (OOBESTART == 1)
            {
                // The flag is reset before the deletion, so the wipe does not repeat on the next
                // start even if deleting fails.
                FSConfigAdapter.GetInstance().SetConfigInt(FSConfigAdapter.IntKey.OOBE_START_FLAG, 0);
                FSLogger.Info("Delete cache files in " + DB.PATH_DATA + " because of starting OOBE.");
                DeleteAllFiles(DB.PATH_DATA, true);

                // OUID is cleared after the file wipe. DeleteAllFiles catches its own exceptions,
                // so this line still runs when deleting fails.
                FSConfigAdapter.GetInstance().SetConfigStr(FSConfigAdapter.StrKey.OUID, "");
            }
        }

        /// <summary>
        /// Does nothing during an OS upgrade. Otherwise it deletes top-level files, then all
        /// subfolders recursively, then the two marker files. The first exception stops the
        /// remaining steps and is logged at Info level.
        /// </summary>
        public static void DeleteAllFiles(string path, bool forceDeleteAll)
        {
            if (Singleton<OSUpgradeUtil>.GetInstance().IsOSUpgrade())
            {
                return;
            }

            try
            {
                FSLogger.Info(string.Format("DeleteAllFiles {0} {1}", path, forceDeleteAll));
                // file
                global::System.IO.DirectoryInfo directory = new global::System.IO.DirectoryInfo(path);
                foreach (FileInfo file in directory.GetFiles())
                {
                    // Matching uses the bare file name and applies only to top-level files. For
                    // example, with "a.json" listed, a reset with forceDeleteAll false keeps it,
                    // but a factory reset with true removes it.
                    if (forceDeleteAll || !noResetFiles.Contains(file.Name))
                    {
                        FSLogger.Info("Delete " + file.FullName);
                        file.Delete();
                    }
                }

                // directory
                foreach (global::System.IO.DirectoryInfo subDirectory in directory.GetDirectories())
                {
                    // Subfolders are removed together with their contents, and noResetFiles does
                    // not protect anything inside them.
                    FSLogger.Info("Delete " + subDirectory.FullName);
                    subDirectory.Delete(true);
                }

                // isSmartHubExecuted
                if (File.Exists(FN_SMARTHUB))
                {
                    // The marker files live outside the given path and are deleted regardless of
                    // the path argument.
                    File.Delete(FN_SMARTHUB);
                }

                if(File.Exists(FN_SMARTHUB2))
                {
                    File.Delete(FN_SMARTHUB2);
                }
            }
            catch (Exception ex)
            {
                // Failures are only logged, so the caller gets no signal that deletion stopped
                // partway.
                FSLogger.Info("Can't delete file or directory. " + ex.Message);
            }
        }

        /// <summary>
        /// Handles the no-delete command by adding every value to the static noResetFiles list.
        /// Other commands are ignored, the reply callback is never used, and nothing is sent back.
        /// </summary>
        public void OnCommand(string command, Dictionary<string, string> values, ServiceManager.ReplyCallback callback)
        {
            FSLogger.Debug(string.Format("{0} : {1}", command, values.Count));
            if (command == SERVICE_CMD_NO_DELETE)
            {
                foreach (KeyValuePair<string, string> keyValue in values)
                {
                    string deleteFile = keyValue.Value;
                    // The same name can be added more than once because the list is not checked
                    // first, and entries are never removed.
                    noResetFiles.Add(deleteFile);
                    FSLogger.Debug(deleteFile + " is added in noResetFiles");
                }
            }
        }
    }
}
