using System;
using System.Runtime.InteropServices;

namespace Tizen.TV.UIFW.UIConfig
{
    /// <summary>The TV's platform features (system-info), as the UI asks for them.</summary>
    public static class Feature
    {
        [DllImport("/usr/lib/libcapi-system-info.so.0", EntryPoint = "system_info_get_platform_bool")]
        private static extern int GetPlatformBool(string key, out int value);

        /// <summary>Whether the platform has the feature (a feature it does not name is off).</summary>
        public static bool IsFeatureEnabled(string feature)
        {
            return GetPlatformBool(feature, out int value) == 0 && value != 0;
        }
    }
}
