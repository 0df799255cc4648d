/*
 * Builds the Basic 01 image tile on top of the frame, main image and additional area that
 * CImageTileBasicBase creates. It maps the checkbox and info tray names and adds three anchored
 * slots inside the area: AdditionalInfo2 in the center, AdditionalInfo3 at the bottom-left and
 * AdditionalInfo4 at the bottom-right, each offset inward by Padding. The constructor then ends
 * the performance trace that the ImageTilePreset constructor started.
 */
using Tizen.NUI;
using Tizen.NUI.BaseComponents;
using Tizen.NUI.Components;
using Tizen.TV.FLUX;

namespace Tizen.TV.FLUX.Component
{
    /// <summary>
    /// Image Tile Basic 01 Preset
    /// </summary>
    /// <since_tizen> 8 </since_tizen>
    public class CImageTileBasic01 : CImageTileBasicBase
    {
        /// <summary>
        /// Constructor of ImageTile Basic 01 Preset
        /// </summary>
        /// <since_tizen> 8 </since_tizen>
        public CImageTileBasic01()
        {
            // Only the logical names are mapped here and no element is created for them. The tile
            // properties built in ImageTilePreset refer to the checkbox and info tray by these
            // names.
            ElementName[CHECKBOX] = "1-3-1";
            ElementName[INFOTRAY] = "1-3-2";

            /// AdditionalInfo2
            ElementName["AdditionalInfo2"] = "1-3-3";
            ComponentBase ComponentBase_AdditionalInfo2 = CreateComponentBase("1-3-3");
            ComponentBase_AdditionalInfo2.UnitSize = AdditionalInfo2DefaultUnitSize;
            ComponentBase_AdditionalInfo2.ParentOrigin = Tizen.NUI.ParentOrigin.Center;
            ComponentBase_AdditionalInfo2.PivotPoint = Tizen.NUI.PivotPoint.Center;
            ComponentBase_AdditionalInfo2.PositionUsesPivotPoint = true;

            /// AdditionalInfo3
            /// To align start: AdditionalInfo3 set as ParentOrigin.BottomLeft and have UnitPosition(Padding.Left). x = 0 ~ 
            /// To align end: AdditionalInfo3 set as ParentOrigin.BottomRight and have UnitPosition(-Padding.Right). 0 ~ x = 0
            /// To align center: ParentOrigin.BottomCenter, PivotPoint.BottomCenter

            ElementName["AdditionalInfo3"] = "1-3-4";
            ComponentBase ComponentBase_AdditionalInfo3 = CreateComponentBase("1-3-4");
            ComponentBase_AdditionalInfo3.UnitSizeHeight = AdditionalInfo3UnitHeight;
            // With the default Padding of (1, 1, 1, 1), this puts the slot 1 unit right of and 1
            // unit up from the area's bottom-left corner, because the pivot is also bottom-left.
            ComponentBase_AdditionalInfo3.UnitPosition = new UnitPosition(Padding.Start, -Padding.Top);
            ComponentBase_AdditionalInfo3.ParentOrigin = Tizen.NUI.ParentOrigin.BottomLeft;
            ComponentBase_AdditionalInfo3.PivotPoint = Tizen.NUI.PivotPoint.BottomLeft;
            ComponentBase_AdditionalInfo3.PositionUsesPivotPoint = true;

            /// AdditionalInfo4
            ElementName["AdditionalInfo4"] = "1-3-5";
            ComponentBase ComponentBase_AdditionalInfo4 = CreateComponentBase("1-3-5");
            ComponentBase_AdditionalInfo4.UnitSizeHeight = AdditionalInfo4UnitHeight;
            // This mirrors AdditionalInfo3: a negative x moves left from the bottom-right corner,
            // so the default Padding gives an offset of (-1, -1).
            ComponentBase_AdditionalInfo4.UnitPosition = new UnitPosition(-Padding.Start, -Padding.Top);
            ComponentBase_AdditionalInfo4.ParentOrigin = Tizen.NUI.ParentOrigin.BottomRight;
            ComponentBase_AdditionalInfo4.PivotPoint = Tizen.NUI.PivotPoint.BottomRight;
            ComponentBase_AdditionalInfo4.PositionUsesPivotPoint = true;

            // The tracker is stopped and cleared as the last step, so nothing that runs after this
            // constructor may use performanceTracker.
            performanceTracker.Stop(string.Format("{0} (preset)", this));
            performanceTracker = null;
        }
    }
}
