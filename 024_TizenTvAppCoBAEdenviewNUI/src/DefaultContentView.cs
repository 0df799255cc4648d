/*
 * Puts a single-line title strip over the bottom of the main image. The strip shows the element's
 * title while the tile is unfocused and is hidden while it is focused.
 */
using Tizen.NUI;
using Tizen.TV.FLUX.Component;
using Tizen.TV.Service.CoBA.Common;

namespace Tizen.Tv.App.CoBA.Edenview.NUI
{
    internal class DefaultContentView : ContentImageView
    {
        private TextTileBase defaultText;
        /// <summary>
        /// The text tile is not focusable, so focus stays on this tile. It is anchored
        /// bottom-centre through its parent origin, pivot point and PositionUsesPivotPoint, its
        /// width matches ContentImageView.contentPreiveWidth, and it is raised so it draws over the
        /// image.
        /// </summary>
        public DefaultContentView() : base()
        {
            defaultText = new TextTileSingleLine("C_TextTileSingleLine_01", false);
            defaultText.Name = "DefaultText";
            defaultText.UnitSizeHeight = 9;
            defaultText.UnitSizeWidth = ContentImageView.contentPreiveWidth;
            defaultText.CheckBoxVisibility = false;
            defaultText.Focusable = false;
            defaultText.ThemeBackgroundColorChip = "CC_Basic240";
            (defaultText.GetElement("MainText") as TextBox).PointSize = Constant.T24;
            (defaultText.GetElement("MainText") as TextBox).ThemeTextColorPreset = "CP_Info1100";
            defaultText.GetElement("MainTextLayout").UnitSizeHeight = 5;
            defaultText.ParentOrigin = ParentOrigin.BottomCenter;
            defaultText.PivotPoint = PivotPoint.BottomCenter;
            defaultText.PositionUsesPivotPoint = true;
            this.mainImage.Add(defaultText);
            defaultText.UpdateLayout();
            this.mainImage.UpdateLayout();
            defaultText.RaiseToTop();

        }

        public override bool OnSelected(TileViewModel tile)
        {
            // The base result is discarded and true is always returned.
            base.OnSelected(tile);
            return true;
        }


        public override void OnFocused(TileViewModel tile, TtsPlayer.Mode ttsMode, int groupCount, TileViewModel groupTile = null, string buttonText=null)
        {
            base.OnFocused(tile, ttsMode, groupCount, groupTile, buttonText);
            // The title is hidden while focused so it does not cover the focused content.
            defaultText?.Hide();
        }

        public override void OnUnfocused(TileViewModel tile, bool selected = false)
        {
            base.OnUnfocused(tile, selected);
            defaultText?.Show();
        }

        public override void BindData(TileViewModel data)
        {
            // A null CurrentElement sets the text to null; the layouts are updated and the strip
            // is raised again so the new text stays on top.
            using var check = new CheckTime("BindData BookMarkContentView");
            base.BindData(data);
            if (defaultText != null)
            {
                (defaultText.GetElement("MainText") as TextBox).Text = data.CurrentElement?.Title;
                defaultText.UpdateLayout();
                UpdateLayout();
                defaultText.RaiseToTop();
            }
        }

        public override void DisposeItem()
        {
            // The strip is released before the base tears down mainImage, which holds it.
            TileView.DisposeAndEraseComponent(ref defaultText);
            base.DisposeItem();
        }
    }
}
