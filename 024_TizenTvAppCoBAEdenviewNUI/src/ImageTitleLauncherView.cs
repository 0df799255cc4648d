/*
 * Adds a centered single-line title over the item that ContentItemView provides. The title is
 * created on the first BindData and reused on later binds. Focus changes go straight to the base
 * class, and DisposeItem releases the title before the base item.
 */
using Tizen.TV.FLUX;
using Tizen.TV.FLUX.Component;
using Tizen.NUI;
using Tizen.TV.Service.CoBA.Common;

namespace Tizen.Tv.App.CoBA.Edenview.NUI
{
    internal class ImageTitleLauncherView : ContentItemView
    {
        private TextBox title = null;

        public ImageTitleLauncherView() : base()
        {
        }

        public override void BindData(TileViewModel data)
        {
            base.BindData(data);
            FSLogger.Debug();

            // Only the first bind creates, attaches and raises the title; later binds reuse the
            // same box.
            if (title == null)
            {
                title = new TextBox("C_TextBoxSingleLine_01")
                {
                    UnitSize = new UnitSize(imageUnfocusedSize.Width - 2, 5),
                    ThemeTextColorChip = "CC_Basic1100",
                    TextWeight = "QuavilorOneUI_600",
                    PointSize = Constant.T24,
                    OverflowOption = 4,
                    ParentOrigin = ParentOrigin.Center,
                    PivotPoint = ParentOrigin.Center,
                    PositionUsesPivotPoint = true,
                    VerticalAlign = VerticalAlignment.Center,
                    HorizontalAlign = HorizontalAlignment.Center,
                };
                SetChild(title);
                title.Show();
                title.RaiseToTop();
            }

            // The width is recomputed on every bind from imageUnfocusedSize and made two units
            // narrower. A width of 20 gives 18, and the height is always 5.
            title.UnitSize = new UnitSize(imageUnfocusedSize.Width - 2, 5);

            title.Text = data.CurrentElement.Title;
            this.UpdateLayout();
        }

        public override void OnFocused(TileViewModel tile, TtsPlayer.Mode ttsMode, int groupCount = 0, TileViewModel groupTile = null, string buttonText = null)
        {
            // buttonText is replaced with null in the base call.
            base.OnFocused(tile, ttsMode, groupCount, groupTile, null);
        }

        public override void OnUnfocused(TileViewModel tile, bool selected = false)
        {
            base.OnUnfocused(tile, selected);
        }
        public override void DisposeItem()
        {
            DisposeAndErase(ref title);
            base.DisposeItem();
        }
    }
}
