/*
 * Keeps recent search entries as a newest-first list capped at MAX_LIST_NUM and mirrors it to a
 * JSON file under DB.PATH_DATA. The constructor reads the file back, and every add, single removal
 * or clear rewrites the whole list to that file. Each entry's poster URL is passed to an
 * FSDownloadManager when the entry enters the list, whether it is loaded from disk or newly added.
 * Only new additions carry a listener that hears about completion. Duplicates are detected through
 * SearchData equality, which compares instanceId only.
 */
using System;
using System.Collections.Generic;
using Newtonsoft.Json;
using Tizen.TV.Service.CoBA.Common;

namespace Tizen.Tv.App.CoBA.Components.Search
{
    public sealed class SearchCache
    {
        private List<SearchData> searchDataList = new List<SearchData>();
        private FSDownloadManager downLoadManager = new FSDownloadManager();

        private static readonly string SEARCH_DB_PATH = DB.PATH_DATA + ".searchCache";
        private static readonly int MAX_LIST_NUM = 7;

        public SearchCache()
        {
            LoadSearchData();
        }

        /// <summary>
        /// Returns the live list rather than a copy, so callers see later additions and removals.
        /// </summary>
        public List<SearchData> SearchDataList()
        {
            return searchDataList;
        }

        public SearchData SearchDataById(string instanceId)
        {
            FSLogger.Debug("instanceId: " + instanceId);
            // Returns null when no entry has this instanceId.
            return searchDataList.Find(data => data.instanceId.Equals(instanceId));
        }

        public bool AddSearchData(SearchData data, IFSDownloadManagerListener downLoadListner)
        {
            // Contains uses SearchData.Equals, so two entries with the same instanceId count as
            // duplicates even if their other fields differ.
            if (searchDataList.Contains(data))
            {
                FSLogger.Debug("Duplicated item. Do not add");
                return false;
            }

            RequestDownloadImage(data.poster, downLoadListner);

            searchDataList.Insert(0, data);
            FSLogger.Debug("searchDataList.Count: " + searchDataList.Count.ToString() +
                " /MAX_LIST_NUM: " + MAX_LIST_NUM.ToString());
            // Example: with 7 entries, a new one is inserted at index 0, making 8. The entry at
            // index 7, the oldest, is then removed, bringing the count back to 7. That removal
            // already saves once, and the save below writes the same list again.
            if (searchDataList.Count > MAX_LIST_NUM)
            {
                FSLogger.Debug("RemoveAt last item");
                RemoveSearchData(searchDataList[searchDataList.Count - 1].instanceId);
            }
            SaveSearchData();
            return true;
        }

        public void RemoveSearchData(string instanceId)
        {
            FSLogger.Debug("Start instanceId: " + instanceId);
            var item = searchDataList.Find(data => data.instanceId.Equals(instanceId));
            // An unknown instanceId leaves both the list and the file unchanged.
            if (item == null)
            {
                FSLogger.Error("Cannot iind intance");
                return;
            }
            searchDataList.Remove(item);

            SaveSearchData();
        }

        public void RemoveAllSearchData()
        {
            FSLogger.Debug("Start");
            searchDataList.Clear();
            SaveSearchData();
        }

        /// <summary>
        /// A read failure, such as a missing file, leaves the list empty and is only logged at
        /// debug level.
        /// </summary>
        private void LoadSearchData()
        {
            searchDataList.Clear();
            string dbData = null;
            try
            {
                using (var fileStreamReader = new FSStreamReader(SEARCH_DB_PATH))
                {
                    dbData = fileStreamReader.ReadToEnd();
                }
            }
            catch (Exception e)
            {
                FSLogger.Debug(string.Format("Exception: {0}", e));
                return;
            }

            try
            {
                if (string.IsNullOrEmpty(dbData))
                {
                    FSLogger.Debug("No data");
                    return;
                }
                var cacheDataList = JsonConvert.DeserializeObject<List<SearchData>>(dbData);
                if (cacheDataList == null)
                {
                    FSLogger.Debug("No cache data");
                    return;
                }
                foreach (var data in cacheDataList)
                {
                    // With a null listener, restored entries trigger downloads but no completion
                    // callbacks.
                    RequestDownloadImage(data.poster, null);
                    searchDataList.Add(data);
                }

            }
            catch (Exception e)
            {
                FSLogger.Exception(e);
            }
        }

        private void SaveSearchData()
        {
            FSLogger.Debug("Start");
            try
            {
                using (FSStreamWriter stream = new FSStreamWriter(SEARCH_DB_PATH))
                {
                    FSLogger.Debug("searchDataList.Count: " + searchDataList.Count.ToString());
                    // An empty list writes nothing, which LoadSearchData later treats as no data.
                    if (searchDataList.Count != 0)
                    {
                        string jsonString = JsonConvert.SerializeObject(searchDataList);
                        stream.WriteLine(jsonString);
                    }
                }
            }
            catch (Exception e)
            {
                FSLogger.Exception(e);
            }
        }

        private void RequestDownloadImage(string url, IFSDownloadManagerListener downLoadListner)
        {
            if (url == null)
            {
                FSLogger.Debug("URL is null");
                return;
            }

            FSLogger.Debug("URL: " + url);
            // Only the source URL is filled; the first two FSUrl arguments are left empty.
            FSDownloadManager.FSUrl imageUrl = new FSDownloadManager.FSUrl("", "", url);
            downLoadManager.RequestDownloadImage(imageUrl, downLoadListner);
        }
    }
}
