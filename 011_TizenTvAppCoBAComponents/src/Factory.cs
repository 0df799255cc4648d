/*
 * Registers the Favorite and Search components with a ComponentVersionManager, then loads the
 * search resource assemblies and prepares ResourceSearch once per Factory instance. GetComponents
 * wraps each component's Alloc method in a DelegateFork inside a ComponentAgent and adds it under
 * its CLASS_ID. A failed add is only logged, so the remaining components are still registered and
 * the method returns true in every case. LoadResources runs after all registrations, and any
 * exception from loading or preparing resources is caught and logged rather than passed to the
 * caller.
 */
using System;
using System.Runtime.Loader;
using Tizen.TV.Service.CoBA.Common;
using Tizen.TV.Service.CoBA.Core;
using Tizen.Tv.App.CoBA.Components.Favorite;
using Tizen.Tv.App.CoBA.Components.Search;

namespace Tizen.Tv.App.CoBA.Components
{
    public sealed class Factory: IComponentFactory
    {
        /// <summary>
        /// Set only after both assemblies load, so a failure on either load leaves it false and the
        /// next GetComponents call tries both loads again.
        /// </summary>
        private bool flagLoadResource = false;

        public Factory() { }

        public bool GetComponents(ref ComponentVersionManager cvm)
        {
            if (!cvm.Add(CompFavoriteLayer.CLASS_ID, new ComponentAgent(new DelegateFork(CompFavoriteLayer.Alloc), 2)))
                FSLogger.Error("Add Favorite.CompFavoriteLayer failed");

            if (!cvm.Add(CompFavorite.CLASS_ID, new ComponentAgent(new DelegateFork(CompFavorite.Alloc), 2)))
                FSLogger.Error("Add Favorite.CompFavorite failed");

            if (!cvm.Add(CompSearch.CLASS_ID, new ComponentAgent(new DelegateFork(CompSearch.Alloc), 2)))
                FSLogger.Error("Add Search.CompSearch failed");

            if (!cvm.Add(CompSearchLayer.CLASS_ID, new ComponentAgent(new DelegateFork(CompSearchLayer.Alloc), 2)))
                FSLogger.Error("Add Search.CompSearchLayer failed");

            if (!cvm.Add(CompSearchRecent.CLASS_ID, new ComponentAgent(new DelegateFork(CompSearchRecent.Alloc), 2)))
                FSLogger.Error("Add Search.CompSearchRecent failed");

            if (!cvm.Add(CompSearchEmpty.CLASS_ID, new ComponentAgent(new DelegateFork(CompSearchEmpty.Alloc), 2)))
                FSLogger.Error("Add Search.CompSearchEmpty failed");

            LoadResources();

            return true;
        }

        private void LoadResources()
        {
            if (flagLoadResource)
            {
                FSLogger.Debug("Already loaded");
            }
            else
            {
                try
                {
                    FSLogger.Debug("LoadResources");
                    // SHARED_LIB_PATH ends in a slash, so plain concatenation with each file name
                    // forms the full assembly path.
                    string resourceFolder = Globals.SHARED_LIB_PATH;
                    FSLogger.Debug("Load dll path : " + resourceFolder);
                    AssemblyLoadContext.Default.LoadFromAssemblyPath(resourceFolder + Globals.RESOURCE_LOGIC_DLL);
                    FSLogger.Debug("Load dll path : " + resourceFolder);
                    AssemblyLoadContext.Default.LoadFromAssemblyPath(resourceFolder + Globals.TEXT_RESOURCE_DLL);
                    // The flag is set before Prepare runs, so a failure in Prepare does not cause
                    // the assemblies to be loaded a second time.
                    flagLoadResource = true;
                    FSLogger.Debug("resource load done");
                    LoadResource();
                }
                catch (Exception e)
                {
                    FSLogger.Error("Exception: " + e.Message);
                }
            }
        }

        /// <summary>
        /// A separate try block keeps a Prepare exception from being reported as a load failure; it
        /// is logged here and never reaches LoadResources.
        /// </summary>
        private void LoadResource()
        {
            try
            {
                ResourceSearch.Prepare();
            }
            catch (Exception e)
            {
                FSLogger.Error("Exception: " + e.Message);
            }
        }
    }
}
