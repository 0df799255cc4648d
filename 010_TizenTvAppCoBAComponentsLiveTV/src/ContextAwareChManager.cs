/*
 * Owns one channel cache per source and fans out change events to listeners. A cache is created
 * lazily the first time its source is requested, and its startup sync reports back through
 * OnContextAwareCacheUpdated. Service channel-change events of type REPLACE or REFRESH, and the
 * program-time-info TV signal, start a task that re-syncs every existing cache. Listeners are then
 * notified only for the sources whose lists changed. AutoLock guards both dictionaries, and
 * listeners are held weakly per source.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Tizen.TV.ContextAware;
using Tizen.TV.Service.CoBA.Common;
using Tizen.TV.Service.CoBA.Core.Manager;

namespace Tizen.Tv.App.CoBA.Components.LiveTV
{
    public sealed class ContextAwareChManager : Singleton<ContextAwareChManager>, ITvsSignalListener
    {
        private static readonly Object AutoLock = new Object();
        /// <summary>
        /// Per source, the weakly held listeners to notify. A source key appears once any listener
        /// registers for it and stays even when its list becomes empty.
        /// </summary>
        private Dictionary<SourceType, List<global::System.WeakReference<IContextAwareEventListener>>> listContextAwareEventNotify = new Dictionary<SourceType, List<global::System.WeakReference<IContextAwareEventListener>>>();

        private Dictionary<SourceType, ContextAwareChCache> Caches = new Dictionary<SourceType, ContextAwareChCache>();

        /// <summary>
        /// Private, so instances come only through the Singleton base; the finalizer undoes both
        /// subscriptions made here.
        /// </summary>
        private ContextAwareChManager()
        {
            ContextAwareManager.ChannelChanged += OnContextAwareChanged;
            Singleton<TVSSignalSubscriber>.GetInstance().Subscribe(Tizen.TV.Broadcast.TVService.Types.SignalType.PROGRAM_TIME_INFO_CHANGED, this);
        }

        ~ContextAwareChManager()
        {
            Singleton<TVSSignalSubscriber>.GetInstance().Unsubscribe(Tizen.TV.Broadcast.TVService.Types.SignalType.PROGRAM_TIME_INFO_CHANGED, this);
            ContextAwareManager.ChannelChanged -= OnContextAwareChanged;
        }

        /// <summary>
        /// Creating a cache here loads its file while AutoLock is held. The first call for a source
        /// therefore returns the file's content, or an empty list, before the background sync
        /// finishes. Later calls return whatever list that cache currently holds.
        /// </summary>
        public List<ContextAwareChannel> GetContextAwareChannelList(SourceType source)
        {
            List<ContextAwareChannel> list = null;
            lock (AutoLock)
            {
                if (!Caches.ContainsKey(source))
                {
                    Caches.Add(source, new ContextAwareChCache(source, OnContextAwareCacheUpdated));

                }

                list = Caches[source].GetChannelList();
            }
            return list;
        }

        /// <summary>
        /// Only Context-Aware owner can call this request.
        /// </summary>
        public void RequestToRemoveChannel(ContextAwareSrcExtType extSrcType, int major, int minor, string serviceID, SourceType sourceType)
        {
            lock (AutoLock)
            {
                try
                {
                    // Non-TV sources send minor -1 when given 0: an HDMI channel 5-0 is sent as 5,
                    // -1, while a TV channel 5-0 keeps minor 0. Exceptions from the service are
                    // logged and not rethrown.
                    if (sourceType != SourceType.TV && minor == 0)
                    {
                        minor = -1;
                    }
                    FSLogger.Debug(string.Format("RemoveChannelFromListWithServiceID({0}, {1}, {2}, {3})", major, minor, serviceID, extSrcType));
                    ContextAwareManager.RemoveChannelFromListWithServiceID(major, minor, serviceID, extSrcType);
                }
                catch (Exception e)
                {
                    FSLogger.Exception(e);
                }
            }
        }

        /// <summary>
        /// Listeners are stored as weak references, so registering does not keep a listener alive,
        /// and the same handler can be added more than once. The logged Total is the number of
        /// sources, not of handlers.
        /// </summary>
        public void RegisterEventHandler(IContextAwareEventListener handler, SourceType source)
        {
            lock (AutoLock)
            {
                if (!listContextAwareEventNotify.ContainsKey(source))
                {
                    listContextAwareEventNotify.Add(source, new List<global::System.WeakReference<IContextAwareEventListener>>());
                }
                listContextAwareEventNotify[source].Add(new global::System.WeakReference<IContextAwareEventListener>(handler));

                FSLogger.Debug(string.Format("RegisterEventHandler {0} Total : {1}", handler, listContextAwareEventNotify.Count));
            }
        }
        public void UnregisterEventHandler(IContextAwareEventListener handler, SourceType source)
        {
            lock (AutoLock)
            {
                if (!listContextAwareEventNotify.ContainsKey(source))
                {
                    return;
                }

                // Also removes entries whose target has been collected, so each call prunes dead
                // references for that source.
                this.listContextAwareEventNotify[source].RemoveAll(item =>
                {
                    IContextAwareEventListener refHandler;
                    item.TryGetTarget(out refHandler);
                    if (refHandler == null || refHandler == handler)
                    {
                        return true;
                    }
                    return false;
                });

                FSLogger.Debug(string.Format("UnregisterEventHandler {0} Total : {1}", handler, listContextAwareEventNotify.Count));
            }
        }

        public ContextAwareSrcExtType GetSourceExtType(string sourceExt)
        {
            return ContextAwareChCache.GetSourceExtType(sourceExt);
        }

        /// <summary>
        /// Live listeners are copied under AutoLock and called after it is released. A listener
        /// that registers or unregisters from its callback therefore changes the stored list, not
        /// the copy being iterated. Sources with no registered listeners are skipped.
        /// </summary>
        private void NotifyContextAwareChanged(ContextAwareEventType eventType, List<SourceType> sourcelist)
        {
            foreach (var source in sourcelist)
            {
                List<IContextAwareEventListener> eventListenerList = new List<IContextAwareEventListener>();
                lock (AutoLock)
                {
                    if (!listContextAwareEventNotify.ContainsKey(source))
                    {
                        continue;
                    }

                    foreach (global::System.WeakReference<IContextAwareEventListener> item in listContextAwareEventNotify[source])
                    {
                        IContextAwareEventListener refHandler;
                        item.TryGetTarget(out refHandler);

                        if (refHandler != null)
                        {
                            eventListenerList.Add(refHandler);
                        }
                    }
                }

                using (new CheckTime(string.Format("Notifying Context Aware Changed Event::{0}/{1}", eventType, source)))
                {
                    foreach (IContextAwareEventListener listener in eventListenerList)
                    {
                        listener.OnContextAwareEvent(eventType, source);
                    }
                }
            }
        }

        /// <summary>
        /// Returns without waiting: syncing all caches and notifying run on a thread-pool task.
        /// Only sources whose Sync returned true are reported, with the triggering event type.
        /// </summary>
        private void UpdateContextAwareCaches(ContextAwareEventType eventType)
        {
            FSLogger.Info("UpdateContextAwareCaches");
            try
            {
                Task task = Task.Run(() =>
                {
                    List<SourceType> updatedCache = new List<SourceType>();

                    // Iterates a copy taken under the lock, so a source added meanwhile is
                    // synced on the next event.
                    List<KeyValuePair<SourceType, ContextAwareChCache>> snapshot;
                    lock (AutoLock)
                    {
                        snapshot = new List<KeyValuePair<SourceType, ContextAwareChCache>>(Caches);
                    }
                    foreach (var cache in snapshot)
                    {
                        bool updated = cache.Value.Sync();
                        if (updated)
                        {
                            updatedCache.Add(cache.Key);
                        }
                    }
                    if (updatedCache.Count != 0)
                    {
                        NotifyContextAwareChanged(eventType, updatedCache);
                    }
                });
            }
            catch (Exception e)
            {
                FSLogger.Exception(e);
            }
        }

        private void OnContextAwareChanged(object sender, ChannelChangedEventArgs eventArg)
        {
            FSLogger.Info("------------------ OnContextAwareChanged --------------------- BEGIN");

            FSLogger.Info("[EventType] " + eventArg.EventType.ToString());
            FSLogger.Info("[EventSize] " + eventArg.EventSize.ToString());
            FSLogger.Info("[EventData] " + eventArg.EventData);

            // Other event types are only logged and cause no resync.
            switch (eventArg.EventType)
            {
                case ContextAwareEventType.CAEVENT_REPLACE:
                case ContextAwareEventType.CAEVENT_REFRESH:
                    UpdateContextAwareCaches(eventArg.EventType);

                    break;
            }
            FSLogger.Debug("------------------ OnContextAwareChanged --------------------- END");
        }

        public void OnTvsSignalReceived(Tizen.TV.Broadcast.TVService.Types.SignalType type)
        {
            FSLogger.Debug(string.Format("[TVS Signal Received] {0}", type));

            // A program time info change is handled as a REFRESH of every cache.
            if (type == Tizen.TV.Broadcast.TVService.Types.SignalType.PROGRAM_TIME_INFO_CHANGED)
            {
                UpdateContextAwareCaches(ContextAwareEventType.CAEVENT_REFRESH);
            }
        }


        /// <summary>
        /// Invoked from a cache's startup thread when its first sync finds a changed list, and
        /// reports REFRESH for that one source.
        /// </summary>
        public void OnContextAwareCacheUpdated(SourceType source, List<ContextAwareChannel> newCache)
        {
            var sourceList = new List<SourceType>();

            sourceList.Add(source);

            NotifyContextAwareChanged(ContextAwareEventType.CAEVENT_REFRESH, sourceList);
        }
    }
}
