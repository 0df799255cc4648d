/*
 * Static helpers that look up downloadable-app records in one shared AppDB by store id. Each
 * lookup catches DownLoadableAppException (logged at debug level) and any other exception (logged
 * through Logger.Exception), and returns a fallback of false, "" or null instead of throwing.
 * GetWasIcon builds icon paths by appending fixed size-named file names to FirstscreenIconDir.
 * AddToHome combines a lookup with icon selection, preferring square icons and falling back to
 * launcher icons when the square file is missing. Uninstall passes an InstallControl to AppManager
 * with a callback that ignores every event.
 */
using Tizen.TV.Service.CoBA.Common;
using System;
using System.IO;
using Tizen.TV.Service.SourceList;
using Tizen.TV.DownloadableApplications;

using Tizen.Tv.App.FirstScreen.Common.Wrapper.Config;
using Tizen.Tv.App.FirstScreen.Common.Manager;

namespace Tizen.Tv.App.FirstScreen.Common.Util
{
    public sealed class WebApp
    {
        public enum EWasIconType {
            WasLauncherNormalSize = 0,
            WasLauncherFocusedSize,
            WasAcceleratorNormalSize,
            SquareIconNormalSize,
            SquareIconFocusedSize
        }
        
        /// <summary>
        /// One AppDB is shared by every static method here.
        /// </summary>
        static AppDB appDB = new AppDB();

        public static bool IsUSBApp (string storedId)
        {
            // The using block disposes ct on every exit, including the returns inside the try.
            using (CheckTime ct = new CheckTime("IsUSBApp[" + storedId + "]")) {
                try {
                    DownloadableApp info = appDB.GetDownloadableApp(storedId);
                    Logger.Debug("storedId:" + storedId + ", IsUSBApp: " + info.IsUSBApp.ToString());
                    return info.IsUSBApp;
                } catch (DownLoadableAppException ex) {
                    Logger.Debug("MESSAGE:" + ex.Message);
                    return false;
                } catch (Exception e) {
                    // A non-DownLoadableAppException leaves the using block and reaches the final
                    // return false.
                    Logger.Exception(e);
                }
            }
            return false;
        }

        public static bool IsLocked (string storedId)
        {
            using (CheckTime ct = new CheckTime("IsLocked[" + storedId + "]")) {
                try {
                    DownloadableApp info = appDB.GetDownloadableApp(storedId);
                    Logger.Debug("storedId:" + storedId + ", IsLocked: " + info.IsLocked.ToString());
                    return info.IsLocked;
                } catch (DownLoadableAppException ex) {
                    Logger.Debug("MESSAGE:" + ex.Message);
                    return false;
                } catch (Exception e) {
                    Logger.Exception(e);
                }
            }
            return false;
        }

        /// <summary>
        /// Same lookup-and-fallback pattern as IsLocked, without the timing wrapper.
        /// </summary>
        public static bool IsNeedToUninstall (string storedId)
        {
            try {
                DownloadableApp info = appDB.GetDownloadableApp(storedId);
                Logger.Debug("storedId:" + storedId + ", IsNeedUninstall: " + info.IsNeedUninstall.ToString());
                return info.IsNeedUninstall;
            } catch (DownLoadableAppException ex) {
                Logger.Debug("MESSAGE:" + ex.Message);
                return false;
            } catch (Exception e) {
                Logger.Exception(e);
            }
            return false;
        }

        /// <summary>
        /// Returns whatever Title the record holds, or "" when the lookup throws.
        /// </summary>
        public static string Title (string storedId)
        {
            try {
                DownloadableApp info = appDB.GetDownloadableApp(storedId);
                Logger.Debug("storedId:" + storedId + ", Title:" + info.Title);
                return info.Title;
            } catch (DownLoadableAppException ex) {
                Logger.Debug("MESSAGE:" + ex.Message);
                return "";
            } catch (Exception e) {
                Logger.Exception(e);
            }
            return "";
        }

        public static void Uninstall (string storedId)
        {
            try
            {
                Logger.Debug("storedId: " + storedId);
                AppManager am = new AppManager();
                InstallControl ic = new InstallControl(storedId);
                // installNotify ignores every callback, so the result is not observed here.
                // Failures that throw are only logged, and the caller gets no signal.
                am.Uninstall(ic, installNotify);
            }
            catch (DownLoadableAppException ex) {
                Logger.Debug("MESSAGE:" + ex.Message);
            }
            catch (Exception e) {
                Logger.Exception(e);
            }

        }
        /// <summary>
        /// True only when GetAppId returns a non-empty id. A null or empty id, or any exception,
        /// gives false.
        /// </summary>
        public static bool CheckExistApp (string storedId)
        {
            try {
                string appId = appDB.GetAppId(storedId);
                Logger.Debug("storedId: " + storedId + "/appId: " + appId);
                if (String.IsNullOrEmpty(appId))
                {
                    return false;
                }
                else
                {
                    return true;
                }
            } catch (DownLoadableAppException ex) {
                Logger.Debug("Exception:" + ex.Message);
                return false;
            } catch (Exception e) {
                Logger.Exception(e);
                return false;
            }
        }
        /// <summary>
        /// Matches the callback signature AppManager.Uninstall expects. The empty body discards
        /// progress and error codes.
        /// </summary>
        static void installNotify(string storeId, AppManager.CallBackEventType type, int progress,
            AppManager.ErrorCodeEnum errorcode, IntPtr userData)
        {
            //do nothing
        }
        /// <summary>
        /// Returns null on any exception, so callers such as AddToHome must check for null.
        /// </summary>
        public static DownloadableApp GetAppInfoByStoreIdOrAppId (string storeId)
        {
            try {
                DownloadableApp downloadableApp = appDB.GetDownloadableApp(storeId);
                Logger.Debug("AppId:" + downloadableApp.AppId + ", storedId:" + storeId);
                return downloadableApp;
            } catch (DownLoadableAppException ex) {
                Logger.Debug("Exception:" + ex.Message);
                return null;
            } catch (Exception e) {
                Logger.Exception(e);
                return null;
            }
        }
        /// <summary>
        /// Returns "" when wasAppInfo is null or FirstscreenIconDir is null or empty. The directory
        /// is joined by plain concatenation, so it needs its own trailing separator. For example,
        /// "/a/icons/" with SquareIconNormalSize gives "/a/icons/94x94.png". The default branch is
        /// reached only by enum values outside the five named ones, such as a cast integer.
        /// </summary>
        public static string GetWasIcon (DownloadableApp wasAppInfo, EWasIconType type)
        {
            string iconPath = "";
            Logger.Debug("GetWasIcon 1");
            if (wasAppInfo != null)
            {
                Logger.Debug("GetWasIcon 2");
                if (wasAppInfo.FirstscreenIconDir != null && wasAppInfo.FirstscreenIconDir.Length > 0)
                {
                    Logger.Debug($"GetWasIcon:{type}");
                    switch (type)
                    {
                        case EWasIconType.WasLauncherNormalSize: iconPath = wasAppInfo.FirstscreenIconDir + "167x94.png"; break;
                        case EWasIconType.WasLauncherFocusedSize: iconPath = wasAppInfo.FirstscreenIconDir + "245x138.png"; break;
                        case EWasIconType.WasAcceleratorNormalSize: iconPath = wasAppInfo.FirstscreenIconDir + "250x250.png"; break;
                        case EWasIconType.SquareIconNormalSize: iconPath = wasAppInfo.FirstscreenIconDir + "94x94.png"; break;
                        case EWasIconType.SquareIconFocusedSize: iconPath = wasAppInfo.FirstscreenIconDir + "138x138.png"; break;
                        default: iconPath = wasAppInfo != null && wasAppInfo.FirstscreenIconPath != null ? wasAppInfo.FirstscreenIconPath : ""; break;
                    }
                }
            }
            Logger.Debug("GetWasIcon : Path:" + iconPath);
            return iconPath;
        }

        /// <summary>
        /// C# requires every out parameter to be assigned on each path. Both failure paths set them
        /// all to "" and return false.
        /// </summary>
        public static bool AddToHome(string storeId, out string title, out string iconPathFocus, out string iconPathUnFocus, out string type)
        {
            try
            {
                DownloadableApp downloadableApp = GetAppInfoByStoreIdOrAppId(storeId);

                Logger.Debug("AddToHome 1");
                if (downloadableApp == null)
                {
                    title = "";
                    iconPathFocus = "";
                    iconPathUnFocus = "";
                    type = "";
                    Logger.Debug("downloadableApp is null! return");
                    return false;
                }

                // If the 94x94 square icon is missing, the 167x94 launcher icon is used without
                // checking that it exists. With an empty icon directory, both calls yield "", and
                // File.Exists("") is false.
                iconPathUnFocus = GetWasIcon(downloadableApp, EWasIconType.SquareIconNormalSize);
                if (!File.Exists(iconPathUnFocus))
                {
                    Logger.Debug("iconPathUnFocus -> WasLauncherNormalSize");
                    iconPathUnFocus = GetWasIcon(downloadableApp, EWasIconType.WasLauncherNormalSize);
                }
                // Same fallback for the focused state: 138x138 first, then 245x138.
                iconPathFocus = GetWasIcon(downloadableApp, EWasIconType.SquareIconFocusedSize);
                if (!File.Exists(iconPathFocus))
                {
                    Logger.Debug("iconPathFocus -> WasLauncherFocusedSize");
                    iconPathFocus = GetWasIcon(downloadableApp, EWasIconType.WasLauncherFocusedSize);
                }
                title = downloadableApp.Title;
                type = downloadableApp.Type;
            }
            catch (Exception e)
            {
                title = "";
                iconPathFocus = "";
                iconPathUnFocus = "";
                type = "";
                Logger.Debug("MESSAGE:" + e.Message);
                return false;
            }
            Logger.Debug("AddToHome " + iconPathFocus + "," + iconPathUnFocus + "," + title + "," + type);
            return true;
        }
    }
}
