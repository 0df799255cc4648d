/*
 * Shows a preview layer with a single element whose UI JSON comes from the preview-layer resource.
 * Its cache returns the tile items that the item manager holds under this component's ID.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Tizen.TV.Service.CoBA.Core;
using Tizen.TV.Service.CoBA.BPI;
using Tizen.TV.Service.CoBA.Common;
using Tizen.TV.Service.CoBA.Core.Util;

namespace Tizen.Tv.App.CoBA.Components.Home
{
    public class CompHomeLayer : Component
    {

        public class HomeElementLayer : Element
        {
            public HomeElementLayer(Entity parent, string json = null) : base(parent, json ) { FSLogger.Debug("."); }
            public override void Update()
            {
                UIJson = ResourceHome.Data(ResourceHome.UIType.PreviewLayer, 0);
            }
        }

        public class HomeComponentLayerCache : ComponentCache
        {
            private string ID = null;
            public HomeComponentLayerCache(string ID)
            {
                this.ID = ID;
            }
            /// <summary>
            /// Loads the tiles stored under the ID given at construction. It returns true with
            /// their IDs, or false with null items when the list is null or empty or when loading
            /// throws.
            /// </summary>
            public override bool GetItems(out string[] items)
            {
                try
                {
                    List<string> itemList;
                    Singleton<ItemManager>.GetInstance().LoadItems(out itemList, ItemManager.ItemType.Tile, ID);
                    if (itemList == null || itemList.Count == 0)
                    {
                        FSLogger.Debug("List has no item");
                        items = null;
                        return false;
                    }
                    items = itemList.ToArray();
                    return true;
                }
                catch (Exception e)
                {
                    FSLogger.Debug("Exception : " + e);
                    items = null;
                    return false;
                }
            }
        }


        public static readonly string CLASS_ID = "s/home.layer";

        public CompHomeLayer(Component parent, string instanceId) : base(parent, CLASS_ID, instanceId)
        {
            FSLogger.Debug("CompHomeLayer Constructor");

            Elements = new Element[]
            {
                new HomeElementLayer(this)
            };

            CurrentElement = Elements[0];

            // Passing base.ID means each layer instance lists only the tiles stored under its own
            // ID.
            m_control = new ComponentControl(this, new HomeComponentLayerCache(base.ID));
        }

        public static Component Alloc( Component parent, string instanceId)
        {
            return new CompHomeLayer(parent, instanceId);
        }
    }
}
