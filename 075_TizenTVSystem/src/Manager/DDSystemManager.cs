using System;
using System.Runtime.InteropServices;

namespace Tizen.TV.System.Manager
{
    /// <summary>
    /// Defines the PowerStateChangedEventArgs.
    /// </summary>
    public class PowerStateChangedEventArgs : EventArgs
    {

        /// <summary>
        /// Gets the previous power state.
        /// </summary>
        public PowerState PrevState { get; internal set; }

        /// <summary>
        /// Gets the current power state.
        /// </summary>
        public PowerState CurState { get; internal set; }

        /// <summary>
        /// Gets the previous power mode.
        /// </summary>
        public AmbientMode PrevMode { get; internal set; }

        /// <summary>
        /// Gets the current power mode.
        /// </summary>
        public AmbientMode CurMode { get; internal set; }
    }

    /// <summary>
    /// Defines the PowerStateChangingEventArgs.
    /// </summary>
    public class PowerStateChangingEventArgs : EventArgs
    {
        /// <summary>
        /// Gets the next power state.
        /// </summary>
        public PowerState NextState { get; internal set; }

        /// <summary>
        /// Gets the power off type.
        /// </summary>
        public PowerOffType OffType { get; internal set; }
    }

    /// <summary>
    /// Defines the WakeUpEventArgs.
    /// </summary>
    public class WakeUpEventArgs : EventArgs
    {
        /// <summary>
        /// Gets the power wakeup reason.
        /// </summary>
        public PowerWakeupReason Reason { get; internal set; }
    }

    /// <summary>
    /// Defines the PowerOffEventArgs.
    /// </summary>
    public class PowerOffEventArgs : EventArgs
    {
        /// <summary>
        /// Gets the power off reason.
        /// </summary>
        public PowerOffReason Reason { get; internal set; }

        /// <summary>
        /// Gets the power off type.
        /// </summary>
        public PowerOffType OffType { get; internal set; }

        /// <summary>
        /// Gets the power off type is In Active Mode.
        /// </summary>
        public bool InActiveMode { get; internal set; }
    }
}
