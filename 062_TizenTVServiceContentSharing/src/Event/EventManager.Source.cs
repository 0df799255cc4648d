/*
 * Waits for the source service to signal readiness, then registers a callback that turns
 * source-list changes into source-list notifications for registered providers.
 */
using System;
using Tizen.TV.Service.CoBA.Common;
using Tizen.TV.Service.SourceList;
using Tizen.TV.System.Framework.Lwipc;

namespace Tizen.TV.Service.ContentSharing.Event {
    internal partial class EventManager : Singleton<EventManager> {
        SourceListChanged sourceListEventCallback;

        private void InitializeSource()
        {
            // The wait result is ignored here; the callback is registered even when the wait times
            // out and SourceServiceReady stays false.
            IsSourceServiceReady();
            sourceListEventCallback = new SourceListChanged(DelegateSourceListChanged);
            Tizen.TV.Service.SourceList.SourceList.NotifySourceListChanged(sourceListEventCallback);
        }

        private bool IsSourceServiceReady()
        {
            if (!SourceServiceReady) {
                // Blocks until the ready event arrives or the 30000 timeout passes; a zero return
                // marks the service ready, and later calls skip the wait.
                if (Lwipc.WaitEvent("/tmp/source_service_ready", 30000) == 0) {
                    FSLogger.Info("[CoSS] Ready to use SourceList");
                    SourceServiceReady = true;
                }
                else {
                    FSLogger.Info("[CoSS] SourceList is not ready yet!!!");
                }
            }
            return SourceServiceReady;
        }

        private static void DelegateSourceListChanged(SourceChangedEventType eventType, IntPtr userData)
        {
            FSLogger.Info("[CoSS] SourceChangedEventType : " + eventType.ToString());

            switch (eventType) {
                // Invalid events are dropped; every other type sends the event with no parameters.
                case SourceChangedEventType.TvBizLogicEvent_Invalid:
                    break;
                default:
                    GetInstance().Notify(EVENT_SOURCE_LIST_CHANGED);
                    break;
            }
        }
    }
}
