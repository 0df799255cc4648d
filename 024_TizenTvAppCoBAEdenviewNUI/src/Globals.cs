/*
 * Holds the app's package identifier, resource assembly file names and paths taken from the
 * installed package's root folder. The root path is looked up from the package manager and cached
 * in a private field.
 */
using System;
using System.IO;
using static System.Environment;
using Tizen.Applications;
using Newtonsoft.Json.Linq;
using Tizen.NUI;
using System.Runtime.ExceptionServices;
using Tizen.TV.Service.CoBA.Common;
using Tizen.TV.UIFW.UIConfig;

namespace Tizen.Tv.App.CoBA.Edenview.NUI
{
    internal static class Globals
    {
        public static readonly string PACKAGE_ID = "com.quavilor.tv.coba.edenview";

        public static string BASE_PATH
        {
            get
            {
                // A null cache triggers the package lookup, and the root path found is logged at
                // debug level.
                if(basePath == null)
                {
                    Tizen.Applications.Package package = Tizen.Applications.PackageManager.GetPackage(PACKAGE_ID);
                    basePath = package.RootPath;
                    FSLogger.Debug($"[{PACKAGE_ID}] Base Path : [{basePath}]");
                }
                return basePath;
            }
        }

        /// <summary>
        /// Built during type initialization, so touching any member of this class already queries
        /// the package manager.
        /// </summary>
        public static readonly string SHARED_LIB_PATH = BASE_PATH + "/shared/res/";

        public static readonly string RESOURCE_LOGIC_DLL = "ResourceGUI.dll";
        public static readonly string TEXT_RESOURCE_DLL = "TextResourcePresentation.dll";
        public static readonly string TEXT_RESOURCE_LOCAL_DLL = "TextResourcePresentation.resources.dll";

        private static string basePath = null;

    }
}
