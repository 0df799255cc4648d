/*
 * Holds the layout settings of one tile element (its name, parent, size, position, anchoring and
 * resize policies), with top-left defaults and a shallow copy.
 */
using Tizen.NUI;

namespace Tizen.TV.FLUX.Component
{
    /// <summary>
    /// The internal tile element property class.
    /// </summary>
    /// <since_tizen> 3 </since_tizen>
    internal class TileElementProperty
    {
        internal string ElementName;
        internal string ParentElementName;
        internal UnitSize Size;
        internal UnitPosition Position;
        internal Tizen.NUI.Position ParentOrigin;
        internal Tizen.NUI.Position PivotPoint;
        internal bool PositionUsesPivotPoint;
        internal ResizePolicyTypes WidthResizePolicyType;
        internal ResizePolicyTypes HeightResizePolicyType;

        /// <summary>
        /// The constructor.
        /// </summary>
        /// <since_tizen> 3 </since_tizen>
        public TileElementProperty()
        {
            // Parent origin and pivot both start at the top-left corner, and the position is
            // measured against that pivot.
            ParentOrigin = Tizen.NUI.ParentOrigin.TopLeft;
            PivotPoint = Tizen.NUI.PivotPoint.TopLeft;
            PositionUsesPivotPoint = true;
            WidthResizePolicyType = ResizePolicyTypes.Reserved;
            HeightResizePolicyType = ResizePolicyTypes.Reserved;
        }
        /// <summary>
        /// Clone the tile property.
        /// </summary>
        /// <since_tizen> 3 </since_tizen>
        public TileElementProperty Clone()
        {
            // MemberwiseClone copies field values only, so any reference-type field, such as the
            // Tizen.NUI.Position anchors, is shared with the original rather than duplicated.
            return (TileElementProperty)this.MemberwiseClone();
        }
    }
}
