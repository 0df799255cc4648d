/*
 * Builds and lays out the popup's children: a centred background image, a colour pick mask view
 * whose look comes from a colour blend effect, a title label and a row or column of buttons.
 * Initialize runs the Create methods once, and the Update methods then copy the stored popupAttrs
 * onto those children, so a Create step must come before its Update step. popupButton,
 * buttonCount, focusedIndex and rtlEnable are shared with the public half of the class. Button
 * clicks and focus moves reach subscribers through the private clickCallbacks and focusChangedCbs
 * events.
 */
using System;
using System.Collections.Generic;
using Tizen.TV.UIFW.UIConfig;
using Tizen.NUI;
using Tizen.NUI.BaseComponents;

using static Tizen.TV.NUI.AttributesHelper;
using static Tizen.TV.NUI.ThemeManager;

namespace Tizen.TV.NUI
{
    public partial class Popup
    {
        /// <summary>
        /// Besides the key from the base class, it carries the event type and the index of the
        /// button that was focused when the event was raised.
        /// </summary>
        public class PopupEventArgs : View.KeyEventArgs
        {
            public EventType PopupEventType;
            public int ButtonIndex = 0;
        }
        public class FocusChangedEventArgs : EventArgs
        {
            /// <summary>
            /// FromIndex is -1 when the popup itself gains focus, and ToIndex is -1 when the popup
            /// loses focus.
            /// </summary>
            public int FromIndex;
            public int ToIndex;
        }
        public enum EventType
        {
            ButtonKeyUp,
            ButtonKeyDown,
            ButtonKeyLeft,
            ButtonKeyRight,
            ButtonClicked,
            ButtonPressed,
            BackPressed,
        }
        public enum ButtonPositionStyle
        {
            /// <summary>
            /// ButtonBottom lays buttons out in a row at the bottom edge, moved through with
            /// Left/Right; ButtonRight stacks them in a column at a side edge, moved through with
            /// Up/Down.
            /// </summary>
            ButtonBottom,
            ButtonRight
        }

        /// <summary>
        /// Creates only the fixed children, back to front; buttons are created later, when
        /// ButtonCount is set.
        /// </summary>
        private void Initialize()
        {
            StateModalEnable = true;

            // 1. Set up background image
            CreateBackgroundImage();

            // 2. Set up Color Pick Mask image
            CreateColorPickMask();

            // 3. Set up title text
            CreateTitleText();

            TNLog.D("UI Direction is " + this.UIDirection.ToString());
        }

        /// <summary>
        /// Centred on the popup through its pivot; the image and size come later from
        /// UpdateBackgroundImage.
        /// </summary>
        private void CreateBackgroundImage()
        {
            //backgournd image
            bgImage = new ImageView
            {
                PositionUsesPivotPoint = true,
                ParentOrigin = ParentOrigin.Center,
                PivotPoint = PivotPoint.Center,
            };
            Add(bgImage);
        }

        private void CreateColorPickMask()
        {
            // color pick mask image
            colorPickMask = new View
            {
            PositionUsesPivotPoint = true,
            ParentOrigin = ParentOrigin.Center,
            PivotPoint = PivotPoint.Center,
            };
            Add(colorPickMask);

            // The mask view draws nothing by itself; this single effect is reused, gets its image
            // and border in UpdateColorPickMask and is applied or removed by the ColorPickColor
            // setter.
            colorBlendEffect = new ColorBlendEffect();
        }

        private void UpdateBackgroundImage()
        {
            ApplyAttributes(bgImage, popupAttrs.BgImageAttrs);
        }

        private void UpdateColorPickMask()
        {
            // ColorPickMaskImageAttrs is used without a null check, so it must be set before this
            // runs.
            colorPickMask.Size = popupAttrs.ColorPickMaskImageAttrs.Size;

            colorBlendEffect.SetImage(popupAttrs.ColorPickMaskImageAttrs.ResourceURL, ColorBlendEffect.ImageTypes.ImageTypeRegularNPatch);
            colorBlendEffect.SetBorder(popupAttrs.ColorPickMaskImageAttrs.Border);
        }

        private void CreateTitleText()
        {
            //Title text
            titleText = new TextLabel
            {
                PositionUsesPivotPoint = true,
                ParentOrigin = ParentOrigin.TopLeft,
                PivotPoint = PivotPoint.TopLeft,

                VerticalAlignment = VerticalAlignment.Top,
                HorizontalAlignment = HorizontalAlignment.Center,
                MatchSystemLanguageDirection = true,
            };
            Add(titleText);
        }

        private void UpdateTitleText()
        {
            // TitleAttrs must be non-null, and PointSize and TitleHeight must hold values, because
            // .Value throws on an empty nullable.
            titleText.Position = popupAttrs.TitleAttrs.Position;
            titleText.FontFamily = popupAttrs.TitleAttrs.FontFamily;
            titleText.PointSize = popupAttrs.TitleAttrs.PointSize.Value;
            titleText.TextColor = popupAttrs.TitleAttrs.TextColor;

            Tizen.TV.UIFW.UIConfig.ThemeHelper.Instance.MapColorChip(titleText, "TextColor", popupAttrs.TitleAttrs.ColorChip);

            titleText.Text = popupAttrs.TitleAttrs.Text;
            //Set size to limit its overflow area
            titleText.Size = new Size(this.Size.Width - (popupAttrs.TitleAttrs.Position.X * 2), popupAttrs.TitleHeight.Value, 0);

            // The label width set above is the popup width minus Position.X on both sides, e.g.
            // 670 - 48 * 2 = 574, and the natural width is compared against it.
            bool IsEnableAutoScrollDisabled = false;
            float naturalSizeWidth = titleText.NaturalSize2D.Width;
            bool checkTextDoesExceedTitleArea = naturalSizeWidth > titleText.Size2D.Width;

            // Auto scroll is turned on only when EnableAutoScroll is true and the text is wider
            // than the label; every other case forces it off, so a short title never scrolls.
            if (popupAttrs.TitleAttrs.EnableAutoScroll != null)
            {
                if (popupAttrs.TitleAttrs.EnableAutoScroll.GetValueOrDefault() == true)
                {
                    if (checkTextDoesExceedTitleArea == true)
                    {
                        titleText.EnableAutoScroll = popupAttrs.TitleAttrs.EnableAutoScroll.Value;
                    }
                    else
                    {
                        IsEnableAutoScrollDisabled = true;
                    }
                }
                else
                {
                    IsEnableAutoScrollDisabled = true;
                }
            }
            else
            {
                IsEnableAutoScrollDisabled = true;
            }

            if (IsEnableAutoScrollDisabled == true)
            {
                titleText.EnableAutoScroll = false;
            }

            // The remaining scroll settings are copied only when set, so the label keeps its
            // current values for the rest.
            if (popupAttrs.TitleAttrs.AutoScrollGap != null)
            {
                titleText.AutoScrollGap = popupAttrs.TitleAttrs.AutoScrollGap.Value;
            }

            if (popupAttrs.TitleAttrs.AutoScrollLoopCount != null)
            {
                titleText.AutoScrollLoopCount = popupAttrs.TitleAttrs.AutoScrollLoopCount.Value;
            }

            if (popupAttrs.TitleAttrs.AutoScrollLoopDelay != null)
            {
                titleText.AutoScrollLoopDelay = popupAttrs.TitleAttrs.AutoScrollLoopDelay.Value;
            }

            if (popupAttrs.TitleAttrs.AutoScrollSpeed != null)
            {
                titleText.AutoScrollSpeed = popupAttrs.TitleAttrs.AutoScrollSpeed.Value;
            }

            if (popupAttrs.TitleAttrs.AutoScrollStopMode.HasValue)
            {
                titleText.AutoScrollStopMode = popupAttrs.TitleAttrs.AutoScrollStopMode.Value;
            }
        }

        /// <summary>
        /// Every button starts at ButtonWidth[buttonCount - 1] by ButtonHeight, so ButtonWidth
        /// needs at least buttonCount entries, that entry must be non-null, and ButtonHeight must
        /// be set.
        /// </summary>
        private void CreateButton()
        {
            if (buttonCount <= 0)
                return;

            // A new array replaces the old one; the ButtonCount setter disposes the previous
            // buttons before calling this.
            this.popupButton = new Button[buttonCount];

            for (int index = 0; index < buttonCount; index++)
            {
                if (popupAttrs.ButtonAttrs != null)
                {
                    popupButton[index] = new Button(popupAttrs.ButtonAttrs) { BackgroundColor = popupAttrs.ButtonAttrs.BGAttrs.BackgroundColor };
                }
                else
                {
                    popupButton[index] = new Button("C_ButtonBasic_WhiteText");
                }
                popupButton[index].Name = "dalibutton" + index.ToString();

                popupButton[index].Size = new Size(popupAttrs.ButtonWidth[buttonCount - 1].Value, popupAttrs.ButtonHeight.Value, 0);

                this.Add(popupButton[index]);

                // Each button's click goes through ClickedEvent, which turns it into a PopupEvent.
                popupButton[index].ClickedEvent += ClickedEvent;

                popupButton[index].VoiceIndex.TargetControl = this;
                // The voice index's X position is the button's slot, which links a spoken position
                // to this popup.
                popupButton[index].VoiceIndex.IndexOfXAxis = index;
            }
            //if button is added, its color pick mask and background image should be placed under buttons.
            colorPickMask.LowerToBottom();
            // Both are lowered after the buttons are added so they stay beneath them; bgImage is
            // lowered last, so it ends up below the mask.
            bgImage.LowerToBottom();
        }

        private void UpdateButton()
        {
            if (buttonCount <= 0 || popupButton.Length == 0 || popupAttrs.ButtonWidth == null)
                return;

            // When the configured width does not fit, the width is shared out evenly. E.g. 3
            // buttons, ButtonWidth[2] = 229, gap 24, padding 48: 687 + 48 + 96 = 831 > 670, so
            // buttonSize = (670 - 48 - 96) / 3 ≈ 175.33.
            if ((popupAttrs.ButtonWidth[buttonCount - 1].Value * buttonCount)
               + (popupAttrs.ButtonGap.Value * (buttonCount - 1))
               + (leftPadding * 2)
               > this.Size.Width)
            {
                buttonSize = (this.Size.Width - popupAttrs.ButtonGap.Value * (buttonCount - 1) - (leftPadding * 2 )) / buttonCount;
            }
            else
            {
                // When everything fits, every button uses the width configured for this count.
                buttonSize = popupAttrs.ButtonWidth[buttonCount - 1].Value;
            }

            //position to arrange buttons at the horizontal center
            float buttonBottomPositionX = (this.Size.Width - buttonSize * buttonCount - (popupAttrs.ButtonGap.Value * (buttonCount - 1))) / 2;

            //position to arrange buttons at the vectical center below title area
            float buttonRightPositionY = (popupAttrs.TitleHeight.Value) + (this.Size.Height - popupAttrs.TitleHeight.Value - popupAttrs.ButtonHeight.Value * buttonCount - (popupAttrs.ButtonGap.Value * (buttonCount - 1))) / 2;

            // buttonBottomPositionX centres the row: (670 - 526 - 48) / 2 = 48 in the example.
            // buttonRightPositionY centres the column below the title: height 500, title 150, 3
            // buttons of 72 with gap 24 gives 150 + (500 - 150 - 216 - 48) / 2 = 193.
            for (int index = 0; index < popupButton.Length; index++)
            {
                if (popupButton[index] == null)
                    continue;

                if (popupAttrs.ButtonStyle == ButtonPositionStyle.ButtonBottom)
                {
                    // Mirrored slot; only the LTR branch of PositionX uses it, while the RTL
                    // branch measures leftward from the bottom-right origin.
                    int index_rtl = rtlEnable ? buttonCount - index - 1 : index;

                    popupButton[index].Size = new Size(popupAttrs.ButtonWidth[buttonCount - 1].Value, popupAttrs.ButtonHeight.Value, 0);

                    // Only the width takes the computed buttonSize; the height stays ButtonHeight
                    // from the line above.
                    popupButton[index].SizeWidth = buttonSize;

                    popupButton[index].PositionUsesPivotPoint = false;
                    popupButton[index].ParentOrigin = rtlEnable ? ParentOrigin.BottomRight : ParentOrigin.BottomLeft;
                    popupButton[index].PivotPoint = PivotPoint.Center;

                    // With PositionUsesPivotPoint false, the position places the button's top-left
                    // corner relative to the parent origin. LTR: button 1 sits at 48 + 1 * (175.33
                    // + 24) = 247.33. RTL: button 0's left edge is at -(48 + 175.33) from the
                    // right edge, so it is the right-most button.
                    popupButton[index].PositionX = rtlEnable ? -(buttonBottomPositionX + popupButton[0].SizeWidth		// if RTL, get right edge of the first button
                                     + (index * (popupButton[index].SizeWidth + popupAttrs.ButtonGap.Value)))			// for arranging buttons from right to left.
                                     : buttonBottomPositionX + (index_rtl * (popupButton[index].SizeWidth + popupAttrs.ButtonGap.Value));		// for arranging buttons from left to right.
                    // Measured from the bottom edge: offset 0 and height 72 give -72, so the
                    // button's bottom rests on the popup's bottom edge.
                    popupButton[index].PositionY = popupAttrs.ButtonBottomOffsetY.Value - popupAttrs.ButtonHeight.Value;
                }
                else if (popupAttrs.ButtonStyle == ButtonPositionStyle.ButtonRight)
                {
                    popupButton[index].Size = new Size(popupAttrs.ButtonWidth[buttonCount - 1].Value, popupAttrs.ButtonHeight.Value, 0);

                    popupButton[index].PositionUsesPivotPoint = false;
                    popupButton[index].ParentOrigin = rtlEnable ? ParentOrigin.TopLeft : ParentOrigin.TopRight;
                    popupButton[index].PivotPoint = PivotPoint.Center;

                    // LTR: offset 0 and width 120 give -120 from the top-right origin, so the
                    // button is flush with the right edge; RTL mirrors this from the top-left
                    // origin. These buttons keep their configured width and are not shrunk.
                    popupButton[index].PositionX = rtlEnable ? -(popupAttrs.ButtonRightOffsetX.Value)
                                    : (popupAttrs.ButtonRightOffsetX.Value - popupAttrs.ButtonWidth[buttonCount - 1].Value);
                    // Each following button moves down by ButtonHeight + ButtonGap, e.g. 193, 289,
                    // 385.
                    popupButton[index].PositionY = buttonRightPositionY
                                    + (index * (popupAttrs.ButtonHeight.Value + popupAttrs.ButtonGap.Value));
                }
            }
        }

        /// <summary>
        /// Without PopupEvent subscribers nothing happens, not even the focus move on touch. A
        /// touch first focuses the touched button, so the reported index is that button. For a key
        /// press it is the currently focused button, and a disabled button raises no event.
        /// </summary>
        private void ClickedEvent(object o, Button.ClickEventArgs e)
        {
            TNLog.D("[-------ClickedEvent--------focusedIndex =" + focusedIndex.ToString() + "----]");

            if (clickCallbacks != null)
            {
                if (e.clickType == ClickType.Touch)
                {
                    Button btn = o as Button;
                    for (int index = 0; index < popupButton.Length; index++)
                    {
                        if (popupButton[index] == btn)
                        {
                            FocusedButtonIndex = index;
                            break;
                        }
                    }
                }

                // Checks the focused button, which after a touch is the touched one.
                if (popupButton[focusedIndex].StateEnable == true)
                {
                    PopupEventArgs eventArgs = new PopupEventArgs()
                    {
                        ButtonIndex = focusedIndex,
                        PopupEventType = EventType.ButtonClicked,
                        Key = e.EventKey
                    };
                    clickCallbacks(this, eventArgs);
                }
            }
        }

        private void FocusChangedCallback(int fromIndex, int toIndex)
        {
            if (focusChangedCbs != null)
            {
                FocusChangedEventArgs eventArgs = new FocusChangedEventArgs()
                {
                    FromIndex = fromIndex,
                    ToIndex = toIndex
                };
                focusChangedCbs(this, eventArgs);
            }
        }

        /// <summary>
        /// Only Ltr and Rtl change rtlEnable, but the buttons are laid out again in every case so
        /// their positions follow the current direction.
        /// </summary>
        private void OnUIDirectionChagned(object sender, ControlBase.DirectionChangedEventArgs e)
        {
            Log.Fatal("test", "ParentDirection: " + e.ParentUIDirection);

            if (e.ParentUIDirection == UIDirection.Ltr)
            {
                rtlEnable = false;
            }
            else if (e.ParentUIDirection == UIDirection.Rtl)
            {
                rtlEnable = true;
            }

            UpdateButton();
        }
    }
}
