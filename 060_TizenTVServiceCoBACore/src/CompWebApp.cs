/*
 * Drives one launcher tile for a downloadable web app, keyed by the app's store ID, which also
 * serves as the component's instance ID. SetID builds the per-instance cache and control, seeds
 * preview data, creates the single WebAppElement and hides the tile when no focused icon is
 * stored. It then queues menu attachment and, for icons under a "/SmartTV/" path, starts a delayed
 * check that the icon file still exists. Much of the work is handed to the event queue
 * (FSEventManager.Send) or to a worker (FSParallelThread.Task), so listener registration, menu
 * decisions and UI reloads finish after SetID returns. Selection pauses, launches the app, opens
 * the store detail page or shows a "try again" message. The nested cache lists either one setup
 * layer or the app's preview sections, ordered by position.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.IO;
using System.Threading;
using System.Threading.Tasks;
using System.Globalization;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Tizen.Applications;
using Tizen.TV.Application;
using Tizen.TV.Service.CoBA.Common;
using Tizen.TV.Service.CoBA.BPI;
using Tizen.TV.Service.CoBA.BPI.Library;
using Tizen.TV.Service.CoBA.Core.Util;
using static Tizen.TV.Service.CoBA.BPI.MessageBox;
using Tizen.TV.DownloadableApplications;

namespace Tizen.TV.Service.CoBA.Core
{
    /// <summary>
    /// Implements several listener interfaces. Registration with WebAppCommon and AppSyncManager
    /// happens in DoAttachMenu; unregistration happens in OnExit, and in SetID when the ID changes.
    /// </summary>
    internal class CompWebApp : Component, IContentStatusListener, IChangeApp, IAppSync, IChangedWebAppListener, BPI.Library.ITimer
    {

        /// <summary>
        /// Passed to the base constructor as this component's class ID.
        /// </summary>
        public static readonly string CLASS_ID = "d/webapp";

        public static readonly string APP_ART_ON1 = "org.tizen.art-app";

        /// <summary>
        /// Filled by LoadExternalData, or lazily by GetForegroundApp when still empty; OnSelected
        /// passes it to CommonApp.IsForeground.
        /// </summary>
        public string nativeID = "";
        private string applicationId = "";
        /// <summary>
        /// Instance-level preview store used for this tile's data. OnChangedUSBApp and
        /// CheckAppInUSB create their own PreviewManager instances instead.
        /// </summary>
        private PreviewManager pm = new PreviewManager();
        /// <summary>
        /// Copy of InstanceID taken in SetID; used as the key for preview data, launching and
        /// uninstalling.
        /// </summary>
        private string storeId = null;
        /// <summary>
        /// Setup-preview state seen on the last focus; OnFocused compares against it to detect a
        /// change. Starts false.
        /// </summary>
        private bool flagSetup = false;
        /// <summary>
        /// Stays null until the OnUpdatePreview event queued by Run has executed. Until then
        /// CheckHelperWantToFocus always defers to the base class.
        /// </summary>
        private ComponentHelper helperWantToFocus = null;
        private FSPowerManager powerManager = new FSPowerManager();
        private bool showState = false;
        private static readonly uint DELAY_PRELOAD = 90000; // ms
        /// <summary>
        /// One minute (60000 ms) between SetID and the USB icon existence check.
        /// </summary>
        private static readonly uint TIMER_DELAY = 60000; // ms
        /// <summary>
        /// Application metadata key whose value CheckMenu maps to a submenu option.
        /// </summary>
        private static String MENU_KEY = "http://developer.quavilor.com/tizen/metadata/menu";
        /// <summary>
        /// Created only when the focused icon path contains "/SmartTV/"; OnTimer is its handler.
        /// </summary>
        private CSTimer usbAppCheckTimer = null;
        /// <summary>
        /// All ID-dependent setup runs in SetID. The AppListManager is created later on the event
        /// queue, so alm is still null when the constructor returns.
        /// </summary>
        public CompWebApp(Component parent, string instanceId) : base(parent, CLASS_ID, instanceId)
        {
            using (new CheckTime("CompWebApp:" + ID))
            {
                SetID(instanceId);

                FSEventManager.Send<FSEventManager.Object>(o => 
                {
                    alm = new AppListManager(this);
                });
            }
        }

        /// <summary>
        /// Tears down in reverse of setup: base exit first, then the content-status listener for
        /// the cached package, then stored preview data, then the store-ID listeners.
        /// </summary>
        public override void OnExit()
        {
            FSLogger.Debug("OnExit:" + InstanceID);
            base.OnExit();

            // unregister listener.
            pm.UnregisterContentStatusListener(this, cache.packageName);

            // trying remove data.
            string packageName = "";
            // The package name is looked up again instead of read from the cache. Preview data is
            // removed only when the lookup yields a non-empty name.
            Singleton<WebAppCommon>.GetInstance().GetPackageName2(InstanceID, ref packageName);
            FSLogger.Debug("packageName: " + packageName);
            if (!string.IsNullOrEmpty(packageName))
            {
                pm.Remove(packageName, true, true);
            }

            Singleton<AppSyncManager>.GetInstance().UnregisterAppSyncListener(InstanceID, this);
            Singleton<WebAppCommon>.GetInstance().UnregisterListenerByStoreId(InstanceID, this);
        }

        /// <summary>
        /// Only logs; it releases nothing.
        /// </summary>
        ~CompWebApp()
        {
            FSLogger.Debug("Destructor CompWebApp:" + ID);
        }

        /// <summary>
        /// Asks WebAppSetup whether this store ID still needs its setup preview. The result drives
        /// the comparison in OnFocused.
        /// </summary>
        private bool NeedToShowSetupPreview()
        {
            using (new CheckTime("NeedToShowSetupPreview:" + InstanceID))
            {
                return Singleton<WebAppSetup>.GetInstance().WebAppSetupByInstanceID(InstanceID, WebAppSetup.WebAppType.StoreId);
            }
        }

        /// <summary>
        /// Chooses the tile's submenu and records whether its position is fixed. Explicit app
        /// metadata wins. For example, "move" gives SubMenu.Move without touching fixed_position,
        /// while "none" or any unrecognised value gives SubMenu.None with fixed_position "true".
        /// Without metadata, the content ID decides: one specific ID is pinned with no menu, and
        /// every other ID, including an empty one, gets MoveAndRemove with fixed_position "false".
        /// </summary>
        private void CheckMenu()
        {
            using (CheckTime tracer = new CheckTime("CheckMenu/" + InstanceID))
            {
                Tizen.Applications.ApplicationInfo applicationInfo = null;
                // Only InvalidOperationException is caught here; applicationInfo then stays null
                // and the content-ID branch runs.
                try
                {
                    applicationInfo = Singleton<WebAppCommon>.GetInstance().GetInstalledApplicationByStoreId(InstanceID);
                }
                catch (InvalidOperationException e)
                {
                    FSLogger.Error("InstanceID:" + InstanceID + ", ERROR:" + e.Message);
                }
                tracer.Check();
                // The metadata values are matched case-sensitively, so "Move" falls into the
                // default branch.
                if (applicationInfo != null && applicationInfo.Metadata.ContainsKey(MENU_KEY))
                {
                    string option = applicationInfo.Metadata[MENU_KEY];
                    FSLogger.Debug("value:" + option);
                    switch (option)
                    {
                        case "move":
                            MenuOption = SubMenu.Move;
                            break;
                        case "remove":
                            MenuOption = SubMenu.Remove;
                            break;
                        case "none":
                        default:
                            MenuOption = SubMenu.None;
                            pm.Set(InstanceID, "fixed_position", "true");
                            break;
                    }
                }
                else
                {
                    string contentId = "";
                    // The stored contentId is tried first. The downloadable-app record is
                    // consulted only when nothing was stored.
                    pm.Get(InstanceID, "contentId", ref contentId);
                    if (string.IsNullOrEmpty(contentId))
                    {
                        DownloadableApp downloadableApp = FSWebApp.GetAppInfoByStoreIdOrAppId(InstanceID);
                        if (downloadableApp != null)
                        {
                            contentId = downloadableApp.ContentID;
                        }
                        else
                        {
                            FSLogger.Error("downloadableApp info is null. " + InstanceID);
                        }
                    }

                    // A null or empty contentId does not match, so it falls through to
                    // MoveAndRemove.
                    if (string.Equals(contentId, "QUAVILOR_SERVICE1"))
                    {
                        MenuOption = SubMenu.None;
                        pm.Set(InstanceID, "fixed_position", "true");
                    }
                    else
                    {
                        MenuOption = SubMenu.MoveAndRemove;
                        pm.Set(InstanceID, "fixed_position", "false");
                    }
                }
                FSLogger.Debug($"==============> {MenuOption}");
            }
        }

        /// <summary>
        /// Runs on the event queue once a package name is known. The content-status listener is
        /// keyed by cache.packageName, so it must run after SetID or OnInstallcomplete has filled
        /// that field.
        /// </summary>
        public void LoadExternalData(FSEventManager.Object obj)
        {
            FSLogger.Debug("A");
            pm.RegisterContentStatusListener(this, cache.packageName);
            FSLogger.Debug("A");
            Singleton<WebAppCommon>.GetInstance().GetNativeId(InstanceID, ref nativeID);
            FSLogger.Debug("nativeId:" + nativeID);
            Singleton<WebAppCommon>.GetInstance().GetApplicationId(InstanceID, ref applicationId);
            FSLogger.Debug("applicationId:" + applicationId);
            Singleton<ExternalViewHelper>.GetInstance().Load(InstanceID);
            FSLogger.Debug($"Info:flagSetup:{flagSetup}, nativeID:{nativeID}, applicationID:{applicationId}, instanceID:{InstanceID}");
        }

        /// <summary>
        /// Can be called again with a new ID. Each call rebuilds the cache, control and element for
        /// that ID and queues menu attachment again.
        /// </summary>
        public override void SetID(string instanceID)
        {
            // reset depend id.
            if (!string.IsNullOrEmpty(InstanceID) && InstanceID != instanceID)
            {
                string oldInstanceID = InstanceID;
                FSEventManager.Send<FSEventManager.Object>(o =>
                {
                    Singleton<WebAppCommon>.GetInstance().UnregisterListenerByStoreId(oldInstanceID, this);
                    Singleton<AppSyncManager>.GetInstance().UnregisterAppSyncListener(oldInstanceID, this);
                });
            }
            base.SetID(instanceID);

            // A fresh cache starts with an empty packageName, so listeners keyed by the package
            // cannot be registered until the lookup below succeeds.
            cache = new ComponentCacheWebApp(this, instanceID);
            m_control = new ComponentControl(this, cache);

            // The lookup writes straight into cache.packageName. When it fails, LoadExternalData
            // is not queued here; OnInstallcomplete does it once the app is installed.
            if (Singleton<WebAppCommon>.GetInstance().GetPackageName2(instanceID, ref cache.packageName))
            {
                FSEventManager.Send(LoadExternalData, new FSEventManager.Object(this, null));
            }
            FSLogger.Debug("ID:" + ID);
            this.storeId = this.InstanceID;
            this.pm.Set(this.storeId, "type", "WebAppLauncher", true);
            string data = this.pm.Data(instanceID);
            FSLogger.Debug("data:" + data);
            // Exactly one element exists. ContentInfo, VoiceName and OnChangedUSBApp rely on
            // CurrentElement being this WebAppElement.
            base.Elements = new BPI.Element[] { new WebAppElement(this, data, storeId) };
            base.CurrentElement = base.Elements[0];
            string focused_icon = "";
            // When no focused icon is stored, the tile stays invisible. focused_icon then remains
            // "", so the USB check below is skipped as well.
            if (!pm.Get(instanceID, "focused_icon", ref focused_icon))
            {
                // install icon's path is empty
                Visible = false;
                FSLogger.Debug("visible false");
            }

            // Menu attachment is deferred to the event queue, and DoAttachMenu pushes its slower
            // work to a worker from there.
            FSEventManager.Send<FSEventManager.Object>(oo => 
            {
                DoAttachMenu(instanceID);
            });
            // An icon path containing "/SmartTV/" marks the app as installed on USB storage.
            // Failure to create the timer is logged, and the tile keeps running without the check.
            if (focused_icon.Contains("/SmartTV/"))
            {
                // installed in usb => check icon path
                FSLogger.Debug(storeId + " installed in USB. Need to check icon path is exist.");
                try
                {
                    usbAppCheckTimer = BPIFactory.GetInstance().GetLibrary().GetTimer(TIMER_DELAY);
                    usbAppCheckTimer.SetHandler(this);
                    usbAppCheckTimer.Start();
                }
                catch (Exception e)
                {
                    FSLogger.Error("Can't create timer " + e.Message);
                }
            }
        }

        /// <summary>
        /// Accepts either identifier the tile is known by. For example, an id equal to
        /// cache.packageName reloads the tile just as one equal to InstanceID does; any other id
        /// returns at once.
        /// </summary>
        public void OnUpdate(string id)
        {
            FSLogger.Debug("OnUpdate " + id + " vs " + InstanceID + " / " + cache.packageName);
            if (id != InstanceID && id != cache.packageName)
            {
                return;
            }
            using (CheckTime time = new CheckTime("OnUpdate : " + id + ", InstanceID:" + InstanceID))
            {
                time.Check();
                // The control is reloaded before UpdateAll so that the redraw uses the freshly
                // loaded data.
                m_control.Load();
                UpdateAll();
            }
        }

        /// <summary>
        /// On a worker, the menu is decided first, listeners are registered next, and the UI attach
        /// is queued back to the event thread last. This means AttachMenu sees the MenuOption that
        /// CheckMenu just set.
        /// </summary>
        private void DoAttachMenu(string instanceID)
        {
            FSLogger.Debug("DoAttachMenu : " + instanceID);
            FSParallelThread.Task(o =>
            {
                CheckMenu();
                Singleton<WebAppCommon>.GetInstance().RegisterListenerByStoreId(instanceID, this);
                Singleton<AppSyncManager>.GetInstance().RegisterAppSyncListener(instanceID, this);
                FSEventManager.Send<FSEventManager.Object>(oo =>
                {
                    CompAppLayerControl.AttachMenu(this);
                });
                return null;
            }, null, false, 5000);
        }

        /// <summary>
        /// Only a helper that reports itself as a component can claim focus. priority is
        /// overwritten only when the method returns true.
        /// </summary>
        private bool CheckHelperWantToFocus(ref int priority)
        {
            if (helperWantToFocus != null)
            {
                FSLogger.Debug(".");
                if (helperWantToFocus.IsComponent)
                {
                    int priority2 = 0;
                    if (helperWantToFocus.WantToFocus(ref priority2))
                    {
                        priority = priority2;
                        FSLogger.Debug($"storeId:{storeId}, priority:{priority}");
                        return true; // component => return immediately
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// Fills nativeID and applicationId lazily from storeId if they are still empty. Returns
        /// the native ID when known, otherwise the application ID, otherwise "".
        /// </summary>
        private string GetForegroundApp()
        {
            FSLogger.Debug("nativeID:" + nativeID + " applicationId:" + applicationId);
            if (string.IsNullOrEmpty(nativeID))
            {
                Singleton<WebAppCommon>.GetInstance().GetNativeId(storeId, ref nativeID);
            }
            if (string.IsNullOrEmpty(applicationId))
            {
                Singleton<WebAppCommon>.GetInstance().GetApplicationId(storeId, ref applicationId);
            }
            FSLogger.Debug("==> nativeID:" + nativeID + " applicationId:" + applicationId);
            String value = "";
            if (!string.IsNullOrEmpty(nativeID))
            {
                value = nativeID;
            }
            else if (!string.IsNullOrEmpty(applicationId))
            {
                value = applicationId;
            }
            return value;
        }

        /// <summary>
        /// The helper's focus request takes precedence. Otherwise the base class's decision and
        /// priority apply.
        /// </summary>
        public override bool WantToFocus(ref int priority)
        {
            FSLogger.Debug("storeId:" + storeId);

            if (CheckHelperWantToFocus(ref priority))
            {
                return true;
            }

            return base.WantToFocus(ref priority);
        }

        /// <summary>
        /// Factory that hands the parent and instance ID to the constructor.
        /// </summary>
        public static Component Alloc(Component parent, string instanceId)
        {
            return new CompWebApp(parent, instanceId);
        }

        /// <summary>
        /// Adapter that lets UpdateAll be queued as an FSEventManager callback.
        /// </summary>
        void CbUpdateAll(FSEventManager.Object obj)
        {
            UpdateAll();
        }

        /// <summary>
        /// Refreshes only when the setup-preview state has flipped since the last focus. For
        /// example, flagSetup false with the store now reporting true triggers an immediate
        /// OnUpdate plus a queued UpdateAll.
        /// </summary>
        public override void OnFocused(BPI.Element element)
        {
            base.OnFocused(element);

            bool currentFlag = NeedToShowSetupPreview();
            FSLogger.Debug($"{InstanceID} prevflagSetup:{flagSetup} / currentFlag:{currentFlag}");

            if (currentFlag != flagSetup)
            {
                flagSetup = currentFlag;
                FSLogger.Debug("Update FSWebApp InstanceID:" + InstanceID);
                OnUpdate(InstanceID);

                FSEventManager.Send(CbUpdateAll, new FSEventManager.Object(this, null));
            }
        }//Focused

        /// <summary>
        /// Each early return stops the chain: a pending popup, then the uninstall prompt. KPI
        /// reporting happens only after both checks have passed.
        /// </summary>
        public override void OnSelected(Element element)
        {
            using (CheckTime tracer = new CheckTime("id:" + ID + ", stored_id:" + storeId))
            {
                base.OnSelected(element);
                tracer.Check();

                if (Util.Valsalin.ShowPopup())
                {
                    return;
                }

                tracer.Check();
                // When the prompt is shown, OnUnInstallHandler runs if the user confirms it.
                if (Message.ShowNeedToUninstallMessage(storeId, OnUnInstallHandler))
                {
                    return;
                }

                tracer.Check();
#pragma warning disable 4014
                // Fire-and-forget: selection handling does not wait for the KPI send.
                Task.Run(() => KPIManager.SendSelect(this));
#pragma warning restore 4014

                tracer.Check();
                if (FSWebApp.CheckExistApp(storeId))
                {
                    tracer.Check();
                    // An app already in the foreground is not launched again; the launcher pauses
                    // instead. In multiscreen mode the code falls through and launches the app
                    // anyway.
                    if (CommonApp.IsForeground(nativeID))
                    {
                        tracer.Check();
                        bool multiscreenMode = false;
                        string multiscreenInfo;
                        FSConfigAdapter.GetInstance().GetConfigStr(FSConfigAdapter.StrKey.MULTISCREEN_STATUS, out multiscreenInfo);
                        if (!string.IsNullOrEmpty(multiscreenInfo))
                        {
                            FSLogger.Debug("multiscreenInfo:" + multiscreenInfo);
                            // The mode counts as on only for a "mode" field whose text is exactly
                            // "on". For example, {"mode":"on"} gives true, while {"mode":"off"} or
                            // a missing field gives false.
                            JObject obj = JObject.Parse(multiscreenInfo);
                            if (obj["mode"] != null && obj["mode"].ToString() == "on")
                            {
                                multiscreenMode = true;
                            }
                        }
                        FSLogger.Debug($"Multiscreen State : {multiscreenMode}");
                        if (multiscreenMode == false)
                        {
                            BPIFactory.GetInstance().Pause();
                            return;
                        }
                    }


                    tracer.Check();
                    AppLauncher.LaunchDownloadApps(storeId);
                }
                else
                {
                    // When the app is not installed, the store's detail page for this store ID is
                    // opened. If the store itself is missing, an informational message is shown
                    // instead.
                    if (AppManagerExtension.IsApplicationInstalled("com.quavilor.tv.store"))
                    {
                        Dictionary<string, string> launchData = new Dictionary<string, string>();
                        launchData.Add("Sub_Menu", "detail");
                        launchData.Add("widget_id", storeId);
                        launchData.Add("caller_id", DB.PACKAGE_NAME);
                        launchData.Add("__K_RELOCATE_BELOW", DB.PACKAGE_NAME);
                        tracer.Check();
                        AppLauncher.LaunchApp("com.quavilor.tv.store", launchData, false);
                    }
                    else
                    {
                        ShowMsgSourceServiceNotReady();
                    }
                }
            }
        }
        
        /// <summary>
        /// Shows an information box with one OK button that has no handler.
        /// </summary>
        private static void ShowMsgSourceServiceNotReady()
        {
            //Show Volatile msg
            List<Button> buttons = new List<Button>()
                {
                    new Button(ResourceCommon.Text(ResourceCommon.TextType.Ok), null)
                };
            string title = ResourceCommon.Text(ResourceCommon.TextType.Information);
            string rMsg = ResourceCommon.Text(ResourceCommon.TextType.UpdateingTryAgain);
            MessageBox msgBox = new MessageBox(title, rMsg, buttons);
            msgBox.Show();
        }

        /// <summary>
        /// Returns the title and store ID joined by a comma, for example "Title,12345".
        /// </summary>
        public override string ContentInfo()
        {
            return ((WebAppElement)base.CurrentElement).WebAppTitle() + "," + storeId;
        }

        public override string ContentType()
        {
            return "app";
        }

        /// <summary>
        /// Uninstalls first, then detaches the component from its parent and removes its node from
        /// the UI.
        /// </summary>
        void OnUnInstallHandler()
        {
            FSLogger.Debug("OnUnInstallHandler");
            FSWebApp.Uninstall(storeId);
            Parent.RemoveChild(this);
            BPIFactory.GetInstance().RemoveItem(Node);
        }
        /// <summary>
        /// After the base run, the preview refresh is queued on the event thread rather than done
        /// inline.
        /// </summary>
        public override void Run(int syncCount = 0)
        {
            base.Run(syncCount);

            FSEventManager.Send(OnUpdatePreview, new FSEventManager.Object());
        }

        /// <summary>
        /// Replaces the focus helper on every call. Preview content is refreshed only when a
        /// package name is known.
        /// </summary>
        public void OnUpdatePreview(FSEventManager.Object obj)
        {
            helperWantToFocus = new ComponentHelper(InstanceID);
            FSLogger.Debug("CompWebApp::OnUpdatePreview : " + InstanceID);
            if (!string.IsNullOrEmpty(cache.packageName))
            {
                pm.Update(cache.packageName);
            }
        }

        public override string VoiceName()
        {
            return ((WebAppElement)base.CurrentElement).WebAppTitle();
        }

        /// <summary>
        /// Returns true, and writes value, only when the prelaunch-support metadata key exists.
        /// Lookup errors and a missing key return false and leave value untouched.
        /// </summary>
        private bool GetPrelaunchSupport(ref string value)
        {
            ApplicationInfo appInfo = null;
            try
            {
                appInfo = Singleton<WebAppCommon>.GetInstance().GetInstalledApplicationByStoreId(InstanceID);
            }
            catch (InvalidOperationException e)
            {
                FSLogger.Error("InstanceID:" + InstanceID + ", ERROR:" + e.Message);
                return false;
            }
            catch (Exception e)
            {
                FSLogger.Exception(e);
                return false;
            }

            string prelaunch = "";
            if (appInfo != null)
            {
                foreach (KeyValuePair<string, string> kvp in appInfo.Metadata)
                {
                    FSLogger.Debug(InstanceID + " KEY:" + kvp.Key + ", Value:" + kvp.Value);
                }

                FSLogger.Debug($"Info:{appInfo.GetType()}");
                if (appInfo.Metadata.ContainsKey("http://quavilor.com/tv/metadata/prelaunch.support"))
                {
                    prelaunch = appInfo.Metadata["http://quavilor.com/tv/metadata/prelaunch.support"];
                    value = prelaunch;
                    return true;
                }
                else
                {
                    // By default, preloading is executing.
                    return false;
                }
            }
            return false;
        }

        /// <summary>
        /// Computes the preloading policy once and caches it. Any result other than Unknown is
        /// returned directly on later calls, so app-type changes after that are not seen.
        /// </summary>
        public override Preloading WantToPreload()
        {
            using (new CheckTime("WantToPreload:" + InstanceID))
            {
                if (cachePreloading != Preloading.Unknown)
                {
                    return cachePreloading;
                }


                int valueIdleBoot = 0;
                FSConfigAdapter.GetInstance().GetConfigInt(FSConfigAdapter.IntKey.IDLE_BOOT, out valueIdleBoot);
                DownloadableApp.AppsType appType = DownloadableApp.AppsType.AvoidPreloding;
                DownloadableApp downloadableApp = null;

                // Any failure, including a missing record, is logged and leaves appType at
                // AvoidPreloding, which maps to Preloading.No.
                try
                {
                    AppDB db = new AppDB();
                    downloadableApp = db.GetDownloadableApp(InstanceID);
                    appType = downloadableApp.AppType;
                    FSLogger.Debug($"{InstanceID} => {downloadableApp.AppType}");
                }
                catch (Exception e)
                {
                    FSLogger.Error(e);
                }
                // Two specific run titles are forced to AllPage regardless of their stored type. A
                // null record skips this switch.
                switch (downloadableApp?.Runtitle)
                {
                    case "Netflix":
                    case "YouTube":
                        appType = DownloadableApp.AppsType.AllPage;
                        break;
                }
                string prelaunch = "";

                switch (appType)
                {
                    case DownloadableApp.AppsType.AvoidPreloding: //AVOID_PRELOADING
                        cachePreloading = Preloading.No;
                        break;
                    case DownloadableApp.AppsType.FavoriteApp: //FAVORITE_APP
                        cachePreloading = Preloading.No;
                        break;
                    case DownloadableApp.AppsType.AllPage: //ALL_Page
                        // Only two instance IDs preload from AllPage. For the second one with
                        // IDLE_BOOT at 0, no case assigns a value, so cachePreloading stays
                        // Unknown and is recomputed on the next call.
                        switch (InstanceID)
                        {
                            case "11101200001": cachePreloading = Preloading.Always; break;
                            case "111299001912": if (valueIdleBoot > 0) { cachePreloading = Preloading.Always; } break;
                            default: cachePreloading = Preloading.No; break;
                        }
                        break;
                    case DownloadableApp.AppsType.SelectedLaunch:
                        // Missing metadata means Selected. Only the exact string "false" disables
                        // preloading; any other value, such as "true" or "False", gives Selected.
                        if (!GetPrelaunchSupport(ref prelaunch))
                        {
                            cachePreloading = Preloading.Selected;
                        }
                        else
                        {
                            if (prelaunch == "false")
                            {
                                cachePreloading = Preloading.No;
                            }
                            else
                            {
                                cachePreloading = Preloading.Selected;
                            }
                        }
                        break;
                    // Assigns nothing, so the result stays Unknown and is not cached.
                    case DownloadableApp.AppsType.FreeWidget:
                        //FREE_WIDGET
                        break;
                }

                return cachePreloading;
            }
        }

        #region IChangeApp
        /// <summary>
        /// IChangeApp Interface
        /// </summary>
        public void OnAddApp(string id)
        {
        }

        /// <summary>
        /// IChangeApp Interface
        /// </summary>
        public void OnMoveApp(string id)
        {
        }

        /// <summary>
        /// IChangeApp Interface
        /// </summary>
        public void OnRemoveApp(string id)
        {
            // The component ID is split into class and instance parts. The external view is
            // unloaded only when the instance part matches this tile.
            SeperateComponentID(id, out string classID, out string instanceID);
            FSLogger.Debug("id:" + id + " classID:" + classID + " instanceID:" + instanceID);
            if (instanceID.Equals(InstanceID))
            {
                bool result = Singleton<ExternalViewHelper>.GetInstance().Unload(instanceID);
                FSLogger.Debug($"Unload result:{result}");
            }
        }

        /// <summary>
        /// IChangeApp Interface
        /// </summary>
        public void OnProgress(bool dim, int percent, string progress_img)
        {

        }
        #endregion

        /// <summary>
        /// IContentStatusListener
        /// </summary>
        public void OnInstallcomplete()
        {
            // The listener registered under the old, possibly empty, package name is dropped
            // before the name is refreshed. On success, listeners and preview are re-established
            // through the same queued steps that SetID uses.
            FSLogger.Debug("Install Complete:" + storeId);
            pm.UnregisterContentStatusListener(this, cache.packageName);
            if (Singleton<WebAppCommon>.GetInstance().GetPackageName2(storeId, ref cache.packageName))
            {
                FSLogger.Debug(".");
                FSEventManager.Send(LoadExternalData, new FSEventManager.Object(this, null));
                FSEventManager.Send(OnUpdatePreview, new FSEventManager.Object());
            }
            FSLogger.Debug(".");
        }

        /// <summary>
        /// IChangedWebAppListener
        /// </summary>
        public void OnChangedUSBApp(string storedId, bool isExist)
        {
            FSLogger.Error($"OnChangedUSBApp: {storedId}/{isExist}");
            if (storedId != storeId)
            {
                // nothuing todo.
            }
            // exist in USB.
            else if (isExist)
            {
                FSLogger.Error($"{storedId}/{isExist} --> Update launcher icon");
                FSEventManager.Send(obj =>
                {
                    DownloadableApp downloadableApp = FSWebApp.GetAppInfoByStoreIdOrAppId(storeId);
                    string UnFocusedIconPath = FSWebApp.GetWasIcon(downloadableApp, FSWebApp.WasIconType.UNFOCUSED);
                    FSLogger.Error("unfocused_path : " + UnFocusedIconPath);
                    string FocusedIconPath = FSWebApp.GetWasIcon(downloadableApp, FSWebApp.WasIconType.FOCUSED);
                    FSLogger.Error("focused_path : " + FocusedIconPath);
                    // This local instance shadows the field, so icon updates here go through a
                    // separate PreviewManager.
                    PreviewManager pm = new PreviewManager();
                    string setData = "";
                    bool isIconUpdated = false;
                    // An icon is rewritten when it was never stored or differs from the current
                    // path. For example, a stored path that no longer matches FocusedIconPath is
                    // replaced.
                    if (!pm.Get(storeId, "focused_icon", ref setData) || setData != FocusedIconPath)
                    {
                        FSLogger.Debug("Update focused icon");
                        pm.Set(storeId, "focused_icon", FocusedIconPath);
                        isIconUpdated = true;
                    }
                    setData = "";
                    if (!pm.Get(storeId, "unfocused_icon", ref setData) || setData != UnFocusedIconPath)
                    {
                        FSLogger.Debug("Update unfocused icon");
                        pm.Set(storeId, "unfocused_icon", UnFocusedIconPath);
                        isIconUpdated = true;
                    }
                    // The element's JSON is rebuilt only after a change, but UpdateItem runs in
                    // either case.
                    if (isIconUpdated)
                    {
                        string data = pm.Data(InstanceID);
                        FSLogger.Debug("data:" + data);
                        CurrentElement.UIJson = data;
                        UpdateElements();
                    }
                    UpdateItem();
                }, new FSEventManager.Object());
            }
            // not exist in USB. => remove component from AppListManager/MediaList
            else
            {
                FSLogger.Error($"{storedId}/{isExist} --> Remove component");
                FSEventManager.Send(obj =>
                {
                    // A new AppListManager with no owner is used only to remove this component by
                    // ID.
                    AppListManager alm = new AppListManager(null);
                    alm.RemoveComponent(ID);
                }, new FSEventManager.Object());
            }
        }

        public void OnChangedLockApp(string storedId, bool islocked)
        {
        }
        /// <summary>
        /// IAppSync
        /// </summary>
        public void OnChangedSetupPreview(string storeId)
        {
            FSLogger.Debug("InstanceID:" + InstanceID + " / storeId:" + storeId);
            if (InstanceID != storeId)
            {
                return;
            }

            FSLogger.Debug("OnChangedSetupPreview : " + storeId);
            UpdateAll();
        }

        /// <summary>
        /// IAppSync
        /// </summary>
        public void OnWASIconUpdated()
        {
        }

        /// <summary>
        /// Supplies child item IDs for the tile: either one setup layer or the app's preview
        /// sections, plus items pulled in from referenced sections.
        /// </summary>
        public class ComponentCacheWebApp : ComponentCache
        {
            public string InstanceID { get; set; }
            public string packageName = "";
            /// <summary>
            /// Last known setup-preview state. It starts false, so the first listing uses the
            /// preview children.
            /// </summary>
            bool needToSetupPreivew = false;
            public ComponentCacheWebApp()
            {
            }
            public ComponentCacheWebApp(CompWebApp comp, string instanceId):base(comp)
            {
                InstanceID = instanceId;
            }
            /// <summary>
            /// Answers from the stored flag immediately while a worker re-checks the state. If the
            /// state flipped, ReloadChild is queued, so a later listing reflects the new value.
            /// </summary>
            public override bool GetItems(out string[] items)
            {
                FSParallelThread.Task(o => {
                    FSLogger.Debug("Check to show SetupPreview " + InstanceID);
                    var currentNeedToSetupPreview = Singleton<WebAppSetup>.GetInstance().NeedToShowSetupPreviewByInstanceId(InstanceID);

                    // Update UI.
                    if (needToSetupPreivew != currentNeedToSetupPreview)
                    {
                        FSLogger.Info($"SetupPreview of {InstanceID} change to {currentNeedToSetupPreview}");
                        needToSetupPreivew = currentNeedToSetupPreview;
                        FSEventManager.Send<FSEventManager.Object>((obj) =>
                        {
                            m_component.ReloadChild();
                        });
                    }
                    return null;
                }, null, false, 5000);
                FSLogger.Debug($" instanceID:{InstanceID}, {packageName}  setupPreview:{needToSetupPreivew}");
                if (needToSetupPreivew)
                {
                    // While setup is pending, the only child is the setup layer for this instance.
                    items = new string[] { Component.ComponentID("s/setup.layer", InstanceID) };

                    return true;
                }
                else
                {
                    // A null child list is reported as failure (false).
                    items = PreviewManager.GetInstance().Childs(packageName);

                    if (items == null)
                    {
                        return false;
                    }

                    List<string> list = new List<string>();
                    List<ItemPosition> itemPositions = new List<ItemPosition>();

                    FSLogger.Debug("Count : " + items.Length);

                    for (int i = 0; i < items.Length; i++)
                    {
                        string sectionData = PreviewManager.GetInstance().Data(items[i]);
                        // Sections without data are skipped and do not appear in the result.
                        if (string.IsNullOrEmpty(sectionData))
                        {
                            FSLogger.Error("sectionData cannot be null. item:" + items[i]);
                            continue;
                        }
                        JObject json = null;
                        int pos = 0;
                        try
                        {
                            json = JObject.Parse(sectionData);
                            // A missing or non-numeric position becomes 0, and so does a parse
                            // failure. For example, positions "2", none and "1" sort as none(0),
                            // 1, 2. OrderBy is stable, so ties keep their original order.
                            Int32.TryParse(json["position"]?.ToString(), NumberStyles.Any, CultureInfo.InvariantCulture, out pos);
                        }
                        catch (Exception e)
                        {
                            FSLogger.Exception(e);
                        }
                        itemPositions.Add(new ItemPosition(pos, items[i], sectionData));
                    }
                    itemPositions = itemPositions.OrderBy(x => x.Position).ToList();

                    foreach (var item in itemPositions)
                    {
                        // A raw substring test on the JSON routes the section to
                        // AddAdditionalSectionList instead of emitting its own layer ID.
                        if (item.SectionData.Contains("additional_section_id"))
                        {
                            AddAdditionalSectionList(item.SectionData, ref list);
                            continue;
                        }
                        string id = Component.ComponentID(CompWebAppLayer.CLASS_ID, item.Item);
                        list.Add(id);
                        FSLogger.Debug("item: " + id);
                    }

                    items = list.ToArray();

                    return true;
                }
            }

            /// <summary>
            /// Resolves the referenced section to a component, reusing one from the app list or
            /// instantiating one under the same parent. The component's cached item IDs are
            /// appended in order. On an exception, the items added so far remain in the list.
            /// </summary>
            private void AddAdditionalSectionList(string section, ref List<string> itemList)
            {
                try
                {
                    SectionData sectionData = JsonConvert.DeserializeObject<SectionData>(section);
                    string addSectionId = sectionData.extra.additional_section_id;
                    Component component = null;
                    List<Component> components = new List<Component>();
                    AppListManager.GetInstance().GetComponents(addSectionId, ref components);
                    component = components.FirstOrDefault();
                    if (component == null)
                    {
                        component = Singleton<ComponentManager>.GetInstance().Instance(addSectionId, m_component.Parent);
                    }
                    FSLogger.Debug("---Target---- [" + component.ID + "]");
                    foreach (string item in component.CacheList())
                    {
                        itemList.Add(item);
                        FSLogger.Debug("  Additional Section : [" + addSectionId + "] ==>> [" + item + "]");
                    }
                }
                catch (Exception e)
                {
                    FSLogger.Error($"Exception: {e}");
                }
            }

            /// <summary>
            /// Only the nested extra.additional_section_id field is bound from the section JSON.
            /// </summary>
            private class SectionData
            {
                public class Extra
                {
                    public string additional_section_id = null;
                }
                public Extra extra;
            }

            /// <summary>
            /// Pairs an item ID with its parsed position and raw JSON so the items can be sorted by
            /// position.
            /// </summary>
            private class ItemPosition
            {
                public ItemPosition(int pos, string item, string sectionData)
                {
                    this.Position = pos;
                    this.Item = item;
                    this.SectionData = sectionData;
                }

                internal int Position;
                internal string Item;
                internal string SectionData;
            }
        }//class End

        /// <summary>
        /// Replaced on each SetID. OnExit, OnUpdate and OnInstallcomplete read its packageName.
        /// </summary>
        private ComponentCacheWebApp cache = null;
        /// <summary>
        /// Unknown means not yet decided; WantToPreload recomputes until a definite value is
        /// stored.
        /// </summary>
        private Preloading cachePreloading = Preloading.Unknown;
        private AppListManager alm = null;

        /// <summary>
        /// The file check runs on its own thread, so the timer callback returns immediately.
        /// </summary>
        public bool OnTimer()
        {
            global::System.Threading.Thread CheckAppInUsbThread = new Thread(() => CheckAppInUSB());
            CheckAppInUsbThread.Start();
            return false;
        } 

        /// <summary>
        /// A missing focused_icon entry leaves exist false, which removes the tile just as a
        /// missing file does. The removal is queued onto the event thread.
        /// </summary>
        void CheckAppInUSB()
        {
            PreviewManager pm = new PreviewManager();
            string icon_path = "";
            bool exist = false;
            if (pm.Get(storeId, "focused_icon", ref icon_path))
            {
                FileInfo fileInfo = new FileInfo(icon_path);
                exist = fileInfo.Exists;
            }
            FSLogger.Info($"{storeId}: {icon_path} --> exist[{exist}]");

            if (!exist)
            {
                FSLogger.Error("Remove Component " + storeId + " icon path is not exist");
                FSEventManager.Send(obj =>
                {
                    AppListManager alm = new AppListManager(null);
                    alm.RemoveComponent(ID);
                }, new FSEventManager.Object());
            }
        }
    }//class End
}//namespace End
