/*
 * Discovers extension assemblies in installed packages, registers the agents their factories
 * report, and checks the result against the cached version list. At startup, LoadDllExtension
 * queries installed applications that carry the extension metadata flag and passes each package id
 * to LoadExtDllExtension. That method requires the platform privilege before scanning the
 * package's shared resource folder. The path-based LoadDllExtension then loads each matching
 * assembly, invokes its Factory.GetExtensions and merges the agents into the shared evm. The
 * install/update handler repeats the package step under the same lock, and errors are logged
 * rather than thrown to callers.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.IO;
using System.Reflection;
using System.Threading.Tasks;

using Tizen.Applications;

using Tizen.TV.Service.CoBA.Common;
using Tizen.TV.Service.CoBA.BPI;
using Tizen.TV.Service.CoBA.BPI.Extension;

namespace Tizen.TV.Service.CoBA.Core.Extension
{
    public sealed partial class ExtensionManager : Singleton<ExtensionManager>
    {
        /// <summary>
        /// Load extension class from external assem
        /// </summary>
        internal void LoadDllExtension()
        {
            // Holds the same lock as Instance and the install handler, so lookups and late
            // installs can't interleave with the scan that fills evm.
            lock (this)
            {
                // Reads the cache written by a previous run before any agent is merged, so the
                // comparison below sees the old version list.
                extensionCache.Load();

                try
                {
                    using (new CheckTime("Loading External Components"))
                    {
                        try
                        {
                            var filter = new ApplicationInfoMetadataFilter();
                            filter.Filter.Add(EXTENSION_METADATA_KEY, "true");
                            // Blocks on the asynchronous query; a failure arrives as an exception
                            // caught below, which leaves evm with whatever loaded before it and
                            // still runs the cache comparison.
                            var apps = Task.Run(() => ApplicationManager.GetInstalledApplicationsAsync(filter)).Result;
                            foreach (var app in apps)
                            {
                                LoadExtDllExtension(app.PackageId);
                            }
                        }
                        catch (global::System.Exception e)
                        {
                            FSLogger.Error(string.Format("Exception: {0}", e));
                        }
                    }

                    // When the cache holds nothing, such as when its file is missing or
                    // unreadable, the current set is written without any comparison.
                    if (extensionCache.IsEmpty() == true)
                    {
                        extensionCache.Set(evm);
                    }
                    else
                    {
                        // On a mismatch the cache is rewritten to the current set before throwing,
                        // so the next startup compares against it; the throw is caught below and
                        // the loaded agents stay in evm.
                        if (extensionCache.CheckVersion(evm) == false)
                        {
                            extensionCache.Set(evm);
                            throw new Exception("Extension version mismatch !!! Please restart C#FS");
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

        internal void LoadExtDllExtension(string packageId)
        {
            using (new CheckTime("LoadExtDllExtension - " + packageId))
            {
                try
                {
                    Package pkg = PackageManager.GetPackage(packageId);
                    if (pkg == null || pkg.Privileges == null)
                    {
                        throw new Exception("[" + packageId + "] package is null or package.Privileges is null!!!");
                    }

                    // Only packages carrying the platform privilege are scanned; any other package
                    // has its privileges logged and is rejected through the catch below.
                    if (!new List<string>(pkg.Privileges).Contains(PLATFORM_PRIVILEGE_NAME))
                    {
                        foreach (var item in pkg.Privileges)
                        {
                            FSLogger.Debug("  [" + item + "]");
                        }
                        throw new Exception("[" + packageId + "] is not signed as Platform Level!!!");
                    }

                    // Assemblies are looked up only in the shared/res folder under the package's
                    // root path.
                    var path = pkg.RootPath + "/shared/res/";
                    LoadDllExtension(packageId, path);
                }
                catch (Exception e)
                {
                    FSLogger.Error(string.Format("Exception: {0}", e));
                }
            }
        }

        /// <summary>
        /// Load extension class from external assem
        /// </summary>
        internal void LoadDllExtension(string packageId, string path)
        {
            FSLogger.Debug("DIRECTORY:" + Directory.GetCurrentDirectory() + "        " + path);

            // The pattern matches any dll whose name starts with Extension. A missing folder, or a
            // failing load, factory or GetExtensions call, throws to LoadExtDllExtension, which
            // then stops this package's remaining files but keeps the agents already merged.
            string[] files = Directory.GetFiles(path, "Extension*.dll");
            foreach (string oneFile in files)
            {
                // Files ending in .ni.dll are skipped so each extension is loaded from its plain
                // assembly only.
                if (oneFile.EndsWith(".ni.dll"))
                {
                    continue;
                }

                var asmExt = Assembly.LoadFile(oneFile);
                if (asmExt == null)
                {
                    continue;
                }

                var type = asmExt.GetType("Tizen.TV.Service.CoBA.Extension.Factory");
                if (type == null)
                {
                    FSLogger.Debug("Tizen.TV.Service.CoBA.Extension.Factory class does not exist");
                    continue;
                }

                object obj = Activator.CreateInstance(type);
                MethodInfo method = obj.GetType().GetTypeInfo().GetMethod("GetExtensions");
                if (method == null)
                {
                    FSLogger.Debug("GetExtensions method does not exist");
                    continue;
                }

                // Each factory fills a fresh manager, so its agents can be stamped with the
                // package id before they are merged into the shared evm.
                ExtensionVersionManager evmLocal = new ExtensionVersionManager();
                method.Invoke(obj, new object[] { evmLocal });

                foreach (var data in evmLocal.hashs)
                {
                    data.Value.packageId = packageId;
                    // Add keeps the higher version per key: with A at version 2 registered, a
                    // later A at 3 replaces it, while A at 2 or 1 is rejected and the returned
                    // false is ignored.
                    evm.Add(data.Key, data.Value);
                }
            }
        }

        private void sm_CbProgessChanged(object sender, PackageManagerEventArgs e)
        {
            try
            {
                if (e.PackageType != PackageType.Tpk)
                {
                    FSLogger.Debug(string.Format("Non-TPK package : [{0}|{1}|{2}]", e.PackageType, e.PackageId, e.Progress));
                    return;
                }

                // Only completed TPK installs or updates are handled; progress events and other
                // package types return early.
                if (e.State == PackageEventState.Completed)
                {
                    FSLogger.Debug(e.PackageId + " installed");
                    // The package's application with the extension metadata is checked (else its
                    // first one), so an application id other than the package id is found too.
                    var appInfo = PackageManagerAgent.Application(e.PackageId, EXTENSION_METADATA_KEY);
                    if (appInfo == null)
                    {
                        FSLogger.Error("appInfo is null pkgID: [" + e.PackageId + "]");
                        return;
                    }

                    // Applications whose executable lies under /usr/apps are not loaded by this
                    // handler.
                    if (appInfo.ExecutablePath.StartsWith("/usr/apps"))
                    {
                        FSLogger.Debug("Invalid install path : [" + appInfo.ExecutablePath + "]");
                        return;
                    }

                    string supportExtension = "";
                    appInfo?.Metadata.TryGetValue(EXTENSION_METADATA_KEY, out supportExtension);
                    // The metadata value is compared case-insensitively, so TRUE or True also
                    // qualifies.
                    if (supportExtension?.ToLowerInvariant() == "true")
                    {
                        FSLogger.Debug("A New External Component has been installed : " + e.PackageId);
                        PackageManagerAgent.GetInstance().Remove(e.PackageId);
                        // This runs under the manager lock, like the startup scan.
                        lock (this)
                        {
                            // Unlike the startup scan, no cache comparison or write happens here,
                            // and a package already registered at the same version keeps its
                            // earlier agent.
                            LoadExtDllExtension(e.PackageId);
                        }
                    }
                }
            }
            catch (global::System.Exception eval)
            {
                FSLogger.Error(string.Format("Exception: {0}", eval));
            }
        }
    }
}
