/*
 * Registers the Home and Home layer components with the component version manager. On the first
 * successful call, it then loads two resource assemblies from the package's shared resource folder
 * into the default load context and prepares Home resources. Registration failures and load errors
 * are only logged, so GetComponents returns true either way.
 */
using System;
using Tizen.TV.Service.CoBA.Core;
using Tizen.TV.Service.CoBA.Common;

using Tizen.Tv.App.CoBA.Components.Home;

using Tizen.TV.Service.CoBA.BPI;

using System.Runtime.Loader;


namespace Tizen.Tv.App.CoBA.Components
{
    public sealed class Factory:IComponentFactory
    {
        /// <summary>
        /// Set only after both assemblies load, so a failed load is retried on the next call while
        /// a completed one is not repeated.
        /// </summary>
        private bool flagLoadResource = false;

        public Factory() { }
        public bool GetComponents(ref ComponentVersionManager cvm)
        {
            if (!cvm.Add(CompHome.CLASS_ID, new ComponentAgent(CompHome.Alloc, 2)))
            {
                FSLogger.Error("Add CompHome failed");
            }
            if (!cvm.Add(CompHomeLayer.CLASS_ID, new ComponentAgent(CompHomeLayer.Alloc, 2)))
            {
                FSLogger.Error("Add CompHome failed");
            }

            // Runs after both registrations; its errors are caught inside it, so they never
            // prevent the true return below.
            LoadResources();

            return true;
        }

        private void LoadResources()
        {
            if (flagLoadResource)
            {
                FSLogger.Debug("Already loaded");
                return;
            }

            try
            {
                FSLogger.Debug("LoadResources");
                string path = Globals.SHARED_LIB_PATH;
                FSLogger.Debug("Load dll path : " + path);
                AssemblyLoadContext.Default.LoadFromAssemblyPath(path + Globals.RESOURCE_LOGIC_DLL);

                FSLogger.Debug("Load dll path : " + path);
                AssemblyLoadContext.Default.LoadFromAssemblyPath(path + Globals.TEXT_RESOURCE_DLL);

                // Set before Prepare runs, so a Prepare failure does not cause the assemblies to
                // be loaded again on a later call.
                flagLoadResource = true;
                FSLogger.Debug("resource load done");

                LoadResource();
            }
            catch (global::System.Exception ex)
            {
                FSLogger.Error("Exception: " + ex.Message);
            }
        }

        private void LoadResource()
        {
            try
            {
                ResourceHome.Prepare();
            }
            catch (global::System.Exception ex)
            {
                FSLogger.Error("Exception: " + ex.Message);
            }
        }
    }
}
