using Tizen.NUI;
using Tizen.NUI.BaseComponents;
using Tizen.NUI.Components;
using Tizen.TV.FLUX;

namespace Tizen.TV.FLUX.Component
{
    /// <summary>
    /// Image Tile Bottom 01 Preset
    /// </summary>
    /// <since_tizen> 8 </since_tizen>
    public class CImageTileBottom01 : CImageTileBottomBase
    {
        /// <summary>
        /// Constructor of ImageTile Bottom 01 Preset
        /// </summary>
        /// <since_tizen> 8 </since_tizen>
        public CImageTileBottom01()
        {
            CreateCheckBox();
            CreateAdditionalInfo1();
            CreateAdditionalInfo2();
            CreateAdditionalInfo3();
            CreateAdditionalInfo4();

            // Create text tiles according to presetname given.
            TextTileBase textTile = CreateTextTile("1-2-2", "C_TextTileSingleLine_01", 8);

            /// Override TextTile Specific
            textTile.LayoutParam.WidthResizePolicy = ResizePolicyTypes.MatchParent;

            TextBox mainText = textTile.GetElement("MainText") as TextBox;
            if (mainText != null)
            {
                mainText.PointSize = Constant.T24;
            }

            ComponentBase mainTextLayout = textTile.GetElement("MainTextLayout");
            if (mainTextLayout != null)
            {
                // This overrides the preset's main text row height, which is set after the tile is
                // created.
                mainTextLayout.UnitSizeHeight = 5;
            }

            performanceTracker.Stop(string.Format("{0} (preset)", this));
            performanceTracker = null;
        }
    }
}
