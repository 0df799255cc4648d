/*
 * Adds a 9-unit single-line text tile at "1-3-4" on the overlay base and gives it a background
 * chip. It sets both the main text and the first sub text to size T24 with the same color preset
 * and fixes the main text layout at 5 units. It then anchors the strip at the tile's bottom center
 * before ending the performance trace.
 */
using Tizen.NUI;
using Tizen.NUI.BaseComponents;
using Tizen.NUI.Components;
using Tizen.TV.FLUX;

namespace Tizen.TV.FLUX.Component
{
    /// <summary>
    /// Image Tile Overlay 02 Preset
    /// </summary>
    /// <since_tizen> 8 </since_tizen>
    public class CImageTileOverlay02 : CImageTileOverlayBase
    {
        /// <summary>
        /// Constructor of Image Tile Overlay 02 Preset
        /// </summary>
        /// <since_tizen> 8 </since_tizen>
        public CImageTileOverlay02()
        {
            // Create text tiles according to presetname given.
            TextTileBase textTile = CreateTextTile("1-3-4", "C_TextTileSingleLine_02", 9);
            textTile.ThemeBackgroundColorChip = "CC_BG260";

            /// Override TextTile Specific
            TextBox mainText = textTile.GetElement("MainText") as TextBox;
            if (mainText != null)
            {
                mainText.PointSize = Constant.T24;
                mainText.ThemeTextColorPreset = "CP_Info1100A";
            }

            // The sub text uses the same size and color as the main text, unlike in Overlay 03.
            TextBox subText = textTile.GetElement("SubText1") as TextBox;
            if (subText != null)
            {
                subText.PointSize = Constant.T24;
                subText.ThemeTextColorPreset = "CP_Info1100A";
            }

            ComponentBase mainTextLayout = textTile.GetElement("MainTextLayout");
            if (mainTextLayout != null)
            {
                mainTextLayout.UnitSizeHeight = 5;
            }

            // Anchoring is applied after styling, and the strip's bottom center sits on the tile's
            // bottom center.
            textTile.ParentOrigin = Tizen.NUI.ParentOrigin.BottomCenter;
            textTile.PivotPoint = Tizen.NUI.PivotPoint.BottomCenter;
            textTile.PositionUsesPivotPoint = true;

            // The tracker must not be used after it is cleared.
            performanceTracker.Record(string.Format("{0} - C_TextTileSingleLine_02", this));
            performanceTracker.Stop(string.Format("{0} (preset)", this));
            performanceTracker = null;
        }
    }
}
