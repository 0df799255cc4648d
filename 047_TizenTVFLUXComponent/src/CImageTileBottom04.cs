using Tizen.NUI;
using Tizen.NUI.BaseComponents;
using Tizen.NUI.Components;
using Tizen.TV.FLUX;

namespace Tizen.TV.FLUX.Component
{
    /// <summary>
    /// Image Tile Bottom 04 Preset
    /// </summary>
    /// <since_tizen> 8 </since_tizen>
    public class CImageTileBottom04 : CImageTileBottomBase
    {
        /// <summary>
        /// Constructor of Image Tile Bottom 04 Preset
        /// </summary>
        /// <since_tizen> 8 </since_tizen>
        public CImageTileBottom04()
        {
            CreateCheckBox();
            CreateAdditionalInfo1();
            CreateAdditionalInfo2();
            CreateAdditionalInfo3();
            CreateAdditionalInfo4();

            // Create text tiles according to presetname given.
            TextTileBase textTile = CreateTextTile("1-2-2", "C_TextTileTripleLine_01", 16);

            /// Override TextTile Specific
            textTile.LayoutParam.WidthResizePolicy = ResizePolicyTypes.MatchParent;

            TextBox mainText = textTile.GetElement("MainText") as TextBox;
            if (mainText != null)
            {
                mainText.PointSize = Constant.T24;
                mainText.UnitSizeHeight = 5;
            }

            TextBox subText21 = textTile.GetElement("SubText2-1") as TextBox;
            if (subText21 != null)
            {
                // Only the SubText2-1 element gets a different colour. Lookups that miss are
                // skipped.
                subText21.ThemeTextColorPreset = "CP_Info160";
            }

            performanceTracker.Stop(string.Format("{0} (preset)", this));
            performanceTracker = null;
        }
    }
}
