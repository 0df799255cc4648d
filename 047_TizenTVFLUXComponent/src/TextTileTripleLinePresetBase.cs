/*
 * Builds the element tree of a three-line text tile preset, all in the constructor. There is a
 * Frame root "1", a horizontal row "1-2" for checkbox, main image and text column "1-2-3", and
 * further ids under "1-2-3-" for main text, a sub-text row "1-2-3-2" with two texts and a
 * component area, a second sub-text and a progress bar. Unit sizes are set first because the image
 * reads them later. Each element step is followed by a performanceTracker.Record call carrying the
 * preset's string form. Some names are mapped to ids without creating an element here.
 */
using Tizen.TV.FLUX.Component;
using Tizen.TV.FLUX;
using Tizen.NUI;
using Tizen.NUI.BaseComponents;

namespace Tizen.TV.FLUX.Component
{
    public class TextTileTripleLinePresetBase : TextTilePreset
    {
        /// <summary>
        /// Height in units of the sub-text row "1-2-3-2". It is readonly, so it can only be set in
        /// the constructor, and it must be assigned before that row is configured.
        /// </summary>
        private readonly int SubText1Height;
        /// <summary>
        /// Height in units of the second sub-text "1-2-3-3". Like SubText1Height it is 4, and it is
        /// assigned before that text box reads it.
        /// </summary>
        private readonly int SubText2Height;

        public TextTileTripleLinePresetBase() : base()
        {
            // These sizes are set before any element is created. The main image reads
            // ImageDefaultUnitSize and ImageMinimumUnitSize further down, so moving these lines
            // below that point would give the image the values held before these assignments.
            this.DefaultUnitSize = new UnitSize(49, 20);
            this.ImageDefaultUnitSize = new UnitSize(9, 9);
            this.ImageMinimumUnitSize = new UnitSize(4, 4);

            SubText1Height = 4;
            SubText2Height = 4;

            ElementName["RootLayout"] = "1";
            // The root uses a Frame layout and, unlike the layouts below, gets no further
            // configuration here.
            this.CreateLayout("1", LayoutTypes.Frame);
            performanceTracker.Record(
                $"{this} TextTileTripleLinePresetBase - RootLayout");

            /* CheckBox and Icon Layout */
            ElementName[CHECKBOXLAYOUT] = "1-2";
            // Horizontal row for the checkbox, image and text column. It takes full parent width
            // and Shared height, copies its horizontal padding from Padding.Start and Padding.End
            // as they stand at this point in construction, and centers its items with a gap of 1
            // and rearranging off.
            Layout icon1_panel = this.CreateLayout("1-2", LayoutTypes.FlexH);
            icon1_panel.LayoutParam.WidthResizePolicy = ResizePolicyTypes.MatchParent;
            icon1_panel.LayoutParam.HeightResizePolicy = ResizePolicyTypes.Shared;
            icon1_panel.LayoutParam.Padding.Left = this.Padding.Start;
            icon1_panel.LayoutParam.Padding.Right = this.Padding.End;
            icon1_panel.LayoutParam.Align = Aligns.Center;
            icon1_panel.LayoutParam.ItemGap = 1;
            icon1_panel.LayoutParam.Rearrange = RearrangeRules.Off;

            /* Start of CheckBox */
            ElementName[CHECKBOX] = "1-2-1";
            // The checkbox slot only gets its name and a tracker entry; no element is created for
            // id 1-2-1 in this constructor.
            performanceTracker.Record(
                $"{this} TextTileTripleLinePresetBase - CheckBox");

            /* Start of Main Image */
            ElementName["MainImage"] = "1-2-2";
            // The main image is 9x9 units from ImageDefaultUnitSize, with ImageMinimumUnitSize
            // (4x4) as its floor, and Reserved on both axes.
            ImageBox icon2 = this.CreateImageBox("1-2-2");
            icon2.LayoutParam.WidthResizePolicy = ResizePolicyTypes.Reserved;
            icon2.LayoutParam.HeightResizePolicy = ResizePolicyTypes.Reserved;
            icon2.UnitSize = ImageDefaultUnitSize;
            icon2.MinimumUnitSize = ImageMinimumUnitSize;
            // State propagation is switched off for the image, and its disabled opacity is given
            // separately through StateUtility with Constant.OPACITY_DIM.
            icon2.EnablePropagateState = false;
            StateUtility.UpdateDisabledOpacityValue(icon2, Constant.OPACITY_DIM);
            performanceTracker.Record(
                $"{this} TextTileTripleLinePresetBase - MainImage");


            ElementName[PROGRESSBARLAYOUT] = "1-2-3";
            // The text column is registered under PROGRESSBARLAYOUT, so that name refers to this
            // vertical layout and not only to the progress bar. It fills the row's height, shares
            // width with weight 1, and is centered with no item gap.
            Layout text_panel = this.CreateLayout("1-2-3", LayoutTypes.FlexV);
            text_panel.LayoutParam.HeightResizePolicy = ResizePolicyTypes.MatchParent;
            text_panel.LayoutParam.WidthResizePolicy = ResizePolicyTypes.Shared;
            text_panel.LayoutParam.Weight = 1;
            text_panel.LayoutParam.ItemGap = 0;
            text_panel.LayoutParam.Align = Aligns.Center;
            performanceTracker.Record(
                $"{this} TextTileTripleLinePresetBase - ProgressBarLayout");

            /* Start of Title */
            ElementName["MainText"] = "1-2-3-1";
            // The title takes full column width and its height from MainTextHeight, which this
            // class reads but does not set.
            TextBox mainText = this.CreateTextBoxCP("1-2-3-1", "C_TextBoxSingleLine_01", "CP_Info1100", Constant.T28, Tizen.NUI.HorizontalAlignment.Begin);
            mainText.LayoutParam.WidthResizePolicy = ResizePolicyTypes.MatchParent;
            mainText.UnitSizeHeight = MainTextHeight;
            mainText.OverflowOption = 4;

            // Each text box gets one TextWeight for the Basic state and another for Focused. The
            // title steps from _600 to _700; the sub-texts below step from _400 to _600.
            mainText.State.ChangeStatePropertyValue(StateUtility.Basic, "TextWeight", "QuavilorOneUI_600");
            mainText.State.ChangeStatePropertyValue(StateUtility.Focused, "TextWeight", "QuavilorOneUI_700");

            performanceTracker.Record(
                $"{this} TextTileTripleLinePresetBase - MainText");


            /* Start of Sub Text Layout */
            ElementName["SubText1Layout"] = "1-2-3-2";
            // Row for the first sub-text line, SubText1Height (4) units tall and full width, with
            // gap 1, centered items and rearranging off. Its children use ids 1-2-3-2-1 to
            // 1-2-3-2-3.
            Layout subText1_panel = this.CreateLayout("1-2-3-2", LayoutTypes.FlexH);
            subText1_panel.LayoutParam.WidthResizePolicy = ResizePolicyTypes.MatchParent;
            subText1_panel.UnitSizeHeight = SubText1Height;
            subText1_panel.LayoutParam.ItemGap = 1;
            subText1_panel.LayoutParam.Align = Aligns.Center;
            subText1_panel.LayoutParam.Rearrange = RearrangeRules.Off;
            performanceTracker.Record(
                $"{this} TextTileTripleLinePresetBase - SubText1Layout");

            /* Start of Sub Text 2 */
            ElementName["SubText2-1"] = "1-2-3-3";
            // The second sub-text line is created before the two sub-texts of the row above. It
            // uses Constant.T20 and is SubText2Height (4) units tall.
            TextBox subText2 = this.CreateTextBoxCP("1-2-3-3", "C_TextBoxSingleLine_01", "CP_Info180", Constant.T20, Tizen.NUI.HorizontalAlignment.Begin);
            subText2.LayoutParam.WidthResizePolicy = ResizePolicyTypes.MatchParent;
            subText2.UnitSizeHeight = SubText2Height;

            subText2.State.ChangeStatePropertyValue(StateUtility.Basic, "TextWeight", "QuavilorOneUI_400");
            subText2.State.ChangeStatePropertyValue(StateUtility.Focused, "TextWeight", "QuavilorOneUI_600");

            performanceTracker.Record(
                $"{this} TextTileTripleLinePresetBase - SubText2-1");

            /* Start of ProgressBar */
            ElementName[PROGRESSBAR] = "1-2-3-4";
            // As with the checkbox, the progress bar slot is only named and traced here.
            performanceTracker.Record(
                $"{this} TextTileTripleLinePresetBase - ProgressBar");

            /* Start of Sub Text 1 */
            ElementName["SubText1-1"] = "1-2-3-2-1";
            TextBox subText1_1 = this.CreateTextBoxCP("1-2-3-2-1", "C_TextBoxSingleLine_01", "CP_Info180", Constant.T20, Tizen.NUI.HorizontalAlignment.Begin);
            // Both row sub-texts fill the row's height and take Shared width with weight 1 each.
            subText1_1.LayoutParam.HeightResizePolicy = ResizePolicyTypes.MatchParent;
            subText1_1.LayoutParam.WidthResizePolicy = ResizePolicyTypes.Shared;
            subText1_1.LayoutParam.Weight = 1;

            subText1_1.State.ChangeStatePropertyValue(StateUtility.Basic, "TextWeight", "QuavilorOneUI_400");
            subText1_1.State.ChangeStatePropertyValue(StateUtility.Focused, "TextWeight", "QuavilorOneUI_600");
            performanceTracker.Record(
                $"{this} TextTileTripleLinePresetBase - SubText1-1");

            ElementName["SubText1-2"] = "1-2-3-2-2";
            TextBox subText1_2 = this.CreateTextBoxCP("1-2-3-2-2", "C_TextBoxSingleLine_01", "CP_Info180", Constant.T20, Tizen.NUI.HorizontalAlignment.Begin);
            subText1_2.LayoutParam.HeightResizePolicy = ResizePolicyTypes.MatchParent;
            subText1_2.LayoutParam.WidthResizePolicy = ResizePolicyTypes.Shared;
            subText1_2.LayoutParam.Weight = 1;

            subText1_2.State.ChangeStatePropertyValue(StateUtility.Basic, "TextWeight", "QuavilorOneUI_400");
            subText1_2.State.ChangeStatePropertyValue(StateUtility.Focused, "TextWeight", "QuavilorOneUI_600");
            performanceTracker.Record(
                $"{this} TextTileTripleLinePresetBase - SubText1-2");

            /* Start of Component Area */
            ElementName["ComponentArea"] = "1-2-3-2-3";
            // The component area is likewise only named here, as the last id under the 1-2-3-2
            // row.
            performanceTracker.Record(
                $"{this} TextTileTripleLinePresetBase - ComponentArea");
        }
    }
}
