/*
 * Handles source-change requests in one place. After a power check, it holds
 * lockForOnSourceChangeEvent, waiting at most 500 ms to get it. It builds
 * SourceListChangedEventArgs for the event type. When anything changed, it sends the list, updates
 * the current source, saves the cache and preloads content, as the event type allows. A request
 * that cannot get the lock in time is dropped and marked in retryOnSourceChangeEvent, which the
 * lock holder turns into one source-list update before it releases the lock.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Tizen.Applications;
using Tizen.TV.Service.CoBA.Common;
using Tizen.TV.Service.SourceList;
using System.Threading;

namespace Tizen.TV.Service.CoBA.Core.Manager
{
    public sealed partial class SourceManager
    {
        /// <summary>
        /// context.param is read as an object array. Element 0 is the SourceChangeEventType,
        /// element 1 the payload for Cache or USBTest, and element 2 the force flag when exactly
        /// three are present. context.userdata must be the SourceManager; priority is only passed
        /// on to SendSourceListChangedEvent.
        /// </summary>
        private static void OnSourceChangeEvent(FSEventManager.Object context, FSEventManager.Priority priority = FSEventManager.Priority.Normal)
        {
            if (GetInstance().IsPowerOn() == false)
            {
                FSLogger.Error("POWER OFF ==> Cannot update SourceList!!!");
                return;
            }

            // A caller that times out sets retryOnSourceChangeEvent and returns without handling
            // its own data.
            if (Monitor.TryEnter(lockForOnSourceChangeEvent, TimeSpan.FromMilliseconds(500)) == true)
            {
                try
                {
                    using (new CheckTime("OnSourceChangeEvent"))
                    {
                        var eventType = (SourceChangeEventType)(((object[])context.param)[0]);
                        // For example, _TryToUpdateSourceList(true) yields [SourceList, null,
                        // true] and forceFlag true; DelegateSourceListChanged yields one element
                        // and false.
                        bool forceFlag = (((object[])context.param).Count() == 3) ? ((bool)(((object[])context.param)[2])) : (false);
                        FSLogger.Info((string.Format("ESourceChangeEvent from : {0} [{1}]", eventType, forceFlag)));

                        SourceManager owner = context.userdata as SourceManager;
                        SourceListChangedEventArgs args = null;
                        bool sendUpdateSourceEvent = false;
                        bool needToUpdateCurrentSource = false;

                        switch (eventType)
                        {
                            // Cached entries rebuild the mounted-list state, with DLNA icon paths
                            // cleared first. The list is not sent and the current source is not
                            // updated.
                            case SourceChangeEventType.Cache:
                                {
                                    var cachedList = ((object[])context.param)[1] as Dictionary<string, SourceInfo>;

                                    foreach (var srcInfo in cachedList)
                                    {
                                        if (srcInfo.Value.SourceType == Manager.SourceType.DLNA)
                                        {
                                            srcInfo.Value.IconPath = null;
                                        }
                                    }
                                    owner.MakeSourceListChangedEventArgs(cachedList, out args);
                                    SourceListHelper.BuildCachedMountedList(args.sourceInfoList);

                                    break;
                                }

                            case SourceChangeEventType.SourceList:
                                {
                                    Dictionary<string, SourceInfo> latestSourceInfoList = null;

                                    owner.GetLatestSourceInfoList(out latestSourceInfoList, forceFlag);

                                    // A null list leaves args null, which falls through to "No
                                    // Change".
                                    if (latestSourceInfoList == null)
                                    {
                                        break;
                                    }

                                    owner.MakeSourceListChangedEventArgs(latestSourceInfoList, out args);
                                    sendUpdateSourceEvent = true;
                                    needToUpdateCurrentSource = true;

                                    break;
                                }

                            // The set from UsbListChanged is sent as it is, without updating the
                            // current source.
                            case SourceChangeEventType.USBTest:
                                {
                                    args = ((object[])context.param)[1] as SourceListChangedEventArgs;
                                    sendUpdateSourceEvent = true;
                                    break;
                                }
                        }

                        bool dataChanged = false;
                        if (args != null)
                        {
                            owner.PrintSourceListChangedEventArgs(args);
                            // Any non-empty added, removed, modified or MBR-changed list counts as
                            // a change; an unhandled event type leaves args null and this false.
                            dataChanged = ((args.addedList.Count > 0) || (args.removedList.Count > 0) || (args.modifiedList.Count > 0) || (args.mbrChangedList.Count > 0));
                        }

                        if (dataChanged == true)
                        {
                            FSLogger.Error(string.Format("Need to Send [A:{0}|R:{1}|M:{2}|MC:{3}]", args.addedList.Count, args.removedList.Count, args.modifiedList.Count,
                                                                                                    args.mbrChangedList.Count));

                            if (sendUpdateSourceEvent == true)
                            {
                                owner.SendSourceListChangedEvent(args, priority);
                            }

                            if (needToUpdateCurrentSource == true)
                            {
                                owner.TryToUpdateCurrentSource();
                            }

                            // Cache saving and preloading run for every changed set, whichever
                            // event type produced it.
                            owner.SaveSourceCache(eventType);
                            owner.TryToPreloadMyContents(eventType);
                        }
                        else
                        {
                            FSLogger.Error("No Change - Do NOT Send");
                        }

                        // Runs while the lock is still held, so the scheduled update waits in
                        // TryEnter; the flag is cleared after scheduling.
                        if (retryOnSourceChangeEvent == true)
                        {
                            owner._TryToUpdateSourceList();
                            retryOnSourceChangeEvent = false;
                        }
                    }
                }
                catch (Exception e)
                {
                    FSLogger.Error(e);
                }
                finally
                {
                    // Released in finally, so an exception in the handler cannot leave later
                    // events skipped.
                    Monitor.Exit(lockForOnSourceChangeEvent);
                }
            }
            else
            {
                FSLogger.Error("Already processing... SKIP");
                retryOnSourceChangeEvent = true;
            }
        }
    }
}
