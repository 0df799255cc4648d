using Tizen.NUI;
using Tizen.NUI.BaseComponents;
using Tizen.NUI.Components;
using Tizen.TV.FLUX;

namespace Tizen.TV.FLUX.Component
{
    /// <summary>
    /// Image Tile Bottom 02 Preset
    /// </summary>
    /// <since_tizen> 8 </since_tizen>
    public class CImageTileBottom02 : CImageTileBottomBase
    {
        /// <summary>
        /// Constructor of Image Tile Bottom 02 Preset
        /// </summary>
        /// <since_tizen> 8 </since_tizen>
        public CImageTileBottom02()
        {
            CreateCheckBox();
            CreateAdditionalInfo1();
            CreateAdditionalInfo2();
            CreateAdditionalInfo3();
            CreateAdditionalInfo4();

            // Create text tiles according to presetname given.
            TextTileBase textTile = CreateTextTile("1-2-2", "C_TextTileDoubleLine_02", 12);

            /// Override TextTile Specific
            textTile.LayoutParam.WidthResizePolicy = ResizePolicyTypes.MatchParent;

            TextBox mainText = textTile.GetElement("MainText") as TextBox;
            if (mainText != null)
            {
                mainText.PointSize = Constant.T24;
                // The main text row is set to 5 units high and the sub text layout below to 4.
                mainText.UnitSizeHeight = 5;
            }

            ComponentBase subTextLayout = textTile.GetElement("SubTextLayout");
            if (subTextLayout != null)
            {
                subTextLayout.UnitSizeHeight = 4;
            }

            performanceTracker.Stop(string.Format("{0} (preset)", this));
            performanceTracker = null;
        }
    }
}
