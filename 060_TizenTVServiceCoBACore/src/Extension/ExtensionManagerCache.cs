/*
 * Persists the id, version and package of each registered extension as JSON in a file under
 * DB.PATH_DATA, so a startup can tell whether the installed extensions changed since the last run.
 * Load must run before the other calls read dic. Set snapshots an ExtensionVersionManager and
 * saves it, and CheckVersion compares one against the loaded entries.
 */
using System;
using System.Collections.Generic;
using Newtonsoft.Json;
using Tizen.TV.Service.CoBA.Common;

namespace Tizen.TV.Service.CoBA.Core.Extension
{
    internal class ExtensionManagerCache
    {
        private readonly string FILENAME_CACHE = "extension.cache";

        /// <summary>
        /// Inside this class the name Object refers to this record, not System.Object; its public
        /// fields are what Newtonsoft writes, e.g.
        /// {"A":{"classId":"A","version":2,"packageId":"p"}}.
        /// </summary>
        public class Object
        {
            public string classId;
            public int version;
            public string packageId;
        }

        public Dictionary<string, Object> dic = null;

        internal void Load()
        {
            try
            {
                using (FSStreamReader oFS = new FSStreamReader(DB.PATH_DATA + FILENAME_CACHE))
                {
                    var content = oFS.ReadToEnd();
                    // A missing or unreadable file, bad JSON or the literal null all end with an
                    // empty dictionary, so dic is non-null after Load.
                    dic = JsonConvert.DeserializeObject<Dictionary<string, Object>>(content);
                }
            }
            catch (Exception e)
            {
                FSLogger.Error ("Can't read the exteionCache, " + DB.PATH_DATA + FILENAME_CACHE + " : " + e.Message);
                dic = null;
            }

            if (dic == null)
            {
                dic = new Dictionary<string, Object>();
            }
        }

        internal void Set(ExtensionVersionManager evm)
        {
            // The old entries are dropped rather than merged, so the file mirrors exactly the
            // current registry.
            dic = new Dictionary<string, Object>();

            lock (evm.hashs)
            {
                foreach (var data in evm.hashs)
                {
                    Object obj = new Object();
                    obj.classId = data.Key;
                    obj.version = data.Value.version;
                    obj.packageId = data.Value.packageId;
                    dic.Add(obj.classId, obj);
                }
            }

            // Write failures are only logged, which leaves dic updated in memory but the file
            // unchanged.
            Save();
        }

        internal void Save()
        {
            try
            {
                using (FSStreamWriter oFS = new FSStreamWriter(DB.PATH_DATA + FILENAME_CACHE))
                {
                    var content = JsonConvert.SerializeObject(dic);
                    oFS.WriteLine(content);
                }
            }
            catch (Exception e)
            {
                FSLogger.Error ("Can't write the exteionCache, " + DB.PATH_DATA + FILENAME_CACHE + " : " + e.Message);
            }
        }

        internal bool Exist(string id)
        {
            lock (this)
            {
                return dic.ContainsKey(id);
            }
        }

        internal int Version(string id)
        {
            lock (this)
            {
                if (dic.ContainsKey(id) == false)
                {
                    // -1 marks an id absent from the cache.
                    return -1;
                }
                return dic[id].version;
            }
        }

        internal bool CheckVersion(ExtensionVersionManager evm)
        {
            // Only ids present in evm are checked, so a cached id that is no longer installed
            // doesn't count: cache {A:2} against evm {A:2} matches, while evm {A:3} or {A:2,B:1}
            // returns false at the first differing entry.
            Dictionary<string, Object> dicLocal = new Dictionary<string, Object>(dic);

            lock (evm.hashs)
            {
                foreach (var data in evm.hashs)
                {
                    if (dicLocal.ContainsKey(data.Key) == true)
                    {
                        if (data.Value.version == dicLocal[data.Key].version)
                        {
                            continue;
                        }

                        FSLogger.Error(string.Format("VERSION MISMATCH: Cache:{0}/{1}, Installed Component:{2}/{3}", data.Key, data.Value.version, data.Key, dicLocal[data.Key].version));
                    }

                    FSLogger.Error(string.Format("COMP:{0}/{1} is not founded in Cache", data.Key, data.Value.version));
                    return false;
                }
            }

            FSLogger.Debug("VERSION MATCH");
            return true;
        }

        internal bool IsEmpty()
        {
            // Also true before Load has run, when dic is still null.
            var on = dic == null || dic.Count == 0;
            FSLogger.Debug (string.Format ("IsEmpty:{0}", on));
            return on;
        }
    }
}
