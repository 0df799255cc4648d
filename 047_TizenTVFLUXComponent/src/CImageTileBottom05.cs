using Tizen.NUI;
using Tizen.NUI.BaseComponents;
using Tizen.NUI.Components;
using Tizen.TV.FLUX;

namespace Tizen.TV.FLUX.Component
{
    /// <summary>
    /// Image Tile Bottom 05 Preset
    /// </summary>
    /// <since_tizen> 8 </since_tizen>
    public class CImageTileBottom05 : CImageTileBottomBase
    {
        /// <summary>
        /// Constructor of Image Tile Bottom 05 Preset
        /// </summary>
        /// <since_tizen> 8 </since_tizen>
        public CImageTileBottom05()
        {
            CreateCheckBox();
            CreateAdditionalInfo1();
            CreateAdditionalInfo2();
            CreateAdditionalInfo3();
            CreateAdditionalInfo4();

            // Create text tiles according to presetname given.
            TextTileBase textTile = CreateTextTile("1-2-2", "C_TextTileDoubleLine_01", 12);

            /// Override TextTile Specific
            textTile.LayoutParam.WidthResizePolicy = ResizePolicyTypes.MatchParent;

            TextBox mainText = textTile.GetElement("MainText") as TextBox;
            if (mainText != null)
            {
                mainText.PointSize = Constant.T24;
                // The main text row is 6 units high here, whereas the other bottom presets use 5.
                mainText.UnitSizeHeight = 6;
            }

            performanceTracker.Stop(string.Format("{0} (preset)", this));
            performanceTracker = null;
        }
    }
}
