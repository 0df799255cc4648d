/*
 * Keeps an in-memory map of broadcast services keyed by service ID, mirrors it to a tab-separated
 * file, and rebuilds it from the TV service on request. Initialize starts a first sync that loads
 * the saved file, waits for the TV service to be ready, and then queries the service list per
 * channel type. Only if the result differs from the cached map does it save the map and notify
 * weakly held listeners. Later syncs are triggered by config changes, TV key status, power-on and
 * channel-search events. Each sync runs on one background worker, and requests that arrive while
 * it runs fold into one follow-up sync. autolock guards the worker handle and the follow-up flag,
 * while cacheLock guards the map, which is always replaced whole rather than edited.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Threading;
using System.Threading.Tasks;

using Newtonsoft.Json;

using Tizen.TV.Service.CoBA.BPI;
using Tizen.TV.Service.CoBA.Common;
using Tizen.TV.Broadcast.TVService.API.Interface;

using Tizen.TV.Broadcast.TVService;
using Tizen.TV.Broadcast.TVService.Types;


using AntennaMode = Tizen.TV.Broadcast.TVService.Types.AntennaMode;
using ChannelType = Tizen.TV.Broadcast.TVService.Types.ChannelType;
using CriteriaHelper = Tizen.TV.Broadcast.TVService.Types.CriteriaHelper;
using Profile = Tizen.TV.Broadcast.TVService.Types.Profile;
using ServiceData = Tizen.TV.Broadcast.TVService.Types.ServiceData;

using System.Collections.Concurrent;

namespace Tizen.TV.Service.CoBA.Core.Manager
{
    /// <summary>
    /// Config keys, TV key status, power state and BPI events can each start a resync; Initialize
    /// makes these registrations and the finalizer removes them.
    /// </summary>
    internal class TVServiceCache : IConfigBoolListener, IConfigIntListener, ITVKeyStatusListener, FSPowerManager.IListener, OnBPIListener
    {
        /// <summary>
        /// The file name is appended to DB.PATH_DATA. The file holds a count line followed by one
        /// tab-separated line per service; SaveServiceListCache writes it and LoadServiceListCache
        /// reads it.
        /// </summary>
        private const string SERVICE_LIST_CACHE = ".tvserviceCache"; //CHSYNC
        /// <summary>
        /// Null until the first load or build completes, and readers treat null as an empty list.
        /// It is only ever swapped for a new dictionary under cacheLock and never modified in
        /// place, so a reader holding cacheLock sees one consistent snapshot.
        /// </summary>
        private Dictionary<ulong, ServiceData> serviceListCache = null;
        /// <summary>
        /// Non-null while a sync worker exists. SyncCache sets it and SyncCacheFunc clears it, both
        /// under autolock, which makes it the single-worker guard.
        /// </summary>
        private Thread serviceListCacheThread = null;
        /// <summary>
        /// Guards serviceListCacheThread and registerSyncAgain together, so a request either sees
        /// the running worker and sets the flag, or sees no worker and starts one.
        /// </summary>
        private object autolock = new object();
        private object cacheLock = new object();
        /// <summary>
        /// Set when a sync is requested while a worker runs. However many requests arrive, the
        /// worker runs SyncCache only once more when it finishes.
        /// </summary>
        private bool registerSyncAgain = false; //CHSYNC
        /// <summary>
        /// True when the latest SyncCache call found the TV service already terminated and returned
        /// without syncing. The next call that finds the service running resets it to false.
        /// </summary>
        public bool SyncCahceInTermination { get; private set; } = false;
        /// <summary>
        /// Set by Finish and the finalizer. Only the optional delay loop in the worker checks it,
        /// so it stops a sync still waiting out its delay but not one already building.
        /// </summary>
        private bool escapeSyncCache = false;
        /// <summary>
        /// Mirrors the last ChannelSearchActivate value seen by the bool config listener and is
        /// used to detect the end of a search.
        /// </summary>
        public bool IsChannelSearchRunning { get; private set; } = false;

        /// <summary>
        /// Listeners are held weakly, so registering does not keep them alive. Dead entries are
        /// skipped when notifying and pruned on unregister.
        /// </summary>
        private List<WeakReference<IServiceListChangedListener>> listServiceListChangedNotify = new List<WeakReference<IServiceListChangedListener>>();
        private object notifyListLock = new object();
        private FSPowerManager pm = null;
        /// <summary>
        /// Set once by Initialize; SyncCache refuses to run until it is true.
        /// </summary>
        private bool initialized = false;

        public TVServiceCache()
        {

        }

        /// <summary>
        /// Finalizer: stops a pending delayed sync and drops every registration made in Initialize,
        /// including the power listener if one was created.
        /// </summary>
        ~TVServiceCache()
        {
            FSLogger.Debug("Destructor");
            escapeSyncCache = true;
            FSConfigAdapter.GetInstance().UnregisterConfigBoolChanged(FSConfigAdapter.BoolKey.ModifyChannelInfo, this);
            FSConfigAdapter.GetInstance().UnregisterConfigBoolChanged(FSConfigAdapter.BoolKey.ChannelSearchActivate, this);
            FSConfigAdapter.GetInstance().UnregisterConfigIntChanged(FSConfigAdapter.IntKey.NumOfVirtualService, this);
            Singleton<TVKeyManager>.GetInstance().UnregisterEventHandler(this);
            BPIFactory.GetInstance().UnregisterEvent(this);
            pm?.RemoveListener(this);
        }
        /// <summary>
        /// Only sets escapeSyncCache. A worker already past its delay still finishes its build and
        /// notification.
        /// </summary>
        internal void Finish()
        {
            FSLogger.Debug("Finish");
            escapeSyncCache = true;
        }

        /// <summary>
        /// Returns a new list copied under cacheLock, so the caller can enumerate it without
        /// holding the lock; the ServiceData objects themselves are shared with the cache. The list
        /// is empty when nothing has been loaded yet.
        /// </summary>
        public List<ServiceData> GetAllServiceData()
        {
            List<ServiceData> list = new List<ServiceData>();
            lock (cacheLock)
            {
                if (null != serviceListCache)
                {
                    foreach (var kv in serviceListCache)
                    {
                        list.Add(kv.Value);
                    }
                }
            }
            return list;
        }

        public ServiceData GetServiceData(string serviceID)
        {
            lock (cacheLock)
            {
                if (null != serviceListCache)
                {
                    // For a non-numeric ID, TryParse leaves the key at 0, so the lookup runs for
                    // key 0 instead of failing.
                    ulong.TryParse(serviceID, out ulong serviceIdKey);
                    if (serviceListCache.ContainsKey(serviceIdKey))
                    {
                        FSLogger.Debug("Service Data was found. " + serviceID);
                        // Returns the cached object itself, not a copy.
                        return serviceListCache[serviceIdKey];
                    }
                    FSLogger.Debug("Service Data was NOT found. " + serviceID);
                }
            }
            // Also reached when the cache has not been loaded yet.
            return null;
        }

        /// <summary>
        /// Counts every cached service whose channel type is not DvbT2Tv. GetVirtualServiceCount
        /// counts the DvbT2Tv ones, so for the same snapshot the two add up to the cache size.
        /// </summary>
        public int GetRFChannelCount()
        {
            int channelCount = 0;
            lock (cacheLock)
            {
                if (null != serviceListCache)
                {
                    foreach (var kv in serviceListCache)
                    {
                        // For example, a cache of 12 DvbTTv entries and 3 DvbT2Tv entries gives 12
                        // here and 3 from GetVirtualServiceCount.
                        if (kv.Value.GetChannelType() != ChannelType.DvbT2Tv)
                        {
                            channelCount++;
                        }
                    }
                }
            }
            FSLogger.Debug(string.Format ("channel count : {0}",  channelCount));
            return channelCount;
        }

        internal int GetVirtualServiceCount()
        {
            int virtualServiceCount = 0;
            lock (cacheLock)
            {
                if (null != serviceListCache)
                {
                    foreach (var kv in serviceListCache)
                    {
                        if (kv.Value.GetChannelType() == ChannelType.DvbT2Tv)
                        {
                            virtualServiceCount++;
                        }
                    }
                }
            }
            FSLogger.Debug(string.Format("channel count : {0}",  virtualServiceCount));
            return virtualServiceCount;
        }
        /// <summary>
        /// Returns the ID of the first entry in dictionary enumeration order whose type matches the
        /// source: any type other than DvbT2Tv when isSourceRF is true, and DvbT2Tv otherwise.
        /// Returns 0 when the cache is null or nothing matches.
        /// </summary>
        public ulong GetFirstServiceIDFromCache(bool isSourceRF)
        {
            ulong serviceId = 0;
            lock (cacheLock)
            {
                if (null != serviceListCache)
                {
                    foreach (var e in serviceListCache.Values)
                    {
                        ChannelType channelType = e.GetChannelType();
                        if ((isSourceRF && channelType != ChannelType.DvbT2Tv)
                            || (!isSourceRF && channelType == ChannelType.DvbT2Tv))
                        {
                            serviceId = e.GetServiceId();
                            break;
                        }
                    }
                }
            }
            return serviceId;
        }

        /// <summary>
        /// Schedules a sync on a background worker and returns at once. It does nothing if
        /// Initialize has not run or the TV service reports it is terminated, and only sets
        /// registerSyncAgain if a worker is already running. With firstEntry the saved file is
        /// loaded first, and syncDelayTime adds a wait before the build.
        /// </summary>
        internal void SyncCache(bool firstEntry = false, int syncDelayTime = 0)
        {
            if (initialized == false)
            {
                FSLogger.Error("Invalid requestment. Need to initialize at first.");
                return;
            }
            lock (autolock)
            {
                FSLogger.Info(string.Format("Try to load ServiceListCache: firstEntry ({0})", firstEntry));
                // Checked under autolock, so a terminated TV service is detected before any worker
                // is created.
                IServiceUtility serviceUtility = TVServiceAPI.Instance().CreateServiceUtility();
                bool isTvsTerminated = false;
                serviceUtility.IsTvsTerminated(ref isTvsTerminated);
                if (isTvsTerminated)
                {
                    // Already TVS is terminated
                    FSLogger.Debug("TVS is terminated");
                    SyncCahceInTermination = true;
                    return;
                }
                SyncCahceInTermination = false;
                // Coalescing point. For example, three config changes during one build set the
                // flag three times, yet the finishing worker starts just one more sync.
                if (serviceListCacheThread != null)
                {
                    FSLogger.Warning("ServiceListCacheThread is already running - register sync. request.");
                    registerSyncAgain = true;
                    return;
                }
                serviceListCacheThread = new Thread(() =>
                {
                    FSThread.SetName("FSTVSvcCache");
                    // Loading the saved file first lets GetAllServiceData and the lookups answer
                    // from the last persisted list while the worker waits for the TV service and
                    // builds.
                    if (firstEntry)
                    {
                        LoadServiceListCache();
                    }
                    if (syncDelayTime > 0)
                    {
                        long start = FSLogger.CurrentTime();
                        // Polls once a second until the FSLogger.CurrentTime difference reaches
                        // syncDelayTime times one million, or until escapeSyncCache is set.
                        // Initialize passes 60 for one chipset and 0 otherwise, which skips this
                        // loop.
                        while (FSLogger.CurrentTime() - start < (syncDelayTime * 1000 * 1000) && escapeSyncCache == false)
                        {
                            Thread.Sleep(1000);
                        }
                        // A Finish during the delay abandons this sync before any build or
                        // notification.
                        if (escapeSyncCache)
                        {
                            return;
                        }
                    }
                    SyncCacheFunc(firstEntry);
                });
                // Marked as a background thread, so a pending sync does not keep the process alive
                // at exit.
                serviceListCacheThread.IsBackground = true;
                serviceListCacheThread.Start();
            }
        }

        /// <summary>
        /// Worker body: waits for the TV service, builds the cache, clears the worker handle,
        /// notifies listeners if the list changed, and then runs any follow-up sync. The parameter
        /// carries the boxed firstEntry bool.
        /// </summary>
        private void SyncCacheFunc(object firstEntry)
        {
            FSLogger.Info("Start to wait for TVService ready.");
            string TVSReady = "/run/tvs_ready";
            // Polls for the ready file up to 60 times at one-second intervals, then continues
            // whether or not the file appeared. A TV service that never signals readiness
            // therefore delays the build by about a minute rather than blocking it.
            for (int i = 0; i < 60; i++)
            {
                try
                {
                    bool isTvsReady = File.Exists(TVSReady);
                    FSLogger.Info(string.Format("isTvsReady {0}", isTvsReady));
                    if (isTvsReady) break;
                    Thread.Sleep(1000);
                }
                catch (Exception ex)
                {
                    FSLogger.Error("Can't check " + TVSReady + " " + ex.Message);
                }
            }
            // Only the first sync after Initialize adds this fixed settle wait: 7 seconds on Tizen
            // Lite, 5 seconds otherwise.
            if ((bool)firstEntry)
            {
                FSLogger.Info("Wait for addtional seconds.");
                if (FSSystemProperty.IsTizenLite)
                {
                    global::System.Threading.Thread.Sleep(7 * 1000);
                }
                else
                {
                    global::System.Threading.Thread.Sleep(5 * 1000);
                }
            }
            FSLogger.Info("TVService is ready.");

            // True only when the freshly built map differs from the previous one and has been
            // saved.
            bool isUpdated = BuildServiceListCache();
            bool syncAgain = false;
            // Clearing the handle and reading the flag in one autolock section closes the gap with
            // SyncCache. A request arriving before this point sets the flag and is picked up
            // below; one arriving after finds no worker and starts its own.
            lock (autolock)
            {
                syncAgain = registerSyncAgain;
                serviceListCacheThread = null;
                registerSyncAgain = false; //CHSYNC
            }
            FSLogger.Info(string.Format("Complete to sync ServiceListCache. Updated[{0}]", isUpdated));
            // Update EventHandler finally
            if (isUpdated)
            {
                int serviceDataCount = 0;
                lock (cacheLock)
                {
                    serviceDataCount = null != serviceListCache ? serviceListCache.Count : 0;
                }
                NotifyServiceListChanged(serviceDataCount);
            }
            // Runs on this worker thread. Because the handle is already null, SyncCache starts a
            // new worker and this one exits. The follow-up uses firstEntry false, so it skips the
            // file load and the extra settle wait.
            if (syncAgain == true)
            {
                FSLogger.Info("try to sync tvservices again");
                SyncCache(false);
            }
        }
        /// <summary>
        /// Reads the saved file into a new dictionary and swaps it in under cacheLock. If the count
        /// line does not parse or the file cannot be opened, the current cache stays as it was.
        /// </summary>
        private void LoadServiceListCache()
        {
            FSLogger.Debug("Load ServiceList Cache - BEGIN");
            try
            {
                Dictionary<ulong, ServiceData> tempCache = new Dictionary<ulong, ServiceData>();
                tempCache.Clear();
                using (FSStreamReader reader = new FSStreamReader(DB.PATH_DATA + SERVICE_LIST_CACHE))
                {
                    string entryCountLine = reader.ReadLine();
                    // An unparsable count line returns before the swap and before the END log.
                    if (!int.TryParse(entryCountLine, out int entryCount)) //CHSYNC
                    {
                        FSLogger.Debug("Cannot parse DATA Count ---> return!!!");
                        return;
                    }
                    FSLogger.Debug(string.Format("File cache entries: {0}", entryCount));
                    // Reads exactly entryCount lines. Null or empty lines are skipped but still
                    // count toward entryCount, so they leave fewer entries in the map.
                    for (int i = 0; i < entryCount; i++)
                    {
                        string line = reader.ReadLine();
                        if (string.IsNullOrEmpty(line)) //CHSYNC
                        {
                            FSLogger.Debug("entry is null or empty");
                            continue;
                        }
                        // Fields are ID, major, minor, channel type as an int, and name, in the
                        // order SaveServiceListCache writes them. Only the first five tokens are
                        // used.
                        var tokens = line.Split('\t');
                        try
                        {
                            ServiceData serviceData = new ServiceData();
                            serviceData.SetServiceId(ulong.Parse(tokens[0]));
                            serviceData.SetMajor(ushort.Parse(tokens[1]));
                            serviceData.SetMinor(int.Parse(tokens[2]));
                            serviceData.SetChannelType((ChannelType)int.Parse(tokens[3]));
                            serviceData.SetServiceName(tokens[4]);
                            // A line that fails to parse, lacks fields or repeats an ID throws
                            // here and is skipped, so for a repeated ID the first line wins.
                            tempCache.Add(serviceData.GetServiceId(), serviceData);
                        }
                        catch (Exception)
                        {
                            FSLogger.Error("Cache entry was corrupted.");
                        }
                    }
                }
                // The whole map is replaced; entries already in memory are not merged with the
                // file's.
                lock (cacheLock)
                {
                    serviceListCache = tempCache;
               }
            }
            catch (Exception ex)
            {
                FSLogger.Error(string.Format("Exception: {0}", ex));
            }
            FSLogger.Debug("Load ServiceList Cache - END");
        }

        public bool IsChannelSearchDone { get; set; }
        /// <summary>
        /// Queries the TV service for each listed channel type under the current TV mode, collects
        /// the results keyed by service ID, and saves them only when they differ from the cache.
        /// Returns whether the cache changed. An exception while querying yields false and leaves
        /// the cache as it was.
        /// </summary>
        private bool BuildServiceListCache()
        {
            bool isCacheUpdated = false;
            try
            {
                FSLogger.Debug("Build ServiceListCache BEGIN");
                Dictionary<ulong, ServiceData> newServiceListCache = new Dictionary<ulong, ServiceData>();
                newServiceListCache.Clear();
                // Without a TV mode, the cache and the file are emptied but false is returned, so
                // listeners are not told of the change.
                if (false == Singleton<TvModeCache>.GetInstance().GetTvMode(out TvMode tvMode))
                {
                    FSLogger.Error("Failed to get current TvMode. Clear ServiceListCache");
                    SaveServiceListCache(newServiceListCache);
                    return false;
                }
                FSLogger.Info(string.Format("[Current TVMode] AntennaMode {0}, ServieMode {1}", tvMode.antennaMode, tvMode.serviceMode));
                // Only these six types are queried, in this order, and services of any other
                // channel type never enter the cache.
                ChannelType[] channelTypeList = { ChannelType.AtscTv, ChannelType.AtscRadio, ChannelType.CableClearQamTv,
                                                  ChannelType.DvbC2Tv, ChannelType.DvbTTv, ChannelType.DvbT2Tv};
                using (IServiceNavigation serviceNavigation = TVServiceAPI.Instance().CreateServiceNavigation())
                using (IServiceDataUtility serviceDataUtility = TVServiceAPI.Instance().CreateServiceDataUtility())
                {
                    // The menu language decides which multilanguage name is requested for every
                    // service.
                    GetLanguageCode(out LanguageCode languageCode);
                    foreach (var e in channelTypeList)
                    {
                        CriteriaHelper criteria = CreateTVSCriteria(e);
                        var serviceDataList = new List<ServiceData>();
                        serviceNavigation.GetServiceList(criteria, serviceDataList, tvMode);
                        // With no tuner, all services of a type other than DvbT2Tv are dropped as
                        // a batch, while DvbT2Tv services are kept.
                        if (FSSystemProperty.NumberOfTuner == 0 && serviceDataList.Count != 0 && ChannelType.DvbT2Tv != e)
                        {
                            FSLogger.Error(string.Format("The number of tuner is 0. Channel Type: {0}. But serviceDataList is not 0 but {1}", e, serviceDataList.Count));
                            continue;
                        }
                        foreach (var serviceData in serviceDataList)
                        {
                            try
                            {
                                string multilanguage = "";
                                // The multilanguage name replaces the queried one only when the
                                // call succeeds; otherwise the original name stays.
                                if (serviceDataUtility.GetMultilanguageServiceName(serviceData, ref multilanguage, languageCode))
                                {
                                    serviceData.SetServiceName(multilanguage);
                                }
                                else
                                {
                                    FSLogger.Error("serviceDataUtility.GetMultilanguageServiceName return false. Use ServiceData.GetServiceName()");
                                }
                                FSLogger.Info(string.Format("Add ServiceList Cache [{0}, {1}, {2}-{3}, {4}]", serviceData.GetServiceId(),
                                    serviceData.GetChannelType(), serviceData.GetMajor(), serviceData.GetMinor(), serviceData.GetServiceName().Trim('\0').Trim()));
                                // A service ID already added under an earlier type throws here.
                                // The exception is caught and the first entry is kept.
                                newServiceListCache.Add(serviceData.GetServiceId(), serviceData);
                            }
                            catch (Exception ex)
                            {
                                FSLogger.Error("Can't add service data to cache. " + ex.Message);
                            }
                        }
                    }
                }
                // Compared under cacheLock against the live map; an unchanged list is not
                // rewritten to the file.
                isCacheUpdated = IsCacheUpdated(newServiceListCache);
                if (isCacheUpdated)
                {
                    SaveServiceListCache(newServiceListCache);
                }
                FSLogger.Error(string.Format("Build ServiceListCache END. [{0}]", newServiceListCache.Count));
            }
            catch (Exception ex)
            {
                FSLogger.Exception(ex);
            }
            return isCacheUpdated;
        }

        /// <summary>
        /// Reports a change when there is no previous map, when the counts differ, or when the two
        /// maps serialize to different JSON text. For example, with the same 40 services and one
        /// renamed, the counts match but the JSON differs, so the result is true. The JSON text
        /// also follows each map's enumeration order.
        /// </summary>
        private bool IsCacheUpdated(Dictionary<ulong, ServiceData> newServiceListCache)
        {
            lock (cacheLock)
            {
                // A first build with no loaded file always counts as a change, so listeners are
                // notified even for an empty list.
                if (null == serviceListCache)
                {
                    return true;
                }
                if (serviceListCache.Count != newServiceListCache.Count)
                {
                    return true;
                }
                using (new CheckTime("Compare service list cache"))
                {
                    string oldCache = JsonConvert.SerializeObject(serviceListCache);
                    string newCache = JsonConvert.SerializeObject(newServiceListCache);
                    return oldCache != newCache;
                }
            }
        }

        /// <summary>
        /// Swaps in the new map and rewrites the file while holding cacheLock, so readers wait for
        /// the write. The in-memory swap happens first, so if the write fails the new map is still
        /// in use and only the file keeps the older content.
        /// </summary>
        private void SaveServiceListCache(Dictionary<ulong, ServiceData> newCache)
        {
            lock (cacheLock)
            {
                FSLogger.Debug("Save ServiceList Cache - BEGIN");
                serviceListCache = newCache;
                try
                {
                    using (FSStreamWriter writer = new FSStreamWriter(DB.PATH_DATA + SERVICE_LIST_CACHE))
                    {
                        // The count line goes first; LoadServiceListCache parses it to know how
                        // many lines follow.
                        writer.WriteLine(serviceListCache.Count.ToString());
                        foreach (var item in serviceListCache)
                        {
                            ServiceData serviceData = item.Value;
                            // Names are written with NUL characters and surrounding whitespace
                            // trimmed, and a map loaded back from this file holds them in that
                            // form.
                            writer.WriteLine(string.Format("{0}\t{1}\t{2}\t{3}\t{4}",
                                serviceData.GetServiceId(), serviceData.GetMajor(), serviceData.GetMinor(),
                                (int)serviceData.GetChannelType(), serviceData.GetServiceName().Trim('\0').Trim()));
                        }
                    }
                }
                catch (Exception ex)
                {
                    FSLogger.Error("Can't save service list cache. Exception" + ex.Message);
                }
                FSLogger.Debug(string.Format("Save ServiceList Cache - END - Service Count {0}", serviceListCache.Count));
            }
        }

        /// <summary>
        /// True from the worker's creation in SyncCache until SyncCacheFunc clears the handle after
        /// its build.
        /// </summary>
        public bool IsTVSCacheThreadRunning()
        {
            lock (autolock)
            {
                return serviceListCacheThread != null;
            }
        }
        

        /// <summary>
        /// Maps the menu locale string to the LanguageCode used for name lookup. Any locale not
        /// listed falls back to ENG, and the method always returns true.
        /// </summary>
        private bool GetLanguageCode(out LanguageCode languageCode)
        {
            languageCode = LanguageCode.ENG;
            string menuLanguageCode = Singleton<MenuLanguageUtil>.GetInstance().MenuLanguage();
            switch (menuLanguageCode) {
                 case "ko_KR.utf8":
                     languageCode = LanguageCode.KOR;
                     break;
                 case "en_US.utf8":
                 case "en_GB.utf8":
                     languageCode = LanguageCode.ENG;
                     break;
                 case "fr_CA.utf8":
                 case "fr_FR.utf8":
                     languageCode = LanguageCode.FRA;
                     break;
                 case "es_ES.utf8":
                 case "es_MX.utf8":
                     languageCode = LanguageCode.SPA;
                     break;
                 case "pt_PT.utf8":
                 case "pt_BR.utf8":
                     languageCode = LanguageCode.POR;
                     break;
                 case "sq_AL.utf8":
                     languageCode = LanguageCode.ALB;
                     break;
                 case "az_AZ.utf8":
                     languageCode = LanguageCode.AZE;
                     break;
                 case "bs_BA.utf8":
                     languageCode = LanguageCode.BOS;
                     break;
                 case "bg_BG.utf8":
                     languageCode = LanguageCode.BUL;
                     break;
                 case "hr_HR.utf8":
                     languageCode = LanguageCode.HRV;
                     break;
                 case "cs_CZ.utf8":
                     languageCode = LanguageCode.CZE;
                     break;
                 case "da_DK.utf8":
                     languageCode = LanguageCode.DAN;
                     break;
                 case "nl_NL.utf8":
                     languageCode = LanguageCode.DUT;
                     break;
                 case "et_EE.utf8":
                     languageCode = LanguageCode.EST;
                     break;
                 case "fi_FI.utf8":
                     languageCode = LanguageCode.FIN;
                     break;
                 case "de_DE.utf8":
                     languageCode = LanguageCode.DEU;
                     break;
                 case "el_GR.utf8":
                     languageCode = LanguageCode.GRE;
                     break;
                 case "hu_HU.utf8":
                     languageCode = LanguageCode.HUN;
                     break;
                 case "it_IT.utf8":
                     languageCode = LanguageCode.ITA;
                     break;
                 case "kk_KZ.utf8":
                     languageCode = LanguageCode.KAZ;
                     break;
                 case "lv_LV.utf8":
                     languageCode = LanguageCode.LAV;
                     break;
                 case "nn_NO.utf8":
                     languageCode = LanguageCode.NOR;
                     break;
                 case "pl_PL.utf8":
                     languageCode = LanguageCode.POL;
                     break;
                 case "ro_RO.utf8":
                     languageCode = LanguageCode.RUM;
                     break;
                 case "ru_RU.utf8":
                     languageCode = LanguageCode.RUS;
                     break;
                 case "sr_RS.utf8":
                     languageCode = LanguageCode.SRP;
                     break;
                 case "sk_SK.utf8":
                     languageCode = LanguageCode.SLK;
                     break;
                 case "sl_SI.utf8":
                     languageCode = LanguageCode.SLV;
                     break;
                 case "uk_UA.utf8":
                     languageCode = LanguageCode.UKR;
                     break;
                 case "uz_UZ.utf8":
                     languageCode = LanguageCode.UZB;
                     break;
                 case "zh_CN.utf8":
                 case "zh_HK.utf8":
                 case "zh_TW.utf8":
                     languageCode = LanguageCode.CHI;
                     break;
                 case "th_TH.utf8":
                     languageCode = LanguageCode.THA;
                     break;
                 case "ar_AE.utf8":
                     languageCode = LanguageCode.ARA;
                     break;
                 case "fa_IR.utf8":
                     languageCode = LanguageCode.PER;
                     break;
                 case "he_IL.utf8":
                     languageCode = LanguageCode.HEB;
                     break;
                 case "id_ID.utf8":
                     languageCode = LanguageCode.IND;
                     break;
                 case "ms_MA.utf8":
                 case "ms_MY.utf8":
                     languageCode = LanguageCode.MSA;
                     break;
                 case "vi_VN.utf8":
                     languageCode = LanguageCode.VIE;
                     break;
                 case "as_IN.utf8":
                     languageCode = LanguageCode.ASM;
                     break;
                 case "bn_IN.utf8":
                     languageCode = LanguageCode.BEN;
                     break;
                 case "gu_IN.utf8":
                     languageCode = LanguageCode.GUJ;
                     break;
                 case "kok_IN.utf8":
                     languageCode = LanguageCode.KAN;
                     break;
                 case "ko_KO.utf8":
                     languageCode = LanguageCode.KOK;
                     break;
                 case "my_MY.utf8":
                     languageCode = LanguageCode.MAL;
                     break;
                 case "ma_MA.utf8":
                     languageCode = LanguageCode.MAR;
                     break;
                 case "or_OR.utf8":
                     languageCode = LanguageCode.ORI;
                     break;
                 case "pu_PU.utf8":
                     languageCode = LanguageCode.PAN;
                     break;
                 case "ta_IN.utf8":
                     languageCode = LanguageCode.TAM;
                     break;
                 case "te_IN.utf8":
                     languageCode = LanguageCode.TEL;
                     break;
                 case "ur_PK.utf8":
                     languageCode = LanguageCode.URD;
                     break;
                 case "af_ZA.utf8":
                     languageCode = LanguageCode.AFR;
                     break;
                 case "zu_ZA.utf8":
                     languageCode = LanguageCode.ZUL;
                     break;
                 case "sw_KE.utf8":
                     languageCode = LanguageCode.SCA;
                     break;
                 case "am_ET.utf8":
                     languageCode = LanguageCode.AMH;
                     break;
                 case "yo_NG.utf8":
                     languageCode = LanguageCode.YOR;
                     break;
                 case "ig_NG.utf8":
                     languageCode = LanguageCode.IGB;
                     break;
                 case "ha_NG.utf8":
                     languageCode = LanguageCode.HAU;
                     break;
                 case "xh_ZA.utf8":
                     languageCode = LanguageCode.XHO;
                     break;
                 case "mn.utf8":
                     languageCode = LanguageCode.MON;
                     break;
                 case "ja_JP.utf8":
                     languageCode = LanguageCode.JPN;
                     break;
                 case "ak_GH.utf8":
                 case "ee_GH.utf8":
                     languageCode = LanguageCode.DAG;
                     break;
                 case "hi_IN.utf8":
                     languageCode = LanguageCode.HIN;
                     break;
                 case "ca_ES.utf8":
                     languageCode = LanguageCode.CAT;
                     break;
                 case "eu_ES.utf8":
                     languageCode = LanguageCode.EUS;
                     break;
                 case "ph_PH.utf8":
                     languageCode = LanguageCode.FIL;
                     break;
                 case "ga.utf8":
                     languageCode = LanguageCode.GDH;
                     break;
                 case "gl_ES.utf8":
                     languageCode = LanguageCode.GLG;
                     break;
                 case "ga_IE.utf8":
                     languageCode = LanguageCode.IRI;
                     break;
                 case "lt_LT.utf8":
                     languageCode = LanguageCode.LIT;
                     break;
                 case "mi_NZ.utf8":
                     languageCode = LanguageCode.MAO;
                     break;
                 case "mk_MK.utf8":
                     languageCode = LanguageCode.MKD;
                     break;
                 case "nr_ZA.utf8":
                     languageCode = LanguageCode.NBL;
                     break;
                 case "nos_ZA.utf8":
                     languageCode = LanguageCode.NSO;
                     break;
                 case "st_ZA.utf8":
                     languageCode = LanguageCode.SOT;
                     break;
                 case "tn_ZA.utf8":
                     languageCode = LanguageCode.TSN;
                     break;
                 case "ts_ZA.utf8":
                     languageCode = LanguageCode.TSO;
                     break;
                 case "ve_ZA.utf8":
                     languageCode = LanguageCode.VEN;
                     break;
                 case "cy_GB.utf8":
                     languageCode = LanguageCode.CYM;
                     break;
                 // Unlisted locales, including a null string, reach this default and use English.
                 default:
                     FSLogger.Info("unhandled language, returning LanguageCode.ENG");
                     languageCode = LanguageCode.ENG;
                     break;
            }
            FSLogger.Info (string.Format ("languageCode: {0}", languageCode));
            return true;
        }

        /// <summary>
        /// Counts current sources whose MbrActivityMode is STB or STBHTS; the power-on check uses
        /// this count.
        /// </summary>
        private int MbrSTBCount()
        {
            int stbCount = 0;
            List<string> currentSourceList;
            SourceManager.GetInstance().GetCurrentList(out currentSourceList);
            foreach (string id in currentSourceList)
            {
                SourceInfo sourceInfo;
                SourceManager.GetInstance().GetSourceInfo(id, out sourceInfo);
                if (SourceMbrActivityMode.STB == sourceInfo.MbrActivityMode
                    || SourceMbrActivityMode.STBHTS == sourceInfo.MbrActivityMode)
                {
                    stbCount++;
                }
            }
            return stbCount;
        }

        /// <summary>
        /// True once Initialize has been called, even if the first sync has not finished yet.
        /// </summary>
        internal bool UseCache()
        {
            return initialized;
        }

        /// <summary>
        /// Runs once; later calls only log. The flag is set before the task starts, so the
        /// SyncCache call inside the task passes its check.
        /// </summary>
        internal void Initialize()
        {
            if (initialized)
            {
                FSLogger.Error("already initialized");
                return;
            }
            initialized = true;
            Task.Run(() =>
            {
                using (new CheckTime("TVServiceCache Initialize"))
                {
                    // SyncCache returns right after starting the worker, so the listeners below
                    // are registered while the first sync is still waiting or building. Events
                    // received then only set registerSyncAgain and cause one follow-up sync.
                    SyncCache(true, (FSSystemProperty.Chipset == "KANTSU2E") ? 60 : 0);
                    FSConfigAdapter.GetInstance().RegisterConfigBoolChanged(FSConfigAdapter.BoolKey.ModifyChannelInfo, this);
                    FSConfigAdapter.GetInstance().RegisterConfigBoolChanged(FSConfigAdapter.BoolKey.ChannelSearchActivate, this);
                    FSConfigAdapter.GetInstance().RegisterConfigIntChanged(FSConfigAdapter.IntKey.NumOfVirtualService, this);
                    BPIFactory.GetInstance().RegisterEvent(this);
                    // The power listener is attached after the first sync is scheduled, so power
                    // events before this point start no resync.
                    pm = new FSPowerManager();
                    pm?.SetListener(this);
                    Singleton<TVKeyManager>.GetInstance().RegisterEventHandler(this);
                }
            });
        }

        /// <summary>
        /// Handlers are not checked for duplicates; a handler registered twice receives each
        /// notification twice until unregistered.
        /// </summary>
        internal void RegisterEventHandler(IServiceListChangedListener handler)
        {
            lock (notifyListLock)
            {
                listServiceListChangedNotify.Add(new WeakReference<IServiceListChangedListener>(handler));
                FSLogger.Debug(string.Format("RegisterEventHandler {0} Total : {1}", handler, listServiceListChangedNotify.Count));
            }
        }

        /// <summary>
        /// Removes every entry for this handler, then also prunes entries whose target has been
        /// collected.
        /// </summary>
        internal void UnregisterEventHandler(IServiceListChangedListener handler)
        {
            lock (notifyListLock)
            {
                listServiceListChangedNotify.RemoveAll((item) => item.Get<IServiceListChangedListener>() == handler);
                listServiceListChangedNotify.RemoveAll((item) => item.Get<IServiceListChangedListener>() == null);
                FSLogger.Debug(string.Format("UnregisterEventHandler {0} Total : {1}", handler, listServiceListChangedNotify.Count));
            }
        }

        /// <summary>
        /// Snapshots the live listeners under notifyListLock and calls them outside it, so a
        /// listener can register or unregister from its callback without blocking on this lock.
        /// </summary>
        private void NotifyServiceListChanged(int serviceListCount)
        {
            ServiceListChangedEventArgs evtArgs = new ServiceListChangedEventArgs();
            evtArgs.TotalServiceData = serviceListCount;
            List<IServiceListChangedListener> liveListeners = new List<IServiceListChangedListener>();
            lock (notifyListLock)
            {
                foreach (var weakRef in listServiceListChangedNotify)
                {
                    weakRef.TryGetTarget(out var listener);
                    if (null != listener)
                    {
                        liveListeners.Add(listener);
                    }
                }
            }
            using (new CheckTime(string.Format("Notifying ServiceListChanged Event [TotalServiceData = {0}]", serviceListCount)))
            {
                foreach (var listener in liveListeners)
                {
                    // Each callback is dispatched through FSEventManager.Send rather than called
                    // directly, and every listener gets the same args object carrying the cache
                    // size.
                    FSEventManager.Send<FSEventManager.Object>(o =>
                    {
                        listener.OnServiceListChanged(evtArgs);
                    }, null);
                }
            }
        }

        /// <summary>
        /// A ChannelSearch BPI event resyncs only when IsChannelSearchDone has been set to true
        /// from outside this class. The flag is reset first, so a repeated event does not sync
        /// again until it is set once more.
        /// </summary>
        public void OnBPIEvent(BPIEvent e)
        {
            FSLogger.Debug(string.Format("[Event Received] {0}", e));
            switch (e)
            {
                case BPIEvent.ChannelSearch:
                    {
                        if (IsChannelSearchDone == true)
                        {
                            FSLogger.Error(string.Format("Sync TVService Cache. {0}, isChannelSearchDone {1}", e, IsChannelSearchDone));
                            IsChannelSearchDone = false;
                            SyncCache(false);
                        }
                    }
                    break;
                default:
                    break;
            }
        }

        #region IListner
        /// <summary>
        /// On power-on, a separate thread resyncs only when the NumOfVirtualService config value,
        /// the RF count from the cache and the STB source count are all zero.
        /// </summary>
        void FSPowerManager.IListener.OnPowerChange(FSPowerManager.State current, FSPowerManager.State previous)
        {
            if (current == FSPowerManager.State.On)
            {
                Thread th = new Thread(() =>
                {
                    // The config value is used here, not GetVirtualServiceCount, so the
                    // virtual-service side is judged by the setting rather than by the cache.
                    FSConfigAdapter.GetInstance().GetConfigInt(FSConfigAdapter.IntKey.NumOfVirtualService, out int numOfVirtualService);
                    int rfChannelCount = GetRFChannelCount();
                    int mbrStbCount = MbrSTBCount();
                    FSLogger.Error(string.Format("TVPlus {0}, RF {1}, Mbr STB {2}", numOfVirtualService, rfChannelCount, mbrStbCount));
                    if (numOfVirtualService == 0 && rfChannelCount == 0 && mbrStbCount == 0)
                    {
                        SyncCache(false);
                    }
                });
                th.Start();
            }
        }




        /** @brief OnVConfListner.OnChangeBool.
        */
        void IConfigBoolListener.OnChange(FSConfigAdapter.BoolKey key, bool changedValue)
        {
            FSLogger.Info(string.Format("OnVConfChangedBool {0} => {1}", key, changedValue));
            // A sync fires only on the true-to-false edge this listener sees. The first value
            // received after registration only primes IsChannelSearchRunning.
            if (key == FSConfigAdapter.BoolKey.ChannelSearchActivate)
            {
                if (IsChannelSearchRunning && changedValue == false)
                {
                    FSLogger.Error("Sync TVService cache because of ChannelSearchActivate");
                    SyncCache(false);
                }
                // Stored after the check, so the comparison above uses the previous value.
                IsChannelSearchRunning = changedValue;
                FSLogger.Error(string.Format("IsChannelSearchRunning: {0}", IsChannelSearchRunning));
            }
            // Only a change to true triggers a sync; a change back to false is ignored.
            if (key == FSConfigAdapter.BoolKey.ModifyChannelInfo
                && changedValue == true)
            {
                FSLogger.Error("Sync TVService cache because of ModifyChannelInfo");
                SyncCache(false);
            }
        }
        /**
        * @brief OnVConfListner.OnChangeInt.
        */
        void IConfigIntListener.OnChange(FSConfigAdapter.IntKey key, int changedValue)
        {
            FSLogger.Info(string.Format("OnVConfChangedInt {0} => {1}", key, changedValue));
            // Any change of this value, in either direction, triggers a sync.
            if (key == FSConfigAdapter.IntKey.NumOfVirtualService)
            {
                FSLogger.Error("Sync TVService cache because of NumOfVirtualService");
                SyncCache(false);
            }
        }

        /// <summary>
        /// Resyncs on every status change, enabled or disabled; the value itself is not used.
        /// </summary>
        void ITVKeyStatusListener.OnTVKeyStatusChanged(bool isEnabled)
        {
            FSLogger.Error("Sync TVService cache because of TVKeyStatusChanged");
            SyncCache(false);
        }
        #endregion



        /// <summary>
        /// Builds the query BuildServiceListCache uses. It fetches the fields SvcSvcId, SvcMinorId,
        /// SvcPhysicalNumber, SvcHasScDescriptor, SvcType, TsiSignalQuality and TsiSignalLevel, and
        /// sorts by SvcPhysicalNumber.
        /// </summary>
        public static CriteriaHelper CreateTVSCriteria(
            ChannelType channelType = ChannelType.NUM_OF_TYPES,
            string serviceID = null)
        {
            CriteriaHelper Criteria = new CriteriaHelper();
            Criteria.Fetch(CriteriaField.SvcSvcId);
            Criteria.Fetch(CriteriaField.SvcMinorId);
            Criteria.Fetch(CriteriaField.SvcPhysicalNumber);
            Criteria.Fetch(CriteriaField.SvcHasScDescriptor);
            Criteria.Fetch(CriteriaField.SvcType);
            Criteria.Fetch(CriteriaField.TsiSignalQuality);
            Criteria.Fetch(CriteriaField.TsiSignalLevel);
            // NUM_OF_TYPES, the default, means no type filter.
            if (ChannelType.NUM_OF_TYPES != channelType)
            {
                Criteria.Where(CriteriaField.SvcType, (int)channelType);
            }
            if (null != serviceID)
            {
                // ulong.Parse throws on a non-numeric or out-of-range ID, unlike the TryParse in
                // GetServiceData.
                Criteria.Where(CriteriaField.SvcSvcId, ulong.Parse(serviceID));
            }

            Criteria.OrderBy(CriteriaField.SvcPhysicalNumber);
            return Criteria;
        }
    }
}
