/*
 * Supplies one shared ButtonStyle that builds Button.Attributes from a button size, a style name
 * and the enlarge and high-contrast flags. Every call first fills the parts common to all styles:
 * a tooltip taken from TooltipStyle and five background image slots, two of which become focus
 * highlights. The style name then decides the per-slot text attributes from FontStyle, or plain
 * centred icon attributes. An unknown name returns null, and the common work is dropped. The five
 * slots line up across the arrays: slot 1 gets both the focus highlight background and the
 * "Focused" font.
 */
using Tizen.NUI;
using Tizen.TV.UIFW.UIConfig;

namespace Tizen.TV.NUI
{
    ///<summary>
    /// @brief GetAttr of ButtonStyle class for ComponentStyle.
    /// @Status: Beta
    ///
    /// <para>
    /// ButtonStyle contain attributes specitic to creating component style.
    /// If you create a new class Component, need to create a new class ComponentStyle and Inherit Style class.
    /// ComponentStyle need to at some GetAttr, this property can set in the form of a container boject store the Style's attributes.
    /// In ExampleComponent class, attributes obtained by ExampleComponentStyle class.
    ///
    /// Usually:
    /// ComponentStyleName : Same with the component, if component don't have style, will use default style.<br />
    /// TextAttr :Class string, FontStyle used to store attributes for a specific text font.<br />
    /// ImageAttr : Class ImageAttributes, used to store attributes for a specific text image.<br />
    ///<para/>
    ///<summary>
    internal class ButtonStyle : Style
    {
        private static ButtonStyle instance = null;

        /// <summary>
        /// Created on first read and reused afterwards; the private constructor blocks other
        /// instances.
        /// </summary>
        public static ButtonStyle Instance
        {
            get
            {
                if (instance == null)
                {
                    instance = new ButtonStyle();
                }
                return instance;
            }
        }

        internal override Control.Attributes GetAttr(string style, Size newSize, bool enlargeState, EnlargeType enlargeType, bool highContrastState)
        {
            TNLog.I("ButtonStyle Attributes ++++++++++++++++++++++++");
            Button.Attributes attributes = new Button.Attributes();

            // Tooltip attributes
            attributes.TooltipGapToButton = 8;
            TooltipStyle tooltipStyle = TooltipStyle.Instance;
            // The tooltip is as wide as the button and 116 high, so a 300-wide button asks for a
            // 300x116 tooltip.
            attributes.TooltipAttrs = tooltipStyle.GetAttr("C_Tooltip_White", new Size(newSize.Width, 116, 0), enlargeState, enlargeType, highContrastState) as Tooltip.Attributes;

            // If TooltipStyle returns no attributes, or an object of another type that the as cast
            // turns into null, an empty Tooltip.Attributes is used so that TooltipAttrs is never
            // null.
            if (attributes.TooltipAttrs == null)
            {
                attributes.TooltipAttrs = new Tooltip.Attributes();
            }

            // Background attributes
            for (var i = 0; i < 5; i++)
            {
                // Each of the five slots gets its own object at exactly the button size, centred
                // on the parent and using the normal white nine-patch image. Slots left untouched
                // below keep this look.
                ImageAttributes bgAttr = new ImageAttributes
                {
                    PositionUsesAnchorPoint = true,
                    ParentOrigin = ParentOrigin.Center,
                    AnchorPoint = PivotPoint.Center,
                    ResourceURL = ResourceUtility.GetCommonResourcePath("component/c_buttonbasic/c_basic_button_white_bg_normal.9.png"),
                    Size = new Size(newSize.Width, newSize.Height, 0),
                };
                TNLog.I("ButtonStyle BgAttr ++++++++++++++++++++++++" + (newSize.Width + 8).ToString());
                attributes.BGAttrsArry[i] = bgAttr;
            }

            // Add shadow background
            attributes.BGAttrsArry[1].ResourceURL = ResourceUtility.GetCommonResourcePath("highlight/r_highlight_textbutton_focus.9.png");
            // Slots 1 and 3, which match the Focused and DisableFocused fonts, get the focus
            // highlight image grown by 14 in width and 24 in height, so a 300x80 button gets a
            // 314x104 highlight.
            attributes.BGAttrsArry[1].Size = new Size(newSize.Width + 14, newSize.Height + 24, 0);

            attributes.BGAttrsArry[3].ResourceURL = ResourceUtility.GetCommonResourcePath("highlight/r_highlight_textbutton_focus.9.png");
            attributes.BGAttrsArry[3].Size = new Size(newSize.Width + 14, newSize.Height + 24, 0);

            // Modify background color for high contrast.
            if (highContrastState)
            {
                // High contrast swaps only the image of slot 0; slots 2 and 4 keep the white
                // background.
                attributes.BGAttrsArry[0].ResourceURL = ResourceUtility.GetCommonResourcePath("component/c_buttonbasic/c_basic_button_highcontrast_bg_normal.9.png");
            }

            // The style name picks the text or icon setup. This runs after the common backgrounds,
            // so an unknown name still builds them before returning null.
            switch (style)
            {
                case "C_ButtonBasic_WhiteText":       
                    TNLog.I("C_BUTTONBASIC_WHITETEXT   ++++++++++++++++++++++++");

                    for (var i = 0; i < 5; i++)
                    {
                        // Slot to font-state mapping: 0 and 2 use Normal, 1 Focused, 3
                        // DisableFocused and 4 Selected, so every slot is assigned before the
                        // shared settings below dereference it.
                        if (i == 0 || i == 2)
                        {
                            attributes.TextAttrsArry[i] = FontStyle.GetAttribute("R_BLACKTEXT_TITLE2", "Normal", enlargeState, enlargeType, highContrastState);
                        }
                        else if (i == 1)
                        {
                            attributes.TextAttrsArry[i] = FontStyle.GetAttribute("R_BLACKTEXT_TITLE2", "Focused", enlargeState, enlargeType, highContrastState);
                        }
                        else if (i == 3)
                        {
                            attributes.TextAttrsArry[i] = FontStyle.GetAttribute("R_BLACKTEXT_TITLE2", "DisableFocused", enlargeState, enlargeType, highContrastState);
                        }
                        else if (i == 4)
                        {
                            attributes.TextAttrsArry[i] = FontStyle.GetAttribute("R_BLACKTEXT_TITLE2", "Selected", enlargeState, enlargeType, highContrastState);
                        }

                        // This style pins the point size to 28, whatever the font style chose. It
                        // then centres the text in an area as wide as the button minus 42 and 48
                        // high, so a 300-wide button gets a 258x48 text area.
                        attributes.TextAttrsArry[i].PointSize = 28;
                        attributes.TextAttrsArry[i].HorizontalAlignment = Tizen.NUI.HorizontalAlignment.Center;
                        attributes.TextAttrsArry[i].VerticalAlignment = Tizen.NUI.VerticalAlignment.Center;
                        attributes.TextAttrsArry[i].PositionUsesAnchorPoint = true;
                        attributes.TextAttrsArry[i].ParentOrigin = ParentOrigin.Center;
                        attributes.TextAttrsArry[i].AnchorPoint = PivotPoint.Center;
                        TNLog.I("C_BUTTONBASIC_WHITETEXT   ++++++++++++++++++++++++" + newSize.Width.ToString());
                        attributes.TextAttrsArry[i].Size = new Size(newSize.Width - 42, 48, 0);
                    }
                    break;
                case "C_ButtonBasic_WhiteText_Expand":
                    TNLog.I("C_BUTTONBASIC_WHITETEXT_EXPAND   ++++++++++++++++++++++++");

                    for (var i = 0; i < 5; i++)
                    {
                        if (i == 0 || i == 2)
                        {
                            // Uses the same slot mapping as the plain white-text style but with
                            // the BODY2 font. The point size chosen by FontStyle is kept rather
                            // than overridden.
                            attributes.TextAttrsArry[i] = FontStyle.GetAttribute("R_BLACKTEXT_BODY2", "Normal", enlargeState, enlargeType, highContrastState);
                        }
                        else if (i == 1)
                        {
                            attributes.TextAttrsArry[i] = FontStyle.GetAttribute("R_BLACKTEXT_BODY2", "Focused", enlargeState, enlargeType, highContrastState);
                        }
                        else if (i == 3)
                        {
                            attributes.TextAttrsArry[i] = FontStyle.GetAttribute("R_BLACKTEXT_BODY2", "DisableFocused", enlargeState, enlargeType, highContrastState);
                        }
                        else if (i == 4)
                        {
                            attributes.TextAttrsArry[i] = FontStyle.GetAttribute("R_BLACKTEXT_BODY2", "Selected", enlargeState, enlargeType, highContrastState);
                        }

                        attributes.TextAttrsArry[i].HorizontalAlignment = Tizen.NUI.HorizontalAlignment.Center;
                        attributes.TextAttrsArry[i].VerticalAlignment = Tizen.NUI.VerticalAlignment.Center;
                        attributes.TextAttrsArry[i].PositionUsesAnchorPoint = true;
                        attributes.TextAttrsArry[i].ParentOrigin = ParentOrigin.Center;
                        attributes.TextAttrsArry[i].AnchorPoint = PivotPoint.Center;
                        TNLog.I("C_BUTTONBASIC_WHITETEXT_EXPAND   ++++++++++++++++++++++++" + newSize.Width.ToString());

                        // Text-only enlargement makes the text box 44 high instead of 36. The
                        // width stays the button width minus 42, for example 258 for a 300-wide
                        // button.
                        if (enlargeState && enlargeType == EnlargeType.TextOnly)
                        {
                            attributes.TextAttrsArry[i].Size = new Size(newSize.Width - 42, 44, 0);
                        }
                        else
                        {
                            attributes.TextAttrsArry[i].Size = new Size(newSize.Width - 42, 36, 0);
                        }
                    }
                    break;

                case "C_ButtonBasic_WhiteIcon":
                    TNLog.I("C_BUTTONBASIC_WHITEICON   ++++++++++++++++++++++++");
                    // Icon styles only create five centred icon entries with no image resource,
                    // leaving the text arrays as the attributes were constructed.
                    for (var i = 0; i < 5; i++)
                    {
                        ImageAttributes iconAttr = new ImageAttributes
                        {
                            PositionUsesAnchorPoint = true,
                            ParentOrigin = ParentOrigin.Center,
                            AnchorPoint = PivotPoint.Center
                        };
                        attributes.IconAttrsArry[i] = iconAttr;
                    }
                    break;
                default:
                    return null;
            }

            return attributes;
        }

        //Avoid creating an instance
        private ButtonStyle()
        {

        }
    }
}
