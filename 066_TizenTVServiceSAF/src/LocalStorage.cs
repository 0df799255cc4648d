/*
 * Keeps string key-value pairs in memory and saves them to one file as a single line of JSON
 * followed by an end marker. Init binds an instance to a file path. The first instance for a path
 * loads the file through ReadCache and registers the resulting dictionary in a static map. Later
 * instances for the same path reuse that same dictionary object instead of reading the file again.
 * SetItem, RemoveItem and Clear change the dictionary and then rewrite the file, while GetItem
 * reads only memory.
 */
using System;
using System.IO;
using System.Collections.Generic;

namespace Tizen.TV.Service.SAF
{
    public class LocalStorage
    {
        /// <summary>
        /// Shared across all instances and keyed by cache path; each value is the live dictionary,
        /// so a change made through one instance is seen by every instance bound to that path.
        /// </summary>
        private static Dictionary<string, Dictionary<string, string>> fileMemCacheMap = new Dictionary<string, Dictionary<string, string>>();
        /// <summary>
        /// Appended after the JSON on write and required at the end of the line on read, so a line
        /// that lacks it is treated as holding no data.
        /// </summary>
        private string validEnd = "SAFEND";
        private Dictionary<string, string> memoryCache = new Dictionary<string, string>();
        private string cachePath;

        public void Init(string path)
        {
            SAFLogger.Log("[LocalStorage]init");
            cachePath = path;
            // A null path skips the map lookup; ReadCache then returns at once, and the instance
            // keeps its own empty dictionary, which WriteCache never saves.
            if(path != null && fileMemCacheMap.ContainsKey(path))
            {
                SAFLogger.Log(path + " has been inited, get the memorycache");
                fileMemCacheMap.TryGetValue(path, out memoryCache);
            }
            else
            {
                SAFLogger.Log(path + " is not init, readcache to init memoryCache");
                ReadCache();
            }
        }

        private void WriteCache()
        {
            if(string.IsNullOrEmpty(cachePath))
            {
                SAFLogger.Log(" cachePath is null, return");
                return;
            }
            try
            {
                FileStream fs = File.Open(cachePath, FileMode.OpenOrCreate);
                StreamWriter sw = new StreamWriter(fs);
                string content = JsonHelper.Convert2Json<Dictionary<string, string>>(memoryCache);
                content += validEnd;
                sw.WriteLine(content);
                sw.Dispose();
            }
            catch(IOException e)
            {
                SAFLogger.Log("WriteCache exception = " + e.Message);
            }

        }

        private void ReadCache()
        {
            if(string.IsNullOrEmpty(cachePath))
            {
                SAFLogger.Log(" cachePath is null, return");
                return;
            }
            try
            {
                if(File.Exists(cachePath))
                {
                    SAFLogger.Log(cachePath + " exists");
                }
                else
                {
                    SAFLogger.Log(cachePath + " not exists");
                }
                // OpenOrCreate creates a missing file empty, so the first read finds no line and
                // clears the cache.
                FileStream fs = File.Open(cachePath, FileMode.OpenOrCreate);
                StreamReader sr = new StreamReader(fs);
                string localJson = sr.ReadLine();
                SAFLogger.Log("localJson 444 : " + localJson);
                if (localJson != null && localJson.Length > 0 && isValidString(localJson))
                {
                    SAFLogger.Log("LocalJson is valid end, remove the valid end string first, this.validEnd.ToCharArray() = " + validEnd.ToCharArray() );
                    // TrimEnd strips any trailing run of the marker's characters rather than the
                    // marker as a unit; a dictionary written as a JSON object ends with '}', so
                    // '{"a":"1"}SAFEND' becomes '{"a":"1"}'.
                    localJson = localJson.TrimEnd(validEnd.ToCharArray());
                    memoryCache = JsonHelper.ParseJson<Dictionary<string, string>>(localJson);
                    SAFLogger.Log("************** Dictionary read start ************");
                    foreach (KeyValuePair<string, string> kvp in memoryCache)
                    {
                        SAFLogger.Log("Key: " + kvp.Key + "; Value: " + kvp.Value);
                    }
                    SAFLogger.Log("************** Dictionary read end **************");
                }
                else
                {
                    SAFLogger.Log("the content json string is null or is not valid");
                    memoryCache.Clear();
                }
                sr.Dispose();
                // Registered even when the file was empty or invalid; an IOException above skips
                // this, so the next Init for the path reads the file again.
                fileMemCacheMap[cachePath] = memoryCache;
            }
            catch(IOException e)
            {
                SAFLogger.Log("ReadCache exception = " + e.Message);
            }
        }

        /// <summary>
        /// Adds or overwrites the value, then rewrites the whole file.
        /// </summary>
        public void SetItem(string key, string value)
        {
            if (memoryCache.ContainsKey(key))
            {
                memoryCache[key] = value;
            }
            else
            {
                memoryCache.Add(key, value);
            }
            WriteCache();
        }

        /// <summary>
        /// A missing key yields an empty string, the same result as a key stored with an empty
        /// value.
        /// </summary>
        public object GetItem(string key)
        {
            if (memoryCache.ContainsKey(key))
            {
                return memoryCache[key];
            }
            else
            {
                return "";
            }
        }

        public void RemoveItem(string key)
        {
            if (memoryCache.ContainsKey(key))
            {
                memoryCache.Remove(key);
                WriteCache();
            }
            else
            {
                return;
            }

        }

        /// <summary>
        /// Empties the shared dictionary itself, so every instance bound to this path sees it
        /// empty.
        /// </summary>
        public void Clear()
        {
            SAFLogger.Log("[LocalStorage]clear all");
            memoryCache.Clear();
            WriteCache();
        }

        private bool isValidString(string content)
        {
            bool isValidEnd = false;
            isValidEnd = content.EndsWith(validEnd);
            SAFLogger.Log("[LocalStorage]is end of '" + validEnd + "' = " + isValidEnd);
            return isValidEnd;
        }

    }
}
