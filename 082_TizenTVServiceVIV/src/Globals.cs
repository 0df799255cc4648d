/*
 * Holds application-wide constants and resolves, on first use, the resource folder under the
 * installed package path. Icon paths in the clock view build on it.
 */
using Tizen.TV.Service.CoBA.Common;
using Tizen.TV.Service.CoBA.Core;
using Tizen.TV.Service.VIV;

namespace Tizen.TV.Service.VIV
{
    /*
    * @brief This class defines constants which are used many times in this application.
    *
    * @class Globals
    */
    public static class Globals
    {
        public static readonly string PACKAGE_ID = "com.quavilor.tv.coba.clock";
        public static readonly string APP_ID = "<APP_ID>";
        public static readonly string APP_SECRETKEY = "<APP_SECRET_KEY>";
        private static string basePath = null;
        public static string BASE_PATH
        {
            get
            {
                // The path is computed once and cached, so later reads skip the package manager.
                if (basePath == null)
                {
                    basePath = FSPackageManagerAgent.GetInstance().Path(PACKAGE_ID) + "/shared/res/";
                    FSLogger.Debug("[" + PACKAGE_ID + "] Base Path : [" + basePath + "]");
                }
                return basePath;
            }
        }
    }
}
