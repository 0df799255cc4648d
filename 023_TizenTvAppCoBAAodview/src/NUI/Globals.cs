/*
 * Holds shared static values for the app: its package id, a lazily found install root, resource
 * file names, an update key string and two accessibility setting keys. The root path is looked up
 * through the package manager on first access and cached.
 */
using System.IO;
using Tizen.NUI;
using Tizen.TV.Service.CoBA.Common;
using Tizen.Applications;
using Tizen.TV.NUI;
using static Tizen.TV.NUI.LinearBridge;
using Tizen.TV.Service.VIV;

namespace Tizen.Tv.App.CoBA.Aodview.NUI
{
    internal static class Globals
    {
        public static readonly string PACKAGE_ID = "com.quavilor.tv.coba.aodview";
        private static string basePath = null;
        public static string BASE_PATH
        {
            get
            {
                // If the package is not found, RootPath stays null, so the lookup runs again on
                // the next access.
                if (basePath == null)
                {
                    Package package = PackageManager.GetPackage(PACKAGE_ID);
                    basePath = package?.RootPath;
                    FSLogger.Debug("[" + PACKAGE_ID + "] Base Path : [" + basePath + "]");
                }
                return basePath;
            }
        }
        /// <summary>
        /// Built once when the class is first initialised. If the root is null then, string
        /// concatenation treats it as empty and this becomes "/shared/res/".
        /// </summary>
        public static readonly string SHARED_LIB_PATH = BASE_PATH + "/shared/res/";
        public static readonly string RESOURCE_LOGIC_DLL = "AodResourceGUI.dll";
        public static readonly string TEXT_RESOURCE_DLL = "AodTextResource.dll";
        public static readonly string TEXT_RESOURCE_LOCAL_DLL = "AodTextResource.resources.dll";
        public static readonly string UPDATE_TILE_CHANGED = "update_tile_changed";

        public static readonly string VCONF_ACCESSIBILITY_HIGHCONTRAST = "db/menu/system/accessibility/highcontrast";
        public static readonly string VCONF_ACCESSIBILITY_FOCUSZOOM = "db/menu/system/accessibility/focuszoom";
    }
}
