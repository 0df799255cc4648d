using System.Runtime.InteropServices;

namespace Tizen.TV.Broadcast.Hybridcast
{
    /// <summary>
    /// The events of the broadcast service; each goes to the service as its integer value.
    /// </summary>
    public enum HybridcastEvent
    {
        LiveSyncStatus = 0,
        /// <summary>
        /// The service's live channel data changed; the channel cache is built again.
        /// </summary>
        LiveSyncCache = 1,
        /// <summary>
        /// A channel logo of the operator finished downloading; param1 is its download id.
        /// </summary>
        LiveMsoStatus = 2,
        EVENT_DOWNLOAD_MSO_CHANNEL_LOGO = LiveMsoStatus,
        /// <summary>
        /// Raised by the app itself (not the service) when its live channel cache was rebuilt.
        /// </summary>
        ClassPriveateEventAppsLiveSLiveChannelListUpdated = 100,
        EVENT_PRESENT_MSO_DATA_UPDATED = ClassPriveateEventAppsLiveSLiveChannelListUpdated,
    }

    /// <summary>
    /// Receives an event of the broadcast service with its parameters.
    /// </summary>
    [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
    public delegate void EventHandleFunc(HybridcastEvent eventName, int param1, int param2, int param3);

    public interface IEventSubscriber
    {
        void SetEventHandler(EventHandleFunc handler);

        void SubscribeEvent(HybridcastEvent eventType);

        void UnsubscribeEvent(HybridcastEvent eventType);
    }
}
