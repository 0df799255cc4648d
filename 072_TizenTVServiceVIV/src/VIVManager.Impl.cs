/*
 * Fills the shared class-id registry vvm with view plugin factories and keeps the on-disk version
 * cache in step with it. LoadVIVDlls registers the two built-in classes and reads the cache. It
 * then finds each installed application whose extension metadata is "true" and passes its package
 * to LoadExtVIVDlls. LoadExtVIVDlls accepts only packages that hold the platform privilege and
 * hands their shared/res folder to LoadDll. LoadDll loads each VIV*.dll there, calls its
 * Factory.GetVIV to fill a fresh manager, and merges the result into vvm under lock(this). When
 * sm_CbProgessChanged sees a completed install or update of such a package, it loads that package
 * and rewrites the cache from vvm.
 */
using System;
using System.Collections.Generic;

using System.Reflection;
using System.Linq;
using System.IO;
using System.Threading.Tasks;
using Tizen.Applications;
using Tizen.TV.Service.CoBA.Common;

namespace Tizen.TV.Service.VIV
{
    public partial class VIVManager : CoBA.Common.Singleton<VIVManager>
    {

        internal void LoadVIVDlls()
        {
            // The whole load runs under lock(this), the same monitor that Instance takes, so
            // lookups wait until built-in and external classes are registered. The lock(this) in
            // LoadDll re-enters it on this thread.
            lock(this)
            {
                //1. LoadInterneal Components - VIVSimple..Image...
                try
                {
                    // Built-ins go in before any external DLL, so an external class with the same
                    // id replaces one only when its version is higher than 1.
                    m_AllocInstance();
                    // The cache is loaded before external classes are added, so it still holds the
                    // previous run's contents when it is compared below.
                    vivCache.Load();
                }
                catch (Exception e)
                {
                    // A failure here is logged, and external loading still goes ahead.
                    FSLogger.Exception(e);
                }
                //2. Load External Components
                try
                {
                    using (new CoBA.Common.CheckTime("Loading External VIV DLLs"))
                    {
                        try
                        {
                            var appFilter = new ApplicationInfoMetadataFilter();
                            // Matches installed applications whose metadata holds the extension
                            // key with the value "true".
                            appFilter.Filter.Add(EXTENSION_METADATA_KEY, "true");

                            // The async query runs on a thread-pool task, and Result blocks on it
                            // while lock(this) is held. A failure surfaces as an
                            // AggregateException, which is caught and logged below.
                            var internalTask = Task.Run(() => { return ApplicationManager.GetInstalledApplicationsAsync(appFilter); });

                            IEnumerable<ApplicationInfo> appList = internalTask.Result;

                            foreach (ApplicationInfo app in appList)
                            {
                                // Each package is handled on its own; a failure inside
                                // LoadExtVIVDlls is logged there and the loop continues.
                                LoadExtVIVDlls(app.PackageId);
                            }
                        }
                        catch (Exception e)
                        {
                            FSLogger.Error(string.Format("Exception: {0}", e));
                        }
                    }
                    // An empty cache, from a first run or an unreadable file, is simply filled
                    // from the registry.
                    if (vivCache.IsEmpty())
                    {
                        vivCache.Set(vvm);
                    }
                    else
                    {
                        // CheckVersion fails when any registered class is missing from the cache
                        // or has another version. The cache is then overwritten with the current
                        // set, and the mismatch is logged.
                        if (vivCache.CheckVersion(vvm) == false)
                        {
                            vivCache.Set(vvm);
                            FSLogger.Error("Extension version mismatch !!! Please restart C#FS");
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
        /// Registers the built-in classes at version 1 with no package id. It always returns true,
        /// and LoadVIVDlls ignores the result.
        /// </summary>
        private bool m_AllocInstance()
        {
            using( new CoBA.Common.CheckTime("m_AllocInstance") )
            {
                vvm.Add(VIVSimple.CLASS_ID, new VIVAgent(new DelegateFork(VIVSimple.Alloc), 1));
                vvm.Add(VIVImage.CLASS_ID, new VIVAgent(new DelegateFork(VIVImage.Alloc), 1));
            }
            return true;
        }


        /// <summary>
        /// Refuses a package that cannot be read or does not list the platform privilege, then
        /// loads DLLs from its shared/res folder. Every exception, including those thrown by
        /// LoadDll, is logged here and not rethrown.
        /// </summary>
        internal void LoadExtVIVDlls(string packageId)
        {
            using( new CoBA.Common.CheckTime("LoadExtVIVDlls - " + packageId ) )
            {
                try
                {
                    Package package = PackageManager.GetPackage(packageId);

                    if (package == null || package.Privileges == null)
                    {
                        throw new Exception("[" + packageId + "] package is null or package.Privileges is null!!!");
                    }
                    //Check the signed level of the VA
                    if (!Enumerable.Contains<string>(package.Privileges, PLATFORM_PRIVILEGE_NAME))
                    {
                        // The privileges the package actually holds are logged to show why it was
                        // refused.
                        foreach (string p in package.Privileges)
                        {
                            FSLogger.Debug("  [" + p + "]");
                        }
                        throw new Exception("[" + packageId + "] is not signed as Platform Level!!!");
                    }

                    // Path example: a RootPath of R gives R/shared/res/.
                    string dllPath = package.RootPath + "/shared/res/";
                    LoadDll(packageId, dllPath);

                }
                catch (Exception e)
                {
                    FSLogger.Error(string.Format("Exception: {0}", e));
                }
            }
        }

        internal void LoadDll(string packageId, string path)
        {
            FSLogger.Debug("DIRECTORY:" + global::System.IO.Directory.GetCurrentDirectory() + "        " + path);
            // Only files matching VIV*.dll directly in that folder are scanned. Directory.GetFiles
            // throws if the folder is missing, which ends this call.
            string[] paths = Directory.GetFiles(path, "VIV*.dll");
            foreach (string binDllPath in paths)
            {
                // Files ending in ".ni.dll" are skipped and never loaded.
                if (binDllPath.EndsWith(".ni.dll"))
                {
                    continue;
                }
                // A file that fails to load throws, which stops the scan of the package's
                // remaining files.
                Assembly DLL =  Assembly.LoadFile(binDllPath);
                if (DLL == null)
                {
                    continue;
                }

                // Each DLL must expose a type with exactly this full name. CreateInstance needs a
                // public parameterless constructor, and GetMethod finds a public GetVIV by name.
                Type factoryType = DLL.GetType("Tizen.TV.Service.VIV.Factory");
                if (factoryType == null)
                {
                    FSLogger.Debug("Tizen.TV.Service.VIV.Factory class does not exist");
                    continue;
                }
                object instance = Activator.CreateInstance(factoryType);

                MethodInfo method = instance.GetType().GetTypeInfo().GetMethod("GetVIV");
                if (method == null)
                {
                    FSLogger.Debug("GetVIV method does not exist");
                    continue;
                }
                
                // This local manager shadows the field, so the factory fills a fresh, empty set
                // instead of the shared registry.
                VIVVersionManager vvm = new VIVVersionManager();
                // The factory is expected to add its classes to vvm during this call; its return
                // value is not read.
                method.Invoke(instance, new object[] { vvm }); //Call it 
                lock (this)
                {
                    // Each agent is stamped with the package id before merging, so the cache
                    // records which package provided it. The merge uses VIVVersionManager.Add, so
                    // an existing class is replaced only by a strictly higher version: version 2
                    // replaces 1, but a second version 1 is dropped.
                    foreach (KeyValuePair<string, VIVAgent> item in vvm.hashs)
                    {
                        item.Value.packageId = packageId;
                        // This merge is done under lock(this), the same lock Instance holds while
                        // it reads the registry.
                        this.vvm.Add(item.Key, item.Value);
                    }
                }
            }
        }

       //Extension을 설치하는 경우 이벤트를 받아오는 부분 C#SMLaunch의 SIGUSR1 callback 처럼, 
        private void sm_CbProgessChanged(object sender, PackageManagerEventArgs e)
        {
            try
            {
                // Only TPK packages are considered; other types are just logged.
                if (e.PackageType != PackageType.Tpk)
                {
                    FSLogger.Debug(string.Format("Non-TPK package : [{0}|{1}|{2}]", e.PackageType, e.PackageId, e.Progress));
                    return;
                }

                FSLogger.Debug(String.Format("package : [{0}|{1}|{2}|{3}]", e.PackageType, e.PackageId, e.Progress, e.State));
                // Install and update progress both arrive here, and work is done only at the
                // Completed state.
                if (e.State ==  PackageEventState.Completed)
                {
                     FSLogger.Debug(e.PackageId + " installed");

                    // The package's application with the plug-in metadata is checked (else its
                    // first one), so an application id other than the package id is found too.
                    ApplicationInfo appInfo = PackageManagerAgent.Application(e.PackageId, EXTENSION_METADATA_KEY);
                    // No loading is attempted when no application is found for the package.
                    if (appInfo == null)
                    {
                        FSLogger.Error("appInfo is null pkgID: [" + e.PackageId + "]");
                        return;
                    }
                    // Packages whose executable path begins with /usr/apps are not loaded from
                    // this event.
                    if (appInfo.ExecutablePath.StartsWith("/usr/apps"))
                    {
                        FSLogger.Debug("Invalid install path : [" + appInfo.ExecutablePath + "]");
                        return;
                    }

                    string value = "";
                    // TryGetValue leaves value null when the key is absent, which the null check
                    // covers. The comparison is case-insensitive, so "TRUE" also qualifies.
                    appInfo.Metadata.TryGetValue(EXTENSION_METADATA_KEY, out value);
                    if (value != null && value.ToLowerInvariant() == "true")
                    {
                        FSLogger.Debug("A New External Component has been installed : " + e.PackageId);

                        // This runs without the outer lock(this) of LoadVIVDlls; LoadDll takes the
                        // lock only for the merge.
                        LoadExtVIVDlls(e.PackageId);
                        FSLogger.Debug("VIV Cache set");
                        // The cache is rewritten from the whole registry, not only the new
                        // package, with no version comparison.
                        vivCache.Set(vvm);
                    }
                }
            }
            catch (Exception exp)
            {
                // Exceptions are logged, so the package event callback does not throw.
                FSLogger.Error(string.Format("Exception: {0}", exp));
            }
        }

    }
}
