/*
 * Finds which of two resource packages is installed and hands out the shared resource folder of
 * the chosen one. A singleton, built on first use, starts a worker thread that probes the packages
 * and fills a name-to-path map under a lock. The constructor returns as soon as that worker holds
 * the lock, so every reader of the map blocks until probing ends. GetResourcePkgPath reads the
 * chosen package name from the DB data folder. When that name is missing or not installed, it
 * falls back to an installed package and persists that choice both locally and to a shared folder.
 * ResourceBase separately keeps one static base path.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;

using Newtonsoft.Json;

using Tizen.Applications;
using Tizen.TV.Service.CoBA.Common;

namespace Tizen.Tv.App.FirstScreen.Common
{
    public class ResourceBase
    {
        /// <summary>
        /// Static, so every ResourceBase and subclass shares one value; the latest Initialize call
        /// overwrites it for all of them.
        /// </summary>
        public static string BASE_PATH = "";

        public virtual void Initialize(string packagePath)
        {
            BASE_PATH = packagePath;
            Logger.Info("Resource Base Path: " + BASE_PATH);
        }

        public virtual string GetResourcePath()
        {
            return BASE_PATH;
        }
    }

    public class DALDATRAResourceManager
    {
        /// <summary>
        /// Name of the file in DB.PATH_DATA whose first line holds the chosen package id.
        /// </summary>
        private const string RES_PKG_FILENAME = ".resourcePackageName";
        private const string DLL_PATH_FILENAME = ".additionalDLLPath";
        /// <summary>
        /// The chosen resource path is also written to FN_DALDATRA_RESOURCE inside this folder,
        /// which SaveResourcePathToShare creates when it is absent.
        /// </summary>
        private const string DN_SHARED_BASE = "/home/owner/share/voltapps/firstscreen_data";
        private const string FN_DALDATRA_RESOURCE = "FirstScreenResPath.txt";
        public static string BASE_PATH = "";
        /// <summary>
        /// Built once when the type is first used; because the constructor blocks on the probe
        /// thread, that first use waits until the thread has taken the lock.
        /// </summary>
        private static readonly DALDATRAResourceManager Instance = new DALDATRAResourceManager();
        
        /// <summary>
        /// Takes the same lock as Initialize, so reading it waits until the probe loop has
        /// finished; it returns the dictionary field itself, not a copy.
        /// </summary>
        public Dictionary<string, string> Installed { get { lock (autolock) { return installed; } } private set { } }
        private Dictionary<string, string> installed = new Dictionary<string, string>();
        
        private Semaphore semCreate = null;
        private readonly object autolock = new object();

        public DALDATRAResourceManager()
        {
            // Starts at zero, so WaitOne below blocks until the worker releases it.
            semCreate = new Semaphore(0, 50);

            var thread = new Thread(new ParameterizedThreadStart(unused => Initialize()));
            thread.Start();

            // Without this wait, a caller could take autolock before the worker does and read an
            // empty map.
            semCreate.WaitOne();
        }

        private void Initialize()
        {
            string[] targetPackageIds = {
                PackageName.FIRST_SCREEN_RES,
                PackageName.FIRST_SCREEN_RES_LITE
            };

            // Release happens inside the lock, so the constructor resumes only after this thread
            // owns autolock, and any reader that then locks waits for the loop below.
            lock (autolock)
            {
                semCreate.Release();
                // Packages are probed in array order, and each installed one maps to its package
                // root plus "/shared/res/".
                foreach (var pkg in targetPackageIds)
                {
                    // Any exception from the lookups or from Add is logged, and only that package
                    // is skipped; the map keeps whatever was found.
                    try
                    {
                        var appInfo = Tizen.Applications.ApplicationManager.GetInstalledApplication(pkg);
                        if (appInfo != null)
                        {
                            Logger.Debug("[Resource] " + pkg + " is installed. (SharedResourcePath: " + appInfo.SharedResourcePath + ")");
                            var packageInfo = PackageManager.GetPackage(pkg);
                            installed.Add(pkg, packageInfo.RootPath + "/shared/res/");
                        }
                        else
                        {
                            Logger.Debug("[Resource] " + pkg + " is NOT installed.");
                        }
                    }
                    catch (Exception e)
                    {
                        Logger.Debug("[Resource] " + pkg + " isn NOT installed. : " + e.Message);
                    }
                }
            }
        }

        public string GetResourcePkgPath()
        {
            using (new CheckTime("GetResourcePkgPath", "GetResourcePkgPath", "/home/abuild/rpmbuild/BUILD/com.quavilor.tv.daldatra-1.0.2/Common/src/DALDATRAResourceManager.cs", 96))
            {
                lock (autolock)
                {
                    String result = null;
                    try
                    {
                        // DB.PATH_DATA throws until DB.Initialize has run; that throw lands in the
                        // catch below, leaving result null and forcing the fallback.
                        var file = new FileInfo(DB.PATH_DATA + RES_PKG_FILENAME);
                        if (file.Exists)
                        {
                            using (var fs = file.Open(FileMode.Open))
                            using (var sr = new StreamReader(fs))
                            {
                                // Only the first line is used; an empty file gives null from
                                // ReadLine, the same as a missing file.
                                result = sr.ReadLine();
                            }
                        }
                    }
                    catch (Exception e)
                    {
                        Logger.Exception(e);
                    }

                    String path = null;
                    // Fallback for a missing or stale id. Example: the file names the full package
                    // but only the lite one is installed, so the lite entry is returned and its id
                    // overwrites the file, making the next call take the else branch.
                    if (result == null || !installed.ContainsKey(result))
                    {
                        Logger.Warning("Can't find resource pakcage '" + result + "'.");

                        if (installed.Count > 0)
                        {
                            var first = installed.First();
                            SaveResourcePkgName(first.Key);
                            result = first.Key;
                            path = first.Value;
                        }
                        else
                        {
                            // With no package installed there is no usable path, so callers get an
                            // exception instead of null.
                            throw new Exception("Can't find any installed DALDATRA Resource Package.");
                        }
                    }
                    else
                    {
                        path = installed[result];
                    }

                    return path;
                }
            }
        }

        public void SaveResourcePkgName(String packageName)
        {
            using (new CheckTime("Save ResourcePakcageName : " + packageName, "SaveResourcePkgName", "/home/abuild/rpmbuild/BUILD/com.quavilor.tv.daldatra-1.0.2/Common/src/DALDATRAResourceManager.cs", 153))
            {
                try
                {
                    var file = new FileInfo(DB.PATH_DATA + RES_PKG_FILENAME);
                    // Deleting first matters because OpenOrCreate does not truncate: writing a
                    // shorter id over a longer one would leave trailing bytes of the old id.
                    file.Delete();
                    using (var fs = file.Open(FileMode.OpenOrCreate))
                    using (var sw = new StreamWriter(fs))
                    {
                        sw.WriteLine(packageName);
                    }

                    // The shared copy is written only after the local file succeeds; any failure
                    // above is logged and stops both writes.
                    var packageInfo = Tizen.Applications.PackageManager.GetPackage(packageName);
                    SaveResourcePathToShare(packageInfo.RootPath + "/shared/res/");
                }
                catch (Exception e)
                {
                    Logger.Exception(e);
                }
            }
        }
        
        private void SaveResourcePathToShare(string resourcePath)
        {
            try
            {
                var destination = DN_SHARED_BASE + "/" + FN_DALDATRA_RESOURCE;
                if (!Directory.Exists(DN_SHARED_BASE))
                {
                    Logger.Info($"'{DN_SHARED_BASE}' is NOT exist. try to create.");
                    Directory.CreateDirectory(DN_SHARED_BASE);
                }

                // Removed for the same reason as in SaveResourcePkgName: OpenOrCreate keeps old
                // bytes past the new line.
                if (File.Exists(destination))
                {
                    Logger.Info($"delete previous file '{destination}'.");
                    File.Delete(destination);
                }

                Logger.Info($"write resource path " + resourcePath + $" to '{destination}'.");

                var file = new FileInfo(destination);
                using (var fs = file.Open(FileMode.OpenOrCreate))
                using (var sw = new StreamWriter(fs))
                {
                    sw.WriteLine(resourcePath);
                }

                Logger.Info($"write resource path DONE.");

            }
            catch (Exception e)
            {
                // Errors are logged and swallowed, so the caller cannot tell whether the shared
                // file was written.
                Logger.Exception(e);
            }
        }

        public static DALDATRAResourceManager GetInstance()
        {
            return Instance;
        }
    }
}
