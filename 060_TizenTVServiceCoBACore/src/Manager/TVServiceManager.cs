/*
 * Wraps the TV service library behind a singleton that answers channel and service questions for
 * the rest of the program: service lists and counts, the current and latest services, the active
 * TV mode and which service to tune on a source change. Most reads go first to the shared
 * TVServiceCache in tvsCache. They fall back to live queries through IServiceNavigation or
 * IService, each run inside FSTimeoutCall.Run with a 5000 limit and logged rather than thrown on
 * failure. The constructor creates the cache and defers signal subscription to FSLazyThread.
 * Signals then arrive in OnTvsSignalReceived, which flags the cache or resyncs it, either at once
 * or after a debounce timer. TV mode reads come from TvModeCache, while SetTvMode writes through
 * to the service library.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using Tizen.TV.Broadcast.Pvr;
using Tizen.TV.Broadcast.TVService;
using Tizen.TV.Broadcast.TVService.API.Interface;
using Tizen.TV.Service.CoBA.BPI;
using Tizen.TV.Service.CoBA.BPI.Library;
using Tizen.TV.Service.CoBA.Common;
using ChType = Tizen.TV.Broadcast.TVService.Types.ChannelType;
using TvMode = Tizen.TV.Broadcast.TVService.Types.TvMode;
using ServiceData = Tizen.TV.Broadcast.TVService.Types.ServiceData;
using AntennaMode = Tizen.TV.Broadcast.TVService.Types.AntennaMode;
using ServiceMode = Tizen.TV.Broadcast.TVService.Types.ServiceMode;
using Profile = Tizen.TV.Broadcast.TVService.Types.Profile;
using CriteriaHelper = Tizen.TV.Broadcast.TVService.Types.CriteriaHelper;
using NavigationModeHelper = Tizen.TV.Broadcast.TVService.Types.NavigationModeHelper;
using SignalType = Tizen.TV.Broadcast.TVService.Types.SignalType;

namespace Tizen.TV.Service.CoBA.Core.Manager
{
    /// <summary>
    /// <b>TV Service Manager</b>
    /// </summary>
    /// <name>Tizen.TV.Service.CoBA.Core.Manager.TVServiceManager</name>
    public sealed class TVServiceManager : Singleton<TVServiceManager>, ITvsSignalListener, ITimer
    {
        /// <summary>
        /// Initialize ServiceList cache
        /// </summary>
        /// <name>Tizen.TV.Service.CoBA.Core.Manager.TVServiceManager.InitializeServiceListCache</name>
        /// <privilege>http://tizen.org/privilege/tv.administration</privilege>
        /// <feature>http://tizen.org/feature/tv.service.smarthub</feature>
        public void InitializeServiceListCache()
        {
            // Delegates straight to the shared cache that the cache-backed methods in this class
            // read from.
            tvsCache.Initialize();
        }

        /// <summary>
        /// Subscribe ServiceListChanged event
        /// </summary>
        /// <param name="handler">The event Listener interface</param>
        /// <name>Tizen.TV.Service.CoBA.Core.Manager.TVServiceManager.RegisterServiceListChangedHandler</name>
        /// <privilege>http://tizen.org/privilege/tv.administration</privilege>
        /// <feature>http://tizen.org/feature/tv.service.smarthub</feature>
        public void RegisterServiceListChangedHandler(IServiceListChangedListener handler)
        {
            FSLogger.Debug();
            // Listeners are handed to the shared cache rather than stored here, and
            // UnregisterServiceListChangedHandler removes them through the same cache.
            tvsCache.RegisterEventHandler(handler);
        }

        /// <summary>
        /// Unsubscribe ServiceListChanged event
        /// </summary>
        /// <param name="handler">The event Listener interface</param>
        /// <name>Tizen.TV.Service.CoBA.Core.Manager.TVServiceManager.UnregisterServiceListChangedHandler</name>
        /// <privilege>http://tizen.org/privilege/tv.administration</privilege>
        /// <feature>http://tizen.org/feature/tv.service.smarthub</feature>
        public void UnregisterServiceListChangedHandler(IServiceListChangedListener handler)
        {
            FSLogger.Debug();
            tvsCache.UnregisterEventHandler(handler);
        }

        /// <summary>
        /// Subscribe TVService signal
        /// </summary>
        /// <pre>DRM component should be initialized</pre>
        /// <param name="handler">handler calls when the event occurs.</param>
        /// <name>Tizen.TV.Service.CoBA.Core.Manager.TVServiceManager.RegisterTvsSignalHandler</name>
        /// <privilege>http://tizen.org/privilege/tv.administration</privilege>
        /// <feature>http://tizen.org/feature/tv.service.smarthub</feature>
        [Obsolete("RegisterTvsSignalHandler is deprecated, please use TVSSignalSubscriber class instead.")]
        [EditorBrowsable(EditorBrowsableState.Never)]
        public void RegisterTvsSignalHandler(ITvsSignalListener handler)
        {
            // Forwards to the TVSSignalSubscriber singleton, the same subscriber this class uses
            // for its own subscriptions in SubscribeEvents.
            TVSSignalSubscriber.GetInstance().RegisterTvsSignalHandler(handler);
        }

        /// <summary>
        /// Unsubscribe TVService signal
        /// </summary>
        /// <pre>DRM component should be initialized, TvsSignal subscribed</pre>
        /// <param name="handler">handler calls when the event occurs.</param>
        /// <name>Tizen.TV.Service.CoBA.Core.Manager.TVServiceManager.UnregisterTvsSignalHandler</name>
        /// <privilege>http://tizen.org/privilege/tv.administration</privilege>
        /// <feature>http://tizen.org/feature/tv.service.smarthub</feature>
        [Obsolete("UnregisterTvsSignalHandler is deprecated, please use TVSSignalSubscriber class instead.")]
        [EditorBrowsable(EditorBrowsableState.Never)]
        public void UnregisterTvsSignalHandler(ITvsSignalListener handler)
        {
            TVSSignalSubscriber.GetInstance().UnregisterTvsSignalHandler(handler);
        }

        /// <summary>
        /// Get the all service information
        /// </summary>
        /// <name>Tizen.TV.Service.CoBA.Core.Manager.TVServiceManager.GetAllServiceData</name>
        /// <returns>Return the service data list</returns>
        /// <privilege>http://tizen.org/privilege/tv.administration</privilege>
        /// <feature>http://tizen.org/feature/tv.service.smarthub</feature>
        public List<ServiceData> GetAllServiceData()
        {
            FSLogger.Debug();
            // Served only from the cache, with no live fallback, unlike GetRFChannelCount and
            // GetFirstServiceID.
            return tvsCache.GetAllServiceData();
        }

        /// <summary>
        /// Get service data with service ID
        /// </summary>
        /// <pre>TVS APIs should be instanced</pre>
        /// <param name="serviceID">Service ID</param>
        /// <name>Tizen.TV.Service.CoBA.Core.Manager.TVServiceManager.GetServiceData</name>
        /// <returns>Returns the ServiceData object if success to get. else returns null</returns>
        /// <privilege>http://tizen.org/privilege/tv.administration</privilege>
        /// <feature>http://tizen.org/feature/tv.service.smarthub</feature>
        public ServiceData GetServiceData(string serviceID)
        {
            FSLogger.Debug($"GetServiceData {serviceID}");
            // Looks the id up in the cache only; GetTVServiceIDForSourceChange relies on a null
            // result here to reject an id the cache does not hold.
            return tvsCache.GetServiceData(serviceID);
        }

        /// <summary>
        /// Get RF channel count
        /// </summary>
        /// <name>Tizen.TV.Service.CoBA.Core.Manager.TVServiceManager.GetRFChannelCount</name>
        /// <pre>Should be after setting TvMode at least once</pre>
        /// <returns>Return the value of RF channel count.</returns>
        /// <privilege>http://tizen.org/privilege/tv.administration</privilege>
        /// <feature>http://tizen.org/feature/tv.service.smarthub</feature>
        public int GetRFChannelCount()
        {
            FSLogger.Debug();
            // When the cache is in use its count is returned directly; otherwise the count is
            // queried live for the RF source in the current antenna and service mode.
            if (tvsCache.UseCache())
            {
                return tvsCache.GetRFChannelCount();
            }

            // Stays 0 when the current TV mode cannot be read, so a caller cannot tell an unknown
            // mode from an empty channel list.
            int count = 0;
            if (GetCurrentTvMode(out TvMode tvMode))
            {
                count = GetServiceCountInSpecificMode(TVSourceType.RF, tvMode.antennaMode, tvMode.serviceMode);
            }
            return count;
        }

        /// <summary>
        /// Get first service id
        /// </summary>
        /// <name>Tizen.TV.Service.CoBA.Core.Manager.TVServiceManager.GetFirstServiceID</name>
        /// <param name="isSourceRF">true = get by source tv, false = get by source not tv</param>
        /// <returns>The value of ServiceID</returns>
        /// <privilege>http://tizen.org/privilege/tv.administration</privilege>
        /// <feature>http://tizen.org/feature/tv.service.smarthub</feature>
        public ulong GetFirstServiceID(bool isSourceRF)
        {
            // 0 is the result whenever the mode is unknown, the lookup finds nothing, or an
            // exception is caught and logged.
            ulong serviceID = 0;

            try
            {
                FSLogger.Debug($"GetFirstServiceID {isSourceRF}");
                if (tvsCache.UseCache())
                {
                    return tvsCache.GetFirstServiceIDFromCache(isSourceRF);
                }

                if (GetCurrentTvMode(out TvMode tvMode))
                {
                    // isSourceRF maps true to TVSourceType.RF and false to TVSourceType.TVPlus.
                    // The helper's bool result is not used, because serviceID already holds 0 if
                    // nothing was found.
                    GetFirstServiceIDFromTVS(ref serviceID, isSourceRF ? TVSourceType.RF : TVSourceType.TVPlus, tvMode);
                }
            }
            catch (Exception e)
            {
                FSLogger.Exception(e);
            }

            return serviceID;
        }

        /// <summary>
        /// Get the current TV mode
        /// </summary>
        /// <param name="tvMode">TvMode</param>
        /// <name>Tizen.TV.Service.CoBA.Core.Manager.TVServiceManager.GetCurrentTvMode</name>
        /// <returns>Returns true if success to get else returns false.</returns>
        /// <privilege>http://tizen.org/privilege/tv.administration</privilege>
        /// <feature>http://tizen.org/feature/tv.service.smarthub</feature>
        public bool GetCurrentTvMode(out TvMode tvMode)
        {
            // Reads the mode held by TvModeCache instead of asking the service library; SetTvMode
            // in this class does not write to TvModeCache itself.
            return TvModeCache.GetInstance().GetTvMode(out tvMode);
        }

        /// <summary>
        /// Get current service data
        /// </summary>
        /// <name>Tizen.TV.Service.CoBA.Core.Manager.TVServiceManager.GetCurrentServiceData</name>
        /// <param name="profile">profile type</param>
        /// <returns>Returns the ServiceData object</returns>
        /// <privilege>http://tizen.org/privilege/tv.administration</privilege>
        /// <feature>http://tizen.org/feature/tv.service.smarthub</feature>
        public ServiceData GetCurrentServiceData(Profile profile = Profile.Primary)
        {
            // Created up front and filled in by the navigation call, so the caller always receives
            // an object and never null, even after a timeout or exception, when it may still be
            // unfilled.
            var serviceData = new ServiceData();
            try
            {
                // A false result from FSTimeoutCall.Run is treated as a timeout, and it is only
                // logged.
                bool result = FSTimeoutCall.Run(delegate (object o)
                {
                    // The navigation object is created per call and disposed before the delegate
                    // returns.
                    using (IServiceNavigation serviceNavigation = TVServiceAPI.Instance().CreateServiceNavigation(profile, 0))
                    {
                        // The channel type is cast from -1, the same value this class uses
                        // elsewhere as the no-filter sentinel for enum parameters.
                        CriteriaHelper criteriaHelper = TVServiceCache.CreateTVSCriteria((ChType)(-1), null);
                        serviceNavigation.GetCurrentServiceInfo(criteriaHelper, serviceData);
                    }
                }, null, 5000, "GetCurrentServiceData");
                if (!result)
                {
                    FSLogger.Error("GetCurrentServiceData Timeout");
                }
            }
            catch (Exception e)
            {
                FSLogger.Exception(e);
            }
            return serviceData;
        }

        /// <summary>
        /// Get AntennaMode
        /// </summary>
        /// <name>Tizen.TV.Service.CoBA.Core.Manager.TVServiceManager.GetAntennaMode</name>
        /// <returns>The value of AntennaMode</returns>
        /// <privilege>http://tizen.org/privilege/tv.administration</privilege>
        /// <feature>http://tizen.org/feature/tv.service.smarthub</feature>
        public AntennaMode GetAntennaMode()
        {
            // When the mode cannot be read, the value cast from -1 is returned, which the log
            // calls undefined. Callers should compare against it rather than expect an exception.
            if (!GetCurrentTvMode(out TvMode tvMode))
            {
                FSLogger.Error("Failed to GetCurrentTvMode, return AntennaMode.Undefined");
                return (AntennaMode)(-1);
            }
            FSLogger.Error($"AntennaMode [{tvMode.antennaMode}]");
            return tvMode.antennaMode;
        }

        /// <summary>
        /// Get ServiceMode
        /// </summary>
        /// <name>Tizen.TV.Service.CoBA.Core.Manager.TVServiceManager.GetServiceMode</name>
        /// <returns>The value of ServiceMode</returns>
        /// <privilege>http://tizen.org/privilege/tv.administration</privilege>
        /// <feature>http://tizen.org/feature/tv.service.smarthub</feature>
        public ServiceMode GetServiceMode()
        {
            // Same pattern as GetAntennaMode: -1 cast to ServiceMode on failure, otherwise the
            // service part of the cached mode.
            if (!GetCurrentTvMode(out TvMode tvMode))
            {
                FSLogger.Error("Failed to GetCurrentTvMode, return AntennaMode.Undefined");
                return (ServiceMode)(-1);
            }
            FSLogger.Error($"ServiceMode [{tvMode.serviceMode}]");
            return tvMode.serviceMode;
        }

        /// <summary>
        /// Get the latest ServiceID
        /// </summary>
        /// <name>Tizen.TV.Service.CoBA.Core.Manager.TVServiceManager.GetLatestServiceID</name>
        /// <param name="isSourceRF">true = get by source tv, false = get by source not tv</param>
        /// <returns>The value of ServiceID</returns>
        /// <privilege>http://tizen.org/privilege/tv.administration</privilege>
        /// <feature>http://tizen.org/feature/tv.service.smarthub</feature>
        public string GetLatestServiceID(bool isSourceRF)
        {
            try
            {
                bool success = false;
                ulong serviceID = 0;
                // First asks the service library for the latest service under the current TV mode;
                // success stays false if the mode is unknown or that call fails.
                if (GetCurrentTvMode(out TvMode tvMode))
                {
                    success = GetLatestServiceIDFromTVS(ref serviceID, isSourceRF ? TVSourceType.RF : TVSourceType.TVPlus, tvMode);
                }

                // Falls back to the first service, taken from the cache when it is in use or
                // queried live otherwise, and this may itself be 0. Example: with no latest RF
                // service and no RF channels, the result is the string "0".
                if (!success)
                {
                    serviceID = GetFirstServiceID(isSourceRF);
                    FSLogger.Error("[First ServiceID] " + (isSourceRF ? "RF" : "TVPlus") + " => " + serviceID);
                }

                return serviceID.ToString();
            }
            catch (Exception e)
            {
                FSLogger.Exception(e);
            }

            // null is returned only when an exception escapes the steps above; an empty result is
            // otherwise the string "0".
            return null;
        }

        /// <summary>
        /// Get TVService id that will be used for sourcechange
        /// </summary>
        /// <name>Tizen.TV.Service.CoBA.Core.Manager.TVServiceManager.GetTVServiceIDForSourceChange</name>
        /// <param name="type">TVSourceType</param>
        /// <param name="serviceID">serviceID for sourcechange</param>
        /// <privilege>http://tizen.org/privilege/tv.administration</privilege>
        /// <feature>http://tizen.org/feature/tv.service.smarthub</feature>
        public void GetTVServiceIDForSourceChange(TVSourceType type, out string serviceID)
        {
            // null tells the caller to leave the service id out of the source change; it stays
            // null for any source other than RF and TVPlus.
            serviceID = null;

            if (type != TVSourceType.RF && type != TVSourceType.TVPlus)
            {
                return;
            }

            // getTVPlusTvMode stays true except on the TVPlus path that chooses its own TV mode,
            // and only when it is true is the final id checked against the cache.
            bool getTVPlusTvMode = true;
            if (type == TVSourceType.RF)
            {
                // The argument is always true on this branch, so the latest RF id, or its
                // first-service fallback, is used.
                serviceID = GetLatestServiceID(type == TVSourceType.RF);
            }
            else if (type == TVSourceType.TVPlus)
            {
                // The virtual service count comes from the cache. When TVPlus services exist, the
                // latest TVPlus id is taken under the current TV mode.
                int virtualServiceCount = tvsCache.GetVirtualServiceCount();
                if (virtualServiceCount > 0)
                {
                    serviceID = GetLatestServiceID(type == TVSourceType.RF);
                }
                else
                {
                    // The cache knows no virtual services, so a TV mode that actually has TVPlus
                    // services is picked from the priority list and the id is looked up under that
                    // mode.
                    getTVPlusTvMode = false;
                    if (GetTvModeForSourceChange(type, out TvMode getTvMode))
                    {
                        ulong resultSeviceID = 0;
                        // Tries latest, then first. GetFirstServiceIDFromTVS returns true for
                        // TVPlus even when no channel type yields a service, and in that case the
                        // id becomes "0".
                        bool getServiceID = GetLatestServiceIDFromTVS(ref resultSeviceID, type, getTvMode);
                        if (!getServiceID)
                        {
                            getServiceID = GetFirstServiceIDFromTVS(ref resultSeviceID, type, getTvMode);
                        }

                        if (getServiceID)
                        {
                            serviceID = resultSeviceID.ToString();
                            // If the chosen mode differs from the current one, the TV is switched
                            // to it. SetTvMode's result is not checked, and nothing is switched if
                            // the current mode cannot be read.
                            if (GetCurrentTvMode(out TvMode crtTvMode))
                            {
                                if (crtTvMode != getTvMode)
                                {
                                    SetTvMode(getTvMode);
                                }
                            }
                        }
                    }
                }
            }

            // On RF the candidate may be replaced when a recording in progress blocks channel
            // changes.
            if (type == TVSourceType.RF)
            {
                bool isCHchangeAvailable = true;
                ControlAPI pvrAPI = ControlAPI.GetInstance();

                if (pvrAPI != null)
                {
                    // ulong.Parse needs serviceID to be a decimal number; here it holds the string
                    // produced by GetLatestServiceID.
                    int ret = pvrAPI.IsChChangeAvailableOnRecording(ulong.Parse(serviceID), ref isCHchangeAvailable);
                    FSLogger.Error($"IsChChangeAvailableOnRecording ret: {ret}, result: {isCHchangeAvailable}");
                    // Replacement happens only if the check itself succeeded (ret 0), the
                    // candidate is not "0", and a change is reported as not allowed. Example:
                    // candidate "1234" blocked while service 77 is recording gives "77".
                    if (ret == 0 && !string.Equals(serviceID, "0") && !isCHchangeAvailable)
                    {
                        // A two-slot buffer is handed to the PVR API. RecordingSize reports how
                        // many slots were filled, and only the first entry is used.
                        ulong[] RecordingServiceIDs = new ulong[2];
                        int RecordingSize = 0;

                        int listRet = pvrAPI.GetRecordingServiceidList(RecordingServiceIDs, ref RecordingSize);
                        if (listRet == 0)
                        {
                            FSLogger.Error($"count of service id : {RecordingSize}");
                            if (RecordingSize > 0 && RecordingServiceIDs != null)
                            {
                                FSLogger.Error($"Set latestServiceID as first recording service id : {RecordingServiceIDs[0]}");
                                serviceID = RecordingServiceIDs[0].ToString();
                            }
                        }
                        else
                        {
                            FSLogger.Error($"GetRecordingServiceidList return {listRet}");
                        }
                    }
                }
            }

            if (serviceID != null)
            {
                // Validation runs only when the cache is in use; without it, the id is returned
                // unchecked.
                if (tvsCache.UseCache())
                {
                    // Check ServiceData about service id deduced from TVS
                    if (getTVPlusTvMode && GetServiceData(serviceID) == null)
                    {
                        // An RF id of "0" is kept even though the cache has no entry for it; any
                        // other unknown id is dropped to null.
                        if (type == TVSourceType.RF && string.Equals(serviceID, "0"))
                        {
                            FSLogger.Debug("serviceID as 0");
                        }
                        else
                        {
                            FSLogger.Error("Skip service id payload because of invalid serviceID:[" + serviceID + "] ==> NULL");
                            serviceID = null;
                        }
                    }
                }
            }
            FSLogger.Debug("ServiceID for Source Change : [" + serviceID + "]");
        }

        /// <summary>
        /// Get service count with particular antenna mode and service mode
        /// </summary>
        /// <name>Tizen.TV.Service.CoBA.Core.Manager.TVServiceManager.GetServiceCount</name>
        /// <param name="antennaMode">antenna mode(air/cable/satellite...)</param>
        /// <param name="serviceMode">service mode(tv/radio...)</param>
        /// <pre>TvsCache should be created</pre>
        /// <returns>Return the value of service count.</returns>
        /// <privilege>http://tizen.org/privilege/tv.administration</privilege>
        /// <feature>http://tizen.org/feature/tv.service.smarthub</feature>
        public int GetServiceCount(AntennaMode antennaMode, ServiceMode serviceMode)
        {
            // Always counts RF services, with the antenna and service modes applied as filters by
            // CreateCriteria. A failed query is only logged, so 0 can mean either no services or
            // an error.
            return GetServiceCountInSpecificMode(TVSourceType.RF, antennaMode, serviceMode);
        }

        /// <summary>
        /// Get virtual service count
        /// </summary>
        /// <name>Tizen.TV.Service.CoBA.Core.Manager.TVServiceManager.GetVirtualServiceCount</name>
        /// <param name="count">count for out parameter</param>
        /// <pre>TvsCache should be created</pre>
        /// <returns>true or false</returns>
        /// <privilege>http://tizen.org/privilege/tv.administration</privilege>
        /// <feature>http://tizen.org/feature/tv.service.smarthub</feature>
        public bool GetVirtualServiceCount(ref int count)
        {
            // Counts TVPlus services across all modes through GetServiceCountOfFullScanned. When
            // the query fails or times out, count is 0 and the result is false.
            return GetServiceCountOfFullScanned(ref count, TVSourceType.TVPlus);
        }

        /// <summary>
        /// Get the service count of requested tv mode
        /// </summary>
        /// <name>Tizen.TV.Service.CoBA.Core.Manager.TVServiceManager.GetServiceCountWithTVMode</name>
        /// <param name="tvMode">tv mode</param>
        /// <param name="count">count for out parameter</param>
        /// <privilege>http://tizen.org/privilege/tv.administration</privilege>
        /// <feature>http://tizen.org/feature/tv.service.smarthub</feature>
        public bool GetServiceCountWithTVMode(TvMode tvMode, ref int count)
        {
            // Reset first so the caller sees 0 on every failure path.
            count = 0;

            try
            {
                int ret = 0;
                int serviceCount = 0;
                // The mode info is pushed to the service library before counting, and only a
                // return of 1 within the time limit counts as success. Both navigations in this
                // method use Profile.Primary with a second argument of 1, where the other
                // navigations in this class pass 0.
                bool result = FSTimeoutCall.Run(delegate (object o)
                {
                    using (IServiceNavigation serviceNavigation = TVServiceAPI.Instance().CreateServiceNavigation(Profile.Primary, 1))
                    {
                        ret = serviceNavigation.SetTvModeInfo(tvMode, false);
                    }
                }, null, 5000, "GetServiceCountWithTVMode");
                if (ret != 1 || !result)
                {
                    FSLogger.Error($"Fail to SetTvModeInfo. ret: {ret}, timeoutRet: {result}");
                    return false;
                }

                // The count uses the navigation criteria from NavigationModeHelper with no source
                // or mode filter of its own; a negative return or a timeout is a failure.
                result = FSTimeoutCall.Run(delegate (object o)
                {
                    CriteriaHelper criteriaHelper = new CriteriaHelper();
                    using (new CheckTime("GetNavigationCriteria"))
                    {
                        NavigationModeHelper.GetNavigationCriteria(0, ref criteriaHelper, 0);
                    }
                    criteriaHelper.Fetch(12);
                    using (IServiceNavigation serviceNavigation = TVServiceAPI.Instance().CreateServiceNavigation(Profile.Primary, 1))
                    {
                        ret = serviceNavigation.GetServiceCount(criteriaHelper, ref serviceCount);
                    }
                }, null, 5000, "GetServiceCountWithTVMode");
                if (ret < 0 || !result)
                {
                    count = 0;
                    FSLogger.Error($"Fail to GetServiceCount. ret: {ret}, timeoutRet: {result}");
                    return false;
                }

                count = serviceCount;
                FSLogger.Error($"service count {count}, tvMode [AntennaMode: {tvMode.antennaMode}, ServiceMode: {tvMode.serviceMode}]");
            }
            catch (Exception e)
            {
                FSLogger.Exception(e);
            }

            // Also reached after a caught exception, in which case count is still 0 but the result
            // is true.
            return true;
        }

        /// <summary>
        /// TVS cache delay time for synchronous with TVService
        /// </summary>
        /// <description>
        /// When Locale is updated, TVS API might send the signal of SIDynamicUpdate like EPGDynamicUpdate(185).
        /// In addition to that, when MaxChannel, which is defined by each country, is updated between scans, APP would update service list and database at one-time.
        /// Therefore, after updating Locale by CoBA, it needs to wait until service info of TVS API are updated and the cache would be updated in CoBA to prevent missing cache of CH Edit.
        /// </description>
        /// <name>Tizen.TV.Service.CoBA.Core.Manager.TVServiceManager.OnLocaleChanged</name>
        /// <param name="changedLocale">changedLocale</param>
        /// <privilege>http://tizen.org/privilege/tv.administration</privilege>
        /// <feature>http://tizen.org/feature/tv.service.smarthub</feature>
        public void OnLocaleChanged(string changedLocale)
        {
            FSLogger.Error("Sync TVService cache because of locale changed.");
            // Unlike SiDynamicUpdate signals, a locale change syncs the cache immediately rather
            // than through the debounce timer.
            tvsCache.SyncCache();
        }

        /// <summary>
        /// Check if TVS Cache Thread is running
        /// </summary>
        /// <name>Tizen.TV.Service.CoBA.Core.Manager.TVServiceManager.IsTVSCacheThreadRunning</name>
        /// <returns>Return whether TVS Cache Thread is running or not</returns>
        /// <privilege>http://tizen.org/privilege/tv.administration</privilege>
        /// <feature>http://tizen.org/feature/tv.service.smarthub</feature>
        public bool IsTVSCacheThreadRunning()
        {
            FSLogger.Debug();
            // Answers from the cache's own state; nothing is queried from the service library.
            return tvsCache.IsTVSCacheThreadRunning();
        }

        /// <summary>
        /// Check if it is already not possible as TVSCache SESSION lock is occupiedibecase as CH SEARCH IS TAKE PLACE
        /// </summary>
        /// <name>Tizen.TV.Service.CoBA.Core.Manager.TVServiceManager.IsChannelSearchRunning</name>
        /// <returns>true if Channel search is occuring</returns>
        /// <privilege>http://tizen.org/privilege/tv.administration</privilege>
        /// <feature>http://tizen.org/feature/tv.service.smarthub</feature>
        public bool IsChannelSearchRunning()
        {
            FSLogger.Debug("IsChannelScanRunning");
            // A plain property read on the cache with no live query behind it.
            return tvsCache.IsChannelSearchRunning;
        }

        /// <summary>
        /// Set TVMode
        /// </summary>
        /// <param name="tvMode">TvMode</param>
        /// <name>Tizen.TV.Service.CoBA.Core.Manager.TVServiceManager.SetTvMode</name>
        /// <returns>Returns true if success to set else returns false.</returns>
        /// <privilege>http://tizen.org/privilege/tv.administration</privilege>
        /// <feature>http://tizen.org/feature/tv.service.smarthub</feature>
        public bool SetTvMode(TvMode tvMode)
        {
            try
            {
                // Setting the mode already reported by TvModeCache counts as success without
                // calling the service library. If the current mode cannot be read, the set is
                // attempted anyway.
                if (GetCurrentTvMode(out TvMode currentTvMode))
                {
                    if (tvMode == currentTvMode)
                    {
                        FSLogger.Info("no need to SetTvMode");
                        return true;
                    }
                }

                int ret = 0;
                bool result = FSTimeoutCall.Run(delegate (object o)
                {
                    using (IServiceNavigation serviceNavigation = TVServiceAPI.Instance().CreateServiceNavigation(Profile.Primary, 0))
                    {
                        // DB.PACKAGE_NAME is passed with the mode. Only a return of 1 within the
                        // time limit counts as success.
                        ret = serviceNavigation.SetTvMode(tvMode, DB.PACKAGE_NAME);
                    }
                }, null, 5000, "SetTvMode");

                if (ret != 1 || !result)
                {
                    FSLogger.Error($"Fail to SetTvMode. ret: {ret}, timeoutRet: {result}");
                    return false;
                }
                FSLogger.Error($"Success to SetTvMode. [{tvMode.antennaMode}] ServiceMode[{tvMode.serviceMode}]");
            }
            catch (Exception e)
            {
                // Any exception is logged and reported as failure, unlike
                // GetServiceCountWithTVMode, which returns true after one.
                FSLogger.Exception(e);
                return false;
            }

            return true;
        }


        /// <summary>
        /// Get the TvMode for source change
        /// </summary>
        /// <param name="source">source</param>
        /// <param name="tvMode">out TvMode</param>
        /// <name>Tizen.TV.Service.CoBA.Core.Manager.TVServiceManager.GetTvModeForSourceChange</name>
        /// <returns>return true/false</returns>
        /// <privilege>http://tizen.org/privilege/tv.administration</privilege>
        /// <feature>http://tizen.org/feature/tv.service.smarthub</feature>
        public bool GetTvModeForSourceChange(TVSourceType source, out TvMode tvMode)
        {
            // tvMode stays null for sources other than RF and TVPlus, and the returned bool only
            // reports whether it was set.
            tvMode = null;

            switch (source)
            {
                case TVSourceType.RF:
                    // RF uses the current mode as it is, even if that mode has no RF services.
                    if (GetCurrentTvMode(out TvMode currentTVMode))
                    {
                        tvMode = currentTVMode;
                    }
                    break;
                case TVSourceType.TVPlus:
                    List<Tuple<AntennaMode, ServiceMode>> tvModePriorityList;
                    // The list's own return value is not needed: on failure the list is empty and
                    // the Count check skips the search.
                    GetTvModePriorityList(out tvModePriorityList);
                    if (tvModePriorityList.Count > 0)
                    {
                        int i = 0;
                        // Picks the first mode in priority order with at least one TVPlus service;
                        // i equals Count when none has any. Example: list [Cable/Tv, Air/Tv, ...]
                        // with 0 TVPlus services on Cable and 5 on Air stops at i = 1 and yields
                        // Air/Tv.
                        for (i = 0; i < tvModePriorityList.Count; i++)
                        {
                            // Each candidate is counted live, so every step is a separate timed
                            // call to the service library.
                            int getCount = GetServiceCountInSpecificMode(TVSourceType.TVPlus, tvModePriorityList[i].Item1, tvModePriorityList[i].Item2);
                            if (getCount > 0)
                            {
                                break;
                            }
                        }
                        if (i < tvModePriorityList.Count)
                        {
                            tvMode = new TvMode(tvModePriorityList[i].Item1, tvModePriorityList[i].Item2);
                        }
                    }
                    break;
                default:
                    break;
            }

            if (tvMode != null)
            {
                FSLogger.Info($"TvMode AntennaMode[{tvMode.antennaMode}] ServiceMode[{tvMode.serviceMode}]");
                return true;
            }
            FSLogger.Info("Failed to get TvMode");
            return false;
        }

        /// <summary>
        /// Find the service with ServiceID
        /// </summary>
        /// <param name="serviceID">Service ID</param>
        /// <param name="findDeletedService">Find deleted service or not</param>
        /// <name>Tizen.TV.Service.CoBA.Core.Manager.TVServiceManager.FindService</name>
        /// <returns>Returns the service data. If failed to find returns null.</returns>
        /// <privilege>http://tizen.org/privilege/tv.administration</privilege>
        /// <feature>http://tizen.org/feature/tv.service.smarthub</feature>
        /// <remarks> If findDeletedService is true, the deleted service can also be find.</remarks>
        public ServiceData FindService(string serviceID, bool findDeletedService = false)
        {
            // Filled by FindService only on a positive return; otherwise the instance is discarded
            // and null is returned.
            var data = new ServiceData();
            try
            {
                int ret = 0;
                bool result = FSTimeoutCall.Run(delegate (object o)
                {
                    using (IService service = TVServiceAPI.Instance().CreateService())
                    {
                        // Filters by the given id with the -1 channel type sentinel, then adds the
                        // condition keyed 23 with the negated flag, so findDeletedService true
                        // passes false.
                        CriteriaHelper criteriaHelper = TVServiceCache.CreateTVSCriteria((ChType)(-1), serviceID);
                        criteriaHelper.Where(23, !findDeletedService);
                        using (new CheckTime("IService::FindService [" + serviceID + "]"))
                        {
                            ret = service.FindService(criteriaHelper, data, true);
                        }
                    }
                }, null, 5000, "FindService");

                // Return codes: a negative value is an error, 0 means no match, and anything above
                // 0 means data was filled. Each failure returns null.
                if (ret < 0 || !result)
                {
                    FSLogger.Error($"Fail to FindService. ret: {ret}, timeoutRet: {result}");
                    return null;
                }

                if (ret == 0)
                {
                    FSLogger.Error("Can not find serviedata by service id [" + serviceID + "]");
                    return null;
                }

                FSLogger.Error($"Found! [{data.GetServiceId()}] {data.GetServiceName()}");
                return data;
            }
            catch (Exception e)
            {
                FSLogger.Exception(e);
            }

            return null;
        }

        /// <summary>
        /// Created once in the constructor and shared by every method here; Finish forwards to its
        /// Finish.
        /// </summary>
        private TVServiceCache tvsCache = null;
        /// <summary>
        /// Delay handed to the timer library only when syncCacheTimer is first created, so later
        /// changes to it do not affect an existing timer.
        /// </summary>
        private uint syncCacheDelayTime = 5000;
        /// <summary>
        /// Created lazily on the first SiDynamicUpdate signal and reused for every signal after
        /// that.
        /// </summary>
        private CSTimer syncCacheTimer = null;

        /// <summary>Constructor</summary>
        private TVServiceManager()
        {
            // The cache is assigned before Initialize queues the signal subscription, so
            // OnTvsSignalReceived always has a cache to work with.
            using (new CheckTime("TVServiceManager:Constructor"))
            {
                tvsCache = new TVServiceCache();
                Initialize();
            }

        }

        /// <summary>Destructor</summary>
        ~TVServiceManager()
        {
            // Removes only the five subscriptions made with this instance as listener; the other
            // signals subscribed in SubscribeEvents are left in place.
            FSLogger.Debug("Destructor");
            TVSSignalSubscriber.GetInstance().Unsubscribe(SignalType.SDDynamicUpdate, this);    //18
            TVSSignalSubscriber.GetInstance().Unsubscribe(SignalType.SDDSupportedServicesUpdate, this); //65
            TVSSignalSubscriber.GetInstance().Unsubscribe(SignalType.SDDThemeUpdate, this); //21
            TVSSignalSubscriber.GetInstance().Unsubscribe(SignalType.SiDynamicUpdate, this); // 185
            TVSSignalSubscriber.GetInstance().Unsubscribe(SignalType.ChSearchSyncDBCompleted, this); //2819
        }

        /// <summary>
        /// Finish TVServiceManager
        /// </summary>
        internal void Finish()
        {
            FSLogger.Debug();
            // Forwards shutdown to the cache; signal subscriptions are not touched here.
            tvsCache?.Finish();
        }

        /// <summary>Initialize</summary>
        private void Initialize()
        {
            // Subscription is deferred to FSLazyThread, so no signals reach this class until that
            // job has run.
            FSLazyThread.RegisterJob(SubscribeEvents);
        }

        /// <summary>
        /// TvsChangedEvent Listener for TVServiceManager
        /// </summary>
        /// <param name="signal">Signal name</param>
        /// <seealso cref="Tizen.TV.Service.CoBA.BPI.ITvsSignalListener"></seealso>
        public void OnTvsSignalReceived(SignalType signal)
        {
            // Signals not listed in the switch are ignored.
            switch (signal)
            {
                case SignalType.SDDynamicUpdate:
                    // A dynamic update only marks the channel search as done in the cache; no sync
                    // is started from here.
                    tvsCache.IsChannelSearchDone = true;
                    break;
                case SignalType.SDDSupportedServicesUpdate:
                case SignalType.SDDThemeUpdate:
                    FSLogger.Error($"Sync TVService cache because of {signal}");
                    tvsCache.SyncCache();
                    break;
                case SignalType.SiDynamicUpdate:
                    FSLogger.Error($"<Delay> Sync TVService cache because of SignalSiDynamicUpdate");
                    // This signal may be provided continuously when ud api download epgs,
                    // So send to api when broadcasting is finished
                    StartSyncCacheTimer();
                    break;
                case SignalType.ChSearchSyncDBCompleted:
                    // After a search's database write, the cache is synced only when its
                    // SyncCahceInTermination flag is set; otherwise the signal is ignored.
                    if (tvsCache.SyncCahceInTermination)
                    {
                        FSLogger.Error($"Sync TVService cache because of {signal}");
                        tvsCache.SyncCache();
                    }
                    break;
            }
        }

        /// <summary>
        /// Start the SyncCacheTimer
        /// </summary>
        private void StartSyncCacheTimer()
        {
            // The first signal creates the timer and registers this class as its ITimer handler.
            // Later signals stop the running timer before starting it again, so a burst of
            // SiDynamicUpdate signals should end in one sync once syncCacheDelayTime has passed
            // after the last signal.
            if (syncCacheTimer == null)
            {
                syncCacheTimer = BPIFactory.GetInstance().GetLibrary().GetTimer(syncCacheDelayTime);
                syncCacheTimer.SetHandler(this);
            }
            else
            {
                syncCacheTimer.Stop(true);
            }
            syncCacheTimer.Start("StartSyncCacheTimer");
        }

        /// <summary>
        /// SyncCacheTimer handler
        /// </summary>
        /// <returns></returns>
        public bool OnTimer()
        {
            // Runs when syncCacheTimer fires and performs the delayed sync, returning false after
            // every sync.
            tvsCache.SyncCache();
            return false;
        }

        /// <summary>Subscribe to LibTVService Signals</summary>
        private void SubscribeEvents(object obj)
        {
            using (new CheckTime("TVServiceManager.SubscribeEvents"))
            {
                // These five subscriptions pass this instance, so their signals are routed to
                // OnTvsSignalReceived and are removed again by the destructor.
                TVSSignalSubscriber.GetInstance().Subscribe(SignalType.SDDynamicUpdate, this);    //18
                TVSSignalSubscriber.GetInstance().Subscribe(SignalType.SDDSupportedServicesUpdate, this); //65
                TVSSignalSubscriber.GetInstance().Subscribe(SignalType.SDDThemeUpdate, this); //21
                TVSSignalSubscriber.GetInstance().Subscribe(SignalType.SiDynamicUpdate, this); // 185
                TVSSignalSubscriber.GetInstance().Subscribe(SignalType.ChSearchSyncDBCompleted, this); //2819

                // The remaining signals are subscribed without a listener, so they do not call
                // back into this class.
                TVSSignalSubscriber.GetInstance().Subscribe(SignalType.PFDatabaseUpdate);  //66
                TVSSignalSubscriber.GetInstance().Subscribe(SignalType.EmergenceyAlertUpdate);  //82
                TVSSignalSubscriber.GetInstance().Subscribe(SignalType.LocalAlertUpdate);  //108
                TVSSignalSubscriber.GetInstance().Subscribe(SignalType.ChListUpdate);   //2820
                TVSSignalSubscriber.GetInstance().Subscribe(SignalType.BroadcastSatBlindScanEvent); //74
                TVSSignalSubscriber.GetInstance().Subscribe(SignalType.BroadcastSatBlindScanMaxMinEvent); //157
                TVSSignalSubscriber.GetInstance().Subscribe(SignalType.BroadcastServiceDisableSignal); //59
                TVSSignalSubscriber.GetInstance().Subscribe(SignalType.EmptyServiceNotificationDismissRequest);
            }
        }

        /// <summary>
        /// Check if dtv broadcast standard is ATSC or not
        /// </summary>
        /// <returns>tru if ATSC</returns>
        private bool IsATSC()
        {
            // A config read failure counts as not ATSC, and only the values 2 and 0 count as ATSC.
            if (FSConfigAdapter.GetInstance().GetConfigInt(FSConfigAdapter.IntKey.BroadcastStandard, out int nBroadcastType))
            {
                if (nBroadcastType == 2 || nBroadcastType == 0)
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Get the tv mode priority list
        /// </summary>
        /// <param name="list">list</param>
        /// <returns>return the result</returns>
        private bool GetTvModePriorityList(out List<Tuple<AntennaMode, ServiceMode>> list)
        {
            // Always returns a list, left empty when the current mode cannot be read, which the
            // caller treats as having no candidates.
            list = new List<Tuple<AntennaMode, ServiceMode>>();
            if (!TvModeCache.GetInstance().GetTvMode(out TvMode currentTvMode))
            {
                return false;
            }
            Tuple<AntennaMode, ServiceMode> mode1 = new Tuple<AntennaMode, ServiceMode>(currentTvMode.antennaMode, currentTvMode.serviceMode);
            // On-screen mode narrows the candidates to Air with OnScreen, and non-ATSC standards
            // offer four fixed TV modes. On ATSC outside on-screen mode nothing is added, so only
            // the current mode remains.
            if (currentTvMode.serviceMode == ServiceMode.OnScreen)
            {
                list.Add(new Tuple<AntennaMode, ServiceMode>(AntennaMode.Air, ServiceMode.OnScreen));
            }
            else if (!IsATSC())
            {
                list.Add(new Tuple<AntennaMode, ServiceMode>(AntennaMode.Air, ServiceMode.Tv));
                list.Add(new Tuple<AntennaMode, ServiceMode>(AntennaMode.Cable, ServiceMode.Tv));
                list.Add(new Tuple<AntennaMode, ServiceMode>(AntennaMode.Satellite, ServiceMode.AllTv));
                list.Add(new Tuple<AntennaMode, ServiceMode>(AntennaMode.Satellite, ServiceMode.Tv));
            }
            // Tuple equality compares items, so an existing copy of the current mode is removed
            // before it goes to the head, and each mode appears once. Example: current Cable/Tv on
            // a non-ATSC standard gives [Cable/Tv, Air/Tv, Satellite/AllTv, Satellite/Tv].
            if (list.Contains(mode1))
            {
                list.Remove(mode1);
            }
            list.Insert(0, mode1);
            return true;
        }

        /// <summary>
        /// Get the count of full scanned service data by source
        /// </summary>
        /// <param name="serviceCount">out count</param>
        /// <param name="source">TV or not</param>
        /// <returns>return the result</returns>
        private bool GetServiceCountOfFullScanned(ref int serviceCount, TVSourceType source)
        {
            // Reset first so every failure path leaves 0.
            serviceCount = 0;
            try
            {
                int ret = 0;
                int count = 0;
                bool result = FSTimeoutCall.Run(delegate (object o)
                {
                    // Uses IService rather than IServiceNavigation and adds no navigation criteria
                    // or TV mode, unlike GetServiceCountInSpecificMode.
                    using (IService service = TVServiceAPI.Instance().CreateService())
                    {
                        CriteriaHelper criteriaHelper = new CriteriaHelper();
                        // TVPlus keeps the services matching Where(1, 9) and RF excludes them with
                        // WhereNot(1, 9); any other source is counted with no filter.
                        if (source == TVSourceType.TVPlus)
                        {
                            criteriaHelper.Where(1, 9);
                        }
                        else if (source == TVSourceType.RF)
                        {
                            criteriaHelper.WhereNot(1, 9);
                        }

                        criteriaHelper.Fetch(12);

                        using (new CheckTime("IService::GetServiceCount"))
                        {
                            ret = service.GetServiceCount(criteriaHelper, ref count);
                        }
                    }
                }, null, 5000, "GetServiceCountOfFullScanned");

                if (ret < 0 || !result)
                {
                    count = 0;
                    FSLogger.Error($"Fail to GetServiceCount. ret: {ret}, timeoutRet: {result}");
                    return false;
                }

                serviceCount = count;
                FSLogger.Error($"TVSourceType[{source}] serviceCount[{serviceCount}]");
            }
            catch (Exception e)
            {
                FSLogger.Exception(e);
                return false;
            }
            return true;
        }

        /// <summary>
        /// Get the service count of requested tv mode
        /// </summary>
        /// <param name="source">tv or not</param>
        /// <param name="antennaMode">antenna mode</param>
        /// <param name="serviceMode">service mode</param>
        /// <returns> count</returns>
        private int GetServiceCountInSpecificMode(TVSourceType source, AntennaMode antennaMode, ServiceMode serviceMode)
        {
            // count is returned even after a failure or timeout, which only the log records, so
            // callers read 0 or whatever the call wrote before failing.
            int count = 0;
            try
            {
                int ret = 0;
                bool result = FSTimeoutCall.Run(delegate (object o)
                {
                    using (IServiceNavigation serviceNavigation = TVServiceAPI.Instance().CreateServiceNavigation(Profile.Primary, 0))
                    {
                        // The source and mode filters from CreateCriteria are combined with the
                        // navigation criteria, and the same modes are passed again as a TvMode to
                        // the count call.
                        CriteriaHelper criteriaHelper = CreateCriteria(source, antennaMode, serviceMode);

                        using (new CheckTime("GetNavigationCriteria"))
                        {
                            NavigationModeHelper.GetNavigationCriteria(0, ref criteriaHelper, 0);
                        }

                        criteriaHelper.Fetch(12);

                        TvMode tvMode = new TvMode();
                        tvMode.antennaMode = antennaMode;
                        tvMode.serviceMode = serviceMode;
                        using (new CheckTime("IServiceNavigation::GetServiceCount with tvMode"))
                        {
                            ret = serviceNavigation.GetServiceCount(criteriaHelper, ref count, tvMode);
                        }
                    }
                    FSLogger.Info($"[AntennaMode {antennaMode}, ServieMode {serviceMode}] Count {count}");
                }, null, 5000, "GetServiceCountInSpecificMode");
                // The check tests for -1 exactly, and the outcome is logged but not returned.
                if (ret == -1 || !result)
                {
                    FSLogger.Error("Failed GetServiceCount : " + ret);
                }
            }
            catch (Exception e)
            {
                FSLogger.Exception(e);
            }
            return count;
        }

        /// <summary>
        /// Get the latest ServiceID from tvs
        /// </summary>
        /// <param name="latestServiceID">out latestServiceID</param>
        /// <param name="source">tv or not</param>
        /// <param name="tvMode">tv mode</param>
        /// <returns>return the result</returns>
        private bool GetLatestServiceIDFromTVS(ref ulong latestServiceID, TVSourceType source, TvMode tvMode)
        {
            try
            {
                int ret = 0;
                ulong serviceID = 0;
                bool result = FSTimeoutCall.Run(delegate (object o)
                {
                    using (IServiceNavigation serviceNavigation = TVServiceAPI.Instance().CreateServiceNavigation(Profile.Primary, 0))
                    {
                        // Sources other than RF and TVPlus make no call and leave ret at 0, which
                        // the check below treats as failure.
                        if (source == TVSourceType.RF)
                        {
                            using (new CheckTime("IServiceNavigation::GetLatestRFService"))
                            {
                                ret = serviceNavigation.GetLatestRFService(ref serviceID, tvMode);
                            }
                        }
                        else if (source == TVSourceType.TVPlus)
                        {
                            using (new CheckTime("IServiceNavigation::GetLatestTvPlusService"))
                            {
                                ret = serviceNavigation.GetLatestTvPlusService(ref serviceID, tvMode);
                            }
                        }
                    }
                    FSLogger.Error("[Latest ServiceID] ret = " + ret + ", " + source + " => " + serviceID);
                }, null, 5000, "GetLatestServiceIDFromTVS");

                // Only a return of 0 or a timeout counts as failure; any other value, negative
                // ones included, is accepted and serviceID is copied out.
                if (ret == 0 || !result)
                {//Failed to find program;
                    FSLogger.Error("Failed to get latest service id");
                    return false;
                }

                latestServiceID = serviceID;
            }
            catch (Exception e)
            {
                FSLogger.Exception(e);
                return false;
            }

            return true;
        }

        /// <summary>
        /// Get the first ServiceID from tvs
        /// </summary>
        /// <param name="firstServiceID">out firstServiceID</param>
        /// <param name="source">tv or not</param>
        /// <param name="tvMode">tv mode</param>
        /// <returns>return the result</returns>
        private bool GetFirstServiceIDFromTVS(ref ulong firstServiceID, TVSourceType source, TvMode tvMode)
        {
            try
            {
                // Reset so callers see 0 when no channel type has services.
                firstServiceID = 0;
                ChType[] sortedByChType = null;

                // RF channel types are tried in this fixed order, and the first type with any
                // service supplies the id; TVPlus tries only the IP type.
                if (source == TVSourceType.RF)
                {
                    sortedByChType = new ChType[] { ChType.NtscAir, ChType.NtscCable, ChType.NtscSat,
                                                ChType.DvbAir, ChType.DvbCable};
                }
                else if (source == TVSourceType.TVPlus)
                {
                    sortedByChType = new ChType[] { ChType.IpChannel };
                }
                else
                {
                    // An unknown source is the only case that returns false.
                    return false;
                }

                // One navigation object serves every channel-type query and is disposed after the
                // loop. These list calls run without FSTimeoutCall, unlike the other service
                // lookups in this class.
                using (IServiceNavigation serviceNavigation = TVServiceAPI.Instance().CreateServiceNavigation(Profile.Primary, 0))
                {
                    foreach (ChType channel in sortedByChType)
                    {
                        // Criteria are built per channel type with the single-argument
                        // CreateTVSCriteria, and tvMode is passed to the list call.
                        CriteriaHelper criteria = TVServiceCache.CreateTVSCriteria(channel);
                        var list = new List<ServiceData>();

                        using (new CheckTime($"GetServiceList. ChannelType[{channel}]"))
                        {
                            serviceNavigation.GetServiceList(criteria, list, tvMode);

                            if (list.Count > 0)
                            {
                                // Takes the first entry of the list as the service library
                                // returned it.
                                firstServiceID = list[0].GetServiceId();
                                break;
                            }
                        }
                    }
                }

                FSLogger.Debug("firstServiceID -> " + firstServiceID);
            }
            catch (Exception e)
            {
                FSLogger.Exception(e);
            }

            // Also reached after a logged exception, so the result is true with firstServiceID
            // holding whatever it had at that point.
            return true;
        }

        /// <summary>
        /// Create criteria by source, tvmode
        /// </summary>
        /// <param name="source">tv or not</param>
        /// <param name="antennaMode">type</param>
        /// <param name="serviceMode">antennaMode</param>
        /// <returns>returns criteria helper</returns>
        private CriteriaHelper CreateCriteria(TVSourceType source, AntennaMode antennaMode = (AntennaMode)(-1), ServiceMode serviceMode = (ServiceMode)(-1))
        {
            FSLogger.Debug($"TVSourceType[{source}] AntennaMode[{antennaMode}] ServiceMode[{serviceMode}]");
            var criteria = new CriteriaHelper();
            // RF adds antenna filters only for Air, Cable and Satellite: two conditions each for
            // Air and Cable, one for Satellite. Any other antenna value, including -1, adds none.
            if (source == TVSourceType.RF)
            {
                switch (antennaMode)
                {
                    case AntennaMode.Air:
                        criteria.Where(1, 1);
                        criteria.Where(1, 2);
                        break;
                    case AntennaMode.Cable:
                        criteria.Where(1, 3);
                        criteria.Where(1, 4);
                        break;
                    case AntennaMode.Satellite:
                        criteria.Where(1, 7);
                        break;
                    default:
                        FSLogger.Debug("Don't set AntennaMode :" + antennaMode);
                        break;
                }
            }
            else if (source == TVSourceType.TVPlus)
            {
                // TVPlus always applies Where(1, 9), as the TVPlus count above does, and adds the
                // antenna mode under key 115 unless it is -1.
                criteria.Where(1, 9);
                if ((int)antennaMode != -1)
                {
                    criteria.Where(115, (int)antennaMode);
                }
            }
            else
            {
                // Any other source gets an empty criteria, without the service mode filter either.
                return criteria;
            }
            // The service mode filter applies to RF and TVPlus alike. Example: RF, Satellite, Tv
            // yields Where(1, 7) followed by Where(3, (int)ServiceMode.Tv).
            if ((int)serviceMode != -1)
            {
                criteria.Where(3, (int)serviceMode);
            }
            return criteria;
        }
    }
}
