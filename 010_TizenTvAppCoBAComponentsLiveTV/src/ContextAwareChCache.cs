/*
 * Keeps one source's context-aware channel list in memory and in a JSON file under DB.PATH_DATA.
 * The constructor loads the file synchronously. A background thread then calls Sync, which queries
 * ContextAwareManager and keeps only the channels matching this source's extended type. Only when
 * that result differs from the held list does Sync replace it, rewrite the file and let the
 * constructor invoke the callback. The static serviceLock pairs each SetSourceAndModel with its
 * GetChannelList across all instances, while cacheLock guards the Cache reference within one
 * instance.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using Tizen.TV.ContextAware;
using Tizen.TV.Service.CoBA.Common;
using Tizen.TV.Service.CoBA.Core.Manager;

namespace Tizen.Tv.App.CoBA.Components.LiveTV
{
    public class ContextAwareChCache
    {
        /// <summary>
        /// Combined with the source name: SourceType.TV gives the file name
        /// ".contextAwareCache.TV", so each source has its own file.
        /// </summary>
        const string CACHE_FILE_PREFIX = ".contextAwareCache.";

        private SourceType Source = SourceType.Undefined;
        private string CacheFileName = null;
        private object cacheLock = new object();
        /// <summary>
        /// Static, so caches for different sources cannot interleave setting the service's source
        /// and model with reading its channel list.
        /// </summary>
        private static readonly object serviceLock = new object();
        private List<ContextAwareChannel> Cache = null;
        private OnContextAwareCacheUpdated updatedCallback = null;

        /// <summary>
        /// Cache starts as an empty list, so a missing or unreadable file leaves callers an empty
        /// list rather than null. The background sync runs after Load, so the callback fires only
        /// when the service's list differs from what the file held, and it is invoked on that
        /// background thread, not the caller's.
        /// </summary>
        public ContextAwareChCache(SourceType source, OnContextAwareCacheUpdated callback)
        {
            Cache = new List<ContextAwareChannel>();
            Source = source;
            CacheFileName = CACHE_FILE_PREFIX + source.ToString();

            updatedCallback = callback;

            Load();

            var thread = new Thread(() => {
                bool isUpdated = Sync();
                if (isUpdated == true)
                {
                    updatedCallback(Source, Cache);
                }
            });
            thread.Start();
        }

        public List<ContextAwareChannel> GetChannelList()
        {
            return Cache;
        }

        /// <summary>
        /// Returns true only when a fresh list was obtained and differs from the held one. A failed
        /// query (null) returns false and keeps the old list. An empty but valid reply still counts
        /// as fresh, so it can replace a non-empty cache.
        /// </summary>
        public bool Sync()
        {
            FSLogger.Debug(string.Format("Sync ContextAware cache {0} - BEGIN", Source));

            ContextAwareSrcType srcType;
            ContextAwareSrcExtType extSrcType;
            GetContextAwareSourceType(Source, out srcType, out extSrcType);

            List<ContextAwareChannel> freshCache = GetContextAwareChannels(srcType, extSrcType, ContextAwareModelType.ALL);
            if (freshCache == null)
            {
                FSLogger.Debug(string.Format("Sync ContextAware cache {0} - FAILED", Source));
                return false;
            }

            bool isCacheUpdated = IsCacheUpdated(freshCache);
            if (isCacheUpdated == true)
            {
                FSLogger.Debug(string.Format("Cache is updated {0}", Source));

                // Save runs only after the swap, so the file reflects the list just accepted; a
                // failed write is only logged and the in-memory list still changes.
                Cache = freshCache;
                Save();
                Dump();
            }

            FSLogger.Debug(string.Format("Sync ContextAware cache {0}/{1} - DONE", Source, isCacheUpdated));
            return isCacheUpdated;
        }

        /// <summary>
        /// Any exception, including one from a missing file, is caught and logged, leaving Cache as
        /// it was. A file whose content deserializes to null yields an empty list.
        /// </summary>
        private void Load()
        {
            try
            {
                FSLogger.Debug(string.Format("ContextAwareCache.Load - Begin ({0})", Source));
                List<ContextAwareChannel> fileCache = null;
                using (var fileReader = new FSStreamReader(DB.PATH_DATA + CacheFileName))
                {
                    string jsonString = fileReader.ReadToEnd();
                    fileCache = LiveTVUtil.DeserializeJson<List<ContextAwareChannel>>(jsonString);
                }

                if (fileCache == null)
                {
                    fileCache = new List<ContextAwareChannel>();
                }

                lock (cacheLock)
                {
                    Cache = fileCache;
                }
                Dump();
            }
            catch (Exception e)
            {
                FSLogger.Error("Can't read context aware ch cache file. Exception:" + e.Message);
            }
        }

        private void Save()
        {
            try
            {
                FSLogger.Debug(string.Format("ContextAwareCache.Save - Begin ({0})", Source));

                // The whole list is serialized under cacheLock and written as a single JSON line,
                // which Load reads back with ReadToEnd.
                using (var fileWriter = new FSStreamWriter(DB.PATH_DATA + CacheFileName))
                {
                    lock (cacheLock)
                    {
                        fileWriter.WriteLine(Newtonsoft.Json.JsonConvert.SerializeObject(Cache));
                    }
                }
                FSLogger.Debug("ContextAwareCache.Save - Done");
            }
            catch (Exception e)
            {
                FSLogger.Error("Can't save context aware chcache file. Exception" + e.Message);
            }
        }

        /// <summary>
        /// Logs every entry, but only in develop mode; otherwise it returns at once.
        /// </summary>
        private void Dump()
        {
            if (false == FSSystemProperty.IsDevelopMode)
            {
                return;
            }

            if (Cache == null)
            {
                FSLogger.Debug("Cache is null");
                return;
            }

            List<ContextAwareChannel> dumpingCache = new List<ContextAwareChannel>();
            lock (cacheLock)
            {
                dumpingCache = Cache;
            }
            FSLogger.Info(string.Format("ContextAware Cache ({0}) : Entries ({1})", Source, dumpingCache.Count));
            foreach (var ch in dumpingCache)
            {
                FSLogger.Debug(string.Format("-     [{0}-{1}] {2}", ch.ChMajor, ch.ChMinor, ch.ChName) +
                    string.Format(" (IsDigital : {0}, ServiceID : {1}", ch.IsDigital, ch.ServiceID) +
                    ", Source : " + ch.Source +
                    ", SrcType : " + ch.SrcType + ")");
            }
        }

        /// <summary>
        /// Returns null only when an exception is thrown, which Sync treats as failure. A null
        /// reply, a null Status or a Status of "Error" each give an empty list instead. Channels
        /// with major 0 are dropped, and each remaining channel is kept only if its Source text
        /// maps to the requested extended type.
        /// </summary>
        private List<ContextAwareChannel> GetContextAwareChannels(ContextAwareSrcType srcType, ContextAwareSrcExtType extSrcType, ContextAwareModelType modelType)
        {
            FSLogger.Info(string.Format("Try to get Channel List [{0} - {1} - {2})", srcType, extSrcType, modelType));

            List<ContextAwareChannel> contextAwareChannelList = new List<ContextAwareChannel>();
            try
            {
                int channelCount = 0;
                string jsonData = null;

                // Held across both calls so another cache cannot change the selected source and
                // model before this one reads its list.
                lock (serviceLock)
                {
                    ContextAwareManager.SetSourceAndModel(srcType, modelType);
                    ContextAwareManager.GetChannelList(out jsonData, ref channelCount);
                }

                FSLogger.Info(jsonData);
                FSLogger.Debug("- [Channel Count] : " + channelCount);
                // Null JSON values are skipped, leaving those members at their defaults.
                Newtonsoft.Json.JsonSerializerSettings jsonSettings = new Newtonsoft.Json.JsonSerializerSettings()
                {
                    NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore
                };
                ContextAwareResult contextAwareResult = Newtonsoft.Json.JsonConvert.DeserializeObject<ContextAwareResult>(jsonData, jsonSettings);
                if (contextAwareResult == null)
                {
                    return contextAwareChannelList;
                }
                if (contextAwareResult.Status == null)
                {
                    FSLogger.Error("contextAwareResult.Status is null");
                    return contextAwareChannelList;
                }
                FSLogger.Debug("- [Model] : " + contextAwareResult.Model);
                FSLogger.Debug("- [Status] : " + contextAwareResult.Status);
                if (contextAwareResult.ChList != null
                    && (contextAwareResult.Status.Equals("Error") == false))
                {
                    foreach (ContextAwareChannel ch in contextAwareResult.ChList)
                    {
                        if (ch.ChMajor == 0)
                        {
                            FSLogger.Info("Invalid Major! " + Newtonsoft.Json.JsonConvert.SerializeObject(ch));
                            continue;
                        }

                        // Example: a CABLE request keeps a channel whose Source is "cable" and
                        // drops one whose Source is "Air". Unrecognised text maps to AIR, so such
                        // channels survive only in an AIR request.
                        ContextAwareSrcExtType sourceExtType = GetSourceExtType(ch.Source);
                        FSLogger.Debug(string.Format("[{0} / {1}] {2} == {3} ? {4}", ch.ServiceID, ch.Source, sourceExtType, extSrcType, sourceExtType == extSrcType));
                        if (sourceExtType == extSrcType)
                        {
                            contextAwareChannelList.Add(ch);
                        }
                    }
                }
                return contextAwareChannelList;
            }
            catch (Exception e)
            {
                // Both branches return null, so Sync reports failure; an InvalidOperationException
                // is only logged at debug level.
                if (e is InvalidOperationException)
                {
                    FSLogger.Debug("FAILED to get Channel List.");
                }
                else
                {
                    FSLogger.Exception(e);
                }
                return null;
            }
        }

        /// <summary>
        /// Maps a SourceType to the service's source and extended type. TV uses the current antenna
        /// mode, falling back to CABLE for an unknown mode. Sources other than TV and HDMI1 to
        /// HDMI6 become OTHER with CABLE.
        /// </summary>
        static public void GetContextAwareSourceType(SourceType source, out ContextAwareSrcType caSrcType, out ContextAwareSrcExtType caExtSrcType)
        {
            switch (source)
            {
                case SourceType.TV:
                    caSrcType = ContextAwareSrcType.DTV;

                    var tvOutput = TVServiceManager.GetInstance().GetAntennaMode();

                    switch (tvOutput)
                    {
                        case Tizen.TV.Broadcast.TVService.Types.AntennaMode.ANTENNA_TYPE_AIR:
                            caExtSrcType = ContextAwareSrcExtType.AIR;
                            break;
                        case Tizen.TV.Broadcast.TVService.Types.AntennaMode.ANTENNA_TYPE_CABLE:
                            caExtSrcType = ContextAwareSrcExtType.CABLE;
                            break;
                        case Tizen.TV.Broadcast.TVService.Types.AntennaMode.ANTENNA_TYPE_SAT:
                            caExtSrcType = ContextAwareSrcExtType.SATELLITE;
                            break;
                        default:
                            caExtSrcType = ContextAwareSrcExtType.CABLE;
                            break;
                    }
                    break;

                case SourceType.HDMI1:
                case SourceType.HDMI2:
                case SourceType.HDMI3:
                case SourceType.HDMI4:
                    caSrcType = ContextAwareSrcType.HDMI;
                    // Relies on HDMI1 to HDMI4 being consecutive and in the same order in both
                    // enums. HDMI3 is two steps past HDMI1, so it yields
                    // ContextAwareSrcExtType.HDMI1 plus two, which is HDMI3.
                    caExtSrcType = ContextAwareSrcExtType.HDMI1 + ((int)source - (int)SourceType.HDMI1);
                    break;
                case SourceType.HDMI5:
                    caSrcType = ContextAwareSrcType.HDMI;
                    caExtSrcType = ContextAwareSrcExtType.HDMI5;
                    break;
                case SourceType.HDMI6:
                    caSrcType = ContextAwareSrcType.HDMI;
                    caExtSrcType = ContextAwareSrcExtType.HDMI6;
                    break;
                default:
                    caSrcType = ContextAwareSrcType.OTHER;
                    caExtSrcType = ContextAwareSrcExtType.CABLE;
                    break;
            }
        }

        /// <summary>
        /// Case-insensitive: "hdmi2" and "HDMI2" both map to HDMI2. Any unrecognised text maps to
        /// AIR, and a null argument throws from ToUpperInvariant.
        /// </summary>
        static public ContextAwareSrcExtType GetSourceExtType(string sourceExt)
        {
            var source = sourceExt.ToUpperInvariant();

            switch (source)
            {
                case "AIR":
                    return ContextAwareSrcExtType.AIR;
                case "CABLE":
                    return ContextAwareSrcExtType.CABLE;
                case "SATELLITE":
                    return ContextAwareSrcExtType.SATELLITE;
                case "HDMI1":
                    return ContextAwareSrcExtType.HDMI1;
                case "HDMI2":
                    return ContextAwareSrcExtType.HDMI2;
                case "HDMI3":
                    return ContextAwareSrcExtType.HDMI3;
                case "HDMI4":
                    return ContextAwareSrcExtType.HDMI4;
                case "HDMI5":
                    return ContextAwareSrcExtType.HDMI5;
                case "HDMI6":
                    return ContextAwareSrcExtType.HDMI6;
                default:
                    return ContextAwareSrcExtType.AIR;
            }
        }

        /// <summary>
        /// A null held list, or any difference in length, counts as changed without serializing.
        /// Equal lengths fall back to comparing full JSON strings, so the same channels in a new
        /// order also count as a change. For example, 3 held and 3 fresh entries in identical order
        /// give false.
        /// </summary>
        private bool IsCacheUpdated(List<ContextAwareChannel> freshCache) {
            lock (cacheLock)
            {
                if (Cache == null || Cache.Count != freshCache.Count)
                {
                    return true;
                }

                using (new CheckTime("Compare context aware channel list cache"))
                {
                    string cacheStr = Newtonsoft.Json.JsonConvert.SerializeObject(Cache);
                    string freshCacheStr = Newtonsoft.Json.JsonConvert.SerializeObject(freshCache);

                    return cacheStr != freshCacheStr;
                }
            }
        }
    }
}
