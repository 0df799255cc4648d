/*
 * Keeps a shared instance that links source-list changes to the launcher's home components.
 * GetInstance counts references, and the finalizer releases the event registration and the reset
 * listener when the count reaches zero. The constructor only queues a job; that job creates the
 * AppListManager, the AddToHomeHandler and the source-list subscription on its own thread, so alm
 * and addToHomeHandler stay null until that thread has run. A source-list change is forwarded to
 * the handler, after which LiveTV components listed by GetMbrChangedList are removed. The
 * IAddToHome callbacks add or remove components as requested.
 */
using Tizen.TV.Service.CoBA.Common;
using Tizen.TV.Service.CoBA.Core.Manager;
using System;
using System.Collections.Generic;
using static Tizen.TV.Service.CoBA.Core.AddToHomeHandler;

namespace Tizen.TV.Service.CoBA.Core
{
    public sealed class SourceAppManager : IAddToHome
    {
        private static SourceAppManager Instance = null;
        private static int referenceCount = 0;
        private static readonly object autolock = new object();
        /// <summary>
        /// Every call counts as one reference, and only the call that raises the count from 0 to 1
        /// creates the instance: the first call gives count 1 and a new object, and the second
        /// gives count 2 and the same object.
        /// </summary>
        public static SourceAppManager GetInstance()
        {
            lock (autolock)
            {
                referenceCount++;
                if (referenceCount == 1)
                    Instance = new SourceAppManager();
            }
            return Instance;
        }

        private AddToHomeHandler addToHomeHandler = null;
        private AppListManager alm = null;

        private SourceAppManager()
        {
            // Initialization is deferred twice: the lazy-thread job runs later and then starts a
            // separate thread itself.
            FSLazyThread.RegisterJob(o => {
                new global::System.Threading.Thread(new global::System.Threading.ThreadStart(InitializingThread)).Start();
            }, null);
        }

        ~SourceAppManager()
        {
            lock (autolock)
            {
                // Only the release that brings the count to zero unregisters the event, removes
                // the listener and clears Instance.
                referenceCount--;
                if (referenceCount == 0)
                {
                    Manager.SourceManager.GetInstance().UnregisterEventHandler(delegateSourceListChangedEvent);
                    delegateSourceListChangedEvent = null;
                    HandlerManager.GetInstance().RemoveResetListener(addToHomeHandler);
                    addToHomeHandler = null;
                    Instance = null;
                }
            }
        }

        private void InitializingThread()
        {
            FSThread.SetName("SrcAppMgr.Init");
            using (CheckTime check = new CheckTime("SourceAppManager - InitializingThread"))
            {
                alm = new AppListManager();
                addToHomeHandler = new AddToHomeHandler(this);
                // The finalizer removes this same handler object, so the listener registered here
                // must be the one kept in addToHomeHandler.
                HandlerManager.GetInstance().AddResetListener(addToHomeHandler);

                var smgr = Manager.SourceManager.GetInstance();
                delegateSourceListChangedEvent = new Manager.SourceManager.SourceListChangedEvent(OnSourceListChangedEvent);
                smgr.RegisterEventHandler(delegateSourceListChangedEvent, true);
            }
        }

        private bool IsDuplicatedChild(string childID)
        {
            return alm.CheckComponent(childID);
        }

        SourceManager.SourceListChangedEvent delegateSourceListChangedEvent = null;
        /// <summary>
        /// The handler is notified first, then stale LiveTV components are removed; both steps use
        /// objects that exist only after InitializingThread has run.
        /// </summary>
        private void OnSourceListChangedEvent(object sender, SourceListChangedEventArgs e)
        {
            FSLogger.Error("OnSourceListChangedEvent");
            addToHomeHandler.NotifySourceListChangedEvent();
            RemoveMbrChangedSourceFromHome();
        }

        void IAddToHome.OnAddToHome(FSEventManager.Object context)
        {
            FSLogger.Error("OnAddToHome called!!!");

            // context.param is an object array: element 0 maps source IDs to AddToHomeMode (any
            // other type gives null and skips the loop), and element 1 is the AddToHomeFrom
            // origin, read only for Movable entries.
            Dictionary<string, AddToHomeMode> CandidateSourceList = ((object[])context.param)[0] as Dictionary<string, AddToHomeMode>;
            if (CandidateSourceList != null)
            {
                foreach (KeyValuePair<string, AddToHomeMode> kvp in CandidateSourceList)
                {
                    Manager.SourceManager.GetInstance().GetSourceInfo(kvp.Key, out SourceInfo srcInfo);
                    if (srcInfo == null)
                    {
                        FSLogger.Error($"requested [{kvp.Key}] doesn't exist...");
                        continue;
                    }

                    string childID = GenerateComponentID(srcInfo.SourceType, kvp.Key);
                    if (childID == null)
                    {
                        FSLogger.Error($"Invliad Source: [{srcInfo.SourceType}|{kvp.Key}]");
                        continue;
                    }

                    FSLogger.Error($"available on Source Layer : [{childID}] ==>> AddToHome Mode : [{kvp.Value}]");

                    switch (kvp.Value)
                    {
                        // Instant mode replaces the source's own component with a LiveTV component
                        // for the same source ID, inserting it only if it is not already present.
                        case AddToHomeMode.Instant:
                            if (IsDuplicatedChild(childID))
                            {
                                FSLogger.Error($"Remove duplicate [{childID}] from Launcher");
                                alm.RemoveComponent(childID);
                            }

                            string virtualChannelID = Component.ComponentID(LIVETV_CLASSID, kvp.Key);
                            if (!IsDuplicatedChild(virtualChannelID))
                            {
                                alm.InsertComponent(null, virtualChannelID, false);
                            }
                            break;
                        case AddToHomeMode.Movable:
                            if (!IsDuplicatedChild(childID))
                            {
                                AddToHomeFrom from = (AddToHomeFrom)((object[])context.param)[1];
                                // Components added from a hotplug get Globals.HOTPLUG_POSTFIX; all
                                // others get no postfix.
                                string postfix = (from == AddToHomeFrom.Hotplug) ? Globals.HOTPLUG_POSTFIX : null;
                                alm.AddComponent(childID, true, postfix);
                            }
                            break;
                        default:
                            FSLogger.Error($"Invalid AddToHome mode ... WHY!!!");
                            break;
                    }
                }
            }

            // Runs even when the candidate list was null or every entry was skipped.
            addToHomeHandler?.CheckToRemoveLiveTV();
        }

        void IAddToHome.OnRemoveFromHome(FSEventManager.Object context)
        {
            FSLogger.Error("OnRemoveFromHome called!!!");

            // Element 0 of param must be the component ID string; any other type throws an
            // InvalidCastException here.
            var v = (object[])context.param;
            string childID = (string)v[0];
            FSLogger.Error("Remove Child ID : " + childID);
            alm.RemoveComponent(childID);
        }

        private void RemoveMbrChangedSourceFromHome()
        {
            using (new CheckTime("RemoveMbrChangedSourceFromHome"))
            {
                try
                {
                    Dictionary<string, string> dic;
                    Manager.SourceManager.GetInstance().GetMbrChangedList(out dic);

                    foreach (var kvp in dic)
                    {
                        FSLogger.Error("Found : [" + kvp.Key + "|" + kvp.Value + "]");
                        // An entry whose key equals its value keeps its component.
                        if (kvp.Key == kvp.Value)
                        {
                            FSLogger.Error("No need to remove from home [" + kvp.Key + " == " + kvp.Value + "]");
                            continue;
                        }

                        // For a differing entry, the LiveTV component built from the key is
                        // removed if present.
                        string childID = Component.ComponentID(LIVETV_CLASSID, kvp.Key);
                        if (alm.CheckComponent(childID))
                        {
                            FSLogger.Error("Found Previous LiveTV : [" + childID + "] ==> Remove");
                            alm.RemoveComponent(childID);
                        }
                    }
                }
                catch (Exception e)
                {
                    FSLogger.Error($"{e.Message}");
                }
            }
        }
    } // end of class
}
