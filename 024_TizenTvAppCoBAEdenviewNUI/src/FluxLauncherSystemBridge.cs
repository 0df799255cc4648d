/*
 * Creates the tile views of the launcher's system row and handles their focus changes.
 * CreateViewForType picks a view class from the tile type string. The focus handlers look up each
 * sending view's view model through the launcher view, then notify both the view and the model's
 * tile. Group 0's first-focus flag, kept through the base class, decides how a focus is read: the
 * first one reads its position with the row's item count, and later ones play the short form.
 */
using System.Collections.Generic;
using Tizen.TV.Service.CoBA.Common;

namespace Tizen.Tv.App.CoBA.Edenview.NUI
{
    /// <summary>
    /// Bridge between the launcher's system row and its FLUX list: the home and ambient tiles, the
    /// tile that holds the composed system items, and a system view for every other tile.
    /// </summary>
    internal class FluxLauncherSystemBridge : FluxTileViewBridge
    {
        /// <summary>
        /// Used only to map a sending tile view back to its view model, in both focus handlers.
        /// </summary>
        private readonly LauncherView launcherView;

        /// <summary>Setting this to true makes the next focus on the row read its position again.</summary>
        internal bool FirstFocus
        {
            get { return firstFocus; }
            set
            {
                firstFocus = value;
                if (value)
                {
                    ResetFirstFocusOnGroup();
                }
            }
        }
        /// <summary>
        /// Starts true. Only a true value reaches ResetFirstFocusOnGroup; a false one is just
        /// stored.
        /// </summary>
        private bool firstFocus = true;

        public FluxLauncherSystemBridge(LauncherView launcherView, IReadOnlyList<IReadOnlyList<TileViewModel>> viewData) : base(viewData, null)
        {
            this.launcherView = launcherView;
        }

        protected override TileView CreateViewForType(string type)
        {
            FSLogger.Debug($"Create new system tile (type : {type})");
            TileView component = null;

            switch (type)
            {
            case CompositeTileViewModel.CompositeTileType:
                component = new FluxCompositeView(this);
                break;
            case "Home":
                component = new FluxHomeView(this);
                break;
            case "Ambient":
                component = new FluxAmbientView(this);
                break;
            // Any unlisted type, a null one included, gets a plain FluxSystemView, so component is
            // never null below.
            default:
                component = new FluxSystemView();
                break;
            }

            component.TileType = type;
            return component;
        }

        protected override void Tile_FocusLost(object sender, global::System.EventArgs e)
        {
            var tileView = sender as TileView;
            if (tileView == null)
            {
                return;
            }

            if (launcherView.GetViewModelByComponent(tileView) is TileViewModel viewModel)
            {
                tileView.OnUnfocused(viewModel);
                viewModel.Tile?.InvokeUnfocused();
            }
        }

        protected override void Tile_FocusGained(object sender, global::System.EventArgs e)
        {
            var tileView = sender as TileView;
            if (tileView == null)
            {
                return;
            }

            // With window control off and the view controller hidden, the focus is dropped here:
            // no raise, no logging of the tile and no speech.
            if (!GUIDef.WINDOW_CONTROL_ENABLE && !Singleton.Resolve<ViewController>().IsShown())
            {
                FSLogger.Debug("hide state.");
                return;
            }

            tileView.RaiseToTop();
            if (launcherView.GetViewModelByComponent(tileView) is TileViewModel viewModel)
            {
                FSLogger.Info($"type={tileView.TileType}, tile={viewModel.Tile?.ID}");
                // The first focus on group 0 reads with PlayIndex and group 0's count; for
                // example, 5 tiles give OnFocused(viewModel, PlayIndex, 5). Clearing the flag
                // makes every later move use Short with 0 until the flag is set again.
                if (GetFirstFocusOnGroup(0))
                {
                    tileView.OnFocused(viewModel, TtsPlayer.Mode.PlayIndex, GetItemCount(0));
                    SetFirstFocusOnGroup(0, false);
                }
                else
                {
                    tileView.OnFocused(viewModel, TtsPlayer.Mode.Short, 0);
                }
                viewModel.Tile?.InvokeFocused();
            }
        }
    }
}
