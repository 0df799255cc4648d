using System;

namespace Tizen.TV.ContextAware
{
    /// <summary>
    /// The context-aware service as the home screen uses it: the preferred channels of a source and
    /// the event that tells of a change in them.
    /// </summary>
    public static class ContextAwareManager
    {
        /// <summary>Raised when the preferred channels change (a refresh or a replaced list).</summary>
        public static event EventHandler<ChannelChangedEventArgs> ChannelChanged
        {
            add { ContextAwareImpl.Instance.ChannelChanged += value; }
            remove { ContextAwareImpl.Instance.ChannelChanged -= value; }
        }

        public static bool InitService() => ContextAwareImpl.Instance.InitService();

        public static bool FiniService() => ContextAwareImpl.Instance.FiniService();

        /// <summary>Chooses the source and model that GetChannelList reads.</summary>
        public static bool SetSourceAndModel(ContextAwareSrcType srcType, ContextAwareModelType modelType) =>
            ContextAwareImpl.Instance.SetSourceAndModel(srcType, modelType);

        /// <summary>
        /// The preferred channels of the chosen source, most preferred first, as JSON
        /// ({"Model", "Status", "ChList": [...]}); elementSize is their number.
        /// </summary>
        public static bool GetChannelList(out string channelList, ref int elementSize) =>
            ContextAwareImpl.Instance.GetChannelList(out channelList, ref elementSize);

        public static void RemoveChannelFromListWithServiceID(int major, int minor, string serviceID, ContextAwareSrcExtType srcExtType) =>
            ContextAwareImpl.Instance.RemoveChannelFromListWithServiceID(major, minor, serviceID, srcExtType);

        /// <summary>Tells the service which action the first screen took for a component.</summary>
        public static void SetFirstscreenAction(string componentId, string jsonData) =>
            ContextAwareImpl.Instance.SetFirstscreenAction(componentId, jsonData);
    }
}
