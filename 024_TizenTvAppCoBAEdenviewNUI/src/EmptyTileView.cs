/*
 * A placeholder tile with no content that passes null to TileView. Its static size getters hide
 * TileView's with `new` and report 1 by 250 for every state.
 */
using Tizen.NUI;
using Tizen.NUI.BaseComponents;
using Tizen.TV.FLUX.Component;

namespace Tizen.Tv.App.CoBA.Edenview.NUI
{
    internal class EmptyTileView : TileView
    {
        public new static Size2D GetUnfocusedSize()
        {
            return new Size2D(1, 250);
        }

        public new static Size2D GetFocusedSize()
        {
            return new Size2D(1, 250);
        }

        public new static Size2D GetSelectedSize()
        {
            return new Size2D(1, 250);
        }
        public EmptyTileView() : base(null)
        {
        }
    }
}
