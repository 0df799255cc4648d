/*
 * Finds content provider plugins and registers their factories in cpvm. The parameterless
 * LoadDllContentProvider runs from the constructor and asks the application manager for installed
 * apps that carry the provider metadata. It passes each package to LoadExtDllContentProvider,
 * which checks the platform privilege and hands the package's shared resource folder to the path
 * overload. That overload loads matching assemblies by reflection and merges their factory
 * entries. When loading ends, the collected set is checked against the cached one.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using System.IO;
using Tizen.Applications;
using System.Reflection;
using Tizen.TV.Service.CoSS;
using Tizen.TV.Service.CoBA.Common;

namespace Tizen.TV.Service.ContentSharing.Provider
{
    internal partial class ContentProviderManager
    {
        public void LoadDllContentProvider()
        {
            lock (autolock)
            {
                // The cache is loaded before plugins are scanned so that its stored state can be
                // compared with cpvm once loading ends.
                contentProviderCache.Load();
                try
                {
                    /* COSS */
                    using (new CheckTime("[CoSS] Loading External Components"))
                    {
                        try
                        {
                            ApplicationInfoMetadataFilter filter = new ApplicationInfoMetadataFilter();
                            filter.Filter.Add(CONTENT_PROVIDER_METADATA_KEY, "true");
                            filter.Filter.Add(CONTENT_PROVIDER_METADATA_KEY_TMP, "true");
                            // The asynchronous query runs on the thread pool and is blocked on
                            // through Result, so all packages are processed before this method
                            // goes on.
                            var array = Task.Run(() => ApplicationManager.GetInstalledApplicationsAsync(filter)).Result;
                            foreach (ApplicationInfo app in array)
                            {
                                LoadExtDllContentProvider(app.PackageId);
                            }
                        }
                        catch (Exception e)
                        {
                            // A failed query is logged here and does not skip the version check
                            // below.
                            FSLogger.Error($"[CoSS] Exception: {e}");
                        }
                    }

                    // On an empty cache the current set is stored. When the cache differs, the new
                    // set is stored and an exception is thrown. The outer catch only logs that
                    // exception, so the manager keeps running with the newly loaded providers.
                    if (contentProviderCache.IsEmpty())
                    {
                        contentProviderCache.Set(cpvm);
                    }
                    else
                    {
                        if (contentProviderCache.CheckVersion(cpvm) == false)
                        {
                            contentProviderCache.Set(cpvm);
                            throw new Exception("[CoSS] ContentProvider version mismatch !!! Please restart CoSS");
                        }
                    }

                    FSLogger.Info("[CoSS] ------- END");
                }
                catch (Exception e)
                {
                    FSLogger.Exception(e);
                }
            }
        }

        public void LoadExtDllContentProvider(string packageId)
        {
            using (new CheckTime("[CoSS] LoadExtDllContentProvider - " + packageId))
            {
                try
                {
                    var package = PackageManager.GetPackage(packageId);
                    // A package without the platform privilege is refused and its privileges are
                    // logged. The exception is caught below, so one refused package does not stop
                    // the others from loading.
                    if (package == null || package.Privileges == null)
                    {
                        throw new Exception("[CoSS] [" + packageId + "] package is null or package.Privileges is null!!!");
                    }
                    else if (!Enumerable.Contains(package.Privileges, PLATFORM_PRIVILEGE_NAME))
                    {
                        foreach (var privilege in package.Privileges)
                        {
                            FSLogger.Info("[CoSS]   [" + privilege + "]");
                        }
                       
                        throw new Exception("[CoSS] [" + packageId + "] is not signed as Platform Level!!!");
                    }

                    // Plugin assemblies are searched for in the package's shared/res folder under
                    // its root path.
                    var path = package.RootPath + "/shared/res/";
                    LoadDllContentProvider(packageId, path);
                }
                catch (Exception e)
                {
                    FSLogger.Error($"[CoSS] Exception: {e}");
                }
            }
        }

        // @@ 반드시 autolock 으로 감싸줘야 한다.
        public void LoadDllContentProvider(string packageId, string path)
        {
            FSLogger.Info("[CoSS] DIRECTORY:" + Directory.GetCurrentDirectory() + "        " + path);
            // The wildcard pattern is matched against file names in that folder only. If the
            // folder is missing, GetFiles throws and the caller's catch logs it.
            string[] Dlls = Directory.GetFiles(path, CONTENT_PROVIDER_PLUGIN_DLL);
            foreach (string file in Dlls)
            {
                // Files ending in .ni.dll are skipped so that only the plain assembly of each
                // plugin is loaded.
                if (file.EndsWith(".ni.dll"))
                {
                    continue;
                }

                FSLogger.Info("[CoSS] Load [" + file + "]");
                Assembly assembly = Assembly.LoadFile(file);
                if (assembly == null)
                {
                    FSLogger.Info("[CoSS] Cannot find assembly info: [" + file + "]");
                    continue;
                }

                // Each plugin must expose this exact type with a parameterless constructor and a
                // GetContentProvider method that takes a version manager. Assemblies that lack
                // either are skipped.
                Type ti = assembly.GetType("Tizen.TV.Service.ContentSharing.ContentProvider.Factory");
                if (ti == null)
                {
                    FSLogger.Info("[CoSS] Tizen.TV.Service.ContentSharing.ContentProvider.Factory class does not exist");
                    continue;
                }

                object o = Activator.CreateInstance(ti);

                MethodInfo m = o.GetType().GetTypeInfo().GetMethod("GetContentProvider");
                if (m == null)
                {
                    FSLogger.Info("[CoSS] GetContentProvider method does not exist");
                    continue;
                }

                ContentProviderVersionManager aicpInfo = new ContentProviderVersionManager();
                // GetContentProvider fills the fresh version manager with the plugin's entries.
                // Each entry is then tagged with the package ID and added to the shared cpvm under
                // autolock.
                m.Invoke(o, new object[] { aicpInfo });

                lock (autolock)
                {
                    foreach (var element in aicpInfo.hashs)
                    {
                        element.Value.packageId = packageId;
                        cpvm.Add(element.Key, element.Value);
                    }
                }
            }
        }
    }
}
