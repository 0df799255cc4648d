/*
 * Builds the Basic 03 image tile. It adds a rounded UI plate, switches to a transparent
 * background, removes the main image's own background and centers the AdditionalInfo2 slot used
 * for overlays, then ends the performance trace.
 */
using Tizen.NUI;
using Tizen.NUI.BaseComponents;
using Tizen.TV.FLUX;

namespace Tizen.TV.FLUX.Component
{
    /// <summary>
    /// Image Tile Basic 03 Preset
    /// </summary>
    /// <since_tizen> 8 </since_tizen>
    public class CImageTileBasic03 : CImageTileBasicBase
    {
        /// <summary>
        /// Constructor of Image Tile Basic 03 Preset
        /// </summary>
        /// <since_tizen> 8 </since_tizen>
        public CImageTileBasic03()
        {
            ElementName["UIPlate"] = "1-1";
            CreateUIPlate("1-1", "Round");
            // This replaces the common background set in the ImageTilePreset constructor, which
            // has already run.
            ThemeBackgroundColorPreset = "CP_Internal_ImageTileTransparentBG";
            // This relies on "1-2", the main image created by CImageTileBasicBase, already
            // existing.
            elements["1-2"].ClearBackground();

            /// AdditionalInfo2
            /// For Overlay
            ElementName["AdditionalInfo2"] = "1-3-3";
            ComponentBase ComponentBase_AdditionalInfo2 = CreateComponentBase("1-3-3");
            ComponentBase_AdditionalInfo2.UnitSize = AdditionalInfo2DefaultUnitSize;
            ComponentBase_AdditionalInfo2.ParentOrigin = Tizen.NUI.ParentOrigin.Center;
            ComponentBase_AdditionalInfo2.PivotPoint = Tizen.NUI.PivotPoint.Center;
            ComponentBase_AdditionalInfo2.PositionUsesPivotPoint = true;

            performanceTracker.Stop(string.Format("{0} (preset)", this));
            performanceTracker = null;
        }
    }
}
