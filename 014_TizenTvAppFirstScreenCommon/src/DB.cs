/*
 * Holds process-wide paths for an app package: its install root, its res folder and a writable
 * data folder, all set once by Initialize. Until then PATH_DATA throws, while PACKAGE_NAME holds
 * placeholder text, which Logger.SetLogTag would pass on if called first.
 */
using System;
using System.IO;

using Tizen.Applications;

namespace Tizen.Tv.App.FirstScreen.Common
{
    /// <summary>
    /// Center of DALDATRA data, it must exist in package.
    /// Note: I hope abandon it.
    /// </summary>
    public class DB
    {
        public static string PACKAGE_NAME = "Please invoke the Initialize function";
        private static string _PATH_DATA = null;
        public static string PATH_DATA
        {
            get {
                if (_PATH_DATA == null)
                    throw new Exception("Please call DB.Initialize  function");
                return _PATH_DATA;
            }
        }
        
        public static string PATH_ROOT = null;
        public static string PATH_RES = null;

        public static bool flag = false;
        /// <summary>
        /// Runs only once: the flag is set before the package lookup, so even a first call that
        /// throws leaves later calls, with any name, returning at once.
        /// </summary>
        public static void Initialize(string packageName, Tizen.Applications.DirectoryInfo info = null)
        {
            if (flag)
                return;
            flag = true;

            PACKAGE_NAME = packageName;

            Logger.Debug("!!");

            var package = PackageManager.GetPackage(PACKAGE_NAME);
            PATH_ROOT = package.RootPath + "/";
            PATH_RES = PATH_ROOT + "res/";
            // A given DirectoryInfo supplies the data path; otherwise the path is built from the
            // package name.
            if (info != null)
            {
                // This code need to add  <privilege>http://tizen.org/privilege/filesystem.read</privilege>
                _PATH_DATA = info.Data;
            }
            else
            {
                _PATH_DATA = $"/home/owner/apps_rw/{packageName}/data/";
            }

            Logger.Debug("Initialize ROOT: " + PATH_ROOT);
            Logger.Debug("Initialize DATA: " + PATH_DATA);

            // The data folder is created if absent; a failure is only logged, so later file access
            // there may fail.
            try
            {
                var create = new global::System.IO.DirectoryInfo(PATH_DATA);
                if (!create.Exists)
                    create.Create();
            }
            catch (Exception e)
            {
                Logger.Exception(e);
            }
        }
    }
}
