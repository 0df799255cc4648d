/*
 * Keeps recentDataDB, an in-memory list of recently installed or launched apps, and keeps it in
 * step with configuration changes. The constructor subscribes to five config keys. Install,
 * uninstall and recent-launch events add, hide or delete entries, and use-mode or disclaimer
 * changes hide them all. Each change goes through SaveCache, which writes the list and by default
 * notifies the RecentDataUpdate handlers. The readers GetAppsRecentID and AppsDataById reload the
 * list from the cache when it is empty and return only visible entries.
 */
using System;
using System.Collections.Generic;
using Tizen.TV.DownloadableApplications;
using Tizen.TV.Network.Curl;
using Newtonsoft.Json;
using System.Net.Http;
using Newtonsoft.Json.Linq;
using Newtonsoft.Json.Converters;
using Tizen.TV.Service.CoBA.Core;
using Tizen.TV.Service.CoBA.Common;
using System.Resources;

namespace Tizen.Tv.App.CoBA.Components.Apps
{
    public sealed partial class AppsRecentManager : Singleton<AppsRecentManager>, IConfigStrListener,
        IConfigIntListener
    {
        public readonly static string RECENT_DB_PATH = Tizen.TV.Service.CoBA.Common.DB.PATH_DATA + ".appsRecentCache";
        /// <summary>
        /// Upper limit on visible entries. RecentAddItem hides the oldest visible entry once adding
        /// pushes the visible count above this.
        /// </summary>
        private readonly static int RECENT_MAX = 3;

        public delegate void ChangRecentDataHandler();
        /// <summary>
        /// Holds one multicast delegate slot per AppsType. The constructor seeds every key with
        /// null so that the read-modify-write in += and -= finds the key; without that seed the
        /// indexer would throw KeyNotFoundException.
        /// </summary>
        private Dictionary<AppsType, ChangRecentDataHandler> notifier = new Dictionary<AppsType, ChangRecentDataHandler>();

        /// <summary>
        /// Ordered oldest first, because RecentAddItem appends at the end and hides from the front.
        /// Hidden entries stay in the list with visible set to false unless they are removed
        /// outright.
        /// </summary>
        private List<AppsData> recentDataDB = new List<AppsData>();

        private AppsRecentManager()
        {
            FSLogger.Debug("constructor");
            RegisterConfigChange();
            // Must cover every AppsType value, or RegisterEventHandler, UnRegisterEventHandler and
            // NotifiyUpdate throw for the missing type.
            foreach (AppsType type in Enum.GetValues(typeof(AppsType)))
            {
                notifier.Add(type, null);
            }
        }

        ~AppsRecentManager()
        {
            FSLogger.Debug("destructor");
            // Drops the same five subscriptions that RegisterConfigChange added.
            UnRegisterConfigChange();
        }

        public void RegisterEventHandler(AppsType type, ChangRecentDataHandler handler)
        {
            notifier[type] += handler;
        }

        public void UnRegisterEventHandler(AppsType type, ChangRecentDataHandler handler)
        {
            notifier[type] -= handler;
        }

        public void NotifiyUpdate(AppsType type)
        {
            // When no handler is attached the slot is null, and the null-conditional call makes
            // the notification a no-op.
            notifier[type]?.Invoke();
        }

        public void OnChange(FSConfigAdapter.StrKey key, string changedValue)
        {
            // Only the three string keys registered in RegisterConfigChange are expected here; any
            // other key throws.
            switch (key)
            {
                case FSConfigAdapter.StrKey.INSTALLED_APP:
                    OnAppInstallChange(key, changedValue);
                    break;
                case FSConfigAdapter.StrKey.UNINSTALLED_APP:
                    OnAppUnInstallChange(key, changedValue);
                    break;

                case FSConfigAdapter.StrKey.APP_RECENT:
                    OnAppRecentChanged(key, changedValue);
                    break;

                default:
                    throw new Exception(string.Format("Unknown key:{0}", key));
            }
        }

        public void OnChange(FSConfigAdapter.IntKey key, int changedValue)
        {
            // Handles the two integer keys registered in RegisterConfigChange; any other key
            // throws.
            switch (key)
            {
                case FSConfigAdapter.IntKey.DISCLAIMER_AGREE:
                    OnDisclaimerAgree(key, changedValue);
                    break;
                case FSConfigAdapter.IntKey.USE_MODE:
                    OnChangeUseMode(key, changedValue);
                    break;

                default:
                    throw new Exception(string.Format("Unknown key:{0}", key));
            }
        }

        public void RegisterConfigChange()
        {
            FSConfigAdapter.GetInstance().RegisterConfigIntChanged(FSConfigAdapter.IntKey.USE_MODE, this);
            FSConfigAdapter.GetInstance().RegisterConfigStrChanged(FSConfigAdapter.StrKey.INSTALLED_APP, this);
            FSConfigAdapter.GetInstance().RegisterConfigStrChanged(FSConfigAdapter.StrKey.UNINSTALLED_APP, this);
            FSConfigAdapter.GetInstance().RegisterConfigStrChanged(FSConfigAdapter.StrKey.APP_RECENT, this);
            FSConfigAdapter.GetInstance().RegisterConfigIntChanged(FSConfigAdapter.IntKey.DISCLAIMER_AGREE, this);
        }

        public void UnRegisterConfigChange()
        {
            FSConfigAdapter.GetInstance().UnregisterConfigIntChanged(FSConfigAdapter.IntKey.USE_MODE, this);
            FSConfigAdapter.GetInstance().UnregisterConfigStrChanged(FSConfigAdapter.StrKey.INSTALLED_APP, this);
            FSConfigAdapter.GetInstance().UnregisterConfigStrChanged(FSConfigAdapter.StrKey.UNINSTALLED_APP, this);
            FSConfigAdapter.GetInstance().UnregisterConfigStrChanged(FSConfigAdapter.StrKey.APP_RECENT, this);
            FSConfigAdapter.GetInstance().UnregisterConfigIntChanged(FSConfigAdapter.IntKey.DISCLAIMER_AGREE, this);
        }

        /// <summary>
        /// When use mode changes to 1 while DISCLAIMER_AGREE reads 0, every entry is hidden without
        /// a RecentDataUpdate notification. AppsLayerUpdate is raised in every case. Example:
        /// changedValue 1 with agree 0 clears then notifies the layer; changedValue 0 only notifies
        /// the layer.
        /// </summary>
        private void OnChangeUseMode(FSConfigAdapter.IntKey key, int changedValue)
        {
            FSLogger.Debug($"key:{key} -> changedValue:{changedValue}");

            int nLocationDisclaimerAgree;
            FSConfigAdapter.GetInstance().GetConfigInt(FSConfigAdapter.IntKey.DISCLAIMER_AGREE, out nLocationDisclaimerAgree);

            if (changedValue == 1 && nLocationDisclaimerAgree == 0)
            {
                ClearAllCache(false);
            }
            NotifiyUpdate(AppsType.AppsLayerUpdate);
        }

        /// <summary>
        /// The new value is only logged. Any change of this key hides all entries and raises
        /// RecentDataUpdate.
        /// </summary>
        public void OnDisclaimerAgree(FSConfigAdapter.IntKey key, int changedValue)
        {
            FSLogger.Debug($"changeValue:{changedValue}");
            ClearAllCache();
        }

        /// <summary>
        /// Maps the changed value to a store id through AppsCommon, then looks up its download
        /// info. If the lookup fails, nothing is added.
        /// </summary>
        public void OnAppRecentChanged(FSConfigAdapter.StrKey key, string changedValue)
        {
            FSLogger.Debug();
            string storeId = Singleton<AppsCommon>.GetInstance().GetStoreIdByAppsReentChanged(changedValue);
            bool bGetAppInfoSuccess = Singleton<AppsCommon>.GetInstance().GetDownloadAppInfoByStoreId(storeId, out AppsData appsData, out _);
            if (bGetAppInfoSuccess)
            {
                RecentAddItem(appsData);
            }
        }

        /// <summary>
        /// Only a fresh user install reaches RecentAddItem. Installs are skipped during the two
        /// setup-wizard modes, before app sync has finished, when the info lookup fails, when the
        /// install is an update, and when the app's source type is PreInstalled_Downloaded.
        /// </summary>
        public void OnAppInstallChange(FSConfigAdapter.StrKey key, string storeId)
        {
            FSConfigAdapter.GetInstance().GetConfigStr(FSConfigAdapter.StrKey.WIZARD_COMPLETE_MODE, out string wizardMode);
            FSLogger.Debug("wizardMode:" + wizardMode);
            if (wizardMode.Equals("SMARTHUB_SETUP") || wizardMode.Equals("PNP_SETUP"))
            {
                return;
            }
            bool isAppSyncDone = AppSyncManager.CheckAppsSyncState();
            FSLogger.Debug($"isAppSyncDone:{isAppSyncDone}");
            if (!isAppSyncDone)
            {
                return;
            }
            FSLogger.Debug("changedValue:" + storeId);

            bool bGetAppInfoSuccess = Singleton<AppsCommon>.GetInstance().GetDownloadAppInfoByStoreId(storeId, out AppsData appsData, out bool isUpdate);
            if (!bGetAppInfoSuccess)
            {
                return;
            }

            if (isUpdate || appsData.installedSourceType == (int)InstalledSourceType.PreInstalled_Downloaded)
            {
                FSLogger.Debug("This is Recommend App! Return.");
                return;
            }

            FSLogger.Debug("Add to Recent");
            RecentAddItem(appsData);
        }

        /// <summary>
        /// An unknown store id returns without saving. A known id always saves and notifies, even
        /// when its visibility already matched.
        /// </summary>
        internal void ChangeVisibility(string storeId, bool visibility)
        {
            FSLogger.Debug($"ChangeVisibility {storeId} => {visibility}");
            AppsData data = recentDataDB.Find(x => (x.storeId == storeId));
            if (data == null)
            {
                return;
            }
            if (data.visible != visibility)
            {
                data.visible = visibility;
            }
            SaveCache(recentDataDB);
        }

        /// <summary>
        /// Acts only when AppsCommon reports the uninstall state. The entry is deleted rather than
        /// hidden, and the matching "d/webapp" component is removed through a new AppListManager.
        /// </summary>
        public void OnAppUnInstallChange(FSConfigAdapter.StrKey key, string storeId)
        {
            FSLogger.Debug("changedValue:" + storeId);
            if (string.IsNullOrEmpty(storeId))
            {
                return;
            }

            bool uninstallStage = Singleton<AppsCommon>.GetInstance().CheckUninstallState();

            if (uninstallStage)
            {
                var unInstallResult = RecentRemoveItemByStoreId(storeId, true);
                FSLogger.Debug($"storeId:{storeId} recent preview unInstallResult:{unInstallResult}");

                var appListManager = new AppListManager(null);

                appListManager.RemoveComponent(Component.ComponentID("d/webapp", storeId));
            }
        }

        /// <summary>
        /// Returns the live list rather than a copy, so changes made by callers alter the manager's
        /// state without a save.
        /// </summary>
        public List<AppsData> GetItems()
        {
            return this.recentDataDB;
        }

        /// <summary>
        /// With type true the entry is deleted; otherwise it is only hidden. Both paths save and
        /// notify. If the id is not found, the method returns false and nothing is saved.
        /// </summary>
        public bool RecentRemoveItemByStoreId(string storeId, bool type = false)
        {
            FSLogger.Debug($"instanceId: {storeId}, type :{type}");
            AppsData targetItem = this.recentDataDB.Find(x => (x.storeId == storeId));
            if (targetItem == null)
            {
                return false;
            }
            if (type) // 완전히 제거함
            {
                this.recentDataDB.Remove(targetItem);
            }
            else // visible false 로 변경함
            {
                targetItem.visible = false;
            }

            SaveCache(this.recentDataDB);
            return true;
        }

        /// <summary>
        /// Entries with a null or empty store id are ignored. The stored entry is a clone tagged
        /// with the Recent layer. Any entry with the same store id is removed first, so the clone
        /// is appended as the newest.
        /// </summary>
        public void RecentAddItem(AppsData addData)
        {
            if (addData.storeId == null
                || addData.storeId == "")
            {
                return;
            }

            AppsData newData = (AppsData)addData.Clone();
            AppsData duplicationData = AppsCommon.CheckDuplication(recentDataDB, newData.storeId);
            newData.appsLayerType = AppsLayerType.Recent;
            FSLogger.Debug("appId:" + newData.storeId + "  " + $"visible:{newData.visible} title:{newData.title} appsLayerType:{newData.appsLayerType}");
            if (duplicationData != null)
            {
                FSLogger.Debug("duplicationData.storeId:" + duplicationData.storeId);

                recentDataDB.Remove(duplicationData);
                recentDataDB.Add(newData);
            }
            else
            {
                recentDataDB.Add(newData);
            }

            // Counts visible entries after the append. Example: visible A, B and C plus a visible
            // new D gives 4, which exceeds 3, so the loop below hides A, the first visible entry.
            // Only one entry is hidden per call.
            int count = 0;
            foreach (var data in recentDataDB)
            {
                FSLogger.Debug($"data.visible:{data.visible} / storeId: {data.storeId} / title:{data.title}");
                if (data.visible)
                {
                    count++;
                }
            }

            if (count > RECENT_MAX)
            {
                foreach (var data in recentDataDB)
                {
                    if (data.visible)
                    {
                        FSLogger.Debug("title:" + data.title + " is hide");
                        data.visible = false;
                        break;
                    }
                }
            }

            SaveCache(recentDataDB);
        }

        public string[] GetAppsRecentID()
        {
            try
            {
                FSLogger.Debug("[Apps] recentDataDB.count:" + recentDataDB.Count.ToString());

                if (recentDataDB.Count == 0)
                {
                    // LoadCache replaces the recentDataDB reference with whatever list the cache
                    // returns.
                    LoadCache(out recentDataDB);
                    if (recentDataDB.Count == 0)
                    {
                        FSLogger.Debug("[Apps] recent Data null~! return!");
                        return null;
                    }
                }

                // The list is walked in the order ReverseShowCacheData produces, which sets the
                // order of the returned ids.
                AppsCommon.ReverseShowCacheData(out List<AppsData> mAppsRecentData, recentDataDB);

                List<string> appList = null;
                AppsCommon.LauncherAppListByStoreId(out appList);

                List<string> AppsRecentIdList = new List<string>();

                foreach (AppsData data in mAppsRecentData)
                {
                    if (!data.visible)
                    {
                        continue;
                    }

                    bool isSameAppidPg = false;
                    // Entries whose store id is already in the launcher app list are skipped, so
                    // an app appears in only one of the two lists.
                    foreach (string pg in appList)
                    {
                        FSLogger.Debug("pg:" + pg);
                        if (data.storeId == pg)
                        {
                            isSameAppidPg = true;
                            break;
                        }
                    }

                    if (!isSameAppidPg)
                    {
                        // Each id is built from the CompAppsRecent class id and the store id.
                        AppsRecentIdList.Add(Component.ComponentID(CompAppsRecent.CLASS_ID, data.storeId));
                    }
                }

                FSLogger.Debug("AppsRecentIdList.Count:" + AppsRecentIdList.Count.ToString());

                // Returns null rather than an empty array when there is no data, nothing survives
                // the filters, or any exception is caught below.
                if (AppsRecentIdList.Count == 0)
                {
                    return null;
                }

                string[] arrayStringAppsRecentId = new string[AppsRecentIdList.Count];
                int j = 0;
                foreach (string app in AppsRecentIdList)
                {
                    FSLogger.Debug("[Apps] GetAppsRecentID:" + app);
                    arrayStringAppsRecentId[j++] = app;
                }

                return arrayStringAppsRecentId;
            }
            catch (Exception e)
            {
                FSLogger.Exception(e);
            }
            return null;
        }

        /// <summary>
        /// Searches only the in-memory list and never loads the cache. Hidden entries count too.
        /// The first match supplies packageName2; with no match the result is false and packageName
        /// is "".
        /// </summary>
        public bool PackageNameByStoreId(string storeId, out string packageName)
        {
            packageName = "";
            if (string.IsNullOrEmpty(storeId) || recentDataDB == null || recentDataDB.Count == 0)
            {
                return false;
            }

            foreach (AppsData data in recentDataDB)
            {
                if (data.storeId == storeId)
                {
                    FSLogger.Debug("Find it :" + data?.ToString());
                    packageName = data.packageName2;
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Reloads from the cache when the list is null or empty, then returns the first visible
        /// entry with this store id. The returned entry is the live stored object. Hidden or
        /// missing entries, and any caught exception, give null.
        /// </summary>
        public AppsData AppsDataById(string instanceId)
        {
            try
            {
                FSLogger.Debug("AppsDataById Start instanceId:" + instanceId);
                if (recentDataDB == null || recentDataDB.Count == 0)
                {
                    FSLogger.Debug("AppsDataById Data Update");
                    LoadCache(out recentDataDB);
                }

                foreach (AppsData data in recentDataDB)
                {
                    if (!data.visible)
                    {
                        continue;
                    }

                    if (data.storeId == instanceId)
                    {
                        FSLogger.Debug("Find it :" + data?.ToString());
                        return data;
                    }
                }
            }
            catch (Exception e)
            {
                FSLogger.Exception(e);
            }
            return null;
        }
    }
}
