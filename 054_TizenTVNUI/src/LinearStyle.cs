/*
 * Gives LinearView fixed layout values for the single style C_LinearView_Default. These cover side
 * padding, item and group spacing, preload counts, a group divider image and left and right arrow
 * images. newSize and the enlarge and contrast flags are not read, and any other name yields null.
 */
using Tizen.NUI;
using Tizen.TV.UIFW.UIConfig;

namespace Tizen.TV.NUI
{
    /// <summary>
    /// Style class of LinearView
    /// </summary>
    internal class LinearStyle : Style
    {
        /// <summary>
        /// Get the only instance
        /// </summary>
        public static LinearStyle Instance
        {
            get
            {
                if (instance == null)
                {
                    instance = new LinearStyle();
                }
                return instance;
            }
        }

        /// <summary>
        /// Get the attribute, will be called by Styleset.cs for LinearView
        /// </summary>
        /// <param name="style">LinearView style name</param>
        /// <param name="newSize">New Size</param>
        internal override Control.Attributes GetAttr(string style, Size newSize, bool enlargeState, EnlargeType enlargeType, bool highContrastState)
        {
            LinearView.Attributes attrs = new LinearView.Attributes();
            switch (style)
            {
                case "C_LinearView_Default":
                    attrs.ListLeftPadding = 70;
                    attrs.ListRightPadding = 70;
                    attrs.ItemSpacing = 20;
                    attrs.GroupSpacing = 40;
                    attrs.ItemTopPad = 70;
                    attrs.PreloadFrontItemSize = 3;
                    attrs.PreloadBackItemSize = 3;

                    // Image paths here are built by appending a relative path to
                    // GetLocalReosurcePath(). The other styles in this set use
                    // ResourceUtility.GetCommonResourcePath instead.
                    attrs.GroupDividerURL = GetLocalReosurcePath() + "linearview/line/eden_section_division_line.png";
                    // The divider is fixed at 2x310 and placed 10 down, whatever newSize is.
                    attrs.GroupDividerSize = new Size(2f, 310f, 0f);
                    attrs.GroupDividerPosY = 10;
                    
                    attrs.LeftArrowURL = GetLocalReosurcePath() + "linearview/arrow/r_icon_xs_arrow_l.png";
                    attrs.RightArrowURL = GetLocalReosurcePath() + "linearview/arrow/r_icon_xs_arrow_r.png";
                    break;
                default:
                    return null;
            }
            return attrs;
        }

        private LinearStyle() { }

        /// <summary>
        /// Backing field for Instance, set on first read.
        /// </summary>
        private static LinearStyle instance = null;
    }
}
