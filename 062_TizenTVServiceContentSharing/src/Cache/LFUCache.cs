/*
 * Abstract least-frequently-used base that only tags Strategy as LFU, which changes the generated
 * file names.
 */
using Tizen.TV.Service.CoBA.Common;

namespace Tizen.TV.Service.ContentSharing.Cache
{
    internal abstract class LFUCache : CacheStrategy
    {
        public LFUCache(string cacheMetaPath, bool sameDirectoryForMeta = true) : base(cacheMetaPath, sameDirectoryForMeta)
        {
            FSLogger.Info($"[CoSS] MetaPaht:[{cacheMetaPath}] SameDirectoryForMeta:[{sameDirectoryForMeta}]");

            // This is set after the base constructor, which does not read Strategy.
            Strategy = CacheStrategyType.LFU;
        }

        ~LFUCache()
        {
            FSLogger.Info("[CoSS]");
        }
    }
}
