/*
 * Reads integer system settings for ConfigAdapter int keys in the system-setting range. Each key
 * is translated through a lookup table to a platform settings key, and only CountrySetting is
 * mapped, to ProductOfCountry.
 */
using System.Collections.Generic;
using Tizen.TV.System.Information;

namespace Tizen.Tv.App.FirstScreen.Common.Wrapper.Config
{
    public sealed class SettingConfig
    {
        // Member variables
        private Dictionary<ConfigAdapter.EIntKey, SystemSettingsKey> settingIntKey = null;

        public SettingConfig()
        {
            // Calls member variables initialize.
            InitializeIntKey();
        }

        // Implements for IConfigTarget - IConfigInt(private)
        public bool GetConfigInt(ConfigAdapter.EIntKey key, out int value)
        {
            value = 0;

            // A key with no table entry is logged and returns false with value left at 0.
            if(!settingIntKey.ContainsKey(key))
            {
                Logger.Debug("Can't find the settingIntKey: " + key.ToString());
                return false;
            }

            int ret = SystemSettings.GetValueInt(settingIntKey[key], out value);
            // A nonzero return code from the platform call counts as failure, and value then holds
            // whatever the call wrote to its out parameter.
            if (ret != 0)
            {
                Logger.Debug("Settings.GetValueInt is failed: " + ret.ToString());
                return false;
            }

            Logger.Debug("GetConfigInt key: " + settingIntKey[key].ToString() + " / value: " + value.ToString());

            return true;
        }

        // Implements(private)
        private void InitializeIntKey()
        {
            // The null check makes any repeated call a no-op, so the table is built only once,
            // from the constructor.
            if (settingIntKey != null)
                return;

            // settingIntKey init
            {
                settingIntKey = new Dictionary<ConfigAdapter.EIntKey, SystemSettingsKey>();

                // Dictionary.Add throws on a duplicate key, so adding a key twice would fail the
                // constructor.
                settingIntKey.Add(ConfigAdapter.EIntKey.CountrySetting, SystemSettingsKey.ProductOfCountry);
            }
        }
    }
}
