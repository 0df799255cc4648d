/*
 * Reads integer values from the platform's system settings, translating FSConfigAdapter.IntKey
 * values through a map built at construction. Only CountrySetting is mapped, so GetConfigInt
 * returns false for every other key.
 */
using System.Collections.Generic;
using Tizen.TV.System.Information;

namespace Tizen.TV.Service.CoBA.Common
{
    internal sealed class SettingConfig
    {
        private Dictionary<FSConfigAdapter.IntKey, SystemSettingsKey> settingIntKey = null;

        public SettingConfig()
        {
            this.InitializeIntKey();
        }

        public bool GetConfigInt(FSConfigAdapter.IntKey key, out int value)
        {
            value = 0;
            if (this.settingIntKey.ContainsKey(key) == false)
            {
                FSLogger.Debug($"Can't find the settingIntKey: {key}");
                return false;
            }

            // Only a zero return counts as success; the key check above keeps unmapped keys from
            // reaching this call.
            int ret = SystemSettings.GetValueInt(this.settingIntKey[key], out value);
            if (ret != 0)
            {
                FSLogger.Debug($"Settings.GetValueInt is failed: {ret}");
                return false;
            }

            FSLogger.Debug($"GetConfigInt key: {this.settingIntKey[key]} / value: {value}");
            return true;
        }

        private void InitializeIntKey()
        {
            if (settingIntKey != null) return;

            // int type
            settingIntKey = new Dictionary<FSConfigAdapter.IntKey, SystemSettingsKey>()
            {
                { FSConfigAdapter.IntKey.CountrySetting,  SystemSettingsKey.CountrySettingCountryCode2 },
            };
        }
    }
}
