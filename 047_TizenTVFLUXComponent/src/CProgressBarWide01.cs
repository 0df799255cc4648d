/*
 * Builds a wide single-row preset: a horizontal root layout with a current-value text box, then a
 * progress bar, then a total-value text box. Each element's name is mapped to a dashed id and that
 * id to the component, the same two-map registration used by the other presets here. The two text
 * boxes are 17 units wide, use Reserved width and start hidden, while the bar uses Shared width
 * and is not hidden.
 */
using System.Linq;
 
using Tizen.NUI.BaseComponents;
using Tizen.TV.UIFW.UIConfig;
using static Tizen.TV.FLUX.Component.Constant;
using ColorChips = Tizen.TV.UIFW.UIConfig.ResourceUtility.ColorChips;

namespace Tizen.TV.FLUX.Component
{
    /// <summary>
    /// The CProgressBarWide01 is derived from the Tizen.TV.FLUX.PresetBase
    /// That provides functionality to define component's position information.
    /// </summary>
    /// <since_tizen> 6 </since_tizen>
    public class CProgressBarWide01 : PresetBase
    {
        /// <summary>
        /// Constructor of CProgressBarWide01.
        /// </summary>
        /// <since_tizen> 6 </since_tizen>
        public CProgressBarWide01()
        {
            Initialize();
        }

        private void Initialize()
        {
            Layout layout1 = new Layout(LayoutTypes.FlexH)
            {
                Name = ElementName.RootLayout,
            };

            // ItemGap 2 separates each text box from the bar by two units, and Rearrange off with
            // EnableRTL false apply the same layout rules to the row regardless of text direction.
            layout1.LayoutParam.ItemGap = 2;
            layout1.LayoutParam.Rearrange = RearrangeRules.Off;
            layout1.LayoutParam.Align = Aligns.CenterLeft;
            layout1.LayoutParam.WidthResizePolicy = ResizePolicyTypes.MatchParent;
            layout1.LayoutParam.HeightResizePolicy = ResizePolicyTypes.MatchParent;
            layout1.LayoutParam.EnableRTL = false;

            this.ElementName[layout1.Name] = "1";
            this.elements["1"] = layout1;

            // Right-aligned so the number sits against the bar's left end; the total box below is
            // left-aligned to sit against the bar's right end.
            TextBox textbox1_1 = new TextBox(Components.TextBoxSingleLine_01)
            {
                Name = "CurrentValue",
                HorizontalAlign = HorizontalAlignment.Right,
                VerticalAlign = VerticalAlignment.Center,
                UnitSizeWidth = 17,
                PointSize = Constant.T28,
                ThemeTextColorChip = ColorChips.Basic18,
                TextWeight = Fonts.QuavilorOneUI600,
            };
            StateUtility.UpdateDisabledOpacityValue(textbox1_1, OPACITY_DIM);
            // Reserved width together with UnitSizeWidth 17 sizes this slot; the total box uses
            // the same pair.
            textbox1_1.LayoutParam.WidthResizePolicy = ResizePolicyTypes.Reserved;
            textbox1_1.LayoutParam.HeightResizePolicy = ResizePolicyTypes.MatchParent;

            this.ElementName[textbox1_1.Name] = "1-1";
            this.elements["1-1"] = textbox1_1;
            textbox1_1.Hide();


            // Shared width, unlike the two Reserved text boxes, is the policy by which the bar
            // takes part of the row's width.
            ProgressBar progressbar = new ProgressBar()
            {
                Name = Tizen.TV.FLUX.Component.Components.ProgressBar,
                UnitSizeHeight = 1,
            };
            progressbar.LayoutParam.WidthResizePolicy = ResizePolicyTypes.Shared;

            this.ElementName[progressbar.Name] = "1-2";
            this.elements["1-2"] = progressbar;



            // Matches CurrentValue in size, font and chip; only its name, left alignment and id
            // "1-3" differ.
            TextBox textbox1_3 = new TextBox(Components.TextBoxSingleLine_01)
            {
                Name = "TotalValue",
                HorizontalAlign = HorizontalAlignment.Left,
                VerticalAlign = VerticalAlignment.Center,
                UnitSizeWidth = 17,
                PointSize = Constant.T28,
                ThemeTextColorChip = ColorChips.Basic18,
                TextWeight = Fonts.QuavilorOneUI600,
            };
            StateUtility.UpdateDisabledOpacityValue(textbox1_3, OPACITY_DIM);
            textbox1_3.LayoutParam.WidthResizePolicy = ResizePolicyTypes.Reserved;
            textbox1_3.LayoutParam.HeightResizePolicy = ResizePolicyTypes.MatchParent;

            this.ElementName[textbox1_3.Name] = "1-3";
            this.elements["1-3"] = textbox1_3;
            textbox1_3.Hide();
        }
    }
}
