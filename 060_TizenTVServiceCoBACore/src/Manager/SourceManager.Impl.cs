/*
 * Runs the start-up and current-source side of the source manager. The constructor starts two
 * threads. One moves the manager through readiness phases: it loads and publishes the persisted
 * source cache, publishes the live source list, starts config listening and queues an initial
 * current-source event. The other counts down two timed stages and raises the flags that allow
 * content preloading and source-list updates. WaitForReady blocks callers until a phase is
 * reached. GetCurrentSourceID finds the active service type and source ID and remembers them, and
 * SendCurrentSourceEvent passes a result to weakly held listeners, skipping repeats.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Collections.Concurrent;
using System.Threading;
using System.Threading.Tasks;

using Tizen.TV.Logger;
using Tizen.TV.Service.Bnr;
using Tizen.TV.Service.ContentService;
using Tizen.TV.Service.SourceList;
using Tizen.TV.Service.Sso;
using Tizen.TV.System;
using Tizen.TV.System.Framework;
using Tizen.TV.System.Mbr;
using Tizen.TV.UIFW.UIConfig;

using Tizen.TV.Service.CoBA.Common;
using Tizen.TV.Service.CoBA.BPI;

using Newtonsoft.Json.Linq;
using Newtonsoft.Json;

namespace Tizen.TV.Service.CoBA.Core.Manager
{
    public sealed partial class SourceManager : IConfigStrListener, FSPowerManager.IListener
    {
        /// <summary>
        /// Keyed by source ID. SaveSourceCache hands this map to the cache, and
        /// GetCurrentSourceIDFromTVService searches it for IDs it can reuse.
        /// </summary>
        Dictionary<string, SourceInfo> previousSourceInfoList = new Dictionary<string, SourceInfo>();
        List<string> latestAddedList = new List<string>();
        List<string> latestRemovedList = new List<string>();
        List<string> latestModifiedList = new List<string>();
        Dictionary<string, string> latestMbrChangedList = new Dictionary<string, string>();
        List<string> notDetectedRemovedList = new List<string>();

        /// <summary>
        /// Advanced only by InitializingThread, from Init to Phase1, Phase2 and then Done.
        /// WaitForReady compares against it with &lt;, so the enum's declaration order is the phase
        /// order.
        /// </summary>
        private ReadyForUse readyForUse = ReadyForUse.Init;

        private bool mbrReady = false;

        private bool sourceServiceReady = false;
        /// <summary>
        /// Both flags are set only by FlagSettingThread, in this order, and are reset to false
        /// together if its countdown fails.
        /// </summary>
        private bool myContentsPreloadReady = false;
        private bool sourceUpdateReady = false;

        /// <summary>
        /// Created by LoadSourceCache on the init thread and nulled by the finalizer. Until it is
        /// created, SaveSourceCache only logs and returns.
        /// </summary>
        private SourceCache sourceCache = null;

        /// <summary>
        /// While this is null, CheckPowerStateForFlagSetting accepts any power state.
        /// </summary>
        FSPowerManager powerManager = null;

        /// <summary>
        /// String names of the USB, PTP and DLNA source types.
        /// </summary>
        string[] sourceTypesForMyContentsPreloading = { Manager.SourceType.USB.ToString(), Manager.SourceType.PTP.ToString(), Manager.SourceType.DLNA.ToString() };

        string previousStringToHash = null;

        /// <summary>
        /// The constructor only resets the phase and starts the worker threads. The manager is not
        /// initialised when it returns, so work that needs initialisation has to go through
        /// WaitForReady.
        /// </summary>
        private SourceManager()
        {
            using (new CheckTime("SourceManager:Constructor"))
            {
                readyForUse = ReadyForUse.Init;

                StartThread();
            }
        }

        /// <summary>
        /// Undoes what the init thread set up: it detaches the power listener and tears down the
        /// config and source-list hooks.
        /// </summary>
        ~SourceManager()
        {
            if (powerManager != null)
            {
                powerManager.RemoveListener(this);
                powerManager = null;
            }

            DeinitVconf();
            DeinitSourceList();
            sourceCache = null;
        }

        /// <summary>
        /// The two threads run independently. Each one names itself, and neither waits for the
        /// other.
        /// </summary>
        void StartThread()
        {
            new Thread(InitializingThread).Start();
            new Thread(() => FlagSettingThread(Delay.Delay60Sec, Delay.Delay90Sec)).Start();
        }

        void InitializingThread()
        {
            FSThread.SetName("SrcMgr.Init");

            using (CheckTime _ = new CheckTime("SourceManager.InitializingThread"))
            {
                // Until this assignment, the flag thread's power checks are skipped, because
                // powerManager is still null.
                powerManager = new FSPowerManager();
                powerManager?.SetListener(this);

                // Asks the no_delete_on_smarthub_reset service to keep .sourceCache, but only if
                // the service reports ready. Nothing is retried if it isn't ready.
                if (Singleton<ServiceManager>.GetInstance().IsServiceReady("no_delete_on_smarthub_reset"))
                {
                    Singleton<ServiceManager>.GetInstance().InvokeService("no_delete_on_smarthub_reset", new Dictionary<string, string> { { "0", ".sourceCache" } }, null);
                }

                // All steps from the cache load to the Init current-source event run under
                // lockForInit. Code holding the same lock therefore sees initialisation either not
                // started or completed through Phase2.
                lock (lockForInit)
                {
                    LoadSourceCache();

                    _.Check(143);

                    // Cached sources are published before the live list is initialised, so
                    // listeners get a list early. A null or empty cached list skips this event.
                    if (sourceCache.SourceInfoList?.Count > 0)
                    {
                        OnSourceChangeEvent(new FSEventManager.Object(this, new object[] { SourceChangeEventType.Cache, sourceCache.SourceInfoList }), FSEventManager.Priority.NORMAL);
                    }

                    // Phase1 means the cache is loaded; TvService lookups in GetCurrentSourceID
                    // can proceed from here.
                    readyForUse = ReadyForUse.Phase1;

                    InitSourceList();
                    OnSourceChangeEvent(new FSEventManager.Object(this, new object[] { SourceChangeEventType.SourceList }), FSEventManager.Priority.NORMAL);

                    // Phase2 means the source list is live; VcService lookups wait for this phase.
                    readyForUse = ReadyForUse.Phase2;

                    InitVconf();
                    // The Init event is queued through FSEventManager rather than handled inline.
                    // Done is set only after the lock is released.
                    FSEventManager.Send(OnCurrentSourceEventForMainThreadSwitching, new FSEventManager.Object(this, new object[] { CurrentSourceEventType.Init, null, 0L }), FSEventManager.Priority.NORMAL);
                }

                readyForUse = ReadyForUse.Done;
            }
        }

        /// <summary>
        /// Works as a two-stage countdown of one-second steps, checking power at every step. After
        /// delay1 steps it sets myContentsPreloadReady. After delay2 minus delay1 more steps it
        /// sets sourceUpdateReady and forces a source-list update. The Delay values serve as step
        /// counts: if they convert to 60 and 90, there are 60 steps, then 30 more.
        /// </summary>
        void FlagSettingThread(Delay delay1, Delay delay2)
        {
            FSThread.SetName("SrcMgr.Flag");

            int ti1st = Convert.ToInt32(delay1);
            int ti2nd = Convert.ToInt32(delay2);

            // A first stage longer than the second is logged and clamped. For example, 90 and 60
            // become 90 and 90, which gives secondStep 0 and no second wait.
            if (ti1st > ti2nd)
            {
                FSLogger.Exception(new Exception(String.Format("Invalid Timeout:[{0}|{1}]", ti1st, ti2nd)));
                ti2nd = ti1st;
            }

            int delay1Sec = Convert.ToInt32(Delay.Delay1SecInMsec);
            int secondStep = ti2nd - ti1st;

            // Entry does not block: a second concurrent run is logged and rejected instead of
            // starting another countdown.
            if (Monitor.TryEnter(lockForFlagSetting))
            {
                try
                {
                    int count = ti1st;

                    //Check remained time of the Hybrid Boot (60 sec)
                    while (count-- > 0)
                    {
                        Thread.Sleep(delay1Sec);

                        // Throws when the power state is not ON. This abandons the countdown
                        // through the catch below.
                        CheckPowerStateForFlagSetting("myContentsPreloadReady");
                    }

                    FSLogger.Info(String.Format("Ready to preload MyContents! Timeout:[{0}]", ti1st));
                    myContentsPreloadReady = true;

                    //Check remained time of the full operation (90 sec)
                    count = secondStep;

                    while (count-- > 0)
                    {
                        Thread.Sleep(delay1Sec);

                        CheckPowerStateForFlagSetting("sourceUpdateReady");
                    }

                    FSLogger.Info(String.Format("Ready to update Source! Timeout:[{0}]", ti2nd));
                    sourceUpdateReady = true;

                    // The cached mounted list is dropped before the forced update, which is called
                    // with true.
                    SourceListHelper.ClearCachedMountedList();
                    _TryToUpdateSourceList(true);
                }
                catch (Exception exc)
                {
                    // Any failure, including a power state other than ON, clears both flags. This
                    // includes myContentsPreloadReady even if the first stage had already set it,
                    // and nothing here restarts the countdown.
                    FSLogger.Error(exc.Message);

                    myContentsPreloadReady = false;
                    sourceUpdateReady = false;
                }
                finally
                {
                    Monitor.Exit(lockForFlagSetting);
                }
            }
            else
            {
                FSLogger.Error(String.Format("Already working : Timeout:[{0}|{1}]", ti1st, ti2nd));
            }
        }

        /// <summary>
        /// Signals a failure by throwing, so one failed check inside either loop ends the whole
        /// countdown.
        /// </summary>
        void CheckPowerStateForFlagSetting(string msg)
        {
            if (powerManager != null)
            {
                FSPowerManager.State ret = powerManager.PowerState();

                if (ret != FSPowerManager.State.ON)
                {
                    throw new Exception("wrong power state for " + msg);
                }
            }
        }

        /// <summary>
        /// Sleeps in 10 ms steps until readyForUse reaches checkFlag; there is no timeout. If it
        /// had to wait at all, it logs the stack once at the end to show which caller arrived
        /// early.
        /// </summary>
        void WaitForReady(ReadyForUse checkFlag = ReadyForUse.Done)
        {
            bool bWaited = false;

            while (readyForUse < checkFlag)
            {
                if (!bWaited)
                {
                    bWaited = true;
                }

                FSLogger.Debug(String.Format("..w4r.. {0}|{1}", readyForUse, checkFlag));
                Thread.Sleep(10);
            }

            if (bWaited)
            {
                FSLogger.Info(String.Format("End of ..w4r.. : Check Caller -- {0}|{1}", readyForUse, checkFlag));
                FSLogger.Info(FSLogger.StackTrace);
            }
        }

        /// <summary>
        /// Replaces any existing cache object and keeps whatever SourceCache's constructor
        /// supplies. An empty or null list is only logged.
        /// </summary>
        void LoadSourceCache()
        {
            sourceCache = new SourceCache();

            if (sourceCache.SourceInfoList == null || sourceCache.SourceInfoList.Count <= 0)
            {
                FSLogger.Debug("No Cache Data");
            }
        }

        /// <summary>
        /// Only changes that come from SourceList are persisted. Cache-originated and other event
        /// types return early.
        /// </summary>
        void SaveSourceCache(SourceChangeEventType from)
        {
            if (sourceCache == null)
            {
                FSLogger.Debug("sourceCache is not created!!!");

                return;
            }

            if (from != SourceChangeEventType.SourceList)
            {
                FSLogger.Debug("No SourceList event - from [" + from.ToString() + "]");

                return;
            }

            FSLogger.Debug("request from SourceList ---> Process CACHE!!!");

            // Hands previousSourceInfoList to the cache's SourceInfoList setter.
            sourceCache.SourceInfoList = previousSourceInfoList;
        }

        #region CURRENT

        /// <summary>
        /// Does not block on its lock. If another call holds lockForGetCurrentSourceID, it returns
        /// false at once with the last remembered ID and service-type string. Otherwise the lookup
        /// runs on a LongRunning task that this method waits on, so the caller still blocks.
        /// key_value, when given, replaces the stored current-source config string; it may be JSON
        /// or a bare service name.
        /// </summary>
        bool GetCurrentSourceID(string key_value, out string _sourceID, out string _systemSourceType)
        {
            using (CheckTime _ = new CheckTime("GetCurrentSourceID"))
            {
                if (Monitor.TryEnter(lockForGetCurrentSourceID, TimeSpan.FromMilliseconds(0)))
                {
                    try
                    {
                        bool bRet = true;
                        string sourceID = null;
                        string systemSourceType = null;

                        Task task = Task.Factory.StartNew(() =>
                        {
                            FSReturn ret = FSReturn.FS_ERROR;
                            SourceServiceType serviceType = Manager.SourceServiceType.Unknown;
                            SourceType source = Manager.SourceType.NONE;
                            JObject obj = null;

                            // With no key_value the source type comes straight from the tuner and
                            // the service type from the stored current-source config value.
                            if (String.IsNullOrEmpty(key_value))
                            {
                                GetCurrentServiceTypeInfo(null, out serviceType, out obj);
                                FSTVDefine.FSTVSourceType ss = TunerAdapter.CurrentSourceType;

                                source = (SourceType)SourceTypeConveter((int)ss);
                            }
                            else
                            {
                                GetCurrentServiceTypeInfo(key_value, out serviceType, out obj);

                                if (obj != null)
                                {
                                    // The JSON's source_type is read as a tuner source enum and
                                    // mapped to the manager's SourceType through the int overload
                                    // of SourceTypeConveter.
                                    FSTVDefine.FSTVSourceType ss = obj["source_type"].ToObject<FSTVDefine.FSTVSourceType>();

                                    source = (SourceType)SourceTypeConveter((int)ss);
                                }
                            }

                            if ((previousSourceType == serviceType) && (previousSourceID == sourceID))
                            {
                                FSLogger.Error(String.Format("No change : [{0}==>{1}|{2}]", sourceID, serviceType, source), "GetCurrentSourceID");

                                return;
                            }

                            FSLogger.Error(String.Format("Run GetCurrentSourceID... [{0}==>{1}|{2}]", sourceID, serviceType, source), "GetCurrentSourceID");

                            // TvService needs only Phase1 and asks the tuner again, replacing the
                            // source derived above. VcService waits for Phase2. Any other type,
                            // including Unknown, fails.
                            switch (serviceType)
                            {
                                case Manager.SourceServiceType.TvService:
                                    WaitForReady(ReadyForUse.Phase1);

                                    ret = TunerAdapter.GetCurrentSource(out source);

                                    if ((ret == FSReturn.FS_OK) && source != Manager.SourceType.NONE)
                                    {
                                        // Because needToGenerateID is true, the previous-list
                                        // lookups are skipped, and an ID is generated unless the
                                        // seed is non-null.
                                        if (!GetCurrentSourceIDFromTVService(ref sourceID, source, true))
                                        {
                                            FSLogger.Error(String.Format("failed to retrieve currentSourceID : [{0}|{1}ADD=={2}]", previousSourceID, previousSourceType, serviceType), "GetCurrentSourceID");

                                            bRet = false;
                                        }
                                    }
                                    break;

                                case Manager.SourceServiceType.VcService:
                                    WaitForReady(ReadyForUse.Phase2);

                                    if ((obj != null) && (sourceID != null))
                                    {
                                        if (!GetInstance().GetSourceInfo(sourceID, out SourceInfo info))
                                        {
                                            GetInstance().GenerateSourceID(info);
                                        }
                                    }
                                    break;

                                default:
                                    FSLogger.Error(String.Format("Wrong Service Type: [{0}|{1}]", source, serviceType), "GetCurrentSourceID");

                                    bRet = false;
                                    break;
                            }

                            if (bRet)
                            {
                                FSLogger.Info(String.Format("Current sourceID : [{0}|{1}]", sourceID, serviceType));

                                // The bool overload of SourceTypeConveter turns a source with no
                                // mapping into a failure, even after an ID was resolved.
                                if (!SourceTypeConveter(source))
                                {
                                    FSLogger.Error(string.Format("no match source type : {0}", source), "GetCurrentSourceID");

                                    bRet = false;
                                }
                            }

                            // Only a successful lookup updates the remembered pair that the busy
                            // path below returns.
                            if (bRet)
                            {
                                previousSourceID = sourceID;
                                previousSourceType = serviceType;

                                // SourceServiceType is the map from service type to system string.
                                // GetCurrentServiceTypeInfo searches the same map in reverse.
                                systemSourceType = SourceServiceType[serviceType];
                            }
                        }, TaskCreationOptions.LongRunning);

                        try
                        {
                            // Wait rethrows task exceptions wrapped. Both outputs are then null,
                            // while bRet keeps whatever value the task had reached.
                            task.Wait();

                            _sourceID = sourceID;
                            _systemSourceType = systemSourceType;
                        }
                        catch (Exception exc)
                        {
                            FSLogger.Error(String.Format("Exception: {0}", exc));

                            _sourceID = null;
                            _systemSourceType = null;
                        }

                        return bRet;
                    }
                    finally
                    {
                        Monitor.Exit(lockForGetCurrentSourceID);
                    }
                }
                else
                {
                    FSLogger.Error(String.Format("Already processing... SKIP : [{0}|{1}]", previousSourceID, previousSourceType));

                    // Busy path: it returns the last successful result but reports false, because
                    // nothing was freshly resolved.
                    _sourceID = previousSourceID;
                    _systemSourceType = SourceServiceType[previousSourceType];

                    return (false);
                }
            }
        }

        /// <summary>
        /// Finds the service type from a current-source string. A JSON object supplies its
        /// source_type; any other string is used as the name itself. A null json means the stored
        /// CURRENT_SOURCE_INFO config is read instead. The name is matched against the values of
        /// SourceServiceType, and a name with no match gives Unknown. Any exception, such as
        /// malformed JSON or a missing source_type key, gives Unknown and a null obj.
        /// </summary>
        void GetCurrentServiceTypeInfo(string json, out SourceServiceType serviceType, out JObject obj)
        {
            try
            {
                string lastService;

                if (json == null)
                {
                    FSConfigAdapter.GetInstance().GetConfigStr(FSConfigAdapter.StrKey.CURRENT_SOURCE_INFO, out json);
                }

                string currentSource = null;

                // A null config string throws here and ends in the catch, which gives Unknown.
                if (json.StartsWith("{"))
                {
                    obj = JObject.Parse(json);

                    currentSource = obj["source_type"].ToString();
                }
                else
                {
                    currentSource = json;
                    obj = null;
                }

                FSConfigAdapter.GetInstance().GetConfigStr(FSConfigAdapter.StrKey.LAST_SERVICE, out lastService);

                FSLogger.Info($"CurrentSource : [{currentSource}]    LastService: [{lastService}]");

                SourceServiceType currentSourceServiceType = Manager.SourceServiceType.Unknown;

                var currentKvps = SourceServiceType.Where(kvp => kvp.Value == currentSource);
                var firstCurrentKvp = currentKvps.FirstOrDefault();

                // When nothing matches, FirstOrDefault returns a default pair with the default key
                // and a null value. Comparing with a fresh default pair detects that case.
                if (!firstCurrentKvp.Equals(new KeyValuePair<SourceServiceType, string>()))
                {
                    currentSourceServiceType = firstCurrentKvp.Key;
                }

                SourceServiceType lastServiceType = Manager.SourceServiceType.Unknown;

                var lastKvps = SourceServiceType.Where(kvp => kvp.Value == lastService);
                var firstLastKvp = lastKvps.FirstOrDefault();

                if (!firstLastKvp.Equals(new KeyValuePair<SourceServiceType, string>()))
                {
                    lastServiceType = firstLastKvp.Key;
                }

                FSLogger.Error(string.Format("ServiceType -- CurrentSource : [{0}]    LastService : [{1}]", currentSourceServiceType, lastServiceType));

                // When the current source names no known service but the last service was
                // VcService, VcService is used. For example, an unmapped current name with a last
                // service mapping to VcService gives VcService. If the last service maps to
                // anything else, the result stays Unknown.
                if ((currentSourceServiceType == Manager.SourceServiceType.Unknown) &&
                    (lastServiceType == Manager.SourceServiceType.VcService))
                {
                    serviceType = lastServiceType;

                    FSLogger.Debug(string.Format("Replace with LastService : [{0}]", serviceType));
                }
                else
                {
                    serviceType = currentSourceServiceType;

                    FSLogger.Debug(string.Format("Keep Current Source Type : [{0}]", serviceType));
                }
            }
            catch (Exception exc)
            {
                FSLogger.Debug(String.Format("Exception: {0}", exc));

                serviceType = Manager.SourceServiceType.Unknown;
                obj = null;
            }
        }

        /// <summary>
        /// Resolves an ID by source group. currentSourceID is in/out: it seeds the result and is
        /// always overwritten at the end. ret turns false only when a generated HDMI ID cannot be
        /// found. With needToGenerateID false, TV-like and HDMI sources consult the previous list
        /// first.
        /// </summary>
        bool GetCurrentSourceIDFromTVService(ref string currentSourceID, SourceType source, bool needToGenerateID)
        {
            string sourceID = currentSourceID;
            SourceType realSourceType = source;

            bool ret = true;

            FSLogger.Info($"Source Info : [{currentSourceID}]|[{source}]");

            switch (realSourceType)
            {
                case Manager.SourceType.TV:
                case Manager.SourceType.AV1:
                case Manager.SourceType.AV2:
                case Manager.SourceType.AV3:
                case Manager.SourceType.COMP1:
                case Manager.SourceType.COMP2:
                case Manager.SourceType.COMP3:
                    if (!needToGenerateID)
                    {
                        // Takes the first remembered entry with the same type and the Dvb_0
                        // activity index. If there is none, the default pair's null key falls
                        // through to generation below.
                        var previousSourceInfo = previousSourceInfoList.Where(info => info.Value.SourceType == realSourceType && 
                                                                                      info.Value.MbrActivityIndex == SourceMbrActivityIndex.Dvb_0);

                        KeyValuePair<string, SourceInfo> first = previousSourceInfo.FirstOrDefault();

                        sourceID = first.Key;
                    }

                    if (sourceID == null)
                    {
                        SourceInfo _info = new SourceInfo
                        {
                            SourceType = realSourceType,
                        };

                        // TV, AV and component IDs are generated from the source type alone.
                        sourceID = GetInstance().GenerateSourceID(_info);
                    }
                    break;

                case Manager.SourceType.HDMI1:
                case Manager.SourceType.HDMI2:
                case Manager.SourceType.HDMI3:
                case Manager.SourceType.HDMI4:
                case Manager.SourceType.HDMI5:
                case Manager.SourceType.HDMI6:
                    if (!needToGenerateID)
                    {
                        // The activity-index query runs under FSTimeoutCall with a limit of 5000.
                        // A false return is treated as a timeout and discards the ID.
                        bool bIsTimeout = FSTimeoutCall.Run<object>(param =>
                        {
                            SourceMbrActivityIndex cs = MbrManager.GetActivityIndexBySource(realSourceType);
                            if (cs != SourceMbrActivityIndex.Invalid)
                            {
                                try
                                {

                                    var previousSourceInfo = previousSourceInfoList.Where(info => info.Value.SourceType == realSourceType &&
                                                                                                  info.Value.MbrActivityIndex == cs);

                                    KeyValuePair<string, SourceInfo> first = previousSourceInfo.FirstOrDefault();
                                }
                                catch (Exception exc)
                                {
                                    FSLogger.Error($"Exception : {exc.Message}");
                                }
                            }
                            else
                            {
                                FSLogger.Error("failed to retrieve current activity index", "GetCurrentSourceIDFromTVService");
                                FSLogger.Error("failed to retrieve current activity index", "GetCurrentSourceIDFromTVService");
                                FSLogger.Error("failed to retrieve current activity index", "GetCurrentSourceIDFromTVService");

                                // Without an activity index, a non-null prior ID is kept only
                                // while IsPowerOn is true. Otherwise the ID is cleared so that it
                                // is regenerated below.
                                if (GetInstance().IsPowerOn() && sourceID != null)
                                {
                                    FSLogger.Error($"IsPowerOn() returns True  ==> Use Previous SourceID : [{sourceID}]", "GetCurrentSourceIDFromTVService");
                                }
                                else
                                {
                                    sourceID = null;
                                }
                            }
                        },
                        null,
                        5000);

                        if (!bIsTimeout)
                        {
                            FSLogger.Error("Timeout - Mbr.GetActivityIndex", "GetCurrentSourceIDFromTVService");

                            sourceID = null;
                        }
                    }

                    if (sourceID == null)
                    {
                        // HDMI IDs include the activity index, so the index is queried again,
                        // outside the timeout wrapper, before an ID is generated.
                        SourceMbrActivityIndex cs = MbrManager.GetActivityIndexBySource(realSourceType);

                        FSLogger.Debug($"Cannot find current sourceID ===> retry to get Current Activity Index : [{cs}]");

                        SourceInfo _info = new SourceInfo
                        {
                            SourceType = realSourceType,
                            MbrActivityIndex = cs
                        };

                        sourceID = GetInstance().GenerateSourceID(_info);

                        // A generated ID counts only if GetSourceInfo finds it. Otherwise the
                        // result is null and false.
                        GetInstance().GetSourceInfo(sourceID, out SourceInfo info);

                        if (info == null)
                        {
                            FSLogger.Error("cannot find [" + sourceID + "] ---> need to check MBR or non-existent source");

                            sourceID = null;
                            ret = false;
                        }
                    }
                    break;

                case Manager.SourceType.PLAYBACK:
                    FSLogger.Debug("PLAYBACK ---> Set Focus on LiveTV");

                    // PLAYBACK resolves to the TV source's name, so focus goes to live TV.
                    sourceID = Manager.SourceType.TV.ToString();
                    break;

                case Manager.SourceType.HDMIPBP:
                    FSLogger.Debug("HDMIPBP");

                    sourceID = Manager.SourceType.HDMIPBP.ToString();
                    break;

                // Unlisted types are only logged. The seed ID passes through unchanged and ret
                // stays true.
                default:
                    FSLogger.Error(String.Format("unknwon source : [{0}|{1}]/[{2}]", currentSourceID, sourceID, source));
                    break;
            }

            currentSourceID = sourceID;

            return ret;
        }

        /// <summary>
        /// Delivers a current-source change to all live subscribers, unless it repeats the last
        /// pair sent (same ID and service type). Handlers are collected from weak references under
        /// lockForCurrentSourceEvent and dispatched after the lock is released. Each one is queued
        /// through FSEventManager rather than called inline.
        /// </summary>
        void SendCurrentSourceEvent(CurrentSourceEventArgs e)
        {
            if (e.sourceID == lastSentCurrentSourceID && e.sourceServiceType == lastSentCurrentSourceServiceType)
            {
                FSLogger.Error("Same Source : [" + e.sourceID + "|" + e.sourceServiceType + "] ==> Do NOT send Event!!!");
            }
            else
            {
                using (CheckDeadlock _ = new CheckDeadlock("SendCurrentSourceEvent"))
                {
                    List<CurrentSourceEvent> _currentSourceEventHandler = new List<CurrentSourceEvent>();

                    lock (lockForCurrentSourceEvent)
                    {
                        foreach (WeakReference<CurrentSourceEvent> handler in currentSourceEventHandler)
                        {
                            // Handlers whose targets have been collected are skipped. The list of
                            // weak references itself is not pruned here.
                            handler.TryGetTarget(out CurrentSourceEvent _handler);

                            if (_handler != null)
                            {
                                _currentSourceEventHandler.Add(_handler);
                            }
                        }
                    }

                    foreach (CurrentSourceEvent t in _currentSourceEventHandler)
                    {
                        // Power is checked before each dispatch. On power-off the last-sent pair
                        // is cleared, so the same event is not suppressed later. Handlers already
                        // queued keep their events.
                        if (!GetInstance().IsPowerOn())
                        {
                            FSLogger.Error("POWER OFF ==> DO NOT SEND Update Event!!!");

                            lastSentCurrentSourceID = null;
                            lastSentCurrentSourceServiceType = null;

                            return;
                        }

                        // The handler and its args travel as a two-element param array. The
                        // callback unpacks them and calls the handler with the context's userdata.
                        FSEventManager.Send(context =>
                        {
                            if (((object[])context.param)[0] is CurrentSourceEvent fp)
                            {
                                fp(context.userdata, ((object[])context.param)[1] as CurrentSourceEventArgs);
                            }
                        }, new FSEventManager.Object(this, new object[] { t, e }), FSEventManager.Priority.NORMAL);
                    }

                    // Recorded after the loop, even when no handler was alive.
                    lastSentCurrentSourceID = e.sourceID;
                    lastSentCurrentSourceServiceType = e.sourceServiceType;

                    FSLogger.Error("Last Sent Source : [" + lastSentCurrentSourceID + "|" + lastSentCurrentSourceServiceType + "]");
                }
            }
        }

        #endregion
    }
}
