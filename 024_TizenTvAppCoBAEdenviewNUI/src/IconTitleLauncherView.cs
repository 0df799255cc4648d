/*
 * Renders a launcher tile as a colored ImageTileBasic with a centered flex column of icon, title
 * and optional subtitle laid over it. The constructor builds this tree once at the inherited
 * unfocused size of 13x13. BindData fills the tree from the tile model, choosing the icon path and
 * hiding empty parts, then resets the size and relays out. OnFocused and OnUnfocused move focus in
 * and out of the children and switch the text overflow options. Every path ends in UpdateLayout,
 * which lays out children before their containers, and DisposeItem releases the components in the
 * same inner-to-outer order.
 */
using Tizen.TV.FLUX.Component;
using Tizen.TV.FLUX;
using Tizen.NUI;
using Tizen.NUI.BaseComponents;
using Tizen.TV.Service.CoBA.Common;

namespace Tizen.Tv.App.CoBA.Edenview.NUI
{
    internal class IconTitleLauncherView : LauncherBaseView
    {
        private Layout iconTextLayout = null;
        private EdenImageBox icon = null;
        private TextBox title = null;
        private TextBox subtitle = null;
        private ImageTileBasic imageTile = null;
        private bool hasIcon = false;

        public IconTitleLauncherView()
        {
            // CheckTime wraps only the tile creation, so the timed span ends before the checkbox
            // is hidden and the main image is recolored.
            using (new CheckTime("Create C_ImageTileBasic_01"))
            {
                imageTile = new ImageTileBasic("C_ImageTileBasic_01")
                {
                    Name = "ImageTile",
                    UnitSize = unfocusedSize,
                    Focusable = false,
                };
            }
            (imageTile.GetElement("CheckBox") as CheckBox)?.Hide();
            (imageTile.GetElement("MainImage") as ImageBox).BackgroundColor = Utility.Hex2Color(0x0EA2D9);

            // The tile is laid out once, after the checkbox was hidden and the main image
            // recolored, and only then set as this view's child.
            imageTile.UpdateLayout();
            SetChild(imageTile);

            // The flex layout matches the tile's unfocused size and is pinned by its center to the
            // tile's center, with no item gap or top padding, so icon, title and subtitle stack
            // directly against each other.
            iconTextLayout = new Layout(LayoutTypes.LayoutFlex);
            iconTextLayout.UnitSize = unfocusedSize;
            iconTextLayout.ParentOrigin = ParentOrigin.Center;
            iconTextLayout.PivotPoint = ParentOrigin.Center;
            iconTextLayout.PositionUsesPivotPoint = true;
            iconTextLayout.LayoutParam.Align = Aligns.Center;
            iconTextLayout.LayoutParam.ItemGap = 0;
            iconTextLayout.LayoutParam.Padding.Top = 0;
            imageTile.Add(iconTextLayout);

            icon = new EdenImageBox
            {
                UnitSize = new UnitSize(6, 6)
            };
            iconTextLayout.Add(icon);

            title = new TextBox("C_TextBoxSingleLine_01")
            {
                UnitSize = new UnitSize(12, 4),
                ThemeTextColorChip = "CC_Basic1100",
                PointSize = Constant.T20,
                HorizontalAlign = HorizontalAlignment.Center,
                VerticalAlign = VerticalAlignment.Center,
                OverflowOption = 4,
            };
            iconTextLayout.Add(title);

            subtitle = new TextBox("C_TextBoxSingleLine_01")
            {
                UnitSize = new UnitSize(12, 4),
                ThemeTextColorChip = "CC_Basic1100",
                PointSize = Constant.T16,
                HorizontalAlign = HorizontalAlignment.Center,
                VerticalAlign = VerticalAlignment.Top,
                OverflowOption = 4,
            };
            iconTextLayout.Add(subtitle);

            // The subtitle starts hidden; BindData shows it only when the model supplies non-blank
            // text.
            subtitle.Hide();
        }

        /// <summary>
        /// Inner components are laid out first, then the flex layout and the tile that hold them,
        /// and the base view last.
        /// </summary>
        public override void UpdateLayout()
        {
            icon.UpdateLayout();
            title.UpdateLayout();
            subtitle.UpdateLayout();
            iconTextLayout.UpdateLayout();
            imageTile.UpdateLayout();
            base.UpdateLayout();
        }

        public override void BindData(TileViewModel data)
        {
            base.BindData(data);

            // An icon counts as present when either path is non-empty, so whitespace-only paths
            // count as present, unlike the subtitle check below. For FocusedIcon "" and
            // UnfocusedIcon "a.png", hasIcon is true and "a.png" is loaded.
            hasIcon = !string.IsNullOrEmpty(data.CurrentElement.FocusedIcon) || !string.IsNullOrEmpty(data.CurrentElement.UnfocusedIcon);

            if (hasIcon)
            {
                // An empty or null focused icon falls back to the unfocused one.
                icon.SetImage(string.IsNullOrEmpty(data.CurrentElement.FocusedIcon) ? data.CurrentElement.UnfocusedIcon : data.CurrentElement.FocusedIcon, data.Tile, true);
                icon.Show();
            }
            else
            {
                icon.Hide();
            }

            title.Text = data.CurrentElement.Title;
            subtitle.Text = data.CurrentElement.Subtitle;

            // Null, empty or whitespace-only subtitles are hidden; the text assigned above stays
            // on the box but is not shown.
            if (string.IsNullOrWhiteSpace(data.CurrentElement.Subtitle))
            {
                subtitle.Hide();
            }
            else
            {
                subtitle.Show();
            }
            FSLogger.Debug($"title = {title.Text}, subtitle = {subtitle.Text}");

            // Binding always returns the view to the unfocused 13x13 size before relayout,
            // whatever size it had before.
            UnitSize = unfocusedSize;
            this.UpdateLayout();
        }

        public override void OnFocused(TileViewModel tile, TtsPlayer.Mode ttsMode, int groupCount = 0, TileViewModel groupTile = null, string buttonText = null)
        {
            // Overflow option 4 is set again here because OnUnfocused on a selected tile switches
            // both text boxes to 1.
            title.OverflowOption = 4;
            subtitle.OverflowOption = 4;
            title.SetFocus();
            subtitle.SetFocus();
            imageTile.SetFocus();
            (imageTile.GetElement("MainImage") as ImageBox).BackgroundColor = Utility.Hex2Color(0x0EA2D9);
            this.UpdateLayout();
            FSLogger.Debug($"{UnitSizeWidth}, {UnitSizeHeight}");
            // buttonText is not forwarded, so the base call receives its default.
            base.OnFocused(tile, ttsMode, groupCount, groupTile);
        }

        public override void OnUnfocused(TileViewModel tile, bool selected = false)
        {
            // This branches on the view's Selected property, not on the selected argument. An
            // unselected tile drops focus from its children, while a selected one keeps it and
            // only switches the text boxes to option 1 with auto-scroll off.
            if (!Selected)
            {
                subtitle.KillFocus();
                title.KillFocus();
                imageTile.KillFocus();
            }
            else
            {
                title.OverflowOption = 1;
                subtitle.OverflowOption = 1;
                title.EnableAutoScroll = false;
                subtitle.EnableAutoScroll = false;
            }
            (imageTile.GetElement("MainImage") as ImageBox).BackgroundColor = Utility.Hex2Color(0x0EA2D9);
            // The main image color is reapplied on both focus changes before this relayout.
            this.UpdateLayout();
            FSLogger.Debug($"{UnitSizeWidth}, {UnitSizeHeight}");
            // Base always receives false for selected, whatever the caller passed in.
            base.OnUnfocused(tile, false);
        }

        public override void DisposeItem()
        {
            // Components are released inside-out: the three children, then the flex layout holding
            // them, then the tile holding the layout, and the base view last.
            DisposeAndEraseComponent(ref icon);
            DisposeAndEraseComponent(ref title);
            DisposeAndEraseComponent(ref subtitle);
            DisposeAndEraseLayout(ref iconTextLayout);
            DisposeAndEraseComponent(ref imageTile);
            base.DisposeItem();
        }
    }
}
