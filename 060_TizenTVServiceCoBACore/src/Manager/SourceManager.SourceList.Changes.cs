/*
 * Builds the refreshed list of connected input sources, compares it with the previous list, and
 * delivers the result to registered listeners. GetLatestSourceInfoList reads the raw items, drops
 * disconnected ones, fills in per-type details and keys each source by its generated ID. It
 * returns the dictionary only when the hash string changed or force is set.
 * MakeSourceListChangedEventArgs turns that dictionary into added, removed, modified and MBR-moved
 * lists, replaces previousSourceInfoList and keeps the lists in the latest* fields.
 * TryToPreloadMyContents depends on that state, so it must run after the diff;
 * NotifyNonDetectedRemovedSource queues IDs that the next diff reports as removed.
 */
namespace Tizen.TV.Service.CoBA.Core.Manager
{
    using global::System;
    using global::System.Collections.Generic;
    using global::System.Linq;
    using global::System.Text;
    using global::System.Threading.Tasks;

    using Tizen.TV.Service.CoBA.BPI;
    using Tizen.TV.Service.CoBA.Common;
    using Tizen.TV.Service.CoBA.Core.Util;
    using Tizen.TV.Service.SourceList;
    using Tizen.TV.System.Config;

    public sealed partial class SourceManager : IConfigStrListener, FSPowerManager.IListener
    {
        /// <summary>
        /// Sets sourceInfoList to null in two cases: the helper cannot supply the raw list, or
        /// nothing hashed has changed and force is false. Callers must treat null as nothing to
        /// publish. previousStringToHash is updated only when a dictionary is returned.
        /// </summary>
        private void GetLatestSourceInfoList(out Dictionary<string, SourceInfo> sourceInfoList, bool force = false)
        {
            var latestSourceInfoList = new Dictionary<string, SourceInfo>();
            List<SourceItem> sourceItemList = null;
            // Passed by ref to the MBR check of each HDMI item; this method does not read it
            // afterwards.
            var mbrChangedCandidateList = new List<string>();


            if (false == SourceListHelper.GetLatestSourceList(out sourceItemList))
            {
                sourceInfoList = null;
                return;
            }

            // Computed once from the full item list before the loop, then shared by the MBR check
            // of every HDMI item.
            Dictionary<SourceType, int> secondDepthHdmi;
            SourceListHelper.GetSecondDepthHdmi(sourceItemList, out secondDepthHdmi);

            // Hashed from all raw items, including disconnected ones; USB entries append extra
            // text below. A change that touches neither part yields null unless force is set.
            var stringToHash = SourceListHelper.BuildHashString(sourceItemList);

            foreach (SourceItem sourceItem in sourceItemList)
            {
                if (null == sourceItem)
                {
                    continue;
                }


                // A disconnected source is left out of the dictionary, so the next diff reports it
                // as removed.
                if (false == sourceItem.connectionState)
                {
                    FSLogger.Error(string.Format("SKIP -- [CS:{0}|DN:{1}|EN:{2}|IP:{3}|LIP:{4}|LUIP:{5}|MAI:{6}|SM:{7}|PS:{8}|ST:{9}|UK:{10}]",
                        sourceItem.connectionState, sourceItem.detectedName, sourceItem.editName, sourceItem.iconPath, sourceItem.launcherFocusedIconPath, sourceItem.launcherUnfocusedIconPath, sourceItem.mbrActivityIndex, sourceItem.settingMethod, sourceItem.powerState, sourceItem.sourceType, sourceItem.uniqueKey));
                    continue;
                }

                SourceInfo sourceInfo = SourceListHelper.BuildSourceInfo(sourceItem);
                switch (sourceInfo.SourceType)
                {
                    case Manager.SourceType.AV1:
                    case Manager.SourceType.AV2:
                    case Manager.SourceType.AV3:
                    case Manager.SourceType.COMP1:
                    case Manager.SourceType.COMP2:
                    case Manager.SourceType.COMP3:
                        // For AV and component inputs, the conditions are built first and then the
                        // category and MBR mode are derived from them.
                        SourceListHelper.BuildSourceCondition(ref sourceInfo);
                        sourceInfo.SourceCategory = _SourceCategory(sourceInfo);
                        sourceInfo.MbrActivityMode = _MbrActivityMode(sourceInfo);
                        break;

                    case Manager.SourceType.HDMI1:
                    case Manager.SourceType.HDMI2:
                    case Manager.SourceType.HDMI3:
                    case Manager.SourceType.HDMI4:
                    case Manager.SourceType.HDMI5:
                    case Manager.SourceType.HDMI6:
                        SourceListHelper.BuildSourceCondition(ref sourceInfo);
                        // The HDMI MBR check also sees latestSourceInfoList as filled so far in
                        // this loop, so its result can depend on item order.
                        SourceListHelper.BuildMbrChangedCondition(ref sourceInfo, ref mbrChangedCandidateList, this.previousSourceInfoList, latestSourceInfoList, secondDepthHdmi);
                        sourceInfo.SourceCategory = _SourceCategory(sourceInfo);
                        sourceInfo.MbrActivityMode = _MbrActivityMode(sourceInfo);
                        break;

                    case Manager.SourceType.USB:
                        SourceListHelper.UpdateUSBInfo(ref sourceInfo, sourceItem.uniqueKey);
                        // Appending the USB details makes a change in USB info alone count as a
                        // list change.
                        stringToHash += SourceListHelper.BuildHashStringForUSB(sourceInfo);
                        break;

                    case Manager.SourceType.DLNA:
                        // An empty path is left alone. A missing file, a zero-length file or any
                        // error while checking it clears IconPath so the default icon is used.
                        if (false == string.IsNullOrEmpty(sourceInfo.IconPath))
                        {
                            try
                            {
                                global::System.IO.FileInfo iconFile = new global::System.IO.FileInfo(sourceInfo.IconPath);
                                if (false == iconFile.Exists || 0L >= iconFile.Length)
                                {
                                    throw new global::System.IO.FileNotFoundException("Cannot find " + sourceInfo.IconPath);
                                }
                            }
                            catch (Exception e)
                            {
                                sourceInfo.IconPath = null;
                                FSLogger.Error("Use Default Icon --> Exception: " + e.Message);
                            }
                        }
                        break;

                    default:
                        break;
                }

                // Items whose ID generation throws or returns null or empty are skipped entirely.
                string sourceID = null;
                try
                {
                    sourceID = this.GenerateSourceID(sourceInfo);

                    if (string.IsNullOrEmpty(sourceID))
                    {
                        FSLogger.Error("Cannot get SourceID");
                        continue;
                    }
                }
                catch (Exception e)
                {
                    FSLogger.Error("Cannot get SourceID : " + e.Message);
                    continue;
                }

                // Runs only once the ID is known, because the edited data is matched by sourceID
                // against previousSourceInfoList.
                SourceListHelper.UpdateEditedSourceInfo(ref sourceInfo, sourceID, this.previousSourceInfoList);

                // While sourceUpdateReady is false, each kept item is passed to
                // RemoveCachedMountedItem.
                if (!this.sourceUpdateReady)
                {
                    SourceListHelper.RemoveCachedMountedItem(sourceID, sourceInfo);
                }

                try
                {
                    // Dictionary.Add throws on a duplicate key. The catch keeps the first source
                    // with a given ID and drops later ones without stopping the loop.
                    latestSourceInfoList.Add(sourceID, sourceInfo);
                }
                catch (Exception add_e)
                {
                    // Can happen
                    FSLogger.Debug(string.Format("Exception: {0}", add_e));
                }
            }


            // Example: force false and a hash equal to the previous one gives a null result and
            // the "No Change!!!" log.
            if (true == force || stringToHash != this.previousStringToHash)
            {
                sourceInfoList = latestSourceInfoList;

                this.previousStringToHash = stringToHash;
            }
            else
            {
                FSLogger.Error("No Change!!!");

                sourceInfoList = null;
            }
        }

        /// <summary>
        /// Requires both dictionaries to be non-null, since their Keys are read at once. The lists
        /// built here are also stored in the latest* fields.
        /// </summary>
        void MakeSourceListChangedEventArgs(Dictionary<string, SourceInfo> latestSourceInfoList, out SourceListChangedEventArgs args)
        {
            var latestSourceIDList = new List<string>(latestSourceInfoList.Keys);
            foreach (string sourceID in latestSourceIDList)
            {
                FSLogger.Debug("Latest SourceID : " + sourceID);
            }

            var previousSourceIDList = new List<string>(this.previousSourceInfoList.Keys);
            foreach (string sourceID in previousSourceIDList)
            {
                FSLogger.Debug("Previous SourceID : " + sourceID);
            }

            // Plain set differences. For example, previous {A,B} and latest {B,C} give removed
            // {A}, added {C}, and legacy {B} below.
            var removedList = new List<string>(previousSourceIDList.Except(latestSourceIDList));
            FSLogger.Debug("RemovedList : " + removedList.Count.ToString());
            foreach (string sourceID in removedList)
            {
                FSLogger.Debug("  Removed SourceID : " + sourceID);
            }

            var addedList = new List<string>(latestSourceIDList.Except(previousSourceIDList));
            FSLogger.Debug("AddedList : " + addedList.Count.ToString());
            foreach (string sourceID in addedList)
            {
                FSLogger.Debug("  Added SourceID : " + sourceID);
            }


            var modifiedList = new List<string>();
            // Legacy IDs exist in both lists. Each one is compared with SourceInfo.Equals, and
            // only unequal entries count as modified.
            var legacyList = new List<string>(latestSourceIDList.Except(addedList));

            FSLogger.Debug("Legacy List : " + legacyList.Count.ToString());


            foreach (string sourceID in legacyList)
            {
                if (true == latestSourceInfoList[sourceID].Equals(this.previousSourceInfoList[sourceID]))
                {
                    FSLogger.Debug("  No Change - SourceID : " + sourceID);
                    continue;
                }

                FSLogger.Debug("  Modified - SourceID : " + sourceID);
                modifiedList.Add(sourceID);
            }

            ////////////////////////////
            // Move sourceID          //
            ////////////////////////////
            // to check if there is source to be moved
            var mbrChangedList = new Dictionary<string, string>();
            try
            {
                // Selects the entries whose Conditions have the MbrChanged bit set; other
                // condition bits do not matter.
                var changedSourceIDList = latestSourceInfoList.Where(kvp => SourceCondition.MbrChanged == (kvp.Value.Conditions & SourceCondition.MbrChanged)).Select(kvp => kvp.Key).ToList<string>();
                if (0 < changedSourceIDList.Count)
                {
                    FSLogger.Debug(string.Format("MbrChanged List exists --- Count:[{0}]", changedSourceIDList.Count));

                    var addSourceIDList = new List<string>();
                    foreach (string id in changedSourceIDList)
                    {
                        // Maps each old ID, taken from ExtraPreSourceID, to its new ID. If two
                        // entries share an old ID, Add throws and the catch skips the rest of this
                        // adjustment.
                        string oldSourceID = latestSourceInfoList[id].ExtraPreSourceID;
                        addSourceIDList.Add(oldSourceID);

                        FSLogger.Debug("  Old:[" + oldSourceID + "] --->>> New:[" + id + "]");

                        mbrChangedList.Add(oldSourceID, id);
                    }
                    foreach (string id in changedSourceIDList)
                    {
                        // A moved-to ID that already existed before, and is not itself the old
                        // side of another move, is reported as removed rather than modified.
                        if (true == this.previousSourceInfoList.ContainsKey(id) && false == mbrChangedList.ContainsKey(id))
                        {
                            FSLogger.Info("[" + id + "] should be removed!");
                            removedList.Add(id);
                            modifiedList.Remove(id);
                        }
                    }
                    // Example: previous {H1}, latest {H2} with H2 flagged and ExtraPreSourceID H1.
                    // This gives removed {} after H1 is excepted, added {}, modified {H2} and
                    // mbrChangedList {H1→H2}.
                    removedList = removedList.Except(addSourceIDList).ToList<string>();
                    foreach (string id in removedList)
                    {
                        FSLogger.Debug("  -- Removed SourceID : " + id);
                    }
                    addedList = addedList.Except(changedSourceIDList).ToList<string>();
                    foreach (string id in addedList)
                    {
                        FSLogger.Debug("  ++ Added SourceID : " + id);
                    }
                    modifiedList.AddRange(changedSourceIDList);
                    foreach (string id in modifiedList)
                    {
                        FSLogger.Debug("  ** Modified SourceID : " + id);
                    }
                    // AddRange can repeat an ID already found modified by Equals, so duplicates
                    // are removed here.
                    modifiedList = modifiedList.Distinct().ToList<string>();
                    foreach (string id in modifiedList)
                    {
                        FSLogger.Debug("  **** Modified SourceID : " + id);
                    }
                }
            }
            catch (Exception ex)
            {
                FSLogger.Debug(string.Format("Exception: {0}", ex));
            }

            if (!this.sourceUpdateReady)
            {
                // While updates are not ready, the USB check may change both removedList and
                // latestSourceInfoList by ref.
                SourceListHelper.CheckRemovedUSBList(ref removedList, ref latestSourceInfoList, this.previousSourceInfoList);
            }

            // From here on, the next diff and TryToPreloadMyContents look IDs up in this
            // dictionary.
            this.previousSourceInfoList = latestSourceInfoList;

            // Queued IDs become removals unless any list already mentions them, including either
            // side of a move. The queue is cleared after every diff.
            if (0 < this.notDetectedRemovedList.Count)
            {
                foreach (string sourceID in this.notDetectedRemovedList)
                {
                    if (string.IsNullOrEmpty(sourceID))
                    {
                        continue;
                    }

                    if (true == addedList.Contains(sourceID) || true == removedList.Contains(sourceID) || true == modifiedList.Contains(sourceID) || true == mbrChangedList.ContainsKey(sourceID) || true == mbrChangedList.ContainsValue(sourceID))
                    {
                        continue;
                    }

                    FSLogger.Error("Cannot find [" + sourceID + "] from all lists ==> remove");

                    removedList.Add(sourceID);
                }

                this.notDetectedRemovedList.Clear();
            }

            // The three lists may still be adjusted by ref before they are published.
            SourceListHelper.CoordinateList(ref mbrChangedList, ref removedList, ref modifiedList);

            var args_source_list_info = new SourceListChangedEventArgs() { sourceInfoList = latestSourceInfoList };

            // The args and the latest* fields share the same list instances, so a change through
            // one is visible through the other.
            this.latestAddedList = args_source_list_info.addedList = addedList;
            this.latestRemovedList = args_source_list_info.removedList = removedList;
            this.latestModifiedList = args_source_list_info.modifiedList = modifiedList;
            this.latestMbrChangedList = args_source_list_info.mbrChangedList = mbrChangedList;

            args = args_source_list_info;
        }

        /// <summary>
        /// Acts only when myContentsPreloadReady is set and the change came from the source list
        /// itself. A missing key in previousSourceInfoList throws; the catch logs it and skips
        /// preloading.
        /// </summary>
        private void TryToPreloadMyContents(SourceChangeEventType from)
        {
            if (!this.myContentsPreloadReady)
            {
                FSLogger.Info("Not ready to preload MyContents.");
                return;
            }

            FSLogger.Debug(string.Format("TryToPreloadMyContents - from:[{0}]", from));

            if (SourceChangeEventType.SourceList != from)
            {
                return;
            }

            try
            {
                // Matches on the string form of SourceType. One added source of a listed type is
                // enough to start the preload thread.
                if (latestAddedList.Any(id => sourceTypesForMyContentsPreloading.Any(
                    source => source == this.previousSourceInfoList[id].SourceType.ToString())))
                {
                    FSLogger.Debug("Start OnPreloadMyContents");
                    new global::System.Threading.Thread(SourceManager.OnPreloadMyContents).Start();
                    return;
                }
            }
            catch (Exception e)
            {
                FSLogger.Debug("Exception: " + e.Message);
                return;
            }
        }

        /// <summary>
        /// Runs on its own thread. It returns early when the configured memory size enum is below
        /// _1GBYTE, and launches the app with a preloading flag only if it is not already running.
        /// </summary>
        private static void OnPreloadMyContents()
        {
            FSThread.SetName("PreloadMyContents");
            FSLogger.Debug("OnPreloadMyContents Thread");

            int intValue;
            FSConfigAdapter.GetInstance().GetConfigInt(FSConfigAdapter.IntKey.INT_TV_DDR_MEM_SIZE, out intValue);
            SystemInfoDdrE ddrMemorySize = (SystemInfoDdrE)intValue;

            if (SystemInfoDdrE._1GBYTE > ddrMemorySize)
            {
                FSLogger.Debug(string.Format("Do not preload ddrMemorySize: {0}|{1}", intValue, ddrMemorySize.ToString()));
                return;
            }

            bool isRunning = CommonApp.IsRunning("com.quavilor.tv.mycontents");
            if (false == isRunning)
            {
                FSLogger.Debug("Preloading...");

                Dictionary<string, string> bundle = new Dictionary<string, string>()
                {
                    { "preloading", "true" }
                };
                AppLauncher.LaunchApp("com.quavilor.tv.mycontents", bundle, false);
            }
        }


        /// <summary>
        /// Checks power at the start and again before each delivery, so a power-off stops the
        /// remaining deliveries partway.
        /// </summary>
        private void SendSourceListChangedEvent(SourceListChangedEventArgs e, FSEventManager.Priority priority)
        {
            if (false == SourceManager.GetInstance().IsPowerOn())
            {
                FSLogger.Error("POWER OFF ==> DO NOT SEND Update Event!!!");
                return;
            }

            using (var checkDeadlock = new CheckDeadlock("SendSourceListChangedEvent"))
            {
                var syncHandlerList = new List<SourceListChangedEvent>();
                var asyncHandlerList = new List<SourceListChangedEvent>();

                // Handlers are copied out under the lock and called after it is released, so the
                // lock is not held while handler code runs. Weak references whose target is gone
                // are skipped.
                lock (lockForSourceListChagnedEvent)
                {
                    foreach (var eventHandler in sourceListChangedSyncEventHandler)
                    {
                        SourceListChangedEvent handler;
                        eventHandler.TryGetTarget(out handler);
                        if (null != handler)
                        {
                            // A sync handler is called in-line only on the main thread reported by
                            // BPIFactory. On any other thread it is posted like an async handler.
                            if (global::System.Threading.Thread.CurrentThread.ManagedThreadId == BPIFactory.GetInstance().MainThreadID())
                            {
                                syncHandlerList.Add(handler);
                            }
                            else
                            {
                                FSLogger.Error("SYNC --> MAIN");
                                asyncHandlerList.Add(handler);
                            }
                        }
                    }

                    foreach (var eventHandler in sourceListChangedAsyncEventHandler)
                    {
                        SourceListChangedEvent handler;
                        eventHandler.TryGetTarget(out handler);
                        if (null != handler)
                        {
                            asyncHandlerList.Add(handler);
                        }
                    }
                }

                // Async handlers are posted through FSEventManager with the given priority. The
                // handler and args travel in context.param as a two-element array that the
                // callback unpacks.
                foreach (SourceListChangedEvent handler in asyncHandlerList)
                {
                    if (false == SourceManager.GetInstance().IsPowerOn())
                    {
                        FSLogger.Error("POWER OFF ==> DO NOT SEND Update Event!!!");
                        return;
                    }

                    FSEventManager.Send(
                        (FSEventManager.Object context) =>
                        {
                            SourceListChangedEvent _handler = (context.param as object[])[0] as SourceListChangedEvent;
                            if (null != _handler)
                            {
                                _handler(context.userdata, (context.param as object[])[1] as SourceListChangedEventArgs);
                            }
                        },
                        new FSEventManager.Object(this, new object[] { handler, e }), priority);
                }

                using (var checkTime = new CheckTime("Sync:SendSourceListChangedEvent"))
                {
                    // Sync handlers run directly on this thread after all async posts have been
                    // queued.
                    foreach (SourceListChangedEvent handler in syncHandlerList)
                    {
                        if (false == SourceManager.GetInstance().IsPowerOn())
                        {
                            FSLogger.Error("POWER OFF ==> DO NOT SEND Update Event!!!");
                            return;
                        }

                        handler(this, e);
                    }
                }
            }
        }

        /// <summary>
        /// Ignores null, empty and already-queued IDs. Only a newly queued ID triggers an update
        /// request, which keeps repeated notifications from causing repeated updates.
        /// </summary>
        private void NotifyNonDetectedRemovedSource(string sourceID)
        {
            if (false == string.IsNullOrEmpty(sourceID))
            {
                if (false == this.notDetectedRemovedList.Contains(sourceID))
                {
                    FSLogger.Error("Add [" + sourceID + "] to notDetectedRemovedList");
                    this.notDetectedRemovedList.Add(sourceID);
                    this._TryToUpdateSourceList(false);
                }
            }
        }
    }
}
