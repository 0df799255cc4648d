/*
 * Builds a system tile in code rather than from a preset. A centred, hidden 19x19 plate holds a
 * vertical layout with a 10x10 icon over a 19x5 title, and a separate 6x6 icon sits directly on
 * the view. Focus shows the plate, hides the small icon and widens the view to 19 units. Losing
 * focus while not selected, or ResetView, reverses this and narrows the view to 6 units. BindData
 * loads the same focused image into both icons with opposite overlay colours, and DisposeItem
 * tears down the children before the base.
 */
using System;

namespace Tizen.Tv.App.CoBA.Edenview.NUI
{
    using TV = Tizen.TV.FLUX;
    using TC = Tizen.TV.FLUX.Component;
    using TS = Tizen.TV.Service.CoBA;
    using Tizen.TV.Service.CoBA.Common;

    internal class FluxSystemView : TileView
    {
        /// <summary>
        /// Only the width of this size is applied to the view itself; the plate and the layout take
        /// the whole size.
        /// </summary>
        internal static TV.UnitSize focusedSize = new TV.UnitSize(19, 19);
        private static TV.UnitSize iconFocusedSize = new TV.UnitSize(10, 10);
        internal static TV.UnitSize iconUnfocusedSize = new TV.UnitSize(6, 6);

        private TV.Component.UIPlate bgPlate = null;
        private TV.Component.Layout bgLayout = null;
        private EdenImageBox focusedIcon = null;
        private EdenImageBox unfocusedIcon = null;
        private TV.Component.TextBox systemText = null;

        /// <summary>
        /// A null preset name means there are no preset elements; every child is created and added
        /// in this constructor.
        /// </summary>
        public FluxSystemView() : base(null)
        {
            bgPlate = new TV.Component.UIPlate()
            {
                Name = "bgPlate",
                PlateType = "Rect",
                UnitSize = focusedSize,
                ThemeBackgroundPlaneColorChip = "CC_Basic1100"
            };

            // The centre origin, centre pivot and pivot-based positioning keep the plate centred
            // in the view while its width switches between 6 and 19 units.
            bgPlate.ParentOrigin = Tizen.NUI.ParentOrigin.Center;
            bgPlate.PivotPoint = Tizen.NUI.ParentOrigin.Center;
            bgPlate.PositionUsesPivotPoint = true;
            Add(bgPlate);
            bgPlate.Hide();

            bgLayout = new TV.Component.Layout(TV.Component.LayoutTypes.Vertical)
            {
                UnitSize = focusedSize
            };
            bgLayout.LayoutParam.Align = TV.Component.Aligns.CenterCenter;
            // A gap of zero stacks the 10-unit icon directly above the title inside the
            // 19-unit layout.
            bgLayout.LayoutParam.ItemGap = 0;

            bgPlate.Add(bgLayout);

            focusedIcon = new EdenImageBox() { UnitSize = iconFocusedSize };

            bgLayout.Add(focusedIcon);

            // The column totals 10 + 5 = 15 of the layout's 19 units in height, and the
            // CenterCenter alignment centres it.
            systemText = new TV.Component.TextBox("C_TextBoxSingleLine_01")
            {
                UnitSize = new TV.UnitSize(19, 5),
                ThemeTextColorChip = "CC_Basic2100",
                PointSize = TV.Component.Constant.T24,
                HorizontalAlign = Tizen.NUI.HorizontalAlignment.Center,
                VerticalAlign = Tizen.NUI.VerticalAlignment.Center,
                OverflowOption = (int)TV.Component.TextBoxOverflowOption.Auto
            };

            bgLayout.Add(systemText);
            bgLayout.UpdateLayout();


            // This icon sits outside the plate, so it stays visible while the plate is hidden; its
            // centred placement matches the plate's.
            unfocusedIcon = new EdenImageBox() { UnitSize = iconUnfocusedSize,
                ParentOrigin = Tizen.NUI.ParentOrigin.Center,
                PivotPoint = Tizen.NUI.ParentOrigin.Center,
                PositionUsesPivotPoint = true};
            Add(unfocusedIcon);

            FluxSystemViewState(stateMachine);

            State = stateMachine;
        }

        /// <summary>
        /// Same states and scales as the preset-based tile: both selected states draw at 0.79 and
        /// the normal ones at 1.
        /// </summary>
        private void FluxSystemViewState(TC.StateMachine machine)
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
            Name = tile.Tile?.ID;
            base.BindData(tile);

            // Both icons load the focused icon path and differ only in overlay colour: black
            // inside the plate, white on the bare collapsed view.
            focusedIcon.SetImage(tile.CurrentElement.FocusedIcon, tile.Tile, true);
            focusedIcon.OverlayColor = Tizen.NUI.Color.Black;

            unfocusedIcon.SetImage(tile.CurrentElement.FocusedIcon, tile.Tile, true);
            unfocusedIcon.OverlayColor = Tizen.NUI.Color.White;

            systemText.Text = tile.CurrentElement?.Title ?? String.Empty;

            // A rebind while idle keeps the collapsed 6-unit width; a focused or selected view
            // keeps its current width.
            if (!Focused && !Selected)
            {
                UnitSizeWidth = iconUnfocusedSize.Width;
            }
            UpdateLayout();
        }

        public override void OnFocused(TileViewModel tile, TtsPlayer.Mode ttsMode, int groupCount = 0, TileViewModel groupTile = null, String buttonText = null)
        {
            FSLogger.Debug(tile.Tile.ID ?? "");
            base.OnFocused(tile, ttsMode, groupCount, groupTile, null);

            bgPlate.Show();
            bgPlate.SetFocus();
            // Clears the selected mark that OnUnfocused sets on a selected view before the text
            // takes focus.
            systemText.Selected = false;
            systemText.SetFocus();
            unfocusedIcon.Hide();

            // Only the width is set, from 6 to 19 units; the height is not touched here.
            UnitSizeWidth = focusedSize.Width;
            UpdateLayout();
            FSLogger.Debug($"{bgPlate.UnitSizeWidth}, {bgPlate.UnitSizeHeight}");
        }

        public override void OnUnfocused(TileViewModel tile, Boolean selected = false)
        {
            FSLogger.Debug($"{tile?.Tile?.ID} selected = {Selected}");
            // The base always receives false; the view's own Selected flag chooses the branch
            // below.
            base.OnUnfocused(tile, false);

            if (!Selected)
            {
                systemText.Selected = false;
                bgPlate.KillFocus();
                bgPlate.Hide();
                unfocusedIcon.Show();

                UnitSizeWidth = iconUnfocusedSize.Width;
                UpdateLayout();
            }
            else
            {
                // A selected view stays expanded with the plate shown, and only marks its text as
                // selected.
                systemText.Selected = true;
            }
        }

        /// <summary>
        /// Collapses as the unselected branch of OnUnfocused does, then passes control to the base
        /// ResetView.
        /// </summary>
        internal override void ResetView()
        {
            FSLogger.Debug();
            systemText.Selected = false;
            bgPlate.Hide();
            unfocusedIcon.Show();

            UnitSizeWidth = iconUnfocusedSize.Width;
            base.ResetView();
        }

        /// <summary>
        /// Children are disposed before their containers, and the base goes last.
        /// </summary>
        public override void DisposeItem()
        {
            FSLogger.Debug(Name ?? "NULL");
            DisposeAndEraseComponent(ref systemText);
            DisposeAndEraseComponent(ref focusedIcon);
            DisposeAndEraseComponent(ref unfocusedIcon);

            // The layout goes through its own dispose helper, after its two children and before
            // the plate that contains it.
            DisposeAndEraseLayout(ref bgLayout);
            DisposeAndEraseComponent(ref bgPlate);
            base.DisposeItem();
        }

        internal class Extension
        {
            public bool composition_item { get; set; }
        }
    }

}
