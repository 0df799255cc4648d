/*
 * Caches device capability flags read once from Tizen system info in Init and answers the
 * remaining questions live from vconf or system settings on each read. On B2B products Init also
 * subscribes to a vconf key, and its callback keeps IsEmergencyMessageBeingDisplaying current.
 * DeInit removes that subscription and deinitializes RotateManager. IsApplicationDisplayable folds
 * the live checks into one yes/no gate for showing UI. The cached flags and CurrentProductType
 * mean nothing until Init has run; before that they stay false, and the product type stays at TV,
 * the enum default.
 */
namespace Com.Quavilor.TV.NotificationApp
{
    using System;
    using System.IO;

    using TVSystem = Tizen.TV.System;

    public static class SystemConfig
    {
        /// <summary>
        /// Number of entries in wizardSteps. The WizardMode loop uses this as its bound, so the
        /// array and this count must change together.
        /// </summary>
        private const int COUNT_WIZARD_STEP = 5;
        private const string keyEmergencyMode = "memory/protocol/protocol_htv_osd_text";

        public static bool IsAnimationSupported { get; private set; }
        public static bool IsTizenLite { get; private set; }
        public static bool IsReleaseImage { get; private set; }
        public static bool IsB2BProduct { get; private set; }
        /// <summary>
        /// Unlike the cached flags beside it, this asks system info again on every access.
        /// </summary>
        public static bool IsTheFrame => TVSystem.Config.system_info.GetCustomBoolean("com.quavilor/featureconf/frame_tv");

        public static bool IsTheSero { get; private set; } = false;
        public static bool IsEmergencyMessageBeingDisplaying { get; private set; } = false;
        public static bool IsFlip { get; private set; } = false;
        public static bool TheWallSupport { get; private set; } = false;
        /// <summary>
        /// Keeping the delegate in a static field keeps it reachable while native vconf holds it.
        /// DeInit also needs this same instance to unsubscribe.
        /// </summary>
        private static TVSystem.Vconf.VconfCallBack emergencyModeChangedCallback;

        /// <summary>
        /// Wizard setting values that count as setup in progress.
        /// </summary>
        private static readonly string[] wizardSteps = new string[COUNT_WIZARD_STEP] {
            "PNP_SETUP",
            "INITIAL_SETUP",
            "SMARTHUB_SETUP",
            "HOTPLUG_SETUP",
            "TERMS_SETUP"
        };

        public static void Init()
        {
            // The image counts as a release image only when this file exists.
            IsReleaseImage = File.Exists("/etc/release");
            IsTizenLite = TVSystem.Config.system_info.GetInt(TVSystem.Config.SystemInfoKeye.TizenLite) == 1;
            IsAnimationSupported = TVSystem.Config.system_info.GetCustomBoolean("com.quavilor/featureconf/uifw.support_animation");
            IsB2BProduct = TVSystem.Config.system_info.GetCustomBoolean("com.quavilor/featureconf/product.b2b_option_support");

            // The subscription is registered before the first read, so a change that lands right
            // after the read still reaches OnEmergencyStateChanged.
            if (IsB2BProduct == true)
            {
                emergencyModeChangedCallback = new TVSystem.Vconf.VconfCallBack(OnEmergencyStateChanged);
                TVSystem.Vconf.NotifyKeyChanged(keyEmergencyMode, emergencyModeChangedCallback, IntPtr.Zero);
                TVSystem.Vconf.GetInt(keyEmergencyMode, out int emergencyMode);
                IsEmergencyMessageBeingDisplaying = emergencyMode == 1;
                NotiLogger.Info("B2B true. IsEmergencyMessageBeingDisplaying ? " + IsEmergencyMessageBeingDisplaying.ToString());
            }

            // Maps product type codes: 0 gives TV, 4 gives LFD and 2 gives BD. Any other code
            // leaves CurrentProductType as it was and reads none of the per-type flags.
            switch (TVSystem.Config.system_info.GetCustomInt("com.quavilor/featureconf/product.product_type"))
            {
                case 0:
                    CurrentProductType = ProductType.TV;
                    // The wall flag is read only on non-Lite TVs; otherwise it stays false.
                    if (!IsTizenLite)
                    {
                        TheWallSupport = TVSystem.Config.system_info.GetCustomBoolean("com.quavilor/featureconf/the_wall_support");
                    }

                    IsTheSero = TVSystem.Config.system_info.GetCustomBoolean("com.quavilor/featureconf/display_rotator_supported");
                    break;
                case 4:
                    CurrentProductType = ProductType.LFD;
                    IsFlip = TVSystem.Config.system_info.GetCustomBoolean("com.quavilor/featureconf/pensee_support");
                    break;
                case 2:
                    CurrentProductType = ProductType.BD;
                    break;
            }

            try
            {
                // Must follow the switch, because RotateManager receives the product type that the
                // switch just resolved.
                RotateManager.Init(CurrentProductType);
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// The null check skips the unsubscribe after a non-B2B Init or on a second DeInit.
        /// RotateManager.DeInit is still called.
        /// </summary>
        public static void DeInit()
        {
            if (emergencyModeChangedCallback != null)
            {
                TVSystem.Vconf.IgnoreKeyChanged(keyEmergencyMode, emergencyModeChangedCallback);
                emergencyModeChangedCallback = null;
            }

            RotateManager.DeInit();
        }

        public static bool WizardMode
        {
            get
            {
                string value = string.Empty;
                TVSystem.Information.SystemSettings.GetValueString(TVSystem.Information.SystemSettingsKey.WizardMode, out value);
                // "OFF" gives false. Any of the five step names gives true, and any other value
                // also gives false.
                if (value == "OFF")
                {
                    return false;
                }

                for (int i = 0; i < COUNT_WIZARD_STEP; ++i)
                {
                    if (value == wizardSteps[i])
                    {
                        return true;
                    }
                }

                return false;
            }
        }

        public static bool IsChannelScanning
        {
            get
            {
                TVSystem.Vconf.GetBool("memory/channel-search/channel-search-activate", out var val);
                return val;
            }
        }

        public static bool MonotolyMode
        {
            get
            {
                TVSystem.Vconf.GetBool("memory/menu/support/softwareupdate/is_swu_in_monopoly_mode", out var val);
                return val;
            }
        }

        public static bool IsCDRipping
        {
            get
            {
                // Only a status of 1 counts as ripping.
                TVSystem.Vconf.GetInt("memory/cdda/cdripping/rippingstatus", out var status);
                return status == 1;
            }
        }

        public static bool NotiVisualizeOffMode
        {
            get
            {
                TVSystem.Vconf.GetInt("memory/global-notification/visualize", out int visualizeOn);
                // A stored 0 means notifications are not visualized, so this returns true.
                return visualizeOn == 0;
            }
        }

        public static bool IsTTSON
        {
            get
            {
                TVSystem.Information.SystemSettings.GetValueBool(TVSystem.Information.SystemSettingsKey.UttEnable, out bool val);
                return val;
            }
        }

        /// <summary>
        /// With art app status 1, display is blocked for every caller except the two listed app
        /// ids, which get false. For example, caller "org.tizen.btappui" gets false, while any
        /// other caller gets true. Any other status gives false for all callers.
        /// </summary>
        public static bool IsArtAppRunning(string caller)
        {
            TVSystem.Vconf.GetInt("memory/art-app/art_app_status", out var val);
            if (val == 1)
            {
                if (caller == "org.tizen.register-device-ux" || caller == "org.tizen.btappui")
                {
                    return false;
                }
                else
                    return true;
            }
            else
                return false;
        }

        /// <summary>
        /// The checks run in order and return at the first one that blocks, logging its name. Each
        /// property read queries the system again. The emergency check uses the flag cached by the
        /// vconf callback and applies only to B2B products.
        /// </summary>
        public static bool IsApplicationDisplayable()
        {
            if (WizardMode)
            {
                NotiLogger.Info("Application can't be displayed. WizardMode is true");
                return false;
            }

            if (IsChannelScanning)
            {
                NotiLogger.Info("Application can't be displayed. IsChannelScanning is true");
                return false;
            }

            if (MonotolyMode)
            {
                NotiLogger.Info("Application can't be displayed. MonotolyMode is true");
                return false;
            }

            if (IsCDRipping)
            {
                NotiLogger.Info("Application can't be displayed. IsCDRipping is true");
                return false;
            }

            if (NotiVisualizeOffMode)
            {
                NotiLogger.Info("Application can't be displayed. NotiVisualizeOffMode is true");
                return false;
            }

            if (IsB2BProduct && IsEmergencyMessageBeingDisplaying)
            {
                NotiLogger.Info("EmergencyMessage");
                return false;
            }

            NotiLogger.Info("OK");
            return true;
        }

        public static bool IsCESSet => TVSystem.Config.system_info.GetBoolean(TVSystem.Config.SystemInfoKeye.InternationalCES);
        public static bool IsExibitionMode => TVSystem.Config.system_info.GetBoolean(TVSystem.Config.SystemInfoKeye.ExhibitionMode);
        public static bool IsArtModeInFrameTV
        {
            get
            {
                // True only when ambient mode is on and the type bitmask has the frame bit (4).
                // For example, type 5 (screen plus frame) gives true, and type 3 gives false.
                if (TVSystem.Manager.Deviced.GetAmbientMode() == TVSystem.Manager.AmbientMode.On)
                {
                    AmbientType ambientType = (AmbientType)TVSystem.Manager.Deviced.GetAmbientType();
                    if (ambientType.HasFlag(AmbientType.AMBIENT_TYPE_FRAME_TV))
                    {
                        NotiLogger.Error("true");
                        return true;
                    }
                }

                NotiLogger.Error("false");
                return false;
            }
        }

        /// <summary>
        /// Short-circuiting means RotateManager.Current is read only when IsTheSero is true.
        /// </summary>
        public static bool IsTheSeroAndPortrait => IsTheSero && RotateManager.Current.IsPortrait();

        public static ProductType CurrentProductType
        {
            get; private set;
        }

        public static bool AppsDownloadable => TVSystem.Config.system_info.GetBoolean(TVSystem.Config.SystemInfoKeye.AppsDownloadable);

        /// <summary>
        /// Re-reads the key instead of parsing the node. If the read returns an error, the flag
        /// keeps its previous value.
        /// </summary>
        private static void OnEmergencyStateChanged(IntPtr node, IntPtr userData)
        {
            if (TVSystem.Vconf.GetInt(keyEmergencyMode, out int val) == (int)TVSystem.Vconf.ErrorCode.None)
            {
                IsEmergencyMessageBeingDisplaying = val == 1;
                NotiLogger.Info("IsEmergencyMessageBeingDisplaying ? " + IsEmergencyMessageBeingDisplaying.ToString());
            }
        }

        /// <summary>
        /// Flags lets HasFlag test single bits of the native ambient type value.
        /// </summary>
        [Flags]
        private enum AmbientType
        {
            AMBIENT_TYPE_UNDEFINED = 0,
            AMBIENT_TYPE_SCREEN = 1 << 0,
            AMBIENT_TYPE_LPM_DEFAULT = 1 << 1,
            AMBIENT_TYPE_FRAME_TV = 1 << 2,
            AMBIENT_TYPE_ALL = 0x7FFFFFFF
        }

        /// <summary>
        /// These enum values are TV=0, LFD=1 and BD=2. They differ from the system info codes (0,
        /// 4, 2) that Init maps onto them.
        /// </summary>
        public enum ProductType
        {
            TV,
            LFD,
            BD
        }
    }
}
