/*
 * Builds and maintains the table of view plug-in factories keyed by class id. It first registers
 * three built-in plug-ins. It then scans installed applications whose metadata marks them as
 * view-plugin extensions and loads ViewPlugin assemblies from each package's shared resource
 * folder, merging what each assembly's Factory reports into the same table. After the scan, the
 * table is written to the persistent cache when the cache is empty or fails its version check.
 * Completed TPK install or update events re-run the per-package load and rewrite the cache, and
 * every table write takes vpLock, the lock readers use.
 */
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading.Tasks;
using Tizen.TV.Service.CoBA.BPI;
using Tizen.TV.Service.CoBA.Common;
using Tizen.Applications;

namespace Tizen.TV.Service.ViewPlugin
{
    public sealed partial class ViewPluginManager
    {
        /// <summary>
        /// An application counts as an extension only when it carries this metadata key with the
        /// value "true"; the same key drives both the startup filter and the install-event check.
        /// </summary>
        private static readonly string EXTENSION_METADATA_KEY = "http://developer.quavilor.com/tizen/metadata/support-view-plugin";
        /// <summary>
        /// A package must declare this privilege before any of its DLLs are loaded.
        /// </summary>
        private static readonly string PLATFORM_PRIVILEGE_NAME = "http://tizen.org/privilege/internal/default/platform";

        /// <summary>
        /// Runs once from the constructor's background task, before the package event handlers are
        /// attached.
        /// </summary>
        internal void LoadViewPluginDlls()
        {
            lock (this)
            {
                try
                {
                    // Built-in registration and cache load have their own try, so a failure there
                    // is logged and the external scan still runs.
                    m_AllocInstance();
                    vpCache.Load();
                }
                catch (Exception e)
                {
                    FSLogger.Exception(e);
                }

                // Should be first added, Can't use window event callback,
                try
                {
                    using (new CheckTime("Loading External ViewPlugin DLLs"))
                    {
                        try
                        {
                            /* This is not good way at all, However sync version of GetInstalledApplications() behaves in wrong way, raw data can not be checked... */
                            var filter = new ApplicationInfoMetadataFilter();
                            filter.Filter.Add(EXTENSION_METADATA_KEY, "true");
                            // The async query runs on a thread-pool task and is blocked on with
                            // Result, so the loop below starts only after the full list is known;
                            // a failing query lands in the inner catch and skips all external
                            // loading.
                            var appsInfo = Task.Run(() => ApplicationManager.GetInstalledApplicationsAsync(filter)).Result;

                            foreach (var appInfo in appsInfo)
                            {
                                // LoadExtViewPluginDlls catches its own exceptions, so one bad
                                // package does not stop the remaining ones.
                                LoadExtViewPluginDlls(appInfo.PackageId);
                            }
                        }
                        catch (Exception e)
                        {
                            FSLogger.Error($"Exception: {e}");
                        }
                    }

                    // Store to persistent cache
                    if (vpCache.IsEmpty())
                    {
                        vpCache.Set(vvm);
                    }
                    else
                    {
                        // A version mismatch rewrites the cache but does not reload the running
                        // table from it, which is why the log asks for a restart.
                        if (!vpCache.CheckVersion(vvm))
                        {
                            vpCache.Set(vvm);
                            FSLogger.Debug("Extension version mismatch !!! Please restart C#FS");
                        }
                    }

                    FSLogger.Debug("------- END");
                }
                catch (Exception e)
                {
                    FSLogger.Exception(e);
                }
            }
        }

        /// <summary>
        /// Allocation default ViewPlugins instance.
        /// </summary>
        private bool m_AllocInstance()
        {
            using (new CheckTime("m_AllocInstance"))
            {
                // Built-in plug-ins are registered with version 1 before any external library, so
                // they are always present even if the scan fails. The table is filled under vpLock,
                // the lock Instance and Verification read it under.
                lock (vpLock)
                {
                    vvm.Add(ViewPluginSimple.CLASS_ID, new ViewPluginAgent(ViewPluginSimple.Alloc, 1), ViewPluginSimple.DOXYGEN);
                    vvm.Add(ViewPluginImage.CLASS_ID, new ViewPluginAgent(ViewPluginImage.Alloc, 1), ViewPluginImage.DOXYGEN);
                    vvm.Add(ViewPluginLogicObject.CLASS_ID, new ViewPluginAgent(ViewPluginLogicObject.Alloc, 1), ViewPluginLogicObject.DOXYGEN);
                }
            }

            // The result is always true and LoadViewPluginDlls does not read it.
            return true;
        }

        /// <summary>
        /// Find installed extension packages with the view plugin metadata from Application info of PackageManager.
        /// Load Dll files
        /// </summary>
        internal void LoadExtViewPluginDlls(string packageId)
        {
            using (new CheckTime("LoadExtViewPluginDlls - " + packageId))
            {
                try
                {
                    // A missing package or privilege list throws into the local catch, which logs
                    // the error and returns, so the startup loop moves on to the next package.
                    Package package = PackageManager.GetPackage(packageId);
                    if (package == null || package.Privileges == null)
                    {
                        throw new Exception("[" + packageId + "] package is null or package.Privileges is null!!!");
                    }

                    /* Check PLATFORM_PRIVILEGE_NAME */
                    if (package.Privileges.Contains(PLATFORM_PRIVILEGE_NAME) == false)
                    {
                        // The declared privileges are logged one per line before the package is
                        // rejected.
                        foreach (var privilege in package.Privileges)
                        {
                            FSLogger.Debug("  [" + privilege + "]");
                        }

                        throw new Exception("[" + packageId + "] is not signed as Platform Level!!!");
                    }
                    else
                    {
                        // Load DLLs
                        var folderPath = package.RootPath + "/shared/res/";
                        // Plug-in DLLs are looked for only in the package root with "/shared/res/"
                        // appended.
                        LoadDll(packageId, folderPath);
                    }
                }
                catch (Exception e)
                {
                    FSLogger.Error($"Exception: {e}");
                }
            }
        }

        /// <summary>
        /// Each ViewPlugin*.dll must expose a type named Tizen.TV.Service.ViewPlugin.Factory with a
        /// parameterless constructor and a GetViewPlugin method taking one
        /// ViewPluginVersionManager. That method fills the manager, and its entries are copied into
        /// vvm. Exceptions are not caught here, so they reach the caller's catch.
        /// </summary>
        internal void LoadDll(string packageId, string path)
        {
            FSLogger.Debug("DIRECTORY:" + Directory.GetCurrentDirectory() + "        " + path);

            // GetFiles with only a pattern searches the top directory alone and throws if the
            // directory does not exist.
            var FilePath = Directory.GetFiles(path, "ViewPlugin*.dll");
            foreach (var ext in FilePath)
            {
                // Files ending in ".ni.dll" are skipped, so only the other ViewPlugin*.dll files
                // are loaded.
                if (ext.EndsWith(".ni.dll"))
                {
                    continue;
                }

                var loadAssemblyTarget = Assembly.LoadFile(ext);
                if (loadAssemblyTarget == null)
                {
                    continue;
                }

                var instanceType = loadAssemblyTarget.GetType("Tizen.TV.Service.ViewPlugin.Factory");
                if (instanceType == null)
                {
                    FSLogger.Debug("Tizen.TV.Service.ViewPlugin.Factory class does not exist");
                    continue;
                }

                var objecInstance = Activator.CreateInstance(instanceType);
                // The lookup is by name alone, so GetViewPlugin must not be overloaded or
                // reflection throws an ambiguous-match exception.
                var methodInfo = objecInstance.GetType().GetTypeInfo().GetMethod("GetViewPlugin");
                if (methodInfo == null)
                {
                    FSLogger.Debug("GetViewPlugin method does not exist");
                    continue;
                }

                // A fresh manager per assembly lets the factory code run outside vpLock; only the
                // finished entries are merged under the lock.
                var vVM = new ViewPluginVersionManager();

                methodInfo.Invoke(objecInstance, new object[] { vVM });
                // Merged under vpLock, the lock Instance and Verification read the table under.
                lock (vpLock)
                {
                    foreach (var vm in vVM.hashs)
                    {
                        // Each agent is stamped with the owning package id, and vvm.Add gets null
                        // as the third argument where built-ins pass their DOXYGEN value.
                        vm.Value.packageId = packageId;
                        vvm.Add(vm.Key, vm.Value, null);
                    }
                }
            }
        }

        /// <summary>
        /// Handles both install and update progress; only the Completed state of TPK packages leads
        /// to loading, and every other state is ignored.
        /// </summary>
        private void sm_CbProgessChanged(object sender, PackageManagerEventArgs e)
        {
            // Only for components installation/uninstallation
            if (e.PackageType != PackageType.Tpk)
            {
                FSLogger.Debug($"Non-TPK package : [{e.PackageType}|{e.PackageId}|{e.Progress}]");
                return;
            }

            if (e.State == PackageEventState.Completed)
            {
                FSLogger.Debug(e.PackageId + " installed");

                // Check app path, only for external apps
                ApplicationInfo appInfo = PackageManagerAgent.Application(e.PackageId, EXTENSION_METADATA_KEY);
                if (appInfo == null)
                {
                    FSLogger.Error("appInfo is null pkgID: [" + e.PackageId + "]");
                    return;
                }

                // Executables under /usr/apps are rejected, so this path loads only packages
                // installed elsewhere.
                if (appInfo.ExecutablePath.StartsWith("/usr/apps"))
                {
                    FSLogger.Debug("Invalid install path : [" + appInfo.ExecutablePath + "]");
                    return;
                }

                // Check Extension package
                try
                {
                    string hasExtension = "";
                    // When the key is missing, TryGetValue leaves hasExtension null and the ?.
                    // comparison below is false; the value is compared case-insensitively, so
                    // "TRUE" also passes.
                    appInfo.Metadata.TryGetValue(EXTENSION_METADATA_KEY, out hasExtension);
                    if (hasExtension?.ToLowerInvariant() == "true")
                    {
                        FSLogger.Debug("A New External Component has been installed : " + e.PackageId);
                        LoadExtViewPluginDlls(e.PackageId);

                        FSLogger.Debug("ViewPlugin Cache set");
                        // Unlike startup, the cache is rewritten here without a version check.
                        vpCache.Set(vvm);
                    }
                }
                catch (Exception er)
                {
                    FSLogger.Debug($"Exception : {er}");
                }
            }
        }
    }
}
