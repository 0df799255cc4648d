/*
 * A double-line tile that adds a 9 by 9 image and a hidden SubText2 to the double-line base
 * layout. SubText2 is end-aligned, and both sub-texts have weight 1, so they split the sub-text
 * row evenly, with SubText1 at the start and SubText2 at the end. The construction timing from
 * TextTilePreset is stopped and cleared last.
 */
using Tizen.NUI;

namespace Tizen.TV.FLUX.Component
{
    public class CTextTileDoubleLine03 : TextTileDoubleLinePresetBase
    {
        /// <summary>
        /// Create instance
        /// </summary>
        public CTextTileDoubleLine03()
        {
            // prepare MainImage
            ElementName["MainImage"] = "1-2-2";
            // The image is created under the same key that ElementName["MainImage"] points to, so
            // lookups by role reach it.
            ImageBox mainImage = CreateImageBox("1-2-2");
            mainImage.LayoutParam.WidthResizePolicy = ResizePolicyTypes.Reserved;
            mainImage.LayoutParam.HeightResizePolicy = ResizePolicyTypes.Reserved;
            mainImage.UnitSize = ImageDefaultUnitSize;
            mainImage.MinimumUnitSize = ImageMinimumUnitSize;
            mainImage.EnablePropagateState = false;
            StateUtility.UpdateDisabledOpacityValue(mainImage, Constant.OPACITY_DIM);

            performanceTracker.Record(string.Format("{0} - MainImage", this));

            //prepare SubText2
            const string subText2 = "SubText2";
            ElementName[subText2] = "1-2-3-2-2";
            TextBox textBox1_2_3_2_2 = CreateTextBoxCP("1-2-3-2-2", "C_TextBoxSingleLine_01", "CP_Info180", Constant.T20, HorizontalAlignment.End);
            textBox1_2_3_2_2.LayoutParam.HeightResizePolicy = ResizePolicyTypes.MatchParent;
            textBox1_2_3_2_2.LayoutParam.WidthResizePolicy = ResizePolicyTypes.Shared;
            textBox1_2_3_2_2.LayoutParam.Weight = 1;
            textBox1_2_3_2_2.State.ChangeStatePropertyValue(StateUtility.Basic, "TextWeight", "QuavilorOneUI_400");
            textBox1_2_3_2_2.State.ChangeStatePropertyValue(StateUtility.Focused, "TextWeight", "QuavilorOneUI_600");
            textBox1_2_3_2_2.Hide();

            performanceTracker.Record(string.Format("{0} - {1}", this, subText2));

            // After Stop the tracker is null, so this must remain the final step.
            performanceTracker.Stop(string.Format("{0} (preset)", this));
            performanceTracker = null;
        } // CTextTileDoubleLine03()
    } // class CTextTileDoubleLine03
} // namespace Tizen.TV.FLUX.Component
