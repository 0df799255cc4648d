/*
 * Registers the five Apps component classes, each with an agent that holds its Alloc method and
 * the value 2. It then loads the two resource assemblies from the shared library path and prepares
 * ResourceApps. GetComponents always returns true, and each failure is only logged. A flag makes
 * the assembly loading happen once per Factory instance.
 */
using System;
using System.Runtime.Loader;
using Tizen.TV.Service.CoBA.Core;
using Tizen.TV.Service.CoBA.Common;
using Tizen.Tv.App.CoBA.Components.Apps;

namespace Tizen.Tv.App.CoBA.Components
{
    /// <summary>
    /// Registers the Apps components with the version manager and loads the resource assemblies they
    /// use.
    /// </summary>
    public sealed class Factory : IComponentFactory
    {
        /// <summary>
        /// Set only after both assemblies load, so a failed load leaves it false and the next
        /// GetComponents call tries again.
        /// </summary>
        private bool flagLoadResource = false;

        public bool GetComponents(ref ComponentVersionManager cvm)
        {
            // A failed Add is only logged, so the rest still register.
            if (!cvm.Add(CompApps.CLASS_ID, new ComponentAgent(CompApps.Alloc, 2)))
            {
                FSLogger.Error("Add CompApps failed");
            }
            if (!cvm.Add(CompAppsRecentLayer.CLASS_ID, new ComponentAgent(CompAppsRecentLayer.Alloc, 2)))
            {
                FSLogger.Error("Add CompAppsRecentLayer failed");
            }
            if (!cvm.Add(CompAppsRecent.CLASS_ID, new ComponentAgent(CompAppsRecent.Alloc, 2)))
            {
                FSLogger.Error("Add CompAppsRecent failed");
            }
            if (!cvm.Add(CompAppsRecommendLayer.CLASS_ID, new ComponentAgent(CompAppsRecommendLayer.Alloc, 2)))
            {
                FSLogger.Error("Add CompAppsRecommendLayer failed");
            }
            if (!cvm.Add(CompAppsRecommend.CLASS_ID, new ComponentAgent(CompAppsRecommend.Alloc, 2)))
            {
                FSLogger.Error("Add CompAppsRecommend failed");
            }

            LoadResources();

            // True even if every Add failed.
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
                string path = Globals.SHARED_LIB_PATH;
                FSLogger.Debug("Load dll path : " + path);
                AssemblyLoadContext.Default.LoadFromAssemblyPath(path + Globals.RESOURCE_LOGIC_DLL);
                AssemblyLoadContext.Default.LoadFromAssemblyPath(path + Globals.TEXT_RESOURCE_DLL);
                // The flag is set before Prepare runs, so a Prepare that fails is not retried.
                flagLoadResource = true;

                // In a method of its own: it needs the types of the assemblies loaded above.
                LoadResource();
            }
            catch (Exception e)
            {
                FSLogger.Error(e);
            }
        }

        private void LoadResource()
        {
            try
            {
                // Its exception is caught here, so it never reaches the outer catch in
                // LoadResources.
                ResourceApps.Prepare();
            }
            catch (Exception e)
            {
                FSLogger.Error(e);
            }
        }
    }
}
