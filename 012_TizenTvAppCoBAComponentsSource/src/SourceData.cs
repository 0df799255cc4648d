/*
 * Keeps a persisted map from source item keys to class IDs, plus a flag derived from the service
 * provider setting, behind a lazily created single instance. The first read of SourceCache loads
 * the map from a JSON file under the data root. Every assignment to SourceCache sorts the map by
 * Globals.orderingRefTable and writes it back, so ReplaceSourceCacheItem edits the backing
 * dictionary and then assigns it to persist the change. The constructor subscribes to the service
 * provider setting and applies its current value at once; OnChange applies later values, and the
 * finalizer unsubscribes.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Runtime.CompilerServices;
namespace Tizen.Tv.App.CoBA.Components.Source
{
    using Newtonsoft.Json;
    using Newtonsoft.Json.Linq;
    using Tizen.TV.Service.CoBA.Common;

    public class SourceData : IConfigStrListener
    {
        private static SourceData instance = null;

        private static readonly string DB_ROOT_PATH = Tizen.TV.Service.CoBA.Common.DB.PATH_DATA;
        private static readonly string SORTED_ITEM_LIST_CACHE_PATH = DB_ROOT_PATH + ".sourceSortedItemListCache";

        internal Dictionary<string, string> SourceCache
        {
            get
            {
                if (this.sourceCache == null)
                {
                    FSLogger.Debug("sourceCache is null, Start LoadSourceCache");
                    this.sourceCache = this.Load();
                    // The field is assigned before PrintItemList runs because PrintItemList reads
                    // SourceCache again; in the other order, it would re-enter this loading branch
                    // without end.
                    this.PrintItemList();
                }

                return this.sourceCache;
            }

            set
            {
                // Sorting comes first, and every assignment then rewrites the file. Save reads the
                // value back through the getter, which by then finds the field set.
                this.sourceCache = this.SortSourceItemList(value);
                this.Save();
            }
        }

        internal static SourceData GetInstance()
        {
            if (instance == null)
            {
                instance = new SourceData();
            }

            return instance;
        }

        internal Dictionary<string, string> MbrChangedList { get; set; } = new Dictionary<string, string>();

        internal bool ComponentIDChanged { get; set; } = false;

        internal bool IsServiceProviderOn { get; set; } = true;

        private Dictionary<string, string> sourceCache = null;

        /// <summary>
        /// The constructor is private, so instances come only from GetInstance. The current value
        /// is read right after registering, so IsServiceProviderOn reflects the setting before any
        /// change notification arrives.
        /// </summary>
        private SourceData()
        {
            FSConfigAdapter.GetInstance().RegisterConfigStrChanged(FSConfigAdapter.StrKey.SERVICE_PROVIDER_INFO, this);
            FSConfigAdapter.GetInstance().GetConfigStr(FSConfigAdapter.StrKey.SERVICE_PROVIDER_INFO, out string serviceProviderInfo);
            this.UpdateServiceProvider(serviceProviderInfo);
        }

        ~SourceData()
        {
            FSConfigAdapter.GetInstance().UnregisterConfigStrChanged(FSConfigAdapter.StrKey.SERVICE_PROVIDER_INFO, this);
        }

        /// <summary>
        /// Every path returns a non-null dictionary, and a missing, empty or JSON-null file gives
        /// an empty one. Access-denied failures also delete the file. A missing file is only
        /// logged. Any other error, such as malformed JSON, is logged and the file is left in
        /// place.
        /// </summary>
        private Dictionary<string, string> Load()
        {
            FSLogger.Debug("Load");
            Dictionary<string, string> itemList = new Dictionary<string, string>();

            try
            {
                string strItemList = null;
                using (new CheckTime("CP-B-FILEIO CompSourceLayerCache.Load"))
                {
                    FileInfo fileInfo = new FileInfo(SORTED_ITEM_LIST_CACHE_PATH);
                    using (var fileStream = fileInfo.Open(FileMode.Open))
                    {
                        using (var file = new StreamReader(fileStream))
                        {
                            strItemList = file.ReadToEnd();
                        }
                    }
                }

                if (strItemList?.Length > 0)
                {
                    FSLogger.Info("Cache Data : " + strItemList);
                    var tempItemList = JsonConvert.DeserializeObject<Dictionary<string, string>>(strItemList);
                    if (tempItemList != null)
                    {
                        itemList = tempItemList;
                    }
                }
            }
            catch (global::System.Security.SecurityException e)
            {
                FSLogger.Exception(e);
                this.TryToDelete(SORTED_ITEM_LIST_CACHE_PATH);
            }
            catch (UnauthorizedAccessException e)
            {
                FSLogger.Exception(e);
                this.TryToDelete(SORTED_ITEM_LIST_CACHE_PATH);
            }
            catch (FileNotFoundException e)
            {
                FSLogger.Info("MESSAGE:" + e.Message);
            }
            catch (Exception e)
            {
                FSLogger.Error("Exception : " + e.Message);
            }

            return itemList;
        }

        private void Save()
        {
            FSLogger.Debug("Save");
            try
            {
                FileInfo fileInfo = new FileInfo(SORTED_ITEM_LIST_CACHE_PATH);
                // FileMode.Create truncates an existing file or creates a new one, so the file
                // holds only the current cache. On any failure the file is deleted, so the next
                // Load finds no file and returns an empty dictionary.
                using (var fileStream = fileInfo.Open(FileMode.Create))
                {
                    using (var file = new StreamWriter(fileStream))
                    {
                        string strItemList = JsonConvert.SerializeObject(this.SourceCache);

                        file.Write(strItemList);

                        this.PrintItemList("Save");
                    }
                }
            }
            catch (Exception e)
            {
                FSLogger.Error($"Exception: {e}");
                this.TryToDelete(SORTED_ITEM_LIST_CACHE_PATH);
            }
        }

        private Dictionary<string, string> SortSourceItemList(Dictionary<string, string> itemList)
        {
            FSLogger.Debug("SortSourceItemList");

            foreach (var kv in itemList)
            {
                FSLogger.Info("[B] => " + kv.Key + " | " + kv.Value);
            }

            Dictionary<string, string> sortedItemList = new Dictionary<string, string>();
            try
            {
                // Orders entries by the position of their class ID in Globals.orderingRefTable.
                // IDs not in the table get -1 and come first, and because OrderBy is stable,
                // entries with equal ranks keep their incoming order. For example, an entry whose
                // value is CompSourceComponent.CLASS_ID moves behind one whose value is
                // CompSourceTV.CLASS_ID, which sits at index 1. If anything throws, the input is
                // returned unsorted.
                sortedItemList = itemList.OrderBy(a => Globals.orderingRefTable.IndexOf(a.Value)).ToDictionary(x => x.Key, x => x.Value);
            }
            catch (Exception e)
            {
                FSLogger.Error($"Exception: {e}");
                sortedItemList = itemList;
            }

            foreach (var kv in sortedItemList)
            {
                FSLogger.Info("[A] => " + kv.Key + " | " + kv.Value);
            }

            return sortedItemList;
        }

        private void PrintItemList([CallerMemberName] string memberName = "")
        {
            FSLogger.Info("Caller : " + memberName);
            foreach (var kv in this.SourceCache)
            {
                FSLogger.Info("  [" + kv.Key + "] [" + kv.Value + "]");
            }
        }

        private void TryToDelete(string filepath)
        {
            try
            {
                FSLogger.Info("Try to Delete : [" + filepath + "]");
                FileInfo fileInfo = new FileInfo(filepath);
                fileInfo.Delete();
            }
            catch (Exception e)
            {
                FSLogger.Exception(e);
            }
        }

        /// <summary>
        /// Renames an entry's key by removing oldKey and then adding the new pair only if its key
        /// is absent, so an existing entry under the new key keeps its value. For example, {"A": X}
        /// with oldKey "A" and the pair ("B", X) becomes {"B": X}. The method works on the backing
        /// field directly, so SourceCache must have been read first. The final assignment re-sorts
        /// and saves the map, and ComponentIDChanged records that a key changed.
        /// </summary>
        internal void ReplaceSourceCacheItem(string oldKey, KeyValuePair<string, string> keyValuePair)
        {
            if (this.sourceCache.ContainsKey(oldKey))
            {
                this.sourceCache.Remove(oldKey);
            }

            if (!this.sourceCache.ContainsKey(keyValuePair.Key))
            {
                this.sourceCache.Add(keyValuePair.Key, keyValuePair.Value);
            }

            this.SourceCache = this.sourceCache;
            this.ComponentIDChanged = true;
        }

        public void OnChange(FSConfigAdapter.StrKey key, string changedValue)
        {
            switch (key)
            {
                case FSConfigAdapter.StrKey.SERVICE_PROVIDER_INFO:
                    this.UpdateServiceProvider(changedValue);
                    break;
            }
        }

        /// <summary>
        /// The flag starts on and turns off only when the JSON parses and int_item_enable is 0:
        /// {"int_item_enable":0} gives false, and 1 gives true. Null or empty input skips parsing.
        /// A parse error or a missing key throws inside the try and is caught, which leaves the
        /// flag on.
        /// </summary>
        private void UpdateServiceProvider(string serviceProviderInfo)
        {
            this.IsServiceProviderOn = true;
            if (!string.IsNullOrEmpty(serviceProviderInfo))
            {
                try
                {
                    var obj = JObject.Parse(serviceProviderInfo);

                    if (0 == (int)obj.GetValue("int_item_enable"))
                    {
                        this.IsServiceProviderOn = false;
                    }
                }
                catch (Exception e)
                {
                    FSLogger.Error("parse error - " + e.Message);
                }
            }
        }
    }
}
