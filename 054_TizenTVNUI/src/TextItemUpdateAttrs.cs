/*
 * Code in this partial TextItem draws the item's background for each visual state and moves the
 * check icon and information row when selection changes. It keeps exactly one of a progress bar,
 * switch or slider attached to rootView, and creates the checkbox and animation players lazily. It
 * also merges an incoming Attributes object into the stored textItemAttrs. The Update*Attrs
 * helpers only store values, and UpdateBGImage later reads them, so a merged background change
 * appears only after UpdateBGImage runs again for the current state.
 */
#define TV_NUI_DEBUG
#define TV_NUI_INFO
using Tizen.NUI;
using Tizen.NUI.Binding;
using Tizen.NUI.BaseComponents;

namespace Tizen.TV.NUI
{
    public partial class TextItem : Control
    {
        /// <summary>
        /// Picks the background image, size and 9-patch border for curState. The
        /// Normal/Expand/Optional combination uses the normalOptional* fields; every other case
        /// uses the per-state arrays in BGImageAttrs. Each piece is applied only when its source is
        /// non-null, so a missing piece leaves the view's previous image, size or border in place.
        /// </summary>
        void UpdateBGImage(CurrentState curState)
        {
            // Without either object there is nothing to read from or draw into, so the call does
            // nothing at all.
            if (backgroundView == null || textItemAttrs == null)
            {
                TNLog.I("UpdateBGImage backgroundView is null or textItemAttrs is null ");
                return;
            }

            TypeState type = StyleTypeState();
            TNLog.I("UpdateBGImage type: " + type.ToString() + " curState" + curState.ToString());

            // This branch never touches BackgroundColor, so any color set by an earlier Selected
            // pass stays on the view.
            if (curState == CurrentState.Normal &&
                type == TypeState.WhiteMultiline01_Expand &&
                normalType == NormalTypes.Optional)
            {
                if (textItemAttrs.normalOptionalURL != null)
                {
                    var url = textItemAttrs.normalOptionalURL;
                    TNLog.I("curState = " + curState.ToString() + ", url = " + url);
                    backgroundView.SetImage(url);
                }
                // The border array here is ordered left, top, right, bottom. Its margins enlarge
                // the background beyond the item's own Size2D.
                if (textItemAttrs.normalOptionalBorder != null)
                {
                    float left = textItemAttrs.normalOptionalBorder[0];
                    float top = textItemAttrs.normalOptionalBorder[1];
                    float right = textItemAttrs.normalOptionalBorder[2];
                    float bottom = textItemAttrs.normalOptionalBorder[3];

                    // Example: with Size2D 300x80 and border {10, 5, 10, 5}, width becomes
                    // 300+10+10 = 320 and height becomes 80+5+5 = 90.
                    float width = Size2D.Width + left + right;
                    float height = Size2D.Height + top + bottom;

                    TNLog.I("width = " + width + ", height = " + height + ", left = " + left + ", top = " + top + ", right = " + right + ", bottom = " + bottom);
                    // The int casts drop any fractional part, so 320.7 becomes 320.
                    backgroundView.Size2D = new Size2D((int)width, (int)height);
                }
                // The 9-patch array uses a different order from the size border: index 0 is left,
                // 1 is right, 2 is bottom and 3 is top. The values go to Rectangle in that same
                // order.
                if (textItemAttrs.normalOptionalBorderFor9Patch != null)
                {
                    int left = (int)textItemAttrs.normalOptionalBorderFor9Patch[0];
                    int right = (int)textItemAttrs.normalOptionalBorderFor9Patch[1];
                    int bottom = (int)textItemAttrs.normalOptionalBorderFor9Patch[2];
                    int top = (int)textItemAttrs.normalOptionalBorderFor9Patch[3];
                    TNLog.I("left = " + left + ", right = " + right + ", bottom = " + bottom + ", top = " + top);
                    backgroundView.Border = new Rectangle(left, right, bottom, top);
                }
            }
            else
            {
                // Every array in BGImageAttrs is indexed by (int)curState, so each one needs an
                // entry for every state value that can reach this method.
                if (textItemAttrs.BGImageAttrs != null)
                {
                    if (textItemAttrs.BGImageAttrs.URLArray != null)
                    {
                        // A null entry for the current state leaves the previously set image
                        // showing and only logs.
                        if (textItemAttrs.BGImageAttrs.URLArray[(int)curState] != null)
                        {
                            var url = textItemAttrs.BGImageAttrs.URLArray[(int)curState];
                            TNLog.I("curState = " + curState.ToString() + ", url = " + url);
                            backgroundView.SetImage(url);
                        }
                        else
                        {
                            TNLog.I("textItemAttrs.BGImageAttrs.URLArray[(int)curState] is null");
                        }
                    }
                    else
                    {
                        TNLog.I("textItemAttrs.BGImageAttrs.URLArray is null");
                    }

                    if (textItemAttrs.BGImageAttrs.Border != null)
                    {
                        // The size border follows the same left, top, right, bottom order and the
                        // same Size2D growth as the optional branch above.
                        if (textItemAttrs.BGImageAttrs.Border[(int)curState] != null)
                        {
                            float left = textItemAttrs.BGImageAttrs.Border[(int)curState][0];
                            float top = textItemAttrs.BGImageAttrs.Border[(int)curState][1];
                            float right = textItemAttrs.BGImageAttrs.Border[(int)curState][2];
                            float bottom = textItemAttrs.BGImageAttrs.Border[(int)curState][3];

                            float width = Size2D.Width + left + right;
                            float height = Size2D.Height + top + bottom;

                            TNLog.I("width = " + width + ", height = " + height + ", left = " + left + ", top = " + top + ", right = " + right + ", bottom = " + bottom);
                            backgroundView.Size2D = new Size2D((int)width, (int)height);
                        }
                    }
                    if (textItemAttrs.BGImageAttrs.BorderFor9Patch != null)
                    {
                        // As in the optional branch, the 9-patch entry is read as left, right,
                        // bottom, top.
                        if ((textItemAttrs.BGImageAttrs.BorderFor9Patch[(int)curState] != null))
                        {
                            int left = (int)textItemAttrs.BGImageAttrs.BorderFor9Patch[(int)curState][0];
                            int right = (int)textItemAttrs.BGImageAttrs.BorderFor9Patch[(int)curState][1];
                            int bottom = (int)textItemAttrs.BGImageAttrs.BorderFor9Patch[(int)curState][2];
                            int top = (int)textItemAttrs.BGImageAttrs.BorderFor9Patch[(int)curState][3];
                            TNLog.D("left = " + left + ", right = " + right + ", bottom = " + bottom + ", top = " + top);
                            backgroundView.Border = new Rectangle(left, right, bottom, top);
                        }
                    }
                }
                else
                {
                    TNLog.I("textItemAttrs.BGImageAttrs is null");
                }

                // in the selected state, 'bgColorForSelectedOptional' is applied instead of the image.
                if (curState == CurrentState.Selected && textItemAttrs.bgColorForSelectedOptional != null)
                {
                    // The components are copied into a new Color and not assigned as the stored
                    // object itself.
                    float r = textItemAttrs.bgColorForSelectedOptional.R;
                    float g = textItemAttrs.bgColorForSelectedOptional.G;
                    float b = textItemAttrs.bgColorForSelectedOptional.B;
                    float a = textItemAttrs.bgColorForSelectedOptional.A;

                    TNLog.D("r = " + r + ", g = " + g + ", b = " + b + ", a = " + a);
                    backgroundView.BackgroundColor = new Color(r, g, b, a);
                    // An empty URL clears the image that was just set from URLArray, so only the
                    // color fill is visible.
                    backgroundView.SetImage(string.Empty);
                }
                else
                {
                    // 기본 평문 텍스치 스타일에서 selected시 bgcolor가 적용되는 버그 수정
                    backgroundView.BackgroundColor = new Color(0f, 0f, 0f, 0f);
                }
            }
        }

        /// <summary>
        /// Shows or hides the check icon and slides the information row sideways. It acts only for
        /// the three Expand types that carry a check icon.
        /// </summary>
        void UpdateCheckIconBySelectedTypeChange()
        {
            if (checkIcon == null)
            {
                return;
            }

            TypeState type = StyleTypeState();

            // These types have 'checkIcon'
            if (!(type == TypeState.WhiteSingleline01_Expand || type == TypeState.WhiteSingleline02_Expand || type == TypeState.WhiteMultiline01_Expand))
            {
                return;
            }

            // In Optional selection mode the check icon stays hidden whatever isSelected is, and
            // the row returns to x = 0.
            if (selectedType == SelectedTypes.Optional)
            {
                if (type == TypeState.WhiteSingleline01_Expand || (type == TypeState.WhiteMultiline01_Expand && mainIconType == MainIconTypes.Small))
                {
                    informationRootView.PositionX = 0;
                }
                checkIcon.Opacity = 0;
            }
            else
            {
                if (isSelected)
                {
                    if (type == TypeState.WhiteSingleline01_Expand || (type == TypeState.WhiteMultiline01_Expand && mainIconType == MainIconTypes.Small))
                    {
                        // The offset defaults to 0 when no animation attributes or
                        // SelectedInOffsetX are set. In that case selection shows the icon without
                        // moving the row.
                        float offsetX = 0.0f;
                        if (textItemAttrs != null && textItemAttrs.AnimationAttrs != null && textItemAttrs.AnimationAttrs.SelectedInOffsetX != null)
                        {
                            offsetX = (float)textItemAttrs.AnimationAttrs.SelectedInOffsetX;
                        }

                        // Example: with an offset of 24, LTR puts the row at x = 24 and RTL at x =
                        // -24. Any other uiDirection value leaves PositionX unchanged.
                        if (uiDirection == UIDirection.LTR)
                        {
                            informationRootView.PositionX = offsetX;
                        }
                        else if (uiDirection == UIDirection.RTL)
                        {
                            informationRootView.PositionX = -offsetX;
                        }
                    }
                    checkIcon.Opacity = 1f;
                }
                else
                {
                    // Deselecting undoes the shift to x = 0 and hides the icon again.
                    if (type == TypeState.WhiteSingleline01_Expand || (type == TypeState.WhiteMultiline01_Expand && mainIconType == MainIconTypes.Small))
                    {
                        informationRootView.PositionX = 0;
                    }
                    checkIcon.Opacity = 0;
                }
            }
        }

        /// <summary>
        /// Re-applies the main text size and then refreshes its scrolling after a selection-type
        /// change. WhiteSingleline02_Expand also has a check icon but is skipped here.
        /// </summary>
        void UpdateMainTextSizeBySelectedTypeChange()
        {
            TypeState type = StyleTypeState();

            if (type == TypeState.WhiteSingleline01_Expand || type == TypeState.WhiteMultiline01_Expand)
            {
                ApplyMainTextSize();
                UpdateMainTextScroll();
            }
        }

        /// <summary>
        /// Copies the stored markup flag onto the main text. It does nothing until mainText exists.
        /// </summary>
        void ApplyMainTextMarkup()
        {
            if (mainText != null)
            {
                TNLog.I("isMainTextEnalbeMarkup = " + isMainTextEnalbeMarkup);
                mainText.EnableMarkup = isMainTextEnalbeMarkup;
            }
        }

        /// <summary>
        /// Keeps exactly one trailing control on rootView. The switch and slider are removed and
        /// disposed, and their fields are nulled so a later Initialize call rebuilds them.
        /// </summary>
        void InitializeProgressBar()
        {
            if (switchObj != null)
            {
                rootView.Remove(switchObj);
                switchObj.Dispose();
                switchObj = null;
            }

            if (slider != null)
            {
                rootView.Remove(slider);
                slider.Dispose();
                slider = null;
            }

            // An existing progress bar is reused as is. Only a newly created one is added and
            // raised, so repeated calls do not stack copies.
            if (progressBar == null)
            {
                // Fixed resize policies mean the bar keeps whatever explicit size is assigned to
                // it and does not take a size from rootView.
                progressBar = new ProgressBar()
                {
                    WidthResizePolicy = ResizePolicyType.Fixed,
                    HeightResizePolicy = ResizePolicyType.Fixed
                };
                rootView.Add(progressBar);
                // RaiseToTop draws the new control above its siblings already in rootView.
                progressBar.RaiseToTop();
            }
        }

        /// <summary>
        /// Same exclusive scheme as InitializeProgressBar: the progress bar and slider are
        /// disposed, then a switch is created once and raised.
        /// </summary>
        void InitializeSwitch()
        {
            if (progressBar != null)
            {
                rootView.Remove(progressBar);
                progressBar.Dispose();
                progressBar = null;
            }

            if (slider != null)
            {
                rootView.Remove(slider);
                slider.Dispose();
                slider = null;
            }

            if (switchObj == null)
            {
                switchObj = new Switch()
                {
                    WidthResizePolicy = ResizePolicyType.Fixed,
                    HeightResizePolicy = ResizePolicyType.Fixed
                };
                rootView.Add(switchObj);
                switchObj.RaiseToTop();
            }
        }

        /// <summary>
        /// Same exclusive scheme: the progress bar and switch are disposed, then a slider is
        /// created once and raised.
        /// </summary>
        void InitializeSlider()
        {
            if (progressBar != null)
            {
                rootView.Remove(progressBar);
                progressBar.Dispose();
                progressBar = null;
            }

            if (switchObj != null)
            {
                rootView.Remove(switchObj);
                switchObj.Dispose();
                switchObj = null;
            }

            if (slider == null)
            {
                slider = new Slider()
                {
                    WidthResizePolicy = ResizePolicyType.Fixed,
                    HeightResizePolicy = ResizePolicyType.Fixed
                };
                rootView.Add(slider);
                slider.RaiseToTop();
            }
        }

        /// <summary>
        /// Creates the checkbox only in edit mode and only once. Nothing here removes it again when
        /// editing ends.
        /// </summary>
        void InitializeCheckBox()
        {
            if (checkBox == null && isEditabled)
            {
                TNLog.I("create CheckBox");
                // With PositionUsesPivotPoint and both origins at TopLeft, a Position measures
                // from rootView's top-left corner to the checkbox's top-left corner. Unlike the
                // other controls, it is not raised to the top.
                checkBox = new CheckBox()
                {
                    WidthResizePolicy = ResizePolicyType.Fixed,
                    HeightResizePolicy = ResizePolicyType.Fixed,
                    PositionUsesPivotPoint = true,
                    ParentOrigin = ParentOrigin.TopLeft,
                    PivotPoint = PivotPoint.TopLeft
                };
                rootView.Add(checkBox);
            }
        }

        /// <summary>
        /// Creates each animation player only if its field is null. A second call keeps the
        /// existing players and their state.
        /// </summary>
        void InitializeAnimation()
        {
            TNLog.I("Create Animation");

            if (focusInAni == null)
            {
                focusInAni = new AnimationPlayer(AnimatorType.NUIAnimator)
                {
                    MotionType = TVMotionType.FocusIn
                };
            }

            if (focusOutAni == null)
            {
                // The Finished handler is attached only when the player is created, so repeated
                // calls never subscribe OnFocusOutAniFinished twice.
                focusOutAni = new AnimationPlayer(AnimatorType.NUIAnimator)
                {
                    MotionType = TVMotionType.FocusOut
                };
                focusOutAni.Finished += OnFocusOutAniFinished;
            }

            if (dimInAni == null)
            {
                // Only the dim players are bound to rootView at construction. The others are built
                // with a motion type alone.
                dimInAni = new AnimationPlayer(rootView, TVMotionType.DimIn, AnimatorType.NUIAnimator);
            }

            if (dimOutAni == null)
            {
                dimOutAni = new AnimationPlayer(rootView, TVMotionType.DimOut, AnimatorType.NUIAnimator);
            }

            if (selectedInAni == null)
            {
                selectedInAni = new AnimationPlayer(AnimatorType.NUIAnimator)
                {
                    MotionType = TVMotionType.SelectIn
                };
            }

            if (selectedOutAni == null)
            {
                selectedOutAni = new AnimationPlayer(AnimatorType.NUIAnimator)
                {
                    MotionType = TVMotionType.SelectOut
                };
            }
        }

        /// <summary>
        /// Merges a partial Attributes object into textItemAttrs, one section per helper. A null
        /// argument changes nothing. textItemAttrs must already exist, because the helpers
        /// dereference it without checking.
        /// </summary>
        void UpdateAttributes(Attributes attrs)
        {
            TNLog.I("Update Attributes");
            if (attrs == null)
            {
                return;
            }

            // Each helper returns early when its section in attrs is null, which keeps the stored
            // section intact.
            UpdateBGViewAttrs(attrs);
            UpdateListLineViewAttrs(attrs);
            UpdateMainIconAttrs(attrs);
            UpdateCheckIconAttrs(attrs);
            UpdateInformationIconAttrs(attrs);

            UpdateMainTextAttrs(attrs);
            UpdateSubText1Attrs(attrs);
            UpdateSubText2Attrs(attrs);
            UpdateIconTextAttrs(attrs);

            UpdateComponentsAttrs(attrs);
            UpdateAnimationAttrs(attrs);
            UpdateInternalAttrs(attrs);
        }

        /// <summary>
        /// Merges field by field. A null field in the incoming background attributes keeps the
        /// stored value. The arrays are assigned by reference, so later edits to the caller's
        /// arrays are seen through textItemAttrs.
        /// </summary>
        void UpdateBGViewAttrs(Attributes attrs)
        {
            if (attrs.BGImageAttrs == null)
            {
                return;
            }

            // A stored section is created on first use, so that a partial update has somewhere to
            // be written.
            if (textItemAttrs.BGImageAttrs == null)
            {
                textItemAttrs.BGImageAttrs = new BGImageAttributes();
            }
            TNLog.I("Update BGView Attributes");

            if (attrs.BGImageAttrs.URLArray != null)
            {
                textItemAttrs.BGImageAttrs.URLArray = attrs.BGImageAttrs.URLArray;
            }

            if (attrs.BGImageAttrs.Border != null)
            {
                textItemAttrs.BGImageAttrs.Border = attrs.BGImageAttrs.Border;
            }

            if (attrs.BGImageAttrs.Size != null)
            {
                textItemAttrs.BGImageAttrs.Size = attrs.BGImageAttrs.Size;
            }

            if (attrs.BGImageAttrs.BorderFor9Patch != null)
            {
                textItemAttrs.BGImageAttrs.BorderFor9Patch = attrs.BGImageAttrs.BorderFor9Patch;
            }
        }

        /// <summary>
        /// Same field-by-field merge for the list line: only a non-null URL or size replaces the
        /// stored one.
        /// </summary>
        void UpdateListLineViewAttrs(Attributes attrs)
        {
            if (attrs.ListLineImageAttrs == null)
            {
                return;
            }

            if (textItemAttrs.ListLineImageAttrs == null)
            {
                textItemAttrs.ListLineImageAttrs = new ImageAttributes();
            }
            TNLog.I("Update ListLineView Attributes");

            if (attrs.ListLineImageAttrs.ResourceURL != null)
            {
                textItemAttrs.ListLineImageAttrs.ResourceURL = attrs.ListLineImageAttrs.ResourceURL;
            }

            if (attrs.ListLineImageAttrs.Size != null)
            {
                textItemAttrs.ListLineImageAttrs.Size = attrs.ListLineImageAttrs.Size;
            }
        }

        /// <summary>
        /// Same merge for the main icon's size, position and resource URL. Each null field keeps
        /// the earlier value.
        /// </summary>
        void UpdateMainIconAttrs(Attributes attrs)
        {
            if (attrs.MainIconAttrs == null)
            {
                return;
            }

            if (textItemAttrs.MainIconAttrs == null)
            {
                textItemAttrs.MainIconAttrs = new ImageAttributes();
            }

            TNLog.I("Update MainIcon Attributes");

            if (attrs.MainIconAttrs.Size != null)
            {
                textItemAttrs.MainIconAttrs.Size = attrs.MainIconAttrs.Size;
            }

            if (attrs.MainIconAttrs.Position != null)
            {
                textItemAttrs.MainIconAttrs.Position = attrs.MainIconAttrs.Position;
            }

            if (attrs.MainIconAttrs.ResourceURL != null)
            {
                textItemAttrs.MainIconAttrs.ResourceURL = attrs.MainIconAttrs.ResourceURL;
            }
        }

        /// <summary>
        /// Text sections are replaced as a whole rather than merged, so fields missing from the
        /// incoming object do not survive from earlier updates.
        /// </summary>
        void UpdateMainTextAttrs(Attributes attrs)
        {
            if (attrs.MainTextAttrs == null)
            {
                return;
            }

            if (textItemAttrs.MainTextAttrs == null)
            {
                textItemAttrs.MainTextAttrs = new TextAttributes();
            }

            TNLog.I("Update MainText Attributes");
            // The as cast gives null if Clone returns something other than TextAttributes. In that
            // case the stored section ends up null.
            textItemAttrs.MainTextAttrs = attrs.MainTextAttrs.Clone() as TextAttributes;
        }

        /// <summary>
        /// Replaces the whole SubText1 section with the incoming clone, exactly as for the main
        /// text.
        /// </summary>
        void UpdateSubText1Attrs(Attributes attrs)
        {
            if (attrs.SubText1Attrs == null)
            {
                return;
            }

            if (textItemAttrs.SubText1Attrs == null)
            {
                textItemAttrs.SubText1Attrs = new TextAttributes();
            }

            TNLog.I("Update SubText1 Attributes");
            textItemAttrs.SubText1Attrs = attrs.SubText1Attrs.Clone() as TextAttributes;
        }

        /// <summary>
        /// Replaces the whole SubText2 section with the incoming clone.
        /// </summary>
        void UpdateSubText2Attrs(Attributes attrs)
        {
            if (attrs.SubText2Attrs == null)
            {
                return;
            }

            if (textItemAttrs.SubText2Attrs == null)
            {
                textItemAttrs.SubText2Attrs = new TextAttributes();
            }

            TNLog.I("Update SubText2 Attributes");
            textItemAttrs.SubText2Attrs = attrs.SubText2Attrs.Clone() as TextAttributes;
        }

        /// <summary>
        /// Replaces the whole icon text section with the incoming clone.
        /// </summary>
        void UpdateIconTextAttrs(Attributes attrs)
        {
            if (attrs.IconTextAttrs == null)
            {
                return;
            }

            if (textItemAttrs.IconTextAttrs == null)
            {
                textItemAttrs.IconTextAttrs = new TextAttributes();
            }

            TNLog.I("Update IconText Attributes");
            textItemAttrs.IconTextAttrs = attrs.IconTextAttrs.Clone() as TextAttributes;
        }

        /// <summary>
        /// Field-by-field merge for the check icon, matching the main icon: null size, position or
        /// URL keeps the stored value.
        /// </summary>
        void UpdateCheckIconAttrs(Attributes attrs)
        {
            if (attrs.CheckIconAttrs == null)
            {
                return;
            }

            if (textItemAttrs.CheckIconAttrs == null)
            {
                textItemAttrs.CheckIconAttrs = new ImageAttributes();
            }

            TNLog.I("Update CheckIcon Attributes");

            if (attrs.CheckIconAttrs.Size != null)
            {
                textItemAttrs.CheckIconAttrs.Size = attrs.CheckIconAttrs.Size;
            }

            if (attrs.CheckIconAttrs.Position != null)
            {
                textItemAttrs.CheckIconAttrs.Position = attrs.CheckIconAttrs.Position;
            }

            if (attrs.CheckIconAttrs.ResourceURL != null)
            {
                textItemAttrs.CheckIconAttrs.ResourceURL = attrs.CheckIconAttrs.ResourceURL;
            }
        }

        /// <summary>
        /// Merges up to four information icons one slot at a time. Slots beyond the incoming
        /// array's length keep their earlier values.
        /// </summary>
        void UpdateInformationIconAttrs(Attributes attrs)
        {
            if (attrs.InformationIconAttrs == null)
            {
                return;
            }

            if (textItemAttrs.InformationIconAttrs == null)
            {
                textItemAttrs.InformationIconAttrs = new InformationIconAttributes();
            }

            TNLog.I("Update InformationIcon Attributes");

            if (attrs.InformationIconAttrs.IconAttributesArray != null)
            {
                int count = attrs.InformationIconAttrs.IconAttributesArray.Length;

                TNLog.I("IconAttributesArray, length = " + count);
                // max count
                if (count > 4)
                {
                    // Example: an incoming array of 6 entries is cut to 4, so indexes 0 to 3 are
                    // merged and entries 4 and 5 are ignored.
                    count = 4;
                }

                for (int i = 0; i < count; i++)
                {
                    TNLog.I("i = " + i);
                    // A null incoming entry skips that slot entirely, so the stored icon at that
                    // index is unchanged.
                    if (attrs.InformationIconAttrs.IconAttributesArray[i] != null)
                    {
                        if (attrs.InformationIconAttrs.IconAttributesArray[i].Size != null)
                        {
                            // The stored IconAttributesArray is indexed directly. That array and
                            // each of its first count entries must already exist.
                            textItemAttrs.InformationIconAttrs.IconAttributesArray[i].Size = attrs.InformationIconAttrs.IconAttributesArray[i].Size;
                        }

                        if (attrs.InformationIconAttrs.IconAttributesArray[i].Position != null)
                        {
                            textItemAttrs.InformationIconAttrs.IconAttributesArray[i].Position = attrs.InformationIconAttrs.IconAttributesArray[i].Position;
                        }

                        if (attrs.InformationIconAttrs.IconAttributesArray[i].ResourceURL != null)
                        {
                            textItemAttrs.InformationIconAttrs.IconAttributesArray[i].ResourceURL = attrs.InformationIconAttrs.IconAttributesArray[i].ResourceURL;
                        }
                    }
                }
            }
        }
    }
}
