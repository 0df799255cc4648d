using System;
using Tizen.NUI.BaseComponents;
using Tizen.NUI;
using Tizen.TV.Service.CoBA.Common;
using Tizen.Applications;

namespace Tizen.Tv.App.CoBA.Edenview.NUI
{
    internal class ContainerTileView : AcceleratorIndicatorView
    {
        /// <summary>
        /// The factory owns the child views. They are always handed back to DestroyView, never
        /// disposed here.
        /// </summary>
        private readonly TileViewFactory viewFactory;
        private View childView;

        public ContainerTileView(TileViewFactory viewFactory)
        {
            this.viewFactory = viewFactory;
        }

        public override void BindData(TileViewModel data)
        {
            base.BindData(data);

            // The ViewFactory will return a View which is identical to what the TileViewFactor should handle.
            // However, the ViewFactory might return the same View instance as in its cache.
            // In this case, we don't need to update/destroy the old View.
            View newView = viewFactory.CreateOrUpdateView(data.Tile, childView);
            // Runs after the factory call, which may have disposed or replaced the current
            // childView.
            CheckChildViewValidity();
            if (newView != childView)
            {
                // The old view is released only when the factory returned a different instance. A
                // cached view that is reused stays attached.
                DestroyChildView();
                childView = newView;

                // For certain tiles, the sizing does not come from the tile view, but the childView. Thus we need to make the
                // childView size 100%.
                childView.WidthResizePolicy = Tizen.NUI.ResizePolicyType.FillToParent;
                childView.HeightResizePolicy = Tizen.NUI.ResizePolicyType.FillToParent;

                Add(childView);
            }

            // Update the size of the containing TileView to match the correct size.
            Size2D = GetUnfocusedSize(viewFactory, data);
        }

        private void DestroyChildView()
        {
            CheckChildViewValidity();
            if (childView != null)
            {
                Remove(childView);
                // Removed from this tile before it is given back, so the factory never destroys a
                // view that still has a parent.
                viewFactory.DestroyView(childView);
                childView = null;
            }
        }

        public override void UnbindData()
        {
            base.UnbindData();
            DestroyChildView();
        }

        public override void DisposeItem()
        {
            DestroyChildView();
            base.DisposeItem();
        }

        public static Size2D GetUnfocusedSize(TileViewFactory tvf, TileViewModel data)
        {
            return tvf.GetUnfocusedSize(data.Tile);
        }

        public static Size2D GetFocusedSize(TileViewFactory tvf, TileViewModel data)
        {
            return tvf.GetFocusedSize(data.Tile);
        }
        public static Size2D GetSelectedSize(TileViewFactory tvf, TileViewModel data)
        {
            return tvf.GetSelectedSize(data.Tile);
        }

        public static bool CanCreate(TileViewFactory tvf, string type)
        {
            return !string.IsNullOrWhiteSpace(type) && tvf.CanCreate(type);
        }

        public override void OnFocused(TileViewModel tile, TtsPlayer.Mode ttsMode, int groupCount = 0, TileViewModel groupTile = null, string buttonText = null)
        {
            // buttonText is not passed on, so the base always gets its default.
            base.OnFocused(tile, ttsMode, groupCount, groupTile);
            CheckChildViewValidity();
            // childView can be null here (for example after UnbindData), and the factory receives
            // it as it is.
            viewFactory.OnFocused(childView);
        }

        public override void OnUnfocused(TileViewModel tile, bool selected = false)
        {
            base.OnUnfocused(tile, selected);
            CheckChildViewValidity();
            viewFactory.OnUnfocused(childView);
        }

        public override bool OnSelected(TileViewModel tile)
        {
            base.OnSelected(tile);
            CheckChildViewValidity();
            viewFactory.OnClicked(childView);
            return true;
        }

        /// <summary>
        /// Item1 is the selected width and Item2 is the focused width.
        /// </summary>
        public static Tuple<int, int> GetMenuWidth(TileViewFactory tvf, TileViewModel tile)
        {
            var size = GetSelectedSize(tvf, tile);
            var size2 = GetFocusedSize(tvf, tile);
            var selectedWidth = size.Width;
            var focusedWidth = size2.Width;
            return Tuple.Create(selectedWidth, focusedWidth);
        }

        private void CheckChildViewValidity()
        {
            // The reference is still set, but its native handle has already been disposed.
            if (childView == null && (object)childView != null)
            {
                throw new Exception("User should not dispose the childView manually at their side!");
            }
        }
    }
}
