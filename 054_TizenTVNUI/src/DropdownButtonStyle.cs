/*
 * Builds the per-state layout and image attributes for a dropdown button from a style name and a
 * target size. A lazily created shared instance exposes GetAttr. GetAttr first fills the tooltip
 * and the per-state background images, which every style shares. A switch on the style name then
 * fills the text, leading icon, arrow and divider attributes, and an unrecognised name returns
 * null. Most positions and sizes are derived from the requested size, so one style can serve
 * buttons of different widths and heights. Before resolving any resource path, the method also
 * writes ResourceUtility's static high-contrast flag.
 */
namespace Tizen.TV.NUI
{
    using global::Tizen.TV.UIFW.UIConfig;

    /// <summary>
    /// DropdownButtonStyle
    /// </summary>
    internal class DropdownButtonStyle : Style
    {
        /// <summary>
        /// Static Instance.
        /// </summary>
        private static DropdownButtonStyle instance = null;

        /// <summary>
        /// Private, so the only way to obtain an object is the Instance property, which hands out
        /// one shared style object.
        /// </summary>
        private DropdownButtonStyle()
        {
        }

        /// <summary>
        /// Instance
        /// </summary>
        public static DropdownButtonStyle Instance
        {
            // Lazily creates the shared object on the first read; every later read returns that
            // same object.
            get
            {
                if (instance == null)
                {
                    instance = new DropdownButtonStyle();
                }
                return instance;
            }
        }

        /// <summary>
        /// Get the attributes. ex) size, position, resourceURL, etc.
        /// </summary>
        /// <param name="style">The style</param>
        /// <param name="newSize">The size</param>
        /// <param name="enlargeState">True if enlarge</param>
        /// <param name="enlargeType">The enlarge type</param>
        /// <param name="highContrastState">True if high contrast is on</param>
        /// <returns>Returns attributes</returns>
        internal override Control.Attributes GetAttr(string style, Tizen.NUI.Size newSize, bool enlargeState, Style.EnlargeType enlargeType, bool highContrastState)
        {
            // Copies the system high-contrast setting into ResourceUtility's static flag before
            // any GetCommonResourcePath call below. This flag comes from SystemProperty, not from
            // the highContrastState argument, and it is the argument that chooses between the
            // background image sets further down.
            ResourceUtility.IsHighContrast = SystemProperty.Instance.HighContrast;
            // The attribute object is filled for all styles before the style name is checked, so
            // the tooltip and background work runs even when the switch later returns null for an
            // unknown name.
            DropdownButton.Attributes attr = new DropdownButton.Attributes();

            // Fixed at 8 regardless of the requested size or enlarge settings.
            attr.TooltipGapToButton = 8.0f;

            TooltipStyle TooltipStyle = TooltipStyle.Instance;
            // The tooltip takes the button's width and a fixed height of 116, and passes on the
            // same enlarge and high-contrast arguments. It always uses the "C_Tooltip_White"
            // style, whatever dropdown style was asked for. The 'as' cast yields null when the
            // returned attributes are not Tooltip.Attributes.
            attr.TooltipAttrs = TooltipStyle.GetAttr("C_Tooltip_White", new Tizen.NUI.Size(newSize.Width, 116), enlargeState, enlargeType, highContrastState) as Tooltip.Attributes;
            // A null result, from the tooltip style lookup or from the cast, is replaced with
            // default Tooltip attributes, so TooltipAttrs is not null in any returned object.
            if (attr.TooltipAttrs == null)
            {
                attr.TooltipAttrs = new Tooltip.Attributes();
            }

            // Builds one background image per button state, indexed by the State enum's integer
            // value up to Max. This needs BGAttrsArry to have at least Max slots.
            for (int i = 0; i < (int)DropdownButton.State.Max; i++)
            {
                ImageAttributes imageAttr = new ImageAttributes();
                // With the centre anchor and centre parent origin, an image larger than the button
                // grows equally on both sides instead of only toward the bottom-right.
                imageAttr.PositionUsesAnchorPoint = true;
                imageAttr.ParentOrigin = Tizen.NUI.ParentOrigin.Center;
                imageAttr.AnchorPoint = Tizen.NUI.PivotPoint.Center;
                // Both focus states share the highlight image, whether or not high contrast is on.
                // Its size adds 14 to the width and 24 to the height. With the centre anchor, a
                // 300x84 button gets a 314x108 highlight that reaches 7 past each side and 12 past
                // the top and bottom.
                if (i == (int)DropdownButton.State.Focused || i == (int)DropdownButton.State.DisabledFocused)
                {
                    imageAttr.ResourceURL = ResourceUtility.GetCommonResourcePath("highlight/r_highlight_bg_focus.9.png");
                    imageAttr.Size = new Tizen.NUI.Size(newSize.Width + 14, newSize.Height + 24);
                }
                else
                {
                    // Without high contrast, only Selected uses the select image. Every other
                    // non-focus state, such as Normal or Disabled, uses the normal image at
                    // exactly the button size.
                    if (highContrastState == false)
                    {
                        if (i == (int)DropdownButton.State.Selected)
                        {
                            imageAttr.ResourceURL = ResourceUtility.GetCommonResourcePath("component/c_buttonbasic/c_basic_button_white_bg_select.9.png");
                        }
                        else
                        {
                            imageAttr.ResourceURL = ResourceUtility.GetCommonResourcePath("component/c_buttonbasic/c_basic_button_white_bg_normal.9.png");
                        }
                        imageAttr.Size = new Tizen.NUI.Size(newSize.Width, newSize.Height);
                    }
                    else
                    {
                        // In high contrast, the selected image is 12 wider and 22 taller than the
                        // button, spilling 6 and 11 past each edge. Every other non-focus state
                        // stays at button size.
                        if (i == (int)DropdownButton.State.Selected)
                        {
                            imageAttr.ResourceURL = ResourceUtility.GetCommonResourcePath("component/c_buttonbasic/c_basic_button_highcontrast_bg_select.9.png");
                            imageAttr.Size = new Tizen.NUI.Size(newSize.Width + 12, newSize.Height + 22);
                        }
                        else
                        {
                            imageAttr.ResourceURL = ResourceUtility.GetCommonResourcePath("component/c_buttonbasic/c_basic_button_highcontrast_bg_normal.9.png");
                            imageAttr.Size = new Tizen.NUI.Size(newSize.Width, newSize.Height);
                        }
                    }
                }
                // Each pass stores a freshly created object, so no two states share an
                // ImageAttributes instance.
                attr.BGAttrsArry[i] = imageAttr;
            }

            // The arrow icon defaults to 14x14. The two icon-only styles below may replace that
            // size; every other style keeps it.
            attr.DropDownIconAttrs = new ImageAttributes();
            attr.DropDownIconAttrs.Size = new Tizen.NUI.Size((int)(14), (int)(14));

            // Style names are matched exactly. Each case sets its own subset of the text, leading
            // icon, arrow and divider attributes; slots a case does not touch keep whatever
            // DropdownButton.Attributes starts with.
            switch (style)
            {
                // Text-only style whose arrow points down in the resting states. From the left,
                // the layout is text at x 25, the divider at the width minus 76, and the arrow at
                // the width minus 44.
                case "C_ButtonDropdown_WhiteDown":
                    {
                        // This loop also relies on TextAttrsArry and DropdownIcons having at least
                        // Max slots.
                        for (int i = 0; i < (int)DropdownButton.State.Max; i++)
                        {
                            if(i == (int)DropdownButton.State.Focused)
                            {
                                // Every state uses the same font style key with a state-specific
                                // variant name. The returned object is then modified in place
                                // below, so the layout values set here replace whatever the font
                                // style supplied.
                                attr.TextAttrsArry[i] = FontStyle.GetAttribute("R_BLACKTEXT_TITLE2", "Focused", enlargeState, enlargeType, highContrastState);
                            }
                            else if(i == (int)DropdownButton.State.DisabledFocused)
                            {
                                attr.TextAttrsArry[i] = FontStyle.GetAttribute("R_BLACKTEXT_TITLE2", "DisableFocused", enlargeState, enlargeType, highContrastState);
                            }
                            else if (i == (int)DropdownButton.State.Selected)
                            {
                                attr.TextAttrsArry[i] = FontStyle.GetAttribute("R_BLACKTEXT_TITLE2", "Selected", enlargeState, enlargeType, highContrastState);
                            }
                            else if (i == (int)DropdownButton.State.Disabled)
                            {
                                attr.TextAttrsArry[i] = FontStyle.GetAttribute("R_BLACKTEXT_TITLE2", "Disabled", enlargeState, enlargeType, highContrastState);
                            }
                            else
                            {
                                attr.TextAttrsArry[i] = FontStyle.GetAttribute("R_BLACKTEXT_TITLE2", "Normal", enlargeState, enlargeType, highContrastState);
                            }

                            attr.TextAttrsArry[i].PositionUsesAnchorPoint = true;
                            attr.TextAttrsArry[i].ParentOrigin = Tizen.NUI.ParentOrigin.TopLeft;
                            attr.TextAttrsArry[i].AnchorPoint = Tizen.NUI.PivotPoint.TopLeft;
                            // The text box is 48 high and placed at half the height minus 24,
                            // which centres it vertically: on an 84-high button it runs from 18 to
                            // 66. Its width, the button width minus 126, makes it end at the width
                            // minus 101, 25 before the divider.
                            attr.TextAttrsArry[i].Position = new Tizen.NUI.Position(25, newSize.Height / 2 - 24);
                            attr.TextAttrsArry[i].HorizontalAlignment = Tizen.NUI.HorizontalAlignment.Center;
                            attr.TextAttrsArry[i].VerticalAlignment = Tizen.NUI.VerticalAlignment.Center;
                            attr.TextAttrsArry[i].Size = new Tizen.NUI.Size(newSize.Width - 126, 48);

                            // The arrow and divider attributes are shared by all states, yet they
                            // are reassigned on every pass with identical values. The outcome
                            // matches setting them once, and only the final pass's divider object
                            // is kept.
                            attr.DropDownIconAttrs.ResourceURL = ResourceUtility.GetCommonResourcePath("component/c_buttondropdown/c_buttondropdown_arrow_down.png");
                            attr.DropDownIconAttrs.PositionUsesAnchorPoint = true;
                            attr.DropDownIconAttrs.ParentOrigin = Tizen.NUI.ParentOrigin.TopLeft;
                            attr.DropDownIconAttrs.AnchorPoint = Tizen.NUI.PivotPoint.TopLeft;
                            // The 14-square arrow sits 44 from the right edge, with its top at
                            // half the height minus 7, which centres it vertically. On a 300x84
                            // button its top-left is at (256, 35).
                            attr.DropDownIconAttrs.Position = new Tizen.NUI.Position(newSize.Width - 44, newSize.Height / 2 - 7);
                            // Every state first gets the plain down arrow; the Focused and
                            // Selected entries are overwritten after the loop.
                            attr.DropdownIcons[i] = ResourceUtility.GetCommonResourcePath("component/c_buttondropdown/c_buttondropdown_arrow_down.png");

                            attr.DropDownLineAttrs = new ImageAttributes();
                            // The divider is 2x64, placed 76 from the right edge, with its top at
                            // half the height minus 32 so that it is centred. On an 84-high button
                            // it spans 10 to 74.
                            attr.DropDownLineAttrs.Size = new Tizen.NUI.Size(2, 64);
                            attr.DropDownLineAttrs.ResourceURL = ResourceUtility.GetCommonResourcePath("component/c_buttondropdown/c_buttondropdown_bar.png");
                            attr.DropDownLineAttrs.PositionUsesAnchorPoint = true;
                            attr.DropDownLineAttrs.ParentOrigin = Tizen.NUI.ParentOrigin.TopLeft;
                            attr.DropDownLineAttrs.AnchorPoint = Tizen.NUI.PivotPoint.TopLeft;
                            attr.DropDownLineAttrs.Position = new Tizen.NUI.Position(newSize.Width - 76, newSize.Height / 2 - 32);
                        }
                        // After the loop, Focused gets the focus variant of the down arrow and
                        // Selected flips to the up arrow. These must come after the loop, or the
                        // loop's per-state assignment would overwrite them.
                        attr.DropdownIcons[(int)DropdownButton.State.Focused] = ResourceUtility.GetCommonResourcePath("component/c_buttondropdown/c_buttondropdown_arrow_down_focus.png");
                        attr.DropdownIcons[(int)DropdownButton.State.Selected] = ResourceUtility.GetCommonResourcePath("component/c_buttondropdown/c_buttondropdown_arrow_up.png");
                        break;
                    }

                // Mirror of the WhiteDown case with every arrow reversed: up in resting states,
                // up-focus when focused, and down when selected. The text, divider and arrow
                // positions are identical to WhiteDown.
                case "C_ButtonDropdown_WhiteUp":
                    {
                        for (int i = 0; i < (int)DropdownButton.State.Max; i++)
                        {
                            if (i == (int)DropdownButton.State.Focused)
                            {
                                // Same font key and state-to-variant mapping as in WhiteDown; only
                                // the arrow images differ between these two cases.
                                attr.TextAttrsArry[i] = FontStyle.GetAttribute("R_BLACKTEXT_TITLE2", "Focused", enlargeState, enlargeType, highContrastState);
                            }
                            else if (i == (int)DropdownButton.State.DisabledFocused)
                            {
                                attr.TextAttrsArry[i] = FontStyle.GetAttribute("R_BLACKTEXT_TITLE2", "DisableFocused", enlargeState, enlargeType, highContrastState);
                            }
                            else if (i == (int)DropdownButton.State.Selected)
                            {
                                attr.TextAttrsArry[i] = FontStyle.GetAttribute("R_BLACKTEXT_TITLE2", "Selected", enlargeState, enlargeType, highContrastState);
                            }
                            else if (i == (int)DropdownButton.State.Disabled)
                            {
                                attr.TextAttrsArry[i] = FontStyle.GetAttribute("R_BLACKTEXT_TITLE2", "Disabled", enlargeState, enlargeType, highContrastState);
                            }
                            else
                            {
                                attr.TextAttrsArry[i] = FontStyle.GetAttribute("R_BLACKTEXT_TITLE2", "Normal", enlargeState, enlargeType, highContrastState);
                            }

                            attr.TextAttrsArry[i].PositionUsesAnchorPoint = true;
                            attr.TextAttrsArry[i].ParentOrigin = Tizen.NUI.ParentOrigin.TopLeft;
                            attr.TextAttrsArry[i].AnchorPoint = Tizen.NUI.PivotPoint.TopLeft;
                            // The text box again runs from the x offset 25 to the width minus 101,
                            // vertically centred by half the height minus 24.
                            attr.TextAttrsArry[i].Position = new Tizen.NUI.Position(25, newSize.Height / 2 - 24);
                            attr.TextAttrsArry[i].HorizontalAlignment = Tizen.NUI.HorizontalAlignment.Center;
                            attr.TextAttrsArry[i].VerticalAlignment = Tizen.NUI.VerticalAlignment.Center;
                            attr.TextAttrsArry[i].Size = new Tizen.NUI.Size(newSize.Width - 126, 48);

                            // Arrow images in this case start from the up arrow; the same
                            // 14-square position rule applies.
                            attr.DropDownIconAttrs.ResourceURL = ResourceUtility.GetCommonResourcePath("component/c_buttondropdown/c_buttondropdown_arrow_up.png");
                            attr.DropDownIconAttrs.PositionUsesAnchorPoint = true;
                            attr.DropDownIconAttrs.ParentOrigin = Tizen.NUI.ParentOrigin.TopLeft;
                            attr.DropDownIconAttrs.AnchorPoint = Tizen.NUI.PivotPoint.TopLeft;
                            attr.DropDownIconAttrs.Position = new Tizen.NUI.Position(newSize.Width - 44, newSize.Height / 2 - 7);
                            attr.DropdownIcons[i] = ResourceUtility.GetCommonResourcePath("component/c_buttondropdown/c_buttondropdown_arrow_up.png");

                            attr.DropDownLineAttrs = new ImageAttributes();
                            attr.DropDownLineAttrs.Size = new Tizen.NUI.Size(2, 64);
                            attr.DropDownLineAttrs.ResourceURL = ResourceUtility.GetCommonResourcePath("component/c_buttondropdown/c_buttondropdown_bar.png");
                            attr.DropDownLineAttrs.PositionUsesAnchorPoint = true;
                            attr.DropDownLineAttrs.ParentOrigin = Tizen.NUI.ParentOrigin.TopLeft;
                            attr.DropDownLineAttrs.AnchorPoint = Tizen.NUI.PivotPoint.TopLeft;
                            attr.DropDownLineAttrs.Position = new Tizen.NUI.Position(newSize.Width - 76, newSize.Height / 2 - 32);
                        }
                        // Focus uses the up-focus arrow, and Selected flips to the down arrow;
                        // both override the loop's per-state value.
                        attr.DropdownIcons[(int)DropdownButton.State.Focused] = ResourceUtility.GetCommonResourcePath("component/c_buttondropdown/c_buttondropdown_arrow_up_focus.png");
                        attr.DropdownIcons[(int)DropdownButton.State.Selected] = ResourceUtility.GetCommonResourcePath("component/c_buttondropdown/c_buttondropdown_arrow_down.png");
                        break;
                    }

                // Icon-only style: no text or divider attributes are set, only a leading icon per
                // state and the arrow, which points down in resting states.
                case "C_ButtonDropdown_WhiteIconDown":
                    {
                        for (int i = 0; i < (int)DropdownButton.State.Max; i++)
                        {
                            ImageAttributes imageAttr = new ImageAttributes();
                            imageAttr.PositionUsesAnchorPoint = true;
                            imageAttr.ParentOrigin = Tizen.NUI.ParentOrigin.TopLeft;
                            imageAttr.AnchorPoint = Tizen.NUI.PivotPoint.TopLeft;
                            // The leading icon sits 14 from the left, with its top at half the
                            // height minus 19; its size is not set here. On an 84-high button its
                            // top is at 23.
                            imageAttr.Position = new Tizen.NUI.Position(14, newSize.Height / 2 - 19);
                            attr.IconAttrsArry[i] = imageAttr;

                            attr.DropDownIconAttrs.ResourceURL = ResourceUtility.GetCommonResourcePath("component/c_buttondropdown/c_buttondropdown_arrow_down.png");
                            attr.DropDownIconAttrs.PositionUsesAnchorPoint = true;
                            attr.DropDownIconAttrs.ParentOrigin = Tizen.NUI.ParentOrigin.TopLeft;
                            attr.DropDownIconAttrs.AnchorPoint = Tizen.NUI.PivotPoint.TopLeft;
                            // The arrow sits at a fixed x of 57 rather than relative to the right
                            // edge, so it does not move with the width the way it does in the text
                            // styles.
                            attr.DropDownIconAttrs.Position = new Tizen.NUI.Position(57, newSize.Height / 2 - 7);
                            // At the reference size of 82x84 the arrow keeps 14x14. Any other size
                            // scales both sides by the width divided by 82, times 14, so the
                            // height plays no part: a width of 123 gives 21x21, and any width of
                            // exactly 82 still gives 14.
                            if (newSize.Width == 82 && newSize.Height == 84)
                            {
                                attr.DropDownIconAttrs.Size = new Tizen.NUI.Size((int)(14), (int)(14));
                            }
                            else
                            {
                                attr.DropDownIconAttrs.Size = new Tizen.NUI.Size(newSize.Width / 82 * 14, newSize.Width / 82 * 14);
                            }

                            attr.DropdownIcons[i] = ResourceUtility.GetCommonResourcePath("component/c_buttondropdown/c_buttondropdown_arrow_down.png");
                        }
                        // Same overrides as WhiteDown: down-focus when focused, up arrow when
                        // selected.
                        attr.DropdownIcons[(int)DropdownButton.State.Focused] = ResourceUtility.GetCommonResourcePath("component/c_buttondropdown/c_buttondropdown_arrow_down_focus.png");
                        attr.DropdownIcons[(int)DropdownButton.State.Selected] = ResourceUtility.GetCommonResourcePath("component/c_buttondropdown/c_buttondropdown_arrow_up.png");
                        break;
                    }

                // Mirror of WhiteIconDown with reversed arrows; the icon and arrow positions and
                // the size scaling are identical.
                case "C_ButtonDropdown_WhiteIconUp":
                    {
                        for (int i = 0; i < (int)DropdownButton.State.Max; i++)
                        {
                            ImageAttributes imageAttr = new ImageAttributes();
                            imageAttr.PositionUsesAnchorPoint = true;
                            imageAttr.ParentOrigin = Tizen.NUI.ParentOrigin.TopLeft;
                            imageAttr.AnchorPoint = Tizen.NUI.PivotPoint.TopLeft;
                            // Same leading icon position as WhiteIconDown: 14 from the left, top
                            // at half the height minus 19.
                            imageAttr.Position = new Tizen.NUI.Position(14, newSize.Height / 2 - 19);
                            attr.IconAttrsArry[i] = imageAttr;

                            attr.DropDownIconAttrs.ResourceURL = ResourceUtility.GetCommonResourcePath("component/c_buttondropdown/c_buttondropdown_arrow_up.png");
                            attr.DropDownIconAttrs.PositionUsesAnchorPoint = true;
                            attr.DropDownIconAttrs.ParentOrigin = Tizen.NUI.ParentOrigin.TopLeft;
                            attr.DropDownIconAttrs.AnchorPoint = Tizen.NUI.PivotPoint.TopLeft;
                            attr.DropDownIconAttrs.Position = new Tizen.NUI.Position(57, newSize.Height / 2 - 7);
                            if (newSize.Width == 82 && newSize.Height == 84)
                            {
                                attr.DropDownIconAttrs.Size = new Tizen.NUI.Size((int)(14), (int)(14));
                            }
                            else
                            {
                                // Same width-based scaling as WhiteIconDown, so a 164-wide button
                                // gets a 28x28 arrow.
                                attr.DropDownIconAttrs.Size = new Tizen.NUI.Size(newSize.Width / 82 * 14, newSize.Width / 82 * 14);
                            }

                            attr.DropdownIcons[i] = ResourceUtility.GetCommonResourcePath("component/c_buttondropdown/c_buttondropdown_arrow_up.png");
                        }
                        // Up-focus when focused, and down when selected, overriding the per-state
                        // up arrow set in the loop.
                        attr.DropdownIcons[(int)DropdownButton.State.Focused] = ResourceUtility.GetCommonResourcePath("component/c_buttondropdown/c_buttondropdown_arrow_up_focus.png");
                        attr.DropdownIcons[(int)DropdownButton.State.Selected] = ResourceUtility.GetCommonResourcePath("component/c_buttondropdown/c_buttondropdown_arrow_down.png");
                        break;
                    }

                // Adds a 38x38 leading icon before the text. Both the icon and the text anchor at
                // the centre-left, so a y of 0 centres them vertically without using the height.
                case "C_ButtonDropdown_WhiteDown_Expand":
                    {
                        for (int i = 0; i < (int)DropdownButton.State.Max; i++)
                        {
                            ImageAttributes imageAttr = new ImageAttributes();
                            imageAttr.PositionUsesAnchorPoint = true;
                            imageAttr.ParentOrigin = Tizen.NUI.ParentOrigin.CenterLeft;
                            imageAttr.AnchorPoint = Tizen.NUI.PivotPoint.CenterLeft;
                            imageAttr.Size = new Tizen.NUI.Size(38, 38);
                            // The icon's left edge sits 25 from the button's left, the same margin
                            // the text-only styles give their text.
                            imageAttr.Position = new Tizen.NUI.Position(25, 0);
                            attr.IconAttrsArry[i] = imageAttr;

                            if (i == (int)DropdownButton.State.Focused)
                            {
                                attr.TextAttrsArry[i] = FontStyle.GetAttribute("R_BLACKTEXT_TITLE2", "Focused", enlargeState, enlargeType, highContrastState);
                            }
                            else if (i == (int)DropdownButton.State.DisabledFocused)
                            {
                                attr.TextAttrsArry[i] = FontStyle.GetAttribute("R_BLACKTEXT_TITLE2", "DisableFocused", enlargeState, enlargeType, highContrastState);
                            }
                            else if (i == (int)DropdownButton.State.Selected)
                            {
                                attr.TextAttrsArry[i] = FontStyle.GetAttribute("R_BLACKTEXT_TITLE2", "Selected", enlargeState, enlargeType, highContrastState);
                            }
                            else if (i == (int)DropdownButton.State.Disabled)
                            {
                                attr.TextAttrsArry[i] = FontStyle.GetAttribute("R_BLACKTEXT_TITLE2", "Disabled", enlargeState, enlargeType, highContrastState);
                            }
                            else
                            {
                                attr.TextAttrsArry[i] = FontStyle.GetAttribute("R_BLACKTEXT_TITLE2", "Normal", enlargeState, enlargeType, highContrastState);
                            }

                            attr.TextAttrsArry[i].PositionUsesAnchorPoint = true;
                            attr.TextAttrsArry[i].ParentOrigin = Tizen.NUI.ParentOrigin.CenterLeft;
                            attr.TextAttrsArry[i].AnchorPoint = Tizen.NUI.PivotPoint.CenterLeft;
                            // Text starts at 73: 25 of margin, plus the 38 icon, plus a 10 gap.
                            // Its width, the button width minus 174, ends it at the width minus
                            // 101, the same right edge as the text-only styles, so the text loses
                            // 48 to the icon. A 400-wide button gives text 226 wide, from 73 to
                            // 299.
                            attr.TextAttrsArry[i].Position = new Tizen.NUI.Position(73, 0);
                            attr.TextAttrsArry[i].HorizontalAlignment = Tizen.NUI.HorizontalAlignment.Center;
                            attr.TextAttrsArry[i].VerticalAlignment = Tizen.NUI.VerticalAlignment.Center;
                            attr.TextAttrsArry[i].Size = new Tizen.NUI.Size(newSize.Width - 174, 48);

                            // Arrow and divider placement is the same as in WhiteDown: arrow at
                            // the width minus 44, divider at the width minus 76, both centred by
                            // half-height offsets.
                            attr.DropDownIconAttrs.ResourceURL = ResourceUtility.GetCommonResourcePath("component/c_buttondropdown/c_buttondropdown_arrow_down.png");
                            attr.DropDownIconAttrs.PositionUsesAnchorPoint = true;
                            attr.DropDownIconAttrs.ParentOrigin = Tizen.NUI.ParentOrigin.TopLeft;
                            attr.DropDownIconAttrs.AnchorPoint = Tizen.NUI.PivotPoint.TopLeft;
                            attr.DropDownIconAttrs.Position = new Tizen.NUI.Position(newSize.Width - 44, newSize.Height / 2 - 7);
                            attr.DropdownIcons[i] = ResourceUtility.GetCommonResourcePath("component/c_buttondropdown/c_buttondropdown_arrow_down.png");

                            attr.DropDownLineAttrs = new ImageAttributes();
                            attr.DropDownLineAttrs.Size = new Tizen.NUI.Size(2, 64);
                            attr.DropDownLineAttrs.ResourceURL = ResourceUtility.GetCommonResourcePath("component/c_buttondropdown/c_buttondropdown_bar.png");
                            attr.DropDownLineAttrs.PositionUsesAnchorPoint = true;
                            attr.DropDownLineAttrs.ParentOrigin = Tizen.NUI.ParentOrigin.TopLeft;
                            attr.DropDownLineAttrs.AnchorPoint = Tizen.NUI.PivotPoint.TopLeft;
                            attr.DropDownLineAttrs.Position = new Tizen.NUI.Position(newSize.Width - 76, newSize.Height / 2 - 32);
                        }

                        // Down-focus when focused, and the up arrow when selected.
                        attr.DropdownIcons[(int)DropdownButton.State.Focused] = ResourceUtility.GetCommonResourcePath("component/c_buttondropdown/c_buttondropdown_arrow_down_focus.png");
                        attr.DropdownIcons[(int)DropdownButton.State.Selected] = ResourceUtility.GetCommonResourcePath("component/c_buttondropdown/c_buttondropdown_arrow_up.png");
                        break;
                    }

                // Mirror of WhiteDown_Expand with reversed arrows; the icon, text, divider and
                // arrow positions are identical.
                case "C_ButtonDropdown_WhiteUp_Expand":
                    {
                        for (int i = 0; i < (int)DropdownButton.State.Max; i++)
                        {
                            ImageAttributes imageAttr = new ImageAttributes();
                            imageAttr.PositionUsesAnchorPoint = true;
                            imageAttr.ParentOrigin = Tizen.NUI.ParentOrigin.CenterLeft;
                            imageAttr.AnchorPoint = Tizen.NUI.PivotPoint.CenterLeft;
                            imageAttr.Size = new Tizen.NUI.Size(38, 38);
                            imageAttr.Position = new Tizen.NUI.Position(25, 0);
                            attr.IconAttrsArry[i] = imageAttr;

                            if (i == (int)DropdownButton.State.Focused)
                            {
                                attr.TextAttrsArry[i] = FontStyle.GetAttribute("R_BLACKTEXT_TITLE2", "Focused", enlargeState, enlargeType, highContrastState);
                            }
                            else if (i == (int)DropdownButton.State.DisabledFocused)
                            {
                                attr.TextAttrsArry[i] = FontStyle.GetAttribute("R_BLACKTEXT_TITLE2", "DisableFocused", enlargeState, enlargeType, highContrastState);
                            }
                            else if (i == (int)DropdownButton.State.Selected)
                            {
                                attr.TextAttrsArry[i] = FontStyle.GetAttribute("R_BLACKTEXT_TITLE2", "Selected", enlargeState, enlargeType, highContrastState);
                            }
                            else if (i == (int)DropdownButton.State.Disabled)
                            {
                                attr.TextAttrsArry[i] = FontStyle.GetAttribute("R_BLACKTEXT_TITLE2", "Disabled", enlargeState, enlargeType, highContrastState);
                            }
                            else
                            {
                                attr.TextAttrsArry[i] = FontStyle.GetAttribute("R_BLACKTEXT_TITLE2", "Normal", enlargeState, enlargeType, highContrastState);
                            }

                            attr.TextAttrsArry[i].PositionUsesAnchorPoint = true;
                            attr.TextAttrsArry[i].ParentOrigin = Tizen.NUI.ParentOrigin.CenterLeft;
                            attr.TextAttrsArry[i].AnchorPoint = Tizen.NUI.PivotPoint.CenterLeft;
                            // Same text start of 73 and width of the button width minus 174 as
                            // WhiteDown_Expand.
                            attr.TextAttrsArry[i].Position = new Tizen.NUI.Position(73, 0);
                            attr.TextAttrsArry[i].HorizontalAlignment = Tizen.NUI.HorizontalAlignment.Center;
                            attr.TextAttrsArry[i].VerticalAlignment = Tizen.NUI.VerticalAlignment.Center;
                            attr.TextAttrsArry[i].Size = new Tizen.NUI.Size(newSize.Width - 174, 48);

                            // Resting-state arrow is the up image here; its position rule is
                            // unchanged.
                            attr.DropDownIconAttrs.ResourceURL = ResourceUtility.GetCommonResourcePath("component/c_buttondropdown/c_buttondropdown_arrow_up.png");
                            attr.DropDownIconAttrs.PositionUsesAnchorPoint = true;
                            attr.DropDownIconAttrs.ParentOrigin = Tizen.NUI.ParentOrigin.TopLeft;
                            attr.DropDownIconAttrs.AnchorPoint = Tizen.NUI.PivotPoint.TopLeft;
                            attr.DropDownIconAttrs.Position = new Tizen.NUI.Position(newSize.Width - 44, newSize.Height / 2 - 7);
                            attr.DropdownIcons[i] = ResourceUtility.GetCommonResourcePath("component/c_buttondropdown/c_buttondropdown_arrow_up.png");

                            attr.DropDownLineAttrs = new ImageAttributes();
                            attr.DropDownLineAttrs.Size = new Tizen.NUI.Size(2, 64);
                            attr.DropDownLineAttrs.ResourceURL = ResourceUtility.GetCommonResourcePath("component/c_buttondropdown/c_buttondropdown_bar.png");
                            attr.DropDownLineAttrs.PositionUsesAnchorPoint = true;
                            attr.DropDownLineAttrs.ParentOrigin = Tizen.NUI.ParentOrigin.TopLeft;
                            attr.DropDownLineAttrs.AnchorPoint = Tizen.NUI.PivotPoint.TopLeft;
                            attr.DropDownLineAttrs.Position = new Tizen.NUI.Position(newSize.Width - 76, newSize.Height / 2 - 32);
                        }

                        // Up-focus when focused, and the down arrow when selected.
                        attr.DropdownIcons[(int)DropdownButton.State.Focused] = ResourceUtility.GetCommonResourcePath("component/c_buttondropdown/c_buttondropdown_arrow_up_focus.png");
                        attr.DropdownIcons[(int)DropdownButton.State.Selected] = ResourceUtility.GetCommonResourcePath("component/c_buttondropdown/c_buttondropdown_arrow_down.png");
                        break;
                    }

                // Same icon, text, arrow and divider layout as WhiteDown_Expand, with a down
                // arrow, except for the text alignment.
                case "C_ButtonDropdown_WhiteIcon":
                    {
                        for (int i = 0; i < (int)DropdownButton.State.Max; i++)
                        {
                            ImageAttributes imageAttr = new ImageAttributes();
                            imageAttr.PositionUsesAnchorPoint = true;
                            imageAttr.ParentOrigin = Tizen.NUI.ParentOrigin.CenterLeft;
                            imageAttr.AnchorPoint = Tizen.NUI.PivotPoint.CenterLeft;
                            imageAttr.Size = new Tizen.NUI.Size(38, 38);
                            imageAttr.Position = new Tizen.NUI.Position(25, 0);
                            attr.IconAttrsArry[i] = imageAttr;

                            if (i == (int)DropdownButton.State.Focused)
                            {
                                attr.TextAttrsArry[i] = FontStyle.GetAttribute("R_BLACKTEXT_TITLE2", "Focused", enlargeState, enlargeType, highContrastState);
                            }
                            else if (i == (int)DropdownButton.State.DisabledFocused)
                            {
                                attr.TextAttrsArry[i] = FontStyle.GetAttribute("R_BLACKTEXT_TITLE2", "DisableFocused", enlargeState, enlargeType, highContrastState);
                            }
                            else if (i == (int)DropdownButton.State.Selected)
                            {
                                attr.TextAttrsArry[i] = FontStyle.GetAttribute("R_BLACKTEXT_TITLE2", "Selected", enlargeState, enlargeType, highContrastState);
                            }
                            else if (i == (int)DropdownButton.State.Disabled)
                            {
                                attr.TextAttrsArry[i] = FontStyle.GetAttribute("R_BLACKTEXT_TITLE2", "Disabled", enlargeState, enlargeType, highContrastState);
                            }
                            else
                            {
                                attr.TextAttrsArry[i] = FontStyle.GetAttribute("R_BLACKTEXT_TITLE2", "Normal", enlargeState, enlargeType, highContrastState);
                            }

                            attr.TextAttrsArry[i].PositionUsesAnchorPoint = true;
                            attr.TextAttrsArry[i].ParentOrigin = Tizen.NUI.ParentOrigin.CenterLeft;
                            attr.TextAttrsArry[i].AnchorPoint = Tizen.NUI.PivotPoint.CenterLeft;
                            attr.TextAttrsArry[i].Position = new Tizen.NUI.Position(73, 0);
                            // Unlike the other text styles, the text is aligned to the start of
                            // its box instead of centred, so it begins right after the leading
                            // icon.
                            attr.TextAttrsArry[i].HorizontalAlignment = Tizen.NUI.HorizontalAlignment.Begin;
                            attr.TextAttrsArry[i].VerticalAlignment = Tizen.NUI.VerticalAlignment.Center;
                            attr.TextAttrsArry[i].Size = new Tizen.NUI.Size(newSize.Width - 174, 48);

                            attr.DropDownIconAttrs.ResourceURL = ResourceUtility.GetCommonResourcePath("component/c_buttondropdown/c_buttondropdown_arrow_down.png");
                            attr.DropDownIconAttrs.PositionUsesAnchorPoint = true;
                            attr.DropDownIconAttrs.ParentOrigin = Tizen.NUI.ParentOrigin.TopLeft;
                            attr.DropDownIconAttrs.AnchorPoint = Tizen.NUI.PivotPoint.TopLeft;
                            // The arrow stays 44 from the right edge, while the icon and text keep
                            // their fixed left offsets.
                            attr.DropDownIconAttrs.Position = new Tizen.NUI.Position(newSize.Width - 44, newSize.Height / 2 - 7);
                            attr.DropdownIcons[i] = ResourceUtility.GetCommonResourcePath("component/c_buttondropdown/c_buttondropdown_arrow_down.png");

                            attr.DropDownLineAttrs = new ImageAttributes();
                            attr.DropDownLineAttrs.Size = new Tizen.NUI.Size(2, 64);
                            attr.DropDownLineAttrs.ResourceURL = ResourceUtility.GetCommonResourcePath("component/c_buttondropdown/c_buttondropdown_bar.png");
                            attr.DropDownLineAttrs.PositionUsesAnchorPoint = true;
                            attr.DropDownLineAttrs.ParentOrigin = Tizen.NUI.ParentOrigin.TopLeft;
                            attr.DropDownLineAttrs.AnchorPoint = Tizen.NUI.PivotPoint.TopLeft;
                            attr.DropDownLineAttrs.Position = new Tizen.NUI.Position(newSize.Width - 76, newSize.Height / 2 - 32);
                        }

                        // Down-focus when focused, and the up arrow when selected, matching
                        // WhiteDown.
                        attr.DropdownIcons[(int)DropdownButton.State.Focused] = ResourceUtility.GetCommonResourcePath("component/c_buttondropdown/c_buttondropdown_arrow_down_focus.png");
                        attr.DropdownIcons[(int)DropdownButton.State.Selected] = ResourceUtility.GetCommonResourcePath("component/c_buttondropdown/c_buttondropdown_arrow_up.png");
                        break;
                    }

                default:
                    {
                        // Any other style name returns null rather than a partly filled object,
                        // discarding the tooltip and background settings built above, so callers
                        // must handle a null result.
                        return null;
                    }
            }

            // Returns the DropdownButton.Attributes through the base Control.Attributes type.
            return attr;
        }
    }
}
