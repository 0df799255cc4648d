/*
 * Holds the shared resource directory of one package. SetPath resolves the package's install path
 * through PackageManagerAgent and appends "/shared/res/". Path returns the stored value and logs
 * an error while it is null or empty.
 */
using System;
using System.IO;
using Tizen.TV.Service.CoBA.Common;

namespace Tizen.TV.Service.CoBA.Core
{
    internal class ResourceManager : Singleton<ResourceManager>
    {
        public void SetPath(string packageName)
        {
            using (new CheckTime("SetResourePkgPath " + packageName)) {
                string tempResourcePath = null;

                try {
                    bool isPreloaded = false;
                    tempResourcePath =
                        PackageManagerAgent.GetInstance().Path(packageName,
                                                               ref isPreloaded)
                        + "/shared/res/";
                } catch (Exception e) {
                    FSLogger.Error("[Resource] " + packageName +
                                   " isn NOT installed. : " + e.Message);
                }

                // Assigned even after a failed lookup, so a failure replaces any earlier path with
                // null.
                _resourcePath = tempResourcePath;
            }
        }

        public string Path()
        {
            using (new CheckTime("GetResourcePkgPath " + _resourcePath)) {
                if (string.IsNullOrEmpty(_resourcePath)) {
                    FSLogger.Error("Resource path is not set");
                }

                return _resourcePath;
            }
        }

        /// <summary>
        /// Static, so the path is shared across the process; it starts empty, and Path logs an
        /// error until SetPath succeeds.
        /// </summary>
        private static string _resourcePath = "";
        private static readonly string RES_PKG_FILENAME =
            ".resourcePackageName";

        private ResourceManager()
        {
        }
    }
}
