using Tizen.TV.Service.CoBA.BPI;

namespace Tizen.Tv.App.CoBA.Aodview.NUI
{
    internal partial class FSEdenModel
    {
        /// <summary>
        /// Fills the tile from its entity: the identity, a new version of its current element, the
        /// callbacks into the entity, and the images that the element still waits for.
        /// </summary>
        private void FillTile(Tile tile, Entity entity)
        {
            PreFillTile(tile, entity);
            if (tile == null || entity == null)
            {
                return;
            }

            Element element = entity.CurrentElement;
            tile.Version++;
            tile.CurrentElement = element == null ? null : new TileElement(element, PathHandler);
            tile.Selected = () => entity.OnSelected(element);
            tile.Show += entity.OnShow;
            tile.Hide += entity.OnHide;
            tile.Move = entity.OnMove;
            tile.Remove = entity.OnRemove;

            imageUpdateManager.RemoveTile(tile);
            imageUpdateManager.RegisterTileUrls(tile, tile.CurrentElement?.UnloadedUrls);
        }
    }
}
