// Stand-in for Tizen.Applications.EventManager's EventReceiver: a listener for an event that another
// application publishes by name. No app here publishes the events that the parts listen for, so a
// receiver only waits; Dispose ends it.
using System;

namespace Tizen.Applications.EventManager
{
    public class EventManagerEventArgs : EventArgs
    {
        public string EventName { get; internal set; }
        public Bundle Data { get; internal set; }
    }

    public class EventReceiver : IDisposable
    {
        public EventReceiver(string eventName)
        {
            if (string.IsNullOrEmpty(eventName))
                throw new ArgumentException("Invalid event name", nameof(eventName));
            EventName = eventName;
        }

        public string EventName { get; }

        public event EventHandler<EventManagerEventArgs> Received;

        public void Dispose()
        {
            Received = null;
        }
    }
}
