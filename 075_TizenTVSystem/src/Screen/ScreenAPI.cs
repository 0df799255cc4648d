using System;
using System.Threading;

namespace Tizen.TV.System.Screen
{
    /// <summary>
    /// The TV's screen manager, for the lifestyle apps: the ambient screen's state, its brightness and
    /// power control, the result of an ambient notification, and an event when a mobile device's
    /// detection state changes. Each method returns 0 on success and a negative error otherwise.
    /// </summary>
    public static class ScreenAPI
    {
        private static readonly object locker = new object();
        private static EventHandler<MobileDetectionStateChangedEventArgs> mobileDetectionStateChanged;
        /// <summary>Held here for as long as native code holds it.</summary>
        private static readonly global::Interop.ScreenManager.MobileDetectionCb mobileDetectionCb = OnMobileDetection;
        /// <summary>The main loop of the thread that subscribed first.</summary>
        private static SynchronizationContext context;

        public static int ScreenManagerSetAmbientScreenState(ScreenManagerAmbientScreenState state, ScreenManagerLifestyleAppType appType)
        {
            return global::Interop.ScreenManager.screen_manager_set_ambient_screen_state(state, appType);
        }

        public static int ScreenManagerGetAmbientScreenState(ref ScreenManagerAmbientScreenState state)
        {
            return global::Interop.ScreenManager.screen_manager_get_ambient_screen_state(out state);
        }

        public static int ScreenManagerSetAutoBrightnessSettingValue(bool on, ScreenManagerLifestyleAppType appType)
        {
            return global::Interop.ScreenManager.screen_manager_set_auto_brightness_setting_value(on, appType);
        }

        public static int ScreenManagerSetAmbientPictureSettingValue(ScreenManagerLifestyleAppType appType, ScreenManagerAmbientPictureSetting setting, int value)
        {
            return global::Interop.ScreenManager.screen_manager_set_ambient_picture_setting_value(appType, setting, value);
        }

        public static int ScreenManagerSetAutoPowerControl(bool on)
        {
            return global::Interop.ScreenManager.screen_manager_set_auto_power_control(on);
        }

        public static int ScreenManagerSetAmbientNotificationResult(bool result)
        {
            return global::Interop.ScreenManager.screen_manager_set_ambient_notification_result(result);
        }

        /// <summary>Raised when a mobile device's detection state changes.</summary>
        public static event EventHandler<MobileDetectionStateChangedEventArgs> MobileDetectionStateChanged
        {
            add
            {
                lock (locker)
                {
                    if (mobileDetectionStateChanged == null)
                    {
                        context = SynchronizationContext.Current;
                        global::Interop.ScreenManager.screen_manager_subscribe_mobile_detection_state_changed(mobileDetectionCb, IntPtr.Zero);
                    }
                    mobileDetectionStateChanged += value;
                }
            }
            remove
            {
                lock (locker)
                {
                    mobileDetectionStateChanged -= value;
                    if (mobileDetectionStateChanged == null)
                    {
                        global::Interop.ScreenManager.screen_manager_unsubscribe_mobile_detection_state_changed(mobileDetectionCb);
                    }
                }
            }
        }

        private static void OnMobileDetection(int state, IntPtr userData)
        {
            // The detection comes on the screen manager's own thread: it reaches the handlers on the
            // main loop of the thread that subscribed first, as the platform's events do.
            var args = new MobileDetectionStateChangedEventArgs { intVal = state };
            if (context != null && SynchronizationContext.Current != context)
            {
                context.Post(unused => mobileDetectionStateChanged?.Invoke(null, args), null);
            }
            else
            {
                mobileDetectionStateChanged?.Invoke(null, args);
            }
        }
    }

    /// <summary>A mobile device's new detection state (0: detected).</summary>
    public class MobileDetectionStateChangedEventArgs : EventArgs
    {
        public int intVal { get; internal set; }
    }

    public enum ScreenManagerAmbientScreenState
    {
        NONE = 0,
        FULL_POWER = 1,
    }

    public enum ScreenManagerLifestyleAppType
    {
        AOD = 1,
    }

    public enum ScreenManagerAmbientPictureSetting
    {
        BACKLIGHT = 0,
    }
}
