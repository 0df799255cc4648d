using System.Collections.Generic;
using Tizen.NUI;

namespace Tizen.TV.FLUX.Component
{
/// <summary>
/// TV.FLUX component which is GridH
/// </summary>
/// <remarks>
/// <para>
/// Item will align with horizontal arrangement
/// </para>
/// </remarks>
/// <since_tizen> 9 </since_tizen>
/// <feature>http://tizen.org/feature/screen.size.normal.1080.1920</feature>
    public class GridH : ListBase
    {
        /// <since_tizen> 6 </since_tizen>
        public bool ExpandClippingWidthToUIArea { get; set; } = false;

        /// <summary>
        /// add into UpdateLayout directly if want to use it
        /// </summary>
        /// <see cref="UpdateLayout"/>
        /// <since_tizen> 6 </since_tizen>
        public Extents ClippingOffset { get; set; } = null;

        /// <summary>
        /// GridH() constructs GridH with P_GridH_01 by default
        /// </summary>
        /// <since_tizen> 6 </since_tizen>
        public GridH(string preset = "P_GridH_01") : base(preset)
        {
            // Passes -1 as the span count, so the column amount is left to GridLayoutManager
            // rather than fixed here.
            Initialize(-1);
        }

        /// <summary>
        /// GridH(int spanCount) constructs GridH with P_GridH_01 preset and specific spanCount
        /// </summary>
        /// <since_tizen> 6 </since_tizen>
        public GridH(int spanCount) : base("P_GridH_01")
        {
            Initialize(spanCount);
        }

        /// <summary>
        /// GridH(string preset, int spanCount) constructs GridH with specific preset name and specific spanCount
        /// </summary>
        /// <since_tizen> 6 </since_tizen>
        public GridH(string preset ,int spanCount) : base(preset)
        {
            Initialize(spanCount);
        }

        /// <summary>
        /// Refreshes the base layout first, then widens the clip area and stretches both side
        /// shadows to cover the list's vertical extent, so shadows follow the list after it has
        /// moved or resized.
        /// </summary>
        public override void UpdateLayout()
        {
            base.UpdateLayout();
            // Logged at Fatal level, so this line is emitted on every layout pass; ClippingOffset
            // may be null and prints as empty values.
            Tizen.Log.Fatal("TV.FLUX.Component", $"[{Name}] ExpandClippingWidthToUIArea:{ExpandClippingWidthToUIArea} ClippingOffset: {ClippingOffset?.Start}, {ClippingOffset?.Top} {ClippingOffset?.End}* {ClippingOffset?.Bottom} UnitSizeWidth: {UnitSizeWidth}");
            ComponentBase root = GetElement("MainRoot");
            // Each of MainRoot, ClipRoot and List must exist for clipping and shadows to be
            // adjusted; a style missing any of them skips the whole step silently.
            if ( root != null )
            {
                ComponentBase clip = GetElement("ClipRoot");
                if ( clip != null )
                {
                    var list = GetElement("List") as ScrollableBase;
                    if ( list != null )
                    {
                        // Runs before the shadows are placed; the shadows copy their Y position
                        // and height from the list after this call.
                        ExpandClippingArea(root, clip, list, ExpandClippingWidthToUIArea, ClippingOffset);

                        var scrollShadowLeft = GetElement("ScrollShadowLeft") as ScrollShadow;
                        if (scrollShadowLeft != null)
                        {
                            // Only Y and height are copied, because in a horizontal grid the left
                            // and right shadows sit at the list's ends and must span its full
                            // height.
                            scrollShadowLeft.PositionY = list.PositionY;
                            scrollShadowLeft.SizeHeight = list.SizeHeight;
                        }

                        var scrollShadowRight = GetElement("ScrollShadowRight") as ScrollShadow;
                        if (scrollShadowRight != null)
                        {
                            scrollShadowRight.PositionY = list.PositionY;
                            scrollShadowRight.SizeHeight = list.SizeHeight;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// SpanCount get the column amount of the grid. It can only get the column amount, not row amount.
        /// </summary>
        /// <since_tizen> 6 </since_tizen>
        public int SpanCount
        {
            // Reads the count from the GridLayoutManager attached in Initialize; returns 0 when
            // the List element is absent or another layout manager has replaced it.
            get
            {
                var list = GetElement("List") as ScrollableBase;
                if (list != null)
                {
                    var layout = list.GetLayoutManager() as GridLayoutManager;
                    if (layout != null)
                    {
                        return layout.SpanCount;
                    }
                }
                return 0;
            }
        }

        /// <since_tizen> 9 </since_tizen>
        public string SubtitleMotionType
        {
            get
            {
                var list = GetElement("List") as ScrollableBase;
                if (list != null)
                {
                    return list.SubtitleMotionType;
                }
                // Returns null when the style has no List element, so callers cannot tell that
                // apart from an unset motion type.
                return null;
            }
            set
            {
                var list = GetElement("List") as ScrollableBase;
                if (list != null)
                {
                    list.SubtitleMotionType = value;
                }
            }
        }

        /// <summary>
        /// Gets or sets whether elements support state select
        /// </summary>
        /// <since_tizen> 6 </since_tizen>
        public bool StateSelectEnabled
        {
            get
            {
                var list = GetElement("List") as ScrollableBase;
                if (list != null)
                {
                    return list.StateSelectEnabled;
                }
                // Returns false when the style has no List element; the setter then does nothing.
                return false;
            }
            set
            {
                var list = GetElement("List") as ScrollableBase;
                if (list != null)
                {
                    list.StateSelectEnabled = value;
                }
            }
        }

        /// <summary>
        /// Gets or sets whether enable clipping shadow or not. Only those who use style with elements packed with ClipRoot can support ClippingEnabled feature.
        /// </summary>
        /// <since_tizen> 6 </since_tizen>
        public bool ClippingEnabled
        {
            get
            {
                ComponentBase clippingRoot = GetElement("ClipRoot");
                if (clippingRoot != null)
                {
                    // Only ClipToBoundingBox counts as enabled; any other clipping mode on
                    // ClipRoot reads as false.
                    if (clippingRoot.ClippingMode == Tizen.NUI.ClippingModeType.ClipToBoundingBox)
                    {
                        return true;
                    }
                }
                return false;
            }
            set
            {
                ComponentBase clippingRoot = GetElement("ClipRoot");
                if (clippingRoot != null)
                {
                    // Turning clipping off sets Disabled, not the mode the style may have had
                    // before.
                    clippingRoot.ClippingMode = (value == true) ? Tizen.NUI.ClippingModeType.ClipToBoundingBox : Tizen.NUI.ClippingModeType.Disabled;
                }
            }
        }

        /// <summary>
        /// Push Back Scale Factor set/get
        /// </summary>
        /// <since_tizen> 9 </since_tizen>
        public float PushBackScaleFactor
        {
            get
            {
                var list = GetElement("List") as ScrollableBase;

                if (list != null)
                {
                    // The getter and setter both fall back quietly when the list or its layout
                    // manager is missing.
                    if (list.GetLayoutManager() != null)
                    {
                        return list.GetLayoutManager().PushBackScaleFactor;
                    }
                }

                Tizen.Log.Fatal("TV.FLUX.Component", "grid is null, use default value 1.2f");
                // 1.2f is returned whenever the list or its layout manager is missing, so reading
                // the value does not show whether the setting took effect.
                return 1.2f;
            }
            set
            {
                var list = GetElement("List") as ScrollableBase;

                if (list != null)
                {
                    if (list.GetLayoutManager() != null)
                    {
                        list.GetLayoutManager().PushBackScaleFactor = value;
                    }
                }
            }
        }
        /// <summary>
        /// does common method for each constructor
        /// </summary>
        /// <since_tizen> 6 </since_tizen>
        private void Initialize(int spanCount)
        {
            // Clipping on the GridH itself is turned off, leaving any clipping to ClipRoot through
            // ClippingEnabled.
            ClippingMode = Tizen.NUI.ClippingModeType.Disabled;
            var list = GetElement("List") as ScrollableBase;
            if ( list != null )
            {
                // HORIZONTAL makes the grid scroll sideways; spanCount is the number of rows
                // stacked across it, and -1 leaves it to the layout manager.
                var lm = new GridLayoutManager(spanCount, LinearLayoutManagerinternal.HORIZONTAL);
                list.SetLayoutManager(lm);

                // Attach shadows to a recyclerView
                list.AttachShadow1(GetElement("ScrollShadowLeft") as ScrollShadow);
                list.AttachShadow2(GetElement("ScrollShadowRight") as ScrollShadow);
                // The shadows and scroll bar are attached even when the style lacks them; the cast
                // yields null in that case.
                list.AttachScrollBar(GetElement("ScrollBar") as ScrollBar);
            }
        }
    } // end class

} // end namespace
