/*
 * Holds process-wide package paths. A one-time initializer resolves the package root and its res
 * folder from the package manager, then picks a data folder and creates it if absent. PATH_DATA
 * throws until initialization has run, while the other fields keep their defaults until then.
 */
using System;
using System.IO;
using System.Diagnostics;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Tizen.TV.Service.CoBA.Common;

namespace Tizen.TV.Service.VIV
{
    public sealed class DB
    {
        private static bool flag = false;
        private static string _PATH_DATA = null;

        public static string PATH_DATA
        {
            get
            {
                // _PATH_DATA is assigned only inside Initialize, so null here means Initialize has
                // not run.
                if(_PATH_DATA == null)
                {
                    throw new Exception("Please call DB.Initialize  function");
                }
                return _PATH_DATA;
            }
        }

        internal static void Initialize(string packageName, Tizen.Applications.DirectoryInfo info)
        {
            if(flag)
            {
                return;
            }

            // The flag is set before any work, so a call that throws partway through is not
            // repeated by later calls, and later arguments are ignored.
            flag = true;
            PACKAGE_NAME = packageName;

            FSLogger.Debug("!!");

            var package = Tizen.Applications.PackageManager.GetPackage(PACKAGE_NAME);
            PATH_ROOT = package.RootPath + "/";
            PATH_RES = PATH_ROOT + "res/";

            // Without directory info, the data folder is built from a fixed per-package path.
            if (info != null)
            {
                _PATH_DATA = info.Data;
            }
            else
            {
                _PATH_DATA = "/home/owner/apps_rw/" + packageName + "/data/";
            }

            FSLogger.Debug("Initialize ROOT: " + PATH_ROOT);
            FSLogger.Debug("Initialize DATA: " + PATH_DATA);

            // Creation failures are only logged, so PATH_DATA can name a folder that does not
            // exist.
            try
            {
                DirectoryInfo di = new DirectoryInfo(PATH_DATA);
                if (!di.Exists)
                {
                    di.Create();
                }
            }
            catch (Exception e)
            {
                FSLogger.Exception(e);
            }
        }

        public static string PACKAGE_NAME = "Please invoke the Initialize function";
        public static string PATH_ROOT = null;
        public static string PATH_RES = null;
    }
}
