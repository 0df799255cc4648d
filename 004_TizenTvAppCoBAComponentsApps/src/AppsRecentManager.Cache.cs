/*
 * Persists the recent-apps list to a file under the shared data path through a private AppsCache
 * instance. After each save it can notify RecentDataUpdate subscribers. Clearing keeps every entry
 * but marks it hidden, then saves.
 */
using Tizen.TV.Service.CoBA.Common;
using System.Collections.Generic;
using Newtonsoft.Json;


namespace Tizen.Tv.App.CoBA.Components.Apps
{
    public sealed partial class AppsRecentManager : Singleton<AppsRecentManager>
    {

        public readonly static string APPS_RECENT_DB_PATH = Tizen.TV.Service.CoBA.Common.DB.PATH_DATA + ".appsRecentCache";
        private AppsCache appsCache = new AppsCache();

        public void ClearAllCache(bool update = true)
        {
            FSLogger.Debug("ClearAllCache");
            foreach (AppsData data in this.recentDataDB)
            {
                data.visible = false;
            }

            SaveCache(recentDataDB, update);
        }

        public void LoadCache(out List<AppsData> list)
        {
            list = this.appsCache.LoadCache(APPS_RECENT_DB_PATH);
        }

        public void SaveCache(List<AppsData> list, bool update = true)
        {
            FSLogger.Debug("SaveCache");
            // Hands the writer a new list holding the same entries, so the saved list is a
            // different list object from recentDataDB even when recentDataDB is passed in.
            this.appsCache.SaveCache(APPS_RECENT_DB_PATH, new List<AppsData>(list), true);
            if (update)
            {
                NotifiyUpdate(AppsType.RecentDataUpdate);
            }
        }
    }
}
