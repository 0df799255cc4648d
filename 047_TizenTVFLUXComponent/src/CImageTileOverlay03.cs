/*
 * Adds a 12-unit double-line text tile at "1-3-4" on the overlay base, which is taller than the
 * strips in Overlay 01 and 02. The tile has a background chip and bottom-center anchoring. The
 * main text keeps size T24 at 5 units, while the sub text drops to T20 with a different color
 * preset and its layout is set to 4 units. The performance trace ends once the tile is styled.
 */
using Tizen.NUI;
using Tizen.NUI.BaseComponents;
using Tizen.NUI.Components;
using Tizen.TV.FLUX;

namespace Tizen.TV.FLUX.Component
{
    /// <summary>
    /// Image Tile Overlay 03 Preset
    /// </summary>
    /// <since_tizen> 8 </since_tizen>
    public class CImageTileOverlay03 : CImageTileOverlayBase
    {
        /// <summary>
        /// Constructor of Image Tile Overlay 03 Preset
        /// </summary>
        /// <since_tizen> 8 </since_tizen>
        public CImageTileOverlay03()
        {
            // Create text tiles according to presetname given.
            TextTileBase textTile = CreateTextTile("1-3-4", "C_TextTileDoubleLine_01", 12);
            // CreateTextTile built a TextTileDoubleLine because the preset name contains
            // "DoubleLine".
            textTile.ThemeBackgroundColorChip = "CC_BG260";

            /// Override TextTile Specific
            TextBox mainText = textTile.GetElement("MainText") as TextBox;
            if (mainText != null)
            {
                mainText.PointSize = Constant.T24;
                mainText.ThemeTextColorPreset = "CP_Info1100A";
                mainText.UnitSizeHeight = 5;
            }

            TextBox subText = textTile.GetElement("SubText1") as TextBox;
            if (subText != null)
            {
                subText.PointSize = Constant.T20;
                subText.ThemeTextColorPreset = "CP_Info180A";
            }

            ComponentBase subTextLayout = textTile.GetElement("SubTextLayout");
            if (subTextLayout != null)
            {
                subTextLayout.UnitSizeHeight = 4;
            }

            textTile.ParentOrigin = Tizen.NUI.ParentOrigin.BottomCenter;
            textTile.PivotPoint = Tizen.NUI.PivotPoint.BottomCenter;
            textTile.PositionUsesPivotPoint = true;

            // The recorded label names the text tile preset used above, so it has to change along
            // with it.
            performanceTracker.Record(string.Format("{0} - C_TextTileDoubleLine_01", this));
            performanceTracker.Stop(string.Format("{0} (preset)", this));
            performanceTracker = null;
        }
    }
}
