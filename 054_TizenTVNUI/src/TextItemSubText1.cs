/*
 * Works out how much horizontal space the main icon, checkbox, information icons and trailing
 * component take in each text-item style, then uses those totals to place the main text and to
 * size and place the first sub text. ApplySubText1 runs a fixed sequence: create, size, position,
 * content, common attributes, then auto-scroll. For single-line styles 03 to 05, the sub text's X
 * is read from mainTextPosX, which ApplyMainTextPosition stores. Gap and size attributes that are
 * null count as zero throughout. ApplySubText2 runs the same sequence for the second sub text.
 */
#define TV_NUI_INFO

using Tizen.NUI;
using Tizen.NUI.Accessibility;
using Tizen.NUI.BaseComponents;

namespace Tizen.TV.NUI
{
    public partial class TextItem : Control
    {
        /// <summary>
        /// Starts from the main icon plus checkbox space and adds the extra space each style
        /// reserves. WhiteSingleline06 adds the trailing component plus one sibling gap. Multiline
        /// 01 with a small main icon adds the check icon plus a gap. The other multiline styles add
        /// nothing more, and every remaining state adds the information icons. Example for
        /// WhiteSingleline06: icon 80 plus gap 20, no editable checkbox, switch width 120, gap 20
        /// gives 100 + 0 + 120 + 20 = 240.
        /// </summary>
        private float UsedSpaceForStyle(TypeState state)
        {
            float widthUsed = 0.0f;
            widthUsed = UsedSpaceByMainIcon(state) + UsedSpaceByCheckBox();
            TNLog.I("add UsedSpaceByMainIcon, widthUsed = " + widthUsed);

            if (TypeState.WhiteSingleline06 == state)
            {
                float gap = 0.0f;
                if (textItemAttrs.siblingGap != null)
                {
                    gap = (float)textItemAttrs.siblingGap;
                }
                // An explicit componentWidth overrides the per-component attribute sizes. When it
                // is set but componentTypes is None, no component width is added.
                if (componentWidth != null)
                {
                    if (ComponentTypes.None != componentTypes)
                    {
                        widthUsed += (float)componentWidth;
                        TNLog.I("componentWidth = " + (float)componentWidth);
                    }
                }
                else
                {
                    // With no componentWidth, the width comes from the configured size of
                    // whichever component type is active. A missing attrs object or Size adds 0.
                    if (ComponentTypes.ProgressBar == componentTypes)
                    {
                        if (textItemAttrs.ProgressBarViewAttrs != null)
                        {
                            float width = 0.0f;
                            if (textItemAttrs.ProgressBarViewAttrs.Size != null)
                            {
                                width = textItemAttrs.ProgressBarViewAttrs.Size.Width;
                            }
                            widthUsed += width;
                            TNLog.I("ProgressBar width = " + width);
                        }
                    }
                    else if (ComponentTypes.Switch == componentTypes)
                    {
                        if (textItemAttrs.SwitchViewAttrs != null)
                        {
                            float width = 0.0f;
                            if (textItemAttrs.SwitchViewAttrs.Size != null)
                            {
                                width = textItemAttrs.SwitchViewAttrs.Size.Width;
                            }
                            widthUsed += width;
                            TNLog.I("Switch width = " + width);
                        }
                    }
                    else if (ComponentTypes.Slider == componentTypes)
                    {
                        if (textItemAttrs.SliderViewAttrs != null)
                        {
                            float width = 0.0f;
                            if (textItemAttrs.SliderViewAttrs.Size != null)
                            {
                                width = textItemAttrs.SliderViewAttrs.Size.Width;
                            }
                            widthUsed += width;
                            TNLog.I("Slider width = " + width);
                        }
                    }
                }
                // The gap is added once for WhiteSingleline06 even when no component width was
                // counted.
                widthUsed += gap;
                return widthUsed;
            }
            else if (TypeState.WhiteMultiline01 == state ||
                     TypeState.WhiteMultiline01_Expand == state ||
                     TypeState.WhiteMultiline02 == state ||
                     TypeState.WhiteMultiline03 == state
            )
            {
                // UsedSpaceByMainIcon returns 0 for multiline 01 with a small icon, so the small
                // icon is reserved here as the check icon width plus siblingGap instead.
                if (
                    ((TypeState.WhiteMultiline01 == state || TypeState.WhiteMultiline01_Expand == state)
                      && MainIconTypes.Small == mainIconType)
                )
                {
                    float iconWidth = 0.0f;
                    if (textItemAttrs.checkIconWidth != null)
                    {
                        iconWidth = (float)textItemAttrs.checkIconWidth;
                    }
                    float gap = 0.0f;
                    if (textItemAttrs.siblingGap != null)
                    {
                        gap = (float)textItemAttrs.siblingGap;
                    }
                    widthUsed += iconWidth + gap;
                }
                // Multiline styles return here, so their information icons are not counted by this
                // method; UsedSpaceForStyle2 counts them.
                return widthUsed;
            }
            else
            {
                widthUsed += UsedSpaceByInformationIcon(state);
                TNLog.I("add UsedSpaceByInformationIcon, widthUsed = " + widthUsed);
            }
            return widthUsed;
        }

        /// <summary>
        /// Returns siblingGap plus the checkbox attribute width only when a checkBox exists and
        /// isEditabled is set, otherwise 0. Example: gap 20 and width 40 give 60. A null
        /// textItemAttrs is tolerated here and yields 0-sized parts.
        /// </summary>
        private float UsedSpaceByCheckBox()
        {
            float widthUsed = 0.0f;
            float gap = 0.0f;
            if (textItemAttrs != null)
            {
                if (textItemAttrs.siblingGap != null)
                {
                    gap = (float)textItemAttrs.siblingGap;
                }
            }

            float iconWidth = 0.0f;
            if (textItemAttrs != null)
            {
                if (textItemAttrs.CheckBoxViewAttrs != null)
                {
                    if (textItemAttrs.CheckBoxViewAttrs.Size != null)
                    {
                        iconWidth = textItemAttrs.CheckBoxViewAttrs.Size.Width;
                    }
                }
            }

            if (checkBox != null && isEditabled)
            {
                widthUsed = gap + iconWidth;
            }
            else
            {
                widthUsed = 0.0f;
            }

            return widthUsed;
        }

        /// <summary>
        /// Decides whether the style reserves main icon space. Only the first group of states also
        /// requires isMainIconEnabled; the second and third groups reserve space whatever that flag
        /// says. Multiline 01 with a small icon, and states not listed, get 0.
        /// </summary>
        private float UsedSpaceByMainIcon(TypeState state)
        {
            float widthUsed = 0.0f;
            bool needMainIconSpace = false;
            if (isMainIconEnabled &&
                (TypeState.WhiteSingleline01 == state ||
                 TypeState.WhiteSingleline01_Expand == state ||
                 TypeState.WhiteSingleline03 == state ||
                 TypeState.WhiteSingleline05 == state ||
                 TypeState.WhiteSingleline06 == state ||
                 ((TypeState.WhiteMultiline01 == state ||
                   TypeState.WhiteMultiline01_Expand == state) && MainIconTypes.None == mainIconType)))
            {
                needMainIconSpace = true;
            }
            else if (TypeState.WhiteSingleline02 == state ||
                     TypeState.WhiteSingleline02_Expand == state ||
                     TypeState.WhiteSingleline04 == state ||
                     ((TypeState.WhiteMultiline01 == state ||
                       TypeState.WhiteMultiline01_Expand == state) && MainIconTypes.Large == mainIconType))
            {
                needMainIconSpace = true;
            }
            else if (TypeState.WhiteMultiline02 == state ||
                     TypeState.WhiteMultiline03 == state)
            {
                needMainIconSpace = true;
            }

            if (needMainIconSpace)
            {
                float gap = 0.0f;
                // Large-icon multiline 01 and multiline 02/03 separate the icon with siblingGap2;
                // all other reserving states use siblingGap.
                if ((
                       ((TypeState.WhiteMultiline01 == state ||
                         TypeState.WhiteMultiline01_Expand == state)
                        && MainIconTypes.Large == mainIconType
                       ) ||
                          TypeState.WhiteMultiline02 == state ||
                          TypeState.WhiteMultiline03 == state
                   ))
                {
                    if (textItemAttrs.siblingGap2 != null)
                    {
                        gap = (float)textItemAttrs.siblingGap2;
                    }
                }
                else
                {
                    if (textItemAttrs.siblingGap != null)
                    {
                        gap = (float)textItemAttrs.siblingGap;
                    }
                }

                // The runtime mainIconSize takes precedence over MainIconAttrs.Size. If neither is
                // available the result stays 0, and the gap is not counted either.
                if (mainIconSize != null)
                {
                    float iconWidth = mainIconSize.Width;
                    widthUsed = iconWidth + gap;
                    TNLog.I("mainIconSize != null, mainIconWidth = " + iconWidth + ", siblingGap = " + gap + ", usedSpace = " + widthUsed);
                }
                else
                {
                    if (textItemAttrs.MainIconAttrs != null)
                    {
                        if (textItemAttrs.MainIconAttrs.Size != null)
                        {
                            float iconWidth = textItemAttrs.MainIconAttrs.Size.Width;
                            widthUsed = iconWidth + gap;
                            TNLog.I("MainIconAttrs != null, mainIconWidth = " + iconWidth + ", siblingGap = " + gap + ", usedSpace = " + widthUsed);
                        }
                    }
                }
            }

            return widthUsed;
        }

        private float UsedSpaceByInformationIcon(TypeState state)
        {
            float widthUsed = 0.0f;
            if (informationIconArray != null)
            {
                int iconArrayLength = informationIconArray.Length;
                TNLog.I("iconArrayLength = " + iconArrayLength + ", state = " + state);
                if (iconArrayLength <= 0)
                {
                    return widthUsed;
                }

                float siblingGap = 0.0f;
                float separateGap = 0.0f;

                if (textItemAttrs.siblingGap != null)
                {
                    siblingGap = (float)textItemAttrs.siblingGap;
                }
                if (textItemAttrs.informationGap != null)
                {
                    separateGap = (float)textItemAttrs.informationGap;
                }

                if (TypeState.WhiteSingleline01 == state ||
                    TypeState.WhiteSingleline01_Expand == state ||
                    TypeState.WhiteSingleline03 == state)
                {
                    widthUsed += iconArrayLength * separateGap;
                }
                else if (TypeState.WhiteSingleline02 == state ||
                         TypeState.WhiteSingleline02_Expand == state ||
                         TypeState.WhiteSingleline04 == state ||
                         TypeState.WhiteSingleline05 == state ||
                         TypeState.WhiteMultiline01 == state ||
                         TypeState.WhiteMultiline01_Expand == state ||
                         TypeState.WhiteMultiline02 == state ||
                         TypeState.WhiteMultiline03 == state)
                {
                    widthUsed += siblingGap + (iconArrayLength - 1) * separateGap;
                }

                TNLog.I("widthUsed = " + widthUsed);
                // Each icon's width is taken from the attribute entry at the same index. Null
                // entries or sizes add nothing.
                for (int i = 0; i < iconArrayLength; i++)
                {
                    if (textItemAttrs.InformationIconAttrs != null)
                    {
                        if (textItemAttrs.InformationIconAttrs.IconAttributesArray != null)
                        {
                            if (textItemAttrs.InformationIconAttrs.IconAttributesArray[i] != null)
                            {
                                if (textItemAttrs.InformationIconAttrs.IconAttributesArray[i].Size != null)
                                {
                                    float iconWidth = textItemAttrs.InformationIconAttrs.IconAttributesArray[i].Size.Width;
                                    widthUsed += iconWidth;
                                    TNLog.I("i = " + i + ", width = " + iconWidth + ", usedSpace = " + widthUsed);
                                }
                            }
                        }
                    }
                }
            }
            return widthUsed;
        }

        /// <summary>
        /// Shifts the configured main text X right by the main icon and checkbox space, keeping the
        /// configured Y. Example: attribute X 40 plus offset 100 gives 140. TypeState.None adds no
        /// offset.
        /// </summary>
        private void ApplyMainTextPosition()
        {
            if (mainText == null || textItemAttrs.MainTextAttrs == null)
            {
                return;
            }

            float offsetX = 0.0f;
            TypeState state = StyleTypeState();
            TNLog.I("Apply MainText Position, typeState = " + state);

            if (TypeState.None != state)
            {
                offsetX = MainIconWidthUsed(state) + UsedSpaceByCheckBox();
                TNLog.I("offsetX = " + offsetX);
            }

            float x = 0.0f;
            float y = 0.0f;
            if (textItemAttrs.MainTextAttrs.Position != null)
            {
                x = textItemAttrs.MainTextAttrs.Position.X;
                y = textItemAttrs.MainTextAttrs.Position.Y;
                TNLog.I("MainTextAttrs.Position, x = " + x + ", y = " + y);
            }
            x += offsetX;
            // Stored so SubText1PosX can place sub text after the main text in single-line styles
            // 03 to 05.
            mainTextPosX = x;
            TNLog.I("result Position, x = " + x + ", y = " + y);
            mainText.Position = new Position(x, y);
            // In right-to-left layouts, the left-to-right position set above is passed to
            // RelayoutMainText afterwards.
            if (UIDirection.RTL == uiDirection)
            {
                RelayoutMainText();
            }
        }

        /// <summary>
        /// Nothing is created when SubText1Attrs is null. Scroll runs last because it compares the
        /// natural width of the text set by ApplySubText1Content with the width set by
        /// ApplySubText1Size.
        /// </summary>
        private void ApplySubText1()
        {
            if (textItemAttrs.SubText1Attrs == null)
            {
                return;
            }
            InitializeSubText1();
            TNLog.I("Apply SubText1");
            ApplySubText1Size();
            ApplySubText1Position();
            ApplySubText1Content();
            ApplySubText1CommonAttrs();
            UpdateSubText1Scroll();
        }

        /// <summary>
        /// Starts from the configured size and, depending on style, shrinks the width by the space
        /// other parts use. Styles not matched below keep the configured width. Height is never
        /// adjusted.
        /// </summary>
        private void ApplySubText1Size()
        {
            if (subText1 == null || textItemAttrs.SubText1Attrs == null)
            {
                return;
            }
            TNLog.I("Apply SubText1 Size");

            float width = 0.0f;
            float height = 0.0f;

            if (textItemAttrs.SubText1Attrs.Size != null)
            {
                width = textItemAttrs.SubText1Attrs.Size.Width;
                height = textItemAttrs.SubText1Attrs.Size.Height;
                TNLog.I("SubText1Attrs.Size, width = " + width + ", height = " + height);
            }
            float offsetWidth = 0.0f;

            TypeState state = StyleTypeState();
            if (TypeState.WhiteSingleline03 == state ||
                TypeState.WhiteSingleline04 == state ||
                TypeState.WhiteSingleline05 == state)
            {
                offsetWidth = UsedSpaceForStyle(state);
                float ratio = 0.0f;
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

                TNLog.I("offsetWidth = " + offsetWidth + ", ratio = " + ratio);

                width = (width - offsetWidth) * (1.0f - ratio);
            }
            else if (((TypeState.WhiteMultiline01 == state ||
                       TypeState.WhiteMultiline01_Expand == state) && MainIconTypes.Large == mainIconType) ||
                     TypeState.WhiteMultiline02 == state ||
                     TypeState.WhiteMultiline03 == state)
            {
                // This offset includes information icons, unlike UsedSpaceForStyle, because these
                // styles place the icons beside the sub text.
                offsetWidth = UsedSpaceForStyle2(state);
                TNLog.I("WhiteMultiline01 || WhiteMultiline01_Expand || WhiteMultiline02 || WhiteMultiline03, offsetWidth = " + offsetWidth);

                if (TypeState.WhiteMultiline01 == state ||
                    TypeState.WhiteMultiline01_Expand == state ||
                    TypeState.WhiteMultiline03 == state)
                {
                    width -= offsetWidth;
                }
                else if (TypeState.WhiteMultiline02 == state)
                {
                    // Multiline 02 keeps the textAreaRatio share of the remaining width,
                    // defaulting to the whole of it. Example: (900 - 200) * 0.5 = 350.
                    float where = 1.0f;
                    if (textItemAttrs.textAreaRatio != null)
                    {
                        where = (float)textItemAttrs.textAreaRatio;
                    }
                    width = (width - offsetWidth) * where;
                }

                // subText1Width is only updated in this branch, so other styles leave its previous
                // value.
                subText1Width = width;
            }
            else if (
                    (TypeState.WhiteMultiline01 == state || TypeState.WhiteMultiline01_Expand == state) &&
                     MainIconTypes.Small == mainIconType)
            {
                // Multiline 01 with a small icon subtracts only the information icons and
                // checkbox, since the main icon does not sit beside it.
                width -= UsedSpaceByInformationIcon(state) + UsedSpaceByCheckBox();
            }

            TNLog.I("result Size, width = " + width + ", height = " + height);
            // Size2D takes integers, so the width is truncated toward zero, e.g. 352.8 becomes
            // 352.
            subText1.Size2D = new Size2D((int)width, (int)height);
        }

        /// <summary>
        /// Total of main icon, checkbox and information icon space, used for multiline styles where
        /// all three share the row with sub text.
        /// </summary>
        private float UsedSpaceForStyle2(TypeState state)
        {
            float widthUsed = 0.0f;
            widthUsed = UsedSpaceByMainIcon(state);
            widthUsed += UsedSpaceByCheckBox();
            widthUsed += UsedSpaceByInformationIcon(state);
            return widthUsed;
        }

        /// <summary>
        /// Y always comes from the attributes. In the listed styles, X is replaced by a computed
        /// value that is also stored in subText1Pos X; other styles keep the configured X.
        /// </summary>
        private void ApplySubText1Position()
        {
            if (subText1 == null || textItemAttrs.SubText1Attrs == null)
            {
                return;
            }
            TNLog.I("Apply SubText1 Position");

            float x = 0.0f;
            float y = 0.0f;

            if (textItemAttrs.SubText1Attrs.Position != null)
            {
                x = textItemAttrs.SubText1Attrs.Position.X;
                y = textItemAttrs.SubText1Attrs.Position.Y;
            }

            TypeState state = StyleTypeState();
            if (TypeState.WhiteSingleline03 == state ||
                TypeState.WhiteSingleline04 == state ||
                TypeState.WhiteSingleline05 == state ||
                TypeState.WhiteMultiline01 == state ||
                TypeState.WhiteMultiline01_Expand == state ||
                TypeState.WhiteMultiline02 == state ||
                TypeState.WhiteMultiline03 == state
               )
            {
                x = SubText1PosX(state);
                subText1PosX = x;
            }
            TNLog.I("result Position, x = " + x + ", y = " + y);
            subText1.Position = new Position(x, y);
            // As with the main text, the right-to-left relayout runs only after the position is
            // set.
            if (UIDirection.RTL == uiDirection)
            {
                RelayoutSubText1();
            }
        }

        /// <summary>
        /// Computes sub text X per style. States matching no branch, including multiline 01 with no
        /// main icon type, return 0, which then replaces the configured X.
        /// </summary>
        private float SubText1PosX(TypeState state)
        {
            float x = 0.0f;
            float gap = 0.0f;
            if (TypeState.WhiteSingleline03 == state ||
                TypeState.WhiteSingleline04 == state ||
                TypeState.WhiteSingleline05 == state)
            {
                if (textItemAttrs.mainSubTextGap != null)
                {
                    gap = (float)textItemAttrs.mainSubTextGap;
                }
                // Places sub text right after the main text. Example: mainTextPosX 140,
                // mainTextWidth 300 and gap 16 give 456.
                x = mainTextPosX + mainTextWidth + gap;
            }
            else if (
                    (TypeState.WhiteMultiline01 == state ||
                    TypeState.WhiteMultiline01_Expand == state)
                     && MainIconTypes.Large == mainIconType ||
                     TypeState.WhiteMultiline02 == state ||
                     TypeState.WhiteMultiline03 == state
                    )
            {
                float parentGap = 0.0f;
                if (textItemAttrs.parentGap != null)
                {
                    parentGap = (float)textItemAttrs.parentGap;
                }
                float siblingGap = 0.0f;
                if (textItemAttrs.siblingGap2 != null)
                {
                    siblingGap = (float)textItemAttrs.siblingGap2;
                }
                float iconWidth = 0.0f;
                if (mainIconSize != null)
                {
                    iconWidth = mainIconSize.Width;
                }
                else
                {
                    if (textItemAttrs.MainIconAttrs != null)
                    {
                        if (textItemAttrs.MainIconAttrs.Size != null)
                        {
                            iconWidth = textItemAttrs.MainIconAttrs.Size.Width;
                        }
                    }
                }
                // Skips the outer padding, the main icon with its siblingGap2, and an editable
                // checkbox. The runtime icon size is preferred over the attribute size, as in
                // UsedSpaceByMainIcon.
                x = parentGap + iconWidth + siblingGap + UsedSpaceByCheckBox();
            }
            else if ((TypeState.WhiteMultiline01 == state || TypeState.WhiteMultiline01_Expand == state) &&
                    MainIconTypes.Small == mainIconType)
            {
                float parentGap = 0.0f;
                if (textItemAttrs.parentGap != null)
                {
                    parentGap = (float)textItemAttrs.parentGap;
                }

                // A small main icon is not counted, so sub text starts after the padding and any
                // editable checkbox.
                x = parentGap + UsedSpaceByCheckBox();
            }
            return x;
        }

        /// <summary>
        /// Alignment and background color are applied only when set. Then either the style object
        /// or the generic attribute set is applied, never both.
        /// </summary>
        private void ApplySubText1CommonAttrs()
        {
            if (textItemAttrs.SubText1Attrs == null || subText1 == null)
            {
                return;
            }
            TNLog.I("Apply SubText1 FontStyle");

            if (textItemAttrs.SubText1Attrs.HorizontalAlignment != null)
            {
                HorizontalAlignment hAlign = (HorizontalAlignment)textItemAttrs.SubText1Attrs.HorizontalAlignment;
                TNLog.I("hAlign = " + hAlign);
                subText1.HorizontalAlignment = hAlign;
            }

            if (textItemAttrs.SubText1Attrs.VerticalAlignment != null)
            {
                TNLog.I("VerticalAlign = " + textItemAttrs.SubText1Attrs.VerticalAlignment);
                subText1.VerticalAlignment = (VerticalAlignment)(textItemAttrs.SubText1Attrs.VerticalAlignment != null ? textItemAttrs.SubText1Attrs.VerticalAlignment : subText1.VerticalAlignment);
            }

            if (textItemAttrs.SubText1Attrs.BackgroundColor != null)
            {
                float r = textItemAttrs.SubText1Attrs.BackgroundColor.R;
                float g = textItemAttrs.SubText1Attrs.BackgroundColor.G;
                float b = textItemAttrs.SubText1Attrs.BackgroundColor.B;
                float a = textItemAttrs.SubText1Attrs.BackgroundColor.A;
                TNLog.I("BackgroundColor, r = " + r + ", g = " + g + ", b = " + b + ", a = " + a);
                subText1.BackgroundColor = new Color(r, g, b, a);
            }

            if (textItemAttrs.subText1Style != null)
            {
                ApplySubText1WithStyle();
            }
            else
            {
                ApplyAttributes(subText1, textItemAttrs.SubText1Attrs);
            }
        }

        /// <summary>
        /// Auto-scroll is on only when the item is focused, neither enlarge nor high contrast is
        /// active, and the text's natural width exceeds the width it was given. Example: natural
        /// 500 against set width 352 scrolls when focused. When sliding is disabled,
        /// EnableAutoScroll is left unchanged.
        /// </summary>
        private void UpdateSubText1Scroll()
        {
            if (subText1 == null || !isSubTextSlidingEnabled)
            {
                return;
            }

            bool enLargeState = false;
            bool highContrastState = false;
            if (textItemAttrs != null)
            {
                if (textItemAttrs.enlargeState != null)
                {
                    enLargeState = (bool)textItemAttrs.enlargeState;
                }
                if (textItemAttrs.highContrastState != null)
                {
                    highContrastState = (bool)textItemAttrs.highContrastState;
                }
            }

            if (enLargeState || highContrastState)
            {
                subText1.EnableAutoScroll = false;
            }
            else
            {
                TNLog.I("subText1.Text = " + subText1.Text + ", isFocused = " + isFocused);

                float naturalWidth = subText1.NaturalSize2D.Width;
                float settingWidth = subText1.SizeWidth;

                TNLog.I("naturalWidth = " + naturalWidth + ", settingWidth = " + settingWidth);

                if (isFocused)
                {
                    if (naturalWidth > settingWidth)
                    {
                        subText1.EnableAutoScroll = true;
                    }
                    else
                    {
                        subText1.EnableAutoScroll = false;
                    }
                }
                else
                {
                    subText1.EnableAutoScroll = false;
                }
            }
        }

        /// <summary>
        /// Runtime subText1Content takes precedence over the attribute text. When both are null,
        /// the existing text is kept.
        /// </summary>
        private void ApplySubText1Content()
        {
            if (subText1 == null)
            {
                return;
            }
            TNLog.I("Apply SubText1 content");

            if (subText1Content != null)
            {
                TNLog.I("subText1Content = " + subText1Content);
                subText1.Text = subText1Content;
            }
            else
            {
                if (textItemAttrs.SubText1Attrs != null)
                {
                    if (textItemAttrs.SubText1Attrs.Text != null)
                    {
                        string setText = textItemAttrs.SubText1Attrs.Text;
                        TNLog.I("SubText1Attrs.Text = " + setText);

                        subText1.Text = setText;
                    }
                }
            }
        }

        /// <summary>
        /// Same order as ApplySubText1, so the scroll check sees the final size and text.
        /// </summary>
        private void ApplySubText2()
        {
            if (textItemAttrs.SubText2Attrs == null)
            {
                return;
            }

            InitializeSubText2();

            TNLog.I("Apply SubText2");
            ApplySubText2Size();
            ApplySubText2Position();
            ApplySubText2Content();
            ApplySubText2CommonAttrs();
            UpdateSubText2Scroll();
        }
    }
}
