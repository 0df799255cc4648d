/*
 * Resolves paths for images and icons used by the notification UI, and the shared data directory.
 * Banner and header backgrounds are picked from the high-contrast setting each time they are read.
 * The shared directory path is built and created on first use, then cached, and theme changes are
 * only logged.
 */
using System.IO;

using Tizen.TV.UIFW.UIConfig;
using Com.Quavilor.TV.NotificationApp;
using Tizen.System;

namespace Com.Quavilor.TV.NotificationApp
{
    public sealed class Resource
    {
        const string AppID = "com.quavilor.tv.notification-app";

        const string bannerBgHighContrastResourceName = "notification_bg_highcontrast.9.png";
        const string bannerBgNormalResourceName = "notification_bg.9.png";

        static string sharedResPath;

        /// <summary>
        /// Recomputed on every access, so a change to high contrast is picked up the next time the
        /// background is read.
        /// </summary>
        public static string BannerBG => ResourceUtility.GetResourcePath(AppID, Tizen.TV.NUI.SystemProperty.Instance.HighContrast == true ? bannerBgHighContrastResourceName : bannerBgNormalResourceName);

        public static string NotiCenterHeaderBG => ResourceUtility.GetResourcePath(AppID, Tizen.TV.NUI.SystemProperty.Instance.HighContrast == true ? "noti_header_bg_highcontrast.9.png" : "noti_header_bg.9.png");

        public static string IconDefaultNotification => ResourceUtility.GetResourcePath(AppID, "notification_icon_default.svg");
        public static string IconSetting => ResourceUtility.GetCommonResourcePath("i_icon_function_settings");
        public static string IconDeleteAll => ResourceUtility.GetCommonResourcePath("i_icon_function_delete");

        public static string SharedResPath
        {
            get
            {
                // The directory is checked and created only on the first read; later reads return
                // the cached path without checking again.
                if (sharedResPath == null)
                {
                    sharedResPath = PlatformConfig.GetEnv("TZ_USER_SHARE") + "/.notification";

                    NotiLogger.Info("shared dir:" + sharedResPath);

                    if (!Directory.Exists(sharedResPath))
                    {
                        Directory.CreateDirectory(sharedResPath);
                        NotiLogger.Info("created shared dir");
                    }
                }

                return sharedResPath;
            }
        }

        public static void RegisterThemeChangeEvent()
        {
            ThemeHelper.Instance.ThemeChanged += OnThemeChanged;
        }

        static void OnThemeChanged(object sender, string e)
        {
            NotiLogger.Info("Current Theme : " + e);
        }
    }
}
