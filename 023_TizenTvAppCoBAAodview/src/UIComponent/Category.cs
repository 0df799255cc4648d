/*
 * Draws a category strip at the top of a parent view: a 1080x128 background image holding one dot
 * and one label per launcher tile, laid out as a centered row. Update builds the strip on first
 * use, styles the slot whose index equals the current tile's group with a larger focus dot and
 * bolder, opaque text, then raises and shows it. Slots are created lazily and kept across calls.
 * Their titles and x positions are set only when a slot is first made, so UpdateGUIForLanguage and
 * Destroy dispose everything to force a rebuild.
 */
using Tizen.NUI;
using Tizen.NUI.BaseComponents;
using Tizen.TV.NUI;
using Tizen.TV.Service.CoBA.Common;
using Tizen.Tv.App.CoBA.Aodview.NUI;
using System;
using System.Collections.Generic;

namespace Tizen.Tv.App.CoBA.Aodview.UIComponent
{
    public class Category : Singleton<Category>
    {
        /// <summary>
        /// Each slot's width in pixels; slots are separated by CATEGORY_GAP pixels.
        /// </summary>
        private static readonly int CATEGORY_WIDTH = 130;
        private static readonly int CATEGORY_GAP = 4;
        private ImageView categoryBg = null;
        private List<CategoryInfo> categoryInfoList = new List<CategoryInfo>();

        /// <summary>
        /// One slot's dot and label, both added as children of categoryBg.
        /// </summary>
        class CategoryInfo
        {
            public ImageView dot = null;
            public TextLabel text = null;
        }

        /// <summary>
        /// Disposes the views and clears the list entries, so a later UpdateCategory recreates
        /// every slot.
        /// </summary>
        public void Destroy()
        {
            EraseUtil.DisposeAndErase<ImageView>(ref categoryBg);
            foreach (var info in categoryInfoList)
            {
                EraseUtil.DisposeAndErase<ImageView>(ref info.dot);
                EraseUtil.DisposeAndErase(ref info.text);
            }
            categoryInfoList.Clear();
        }

        /// <summary>
        /// Builds or restyles the strip for the tile's group, then brings it to the front.
        /// </summary>
        internal void Update(View parentView, Tile currentTile, LinearView previewList, ViewController.FocusMoveDirection direction)
        {
            UpdateCategory(parentView, currentTile);
            Show();
        }

        internal void Show()
        {
            // Raising before showing keeps the strip above the parent's other children; before the
            // first build both calls do nothing.
            categoryBg?.RaiseToTop();
            categoryBg?.Show();
        }

        internal void Hide()
        {
            categoryBg?.Hide();
        }

        private void UpdateCategory(View parentView, Tile currentTile)
        {
            // The background is made and added to parentView only once, so later calls keep it in
            // its first parent.
            if (categoryBg == null)
            {
                categoryBg = new ImageView();
                categoryBg.Size2D = new Size2D(1080, 128);
                categoryBg.Position2D = new Position2D(0, 0);
                categoryBg.SetImage(GUIPath.Convert(GUIDef.CATEGORY_BG_IMAGE));
                parentView.Add(categoryBg);
            }

            Singleton.Resolve<ViewController>().GetGroupPosition(currentTile, out int curGroup, out int totalGroup);
            FSLogger.Debug($"currentGroup: {curGroup}, totalGroup: {totalGroup}");

            List<Tile> launcherTiles = Singleton.Resolve<ViewController>().GetLauncherTiles();
            // Returning here leaves the background in place and existing slots unchanged.
            if (launcherTiles == null || launcherTiles.Count == 0)
            {
                FSLogger.Error($"launcherTiles == null || launcherTiles.Count == 0");
                return;
            }

            int launcherTilesCount = launcherTiles.Count;
            // Centers the row in 1080 pixels. With 5 tiles: 130*5 + 4*4 = 666, and (1080 - 666) /
            // 2 = 207, so slot i starts at x = 207 + 134*i. With 9 tiles the row is 1202 wide and
            // the margin is -61, which puts the first slot past the left edge.
            int startMargin = (1080 - (CATEGORY_WIDTH * launcherTilesCount + CATEGORY_GAP * (launcherTilesCount - 1))) / 2;
            for (int i = 0; i < launcherTiles.Count; i++)
            {
                // A slot is created only for an index not yet in the list. Existing slots keep the
                // title and position they got when made, and slots beyond the current tile count
                // are not restyled.
                if (categoryInfoList.Count < i + 1)
                {
                    CategoryInfo info = new CategoryInfo();
                    info.dot = new ImageView();
                    categoryBg.Add(info.dot);

                    info.text = new TextLabel();
                    info.text.PositionUsesPivotPoint = true;
                    info.text.ParentOrigin = ParentOrigin.TopLeft;
                    info.text.PivotPoint = PivotPoint.TopLeft;
                    info.text.Position2D = new Position2D((startMargin + (CATEGORY_WIDTH + CATEGORY_GAP) * i), 60);
                    info.text.SizeWidth = CATEGORY_WIDTH;
                    info.text.MultiLine = true;
                    info.text.LineSpacing = 6;
                    info.text.VerticalAlignment = VerticalAlignment.Center;
                    info.text.HorizontalAlignment = HorizontalAlignment.Center;
                    // Stays null when the tile has no current element.
                    info.text.Text = launcherTiles[i].CurrentElement?.Title;
                    categoryBg.Add(info.text);
                    categoryInfoList.Add(info);
                }

                // If curGroup matches no index, every slot gets the normal style.
                if (curGroup == i)
                {
                    categoryInfoList[i].dot.Size2D = new Size2D(16, 16);
                    // (130 - 16) / 2 = 57 and y 30 put the 16px focus dot's center at slot x + 65,
                    // y 38. The 14px normal dot uses 58 and y 31, so both dots share the same
                    // center.
                    categoryInfoList[i].dot.Position2D = new Position2D((startMargin + (CATEGORY_WIDTH + CATEGORY_GAP) * i) + ((CATEGORY_WIDTH - 16) / 2), 30);
                    categoryInfoList[i].dot.SetImage(GUIPath.Convert(GUIDef.CATEGORY_DOT_FOCUS));
                    categoryInfoList[i].text.FontFamily = "QuavilorOneUI_500";
                    categoryInfoList[i].text.PixelSize = 20;
                    // Focused text is fully opaque; other labels use the same color at 0.30 alpha.
                    categoryInfoList[i].text.TextColor = Utility.Hex2Color(0x00FFFFFF, 1f);
                }
                else
                {
                    categoryInfoList[i].dot.Size2D = new Size2D(14, 14);
                    categoryInfoList[i].dot.Position2D = new Position2D((startMargin + (CATEGORY_WIDTH + CATEGORY_GAP) * i) + ((CATEGORY_WIDTH - 14) / 2), 31);
                    categoryInfoList[i].dot.SetImage(GUIPath.Convert(GUIDef.CATEGORY_DOT_NORMAL));
                    categoryInfoList[i].text.FontFamily = "QuavilorOneUI_400";
                    categoryInfoList[i].text.PixelSize = 16;
                    categoryInfoList[i].text.TextColor = Utility.Hex2Color(0x00FFFFFF, 0.30f);
                }
            }
        }

        /// <summary>
        /// Reloads the background and dot images through GUIPath.Convert, leaving sizes, positions
        /// and text styles as they are.
        /// </summary>
        internal void UpdateForHighContrast(Tile currentTile)
        {
            if (categoryBg != null)
            {
                categoryBg.SetImage(GUIPath.Convert(GUIDef.CATEGORY_BG_IMAGE));
            }

            Singleton.Resolve<ViewController>().GetGroupPosition(currentTile, out int curGroup, out int totalGroup);
            FSLogger.Debug($"currentGroup: {curGroup}, totalGroup: {totalGroup}");

            List<Tile> launcherTiles = Singleton.Resolve<ViewController>().GetLauncherTiles();
            if (launcherTiles == null || launcherTiles.Count == 0)
            {
                FSLogger.Exception(new Exception($"invalid launcherTiles"));
                return;
            }

            // Needs a strip already built for the same tile count. Otherwise it logs and keeps the
            // old dots, after the background has already been reloaded.
            if (categoryInfoList == null || categoryInfoList.Count != launcherTiles.Count)
            {
                FSLogger.Exception(new Exception($"invalid categoryInfoList count:{categoryInfoList?.Count}"));
                return;
            }

            for (int i = 0; i < launcherTiles.Count; i++)
            {
                if (curGroup == i)
                {
                    categoryInfoList[i].dot.SetImage(GUIPath.Convert(GUIDef.CATEGORY_DOT_FOCUS));
                    FSLogger.Debug($"categoryInfoList[{i}] updated CATEGORY_DOT_FOCUS");
                }
                else
                {
                    categoryInfoList[i].dot.SetImage(GUIPath.Convert(GUIDef.CATEGORY_DOT_NORMAL));
                    FSLogger.Debug($"categoryInfoList[{i}] updated CATEGORY_DOT_NORMAL");
                }
            }
        }

        /// <summary>
        /// Disposes the whole strip and rebuilds it, since UpdateCategory sets titles only on newly
        /// created slots.
        /// </summary>
        internal void UpdateGUIForLanguage(View parentView, Tile currentTile)
        {
            EraseUtil.DisposeAndErase<ImageView>(ref categoryBg);

            if (categoryInfoList != null)
            {
                foreach (var info in categoryInfoList)
                {
                    EraseUtil.DisposeAndErase<ImageView>(ref info.dot);
                    EraseUtil.DisposeAndErase(ref info.text);
                }
                FSLogger.Debug("DisposeAndErase done");
                categoryInfoList.Clear();
                FSLogger.Debug("categoryInfoList clear");
            }

            {
                UpdateCategory(parentView, currentTile);
                FSLogger.Debug("UpdateCategory done");
            }
        }
    }
}
