using System;
using System.Runtime.InteropServices;

namespace Tizen.TV.System.Manager
{
    /// <summary>
    /// The TV's power: its state, why it woke up, its ambient mode, and events when the state changes
    /// or the TV goes into background standby.
    /// </summary>
    public static class Deviced
    {
        private static readonly object locker = new object();

        private static EventHandler<PowerStateChangedEventArgs> stateChanged;
        private static EventHandler<PowerOffEventArgs> enteredBackGroundStandby;

        /// <summary>Held here for as long as native code holds them.</summary>
        private static readonly global::Interop.Deviced.PowerStateChangedCb stateChangedCb = OnStateChanged;
        private static readonly global::Interop.Deviced.PowerOffCb standbyCb = OnStandby;

        public static PowerState DevicePowerGetState()
        {
            return global::Interop.Deviced.device_power_get_state();
        }

        public static PowerWakeupReason DevicePowerGetWakeupReason()
        {
            return global::Interop.Deviced.device_power_get_wakeup_reason();
        }

        public static AmbientMode GetAmbientMode()
        {
            return global::Interop.Deviced.device_power_get_ambient_mode();
        }

        public static int GetAmbientType()
        {
            return global::Interop.Deviced.device_power_get_ambient_type();
        }

        /// <summary>Raised when the power state changes.</summary>
        public static event EventHandler<PowerStateChangedEventArgs> StateChanged
        {
            add
            {
                lock (locker)
                {
                    if (stateChanged == null)
                    {
                        global::Interop.Deviced.device_power_subscribe_state_changed_event(stateChangedCb, IntPtr.Zero);
                    }
                    stateChanged += value;
                }
            }
            remove
            {
                lock (locker)
                {
                    stateChanged -= value;
                    if (stateChanged == null)
                    {
                        global::Interop.Deviced.device_power_unsubscribe_state_changed_event(stateChangedCb);
                    }
                }
            }
        }

        /// <summary>Raised when the TV goes into standby, with the reason it went off.</summary>
        public static event EventHandler<PowerOffEventArgs> EnteredBackGroundStandby
        {
            add
            {
                lock (locker)
                {
                    if (enteredBackGroundStandby == null)
                    {
                        global::Interop.Deviced.device_power_subscribe_standby_event(standbyCb, IntPtr.Zero);
                    }
                    enteredBackGroundStandby += value;
                }
            }
            remove
            {
                lock (locker)
                {
                    enteredBackGroundStandby -= value;
                    if (enteredBackGroundStandby == null)
                    {
                        global::Interop.Deviced.device_power_unsubscribe_standby_event(standbyCb);
                    }
                }
            }
        }

        private static int OnStateChanged(IntPtr info, IntPtr data)
        {
            PowerStateChangedInfo changed = Marshal.PtrToStructure<PowerStateChangedInfo>(info);
            stateChanged?.Invoke(null, new PowerStateChangedEventArgs
            {
                PrevState = (PowerState)changed.prevState,
                CurState = (PowerState)changed.curState,
                PrevMode = (AmbientMode)changed.prevAmbientMode,
                CurMode = (AmbientMode)changed.curAmbientMode,
            });
            return 0;
        }

        private static int OnStandby(IntPtr info, IntPtr data)
        {
            PowerOffInfo off = Marshal.PtrToStructure<PowerOffInfo>(info);
            enteredBackGroundStandby?.Invoke(null, new PowerOffEventArgs
            {
                Reason = (PowerOffReason)off.reason,
                OffType = (PowerOffType)off.offType,
                InActiveMode = off.inactiveMode,
            });
            return 0;
        }
    }

    /// <summary>The TV's ambient mode, as deviced numbers it: in normal use, idle, or showing its ambient screen.</summary>
    public enum AmbientMode
    {
        Active = 0,
        Idle = 1,
        Activated = 2,
        /// <summary> Another name of Activated </summary>
        On = Activated,
    }

    /// <summary>The kind of ambient mode, as deviced numbers it. Nothing reads one.</summary>
    public enum AmbientModeType
    {
    }

    /// <summary>The boot mode that a wake-up reason gives, as deviced numbers it. Nothing reads one.</summary>
    public enum PowerBootMode
    {
    }

    /// <summary>A USB storage's file system type, as the USB library numbers it. Nothing reads one.</summary>
    public enum FsTypeE
    {
    }

    /// <summary>A USB storage's disk type, as the USB library numbers it. Nothing reads one.</summary>
    public enum DiskTypeE
    {
    }
}
