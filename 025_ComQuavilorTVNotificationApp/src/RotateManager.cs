/*
 * Tracks screen rotation for the notification UI and forwards rotation changes to subscribers.
 * Callers use the static Current instance, which starts as a stub that always reports
 * RotateType_0. Init replaces it by product type: for TV, with a display-rotator-backed manager
 * when a feature flag is set; for LFD, with one that watches a menu-orientation setting key.
 * DeInit disposes it. Each concrete manager reports the current RotationType, turns platform
 * change notifications into ScreenRotate events through NotifyScreenRotated, and unsubscribes from
 * its source when disposed.
 */
using System;
using Tizen.Applications;
using Tizen.TV.FLUX;
using Tizen.TV.System;
using Tizen.TV.System.DisplayRotator;


namespace Com.Quavilor.TV.NotificationApp
{
    public class RotateManager
    {
        public class RotationChangedEventArgs : EventArgs
        {
            public readonly RotationType type;
            public readonly Orientation orientation;
            public readonly RotationState state;

            public RotationChangedEventArgs(RotationType type, Orientation orientation, RotationState state)
            {
                this.type = type;
                this.orientation = orientation;
                this.state = state;
            }
        }

        public enum RotationState
        {
            /// <summary>
            /// Stop means the rotation has settled, and the two transition values are reported
            /// while the screen is moving. NotAvailable is used where the source gives no movement
            /// state.
            /// </summary>
            Stop = 0,
            LandscapeToPortrait,
            PortraitToLandscape,
            NotAvailable,
        }

        public enum Orientation
        {
            /// <summary>
            /// Invalid is sent when the source reports only an angle and no orientation.
            /// </summary>
            Invalid = -1,
            Portrait,
            Landscape,
            PortraitReveresed,
            LandscapeRevered,
        }

        private static bool bInitialized = false;

        public event EventHandler<RotationChangedEventArgs> ScreenRotate;
        /// <summary>
        /// Starts as the stub, so callers can query rotation before Init or when Init keeps it.
        /// </summary>
        public static RotateManager Current { get; set; } = new MockRotateManager();

        public static void Init(SystemConfig.ProductType productType)
        {
            // When IsTizenLite or bInitialized is true, Init returns without changing Current.
            if (SystemConfig.IsTizenLite || bInitialized)
                return;

            switch (productType)
            {
                case SystemConfig.ProductType.TV:
                    {
                        // On TV the stub is replaced only when this feature flag is true; other
                        // product types keep the stub.
                        if (Tizen.TV.System.Config.system_info.GetCustomBoolean("com.quavilor/featureconf/display_rotator_supported"))
                        {
                            Current = new TheSeroRotateManager();
                        }
                    }
                    break;
                case SystemConfig.ProductType.LFD:
                    {
                        Current = new LfdRotateManager();
                    }
                    break;
            }
        }

        public bool IsPortrait()
        {
            var current = CurrentRotationType;
            return IsPortrait(current);
        }

        public bool IsPortrait(RotationType currentRotationType)
        {
            // 0 and 180 are landscape, 90 and 270 portrait; any other value also counts as
            // portrait.
            switch (currentRotationType)
            {
                case RotationType.RotateType_0:
                case RotationType.RotateType_180:
                    return false;
                case RotationType.RotateType_90:
                case RotationType.RotateType_270:
                    return true;
            }
            return true;
        }

        public virtual RotationType CurrentRotationType { get; set; }

        public static void DeInit()
        {
            // Afterwards Current is null, so calls through it throw until it is assigned again.
            Current?.Dispose();
            Current = null;
        }

        protected virtual void Dispose() { }

        protected void NotifyScreenRotated(RotationType type, Orientation o, RotationState state)
        {
            // Handlers receive a null sender; with no subscribers the change is only logged.
            if (ScreenRotate == null)
                NotiLogger.Error("no EventHandlers to be propagated !!");
            else
                ScreenRotate(null, new RotationChangedEventArgs(type, o, state));
        }

        /// <summary>
        /// Stub that ignores writes and always reads RotateType_0.
        /// </summary>
        class MockRotateManager : RotateManager
        {
            public override RotationType CurrentRotationType
            {
                get
                {
                    return RotationType.RotateType_0;
                }
                set
                {
                    NotiLogger.Debug("can't be set");
                }
            }
        }

        class TheSeroRotateManager : RotateManager
        {
            /// <summary>
            /// Updated only when a rotation stops; GetRotationAngle uses it as a fallback when the
            /// current orientation is unknown.
            /// </summary>
            DisplayRotatorOrientation lastOrientation = DisplayRotatorOrientation.Unknown;

            DisplayRotatorStatus currentStatus;

            /// <summary>
            /// Held in a field so the same delegate instance is removed in Dispose.
            /// </summary>
            private readonly EventHandler<DisplayRotatorDataUpdatedEventArgs> displayRotatorUpdatedCallback;

            DisplayRotator displayRotator = new DisplayRotator();

            public TheSeroRotateManager()
            {
                displayRotatorUpdatedCallback = OnDataUpdated;

                displayRotator.DataUpdated += displayRotatorUpdatedCallback;

                // Status and orientation are sampled from the rotator at construction.
                currentStatus = displayRotator.Status;

                lastOrientation = displayRotator.Orientation;


                NotiLogger.Info($"currentStatus : {currentStatus} lastOrientation : {lastOrientation}");
            }

            protected override void Dispose()
            {
                displayRotator.DataUpdated -= displayRotatorUpdatedCallback;

                displayRotator = null;

                base.Dispose();
            }

            private void OnDataUpdated(object sender, DisplayRotatorDataUpdatedEventArgs e)
            {
                NotiLogger.Info($"e.Status : {e.Status} e.Orieantation : {e.Orientation}");

                switch (e.Status)
                {
                    // Once settled, the new orientation is reported with its angle, cast by
                    // numeric value to this class's Orientation. The settled value becomes the
                    // fallback for later unknown readings.
                    case DisplayRotatorStatus.Stop:
                        {
                            NotifyScreenRotated(GetRotationAngle(e.Orientation), (Orientation)e.Orientation, RotationState.Stop);
                            lastOrientation = e.Orientation;
                        }
                        break;
                    case DisplayRotatorStatus.PortraitToLandscape:
                        {
                            // During a move the destination is reported at once: toward landscape
                            // as 0 and Landscape.
                            NotifyScreenRotated(RotationType.RotateType_0, Orientation.Landscape, RotationState.PortraitToLandscape);
                        }
                        break;
                    case DisplayRotatorStatus.LandscapeToPortrait:
                        {
                            // Toward portrait is reported as 270 and PortraitReveresed.
                            NotifyScreenRotated(RotationType.RotateType_270, Orientation.PortraitReveresed, RotationState.LandscapeToPortrait);
                        }
                        break;
                    default:
                        NotiLogger.Error("Unexpected state");
                        break;
                }
            }

            private static bool IsScreenBeingRotated(DisplayRotatorStatus status)
            {
                return status == DisplayRotatorStatus.LandscapeToPortrait
                    || status == DisplayRotatorStatus.PortraitToLandscape;
            }

            /// <summary>
            /// Both portrait orientations give 270, and both landscape ones give 0. For any other
            /// orientation, such as Unknown, the angle comes from the transition recorded in
            /// currentStatus, then from lastOrientation, and otherwise defaults to 0.
            /// </summary>
            private RotationType GetRotationAngle(DisplayRotatorOrientation orientation)
            {
                switch (orientation)
                {
                    case DisplayRotatorOrientation.Portrait:
                    case DisplayRotatorOrientation.PortraitReversed:
                        return RotationType.RotateType_270;
                    case DisplayRotatorOrientation.Landscape:
                    case DisplayRotatorOrientation.LandscapeReversed:
                        return RotationType.RotateType_0;
                }

                if (IsScreenBeingRotated(currentStatus))
                {
                    RotationType modelValue = (currentStatus == DisplayRotatorStatus.LandscapeToPortrait) ? RotationType.RotateType_270 : RotationType.RotateType_0;
                    NotiLogger.Info($"screen is being rotated({currentStatus}), return destination value({modelValue})");
                    return modelValue;
                }
                else if (lastOrientation != DisplayRotatorOrientation.Unknown)
                {
                    // For any of the four known orientations this call returns from the switch
                    // above.
                    return GetRotationAngle(lastOrientation);
                }

                NotiLogger.Error("invalid");
                return RotationType.RotateType_0;
            }

            public override RotationType CurrentRotationType
            {
                get
                {
                    // Read live from the rotator on each access.
                    return GetRotationAngle(displayRotator.Orientation);
                }
                set
                {
                    // A write triggers an app-control launch request rather than storing a value.
                    RequestRotateScreenMotor(value);
                }
            }
            private void RequestRotateScreenMotor(RotationType type)
            {
                try
                {
                    AppControl appControl = new AppControl();
                    appControl.ApplicationId = "com.quavilor.tv.aod";
                    // Only support landscape.
                    appControl.ExtraData.Add("mode", "rotation_landscape");
                    AppControl.SendLaunchRequest(appControl);
                }
                catch (Exception e)
                {
                    // A failed launch is logged and not rethrown.
                    NotiLogger.Error(e.ToString());
                }
            }
        }

        class LfdRotateManager : RotateManager
        {
            private const string keyRotateType = "db/menu/onscreendisplay/display_orientation/onscreen_menu_orientation";

            /// <summary>
            /// Kept static, so the callback delegate stays referenced while the key watch holds it
            /// and the same instance is passed to IgnoreKeyChanged.
            /// </summary>
            private static Vconf.VconfCallBack rotationChangeCallback;
            public LfdRotateManager()
            {
                rotationChangeCallback = new Vconf.VconfCallBack(OnMenuOrientationChanged);
                Vconf.NotifyKeyChanged(keyRotateType, rotationChangeCallback, IntPtr.Zero);
            }

            protected override void Dispose()
            {
                Vconf.IgnoreKeyChanged(keyRotateType, rotationChangeCallback);
                rotationChangeCallback = null;
                base.Dispose();
            }

            public override RotationType CurrentRotationType
            {
                get
                {
                    // A read error (-1) falls back to 0. Otherwise the stored integer is cast
                    // straight to RotationType, so the key's values are taken as RotationType
                    // values.
                    if (Vconf.GetInt(keyRotateType, out int value) == -1)
                        return RotationType.RotateType_0;
                    return (RotationType)value;
                }
                set
                {
                    NotiLogger.Debug("can't be set");
                }
            }

            private void OnMenuOrientationChanged(IntPtr node, IntPtr userData)
            {
                // The new angle is re-read from the key, not taken from the callback arguments.
                RotationType type = CurrentRotationType;
                NotiLogger.Info("Screen has been rotated " + type.ToString());

                try
                {
                    // The key gives no orientation or movement state, so Invalid and NotAvailable
                    // are sent; exceptions thrown by handlers are caught and logged here.
                    NotifyScreenRotated(type, Orientation.Invalid, RotationState.NotAvailable);
                }
                catch (Exception)
                {
                    NotiLogger.Error("Invalid rotationType ");
                }
            }
        }
    }
}
