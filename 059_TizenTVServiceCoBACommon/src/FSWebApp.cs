/*
 * Answers questions about installed downloadable web apps by store id, and prepares their icons.
 * Each query goes through the one static AppDB instance and logs what it found. A
 * DownLoadableAppException or any other exception becomes false, an empty string or null instead
 * of being thrown. GetWasIcon picks an icon file inside the app's FirstscreenIconDir by icon kind
 * and screen resolution. AddToHome chains the app lookup with two GetWasIcon calls to fill its out
 * values. RequestIcon works apart from the database: it expands a URL template for three sizes and
 * starts background downloads into a per-store directory.
 */
using System;
using Tizen.TV.DownloadableApplications;

namespace Tizen.TV.Service.CoBA.Common
{
    public sealed class FSWebApp
    {
        /// <summary>
        /// Three icon slots with their download URLs. RequestIcon fills every URL and each slot's
        /// icon path, so the three Icon objects must be non-null before it is called.
        /// </summary>
        public class Icons
        {
            public class Icon
            {
                public Icon(FSFileDownloader.FSResult listener = null)
                {
                    this.listener = listener;
                }
                /// <summary>
                /// Local file path that RequestIcon sets as the download target for this slot.
                /// </summary>
                public string icon;
                /// <summary>
                /// Receives the download result. It is passed unchanged to DownloadInBackground and
                /// may be null, which is the constructor's default.
                /// </summary>
                public FSFileDownloader.FSResult listener;
            }

            public Icons(Icon normal, Icon focused, Icon accelerator)
            {
                this.normal = normal;
                this.focused = focused;
                this.accelerator = accelerator;
            }

            public Icon normal;
            public Icon focused;
            public Icon accelerator;
            public string normalUrl;
            public string focusedUrl;
            public string acceleratorUrl;
        }

        /// <summary>
        /// Several names share each value, so a switch on any alias lands in the same case of
        /// GetWasIcon. A value outside 0 to 2 reaches GetWasIcon's default branch and yields the
        /// accelerator size.
        /// </summary>
        public enum WasIconType
        {
            WasLauncherNormalSize = 0,
            WasLauncherFocusedSize = 1,
            WasAcceleratorNormalSize = 2,

            // The names callers use for the same icons.
            Normal = WasLauncherNormalSize,
            normal = WasLauncherNormalSize,
            UNFOCUSED = WasLauncherNormalSize,
            NAV_ICON = WasLauncherNormalSize,
            Focused = WasLauncherFocusedSize,
            FOCUSED = WasLauncherFocusedSize,
            focus = WasLauncherFocusedSize,
            NAV_FOCUSED_ICON = WasLauncherFocusedSize,
            accelator = WasAcceleratorNormalSize,
            YELLOW_PUSH_ICON = WasAcceleratorNormalSize,
        }

        /// <summary>
        /// Shared by every lookup below and created once, when the class is first used.
        /// </summary>
        private static AppDB appDB = new AppDB();

        /// <summary>
        /// True only when the app record is found and reports IsUSBApp. A DownLoadableAppException
        /// gives false with a debug log, and any other exception is logged and falls through to the
        /// final false. The CheckTime scope is disposed on every exit path.
        /// </summary>
        public static bool IsUSBApp(string storedId)
        {
            using (new CheckTime("IsUSBApp[" + storedId + "]"))
            {
                try
                {
                    DownloadableApp downloadableApp;
                    downloadableApp = appDB.GetDownloadableApp(storedId);

                    FSLogger.Debug("storedId:" + storedId + ", IsUSBApp: " + downloadableApp.IsUSBApp.ToString());

                    return downloadableApp.IsUSBApp;
                }
                catch (DownLoadableAppException e)
                {
                    FSLogger.Debug("MESSAGE:" + e.Message);
                    return false;
                }
                catch (Exception exception)
                {
                    FSLogger.Exception(exception);
                }
            }
            return false;
        }


        public static bool IsLocked(string storedId)
        {
            using (new CheckTime("IsLocked[" + storedId + "]"))
            {
                try
                {
                    DownloadableApp downloadableApp;
                    downloadableApp = appDB.GetDownloadableApp(storedId);

                    FSLogger.Debug("storedId:" + storedId + ", IsLocked: " + downloadableApp.IsLocked.ToString());

                    return downloadableApp.IsLocked;
                }
                catch (DownLoadableAppException e)
                {
                    FSLogger.Debug("MESSAGE:" + e.Message);
                    return false;
                }
                catch (Exception exception)
                {
                    FSLogger.Exception(exception);
                }
            }
            return false;
        }


        /// <summary>
        /// Same lookup-and-fallback pattern as IsUSBApp and IsLocked, but without the CheckTime
        /// scope.
        /// </summary>
        public static bool IsNeedToUninstall(string storedId)
        {
            try
            {
                DownloadableApp downloadableApp;
                downloadableApp = appDB.GetDownloadableApp(storedId);

                FSLogger.Debug("storedId:" + storedId + ", IsNeedUninstall: " + downloadableApp.IsNeedUninstall.ToString());

                return downloadableApp.IsNeedUninstall;
            }
            catch (DownLoadableAppException e)
            {
                FSLogger.Debug("MESSAGE:" + e.Message);
                return false;
            }
            catch (Exception exception)
            {
                FSLogger.Exception(exception);
            }
            return false;
        }


        /// <summary>
        /// Returns an empty string on any failure, so callers cannot tell a failed lookup from an
        /// app whose title is empty.
        /// </summary>
        public static string Title(string storedId)
        {
            try
            {
                DownloadableApp downloadableApp;
                downloadableApp = appDB.GetDownloadableApp(storedId);

                FSLogger.Debug("storedId:" + storedId + ", Title:" + downloadableApp.Title);

                return downloadableApp.Title;
            }
            catch (DownLoadableAppException e)
            {
                FSLogger.Debug("MESSAGE:" + e.Message);
                return "";
            }
            catch (Exception exception)
            {
                FSLogger.Exception(exception);
            }
            return "";
        }


        /// <summary>
        /// Starts uninstalling through AppManager with installNotify as the progress callback. The
        /// method returns nothing, so a failure shows up only in the log.
        /// </summary>
        public static void Uninstall(string storedId)
        {
            try
            {
                FSLogger.Debug("storedId: " + storedId);
                AppManager appManager = new AppManager();
                InstallControl ic = new InstallControl(storedId);
                appManager.Uninstall(ic, installNotify);
            }
            catch (DownLoadableAppException e)
            {
                FSLogger.Debug("MESSAGE:" + e.Message);
            }
            catch (Exception exception)
            {
                FSLogger.Exception(exception);
            }
        }


        /// <summary>
        /// Existence is judged only by AppDB.GetAppId returning a non-empty id for the store id. A
        /// null or empty id, or any exception, means false.
        /// </summary>
        public static bool CheckExistApp(string storedId)
        {
            try
            {
                string appId = appDB.GetAppId(storedId);
                FSLogger.Debug("storedId: " + storedId + "/appId: " + appId);
                if (string.IsNullOrEmpty(appId))
                {
                    return false;
                }
                return true;
            }
            catch (DownLoadableAppException e)
            {
                FSLogger.Debug("Exception:" + e.Message);
                return false;
            }
            catch (Exception exception)
            {
                FSLogger.Exception(exception);
                return false;
            }
        }

        /// <summary>
        /// Callback handed to AppManager.Uninstall; its body does not act on any event, progress
        /// value or error code.
        /// </summary>
        private static void installNotify(string storeId, AppManager.CallBackEventType type, int progress, AppManager.ErrorCodeEnum errorcode, IntPtr userData)
        {

        }

        /// <summary>
        /// Returns the full record, or null on any exception. AddToHome relies on that null to
        /// report failure.
        /// </summary>
        public static DownloadableApp GetAppInfoByStoreIdOrAppId(string storeId)
        {
            try
            {
                DownloadableApp downloadableApp;
                downloadableApp = appDB.GetDownloadableApp(storeId);

                FSLogger.Debug("AppId:" + downloadableApp.AppId + ", storedId:" + storeId);
                return downloadableApp;
            }
            catch (DownLoadableAppException e)
            {
                FSLogger.Debug("Exception:" + e.Message);
                return null;
            }
            catch (Exception exception)
            {
                FSLogger.Exception(exception);
                return null;
            }
        }

        /// <summary>
        /// Returns an empty string when the record is null or has no FirstscreenIconDir. The
        /// directory string is joined directly to the file name, so it must end with a separator.
        /// Example: WasLauncherFocusedSize on an Image2K screen gives dir + "152x152.png", and
        /// every resolution other than Image2K takes the larger size, 304x304.
        /// </summary>
        public static string GetWasIcon(DownloadableApp wasAppInfo, WasIconType type)
        {
            string iconPath = "";
            if (wasAppInfo == null)
            {
                return "";
            }

            FSLogger.Debug("GetWasIcon 2");
            if (string.IsNullOrEmpty(wasAppInfo.FirstscreenIconDir))
            {
                return "";
            }

            FSLogger.Debug("GetWasIcon:" + type);

            switch (type)
            {
                case WasIconType.WasLauncherNormalSize:
                    switch (FSSystemProperty.Resolution)
                    {
                        case FSSystemProperty.ImageResolution.Image2K:
                            iconPath = wasAppInfo.FirstscreenIconDir + "104x104.png";
                            break;
                        case FSSystemProperty.ImageResolution.Image4K:
                        default:
                            iconPath = wasAppInfo.FirstscreenIconDir + "208x208.png";
                            break;
                    }
                    break;
                case WasIconType.WasLauncherFocusedSize:
                    switch (FSSystemProperty.Resolution)
                    {
                        case FSSystemProperty.ImageResolution.Image2K:
                            iconPath = wasAppInfo.FirstscreenIconDir + "152x152.png";
                            break;
                        case FSSystemProperty.ImageResolution.Image4K:
                        default:
                            iconPath = wasAppInfo.FirstscreenIconDir + "304x304.png";
                            break;
                    }
                    break;
                case WasIconType.WasAcceleratorNormalSize:
                default:
                    switch (FSSystemProperty.Resolution)
                    {
                        case FSSystemProperty.ImageResolution.Image2K:
                            iconPath = wasAppInfo.FirstscreenIconDir + "224x224.png";
                            break;
                        case FSSystemProperty.ImageResolution.Image4K:
                        default:
                            iconPath = wasAppInfo.FirstscreenIconDir + "448x448.png";
                            break;
                    }
                    break;
            }

            // If the sized file is absent, the generic icon.png in the same directory is returned,
            // without checking that it exists either.
            if (!global::System.IO.File.Exists(iconPath))
            {
                FSLogger.Debug(iconPath + " does not exist");
                iconPath = wasAppInfo.FirstscreenIconDir + "icon.png";
            }

            FSLogger.Debug("GetWasIcon : Path:" + iconPath);

            return iconPath;
        }


        /// <summary>
        /// origPath is a URL template whose {w} and {h} placeholders receive each icon's size. It
        /// must be non-null, since Replace is called on it. The method changes the objects inside
        /// icons, creates the storage directory if needed and starts three background downloads. It
        /// then returns true at once, whatever the downloads' outcome, and each result reaches that
        /// Icon's listener.
        /// </summary>
        public static bool RequestIcon(string storeId, string origPath, ref Icons icons)
        {
            icons.normalUrl = origPath;
            icons.focusedUrl = origPath;
            icons.acceleratorUrl = origPath;

            int icon_normal_width = 104;
            int icon_normal_height = 104;

            int icon_focused_width = 152;
            int icon_focused_height = 152;

            int icon_accelerator_width = 224;
            int icon_accelerator_height = 224;

            // Only Image4K switches to the larger sizes; every other resolution keeps the 2K
            // values above.
            if (FSSystemProperty.Resolution == FSSystemProperty.ImageResolution.Image4K)
            {
                icon_normal_width = 208;
                icon_normal_height = 208;

                icon_focused_width = 304;
                icon_focused_height = 304;

                icon_accelerator_width = 448;
                icon_accelerator_height = 448;
            }

            // Example on a 4K screen: the template "icon_{w}_{h}.png" becomes "icon_208_208.png"
            // for normal, "icon_304_304.png" for focused and "icon_448_448.png" for accelerator.
            icons.normalUrl = icons.normalUrl.Replace("{w}", icon_normal_width.ToString());
            icons.normalUrl = icons.normalUrl.Replace("{h}", icon_normal_height.ToString());
            icons.focusedUrl = icons.focusedUrl.Replace("{w}", icon_focused_width.ToString());
            icons.focusedUrl = icons.focusedUrl.Replace("{h}", icon_focused_height.ToString());
            icons.acceleratorUrl = icons.acceleratorUrl.Replace("{w}", icon_accelerator_width.ToString());
            icons.acceleratorUrl = icons.acceleratorUrl.Replace("{h}", icon_accelerator_height.ToString());

            // Local targets are PATH_SHARED_TRUSTED + "data/webapp/<storeId>/" plus the size with
            // an upper-case X, e.g. "104X104.png" on a 2K screen. These names differ from the
            // lower-case "104x104.png" form that GetWasIcon looks for.
            icons.normal.icon = DB.PATH_SHARED_TRUSTED + "data/webapp/" + storeId + "/" + icon_normal_width + "X" + icon_normal_height + ".png";
            icons.focused.icon = DB.PATH_SHARED_TRUSTED + "data/webapp/" + storeId + "/" + icon_focused_width + "X" + icon_focused_height + ".png";
            icons.accelerator.icon = DB.PATH_SHARED_TRUSTED + "data/webapp/" + storeId + "/" + icon_accelerator_width + "X" + icon_accelerator_height + ".png";

            global::System.IO.DirectoryInfo directoryInfo = new global::System.IO.DirectoryInfo(DB.PATH_SHARED_TRUSTED + "data/webapp/" + storeId + "/");

            // The directory has to exist before the downloads write into it.
            if (!directoryInfo.Exists)
            {
                directoryInfo.Create();
            }

            // One downloader serves all three requests. Each request gets its own FSUrl, whose
            // fullfilename is the local target set above.
            FSFileDownloader downloader = new FSFileDownloader();
            FSDownloadManager.FSUrl url = null;

            url = new FSDownloadManager.FSUrl("", "", icons.normalUrl);
            url.fullfilename = icons.normal.icon;
            downloader.DownloadInBackground(url, icons.normal.listener);

            url = new FSDownloadManager.FSUrl("", "", icons.focusedUrl);
            url.fullfilename = icons.focused.icon;
            downloader.DownloadInBackground(url, icons.focused.listener);

            url = new FSDownloadManager.FSUrl("", "", icons.acceleratorUrl);
            url.fullfilename = icons.accelerator.icon;
            downloader.DownloadInBackground(url, icons.accelerator.listener);
            return true;
        }

        /// <summary>
        /// Gathers what the home screen needs for the app: the normal-size icon as the unfocused
        /// one, the focused-size icon, the title and the type. On a missing record or any
        /// exception, every out value is set to an empty string and false is returned. It still
        /// returns true when the record has no icon directory, and then both icon paths are empty
        /// strings.
        /// </summary>
        public static bool AddToHome(string storeId, out string title, out string iconPathFocus, out string iconPathUnFocus, out string type)
        {
            try
            {
                DownloadableApp downloadableApp;
                downloadableApp = GetAppInfoByStoreIdOrAppId(storeId);

                FSLogger.Debug("AddToHome 1");
                if (downloadableApp == null)
                {
                    title = "";
                    iconPathFocus = "";
                    iconPathUnFocus = "";
                    type = "";
                    FSLogger.Debug("downloadableApp is null! return");
                    return false;
                }

                FSLogger.Debug("iconPathUnFocus -> WasLauncherNormalSize");
                iconPathUnFocus = GetWasIcon(downloadableApp, WasIconType.WasLauncherNormalSize);

                FSLogger.Debug("iconPathFocus -> WasLauncherFocusedSize");
                iconPathFocus = GetWasIcon(downloadableApp, WasIconType.WasLauncherFocusedSize);

                title = downloadableApp.Title;
                type = downloadableApp.Type;
            }
            catch (Exception e)
            {
                title = "";
                iconPathFocus = "";
                iconPathUnFocus = "";
                type = "";
                FSLogger.Debug("MESSAGE:" + e.Message);
                return false;
            }

            FSLogger.Debug("AddToHome " + iconPathFocus + "," + iconPathUnFocus + "," + title + "," + type);

            return true;
        }
    }
}
