/*
 * Keeps a true/false flag per instance ID in memory and persists it as JSON in the file
 * DB.PATH_DATA + ".listofremovedbyuser". The private constructor loads the file once.
 * CheckRemovedByUser reads the map, and UpdateCache inserts or overwrites one entry and then
 * rewrites the whole file.
 */
using Tizen.TV.Service.CoBA.Common;
using System;
using System.Collections.Generic;

namespace Tizen.TV.Service.CoBA.Core
{
    internal class RemovedByUserCache : Singleton<RemovedByUserCache>
    {
        private const string LIST_OF_REMOVED_BY_USER = ".listofremovedbyuser";
        Dictionary<string, bool> removedList;

        private RemovedByUserCache()
        {
            LoadRemovedListFile();
        }

        /// <summary>
        /// Returns false both for an unknown ID and when no dictionary is loaded, so absence reads
        /// as not removed.
        /// </summary>
        public bool CheckRemovedByUser(string instanceID)
        {
            if (removedList == null)
            {
                FSLogger.Info("removedList is null");
                return false;
            }
            else if (!removedList.ContainsKey(instanceID))
            {
                FSLogger.Info("" + instanceID + " is not contained ");
                return false;
            }

            FSLogger.Info($"{instanceID} --> {removedList[instanceID]}");
            return removedList[instanceID];
        }

        public bool UpdateCache(string instanceID, bool changedValue)
        {
            FSLogger.Debug(string.Format("instanceID {0}, changedValue {1}", instanceID, changedValue));

            // Inserts or overwrites, so a repeated ID keeps only its latest value.
            if (removedList.ContainsKey(instanceID))
            {
                removedList[instanceID] = changedValue;
            }
            else
            {
                removedList.Add(instanceID, changedValue);
            }

            SaveRemovedListFile();

            // Returns true even when saving failed, because SaveRemovedListFile catches and logs
            // its own errors; the in-memory value stays updated either way.
            return true;
        }

        private void LoadRemovedListFile()
        {
            try
            {
                Dictionary<string, bool> _removedList = null;
                using (var fileStream = new FSStreamReader(DB.PATH_DATA + LIST_OF_REMOVED_BY_USER))
                {
                    string fileData = fileStream.ReadToEnd();
                    _removedList = Newtonsoft.Json.JsonConvert.DeserializeObject<Dictionary<string, bool>>(fileData);
                }

                // JSON that deserializes to null, such as the literal null, yields an empty
                // dictionary instead of leaving the field null.
                if (_removedList != null)
                {
                    FSLogger.Debug("Load from file");
                    removedList = _removedList;
                }
                else
                {
                    FSLogger.Error("Initialize removedList");
                    removedList = new Dictionary<string, bool>();
                }
            }
            catch (Exception e)
            {
                FSLogger.Error("Can't read .listofremovedbyuser file: " + e.Message);
                // A missing or malformed file also starts from an empty dictionary, so removedList
                // is assigned on every path.
                removedList = new Dictionary<string, bool>();
            }
        }

        private void SaveRemovedListFile()
        {
            try
            {
                using (var fileStream = new FSStreamWriter(DB.PATH_DATA + LIST_OF_REMOVED_BY_USER))
                {
                    fileStream.WriteLine(Newtonsoft.Json.JsonConvert.SerializeObject(removedList));
                }
            }
            catch (Exception e)
            {
                FSLogger.Error("Can't write .listofremovedbyuser file: " + e.Message);
            }
        }

    }
}
