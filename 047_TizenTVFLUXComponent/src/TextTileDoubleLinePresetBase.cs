/*
 * Builds the common two-line text tile: a root frame, a padded horizontal row for an optional
 * check box, and a vertical column. The column holds MainText above a horizontal sub-text row that
 * contains SubText1. Check box, progress bar and component area get keys in ElementName, but no
 * element is created for them here. The constructor overrides TextTilePreset's tile and image
 * sizes before any child reads them, and records a timing mark after each step for the leaf tile
 * to stop.
 */
using Tizen.NUI;

namespace Tizen.TV.FLUX.Component
{
    public class TextTileDoubleLinePresetBase : TextTilePreset
    {
        /// <summary>
        /// The sub-text row's height in units. At 4, together with MainText's default 6, it gives
        /// 10 units of text stacked in the column.
        /// </summary>
        readonly int subTextHeight;

        public TextTileDoubleLinePresetBase()
        {
            // default value settings
            DefaultUnitSize = new UnitSize(49, 16);
            ImageDefaultUnitSize = new UnitSize(9, 9);
            ImageMinimumUnitSize = new UnitSize(4, 4);
            subTextHeight = 4;

            // create layout and UI components
            ElementName["RootLayout"] = "1";
            CreateLayout("1", LayoutTypes.Frame);

            performanceTracker.Record(string.Format("{0} TextTileDoubleLinePresetBase - RootLayout", this));

            ElementName[CHECKBOXLAYOUT] = "1-2";
            Layout checkBoxLayout1_2 = CreateLayout("1-2", LayoutTypes.FlexH);
            checkBoxLayout1_2.LayoutParam.WidthResizePolicy = ResizePolicyTypes.MatchParent;
            checkBoxLayout1_2.LayoutParam.HeightResizePolicy = ResizePolicyTypes.MatchParent;
            // Left and right padding come from Padding's Start and End, 3 units each by default;
            // Padding's top and bottom are not applied here.
            checkBoxLayout1_2.LayoutParam.Padding.Left = Padding.Start;
            checkBoxLayout1_2.LayoutParam.Padding.Right = Padding.End;
            checkBoxLayout1_2.LayoutParam.Align = Aligns.Center;
            checkBoxLayout1_2.LayoutParam.ItemGap = 1;
            checkBoxLayout1_2.LayoutParam.Rearrange = RearrangeRules.Off;

            performanceTracker.Record(string.Format("{0} TextTileDoubleLinePresetBase - CheckBoxLayout", this));

            //checkbox
            ElementName[CHECKBOX] = "1-2-1";

            // The CheckBox key "1-2-1" set above only reserves a name. The check box itself is
            // created later, for example through CreateCheckBox.
            performanceTracker.Record(string.Format("{0} TextTileDoubleLinePresetBase - CheckBox", this));

            ElementName[PROGRESSBARLAYOUT] = "1-2-3";
            // The column takes width in row "1-2" through the Shared policy with weight 1 and
            // stacks its children with no gap.
            Layout layout1_2_3 = CreateLayout("1-2-3", LayoutTypes.FlexV);
            layout1_2_3.LayoutParam.HeightResizePolicy = ResizePolicyTypes.MatchParent;
            layout1_2_3.LayoutParam.WidthResizePolicy = ResizePolicyTypes.Shared;
            layout1_2_3.LayoutParam.Weight = 1;
            layout1_2_3.LayoutParam.ItemGap = 0;
            layout1_2_3.LayoutParam.Align = Aligns.Center;

            performanceTracker.Record(string.Format("{0} TextTileDoubleLinePresetBase - ProgressBarLayout", this));

            //maintext
            ElementName["MainText"] = "1-2-3-1";
            TextBox mainText = CreateTextBoxCP("1-2-3-1", "C_TextBoxSingleLine_01", "CP_Info1100", Constant.T28, HorizontalAlignment.Begin);
            mainText.LayoutParam.WidthResizePolicy = ResizePolicyTypes.MatchParent;
            // MainText's height comes from MainTextHeight, 6 units by default, and overflowing
            // text is clipped.
            mainText.UnitSizeHeight = MainTextHeight;
            mainText.OverflowOption = TextBox.OverflowTypes.Clipping;
            mainText.State.ChangeStatePropertyValue(StateUtility.Basic, "TextWeight", "QuavilorOneUI_600");
            mainText.State.ChangeStatePropertyValue(StateUtility.Focused, "TextWeight", "QuavilorOneUI_700");

            performanceTracker.Record(string.Format("{0} TextTileDoubleLinePresetBase - MainText", this));

            ElementName["SubTextLayout"] = "1-2-3-2";
            Layout subTextLayout = CreateLayout("1-2-3-2", LayoutTypes.FlexH);
            subTextLayout.LayoutParam.WidthResizePolicy = ResizePolicyTypes.MatchParent;
            subTextLayout.UnitSizeHeight = subTextHeight;
            subTextLayout.LayoutParam.ItemGap = 1;
            subTextLayout.LayoutParam.Align = Aligns.Center;
            subTextLayout.LayoutParam.Rearrange = RearrangeRules.Off;

            performanceTracker.Record(string.Format("{0} TextTileDoubleLinePresetBase - SubTextLayout", this));

            //progressbar
            ElementName[PROGRESSBAR] = "1-2-3-3";

            // As with the check box, only the key "1-2-3-3" is set for the progress bar; no
            // element exists yet.
            performanceTracker.Record(string.Format("{0} TextTileDoubleLinePresetBase - ProgressBar", this));

            //subtext
            ElementName["SubText1"] = "1-2-3-2-1";
            // SubText1 starts with weight 1 and full row height. Subclasses that add SubText2 to
            // this row may change the weight.
            TextBox textBox1_2_3_2_1 = CreateTextBoxCP("1-2-3-2-1", "C_TextBoxSingleLine_01", "CP_Info180", Constant.T20, HorizontalAlignment.Begin);
            textBox1_2_3_2_1.LayoutParam.HeightResizePolicy = ResizePolicyTypes.MatchParent;
            textBox1_2_3_2_1.LayoutParam.WidthResizePolicy = ResizePolicyTypes.Shared;
            textBox1_2_3_2_1.LayoutParam.Weight = 1;
            textBox1_2_3_2_1.State.ChangeStatePropertyValue(StateUtility.Basic, "TextWeight", "QuavilorOneUI_400");
            textBox1_2_3_2_1.State.ChangeStatePropertyValue(StateUtility.Focused, "TextWeight", "QuavilorOneUI_600");

            performanceTracker.Record(string.Format("{0} TextTileDoubleLinePresetBase - SubText1", this));

            // ComponentArea gets key "1-2-3-2-3", but no element is created for it here.
            ElementName["ComponentArea"] = "1-2-3-2-3";

            performanceTracker.Record(string.Format("{0} TextTileDoubleLinePresetBase - ComponentArea", this));
        }
    }
}
