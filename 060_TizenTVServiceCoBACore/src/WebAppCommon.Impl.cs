/*
 * Maps a web app's store id to its package name, native id and application id, and tracks each
 * store id's lock and USB state for listeners that want to hear when these change. Every
 * WebAppCommon instance forwards to one shared WebAppCommonST, which is created by the first
 * instance and dropped when the last one is finalized. Each lookup first checks in-memory
 * dictionaries under autolock. On a miss it asks the package manager or AppDB, then stores the
 * answer through UpdateCache, which also schedules a single write of the cache file on the
 * FSEventManager thread. An HDMI_CEC config change, or the first registration for a store id,
 * re-queries FSWebApp; listeners are held weakly and are called outside the lock from copied
 * lists.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Tizen.Applications;
using Tizen.TV.DownloadableApplications;
using Tizen.TV.Service.CoBA.Common;
using Ext = Tizen.TV.Service.CoBA.Core.Ext;

namespace Tizen.TV.Service.CoBA.Core
{
    #region common function
    /// <summary>
    /// Each instance holds one count on the shared WebAppCommonST. The instance methods below only
    /// forward to it or to its static helpers, so every instance sees the same caches, the same
    /// cache file and the same listener lists.
    /// </summary>
    public sealed class WebAppCommon: Singleton<WebAppCommon>
    {
        #region WebAppCommon - public
        /// <summary>
        /// Listeners are stored as weak references, so registering does not keep a listener alive.
        /// A collected listener is skipped when notifications go out, and it is dropped on a later
        /// unregister for the same store id.
        /// </summary>
        public void RegisterListenerByStoreId(string storedId, IChangedWebAppListener _listener)
            => singleton.RegisterListener(storedId, _listener);

        public void UnregisterListenerByStoreId(string storedId, IChangedWebAppListener _listener)
            => singleton.UnregisterListener(storedId, _listener);

        /// <summary>
        /// Returns true only when a non-empty store id was found. On a miss, storedId may be
        /// overwritten with null.
        /// </summary>
        public bool GetStoredId(string packageName, ref string storedId)
            => singleton.GetStoredId(packageName, ref storedId);

        /// <summary>
        /// The cache is checked first. A cached entry with an empty package name is logged and
        /// looked up again in the app database.
        /// </summary>
        public bool GetPackageName2(string storeId, ref string packageName)
            => singleton.GetPackageName(storeId, ref packageName);

        /// <summary>
        /// Resolves the store id to a package name and then to ApplicationInfo, both through
        /// caches. Returns null when either step fails.
        /// </summary>
        public ApplicationInfo GetInstalledApplicationByStoreId(string storeId)
            => singleton.GetInstalledApplicationByStoreId(storeId);

        public void OnWASIconUpdated()
            => singleton.OnWASIconUpdated();

        /// <summary>
        /// The first call for a store id queries FSWebApp and caches both the lock flag and the USB
        /// flag. Later calls return the cached lock flag, which HDMI_CEC changes and registration
        /// checks keep up to date.
        /// </summary>
        public bool LockStatus(string storedId)
            => singleton.LockStatus(storedId);

        /// <summary>
        /// Returns false when the home component already exists or any step throws. Returns true
        /// only after the component has been added.
        /// </summary>
        public bool AddToHomeByStoreId(string storeId)
            => singleton.AddToHomeByStoreId(storeId);
        /// <summary>
        /// A cached non-empty native id is returned directly. Otherwise it is read from the
        /// installed application's metadata and cached.
        /// </summary>
        public bool GetNativeId(string storeId, ref string nativeId)
            => singleton.GetNativeId(storeId, ref nativeId);
        /// <summary>
        /// A cached non-empty application id is returned directly. Otherwise it is taken from the
        /// installed application info and cached.
        /// </summary>
        public bool GetApplicationId(string storeId, ref string applicationId)
            => singleton.GetApplicationId(storeId, ref applicationId);
        #endregion

        #region WebAppCommon - Internal
        /// <summary>
        /// id may be either a package name or a store id; on success both refs are filled.
        /// </summary>
        internal bool Check(string id, ref string packageName, ref string storedId)
            => singleton.Check(id, ref packageName, ref storedId);

        internal ApplicationInfo GetInstalledApplication(string appId)
            => singleton.GetInstalledApp(appId);

        internal void OnChangedSetupPreivew(string storedId)
             => singleton.OnChangedSetupPreivew(storedId);

        /// <summary>
        /// Static helper, so the shared instance is not needed for this call.
        /// </summary>
        internal string ReconstructExtraData(string data, Component comp)
            => WebAppCommonST.ReconstructExtraData(data, comp);

        internal List<Tizen.TV.DownloadableApplications.DownloadableApp> InstalledAppList()
            => WebAppCommonST.InstalledAppList();
        #endregion

        #region WebAppCommon - Ctor
        /// <summary>
        /// The shared implementation. It is created with the first WebAppCommon and cleared when
        /// refcnt falls back to zero in the finalizer.
        /// </summary>
        static WebAppCommonST singleton = null;
        static int refcnt = 0;

        /// <summary>
        /// A single lock guards refcnt and also every dictionary and listener list inside
        /// WebAppCommonST, including WebAppInfo.CopyListeners.
        /// </summary>
        static readonly object autolock = new object();

        /// <summary>
        /// The zero check and the increment happen under one lock, so two instances constructed at
        /// the same time create only one WebAppCommonST. That construction, including the file
        /// load, runs while the lock is held.
        /// </summary>
        WebAppCommon()
        {
            FSLogger.Debug(".", ".ctor");
            lock (autolock)
            {
                if (refcnt == 0)
                {
                    singleton = new WebAppCommonST();
                }
                refcnt++;
            }
            FSLogger.Debug(".", ".ctor");
        }
        /// <summary>
        /// The finalizer runs on the garbage collector's thread. When the last instance is
        /// collected, the shared implementation is released; a later instance builds a new one and
        /// reloads the cache file.
        /// </summary>
        ~WebAppCommon()
        {
            lock (autolock)
            {
                refcnt--;
                if (refcnt == 0)
                {
                    singleton = null;
                }
            }
        }
        #endregion

        #region private common function
        /// <summary>
        /// Holds all caches and listener state. It implements IConfigIntListener so that HDMI_CEC
        /// changes reach OnChange.
        /// </summary>
        class WebAppCommonST : IConfigIntListener
        {
            #region Data for store web-app info
            /// <summary>
            /// Per-store-id state, created by LockStatus or RegisterListener. The two flags are
            /// cached results of FSWebApp.IsUSBApp and FSWebApp.IsLocked.
            /// </summary>
            class WebAppInfo
            {
                public bool isUSBApp = false;
                public bool islocked = false;
                public List<WeakReference<IChangedWebAppListener>> listHandler = new List<WeakReference<IChangedWebAppListener>>();

                /// <summary>A copy of listHandler, taken under autolock so it can be walked outside it.</summary>
                public List<WeakReference<IChangedWebAppListener>> CopyListeners()
                {
                    lock (autolock) { return new List<WeakReference<IChangedWebAppListener>>(listHandler); }
                }
            }

            /// <summary>
            /// One pending callback. It holds a strong reference to the listener, taken while the
            /// lists are walked, so the listener stays alive until the call is made after the walk.
            /// </summary>
            class AppObj
            {
                public IChangedWebAppListener listener;
                public string storeId;
                public bool flag;
                public AppObj(IChangedWebAppListener listener, string storeId, bool flag)
                {
                    this.listener = listener;
                    this.storeId = storeId;
                    this.flag = flag;
                }
            }

            /// <summary>
            /// Appended to DB.PATH_DATA. The file holds a version line, then four lines per entry:
            /// store id, package name, native id, application id.
            /// </summary>
            static readonly string FILE_CACHE = "/webapps.txt";
            /// <summary>
            /// Keyed by store id. This class adds entries but never removes them, so a store id
            /// keeps its flags and listener list once it has been seen.
            /// </summary>
            Dictionary<string, WebAppInfo> infoStore = new Dictionary<string, WebAppInfo>();

            /// <summary>
            /// Ids tied to one store id. nativeId and applicationId can stay null until GetNativeId
            /// or GetApplicationId fills them in.
            /// </summary>
            class OtherIds
            {
                public string packageName;
                public string nativeId;
                public string applicationId;
                public OtherIds() { }
                public OtherIds(string packageName, string nativeId, string applicationId)
                {
                    this.packageName = packageName;
                    this.nativeId = nativeId;
                    this.applicationId = applicationId;
                }
            }

            /// <summary>
            /// The only map written to the cache file. The two string maps below are indexes
            /// derived from it in Load and kept in step by UpdateCache.
            /// </summary>
            Dictionary<string, OtherIds> fromStoreToOthers = new Dictionary<string, OtherIds>();
            Dictionary<string, string> fromPackageToStore = new Dictionary<string, string>();
            Dictionary<string, string> fromStoreToPackage = new Dictionary<string, string>();

            /// <summary>
            /// Reads the cache file written by OnSaveOnMainThread into a temporary map, swaps it in
            /// under the lock, then rebuilds the two package/store indexes from it.
            /// </summary>
            protected void Load()
            {
                using (new CheckTime("WebAppCommon:Load", "Load"))
                {
                    try
                    {
                        Dictionary<string, OtherIds> tmp = new Dictionary<string, OtherIds>();
                        using (var reader = new FSStreamReader(DB.PATH_DATA + FILE_CACHE))
                        {
                            // version line
                            reader.ReadLine();
                            // Each loop reads one four-line record. A repeated store id makes Add
                            // throw, which sends control to the catch that deletes the file.
                            while(!reader.EndOfStream())
                            {
                                var storedId = reader.ReadLine();
                                var packageName = reader.ReadLine();
                                var nativeId = reader.ReadLine();
                                var applicationId = reader.ReadLine();
                                tmp.Add(storedId, new OtherIds(packageName, nativeId, applicationId));
                            }
                        }
                        if (tmp != null)
                        {
                            lock (autolock)
                            {
                                fromStoreToOthers = tmp;
                            }
                        }
                        else
                        {
                            FSLogger.Error("webAppInfos is null");
                        }
                        // When two store ids share a package name, only the first one enumerated
                        // goes into fromPackageToStore.
                        lock (autolock)
                        {
                            foreach (KeyValuePair<string, OtherIds> item in fromStoreToOthers)
                            {
                                var storedId = item.Key;
                                var packageName = item.Value.packageName;
                                if (!fromPackageToStore.ContainsKey(packageName))
                                    fromPackageToStore.Add(packageName, storedId);
                                if (!fromStoreToPackage.ContainsKey(storedId))
                                    fromStoreToPackage.Add(storedId, packageName);
                                FSLogger.Debug("  PackageName:" + packageName + ", StoredId:" + storedId + ", nativeId:" + item.Value.nativeId);
                            }
                        }
                    }
                    catch (Exception e)
                    {
                        // The file that failed to load is deleted, so the cache is rebuilt entry
                        // by entry by later lookups. The index dictionaries keep whatever was
                        // added before the failure.
                        FSFile.Remove(DB.PATH_DATA + FILE_CACHE);
                        FSLogger.Error("Message:" + e.Message);
                        lock (autolock)
                        {
                            fromStoreToOthers = new Dictionary<string, OtherIds>();
                        }
                    }
                }
            }

            /// <summary>
            /// True from the moment a write is scheduled until OnSaveOnMainThread finishes it.
            /// </summary>
            bool dirty = false;
            /// <summary>
            /// While a write is pending, further calls do nothing, so several UpdateCache calls
            /// made in a row lead to one file write.
            /// </summary>
            protected void Save()
            {
                FSLogger.Debug(string.Format("dirty:{0}", dirty));
                if (!dirty)
                {
                    dirty = true;
                    FSEventManager.Send(OnSaveOnMainThread, new FSEventManager.Object(this), FSEventManager.Priority.HIGH);
                }
            }

            /// <summary>
            /// Writes fromStoreToOthers in the format Load reads. Errors are only logged, and dirty
            /// is cleared at the end so the next Save can schedule again.
            /// </summary>
            protected void OnSaveOnMainThread(FSEventManager.Object obj)
            {
                using (new CheckTime("OnSaveOnMainThread", "OnSaveOnMainThread"))
                {
                    try
                    {
                        lock (autolock)
                        {
                            if (fromStoreToOthers == null)
                            {
                                dirty = false;
                                throw new global::System.Exception("fromStoreToOthers should not be null.");
                            }
                        }

                        using (var writer = new FSStreamWriter(DB.PATH_DATA + FILE_CACHE))
                        {
                            // Version line; Load reads past it without checking its value.
                            writer.WriteLine("1");
                            // The lock is held for the whole enumeration so the map cannot change
                            // while it is being written.
                            lock (autolock)
                            {
                                foreach (var item in fromStoreToOthers)
                                {
                                    writer.WriteLine(item.Key);
                                    writer.WriteLine(item.Value.packageName);
                                    writer.WriteLine(item.Value.nativeId);
                                    writer.WriteLine(item.Value.applicationId);
                                }
                            }
                        }
                    }
                    catch (Exception e)
                    {
                        FSLogger.Error("MESSAGE:" + e.Message);
                    }
                }
                dirty = false;
            }

            /// <summary>
            /// ApplicationInfo cache, keyed by the package name or app id passed to
            /// ApplicationManager. It is filled by the background thread below and by
            /// GetInstalledApp.
            /// </summary>
            Dictionary<string, ApplicationInfo> dicAppInfo = new Dictionary<string, ApplicationInfo>();

            /// <summary>
            /// Warms dicAppInfo for every package name loaded from the cache file, so later
            /// GetInstalledApp calls can skip the platform query.
            /// </summary>
            private void LoadInstalledAppAsync()
            {
                FSThread.SetName("LoadInstallApp");
                var list = new List<string>();
                // The key list is copied, so the slow platform lookups below run without holding
                // autolock.
                lock (autolock)
                {
                    foreach (var item in fromPackageToStore)
                    {
                        list.Add(item.Key);
                    }
                }

                foreach(var item in list)
                {
                    // check package
                    var flagExist = false;
                    lock (autolock)
                    {
                        // flagExist is set when the package is not cached yet, so only missing
                        // entries are fetched.
                        if (!dicAppInfo.ContainsKey(item))
                        {
                            flagExist = true;
                        }
                    }
                    ApplicationInfo applicationInfo = null;
                    if (flagExist)
                    {
                        try
                        {
                            applicationInfo
                                = Tizen.Applications.ApplicationManager.GetInstalledApplication(item);
                        }
                        catch(Exception e)
                        {
                            FSLogger.Error(e);
                        }
                        // A failed or null lookup leaves no entry, so GetInstalledApp will try
                        // that package again later.
                        if (applicationInfo != null)
                        {
                            lock (autolock)
                            {
                                dicAppInfo[item] = applicationInfo;
                            }
                        }
                    }
                }
            }
            #endregion

            /// <summary>
            /// Static, so every WebAppCommonST uses the same AppDB.
            /// </summary>
            static AppDB appDB = new AppDB();
            /// <summary>
            /// Load runs first so the background thread sees the package names from the file. The
            /// config registration makes later HDMI_CEC changes call OnChange.
            /// </summary>
            public WebAppCommonST()
            {
                Load();
                new Thread((unused) => LoadInstalledAppAsync()).Start();
                FSConfigAdapter.GetInstance().RegisterConfigIntChanged
                    (FSConfigAdapter.IntKey.HDMI_CEC, this);
            }

            ~WebAppCommonST()
            {
            }

            #region Function for Javascript addon
            /// <summary>
            /// Only HDMI_CEC is registered in the constructor. For it, both the USB state and the
            /// lock state are re-queried; any other key throws.
            /// </summary>
            public void OnChange(FSConfigAdapter.IntKey key, int changedValue)
            {
                switch (key)
                {
                    case FSConfigAdapter.IntKey.HDMI_CEC:
                        OnChangedUSBApp(key, changedValue); OnChangedLockApp(key, changedValue); break;
                    default:
                        throw new Exception(string.Format("Unknown key:{0}", key));
                }
            }

            /// <summary>
            /// Collects every live listener of every known store id, then calls OnWASIconUpdated on
            /// each outside the lock.
            /// </summary>
            public void OnWASIconUpdated()
            {
                FSLogger.Debug("");
                Dictionary<string, WebAppInfo> dic = null;
                var listHandler = new List<AppObj>();
                // A copy of the map is taken so the FSWebApp.CheckExistApp calls run outside the
                // lock.
                lock (autolock) { dic = new Dictionary<string, WebAppInfo>(infoStore); }
                foreach (var item in dic)
                {
                    var storeId = item.Key;
                    var isExist = FSWebApp.CheckExistApp(storeId);
                    FSLogger.Debug(string.Format("============> isExist:{0}", isExist));
                    foreach (var listener in item.Value.listHandler)
                    {
                        IChangedWebAppListener listenerGetted = null;
                        listener.TryGetTarget(out listenerGetted);
                        if (listenerGetted == null)
                            continue;
                        listHandler.Add(new AppObj(listenerGetted, storeId, isExist));
                    }
                }
                // A listener registered under several store ids is called once for each of them.
                foreach (var param in listHandler)
                {
                    param.listener.OnWASIconUpdated();
                }
            }

            /// <summary>
            /// Builds a home component for the store id, fills its preview data from
            /// FSWebApp.AddToHome, then adds the component through AppListManager.
            /// </summary>
            internal bool AddToHomeByStoreId(string storeId)
            {
                try
                {
                    FSLogger.Debug("AddToHomeByStoreId :" + storeId);
                    string category_id = "";
                    // The browser id is used as the component id as it is; every other store id
                    // goes through Component.ComponentID with the web app class id.
                    if ("org.tizen.browser" == storeId)
                    {
                        category_id = storeId;
                    }
                    else
                    {
                        category_id = Component.ComponentID(CompWebApp.CLASS_ID, storeId);
                    }
                    AppListManager mgr = new AppListManager(null);
                    // An existing component means the app is already on home, so nothing is
                    // changed.
                    if (mgr.CheckComponent(category_id))
                    {
                        return false;
                    }

                    string title, icon_focused, icon_unfocused, baseUri;

                    FSWebApp.AddToHome(storeId, out title, out icon_focused, out icon_unfocused, out baseUri);

                    // Four preview fields are set for the store id; only the last call, for the
                    // title, passes true.
                    PreviewManager pm = PreviewManager.GetInstance();
                    pm.Set(storeId, "focused_icon", icon_focused, false);
                    pm.Set(storeId, "unfocused_icon", icon_unfocused, false);
                    pm.Set(storeId, "stored_id", storeId, false);
                    pm.Set(storeId, "title", title, true);

                    mgr.AddComponent(category_id, true, null);
                    return true;
                }
                catch (Exception e)
                {
                    FSLogger.Error(e);
                    return false;
                }
            }

            /// <summary>
            /// Notifies the store id's live listeners synchronously on the caller's thread; a store
            /// id with no entry gets no calls.
            /// </summary>
            public void OnChangedSetupPreivew(string storeId)
            {
                FSLogger.Debug("storeId:" + storeId);
                Dictionary<string, WebAppInfo> dic = null;
                lock (autolock) { dic = new Dictionary<string, WebAppInfo>(infoStore); }

                if (dic.ContainsKey(storeId))
                {
                    // CopyListeners takes autolock again, so the loop walks a snapshot and
                    // listeners may register or unregister during the callbacks.
                    foreach (var listener in dic[storeId].CopyListeners())
                    {
                        IChangedWebAppListener listenerGetted = null;
                        listener.TryGetTarget(out listenerGetted);
                        FSLogger.Debug("change");
                        if (listenerGetted == null)
                            continue;
                        listenerGetted.OnChangedSetupPreview(storeId);
                    }
                }
            }

            /// <summary>
            /// Re-checks only the store ids whose cached isUSBApp is true, and sends each of their
            /// listeners the current result of FSWebApp.CheckExistApp. The cached flag itself is
            /// not changed here.
            /// </summary>
            void OnChangedUSBApp(FSConfigAdapter.IntKey key, int changedValue)
            {
                var handler = new List<AppObj>();

                FSLogger.Debug(string.Format("changedValue:{0}", changedValue));

                Dictionary<string, WebAppInfo> dic = null;
                lock (autolock) { dic = new Dictionary<string, WebAppInfo>(infoStore); }

                foreach (var item in dic)
                {
                    var storeId = item.Key;
                    var isUSBApp = item.Value.isUSBApp;
                    FSLogger.Info(string.Format("storeId:{0}, item.Value.isUSBApp:{1}", storeId, item.Value.isUSBApp));
                    // Store ids not marked as USB apps get no callback for this change.
                    if (false == isUSBApp)
                    {
                        continue;
                    }
                    var isExist = FSWebApp.CheckExistApp(storeId);
                    FSLogger.Info(string.Format("{0}============> isExist:{1}", storeId, isExist));
                    foreach (var listener in item.Value.CopyListeners())
                    {
                        IChangedWebAppListener listenerGetted = null;
                        listener.TryGetTarget(out listenerGetted);
                        if (listenerGetted == null)
                            continue;
                        handler.Add(new AppObj(listenerGetted, storeId, isExist));
                    }
                }
                // Callbacks run after all FSWebApp queries are done and outside the lock.
                foreach (var param in handler)
                {
                    param.listener.OnChangedUSBApp(param.storeId, param.flag);
                }
            }

            /// <summary>
            /// Takes a copy of the store map, then queries the lock state of every store id on a
            /// new thread named after the changed value.
            /// </summary>
            private async void OnChangedLockApp(FSConfigAdapter.IntKey key, int changedValue)
            {
                FSLogger.Debug(string.Format("changedValue:{0}", changedValue));
                Dictionary<string, WebAppInfo> dic = null;
                lock (autolock) { dic = new Dictionary<string, WebAppInfo>(infoStore); }
         
                // Only store ids whose lock state differs from the cached flag are notified. Each
                // listener call is posted through FSEventManager with HIGH priority instead of
                // being made on the worker thread.
                new Thread(() =>
                {
                    FSThread.SetName(string.Format("LockApp.{0}", changedValue));
                    foreach (var item in dic)
                    {
                        var storeId = item.Key;
                        var flag = false;
                        flag = FSWebApp.IsLocked(storeId);
                        FSLogger.Debug(string.Format("storeId:{0}, flag:{1} / item.Value.islocked:{2}", storeId, flag, item.Value.islocked));
                        if (item.Value.islocked == flag)
                        {
                            continue;
                        }
                        // The cached flag is updated before the notifications are posted, so
                        // LockStatus already returns the new value when listeners run.
                        item.Value.islocked = flag;
                        foreach (var listener in item.Value.CopyListeners())
                        {
                            IChangedWebAppListener listenerGetted = null;
                            listener.TryGetTarget(out listenerGetted);
                            if (listenerGetted != null)
                            {
                                FSEventManager.Send<FSEventManager.Object>(o => {
                                    listenerGetted.OnChangedLockApp(storeId, flag);
                                }, null, FSEventManager.Priority.HIGH);
                            }
                        }
                    }
                }).Start();
            }

            /// <summary>
            /// Returns false for a null or empty store id. Otherwise it returns the cached flag or
            /// fills the cache from FSWebApp, and rethrows any exception after logging it.
            /// </summary>
            public bool LockStatus(string storeId)
            {
                try
                {
                    FSLogger.Debug("storeId:" + storeId);
                    if (string.IsNullOrEmpty(storeId))
                    {
                        FSLogger.Debug("store id is null or empty!");
                        return false;
                    }

                    lock(autolock)
                    {
                        if (infoStore.ContainsKey(storeId))
                        {
                            return infoStore[storeId].islocked;
                        }
                    }

                    FSLogger.Debug("new key");

                    // Both FSWebApp queries run outside the lock. If another thread adds the entry
                    // in the meantime, the check below reuses that entry and overwrites its flags.
                    var flagLocked = FSWebApp.IsLocked(storeId);
                    var flagUsbApp = FSWebApp.IsUSBApp(storeId);

                    lock (autolock)
                    {
                        if (!infoStore.ContainsKey(storeId))
                        {
                            infoStore.Add(storeId, new WebAppInfo());
                        }
                        infoStore[storeId].islocked = flagLocked;
                        infoStore[storeId].isUSBApp = flagUsbApp;
                        return infoStore[storeId].islocked;
                    }
                }
                catch (Exception e)
                {
                    FSLogger.Exception(e);
                    throw e;
                }
            }

            /// <summary>
            /// A null or empty store id is ignored. A known store id only gains a listener; a new
            /// one also gets a background check of its real flags.
            /// </summary>
            public void RegisterListener(string storeId, IChangedWebAppListener listener)
            {
                if (String.IsNullOrEmpty(storeId))
                {
                    FSLogger.Debug("packageName is null or empty");
                    return;
                }
                FSLogger.Debug(string.Format("storeId:{0}, listener:{1}", storeId, listener));

                bool isAppKeyExist = false;
                lock (autolock)
                {
                    isAppKeyExist = infoStore.ContainsKey(storeId);
                }
                if (isAppKeyExist)
                {
                    lock(autolock)
                    {
                        FSLogger.Debug("storeId:" + storeId + ", exist");
                        infoStore[storeId].listHandler.Add(new WeakReference<IChangedWebAppListener>(listener));
                    }
                }
                else
                {
                    lock (autolock)
                    {
                        FSLogger.Debug("storeId:" + storeId + ", new register");
                        // A new entry starts with both flags false until the lazy job below
                        // reports the real values.
                        infoStore[storeId] = new WebAppInfo();
                        infoStore[storeId].islocked = false;
                        infoStore[storeId].isUSBApp = false;
                        infoStore[storeId].listHandler.Add(new WeakReference<IChangedWebAppListener>(listener));
                    }
                    // The FSLazyThread job queries FSWebApp off the caller's thread and hands the
                    // result to FSEventManager, where only the flags that changed produce
                    // callbacks. For example, locked true and usbapp false against a fresh entry
                    // send only OnChangedLockApp(storeId, true) to each live listener.
                    FSLazyThread.RegisterJob(oo =>
                    {
                        using (var checkTime = new CheckTime("Task.IsLocked" + storeId, "RegisterListener"))
                        {
                            var flagLocked = false;
                            var flagUsbApp = false;
                            var locked = FSWebApp.IsLocked(storeId);
                            checkTime.Check(556);
                            var usbapp = FSWebApp.IsUSBApp(storeId);
                            checkTime.Check(559);
                            FSEventManager.Send<FSEventManager.Object>(o =>
                            {
                                lock (autolock)
                                {
                                    // The comparison uses the current cached values, which
                                    // LockStatus or OnChangedLockApp may have set since the entry
                                    // was created.
                                    if (infoStore[storeId].islocked != locked)
                                    {
                                        infoStore[storeId].islocked = locked;
                                        flagLocked = true;
                                    }
                                    if (infoStore[storeId].isUSBApp != usbapp)
                                    {
                                        infoStore[storeId].isUSBApp = usbapp;
                                        flagUsbApp = true;
                                    }
                                }
                                if (flagLocked || flagUsbApp)
                                {
                                    using (new CheckTime("ProcessLockEvent:" + storeId, "RegisterListener"))
                                    {
                                        List<WeakReference<IChangedWebAppListener>> listeners = null;
                                        lock (autolock)
                                        {
                                            if (infoStore.ContainsKey(storeId))
                                            {
                                                // A copy of the list is taken, so it can be
                                                // enumerated outside the lock.
                                                listeners = infoStore[storeId].CopyListeners();
                                            }
                                        }
                                        // Every live listener of the store id is notified, not
                                        // only the one that was just registered.
                                        foreach (var listenderWeakRef in listeners)
                                        {
                                            IChangedWebAppListener listenerGetted = null;
                                            listenderWeakRef.TryGetTarget(out listenerGetted);
                                            if (listenerGetted != null)
                                            {
                                                FSLogger.Debug(string.Format("StoreId[{0}] = locked:{1}, usbapp:{2}", storeId, locked, usbapp));
                                                if (flagLocked)
                                                {
                                                    listenerGetted.OnChangedLockApp(storeId, locked);
                                                }
                                                if (flagUsbApp)
                                                {
                                                    listenerGetted.OnChangedUSBApp(storeId, usbapp);
                                                }
                                            }
                                        }
                                    }
                                }
                            }, null, FSEventManager.Priority.HIGH);
                        }
                    }, null);
                }
            }

            /// <summary>
            /// Unknown store ids are ignored.
            /// </summary>
            public void UnregisterListener(string storeId, IChangedWebAppListener listener)
            {
                FSLogger.Debug(string.Format("storeId:{0}, listener:{1}", storeId, listener));
                lock (autolock)
                {
                    if (infoStore.ContainsKey(storeId))
                    {
                        // The first pass removes this listener; the second removes every weak
                        // reference whose target has been collected.
                        infoStore[storeId].listHandler.RemoveAll(item => Ext.Get(item) == listener);
                        infoStore[storeId].listHandler.RemoveAll(item => Ext.Get(item) == null);
                    }
                }
            }

            /// <summary>
            /// Writes a store/package pair into all three maps and schedules a file write. Empty
            /// ids do not overwrite values that are already stored.
            /// </summary>
            private void UpdateCache(string packageName, string storedId, string nativeId="", string applicationId="")
            {
                FSLogger.Debug("UpdateCache: packageName:"+packageName + ", storedId:"+storedId + ", nativeId:"+nativeId + ", applicationId:"+applicationId);
                try
                {
                    // A lookup that found no store id or no package name reaches this point and
                    // nothing is cached.
                    if (string.IsNullOrEmpty(storedId) || string.IsNullOrEmpty(packageName))
                    {
                        FSLogger.Error("storedId or packageName should not be null");
                        return;
                    }

                    // A pair whose package name equals its store id is not cached, so lookups for
                    // such an app always go to the platform.
                    if (packageName == storedId)
                    {
                        FSLogger.Debug("packageName:" + packageName + " / storedId:" + storedId + " <- same!! return");
                        return;
                    }

                    lock (autolock)
                    {
                        // Each key is replaced rather than added, so looking up the same package
                        // again does not throw on a duplicate key.
                        if(fromPackageToStore.ContainsKey(packageName))
                            fromPackageToStore.Remove(packageName);
                        fromPackageToStore.Add(packageName, storedId);

                        if(fromStoreToPackage.ContainsKey(storedId))
                            fromStoreToPackage.Remove(storedId);
                        fromStoreToPackage.Add(storedId, packageName);

                        if (!fromStoreToOthers.ContainsKey(storedId))
                        {
                            FSLogger.Debug("Add new cache " + storedId);
                            var otherIds = new OtherIds();
                            fromStoreToOthers.Add(storedId, otherIds);
                        }
                        fromStoreToOthers[storedId].packageName = packageName;
                        // An empty nativeId or applicationId keeps the stored value; calls from
                        // GetStoredId and GetPackageName therefore keep ids that were cached
                        // earlier.
                        if(!string.IsNullOrEmpty(nativeId))
                            fromStoreToOthers[storedId].nativeId =nativeId;
                        if(!string.IsNullOrEmpty(applicationId))
                            fromStoreToOthers[storedId].applicationId = applicationId;
                    }
                    // Save runs outside the lock and only schedules the write.
                    Save();
                }
                catch (global::System.Exception e)
                {
                    FSLogger.Error(e);
                }
            }

            /// <summary>
            /// On a cache miss, takes the first UI application of the package and asks AppDB for
            /// that application's store id.
            /// </summary>
            public bool GetStoredId(string packageName, ref string storedId)
            {
                using (new CheckTime("GetStoredId", "GetStoredId"))
                {
                    lock (autolock)
                    {
                        if (fromPackageToStore.ContainsKey(packageName))
                        {
                            storedId = fromPackageToStore[packageName];
                            FSLogger.Debug("packageId:" + packageName + "->storeId:" + storedId);
                            return true;
                        }
                    }
                    try
                    {
                        // Package and application lookups use null-conditional access, so a
                        // missing package passes a null application id to AppDB instead of failing
                        // here.
                        var package = Tizen.Applications.PackageManager.GetPackage(packageName);
                        var apps = package?.GetApplications(ApplicationType.Ui);
                        var app = apps?.FirstOrDefault();
                        var downloadableApp = appDB.GetDownloadableApp(app?.ApplicationId);
                        storedId = downloadableApp?.StoreId;
                        FSLogger.Debug("ApplicationId: " + app?.ApplicationId + " /storedId: " + storedId);
                        FSLogger.Debug("PackageName:" + app?.PackageId);

                        // A package with no store ID reaches UpdateCache with null, which logs and
                        // skips caching, and the method returns false.
                        UpdateCache(packageName, storedId);
                    }
                    catch (DownLoadableAppException e)
                    {
                        FSLogger.Error(e);
                        return false;
                    }
                    catch (global::System.Exception e)
                    {
                        FSLogger.Error("Can't find '" + packageName + "' :" + e.Message);
                        return false;
                    }
                }
                // A lookup can finish without an exception yet still set storedId to null; that
                // case returns false.
                return !string.IsNullOrEmpty(storedId);
            }

            /// <summary>
            /// On a cache miss, the store id goes through AppDB twice: first to an app id, then to
            /// the downloadable app whose PackageName is returned.
            /// </summary>
            public bool GetPackageName(string storedId, ref string packageName)
            {
                lock (autolock)
                {
                    if (fromStoreToPackage.ContainsKey(storedId))
                    {
                        packageName = fromStoreToPackage[storedId];
                        FSLogger.Debug("storeId:" + storedId + "->packageName:" + packageName);
                        if(string.IsNullOrEmpty(packageName))
                        {
                            FSLogger.Exception(new Exception("packageName should not be null"));
                        }
                        else
                        {
                            return true;
                        }
                    }
                }

                try
                {
                    FSLogger.Debug("stored id [" + storedId + "]");
                    // A store id that AppDB does not know raises DownLoadableAppException, which
                    // is treated as an app that is not installed and returns false.
                    packageName = appDB.GetAppId(storedId);
                    FSLogger.Debug("AppId:" + packageName);

                    var downloadableApp = appDB.GetDownloadableApp(packageName);
                    packageName = downloadableApp.PackageName;
                    FSLogger.Debug("PackageName: " + packageName);
                    if (string.IsNullOrEmpty(packageName))
                    {
                        FSLogger.Exception(new Exception("packageName should not be null"));
                        return false;
                    }
                    // After a successful lookup, the store/package pair is cached in memory and
                    // scheduled for writing.
                    UpdateCache(packageName, storedId);
                    FSLogger.Debug("After UpdateCache");
                }
                catch (DownLoadableAppException e)
                {
                    FSLogger.Error("Apps is not installed yet : " + e.Message);
                    return false;
                }
                catch (global::System.Exception e)
                {
                    FSLogger.Error("MESSAGE : " + e.Message);
                    return false;
                }
                return true;
            }

            /// <summary>
            /// On a miss, reads the native id from the installed application's metadata and caches
            /// it together with the package id.
            /// </summary>
            public bool GetNativeId(string storedId, ref string nativeId)
            {
                lock (autolock)
                {
                    if (fromStoreToOthers.ContainsKey(storedId))
                    {
                        if(!string.IsNullOrEmpty(fromStoreToOthers[storedId].nativeId))
                        {
                            nativeId = fromStoreToOthers[storedId].nativeId;
                            FSLogger.Debug("cache : storeId:" + storedId + "->nativeId:" + nativeId);
                            return true;
                        }
                    }
                }

                try
                {
                    FSLogger.Debug("stored id [" + storedId + "]");
                    // Goes through GetPackageName and GetInstalledApp, so both of their caches are
                    // used and filled.
                    var applicationInfo = GetInstalledApplicationByStoreId(storedId);
                    if (applicationInfo == null)
                    {
                        FSLogger.Error("stored id " + storedId + "'s GetInstalledApplicationByStoreId is null ");
                        return false;
                    }
                    // nativeId is assigned only when the metadata holds the native id key;
                    // otherwise it keeps the caller's value and the method still returns true.
                    if (applicationInfo.Metadata.ContainsKey("http://quavilor.com/tv/metadata/nativeID"))
                    {
                        nativeId = applicationInfo.Metadata["http://quavilor.com/tv/metadata/nativeID"];
                        FSLogger.Debug("nativeID:" + nativeId);
                        FSLogger.Debug("PackageId:" + applicationInfo.PackageId);
                        if (string.IsNullOrEmpty(applicationInfo.PackageId))
                        {
                            FSLogger.Exception(new Exception("applicationInfo.PackageId is null"));
                        }

                        // The application id argument defaults to empty, so any cached application
                        // id is kept.
                        UpdateCache(applicationInfo.PackageId, storedId, nativeId);

                        FSLogger.Debug("After UpdateCache");
                    }
                }
                catch (global::System.Exception e)
                {
                    FSLogger.Error("MESSAGE : " + e.Message);
                    return false;
                }
                return true;
            }

            /// <summary>
            /// On a miss, takes the application id from the installed application info and caches
            /// it together with the package id.
            /// </summary>
            public bool GetApplicationId(string storedId, ref string applicationId)
            {
                lock (autolock)
                {
                    if (fromStoreToOthers.ContainsKey(storedId))
                    {
                        if(!string.IsNullOrEmpty(fromStoreToOthers[storedId].applicationId))
                        {
                            applicationId = fromStoreToOthers[storedId].applicationId;
                            FSLogger.Debug("cache : storeId:" + storedId + "->applicationId:" + applicationId);
                            return true;
                        }
                    }
                }

                try
                {
                    FSLogger.Debug("stored id [" + storedId + "]");
                    var applicationInfo = GetInstalledApplicationByStoreId(storedId);
                    // When no application info is found, applicationId keeps the caller's value
                    // and the method still returns true.
                    if (applicationInfo!= null)
                    {
                        applicationId = applicationInfo.ApplicationId;
                        FSLogger.Debug("applicationId:" + applicationId);
                        FSLogger.Debug("PackageId:" + applicationInfo.PackageId);

                        if (string.IsNullOrEmpty(applicationInfo.PackageId))
                        {
                            FSLogger.Exception(new Exception("applicationInfo.PackageId is null"));
                        }

                        // The native id is passed as empty, so any cached native id is kept.
                        UpdateCache(applicationInfo.PackageId, storedId, "", applicationId);

                        FSLogger.Debug("After UpdateCache");
                    }   
                }
                catch (global::System.Exception e)
                {
                    FSLogger.Error("MESSAGE : " + e.Message);
                    return false;
                }
                return true;
            }
            #endregion

            #region Common Util method
            // id can be packageName or stored id
            public bool Check(string id, ref string packageName, ref string storedId)
            {
                // isnumber is set only when long.Parse throws, so it is true for ids that are not
                // plain numbers. For example, "org.app.x" throws and is looked up as a package
                // name; "12345" parses and is looked up as a store id; "0123" parses to "123",
                // which differs from the id, but nothing throws, so it is also treated as a store
                // id.
                var isnumber = false;
                try
                {
                    if (long.Parse(id).ToString() == id)
                    {
                        FSLogger.Debug("AAAAA : " + id);
                    }
                }
                catch (Exception)
                {
                    isnumber = true;
                }
                // When isnumber is set, id is treated as a package name: on success packageName is
                // id and storedId comes from GetStoredId.
                if (isnumber)
                {
                    if (GetStoredId(id, ref storedId))
                    {
                        packageName = id;
                        return true;
                    }
                    else
                        return false;
                }
                else if (GetPackageName(id, ref packageName))
                {
                    storedId = id;
                    return true;
                }
                else
                {
                    // When both lookups fail, storedId falls back to id unless the package lookup
                    // already wrote a value, and the method returns false.
                    if (String.IsNullOrEmpty(storedId))
                    {
                        storedId = id;
                    }
                    FSLogger.Debug("ID:{id} is not packageName and storedId");
                    return false;
                }
            }
            /// <summary>
            /// Returns null when the store id cannot be mapped to a package name; otherwise the
            /// result of GetInstalledApp.
            /// </summary>
            public ApplicationInfo GetInstalledApplicationByStoreId(string storeId)
            {
                var appId = "";
                if (GetPackageName(storeId, ref appId))
                {
                    return GetInstalledApp(appId);
                }
                else
                    return null;
            }

            /// <summary>
            /// Queries ApplicationManager only on the first request for an app id and caches the
            /// result. Any exception, including one from the debug line that reads PackageId,
            /// returns null.
            /// </summary>
            public ApplicationInfo GetInstalledApp(string appId)
            {
                ApplicationInfo applicationInfo = null;
                try
                {
                    // The platform query runs while autolock is held, so other cache users wait
                    // for it.
                    lock (autolock)
                    {
                        if (!dicAppInfo.ContainsKey(appId))
                        {
                            FSLogger.Debug("GetInstalledApplication  " + appId + " ");
                            dicAppInfo[appId] = ApplicationManager.GetInstalledApplication(appId);
                        }
                        applicationInfo = dicAppInfo[appId];
                    }
                    FSLogger.Debug("GetInstalledApplication  " + appId + "  " + applicationInfo.PackageId);
                }
                catch (global::System.Exception e)
                {
                    FSLogger.Error(e);
                    return null;
                }
                return applicationInfo;
            }

            /// <summary>
            /// Normalises a JSON item: extra_data given as a string holding JSON becomes a nested
            /// object, and its type is copied to the top level. For example,
            /// {"type":"A","extra_data":"{\"type\":\"B\"}"} becomes
            /// {"type":"B","extra_data":{"type":"B"}}. If parsing fails, data is returned
            /// unchanged.
            /// </summary>
            public static string ReconstructExtraData(string data, Component comp)
            {
                var ret = data;
                try
                {
                    JObject jsonObject = JObject.Parse(data);
                    // The third Parent uses plain member access, so a component whose third
                    // ancestor is null throws here; the catch then returns the original data.
                    if (comp?.Parent?.Parent?.Parent.ID == "s/terra.layer")
                    {
                        jsonObject["type"] = "ContentPreview";
                    }
                    // A missing or empty extra_data leaves the object as it is, apart from the
                    // possible ContentPreview type.
                    if (jsonObject.TryGetValue("extra_data", out var extraData) && !string.IsNullOrEmpty(extraData?.ToString()))
                    {
                        // Remove followed by Add moves extra_data to the end of the object, now
                        // holding a parsed object instead of a string.
                        JObject extraDataToken = JObject.Parse(extraData.ToString());
                        jsonObject.Remove("extra_data");
                        jsonObject.Add("extra_data", extraDataToken);
                        if (extraDataToken.TryGetValue("type", out var value) && !string.IsNullOrEmpty(value?.ToString()))
                        {
                            jsonObject["type"] = extraDataToken["type"];
                            FSLogger.Debug("Reconstruced Data: " + ret);
                        }
                    }
                    // The result is JSON text re-serialised by JObject, so its formatting may
                    // differ from the input even when nothing changed.
                    ret = jsonObject.ToString();
                }
                catch (Exception e)
                {
                    FSLogger.Error(string.Format("Exception: {0}", e));
                }
                return ret;
            }

            /// <summary>
            /// Creates its own AppDB on each call and returns every app in UPDATED view mode, or
            /// null if AppDB throws.
            /// </summary>
            public static List<TV.DownloadableApplications.DownloadableApp> InstalledAppList()
            {
                try
                {
                    using (new CheckTime("GetAppList", "InstalledAppList"))
                    {
                        AppDB appDB = new AppDB();
                        return appDB.GetAppList(TV.DownloadableApplications.APPFeature.ALL, TV.DownloadableApplications.APPViewMode.UPDATED);
                    }
                }
                catch (DownLoadableAppException e)
                {
                    FSLogger.Error("Failed to GetAppList: " + e.Message);
                }
                catch (Exception e)
                {
                    FSLogger.Exception(e);
                }
                // Reached only after an exception; callers must handle null.
                return null;
            }
            #endregion
        }
        #endregion
    }
    #endregion
}
