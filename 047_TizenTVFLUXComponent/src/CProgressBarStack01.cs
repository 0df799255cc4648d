/*
 * Builds a vertical stack preset: a root FlexV layout holding a full-width progress bar and then
 * two horizontal rows, each with a left-aligned current-value text box and a right-aligned
 * total-value text box. Every element is registered twice, its name mapped to a dashed id in
 * ElementName and that id mapped to the component in elements, so the two maps must be kept in
 * step when an element is added or renamed. Both rows and all four text boxes are hidden at
 * construction, while the root layout and the progress bar are not. The first row's text uses
 * color chip Basic18 and the second row's uses Basic15.
 */
using Tizen.NUI.BaseComponents;
using Tizen.TV.UIFW.UIConfig;
using static Tizen.TV.FLUX.Component.Constant;
using ColorChips = Tizen.TV.UIFW.UIConfig.ResourceUtility.ColorChips;

namespace Tizen.TV.FLUX.Component
{
    /// <summary>
    /// The CProgressBarStack01 is derived from the Tizen.TV.FLUX.PresetBase
    /// That provides functionality to define component's position information.
    /// </summary>
    /// <since_tizen> 6 </since_tizen>
    public class CProgressBarStack01 : PresetBase
    {
        /// <summary>
        /// Constructor of CProgressBarStack01.
        /// </summary>
        /// <since_tizen> 6 </since_tizen>
        public CProgressBarStack01()
        {
            // Initialize runs inside the constructor, so both element maps are filled by the time
            // the object is returned.
            Initialize();
        }

        private void Initialize()
        {
            Layout layout1 = new Layout(LayoutTypes.FlexV)
            {
                Name = ElementName.RootLayout,
            };
            // ItemGap 1 puts one unit between the progress bar and each of the two rows, and
            // CenterLeft aligns all three children to the left edge.
            layout1.LayoutParam.ItemGap = 1;
            layout1.LayoutParam.Align = Aligns.CenterLeft;
            layout1.LayoutParam.WidthResizePolicy = ResizePolicyTypes.MatchParent;
            layout1.LayoutParam.HeightResizePolicy = ResizePolicyTypes.MatchParent;

            // The root is keyed by the ElementName.RootLayout constant rather than a literal, so
            // lookups by that constant resolve to id "1".
            this.ElementName[layout1.Name] = "1";
            this.elements["1"] = layout1;


            // The bar's height comes only from UnitSizeHeight 1; its width policy is the only
            // layout policy set on it, to fill the root's width.
            ProgressBar progressbar1_1 = new ProgressBar()
            {
                Name = Components.ProgressBar,
                UnitSizeHeight = 1,
            };
            progressbar1_1.LayoutParam.WidthResizePolicy = ResizePolicyTypes.MatchParent;

            this.ElementName[progressbar1_1.Name] = "1-1";
            this.elements["1-1"] = progressbar1_1;


            // The row's Name is the literal "1-2", the same string as its id, so its ElementName
            // entry maps "1-2" to "1-2".
            Layout layout1_2 = new Layout(LayoutTypes.FlexH)
            {
                Name = "1-2",
            };
            layout1_2.LayoutParam.ItemGap = 1;
            // Rearrange off and EnableRTL false apply the same layout rules to the row regardless
            // of text direction; the left and right text alignment is forced separately on each
            // box below.
            layout1_2.LayoutParam.Rearrange = RearrangeRules.Off;
            layout1_2.LayoutParam.Align = Aligns.CenterLeft;
            layout1_2.LayoutParam.WidthResizePolicy = ResizePolicyTypes.MatchParent;
            // Shared height is also used by row "1-3", so the two rows take part in the same
            // height sharing under the root.
            layout1_2.LayoutParam.HeightResizePolicy = ResizePolicyTypes.Shared;
            layout1_2.LayoutParam.EnableRTL = false;

            this.ElementName[layout1_2.Name] = "1-2";
            this.elements["1-2"] = layout1_2;
            // The row starts hidden along with both of its text boxes, so anything that shows the
            // row must also show the boxes it needs.
            layout1_2.Hide();


            TextBox textbox1_2_1 = new TextBox(Components.TextBoxSingleLine_01)
            {
                Name = "CurrentValue1",
                VerticalAlign = VerticalAlignment.Center,
                PointSize = Constant.T20,
                ThemeTextColorChip = ColorChips.Basic18,
                TextWeight = Fonts.QuavilorOneUI600,
            };
            // Applies the OPACITY_DIM level for the disabled state to this box; each of the four
            // text boxes repeats the same call.
            StateUtility.UpdateDisabledOpacityValue(textbox1_2_1, OPACITY_DIM);
            // Alignment is forced to the left here and to the right on the total box, so current
            // and total sit at opposite ends of the row.
            textbox1_2_1.SetTextAlwaysAlignLeft();
            // Both boxes in the row use Shared width, so they split the row's width between them.
            textbox1_2_1.LayoutParam.WidthResizePolicy = ResizePolicyTypes.Shared;
            textbox1_2_1.LayoutParam.HeightResizePolicy = ResizePolicyTypes.MatchParent;

            this.ElementName[textbox1_2_1.Name] = "1-2-1";
            this.elements["1-2-1"] = textbox1_2_1;
            textbox1_2_1.Hide();

            // Same settings as the current-value box except for its name, its id "1-2-2" and its
            // forced right alignment.
            TextBox textbox1_2_2 = new TextBox(Components.TextBoxSingleLine_01)
            {
                Name = "TotalValue1",
                VerticalAlign = VerticalAlignment.Center,
                PointSize = Constant.T20,
                ThemeTextColorChip = ColorChips.Basic18,
                TextWeight = Fonts.QuavilorOneUI600,
            };
            StateUtility.UpdateDisabledOpacityValue(textbox1_2_2, OPACITY_DIM);
            textbox1_2_2.SetTextAlwaysAlignRight();
            textbox1_2_2.LayoutParam.WidthResizePolicy = ResizePolicyTypes.Shared;
            textbox1_2_2.LayoutParam.HeightResizePolicy = ResizePolicyTypes.MatchParent;

            this.ElementName[textbox1_2_2.Name] = "1-2-2";
            this.elements["1-2-2"] = textbox1_2_2;
            textbox1_2_2.Hide();


            // This second row copies every layout parameter of row "1-2"; only its text boxes'
            // color chip differs.
            Layout layout1_3 = new Layout(LayoutTypes.FlexH)
            {
                Name = "1-3",
            };
            layout1_3.LayoutParam.ItemGap = 1;
            layout1_3.LayoutParam.Rearrange = RearrangeRules.Off;
            layout1_3.LayoutParam.Align = Aligns.CenterLeft;
            layout1_3.LayoutParam.WidthResizePolicy = ResizePolicyTypes.MatchParent;
            layout1_3.LayoutParam.HeightResizePolicy = ResizePolicyTypes.Shared;
            layout1_3.LayoutParam.EnableRTL = false;

            this.ElementName[layout1_3.Name] = "1-3";
            this.elements["1-3"] = layout1_3;
            layout1_3.Hide();


            // Basic15 is what sets this row's text apart from the first row's Basic18; size,
            // weight and alignment match the first row.
            TextBox textbox1_3_1 = new TextBox(Components.TextBoxSingleLine_01)
            {
                Name = "CurrentValue2",
                VerticalAlign = VerticalAlignment.Center,
                PointSize = Constant.T20,
                ThemeTextColorChip = ColorChips.Basic15,
                TextWeight = Fonts.QuavilorOneUI600,
            };
            StateUtility.UpdateDisabledOpacityValue(textbox1_3_1, OPACITY_DIM);
            textbox1_3_1.SetTextAlwaysAlignLeft();
            textbox1_3_1.LayoutParam.WidthResizePolicy = ResizePolicyTypes.Shared;
            textbox1_3_1.LayoutParam.HeightResizePolicy = ResizePolicyTypes.MatchParent;

            this.ElementName[textbox1_3_1.Name] = "1-3-1";
            this.elements["1-3-1"] = textbox1_3_1;
            textbox1_3_1.Hide();

            // Mirrors TotalValue1 in the first row, with the Basic15 chip and id "1-3-2".
            TextBox textbox1_3_2 = new TextBox(Components.TextBoxSingleLine_01)
            {
                Name = "TotalValue2",
                VerticalAlign = VerticalAlignment.Center,
                PointSize = Constant.T20,
                ThemeTextColorChip = ColorChips.Basic15,
                TextWeight = Fonts.QuavilorOneUI600,
            };
            StateUtility.UpdateDisabledOpacityValue(textbox1_3_2, OPACITY_DIM);
            textbox1_3_2.SetTextAlwaysAlignRight();
            textbox1_3_2.LayoutParam.WidthResizePolicy = ResizePolicyTypes.Shared;
            textbox1_3_2.LayoutParam.HeightResizePolicy = ResizePolicyTypes.MatchParent;

            this.ElementName[textbox1_3_2.Name] = "1-3-2";
            this.elements["1-3-2"] = textbox1_3_2;
            textbox1_3_2.Hide();

        }
    }
}
