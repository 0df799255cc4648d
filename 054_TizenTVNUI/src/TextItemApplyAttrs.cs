/*
 * Merges partial attribute sets into the item's stored attributes (textItemAttrs), then pushes
 * those stored values onto the item's child views. The Update methods copy a member only when the
 * incoming value is non-null, so a caller can change one value without clearing the rest.
 * ApplyAttributes then runs one apply step per part in a fixed order. Those steps read
 * textItemAttrs together with view state such as isFocused, isSelected, mainIconURL, mainIconSize
 * and mainTextOccupyRatio, and compute layout from the style type returned by StyleTypeState().
 */
using Tizen.NUI.Components;
using Tizen.NUI.BaseComponents;
using Tizen.NUI;

namespace Tizen.TV.NUI
{
    /// <summary>
    /// Use TextItem to make various menus (or settings)
    /// </summary>
    public partial class TextItem : Control
    {
        /// <summary>
        /// Handles four component groups: progress bar, switch, slider and checkbox. A group that
        /// is absent from attrs is left untouched and never cleared. For a group that is present,
        /// only its inner attributes, Size and Position are overwritten, and only those that are
        /// set. attrs itself is dereferenced, so it must not be null.
        /// </summary>
        private void UpdateComponentsAttrs(Attributes attrs)
        {
            // Update progressbar Attributes if there are.
            if (attrs.ProgressBarViewAttrs != null)
            {
                // The stored group is created lazily, so the member assignments below never
                // dereference a null container.
                if (textItemAttrs.ProgressBarViewAttrs == null)
                {
                    textItemAttrs.ProgressBarViewAttrs = new ProgressBarViewAttributes();
                }

                TNLog.I("Update ProgressBar Attributes");
                if (attrs.ProgressBarViewAttrs.ProgressBarAttrs != null)
                {
                    // The inner attributes object is replaced as a whole rather than merged field
                    // by field, unlike the Size and Position values beside it.
                    textItemAttrs.ProgressBarViewAttrs.ProgressBarAttrs = attrs.ProgressBarViewAttrs.ProgressBarAttrs;
                }

                if (attrs.ProgressBarViewAttrs.Size != null)
                {
                    textItemAttrs.ProgressBarViewAttrs.Size = attrs.ProgressBarViewAttrs.Size;
                }

                if (attrs.ProgressBarViewAttrs.Position != null)
                {
                    textItemAttrs.ProgressBarViewAttrs.Position = attrs.ProgressBarViewAttrs.Position;
                }
            }

            // Update Switch Attributes if there are.
            if (attrs.SwitchViewAttrs != null)
            {
                // Same create-then-merge rule as the progress bar group, applied to the switch.
                if (textItemAttrs.SwitchViewAttrs == null)
                {
                    textItemAttrs.SwitchViewAttrs = new SwitchViewAttributes();
                }

                TNLog.I("Update Switch Attributes");
                if (attrs.SwitchViewAttrs.SwitchAttrs != null)
                {
                    textItemAttrs.SwitchViewAttrs.SwitchAttrs = attrs.SwitchViewAttrs.SwitchAttrs;
                }

                if (attrs.SwitchViewAttrs.Size != null)
                {
                    textItemAttrs.SwitchViewAttrs.Size = attrs.SwitchViewAttrs.Size;
                }

                if (attrs.SwitchViewAttrs.Position != null)
                {
                    textItemAttrs.SwitchViewAttrs.Position = attrs.SwitchViewAttrs.Position;
                }
            }

            // Update Slider Attributes if there are.
            if (attrs.SliderViewAttrs != null)
            {
                // Same create-then-merge rule, applied to the slider group.
                if (textItemAttrs.SliderViewAttrs == null)
                {
                    textItemAttrs.SliderViewAttrs = new SliderViewAttributes();
                }

                TNLog.I("Update Slider Attributes");
                if (attrs.SliderViewAttrs.SliderAttrs != null)
                {
                    textItemAttrs.SliderViewAttrs.SliderAttrs = attrs.SliderViewAttrs.SliderAttrs;
                }

                if (attrs.SliderViewAttrs.Size != null)
                {
                    textItemAttrs.SliderViewAttrs.Size = attrs.SliderViewAttrs.Size;
                }

                if (attrs.SliderViewAttrs.Position != null)
                {
                    textItemAttrs.SliderViewAttrs.Position = attrs.SliderViewAttrs.Position;
                }
            }

            // Update CheckBox Attributes if there are.
            if (attrs.CheckBoxViewAttrs != null)
            {
                // Same create-then-merge rule, applied to the checkbox group.
                if (textItemAttrs.CheckBoxViewAttrs == null)
                {
                    textItemAttrs.CheckBoxViewAttrs = new CheckBoxViewAttributes();
                }

                TNLog.I("Update CheckBox Attributes");
                if (attrs.CheckBoxViewAttrs.CheckBoxAttrs != null)
                {
                    textItemAttrs.CheckBoxViewAttrs.CheckBoxAttrs = attrs.CheckBoxViewAttrs.CheckBoxAttrs;
                }

                if (attrs.CheckBoxViewAttrs.Size != null)
                {
                    textItemAttrs.CheckBoxViewAttrs.Size = attrs.CheckBoxViewAttrs.Size;
                }

                if (attrs.CheckBoxViewAttrs.Position != null)
                {
                    textItemAttrs.CheckBoxViewAttrs.Position = attrs.CheckBoxViewAttrs.Position;
                }
            }
        }

        /// <summary>
        /// Merges animation timings, scales, opacities and offsets into the stored animation
        /// attributes using the same rule: a field is overwritten only when the incoming value is
        /// non-null.
        /// </summary>
        private void UpdateAnimationAttrs(Attributes attrs)
        {
            // The log line is written before the null check, so it appears even when nothing gets
            // merged.
            TNLog.I("Update Animation Attributes");
            // With no incoming animation attributes, the stored set is kept entirely as it was.
            if (attrs.AnimationAttrs == null)
            {
                return;
            }

            if (textItemAttrs.AnimationAttrs == null)
            {
                textItemAttrs.AnimationAttrs = new AnimationAttributes();
            }

            // Each field is checked on its own. For example, if only FocusInScale is set, every
            // duration and opacity keeps its previous stored value.
            if (attrs.AnimationAttrs.FocusedInScaleDuration != null)
            {
                textItemAttrs.AnimationAttrs.FocusedInScaleDuration = attrs.AnimationAttrs.FocusedInScaleDuration;
            }

            if (attrs.AnimationAttrs.FocusedInOpacityDuration != null)
            {
                textItemAttrs.AnimationAttrs.FocusedInOpacityDuration = attrs.AnimationAttrs.FocusedInOpacityDuration;
            }

            if (attrs.AnimationAttrs.FocusedOutScaleDuration != null)
            {
                textItemAttrs.AnimationAttrs.FocusedOutScaleDuration = attrs.AnimationAttrs.FocusedOutScaleDuration;
            }

            if (attrs.AnimationAttrs.FocusedOutOpacityDuration != null)
            {
                textItemAttrs.AnimationAttrs.FocusedOutOpacityDuration = attrs.AnimationAttrs.FocusedOutOpacityDuration;
            }

            if (attrs.AnimationAttrs.FocusInScale != null)
            {
                textItemAttrs.AnimationAttrs.FocusInScale = attrs.AnimationAttrs.FocusInScale;
            }

            if (attrs.AnimationAttrs.FocusOutScale != null)
            {
                textItemAttrs.AnimationAttrs.FocusOutScale = attrs.AnimationAttrs.FocusOutScale;
            }

            if (attrs.AnimationAttrs.FocusInOpacity != null)
            {
                textItemAttrs.AnimationAttrs.FocusInOpacity = attrs.AnimationAttrs.FocusInOpacity;
            }

            if (attrs.AnimationAttrs.FocusOutOpacity != null)
            {
                textItemAttrs.AnimationAttrs.FocusOutOpacity = attrs.AnimationAttrs.FocusOutOpacity;
            }

            if (attrs.AnimationAttrs.DimInOpacity != null)
            {
                textItemAttrs.AnimationAttrs.DimInOpacity = attrs.AnimationAttrs.DimInOpacity;
            }

            if (attrs.AnimationAttrs.DimOutOpacity != null)
            {
                textItemAttrs.AnimationAttrs.DimOutOpacity = attrs.AnimationAttrs.DimOutOpacity;
            }

            if (attrs.AnimationAttrs.SelectedDurationFirst != null)
            {
                textItemAttrs.AnimationAttrs.SelectedDurationFirst = attrs.AnimationAttrs.SelectedDurationFirst;
            }

            if (attrs.AnimationAttrs.SelectedDurationSecond != null)
            {
                textItemAttrs.AnimationAttrs.SelectedDurationSecond = attrs.AnimationAttrs.SelectedDurationSecond;
            }

            if (attrs.AnimationAttrs.SelectedScaleFirst != null)
            {
                textItemAttrs.AnimationAttrs.SelectedScaleFirst = attrs.AnimationAttrs.SelectedScaleFirst;
            }

            if (attrs.AnimationAttrs.SelectedScaleSecond != null)
            {
                textItemAttrs.AnimationAttrs.SelectedScaleSecond = attrs.AnimationAttrs.SelectedScaleSecond;
            }

            if (attrs.AnimationAttrs.SelectedInOpacity != null)
            {
                textItemAttrs.AnimationAttrs.SelectedInOpacity = attrs.AnimationAttrs.SelectedInOpacity;
            }

            if (attrs.AnimationAttrs.SelectedOutOpacity != null)
            {
                textItemAttrs.AnimationAttrs.SelectedOutOpacity = attrs.AnimationAttrs.SelectedOutOpacity;
            }

            if (attrs.AnimationAttrs.SelectedInOffsetX != null)
            {
                textItemAttrs.AnimationAttrs.SelectedInOffsetX = attrs.AnimationAttrs.SelectedInOffsetX;
            }

            if (attrs.AnimationAttrs.SelectedOutOffsetX != null)
            {
                textItemAttrs.AnimationAttrs.SelectedOutOffsetX = attrs.AnimationAttrs.SelectedOutOffsetX;
            }
        }

        /// <summary>
        /// Merges the flat layout fields that live directly on textItemAttrs, with no nested
        /// container to create: gaps, text styles, text heights, area ratio, states, check icon
        /// geometry and optional-selection visuals. Several of these feed the icon and text
        /// geometry computed in ApplyMainIcon, ApplyMainTextSize and UsedSpaceForCheckIcon.
        /// </summary>
        private void UpdateInternalAttrs(Attributes attrs)
        {
            TNLog.I("Update Internal Attributes");
            if (attrs.typeState != null)
            {
                textItemAttrs.typeState = attrs.typeState;
            }

            if (attrs.parentGap != null)
            {
                textItemAttrs.parentGap = attrs.parentGap;
            }

            if (attrs.siblingGap != null)
            {
                textItemAttrs.siblingGap = attrs.siblingGap;
            }

            if (attrs.siblingGap2 != null)
            {
                textItemAttrs.siblingGap2 = attrs.siblingGap2;
            }

            if (attrs.informationGap != null)
            {
                textItemAttrs.informationGap = attrs.informationGap;
            }

            if (attrs.mainTextStyle != null)
            {
                textItemAttrs.mainTextStyle = attrs.mainTextStyle;
            }

            if (attrs.subText1Style != null)
            {
                textItemAttrs.subText1Style = attrs.subText1Style;
            }

            if (attrs.subText2Style != null)
            {
                textItemAttrs.subText2Style = attrs.subText2Style;
            }

            if (attrs.iconTextStyle != null)
            {
                textItemAttrs.iconTextStyle = attrs.iconTextStyle;
            }

            // textAreaRatio is used by ApplyMainTextSize only when mainTextOccupyRatio is not set.
            if (attrs.textAreaRatio != null)
            {
                textItemAttrs.textAreaRatio = attrs.textAreaRatio;
            }

            if (attrs.mainSubTextGap != null)
            {
                textItemAttrs.mainSubTextGap = attrs.mainSubTextGap;
            }

            if (attrs.iconTextGap != null)
            {
                textItemAttrs.iconTextGap = attrs.iconTextGap;
            }

            if (attrs.checkIconGap != null)
            {
                textItemAttrs.checkIconGap = attrs.checkIconGap;
            }

            if (attrs.enlargeState != null)
            {
                textItemAttrs.enlargeState = attrs.enlargeState;
            }

            if (attrs.highContrastState != null)
            {
                textItemAttrs.highContrastState = attrs.highContrastState;
            }

            if (attrs.mainTextHeight != null)
            {
                textItemAttrs.mainTextHeight = attrs.mainTextHeight;
            }

            if (attrs.subText1Height != null)
            {
                textItemAttrs.subText1Height = attrs.subText1Height;
            }

            if (attrs.checkIconWidth != null)
            {
                textItemAttrs.checkIconWidth = attrs.checkIconWidth;
            }

            if (attrs.checkIconPosition != null)
            {
                textItemAttrs.checkIconPosition = attrs.checkIconPosition;
            }

            if (attrs.bgColorForSelectedOptional != null)
            {
                textItemAttrs.bgColorForSelectedOptional = attrs.bgColorForSelectedOptional;
            }

            if (attrs.normalOptionalBorder != null)
            {
                textItemAttrs.normalOptionalBorder = attrs.normalOptionalBorder;
            }

            if (attrs.normalOptionalBorderFor9Patch != null)
            {
                textItemAttrs.normalOptionalBorderFor9Patch = attrs.normalOptionalBorderFor9Patch;
            }

            if (attrs.normalOptionalURL != null)
            {
                textItemAttrs.normalOptionalURL = attrs.normalOptionalURL;
            }
        }

        /// <summary>
        /// Pushes the stored attributes to the views in this fixed order. Several steps return
        /// early when their view or part attributes are missing, which leaves that part unchanged
        /// rather than cleared.
        /// </summary>
        private void ApplyAttributes()
        {
            TNLog.I("Apply Attributes");
            ApplyBgView();
            ApplyListLineView();
            ApplyMainIcon();
            ApplyCheckIcon();
            ApplyInformationIcon();
            ApplyMainText();
            ApplySubText1();
            ApplySubText2();
            ApplyIconText();
            ApplyComponents();
            ApplyCheckBox();
            ApplyAnimation();
        }

        /// <summary>
        /// Focus wins over everything else. If not focused, the selected background is used only
        /// when isSelected is true and the style type qualifies. The two Expand single-line types
        /// and the Expand multi-line type also need Optional selection, while WhiteSingleline05 and
        /// WhiteSingleline06 qualify whenever the item is selected. All other cases get the normal
        /// background.
        /// </summary>
        private void ApplyBgView()
        {
            if (backgroundView == null)
            {
                return;
            }

            TNLog.I("Apply BGView");
            if (isFocused)
            {
                UpdateBGImage(CurrentState.Focused);
            }
            else
            {
                TypeState type = StyleTypeState();
                if (isSelected == true &&
                    ((type == TypeState.WhiteSingleline01_Expand && selectedType == SelectedTypes.Optional) ||
                    (type == TypeState.WhiteSingleline02_Expand && selectedType == SelectedTypes.Optional) ||
                    (type == TypeState.WhiteSingleline05 || type == TypeState.WhiteSingleline06) ||
                    (type == TypeState.WhiteMultiline01_Expand && selectedType == SelectedTypes.Optional)))
                {
                    // A focus-out animation that is still playing is cancelled first, so the
                    // selected background is not set while that animation is still running.
                    if (focusOutAni != null && focusOutAni.State == AnimationPlayer.States.Playing)
                    {
                        focusOutAni.Stop(AnimationPlayer.EndActions.Cancel);
                    }

                    UpdateBGImage(CurrentState.Selected);
                }
                else
                {
                    UpdateBGImage(CurrentState.Normal);
                }
            }

            // Opacity is forced to fully opaque in every branch that reaches here, whichever
            // background state was chosen.
            backgroundView.Opacity = 1f;
        }

        /// <summary>
        /// InitializeListLineView runs before the guard, so it is called even when there are no
        /// list line attributes to apply.
        /// </summary>
        private void ApplyListLineView()
        {
            InitializeListLineView();

            TNLog.I("Apply ListLineView");
            if (textItemAttrs.ListLineImageAttrs == null || listLineView == null)
            {
                return;
            }

            if (textItemAttrs.ListLineImageAttrs.ResourceURL != null)
            {
                string url = textItemAttrs.ListLineImageAttrs.ResourceURL;
                TNLog.I("url = " + url);
                listLineView.SetImage(url);
            }

            if (textItemAttrs.ListLineImageAttrs.Size != null)
            {
                float width = textItemAttrs.ListLineImageAttrs.Size.Width;
                float height = textItemAttrs.ListLineImageAttrs.Size.Height;
                TNLog.I("width = " + width + ", height = " + height);
                // The float size is truncated, not rounded, to whole pixels. For example, a width
                // of 1919.6 becomes 1919.
                listLineView.Size2D = new Size2D((int)width, (int)height);
            }
        }

        /// <summary>
        /// The image source comes from mainIconURL first, falling back to the attribute
        /// ResourceURL. When mainIconSize is set, it overrides the attribute size and the position
        /// is computed from the style type. Otherwise size and position come straight from the
        /// attributes. In both paths, the space returned by UsedSpaceByCheckBox is added to x.
        /// </summary>
        private void ApplyMainIcon()
        {
            if (textItemAttrs.MainIconAttrs == null)
            {
                return;
            }

            InitializeMainIcon();

            TNLog.I("Apply MainIcon");
            if (mainIconURL != null)
            {
                TNLog.I("mainIconURL = " + mainIconURL);
                mainIcon.SetImage(mainIconURL);
            }
            else if (textItemAttrs.MainIconAttrs.ResourceURL != null)
            {
                string resourceURL = textItemAttrs.MainIconAttrs.ResourceURL;
                TNLog.I("MainIconAttrs.ResourceURL = " + resourceURL);
                mainIcon.SetImage(resourceURL);
            }

            TypeState type = StyleTypeState();
            TNLog.I("typeState = " + type);
            if (mainIconSize != null)
            {
                int width = mainIconSize.Width;
                int height = mainIconSize.Height;

                TNLog.I("mainIconSize, width = " + width + ", height = " + height);
                mainIcon.Size2D = new Size2D(width, height);

                // top is the height of the TextItem itself, which is the box the icon is centred
                // in.
                float top = Size2D.Height;
                float x = 0;
                float y = 0;
                // For styled types, x is parentGap, or 0 when unset, and y is computed so the icon
                // sits vertically centred.
                if (type != TypeState.None)
                {
                    if (textItemAttrs.parentGap != null)
                    {
                        x = (float)textItemAttrs.parentGap;
                    }

                    if ((type == TypeState.WhiteMultiline01 || type == TypeState.WhiteMultiline01_Expand) && mainIconType == MainIconTypes.Small)
                    {
                        float textMainHeight = 0f;
                        if (textItemAttrs.mainTextHeight != null)
                        {
                            textMainHeight = (float)textItemAttrs.mainTextHeight;
                        }

                        float textSubHeight = 0f;
                        if (textItemAttrs.subText1Height != null)
                        {
                            textSubHeight = (float)textItemAttrs.subText1Height;
                        }

                        float textGap = 0f;
                        if (textItemAttrs.mainSubTextGap != null)
                        {
                            textGap = (float)textItemAttrs.mainSubTextGap;
                        }

                        // The two-line text block is centred in the item, then the icon is centred
                        // on the main line. For example, with top 120, main height 40, sub height
                        // 30, gap 10 and icon height 24: (120-40-30-10)/2 = 20, plus (40-24)/2 =
                        // 8, gives y = 28. Missing heights or gaps count as 0.
                        y = ((top - textMainHeight - textSubHeight - textGap) / 2f + (textMainHeight - height) / 2f);
                    }
                    else
                    {
                        // The icon is centred in the item's height. For example, with top 120 and
                        // icon height 40, y = 40.
                        y = (top - height) / 2f;
                    }

                    TNLog.I("mainIconHeight = " + height + ", x = " + x + ", y = " + y);
                }
                else    // Use position in Attr
                {
                    // With no style type, the attribute position is used when present. Otherwise
                    // the icon is placed at 0,0 before the checkbox offset is added.
                    if (textItemAttrs.MainIconAttrs.Position != null)
                    {
                        x = textItemAttrs.MainIconAttrs.Position.X;
                        y = textItemAttrs.MainIconAttrs.Position.Y;
                    }
                }
                TNLog.I("x = " + x + ", y = " + y);
                mainIcon.Position = new Tizen.NUI.Position(x + UsedSpaceByCheckBox(), y);
            }
            else
            {
                // Without mainIconSize, the attribute values are applied verbatim, with the size
                // truncated to int. A missing size or position leaves the icon's current value in
                // place.
                if (textItemAttrs.MainIconAttrs.Size != null)
                {
                    float width = textItemAttrs.MainIconAttrs.Size.Width;
                    float height = textItemAttrs.MainIconAttrs.Size.Height;
                    TNLog.I("MainIconAttrs.Size, width = " + width + ", height = " + height);
                    mainIcon.Size2D = new Size2D((int)width, (int)height);
                }

                if (textItemAttrs.MainIconAttrs.Position != null)
                {
                    float x = textItemAttrs.MainIconAttrs.Position.X;
                    float y = textItemAttrs.MainIconAttrs.Position.Y;
                    TNLog.I("x = " + x + ", y = " + y);
                    mainIcon.Position = new Tizen.NUI.Position(x + UsedSpaceByCheckBox(), y);
                }
            }

            TNLog.I("isMainIconEnabled = " + isMainIconEnabled);
            // For these types, visibility follows isMainIconEnabled. Multi-line types with a large
            // icon always show it. Any other type leaves the icon's visibility as it was.
            if (type == TypeState.WhiteSingleline01 ||
                type == TypeState.WhiteSingleline01_Expand || type == TypeState.WhiteSingleline03 ||
                type == TypeState.WhiteSingleline05 || type == TypeState.WhiteSingleline06 ||
                ((type == TypeState.WhiteMultiline01 || type == TypeState.WhiteMultiline01_Expand) && mainIconType == MainIconTypes.Small))
            {
                if (isMainIconEnabled)
                {
                    mainIcon.Show();
                }
                else
                {
                    mainIcon.Hide();
                }
            }
            else if ((type == TypeState.WhiteMultiline01 || type == TypeState.WhiteMultiline01_Expand) && mainIconType == MainIconTypes.Large)
            {
                mainIcon.Show();
            }

            // The right-to-left relayout runs last, so it sees the size and position set above.
            if (uiDirection == UIDirection.Rtl)
            {
                RelayoutMainIcon();
            }
        }

        /// <summary>
        /// Returns without creating the text view when there are no main text attributes. Otherwise
        /// the steps run in order: size, then position, content, common attributes, scrolling and
        /// finally markup.
        /// </summary>
        private void ApplyMainText()
        {
            if (textItemAttrs.MainTextAttrs == null)
            {
                return;
            }

            InitializeMainText();

            TNLog.I("Apply MainText");
            ApplyMainTextSize();
            ApplyMainTextPosition();
            ApplyMainTextContent();
            ApplyMainTextCommonAttrs();
            UpdateMainTextScroll();
            ApplyMainTextMarkup();
        }

        /// <summary>
        /// The starting width is the attribute width, or 0 without a Size. It is then reduced by
        /// the space that UsedSpaceForStyle reports for the current style type. The height is taken
        /// from the attributes unchanged.
        /// </summary>
        private void ApplyMainTextSize()
        {
            if (mainText == null || textItemAttrs.MainTextAttrs == null)
            {
                return;
            }

            TNLog.I("Apply MainText Size");
            TypeState type = StyleTypeState();

            float offsetWidth = 0;
            if (type != TypeState.None)
            {
                offsetWidth = UsedSpaceForStyle(type);
                TNLog.I("offsetWidth = " + offsetWidth);
            }

            float width = 0f;
            float height = 0f;
            if (textItemAttrs.MainTextAttrs.Size != null)
            {
                width = textItemAttrs.MainTextAttrs.Size.Width;
                height = textItemAttrs.MainTextAttrs.Size.Height;
                TNLog.I("width = " + width + ", height = " + height);
            }

            if (type == TypeState.WhiteSingleline03 || type == TypeState.WhiteSingleline04 ||
                type == TypeState.WhiteSingleline05)
            {
                // For WhiteSingleline05 with no sub text, the main text takes over the sub text's
                // space plus the gap. For example, width 1000, offset 300 and gap 20 give 720.
                if (type == TypeState.WhiteSingleline05 && subText1 == null)
                {
                    float mainMargin = 0f;
                    if (textItemAttrs.mainSubTextGap != null)
                    {
                        mainMargin = (float)textItemAttrs.mainSubTextGap;
                    }

                    width = width - offsetWidth + mainMargin;
                    TNLog.I("width = " + width + "type is WhiteSingleline05, subText1 is null, mainText will extend to the SubText1's space.");
                }
                else
                {
                    // The ratio is chosen in priority order: mainTextOccupyRatio, then
                    // textAreaRatio, then 1. For example, (1000 - 300) * 0.6 = 420.
                    float ratio = 1f;
                    if (mainTextOccupyRatio != null)
                    {
                        ratio = (float)mainTextOccupyRatio;
                    }
                    else
                    {
                        if (textItemAttrs.textAreaRatio != null)
                        {
                            ratio = (float)textItemAttrs.textAreaRatio;
                        }
                    }

                    width = (width - offsetWidth) * ratio;
                    TNLog.I("width = " + width + ", ratio = " + ratio);
                }
            }
            else if (type == TypeState.WhiteSingleline01 || type == TypeState.WhiteSingleline01_Expand ||
                type == TypeState.WhiteSingleline02 || type == TypeState.WhiteSingleline02_Expand ||
                type == TypeState.WhiteSingleline06 || type == TypeState.WhiteMultiline01 ||
                type == TypeState.WhiteMultiline01_Expand || type == TypeState.WhiteMultiline02 ||
                type == TypeState.WhiteMultiline03)
            {
                // These types lose only the style offset. With Optional selection, the check icon
                // space is added back, and that space is non-zero only for the Expand types
                // handled in UsedSpaceForCheckIcon.
                width -= offsetWidth;
                if (selectedType == SelectedTypes.Optional)
                {
                    width += UsedSpaceForCheckIcon(type);
                }
            }

            // Types in neither list, including None, keep the attribute width unchanged, because
            // offsetWidth stays 0 for None.
            TNLog.I("result Size, width = " + width + ", height = " + height);
            mainText.Size2D = new Size2D((int)width, (int)height);
            // mainTextWidth keeps the untruncated float. For example, 420.6 is stored here while
            // Size2D receives 420.
            mainTextWidth = width;
        }

        /// <summary>
        /// Returns the check icon width plus siblingGap, but only for WhiteSingleline01_Expand or
        /// for WhiteMultiline01_Expand with a small main icon. Every other case returns 0. A
        /// missing icon size or gap counts as 0; for example, width 40 and gap 16 give 56.
        /// </summary>
        private float UsedSpaceForCheckIcon(TypeState state)
        {
            float occupiedSpace = 0;

            if (state == TypeState.WhiteSingleline01_Expand || (state == TypeState.WhiteMultiline01_Expand && mainIconType == MainIconTypes.Small))
            {
                float checkIconWidth = 0;
                if (textItemAttrs.CheckIconAttrs != null)
                {
                    if (textItemAttrs.CheckIconAttrs.Size != null)
                    {
                        checkIconWidth = textItemAttrs.CheckIconAttrs.Size.Width;
                    }
                }

                float gap = 0;
                if (textItemAttrs.siblingGap != null)
                {
                    gap = (float)textItemAttrs.siblingGap;
                }

                occupiedSpace = checkIconWidth + gap;
            }

            return occupiedSpace;
        }
    }
}
