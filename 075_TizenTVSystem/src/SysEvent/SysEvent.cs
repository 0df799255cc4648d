namespace Tizen.TV.System.SysEvent
{
    /// <summary>The TV's system events: here, whether a message bus is up.</summary>
    public static class SysEvent
    {
        public enum BusType
        {
            System = 0,
            Session = 1,
        }

        /// <summary>Waits up to timeout ms for the bus to be up: 1 once it is, 0 if it is not by then.</summary>
        public static int WaitDbusReady(BusType busType, uint timeout)
        {
            return global::Interop.SysEvent.WaitForDbusReady((int)busType, timeout);
        }
    }
}
