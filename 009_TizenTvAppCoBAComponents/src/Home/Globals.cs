/*
 * Holds the Home package id, a lazily resolved package install path, and the shared resource
 * folder and assembly file names that Factory joins to load resource assemblies.
 */
using Tizen.TV.Service.CoBA.Common;
using Tizen.TV.Service.CoBA.BPI;

namespace Tizen.Tv.App.CoBA.Components.Home
{
    /**
     * @brief           This is Globals class, which provides constant values
     */
    public static class Globals
    {
        public static readonly string PACKAGE_ID = "com.quavilor.tv.coba.home";

        public static string BASE_PATH
        {
            get
            {
                // The package manager is asked only while the cached path is null; later reads
                // reuse the stored value.
                if (basePath == null)
                {
                    basePath = PackageManagerAgent.GetInstance().Path(PACKAGE_ID);
                    FSLogger.Debug("[" + PACKAGE_ID + "] Base Path : [" + basePath + "]");
                }
                return basePath;
            }
        }

        /// <summary>
        /// Ends with a slash so file names append directly, e.g. BASE_PATH + "/shared/res/" +
        /// "ResourceHome.dll".
        /// </summary>
        public static readonly string SHARED_LIB_PATH = BASE_PATH + "/shared/res/";
        public static readonly string RESOURCE_LOGIC_DLL = "ResourceHome.dll";
        public static readonly string TEXT_RESOURCE_DLL = "TextResourceHome.dll";
        public static readonly string TEXT_RESOURCE_LOCAL_DLL = "TextResourceHome.resources.dll";

        private static string basePath = null;
    }
}
