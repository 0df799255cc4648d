/*
 * Creates a list item's child views on demand and mirrors their horizontal placement when the
 * layout direction changes. Each Initialize method builds its child only while the backing field
 * is null, sets fixed or fill-to-parent sizing with a corner anchor, and adds the child to
 * rootView; the information icons go into informationRootView instead, so that container has to
 * exist first. The Relayout methods re-anchor each existing child to its top-left or top-right
 * corner and negate its PositionX, so an offset measured from one edge becomes the same offset
 * from the other. OnUIDirectionChangedEvent stores the new direction and then runs
 * RelayoutChildren, which calls the per-child relayout steps and rebuilds the selection
 * animations.
 */
using Tizen.TV.NUI;
using Tizen.NUI;
using Tizen.NUI.BaseComponents;
using Tizen.NUI.Binding;

namespace Tizen.TV.NUI
{
    public partial class TextItem : Control
    {
        /// <summary>
        /// Builds the separator line only when the feature flag is set and no line exists yet. It
        /// fills the parent's width and is pinned to the bottom-left corner, so it runs along the
        /// bottom edge of rootView. Its Fixed height policy means the line takes whatever height is
        /// set on it elsewhere.
        /// </summary>
        private void InitializeListLineView()
        {
            if (listLineView == null && isListLineEnabled == true)
            {
                TNLog.I("Create ListLineView");
                listLineView = new ImageView()
                {
                    WidthResizePolicy = ResizePolicyType.FillToParent,
                    HeightResizePolicy = ResizePolicyType.Fixed,
                    PositionUsesPivotPoint = true,
                    ParentOrigin = ParentOrigin.BottomLeft,
                    PivotPoint = PivotPoint.BottomLeft,
                    Name = "ListLineView"
                };

                rootView.Add(listLineView);
            }
        }

        /// <summary>
        /// Like the other initializers, this returns early once the field is set, so repeated calls
        /// never add a second icon.
        /// </summary>
        private void InitializeMainIcon()
        {
            if (mainIcon != null)
            {
                return;
            }

            TNLog.I("Create MainIcon");
            mainIcon = new ImageView()
            {
                WidthResizePolicy = ResizePolicyType.Fixed,
                HeightResizePolicy = ResizePolicyType.Fixed,
                PositionUsesPivotPoint = true,
                ParentOrigin = ParentOrigin.TopLeft,
                PivotPoint = PivotPoint.TopLeft,
                Name = "MainIcon"
            };

            rootView.Add(mainIcon);
            // Moves the icon above siblings that were added to rootView earlier.
            mainIcon.RaiseToTop();
        }

        private void InitializeMainText()
        {
            if (mainText != null)
            {
                return;
            }

            TNLog.I("Create MainText");
            // MatchSystemLanguageDirection lets the label's text direction follow the system
            // language, independent of the anchor mirroring done by the Relayout methods.
            mainText = new TextLabel()
            {
                WidthResizePolicy = ResizePolicyType.Fixed,
                HeightResizePolicy = ResizePolicyType.Fixed,
                PositionUsesPivotPoint = true,
                ParentOrigin = ParentOrigin.TopLeft,
                PivotPoint = PivotPoint.TopLeft,
                Name = "MainText",
                MatchSystemLanguageDirection = true
            };

            rootView.Add(mainText);
        }

        private void InitializeSubText1()
        {
            if (subText1 != null)
            {
                return;
            }

            // The style type decides whether this label is needed at all.
            TypeState curType = StyleTypeState();

            // In the WhiteSingleline05 style, the second label is created only when there is
            // content for it. This keeps an empty label out of the layout.
            if (curType == TypeState.WhiteSingleline05 && subText1Content == null)
            {
                return;
            }

            TNLog.I("Create SubText1");
            subText1 = new TextLabel()
            {
                WidthResizePolicy = ResizePolicyType.Fixed,
                HeightResizePolicy = ResizePolicyType.Fixed,
                PositionUsesPivotPoint = true,
                ParentOrigin = ParentOrigin.TopLeft,
                PivotPoint = PivotPoint.TopLeft,
                Name = "SubText1",
                MatchSystemLanguageDirection = true
            };

            rootView.Add(subText1);
            // In that same style, the main text's size and scrolling are recomputed once the
            // second label has been added to rootView.
            if (curType == TypeState.WhiteSingleline05)
            {
                ApplyMainTextSize();
                UpdateMainTextScroll();
            }
        }

        private void InitializeSubText2()
        {
            if (subText2 != null)
            {
                return;
            }

            TNLog.I("Create SubText2");
            subText2 = new TextLabel()
            {
                WidthResizePolicy = ResizePolicyType.Fixed,
                HeightResizePolicy = ResizePolicyType.Fixed,
                PositionUsesPivotPoint = true,
                ParentOrigin = ParentOrigin.TopLeft,
                PivotPoint = PivotPoint.TopLeft,
                Name = "SubText2",
                MatchSystemLanguageDirection = true
            };

            // No RaiseToTop here, so this label keeps its place in the order in which children
            // were added.
            rootView.Add(subText2);
        }

        private void InitializeIconText()
        {
            if (iconText != null)
            {
                return;
            }

            TNLog.I("Create IconText");
            iconText = new TextLabel()
            {
                WidthResizePolicy = ResizePolicyType.Fixed,
                HeightResizePolicy = ResizePolicyType.Fixed,
                PositionUsesPivotPoint = true,
                ParentOrigin = ParentOrigin.TopLeft,
                PivotPoint = PivotPoint.TopLeft,
                Name = "IconText",
                MatchSystemLanguageDirection = true
            };

            rootView.Add(iconText);
            // Moves the icon text above the labels added to rootView before it.
            iconText.RaiseToTop();
        }

        private void InitializeCheckIcon()
        {
            if (checkIcon != null)
            {
                return;
            }

            TNLog.I("Create CheckIcon");
            checkIcon = new ImageView()
            {
                WidthResizePolicy = ResizePolicyType.Fixed,
                HeightResizePolicy = ResizePolicyType.Fixed,
                PositionUsesPivotPoint = true,
                ParentOrigin = ParentOrigin.TopLeft,
                PivotPoint = PivotPoint.TopLeft,
                Name = "CheckIcon"
            };

            rootView.Add(checkIcon);
            // Moves the check icon above siblings added earlier.
            checkIcon.RaiseToTop();
        }

        private void InitializeInformationRootView()
        {
            TNLog.I("Create InformationRootView");
            // Centred on rootView and sized to fill it. InitializeInformationIcon adds its icons
            // into this container, and RelayoutAnimation moves the container, so it has to exist
            // before either of them runs. The method has no existence check of its own.
            informationRootView = new View()
            {
                WidthResizePolicy = ResizePolicyType.FillToParent,
                HeightResizePolicy = ResizePolicyType.FillToParent,
                PositionUsesPivotPoint = true,
                ParentOrigin = ParentOrigin.Center,
                PivotPoint = PivotPoint.Center,
                Name = "InformationRootView"
            };

            rootView.Add(informationRootView);
        }

        private void InitializeInformationIcon()
        {
            // With no URL array, the current icons are left exactly as they are.
            if (informationIconURLArray == null)
            {
                return;
            }
            int urlArrayLength = informationIconURLArray.Length;
            TNLog.I("Create InformationIcon, urlArrayLength = " + urlArrayLength);

            // Only arrays of up to four URLs are accepted. A longer array is logged and leaves the
            // existing icons in place.
            if (urlArrayLength < 0 || urlArrayLength > 4)
            {
                TNLog.I("urlArrayLength is out of range.");
                return;
            }

            int newLength = 0;
            // Both branches end with newLength equal to the URL count. The else branch first tears
            // down the previous set. For example, with 3 old icons and 2 URLs, all 3 are removed
            // from the container and disposed, and then 2 new icons are built.
            if (informationIconArray == null)
            {
                newLength = urlArrayLength;
            }
            else
            {
                int iconArrayLength = informationIconArray.Length;
                TNLog.I("iconArrayLength = " + iconArrayLength + ", urlArrayLength = " + urlArrayLength);
                for (int i = 0; i < iconArrayLength; i++)
                {
                    // Each old icon is detached from the container before it is disposed, and its
                    // slot is cleared so no disposed view stays reachable through the array.
                    informationRootView.Remove(informationIconArray[i]);
                    informationIconArray[i].Dispose();
                    informationIconArray[i] = null;
                }
                informationIconArray = null;
                newLength = urlArrayLength;
            }
            TNLog.I("newLength = " + newLength);

            // An empty URL array clears every old icon and leaves informationIconArray null, which
            // RelayoutInformationIcon treats as "nothing to mirror".
            if (newLength > 0)
            {
                informationIconArray = new ImageView[newLength];
                for (int i = 0; i < newLength; i++)
                {
                    // Only the number of URLs is used here. The new icons get fixed sizing and a
                    // top-left anchor, but no image source is set in this method.
                    informationIconArray[i] = new ImageView()
                    {
                        WidthResizePolicy = ResizePolicyType.Fixed,
                        HeightResizePolicy = ResizePolicyType.Fixed,
                        PositionUsesPivotPoint = true,
                        ParentOrigin = ParentOrigin.TopLeft,
                        PivotPoint = PivotPoint.TopLeft
                    };

                    informationIconArray[i].RaiseToTop();
                    informationRootView.Add(informationIconArray[i]);
                }
            }
        }

        /// <summary>
        /// Mirrors the label across its parent. PositionX is an offset from the anchored edge, so
        /// negating it keeps the same distance from the new edge. For example, 40 from the left
        /// (anchor TopLeft) becomes -40 from the right (anchor TopRight), which places the label 40
        /// in from the right edge; switching back turns -40 into 40 again. Each call flips the
        /// sign, so it must run once per real direction change.
        /// </summary>
        private void RelayoutSubText2()
        {
            if (subText2 == null)
            {
                return;
            }

            subText2.PositionUsesPivotPoint = true;

            if (uiDirection == UIDirection.RTL)
            {
                subText2.ParentOrigin = ParentOrigin.TopRight;
                subText2.PivotPoint = PivotPoint.TopRight;
                // Both branches negate PositionX; only the anchor corner differs between them.
                subText2.PositionX = -subText2.PositionX;
            }
            else if (uiDirection == UIDirection.LTR)
            {
                subText2.ParentOrigin = ParentOrigin.TopLeft;
                subText2.PivotPoint = PivotPoint.TopLeft;
                subText2.PositionX = -subText2.PositionX;
            }
        }

        /// <summary>
        /// Mirrors the icon text using the same anchor swap and sign flip as RelayoutSubText2.
        /// </summary>
        private void RelayoutIconText()
        {
            if (iconText == null)
            {
                return;
            }

            iconText.PositionUsesPivotPoint = true;

            if (uiDirection == UIDirection.RTL)
            {
                iconText.ParentOrigin = ParentOrigin.TopRight;
                iconText.PivotPoint = PivotPoint.TopRight;
                iconText.PositionX = -iconText.PositionX;
            }
            else if (uiDirection == UIDirection.LTR)
            {
                iconText.ParentOrigin = ParentOrigin.TopLeft;
                iconText.PivotPoint = PivotPoint.TopLeft;
                iconText.PositionX = -iconText.PositionX;
            }
        }

        /// <summary>
        /// Mirrors the check icon using the same anchor swap and sign flip.
        /// </summary>
        private void RelayoutCheckIcon()
        {
            if (checkIcon == null)
            {
                return;
            }

            checkIcon.PositionUsesPivotPoint = true;

            if (uiDirection == UIDirection.RTL)
            {
                checkIcon.ParentOrigin = ParentOrigin.TopRight;
                checkIcon.PivotPoint = PivotPoint.TopRight;
                checkIcon.PositionX = -checkIcon.PositionX;
            }
            else if (uiDirection == UIDirection.LTR)
            {
                checkIcon.ParentOrigin = ParentOrigin.TopLeft;
                checkIcon.PivotPoint = PivotPoint.TopLeft;
                checkIcon.PositionX = -checkIcon.PositionX;
            }
        }

        /// <summary>
        /// Mirrors the optional progress bar using the same anchor swap and sign flip; it is
        /// skipped when no bar exists.
        /// </summary>
        private void RelayoutProgressBar()
        {
            if (progressBar == null)
            {
                return;
            }

            progressBar.PositionUsesPivotPoint = true;

            if (uiDirection == UIDirection.RTL)
            {
                progressBar.ParentOrigin = ParentOrigin.TopRight;
                progressBar.PivotPoint = PivotPoint.TopRight;
                progressBar.PositionX = -progressBar.PositionX;
            }
            else if (uiDirection == UIDirection.LTR)
            {
                progressBar.ParentOrigin = ParentOrigin.TopLeft;
                progressBar.PivotPoint = PivotPoint.TopLeft;
                progressBar.PositionX = -progressBar.PositionX;
            }
        }

        /// <summary>
        /// Mirrors the optional switch using the same anchor swap and sign flip; it is skipped when
        /// no switch exists.
        /// </summary>
        private void RelayoutSwitch()
        {
            if (switchObj == null)
            {
                return;
            }

            switchObj.PositionUsesPivotPoint = true;

            if (uiDirection == UIDirection.RTL)
            {
                switchObj.ParentOrigin = ParentOrigin.TopRight;
                switchObj.PivotPoint = PivotPoint.TopRight;
                switchObj.PositionX = -switchObj.PositionX;
            }
            else if (uiDirection == UIDirection.LTR)
            {
                switchObj.ParentOrigin = ParentOrigin.TopLeft;
                switchObj.PivotPoint = PivotPoint.TopLeft;
                switchObj.PositionX = -switchObj.PositionX;
            }
        }

        /// <summary>
        /// Mirrors the optional slider using the same anchor swap and sign flip; it is skipped when
        /// no slider exists.
        /// </summary>
        private void RelayoutSlider()
        {
            if (slider == null)
            {
                return;
            }

            slider.PositionUsesPivotPoint = true;

            if (uiDirection == UIDirection.RTL)
            {
                slider.ParentOrigin = ParentOrigin.TopRight;
                slider.PivotPoint = PivotPoint.TopRight;
                slider.PositionX = -slider.PositionX;
            }
            else if (uiDirection == UIDirection.LTR)
            {
                slider.ParentOrigin = ParentOrigin.TopLeft;
                slider.PivotPoint = PivotPoint.TopLeft;
                slider.PositionX = -slider.PositionX;
            }
        }

        /// <summary>
        /// Each of these steps returns on its own when its control was never created, so any
        /// combination of the three may be present.
        /// </summary>
        private void RelayoutComponent()
        {
            RelayoutProgressBar();
            RelayoutSwitch();
            RelayoutSlider();
        }

        /// <summary>
        /// Each icon is mirrored individually inside informationRootView. Null slots are skipped.
        /// </summary>
        private void RelayoutInformationIcon()
        {
            if (informationIconArray == null)
            {
                return;
            }

            int iconArrayLength = informationIconArray.Length;
            TNLog.I("informationIconArray.Length = " + iconArrayLength);

            for (int i = 0; i < iconArrayLength; ++i)
            {
                if (informationIconArray[i] != null)
                {
                    if (uiDirection == UIDirection.RTL)
                    {
                        informationIconArray[i].PositionUsesPivotPoint = true;
                        informationIconArray[i].ParentOrigin = ParentOrigin.TopRight;
                        informationIconArray[i].PivotPoint = PivotPoint.TopRight;
                        informationIconArray[i].PositionX = -informationIconArray[i].PositionX;
                    }
                    else if (uiDirection == UIDirection.LTR)
                    {
                        informationIconArray[i].PositionUsesPivotPoint = true;
                        informationIconArray[i].ParentOrigin = ParentOrigin.TopLeft;
                        informationIconArray[i].PivotPoint = PivotPoint.TopLeft;
                        informationIconArray[i].PositionX = -informationIconArray[i].PositionX;
                    }
                }
            }
        }

        private void RelayoutAnimation()
        {
            // All four are required. If any is missing, the animations and the container position
            // are left unchanged.
            if (informationRootView == null || selectedInAni == null || selectedOutAni == null || textItemAttrs.AnimationAttrs == null)
            {
                return;
            }

            int selectedDurationFirst = 0;
            int selectedDurationSecond = 0;

            // An unset duration stays 0. The nullable value is truncated to int.
            if (textItemAttrs.AnimationAttrs.SelectedDurationFirst.HasValue)
            {
                selectedDurationFirst = (int)textItemAttrs.AnimationAttrs.SelectedDurationFirst.Value;
                TNLog.I("selectedDurationFirst = " + selectedDurationFirst);
            }

            if (textItemAttrs.AnimationAttrs.SelectedDurationSecond.HasValue)
            {
                selectedDurationSecond = (int)textItemAttrs.AnimationAttrs.SelectedDurationSecond.Value;
                TNLog.I("selectedDurationSecond = " + selectedDurationSecond);
            }

            float selectedInOffsetX = 0.0f;
            float selectedOutOffsetX = 0.0f;
            // An unset offset stays 0, so the animation targets PositionX 0.
            if (textItemAttrs.AnimationAttrs.SelectedInOffsetX.HasValue)
            {
                selectedInOffsetX = textItemAttrs.AnimationAttrs.SelectedInOffsetX.Value;
                TNLog.I("selectedInOffsetX = " + selectedInOffsetX);
            }
            if (textItemAttrs.AnimationAttrs.SelectedOutOffsetX.HasValue)
            {
                selectedOutOffsetX = textItemAttrs.AnimationAttrs.SelectedOutOffsetX.Value;
                TNLog.I("selectedOutOffsetX = " + selectedOutOffsetX);
            }

            // The two animations run back to back: selectedIn from time 0 to the first duration,
            // and selectedOut from the first duration to the sum of both. For example, with
            // durations 200 and 300 and offsets 30 and 10 in RTL, selectedIn drives the
            // container's PositionX to -30 over 0 to 200, and selectedOut drives it to -10 over
            // 200 to 500. LTR uses the same offsets with positive signs.
            if (uiDirection == UIDirection.RTL)
            {
                selectedInAni.AnimateTo(informationRootView, "PositionX", -selectedInOffsetX, 0, selectedDurationFirst, AnimationCurve.Basic);
                selectedOutAni.AnimateTo(informationRootView, "PositionX", -selectedOutOffsetX, selectedDurationFirst, selectedDurationFirst + selectedDurationSecond, AnimationCurve.Basic);
                TNLog.I("isSelected = " + isSelected + ", selectedInOffsetX = " + selectedInOffsetX + ", " +
                        "selectedOutOffsetX = " + selectedOutOffsetX);
                // The container's current resting offset is also mirrored, so a position already
                // reached by an earlier animation ends up on the correct side.
                informationRootView.PositionX = -informationRootView.PositionX;
            }
            else if (uiDirection == UIDirection.LTR)
            {
                selectedInAni.AnimateTo(informationRootView, "PositionX", selectedInOffsetX, 0, selectedDurationFirst, AnimationCurve.Basic);
                selectedOutAni.AnimateTo(informationRootView, "PositionX", selectedOutOffsetX, selectedDurationFirst, selectedDurationFirst + selectedDurationSecond, AnimationCurve.Basic);
                TNLog.I("isSelected = " + isSelected + ", selectedInOffsetX = " + selectedInOffsetX + ", " +
                        "selectedOutOffsetX = " + selectedOutOffsetX);
                informationRootView.PositionX = -informationRootView.PositionX;
            }
        }

        /// <summary>
        /// The individual children are mirrored first, then the optional controls. The animations
        /// are rebuilt last, once the direction-dependent offsets are known.
        /// </summary>
        private void RelayoutChildren()
        {
            RelayoutCheckBox();
            RelayoutMainIcon();
            RelayoutMainText();
            RelayoutSubText1();

            RelayoutSubText2();
            RelayoutIconText();
            RelayoutCheckIcon();
            RelayoutInformationIcon();
            RelayoutComponent();
            RelayoutAnimation();
        }

        private void OnUIDirectionChangedEvent(object sender, ControlBase.DirectionChangedEventArgs e)
        {
            // This early return matters because every relayout step negates positions. Handling
            // the same direction twice would flip each child back to the wrong side.
            if (uiDirection == e.ParentUIDirection)
            {
                return;
            }

            // The new direction is taken from the parent's UI direction carried in the event
            // arguments.
            uiDirection = e.ParentUIDirection;
            TNLog.I("UIDirection callback, uiDirection = " + uiDirection);

            RelayoutChildren();
        }
    }
}
