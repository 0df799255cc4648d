/*
 * Registers the three DHCategory component types with the ComponentVersionManager, each mapped to
 * its static Alloc method, so the framework can create them by class ID.
 */
using System;
using System.Resources;
using Tizen.TV.Service.CoBA.Core;
using Tizen.TV.Service.CoBA.Common;
using Newtonsoft.Json;
using Tizen.Tv.App.CoBA.Components.DHCategory;

namespace Tizen.Tv.App.CoBA.Components
{
    public class Factory : IComponentFactory
    {
        bool flagLoadResource = false;

        public bool GetComponents(ref ComponentVersionManager cvm)
        {
            FSLogger.Debug("DHCategory GetComponents");

            // components
            cvm.Add(CompDHCategory.CLASS_ID, new ComponentAgent(new DelegateFork(CompDHCategory.Alloc), 1));
            cvm.Add(CompDHCategoryLayer.CLASS_ID, new ComponentAgent(new DelegateFork(CompDHCategoryLayer.Alloc), 1));
            cvm.Add(CompDHCategoryTile.CLASS_ID, new ComponentAgent(new DelegateFork(CompDHCategoryTile.Alloc), 1));

            return true;
        }

        /// <summary>
        /// Sets flagLoadResource on the first call so later calls return at once.
        /// </summary>
        private void LoadResources()
        {
            if (flagLoadResource)
                return;

            try
            {
                flagLoadResource = true;
            }
            catch (Exception e)
            {
                FSLogger.Error($"Exception: {e.Message}");
            }
        }
    }

}
