/*
 * Runs one shared file cache for the process. GetInstance configures paths and size limits from a
 * cache mode and size on first use, then builds an LRU strategy. Get, Set and GetUsedSize pass
 * their calls to that strategy. GetPathInfo compares used bytes with the Default limit and, in
 * Service mode, the Temporary limit. It asks the strategy to evict when room runs short and
 * returns the directory and free room a caller should use. SetUserCacheInfo must finish before the
 * strategy is built, because the strategy copies the static limits when it is constructed.
 */
using Tizen.TV.Service.ContentSharing.Common;
using Tizen.TV.Service.CoBA.Common;
using System;
using System.IO;

namespace Tizen.TV.Service.ContentSharing.Cache
{
    internal class CacheManager
    {
        // NOTE: Tizen doesn't support directory name start with "$".
        public static readonly string MetaPrefix = ".";
        /// <summary>
        /// MetaPrefix and MetaPostfix wrap a file's name to form its metadata file name in
        /// CacheStrategy.MetadataFilename, so the leading dot makes those files hidden.
        /// </summary>
        public static readonly string MetaPostfix = ".coss.meta";
        /// <summary>
        /// CacheStrategy.CacheFilename combines CachePrefix with the strategy name and
        /// CachePostfix.
        /// </summary>
        public static readonly string CachePrefix = ".coss.cache";
        public static readonly string CachePostfix = "";

        // Default Cache Path: App -> /opt/usr/home/owner/media/.tlocal/coss
        public static string CacheMetaPath { get; private set; } = PackageInfo.DataPath + "/coss";

        // CoSS -> /opt/usr/share/media/coss
        public static string CachePath { get; private set; } = PackageInfo.ShareDataPath + "/coss";

        // Temporary Cache Path: Global -> CachePath/.coss.cache
        public static string TempCachePath { get; private set; } = PackageInfo.TempShareDataPath + "/coss";

        // Max Cache size: 50MB
        public static long MaxCacheSize { get; private set; } = Size.MB * 50;
        /// <summary>
        /// Fixed limit for the Temporary area; unlike MaxCacheSize, nothing here recalculates it.
        /// </summary>
        public static readonly long MaxTempCacheSize = Size.MB * 10;

        // Max size percentage allowed to use. (1%-50%)
        private static readonly long MaxCachePercentage = 5;

        // Minimum Cache Size: 100KB
        public static readonly long MinCacheSize = Size.KB   * 100;

        /// <summary>
        /// These divisors are used only to format log output.
        /// </summary>
        private static readonly long ByteToMB = Size.MB;
        private static readonly long ByteToKB = Size.KB;

        /// <summary>
        /// The instance is created eagerly, but its strategy stays null until Initialize succeeds,
        /// and every public member checks for that.
        /// </summary>
        private static readonly CacheManager instance = new CacheManager();
        private static object strategyCreationLock = new object();
        private CacheStrategy strategy = null;

        /// <summary>
        /// userCacheMode and userCacheSize are recorded only after SetUserCacheInfo succeeds, and
        /// GetInstance compares them on later calls.
        /// </summary>
        private CacheMode userCacheMode = CacheMode.Share;
        private int userCacheSize = 0;

        private CacheManager()
        {

        }

        /// <summary>
        /// The first call, or any call made while the strategy is still null, configures the cache
        /// with mode and size. Later calls ignore both, unless setUserCacheInfo is true and both
        /// values differ from the stored ones, which throws. The lock keeps two threads from
        /// building two strategies.
        /// </summary>
        public static CacheManager GetInstance(bool setUserCacheInfo = false,
            CacheMode mode = CacheMode.Share, int size = 0)
        {
            lock (strategyCreationLock)
            {
                if (instance.strategy == null)
                    instance.Initialize(mode, size);
                else if (setUserCacheInfo && 
                    instance.userCacheMode != mode &&
                    instance.userCacheSize != size)
                    throw new InvalidOperationException("[CoSS] User Cache Mode & Size are already set!!!");
            }

            return instance;
        }

        private void Initialize(CacheMode mode, int size)
        {
            // SetUserCacheInfo may throw ArgumentException, which passes out of GetInstance. A
            // false return, for None or ShareNone, leaves the strategy null, so the next
            // GetInstance call tries again.
            if (!SetUserCacheInfo(mode, size))
            {
                FSLogger.Error("[CoSS] Cannot set UserCacheInfo --> Skip to create CacheStrategy!");
                return;
            }

            // This step must follow SetUserCacheInfo, because the strategy constructor copies
            // MaxCacheSize at this moment.
            strategy = new LRUCache(CacheMetaPath, true);
        }

        public static void Reset()
        {
            // The temporary area is cleared in every runtime mode. The metadata and main cache
            // directories are cleared only in Service mode. In-memory strategy state is not
            // touched.
            using (new CheckTime("[CoSS] Reset ALL CACHE & DATA"))
            {
                lock (strategyCreationLock)
                {
                    SimpleDirectoryIO.TryToDeleteAllFiles(TempCachePath, SimpleDirectoryIO.FileType.All);
                }

                if (PackageInfo.RuntimeMode != RuntimeMode.Service)
                {
                    FSLogger.Error("[CoSS] Reset() is available only for Service Mode!");
                    return;
                }

                lock (strategyCreationLock)
                {
                    SimpleDirectoryIO.TryToDeleteAllFiles(CacheMetaPath, SimpleDirectoryIO.FileType.All);
                    SimpleDirectoryIO.TryToDeleteAllFiles(CachePath, SimpleDirectoryIO.FileType.All);
                }
            }
        }

        /// <summary>
        /// SetUserCacheInfo calls this after it changes CachePath, so the directory for the chosen
        /// mode exists before DriveInfo reads it.
        /// </summary>
        private void CreateCachePath()
        {
            SimpleDirectoryIO.Create(CacheMetaPath);
            SimpleDirectoryIO.Create(CachePath);
            SimpleDirectoryIO.Create(TempCachePath);
        }

        public bool Get(string key, out string value, string type)
        {
            if (strategy == null)
            {
                FSLogger.Error("[CoSS] No CacheStrategy!");
                value = null;
                return false;
            }

            // The strategy takes type first and key second, the reverse of this method's
            // parameters.
            var cached = strategy.Get(type, key, out value);

            FSLogger.Info($"[CoSS] Cache HIT:[{cached}] - [CT:{type}|CID:{key}|CI:{value}]");

            return cached;
        }

        public bool Set(string key, string value, string type)
        {
            if (strategy == null)
            {
                FSLogger.Error("[CoSS] No CacheStrategy!");
                return false;
            }

            var isSuccess = strategy.Set(type, key, value);

            if (!isSuccess)
                FSLogger.Error("[CoSS] Cannot Set - [CT:" + type + "|CID:" + key + "|CI:" + value + "]");

            return isSuccess;
        }

        public void GetUsedSize(CacheStrategy.NodeType type, out long usedSize)
        {
            if (strategy == null)
            {
                FSLogger.Error("[CoSS] No CacheStrategy!");
                usedSize = 0;
                return;
            }

            usedSize = strategy.CurrentCacheSize[type];
        }

        public static bool GetPathInfo(out string basePath, out long availSize)
        {
            // GetInstance() with default arguments initializes the cache in Share mode with size 0
            // if nothing has done so yet.
            if (GetInstance().strategy == null)
            {
                FSLogger.Error("[CoSS] No CacheStrategy!");
                basePath = null;
                availSize = 0;
                return false;
            }

            bool adjustRequired = false;
            CacheStrategy.NodeType type = CacheStrategy.NodeType.None;
            long tempSize = 0;
            long defaultSize = 0;
            long maxSize = 0;
            long currSize;

            // 1. Default Cache Size Check
            DriveInfo driveInfo = new DriveInfo(CachePath);
            long true_storage_available = driveInfo.TotalFreeSpace;
            GetInstance().GetUsedSize(CacheStrategy.NodeType.Default, out currSize);
            // defaultSize can go negative if the used size is above the limit.
            defaultSize = MaxCacheSize - currSize;

            FSLogger.Info($"[CoSS] Info [Default] [Free:{true_storage_available / ByteToKB}KB|Avail:{defaultSize / ByteToKB}KB|Used:{currSize / ByteToKB}KB|MAX:{MaxCacheSize / ByteToMB}MB]");

            // The Default area needs five times MinCacheSize free (500 KB). For example, with a 50
            // MB limit and 49.8 MB used, only about 200 KB remains, so eviction is flagged.
            if (currSize < MaxCacheSize && defaultSize >= MinCacheSize * 5)
            {
                type = CacheStrategy.NodeType.Default;
            }
            else
            {
                adjustRequired = true;
            }

            // 2. Temporary Cache Size Check (TV CoSS)
            if (PackageInfo.RuntimeMode == RuntimeMode.Service)
            {
                driveInfo = new DriveInfo(TempCachePath);
                true_storage_available = driveInfo.TotalFreeSpace;
                GetInstance().GetUsedSize(CacheStrategy.NodeType.Temporary, out currSize);
                tempSize = MaxTempCacheSize - currSize;

                FSLogger.Info($"[CoSS] Info [Temporary] [Free:{true_storage_available / ByteToKB}KB|Avail:{tempSize / ByteToKB}KB|Used:{currSize / ByteToKB}KB|MAX:{MaxTempCacheSize / ByteToMB}MB]");

                if (type == CacheStrategy.NodeType.None)
                {
                    if (currSize < MaxTempCacheSize && tempSize >= MinCacheSize)
                    {
                        type = CacheStrategy.NodeType.Temporary;
                    }
                    else
                    {
                        adjustRequired = true;
                    }
                }
            }
            else
                type = CacheStrategy.NodeType.Default;

            // Eviction asks both areas to free room toward their thresholds, whichever one fell
            // short.
            if (adjustRequired)
            {
                FSLogger.Info("[CoSS] Need To Evict...");

                // Cache Size Adjust
                GetInstance().strategy.EvictNode(CacheStrategy.NodeType.Default, MinCacheSize * 5);
                GetInstance().strategy.EvictNode(CacheStrategy.NodeType.Temporary, MinCacheSize);
            }

            // Wait until it clean the cache...
            if (type == CacheStrategy.NodeType.None)
            {
                // When neither area qualified, the strategy decides which area to use.
                GetInstance().strategy.GetRecentlyUsedNode(out type);
            }

            // Set BasePath and Size
            if (type == CacheStrategy.NodeType.Default)
            {
                // availSize holds the figures computed before any eviction. Any type other than
                // Default, None included, selects the temporary path.
                basePath = CachePath;
                availSize = defaultSize;
                maxSize = MaxCacheSize;
            }
            else
            {
                basePath = TempCachePath;
                availSize = tempSize;
                maxSize = MaxTempCacheSize;
            }

            FSLogger.Info($"[CoSS] [{type}] - [{availSize / ByteToKB}KB/{maxSize / ByteToMB}MB]");

            return true;
        }

        private static void CalculateMaxCacheSize(int size = 0)
        {
            if (size == 0)
            {
                DriveInfo driveInfo = new DriveInfo(CachePath);
                // With size 0, the limit is 5% of the drive's total size. For example, an
                // 8,000,000,000-byte drive gives 400,000,000 bytes. Multiplying before dividing
                // keeps whole-number precision.
                MaxCacheSize = driveInfo.TotalSize * MaxCachePercentage / 100;
            }
            else
            {
                // A positive size is read as megabytes.
                MaxCacheSize = Size.MB * size;
            }

            FSLogger.Info($"[CoSS] [{size}] -> MaxCacheSize:{MaxCacheSize}");
        }

        public bool SetUserCacheInfo(CacheMode mode, int size)
        {
            // Service mode accepts only Share with size 0, so callers cannot change its location
            // or limit.
            if (PackageInfo.RuntimeMode == RuntimeMode.Service)
            {
                if (mode != CacheMode.Share)
                    throw new ArgumentException($"[CoSS] RuntimeMode.Service doesn't support {mode}!");

                if (size > 0)
                    throw new ArgumentException($"[CoSS] Cannot change CacheSize ({size}) in RuntimeMode.Service!");
            }

            if (size < 0)
                throw new ArgumentException($"[CoSS] Wrong CacheSize: {size}");

            switch (mode)
            {
                case CacheMode.Share:
                    // Outside Service mode, Share uses the shared data path directly, without the
                    // /coss subfolder. CacheMetaPath and TempCachePath are not changed by any
                    // mode.
                    CachePath = (PackageInfo.RuntimeMode != RuntimeMode.Service)
                        ? PackageInfo.ShareDataPath ?? "" : PackageInfo.ShareDataPath + "/coss";
                    break;
                case CacheMode.Private:
                    CachePath = PackageInfo.DataPath ?? "";
                    break;
                // These modes return false before any directory or limit changes, so the strategy
                // is never created.
                case CacheMode.None:
                case CacheMode.ShareNone:
                default:
                    FSLogger.Error($"[CoSS] Doesn't support Cache Management for {mode}");
                    return false;
            }

            CreateCachePath();

            // This must come after CachePath is set, because with size 0 the drive is measured
            // from CachePath.
            CalculateMaxCacheSize(size);

            // The stored values are only updated once setup has succeeded.
            userCacheMode = mode;
            userCacheSize = size;

            FSLogger.Info($"[CoSS] User CacheMode:[{mode}] CacheSize:[{size}]");

            return true;
        }
    }
}
