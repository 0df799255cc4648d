/*
 * Keeps an in-memory table of live channels, keyed by a string, that is rebuilt from the
 * Hybridcast live and service-finder APIs and saved as JSON in a data file. The constructor starts
 * a thread that first loads the saved file, then waits two minutes and asks for a sync. Sync
 * builds a complete new table on a background thread, swaps it in with one reference assignment,
 * fires the update callback and writes the file. Readers copy the Cache reference once per call,
 * so each call works on a single consistent table. SyncLock keeps SyncCache from starting a second
 * sync thread while one is recorded as running.
 */
using System;
using System.Collections.Generic;
using System.Threading;

using Newtonsoft.Json;

using Tizen.TV.Service.CoBA.Core.Manager;
using Tizen.TV.Service.CoBA.Common;
using Tizen.TV.Broadcast.TVService;
using Tizen.TV.Broadcast.TVService.Types;
using Tizen.TV.Broadcast.Hybridcast;
using Tizen.TV.Broadcast.Hybridcast.Live;
using Tizen.TV.Broadcast.Hybridcast.Types;

namespace Tizen.Tv.App.CoBA.Components.LiveTV
{
    public class SLiveCacheLive
    {
        // Constants.
        private const string SLIVE_LIVE_CACHE_FILE = ".sliveLiveChannelCache";
        /// <summary>
        /// 2 * 60 * 1000 = 120000 ms between loading the file and the first sync.
        /// </summary>
        private const int CACHE_SYNC_AFTER_COLDBOOT = 2 * 60 * 1000; // 2 minutes for coldboot.

        // Members.
        private SLiveChannelCache Cache = null;
        /// <summary>
        /// Non-null while a sync thread is recorded as running; the thread clears it when it
        /// finishes.
        /// </summary>
        private Thread CacheSyncThread = null;
        private readonly object SyncLock = new object();

        public delegate void DelegateSLiveCacheUpdated(HybridcastEvent ev);
        /// <summary>
        /// Invoked on the worker thread after a successful Load and after a successful Sync, before
        /// the file is saved.
        /// </summary>
        private DelegateSLiveCacheUpdated CacheUpdateCallback = null;

        #region // Public APIs //

        /// <summary>
        /// Returns at once; loading and the first sync happen on a new thread, which is left as a
        /// foreground thread, unlike the sync thread.
        /// </summary>
        public SLiveCacheLive(DelegateSLiveCacheUpdated callback)
        {
            CacheUpdateCallback = callback;
            Cache = new SLiveChannelCache();

            // Attempt to load cached file or sync.
            var thread = new Thread(InitCacheThreadFunc);
            thread.Start();
        }

        /// <summary>
        /// Returns null when the requested source differs from the one the table was built for,
        /// otherwise a fresh list of keys, which is empty for an empty table.
        /// </summary>
        public List<string> GetChannelList(SourceType source)
        {
            // Taken once so a concurrent swap in Sync cannot make the source check and the key
            // loop read two different tables.
            var temp = Cache;

            if (source != temp.MSOSource)
            {
                return null;
            }

            var list = new List<string>();
            foreach (var key in temp.Entry.Keys)
            {
                list.Add(key);
            }

            return list;
        }

        /// <summary>
        /// Returns null both for a source mismatch and for an unknown key, logging the miss.
        /// </summary>
        public SLiveChannelInfo Get(SourceType source, string key)
        {
            var temp = Cache;

            if (source == temp.MSOSource && temp.Entry.ContainsKey(key))
            {
                return temp.Entry[key];
            }

            FSLogger.Debug($"{source}.{key} is NOT FOUND.");
            return null;
        }

        /// <summary>
        /// Call this API to synchoronize cache.
        /// </summary>
        public void SyncCache()
        {
            // The check and the start must happen together, or two callers could each see null and
            // start two threads.
            lock (SyncLock)
            {
                if (CacheSyncThread == null)
                {
                    CacheSyncThread = new Thread(SyncCacheThreadFunc);
                    CacheSyncThread.IsBackground = true;
                    CacheSyncThread.Start();
                }
                else
                {
                    FSLogger.Debug("CacheSyncThread is currently running.");
                }
            }
        }

        #endregion // Public APIs //

        #region // Internal Functions //

        private void SyncCacheThreadFunc()
        {
            FSLogger.Debug("Starting thread to sync Live Cache.");
            Sync();
            // Runs after every exit from Sync, including its early return and caught exceptions,
            // so a later SyncCache can start again.
            CacheSyncThread = null;
        }

        private void InitCacheThreadFunc()
        {
            FSLogger.Debug("Starting thread to initialize Live Cache.");
            // Loading first gives callers the saved channels during the wait before the API is
            // queried.
            Load();

            // Wait until HybridCast initialized.
            Thread.Sleep(CACHE_SYNC_AFTER_COLDBOOT);
            // Goes through SyncCache so this sync and any externally requested one do not run at
            // the same time.
            SyncCache();
        }

        //- Triggered by "SyncCacheThreadFunc" only.
        private void Sync()
        {
            using (new CheckTime("SLiveCacheLive.Sync"))
            {
                try
                {
                    FSLogger.Debug("Trying to build Live Channel Cache from SLIVE-PROVIDER.");

                    // Initialize a new temporary cache data.
                    var newCache = new SLiveChannelCache();

                    var apiLive = HybridcastAPIFactory.GetLiveAPI();
                    var apiServ = HybridcastAPIFactory.GetServiceFinderAPI();
                    // Only the live API is required; without the service-finder API, TV-source
                    // channels get no key and are skipped.
                    if (apiLive == null)
                    {
                        FSLogger.Error("Error!!! Failed to get Live API.");
                        return;
                    }

                    newCache.MSOSource = SLiveUtil.GetMSOSource();
                    FSLogger.Info($"Live Channel Cache [Current MSO Source]: {newCache.MSOSource}");

                    // Pass 0 reads featured channels, pass 1 tunable ones; because duplicate keys
                    // are ignored, a channel seen in pass 0 keeps its pass-0 data.
                    for (int j = 0; j < 2; j++)
                    {
                        List<LiveChannelAttribute> chList = null;
                        if (j == 0)
                        {
                            apiLive.GetFeaturedChannels(LiveContentActivity.OTHER, out chList);
                        }
                        else
                        {
                            apiLive.GetTunableChannelList(LiveContentActivity.OTHER, out chList);
                        }
                        FSLogger.Info($"Live Channel Count: Iteration #{j}, {chList?.Count}");

                        if (chList != null)
                        {
                            foreach (var attr in chList)
                            {
                                int major = attr.Major;
                                int minor = attr.Minor;
                                string sid = null;

                                // For the TV source the key is the service ID taken from the
                                // service data; other sources use "major-minor".
                                if (newCache.MSOSource == SourceType.TV) // To get major number from SID case
                                {
                                    if (apiServ != null)
                                    {
                                        try
                                        {
                                            ulong serviceId;
                                            apiServ.GetServiceIDByLiveChannel(LiveContentActivity.OTHER, attr, out serviceId);
                                            FSLogger.Info(string.Format("GetServiceIDByLiveChannel IN [{0}], out [{1}]", attr.ChannelName, serviceId));

                                            // The service ID is looked up as its decimal string;
                                            // when no data comes back, major and minor keep the
                                            // attribute values but the key stays null.
                                            ServiceData serviceData = Singleton<TVServiceManager>.GetInstance().GetServiceData(serviceId.ToString());
                                            if (serviceData != null)
                                            {
                                                major = serviceData.GetMajor();
                                                minor = serviceData.GetMinor();
                                                sid = serviceData.GetServiceId().ToString();
                                            }
                                            else
                                            {
                                                FSLogger.Error("Invalid serviceID " + attr.ChannelName);
                                            }
                                        }
                                        catch (Exception)
                                        {
                                            // Any exception in the lookup leaves the key null, so
                                            // the channel is skipped below.
                                            FSLogger.Error("Can't find serviceID by program source ID " + attr.ProgramSourceID);
                                        }
                                    }
                                }
                                else
                                {
                                    // -1 marks a missing major number, so it is parsed from
                                    // ChannelNumber instead; "7" gives 7, while "7-1" fails to
                                    // parse and leaves -1.
                                    if (major == -1) // for getting major from Number Type
                                    {
                                        try
                                        {
                                            major = int.Parse(attr.ChannelNumber);
                                        }
                                        catch (Exception)
                                        {
                                            FSLogger.Warning($"Can't find major number attr.Major {attr.Major}, attr.ChannelNumber '{attr.ChannelNumber}'");
                                        }
                                    }

                                    if (major != -1)
                                    {
                                        // For example major 7 and minor 1 give the key "7-1".
                                        sid = $"{major}-{minor}";
                                    }
                                }

                                FSLogger.Error($"Slive Cache Live Channel Key = {sid} / {major}-{minor}");
                                DumpMsoChInfo(sid, attr);

                                // Channels without a key are logged but kept out of the table.
                                if (sid == null)
                                {
                                    FSLogger.Error("Can't determine channel key.");
                                    continue;
                                }

                                // The first attribute seen for a key wins; later ones are only
                                // logged.
                                if (!newCache.Entry.ContainsKey(sid))
                                {
                                    var ch = new SLiveChannelInfo();
                                    ch.ChannelName = attr.ChannelName;
                                    ch.Major = major;
                                    ch.Minor = minor;
                                    // Replaces the "%02d" placeholder in the icon URL with "89"; a
                                    // null URL stays null.
                                    ch.IconUrl = attr.IconUrl?.Replace("%02d", "89"); // Correct HDMI logo
                                    newCache.Entry.Add(sid, ch);
                                }
                                else
                                {
                                    FSLogger.Debug("channel " + sid + " is already added.");
                                }
                            } // End of foreach.
                        }
                    }

                    // A single reference assignment publishes the finished table to readers.
                    Cache = newCache;
                    FSLogger.Info($"Live Channel Cache [Entry Count]: {Cache.Entry.Count}");
                    foreach (var entry in Cache.Entry)
                    {
                        DumpSLiveChInfo(entry.Key, entry.Value);
                    }

                    // Notify that MS Cache Updated.
                    CacheUpdateCallback?.Invoke(HybridcastEvent.ClassPriveateEventAppsLiveSLiveChannelListUpdated);

                    // Saves only after a complete build; an exception earlier leaves both the old
                    // table and the old file in place.
                    Save();
                }
                catch (Exception e)
                {
                    FSLogger.Exception(e);
                }
            }
        }

        //- Triggered by "InitCacheThreadFunc" only.
        private void Load()
        {
            using (new CheckTime("SLiveCacheLive.Load"))
            {
                try
                {
                    SLiveChannelCache temp = null;
                    // The same path Save writes to.
                    using (var reader = new FSStreamReader(DB.PATH_DATA + SLIVE_LIVE_CACHE_FILE))
                    {
                        var json = reader.ReadToEnd();

                        temp = LiveTVUtil.DeserializeJson<SLiveChannelCache>(json);
                    }

                    // An empty or null JSON result still yields an empty table instead of a null
                    // Cache.
                    if (temp == null)
                    {
                        temp = new SLiveChannelCache();
                    }

                    // Replaces the empty table the constructor created.
                    Cache = temp;

                    // Notify that MS Cache Updated.
                    CacheUpdateCallback?.Invoke(HybridcastEvent.ClassPriveateEventAppsLiveSLiveChannelListUpdated);

                    FSLogger.Debug($"Live Channel Cache [Current MSO Source]: {Cache?.MSOSource}");
                    FSLogger.Debug($"Live Channel Cache [Entry Count]: {Cache?.Entry.Count}");
                    foreach (var entry in Cache?.Entry)
                    {
                        DumpSLiveChInfo(entry.Key, entry.Value);
                    }
                }
                catch (Exception e)
                {
                    // On failure Cache stays as it was before and the callback is not fired.
                    FSLogger.Error("Can't load slive cache file. Exception:" + e.Message);
                }
            }
        }

        private void Save()
        {
            using (new CheckTime("SLiveCacheLive.Save"))
            {
                try
                {
                    using (var writer = new FSStreamWriter(DB.PATH_DATA + SLIVE_LIVE_CACHE_FILE))
                    {
                        // The whole table is written as one JSON line, which Load reads back with
                        // ReadToEnd.
                        writer.WriteLine(JsonConvert.SerializeObject(Cache));
                    }
                }
                catch (Exception e)
                {
                    FSLogger.Error("Can't save slive cache file. Exception:" + e.Message);
                }
            }
        }

        #endregion // Internal Functions //

        #region // Dump //

        /// <summary>
        /// Logs every attribute of one channel from the API under the key computed for it, which
        /// may be null.
        /// </summary>
        private static void DumpMsoChInfo(string key, LiveChannelAttribute chAttr)
        {
            FSLogger.Debug("[Key] " + key);
            FSLogger.Debug("  - [ChannelName] " + chAttr.ChannelName);
            FSLogger.Debug("  - [ChannelNumber] " + chAttr.ChannelNumber);
            FSLogger.Debug("  - [Alias] " + chAttr.Alias);
            FSLogger.Debug("  - [DigitalFlag] " + chAttr.DigitalFlag);
            FSLogger.Debug("  - [DtvSystem] " + chAttr.DtvSystem);
            FSLogger.Debug("  - [Embed] " + chAttr.Embed.ToString());
            FSLogger.Debug("  - [Frequency] " + chAttr.Frequency);
            FSLogger.Debug("  - [GenreId] " + chAttr.GenreId);
            FSLogger.Debug("  - [GenreName] " + chAttr.GenreName);
            FSLogger.Debug("  - [IconUrl] " + chAttr.IconUrl);
            FSLogger.Debug("  - [Major] " + chAttr.Major.ToString());
            FSLogger.Debug("  - [Minor] " + chAttr.Minor.ToString());
            FSLogger.Debug("  - [Onid] " + chAttr.Onid);
            FSLogger.Debug("  - [ProgramSourceID] " + chAttr.ProgramSourceID);
            FSLogger.Debug("  - [Ptc] " + chAttr.Ptc);
            FSLogger.Debug("  - [QamFlag] " + chAttr.QamFlag);
            FSLogger.Debug("  - [Sid] " + chAttr.Sid);
            FSLogger.Debug("  - [Tsid] " + chAttr.Tsid);
            FSLogger.Debug("  - [UrlIndex] " + chAttr.UrlIndex);
        }

        /// <summary>
        /// Logs one cached entry as key, major-minor, service ID and name, then its icon URL.
        /// </summary>
        private static void DumpSLiveChInfo(string key, SLiveChannelInfo info)
        {
            FSLogger.Debug($"[Key] {key}   [Ch]   {info.Major}-{info.Minor} / SID:{info.ServiceID}/ {info.ChannelName}");
            FSLogger.Debug("  - [IconUrl]     " + info.IconUrl);
        }

        #endregion // Dump //
    }

    /// <summary>
    /// Carries an event name and one integer parameter that defaults to -1.
    /// </summary>
    public class SLiveEventArgs : EventArgs
    {
        // State
        public HybridcastEvent EventName;
        public int param1 = -1;
    }

}
