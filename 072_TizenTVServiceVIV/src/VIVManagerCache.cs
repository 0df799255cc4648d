/*
 * Keeps a JSON file holding the class id, version and package id of each registered view plugin
 * class. The loader uses it to tell whether the loaded components differ from those recorded last
 * time. Load reads the file once into dic, and Set replaces dic from a VIVVersionManager and saves
 * it. CheckVersion compares a manager against dic.
 */
using System;
using System.Collections.Generic;

using Newtonsoft.Json;
using Tizen.TV.Service.CoBA.Common;

namespace Tizen.TV.Service.VIV
{
    /// <summary>
    /// Exist, Version and CheckVersion read dic directly, so Load or Set must run first; only
    /// IsEmpty copes with a null dic.
    /// </summary>
    class VIVManagerCache
    {
        readonly string FILENAME_CACHE = "viv.cache";

        public Dictionary<string, Object> dic = null;

        /// <summary>
        /// One cache entry as serialized to JSON. packageId is null for built-in classes, whose
        /// agents never get one.
        /// </summary>
        public class Object
        {
            public string classId;
            public int version;
            public string packageId;
        }

        /// <summary>
        /// Any read or parse failure, or a file whose JSON is null, leaves dic as an empty
        /// dictionary, which IsEmpty then reports as empty.
        /// </summary>
        internal void Load()
        {
            using( new CheckTime("Load") )
            {
                try
                {
                    using (FSStreamReader strCache = new FSStreamReader(CoBA.Common.DB.PATH_DATA + FILENAME_CACHE))
                    {
                        string str = strCache.ReadToEnd();
                        dic = JsonConvert.DeserializeObject<Dictionary<string, Object>>(str);
                    }
                }
                catch (Exception e)
                {
                    FSLogger.Error("Can't read the exteionCache, " + CoBA.Common.DB.PATH_DATA + FILENAME_CACHE + " : " + e.Message);
                    dic = null;
                }
                if (dic == null)
                {
                    dic = new Dictionary<string, Object>();
                }
            }
        }

        /// <summary>
        /// Replaces dic with a fresh copy of the registry's ids, versions and package ids, and
        /// saves it at once.
        /// </summary>
        internal void Set(VIVVersionManager vvm)
        {
            dic = new Dictionary<string, Object>();
            lock (vvm.hashs)
            {
                foreach (KeyValuePair<string, VIVAgent> item in vvm.hashs)
                {
                    Object obj = new Object();
                    obj.classId = item.Key;
                    obj.version = item.Value.version;
                    obj.packageId = item.Value.packageId;
                    dic.Add(obj.classId, obj);
                }
            }
            Save();
        }

        /// <summary>
        /// Writes the whole dic as a single JSON line. A write failure is only logged, so the
        /// in-memory dic can differ from the file.
        /// </summary>
        internal void Save()
        {
            try
            {
                using (FSStreamWriter strCache = new FSStreamWriter(CoBA.Common.DB.PATH_DATA + FILENAME_CACHE))
                {
                    string str = JsonConvert.SerializeObject(dic);
                    strCache.WriteLine(str);
                }
            }
            catch (Exception e)
            {
                FSLogger.Error("Can't write the exteionCache, " + CoBA.Common.DB.PATH_DATA + FILENAME_CACHE + " : " + e.Message);
            }
        }

        internal bool Exist(string id)
        {
            lock (this)
            {
                return dic.ContainsKey(id);
            }
        }

        /// <summary>
        /// -1 marks an id that is not in the cache.
        /// </summary>
        internal int Version(string id)
        {
            lock (this)
            {
                if (dic.ContainsKey(id) == false)
                {
                    return -1;
                }
                return dic[id].version;
            }
        }

        /// <summary>
        /// Returns true only when every class in vvm has a cache entry with the same version.
        /// Cached ids no longer in vvm are ignored, and an empty vvm gives true. Example: a cache
        /// of {VIVSimple:1} against a vvm of {VIVSimple:1, X:2} returns false at X.
        /// </summary>
        internal bool CheckVersion(VIVVersionManager vvm)
        {
            Dictionary<string, Object> cloneDic = new Dictionary<string, Object>(dic);
            lock (vvm.hashs)
            {
                foreach (KeyValuePair<string, VIVAgent> item in vvm.hashs)
                {
                    if (cloneDic.ContainsKey(item.Key))
                    {
                        if (item.Value.version == cloneDic[item.Key].version)
                        {
                            continue;
                        }
                        else
                        {
                            FSLogger.Error(string.Format("VERSION MISMATCH: Cache:{0}/{1}, Installed Component:{2}/{3}", item.Key, item.Value.version, item.Key, cloneDic[item.Key].version));
                        }
                    }
                    FSLogger.Error(string.Format("COMP:{0}/{1} is not founded in Cache", item.Key, item.Value.version));
                    return false;
                }
            }
            FSLogger.Debug("VERSION MATCH");
            return true;
        }

        internal bool IsEmpty()
        {
            // True for a missing dictionary or one with no entries.
            bool ret = (dic == null || dic?.Count == 0);
            FSLogger.Debug(string.Format("IsEmpty:{0}", ret));
            return ret;
        }

    }
}
