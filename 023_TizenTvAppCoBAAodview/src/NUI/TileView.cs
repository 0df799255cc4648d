using Tizen.NUI;
using Tizen.NUI.BaseComponents;
using Tizen.TV.NUI;

namespace Tizen.Tv.App.CoBA.Aodview.NUI
{
    /// <summary>
    /// The view of one item of the launcher and accelerator lists. The portrait screen draws its
    /// tiles elsewhere (Category, Preview, FullViewAnimator), so the lists hold views of one pixel
    /// that only carry the focus.
    /// </summary>
    internal class TileView : View
    {
        /// <summary>
        /// The bridge's item type, which it uses to pool the view again.
        /// </summary>
        public object TileType { get; set; }

        public void BindData(TileViewModel data)
        {
        }

        public void UnbindData()
        {
        }

        public void OnFocused(TileViewModel data)
        {
        }

        public void OnUnfocused(TileViewModel data, bool selected)
        {
        }

        public void AttachToBridge(LinearBridge bridge)
        {
        }

        internal View GetRemindView() => this;

        public void DisposeItem()
        {
            Dispose();
        }
    }

    internal class DummyView : TileView
    {
        public static Size2D GetUnfocusedSize() => new Size2D(1, 1);

        public static Size2D GetFocusedSize() => new Size2D(1, 1);

        public static Size2D GetSelectedSize() => new Size2D(1, 1);
    }
}
