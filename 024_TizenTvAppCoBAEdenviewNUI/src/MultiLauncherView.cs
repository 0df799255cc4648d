/*
 * Draws a group tile as a row of overlapping icon badges inside a background box, with a centred
 * caption that counts the grouped tiles. BindData reads the tiles from a MultiTileViewModel and
 * sizes the background through GetFocusedSize. It then rebuilds one badge-and-icon pair per tile
 * with ResetChildCount, and places and fades each badge. The icon lists are owned here, and
 * DisposeList unparents and disposes them before every rebuild and from DisposeItem. The static
 * size getters let callers size the tile without an instance.
 */
using System;
using System.Collections.Generic;
using Tizen.NUI;
using Tizen.NUI.BaseComponents;
using Tizen.Applications;
using Tizen.TV.FLUX;
using Tizen.TV.NUI;
using Tizen.TV.Service.CoBA.Common;
using Tizen.TV.Service.CoBA.Core;
using Tizen.TV.Service.ViewPlugin;
using static Tizen.Tv.App.CoBA.Edenview.NUI.GUIDef;
using Component = Tizen.TV.FLUX.Component.Component;

namespace Tizen.Tv.App.CoBA.Edenview.NUI
{
    internal class MultiLauncherView : TileView
    {
        /// <summary>
        /// Badge size; the focused width and the centring of the row both start from its width.
        /// </summary>
        private static readonly Size2D iconBackGroundSize = new Size2D(138, 138);
        private static readonly Size2D iconSize = new Size2D(90, 90);
        private static readonly Size2D titleSize = new Size2D(214, 52);
        /// <summary>
        /// Horizontal step between neighbouring badges, smaller than a badge, so each one overlaps
        /// the one before it by 59 pixels.
        /// </summary>
        private static readonly int overlapImageSize = 79;

        /// <summary>
        /// Parallel lists: icons[i] is a child of iconBackgrounds[i], and ResetChildCount rebuilds
        /// both together.
        /// </summary>
        private List<EdenImageView> icons = new List<EdenImageView>();
        private List<EdenImageView> iconBackgrounds = new List<EdenImageView>();

        private EdenImageBox background = null;
        private TextLabel title = null;

        /// <summary>
        /// The background is anchored at the top centre and the caption at the bottom centre, each
        /// positioned by its own centre.
        /// </summary>
        public MultiLauncherView() : base()
        {
            background = new EdenImageBox
            {
                PivotPoint = PivotPoint.Center,
                ParentOrigin = ParentOrigin.TopCenter,
                PositionY = -3,
                PositionUsesPivotPoint = true
            };
            this.Add(background);
            title = new TextLabel
            {
                PositionUsesPivotPoint = true,
                PivotPoint = PivotPoint.Center,
                ParentOrigin = ParentOrigin.BottomCenter,
                PositionY = -20,
                Size2D = titleSize
            };
            title.BindStyle("R_BLACKTEXT_CALLOUT1");
            title.HorizontalAlignment = HorizontalAlignment.Center;
            title.VerticalAlignment = VerticalAlignment.Center;
            this.Add(title);
        }

        public override void BindData(TileViewModel data)
        {
            base.BindData(data);

            // Any other view model is logged and keeps only the base binding, so the badges from
            // the previous binding stay in place.
            if (data is MultiTileViewModel multiTile == false)
            {
                FSLogger.Error("MultiTileViewModel is null");
                return;
            }

            List<Tile> tiles = multiTile.Tiles;
            Size2D focusedSize = GetFocusedSize(data);
            background.SizeHeight = focusedSize.Height;
            background.SizeWidth = focusedSize.Width;
            // The caption is a localized format string filled with the tile count.
            string title_string = string.Format(ResourceTts.Text(ResourceTts.TextType.GROUP), tiles.Count);
            title.Text = title_string;
            // Called before the loop so iconBackgrounds and icons hold exactly tiles.Count entries
            // to index.
            ResetChildCount(tiles.Count);

            // Centres the row: with 3 tiles the background is 336 wide and the row spans 138 + 2 ×
            // 79 = 296, giving a margin of 20 on each side.
            int leftMargin = (focusedSize.Width - (iconBackGroundSize.Width + (tiles.Count-1)* overlapImageSize))/ 2;
            for (int i = 0; i < tiles.Count; i++)
            {
                iconBackgrounds[i].SetImage(GUIDef.EDEN_FUNCTION_ICON_BG_F);
                icons[i].SetImage(tiles[i].CurrentElement.FocusedIcon, tiles[i]);

                // Earlier badges are fainter: with 3 tiles the opacities are 0.6, 0.8 and 1.0, so
                // the last badge is fully opaque.
                iconBackgrounds[i].Opacity = 1.0f - (tiles.Count-i-1) * 0.2f;
                // The badge's pivot is its centre and its origin is the left edge, so half its
                // width is added; with 3 tiles the centres land at 89, 168 and 247.
                iconBackgrounds[i].PositionX = iconBackgrounds[i].SizeWidth/2f + i * overlapImageSize + leftMargin;
                // Badges are parented to the background box, not to the tile itself.
                background.Add(iconBackgrounds[i]);

                FSLogger.Debug($"MultiLauncherView.BindData FocusedIcon = {tiles[i].CurrentElement.FocusedIcon}, Opacity = {iconBackgrounds[i].Opacity}, PositionX = {iconBackgrounds[i].PositionX}");
            }

            // GetFocusedSize returns a new Size2D on every call, so this one is released once its
            // width and height have been copied.
            focusedSize.Dispose();
            focusedSize = null;
            FSLogger.Debug($"MultiLauncherView.BindData tiles.Count = {tiles.Count}, title.Text = {title_string}");
        }

        /// <summary>
        /// buttonText is not handed to the base, so the spoken text always follows the group-count
        /// path.
        /// </summary>
        public override void OnFocused(TileViewModel tile, TtsPlayer.Mode ttsMode, int groupCount = 0, TileViewModel groupTile = null, string buttonText = null)
        {
            base.OnFocused(tile, ttsMode, groupCount, groupTile);
            title.StartAutoScroll();
        }

        /// <summary>
        /// Each element is copied to a local because a foreach variable cannot be passed by ref;
        /// the lists are cleared afterwards so no disposed view is indexed again.
        /// </summary>
        private void DisposeList()
        {
            foreach (EdenImageView image in icons)
            {
                EdenImageView item = image;
                item.Unparent();
                DisposeAndErase(ref item);
            }
            icons.Clear();

            foreach (EdenImageView image in iconBackgrounds)
            {
                EdenImageView item = image;
                item.Unparent();
                DisposeAndErase(ref item);
            }
            iconBackgrounds.Clear();
        }

        private void ResetChildCount(int count)
        {
            DisposeList();
            for (int i = 0; i < count; i++)
            {
                //icon background
                EdenImageView iconBackground = new EdenImageView();
                iconBackground.Size2D = iconBackGroundSize;
                iconBackground.ParentOrigin = ParentOrigin.CenterLeft;
                // The pivot uses the ParentOrigin.Center constant, which puts the pivot at the
                // badge's centre.
                iconBackground.PivotPoint = ParentOrigin.Center;
                iconBackground.PositionUsesPivotPoint = true;
                iconBackgrounds.Add(iconBackground);

                //icon
                EdenImageView icon = new EdenImageView();
                icon.Size2D = iconSize;
                icon.PositionUsesPivotPoint = true;
                icon.PivotPoint = PivotPoint.Center;
                icon.ParentOrigin = ParentOrigin.Center;
                icons.Add(icon);

                // The icon sits centred inside its badge, so positioning the badge also positions
                // the icon.
                iconBackground.Add(icon);
            }
        }

        /// <summary>
        /// Badges go first because they are children of the background; base.DisposeItem then
        /// disposes the tile itself.
        /// </summary>
        public override void DisposeItem()
        {
            DisposeList();
            DisposeAndErase(ref background);
            DisposeAndErase(ref title);
            base.DisposeItem();
        }

        /// <summary>
        /// Fixed size; the view model is ignored.
        /// </summary>
        public static Size2D GetUnfocusedSize(TileViewModel tile)
        {
            return new Size2D(167, 94);
        }

        /// <summary>
        /// Each extra tile adds 99 pixels, the 79 step plus 20, so 2 tiles give 237 by 138; the
        /// extra 20 per gap becomes the side margin computed in BindData.
        /// </summary>
        public static Size2D GetFocusedSize(TileViewModel tile)
        {
            if (tile is MultiTileViewModel multiTile == false)
            {
                FSLogger.Error("MultiTileViewModel is null");
                // Fallback size for a view model that is not a group.
                return new Size2D(245, 138);
            }

            List<Tile> tiles = multiTile.Tiles;
            return new Size2D(iconBackGroundSize.Width + (tiles.Count - 1) * (overlapImageSize + 20), iconBackGroundSize.Height);
        }

        public static Size2D GetSelectedSize(TileViewModel tile)
        {
            return new Size2D(209, 118);
        }

        /// <summary>
        /// Returns the background box instead of the whole tile that the base returns, so the
        /// caption is not included.
        /// </summary>
        internal override Component GetRemindView()
        {
            return background;
        }
    }
}
