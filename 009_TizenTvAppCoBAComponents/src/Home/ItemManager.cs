/*
 * Keeps the Home screen's map from section ids to item ids, built from a server JSON response and
 * cached in a line-based file. LoadFile fills the map from the cache. ParseJson replaces the map
 * with fresh data and rewrites the cache only when the content differs. LoadItems hands out
 * section ids or one section's item ids. All of them share the itemList field, so LoadItems sees
 * whatever the latest LoadFile or successful ParseJson left, and errors in each method are logged
 * rather than thrown.
 */
using System;
using System.Collections.Generic;
using Newtonsoft.Json.Linq;
using Newtonsoft.Json;
using Tizen.TV.Service.CoBA.Common;

namespace Tizen.Tv.App.CoBA.Components.Home
{
    /** ItemManager class is to parse given json and handle task about cache.
     */
    internal class ItemManager : Singleton<ItemManager>
    {
        internal enum ItemType
        {
            Section,
            Tile,
        }

        /// <summary>
        /// Cache file read by LoadFile and overwritten by SaveItems.
        /// </summary>
        internal static readonly string HOME_DB_PATH = DB.PATH_DATA + ".homeCache";

        /// <summary>
        /// Written as the first cache line; a cache whose first line differs is ignored and the map
        /// stays empty.
        /// </summary>
        private readonly string JSON_VERSION = "json_version:2019_09_26";

        // Collect the section/item information
        // Key : sectionId, Value : itemId
        private Dictionary<string, List<string>> itemList = null;


        /// <summary>
        /// Starts with an empty map so LoadItems works before any load or parse.
        /// </summary>
        private ItemManager()
        {
            itemList = new Dictionary<string, List<string>>();
        }

        /**
         * @brief Load cache of the Home data
         */
        internal void LoadFile()
        {
            // Cleared first, so a missing, outdated or unreadable cache leaves an empty map; a
            // read that fails midway keeps the sections read before the failure.
            itemList.Clear();

            try
            {
                // Home Cache to DB
                if (!FSFile.Exists(HOME_DB_PATH))
                {
                    return;
                }

                // Cache layout is one value per line: version, section count, then for each
                // section its id, item count and item ids. For example, {A:[x,y], B:null} is
                // stored as version, 2, A, 2, x, y, B, 0.
                using (FSStreamReader reader = new FSStreamReader(HOME_DB_PATH))
                {
                    // version check
                    string dbVersion = reader.ReadLine();
                    if (dbVersion != JSON_VERSION)
                    {
                        FSLogger.Debug("version changed from " + dbVersion + " to " + JSON_VERSION);
                        return;
                    }

                    // A missing or non-numeric count throws and is caught below, as does a
                    // duplicate section id passed to Add.
                    int sectionCount = int.Parse(reader.ReadLine());

                    for (int i = 0; i < sectionCount; ++i)
                    {
                        List<string> items = new List<string>();

                        string sectionId = reader.ReadLine();
                        int itemCount = int.Parse(reader.ReadLine());
                        FSLogger.Debug("sectionId: " + sectionId);
                        // A zero count is stored as null, so a section saved with an empty list
                        // reads back as null, the same as a section that had no ITEMS.
                        if (itemCount == 0)
                        {
                            itemList.Add(sectionId, null);
                        }
                        else
                        {
                            for (int j = 0; j < itemCount; ++j)
                            {
                                string itemID = reader.ReadLine();
                                FSLogger.Debug("item: " + itemID);
                                items.Add(itemID);
                            }
                            itemList.Add(sectionId, items);
                        }
                    }
                }
            }
            catch (Exception e)
            {
                FSLogger.Debug(string.Format("Exception : {0}", e));
            }
        }

        internal void SaveItems(Dictionary<string, List<string>> dic)
        {
            try
            {
                // Overwrites the whole cache file in the layout LoadFile reads.
                using (FSStreamWriter writer = new FSStreamWriter(HOME_DB_PATH))
                {
                    writer.WriteLine(JSON_VERSION);

                    int count = dic.Count;
                    writer.WriteLine(count.ToString());
                    FSLogger.Debug(count.ToString() ?? "");

                    foreach (KeyValuePair<string, List<string>> pair in dic)
                    {
                        writer.WriteLine(pair.Key);
                        FSLogger.Debug(pair.Key ?? "");
                        int countItem = 0;

                        // Null item lists are written with a count of 0, the same as empty lists.
                        if (pair.Value != null)
                        {
                            countItem = pair.Value.Count;
                            writer.WriteLine(countItem.ToString());
                            FSLogger.Debug(countItem.ToString() ?? "");

                            foreach (string v in pair.Value)
                            {
                                writer.WriteLine(v);
                                FSLogger.Debug(v ?? "");
                            }
                        }
                        else
                        {
                            writer.WriteLine(countItem.ToString());
                            FSLogger.Debug(countItem.ToString() ?? "");
                        }
                    }
                }
            }
            catch (Exception e)
            {
                FSLogger.Debug(string.Format("Exception :{0}", e));
            }
        }

        /// <summary>
        /// Section returns every section id in a new list. Tile returns the stored list for ID,
        /// which is null for a section held without items. A null or unknown ID, or any other type,
        /// gives null.
        /// </summary>
        internal void LoadItems(out List<string> list, ItemType type, string ID = null)
        {
            FSLogger.Debug(string.Format("type : {0}, instanceID : {1}", type, ID));
            try
            {
                list = new List<string>();
                switch (type)
                {
                    case ItemType.Section:  // for caching update
                        foreach (KeyValuePair<string, List<string>> pair in itemList)
                        {
                            list.Add(pair.Key);
                        }
                        break;
                    case ItemType.Tile:
                        if (ID == null || !itemList.ContainsKey(ID))
                        {
                            FSLogger.Debug("Invalid ID");
                            list = null;
                            return;
                        }
                        // The caller receives the map's own list, not a copy, so changing it
                        // changes itemList.
                        list = itemList[ID];
                        break;
                    default:
                        list = null;
                        break;
                }
            }
            catch (Exception e)
            {
                FSLogger.Debug(string.Format("Exception : {0}", e));
                list = null;
            }
        }

        /// <summary>
        /// Returns true only when the response parsed, differs from the current map and was stored.
        /// Empty input, a missing rsp.HOME_PREVIEW.SECTIONS path, a parse error or unchanged
        /// content all return false and keep the old map.
        /// </summary>
        internal bool ParseJson(string ret)
        {
            FSLogger.Error("ret: " + ret);
            try
            {
                if (string.IsNullOrEmpty(ret))
                {
                    FSLogger.Debug("Home server returned null/empty string");
                    return false;
                }

                JObject all = JObject.Parse(ret);

                // Main Data Format checks
                if (all["rsp"] == null || all["rsp"]["HOME_PREVIEW"] == null || all["rsp"]["HOME_PREVIEW"]["SECTIONS"] == null)
                {
                    FSLogger.Debug("Json format error");
                    return false;
                }

                // SECTION INFO
                JArray sectionArray = JArray.Parse(all["rsp"]["HOME_PREVIEW"]["SECTIONS"].ToString());
                Dictionary<string, List<string>> newItemList = new Dictionary<string, List<string>>();

                // A section or item without COBA_ID, or a repeated section id, throws inside this
                // loop. The whole parse is then abandoned with false and itemList is left
                // unchanged.
                foreach (JObject section in sectionArray)
                {
                    string sectionId = section["COBA_ID"].ToString();

                    JToken itemToken = section["ITEMS"];

                    FSLogger.Debug("sectionId : " + sectionId);
                    // A section with an ITEMS key gets a list, which is empty for []; a section
                    // without ITEMS maps to null.
                    if (itemToken != null)
                    {
                        JArray itemArray = JArray.Parse(section["ITEMS"].ToString());
                        List<string> itemIds = new List<string>();

                        foreach (JObject item in itemArray)
                        {
                            string itemId = item["COBA_ID"].ToString();
                            itemIds.Add(itemId);

                            FSLogger.Debug("itemId : " + itemId);
                        }

                        newItemList.Add(sectionId, itemIds);
                    }
                    else
                    {
                        // for loaded data CP Contents
                        newItemList.Add(sectionId, null);
                    }
                }
                // The count test is a cheap early check; equality then rests on serialised text,
                // so the same ids in a different order count as a change.
                if (newItemList.Count == itemList.Count && ItemsEqualityComparer(newItemList, itemList))
                {
                    FSLogger.Debug("items are same");
                    return false;
                }
                // Replaced before saving; SaveItems catches its own errors, so true is returned
                // even if the cache write fails.
                itemList = newItemList;
                SaveItems(itemList);
            }
            catch (JsonReaderException)
            {
                FSLogger.Error("Json parse error");
                return false;
            }
            catch (Exception e)
            {
                FSLogger.Exception(e);
                return false;
            }

            return true;
        }

        /// <summary>
        /// Serialises both maps to JSON text and compares the strings, so entry order, item order
        /// and null versus empty lists all affect the result.
        /// </summary>
        private bool ItemsEqualityComparer(Dictionary<string, List<string>> x, Dictionary<string, List<string>> y)
        {
            string jsonStringX = JsonConvert.SerializeObject(x);
            string jsonStringY = JsonConvert.SerializeObject(y);

            return jsonStringX == jsonStringY;
        }
    }
}
