/*
 * Declares a tile view that adds nothing to TileView and is built with no preset name.
 */
using Newtonsoft.Json.Linq;
using Tizen.NUI;
using Tizen.NUI.BaseComponents;
using Tizen.TV.FLUX;
using Tizen.TV.Service.CoBA.Common;
using Tizen.TV.Service.ViewPlugin;

namespace Tizen.Tv.App.CoBA.Edenview.NUI
{
    internal class ContentTileWrapper : TileView
    {
        public ContentTileWrapper() : base()
        {
        }
    }
}
