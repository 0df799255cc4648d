/*
 * Keeps one process-wide hub for Hybridcast live-channel (MSO) data. It owns a channel cache,
 * subscribes to LiveSyncCache and LiveMsoStatus events, and passes both cache updates and MSO
 * status changes on to registered listeners. A LiveSyncCache event tells the cache to sync, and
 * the cache reports back through OnSLiveCacheUpdated, which notifies listeners with param1 -1; a
 * LiveMsoStatus event is forwarded with its own param1. The channel and logo methods read from the
 * cache and the Hybridcast thumbnail API, reporting failure through null or -1 out values rather
 * than exceptions.
 */
using System;
using System.Collections.Generic;
using Tizen.TV.Broadcast.Hybridcast;
using Tizen.TV.Broadcast.Hybridcast.Thumbnail;
using Tizen.TV.Service.CoBA.Common;
using Tizen.TV.Service.CoBA.Core.Manager;

namespace Tizen.Tv.App.CoBA.Components.LiveTV
{
    public sealed class SLiveManager : Singleton<SLiveManager>
    {
        /// <summary>
        /// Held weakly so that registering does not keep a listener alive; collected entries are
        /// dropped by UnregisterEventHandler and skipped while notifying. The list object itself is
        /// the lock for every access.
        /// </summary>
        private List<WeakReference<ISLiveEventListener>> listSLiveEventNotify = new List<WeakReference<ISLiveEventListener>>();
        private SLiveCacheLive LiveChannelCache = null;

        private SLiveManager()
        {
            // The cache is built before subscribing, so it is ready when the first LiveSyncCache
            // event arrives. It is also created when the subscriber is unavailable; the read
            // methods then still work, but no events arrive.
            LiveChannelCache = new SLiveCacheLive(OnSLiveCacheUpdated);

            var hcEventSubscriber = HybridcastAPIFactory.GetEventSubscriber();
            if (hcEventSubscriber == null)
            {
                FSLogger.Error("Can't get EventSubscriber API.");
                return;
            }

            hcEventSubscriber.SetEventHandler(OnHybridcastEvent);
            hcEventSubscriber.SubscribeEvent(HybridcastEvent.LiveSyncCache);
            hcEventSubscriber.SubscribeEvent(HybridcastEvent.LiveMsoStatus);

            FSLogger.Debug("SLiveManager CREATED");
        }

        ~SLiveManager() // Destructor
        {
            var hcEventSubscriber = HybridcastAPIFactory.GetEventSubscriber();
            if (hcEventSubscriber == null)
            {
                FSLogger.Error("Can't get EventSubscriber API.");
                return;
            }

            hcEventSubscriber.UnsubscribeEvent(HybridcastEvent.LiveSyncCache);
            hcEventSubscriber.UnsubscribeEvent(HybridcastEvent.LiveMsoStatus);

            FSLogger.Debug("SLiveManager DESTORYED");
        }

        private void OnHybridcastEvent(HybridcastEvent eventName, int param1, int param2, int param3)
        {
            FSLogger.Error($"Event Received [EVENT] {eventName}, param1: {param1}, param2: {param2}, param3: {param3}");

            switch (eventName)
            {
                case HybridcastEvent.LiveSyncStatus:
                    break;

                case HybridcastEvent.LiveSyncCache:
                    LiveChannelCache.SyncCache();
                    break;

                case HybridcastEvent.LiveMsoStatus:
                    NotifySLiveUpdate(eventName, param1);
                    break;
            }
        }

        private void OnSLiveCacheUpdated(HybridcastEvent ev)
        {
            NotifySLiveUpdate(ev);
        }

        public void RegisterEventHandler(ISLiveEventListener handler)
        {
            lock (listSLiveEventNotify)
            {
                // The same handler can be added twice, which gives two entries and two
                // notifications per event; a single unregister call removes both.
                listSLiveEventNotify.Add(new WeakReference<ISLiveEventListener>(handler));
                FSLogger.Debug($"RegisterEventHandler {handler} Total : {listSLiveEventNotify.Count}");
            }
        }

        public void UnregisterEventHandler(ISLiveEventListener handler)
        {
            lock (listSLiveEventNotify)
            {
                listSLiveEventNotify.RemoveAll(item => {
                    item.TryGetTarget(out ISLiveEventListener target);
                    // Removes every entry for this handler and, in the same pass, any entry whose
                    // target has been collected.
                    return (target == null || target == handler);
                });
                FSLogger.Debug($"UnregisterEventHandler {handler} Total : {listSLiveEventNotify.Count}");
            }
        }

        private void NotifySLiveUpdate(HybridcastEvent eventName, int param1 = -1)
        {
            FSLogger.Debug($"Notifying SLive Event: {eventName}");

            SLiveEventArgs args = new SLiveEventArgs();
            args.EventName = eventName;
            args.param1 = param1;

            // Live targets are copied out under the lock and dispatched after it is released, so a
            // listener that registers or unregisters while being notified does not modify the list
            // being iterated.
            List<ISLiveEventListener> notifyTo = new List<ISLiveEventListener>();
            lock (listSLiveEventNotify)
            {
                foreach (var handler in listSLiveEventNotify)
                {
                    handler.TryGetTarget(out ISLiveEventListener target);
                    if (target != null)
                    {
                        notifyTo.Add(target);
                    }
                }
            }

            using (var check = new CheckTime("Notifying SLive Event"))
            {
                foreach (var listener in notifyTo)
                {
                    // Each listener call is passed to FSEventManager.Send as a delegate, and all
                    // listeners share the same args object.
                    FSEventManager.Send(o => { listener.OnSLiveEvent(args); });
                }
            }
        }

        public List<string> GetMsoChannelList(SourceType source)
        {
            return LiveChannelCache.GetChannelList(source);
        }

        public SLiveChannelInfo GetMsoChannelInfo(SourceType source, string chKey)
        {
            return LiveChannelCache.Get(source, chKey);
        }

        public void RequestMsoChannelLogo(SourceType source, string chKey, out string logoPath, out int logoDownloadID)
        {
            // These defaults come back when the channel is unknown, its icon URL is null or the
            // thumbnail API is unavailable.
            logoPath = null;
            logoDownloadID = -1;

            SLiveChannelInfo info = GetMsoChannelInfo(source, chKey);
            if (info != null)
            {
                try
                {
                    IThumbnail hcThumbnail = null;
                    using (var check = new CheckDeadlock("HybridcastAPIFactory.GetThumbnailAPI"))
                    {
                        hcThumbnail = HybridcastAPIFactory.GetThumbnailAPI();
                    }

                    if (hcThumbnail != null && info.IconUrl != null)
                    {
                        using (var check = new CheckDeadlock($"RequestDownloadItem [{info.IconUrl}]"))
                        {
                            // The returned status is only logged; callers learn the outcome from
                            // logoPath and logoDownloadID alone.
                            DownloadStatus hcThumbnailStatus = hcThumbnail.RequestDownloadItem(info.IconUrl, DownloadLocation.Common, out logoDownloadID, out logoPath);
                            FSLogger.Info($"RequestDownloadItem [{chKey}] {hcThumbnailStatus}, {logoDownloadID}, {logoPath}");
                        }

                        // An empty path is turned into null so callers need only a null check;
                        // logoDownloadID keeps the value the request set.
                        if (string.IsNullOrEmpty(logoPath))
                        {
                            logoPath = null;
                        }
                    }
                }
                catch (Exception e)
                {
                    FSLogger.Error("Can't retrieve logo path " + chKey + ": " + e.Message);
                }
            }
        }

        public void GetMsoChannelLogo(int downloadID, out string logoPath)
        {
            logoPath = null;

            try
            {
                IThumbnail hcThumbnail = null;
                using (var check = new CheckDeadlock("HybridcastAPIFactory.GetThumbnailAPI"))
                {
                    hcThumbnail = HybridcastAPIFactory.GetThumbnailAPI();
                    if (hcThumbnail == null)
                    {
                        FSLogger.Error("Failed to get Thumbnail API.");
                        logoPath = null;
                        return;
                    }
                }

                using (var check = new CheckDeadlock($"GetDownloadedItem[{downloadID}]"))
                {
                    // Looks up a download by the ID that RequestMsoChannelLogo returned; as there,
                    // the status is only logged and an empty path becomes null.
                    DownloadStatus hcThumbnailStatus = hcThumbnail.GetDownloadedItem(downloadID, out logoPath);
                    FSLogger.Info($"GetDownloadedItem [{downloadID}] {hcThumbnailStatus}, {logoPath}");
                }

                if (string.IsNullOrEmpty(logoPath))
                {
                    logoPath = null;
                }
            }
            catch (Exception e)
            {
                // Errors are logged and swallowed, so callers never see an exception from this
                // method.
                FSLogger.Error($"Can't retrieve logo path {downloadID}: {e.Message}");
            }
        }
    }
}
