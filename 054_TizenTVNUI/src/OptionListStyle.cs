/*
 * Builds OptionList attributes for C_ListOption_White: a nine-patch background that fills the
 * parent, a cover image outside high contrast, and fixed margins. It also fetches nested list and
 * item attributes through StyleSet, with sizes reduced by those margins. DropdownStyle calls this
 * with a width 6 wider than its own. Other names return null.
 */
using Tizen.NUI;
using Tizen.NUI.BaseComponents;
using Tizen.TV.UIFW.UIConfig;
using static Tizen.TV.NUI.OptionList;

namespace Tizen.TV.NUI
{
    /// <summary>
    /// Style class of OptionList
    /// </summary>
    internal class OptionListStyle : Style
    {
        /// <summary>
        /// Get the only instance
        /// </summary>
        public static OptionListStyle Instance
        {
            get
            {
                if (instance == null)
                {
                    instance = new OptionListStyle();
                }
                return instance;
            }
        }

        /// <summary>
        /// Get the attribute, will be called by Styleset.cs for OptionList
        /// </summary>
        /// <param name="style">OptionList style name</param>
        /// <param name="newSize">New Size</param>
        internal override Control.Attributes GetAttr(string style, Size newSize, bool enlargeState, EnlargeType enlargeType, bool highContrastState)
        {

            Attributes attrs = new Attributes();
            switch (style)
            {
                case "C_ListOption_White":
                    ImageAttributes imgAttrs = new ImageAttributes
                    {
                        ParentOrigin = ParentOrigin.TopLeft,
                        AnchorPoint = AnchorPoint.TopLeft,
                        WidthResizePolicy = ResizePolicyType.FillToParent,
                        HeightResizePolicy = ResizePolicyType.FillToParent,
                    };
                    // High contrast changes only the background file; the border insets are the
                    // same in both modes.
                    if (highContrastState == true)
                    {
                        imgAttrs.ResourceURL = ResourceUtility.GetCommonResourcePath("component/c_listdropdown/c_list_dropdown_highcontrast_bg_9patch.png");
                    }
                    else
                    {
                        imgAttrs.ResourceURL = ResourceUtility.GetCommonResourcePath("component/c_listdropdown/c_list_dropdown_bg_9patch.png");
                    }
                    imgAttrs.Border = new Rectangle(7, 7, 10, 10);
                    attrs.BGImageAttrs = imgAttrs;

                    // The cover image exists only outside high contrast, so CoverImageAttrs is
                    // left unset in that mode. Its width is newSize.Width minus 8 at x = 4,
                    // leaving 4 on each side, and its height is a fixed 173.
                    if (highContrastState == false)
                    {
                        ImageAttributes coverImgAttrs = new ImageAttributes
                        {
                            ParentOrigin = ParentOrigin.TopLeft,
                            AnchorPoint = AnchorPoint.TopLeft,
                            Size = new Size(newSize.Width - 8, 173, 0),
                            Position = new Position(4, 6, 0),
                            ResourceURL = ResourceUtility.GetCommonResourcePath("component/c_listdropdown/c_list_dropdown_bg_cover_9patch.png"),
                            Border = new Rectangle(8, 8, 86, 86),
                        };
                        attrs.CoverImageAttrs = coverImgAttrs;
                    }

                    attrs.Margin = new Vector4(15, 10, 15, 10);
                    // The list gets newSize minus the margins set just above: 15+15 off the width
                    // and 10+10 off the height, e.g. 406x300 gives 376x280.
                    attrs.ListAttrs = StyleSet.GetAttribute("C_ListBasic_White", 
                        new Size(newSize.Width - 30, 
                        newSize.Height - 20, 0), enlargeState, enlargeType, highContrastState) as ListView.Attributes;

                    // Item width also subtracts the list's own left and right margins, read as
                    // Margin[0] and Margin[2], or 0 when ListAttrs is null. If C_ListBasic_White
                    // yields ListViewStyle's margins of 4% plus 7, a 406-wide option list gives
                    // 376 - 2 x 22.04 = 331.92. The item height is fixed at 80.
                    attrs.ItemAttrs = StyleSet.GetAttribute("C_TextItem_WhiteSingleline01", 
                        new Size(newSize.Width - 30 - ((attrs.ListAttrs?.Margin[0] ?? 0) + (attrs.ListAttrs?.Margin[2] ?? 0)),
                        80, 0), enlargeState, enlargeType, highContrastState) as TextItem.Attributes;

                    break;
                default:
                    return null;
            }
            return attrs;
        }
        /// <summary>
        /// Constructor
        /// </summary>
        public OptionListStyle() { }


        /// <summary>
        /// Backing field for Instance, set on first read.
        /// </summary>
        private static OptionListStyle instance = null;
    }
}
