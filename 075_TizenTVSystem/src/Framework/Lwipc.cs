namespace Tizen.TV.System.Framework.Lwipc
{
    /// <summary>
    /// The TV's lightweight events between processes: a service signals that it is ready, and others
    /// wait for it.
    /// </summary>
    public static class Lwipc
    {
        /// <summary>Waits up to timeout ms for the event: 0 once it is signalled, 258 when the time runs out.</summary>
        public static int WaitEvent(string path, uint timeout)
        {
            return global::Interop.Lwipc.WaitEvent(path, timeout);
        }
    }

    /// <summary>What WaitEvent answers once the event is signalled.</summary>
    public static class LwipcResult
    {
        public const int SUCCESS = 0;
    }
}
