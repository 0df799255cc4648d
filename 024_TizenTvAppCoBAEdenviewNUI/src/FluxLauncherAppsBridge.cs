/*
 * Builds the tile views for a launcher and relays their focus changes to the launcher and each
 * tile's model. CreateViewForType picks a view class from the tile's type string. The focus
 * handlers look up the TileViewModel for the sending view through launcherView, then call the
 * view's focus method and fire the tile's own focus event. Senders that are not TileView are
 * ignored.
 */
using System;
using System.Collections.Generic;
using Tizen.NUI;
using Tizen.TV.Service.CoBA.Common;

namespace Tizen.Tv.App.CoBA.Edenview.NUI
{
    /// <summary>
    /// Bridge between ViewModel and FluxComponent. Do not allow to call framework API restricted FluxComponent.
    /// </summary>
    internal class FluxLauncherAppsBridge : FluxTileViewBridge
    {
        /// <summary>
        /// Used to stop the appear animation and to map a sending TileView back to its
        /// TileViewModel.
        /// </summary>
        private readonly LauncherView launcherView;

        public FluxLauncherAppsBridge(LauncherView launcherView, IReadOnlyList<IReadOnlyList<TileViewModel>> viewData) : base(viewData, null)
        {
            this.launcherView = launcherView;
        }

        protected override TileView CreateViewForType(string type)
        {
            FSLogger.Debug($"Create new tile (type : {type})");
            TileView component = null;

            switch (type)
            {
            // Both type strings share one view class.
            case "IconTitleLauncher":
            case "SourceLauncherIcon":
                component = new IconTitleLauncherView();
                break;
            case "ImageTitleLauncher":
                component = new ImageTitleLauncherView();
                break;
            case "SourceLauncherMovable":
                component = new LauncherMovableView();
                break;
            case "MultiTileView":
                component = new MultiLauncherView();
                break;
            case "WebAppLauncher":
            case "Content":
            // The default branch catches WebAppLauncher, Content and any unknown type, so
            // component is never null when TileType is set.
            default:
                component = new ContentItemView();
                break;
            }

            component.TileType = type;
            return component;
        }

        // Overridden without stopping the animation,
        // to keep camera-related animation in operating status.
        protected override void Tile_FocusLost(object sender, global::System.EventArgs e)
        {
            var tileView = sender as TileView;
            if (tileView == null)
            {
                return;
            }

            // Runs before the view-model lookup, so the appear animation stops even when the view
            // has no model.
            launcherView.StopAppearAni();

            if (launcherView.GetViewModelByComponent(tileView) is TileViewModel viewModel)
            {
                // Unfocus is always reported as not selected.
                var selected = false;

                FSLogger.Info($"type={tileView.TileType}, tile={viewModel.Tile?.ID}, selected=??");
                tileView.OnUnfocused(viewModel, selected);
                viewModel.Tile?.InvokeUnfocused();
            }
        }

        protected override void Tile_FocusGained(object sender, EventArgs e)
        {
            var tileView = sender as TileView;
            if (tileView == null)
            {
                return;
            }

            // When window control is off and the view controller is not shown, focus is ignored
            // and the tile is neither raised nor focused.
            if (!GUIDef.WINDOW_CONTROL_ENABLE && !Singleton.Resolve<ViewController>().IsShown())
            {
                FSLogger.Debug("hide state.");
                return;
            }

            // Raises the focused tile above its siblings before it is focused.
            tileView.RaiseToTop();
            if (launcherView.GetViewModelByComponent(tileView) is TileViewModel viewModel)
            {
                FSLogger.Info($"type={tileView.TileType}, tile={viewModel.Tile?.ID}");
                tileView.OnFocused(viewModel, TtsPlayer.Mode.Short, 0);
                viewModel.Tile?.InvokeFocused();
            }
        }
    }
}
