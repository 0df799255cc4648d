using System;
using System.Runtime.InteropServices;
using System.Threading;

namespace Tizen.TV.System.DisplayRotator
{
    /// <summary>
    /// The TV's display rotator: the screen's orientation, whether a rotation is running, and an event
    /// for each change the rotator reports (a rotation starting, with the orientation Invalid while it
    /// runs, and ending, with the new orientation).
    /// </summary>
    public class DisplayRotator
    {
        private const int ErrorInvalidParameter = -22;
        private const int ErrorNotReady = -2;
        private const int ErrorOnRunning = -3;
        private const int ErrorAbnormal = -4;
        private const int ErrorDevBreakDown = -5;

        private readonly object locker = new object();
        private EventHandler<DisplayRotatorDataUpdatedEventArgs> dataUpdated;
        /// <summary>Held here for as long as native code holds it.</summary>
        private readonly global::Interop.DisplayRotator.DisplayRotatorEventCallback callback;
        /// <summary>The main loop of the thread that subscribed first.</summary>
        private SynchronizationContext context;

        public DisplayRotator()
        {
            callback = OnEvent;
        }

        /// <summary>Raised for each change the rotator reports.</summary>
        public event EventHandler<DisplayRotatorDataUpdatedEventArgs> DataUpdated
        {
            add
            {
                lock (locker)
                {
                    if (dataUpdated == null)
                    {
                        context = SynchronizationContext.Current;
                        Check(global::Interop.DisplayRotator.RegisterCallback(callback, IntPtr.Zero));
                    }
                    dataUpdated += value;
                }
            }
            remove
            {
                lock (locker)
                {
                    dataUpdated -= value;
                    if (dataUpdated == null)
                    {
                        global::Interop.DisplayRotator.UnRegisterCallback(callback);
                    }
                }
            }
        }

        /// <summary>The screen's orientation; setting it rotates the screen there.</summary>
        public DisplayRotatorOrientation Orientation
        {
            get
            {
                return GetStatus().orientation;
            }
            set
            {
                Check(global::Interop.DisplayRotator.SetOrientation((int)value));
            }
        }

        /// <summary>Whether a rotation is running, and which way.</summary>
        public DisplayRotatorStatus Status
        {
            get
            {
                return GetStatus().status;
            }
        }

        private static global::Interop.DisplayRotatorStatusStruct GetStatus()
        {
            IntPtr status = Marshal.AllocHGlobal(Marshal.SizeOf<global::Interop.DisplayRotatorStatusStruct>());
            try
            {
                Check(global::Interop.DisplayRotator.GetStatus(status));
                return global::Interop.IntPtrToEventStruct(status);
            }
            finally
            {
                Marshal.FreeHGlobal(status);
            }
        }

        private bool OnEvent(IntPtr eventData, IntPtr data)
        {
            var status = global::Interop.IntPtrToEventStruct(eventData);
            var args = new DisplayRotatorDataUpdatedEventArgs(status.status, status.orientation, status.angle);
            // A rotation that another process made is reported on the rotator's own thread: it reaches
            // the handlers on the main loop of the thread that subscribed, as the platform's events do.
            if (context != null && SynchronizationContext.Current != context)
            {
                context.Post(unused => dataUpdated?.Invoke(this, args), null);
            }
            else
            {
                dataUpdated?.Invoke(this, args);
            }
            return true;
        }

        private static void Check(int ret)
        {
            switch (ret)
            {
                case 0:
                    return;
                case ErrorInvalidParameter:
                    throw new ArgumentException("The display rotator does not know that orientation");
                case ErrorNotReady:
                    throw new NotReadyException();
                case ErrorOnRunning:
                    throw new OnRunningException();
                case ErrorAbnormal:
                    throw new AbnormalException();
                case ErrorDevBreakDown:
                    throw new DevBreakDownException();
                default:
                    throw new InvalidOperationException("Display rotator error " + ret);
            }
        }
    }

    /// <summary>A change the display rotator reports.</summary>
    public class DisplayRotatorDataUpdatedEventArgs : EventArgs
    {
        internal DisplayRotatorDataUpdatedEventArgs(DisplayRotatorStatus status, DisplayRotatorOrientation orientation, float angle)
        {
            Status = status;
            Orientation = orientation;
            Angle = angle;
        }

        public DisplayRotatorStatus Status { get; }

        /// <summary>The orientation, Invalid while a rotation runs.</summary>
        public DisplayRotatorOrientation Orientation { get; }

        /// <summary>The screen's angle in degrees.</summary>
        public float Angle { get; }
    }

    public enum DisplayRotatorOrientation
    {
        Invalid = -1,
        Unknown = Invalid,
        Portrait = 0,
        Landscape = 1,
        PortraitReversed = 2,
        LandscapeReversed = 3,
    }

    /// <summary>The rotator's status. Where callers know one under several names, they stand for one value.</summary>
    public enum DisplayRotatorStatus
    {
        Abnormal = -1,
        Failed = Abnormal,
        Stopped = 0,
        Stop = Stopped,
        Successful = Stopped,
        /// <summary>Turning clockwise, from portrait to landscape.</summary>
        RunningClockwise = 1,
        PortraitToLandscape = RunningClockwise,
        /// <summary>Turning counterclockwise, from landscape to portrait.</summary>
        RunningCounterclockwise = 2,
        LandscapeToPortrait = RunningCounterclockwise,
    }

    /// <summary>The rotator is not ready to rotate.</summary>
    public class NotReadyException : Exception
    {
        public NotReadyException() : base("The display rotator is not ready")
        {
        }
    }

    /// <summary>A rotation is already running.</summary>
    public class OnRunningException : Exception
    {
        public OnRunningException() : base("A rotation is already running")
        {
        }
    }

    /// <summary>The rotator is in an abnormal state.</summary>
    public class AbnormalException : Exception
    {
        public AbnormalException() : base("The display rotator is in an abnormal state")
        {
        }
    }

    /// <summary>The rotator's device has broken down.</summary>
    public class DevBreakDownException : Exception
    {
        public DevBreakDownException() : base("The display rotator's device has broken down")
        {
        }
    }
}
