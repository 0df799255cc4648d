/*
 * Drives a system tile whose parts come from a preset and are fetched by name: "UIPlate", "Icon"
 * and "Main Text". BindData caches the tile's focused and unfocused icon paths. The focus methods
 * then switch between two looks: a collapsed 6x6 tile that shows only the icon, and an expanded
 * 19x19 tile with the plate and title shown and the icon sized explicitly. OnUnfocused keeps the
 * expanded look while Selected is true, and ResetView collapses the tile whatever its state.
 * BindData must run before any focus change, because the icon swaps read the cached paths.
 */
using System;

namespace Tizen.Tv.App.CoBA.Edenview.NUI
{
    using TV = Tizen.TV.FLUX;
    using TC = Tizen.TV.FLUX.Component;
    using TS = Tizen.TV.Service.CoBA;
    using Tizen.TV.Service.CoBA.Common;

    internal class FluxSystemTile : TileView
    {
        /// <summary>
        /// The constructor sets this up to animate the plate's scale back to 1 on an elastic curve.
        /// The Return handler shrinks the plate first and then plays it, which gives a bounce.
        /// </summary>
        private TV.FluxAnimation animation = new TV.FluxAnimation(300);

        /// <summary>
        /// Focused and selected tiles both use this size; UnfocusedSize is the collapsed, icon-only
        /// footprint.
        /// </summary>
        internal static TV.UnitSize FocusedSize = new TV.UnitSize(19, 19);
        internal static TV.UnitSize SelectedSize = new TV.UnitSize(15, 15);
        internal static TV.UnitSize UnfocusedSize = new TV.UnitSize(6, 6);
        /// <summary>
        /// True when the bound element has a non-empty unfocused icon. Otherwise the focused icon
        /// serves both looks and is tinted with the overlay colour.
        /// </summary>
        private bool existUnfocusedIcon = false;
        private String focusedIconPath = null;
        private String unfocusedIconPath = null;

        public FluxSystemTile(String presetName = "EdenSystemTile") : base(presetName)
        {
            // Tiles start collapsed, which matches the hidden plate and text that ResetView also
            // restores.
            UnitSize = UnfocusedSize;
            LayoutParam.WidthResizePolicy = TC.ResizePolicyTypes.FillToParent;
            LayoutParam.HeightResizePolicy = TC.ResizePolicyTypes.FillToParent;

            if (GetElement("UIPlate") is TC.UIPlate plate)
            {
                // This only registers the target value and the curve; nothing moves until
                // animation.Play runs in the Return key handler.
                animation.AnimateTo(plate, "Scale", new Tizen.NUI.Vector3(1f, 1f, 1f), new Tizen.NUI.AlphaFunction(TC.Constant.CURVE_ELASTIC_V1, TC.Constant.CURVE_ELASTIC_V2));
            }

            SystemTileState(stateMachine);
            State = stateMachine;
        }

        /// <summary>
        /// Registers the four tile states. Both selected variants get a 0.79 scale, so a selected
        /// tile, focused or not, is drawn at 79% of its 19x19 size, while the normal states stay at
        /// full scale.
        /// </summary>
        private void SystemTileState(TC.StateMachine machine)
        {
            machine.AddStateProperty(NormalState);
            machine.AddStateProperty(SelectedState);
            machine.AddStateProperty(NormalFocusedState);
            machine.AddStateProperty(SelectedFocusedState);

            NormalState.SetPropertyValue("Scale", new Tizen.NUI.Vector3(1.0f, 1.0f, 1f));
			NormalFocusedState.SetPropertyValue("Scale", new Tizen.NUI.Vector3(1.0f, 1.0f, 1f));
			SelectedFocusedState.SetPropertyValue("Scale", new Tizen.NUI.Vector3(0.79f, 0.79f, 1f));
            SelectedState.SetPropertyValue("Scale", new Tizen.NUI.Vector3(0.79f, 0.79f, 1f));
		}

        public override void BindData(TileViewModel tile)
        {
            // Name is set before the base binding runs, so the tile ID is already in place; it is
            // null when the model has no Tile.
            Name = tile.Tile?.ID;
            base.BindData(tile);

            // Requires tile.CurrentElement to be set, since both icon paths are read from it
            // directly.
            focusedIconPath = tile.CurrentElement.FocusedIcon;
            unfocusedIconPath = tile.CurrentElement.UnfocusedIcon;
            existUnfocusedIcon = !String.IsNullOrEmpty(unfocusedIconPath);
            // A rebind while focused or selected leaves the icon alone, so the focused image set
            // by OnFocused or OnSelected is not replaced by the unfocused one.
            if (!Focused && !Selected)
            {
                if (GetElement("Icon") is TC.ImageBox icon)
                {
                    icon.ResourceUrl = existUnfocusedIcon ? unfocusedIconPath : focusedIconPath;
                    // The overlay tint is on only when there is no dedicated unfocused image. An
                    // element with just a focused icon shows that icon tinted; an element with
                    // both shows the unfocused image untinted.
                    icon.UseOverlayColor = !existUnfocusedIcon;
                }
            }

            if (GetElement("Main Text") is TC.TextBox mainText)
            {
                mainText.Text = tile.CurrentElement?.Title ?? String.Empty;
            }
            UpdateLayout();
            FSLogger.Debug($"{Name}, focus={focusedIconPath}, unfocus={unfocusedIconPath} title={tile.CurrentElement?.Title ?? String.Empty}");
        }

        /// <summary>
        /// Expands the tile as OnFocused does, but clips the title instead of using Auto overflow.
        /// It also marks the tile Selected, so a later OnUnfocused keeps it expanded.
        /// </summary>
        public void OnSelected()
        {
            FSLogger.Debug();
            UnitSize = FocusedSize;
 
            if (GetElement("Main Text") is TC.TextBox mainText)
            {
                mainText.OverflowOption = (int)TC.TextBoxOverflowOption.Clip;
                mainText.Show();
            }
            if (GetElement("Icon") is TC.ImageBox icon)
            {
                if (existUnfocusedIcon)
                {
                    icon.ResourceUrl = focusedIconPath;
                }

                // Explicit sizing replaces the FitToChildren policy used while collapsed, so the
                // icon keeps its own unit size inside the enlarged tile.
                icon.LayoutParam.HeightResizePolicy = TC.ResizePolicyTypes.Explicit;
                icon.LayoutParam.WidthResizePolicy = TC.ResizePolicyTypes.Explicit;
            }

            if (GetElement("UIPlate") is TC.UIPlate plate)
            {
                plate.Show();
            }

            SetFocus();
            Selected = true;
            UpdateLayout();
        }

        public override void OnFocused(TileViewModel tile, TtsPlayer.Mode ttsMode = TtsPlayer.Mode.Short, int groupCount = 0, TileViewModel groupTile = null, String buttonText = null)
        {
            // The caller's buttonText is not forwarded; null is always passed to the base.
            base.OnFocused(tile, ttsMode, groupCount, groupTile, null);
			FSLogger.Debug(tile.Tile.ID ?? "");

            UnitSize = FocusedSize;
            
            if (GetElement("Main Text") is TC.TextBox mainText)
            {
                // Auto overflow applies to the focused title, unlike the clipped mode used when
                // the tile is selected or collapsed.
                mainText.OverflowOption = (int)TC.TextBoxOverflowOption.Auto;
                mainText.Show();
            }
            if (GetElement("Icon") is TC.ImageBox icon)
            {
                if (existUnfocusedIcon)
                {
                    icon.ResourceUrl = focusedIconPath;
                }

                icon.LayoutParam.HeightResizePolicy = TC.ResizePolicyTypes.Explicit;
                icon.LayoutParam.WidthResizePolicy = TC.ResizePolicyTypes.Explicit;
            }
            

            if (GetElement("UIPlate") is TC.UIPlate plate)
            {
                plate.Show();
            }

            SetFocus();

            UpdateLayout();
        }

        public bool FocusTile
        {
            set
            {
                if (value)
                {
                }
                else
                {
                }
            }
        }

        /// <summary>
        /// The base always receives false for selected; this method chooses its branch from its own
        /// Selected flag.
        /// </summary>
        public override void OnUnfocused(TileViewModel tile, Boolean selected = false)
        {
            FSLogger.Debug($"{tile.Tile.ID} selected = {Selected}, {stateMachine.PreviousState} -> {stateMachine.CurrentState}");
            base.OnUnfocused(tile, false);

            // A selected tile stays expanded: its title stops auto-scrolling and is clipped, and
            // the plate, icon and focus stay as they are.
            if (Selected)
            {
                if (GetElement("Main Text") is TC.TextBox mainText)
                {
                    mainText.EnableAutoScroll = false;
                    mainText.OverflowOption = (int)TC.TextBoxOverflowOption.Clip;
                }
            }
            else
            {
                // The collapse reverses OnFocused step by step: small size, hidden title, the
                // unfocused icon when one exists, FitToChildren icon sizing, hidden plate, then
                // KillFocus.
                UnitSize = UnfocusedSize;
                if (GetElement("Main Text") is TC.TextBox mainText)
                {
                    mainText.OverflowOption = (int)TC.TextBoxOverflowOption.Clip;
                    mainText.Hide();
                }
                if (GetElement("Icon") is TC.ImageBox icon)
                {
                    if (existUnfocusedIcon)
                    {
                        icon.ResourceUrl = unfocusedIconPath;
                    }

                    icon.LayoutParam.HeightResizePolicy = TC.ResizePolicyTypes.FitToChildren;
                    icon.LayoutParam.WidthResizePolicy = TC.ResizePolicyTypes.FitToChildren;
                }

                if (GetElement("UIPlate") is TC.UIPlate plate)
                {
                    plate.Hide();
                }

                KillFocus();
            }
            UpdateLayout();
        }


        /// <summary>
        /// Returns the tile to its collapsed look whatever the Selected flag says. It also restores
        /// the icon URL and overlay flag exactly as BindData does for an idle tile.
        /// </summary>
        internal override void ResetView()
        {
            UnitSize = UnfocusedSize;
            if (GetElement("Main Text") is TC.TextBox mainText)
            {
                mainText.OverflowOption = (int)TC.TextBoxOverflowOption.Clip;
                mainText.Hide();
            }

            if (GetElement("Icon") is TC.ImageBox icon)
            {
				icon.ResourceUrl = existUnfocusedIcon? unfocusedIconPath : focusedIconPath;
				icon.UseOverlayColor = !existUnfocusedIcon;

                icon.LayoutParam.HeightResizePolicy = TC.ResizePolicyTypes.FitToChildren;
                icon.LayoutParam.WidthResizePolicy = TC.ResizePolicyTypes.FitToChildren;
            }
            if (GetElement("UIPlate") is TC.UIPlate plate)
            {
                plate.Hide();
            }

            KillFocus();
            UpdateLayout();
        }

        /// <summary>
        /// Reacts only to a key-down of Return and always returns false, so the event is reported
        /// as not consumed.
        /// </summary>
        private bool OnKeyEvent(Object source, Tizen.NUI.BaseComponents.View.KeyEventArgs e)
        {
            if (e.Key.State == Tizen.NUI.Key.StateType.Down)
            {
                switch (e.Key.KeyPressedName)
                {
                    case "Return":
                        if (GetElement("UIPlate") is TV.Component.UIPlate plate)
                        {
                            // Setting the scale to 0.6 before Play makes the prepared animation
                            // grow the plate from 0.6 back to 1 on the elastic curve.
                            plate.Scale = new Tizen.NUI.Vector3(0.6f, 0.6f, 1f);
                            animation.Play();
                        }
                        if (GetElement("Main Text") is TV.Component.TextBox mainText)
                        {
                            // Return toggles the title: visible text is hidden, hidden text is
                            // shown, and the layout is then updated.
                            if (mainText.Visibility)
                            {
                                mainText.Hide();
                            }
                            else
                            {
                                mainText.Show();
                            }
                            UpdateLayout();
                        }
                        break;
                }
            }
            return false;
        }

        internal class Extension
        {
            public bool composition_item { get; set; }
        }
    }
}
