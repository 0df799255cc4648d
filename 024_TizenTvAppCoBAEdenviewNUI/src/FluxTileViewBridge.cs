/*
 * Adapts TileViewModel data to TileView instances for the generic bind bridge. Binding is timed
 * under a label that carries the tile's ID, the item type key is the model's Type, and disposal is
 * handed to the view.
 */
using System;
using System.Collections.Generic;

namespace Tizen.Tv.App.CoBA.Edenview.NUI
{
    using Tizen.TV.Service.CoBA.Common;
    abstract class FluxTileViewBridge : FluxBindBridge<TileViewModel, TileView>
    {
        public FluxTileViewBridge(IReadOnlyList<IReadOnlyList<TileViewModel>> objects, IReadOnlyList<TileViewModel> groups = null)
            :base(objects, groups)
        {
        }

        protected override void BindData(TileView view, TileViewModel data)
        {
            using (new CheckTime("CT:BindData " + data.Tile?.ID))
            {
                // A null view throws instead of being skipped, and the view is made focusable only
                // after its data is bound.
                if (view != null)
                {
                    view.BindData(data);
                    view.Focusable = true;
                }
                else
                {
                    throw new Exception("Trying to update tile data in null view");
                }
            }
            
        }

        protected sealed override string GetItemType(TileViewModel data) => data.Type;

        internal override void DisposeItem(TileView view) => view.DisposeItem();
    }
}
