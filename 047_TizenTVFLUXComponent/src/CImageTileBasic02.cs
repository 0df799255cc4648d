using Tizen.NUI;
using Tizen.NUI.BaseComponents;
using Tizen.NUI.Components;
using Tizen.TV.FLUX;

namespace Tizen.TV.FLUX.Component
{
    /// <summary>
    /// Image Tile Basic 02 Preset
    /// </summary>
    /// <since_tizen> 8 </since_tizen>
    public class CImageTileBasic02 : CImageTileBasicBase
    {
        /// <summary>
        /// Constructor of ImageTile Basic 02 Preset
        /// </summary>
        /// <since_tizen> 8 </since_tizen>
        public CImageTileBasic02()
        {
            // The checkbox and info tray are mapped to names here but are not created by this
            // preset.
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
            ComponentBase_AdditionalInfo3.ParentOrigin = Tizen.NUI.ParentOrigin.BottomCenter;
            ComponentBase_AdditionalInfo3.PivotPoint = Tizen.NUI.PivotPoint.BottomCenter;
            ComponentBase_AdditionalInfo3.PositionUsesPivotPoint = true;
            // The element is pinned bottom-centre and lifted by the bottom padding. With the
            // default padding of 1 it sits one unit above the bottom edge.
            ComponentBase_AdditionalInfo3.UnitPosition = new UnitPosition(0, -Padding.Bottom);

            performanceTracker.Stop(string.Format("{0} (preset)", this));
            performanceTracker = null;
        }
    }
}
