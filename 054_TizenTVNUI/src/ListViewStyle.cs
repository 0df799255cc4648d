/*
 * Builds ListView attributes for C_ListBasic_White. These include scroll and focus-scale
 * animations, top and bottom shadow images, and side margins that scale with newSize.Width. High
 * contrast swaps the shadow files and makes the top shadow taller. OptionListStyle requests this
 * same style name through StyleSet and reads Margin[0] and Margin[2] to size its items. Other
 * names return null.
 */
using Tizen.TV.UIFW.UIConfig;
using Tizen.NUI;
using Tizen.NUI.BaseComponents;
using static Tizen.TV.NUI.ListView;

namespace Tizen.TV.NUI
{
    /// <summary>
    /// Style class of ListView
    /// </summary>
    internal class ListViewStyle : Style
    {
        /// <summary>
        /// Get the only instance
        /// </summary>
        public static ListViewStyle Instance
        {
            get
            {
                if (instance == null)
                {
                    instance = new ListViewStyle();
                }
                return instance;
            }
        }

        /// <summary>
        /// Get the attribute, will be called by Styleset.cs for ListView
        /// </summary>
        /// <param name="style">ListView style name</param>
        /// <param name="newSize">New Size</param>
        internal override Control.Attributes GetAttr(string style, Size newSize, bool enlargeState, EnlargeType enlargeType, bool highContrastState)
        {
            Attributes attrs = new Attributes();
            switch (style)
            {
                case "C_ListBasic_White":
                    // Scrolling animates with the basic curve over a duration of 100.
                    attrs.ScrollAnimationAttrs = new AnimationAttributes() { CurveType = AnimationCurve.Basic, Duration = 100 };

                    // The top shadow is pinned to the top centre, and FillToParent makes its width
                    // follow the parent.
                    ImageAttributes topImageAttrs = new ImageAttributes
                    {
                        ParentOrigin = ParentOrigin.TopCenter,
                        AnchorPoint = AnchorPoint.TopCenter,
                        PositionUsesAnchorPoint = true,
                        WidthResizePolicy = ResizePolicyType.FillToParent,
                    };
                    // The top shadow is 40 high in high contrast and 30 otherwise; newSize.Width
                    // is passed as the width in both modes.
                    if (highContrastState == true)
                    {
                        topImageAttrs.Size = new Size(newSize.Width, 40, 0);
                        topImageAttrs.ResourceURL = ResourceUtility.GetCommonResourcePath("component/c_listbasic/c_listbasic_list_shadow_top_highcontrast.png");
                    }
                    else
                    {
                        topImageAttrs.Size = new Size(newSize.Width, 30, 0);
                        topImageAttrs.ResourceURL = ResourceUtility.GetCommonResourcePath("component/c_listbasic/c_listbasic_list_shadow_top.png");
                    }
                    attrs.TopShadowImageAttrs = topImageAttrs;

                    ImageAttributes btmImageAttrs = new ImageAttributes
                    {
                        ParentOrigin = ParentOrigin.BottomCenter,
                        AnchorPoint = AnchorPoint.BottomCenter,
                        PositionUsesAnchorPoint = true,
                        WidthResizePolicy = ResizePolicyType.FillToParent,
                    }; if (highContrastState == true)
                    {
                        // The bottom shadow is 30 high in both modes; only the file differs.
                        btmImageAttrs.Size = new Size(newSize.Width, 30, 0);
                        btmImageAttrs.ResourceURL = ResourceUtility.GetCommonResourcePath("component/c_listbasic/c_listbasic_list_shadow_bottom_highcontrast.png");
                    }
                    else
                    {
                        btmImageAttrs.Size = new Size(newSize.Width, 30, 0);
                        btmImageAttrs.ResourceURL = ResourceUtility.GetCommonResourcePath("component/c_listbasic/c_listbasic_list_shadow_bottom.png");
                    }
                    attrs.BottomShadowImageAttrs = btmImageAttrs;

                    // Left and right margins are 4% of newSize.Width plus 7, e.g. a width of 1000
                    // gives 47 per side. Top and bottom margins are a fixed 15.2.
                    attrs.Margin = new Vector4(newSize.Width * 0.04f + 7, 15.2f, newSize.Width * 0.04f + 7, 15.2f);

                    // Focused items scale to 1.08, using an elastic curve on focus in and an out
                    // curve on focus out, with durations taken from Constants.
                    attrs.FocusInScaleFactor = 1.08f;
                    attrs.FocusInScaleAnimationAttrs = new AnimationAttributes() { CurveType = AnimationCurve.Elastic, Duration = Constants.DURATION_FOCUS_IN };
                    attrs.FocusOutScaleAnimationAttrs = new AnimationAttributes() { CurveType = AnimationCurve.Out, Duration = Constants.DURATION_FOCUS_OUT };
                    break;
                default:
                    return null;
            }
            return attrs;
        }

        private ListViewStyle() { }

        /// <summary>
        /// Backing field for Instance, set on first read.
        /// </summary>
        private static ListViewStyle instance = null;
    }
}
