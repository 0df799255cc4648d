/*
 * Runs the recommended-apps service as a singleton. It owns the HTTP request manager that fetches
 * the server's app list, listens for install, uninstall and recent-app configuration changes, and
 * turns them into edits of the shared recommendation list. Subscribers come in two kinds:
 * per-AppsType delegates raised by NotifiyUpdate, and per-store-ID IAppUpdate listeners held by
 * weak reference and guarded by autoLock. GetAppsRecommendID turns the visible recommend-layer
 * entries into component IDs, capped at MAX_COUNT. The server callbacks OnUpdate, OnUpdateAppInfo
 * and OnUpdatePreview pass server-side changes on to these subscribers.
 */
using System;
using System.Collections.Generic;
using Tizen.TV.Service.CoBA.Common;
using Tizen.TV.Service.CoBA.Core;
using Newtonsoft.Json;
using Tizen.Tv.App.CoBA.Components.Apps;
using Tizen.TV.Network.Curl;

namespace Tizen.Tv.App.CoBA.Components.Apps
{
    public sealed partial class AppsRecommendManager : Singleton<AppsRecommendManager>, IHttpRequestListener, IConfigStrListener
    {
        public static readonly string RECOMMEND_CURRENT_CACHE_PATH = DB.PATH_DATA + ".appsCurrentRecommendCache";
        /// <summary>
        /// Maps each store ID to its listener set. It is read and changed only under autoLock, and
        /// the same lock object is handed to each AppUpdateInfo so both sides share one lock.
        /// </summary>
        private Dictionary<string, AppUpdateInfo> appUpdateInfo = new Dictionary<string, AppUpdateInfo>();
        public delegate void ChangRecommendDataHandler();
        /// <summary>
        /// Prefilled in the constructor with a null entry for each AppsType value, so the indexer
        /// in RegisterEventHandler, UnRegisterEventHandler and NotifiyUpdate never throws for a
        /// defined type.
        /// </summary>
        private Dictionary<AppsType, ChangRecommendDataHandler> notifier = new Dictionary<AppsType, ChangRecommendDataHandler>();

        private AppsHttpRequestManager httpRequest = null;
        private readonly object autoLock = new object();
        /// <summary>
        /// Upper bound on how many IDs GetAppsRecommendID returns.
        /// </summary>
        private readonly int MAX_COUNT = 10;

        #region Life Cycle
        private AppsRecommendManager()
        {
            FSLogger.Debug();
            RegisterConfigChange();
            // The request manager gets this instance as its listener, which is how OnUpdate,
            // OnUpdateAppInfo and OnUpdatePreview get called.
            httpRequest = new AppsHttpRequestManager(this);
            foreach (AppsType type in Enum.GetValues(typeof(AppsType)))
            {
                notifier.Add(type, null);
            }
        }

        ~AppsRecommendManager()
        {
            FSLogger.Debug();
            // Undoes the three registrations made in the constructor.
            UnRegisterConfigChange();
        }
        #endregion

        #region IConfigStrListener
        public void RegisterConfigChange()
        {
            FSConfigAdapter.GetInstance().RegisterConfigStrChanged(FSConfigAdapter.StrKey.VALUE_WAS_APP_INSTALL, this);
            FSConfigAdapter.GetInstance().RegisterConfigStrChanged(FSConfigAdapter.StrKey.VALUE_WAS_APP_UNINSTALL, this);
            FSConfigAdapter.GetInstance().RegisterConfigStrChanged(FSConfigAdapter.StrKey.VALUE_WAS_APP_RECENT, this);
        }

        public void UnRegisterConfigChange()
        {
            FSConfigAdapter.GetInstance().UnregisterConfigStrChanged(FSConfigAdapter.StrKey.VALUE_WAS_APP_INSTALL, this);
            FSConfigAdapter.GetInstance().UnregisterConfigStrChanged(FSConfigAdapter.StrKey.VALUE_WAS_APP_UNINSTALL, this);
            FSConfigAdapter.GetInstance().UnregisterConfigStrChanged(FSConfigAdapter.StrKey.VALUE_WAS_APP_RECENT, this);
        }

        /// <summary>
        /// Only the three keys registered above are expected; any other key throws an Exception
        /// back to whoever called OnChange.
        /// </summary>
        public void OnChange(FSConfigAdapter.StrKey key, string changedValue)
        {
            switch (key)
            {
                case FSConfigAdapter.StrKey.VALUE_WAS_APP_INSTALL:
                    {
                        OnAppInstallChange(key, changedValue);
                        break;
                    }
                case FSConfigAdapter.StrKey.VALUE_WAS_APP_UNINSTALL:
                    {
                        OnAppUnInstallChange(key, changedValue);
                        break;
                    }
                case FSConfigAdapter.StrKey.VALUE_WAS_APP_RECENT:
                    {
                        OnAppRecentChanged(key, changedValue);
                        break;
                    }
                default:
                    {
                        throw new Exception(string.Format("Unknown key:{0}", key));
                    }
            }
        }
        #endregion

        #region IAppUpdate
        public void RegisterAppUpdateListner(string storeId, IAppUpdate listener)
        {
            lock (autoLock)
            {
                FSLogger.Debug();
                // The first listener for a store ID creates its AppUpdateInfo; later listeners are
                // appended, and registering the same listener twice stores it twice.
                if (!appUpdateInfo.ContainsKey(storeId))
                {
                    FSLogger.Debug(string.Format("Add storeId:{0} / listener:{1}", storeId, listener));
                    appUpdateInfo.Add(storeId, new AppUpdateInfo(autoLock));
                }
                appUpdateInfo[storeId].listListener.Add(new WeakReference<IAppUpdate>(listener));
            }
        }

        public void UnRegisterAppUpdateListener(string storeId, IAppUpdate listener)
        {
            lock (autoLock)
            {
                FSLogger.Debug();
                if (!appUpdateInfo.ContainsKey(storeId))
                    return;

                FSLogger.Debug(string.Format("InstanceID:{0} / listener:{1}", storeId, listener));

                // The first pass drops every entry matching this listener, the second drops
                // entries for which Ext.Get yields null; once no entries remain the store ID is
                // removed from the map.
                appUpdateInfo[storeId].listListener.RemoveAll(item => Ext.Get(item) == listener);
                appUpdateInfo[storeId].listListener.RemoveAll(item => Ext.Get(item) == null);

                if (appUpdateInfo[storeId].listListener.Count == 0)
                {
                    appUpdateInfo.Remove(storeId);
                }
            }
        }
        #endregion

        #region Change event handler
        private void OnAppInstallChange(FSConfigAdapter.StrKey key, string storeId)
        {
            string currentValue;
            // Installs reported while the wizard mode is SMARTHUB_SETUP or PNP_SETUP are ignored.
            FSConfigAdapter.GetInstance().GetConfigStr(FSConfigAdapter.StrKey.VALUE_WAS_WAMP_WIZARD_MODE, out currentValue);
            FSLogger.Debug("wizardMode:" + currentValue);
            if (currentValue.Equals("SMARTHUB_SETUP") || currentValue.Equals("PNP_SETUP"))
                return;

            FSLogger.Debug("changedValue:" + storeId);

            bool bFind = false;
            AppsData data;
            bool othersData;
            bFind = AppsCommon.GetInstance().GetDownloadAppInfoByStoreId(storeId, out data, out othersData);
            if (!bFind)
            {
                return;
            }

            // Only apps with the PreInstalled_Downloaded source type join the list, tagged as the
            // recommend layer so GetAppsRecommendID can include them.
            if (data.installedSourceType == (int)Tizen.TV.DownloadableApplications.InstalledSourceType.PreInstalled_Downloaded)
            {
                FSLogger.Debug("Add to Recommend");
                data.appsLayerType = AppsLayerType.Recommend;
                AddItem(data);
            }
        }

        public void OnAppUnInstallChange(FSConfigAdapter.StrKey key, string storeId)
        {
            FSLogger.Debug("changedValue:" + storeId);

            // Empty store IDs are ignored, and the item is removed only when CheckUninstallState
            // returns true.
            if (string.IsNullOrEmpty(storeId))
                return;

            bool result = AppsCommon.GetInstance().CheckUninstallState();
            if (result)
                RemoveItem(storeId);
        }

        private void OnAppRecentChanged(FSConfigAdapter.StrKey key, string changedValue)
        {
            FSLogger.Debug();
            // The changed value is first mapped to a store ID; a matching entry is then hidden,
            // saved and announced the same way HideItem does it.
            string storeId = AppsCommon.GetInstance().GetStoreIdByAppsReentChanged(changedValue);
            lock (recommendDataList)
            {
                FSLogger.Debug();
                AppsData data = this.recommendDataList.Find(x => x.storeId == storeId);
                if (data != null)
                {
                    data.visible = false; //hide
                    SaveCache(this.recommendDataList);
                    NotifiyUpdate(AppsType.RecommendDataUpdate);
                }
            }
        }
        #endregion

        public void OnUpdateAppInfo(string storeId)
        {
            FSLogger.Debug("storeId:" + storeId);
            AppUpdateInfo appInfo = null;
            // The lookup takes autoLock, but the listeners themselves run after the lock is
            // released, inside InvokeListener.
            GetAppUpdateInfoByStoreId(storeId, ref appInfo);
            if (appInfo != null)
            {
                FSLogger.Debug("invoke");
                appInfo.InvokeListener();
            }
        }

        public void OnUpdate()
        {
            FSLogger.Debug();
            NotifiyUpdate(AppsType.RecommendDataUpdate);
        }

        /// <summary>
        /// Leaves data untouched when the store ID is unknown, so callers must set it to null
        /// beforehand to detect a miss.
        /// </summary>
        private void GetAppUpdateInfoByStoreId(string storeId, ref AppUpdateInfo data)
        {
            lock (autoLock)
            {
                FSLogger.Debug("storeId:" + storeId);
                if (appUpdateInfo.ContainsKey(storeId))
                {
                    FSLogger.Debug("get~");
                    data = appUpdateInfo[storeId];
                }
            }
        }

        public void RegisterEventHandler(AppsType type, ChangRecommendDataHandler handler)
        {
            // Combines the handler onto the prefilled entry; registering the same handler twice
            // makes it run twice per notification.
            this.notifier[type] += handler;
        }

        public void UnRegisterEventHandler(AppsType type, ChangRecommendDataHandler handler)
        {
            this.notifier[type] -= handler;
        }

        public void NotifiyUpdate(AppsType type)
        {
            // Handlers run synchronously on the calling thread. Several callers invoke this while
            // holding the list lock, so their handlers run inside that lock.
            this.notifier[type]?.Invoke();
        }

        public string[] GetAppsRecommendID()
        {
            try
            {
                lock (recommendDataList)
                {
                    FSLogger.Debug("[Apps] recommendDataList.count:" + recommendDataList.Count);
                    if (recommendDataList.Count == 0)
                    {
                        return new string[] { };
                    }

                    List<string> recommendIDList = new List<string>();
                    bool isStoreMode = AppsCommon.GetInstance().IsStoreMode();
                    foreach (AppsData item in recommendDataList)
                    {
                        // Hidden entries and those outside the recommend layer are skipped, and
                        // the Contains check drops repeated store IDs; in store mode only
                        // PreInstalled_Downloaded apps are kept.
                        if (!item.visible || item.appsLayerType != AppsLayerType.Recommend)
                            continue;

                        if (recommendIDList.Contains(Component.ComponentID(CompAppsRecommend.CLASS_ID, item.storeId)))
                        {
                            FSLogger.Debug("already add item : " + item.title);
                            continue;
                        }

                        if (isStoreMode)
                        {
                            if (item.installedSourceType == (int)Tizen.TV.DownloadableApplications.InstalledSourceType.PreInstalled_Downloaded)
                            {
                                FSLogger.Debug("add storeId :" + item.storeId);
                                recommendIDList.Add(Component.ComponentID(CompAppsRecommend.CLASS_ID, item.storeId));
                            }
                        }
                        else
                        {
                            FSLogger.Debug("add storeId :" + item.storeId);
                            recommendIDList.Add(Component.ComponentID(CompAppsRecommend.CLASS_ID, item.storeId));
                        }
                    }

                    // An empty list returns an empty array, but a non-empty list whose entries are
                    // all filtered out returns null, as does any caught exception.
                    if (recommendIDList == null || recommendIDList.Count < 1)
                        return null;

                    // Keeps the first MAX_COUNT IDs in list order; for example 14 qualifying
                    // entries yield 10.
                    List<string> result = new List<string>();
                    foreach (string rid in recommendIDList)
                    {
                        FSLogger.Debug("[Apps] GetAppsRecommendID:" + rid);
                        result.Add(rid);
                        if (result.Count == MAX_COUNT)
                            break;
                    }
                    return result.ToArray();
                }
            }
            catch (Exception e)
            {
                FSLogger.Exception(e);
            }
            return null;
        }

        /// <summary>
        /// Returns the live object from the list rather than a copy, so changes made by the caller
        /// show up in later reads and cache saves.
        /// </summary>
        public AppsData AppsDataById(string instanceId)
        {
            try
            {
                lock (recommendDataList)
                {
                    FSLogger.Debug("AppsDataById Start instanceId:" + instanceId);
                    if (recommendDataList.Count > 0)
                    {
                        AppsData appsData = recommendDataList.Find(x => x.storeId == instanceId);
                        if (appsData != null)
                        {
                            return appsData;
                        }
                    }
                    return null;
                }
            }
            catch (Exception e)
            {
                FSLogger.Exception(e);
            }
            return null;
        }

        public void HasUpdateAppsConfiguration()
        {
            FSLogger.Debug("HasUpdateAppsConfiguration");
            httpRequest.UpdateAppsConfiguration();
        }

        /// <summary>
        /// An empty server list triggers a configuration refresh and returns false; otherwise the
        /// result is whether the local list holds the store ID.
        /// </summary>
        public bool UpdateRecommendDataByStoredId(string storedId)
        {
            FSLogger.Debug("storedId:" + storedId);

            List<AppsData> acceleratorList = httpRequest.GetAppsAcceleratorList();
            if (acceleratorList.Count == 0)
            {
                FSLogger.Debug("re update");
                HasUpdateAppsConfiguration();
            }
            else
            {
                bool isExist = RecommendDataByStoredId(storedId);
                FSLogger.Debug(string.Format("isExist:{0}", isExist));
                if (isExist)
                    return true;
            }
            return false;
        }

        public bool RecommendDataByStoredId(string storedId)
        {
            lock (recommendDataList)
            {
                if (recommendDataList.Find(x => x.storeId == storedId) != null)
                    return true;
            }
            return false;
        }

        /// <summary>
        /// Maps a preview image URL back to its app by acceleratorIcon and notifies that app's
        /// listeners; a URL with no match is ignored.
        /// </summary>
        public void OnUpdatePreview(string url)
        {
            List<AppsData> acceleratorList = httpRequest.GetAppsAcceleratorList();
            AppsData data = acceleratorList.Find(x => x.acceleratorIcon == url);
            if (data != null)
            {
                FSLogger.Debug("UpdatePreview : " + data.storeId);
                OnUpdateAppInfo(data.storeId);
            }
        }
    }

    /// <summary>
    /// Listener set for one store ID; the weak references mean that being registered does not keep
    /// a listener alive.
    /// </summary>
    public sealed class AppUpdateInfo
    {
        private object autoLock;

        /// <summary>
        /// Public, but the manager changes it only while holding the shared lock.
        /// </summary>
        public List<WeakReference<IAppUpdate>> listListener = new List<WeakReference<IAppUpdate>>();
        public AppUpdateInfo(object _autoLock)
        {
            autoLock = _autoLock;
        }
        public void InvokeListener()
        {
            FSLogger.Debug("InvokeListener");
            // Live targets are copied under the lock and called after it is released, so a
            // listener can register or unregister from OnUpdateApp without the list changing
            // mid-iteration. Collected targets are skipped here but not removed.
            List<IAppUpdate> copyedList = new List<IAppUpdate>();
            lock (autoLock)
            {
                foreach (WeakReference<IAppUpdate> listener in listListener)
                {
                    IAppUpdate target = null;
                    listener.TryGetTarget(out target);
                    FSLogger.Debug(string.Format("listener:{0}", target));
                    if (target != null)
                        copyedList.Add(target);
                }
            }
            foreach (IAppUpdate listener in copyedList)
            {
                listener.OnUpdateApp();
            }
        }
    }
}
