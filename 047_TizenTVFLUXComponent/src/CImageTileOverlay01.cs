/*
 * Adds a single-line text tile at "1-3-4" of the overlay base and styles its main text. It pins
 * the strip to the bottom center of the tile so that it lies over the image, then ends the
 * performance trace.
 */
using Tizen.NUI;
using Tizen.NUI.BaseComponents;
using Tizen.NUI.Components;
using Tizen.TV.FLUX;

namespace Tizen.TV.FLUX.Component
{
    /// <summary>
    /// Image Tile Overlay 01 Preset
    /// </summary>
    /// <since_tizen> 8 </since_tizen>
    public class CImageTileOverlay01 : CImageTileOverlayBase
    {
        /// <summary>
        /// Constructor of Image Tile Overlay 01 Preset
        /// </summary>
        /// <since_tizen> 8 </since_tizen>
        public CImageTileOverlay01()
        {
            // Create text tiles according to presetname given.
            TextTileBase textTile = CreateTextTile("1-3-4", "C_TextTileSingleLine_01", 8);

            /// Override TextTile Specific
            TextBox mainText = textTile.GetElement("MainText") as TextBox;
            // Each override is guarded because GetElement with as gives null for an element that
            // is missing or is not a TextBox.
            if (mainText != null)
            {
                mainText.ThemeTextColorPreset = "CP_Info1100A";
                mainText.PointSize = Constant.T24;
            }

            ComponentBase mainTextLayout = textTile.GetElement("MainTextLayout");
            if (mainTextLayout != null)
            {
                mainTextLayout.UnitSizeHeight = 5;
            }

            textTile.ThemeBackgroundColorChip = "CC_BG260";
            // The bottom-center origin and pivot put the strip's bottom edge on the tile's bottom
            // edge, centered horizontally.
            textTile.ParentOrigin = Tizen.NUI.ParentOrigin.BottomCenter;
            textTile.PivotPoint = Tizen.NUI.PivotPoint.BottomCenter;
            textTile.PositionUsesPivotPoint = true;

            // This records a checkpoint for the text tile before stopping the trace, and the
            // tracker is cleared last.
            performanceTracker.Record(string.Format("{0} - C_TextTileSingleLine_01", this));
            performanceTracker.Stop(string.Format("{0} (preset)", this));
            performanceTracker = null;
        }
    }
}
