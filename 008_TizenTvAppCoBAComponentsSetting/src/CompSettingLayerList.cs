/*
 * Supplies the settings layer's child IDs: each GetItems call asks LayerListFactory for the
 * creator that fits the device and region and returns that creator's IDs as an array.
 */
using System.Collections.Generic;
using System.Linq;
using Tizen.TV.Service.CoBA.Core;

namespace Tizen.Tv.App.CoBA.Components.Setting
{
    public sealed class CompSettingLayerList : ComponentCache
    {
        public CompSettingLayerList()
        {
        }

        /// <summary>
        /// A new factory and creator are made per call, so system properties and config values are
        /// read again every time. Returns false with items null when there is no creator, the list
        /// is null or the list is empty; otherwise true with the IDs in creator order.
        /// </summary>
        public override bool GetItems(out string[] items)
        {
            LayerListFactory layerListFactory = new LayerListFactory();
            LayerListCreator creator = layerListFactory.LayerListCreatorInstance();
            if (creator == null)
            {
                items = null;
                return false;
            }

            List<string> componentList = creator.ComponentList();

            if (componentList == null)
            {
                items = null;
                return false;
            }

            if (componentList.Count <= 0)
            {
                items = null;
                return false;
            }

            items = componentList.ToArray();

            return true;
        }
    }
}
