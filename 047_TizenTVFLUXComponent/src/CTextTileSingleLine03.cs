/*
 * A single-line tile that adds a 7 by 7 image and an end-aligned SubText1 to the single-line base
 * layout. SubText1 and MainText both have weight 1, so they split the MainTextLayout row evenly,
 * with MainText at the start and SubText1 at the end. The construction timing is stopped and
 * cleared last.
 */
using Tizen.NUI;

namespace Tizen.TV.FLUX.Component
{
    public class CTextTileSingleLine03 : TextTileSingleLinePresetBase
    {
        public CTextTileSingleLine03()
        {
            //prepare MainImage
            ElementName["MainImage"] = "1-2-2";
            ImageBox mainImage = CreateImageBox("1-2-2");
            mainImage.LayoutParam.WidthResizePolicy = ResizePolicyTypes.Reserved;
            mainImage.LayoutParam.HeightResizePolicy = ResizePolicyTypes.Reserved;
            mainImage.UnitSize = ImageDefaultUnitSize;
            mainImage.MinimumUnitSize = ImageMinimumUnitSize;
            mainImage.EnablePropagateState = false;
            StateUtility.UpdateDisabledOpacityValue(mainImage, Constant.OPACITY_DIM);

            performanceTracker.Record(string.Format("{0} MainImage", this));

            //prepare SubText1
            const string subText1 = "SubText1";
            ElementName[subText1] = "1-2-3-1-2";
            // This is the same key "1-2-3-1-2" used in CTextTileSingleLine02, but the text is
            // end-aligned with weight 1 instead of start-aligned with weight 7.
            TextBox textBox1_2_3_2_2 = CreateTextBoxCP("1-2-3-1-2", "C_TextBoxSingleLine_01", "CP_Info180", Constant.T28, HorizontalAlignment.End);
            textBox1_2_3_2_2.LayoutParam.WidthResizePolicy = ResizePolicyTypes.Shared;
            textBox1_2_3_2_2.LayoutParam.Weight = 1;
            textBox1_2_3_2_2.LayoutParam.HeightResizePolicy = ResizePolicyTypes.MatchParent;
            textBox1_2_3_2_2.State.ChangeStatePropertyValue(StateUtility.Basic, "TextWeight", "QuavilorOneUI_400");
            textBox1_2_3_2_2.State.ChangeStatePropertyValue(StateUtility.Focused, "TextWeight", "QuavilorOneUI_600");

            performanceTracker.Record(string.Format("{0} SubText1", this));

            // After Stop the tracker is null, so this must stay the final step.
            performanceTracker.Stop(string.Format("{0} (preset)", this));
            performanceTracker = null;
        }
    } //class CTextTileSingleLine03
} // namespace Tizen.TV.FLUX.Component
