/*
 * A single-line tile that adds an image and SubText1 to the layout from
 * TextTileSingleLinePresetBase. The image gets 7 by 7 default and 4 by 4 minimum unit sizes,
 * because the single-line base keeps TextTilePreset's values. SubText1 joins MainText in the
 * MainTextLayout row, and the two split its width by weight. The timing stops and is cleared at
 * the end.
 */
using Tizen.NUI;

namespace Tizen.TV.FLUX.Component
{
    public class CTextTileSingleLine02 : TextTileSingleLinePresetBase
    {
        public CTextTileSingleLine02()
        {
            // prepare MainImage
            ElementName["MainImage"] = "1-2-2";
            ImageBox mainImage = CreateImageBox("1-2-2");
            if (mainImage != null)
            {
                mainImage.LayoutParam.WidthResizePolicy = ResizePolicyTypes.Reserved;
                mainImage.LayoutParam.HeightResizePolicy = ResizePolicyTypes.Reserved;
                mainImage.UnitSize = ImageDefaultUnitSize;
                mainImage.MinimumUnitSize = ImageMinimumUnitSize;
                mainImage.EnablePropagateState = false;
                StateUtility.UpdateDisabledOpacityValue(mainImage, Constant.OPACITY_DIM);
            }
            // The base gave MainText weight 1. Here it becomes 3, and with SubText1 at weight 7
            // the MainTextLayout row is shared 3:7.
            elements[ElementName["MainText"]].LayoutParam.Weight = 3;

            performanceTracker.Record(string.Format("{0} MainText", this));

            //prepare SubText1
            const string subText1 = "SubText1";
            ElementName[subText1] = "1-2-3-1-2";
            TextBox textBox1_2_3_2_2 = CreateTextBoxCP("1-2-3-1-2", "C_TextBoxSingleLine_01", "CP_Info180", Constant.T28, HorizontalAlignment.Begin);
            textBox1_2_3_2_2.LayoutParam.WidthResizePolicy = ResizePolicyTypes.Shared;
            textBox1_2_3_2_2.LayoutParam.Weight = 7;
            textBox1_2_3_2_2.LayoutParam.HeightResizePolicy = ResizePolicyTypes.MatchParent;
            textBox1_2_3_2_2.State.ChangeStatePropertyValue(StateUtility.Basic, "TextWeight", "QuavilorOneUI_400");
            textBox1_2_3_2_2.State.ChangeStatePropertyValue(StateUtility.Focused, "TextWeight", "QuavilorOneUI_600");

            performanceTracker.Record(string.Format("{0} SubText2", this, subText1));

            // This is the last use of the tracker, which is null afterwards.
            performanceTracker.Stop(string.Format("{0} (preset)", this));
            performanceTracker = null;
        }
    } // class CTextTileSingleLine02
} // namespace Tizen.TV.FLUX.Component
