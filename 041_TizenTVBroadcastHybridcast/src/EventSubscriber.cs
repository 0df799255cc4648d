using System;
using Tizen.TV.Broadcast.Hybridcast.Privileage;

namespace Tizen.TV.Broadcast.Hybridcast
{
    /// <summary>
    /// Entry point for receiving broadcast events; constructing it runs the platform privilege
    /// check, so a caller without the privilege gets an exception here.
    /// </summary>
    class EventSubscriber : IEventSubscriber
    {
        private static EventSubscriber _instance = null;

        private static EventHandleFunc myCallback;

        public EventSubscriber()
        {
            PrivileageUtil.IsAllowed();
        }

        /// <summary>
        /// Provide client to event subscriber
        /// </summary>
        /// <returns>Instance of EventHandler</returns>
        public static EventSubscriber Instance()
        {
            // The instance is created on first request only; later calls return the same object
            // and skip the privilege check.
            if (_instance == null)
            {
                _instance = new EventSubscriber();
            }
            return _instance;
        }

        /// <summary>
        /// Sets the Event Handler to Hybridcast Event Subscriber
        /// </summary>
        /// <param name="handler">manages the Receive Event Callback</param>
        public void SetEventHandler(EventHandleFunc handler)
        {
            // The handler is kept in a static field as well as passed to the bridge, so a
            // reference to the delegate stays held on the managed side.
            myCallback = handler;
            Interop.FIIPCConnection_Bridge.RegisterSliveCallBack(handler);
        }

        /// <summary>
        /// Subscribes for HybridcastEvent
        /// </summary>
        /// <param name="eventType">specifies the Events to be Subscribe</param>
        public void SubscribeEvent(HybridcastEvent eventType)
        {
            // The event is sent to the bridge as its integer enum value, so the enum numbering has
            // to match what the platform service expects.
            Interop.FIIPCConnection_Bridge.SubscribeSliveEvent((int)eventType);
        }

        /// <summary>
        /// Unsubscribes for HybridcastEvents
        /// </summary>
        /// <param name="eventType">specifies the Events to be Unsubscribe</param>
        public void UnsubscribeEvent(HybridcastEvent eventType)
        {
            Interop.FIIPCConnection_Bridge.UnSubsribeSliveEvent((int)eventType);
        }
    }
}
