/*
 * Lays out, styles and fills the second sub-text label, the icon text label and the main text of a
 * TextItem, and sets up its check icon. Each Apply method returns early when its view or its
 * attribute block is null. Otherwise it starts from the size, position or text given in
 * textItemAttrs, and for the WhiteMultiline02 and WhiteMultiline03 style states it replaces the
 * width or X with values derived from the main icon, gaps, checkbox space and subText1's layout.
 * The scroll updaters turn auto-scroll on only for a focused label whose natural width exceeds its
 * set width, and never in enlarge or high-contrast state.
 */
using Tizen.NUI;
using Tizen.NUI.BaseComponents;

namespace Tizen.TV.NUI
{
    public partial class TextItem : Control
    {
        /// <summary>
        /// Sets subText2's size from SubText2Attrs.Size, or 0 x 0 when no size is given, then
        /// narrows the width for the two multiline states. Values are truncated to int at the end,
        /// so 359.9 becomes 359.
        /// </summary>
        private void ApplySubText2Size()
        {
            if (subText2 == null || textItemAttrs.SubText2Attrs == null)
            {
                return;
            }

            TNLog.I("Apply SubText2 Size");

            float width = 0;
            float height = 0;
            if (textItemAttrs.SubText2Attrs.Size != null)
            {
                width = textItemAttrs.SubText2Attrs.Size.Width;
                height = textItemAttrs.SubText2Attrs.Size.Height;
                TNLog.I("SubText2Attrs.Size, width = " + width + ", height = " + height);
            }

            float widthOffset = 0;
            // The style state picks which width rule applies; states other than WhiteMultiline02
            // and WhiteMultiline03 keep the attribute width unchanged.
            var state = StyleTypeState();

            if (state == TypeState.WhiteMultiline02)
            {
                widthOffset = UsedSpaceForStyle2(state);
                TNLog.I("offsetWidth = " + widthOffset);

                // Without textAreaRatio the ratio stays 1, so the width below becomes 0 in this
                // state.
                float ratio = 1;
                if (textItemAttrs.textAreaRatio.HasValue)
                {
                    ratio = (float)textItemAttrs.textAreaRatio;
                }

                // Takes the space left after the style's used space and gives subText2 the part
                // not claimed by the text-area ratio. Example: width 1000, offset 100 and ratio
                // 0.6 give (1000 - 100) * 0.4 = 360.
                width = (width - widthOffset) * (1 - ratio);
                TNLog.I("ratio = " + ratio + ", width = " + width);
            }
            else if (state == TypeState.WhiteMultiline03)
            {
                // In this state the label gives up the width taken by the main icon and the
                // checkbox. Example: width 800 with 120 used by the icon and 60 by the checkbox
                // leaves 620.
                widthOffset = UsedSpaceByMainIcon(state) + UsedSpaceByCheckBox();
                TNLog.I("offsetWidth = " + widthOffset + ", width = " + width);
                width = width - widthOffset;
            }

            TNLog.I("result Size, width = " + width + ", height = " + height);
            subText2.Size2D = new Size2D((int)width, (int)height);
        }

        /// <summary>
        /// Places subText2 from SubText2Attrs.Position, or at 0,0, then recomputes X for the
        /// multiline states. Y always comes from the attributes.
        /// </summary>
        private void ApplySubText2Position()
        {
            if (subText2 == null || textItemAttrs.SubText2Attrs == null)
            {
                return;
            }
          
            TNLog.I("Apply SubText2 Position");

            float posX = 0;
            float posY = 0;
            if (textItemAttrs.SubText2Attrs.Position != null)
            {
                posX = textItemAttrs.SubText2Attrs.Position.X;
                posY = textItemAttrs.SubText2Attrs.Position.Y;
                TNLog.I("SubText2Attrs.Position, x = " + posX + ", y = " + posY);
            }

            var state = StyleTypeState();

            if (state == TypeState.WhiteMultiline02)
            {
                // A missing siblingGap counts as 0, so subText2 then starts right where subText1
                // ends.
                float sibling = 0.0f;
                if (textItemAttrs.siblingGap.HasValue)
                {
                    sibling = (float)textItemAttrs.siblingGap;
                }

                // Puts subText2 to the right of subText1, using the subText1PosX and subText1Width
                // fields as they stand, so they must already hold subText1's current layout.
                // Example: 40 + 300 + 16 gives X = 356.
                posX = subText1PosX + subText1Width + sibling;
            }
            else if (state == TypeState.WhiteMultiline03)
            {
                float parent = 0.0f;
                if (textItemAttrs.parentGap.HasValue)
                {
                    parent = (float)textItemAttrs.parentGap;
                }

                float sibling = 0.0f;
                if (textItemAttrs.siblingGap2.HasValue)
                {
                    sibling = (float)textItemAttrs.siblingGap2;
                }

                // The live mainIconSize is preferred; the attribute size is used only when it is
                // null, and the width stays 0 when neither is set.
                float mainIconWidth = 0.0f;
                if (mainIconSize != null)
                {
                    mainIconWidth = mainIconSize.Width;
                }
                else if (textItemAttrs.MainIconAttrs != null)
                {
                    if (textItemAttrs.MainIconAttrs.Size != null)
                    {
                        mainIconWidth = textItemAttrs.MainIconAttrs.Size.Width;
                    }
                }

                // X counts the parent gap, the main icon, the second sibling gap and the checkbox
                // space. Example: 24 + 96 + 12 + 0 gives X = 132.
                posX = parent + mainIconWidth + sibling + UsedSpaceByCheckBox();
            }

            TNLog.I("result Position, x = " + posX + ", y = " + posY);
            subText2.Position = new Position(posX, posY, 0);

            // The position above is computed for left-to-right layout; for right-direction layout
            // RelayoutSubText2 runs afterwards on that result.
            if (uiDirection == UIDirection.Right)
            {
                RelayoutSubText2();
            }
        }

        /// <summary>
        /// Alignment and background color are copied from SubText2Attrs only when present, so unset
        /// values leave the label's current ones in place.
        /// </summary>
        private void ApplySubText2CommonAttrs()
        {
            if (subText2 == null || textItemAttrs.SubText2Attrs == null)
            {
                return;
            }

            TNLog.I("Apply SubText2 FontStyle");

            if (textItemAttrs.SubText2Attrs.HorizontalAlignment != null)
            {
                // HorizontalAlignment in the attributes is nullable; the cast is reached only
                // after the null check.
                HorizontalAlignment hAlign = (HorizontalAlignment)textItemAttrs.SubText2Attrs.HorizontalAlignment;
                TNLog.I("hAlign = " + hAlign);
                subText2.HorizontalAlignment = hAlign;
            }

            if (textItemAttrs.SubText2Attrs.VerticalAlignment != null)
            {
                TNLog.I("VerticalAlign = " + textItemAttrs.SubText2Attrs.VerticalAlignment);
                subText2.VerticalAlignment = textItemAttrs.SubText2Attrs.VerticalAlignment ?? subText1.VerticalAlignment;
            }

            if (textItemAttrs.SubText2Attrs.BackgroundColor != null)
            {
                float r = textItemAttrs.SubText2Attrs.BackgroundColor.R;
                float g = textItemAttrs.SubText2Attrs.BackgroundColor.G;
                float b = textItemAttrs.SubText2Attrs.BackgroundColor.B;
                float a = textItemAttrs.SubText2Attrs.BackgroundColor.A;

                TNLog.I("BackgroundColor, r = " + r + ", g = " + g + ", b = " + b + ", a = " + a);
                subText2.BackgroundColor = new Color(r, g, b, a);
            }

            // A subText2Style, when set, is applied instead of the generic attribute copy; the
            // alignment and color above are applied in both cases.
            if (textItemAttrs.subText2Style != null)
            {
                ApplySubText2WithStyle();
            }
            else
            {
                ApplyAttributes(subText2, textItemAttrs.SubText2Attrs);
            }
        }

        /// <summary>
        /// When sub-text sliding is not enabled, this returns without touching EnableAutoScroll, so
        /// whatever setting subText2 already has stays.
        /// </summary>
        private void UpdateSubText2Scroll()
        {
            if (subText2 == null || isSubTextSlidingEnabled != true)
            {
                return;
            }

            bool isEnlargeState = false;
            bool isHighContrastState = false;
            if (textItemAttrs != null)
            {
                if (textItemAttrs.enlargeState != null)
                {
                    isEnlargeState = (bool)textItemAttrs.enlargeState;
                }

                if (textItemAttrs.highContrastState != null)
                {
                    isHighContrastState = (bool)textItemAttrs.highContrastState;
                }
            }

            // Enlarge and high-contrast states always switch scrolling off, whatever the focus or
            // text length.
            if (isEnlargeState || isHighContrastState)
            {
                subText2.EnableAutoScroll = false;
                return;
            }

            TNLog.I("subText2.Text = " + subText2.Text + ", isFocused = " + isFocused);

            // NaturalSize2D is the width the text wants and SizeWidth the width it was given;
            // scrolling is needed only when the first is larger.
            float naturalWidth = subText2.NaturalSize2D.Width;
            float settingWidth = subText2.SizeWidth;
            TNLog.I("naturalWidth = " + naturalWidth + ", settingWidth = " + settingWidth);

            if (isFocused == true)
            {
                // Example: natural width 420 against a set width 300 turns scrolling on; at 300 or
                // less it stays off.
                if (naturalWidth > settingWidth)
                {
                    subText2.EnableAutoScroll = true;
                }
                else
                {
                    subText2.EnableAutoScroll = false;
                }
            }
            else
            {
                subText2.EnableAutoScroll = false;
            }
        }

        /// <summary>
        /// An explicit subText2Content wins over SubText2Attrs.Text; if both are null the label's
        /// current text is left as it is.
        /// </summary>
        private void ApplySubText2Content()
        {
            if (subText2 == null)
            {
                return;
            }

            TNLog.I("Apply SubText2 content");

            if (subText2Content != null)
            {
                TNLog.I("subText2Content = " + subText2Content);
                subText2.Text = subText2Content;
            }
            else
            {
                if (textItemAttrs.SubText2Attrs != null)
                {
                    if (textItemAttrs.SubText2Attrs.Text != null)
                    {
                        string subTextContent = textItemAttrs.SubText2Attrs.Text;

                        TNLog.I("SubText2Attrs.Text = " + subTextContent);
                        subText2.Text = subTextContent;
                    }
                }
            }
        }

        /// <summary>
        /// Nothing happens without IconTextAttrs. Otherwise InitializeIconText runs first, then
        /// size, position, content and common attributes, in that order.
        /// </summary>
        private void ApplyIconText()
        {
            if (textItemAttrs.IconTextAttrs == null)
            {
                return;
            }

            InitializeIconText();

            TNLog.I("Apply IconText");

            ApplyIconTextSize();
            ApplyIconTextPosition();
            ApplyIconTextContent();
            ApplyIconTextCommonAttrs();
        }

        /// <summary>
        /// Sizes iconText from IconTextAttrs.Size or 0 x 0. Only WhiteMultiline02 overrides the
        /// width; other states keep the attribute width.
        /// </summary>
        private void ApplyIconTextSize()
        {
            if (iconText == null || textItemAttrs.IconTextAttrs == null)
            {
                return;
            }

            TNLog.I("Apply IconText Size");

            float width = 0;
            float height = 0;
            if (textItemAttrs.IconTextAttrs.Size != null)
            {
                width = textItemAttrs.IconTextAttrs.Size.Width;
                height = textItemAttrs.IconTextAttrs.Size.Height;
            }

            var state = StyleTypeState();

            switch (state)
            {
                case TypeState.WhiteMultiline02:
                    // Main icon width comes from mainIconSize first, then from MainIconAttrs.Size,
                    // else 0.
                    float mainIconWidth2 = 0.0f;
                    if (mainIconSize != null)
                    {
                        mainIconWidth2 = mainIconSize.Width;
                    }
                    else if (textItemAttrs.MainIconAttrs != null)
                    {
                        if (textItemAttrs.MainIconAttrs.Size != null)
                        {
                            mainIconWidth2 = textItemAttrs.MainIconAttrs.Size.Width;
                        }
                    }

                    float iconTextGap = 0.0f;
                    if (textItemAttrs.iconTextGap.HasValue)
                    {
                        iconTextGap = (float)textItemAttrs.iconTextGap;
                    }

                    // The label spans the main icon width less one iconTextGap on each side.
                    // Example: icon 120 and gap 10 give width 100; a gap over half the icon width
                    // gives a negative width.
                    width = (mainIconWidth2 - (iconTextGap * 2.0f));
                    break;
                default:
                    break;
            }

            TNLog.I("result Size, iconTextWidth = " + width + ", iconTextHeight = " + height);

            iconText.Size2D = new Size2D((int)width, (int)height);
        }

		/// <summary>
		/// Places iconText from IconTextAttrs.Position, or at 0,0; WhiteMultiline02 recomputes X
		/// and keeps Y.
		/// </summary>
		private void ApplyIconTextPosition()
        {
            if (iconText == null || textItemAttrs.IconTextAttrs == null)
            {
                return;
            }

            TNLog.I("Apply IconText Size");

            float posX = 0;
            float posY = 0;
            if (textItemAttrs.IconTextAttrs.Position != null)
            {
                posX = textItemAttrs.IconTextAttrs.Position.X;
                posY = textItemAttrs.IconTextAttrs.Position.Y;
            }

            var state = StyleTypeState();

            switch (state)
            {
                case TypeState.WhiteMultiline02:
                    float parent = 0.0f;
                    if (textItemAttrs.parentGap.HasValue)
                    {
                        parent = (float)textItemAttrs.parentGap;
                    }

                    float iconTextGap = 0.0f;
                    if (textItemAttrs.iconTextGap.HasValue)
                    {
                        iconTextGap = (float)textItemAttrs.iconTextGap;
                    }

                    // X is one iconTextGap past the parent gap and the checkbox space, the same
                    // gap that the width in ApplyIconTextSize removes from each side. Example: 24
                    // + 10 + 0 gives X = 34.
                    posX = parent + iconTextGap + UsedSpaceByCheckBox();
                    break;
                default:
                    break;
            }

            TNLog.I("result Position, iconTextX = " + posX + ", iconTextY = " + posY);
            iconText.Position = new Position(posX, posY, 0);

            // As with subText2, the position is first computed for left-to-right layout and
            // RelayoutIconText then runs for right-direction layout.
            if (uiDirection == UIDirection.Right)
            {
                RelayoutIconText();
            }
        }

        /// <summary>
        /// Only present alignment values are copied. Then iconTextStyle, when set, replaces the
        /// generic ApplyAttributes pass.
        /// </summary>
        private void ApplyIconTextCommonAttrs()
        {
            if (iconText == null || textItemAttrs.IconTextAttrs == null)
            {
                return;
            }

            TNLog.I("Apply IconText FontStyle");

            if (textItemAttrs.IconTextAttrs.HorizontalAlignment != null)
            {
                HorizontalAlignment hAlign = (HorizontalAlignment)textItemAttrs.IconTextAttrs.HorizontalAlignment;
                TNLog.I("hAlign = " + hAlign);
                iconText.HorizontalAlignment = hAlign;
            }

            if (textItemAttrs.IconTextAttrs.VerticalAlignment != null)
            {
                TNLog.I("VerticalAlign = " + textItemAttrs.IconTextAttrs.VerticalAlignment);
                iconText.VerticalAlignment = textItemAttrs.IconTextAttrs.VerticalAlignment ?? subText1.VerticalAlignment;
            }

            if (textItemAttrs.iconTextStyle != null)
            {
                ApplyIconTextWithStyle();
            }
            else
            {
                ApplyAttributes(iconText, textItemAttrs.IconTextAttrs);
            }
        }

        /// <summary>
        /// iconTextContent wins over IconTextAttrs.Text; with both null the current text stays.
        /// </summary>
        private void ApplyIconTextContent()
        {
            if (iconText == null)
            {
                return;
            }

            TNLog.I("Apply IconText content");

            if (iconTextContent != null)
            {
                TNLog.I("iconTextContent = " + iconTextContent);

                iconText.Text = iconTextContent;
            }
            else
            {
                if (textItemAttrs.IconTextAttrs != null)
                {
                    if (textItemAttrs.IconTextAttrs.Text != null)
                    {
                        // This local shares the name of the iconText field, so the next lines
                        // reach the view through this.iconText.
                        string iconText = textItemAttrs.IconTextAttrs.Text;

                        TNLog.I("IconTextAttrs.Text = " + iconText);
                        this.iconText.Text = iconText;
                    }
                }
            }
        }

        /**
         * @brief get width used as MainIcon
         * @param[in] state  state of TextItem
         * @return float  width used as MainIcon
         */
        private float MainIconWidthUsed(TypeState state)
        {
            // Returns the horizontal space the main icon takes: its width plus a sibling gap, or
            // 0.
            TNLog.I("isMainIconEnabled = " + isMainIconEnabled + ", state = " + state);
            float usedWidth = 0.0f;

            // Returns 0 when MainIconAttrs is null, even if mainIconSize is set.
            if (textItemAttrs.MainIconAttrs == null)
            {
                return usedWidth;
            }

            // WhiteSingleline01, 01_Expand, 03, 05 and 06, and WhiteMultiline01 or 01_Expand with
            // a Normal icon, count the icon only when isMainIconEnabled is true.
            // WhiteSingleline02, 02_Expand and 04, WhiteMultiline01 or 01_Expand with a Large
            // icon, and WhiteMultiline02 and 03 count it regardless of that flag.
            if ((isMainIconEnabled == true && state == TypeState.WhiteSingleline01) ||
                (isMainIconEnabled == true && state == TypeState.WhiteSingleline01_Expand) ||
                (isMainIconEnabled == true && state == TypeState.WhiteSingleline03) ||
                (isMainIconEnabled == true && state == TypeState.WhiteSingleline05) ||
                (isMainIconEnabled == true && state == TypeState.WhiteSingleline06) ||
                (isMainIconEnabled == true && (state == TypeState.WhiteMultiline01 || state == TypeState.WhiteMultiline01_Expand) && mainIconType == TextItem.MainIconTypes.Normal) ||
                (state == TypeState.WhiteSingleline02 || state == TypeState.WhiteSingleline02_Expand || state == TypeState.WhiteSingleline04 ||
                (mainIconType == TextItem.MainIconTypes.Large && (state == TypeState.WhiteMultiline01 || state == TypeState.WhiteMultiline01_Expand)) ||
                state == TypeState.WhiteMultiline02 || state == TypeState.WhiteMultiline03))
            {
                float sibling = 0.0f;
                // The large-icon and multiline layouts use siblingGap2; all other counted states
                // use siblingGap. A missing gap counts as 0.
                if ((mainIconType == TextItem.MainIconTypes.Large && (state == TypeState.WhiteMultiline01 || state == TypeState.WhiteMultiline01_Expand)) ||
                     state == TypeState.WhiteMultiline02 || state == TypeState.WhiteMultiline03)
                {
                    if (textItemAttrs.siblingGap2.HasValue)
                    {
                        sibling = (float)textItemAttrs.siblingGap2;
                    }
                }
                else
                {
                    if (textItemAttrs.siblingGap.HasValue)
                    {
                        sibling = (float)textItemAttrs.siblingGap;
                    }
                }
                TNLog.I("siblingGap = " + sibling);

                float mainIconWidth = 0.0f;
                if (mainIconSize != null)
                {
                    mainIconWidth = mainIconSize.Width;
                    TNLog.I("mainIconWidth = " + mainIconWidth);
                }
                else
                {
                    if (textItemAttrs.MainIconAttrs.Size != null)
                    {
                        mainIconWidth = textItemAttrs.MainIconAttrs.Size.Width;
                        TNLog.I("mainIconWidth = " + mainIconWidth);
                    }
                }

                // Example: icon width 96 and gap 12 give 108.
                usedWidth = mainIconWidth + sibling;
                TNLog.I("usedWidth = " + usedWidth);
            }

            return usedWidth;
        }

        /// <summary>
        /// Copies MainTextAttrs alignment and background color when present, then applies
        /// mainTextStyle if set, or else the generic attribute copy.
        /// </summary>
        private void ApplyMainTextCommonAttrs()
        {
            if (textItemAttrs.MainTextAttrs == null ||
                mainText == null)
            {
                return;
            }

            TNLog.I("Apply MainText FontStyle");

            if (textItemAttrs.MainTextAttrs.HorizontalAlignment != null)
            {
                HorizontalAlignment hAlign = (HorizontalAlignment)textItemAttrs.MainTextAttrs.HorizontalAlignment;
                TNLog.I("hAlign = " + hAlign);
                mainText.HorizontalAlignment = hAlign;
            }

            if (textItemAttrs.MainTextAttrs.VerticalAlignment != null)
            {
                TNLog.I("VerticalAlign = " + textItemAttrs.MainTextAttrs.VerticalAlignment);
                mainText.VerticalAlignment = textItemAttrs.MainTextAttrs.VerticalAlignment ?? mainText.VerticalAlignment;
            }

            if (textItemAttrs.MainTextAttrs.BackgroundColor != null)
            {
                float r = textItemAttrs.MainTextAttrs.BackgroundColor.R;
                float g = textItemAttrs.MainTextAttrs.BackgroundColor.G;
                float b = textItemAttrs.MainTextAttrs.BackgroundColor.B;
                float a = textItemAttrs.MainTextAttrs.BackgroundColor.A;

                TNLog.I("BackgroundColor, r = " + r + ", g = " + g + ", b = " + b + ", a = " + a);
                mainText.BackgroundColor = new Color(r, g, b, a);
            }
			
			if (textItemAttrs.mainTextStyle != null)
            {
                ApplyMainTextWithStyle();
            }
            else
            {
                ApplyAttributes(mainText, textItemAttrs.MainTextAttrs);
            }

        }

        /// <summary>
        /// Unlike the subText2 updater this has no sliding-enabled check, so it always sets
        /// EnableAutoScroll once mainText exists.
        /// </summary>
        private void UpdateMainTextScroll()
        {
            if (mainText == null)
            {
                return;
            }

			bool isEnlargeState = false;
			bool isHighContrastState = false;
			if (textItemAttrs != null)
			{
				if (textItemAttrs.enlargeState != null)
				{
					isEnlargeState = (bool)textItemAttrs.enlargeState;
				}

				if (textItemAttrs.highContrastState != null)
				{
					isHighContrastState = (bool)textItemAttrs.highContrastState;
				}
			}

			// Enlarge and high-contrast states always force scrolling off.
			if (isEnlargeState || isHighContrastState)
			{
				mainText.EnableAutoScroll = false;
				return;
			}

            TNLog.I("mainText.Text = " + mainText.Text + ", isFocused = " + isFocused);

            float naturalWidth = mainText.NaturalSize2D.Width;
            float settingWidth = mainText.SizeWidth;
            TNLog.I("naturalWidth = " + naturalWidth + ", settingWidth = " + settingWidth);

            // Scrolling runs only while focused and only when the natural text width exceeds the
            // set width. Example: 500 against 400 scrolls; 400 against 400 does not.
            if (isFocused == true)
            {
                if (naturalWidth > settingWidth)
                {
                    mainText.EnableAutoScroll = true;
                }
                else
                {
                    mainText.EnableAutoScroll = false;
                }
            }
            else
            {
                mainText.EnableAutoScroll = false;
            }
        }

        /// <summary>
        /// mainTextContent wins over MainTextAttrs.Text; with both null the current text stays.
        /// </summary>
        private void ApplyMainTextContent()
        {
            if (mainText == null)
            {
                return;
            }

            if (mainTextContent != null)
            {
                TNLog.I("mainTextContent = " + mainTextContent);
                mainText.Text = mainTextContent;
            }
            else
            {
                if (textItemAttrs.MainTextAttrs != null)
                {
                    if (textItemAttrs.MainTextAttrs.Text != null)
                    {
                        // This local hides the mainTextContent field for the rest of the block; it
                        // holds the attribute text.
                        string mainTextContent = textItemAttrs.MainTextAttrs.Text;

                        TNLog.I("textItemAttrs.MainTextAttrs.Text = " + mainTextContent);
                        mainText.Text = mainTextContent;
                    }
                }
            }
        }

        /// <summary>
        /// Nothing happens without CheckIconAttrs; otherwise InitializeCheckIcon runs before
        /// checkIcon is used.
        /// </summary>
        private void ApplyCheckIcon()
        {
            if (textItemAttrs.CheckIconAttrs == null)
            {
                return;
            }

            InitializeCheckIcon();

            TNLog.I("Apply CheckIcon");

            // The image and the size are set only when given, so missing values leave checkIcon's
            // current ones.
            if (textItemAttrs.CheckIconAttrs.ResourceURL != null)
            {
                string url = textItemAttrs.CheckIconAttrs.ResourceURL;

                TNLog.I("URL = " + url);
                checkIcon.SetImage(url);
            }

            if (textItemAttrs.CheckIconAttrs.Size != null)
            {
                float width = textItemAttrs.CheckIconAttrs.Size.Width;
                float height = textItemAttrs.CheckIconAttrs.Size.Height;
                TNLog.I("width = " + width + ", height = " + height);
                // Width and height are truncated to int, as with the text labels.
                checkIcon.Size2D = new Size2D((int)width, (int)height);
            }

            // Position and opacity are applied after image and size, in this order, every time the
            // check icon is applied.
            ApplyCheckIconPosition();
            UpdateCheckIconOpacity();
        }
    }
}
