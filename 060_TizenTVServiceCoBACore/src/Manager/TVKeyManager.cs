/*
 * TVKeyManager is a singleton that answers queries about TVKey operator info and operator app
 * availability from a file-backed JSON cache. It launches operator apps and keeps weakly
 * referenced status listeners. The constructor creates the cache and then defers signal
 * subscription to FSLazyThread. Every query reads cache.Data() and returns false when there is no
 * data. TvModeCache separately caches the current TV mode. It fetches the mode on first demand
 * with a 5-second timeout and refetches it on a background thread whenever a TV-mode-changed
 * signal arrives.
 */
using System;
using System.Collections.Generic;
using System.Threading;
namespace Tizen.TV.Service.CoBA.Core.Manager
{
    using Tizen.TV.Broadcast.TVService;
    using Tizen.TV.Broadcast.TVService.Types;
    using Tizen.TV.Security.CA;
    using Tizen.TV.Service.CoBA.Common;

    public sealed partial class TVKeyManager : Singleton<TVKeyManager>
    {
        /// <summary>
        /// The defaults describe having no operator: disabled, null name and logo paths, and no
        /// installed operator.
        /// </summary>
        public class TVKeyOperatorInfo
        {
            public bool enabled = false;
            public string name = null;
            public string guideLogoPath = null;
            public string sourceLogoPath = null;
            public bool installedOperatorExist = false;
        }

        /// <summary>
        /// opAppURL holds entries only for app types whose URL was non-empty when BuildCache ran.
        /// </summary>
        public class TVKeyCacheData
        {
            public TVKeyOperatorInfo opInfo = new TVKeyOperatorInfo();
            public Dictionary<OperatorApplications.OperatorAppType, string> opAppURL = new Dictionary<OperatorApplications.OperatorAppType, string>();
        }

        /// <summary>
        /// The public set of launchable apps; TVKeyAppType maps each one to its operator app type.
        /// </summary>
        public enum TVKeyApp
        {
            Home,
            Guide,
            ChannelList,
        };


        private const string CACHE_FILENAME = ".tvkeyCache";

        private JsonFileCache<TVKeyCacheData> cache = null;

        /// <summary>
        /// Notify to multiple explicitly subscribed listeners
        /// remove listener whenever subscriber object is removed.
        /// </summary>
        private List<WeakReference<ITVKeyStatusListener>> listNotify = new List<WeakReference<ITVKeyStatusListener>>();

        /// <summary>
        /// Assigned by RegisterTVKeyStatusEvent and cleared in the finalizer.
        /// </summary>
        private SignalSubscriber tvkeySignalSubscriber = null;


        /// <summary>
        /// The cache is created before the subscription job is queued, so a signal callback finds a
        /// non-null cache.
        /// </summary>
        private TVKeyManager()
        {
            cache = new JsonFileCache<TVKeyCacheData>(CACHE_FILENAME, BuildCache, OnTVKeyCacheUpdated);
            FSLazyThread.RegisterJob(RegisterTVKeyStatusEvent, null);
        }

        ~TVKeyManager()
        {
            cache = null;
            tvkeySignalSubscriber = null;
        }


        /// <summary>
        /// The out values are nulled first so that every return path assigns them. When data
        /// exists, the name and paths are returned even if enabled is false, and the return value
        /// is the enabled flag.
        /// </summary>
        public bool GetTVKeyOperatorInfo(out string name, out string guideLogoPath, out string sourceLogoPath)
        {
            name = null;
            guideLogoPath = null;
            sourceLogoPath = null;

            var data = cache.Data();
            if (data == null || data.opInfo == null)
            {
                FSLogger.Debug($"GetTVKeyOperatorInfo = False");
                return false;
            }

            name = data.opInfo.name;
            guideLogoPath = data.opInfo.guideLogoPath;
            sourceLogoPath = data.opInfo.sourceLogoPath;

            FSLogger.Debug($"GetTVKeyOperatorInfo = {data.opInfo.enabled}, {data.opInfo.guideLogoPath}, {data.opInfo.sourceLogoPath}");
            return data.opInfo.enabled;
        }

        public bool IsinstalledOperatorExist()
        {
            TVKeyCacheData data = cache.Data();
            if (data == null || data.opInfo == null)
            {
                FSLogger.Debug($"GetTVKeyOperatorInfo = False");
                return false;
            }

            return data.opInfo.installedOperatorExist;
        }

        /// <summary>
        /// Three checks must all pass: data exists, the mapped type has an entry, and its URL is
        /// non-empty.
        /// </summary>
        public bool CheckTVKeyAppSupport(TVKeyApp app)
        {
            var data = cache.Data();
            if (data == null || data.opAppURL == null)
            {
                FSLogger.Debug($"CheckTVKeyAppSupport = False");
                return false;
            }
            if (!data.opAppURL.ContainsKey(TVKeyAppType(app)))
            {
                FSLogger.Debug($"CheckTVKeyAppSupport = False");
                return false;
            }
            if (string.IsNullOrEmpty(data.opAppURL[TVKeyAppType(app)]))
            {
                FSLogger.Debug($"CheckTVKeyAppSupport = False");
                return false;
            }

            FSLogger.Debug($"CheckTVKeyAppSupport = True");
            return true;
        }

        /// <summary>
        /// The default branch maps to Popup and is reached only by values outside the three named
        /// members, such as a cast integer.
        /// </summary>
        private OperatorApplications.OperatorAppType TVKeyAppType(TVKeyApp app)
        {
            switch (app)
            {
                case TVKeyApp.Home: return OperatorApplications.OperatorAppType.Home;
                case TVKeyApp.Guide: return OperatorApplications.OperatorAppType.Guide;
                case TVKeyApp.ChannelList: return OperatorApplications.OperatorAppType.ChannelList;
                default: return OperatorApplications.OperatorAppType.Popup;
            }
        }

        /// <summary>
        /// The check uses cached data, but the launch fetches a fresh OperatorApplications object.
        /// Exceptions are logged and not rethrown, so callers get no failure signal.
        /// </summary>
        public void LaunchTVKeyApplication(TVKeyApp app)
        {
            if (CheckTVKeyAppSupport(app) == false)
            {
                return;
            }

            using (new CheckTime($"LaunchTVKeyApplication [{app}]"))
            {
                try
                {
                    OperatorApplications tvkey = API.GetOperatorApplications();
                    if (tvkey == null)
                    {
                        FSLogger.Error("GetOperatorApplications FAILED.");
                        return;
                    }

                    FSLogger.Error($"Launching TVKey application [{app}]");
                    tvkey.TryLaunchOperatorApplication(TVKeyAppType(app));
                }
                catch (Exception e)
                {
                    FSLogger.Exception(e);
                }
            }
        }


        /// <summary>
        /// The weak reference keeps registration from holding the listener alive. Registering the
        /// same handler twice adds two entries, so it is notified twice.
        /// </summary>
        public void RegisterEventHandler(ITVKeyStatusListener handler)
        {
            lock (listNotify)
            {
                listNotify.Add(new WeakReference<ITVKeyStatusListener>(handler));
                FSLogger.Debug($"RegisterEventHandler {handler} Total : {listNotify.Count}");
            }
        }

        public void UnregisterEventHandler(ITVKeyStatusListener handler)
        {
            lock (listNotify)
            {
                // Removes every entry matching the handler, including duplicates, and then prunes
                // entries whose target is gone.
                listNotify.RemoveAll(item => item.Get() == handler);
                listNotify.RemoveAll(item => item.Get() == null);

                FSLogger.Debug($"UnregisterEventHandler {handler} Total : {listNotify.Count}");
            }
        }
    }


    public class TvModeCache : Singleton<TvModeCache>, ITvsSignalListener
    {
        /// <summary>
        /// Null means the mode has not been fetched yet, or the last fetch failed or timed out.
        /// </summary>
        private TvMode tvMode = null;
        private object tvModeLock = new object();

        /// <summary>
        /// Subscription to mode-change signals is deferred to FSLazyThread, as in TVKeyManager.
        /// </summary>
        private TvModeCache()
        {
            FSLazyThread.RegisterJob(Initialize, null);
        }

        ~TvModeCache()
        {
            TVSSignalSubscriber.GetInstance().Unsubscribe(SignalType.SIG_TV_MODE_CHANGED, this);
        }

        private void Initialize(object obj)
        {
            TVSSignalSubscriber.GetInstance().Subscribe(SignalType.SIG_TV_MODE_CHANGED, this);
        }

        /// <summary>
        /// The out parameter shadows the field; this.tvMode is the cached field. The nested lock
        /// taken in UpdateTvMode is on the same object and thread, and C# locks are re-entrant, so
        /// it does not block. Returns false when the fetch failed.
        /// </summary>
        public bool GetTvMode(out TvMode tvMode)
        {
            lock (tvModeLock)
            {
                if (this.tvMode == null)
                {
                    UpdateTvMode();
                }
                tvMode = this.tvMode;
            }

            return tvMode != null;
        }

        private void UpdateTvMode()
        {
            lock(tvModeLock)
            {
                // The field is cleared first so that a timeout or exception leaves it null, and
                // the next GetTvMode retries.
                tvMode = null;

                try
                {
                    TvMode tvsTvMode = new TvMode();
                    // The navigation query is limited to 5000 ms, and the lock is held throughout,
                    // so a concurrent GetTvMode waits up to that long.
                    var ret = FSTimeoutCall.Run<object>((o) =>
                    {
                        using (var navigation = TVServiceAPI.Instance().CreateServiceNavigation(Profile.Air, 0))
                        {
                            using (new CheckTime("IServiceNavigation::GetTvMode"))
                            {
                                navigation.GetTvMode(tvsTvMode);
                            }
                        }
                    }, null, 5000);

                    if (ret == false)
                    {
                        FSLogger.Error("GetTvMode timeout");
                        return;
                    }

                    // Published only after a successful, non-timed-out call.
                    tvMode = tvsTvMode;
                    FSLogger.Error($"Update currentTvMode(cache) : [{tvMode.antennaMode}, {tvMode.serviceMode}]");
                }
                catch (Exception e)
                {
                    FSLogger.Exception(e);
                }
            }
        }

        /// <summary>
        /// callback function from main thread
        /// </summary>
        public void OnTvsSignalReceived(SignalType signal)
        {
            // The refetch runs on a background thread so the signal thread isn't blocked for up to
            // 5 seconds. IsBackground keeps it from holding the process open. Other signal types
            // are ignored.
            switch (signal)
            {
                case SignalType.SIG_TV_MODE_CHANGED:
                    {
                        FSLogger.Debug("Reset TvMode cahce");
                        Thread thread = new Thread(UpdateTvMode);
                        thread.IsBackground = true;
                        thread.Start();
                        break;
                    }

                default:
                    break;
            }
        }
    }
}
