/*
 * Builds the common one-line text tile: a root frame, a padded horizontal row for an optional
 * check box, and a vertical column containing the MainTextLayout row with MainText. Check box,
 * progress bar and component area get keys in ElementName but are not created here. Unlike the
 * double-line base, it keeps TextTilePreset's sizes, so tile images are 7 by 7. It records timing
 * after each step for the leaf tile to stop.
 */
using Tizen.NUI;

namespace Tizen.TV.FLUX.Component
{
    public class TextTileSingleLinePresetBase : TextTilePreset
    {
        public TextTileSingleLinePresetBase()
        {
            // create layout and UI components
            ElementName["RootLayout"] = "1";
            CreateLayout("1", LayoutTypes.Frame);

            performanceTracker.Record(string.Format("{0} TextTileSingleLinePresetBase - RootLayout", this));

            ElementName[CHECKBOXLAYOUT] = "1-2";
            Layout checkBoxLayout1_2 = CreateLayout("1-2", LayoutTypes.FlexH);
            checkBoxLayout1_2.LayoutParam.WidthResizePolicy = ResizePolicyTypes.MatchParent;
            checkBoxLayout1_2.LayoutParam.HeightResizePolicy = ResizePolicyTypes.MatchParent;
            // With the default Padding this is 3 units on each side.
            checkBoxLayout1_2.LayoutParam.Padding.Left = Padding.Start;
            checkBoxLayout1_2.LayoutParam.Padding.Right = Padding.End;
            checkBoxLayout1_2.LayoutParam.Align = Aligns.Center;
            checkBoxLayout1_2.LayoutParam.ItemGap = 1;
            checkBoxLayout1_2.LayoutParam.Rearrange = RearrangeRules.Off;

            //checkbox
            ElementName[CHECKBOX] = "1-2-1";

            // The CheckBox key set above only reserves a name; the check box is created later, if
            // at all.
            performanceTracker.Record(string.Format("{0} TextTileSingleLinePresetBase - CheckBox", this));

            ElementName[PROGRESSBARLAYOUT] = "1-2-3";
            // The column takes width in row "1-2" through the Shared policy with weight 1 and
            // stacks its children with no gap, centered.
            Layout layout1_2_3 = CreateLayout("1-2-3", LayoutTypes.FlexV);
            layout1_2_3.LayoutParam.HeightResizePolicy = ResizePolicyTypes.MatchParent;
            layout1_2_3.LayoutParam.WidthResizePolicy = ResizePolicyTypes.Shared;
            layout1_2_3.LayoutParam.Weight = 1;
            layout1_2_3.LayoutParam.ItemGap = 0;
            layout1_2_3.LayoutParam.Align = Aligns.Center;

            performanceTracker.Record(string.Format("{0} TextTileSingleLinePresetBase - ProgressBarLayout", this));

            // ComponentArea gets key "1-2-4", but no element is created for it here.
            ElementName["ComponentArea"] = "1-2-4";

            performanceTracker.Record(string.Format("{0} TextTileSingleLinePresetBase - ComponentArea", this));

            ElementName["MainTextLayout"] = "1-2-3-1";
            Layout layout1_2_3_2 = CreateLayout("1-2-3-1", LayoutTypes.FlexH);
            layout1_2_3_2.LayoutParam.WidthResizePolicy = ResizePolicyTypes.MatchParent;
            // The row's height is MainTextHeight, 6 units by default, and MainText fills it
            // through MatchParent.
            layout1_2_3_2.UnitSizeHeight = MainTextHeight;
            layout1_2_3_2.LayoutParam.Rearrange = RearrangeRules.Off;

            performanceTracker.Record(string.Format("{0} TextTileSingleLinePresetBase - MainTextLayout", this));

            //progressbar
            ElementName[PROGRESSBAR] = "1-2-3-2";

            // The ProgressBar key "1-2-3-2" above is only reserved; no progress bar is created
            // here.
            performanceTracker.Record(string.Format("{0} TextTileSingleLinePresetBase - ProgressBar", this));

            //maintext
            ElementName["MainText"] = "1-2-3-1-1";
            TextBox mainText = CreateTextBoxCP("1-2-3-1-1", "C_TextBoxSingleLine_01", "CP_Info1100", Constant.T28, HorizontalAlignment.Begin);
            // Shared width with weight 1 lets subclasses add a sibling such as SubText1 and split
            // the row by weight.
            mainText.LayoutParam.WidthResizePolicy = ResizePolicyTypes.Shared;
            mainText.LayoutParam.HeightResizePolicy = ResizePolicyTypes.MatchParent;
            mainText.LayoutParam.Weight = 1;
            mainText.OverflowOption = TextBox.OverflowTypes.Clipping;
            mainText.State.ChangeStatePropertyValue(StateUtility.Basic, "TextWeight", "QuavilorOneUI_600");
            mainText.State.ChangeStatePropertyValue(StateUtility.Focused, "TextWeight", "QuavilorOneUI_700");

            performanceTracker.Record(string.Format("{0} TextTileSingleLinePresetBase - MainText", this));
        }
    }
}
