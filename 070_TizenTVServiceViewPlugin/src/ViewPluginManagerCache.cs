/*
 * Keeps a persistent map from plugin class id to version and package id, stored as JSON in the
 * file "vp.cache" under DB.PATH_DATA. Load reads the file and falls back to an empty map on any
 * read or parse error. Set rebuilds the map from a ViewPluginVersionManager's hashs and writes it
 * with Save. CheckVersion reports whether every installed component appears in the cache with the
 * same version. Because dic starts as null, Load or Set must run before Exist, Version or
 * CheckVersion.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Runtime.Serialization.Json;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Tizen.TV.Service.CoBA.Common;

namespace Tizen.TV.Service.ViewPlugin
{
    /// <summary>
    /// Cache of installed view plugin versions, used to compare against the currently registered
    /// components.
    /// </summary>
    internal class ViewPluginManagerCache
    {
        private readonly string FILENAME_CACHE = "vp.cache";

        /// <summary>
        /// Keyed by class id; null until Load or Set assigns it.
        /// </summary>
        public Dictionary<string, Object> dic = null;

        /// <summary>
        /// One cache entry; Json.NET serializes its public fields under these names.
        /// </summary>
        public class Object
        {
            public string classId;
            public int version;
            public string packageId;
        };

        /// <summary>
        /// Load an exteion cache database file from the DB.PATH_DATA
        /// </summary>
        internal void Load()
        {
            using (new CheckTime("Load", "Load", "/home/abuild/rpmbuild/BUILD/csapi-tv-service-viewplugin-0.0.1/Tizen.TV.Service.ViewPlugin/Tizen.TV.Service.ViewPlugin/ViewPluginManagerCache.cs", 22))
            {
                try
                {
                    // Reads the whole file at once; a missing or unreadable file throws and is
                    // handled by the catch below.
                    using (FSStreamReader sr = new FSStreamReader(DB.PATH_DATA + FILENAME_CACHE))
                    {
                        string jsonString = sr.ReadToEnd();
                        // Json.NET returns null for the JSON literal null; the finally block below
                        // replaces that with an empty map.
                        dic = JsonConvert.DeserializeObject<Dictionary<string, Object>>(jsonString);
                    }
                }
                catch (Exception e)
                {
                    FSLogger.Error("Can't read the exteionCache, " + DB.PATH_DATA + FILENAME_CACHE + " : " + e.Message, "Load", "/home/abuild/rpmbuild/BUILD/csapi-tv-service-viewplugin-0.0.1/Tizen.TV.Service.ViewPlugin/Tizen.TV.Service.ViewPlugin/ViewPluginManagerCache.cs", 34);
                    dic = null;
                }
                finally
                {
                    // After Load, dic is never null: an error, an empty result or a null result
                    // all leave an empty dictionary.
                    if (dic == null)
                        dic = new Dictionary<string, Object>();
                }
            }
        }

        /// <summary>
        /// Write an exteion cache data into the DB.PATH_DATA.
        /// </summary>
        internal void Set(ViewPluginVersionManager vvm)
        {
            // The map is replaced, not merged, so entries no longer in hashs drop out. hashs is
            // locked while it is copied, and the file is saved after the lock is released.
            dic = new Dictionary<string, Object>();
            lock (vvm.hashs)
            {
                foreach (KeyValuePair<string, ViewPluginAgent> p in vvm.hashs)
                {
                    Object obj = new Object();
                    obj.classId = p.Key;
                    obj.version = p.Value.version;
                    obj.packageId = p.Value.packageId;
                    dic.Add(obj.classId, obj);
                }
            }
            Save();
        }

        internal void Save()
        {
            try
            {
                using (FSStreamWriter sw = new FSStreamWriter(DB.PATH_DATA + FILENAME_CACHE))
                {
                    // The whole map is written as a single JSON line; write errors are only
                    // logged, and dic stays as it is in memory.
                    string jsonString = JsonConvert.SerializeObject(dic);
                    sw.WriteLine(jsonString);
                }
            }
            catch (Exception e)
            {
                FSLogger.Error("Can't write the exteionCache, " + DB.PATH_DATA + FILENAME_CACHE + " : " + e.Message, "Save", "/home/abuild/rpmbuild/BUILD/csapi-tv-service-viewplugin-0.0.1/Tizen.TV.Service.ViewPlugin/Tizen.TV.Service.ViewPlugin/ViewPluginManagerCache.cs", 75);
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
                // Returns -1 for an id that is not in the cache; otherwise the stored version.
                if (!dic.ContainsKey(id)) return -1;
                return dic[id].version;
            }
        }

        /// <summary>
        /// Works on a copy of dic and returns false at the first installed entry that is missing
        /// from the cache or has a different version. Cache entries with no installed match do not
        /// cause a failure, and an empty hashs returns true. Example: cache {A:2} and installed
        /// {A:2, B:1} gives false because B is absent.
        /// </summary>
        internal bool CheckVersion(ViewPluginVersionManager vvm)
        {
            Dictionary<string, Object> tmp = new Dictionary<string, Object>(dic);
            lock (vvm.hashs)
            {
                foreach (KeyValuePair<string, ViewPluginAgent> p in vvm.hashs)
                {
                    if (tmp.ContainsKey(p.Key))
                    {
                        if (p.Value.version != tmp[p.Key].version)
                        {
                            FSLogger.Error(string.Format("VERSION MISMATCH: Cache:{0}/{1}, Installed Component:{2}/{3}",
                                p.Key,p.Value.version, p.Key, tmp[p.Key].version), "CheckVersion", "/home/abuild/rpmbuild/BUILD/csapi-tv-service-viewplugin-0.0.1/Tizen.TV.Service.ViewPlugin/Tizen.TV.Service.ViewPlugin/ViewPluginManagerCache.cs", 111);
                            return false;
                        }
                        else
                        {
                            continue;
                        }
                    }
                    FSLogger.Error(string.Format("COMP:{0}/{1} is not founded in Cache", p.Key, p.Value.version), "CheckVersion", "/home/abuild/rpmbuild/BUILD/csapi-tv-service-viewplugin-0.0.1/Tizen.TV.Service.ViewPlugin/Tizen.TV.Service.ViewPlugin/ViewPluginManagerCache.cs", 113);
                    return false;
                }
            }
            FSLogger.Debug("VERSION MATCH", "CheckVersion", "/home/abuild/rpmbuild/BUILD/csapi-tv-service-viewplugin-0.0.1/Tizen.TV.Service.ViewPlugin/Tizen.TV.Service.ViewPlugin/ViewPluginManagerCache.cs", 117);
            return true;
        }

        internal bool IsEmpty()
        {
            // A null dic and an empty dic both count as empty.
            bool ret = (dic != null ? dic?.Count : 0) == 0 ? true : false;
            FSLogger.Debug(string.Format("IsEmpty:{0}", ret), "IsEmpty", "/home/abuild/rpmbuild/BUILD/csapi-tv-service-viewplugin-0.0.1/Tizen.TV.Service.ViewPlugin/Tizen.TV.Service.ViewPlugin/ViewPluginManagerCache.cs", 124);
            return ret;
        }
    }
}
