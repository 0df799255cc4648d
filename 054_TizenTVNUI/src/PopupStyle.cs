/*
 * Builds Popup attributes: a background image and a colour-pick mask sized from newSize, a title
 * text style, button metrics, and per-style button placement (bottom or right) with its own gap
 * and widths. A null newSize falls back to 968 by 704. With high contrast on, the background
 * switches to its high-contrast image and the mask gets no image and a zero size. Unknown style
 * names return null.
 */
using Tizen.NUI;
using Tizen.TV.UIFW.UIConfig;

namespace Tizen.TV.NUI
{
    /// <summary>
    /// PopupStyle sets the attributes(which were used to configure Popup) according to designical guide. And the attribute will recalculate to adapt the actual size.
    /// </summary>
    internal class PopupStyle : Style
    {
        /// <summary>
        /// Backing field for Instance; null until Instance is first read.
        /// </summary>
        private static PopupStyle instance = null;
        /// <summary>
        /// Static property of instance for singleton.
        /// </summary>
        /// <since_tizen> 3 </since_tizen>
        public static PopupStyle Instance
        {
            get
            {
                // Created on first access; later reads return the same object.
                if (instance == null)
                {
                    instance = new PopupStyle();
                }
                return instance;
            }
        }

        /// <summary>
        ///  Gets attribute of style that used to Popup.
        /// </summary>
        /// <param name="style">The name of style.</param>
        /// <param name="newSize">The width of view.(Not use.)</param>
        /// <param name="enlargeState">The state of enlarge.</param>
        /// <param name="enlargeType">The type of enlarge.</param>
        /// <param name="highContrastState">The state of highContrast</param>
        /// <since_tizen> 3 </since_tizen>
        internal override Control.Attributes GetAttr(string style, Size newSize, bool enlargeState, EnlargeType enlargeType, bool highContrastState)
        {
            // Debug trace written on each call.
            TNLog.D("GetAttr   ++++++++++++++++++++++++");
            Popup.Attributes popupAttributesStyle = new Popup.Attributes();

            // Default popup size( Popup visible area is 96px smaller than the size)
            if (newSize == null)
            {
                // Only the local parameter is replaced; the caller's argument is left untouched.
                newSize = new Size(968, 704);   // 1024 - 56, 720 - 16
            }

            ImageAttributes maskImageAttrs = new ImageAttributes()
            {
                ResourceURL = ResourceUtility.GetCommonResourcePath("component/c_popupbasic/c_popup_title_bg_9patch.png"),
                Border = new Rectangle(482, 481, 218, 219),
                Size = new Size(newSize.Width, newSize.Height, 0),
            };

            // The mask is inset from the background. With the default 968 by 704, it is 968 - 48 =
            // 920 wide and 704 - 49 = 655 high.
            ImageAttributes ColorPickMaskImageAttrs = new ImageAttributes()
            {
                ResourceURL = ResourceUtility.GetCommonResourcePath("component/c_popupbasic/c_popup_mask_9patch.png"),
                Border = new Rectangle(458, 458, 238, 238),
                Size = new Size(newSize.Width - 12 * 4, newSize.Height - 49, 0),
            };

            // don't need color pick mask image when high contrast
            if (highContrastState)
            {
                // This must run after both images are created so that it overrides their
                // resources; the background keeps its full size.
                maskImageAttrs.ResourceURL = ResourceUtility.GetCommonResourcePath("component/c_popupbasic/c_popup_title_highcontrast_bg_9patch.png");
                ColorPickMaskImageAttrs.ResourceURL = "";
                // A zero size means the mask takes up no area.
                ColorPickMaskImageAttrs.Size = new Size(0, 0, 0);
            }

            popupAttributesStyle.BgImageAttrs = maskImageAttrs;
            popupAttributesStyle.ColorPickMaskImageAttrs = ColorPickMaskImageAttrs;
            // The base attributes come from the named font style with the enlarge and
            // high-contrast flags applied. The lines that follow override point size, text and
            // position, so they must stay after this call.
            TextAttributes titleAttributes = Tizen.TV.NUI.FontStyle.GetAttribute("R_BLACKTEXT_HEADLINE2", "Normal", enlargeState, enlargeType, highContrastState);
            titleAttributes.PointSize = 36;
            titleAttributes.Text = "hello dali popup title";
            titleAttributes.Position = new Position(48, 56, 0);
            popupAttributesStyle.TitleAttrs = titleAttributes;
            popupAttributesStyle.TitleHeight = 56;
            popupAttributesStyle.ButtonBottomOffsetY = -56;
            popupAttributesStyle.ButtonRightOffsetX = -58;
            // Five nullable slots, which each style fills only as far as it uses them. For
            // example, C_PopupBasic_WhiteBottom fills 0 to 2 and leaves 3 and 4 null.
            popupAttributesStyle.ButtonWidth = new float?[5];
            popupAttributesStyle.ButtonHeight = 72;

            switch (style)
            {
                // White Bottom Popup
                case "C_PopupBasic_WhiteBottom":
                    popupAttributesStyle.ButtonStyle = Popup.ButtonPositionStyle.ButtonBottom;
                    popupAttributesStyle.ButtonGap = 8;
                    popupAttributesStyle.ButtonWidth[0] = 312;
                    popupAttributesStyle.ButtonWidth[1] = 312;
                    popupAttributesStyle.ButtonWidth[2] = 312;
                    break;

                // White Right Popup
                case "C_PopupBasic_WhiteRight":
                    popupAttributesStyle.ButtonStyle = Popup.ButtonPositionStyle.ButtonRight;
                    popupAttributesStyle.ButtonGap = 16;
                    popupAttributesStyle.ButtonWidth[0] = 302;
                    popupAttributesStyle.ButtonWidth[1] = 302;
                    popupAttributesStyle.ButtonWidth[2] = 302;
                    popupAttributesStyle.ButtonWidth[3] = 302;
                    popupAttributesStyle.ButtonWidth[4] = 302;
                    break;

                // White Bottom Large Popup
                case "C_PopupBasic_WhiteBottomLarge":
                    // This is the only style whose widths differ by index, running from 414 down
                    // to 248.
                    popupAttributesStyle.ButtonStyle = Popup.ButtonPositionStyle.ButtonBottom;
                    popupAttributesStyle.ButtonGap = 10;
                    popupAttributesStyle.ButtonWidth[0] = 414;
                    popupAttributesStyle.ButtonWidth[1] = 400;
                    popupAttributesStyle.ButtonWidth[2] = 420;
                    popupAttributesStyle.ButtonWidth[3] = 313;
                    popupAttributesStyle.ButtonWidth[4] = 248;
                    break;

                // White Right Large Popup
                case "C_PopupBasic_WhiteRightLarge":
                    popupAttributesStyle.ButtonStyle = Popup.ButtonPositionStyle.ButtonRight;
                    popupAttributesStyle.ButtonGap = 16;
                    popupAttributesStyle.ButtonWidth[0] = 362;
                    popupAttributesStyle.ButtonWidth[1] = 362;
                    popupAttributesStyle.ButtonWidth[2] = 362;
                    popupAttributesStyle.ButtonWidth[3] = 362;
                    popupAttributesStyle.ButtonWidth[4] = 362;

                    break;

                default:
                    // Unknown names return null even though the images and the title have already
                    // been built.
                    return null;
            }

            return popupAttributesStyle;
        }
    }
}
