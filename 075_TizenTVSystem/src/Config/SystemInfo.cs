using System;
using Tizen.TV.System.Config.Exceptions;

namespace Tizen.TV.System.Config
{
    /// <summary>
    /// The TV's model information: the model keys (SystemInfoKeye) and the feature keys that are named
    /// by string ("com.quavilor/featureconf/..."). A key that the model does not answer throws a
    /// ConfigError.
    /// </summary>
    public static class system_info
    {
        private const int ErrorIO = -5;
        private const int ErrorInvalidParameter = -22;

        public static bool GetBoolean(SystemInfoKeye key)
        {
            Check(Interop.SystemInfo.system_info_get_value_bool(key, out bool value), key.ToString(), false);
            return value;
        }

        public static int GetInt(SystemInfoKeye key)
        {
            Check(Interop.SystemInfo.system_info_get_value_int(key, out int value), key.ToString(), false);
            return value;
        }

        public static string GetString(SystemInfoKeye key)
        {
            Check(Interop.SystemInfo.system_info_get_value_string(key, out string value), key.ToString(), false);
            return value;
        }

        public static bool GetCustomBoolean(string key)
        {
            Check(Interop.SystemInfo.system_info_get_custom_bool(key, out bool value), key, true);
            return value;
        }

        public static int GetCustomInt(string key)
        {
            Check(Interop.SystemInfo.system_info_get_custom_int(key, out int value), key, true);
            return value;
        }

        public static string GetCustomString(string key)
        {
            Check(Interop.SystemInfo.system_info_get_custom_string(key, out string value), key, true);
            return value;
        }

        /// <summary>
        /// The model's settings that cannot be read give XmlConfigError, a key named by string that they
        /// do not hold gives MissingStringKey, and any other failure ConfigError.
        /// </summary>
        private static void Check(int ret, string key, bool byName)
        {
            if (ret == 0)
            {
                return;
            }
            if (ret == ErrorIO)
            {
                throw new XmlConfigError("The model's settings cannot be read (" + key + ")");
            }
            if (ret == ErrorInvalidParameter && byName)
            {
                throw new MissingStringKey(key);
            }
            throw new ConfigError("No value for " + key + " (error " + ret + ")");
        }
    }

    /// <summary>
    /// The model keys, numbered as the system-info library numbers them. Where callers know a key
    /// under two names, both stand for one value.
    /// </summary>
    public enum SystemInfoKeye
    {
        TV_COUNTRY = 1,
        SYSINFO_KEY_VALUE_COUNTRY = TV_COUNTRY,
        LOCAL_SET_KEY = 2,
        FeatureLocalSet = LOCAL_SET_KEY,
        SW_VERSION_KEY = 3,
        FeatureSwVersion = SW_VERSION_KEY,
        SW_VERSION_MODEL_KEY = 4,
        FeatureSwVersionModel = SW_VERSION_MODEL_KEY,
        BUILD_STRING = 5,
        FirmwareBuildString = BUILD_STRING,
        SCHEMA_PLATFORM_VERSION_NAME = 6,
        BuildVersion = SCHEMA_PLATFORM_VERSION_NAME,
        FirmwareTizenVersion = 7,
        SMARTHUB_PLUGIN_PATH_KEY = 8,

        SUPPORT_TTV_KEY = 20,
        SUPPORT_SPDIF_KEY = 21,
        ONE_CONNECT_MINI_SUPPORT_KEY = 22,
        MULTI_TASKING_SUPPORT_KEY = 23,
        MBR_SUPPORT_KEY = 24,
        HOT_PLUG_AUTO_DETECT_SUPPORT_KEY = 25,
        HDR_SUPPORT_KEY = 26,
        SUPPORTED_FULL_FRAME = 27,
        AMBIENT_SCREEN_SUPPORT_KEY = 28,
        CX_CORE_IR_BLASTING = 29,
        BT_PROFILE_BTSMARTRC = 30,
        SUPPORT_SENIOR_MODE_KEY = 31,
        B2B_OPTION_SUPPORT_KEY = 32,
        SCREEN_FLOW_HOTEL_DATA_RESET = 33,
        FeatureHotelDataReset = SCREEN_FLOW_HOTEL_DATA_RESET,
        SCREEN_FLOW_HOTEL_MENU_DISPLAY = 34,
        FeatureHotelMenuDisplay = SCREEN_FLOW_HOTEL_MENU_DISPLAY,
        SCREEN_FLOW_DOWNLOADABLE_APPS = 35,
        FeatureAppsDownloadable = SCREEN_FLOW_DOWNLOADABLE_APPS,
        AppsDownloadable = SCREEN_FLOW_DOWNLOADABLE_APPS,
        SCREEN_FLOW_USB_ENABLE = 36,
        FeatureUsbEnable = SCREEN_FLOW_USB_ENABLE,
        FeatureHotelAmbientEditable = 37,
        FeatureHotelClockTimerType = 38,
        FeatureHotelGenreTVOnOff = 39,
        FeatureHotelSecurityModeHdmiEnable = 40,
        FeatureHotelPictureMenuLock = 41,
        InternationalCES = 42,
        ExhibitionMode = 43,

        INFO_LINK_SERVER_TYPE_KEY = 60,
        FeatureInfoLinkServerType = INFO_LINK_SERVER_TYPE_KEY,
        REGION_INFO_REGION_KIND_KEY = 61,
        FeatureRegionKind = REGION_INFO_REGION_KIND_KEY,
        NUMBER_OF_TUNER_KEY = 62,
        DvbNumberOfTuner = NUMBER_OF_TUNER_KEY,
        NUMBER_OF_DTV_KEY = 63,
        DtvNumberOfDtv = NUMBER_OF_DTV_KEY,
        NUMBER_OF_ATV_KEY = 64,
        DtvNumberOfAtv = NUMBER_OF_ATV_KEY,
        EDEN_QUICK_SETTING_KEY = 65,
        ERROR_POPUP_ONOFF_KEY = 66,
        FeatureErrorPopupOnOff = ERROR_POPUP_ONOFF_KEY,
        PVR_SUPPORTED_KEY = 67,
        PANEL_RESOLUTION_HEIGHT_KEY = 68,
        REGION_KIND_ENUM_KEY = 69,
        FeatureRegionKindEnum = REGION_KIND_ENUM_KEY,
        SMARTHUB_VIRTUAL_CHANNEL_SUPPORT_KEY = 70,
        FeatureVirtualChannelSupport = SMARTHUB_VIRTUAL_CHANNEL_SUPPORT_KEY,
        MODEL_DDR_MEMORY_SIZE_KEY = 71,
        NUMBER_OF_PREOADING = 72,
        NUMBEROFDISPLAY_COUNT_KEY = 73,
        FeatureNumberOfDisplay = NUMBEROFDISPLAY_COUNT_KEY,
        PLATFORM_SMART_TYPE_KEY = 74,
        FeaturePlatformSmartType = PLATFORM_SMART_TYPE_KEY,
        FLASH_SIZE_KEY = 75,
        VOICE_RECOGNITION_ENABLED_KEY = 76,
        TV_MODEL_TYPE_KEY = 77,
        GAME_MODE_KEY = 78,
        FeatureGameMode = GAME_MODE_KEY,
        SYSINFO_KEY_VALUE_DVB_TYPE = 79,
        FeatureDtvType = SYSINFO_KEY_VALUE_DVB_TYPE,
        FeatureNumberOfHdmi = 80,
        SYMPHONY_SUPPORT = 81,
        TizenLite = 82,
        FILENAME_FASTUSBBOOTING = 83,
    }

    /// <summary>The platform types that PLATFORM_SMART_TYPE_KEY gives.</summary>
    public enum SystemInfoPlatformTypeE
    {
        TIZENLite = 1,
        PLATFORM_LINUXLITE = TIZENLite,
    }

    /// <summary>The memory grades that MODEL_DDR_MEMORY_SIZE_KEY gives, counting up with the size.</summary>
    public enum SystemInfoDdrE
    {
        _1GBYTE = 1,
    }

    /// <summary>The digital broadcast types that SYSINFO_KEY_VALUE_DVB_TYPE gives.</summary>
    public enum SystemInfoDtvTypeE
    {
        DVB_T_T2 = 1,
    }

    /// <summary>The broadcast regions that REGION_INFO_REGION_KIND_KEY gives.</summary>
    public enum SystemInfoRegionE
    {
        US = 0,
        REGION_ATSC_NORTH_AMERICA = US,
        Canada,
        Mexico,
        MX_ = Mexico,
        REGION_ATSC_MEXICO = Mexico,
        REGION_ATSC_SOUTH_KOREA,
        BR,
        REGION_ISDB_BRAZIL = BR,
        ARG,
        REGION_ISDB_ARGENTINA = ARG,
        CH__,
        REGION_ISDB_CHILE = CH__,
        CR_,
        REGION_ISDB_COSTARICA = CR_,
        REGION_ISDB_PARAGUAY,
        REGION_ISDB_PERU,
        REGION_ISDB_BOLIVIA,
        REGION_ISDB_ECUADOR,
        CO_,
        DR_,
        ELS,
        PA_,
        LATIN2,
        LATIN3,
        LATIN5,
        AP_,
        CL_,
        EG_,
        EU_,
        LA_,
        MA_,
        RUS,
        Ukraine,
        UA_ = Ukraine,
        DVB_DE,
        DVB_EG,
        DVB_ES,
        DVB_FR,
        DVB_HU,
        DVB_IT,
        DVB_PT,
        DVB_TR,
        EU_OUV_1,
        EU_OUV_3,
        Australia_DVBT,
        Australia_DVBT2,
        NewZeland_DVBT2,
    }

    /// <summary>The countries that the model's country setting gives.</summary>
    public enum SystemInfoCountryE
    {
        US = 0,
        KOREA,
        SOUTH_KOREA = KOREA,
        BRAZIL,
        HONGKONG,
        TAIWAN,
        POLAND,
        NETHERLANDS,
        DK,
        FI,
        NZ,
        PR,
        SE,
        ALGERIA,
        BAHRAIN,
        EGYPT,
        ISRAEL,
        SLOVAKIA,
        YEMEN,
        SRI_LANKA,
        ARGENTINA,
        CHILE,
        COLOMBIA,
        DOMINICAN_REPUBLIC,
        JAMAICA,
        PERU,
        URUGUAY,
        FRANCE,
        ITALY,
    }

    /// <summary>An integer array value as the library hands it out. Nothing reads one.</summary>
    public struct system_info_value_array
    {
    }
}

namespace Tizen.TV.System.Config.Exceptions
{
    /// <summary>The model's settings hold no value for the key asked for.</summary>
    public class ConfigError : ArgumentException
    {
        public ConfigError(string message) : base(message)
        {
        }
    }

    /// <summary>A feature key, named by string, that the model's settings do not hold.</summary>
    public class MissingStringKey : ConfigError
    {
        public MissingStringKey(string key) : base("No feature key " + key)
        {
        }
    }

    /// <summary>The model's settings cannot be read.</summary>
    public class XmlConfigError : ConfigError
    {
        public XmlConfigError(string message) : base(message)
        {
        }
    }
}
