/*
 * Registers the LiveTV components with the ComponentVersionManager, each by class ID and Alloc
 * method. These are the top-level component, function layers, channel layers, functions, preview
 * channels and the default channel. After registration it loads two resource assemblies from the
 * shared library path into the default AssemblyLoadContext and prepares ResourceLiveTV. Load
 * failures are logged and never change the true result of GetComponents.
 */
using System;
using Tizen.TV.Service.CoBA.Common;
using Tizen.TV.Service.CoBA.Core;
using Tizen.Tv.App.CoBA.Components.LiveTV;
using System.Runtime.Loader;

namespace Tizen.Tv.App.CoBA.Components
{
    public class Factory : IComponentFactory
    {
        public bool GetComponents(ref ComponentVersionManager cvm)
        {
            FSLogger.Debug("LiveTV Ver2");

            // component
            cvm.Add(CompLiveTV.CLASS_ID, new ComponentAgent(CompLiveTV.Alloc, 2));

            // layers
            cvm.Add(CompFuncLayerTvApp.CLASS_ID, new ComponentAgent(CompFuncLayerTvApp.Alloc, 2));
            cvm.Add(CompFuncLayerTvKey.CLASS_ID, new ComponentAgent(CompFuncLayerTvKey.Alloc, 2));
            cvm.Add(CompFuncLayerMbr.CLASS_ID, new ComponentAgent(CompFuncLayerMbr.Alloc, 2));
            cvm.Add(CompFuncLayerHttp.CLASS_ID, new ComponentAgent(CompFuncLayerHttp.Alloc, 2));
            cvm.Add(CompFuncLayerRvu.CLASS_ID, new ComponentAgent(CompFuncLayerRvu.Alloc, 2));
            cvm.Add(CompFuncLayerDataService.CLASS_ID, new ComponentAgent(CompFuncLayerDataService.Alloc, 2));
            cvm.Add(CompChLayerPDBLiveTV.CLASS_ID, new ComponentAgent(CompChLayerPDBLiveTV.Alloc, 2));
            cvm.Add(CompChLayerPDBTVPlus.CLASS_ID, new ComponentAgent(CompChLayerPDBTVPlus.Alloc, 2));
            cvm.Add(CompChLayerContextAware.CLASS_ID, new ComponentAgent(CompChLayerContextAware.Alloc, 2));

            // functions
            cvm.Add(CompFunctionTvApp.CLASS_ID, new ComponentAgent(CompFunctionTvApp.Alloc, 2));
            cvm.Add(CompFunctionTvKey.CLASS_ID, new ComponentAgent(CompFunctionTvKey.Alloc, 2));
            cvm.Add(CompFunctionMbr.CLASS_ID, new ComponentAgent(CompFunctionMbr.Alloc, 2));
            cvm.Add(CompFunctionHttp.CLASS_ID, new ComponentAgent(CompFunctionHttp.Alloc, 2));
            cvm.Add(CompFunctionRvu.CLASS_ID, new ComponentAgent(CompFunctionRvu.Alloc, 2));
            cvm.Add(CompFunctionWebApp.CLASS_ID, new ComponentAgent(CompFunctionWebApp.Alloc, 2));

            // preview_ch
            cvm.Add(CompPreviewChLiveTV.CLASS_ID, new ComponentAgent(CompPreviewChLiveTV.Alloc, 2));
            cvm.Add(CompPreviewChTVPlus.CLASS_ID, new ComponentAgent(CompPreviewChTVPlus.Alloc, 2));

            // channels
            cvm.Add(CompDefaultCh.CLASS_ID, new ComponentAgent(CompDefaultCh.Alloc, 2));

            // Resource loading runs after every registration, so a load exception cannot stop any
            // component from being registered.
            LoadResources();

            return true;
        }

        /// <summary>
        /// Set only after both assemblies load, so a failed load leaves it false and the next
        /// GetComponents call tries again. Once it is set, later calls skip both loading and
        /// ResourceLiveTV.Prepare.
        /// </summary>
        bool flagLoadResource = false;

        void LoadResources()
        {
            if (flagLoadResource)
            {
                FSLogger.Debug("Already loaded");
                return;
            }

            try
            {
                FSLogger.Debug("LoadResources");

                string sharedLibraryPath = Globals.SHARED_LIB_PATH;
                FSLogger.Debug("Load dll path : " + sharedLibraryPath);
                // Paths are joined by plain concatenation, so any separator must already be in one
                // of the two values; LoadFromAssemblyPath needs an absolute path.
                AssemblyLoadContext.Default.LoadFromAssemblyPath(sharedLibraryPath + Globals.RESOURCE_LOGIC_DLL);

                FSLogger.Debug("Load dll path : " + sharedLibraryPath);
                AssemblyLoadContext.Default.LoadFromAssemblyPath(sharedLibraryPath + Globals.TEXT_RESOURCE_DLL);

                flagLoadResource = true;

                FSLogger.Debug("resource load done");
                // Prepare has its own catch, so its failure is logged without clearing the flag
                // and is not retried by later calls.
                LoadResource();
            } catch ( Exception e)
            {
                FSLogger.Error("Exception: " + e.Message);
            }
        }

        void LoadResource()
        {
            try
            {
                ResourceLiveTV.Prepare();

            } catch (Exception e)
            {
                FSLogger.Error("Exception: " + e.Message);
            }
        }
    }
}
