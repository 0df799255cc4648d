using System.Collections.Generic;
using Tizen.NUI;

namespace Tizen.TV.FLUX.Component
{
/// <summary>
/// TV.FLUX component which is GridV
/// </summary>
/// <remarks>
/// <para>
/// Item will align with vertical arrangement
/// </para>
/// </remarks>
/// <since_tizen> 9 </since_tizen>
/// <feature>http://tizen.org/feature/screen.size.normal.1080.1920</feature>
    public class GridV : ListBase
    {
        /// <summary>
        /// GridV() constructs GridV with P_GridV_01 by default
        /// </summary>
        /// <since_tizen> 6 </since_tizen>
        public GridV(string preset = "P_GridV_01") : base(preset)
        {
            // Passes -1 as the span count, so the column amount is left to GridLayoutManager
            // rather than fixed here.
            Initialize(-1);
        }

        /// <summary>
        /// GridV(int spanCount) constructs GridV with P_GridV_01 preset and specific spanCount
        /// </summary>
        /// <since_tizen> 6 </since_tizen>
        public GridV(int spanCount) : base("P_GridV_01")
        {
            Initialize(spanCount);
        }

        /// <summary>
        /// GridV(string preset, int spanCount) constructs GridV with specific preset name and specific spanCount
        /// </summary>
        /// <since_tizen> 6 </since_tizen>
        public GridV(string preset ,int spanCount) : base(preset)
        {
            Initialize(spanCount);
        }

        /// <summary>
        /// Refreshes the base layout first, then stretches the top and bottom shadows across the
        /// list's current width so they track any change to its position or size.
        /// </summary>
        public override void UpdateLayout()
        {
            base.UpdateLayout();

            // Nothing is adjusted when the style has no List element.
            var list = GetElement("List") as ScrollableBase;
            if (list != null)
            {
                var scrollShadowTop = GetElement("ScrollShadowTop") as ScrollShadow;
                if (scrollShadowTop != null)
                {
                    // Only X and width are copied, because in a vertical grid the top and bottom
                    // shadows sit at the list's ends and must span its full width.
                    scrollShadowTop.PositionX = list.PositionX;
                    scrollShadowTop.SizeWidth = list.SizeWidth;
                }

                var scrollShadowBottom = GetElement("ScrollShadowBottom") as ScrollShadow;
                if (scrollShadowBottom != null)
                {
                    scrollShadowBottom.PositionX = list.PositionX;
                    scrollShadowBottom.SizeWidth = list.SizeWidth;
                }
            }

        }

        /// <summary>
        /// SpanCount get the column amount of the grid. It can only get the column amount, not row amount.
        /// </summary>
        /// <since_tizen> 6 </since_tizen>
        public int SpanCount
        {
            get
            {
                // Returns 0 when the List element is absent or the list's layout manager is not a
                // GridLayoutManager.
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
                // Returns null when the style has no List element; the setter then does nothing.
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
                // Returns false when the style has no List element, which reads the same as
                // disabled.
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
                    // Turning clipping off sets Disabled, not whatever mode the style may have had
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
                    if (list.GetLayoutManager() != null)
                    {
                        return list.GetLayoutManager().PushBackScaleFactor;
                    }
                }

                Tizen.Log.Fatal("TV.FLUX.Component", "grid is null, use default value 1.2f");
                // 1.2f is returned whenever the list or its layout manager is missing; the setter
                // then does nothing.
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
            // Unlike GridH, this leaves the widget's own ClippingMode as it is.
            var list = GetElement("List") as ScrollableBase;
            if ( list != null )
            {
                // VERTICAL makes the grid scroll up and down, with spanCount columns per row; -1
                // leaves the count to the layout manager.
                var lm = new GridLayoutManager(spanCount, LinearLayoutManagerinternal.VERTICAL);
                list.SetLayoutManager(lm);

                // Attach shadows to a recyclerView
                list.AttachShadow1(GetElement("ScrollShadowTop") as ScrollShadow);
                list.AttachShadow2(GetElement("ScrollShadowBottom") as ScrollShadow);
                list.AttachScrollBar(GetElement("ScrollBar") as ScrollBar);
            }
        }
    } // end class

} // end namespace
