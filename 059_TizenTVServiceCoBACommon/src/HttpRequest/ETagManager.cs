/*
 * Keeps an on-disk cache of HTTP response bodies, each stored under a caller-chosen cache key
 * along with its ETag. An in-memory dictionary maps each key to its ETag and a use counter. Each
 * body lives in a Deflate-compressed file named after the ETag, or after the key when there is no
 * ETag, and the dictionary is mirrored as JSON in an index file. Initialize rebuilds the
 * dictionary at construction by matching index entries to files on disk. UpdateResponseCache
 * writes bodies, evicts the least-used entry beyond the limit and rewrites the index, while
 * GetETag and GetResponseBody read entries back and count each use.
 */
using System;
using System.Collections.Generic;

using System.IO;
using System.IO.Compression;
using Tizen.Applications;
using Newtonsoft.Json;

namespace Tizen.TV.Service.CoBA.Common.HttpRequest
{
    /// <summary>
    /// The constructor is private, so the instance comes from the Singleton base, and the cache is
    /// rebuilt from disk when that instance is constructed.
    /// </summary>
    internal class ETagManager : Singleton<ETagManager>
    {
        #region ETag Path info
        private const string FOLDER = "ETagCache/";
        private const string PREFIX = ".ETagCache.";
        private const string INDEX = ".ETagCacheIndex";
        /// <summary>
        /// Paths are recomputed from DATA_PATH on each use. A body file is CACHE_PATH followed by
        /// its file name, e.g. the ETag "abc" gives DATA_PATH + "ETagCache/.ETagCache.abc", while
        /// the index sits directly under DATA_PATH, outside the cache folder.
        /// </summary>
        private string CACHE_FOLDER_PATH { get => DATA_PATH + FOLDER; }
        private string CACHE_PATH { get => CACHE_FOLDER_PATH + PREFIX; }
        private string CACHE_INDEX_PATH { get => DATA_PATH + INDEX; }
        #endregion ETag Path info

        /// <summary>
        /// Field initializers run before the constructor body, so this is set before Initialize
        /// builds any path from it.
        /// </summary>
        private string DATA_PATH = global::Tizen.Applications.Application.Current.DirectoryInfo.Data;

        /// <summary>
        /// One index entry, serialized by Json.NET field by field into the index file; an empty
        /// eTag means the body file is named after the key instead.
        /// </summary>
        private class CacheInfo
        {
            public string eTag;
            /// <summary>
            /// Raised on each successful GetETag or GetResponseBody and saved in the index, so
            /// eviction keeps the most-read keys, also across restarts.
            /// </summary>
            public int useCount = 0;
        }

        // cache list
        private Dictionary<string, CacheInfo> cacheList = new Dictionary<string, CacheInfo>();

        // thread lock
        private object cacheLock = new object();
        /// <summary>
        /// Static, unlike cacheLock; it serializes reads and writes of the index file. UpdateIndex
        /// takes it while cacheLock is already held, so code taking both takes cacheLock first.
        /// </summary>
        private static object indexFileLock = new object();

        /// <summary>
        /// The count may reach this value; adding a 51st entry triggers one eviction.
        /// </summary>
        private const int MAX_CACHE = 50;

        private ETagManager()
        {
            Initialize();
        }

        ~ETagManager()
        {
        }

        /// <summary>
        /// Returns true only if the key has a non-empty ETag and its body file exists. An entry
        /// whose file is gone is dropped from memory only; the index file keeps it until the next
        /// UpdateIndex.
        /// </summary>
        public bool GetETag(string cachekey, out string eTag)
        {
            eTag = "";
            lock (cacheLock)
            {
                if (cacheList.ContainsKey(cachekey))
                {
                    eTag = cacheList[cachekey].eTag;
                    // An entry without an ETag still has a body file named after the key, so
                    // GetResponseBody can serve it even though this reports no ETag.
                    if (string.IsNullOrEmpty(eTag))
                    {
                        FSLogger.Info("[" + cachekey + "] Get eTag fail!");
                        return false;
                    }

                    if (File.Exists(CACHE_PATH + eTag))
                    {
                        cacheList[cachekey].useCount++;
                        FSLogger.Info("[" + cachekey + "] Get eTag success --> " + eTag);
                        return true;
                    }
                    else
                    {
                        FSLogger.Info("[" + cachekey + "] Cache file not exist! remove cache key");
                        cacheList.Remove(cachekey);
                    }
                }
            }
            FSLogger.Info("[" + cachekey + "] Get eTag fail!");
            return false;
        }

        /// <summary>
        /// An empty body counts as a miss, the same as a missing or unreadable file. The file is
        /// read without holding cacheLock; only the counter update locks, and it is skipped if the
        /// key was removed meanwhile, e.g. by LoadCache on a missing file.
        /// </summary>
        public bool GetResponseBody(string cacheKey, out string response)
        {
            response = LoadCache(cacheKey);
            if (string.IsNullOrEmpty(response))
            {
                FSLogger.Info("[" + cacheKey + "] Get response body fail!");
                return false;
            }

            FSLogger.Info("[" + cacheKey + "] Get response body success!");

            lock (cacheLock)
            {
                if (cacheList.TryGetValue(cacheKey, out CacheInfo info))
                    info.useCount++;
            }
            return true;
        }

        /// <summary>
        /// Everything runs under cacheLock, so concurrent updates do not interleave file writes.
        /// The nested calls to GetCacheFileName and UpdateIndex take cacheLock again, which a
        /// Monitor lock allows on the same thread.
        /// </summary>
        public void UpdateResponseCache(string cachekey, string eTag, string responseData)
        {
            FSLogger.Debug("[" + cachekey + "]");
            bool needUpdate = false;
            lock (cacheLock)
            {
                if (!cacheList.ContainsKey(cachekey))
                {
                    needUpdate = true;
                    CacheInfo info = new CacheInfo();
                    info.eTag = eTag;
                    cacheList.Add(cachekey, info);
                }
                else if (cacheList[cachekey].eTag != eTag || string.IsNullOrEmpty(eTag))
                {
                    // Reached for a changed ETag or an empty one, so an empty ETag forces a
                    // rewrite on every call; an unchanged non-empty ETag leaves the file and index
                    // untouched.
                    needUpdate = true;
                    cacheList[cachekey].eTag = eTag;
                }

                // Exceeding the number of caches
                if (cacheList.Count > MAX_CACHE)
                {
                    // Picks the entry with the lowest useCount other than the key just updated;
                    // ties go to the first in enumeration order. Example: counts A=3, B=0, C=1
                    // make A the candidate, then B, and the scan stops at B's zero.
                    string minKey = "";
                    int minCount = -1;
                    foreach (KeyValuePair<string, CacheInfo> kvp in cacheList)
                    {
                        if (string.Equals(kvp.Key, cachekey))
                        {
                            // skip current info
                            continue;
                        }
                        if (minCount == -1 || minCount > kvp.Value.useCount)
                        {
                            minKey = kvp.Key;
                            minCount = kvp.Value.useCount;
                        }
                        if (minCount == 0)
                        {
                            // if count is zero, skip rest values
                            break;
                        }
                    }
                    // If no file name resolves or the delete throws, the entry stays and the count
                    // remains above the limit until a later call.
                    if (RemoveCacheFile(minKey))
                        cacheList.Remove(minKey);
                }

                // The index is rewritten only when this call changed the entry.
                if (needUpdate)
                {
                    FSLogger.Info("Update. cachekey: " + cachekey + ", eTag: " + eTag);
                    bool result = SaveCacheFile(cachekey, eTag, responseData);
                    // After a failed write, the entry is kept only if a file under its resolved
                    // name is already on disk; otherwise it is dropped so the getters do not
                    // report a body that was never stored.
                    if (result == false)
                    {
                        FSLogger.Error("Failed to update. cachekey: " + cachekey + ", eTag: " + eTag + " ");
                        if (GetCacheFileName(cachekey, out string fileName) == false
                            || File.Exists(CACHE_PATH + fileName) == false)
                        {
                            cacheList.Remove(cachekey);
                        }
                    }
                    UpdateIndex();
                }
            }
        }

        /// <summary>
        /// The name is the ETag, or the key with '/' replaced by '.' when the ETag is empty; e.g.
        /// key "api/v1/list" with no ETag gives "api.v1.list". A key not in the list, or a name
        /// resolving outside the cache folder, gives false and an empty name.
        /// </summary>
        private bool GetCacheFileName(string cacheKey, out string fileName)
        {
            fileName = "";
            lock (cacheLock)
            {
                if (cacheList.ContainsKey(cacheKey) && cacheList.TryGetValue(cacheKey, out CacheInfo info))
                {
                    fileName = info.eTag;
                    if (string.IsNullOrEmpty(fileName))
                    {
                        fileName = cacheKey.Replace('/', '.');
                    }
                }
            }
            if (!string.IsNullOrEmpty(fileName) && IsInCacheFolder(fileName) == false)
            {
                FSLogger.Error("Invalid cache file name: " + fileName);
                fileName = "";
            }
            FSLogger.Info("fileName: " + fileName);
            return !string.IsNullOrEmpty(fileName);
        }

        /// <summary>
        /// Compares the cache folder's full path, trailing separators trimmed, with the directory
        /// part of the candidate's full path. A name like "a/b" resolves into a directory
        /// ".ETagCache.a", which differs, so it is rejected; path errors also give false.
        /// </summary>
        private bool IsInCacheFolder(string fileName)
        {
            try
            {
                string folder = Path.GetFullPath(CACHE_FOLDER_PATH).TrimEnd(Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar);
                string directory = Path.GetDirectoryName(Path.GetFullPath(CACHE_PATH + fileName));
                return string.Equals(folder, directory, StringComparison.Ordinal);
            }
            catch (Exception e)
            {
                FSLogger.Error(e);
                return false;
            }
        }

        /// <summary>
        /// Returns true once File.Delete returns, which also happens when the file is already
        /// absent; the caller then drops the entry.
        /// </summary>
        private bool RemoveCacheFile(string cacheKey)
        {
            try
            {
                bool success = GetCacheFileName(cacheKey, out string fileName);
                if (success)
                {
                    FSLogger.Info("Delete " + CACHE_PATH + fileName);
                    File.Delete(CACHE_PATH + fileName);
                    return true;
                }
            }
            catch (Exception e)
            {
                FSLogger.Error(e);
            }
            return false;
        }

        #region File IO

        /// <summary>
        /// Save response as a file
        /// </summary>
        /// <param name="cacheKey">Cache key</param>
        /// <param name="eTag">value of ETag in response header</param>
        /// <param name="responseData">response data</param>
        /// <returns>Whether caching the response succeeded</returns>
        private bool SaveCacheFile(string cacheKey, string eTag, string responseData)
        {
            FSLogger.Debug("SaveCacheFile");
            try
            {
                bool success = GetCacheFileName(cacheKey, out string fileName);
                if (success)
                {
                    FSLogger.Info("CacheFile : " + CACHE_PATH + fileName);
                    // FileMode.Create truncates any earlier body under the same name. The using
                    // blocks dispose innermost first, so the writer flushes into the Deflate
                    // stream, which writes its final block before the file closes; a failure there
                    // is caught and gives false.
                    using (var compressedStream = File.Open(CACHE_PATH + fileName, FileMode.Create, FileAccess.Write, FileShare.None))
                    using (var compressionStream = new DeflateStream(compressedStream, CompressionMode.Compress))
                    using (var writeStream = new StreamWriter(compressionStream))
                    {
                        writeStream.Write(responseData);
                    }

                    return true;
                }
            }
            catch (Exception e)
            {
                FSLogger.Error(e);
            }
            return false;
        }

        /// <summary>
        /// Get cached response
        /// </summary>
        /// <param name="cacheKey">Cache key</param>
        /// <returns>Returns cached response data. If cache file not exist or an exception occurs, returns an empty string.</returns>
        private string LoadCache(string cacheKey)
        {
            FSLogger.Debug("LoadCache");
            string cacheData = "";
            try
            {
                bool success = GetCacheFileName(cacheKey, out string fileName);
                if (success)
                {
                    FSLogger.Info("CacheFile : " + CACHE_PATH + fileName);
                    using (var compressedStream = File.Open(CACHE_PATH + fileName, FileMode.Open, FileAccess.Read, FileShare.Read))
                    using (var compressionStream = new DeflateStream(compressedStream, CompressionMode.Decompress))
                    using (var reader = new StreamReader(compressionStream))
                    {
                        // Decompression mirrors SaveCacheFile. Data that is not valid Deflate
                        // fails here and reaches the general catch, which keeps the entry and
                        // returns an empty string.
                        cacheData = reader.ReadToEnd().ToString();
                    }
                }
            }
            catch (FileNotFoundException e)
            {
                // If the cache file cannot be opened, remove the cache key.
                FSLogger.Error(e);
                // Only the in-memory entry is dropped; the index file still lists the key until
                // UpdateIndex runs again.
                lock (cacheLock)
                {
                    cacheList.Remove(cacheKey);
                }

                FSLogger.Info("[" + cacheKey + "] Cache file not exist! remove cache key");
            }
            catch (Exception e)
            {
                FSLogger.Error(e);
            }
            return cacheData;
        }
        #endregion File IO

        /// <summary>
        /// Initialize list
        /// </summary>
        private void Initialize()
        {
            // Called only from the constructor; errors are logged and leave an empty or partly
            // restored cache.
            FSLogger.Debug("Initialize");
            string[] files = null;
            try
            {
                cacheList.Clear();
                // Check if caching directory exists. If directory doesn't exist, create folder.
                if (Directory.Exists(CACHE_FOLDER_PATH) == false)
                {
                    FSLogger.Debug("CreateDirectory: " + CACHE_FOLDER_PATH);
                    Directory.CreateDirectory(CACHE_FOLDER_PATH);
                }

                // Check if caching file exists
                files = Directory.GetFiles(CACHE_FOLDER_PATH, PREFIX + "*");
                // Without body files no index entry can be restored, so the index paths with
                // suffixes ".1" and ".2" are deleted and the cache starts empty.
                if (files.Length == 0)
                {
                    lock (indexFileLock)
                    {
                        FSLogger.Debug("Delete: " + CACHE_INDEX_PATH);
                        File.Delete(CACHE_INDEX_PATH + ".1");
                        File.Delete(CACHE_INDEX_PATH + ".2");
                    }
                    return;
                }

                // Get caching index. if doesn't exist, remove cache files.
                string list = "";
                Dictionary<string, CacheInfo> newList = new Dictionary<string, CacheInfo>();
                // If this read throws FileNotFoundException, the catch below deletes every body
                // file found above and clears the list.
                lock (indexFileLock)
                {
                    using (var reader = new FSStreamReader(CACHE_INDEX_PATH))
                    {
                        list = reader.ReadToEnd().ToString();
                        newList = JsonConvert.DeserializeObject<Dictionary<string, CacheInfo>>(list);
                    }
                }

                // No cache index
                if (newList == null)
                {
                    // If deserialization yields null, no entry can be matched to a file, so every
                    // body file is deleted.
                    FSLogger.Debug("newList is null");
                    foreach (var file in files)
                        File.Delete(file);

                    return;
                }

                // a cache item is deactivated by default.
                Dictionary<string, bool> deactivated = new Dictionary<string, bool>();
                // Keys are the paths Directory.GetFiles returned, which begin with the folder
                // string passed in, so CACHE_PATH + fileName below yields the same string for a
                // matching file. A true value means an index entry claimed the file.
                for (int i = 0; i < files.Length; i++)
                {
                    deactivated.Add(files[i], false);
                }

                // Activate the cache information from index with the actual cache file information.
                lock (cacheLock)
                {
                    cacheList.Clear();
                    // Index entries whose file is missing are dropped; restored entries keep their
                    // saved useCount.
                    foreach (KeyValuePair<string, CacheInfo> info in newList)
                    {
                        string fileName = string.IsNullOrEmpty(info.Value.eTag) ? info.Key.Replace('/', '.') : info.Value.eTag;
                        FSLogger.Debug("fileName: " + fileName);
                        if (deactivated.TryGetValue(CACHE_PATH + fileName, out bool value))
                        {
                            cacheList.Add(info.Key, info.Value);
                            deactivated[CACHE_PATH + fileName] = true;
                        }
                    }
                }

                // Unclaimed files are deleted, including bodies left under an older ETag for a key
                // whose ETag has since changed.
                foreach (KeyValuePair<string, bool> kvp in deactivated)
                {
                    // remove cache files that have no information
                    if (kvp.Value == false)
                    {
                        FSLogger.Debug("Delete " + kvp.Key);
                        File.Delete(kvp.Key);
                    }
                }
            }
            catch (FileNotFoundException e)
            {
                // index doesn't exist, remove cache files
                FSLogger.Error(e);
                if (files != null)
                {
                    foreach (var file in files)
                        File.Delete(file);
                }
                cacheList.Clear();
            }
            catch (Exception e)
            {
                // Other failures are only logged; cacheList keeps whatever was restored before the
                // failure.
                FSLogger.Error(e);
            }
        }

        /// <summary>
        /// update ETag index info
        /// </summary>
        private void UpdateIndex()
        {
            FSLogger.Debug("UpdateIndex");
            try
            {
                // cacheList to Json
                string json = "";
                lock (cacheLock)
                {
                    // The JSON snapshot is taken under cacheLock and written under indexFileLock.
                    // Write errors are only logged, leaving the index file behind the in-memory
                    // list.
                    json = JsonConvert.SerializeObject(cacheList);
                }
                lock (indexFileLock)
                {
                    using (var writter = new FSStreamWriter(CACHE_INDEX_PATH))
                    {
                        writter.WriteLine(json);
                    }
                }
            }
            catch (Exception e)
            {
                FSLogger.Error(e);
            }
        }
    }
}
