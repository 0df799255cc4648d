/*
 * Holds the state and file-naming rules shared by cache strategies. It keeps per-area hit, miss,
 * current-size and limit figures for the Default and Temporary areas. Subclasses implement lookup,
 * storage, eviction and area choice. The limits are copied from CacheManager's static values in
 * the constructor, so later changes there are not seen unless UpdateMaxCacheSize runs again.
 */
using Tizen.TV.Service.CoBA.Common;
using System;
using System.Collections.Generic;
using System.IO;

namespace Tizen.TV.Service.ContentSharing.Cache
{
    internal abstract class CacheStrategy
    {
        public enum NodeType
        {
            None,
            Default,
            Temporary,
        }

        /// <summary>
        /// The Hit, Miss, limit and current-size dictionaries are seeded only with Default and
        /// Temporary keys, so indexing them with None fails.
        /// </summary>
        public Dictionary<NodeType, ulong> Hit { get; protected set; } = new Dictionary<NodeType, ulong> { { NodeType.Default, 0 }, { NodeType.Temporary, 0 } };

        public Dictionary<NodeType, ulong> Miss { get; protected set; } = new Dictionary<NodeType, ulong> { { NodeType.Default, 0 }, { NodeType.Temporary, 0 } };

        public enum CacheStrategyType
        {
            None,
            LRU,
            LFU,
        }

        /// <summary>
        /// This stays None until a subclass sets it. The file names below include it, so it must be
        /// set before they are built.
        /// </summary>
        public CacheStrategyType Strategy { get; protected set; } = CacheStrategyType.None;

        [Flags]
        protected enum PrintMode
        {
            None = 0,
            Summary = 1 << 0,
            Node = 1 << 1,
            AllNodes = 1 << 2,
            LRUList = 1 << 3,
            /// <summary>
            /// All combines every flag above.
            /// </summary>
            All = Summary | Node | AllNodes | LRUList,
        }

        public Dictionary<NodeType, long> MaxCacheSize { get; private set; } = new Dictionary<NodeType, long> { { NodeType.Default, 0 }, { NodeType.Temporary, 0 } };

        public Dictionary<NodeType, long> CurrentCacheSize { get; protected set; } = new Dictionary<NodeType, long> { { NodeType.Default, 0 }, { NodeType.Temporary, 0 } };

        public string CacheMetaPath { get; private set; } = null;
        protected bool UseSameDirectory { get; private set; } = true;

        protected CacheStrategy(string cacheMetaPath, bool sameDirectoryForMeta)
        {
            CacheMetaPath = cacheMetaPath;
            UseSameDirectory = sameDirectoryForMeta;
            UpdateMaxCacheSize();
        }

        /// <summary>
        /// This copies the current CacheManager limits, so it must run after CacheManager has
        /// calculated MaxCacheSize.
        /// </summary>
        protected void UpdateMaxCacheSize()
        {
            MaxCacheSize[NodeType.Default] = CacheManager.MaxCacheSize;
            MaxCacheSize[NodeType.Temporary] = CacheManager.MaxTempCacheSize;

            foreach (var item in MaxCacheSize)
            {
                FSLogger.Info($"[CoSS] Max Cache Size - [{item.Key}|{item.Value / Size.KB / Size.KB}MB]");
            }
        }

        protected string MetadataFilename(string filename)
        {
            FileInfo fileInfo = new FileInfo(filename);
            // For example, with UseSameDirectory set, "/a/b/img.jpg" and Strategy LRU give
            // "/a/b/.img.jpg.LRU.coss.meta".
            var path = UseSameDirectory ? fileInfo.DirectoryName : CacheMetaPath;

            return Path.GetFullPath(path + "/" + CacheManager.MetaPrefix + fileInfo.Name + "." + Strategy.ToString() + CacheManager.MetaPostfix);
        }

        protected string CacheFilename
        {
            get
            {
                // For example, with CacheMetaPath "/m" and Strategy LRU, this gives
                // "/m/.coss.cache.LRU".
                return Path.GetFullPath(CacheMetaPath + "/" + CacheManager.CachePrefix + "." + Strategy.ToString() + CacheManager.CachePostfix);
            }
        }

        protected string MetadataBasePath
        {
            get
            {
                // With UseSameDirectory set, metadata sits beside the cached files under
                // CacheManager.CachePath.
                return Path.GetFullPath(UseSameDirectory ? CacheManager.CachePath : CacheMetaPath);
            }
        }

        public abstract bool Get(string type, string key, out string value);

        public abstract bool Set(string type, string key, string value);

        public abstract void EvictNode(NodeType type, long evictSize);

        public abstract void GetRecentlyUsedNode(out NodeType type);
    }
}
