/*
 * Shows a launcher tile in a movable form: an icon tile above a title, stacked in a flex layout
 * that fills the view. The constructor builds this tree at fixed unfocused sizes and ties both
 * children into the view's state propagation. Its state machine only scales between 1 for normal
 * and 1.5 for normal-focused. BindData resolves a local path for the focused icon and sets the
 * title. OnFocused tints SVG icons black before taking focus.
 */
using System;
using Tizen.TV.FLUX.Component;
using Tizen.TV.FLUX;
using Tizen.NUI;
using Tizen.TV.Service.ViewPlugin.Common;
using Tizen.NUI.BaseComponents;
using Tizen.TV.Service.CoBA.Common;

namespace Tizen.Tv.App.CoBA.Edenview.NUI
{
    internal class LauncherMovableView : TileView
    {
        /// <summary>
        /// These are static fields rather than properties, so every instance shares the same
        /// UnitSize objects. Vertically, the 8-unit icon, the 1-unit item gap and the 4-unit title
        /// add up to the 13-unit background height.
        /// </summary>
        private static new UnitSize unfocusedBackgroundUnitSize = new UnitSize(11, 13);
        private static new UnitSize unfocusedIconUnitSize = new UnitSize(8, 8);
        private static new UnitSize unfocusedTextBoxUnitSize = new UnitSize(11, 4);

        protected static Vector3 unfocusedScaleFactor => new Vector3(1f, 1f, 1f);
        protected static Vector3 focusedScaleFactor => new Vector3(1.5f, 1.5f, 1f);

        private ImageTileBasic imageTile = null;
        private Layout backgroundFlexV = null;
        private TextBox title = null;

        public LauncherMovableView() : base()
        {
            using (new CheckTime("Create"))
            {
                Focusable = true;
                // The view raises itself above its siblings as soon as it is created.
                RaiseToTop();
                this.LauncherMovableViewState(stateMachine);
                this.State = stateMachine;

                UnitSize = unfocusedBackgroundUnitSize;
                backgroundFlexV = new Layout(LayoutTypes.LayoutFlex)
                {
                    Name = "textFlexV",
                    UnitSize = unfocusedBackgroundUnitSize
                };
                backgroundFlexV.LayoutParam.ItemGap = 1;
                Add(backgroundFlexV);

                // The icon tile is anchored by its top center to the layout's top center and is
                // not focusable, which leaves focus with this view.
                imageTile = new ImageTileBasic("C_ImageTileBasic_03")
                {
                    Name = "MoveablTile",
                    PivotPoint = PivotPoint.TopCenter,
                    ParentOrigin = ParentOrigin.TopCenter,
                    PositionUsesPivotPoint = true,
                    Focusable = false,
                };
                // Joining state propagation ties the icon tile to this view's state changes; the
                // title is joined the same way below.
                JoinStatePropagation(imageTile);
                imageTile.UnitSize = unfocusedIconUnitSize;
                backgroundFlexV.Add(imageTile);
                imageTile.UpdateLayout();

                title = new TextBox("C_TextBoxSingleLine_01")
                {
                    Name = "title",
                    ThemeTextColorChip = "CC_Basic1100",
                    HorizontalAlign = HorizontalAlignment.Center,
                    UnitSize = unfocusedTextBoxUnitSize,
                    PointSize = Constant.T20,
                    OverflowOption = 4
                };
                JoinStatePropagation(title);
                backgroundFlexV.Add(title);
                title.UpdateLayout();
                title.RaiseToTop();

                backgroundFlexV.UpdateLayout();
                this.UpdateLayout();
            }
        }

        private void LauncherMovableViewState(Tizen.TV.FLUX.Component.StateMachine machine)
        {
            // Only the normal and normal-focused states are registered, so this view has no
            // selected scale.
            machine.AddStateProperty(NormalState);
            machine.AddStateProperty(NormalFocusedState);

            NormalState.SetPropertyValue("Scale", unfocusedScaleFactor);
            NormalFocusedState.SetPropertyValue("Scale", focusedScaleFactor);
        }

        public override void DisposeItem()
        {
            DisposeAndEraseLayout(ref backgroundFlexV);
            DisposeAndEraseComponent(ref imageTile);
            DisposeAndEraseComponent(ref title);
            base.DisposeItem();
        }

        public override void BindData(TileViewModel data)
        {
            base.BindData(data);
            // Base binding runs before the null check, so it also receives a null model; after
            // that the method returns without touching the children.
            if (data == null)
            {
                return;
            }

            // The lookup gets the current image URL, the focused icon (null when CurrentElement is
            // null) and the tile. A null result keeps the previous image.
            string localPath = ImageUrl.GetImageLocalPath(imageTile.MainImageResourceURL,
                data.CurrentElement?.FocusedIcon, data.Tile);
            if (localPath != null)
            {
                imageTile.MainImageResourceURL = localPath;
            }
            imageTile.UpdateLayout();

            // A missing element or title shows as empty text.
            title.Text = data.CurrentElement?.Title ?? string.Empty;
            title.UpdateLayout();
            backgroundFlexV.UpdateLayout();
        }

        public override void OnFocused(TileViewModel tile, TtsPlayer.Mode ttsMode, int groupCount = 0, TileViewModel groupTile = null, string buttonText = null)
        {
            base.OnFocused(tile, ttsMode, groupCount, groupTile);
            // The check is case-sensitive and matches only URLs ending in lowercase "svg". Those
            // icons get a black overlay after the base focus handling.
            if (imageTile.MainImageResourceURL.EndsWith("svg"))
            {
                (imageTile.GetElement("MainImage") as ImageBox).OverlayColor = Tizen.NUI.Color.Black;
            }
            // Focus is taken last, after the base handling and the overlay change.
            SetFocus();
        }
    }
}
