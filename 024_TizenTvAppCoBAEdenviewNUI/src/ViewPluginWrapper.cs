/*
 * Hosts a view plugin inside a tile. The plugin is created from the tile's ViewPluginEntity on the
 * first BindData and updated in place on later ones. The constructor registers four scale states
 * on the shared state machine so the tile grows when focused or selected, and preview tile types
 * have that growth turned off. BindData also derives UnitSize from the plugin's unfocused size and
 * decides focusability from the element's button text. DisposeItem destroys the plugin through the
 * same manager before the base disposes the view, and selection and visibility changes are
 * forwarded to the plugin.
 */
using Newtonsoft.Json.Linq;
using Tizen.NUI;
using Tizen.TV.FLUX;
using Tizen.TV.FLUX.Component;
using Tizen.NUI.BaseComponents;
using Tizen.TV.Service.CoBA.Common;
using Tizen.TV.Service.ViewPlugin;

namespace Tizen.Tv.App.CoBA.Edenview.NUI
{
    internal class ViewPluginWrapper : TileView
    {
        /// <summary>
        /// Each getter builds a new Vector3, so no two states hold the same instance.
        /// </summary>
        protected static Vector3 unfocusedScaleFactor {
            get => new Vector3(1f, 1f, 1f);
        }

        protected static Vector3 selectedScaleFactor {
            get => new Vector3(1.1f, 1.1f, 1f);
        }

        protected static Vector3 focusedScaleFactor {
            get => new Vector3(1.2f, 1.2f, 1f);
        }

        /// <summary>
        /// One plugin per wrapper, kept across BindData calls until DisposeItem.
        /// </summary>
        protected ViewPluginManager vpManager = null;
        protected ViewPluginBase rootViewPlugin = null;
        protected string tileType = null;
        protected string btnText = null;
        protected string title = null;
        protected string subtitle = null;

        public ViewPluginWrapper() : base()
        {
            vpManager = Singleton<ViewPluginManager>.GetInstance();
            // The states are registered and given Scale values before the machine is assigned to
            // State.
            SetCommonViewPluginState(stateMachine);
            this.State = stateMachine;
        }

        public override void DisposeItem()
        {
            // Cleared after Destroy so the wrapper holds no destroyed plugin.
            if (rootViewPlugin != null)
            {
                vpManager.Destroy(rootViewPlugin);
                rootViewPlugin = null;
            }
            base.DisposeItem();
        }

        /// <summary>
        /// Shape of the element's UI extension JSON; only btn_text is read.
        /// </summary>
        internal class ViewPluginWrapperExtension
        {
            public string btn_text { get; set; }
        }

        /// <summary>
        /// Focus scales the tile to 1.2 and selection to 1.1, while the normal state keeps 1.
        /// </summary>
        private void SetCommonViewPluginState(StateMachine machine)
        {
            machine.AddStateProperty(NormalState);
            machine.AddStateProperty(SelectedState);
            machine.AddStateProperty(NormalFocusedState);
            machine.AddStateProperty(SelectedFocusedState);

            NormalState.SetPropertyValue("Scale", unfocusedScaleFactor);
            NormalFocusedState.SetPropertyValue("Scale", focusedScaleFactor);
            SelectedFocusedState.SetPropertyValue("Scale", focusedScaleFactor);
            SelectedState.SetPropertyValue("Scale", selectedScaleFactor);
        }

        /// <summary>
        /// Only the three non-normal states are overwritten; the normal state already holds scale
        /// 1, so these tiles keep their size in every state.
        /// </summary>
        private void SetNoScaleState(StateMachine machine)
        {
            NormalFocusedState.SetPropertyValue("Scale", unfocusedScaleFactor);
            SelectedFocusedState.SetPropertyValue("Scale", unfocusedScaleFactor);
            SelectedState.SetPropertyValue("Scale", unfocusedScaleFactor);
        }

        public override void BindData(TileViewModel tile)
        {
            using (CheckTime ct = new CheckTime("CT:BindData"))
            {
                base.BindData(tile);

                FSLogger.Info($"[{tile.Tile.ClassID}:{tile.Tile.InstanceID}]");

                // Creation happens once, and the tile type is checked only then, so a later
                // binding of another type keeps the first scale setup.
                if (rootViewPlugin == null)
                {
                    rootViewPlugin = vpManager.Create(null, tile.Tile.ViewPluginEntity, this);
                    switch (tile.Type)
                    {
                        case Tile.TileType.DescriptionPreview:
                        case Tile.TileType.SetupPreview:
                            SetNoScaleState(this.State);
                            break;
                        default:
                            break;
                    }
                }
                else
                {
                    vpManager.Update(rootViewPlugin, rootViewPlugin, tile.Tile.ViewPluginEntity);
                }

                if (rootViewPlugin != null)
                {
                    // UnitSize is one eighth of the plugin's unfocused size, so 320 by 184 gives
                    // 40 by 23, and a zero side gives 0 by 0; if creation returned null, UnitSize
                    // keeps its earlier value.
                    if (rootViewPlugin.UnfocusedSize().Width != 0 && rootViewPlugin.UnfocusedSize().Height != 0)
                    {
                        UnitSize = new UnitSize(rootViewPlugin.UnfocusedSize().Width / 8, rootViewPlugin.UnfocusedSize().Height / 8);
                    }
                    else
                    {
                        UnitSize = new UnitSize(0, 0);
                    }
                }

                ct.Check();

                tileType = tile.Type;
                title = tile.CurrentElement.Title;
                subtitle = tile.CurrentElement.Subtitle;
                // btn_text comes from the element's UI extension JSON; a missing extension leaves
                // btnText null.
                ViewPluginWrapperExtension localVariableuiExtension = tile.CurrentElement.UiExtension?.ToObject<ViewPluginWrapperExtension>();
                btnText = localVariableuiExtension?.btn_text;

                tile.ViewPlugObj = rootViewPlugin;
                // Element focusability follows the plugin, or is false with no plugin, except for
                // description previews below.
                tile.CurrentElement.TileFocusable = rootViewPlugin?.Focusable ?? false;
                if (tile.Type == Tile.TileType.DescriptionPreview)
                {
                    // A private description preview with a button takes focus on the wrapper but
                    // keeps the element marked unfocusable; in every other case both follow
                    // whether a button label exists.
                    if (tile.CurrentElement.Private && string.IsNullOrEmpty(btnText) == false)
                    {
                        Focusable = true;
                        tile.CurrentElement.TileFocusable = false;
                    }
                    else
                    {
                        Focusable = string.IsNullOrEmpty(btnText) ? false : true;
                        tile.CurrentElement.TileFocusable = Focusable;
                    }
                }

                this.UpdateLayout();
            }
        }

        public override bool OnSelected(TileViewModel tile)
        {
            // The base result is ignored and true is always returned; the plugin is told of the
            // selection when one exists.
            base.OnSelected(tile);
            if (rootViewPlugin != null)
            {
                vpManager.OnSelected(rootViewPlugin);
            }
            return true;
        }

        public void ViewPluginVisibilityChanged(bool visible, bool entirely)
        {
            // Does nothing when no plugin has been created.
            rootViewPlugin?.VisibilityChanged(visible, entirely);
        }
    }

    /// <summary>
    /// Launcher tiles use the view plugin behaviour unchanged.
    /// </summary>
    internal class LauncherTileWrapper : ViewPluginWrapper
    {

        public LauncherTileWrapper() : base()
        {
        }
    }
}
