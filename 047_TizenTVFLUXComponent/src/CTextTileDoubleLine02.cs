/*
 * A double-line tile that adds an image and a second sub-text to the layout
 * TextTileDoubleLinePresetBase has already built. The image takes the 9 by 9 default and 4 by 4
 * minimum sizes that this base sets. SubText2 is created hidden beside SubText1 in the sub-text
 * row "1-2-3-2". Each step is recorded, and the timing ends here.
 */
using Tizen.NUI;

namespace Tizen.TV.FLUX.Component
{
    public class CTextTileDoubleLine02 : TextTileDoubleLinePresetBase
    {
        /// <summary>
        /// Create instance
        /// </summary>
        public CTextTileDoubleLine02()
        {
            // prepare MainImage
            ElementName["MainImage"] = "1-2-2";
            ImageBox mainImage = CreateImageBox("1-2-2");
            mainImage.LayoutParam.WidthResizePolicy = ResizePolicyTypes.Reserved;
            mainImage.LayoutParam.HeightResizePolicy = ResizePolicyTypes.Reserved;
            mainImage.UnitSize = ImageDefaultUnitSize;
            mainImage.MinimumUnitSize = ImageMinimumUnitSize;
            mainImage.EnablePropagateState = false;
            StateUtility.UpdateDisabledOpacityValue(mainImage, Constant.OPACITY_DIM);

            performanceTracker.Record(string.Format("{0} MainImage", this));

            // SubText1 at weight 3 and SubText2 at weight 7 share the sub-text row's width in a
            // 3:7 ratio.
            elements[ElementName["SubText1"]].LayoutParam.Weight = 3;

            //prepare SubText2
            const string subText2 = "SubText2";
            ElementName[subText2] = "1-2-3-2-2";
            TextBox textBox1_2_3_2_2 = CreateTextBoxCP("1-2-3-2-2", "C_TextBoxSingleLine_01", "CP_Info180", Constant.T20, HorizontalAlignment.Begin);
            textBox1_2_3_2_2.LayoutParam.HeightResizePolicy = ResizePolicyTypes.MatchParent;
            textBox1_2_3_2_2.LayoutParam.WidthResizePolicy = ResizePolicyTypes.Shared;
            textBox1_2_3_2_2.LayoutParam.Weight = 7;
            textBox1_2_3_2_2.State.ChangeStatePropertyValue(StateUtility.Basic, "TextWeight", "QuavilorOneUI_400");
            textBox1_2_3_2_2.State.ChangeStatePropertyValue(StateUtility.Focused, "TextWeight", "QuavilorOneUI_600");
            textBox1_2_3_2_2.Hide();

            performanceTracker.Record(string.Format("{0} - {1}", this, subText2));

            // Stop closes the timing begun in TextTilePreset. The field is then cleared, so no
            // Record may follow it.
            performanceTracker.Stop(string.Format("{0} (preset)", this));
            performanceTracker = null;
        } // CTextTileDoubleLine02()
    } // class CTextTileDoubleLine02
} // namespace Tizen.TV.FLUX.Component
