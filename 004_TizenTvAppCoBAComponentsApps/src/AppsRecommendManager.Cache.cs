/*
 * Keeps the in-memory list of recommended apps in step with a cache file. Each edit (show, hide,
 * add, remove) runs under a lock on the list itself, saves a copy to RECOMMEND_CURRENT_CACHE_PATH
 * and raises RecommendDataUpdate so registered handlers refresh. UpdateCurrentItemList rebuilds
 * the list while init is true: it reloads the cache, merges in the server's accelerator list, then
 * sets visibility from a list of store IDs. It clears init only after a pass in which every server
 * entry had a focused icon and that store-ID list was non-empty. ClearAllCache empties memory,
 * deletes the file and clears the HTTP request state.
 */
using System.Collections.Generic;
using Tizen.TV.Service.CoBA.Common;
using Newtonsoft.Json;
using Tizen.TV.Service.CoBA.Core;
using Tizen.TV.Network.Curl;
using System;

namespace Tizen.Tv.App.CoBA.Components.Apps
{
    public sealed partial class AppsRecommendManager : Singleton<AppsRecommendManager>, IHttpRequestListener, IConfigStrListener
    {
        /// <summary>
        /// Shared list, matched everywhere by storeId. Every reader and editor locks on this same
        /// object, so the field must keep pointing at one list instance rather than being
        /// reassigned.
        /// </summary>
        private List<AppsData> recommendDataList = new List<AppsData>();
        private AppsCache appsCache = new AppsCache();
        /// <summary>
        /// While true, every call to UpdateCurrentItemList repeats the full cache load and server
        /// merge.
        /// </summary>
        private bool init = true;

        /// <summary>
        /// Only the list clear is done under the lock; the file removal and request clearing run
        /// outside it. With update false nothing is announced, so callers must raise
        /// RecommendDataUpdate themselves if views should refresh.
        /// </summary>
        public void ClearAllCache(bool update = true)
        {
            FSLogger.Debug("ClearAllCache");
            lock (recommendDataList)
            {
                this.recommendDataList.Clear();
            }
            FSFile.Remove(RECOMMEND_CURRENT_CACHE_PATH);
            httpRequest.ClearAll();

            if (update)
                AppsRecommendManager.GetInstance().NotifiyUpdate(AppsType.RecommendDataUpdate);
        }

        public void LoadCache(out List<AppsData> list)
        {
            list = appsCache.LoadCache(RECOMMEND_CURRENT_CACHE_PATH);
        }

        /// <summary>
        /// Hands the writer a snapshot copy so it never walks the live list; callers already
        /// holding the list lock keep other threads from editing it while the copy is made.
        /// </summary>
        public void SaveCache(List<AppsData> list)
        {
            appsCache.SaveCache(RECOMMEND_CURRENT_CACHE_PATH, new List<AppsData>(list), true);
        }

        internal void ShowItem(string instanceId)
        {
            lock (recommendDataList)
            {
                FSLogger.Debug();
                // The instanceId argument is compared directly with storeId. An unknown id changes
                // nothing, saves nothing and fires no notification.
                AppsData data = this.recommendDataList.Find(x => x.storeId == instanceId);
                if (data != null)
                {
                    data.visible = true;
                    SaveCache(this.recommendDataList);
                    NotifiyUpdate(AppsType.RecommendDataUpdate);
                }
            }
        }

        internal void ShowItemAll()
        {
            lock (recommendDataList)
            {
                FSLogger.Debug("");
                List<string> installedList = null;
                AppsCommon.LauncherAppListByStoreId(out installedList);
                // An entry whose storeId appears in installedList is hidden and every other entry
                // is shown; e.g. installed ["A"] with entries A and B leaves A hidden and B
                // visible.
                foreach (AppsData data in recommendDataList)
                {
                    if (installedList.IndexOf(data.storeId) == -1)
                    {
                        data.visible = true;
                    }
                    else
                    {
                        data.visible = false;
                    }
                }
                SaveCache(this.recommendDataList);
                NotifiyUpdate(AppsType.RecommendDataUpdate);
            }
        }

        internal void HideItem(string instanceId)
        {
            lock (recommendDataList)
            {
                FSLogger.Debug();
                AppsData data = this.recommendDataList.Find(x => x.storeId == instanceId);
                if (data != null)
                {
                    data.visible = false;
                    SaveCache(this.recommendDataList);
                    NotifiyUpdate(AppsType.RecommendDataUpdate);
                }
            }
        }

        internal void RemoveItem(string instanceId)
        {
            lock (recommendDataList)
            {
                FSLogger.Debug();
                AppsData data = this.recommendDataList.Find(x => x.storeId == instanceId);
                if (data != null)
                {
                    this.recommendDataList.Remove(data);
                    SaveCache(this.recommendDataList);
                    NotifiyUpdate(AppsType.RecommendDataUpdate);
                }
            }
        }

        internal void AddItem(AppsData item)
        {
            lock (recommendDataList)
            {
                FSLogger.Debug();
                // A second item with an existing storeId is ignored without saving or notifying,
                // so each store ID is held once; a newly added item is always made visible.
                AppsData findItem = this.recommendDataList.Find(x => x.storeId == item.storeId);
                if (findItem == null)
                {
                    this.recommendDataList.Add(item);
                    item.visible = true;
                    SaveCache(this.recommendDataList);
                    NotifiyUpdate(AppsType.RecommendDataUpdate);
                }
            }
        }

        internal void UpdateCurrentItemList(List<string> othersDataList)
        {
            FSLogger.Debug(string.Format("init:{0}", init));

            lock (recommendDataList)
            {
                if (init)
                {
                    // Refills the shared list in place from the cache, so the object that the
                    // surrounding lock was taken on stays the same for every caller.
                    List<AppsData> cacheList;
                    this.LoadCache(out cacheList);
                    recommendDataList.Clear();
                    recommendDataList.AddRange(cacheList);

                    // When the server list is empty the method returns right after refilling from
                    // cache, without saving or notifying, and init stays true so the next call
                    // tries the merge again.
                    List<AppsData> httpDataList = httpRequest.GetAppsAcceleratorList();
                    if (httpDataList.Count == 0)
                    {
                        return;
                    }

                    bool isStoreMode = AppsCommon.GetInstance().IsStoreMode();
                    bool iconAllValid = true;

                    foreach (AppsData httpData in httpDataList)
                    {
                        FSLogger.Debug("focusedIcon:" + httpData.focusedIcon);
                        if (string.IsNullOrEmpty(httpData.focusedIcon))
                        {
                            // A missing focused icon asks for that store ID's icon path to be
                            // refreshed and keeps init true, so a later call repeats the merge.
                            httpRequest.UpdateWasAppIconPath(httpData.storeId);
                            iconAllValid = false;
                        }

                        AppsData cacheData = recommendDataList.Find(x => x.storeId == httpData.storeId);
                        httpData.appsLayerType = AppsLayerType.Recommend;

                        // A cached entry is replaced at its own index so the cached order
                        // survives, and its visible flag and installedSourceType carry over onto
                        // the server object; entries not in the cache are appended. Example: cache
                        // [A,B,C] with server [B,D] gives [A,B',C,D].
                        int insertIdx = -1;
                        if (cacheData != null)
                        {
                            insertIdx = recommendDataList.IndexOf(cacheData);
                            this.recommendDataList.Remove(cacheData);
                            httpData.visible = cacheData.visible;
                            httpData.installedSourceType = cacheData.installedSourceType;
                        }
                        if (insertIdx != -1)
                        {
                            recommendDataList.Insert(insertIdx, httpData);
                        }
                        else
                        {
                            recommendDataList.Add(httpData);
                        }

                        FSLogger.Debug(string.Format("visible:{0} / storeId:{1} / title:{2} / installedSourceType:{3}",
                            httpData.visible, httpData.storeId, httpData.title, httpData.installedSourceType));
                    }

                    if (othersDataList.Count == 0)
                    {
                        iconAllValid = false;
                    }

                    // This pass overwrites visibility for every entry by membership in
                    // othersDataList: listed store IDs are hidden, all others shown, so the flags
                    // carried over in the merge do not last past this step.
                    foreach (AppsData data in recommendDataList)
                    {
                        if (othersDataList.IndexOf(data.storeId) == -1)
                        {
                            data.visible = true;
                        }
                        else
                        {
                            data.visible = false;
                        }
                    }

                    // Nothing here saves the cache or notifies handlers; the merged list lives
                    // only in memory until a later edit saves it.
                    if (iconAllValid)
                    {
                        init = false;
                    }
                }
            }
        }
    }
}
