/*
 * Reads platform flags through ConfigAdapter. IsTizenLite and IsSdkEmulator query the config on
 * every access. IsDevelopMode reads the emulator flag once into sdkEmulator and reuses it, then
 * checks for /etc/release on every call.
 */
using System;
using System.IO;
using Tizen.Tv.App.FirstScreen.Common.Wrapper.Config;
using Tizen.TV.System.Config;
using Tizen.Applications;

namespace Tizen.Tv.App.FirstScreen.Common.Util
{
    public static class SystemProperty
    {
        /// <summary>
        /// -1 means not read yet. After the first IsDevelopMode call it holds the config value and
        /// is not read again.
        /// </summary>
        private static int sdkEmulator = -1;

        public static bool IsTizenLite {
            get {
                int val;
                ConfigAdapter.GetInstance().GetConfigInt(ConfigAdapter.EIntKey.PlatformSmartType, out val);
                SystemInfoPlatformTypeE platformType = (SystemInfoPlatformTypeE)val;

                Logger.Debug(string.Format("PlatformSmartType: ({0}) {1}", val, platformType.ToString()));
                return platformType == SystemInfoPlatformTypeE.TIZENLite;
            }
        }

        public static bool IsSdkEmulator {
            get {
                int val;
                ConfigAdapter.GetInstance().GetConfigInt(ConfigAdapter.EIntKey.SdkEmulator, out val);
                Logger.Debug(string.Format("sdkEmulator: {0}", val));
                return val == 1;       // YES - SDK Emulator
            }
        }

        public static bool IsDevelopMode {
            get {
                // An emulator is never treated as develop mode. Both branches make the same test,
                // and the first one also fills the cache.
                if (sdkEmulator == -1) {
                    ConfigAdapter.GetInstance().GetConfigInt(ConfigAdapter.EIntKey.SdkEmulator, out sdkEmulator);
                    if (sdkEmulator == 1) {
                        return false;       // YES - SDK Emulator
                    }
                } else {
                    if (sdkEmulator == 1) {
                        return false;       // YES - SDK Emulator
                    }
                }

                // On a non-emulator, develop mode means /etc/release is absent. If the check
                // throws, the method falls through and reports develop mode.
                try {
                    FileInfo file = new FileInfo(Path.Combine("/etc", "release"));
                    Logger.Debug(string.Format("Release Mode?: {0}", file.Exists));
                    return !file.Exists;
                } catch (Exception e) {
                    Logger.Info("Exception: " + e.Message);
                }

                return true;
            }
        }
    }
}
