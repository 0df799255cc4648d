using Tizen.NUI;
using Tizen.NUI.BaseComponents;
using Tizen.NUI.Components;
using Tizen.TV.FLUX;

namespace Tizen.TV.FLUX.Component
{
    /// <summary>
    /// Image Tile Bottom 03 Preset
    /// </summary>
    /// <since_tizen> 8 </since_tizen>
    public class CImageTileBottom03 : CImageTileBottomBase
    {
        /// <summary>
        /// Constructor of ImageTile Bottom 03 Preset
        /// </summary>
        /// <since_tizen> 8 </since_tizen>
        public CImageTileBottom03()
        {
            CreateCheckBox();
            CreateAdditionalInfo1();
            CreateAdditionalInfo2();
            CreateAdditionalInfo3();
            CreateAdditionalInfo4();

            // Create text tiles according to presetname given.
            TextTileBase textTile = CreateTextTile("1-2-2", "C_TextTileDoubleLine_03", 12);

            /// Override TextTile Specific
            textTile.LayoutParam.WidthResizePolicy = ResizePolicyTypes.MatchParent;

            TextBox mainText = textTile.GetElement("MainText") as TextBox;
            if (mainText != null)
            {
                mainText.PointSize = Constant.T24;
                mainText.UnitSizeHeight = 5;
            }

            performanceTracker.Stop(string.Format("{0} (preset)", this));
            performanceTracker = null;
        }
    }
}
