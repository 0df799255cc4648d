/*
 * Keeps an in-memory map from class id to a component's version, package id and path, and stores
 * it as a line-based text file under DB.PATH_DATA. Load fills the map from that file, and Set
 * rebuilds it from a ComponentVersionManager's hashs and then calls Save. CheckVersion compares
 * the installed versions against the map. Each record takes four lines (classId, version,
 * packageId, path) after one header line. Data, Set, Save, CheckVersion and Path lock on dic
 * itself.
 */
using System;
using System.Collections.Generic;
using Tizen.TV.Service.CoBA.Common;

namespace Tizen.TV.Service.CoBA.Core
{
    internal class ComponentManagerCache
    {
        /// <value>Path of Cache</value>
        private readonly string FILENAME_CACHE = "components.cache";

        /// <summary>
        /// One cached record, filled either from four lines of the file or from a ComponentAgent.
        /// </summary>
        public class Object
        {
            public string classId;
            public int version;
            public string packageId;
            public string path;
        }
        //key : classID
        public Dictionary<string, Object> dic = new Dictionary<string, Object>();

        /// <summary>
        /// Returns the record for classId, or null when it is absent.
        /// </summary>
        internal Object Data(string classId)
        {
            lock (dic)
            {
                if (dic.ContainsKey(classId))
                {
                    return dic[classId];
                }
            }
            return null;
        }

        internal void Load()
        {
            try
            {
                using (FSStreamReader fsReader = new FSStreamReader(DB.PATH_DATA + FILENAME_CACHE))
                {
                    // The first line is a header (Save writes "1"); it is read only to skip it,
                    // and its value is not checked.
                    string str = fsReader.ReadLine();
                    while (!fsReader.EndOfStream())
                    {
                        Object obj = new Object();
                        obj.classId = fsReader.ReadLine();
                        obj.version = int.Parse(fsReader.ReadLine());
                        obj.packageId = fsReader.ReadLine();
                        obj.path = fsReader.ReadLine();
                        // Add throws on a repeated classId and int.Parse throws on a non-numeric
                        // version line. Either one lands in the catch, which empties the whole map
                        // instead of keeping a partial load.
                        dic.Add(obj.classId, obj);
                    }
                }
            }
            catch (Exception e)
            {
                FSLogger.Error("Can't read the componentCache, " + DB.PATH_DATA + FILENAME_CACHE + " : " + e.Message);
                dic.Clear();
            }
        }

        internal void Set(ComponentVersionManager cvm)
        {
            using (var checkTime = new CheckTime("Set"))
            {
                lock (dic)
                {
                    // The old map is cleared first, so class ids no longer present in cvm.hashs do
                    // not survive the rebuild.
                    dic.Clear();
                }
                lock (cvm.hashs)
                {
                    foreach (KeyValuePair<string, ComponentAgent> item in cvm.hashs)
                    {
                        Object data = new Object();
                        data.classId = item.Key;
                        data.version = item.Value.version;
                        data.packageId = item.Value.packageId;
                        data.path = item.Value.path;
                        lock (dic)
                        {
                            dic.Add(data.classId, data);
                        }
                    }
                }
                checkTime.Check();
                Save();
            }
        }

        internal void Save()
        {
            Dictionary<string, Object> hash = null;
            lock (dic)
            {
                // Takes a snapshot under the lock so that the file write runs without holding dic.
                hash = new Dictionary<string, Object>(dic);
            }
            try
            {
                using (FSStreamWriter fsWriter = new FSStreamWriter(DB.PATH_DATA + FILENAME_CACHE))
                {
                    fsWriter.WriteLine("1");
                    foreach (var data in hash)
                    {
                        fsWriter.WriteLine(data.Value.classId);
                        fsWriter.WriteLine(data.Value.version.ToString());
                        fsWriter.WriteLine(data.Value.packageId);
                        fsWriter.WriteLine(data.Value.path);
                    }
                }
            }
            catch (Exception e)
            {
                // Write failures are only logged, and the in-memory map stays as it is.
                FSLogger.Error("Can't write the componentCache, " + DB.PATH_DATA + FILENAME_CACHE + " : " + e.Message);
                return;
            }
        }

        /// <summary>
        /// Returns false at the first component in cvm.hashs whose class id is missing from the
        /// cache or whose version differs; a mismatch is logged and then also reported as not
        /// found. Cache entries with no installed counterpart are not checked, and an empty
        /// cvm.hashs yields true. Example: cache {A:2} with installed {A:3} gives false, while
        /// installed {A:2} gives true.
        /// </summary>
        internal bool CheckVersion(ComponentVersionManager cvm)
        {
            Dictionary<string, Object> hash = null;
            lock (dic)
            {
                hash = new Dictionary<string, Object>(dic);
            }
            lock (cvm.hashs)
            {
                foreach (var entry in cvm.hashs)
                {
                    if (hash.ContainsKey(entry.Key))
                    {
                        if (entry.Value.version != hash[entry.Key].version)
                        {
                            FSLogger.Error($"VERSION MISMATCH: Cache:{entry.Key}/{entry.Value.version}, Installed Component:{entry.Key}/{hash[entry.Key].version}");
                        }
                        else
                        {
                            continue;
                        }
                    }
                    FSLogger.Error($"COMP:{entry.Key}/{entry.Value.version} is not founded in Cache");
                    return false;
                }
            }
            FSLogger.Debug("VERSION MATCH");
            return true;
        }

        internal bool IsEmpty()
        {
            bool ret = dic.Count == 0 ? true : false;
            FSLogger.Debug($"IsEmpty:{ret}");
            return ret;
        }

        /// <summary>
        /// Scans records in dictionary order and returns the path of the first one whose packageId
        /// matches, or an empty string when none does.
        /// </summary>
        internal string Path(string packageId)
        {
            lock (dic)
            {
                foreach (var data in dic)
                {
                    if (data.Value.packageId == packageId)
                    {
                        return data.Value.path;
                    }
                }
            }
            return "";
        }
    }
}
