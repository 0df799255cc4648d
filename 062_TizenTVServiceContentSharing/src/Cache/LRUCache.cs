/*
 * Keeps an on-disk file cache with least-recently-used eviction. Each key maps to one or more
 * NodeInfo entries, one per cache type, and each entry points to a local file. Recency is tracked
 * per key in LRUList, oldest first, and the byte totals and hit/miss counters are kept per node
 * type. Get and Set hold a lock on the instance. Set records the file's size, writes a metadata
 * file beside it, then evicts the oldest keys' nodes of the same type until enough free room
 * remains. The constructor rebuilds the whole state on a background task from those metadata files
 * and the saved key order.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using Tizen.TV.Service.CoBA.Common;
using Tizen.TV.Service.ContentSharing.Common;

// Using to write comma
#pragma warning disable IDE0055
namespace Tizen.TV.Service.ContentSharing.Cache
{
    internal class LRUCache : CacheStrategy
    {
        /// <summary>
        /// One cached file entry; the same object is written as the per-file metadata by
        /// SaveMetadata and read back by RestoreLRUCache.
        /// </summary>
        public class NodeInfo
        {
            public CacheStrategy.NodeType NodeType { get; set; } = CacheStrategy.NodeType.Default;
            public string CacheType { get; set; } = null;
            public string Key { get; set; } = null;
            private string localPath = null;
            public string LocalPath
            {
                get { return localPath; }
                set
                {
                    // A path beginning with this literal marks the node Temporary; a null value
                    // throws here, because StartsWith is called on it.
                    if (value.StartsWith("temporary path"))
                    {
                        NodeType = CacheStrategy.NodeType.Temporary;
                    }
                    localPath = value;
                }
            }
            public long Size { get; set; } = 0;
            /// <summary>
            /// Defaults to creation time in Unix milliseconds; Get refreshes it on every hit, and
            /// GetRecentlyUsedNode compares it.
            /// </summary>
            public long Timestamp { get; set; } = DateTimeOffset.UtcNow.ToUnixTimeMilliseconds();
        }

        /// <summary>
        /// Key to its nodes; Set replaces an existing node of the same CacheType and
        /// RestoreLRUCache skips duplicates, so each key holds at most one node per type.
        /// </summary>
        private Dictionary<string, List<NodeInfo>> CacheList { get; set; } = new Dictionary<string, List<NodeInfo>>();
        /// <summary>
        /// Each key appears once; the first element is the least recently used and the last the
        /// most recent, kept so by MoveToLast.
        /// </summary>
        private LinkedList<string> LRUList { get; set; } = new LinkedList<string>();

        public LRUCache(string cacheMetaPath, bool sameDirectoryForMeta = true) : base(cacheMetaPath, sameDirectoryForMeta)
        {
            FSLogger.Info($"[CoSS] MetaPath:[{cacheMetaPath}] SameDirectoryForMeta:[{sameDirectoryForMeta}]");
            Strategy = CacheStrategyType.LRU;

            // The directory is created and state restored on the thread pool; RestoreLRUCache
            // takes the same lock as Get and Set while it rebuilds.
            Task.Run(() => {
                _ = SimpleDirectoryIO.Create(CacheMetaPath);
                RestoreLRUCache();
            });
        }

        ~LRUCache()
        {
            FSLogger.Info($"[CoSS]");
        }

        /// <summary>
        /// A hit needs both a node of the given type and its file still on disk; it refreshes the
        /// timestamp and moves the key to the end. On a miss, value is an empty string.
        /// </summary>
        public override bool Get(string type, string key, out string value)
        {
            string localPath = "";
            bool isHit = false;

            lock (this)
            {
                if (CacheList.ContainsKey(key) &&
                    CacheList[key].Any(node => node.CacheType == type))
                {
                    // Cannot be null here because the Any check above matched the same predicate.
                    NodeInfo nodeInfo = CacheList[key].Where(node => node.CacheType == type).FirstOrDefault();
                    localPath = nodeInfo.LocalPath;

                    FileInfo fileInfo = new FileInfo(localPath);
                    if (fileInfo.Exists)
                    {
                        nodeInfo.Timestamp = DateTimeOffset.UtcNow.ToUnixTimeMilliseconds();
                        MoveToLast(key);
                        Hit[nodeInfo.NodeType]++;
                        isHit = true;
                        PrintCurrentCache(PrintMode.Node, key);
                    }
                    else
                    {
                        FSLogger.Error($"[CoSS] Not exist - [{key}|{localPath}]");

                        // Something is wrong, the cache is evicted.
                        EvictNode(key);
                        localPath = "";
                        Miss[nodeInfo.NodeType]++;
                    }
                }
                else
                {
                    // With no node to attribute the miss to, both type counters are incremented.
                    Miss[CacheStrategy.NodeType.Default]++;
                    Miss[CacheStrategy.NodeType.Temporary]++;
                }
            }

            value = localPath;

            FSLogger.Info($"[CoSS] GET:[{(isHit ? "HIT" : "MISS")}|{type}|{key}]-[{value}]");
            return isHit;
        }

        /// <summary>
        /// value must be the path of an existing file; its size is read from disk. On failure the
        /// whole key is evicted and false is returned.
        /// </summary>
        public override bool Set(string type, string key, string value)
        {
            bool status = false;

            FSLogger.Info($"[CoSS] Set: [{type}|{key}|{value}]");

            lock (this)
            {
                // ReCache
                long replaceCacheSize = 0;
                NodeInfo replaceCache = null;
                if (CacheList.ContainsKey(key) &&
                    CacheList[key].Any(node => node.CacheType == type))
                {
                    // The existing same-type node is captured before GetNodeInfo so its size can
                    // be subtracted afterwards.
                    replaceCache = CacheList[key].Where(node => node.CacheType == type).FirstOrDefault();
                    replaceCacheSize = replaceCache.Size;
                }

                status = GetNodeInfo(type, key, value, out NodeInfo nodeInfo);

                if (status)
                {
                    // Remove recache
                    if (replaceCache != null)
                    {
                        CacheList[key].Remove(replaceCache);
                        // When the new node reuses the same path the file was overwritten in
                        // place, so deleting it would remove the new content.
                        if (replaceCache.LocalPath != nodeInfo.LocalPath)
                        {
                            SimpleFileIO.TryToDelete(replaceCache.LocalPath);
                            SimpleFileIO.TryToDelete(MetadataFilename(replaceCache.LocalPath));
                        }
                    }

                    // Update current cache size
                    CurrentCacheSize[replaceCache?.NodeType ?? nodeInfo.NodeType] -= replaceCacheSize;
                    // The old size leaves the old node's type and the new size joins the new type;
                    // for example, replacing a 100-byte Default node with a 300-byte Temporary one
                    // lowers Default by 100 and raises Temporary by 300.
                    CurrentCacheSize[nodeInfo.NodeType] += nodeInfo.Size;

                    // Update cache list and meta data
                    if (!CacheList.ContainsKey(key))
                    {
                        CacheList.Add(key, new List<NodeInfo>{nodeInfo});
                    }
                    else
                    {
                        CacheList[key].Add(nodeInfo);
                    }

                    MoveToLast(key);
                    // Writes the metadata file that RestoreLRUCache later scans to rebuild this
                    // node.
                    SaveMetadata(nodeInfo);
                    PrintCurrentCache(PrintMode.Node, key);

                    // Check limit of cache
                    EvictLRUNode(nodeInfo.NodeType, CacheManager.MinCacheSize);
                }
                else
                {
                    EvictNode(key);
                }
            }

            return status;
        }

        /// <summary>
        /// Public entry point: takes the lock and delegates to the private walk.
        /// </summary>
        public override void EvictNode(NodeType type, long evictSize)
        {
            lock (this)
            {
                EvictLRUNode(type, evictSize);
            }
        }

        /// <summary>
        /// Reports the type of the newest node under the most recently used key, or Default when no
        /// key is cached; with equal timestamps the later node in the list wins because of &gt;=.
        /// </summary>
        public override void GetRecentlyUsedNode(out CacheStrategy.NodeType type)
        {
            lock (this)
            {
                string lastKey = LRUList.LastOrDefault();
                if (string.IsNullOrEmpty(lastKey))
                {
                    type = CacheStrategy.NodeType.Default;
                }
                else
                {
                    // CacheList[lastKey] should be only a node.
                    // but we sort it with timestamp
                    CacheStrategy.NodeType result = CacheStrategy.NodeType.Default;
                    long latest = 0;
                    foreach (NodeInfo node in CacheList[lastKey])
                    {
                        if (node.Timestamp >= latest)
                        {
                            result = node.NodeType;
                            latest = node.Timestamp;
                        }
                    }

                    type = result;
                }
            }
        }

        /// <summary>
        /// LinkedList.Remove(T) removes the first match, so the key ends up exactly once, at the
        /// end.
        /// </summary>
        private void MoveToLast(string key)
        {
            if (LRUList.Contains(key))
            {
                LRUList.Remove(key);
            }
            LRUList.AddLast(key);
        }

        /// <summary>
        /// Returns false when the file does not exist or FileInfo throws on the path; paths under
        /// TempCachePath, or starting with the temporary literal, yield a Temporary node.
        /// </summary>
        private bool GetNodeInfo(string type, string key, string value, out NodeInfo nodeInfo)
        {
            try
            {
                FileInfo fileInfo = new FileInfo(value);
                if (fileInfo.Exists)
                {
                    nodeInfo = new NodeInfo
                    {
                        CacheType = type,
                        Key = key,
                        LocalPath = value,
                        Size = fileInfo.Length
                    };

                    if (nodeInfo.LocalPath.StartsWith(CacheManager.TempCachePath))
                    {
                        nodeInfo.NodeType = NodeType.Temporary;
                    }

                    return true;
                }
            }
            catch (Exception e)
            {
                FSLogger.Error($"[CoSS] Exception: {e}");
            }

            nodeInfo = null;
            return false;
        }

        /// <summary>
        /// Deletes each node's file and metadata and subtracts its size, then removes the key from
        /// both structures and saves the key order; a failure in the first step is logged and the
        /// removal still runs.
        /// </summary>
        private void EvictNode(string key)
        {
            try
            {
                if (CacheList.ContainsKey(key))
                {
                    foreach (NodeInfo node in CacheList[key])
                    {
                        FSLogger.Info($"[CoSS] Evict Node: [{key}]");
                        CurrentCacheSize[node.NodeType] -= node.Size;

                        string localPath = node.LocalPath;
                        string localPathMeta = MetadataFilename(localPath);

                        SimpleFileIO.TryToDelete(localPath);
                        SimpleFileIO.TryToDelete(localPathMeta);
                    }
                }
            }
            catch (Exception e)
            {
                FSLogger.Error($"[CoSS] Exception: {e}");
            }

            try
            {
                CacheList.Remove(key);
                LRUList.Remove(key);
            }
            catch (Exception e)
            {
                FSLogger.Error($"[CoSS] Exception: {e}");
            }

            SaveLRUCache();
        }

        /// <summary>
        /// Walks keys from the oldest, removing only nodes of the given type, until MaxCacheSize
        /// minus CurrentCacheSize reaches evictSize. For example, with max 1000, current 950 and
        /// evictSize 100, free room is 50; removing an 80-byte node raises it to 130 and the loop
        /// stops.
        /// </summary>
        private void EvictLRUNode(CacheStrategy.NodeType type, long evictSize)
        {
            string lastKey = LRUList.First();
            int index = 0;
            while (MaxCacheSize[type] - CurrentCacheSize[type] < evictSize)
            {
                try
                {
                    FSLogger.Info($"[CoSS] Evict Node: [{lastKey}]");

                    foreach (NodeInfo node in CacheList[lastKey].Where(node => node.NodeType == type))
                    {
                        CurrentCacheSize[type] -= node.Size;

                        string localPath = node.LocalPath;
                        string localPathMeta = MetadataFilename(localPath);

                        SimpleFileIO.TryToDelete(localPath);
                        SimpleFileIO.TryToDelete(localPathMeta);
                    }
                    CacheList[lastKey].RemoveAll(node => node.NodeType == type);
                }
                catch (Exception e)
                {
                    FSLogger.Error($"[CoSS] Exception: {e}");
                }

                try
                {
                    // An emptied key is removed, so the next key slides into the same index; a key
                    // that still holds other types is kept and skipped by advancing the index.
                    if (CacheList[lastKey].Count == 0)
                    {
                        CacheList.Remove(lastKey);
                        LRUList.Remove(lastKey);
                    }
                    else
                    {
                        ++index;
                    }
                    // Stops once every key has been visited, even if the room target is still not
                    // met.
                    if (index >= LRUList.Count)
                    {
                        break;
                    }
                    lastKey = LRUList.ElementAt(index);
                }
                catch (Exception e)
                {
                    FSLogger.Error($"[CoSS] Exception: {e}");
                }
            }

            SaveLRUCache();
        }

        private void SaveMetadata(NodeInfo nodeInfo)
        {
            string localPathMeta = MetadataFilename(nodeInfo.LocalPath);
            // Stores the node under the metadata name derived from its file path.
            _ = SimpleFileIO.Write(localPathMeta, nodeInfo);
        }

        private void SaveLRUCache()
        {
            // Persists the current key order to CacheFilename.
            _ = SimpleFileIO.Write(CacheFilename, LRUList);
        }

        private void RestoreLRUCache()
        {
            // If enter this function, CoSSManager is updated.
            // We must reconstruct cache related objects.
            using (new CheckTime("[CoSS] LRUCache.RestoreLRUCache"))
            {
                lock (this)
                {
                    string cacheMetaPath = MetadataBasePath;
                    // Scans every subdirectory of MetadataBasePath for files ending in
                    // MetaPostfix.
                    string[] cacheMetaFiles = Directory.GetFiles(cacheMetaPath, $"*{CacheManager.MetaPostfix}", SearchOption.AllDirectories);

                    foreach (string cacheMetaFile in cacheMetaFiles)
                    {
                        if (SimpleFileIO.Read(cacheMetaFile, out NodeInfo nodeInfo))
                        {
                            try
                            {
                                FileInfo fileInfo = new FileInfo(nodeInfo.LocalPath);
                                // A metadata file repeating a key and type already restored is
                                // skipped, so the first one read wins.
                                if (CacheList.ContainsKey(nodeInfo.Key) &&
                                    CacheList[nodeInfo.Key].Any(node => node.CacheType == nodeInfo.CacheType))
                                {
                                    continue;
                                }
                                if (fileInfo.Exists)
                                {
                                    if (!CacheList.ContainsKey(nodeInfo.Key))
                                    {
                                        CacheList.Add(nodeInfo.Key, new List<NodeInfo>());
                                    }

                                    // A fresh node is built so Size comes from the file on disk
                                    // and not from the metadata, while the saved Timestamp is
                                    // kept.
                                    CacheList[nodeInfo.Key].Add(new NodeInfo
                                    {
                                        CacheType = nodeInfo.CacheType,
                                        Key = nodeInfo.Key,
                                        LocalPath = nodeInfo.LocalPath,
                                        Size = fileInfo.Length,
                                        Timestamp = nodeInfo.Timestamp
                                    });

                                    // Every restored size is added to the Default total, whatever
                                    // the node's type.
                                    CurrentCacheSize[CacheStrategy.NodeType.Default] += fileInfo.Length;
                                }
                                else
                                {
                                    FSLogger.Error($"[CoSS] Non-exist: [{fileInfo.Name}|{nodeInfo.LocalPath}]");
                                }
                            }
                            catch (Exception e)
                            {
                                FSLogger.Error($"[CoSS] Exception: {e}");
                            }
                        }
                    }

                    try
                    {
                        if (CacheList.Count > 0)
                        {
                            List<string> keylist = CacheList.Keys.ToList();

                            // Successfully read lru cache meta
                            if (SimpleFileIO.Read(CacheFilename, out LinkedList<string> lruCache))
                            {
                                // Restored keys missing from the saved order go first, as least
                                // recent, followed by the saved keys in their saved order. For
                                // example, restored {a,b,c} with saved [c,a,x] gives [b,c,a]; x is
                                // dropped because it has no node.
                                IEnumerable<string> preservedKeys = keylist.Except(lruCache);
                                IEnumerable<string> choppedKeys = keylist.Except(preservedKeys);
                                List<string> enqueueKeys = choppedKeys.OrderBy(key => lruCache.ToList().IndexOf(key)).ToList();
                                IEnumerable<string> finalKeys = preservedKeys.Concat(enqueueKeys);
                                LRUList = new LinkedList<string>(finalKeys);
                            }
                            else
                            {
                                // Without a readable saved order, the dictionary's key order is
                                // used.
                                LRUList = new LinkedList<string>(keylist);
                            }
                        }
                    }
                    catch (Exception e)
                    {
                        FSLogger.Error($"[CoSS] Exception: {e}");
                        // On failure the key order is cleared, while the restored nodes stay in
                        // CacheList.
                        LRUList = new LinkedList<string>();
                    }

                    PrintCurrentCache();
                }
            }
        }

        /// <summary>
        /// With AllNodes set, the single-key branch is skipped; Node mode reads CacheList[cid], so
        /// the key must be present, as it is at both call sites in Get and Set.
        /// </summary>
        private void PrintCurrentCache(PrintMode mode = PrintMode.All, string cid = null)
        {
            if (mode.HasFlag(PrintMode.Summary))
            {
                foreach (CacheStrategy.NodeType nodeType in Enum.GetValues(typeof(CacheStrategy.NodeType)))
                {
                    int nodeCount = 0;
                    foreach (var entry in CacheList)
                    {
                        // Counts the nodes of this type across all keys for the summary line.
                        nodeCount += CacheList[entry.Key].Where(node => node.NodeType == nodeType).Count();
                    }
                    FSLogger.Info($"[CoSS] [{nodeType}] Summary - Size:[{CurrentCacheSize[nodeType]}/{MaxCacheSize[nodeType]}] HIT:[{Hit[nodeType]}] MISS:[{Miss[nodeType]}] Count:[{nodeCount}]");
                }

                FSLogger.Info($"[CoSS] Total Cache Count: [{CacheList.Count}]");
            }

            if (mode.HasFlag(PrintMode.AllNodes))
            {
                FSLogger.Info($"[CoSS] Print Current Cache >>>>");
                foreach (var entry in CacheList)
                {
                    foreach (NodeInfo nodeInfo in CacheList[entry.Key])
                    {
                        PrintNode(nodeInfo);
                    }
                }
            }
            else if (mode.HasFlag(PrintMode.Node))
            {
                // only node data
                foreach (NodeInfo nodeInfo in CacheList[cid])
                {
                    PrintNode(nodeInfo);
                }
            }

            if (mode.HasFlag(PrintMode.LRUList))
            {
                FSLogger.Info($"[CoSS] Print Current LRU List >>>");
                foreach (string key in LRUList)
                {
                    FSLogger.Info($"[CoSS]  - [{key}]");
                }
            }
        }

        private void PrintNode(NodeInfo info)
        {
            // Logs one line per node with type, cache type, key, path, size and timestamp.
            FSLogger.Info($"[CoSS]  NodeInfo: [{info.NodeType}|{info.CacheType}]-[{info.Key}|{info.LocalPath}|{info.Size}|{info.Timestamp}]");
        }
    }
}
