using System;

namespace Tizen.TV.ContextAware
{
    /// <summary>The kind of source whose channels are read.</summary>
    public enum ContextAwareSrcType
    {
        DTV = 0,
        HDMI = 1,
        OTHER = 2,
    }

    /// <summary>The source a channel comes from: an antenna input or an HDMI input (HDMI1 to HDMI4 follow each other).</summary>
    public enum ContextAwareSrcExtType
    {
        AIR = 0,
        CABLE = 1,
        SATELLITE = 2,
        HDMI1 = 3,
        HDMI2 = 4,
        HDMI3 = 5,
        HDMI4 = 6,
        HDMI5 = 7,
        HDMI6 = 8,
    }

    /// <summary>The preference model the channels are ranked by.</summary>
    public enum ContextAwareModelType
    {
        ALL = 0,
    }

    /// <summary>What changed in the preferred channels: the list was replaced, or refreshed.</summary>
    public enum ContextAwareEventType
    {
        CAEVENT_REPLACE = 0,
        CAEVENT_REFRESH = 1,
    }

    /// <summary>A change in the preferred channels: its kind and the channel data (JSON) it came with.</summary>
    public class ChannelChangedEventArgs : EventArgs
    {
        internal ChannelChangedEventArgs(ContextAwareEventType eventType, string eventData, int eventSize)
        {
            EventType = eventType;
            EventData = eventData;
            EventSize = eventSize;
        }

        public ContextAwareEventType EventType { get; }

        public string EventData { get; }

        public int EventSize { get; }
    }

    /// <summary>The answer to a request for a subject.</summary>
    public delegate void RequestCallbackObject(string subject, string eventData, IntPtr userData);

    /// <summary>An event of a subscribed subject.</summary>
    public delegate void SubscribeCallbackObject(string subject, string eventData, IntPtr userData);

    /// <summary>
    /// Holds one subscription: the caller's callback, the native delegate that must stay alive while
    /// subscribed, the subject and the user data used to detect duplicates.
    /// </summary>
    internal class ContextAwareCallbackArgs
    {
        internal ContextAwareCallbackArgs(SubscribeCallbackObject apiCallback, Interop.BridgeAPI.SubscribeCallback serviceCallback, string subject, IntPtr userData)
        {
            APICallback = apiCallback;
            ServiceCallback = serviceCallback;
            Subject = subject;
            UserData = userData;
        }

        internal SubscribeCallbackObject APICallback { get; }

        internal Interop.BridgeAPI.SubscribeCallback ServiceCallback { get; }

        internal string Subject { get; }

        internal IntPtr UserData { get; }
    }
}
