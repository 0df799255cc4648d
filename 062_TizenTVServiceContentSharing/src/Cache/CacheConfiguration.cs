/*
 * Holds shared cache settings: name prefixes and postfixes for meta and cache files, directories
 * built from package paths, and size limits in bytes. CachePath and MaxCacheSize have public
 * setters, so other code can change them at run time, while the rest stay fixed.
 */
using Tizen.TV.Service.ContentSharing.Common;

namespace Tizen.TV.Service.ContentSharing.Cache
{
    internal static class CacheConfiguration
    {
        public static readonly string MetaPrefix = ".";
        public static readonly string MetaPostfix = ".coss.meta";
        public static readonly string CachePrefix = ".coss.cache";
        public static readonly string CachePostfix = "";
        public static string CacheMetaPath { get; private set; } = PackageInfo.DataPath + "/coss";
        public static string CachePath { get; set; } = PackageInfo.ShareDataPath + "/coss";
        public static string TempCachePath { get; private set; } = PackageInfo.TempShareDataPath + "/coss";
        public static long MaxCacheSize { get; set; } = 52428800; /* 50 MBytes */
        public static readonly long MaxTempCacheSize = 10485760; /* 10 MBytes */
        public static readonly long MaxCachePercentage = 5;
        public static readonly long MinCacheSize = 102400; /* 100 KBytes */
        /// <summary>
        /// Equals 1024 * 1024, so dividing a byte count by it gives megabytes, e.g. 52428800 /
        /// 1048576 = 50.
        /// </summary>
        public static readonly long ByteToMB = 1048576;
        public static readonly long ByteToKB = 1024;
    }
}
