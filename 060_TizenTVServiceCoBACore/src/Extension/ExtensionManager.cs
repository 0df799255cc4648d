/*
 * Owns the registry of extension agents and hands out extension instances by id. Construction
 * scans the installed packages first and then subscribes the install and update handlers, which
 * the finalizer unsubscribes. The registry, the cache comparison and the lookups share the
 * manager's lock.
 */
using System;
using System.Linq;

using Tizen.Applications;

using Tizen.TV.Service.CoBA.Common;
using Tizen.TV.Service.CoBA.BPI;
using Tizen.TV.Service.CoBA.BPI.Extension;

namespace Tizen.TV.Service.CoBA.Core.Extension
{
    public sealed partial class ExtensionManager : Singleton<ExtensionManager>
    {
        /// <summary>
        /// Filled by the package scans and read by Instance, both under lock(this).
        /// </summary>
        ExtensionVersionManager evm = new ExtensionVersionManager();

        private static readonly string EXTENSION_METADATA_KEY = "http://developer.quavilor.com/tizen/metadata/support-coba-extension";
        private static readonly string PLATFORM_PRIVILEGE_NAME = "http://tizen.org/privilege/internal/default/platform";

        ExtensionManagerCache extensionCache = new ExtensionManagerCache();
        /// <summary>
        /// Kept in a field so the finalizer removes the same delegate it added.
        /// </summary>
        EventHandler<PackageManagerEventArgs> packageEventHandler = null;

        private ExtensionManager()
        {
            // The scan runs before the handlers are attached, so evm already holds the installed
            // extensions when install events are first handled.
            LoadDllExtension();
            packageEventHandler = sm_CbProgessChanged;
            PackageManager.InstallProgressChanged += packageEventHandler;
            PackageManager.UpdateProgressChanged += packageEventHandler;
        }

        ~ExtensionManager()
        {
            PackageManager.InstallProgressChanged -= packageEventHandler;
            PackageManager.UpdateProgressChanged -= packageEventHandler;
            packageEventHandler = null;
        }

        /// <summary>
        /// Get the IViewExtension instance for extension Id.
        /// </summary>
        /// <param name="id">Extension id</param>
        /// <returns>IViewExtension instance</returns>
        public IViewExtension Instance(string id)
        {
            using (new CheckTime("Instance:" + id))
            {
                IViewExtension instance = null;
                try
                {
                    DelegateFork fork = null;
                    // Only the lookup is locked; the factory delegate runs outside the lock, so
                    // slow extension construction doesn't block other lookups or installs.
                    lock (this)
                    {
                        if (evm.hashs.ContainsKey(id) == false)
                        {
                            FSLogger.Debug("Can't find the key Extention class:" + id + ", CNT:" + evm.hashs.Count);
                            return null;
                        }

                        fork = evm.Data(id);
                        if (fork == null)
                        {
                            FSLogger.Debug("Can't find the key Component class ");
                            return null;
                        }
                    }
                    // The method returns null for an unknown id, for an agent without a delegate,
                    // or for a delegate that throws, which is logged.
                    instance = fork(id);
                }
                catch (Exception e)
                {
                    FSLogger.Exception(e);
                }

                return instance;
            }
        }

    }
}
