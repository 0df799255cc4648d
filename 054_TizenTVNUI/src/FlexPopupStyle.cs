/*
 * Builds FlexPopup attributes for four style names: two place buttons along the bottom and two on
 * the right. Each case sets the button gap and per-button widths, and raises newSize to a
 * per-style minimum. That adjusted size then drives a nine-patch background and the image stored
 * in ColorPickMaskImageAttrs, both of which switch to high-contrast variants when requested. A
 * title from the FontStyle helper is added last. Unknown names return null, and the single
 * instance is created on first access.
 */
using Tizen.NUI;
using static Tizen.TV.NUI.FlexPopup;
using Tizen.TV.UIFW.UIConfig;

namespace Tizen.TV.NUI
{
    /// <summary>
    /// Style class of FlexPopup
    /// </summary>
    internal class FlexPopupStyle : Style
    {
        /// <summary>
        /// Get the only instance
        /// </summary>
        public static FlexPopupStyle Instance
        {
            get
            {
                if (instance == null)
                {
                    instance = new FlexPopupStyle();
                }
                return instance;
            }
        }

        /// <summary>
        /// Get the attribute, will be called by Styleset.cs for FlexPopup
        /// </summary>
        /// <param name="style">FlexPopup style name</param>
        /// <param name="newSize">New Size</param>
        internal override Control.Attributes GetAttr(string style, Size newSize, bool enlargeState, EnlargeType enlargeType, bool highContrastState)
        {
            TNLog.D("GetAttr   ++++++++++++++++++++++++");

            Attributes attrs = new Attributes();

            // These offsets, the button height and the five-slot width array are shared by every
            // case. Any slot a case leaves unset stays null.
            attrs.ButtonBottomOffsetY = -48;
            attrs.ButtonRightOffsetX = -58;
            attrs.ButtonWidth = new float?[5];
            attrs.ButtonHeight = 84;

            switch (style)
            {
                // Bottom layout with three button widths, so slots 3 and 4 stay null. A missing
                // newSize becomes 970x444, and smaller sizes are raised per axis, e.g. 800x500
                // becomes 970x500.
                case "C_FlexPopupBasic_WhiteBottom":
                    attrs.ButtonStyle = ButtonPositionStyle.ButtonBottom;
                    attrs.ButtonGap = 10;
                    attrs.ButtonWidth[0] = 414;
                    attrs.ButtonWidth[1] = 390;
                    attrs.ButtonWidth[2] = 272;

                    if(newSize == null)
                    {
                        newSize = new Size(970, 444, 0);//970x444
                    }

                    if (newSize.Width < 970)
                    {
                        newSize.Width = 970;
                    }

                    if (newSize.Height < 444)
                    {
                        newSize.Height = 444;
                    }
                    break;
                // Same bottom layout, gap and minimum size as the case above, but all five widths
                // are set, each to its own value.
                case "C_FlexPopupBasic_WhiteBottomLarge":
                    attrs.ButtonStyle = ButtonPositionStyle.ButtonBottom;
                    attrs.ButtonGap = 10;
                    attrs.ButtonWidth[0] = 414;
                    attrs.ButtonWidth[1] = 400;
                    attrs.ButtonWidth[2] = 420;
                    attrs.ButtonWidth[3] = 313;
                    attrs.ButtonWidth[4] = 248;

                    if (newSize == null)
                    {
                        newSize = new Size(970, 444, 0);//970x444
                    }

                    if (newSize.Width < 970)
                    {
                        newSize.Width = 970;
                    }

                    if (newSize.Height < 444)
                    {
                        newSize.Height = 444;
                    }
                    break;
                // Right layout: every button is 302 wide with a gap of 16, and the minimum is
                // 1288x650, e.g. 1300x600 becomes 1300x650.
                case "C_FlexPopupBasic_WhiteRight":
                    attrs.ButtonStyle = ButtonPositionStyle.ButtonRight;
                    attrs.ButtonGap = 16;
                    attrs.ButtonWidth[0] = 302;
                    attrs.ButtonWidth[1] = 302;
                    attrs.ButtonWidth[2] = 302;
                    attrs.ButtonWidth[3] = 302;
                    attrs.ButtonWidth[4] = 302;

                    if (newSize == null)
                    {
                        newSize = new Size(1288, 650, 0);//1288x650
                    }

                    if (newSize.Width < 1288)
                    {
                        newSize.Width = 1288;
                    }

                    if (newSize.Height < 650)
                    {
                        newSize.Height = 650;
                    }
                    break;
                // Differs from the right case above only in the width of each button, which is
                // 362.
                case "C_FlexPopupBasic_WhiteRightLarge":
                    attrs.ButtonStyle = ButtonPositionStyle.ButtonRight;
                    attrs.ButtonGap = 16;
                    attrs.ButtonWidth[0] = 362;
                    attrs.ButtonWidth[1] = 362;
                    attrs.ButtonWidth[2] = 362;
                    attrs.ButtonWidth[3] = 362;
                    attrs.ButtonWidth[4] = 362;

                    if (newSize == null)
                    {
                        newSize = new Size(1288, 650, 0);//1288x650
                    }

                    if (newSize.Width < 1288)
                    {
                        newSize.Width = 1288;
                    }

                    if (newSize.Height < 650)
                    {
                        newSize.Height = 650;
                    }
                    break;
                default:
                    return null;
            }
            // The clamped size serves as both the size and the minimum size of the background,
            // while its height policy follows its children.
            ImageAttributes imageAttrs = new ImageAttributes
            {
                ResourceURL = ResourceUtility.GetCommonResourcePath("component/c_popupbasic/c_popup_title_bg_9patch.png"),
                Border = new Rectangle(482, 481, 218, 219),
                Size = new Size((int)newSize.Width, (int)newSize.Height, 0),
                MinimumSize = new Size2D((int)newSize.Width, (int)newSize.Height),
                HeightResizePolicy = ResizePolicyType.FitToChildren,
                PositionUsesPivotPoint = true,
            };

            // The mask is 48 narrower and 49 shorter than the clamped size, e.g. 970x500 gives
            // 922x451. Its minimum size stays at the full 970x500.
            ImageAttributes maskImageAttrs = new ImageAttributes
            {
                ResourceURL = ResourceUtility.GetCommonResourcePath("component/c_popupbasic/c_popup_mask_9patch.png"),
                Border = new Rectangle(458, 458, 238, 238),
                MinimumSize = new Size2D((int)newSize.Width, (int)newSize.Height),
                Size = new Size((newSize.Width - 48f), (newSize.Height - 49f), 0)
            };
            // In high contrast the background switches to another file, and the mask is emptied:
            // it gets no resource and a zero size.
            if (highContrastState)
            {
                imageAttrs.ResourceURL = ResourceUtility.GetCommonResourcePath("component/c_popupbasic/c_popup_title_highcontrast_bg_9patch.png");
                maskImageAttrs.ResourceURL = "";
                maskImageAttrs.Size = new Size(0f, 0f, 0f);
            }

            attrs.BgImageAttributes = imageAttrs;
            attrs.ColorPickMaskImageAttrs = maskImageAttrs;
            // The title starts from the R_BLACKTEXT_HEADLINE2 font attributes for the current
            // enlarge and contrast flags. It then gets fixed text, position (48, 25) and a title
            // area 90 high.
            var body = FontStyle.GetAttribute("R_BLACKTEXT_HEADLINE2", "Normal", enlargeState, enlargeType, highContrastState);

            body.Text = "hello dali popup title";
            body.Position = new Position(48f, 25, 0f);
            attrs.TitleAttributes = body;
            attrs.TitleHeight = 90;

            return attrs;
        }

        /// <summary>
        /// Constructor
        /// </summary>
        public FlexPopupStyle() { }

        /// <summary>
        /// Backing field for Instance; null until the first access.
        /// </summary>
        private static FlexPopupStyle instance = null;
    }
}
