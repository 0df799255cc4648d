/*
 * Answers ConfigAdapter bool, int and string reads for keys in the system-info range by reading
 * fixed platform system information. The constructor fills three lookup tables, one per value
 * type, each mapping an adapter key to a platform info key. Each getter checks its table, reads
 * the value through system_info and logs both key and value. Nothing here writes or watches
 * values, and the adapter routes only Get calls for system-info keys to this class.
 */
using System.Collections.Generic;
using System.Text;
using Tizen.TV.System.Config;

namespace Tizen.Tv.App.FirstScreen.Common.Wrapper.Config
{
    public sealed class SystemConfig
    {
        // Member variable
        private Dictionary<ConfigAdapter.EBoolKey, SystemInfoKeye> systemBoolKey = null;
        /// <summary>
        /// Each table is built once in the constructor and only read afterwards. The getters
        /// dereference it without a null check, so it must exist before any lookup.
        /// </summary>
        private Dictionary<ConfigAdapter.EIntKey, SystemInfoKeye> systemIntKey = null;
        private Dictionary<ConfigAdapter.EStrKey, SystemInfoKeye> systemStrKey = null;

        // Defined Constructor
        public SystemConfig()
        {
            // Calls member variables initialize.
            InitializeBoolKey();
            InitializeIntKey();
            InitializeStrKey();
        }

        // Implements for IConfigTarget - IConfigBool(private)
        public bool GetConfigBool(ConfigAdapter.EBoolKey key, out bool value)
        {
            // value is set to false first so the out parameter is assigned on the not-found path
            // too.
            value = false;

            // Every bool key between SystemInfoKeyStart and SystemInfoKeyEnd has an entry. This
            // branch is therefore reached only by keys outside that range, such as a common key
            // passed here directly.
            if (!systemBoolKey.ContainsKey(key))
            {
                Logger.Debug("Can't find the systemBoolKey: " + key.ToString());
                return false;
            }

            // The value comes straight from system_info with no error code to check, so a mapped
            // key always gives true.
            value = system_info.GetBoolean(systemBoolKey[key]);
            Logger.Debug("GetConfigBool key: " + systemBoolKey[key].ToString() + " / value: " + value.ToString());

            return true;
        }

        // Implements for IConfigTarget - IConfigInt(private)
        public bool GetConfigInt(ConfigAdapter.EIntKey key, out int value)
        {
            // The int path mirrors the bool path: 0 and false for an unmapped key, otherwise the
            // raw system_info integer and true.
            value = 0;

            if (!systemIntKey.ContainsKey(key))
            {
                Logger.Debug("Can't find the systemIntKey: " + key.ToString());
                return false;
            }

            value = system_info.GetInt(systemIntKey[key]);
            Logger.Debug("GetConfigInt  key: " + systemIntKey[key].ToString() + " / value: " + value.ToString());

            return true;
        }

        // Implements for IConfigTarget - IConfigStr(private)
        public bool GetConfigStr(ConfigAdapter.EStrKey key, out string value)
        {
            // An unmapped key leaves this empty string as the result along with false.
            value = "";

            if (!systemStrKey.ContainsKey(key))
            {
                Logger.Debug("Can't find the systemStrKey: " + key.ToString());
                return false;
            }

            // As in the other getters, a mapped key gives true whatever string system_info
            // returns.
            value = system_info.GetString(systemStrKey[key]);
            Logger.Debug("GetConfigStr   key: " + systemStrKey[key].ToString() + " / value: " + value.ToString());

            return true;
        }

        // Implements(private)
        private void InitializeBoolKey()
        {
            // The null checks make each initializer a no-op once its table exists, so only the
            // first call builds it.
            if (systemBoolKey != null)
                return;

            // bool init
            {
                systemBoolKey = new Dictionary<ConfigAdapter.EBoolKey, SystemInfoKeye>();

                // The seventeen entries cover each EBoolKey from TtvSupport to UsbEnable, each
                // with one platform key. A new bool key in the system-info range needs a matching
                // line here, or GetConfigBool returns false for it. A key added twice would make
                // Add throw in the constructor.
                systemBoolKey.Add(ConfigAdapter.EBoolKey.TtvSupport, SystemInfoKeye.SUPPORT_TTV_KEY);
                systemBoolKey.Add(ConfigAdapter.EBoolKey.SpdifSupport, SystemInfoKeye.SUPPORT_SPDIF_KEY);
                systemBoolKey.Add(ConfigAdapter.EBoolKey.OneConnectMiniSupport, SystemInfoKeye.ONE_CONNECT_MINI_SUPPORT_KEY);
                systemBoolKey.Add(ConfigAdapter.EBoolKey.MultiTaskingSupport, SystemInfoKeye.MULTI_TASKING_SUPPORT_KEY);
                systemBoolKey.Add(ConfigAdapter.EBoolKey.MbrSupport, SystemInfoKeye.MBR_SUPPORT_KEY);
                systemBoolKey.Add(ConfigAdapter.EBoolKey.HotPlugAutoDetectSupport, SystemInfoKeye.HOT_PLUG_AUTO_DETECT_SUPPORT_KEY);
                systemBoolKey.Add(ConfigAdapter.EBoolKey.HdrSupport, SystemInfoKeye.HDR_SUPPORT_KEY);
                systemBoolKey.Add(ConfigAdapter.EBoolKey.FrameTv, SystemInfoKeye.SUPPORTED_FULL_FRAME);
                systemBoolKey.Add(ConfigAdapter.EBoolKey.AmbientScreenSupport, SystemInfoKeye.AMBIENT_SCREEN_SUPPORT_KEY);
                systemBoolKey.Add(ConfigAdapter.EBoolKey.CxCoreIrBlasting, SystemInfoKeye.CX_CORE_IR_BLASTING);
                systemBoolKey.Add(ConfigAdapter.EBoolKey.BtProfileBtSmartRc, SystemInfoKeye.BT_PROFILE_BTSMARTRC);
                systemBoolKey.Add(ConfigAdapter.EBoolKey.SeniorModeSupport, SystemInfoKeye.SUPPORT_SENIOR_MODE_KEY);
                systemBoolKey.Add(ConfigAdapter.EBoolKey.B2bOptionSupport, SystemInfoKeye.B2B_OPTION_SUPPORT_KEY);
                systemBoolKey.Add(ConfigAdapter.EBoolKey.HotelDataReset, SystemInfoKeye.SCREEN_FLOW_HOTEL_DATA_RESET);
                systemBoolKey.Add(ConfigAdapter.EBoolKey.HotelMenuDisplay, SystemInfoKeye.SCREEN_FLOW_HOTEL_MENU_DISPLAY);
                systemBoolKey.Add(ConfigAdapter.EBoolKey.AppsDownloadable, SystemInfoKeye.SCREEN_FLOW_DOWNLOADABLE_APPS);
                systemBoolKey.Add(ConfigAdapter.EBoolKey.UsbEnable, SystemInfoKeye.SCREEN_FLOW_USB_ENABLE);
           }
        }

        // Implements(private)
        private void InitializeIntKey()
        {
            if (systemIntKey != null)
                return;

            // int init
            {
                systemIntKey = new Dictionary<ConfigAdapter.EIntKey, SystemInfoKeye>();

                // The nineteen entries cover every EIntKey from InfoLinkServerType to GameMode.
                // CountrySetting is not listed because it lies in the system-setting range served
                // by SettingConfig.
                systemIntKey.Add(ConfigAdapter.EIntKey.InfoLinkServerType, SystemInfoKeye.INFO_LINK_SERVER_TYPE_KEY);
                systemIntKey.Add(ConfigAdapter.EIntKey.RegionKind, SystemInfoKeye.REGION_INFO_REGION_KIND_KEY);
                systemIntKey.Add(ConfigAdapter.EIntKey.NumberOfTuner, SystemInfoKeye.NUMBER_OF_TUNER_KEY);
                systemIntKey.Add(ConfigAdapter.EIntKey.NumberOfDtv, SystemInfoKeye.NUMBER_OF_DTV_KEY);
                systemIntKey.Add(ConfigAdapter.EIntKey.NumberOfAtv, SystemInfoKeye.NUMBER_OF_ATV_KEY);
                systemIntKey.Add(ConfigAdapter.EIntKey.EdenQuickSetting, SystemInfoKeye.EDEN_QUICK_SETTING_KEY);
                systemIntKey.Add(ConfigAdapter.EIntKey.ErrorPopupOnOff, SystemInfoKeye.ERROR_POPUP_ONOFF_KEY);
                systemIntKey.Add(ConfigAdapter.EIntKey.PvrSupported, SystemInfoKeye.PVR_SUPPORTED_KEY);
                systemIntKey.Add(ConfigAdapter.EIntKey.PanelResolutionHeight, SystemInfoKeye.PANEL_RESOLUTION_HEIGHT_KEY);
                systemIntKey.Add(ConfigAdapter.EIntKey.RegionKindEnum, SystemInfoKeye.REGION_KIND_ENUM_KEY);
                systemIntKey.Add(ConfigAdapter.EIntKey.VirtualChannelSupport, SystemInfoKeye.SMARTHUB_VIRTUAL_CHANNEL_SUPPORT_KEY);
                systemIntKey.Add(ConfigAdapter.EIntKey.DdrMemorySize, SystemInfoKeye.MODEL_DDR_MEMORY_SIZE_KEY);
                systemIntKey.Add(ConfigAdapter.EIntKey.NumberOfPreloading, SystemInfoKeye.NUMBER_OF_PREOADING);
                systemIntKey.Add(ConfigAdapter.EIntKey.NumberOfDisplay, SystemInfoKeye.NUMBEROFDISPLAY_COUNT_KEY);
                systemIntKey.Add(ConfigAdapter.EIntKey.PlatformSmartType, SystemInfoKeye.PLATFORM_SMART_TYPE_KEY);
                systemIntKey.Add(ConfigAdapter.EIntKey.FlashSize, SystemInfoKeye.FLASH_SIZE_KEY);
                systemIntKey.Add(ConfigAdapter.EIntKey.VoiceRecognitionSupported, SystemInfoKeye.VOICE_RECOGNITION_ENABLED_KEY);
                systemIntKey.Add(ConfigAdapter.EIntKey.TvModelType, SystemInfoKeye.TV_MODEL_TYPE_KEY);
                systemIntKey.Add(ConfigAdapter.EIntKey.GameMode, SystemInfoKeye.GAME_MODE_KEY);
            }
        }

        // Implements(private)
        private void InitializeStrKey()
        {
            if (systemStrKey != null)
                return;

            // str init
            {
                systemStrKey = new Dictionary<ConfigAdapter.EStrKey, SystemInfoKeye>();

                // The five string entries, LocalSet through PluginPath, cover the whole string
                // system-info range.
                systemStrKey.Add(ConfigAdapter.EStrKey.LocalSet, SystemInfoKeye.LOCAL_SET_KEY);
                systemStrKey.Add(ConfigAdapter.EStrKey.SwVersion, SystemInfoKeye.SW_VERSION_KEY);
                systemStrKey.Add(ConfigAdapter.EStrKey.SwVersionModel, SystemInfoKeye.SW_VERSION_MODEL_KEY);
                systemStrKey.Add(ConfigAdapter.EStrKey.BuildString, SystemInfoKeye.BUILD_STRING);
                systemStrKey.Add(ConfigAdapter.EStrKey.PluginPath, SystemInfoKeye.SMARTHUB_PLUGIN_PATH_KEY);
            }
        }
    }
}
