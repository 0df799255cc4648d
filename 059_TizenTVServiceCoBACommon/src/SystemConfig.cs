/*
 * Reads feature and firmware values from the platform's system information, translating
 * FSConfigAdapter bool, int and string keys through three maps built in the constructor. Each
 * GetConfig method looks up the adapter key in its map and returns false with a default value when
 * it is not mapped. Otherwise it reads the mapped SystemInfoKeye from system_info and returns
 * true. Unlike SettingConfig, no platform result code is checked, so any mapped key reports
 * success.
 */
using System.Collections.Generic;
using Tizen.TV.System.Config;

namespace Tizen.TV.Service.CoBA.Common
{
    internal sealed class SystemConfig
    {
        /// <summary>
        /// Filled by the constructor and not changed afterward; the three maps hold 9 bool, 13 int
        /// and 5 string keys.
        /// </summary>
        private Dictionary<FSConfigAdapter.BoolKey, SystemInfoKeye> systemBoolKey = null;
        private Dictionary<FSConfigAdapter.IntKey, SystemInfoKeye> systemIntKey = null;
        private Dictionary<FSConfigAdapter.StrKey, SystemInfoKeye> systemStrKey = null;

        /// <summary>
        /// All three maps must exist before any GetConfig call, since each method indexes its map
        /// without a null check.
        /// </summary>
        public SystemConfig()
        {
            this.InitializeBoolKey();
            this.InitializeIntKey();
            this.InitializeStrKey();
        }

        public bool GetConfigBool(FSConfigAdapter.BoolKey key, out bool value)
        {
            value = false;

            if (this.systemBoolKey.ContainsKey(key) == false)
            {
                FSLogger.Debug($"Can't find the systemBoolKey: {key}");
                return false;
            }

            value = system_info.GetBoolean(this.systemBoolKey[key]);

            // The log shows the mapped SystemInfoKeye, not the adapter key passed in.
            FSLogger.Debug($"GetConfigBool key: {this.systemBoolKey[key]} / value: {value}");
            return true;
        }

        public bool GetConfigInt(FSConfigAdapter.IntKey key, out int value)
        {
            // For an unmapped key the value stays 0.
            value = 0;

            if (this.systemIntKey.ContainsKey(key) == false)
            {
                FSLogger.Debug($"Can't find the systemIntKey: {key}");
                return false;
            }

            value = system_info.GetInt(this.systemIntKey[key]);

            FSLogger.Debug($"GetConfigInt key: {this.systemIntKey[key]} / value: {value}");
            return true;
        }

        public bool GetConfigStr(FSConfigAdapter.StrKey key, out string value)
        {
            // For an unmapped key the value is an empty string, not null.
            value = "";
            if (this.systemStrKey.ContainsKey(key) == false)
            {
                FSLogger.Debug($"Can't find the systemStrKey: {key}");
                return false;
            }

            value = system_info.GetString(this.systemStrKey[key]);
            FSLogger.Debug($"GetConfigStr key: {this.systemStrKey[key]} / value: {value}");
            return true;
        }

        /// <summary>
        /// The null check makes a repeated call a no-op, so the map built by the constructor is
        /// kept; the int and string initializers follow the same rule.
        /// </summary>
        private void InitializeBoolKey()
        {
            if (systemBoolKey != null) return;

            // bool type
            systemBoolKey = new Dictionary<FSConfigAdapter.BoolKey, SystemInfoKeye>()
            {
                { FSConfigAdapter.BoolKey.HotelDataReset,  SystemInfoKeye.FeatureHotelDataReset },
                { FSConfigAdapter.BoolKey.HotelMenuDisplay,  SystemInfoKeye.FeatureHotelMenuDisplay },
                { FSConfigAdapter.BoolKey.AppsDownloadable,  SystemInfoKeye.FeatureAppsDownloadable },
                { FSConfigAdapter.BoolKey.UsbEnable,  SystemInfoKeye.FeatureUsbEnable },
                { FSConfigAdapter.BoolKey.HotelAmbientEditable,  SystemInfoKeye.FeatureHotelAmbientEditable },
                { FSConfigAdapter.BoolKey.HotelClockTimerType,  SystemInfoKeye.FeatureHotelClockTimerType },
                { FSConfigAdapter.BoolKey.HotelGenreTVOnOff,  SystemInfoKeye.FeatureHotelGenreTVOnOff },
                { FSConfigAdapter.BoolKey.HotelSecurityModeHdmiEnable,  SystemInfoKeye.FeatureHotelSecurityModeHdmiEnable },
                { FSConfigAdapter.BoolKey.HotelPictureMenuLock,  SystemInfoKeye.FeatureHotelPictureMenuLock },
            };
        }

        /// <summary>
        /// CountrySetting, the one key SettingConfig maps, is absent here, so GetConfigInt in this
        /// class returns false for it; the two classes' int maps do not overlap.
        /// </summary>
        private void InitializeIntKey()
        {
            if (systemIntKey != null) return;

            // int type
            systemIntKey = new Dictionary<FSConfigAdapter.IntKey, SystemInfoKeye>()
            {
                { FSConfigAdapter.IntKey.InfoLinkServerType,  SystemInfoKeye.FeatureInfoLinkServerType },
                { FSConfigAdapter.IntKey.RegionKind,  SystemInfoKeye.FeatureRegionKind },
                { FSConfigAdapter.IntKey.NumberOfTuner,  SystemInfoKeye.DvbNumberOfTuner },
                { FSConfigAdapter.IntKey.NumberOfDtv,  SystemInfoKeye.DtvNumberOfDtv },
                { FSConfigAdapter.IntKey.NumberOfAtv,  SystemInfoKeye.DtvNumberOfAtv },
                { FSConfigAdapter.IntKey.ErrorPopupOnOff,  SystemInfoKeye.FeatureErrorPopupOnOff },
                { FSConfigAdapter.IntKey.RegionKindEnum,  SystemInfoKeye.FeatureRegionKindEnum },
                { FSConfigAdapter.IntKey.VirtualChannelSupport,  SystemInfoKeye.FeatureVirtualChannelSupport },
                { FSConfigAdapter.IntKey.NumberOfDisplay,  SystemInfoKeye.FeatureNumberOfDisplay },
                { FSConfigAdapter.IntKey.PlatformSmartType,  SystemInfoKeye.FeaturePlatformSmartType },
                { FSConfigAdapter.IntKey.GameMode,  SystemInfoKeye.FeatureGameMode },
                { FSConfigAdapter.IntKey.DtvType,  SystemInfoKeye.FeatureDtvType },
                { FSConfigAdapter.IntKey.NumberOfHdmi,  SystemInfoKeye.FeatureNumberOfHdmi },
            };
        }

        private void InitializeStrKey()
        {
            if (systemStrKey != null) return;

            // string type
            systemStrKey = new Dictionary<FSConfigAdapter.StrKey, SystemInfoKeye>()
            {
                { FSConfigAdapter.StrKey.LocalSet, SystemInfoKeye.FeatureLocalSet },
                { FSConfigAdapter.StrKey.SwVersion, SystemInfoKeye.FeatureSwVersion },
                { FSConfigAdapter.StrKey.SwVersionModel, SystemInfoKeye.FeatureSwVersionModel },
                { FSConfigAdapter.StrKey.BuildString, SystemInfoKeye.FirmwareBuildString },
                { FSConfigAdapter.StrKey.TizenVersion, SystemInfoKeye.FirmwareTizenVersion },
            };
        }
    }
}
