using System;

namespace Tizen.TV.System.Information
{
    /// <summary>
    /// The TV's system settings, read and written by key. Each method returns 0 on success and a
    /// negative error otherwise.
    /// </summary>
    public static class SystemSettings
    {
        public static int GetValueInt(SystemSettingsKey key, out int value)
        {
            return Interop.SystemSettings.system_settings_get_value_int(key, out value);
        }

        public static int SetValueInt(SystemSettingsKey key, int value)
        {
            return Interop.SystemSettings.system_settings_set_value_int(key, value);
        }

        public static int GetValueBool(SystemSettingsKey key, out bool value)
        {
            return Interop.SystemSettings.system_settings_get_value_bool(key, out value);
        }

        public static int GetValueString(SystemSettingsKey key, out string value)
        {
            return Interop.SystemSettings.system_settings_get_value_string(key, out value);
        }

        public static int SetValueString(SystemSettingsKey key, string value)
        {
            return Interop.SystemSettings.system_settings_set_value_string(key, value);
        }
    }

    /// <summary>
    /// The system settings' keys, numbered as the settings library numbers them. Where callers know a
    /// key under two names, both stand for one value.
    /// </summary>
    public enum SystemSettingsKey
    {
        ProductOfCountry = 1,
        CountrySettingCountryCode2 = ProductOfCountry,
        LocaleCountry = 2,
        WizardMode = 3,
        UttEnable = 4,
        DB_MENU_SYSTEM_ACCESSIBILITY_HIGH_CONTRAST = 5,
        PinForScreenMirroring = 6,
        System_DefaultDisclaimerAgree = 7,
        NotificationCount = 8,
        Reset = 9,
        ResetTriggered = 10,
        FactoryResetUnderProcessing = 11,
        MessagingPushConnected = 12,
        NotificationServiceClientId = 13,
    }

    /// <summary>The countries that LocaleCountry gives, by the settings library's numbers.</summary>
    public enum SystemSettingsCountry
    {
        EU_TURKEY = 1,
        ASIA_TAIWAN = 2,
        LATIN_MEXICO = 3,
        EU_RUSSIA = 4,
        ASIA_HONG_KONG = 5,
        CENTRAL_AFRICA = 6,
    }

    /// <summary>The run-time information keys of the runtime-info library. Nothing reads one.</summary>
    public enum RuntimeInfoKeyE
    {
    }
}
