/*
 * Exposes device and build properties as lazily read, cached static values. Most come from
 * FSConfigAdapter or system_info custom keys, and a few come from whether marker files exist under
 * /etc. Each property keeps its own backing field, where null (or -1 for the two int modes) means
 * "not read yet". After a successful read, later calls return the stored value without asking the
 * platform again. Getters with try/catch return a fixed fallback when a read throws and leave the
 * field unset, so the next call tries again. IsMLED is built on TheWallVersion, and IsDebugMode
 * and IsDevelopMode check IsSdkEmulator first.
 */
namespace Tizen.TV.Service.CoBA.Common
{
    using global::System;
    using global::System.Globalization;
    using global::System.IO;
    using Tizen.TV.System.Config;

    public static class FSSystemProperty
    {
        /// <summary>
        /// Null until the first IsTizenLite read, then fixed for the process lifetime.
        /// </summary>
        private static bool? isTizenLite = null;

        public static bool IsTizenLite
        {
            get
            {
                if (isTizenLite == null)
                {
                    // Because the argument is passed as out, GetConfigInt assigns it, so this
                    // initial 2 is never what gets compared.
                    int platformSmartType = 2;
                    FSConfigAdapter.GetInstance().GetConfigInt(FSConfigAdapter.IntKey.PlatformSmartType, out platformSmartType);
                    SystemInfoPlatformTypeE systemInfoPlatformType = (SystemInfoPlatformTypeE)platformSmartType;
                    FSLogger.Debug($"PlatformSmartType: ({platformSmartType}) {systemInfoPlatformType.ToString()}");
                    // Only PLATFORM_LINUXLITE counts as lite, and every other platform type gives
                    // false.
                    isTizenLite = (systemInfoPlatformType == SystemInfoPlatformTypeE.PLATFORM_LINUXLITE) ? true : false;
                }

                return (bool)isTizenLite;
            }
        }

        private static bool? isAnimationSupport = null;
        public static bool IsAnimationSupport
        {
            get
            {
                if (isAnimationSupport == null)
                {
                    bool isSupportAnimation = false;
                    FSConfigAdapter.GetInstance().GetConfigBool(FSConfigAdapter.BoolKey.AnimationSupport, out isSupportAnimation);
                    FSLogger.Debug($"AnimationSupport?: {isSupportAnimation}");
                    isAnimationSupport = isSupportAnimation;
                }

                return (bool)isAnimationSupport;
            }
        }

        private static bool? isPremiumAnimationSupport = null;
        public static bool IsPremiumAnimationSupport
        {
            get
            {
                if (isPremiumAnimationSupport == null)
                {
                    string themeType = null;
                    FSConfigAdapter.GetInstance().GetConfigStr(FSConfigAdapter.StrKey.ThemeType, out themeType);
                    FSLogger.Debug("themetype?: " + themeType);
                    // The match is exact and case-sensitive, so "Premium" or " premium" gives
                    // false. A null or empty theme type also gives false.
                    if (!string.IsNullOrEmpty(themeType) && themeType.Equals("premium"))
                    {
                        isPremiumAnimationSupport = true;
                    }
                    else
                    {
                        isPremiumAnimationSupport = false;
                    }
                }

                return (bool)isPremiumAnimationSupport;
            }
        }

        private static bool? isSdkEmulator = null;
        public static bool IsSdkEmulator
        {
            get
            {
                if (isSdkEmulator == null)
                {
                    int sdkEmulator = 0;
                    FSConfigAdapter.GetInstance().GetConfigInt(FSConfigAdapter.IntKey.SdkEmulator, out sdkEmulator);
                    FSLogger.Debug($"sdkEmulator: {sdkEmulator}");
                    // Only the value 1 means emulator, so 0, 2 or -1 all give false.
                    isSdkEmulator = (sdkEmulator == 1);
                }

                return (bool)isSdkEmulator;
            }
        }

        /// <summary>
        /// Tri-state cache: -1 means not checked yet, 0 means false and 1 means true.
        /// </summary>
        private static int isDebugMode = -1;
        public static bool IsDebugMode
        {
            get
            {
                if (isDebugMode != -1)
                    return (isDebugMode == 1);

                // Emulator builds are never treated as debug mode, and the /etc/debug file is not
                // checked for them.
                if (IsSdkEmulator)
                {
                    isDebugMode = 0;
                    return false;
                }

                try
                {
                    FileInfo fileInfo = new FileInfo("/etc/debug");
                    isDebugMode = fileInfo.Exists ? 1 : 0;
                    FSLogger.Debug($"isDebugMode = {isDebugMode}");
                    return (isDebugMode == 1);
                }
                catch (Exception e)
                {
                    // Falls through to the code below, which caches debug mode as on.
                    FSLogger.Info("Exception: " + e.Message);
                }

                // A failed file check is cached as debug mode on, so an exception makes the
                // property true for the rest of the process.
                isDebugMode = 1;
                return true;
            }
        }

        /// <summary>
        /// Same tri-state scheme as isDevelopMode's sibling isDebugMode: -1 unchecked, 0 false, 1
        /// true.
        /// </summary>
        private static int isDevelopMode = -1;
        public static bool IsDevelopMode
        {
            get
            {
                if (isDevelopMode != -1)
                    return (isDevelopMode == 1);

                if (IsSdkEmulator)
                {
                    isDevelopMode = 0;
                    return false;
                }

                try
                {
                    FileInfo fileInfo1 = new FileInfo("/etc/release");
                    FileInfo fileInfo2 = new FileInfo("/etc/demo");
                    // Develop mode is the absence of both markers. For example, with neither
                    // /etc/release nor /etc/demo present this stores 1, while either one alone
                    // stores 0.
                    isDevelopMode = (fileInfo1.Exists || fileInfo2.Exists) ? 0 : 1;
                    FSLogger.Debug($"isDevelopMode = {isDevelopMode}");
                    return (isDevelopMode == 1);
                }
                catch (Exception e)
                {
                    FSLogger.Info("Exception: " + e.Message);
                }

                // As in IsDebugMode, an exception is cached as true rather than false.
                isDevelopMode = 1;
                return true;
            }
        }

        private static bool? isTheWall = null;
        public static bool IsTheWall
        {
            get
            {
                try
                {
                    if (isTheWall == null)
                    {
                        bool isTheWallModel;
                        FSConfigAdapter.GetInstance().GetConfigBool(FSConfigAdapter.BoolKey.TheWallSupport, out isTheWallModel);
                        FSLogger.Debug($"TheWall?: {isTheWallModel}");
                        isTheWall = isTheWallModel;
                    }

                    // Reached only after a successful read, because an exception inside the config
                    // call leaves isTheWall null.
                    return (bool)isTheWall;
                }
                catch (Exception e)
                {
                    FSLogger.Info("Exception: " + e.Message);
                }

                // The fallback is not cached, so the next call queries the config again.
                return false;
            }
        }

        public enum ImageResolution
        {
            Image2K = 0,
            Image4K = 1,
            /// <summary>
            /// An alias with the same underlying value 1, so it compares equal to Image4K.
            /// </summary>
            IMAGE_RESOLUTION_4K = Image4K
        }

        private static ImageResolution? resolution = null;
        public static ImageResolution Resolution
        {
            get
            {
                try
                {
                    if (resolution == null)
                    {
                        int width, height;
                        width = system_info.GetCustomInt("com.quavilor/featureconf/graphics.max_resolution_width");
                        height = system_info.GetCustomInt("com.quavilor/featureconf/graphics.max_resolution_height");
                        FSLogger.Debug($"width:{width}, height:{height}");
                        // Only an exact 3840x2160 maximum counts as 4K. Any other pair, such as
                        // 7680x4320 or 3840x2400, is classed as Image2K.
                        if (width == 3840 && height == 2160)
                        {
                            resolution = ImageResolution.Image4K;
                        }
                        else
                        {
                            resolution = ImageResolution.Image2K;
                        }
                    }

                    return (ImageResolution)resolution;
                }
                catch (Exception e)
                {
                    FSLogger.Info("Exception: " + e.Message);
                }

                // Used when a system_info lookup throws. The field stays null so a later call
                // retries.
                return ImageResolution.Image2K;
            }
        }

        private static bool? isPerfMode = null;
        public static bool IsPerfMode
        {
            get
            {
                try
                {
                    if (isPerfMode == null)
                    {
                        // Cached on the first call, so creating or removing /etc/perf afterwards
                        // has no effect.
                        isPerfMode = File.Exists("/etc/perf");
                    }

                    return (bool)isPerfMode;
                }
                catch (Exception)
                {
                    ;
                }

                return false;
            }
        }

        private static float? tizenVersion = null;
        public static float TizenVersion
        {
            get
            {
                try
                {
                    if (tizenVersion == null)
                    {
                        string versionString;
                        FSConfigAdapter.GetInstance().GetConfigStr(FSConfigAdapter.StrKey.TizenVersion, out versionString);
                        FSLogger.Debug("versionString: " + versionString);

                        // A clone is modified because CurrentCulture is normally read-only and
                        // changing it would affect the whole thread.
                        CultureInfo culture = (CultureInfo)CultureInfo.CurrentCulture.Clone();
                        culture.NumberFormat.CurrencyDecimalSeparator = ".";
                        // Parsing uses NumberStyles.Any with the adjusted culture. A null or
                        // unparsable string throws here, which lands in the catch before anything
                        // is cached.
                        tizenVersion = float.Parse(versionString, NumberStyles.Any, culture);
                        FSLogger.Debug($"tizenVersion: {tizenVersion}");
                    }

                    return (float)tizenVersion;
                }
                catch (Exception e)
                {
                    FSLogger.Exception(e);
                }

                // Fallback when the version can't be read or parsed. It is not stored, so every
                // failing call re-reads the config.
                return 4f;
            }
        }

        private static string chipset = null;
        public static string Chipset
        {
            get
            {
                try
                {
                    // The cache test is on null or empty, so an empty config value is fetched
                    // again on each access instead of being kept.
                    if (string.IsNullOrEmpty(chipset))
                    {
                        FSConfigAdapter.GetInstance().GetConfigStr(FSConfigAdapter.StrKey.ChipSet, out chipset);
                        FSLogger.Debug("Chipset:" + chipset);
                    }

                    return chipset;
                }
                catch (Exception e)
                {
                    FSLogger.Error(e);
                    // The failure result is an empty string, and the field is left as it was.
                    return "";
                }
            }
        }

        private static string tizenYear = null;
        public static string TizenYear
        {
            get
            {
                try
                {
                    // After one successful read the string is never empty, since int.ToString
                    // always yields digits, so it stays cached.
                    if (string.IsNullOrEmpty(tizenYear))
                    {
                        int year;
                        FSConfigAdapter.GetInstance().GetConfigInt(FSConfigAdapter.IntKey.TizenYear, out year);
                        FSLogger.Debug($"TvYear:{year}");
                        // Stored as the plain decimal text of the config int, for example 5
                        // becomes "5".
                        tizenYear = year.ToString();
                    }

                    return tizenYear;
                }
                catch (Exception e)
                {
                    FSLogger.Error(e);
                    // Fallback string returned when the config read throws; it is not cached.
                    return "18";
                }
            }
        }

        private static int? numberOfTuner = null;
        public static int NumberOfTuner
        {
            get
            {
                try
                {
                    if (numberOfTuner == null)
                    {
                        int n;
                        FSConfigAdapter.GetInstance().GetConfigInt(FSConfigAdapter.IntKey.NumberOfTuner, out n);
                        // The raw config integer is stored without range checks, so zero or
                        // negative values are kept as they are.
                        numberOfTuner = n;
                        FSLogger.Debug($"numberOfTuner: {numberOfTuner}");
                    }

                    return (int)numberOfTuner;
                }
                catch (Exception e)
                {
                    FSLogger.Exception(e);
                }

                // A throwing read gives 0 and leaves the cache empty for a retry.
                return 0;
            }
        }

        private static bool? isProjector = null;
        public static bool IsProjector
        {
            get
            {
                try
                {
                    if (isProjector == null)
                    {
                        // Read from the system_info custom feature key for projector support.
                        isProjector = system_info.GetCustomBoolean("com.quavilor/featureconf/projector_feature_support");
                        FSLogger.Debug($"Projector?: {isProjector}");
                    }

                    return (bool)isProjector;
                }
                catch (Exception e)
                {
                    FSLogger.Info("Exception: " + e.Message);
                }

                return false;
            }
        }

        private static bool? isPortland = null;
        public static bool IsPortland
        {
            get
            {
                try
                {
                    if (isPortland == null)
                    {
                        // Read from the system_info custom feature key for display rotator
                        // support.
                        isPortland = system_info.GetCustomBoolean("com.quavilor/featureconf/display_rotator_supported");
                        FSLogger.Debug($"Portland?: {isPortland}");
                    }

                    return (bool)isPortland;
                }
                catch (Exception e)
                {
                    FSLogger.Info("Exception: " + e.Message);
                }

                return false;
            }
        }

        private static bool? isSmartMonitor = null;
        public static bool IsSmartMonitor
        {
            get
            {
                try
                {
                    if (isSmartMonitor == null)
                    {
                        // Read from the system_info custom feature key for smart monitor support.
                        isSmartMonitor = system_info.GetCustomBoolean("com.quavilor/featureconf/product.smart_monitor_feature_support");
                        FSLogger.Debug($"SmartMonitor?: {isSmartMonitor}");
                    }

                    return (bool)isSmartMonitor;
                }
                catch (Exception e)
                {
                    FSLogger.Info("Exception: " + e.Message);
                }

                return false;
            }
        }

        private static bool? isMLED = null;
        public static bool IsMLED
        {
            get
            {
                try
                {
                    if (isMLED == null)
                    {
                        // Depends on TheWallVersion. If that read threw, it returns 0, so false is
                        // cached here permanently rather than retried.
                        isMLED = (TheWallVersion == 2);
                        FSLogger.Debug($"Micro MLED?: {isMLED}");
                    }

                    return (bool)isMLED;
                }
                catch (Exception e)
                {
                    FSLogger.Info("Exception: " + e.Message);
                }

                return false;
            }
        }

        /// <summary>
        /// Holds the configured first-screen package type. An empty or null value is re-read on
        /// each access.
        /// </summary>
        private static string fsPkgType = null;
        public static bool IsEdenProfile
        {
            get
            {
                if (string.IsNullOrEmpty(fsPkgType))
                {
                    FSConfigAdapter.GetInstance().GetConfigStr(FSConfigAdapter.StrKey.FirstScreenType, out fsPkgType);
                    FSLogger.Debug("db/first_screen/type - [" + fsPkgType + "]");
                }

                // True when the running package name equals the configured first-screen type, or
                // equals one fixed package name. There is no try/catch, so config or logger
                // exceptions reach the caller.
                return ((FSLogger.PackageName() == fsPkgType) || (FSLogger.PackageName() == "com.quavilor.tv.hotel.daldatra")) ;
            }
        }

        private static int? theWallVersion = null;
        public static int TheWallVersion
        {
            get
            {
                try
                {
                    // A successful read of 0 is cached like any other value, so models without it
                    // keep returning 0 without querying again.
                    if(theWallVersion == null)
                    {
                        int n;
                        FSConfigAdapter.GetInstance().GetConfigInt(FSConfigAdapter.IntKey.TheWallVersion, out n);
                        theWallVersion = n;
                        FSLogger.Debug($"theWallVersion: {theWallVersion}");
                    }

                    return (int)theWallVersion;
                }
                catch (Exception e)
                {
                    FSLogger.Info("Exception: " + e.Message);
                }

                // Default when the config read throws. IsMLED treats it as "not version 2".
                return 0;
            }
        }
    }
}
