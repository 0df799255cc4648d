/*
 * Holds process-wide package paths and a lazily computed version and runtime mode. Initialize must
 * run first: it records the package name, derives the root, resource, data, shared and temporary
 * shared paths, and creates the three writable directories. Version and RuntimeMode are computed
 * on first read; RuntimeMode depends on PackageName, so reading it before Initialize fixes the
 * wrong mode.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using Tizen.Applications;
using Tizen.TV.Service.CoBA.Common;

namespace Tizen.TV.Service.ContentSharing.Common {
    internal static class PackageInfo {
        public static string PackageName { get; private set; } = null;
        public static string RootPath { get; private set; } = null;
        public static string ResPath { get; private set; } = null;
        public static string DataPath { get; private set; } = null;
        public static string ShareDataPath { get; private set; } = null;
        public static string TempShareDataPath { get; private set; } = null;
        private static bool flag = false;

        public static void Initialize(string packageName)
        {
            // Only the first call does anything; the flag is set before any work, so if GetPackage
            // throws, later calls still return early and the paths stay null.
            if (flag) return;

            flag = true;

            PackageName = packageName;
            var package = PackageManager.GetPackage(packageName);
            RootPath = package.RootPath;
            ResPath = RootPath + "/res";
            // Paths are built by concatenation; for package name "a.b", DataPath is
            // "/home/owner/apps_rw/a.b/data".
            DataPath = "/home/owner/apps_rw/" + packageName + "/data";
            ShareDataPath = "/home/owner/apps_rw/" + packageName + "/shared/trusted";
            TempShareDataPath = "/run/user/5001/" + packageName + "/data";
            FSLogger.Info("[CoSS] Initialize ROOT: " + RootPath);
            FSLogger.Info("[CoSS] Initialize DATA: " + DataPath);
            FSLogger.Info("[CoSS] Initialize Share DATA: " + ShareDataPath);
            FSLogger.Info("[CoSS] Initialize Temp Share DATA: " + TempShareDataPath);

            // Create logs and swallows its own failures, so a directory that cannot be made does
            // not stop initialization.
            SimpleDirectoryIO.Create(DataPath);
            SimpleDirectoryIO.Create(ShareDataPath);
            SimpleDirectoryIO.Create(TempShareDataPath);
        }

        private static string version = null;
        public static string Version {
            get {
                // An empty string counts as not cached, so when the lookup fails or finds no
                // product version, every later read repeats it.
                if (string.IsNullOrEmpty(version)) {
                    using (CheckTime ct = new CheckTime("[CoSS] CoSS Version")) {
                        try {
                            var domain = AppDomain.CurrentDomain;
                            var assemblies = domain.GetAssemblies();
                            var assembly = assemblies.Where(item => item.GetName().Name == "Tizen.TV.Service.CoSS").FirstOrDefault();
                            // If no loaded assembly has that name, assembly is null and this line
                            // throws; the catch turns that into an empty version.
                            var versionInfo = FileVersionInfo.GetVersionInfo(assembly.Location);
                            version = versionInfo.ProductVersion ?? "";

                            FSLogger.Error("[CoSS] CoSS Version: [" + version + "]");
                        }
                        catch (Exception e) {
                            FSLogger.Error($"[CoSS] Exception: {e}");
                            version = "";
                        }
                    }
                }
                return version;
            }
        }

        private static RuntimeMode? runtimeMode = null;
        public static RuntimeMode RuntimeMode {
            get {
                if (!runtimeMode.HasValue) {
                    // Cached on first read; if that happens before Initialize, PackageName is
                    // null, the result is Application, and it never changes afterwards.
                    runtimeMode = (PackageName == Globals.COSS_SERVICE_APPID) ? RuntimeMode.Service : RuntimeMode.Application;
                }
                return runtimeMode.Value;
            }
        }
    }
}
