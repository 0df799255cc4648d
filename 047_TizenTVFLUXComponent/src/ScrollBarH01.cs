/*
 * Defines scroll-bar presets that carry a direction, padding and two bars, a background track and
 * a moving bar, instead of building a view tree. The base leaves them empty or zero; the
 * horizontal and vertical subclasses fill them in their constructors.
 */
using Tizen.NUI;
using Tizen.NUI.BaseComponents;
using Tizen.TV.UIFW.UIConfig;
using Tizen.TV.UIGadget.Auto;
using Tizen.Applications;

namespace Tizen.TV.FLUX.Component
{
    /// @cond internal
    /// @}
    public class ScrollBarPreset : PresetBase
    {
        /// <summary>
        /// Padding defaults to zero on all four sides.
        /// </summary>
        internal Extents Padding { get; set; } = new Extents(0, 0, 0, 0);
        internal bool Highcontrast { get; set; } = false;

        /// @cond internal
        /// @{
        internal ScrollBar.DirectionType? Direction = null;
        internal Bar bgBar = null;
        internal Bar scrollBar = null;

        public ScrollBarPreset() : base()
        {
            Initialize();
        }

        private void Initialize()
        {
        }

        /// @cond internal
        /// @}
        /// @endcond
    }

    public class CScrollBarH01 : ScrollBarPreset
    {
        public CScrollBarH01() : base()
        {
            // Pads only the last two extents, while the vertical preset pads only the first two,
            // so each pads the opposite pair.
            Padding = new Extents(0, 0, 2, 2);
            Direction = ScrollBar.DirectionType.Horizontal;
            // The track is pinned to the bottom-left, while the moving bar below is centered on
            // the left edge.
            bgBar = new Bar("I_BarH_BG")
            {
                PositionUsesPivotPoint = true,
                ParentOrigin = ParentOrigin.BottomLeft,
                PivotPoint = PivotPoint.BottomLeft,
                Name = "bgObj"
            };

            scrollBar = new Bar("I_BarH_Scroll")
            {
                PositionUsesPivotPoint = true,
                ParentOrigin = ParentOrigin.CenterLeft,
                PivotPoint = PivotPoint.CenterLeft,
                Name = "scrollObj"
            };
        }
    }

    public class CScrollBarV01 : ScrollBarPreset
    {
        public CScrollBarV01() : base()
        {
            Padding = new Extents(2, 2, 0, 0);
            Direction = ScrollBar.DirectionType.Vertical;
            // Both the track and the moving bar are pinned to the top-center with matching pivots.
            bgBar = new Bar("I_BarV_BG")
            {
                PositionUsesPivotPoint = true,
                ParentOrigin = ParentOrigin.TopCenter,
                PivotPoint = PivotPoint.TopCenter,
                Name = "bgObj"
            };

            scrollBar = new Bar("I_BarV_Scroll")
            {
                PositionUsesPivotPoint = true,
                ParentOrigin = ParentOrigin.TopCenter,
                PivotPoint = PivotPoint.TopCenter,
                Name = "scrollObj"
            };
        }
    }
}
