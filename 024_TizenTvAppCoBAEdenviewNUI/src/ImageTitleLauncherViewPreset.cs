/*
 * Builds a card that fills its parent with a layout holding an image, with a centered title and a
 * hidden inner line nested under that image. The title is shown and raised to the top so it is
 * drawn above the image, and the line starts hidden.
 */
using Tizen.NUI;
using Tizen.TV.FLUX;
using Tizen.TV.FLUX.Component;
using Tizen.NUI.BaseComponents;

namespace Tizen.Tv.App.CoBA.Edenview.NUI
{
    /// <summary>
    /// This is the device icon with device title preset.
    /// </summary>
    class ImageTitleLauncherViewPreset : CardPresetBase
    {
        public ImageTitleLauncherViewPreset()
        {
            Layout imgTitleLayout = new Layout()
            {
                Name = "ImageTitleLayout",
                LayoutParam =
                {
                    HeightResizePolicy = ResizePolicyTypes.FillToParent,
                    WidthResizePolicy = ResizePolicyTypes.FillToParent,
                    Align = Aligns.CenterV,
                }
            };
            // The layout fills the parent and is centered on the vertical axis, so the image
            // placed in it is centered too.
            AddToElementTree("1-2", imgTitleLayout, "imateTitleLayout");

            ImageBox image = new ImageBox() {
                Name = "Image",
                Focusable = false,
            };
            AddToElementTree("1-2-1", image, "image");

            TextBox title = new TextBox("C_TextBoxSingleLine_01")
            {
                ThemeTextColorChip = "CC_Basic1100",
                TextWeight = "QuavilorOneUI_600",
                PointSize = Constant.T36,
                OverflowOption = 4,
                ParentOrigin = Tizen.NUI.ParentOrigin.Center,
                PivotPoint = Tizen.NUI.PivotPoint.Center,
                PositionUsesPivotPoint = true,
                VerticalAlign = VerticalAlignment.Center,
                HorizontalAlign = HorizontalAlignment.Center,
            };
            // The title is added under the image's key with a center origin and pivot, so it sits
            // over the middle of the image. RaiseToTop puts it above its siblings in draw order.
            title.Show();
            title.RaiseToTop();
            AddToElementTree("1-2-1-1", title, "title");

            InnerLine line = new InnerLine() {
                Name = "InnerLine"
            };
            // The inner line starts hidden and has to be shown explicitly.
            line.Hide();
            AddToElementTree("1-2-1-2", line, "hcInnerLine");
        }
    }
}
