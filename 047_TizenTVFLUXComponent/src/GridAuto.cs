/*
 * Lays out a grid-shaped list inside the "List" element, which is a ScrollableBase. Each
 * UpdateLayout picks an orientation from the unit-size shape and makes sure the scrollable holds a
 * GridLayoutManager with that orientation. It then runs the base layout, and when the "MainRoot",
 * "ClipRoot" and "List" elements all exist, it widens the clipping area using the two public
 * clipping settings. The constructor turns off clipping on the component itself and turns on the
 * reminder on the scrollable.
 */
using Tizen.NUI;
using Tizen.NUI.BaseComponents;

namespace Tizen.TV.FLUX.Component
{
    /// <summary>
    /// GridAuto provides the shaped grid widget.
    /// </summary>
    internal class GridAuto : ListBase
    {
        public bool ExpandClippingWidthToUIArea { get; set; } = false;

        public Extents ClippingOffset { get; set; } = null;

        public GridAuto(string preset = "P_GridAuto_01") : base(preset)
        {
            Initialize();
        }

        public override void UpdateLayout()
        {
            // The grid is horizontal unless a unit is taller than it is wide; for example, unit
            // size 4x6 gives vertical, and 5x5 stays horizontal.
            var orientation = LinearLayoutManagerinternal.HORIZONTAL;
            if (UnitSizeHeight > UnitSizeWidth)
            {
                orientation = LinearLayoutManagerinternal.VERTICAL;
            }
            // This runs before base.UpdateLayout, so the layout manager already has the new
            // orientation when the base layout runs.
            ResolveLayoutOrientation(orientation);

            base.UpdateLayout();

            Log.Fatal("TV.FLUX.Component", $"[{Name}] ExpandClippingWidthToUIArea:{ExpandClippingWidthToUIArea} ClippingOffset: {ClippingOffset?.Start}, {ClippingOffset?.Top} {ClippingOffset?.End}* {ClippingOffset?.Bottom} UnitSizeWidth: { UnitSizeWidth}");
            var mainRoot = GetElement("MainRoot");
            if (mainRoot != null)
            {
                var clippingArea = GetElement("ClipRoot");
                if (clippingArea != null)
                {
                    // If any of the three elements is missing, the clipping area is left as it is
                    // and the orientation layout is not applied again.
                    if (GetElement("List") is ScrollableBase scrollableParent)
                    {
                        ExpandClippingArea(mainRoot, clippingArea, scrollableParent, ExpandClippingWidthToUIArea, ClippingOffset);
                        UpdateLayout(orientation);
                    }
                }
            }
        }

        public int SpanCount
        {
            get
            {
                if (GetElement("List") is ScrollableBase scrollableParent)
                {
                    if (scrollableParent.GetLayoutManager() is GridLayoutManager layout)
                    {
                        return layout.SpanCount;
                    }
                }
                // Returns 0 when there is no scrollable "List" or its manager is not a
                // GridLayoutManager.
                return 0;
            }
        }

        private void Initialize()
        {
            ClippingMode = ClippingModeType.Disabled;

            if (GetElement("List") is ScrollableBase scrollable)
            {
                scrollable.RemindEnabled = true;
            }
        }

        private void ResolveLayoutOrientation(int orientation)
        {
            if (GetElement("List") is ScrollableBase scrollable)
            {
                // An existing GridLayoutManager is only reoriented, so its state is kept; any
                // other manager, or none, is replaced by a new grid manager.
                var layout = scrollable.GetLayoutManager() as GridLayoutManager;
                if (layout != null)
                {
                    layout.SetOrientation(orientation);
                }
                else
                {
                    scrollable.SetLayoutManager(new GridLayoutManager(-1, orientation));
                }

                UpdateOrientation(orientation);
            }
        }
    }
}
