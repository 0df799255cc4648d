/*
 * Exposes the source manager's public surface: singleton access, registration of source-list and
 * current-source listeners, and thin wrappers that forward queries and actions to private
 * underscore-prefixed counterparts. Listeners are held as weak references in lists, and each kind
 * of listener has its own lock. Changes to two configuration string keys are accepted only while
 * powered on. They are posted to the event manager at UI priority and handled in
 * OnCurrentSourceEventForMainThreadSwitching, which resolves the current source, notifies
 * listeners and may record the recent live-TV mode. previousSourceID and previousSourceType serve
 * as fallbacks when the current source cannot be resolved or data is still preloading.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Tizen.TV.Service.CoBA.Common;
using Tizen.TV.Service.CoBA.Core.Manager;
using Tizen.TV.Broadcast.TVService;
using Tizen.TV.Broadcast.TVService.Types;
using Tizen.TV.System;
using System.Threading;

namespace Tizen.TV.Service.CoBA.Core.Manager{

    public sealed partial class SourceManager:IConfigStrListener, FSPowerManager.IListener
    {
        /// <summary>
        /// Last known source ID, used as the fallback for event arguments, for the preloading
        /// shortcut in _IsCurrentSource and when an app source reports no ID. While it is null, the
        /// preloading shortcut is skipped.
        /// </summary>
        private string previousSourceID = null;
        /// <summary>
        /// Last known service type, mapped through SourceServiceType to a string when an event
        /// cannot resolve the current service type; starts as Unknown.
        /// </summary>
        private SourceServiceType previousSourceType = Manager.SourceServiceType.Unknown;
        private Tizen.TV.Service.SourceList.SourceListChanged sourceListEventCallback;

        /// <summary>
        /// Get SourceManager Instance
        /// </summary>
        public static SourceManager GetInstance()
        {
            // Returns the instance field as is; nothing is created here, so callers get whatever
            // that field holds at call time.
            return instance;
        }

        /// <summary>
        /// Register event for Source Change
        /// </summary>
        public void RegisterEventHandler(SourceListChangedEvent eventHandler,bool sync=false)
        {
            FSLogger.Debug("");
            // One lock covers both the sync and async lists, so duplicate checks and additions for
            // either list are atomic with respect to UnregisterEventHandler.
            lock (lockForSourceListChagnedEvent)
            {
                if (sync)
                {
                    // Duplicate detection compares the target of each stored weak reference with
                    // the new handler. A repeat registration in the same list is logged and
                    // ignored, but the same handler can still be registered once in each list.
                    if (sourceListChangedSyncEventHandler.Any(item => item.Get() == eventHandler))
                    {
                        FSLogger.Error("Already Registered Sync EventHandler : [" + eventHandler + "]");
                        return;
                    }

                    // Stored as a weak reference, so the list does not keep the handler's target
                    // alive; entries whose target has been collected stay until an unregister call
                    // prunes them.
                    sourceListChangedSyncEventHandler.Add(new WeakReference<SourceListChangedEvent>(eventHandler));
                }
                else
                {
                    if (sourceListChangedAsyncEventHandler.Any(item => item.Get() == eventHandler))
                    {
                        FSLogger.Error("Already Registered Async EventHandler : [" + eventHandler + "]");
                        return;
                    }

                    sourceListChangedAsyncEventHandler.Add(new WeakReference<SourceListChangedEvent>(eventHandler));
                }

                // Diagnostic dump of both lists after each successful registration; collected
                // entries print with an empty target.
                foreach (var item in sourceListChangedSyncEventHandler)
                {
                    SourceListChangedEvent tmp;
                    item.TryGetTarget(out tmp);
                    FSLogger.Debug("Sync item-----[" + tmp + "]");
                }
                foreach (var item in sourceListChangedAsyncEventHandler)
                {
                    SourceListChangedEvent tmp;
                    item.TryGetTarget(out tmp);
                    FSLogger.Debug("Async item-----[" + tmp + "]");
                }

            }
        }

        /// <summary>
        /// Removes the handler from both lists, because the caller does not say whether it was
        /// registered sync or async.
        /// </summary>
        public void UnregisterEventHandler(SourceListChangedEvent eventHandler)
        {
            FSLogger.Debug("");
            // A null handler returns before the lock is taken, so it also skips the pruning below.
            if (null == eventHandler)
                return;
            lock (lockForSourceListChagnedEvent)
            {
                sourceListChangedSyncEventHandler.RemoveAll(item => item.Get() == eventHandler);
                // Also prunes entries whose target is gone, so every non-null unregister call
                // compacts both lists.
                sourceListChangedSyncEventHandler.RemoveAll(item => null == item.Get());
                sourceListChangedAsyncEventHandler.RemoveAll(item => item.Get() == eventHandler);
                sourceListChangedAsyncEventHandler.RemoveAll(item => null == item.Get());
            }
        }

        /// <summary>
        /// Register event for Current Source Change
        /// </summary>
        public void RegisterEventHandler(CurrentSourceEvent eventHandler)
        {
            FSLogger.Debug("");
            // Uses a different lock from the source-list handlers, so the two kinds of
            // registration do not block each other.
            lock (lockForCurrentSourceEvent)
            {
                // Same duplicate rule as the source-list registration: an equal delegate already
                // present is logged and ignored.
                if (currentSourceEventHandler.Any(item => item.Get() == eventHandler))
                {
                    FSLogger.Error("Already Registered EventHandler : [" + eventHandler + "]");
                    return;
                }
                currentSourceEventHandler.Add(new WeakReference<CurrentSourceEvent>(eventHandler));
                foreach (var item in currentSourceEventHandler)
                {
                    CurrentSourceEvent tmp;
                    item.TryGetTarget(out tmp);
                    FSLogger.Debug("item-----[" + tmp + "]");
                }
            }
        }

        public void UnregisterEventHandler(CurrentSourceEvent eventHandler)
        {
            FSLogger.Debug("");
            if (null == eventHandler)
                return;
            lock (lockForCurrentSourceEvent)
            {
                currentSourceEventHandler.RemoveAll(item => item.Get() == eventHandler);
                // Collected targets are pruned only here, on unregistration.
                currentSourceEventHandler.RemoveAll(item => null == item.Get());
            }
        }

        /// <summary>
        /// Get Source Info
        /// </summary>
        public bool GetSourceInfo(string sourceID, out SourceInfo sourceInfo)
        {
            _GetSourceInfo(sourceID, out sourceInfo);
            // True only when the private lookup yields a non-null info; the out value is passed
            // through either way.
            return sourceInfo != null;
        }

        /// <summary>
        /// Get SourceType
        /// </summary>
        public SourceType SourceType(string sourceID)
        {
            return _SourceType(sourceID);
        }

        /// <summary>
        /// Get Source List
        /// </summary>
        public void GetCurrentList(out List<string> currentList)
        {
            _GetCurrentList(out currentList);
        }

        /// <summary>
        /// Get Source Info List
        /// </summary>
        public void GetCurrentSourceInfoList(out Dictionary<string, SourceInfo> currentSourceInfoList)
        {
            _GetCurrenstSourceInfoList(out currentSourceInfoList);
        }

        /// <summary>
        /// Get Added Source List
        /// </summary>
        public void GetAddedList(out List<string> addedList)
        {
            _GetAddedList(out addedList);
        }

        /// <summary>
        /// Get Removed Source list
        /// </summary>
        public void GetRemovedList(out List<string> removedList)
        {
            _GetRemovedList(out removedList);
        }

        /// <summary>
        /// Get Modified Source List
        /// </summary>
        public void GetModifiedList(out List<string> modifiedList)
        {
            _GetModifiedList(out modifiedList);
        }

        /// <summary>
        /// Get Mbr Changed Source List
        /// </summary>
        public void GetMbrChangedList(out Dictionary<string, string> mbrChangedList)
        {
            _GetMbrChangedList(out mbrChangedList);
        }

        /// <summary>
        /// Check current source by sourceID
        /// </summary>
        public bool IsCurrentSource(string sourceID)
        {
            return _IsCurrentSource(sourceID);
        }

        /// <summary>
        /// Check current source by soruceInfo
        /// </summary>
        public bool IsCurrentSource(SourceInfo sourceInfo)
        {
            return _IsCurrentSource(sourceInfo);
        }

        /// <summary>
        /// Get current source id
        /// </summary>
        public bool GetCurrentSourceID(out string sourceID)
        {
            return _GetCurrentSourceID(out sourceID);
        }

        /// <summary>
        /// Get current sourceID and sourceType for launcher
        /// </summary>
        public bool GetCurrentSourceIDForLauncher(out string sourceID, out string systemSourceType)
        {
            return _GetCurrentSourceIDForLauncher(out sourceID, out systemSourceType);
        }

        /// <summary>
        /// Get Current SourveceServiceType
        /// </summary>
        public SourceServiceType CurrentSourceServiceType()
        {
            SourceServiceType sourceServiceType;
            Newtonsoft.Json.Linq.JObject sourceServiceInfo;
            // Passes null as the triggering item and discards the JSON service info, keeping only
            // the enum type.
            GetCurrentServiceTypeInfo(null, out sourceServiceType, out sourceServiceInfo);
            return sourceServiceType;
        }
		
		/// <summary>
        /// Check source service is ready
        /// </summary>
        public bool IsSourceServiceReady()
        {
            // The cached ready flag short-circuits the live query; once it is set,
            // _IsSourceServiceReady is not called.
            return (this.sourceServiceReady || _IsSourceServiceReady());
        }

        /// <summary>
        /// Check mbr is ready
        /// </summary>
        public bool IsMbrReady()
        {
            // MBR readiness is false whenever MBR is unsupported, even if the cached mbrReady flag
            // is set.
            if (!_IsMbrSupported())
                return false;
            else
                return (this.mbrReady || _IsMbrReady());
        }

        /// <summary>
        /// Get source category
        /// </summary>
        public SourceCategory SourceCategory(SourceInfo sourceInfo)
        {
            // When the source service is not ready, the category stored on the given SourceInfo is
            // returned instead of a live value; sourceInfo is dereferenced in that branch, so it
            // must not be null there.
            if (IsSourceServiceReady())
            {
                return _SourceCategory(sourceInfo);
            }
            else
            {
                return sourceInfo.SourceCategory;
            }
        }

        /// <summary>
        /// Check mbr supported
        /// </summary>
        public bool IsMbrSupported()
        {
            return _IsMbrSupported();
        }

        /// <summary>
        /// Get MbrActivationMode
        /// </summary>
        public SourceMbrActivityMode MbrActivityMode(SourceInfo sourceInfo)
        {
            // Same fallback pattern as SourceCategory, gated on IsMbrReady, so unsupported MBR
            // always yields the stored MbrActivityMode.
            if (IsMbrReady())
            {
                return _MbrActivityMode(sourceInfo);
            }
            else
            {
                return sourceInfo.MbrActivityMode;
            }
        }

        /// <summary>
        /// Get cable/sat brand name
        /// </summary>
        public void GetBrandNameForSTB(SourceType sourceType, out List<string> brandName)
        {
            _GetBrandNameForSTB(sourceType, out brandName);
        }

        /// <summary>
        /// Check HDMI connection state
        /// </summary>
        public bool IsHdmiConnected(SourceType sourceType)
        {
            return _IsHdmiConnected(sourceType);
        }

        /// <summary>
        /// Get HDMI DetectionState
        /// </summary>
        public bool GetHdmiDetectionState(SourceType sourceType, out string detectionState)
        {
            return _GetHdmiDetectionState(sourceType, out detectionState);
        }

        /// <summary>
        /// Check whether the specific hdmi is detected or not
        /// </summary>
        public bool IsHdmiDetected(SourceType sourceType)
        {
            return _IsHdmiDetected(sourceType);
        }

        /// <summary>
        /// Check Connection state from Receiver
        /// </summary>
        public bool GetReceiverConnectionState(SourceType sourceType, out ReceiverConnectionState connectionState)
        {
            return _GetReceiverConnectionState(sourceType, out connectionState);
        }

        /// <summary>
        /// Check whether this source is a cable box or not
        /// </summary>
        public bool IsCableBox(SourceInfo sourceInfo)
        {
            return _IsCableBox(sourceInfo);
        }

        public bool IsLiveTVCableBox(SourceInfo sourceInfo)
        {
            return _IsLiveTVCableBox(sourceInfo);
        }
        /// <summary>
        /// Check whether this source is valid or not.
        /// </summary>
        public bool IsValidHdmiSource(SourceType sourceType)
        {
            return _IsValidHdmiSource(sourceType);
        }

        /// <summary>
        /// Check provider setting
        /// </summary>
        public bool HasProviderSetting()
        {
            return _HasProviderSetting();
        }

        /// <summary>
        /// Try to get source type provided by provider setting
        /// </summary>
        public bool GetProviderSourceType(out SourceType sourceType)
        {
            return _GetProviderSourceType(out sourceType);
        }

        public bool SetEditInfoToSourceList(Dictionary<string, string> previousEditPayload, string resultJson)
        {
            return _SetEditInfoToSourceList(previousEditPayload, resultJson);
        }

        public string GenerateSourceID(SourceInfo sourceInfo)
        {
            return _GenerateSourceID(sourceInfo);
        }

        public void TryToUpdateCurrentSource()
        {
            _TryToUpdateCurrentSource();
        }

        public void TryToUpdateSourceList()
        {
            _TryToUpdateSourceList(false);
        }

        public void ChangeSource(string sourceID, Tuple<string, string> resourceInfo = null)
        {
            _ChangeSource(sourceID, resourceInfo);
        }
        /// <summary>
        /// Print source Info
        /// </summary>
        public static void PrintSourceInfo(SourceInfo sourceInfo)
        {
            _PrintSourceInfo(sourceInfo, false);
        }

        /// <summary>
        /// Print sourcelist Info
        /// </summary>
        public static void PrintSourceInfoList(Dictionary<string, SourceInfo> sourceInfoList)
        {
            _PrintSourceInfoList(sourceInfoList, false);
        }

        /// <summary>
        /// Config listener callback: only the two current-channel keys trigger a current-source
        /// refresh, and other keys are ignored.
        /// </summary>
        void IConfigStrListener.OnChange(FSConfigAdapter.StrKey key, string changedValue)
        {
            FSLogger.Debug("DelegateChangeConfigStrHandler : " + key.ToString());
            // While powered off, changes are dropped, not deferred; nothing here replays them
            // later.
            if (!GetInstance().IsPowerOn())
            {
                FSLogger.Error("POWER OFF ==> Cannot update CurrentSource!!!");
                return;
            }
            switch (key)
            {
                case Common.FSConfigAdapter.StrKey.LIVETV_MODE_CURRENT_CHANNEL:
                    {
                        FSLogger.Debug(string.Format("[{0}] changed value : {1}", key, changedValue));
                        // Posts at UI priority with params [Vconf, changedValue, 0]. The trailing
                        // 0 tells the handler's finally block not to dequeue from the retry queue.
                        FSEventManager.Send(OnCurrentSourceEventForMainThreadSwitching, new FSEventManager.Object(GetInstance(), new object[] { CurrentSourceEventType.Vconf, changedValue, 0L }), FSEventManager.Priority.UI);
                        break;
                    }
                case Common.FSConfigAdapter.StrKey.CHANNELTEMPLATE_MODE_CURRENT_CHANNEL:
                    {
                        FSLogger.Debug(string.Format("[{0}] changed value : {1}", key, changedValue));
                        // Unlike the live-TV key, null is passed as the triggering item, so the
                        // handler resolves the current source without the changed value.
                        FSEventManager.Send(OnCurrentSourceEventForMainThreadSwitching, new FSEventManager.Object(GetInstance(), new object[] { CurrentSourceEventType.Vconf, null, 0L }), FSEventManager.Priority.UI);
                        break;
                    }
                default:
                    break;
            }

        }
        /// <summary>
        /// Handles one posted current-source event. Entry uses a zero-timeout TryEnter, so a
        /// concurrent call does not wait: it sets retryOnCurrentSourceEvent and returns. The
        /// running call then performs one _TryToUpdateCurrentSource when it finishes, so any number
        /// of skipped events collapse into a single retry.
        /// </summary>
        private static void OnCurrentSourceEventForMainThreadSwitching(FSEventManager.Object context)
        {
            if (Monitor.TryEnter(lockForOnCurrentSourceEvent, TimeSpan.FromMilliseconds(0)))
            {
                try
                {
                    // Returning here still runs the finally block, so the monitor is released and
                    // the queue bookkeeping still happens.
                    if (currentSourceEventHandler.Count == 0)
                    {
                        FSLogger.Error("No CurrentSourceEvent listener!!! ==> Exit");
                        return;
                    }
                    // context.param is read as an object array of [CurrentSourceEventType,
                    // triggering item string, long]; CheckTime wraps the whole handling for
                    // timing.
                    using (new CheckTime("OnCurrentSourceEvent : " + ((object[])context.param)[0]))
                    {
                        var triggeringType = (CurrentSourceEventType)((object[])context.param)[0];
                        FSLogger.Debug("ECurrentSourceEvent from : " + triggeringType.ToString());
                        SourceManager sm = (SourceManager)context.userdata;
                        CurrentSourceEventArgs eventParameter = null;
                        bool common = false;
                        string tmpSourceID = null;
                        string tmpServiceType = null;
                        switch (triggeringType)
                        {
                            // All three trigger types resolve the current source the same way; any
                            // other type leaves common false, so no event is sent and only the
                            // retry check runs.
                            case CurrentSourceEventType.SourceService:
                            case CurrentSourceEventType.Vconf:
                            case CurrentSourceEventType.BooleanCheck:
                                string tmpTriggeringItem = (string)((object[])context.param)[1];
                                common = sm.GetCurrentSourceID(tmpTriggeringItem, out tmpSourceID, out tmpServiceType);
                                // Unresolved values fall back to the previous ones. Example: if
                                // resolution yields no ID while previousSourceID is HDMI2,
                                // listeners receive HDMI2.
                                eventParameter = new CurrentSourceEventArgs()
                                {
                                    sourceID = tmpSourceID ?? sm.previousSourceID,
                                    sourceServiceType = tmpServiceType ?? SourceServiceType[sm.previousSourceType]
                                };

                                break;
                            default:
                                break;
                        }
                        if (common)
                        {
                            sm.SendCurrentSourceEvent(eventParameter);

                            // The most recent live-TV mode is persisted to config only for one
                            // specific package name.
                            if (Common.DB.PACKAGE_NAME == "com.quavilor.tv.daldatra")
                            {
                                SourceInfo tmpSourceInfo;
                                sm.GetSourceInfo(tmpSourceID, out tmpSourceInfo);
                                if (tmpSourceInfo != null)
                                {
                                    // TV is always recorded. HDMI1 to HDMI4, TVPLUS and
                                    // ANTENARECABLE are recorded only when IsLiveTVCableBox
                                    // accepts the source, and any other type records nothing.
                                    switch (tmpSourceInfo.SourceType)
                                    {
                                        case Core.Manager.SourceType.TV:
                                            {
                                                FSConfigAdapter.GetInstance().SetConfigStr(FSConfigAdapter.StrKey.RECENTLY_LIVETV_MODE, tmpSourceInfo.SourceType.ToString());
                                                break;
                                            }
                                        case Core.Manager.SourceType.HDMI1:
                                        case Core.Manager.SourceType.HDMI2:
                                        case Core.Manager.SourceType.HDMI3:
                                        case Core.Manager.SourceType.HDMI4:
                                        case Core.Manager.SourceType.TVPLUS:
                                        case Core.Manager.SourceType.ANTENARECABLE:
                                            {
                                                if (sm.IsLiveTVCableBox(tmpSourceInfo))
                                                    FSConfigAdapter.GetInstance().SetConfigStr(FSConfigAdapter.StrKey.RECENTLY_LIVETV_MODE, tmpSourceInfo.SourceType.ToString());
                                                break;
                                            }
                                        default: break;
                                    }
                                }
                            }
                        }

                        // Consumes a retry requested by a call that was skipped while this one
                        // held the monitor; the flag is cleared after the update call returns.
                        if (retryOnCurrentSourceEvent)
                        {
                            sm._TryToUpdateCurrentSource();
                            retryOnCurrentSourceEvent = false;
                        }

                    }

                }
                catch(Exception e)
                {
                    // Exceptions are logged and swallowed, so the finally block still runs and
                    // releases the monitor.
                    FSLogger.Error("Exception: " + e);
                }
                finally
                {
                    // A non-zero third parameter marks a queued update, and one entry is dequeued
                    // to match it; an empty queue logs 0 as the dequeued value.
                    long param3 = (long)((object[])context.param)[2];
                    if (param3 != 0)
                    {
                        lock (retryOnCurrentSourceEventQueue)
                        {
                            long value = 0;
                            if(retryOnCurrentSourceEventQueue.Count != 0)
                            {
                                value = retryOnCurrentSourceEventQueue.Dequeue();
                            }
                            FSLogger.Info("DONE _TryToUpdateCurrentSource:[" + param3 + "|" + value + "]");
                        }
                    }
                    // Released last, so no second handler starts before the retry and queue
                    // bookkeeping finish.
                    Monitor.Exit(lockForOnCurrentSourceEvent);
                }
            }
            else
            {
                FSLogger.Error("Already processing... SKIP");
                // The skipped event's parameters are not kept; only the flag is set, so the later
                // retry re-reads the current state.
                retryOnCurrentSourceEvent = true;
                return;
            }
        }

        /// <summary>
        /// A null ID throws before the try block, so that exception reaches the caller. Otherwise
        /// the method waits for Phase1 and, while preloading, compares with previousSourceID. An ID
        /// missing from the list triggers NotifyNonDetectedRemovedSource and returns false; any
        /// other ID is compared with the resolved current ID.
        /// </summary>
        private bool _IsCurrentSource(string sourceID)
        {
            FSLogger.Debug("SourceID: " + sourceID);
            if (null == sourceID)
            {
                throw new NullReferenceException("sourceID is null");
            }
            WaitForReady(ReadyForUse.Phase1);
            // During preloading with a known previous ID, the answer comes from previousSourceID
            // alone, without querying the current source.
            if (!myContentsPreloadReady && previousSourceID != null)
            {
                FSLogger.Error("preloading... return previous value:[" + sourceID + "|" + previousSourceID + "]");
                return sourceID == previousSourceID;
            }
            try
            {
                bool result = false;
                {
                    // Membership is checked against previousSourceInfoList.
                    if (!@previousSourceInfoList.ContainsKey(sourceID))
                    {
                        FSLogger.Error("Cannot find : " + sourceID);
                        NotifyNonDetectedRemovedSource(sourceID);
                        return result;
                    }
                    string currentSourceID;
                    string currentServiceType;
                    if (!GetCurrentSourceID(null, out currentSourceID, out currentServiceType))
                    {
                        FSLogger.Error("Cannot Get Current SourceID!!!");
                        return result;
                    }

                    // Example: sourceID HDMI1, a resolved current ID of null and previousSourceID
                    // HDMI1 give true; a resolved current ID of TV gives false.
                    result = sourceID == currentSourceID || (currentSourceID == null && sourceID == previousSourceID);
                }
                return result;

            }
            catch (Exception e)
            {
                FSLogger.Error("Error : " + e);
                // Any exception inside the try is reported as not current.
                return false;
            }
        }
        private bool _IsCurrentSource(SourceInfo sourceInfo)
        {
            if (null == sourceInfo)
            {
                throw new NullReferenceException("sourceInfo is null");
            }
            WaitForReady(ReadyForUse.Phase1);

            // Converts the info to an ID and goes through the public string overload, so the same
            // null, readiness and preloading rules apply.
            string sourceId = GenerateSourceID(sourceInfo);
            return IsCurrentSource(sourceId);
        }

        private bool _GetCurrentSourceID(out string sourceID)
        {
            WaitForReady(ReadyForUse.Phase1);
            string tmpServieType;

            var result = GetCurrentSourceID(null, out sourceID, out tmpServieType);
            // An app source reports no ID, so the previous source ID is substituted; the boolean
            // result is returned unchanged from the resolution.
            if (sourceID == null && tmpServieType == "app-source")
            {
                sourceID = previousSourceID;
            }
            return result;
        }

        /// <summary>
        /// Maps the resolved current source to the launcher's naming. On any exception, including a
        /// null resolved ID, both outputs become null and false is returned.
        /// </summary>
        private bool _GetCurrentSourceIDForLauncher(out string sourceID, out string systemSourceType)
        {
            WaitForReady(ReadyForUse.Phase1);

            try
            {
                var result = GetCurrentSourceID(null, out sourceID, out systemSourceType);
                if (sourceID == null)
                {
                    throw new Exception("sourceID is null");
                }

                // TV from tv-service becomes RF, or TVPLUS when the current service's channel type
                // is ManualTVPlus; if that lookup throws, RF stays. Example: TV with tv-service on
                // a ManualTVPlus channel gives TVPLUS.
                if (sourceID == Core.Manager.SourceType.TV.ToString() && systemSourceType == "tv-service")
                {
                    sourceID = "RF";
                    try
                    {
                        // The service data is disposed by the using block right after the channel
                        // type check.
                        using (ServiceData serviceData = Singleton<TVServiceManager>.GetInstance().GetCurrentServiceData())
                        {
                            if (ChannelType.ManualTVPlus == serviceData.GetChannelType())
                            {
                                sourceID = "TVPLUS";
                            }
                        }
                    }
                    catch (Exception e)
                    {
                        FSLogger.Error("Can't determine current source is TVPlus / RF. " + e.Message);
                    }
                }
                else if (systemSourceType == "vc-service")
                {
                    // vc-service maps to TVPLUS for any ID. This check comes before the HDMI test,
                    // so an HDMI ID reported by vc-service also becomes TVPLUS.
                    sourceID = "TVPLUS";
                }
                else if (sourceID.Contains("HDMI"))
                {
                    //nothing to do.
                }
                else if (systemSourceType == "app-source")
                {
                    // App sources give the launcher no ID, unlike _GetCurrentSourceID, which
                    // substitutes the previous one.
                    sourceID = null;
                }
                FSLogger.Debug("Converted Current Source ID for Launcher : [" + sourceID + "]_[" + systemSourceType + "]");
                // The result comes from the resolution step; the ID mapping above never changes
                // it.
                return result;
            }
            catch (Exception e)
            {
                sourceID = null;
                systemSourceType = null;
                FSLogger.Error("Error : " + e);
                return false;
            }
        }
    }
}
