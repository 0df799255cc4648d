using System;
using Tizen.NUI;
using Tizen.NUI.BaseComponents;

using static Tizen.TV.NUI.AttributesHelper;
using static Tizen.TV.NUI.ThemeManager;

namespace Tizen.TV.NUI
{
    /// <summary>
    /// Popup is UI component that shows content at the top of an application to alert users.<br />
    /// @code
    /// Popup CP_PopupTitleButtonRefDlg_Sample = new Popup(new Popup.Attributes()
    /// {
    /// BgImageAttrs = new ImageAttributes()
    ///  {
    ///   ResourceURL = "images/CP_PopupBack_Image02.png",
    ///   Border = new UIRect(10, 10, 10, 10),
    ///  },
    /// ColorPickMaskImageAttrs = new ImageAttributes()
    ///  {
    ///   ResourceURL = "images/CP_PopupColorMask_Image01.png",
    ///   Border = new UIRect(10, 10, 10, 10),
    ///  },
    /// TitleAttrs = new TextAttributes()
    ///  {
    ///   Position = new Position(48, 0),
    ///   PointSize = new PixelSize(40),
    ///   FontFamily = "BreezeSans",
    ///   ColorChip = "CP_PopupTitleButtonRefDlg_Sample.Popup",
    ///   TextColor = new Color(0.7882f, 0.8f, 0.6667f, 1),
    /// },
    /// TitleHeight = 150f,
    /// ButtonAttrs = new Button.Attributes()
    ///  {
    ///   BGAttrs = new ButtonBGAttrs()
    ///    {
    ///     ImageAttrs = new ImageAttributes()
    ///      {
    ///       Border = new UIRect(20, 20, 20, 20),
    ///      },
    ///     BackgroundColor = new Color(0, 0, 0, 0.3f),
    ///     BackgroundImagePath = new StateData<string>()
    ///     {
    ///      Normal = "images/CP_PopupButton_DefaultImage.png",
    ///      Focused = "images/CP_PopupButton_FocusImage.png",
    ///      Disabled = "images/CP_PopupButton_DefaultImage.png",
    ///      DisabledFocused = "images/CP_PopupButton_DefaultImage.png",
    ///     },
    ///    },
    ///   TextAttrs = new ButtonTextAttrs()
    ///    {
    ///     TextAttributes = new TextAttributes()
    ///      {
    ///       ColorChip = "CP_PopupTitleButtonRefDlg_Sample.StyleButtonBasic",
    ///      },
    ///    },
    ///  },
    /// BgImageAttrs = new ImageAttributes()
    ///  {
    ///   ResourceURL = "images/CP_PopupBack_Image02.png",
    ///   Border = new UIRect(10, 10, 10, 10),
    ///  },
    /// ButtonHeight = 72,
    /// ButtonGap = 24,
    /// ButtonStyle = ButtonPositionStyle.ButtonBottom,
    /// ButtonBottomOffsetY = 0,
    /// ButtonWidth = new float?[]
    ///            {
    ///                120f, 209.5f, 229f, 241.5f, 236f
    ///            },
    /// });
    ///
    /// @endcode
    /// @see Tizen.TV.NUI.Component
    /// @see ThemeManager
    /// @see Tizen.NUI.AttributesHelper
    /// @see StyleSet.SetAttribute
    /// @since_tizen 6
    /// </summary>
    public partial class Popup : Control
    {
        private Attributes popupAttrs;

        private ImageView bgImage;
        private View colorPickMask;
        private ColorBlendEffect colorBlendEffect;
        private TextLabel titleText;

        private Button[] popupButton;

        private bool rtlEnable;
        private int previousFocusedIndex = 0;
        private int focusedIndex = 0;
        private int buttonCount = 0;
        private float buttonSize = 0.0f;
        private int leftPadding = 48;

        /// <summary>
        /// Attributes Class of Popup
        /// @since_TizenRT 6.
        /// </summary>
        public class Attributes : Control.Attributes
        {
            /// <summary>
            /// The background image attributes of a popup<br />
            /// @since_TizenRT 6.
            /// </summary>
            public ImageAttributes BgImageAttrs = null;
            /// <summary>
            /// The color pick mask attributes of a popup<br />
            /// @since_TizenRT 6.
            /// </summary>
            public ImageAttributes ColorPickMaskImageAttrs = null;
            /// <summary>
            /// The title text attributes of a popup<br />
            /// @since_TizenRT 6.
            /// </summary>
            public TextAttributes TitleAttrs = null;
            /// <summary>
            /// The button attributes of a popup<br />
            /// @since_TizenRT 6.
            /// </summary>
            public Button.Attributes ButtonAttrs = null;
            /// <summary>
            /// The array of width of buttons<br />
            /// If the width of buttons is unknown to resize widths automatically, set widths of buttons using array<br />
            /// When you set the array, the value of the first index is set as default size of buttons. In order to arrange buttons, all values should be set as width of that place you want.<br />
            /// For example, if you want to set the width of popup as 670 and want to have four buttons in popup and the width of each button is 140, then the array value should be new float? [] {140f,140f,140f,140f,140f}<br />
            /// If you give new float? [] {72f, 209.5f, 229f, 241.5f, 236f}, then the width of all buttons will be 72 even if there are four buttons, so other values than "72f" don't matter.<br />
            /// @since_TizenRT 6.
            /// </summary>
            public float?[] ButtonWidth;
            /// <summary>
            /// The height of buttons
            /// @since_TizenRT 6.
            /// </summary>
            public float? ButtonHeight = null;
            /// <summary>
            /// The height of title region<br />
            /// Title of this height is aligned horizontally and vertically from the top-left corner
            /// @since_TizenRT 6.
            /// </summary>
            public float? TitleHeight = null;
            /// <summary>
            /// The width between two neighbouring buttons
            /// @since_TizenRT 6.
            /// </summary>
            public int? ButtonGap = null;
            /// <summary>
            /// The button positioning style
            /// @since_TizenRT 6.
            /// </summary>
            public Popup.ButtonPositionStyle? ButtonStyle = null;
            /// <summary>
            /// This value will be used when buttons are set to appear at the bottom<br />
            /// This value sets the location of buttons along with the height of buttons<br />
            /// @since_TizenRT 6.
            /// </summary>
            public int? ButtonBottomOffsetY = null;
            /// <summary>
            /// This value will be used when buttons are set to appear at the right<br />
            /// This value sets the location of buttons along with the width of buttons
            /// @since_TizenRT 6.
            /// </summary>
            public int? ButtonRightOffsetX = null;

            /// <summary>
            /// Default constructor of Popup Attributes
            /// @since_TizenRT 6.
            /// </summary>
            public Attributes()
            {
            }

            /// <summary>
            /// Copy constructor of Popup Attributes
            /// @since_TizenRT 6.
            /// </summary>
            public Attributes(Attributes attrs) : base(attrs)
            {
                // A null source leaves every field at its default.
                if (null == attrs)
                    return;

                // Nested attribute objects are cloned so later edits to this copy do not change
                // the source style.
                if (attrs.BgImageAttrs != null)
                    this.BgImageAttrs = attrs.BgImageAttrs.Clone() as ImageAttributes;
                if (attrs.ColorPickMaskImageAttrs != null)
                    this.ColorPickMaskImageAttrs = attrs.ColorPickMaskImageAttrs.Clone() as ImageAttributes;
                if (attrs.TitleAttrs != null)
                    this.TitleAttrs = attrs.TitleAttrs.Clone() as TextAttributes;
                if (attrs.ButtonAttrs != null)
                    this.ButtonAttrs = attrs.ButtonAttrs.Clone() as Button.Attributes;

                // ButtonWidth is an array, so this copy and the source share the same array
                // object.
                this.ButtonWidth = attrs.ButtonWidth;
                this.ButtonStyle = attrs.ButtonStyle;
                this.ButtonHeight = attrs.ButtonHeight;
                this.TitleHeight = attrs.TitleHeight;
                this.ButtonGap = attrs.ButtonGap;
                this.ButtonBottomOffsetY = attrs.ButtonBottomOffsetY;
                this.ButtonRightOffsetX = attrs.ButtonRightOffsetX;
            }

            /// <summary>
            /// Duplicate popup attributes
            /// @since_TizenRT 6.
            /// </summary>
            public override Control.Attributes Clone()
            {
                return new Attributes(this);
            }
        }

        /// <summary>
        /// Event handler for followings<br />
        /// 1. when button is clicked button event type send Popup.EventType.ButtonClicked<br />
        /// 2. when button is touched or pressed up key button event type send Popup.EventType.ButtonKeyUp<br />
        /// 3. when button is pressed down key button event type send Popup.EventType.ButtonKeyDown<br />
        /// 4. when button is pressed left key button event type send Popup.EventType.ButtonKeyLeft<br />
        /// 5. when button is pressed right key button event type send Popup.EventType.ButtonKeyRight<br />
        /// If you want to decide button style when it is created using Popup.Attribute.ButtonStyle, then use pop-up's focus API FocusedButtonIndex together like follows.<br />
        /// Example test case<br />
        /// <example>
        /// for example<br />
        /// Attribute attribute = new Popup.Attributes(popup.Attributes);<br />
        /// attribute.ButtonStyle = Popup.ButtonPositionStyle.ButtonBottom;<br />
        /// popup.ButtonCount = 3;<br />
        /// popup.FocusedButtonIndex = 1;//this line must be set before focus event takes place and its index value should be set between 0 and popup.ButtonCount - 1;<br />
        /// </example>
        /// @since_TizenRT 6.
        /// </summary>
        public event EventHandler<PopupEventArgs> PopupEvent
        {
            add
            {
                clickCallbacks += value;
            }
            remove
            {
                clickCallbacks -= value;
            }
        }

        /// <summary>
        /// Focus changed event
        /// @since_TizenRT 6.
        /// </summary>
        public event EventHandler<FocusChangedEventArgs> FocusChangedEvent
        {
            add
            {
                focusChangedCbs += value;
            }
            remove
            {
                focusChangedCbs -= value;
            }
        }

        private event EventHandler<PopupEventArgs> clickCallbacks;

        private event EventHandler<FocusChangedEventArgs> focusChangedCbs;

        /// <summary>
        /// Show / Hide buttons
        /// If buttons is not there, then use this setting to 0
        /// If buttons are there, then use this setting to button count 1 or over 1 to show buttons
        /// @since_TizenRT 6.
        /// </summary>
        public int ButtonCount
        {
            set
            {
                // Setting the same count again keeps the existing buttons and the current focus.
                if (buttonCount == value)
                    return;

                // Focus is cleared before the old buttons are disposed, so no disposed button
                // stays as the focused control.
                FocusedControl = null;
                // Only the first buttonCount entries are disposed; this loop runs before
                // buttonCount takes the new value.
                for (int count = 0; count < buttonCount; count++)
                {
                    Remove(popupButton[count]);
                    popupButton[count].Dispose();
                    popupButton[count] = null;
                }
                buttonCount = value;
                // Focus returns to the first button because the old index may be past the end of
                // the new set.
                focusedIndex = 0;

                // Buttons are rebuilt from the current attributes; a count of zero or below
                // creates none.
                CreateButton();
                UpdateButton();
            }
        }

        /// <summary>
        /// To set&get popup buttons&#39;s focus
        /// @since_TizenRT 6.
        /// </summary>
        public int FocusedButtonIndex
        {
            get
            {
                return focusedIndex;
            }

            set
            {
                // Valid range is 0 to buttonCount - 1; with no buttons every value is rejected and
                // focus stays unchanged.
                if (value >= buttonCount || value < 0)
                {
                    TNLog.E("index = " + value.ToString() + ". Wrong index value. It should be set between 0 and (ButtonCount -1).");
                    return;
                }

                // The old index is kept only so the focus-changed event can report where focus
                // came from.
                previousFocusedIndex = focusedIndex;
                focusedIndex = value;
                // When the popup has no focus, only the index is stored; OnFocusGained applies it
                // to a button later.
                if (IsFocused)
                {
                    FocusedControl = popupButton[focusedIndex];
                    // The focused button is raised so its focus image draws above the buttons next
                    // to it.
                    popupButton[focusedIndex].RaiseToTop();
                    FocusChangedCallback(previousFocusedIndex, focusedIndex);
                }
            }
        }

        /// <summary>
        /// To set the title text
        /// @since_TizenRT 6.
        /// </summary>
        public string TitleText
        {
            set
            {
                // TitleAttrs must be set, because this writes into it before updating the label.
                popupAttrs.TitleAttrs.Text = value;

                UpdateTitleText();
            }
        }

        /// <summary>
        /// To set the color of background image
        /// @since_TizenRT 6.
        /// </summary>
        public Color ColorPickColor
        {
            set
            {
                // Without a mask size in the attributes, the tint request is ignored.
                if (popupAttrs == null
                  || popupAttrs.ColorPickMaskImageAttrs == null
                  || popupAttrs.ColorPickMaskImageAttrs.Size == null
                  )
                {
                    return;
                }

                // A zero size or an empty image path means the style has no mask, so any earlier
                // tint is removed.
                if ((popupAttrs.ColorPickMaskImageAttrs.Size.EqualTo(new Size(0, 0, 0)))
                    || popupAttrs.ColorPickMaskImageAttrs.ResourceURL == "")
                {
                    // When this attribute does not exist in style
                    TVView.RemoveEffect(colorPickMask, colorBlendEffect);
                    return;
                }

                colorBlendEffect.SetColor(value);
                TVView.ApplyEffect(colorPickMask, colorBlendEffect);
            }
        }

        /// <summary>
        /// Set/ modify a certain button&#39;s text
        /// @since_TizenRT 6.
        /// </summary>
        public void SetButtonText(int index, string text)
        {
            if (index >= buttonCount || index < 0)
            {
                TNLog.E("index = " + index.ToString() + ". Wrong index value. It should be set between 0 and (ButtonCount -1).");
                return;
            }

            if (popupButton[index] != null)
            {
                if (popupAttrs.ButtonAttrs != null)
                {
                    // This writes into the shared button attributes, so it also changes the text
                    // used for buttons created later.
                    popupAttrs.ButtonAttrs.TextAttrs.Text = text;
                }
                popupButton[index].Text = text;
            }
        }

        /// <summary>
        /// Get a certain button&#39;s text
        /// @since_TizenRT 6.
        /// </summary>
        public string GetButtonText(int index)
        {
            if (index >= buttonCount || index < 0)
            {
                TNLog.E("index = " + index.ToString() + ". Wrong index value. It should be set between 0 and (ButtonCount -1).");
                return "";
            }

            if (popupButton[index] != null)
            {
                return popupButton[index].Text;
            }

            return "";
        }

        /// <summary>
        /// Enable a certain button&#39;s state<br />
        /// Button color depends on its states
        /// @since_TizenRT 6.
        /// </summary>
        public void EnableButton(int index, bool enbale)
        {
            if (index >= buttonCount || index < 0)
            {
                TNLog.E("index = " + index.ToString() + ". Wrong index value. It should be set between 0 and (ButtonCount -1).");
                return;
            }
            // No null check here, so the button at this index must already exist.
            popupButton[index].StateEnable = enbale;
        }

        /// <summary>
        /// Get enable state of a certain button<br />
        /// Button color depends on its states
        /// @since_TizenRT 6.
        /// </summary>
        public bool IsButtonEnabled(int index)
        {
            // An index outside the range gives true after logging the error.
            bool isButtonEnabled = true;
            if (index >= buttonCount || index < 0)
            {
                TNLog.E("index = " + index.ToString() + ". Wrong index value. It should be set between 0 and (ButtonCount -1).");
            }
            else
            {
                isButtonEnabled = popupButton[index].StateEnable;
            }
            return isButtonEnabled;
        }

        /// <summary>
        /// @brief To create popup with attribute
        /// @param[in] attribute your custom popup attribute. It is stored as Popup.Attributes
        /// @since_TizenRT 6.
        /// </summary>
        public Popup(Attributes attr) : base(attr)
        {
            UIDirectionChangedEvent += OnUIDirectionChagned;
            // The start direction is read from the system; later changes come through
            // OnUIDirectionChagned.
            rtlEnable = (SystemProperty.Instance.UIDirection as UIDirection? == UIDirection.Rtl) ? true : false;

            TNLog.D(" [------enter into Popup constructor with attribute parameter ------]");

            // With a null attribute, popupAttrs stays null and no child views are made, so most
            // members would fail on this instance.
            if (attr != null)
            {
                popupAttrs = attr;
                Initialize();
            }
            else
            {
                TNLog.D(" [------enter into Popup constructor with null attribute parameter ------]");
            }
        }

        /// <summary>
        /// @brief To create popup with style
        /// Property set it normally in custom style file<br />
        /// And create a popup with its style using this API<br />
        /// @param[in] style your custom popup attribute SetStyleName
        /// @since_TizenRT 6.
        /// </summary>
        public Popup(string style) : base(style)
        {
            UIDirectionChangedEvent += OnUIDirectionChagned;
            rtlEnable = (SystemProperty.Instance.UIDirection as UIDirection? == UIDirection.Rtl) ? true : false;

            var attrs = StyleSet.GetAttribute(style) as Popup.Attributes;

            if (attrs != null)
            {
                TNLog.D(" [------enter into Popup constructor with style parameter ------]");

                popupAttrs = attrs;
                Initialize();
            }
            else
            {
                // An unknown style gets empty attributes but no child views, so calls that touch
                // the title or mask would fail.
                popupAttrs = new Popup.Attributes();

                TNLog.D(" [------enter into Popup constructor with null style parameter ------]");
            }
        }

        /// <summary>
        /// @brief To set the on-focus state of the control<br />
        /// When this control get focus, play audio feedback sound for moving navigation with initial focused button<br />
        /// If you needed additional actions related with focus, please override this method<br />
        /// @since_TizenRT 6.
        /// </summary>
        public override void OnFocusGained()
        {
            AudioFeedback.Instance.Play(AudioFeedback.Pattern.MoveNavigation);

            // Focus moves to the stored button index, which lets a caller choose the first focused
            // button before the popup gains focus.
            if (buttonCount > 0)
            {
                FocusedControl = popupButton[focusedIndex];
                popupButton[focusedIndex].RaiseToTop();

                // A FromIndex of -1 tells handlers that focus came from outside the popup.
                FocusChangedCallback(-1, focusedIndex);
            }
        }

        /// <summary>
        /// @brief To set the on-focus lost state of the control<br />
        /// If you needed additional actions related with focus lost, please override this method<br />
        /// @since_TizenRT 6.
        /// </summary>
        public override void OnFocusLost()
        {
            FocusedControl = null;

            // A ToIndex of -1 tells handlers that focus left the popup.
            FocusChangedCallback(focusedIndex, -1);
        }

        /// <summary>
        /// Set voice texts of certain button.
        /// @since_TizenRT 6.
        /// </summary>
        public void SetButtonVoiceTexts(int index, string[] voiceCommands)
        {
            if (index >= buttonCount || index < 0)
            {
                TNLog.E("index = " + index.ToString() + ". Wrong index value. It should be set between 0 and (ButtonCount -1).");
                return;
            }

            if (popupButton[index] != null)
            {
                popupButton[index].VoiceTexts = voiceCommands;
            }
        }

        /// <summary>
        /// Set translated voice texts of certain button.
        /// @since_TizenRT 6.
        /// </summary>
        public void SetButtonTranslateTexts(int index, string[] translateIds)
        {
            if (index >= buttonCount || index < 0)
            {
                TNLog.E("index = " + index.ToString() + ". Wrong index value. It should be set between 0 and (ButtonCount -1).");
                return;
            }

            if (popupButton[index] != null)
            {
                popupButton[index].TranslatableVoiceTexts = translateIds;
            }
        }

        /// <summary>
        /// Override of OnKey method of child control
        /// @since_TizenRT 6.
        /// </summary>
        public override bool OnKey(Key e)
        {
            TNLog.D("[-----OnKeyPressed--------]");

            // Only key-down events are handled; key-up events pass on to the next handler.
            if (e.State != Key.StateType.Down)
                return false;

            if (e.KeyPressedName == "Right")
            {
                TNLog.D("[-------right--------before focusedIndex =" + focusedIndex.ToString() + "----]");
                // In a bottom row, Right moves focus forward for left-to-right layouts and
                // backward for right-to-left layouts, matching the mirrored button order.
                if (popupAttrs.ButtonStyle == ButtonPositionStyle.ButtonBottom)
                {
                    if (focusedIndex < buttonCount - 1 && rtlEnable == false)
                    {
                        FocusedButtonIndex += 1;
                        return true;
                    }
                    else if (focusedIndex > 0 && rtlEnable == true)
                    {
                        FocusedButtonIndex -= 1;
                        return true;
                    }
                }
            }
            else if (e.KeyPressedName == "Left")
            {
                TNLog.D("[-------Left--------before focusedIndex =" + focusedIndex.ToString() + "----]");
                // Left mirrors Right. At the row ends nothing is returned as handled, so the key
                // can leave the popup.
                if (popupAttrs.ButtonStyle == ButtonPositionStyle.ButtonBottom)
                {
                    if (focusedIndex > 0 && rtlEnable == false)
                    {
                        FocusedButtonIndex -= 1;
                        return true;
                    }
                    else if (focusedIndex < buttonCount - 1 && rtlEnable == true)
                    {
                        FocusedButtonIndex += 1;
                        return true;
                    }
                }
                else
                {
                    // In a right-side column, Left is not used for moving between buttons, so it
                    // is reported to the host instead.
                    if (clickCallbacks != null)
                    {
                        PopupEventArgs eventArgs = new PopupEventArgs()
                        {
                            ButtonIndex = focusedIndex,
                            PopupEventType = EventType.ButtonKeyLeft,
                            Key = e,
                        };
                        clickCallbacks(this, eventArgs);
                    }
                }
            }
            else if (e.KeyPressedName == "Up")
            {
                TNLog.D("[-------Up--------before focusedIndex =" + focusedIndex.ToString() + "----]");
                // Up moves within a right-side column. In a bottom row it is reported to the host
                // as ButtonKeyUp.
                if (popupAttrs.ButtonStyle == ButtonPositionStyle.ButtonRight)
                {
                    if (focusedIndex > 0)
                    {
                        FocusedButtonIndex -= 1;
                        return true;
                    }
                }
                else
                {
                    if (clickCallbacks != null)
                    {
                        PopupEventArgs eventArgs = new PopupEventArgs()
                        {
                            ButtonIndex = focusedIndex,
                            PopupEventType = EventType.ButtonKeyUp,
                            Key = e,
                        };
                        clickCallbacks(this, eventArgs);
                    }
                }
            }
            else if (e.KeyPressedName == "Down")
            {
                TNLog.D("[-------Down--------before focusedIndex =" + focusedIndex.ToString() + "----]");
                // Down only moves within a right-side column. Otherwise no event is raised and the
                // key is not handled.
                if (popupAttrs.ButtonStyle == ButtonPositionStyle.ButtonRight)
                {
                    if (focusedIndex < buttonCount - 1)
                    {
                        FocusedButtonIndex += 1;
                        return true;
                    }
                }
            }
            else if (e.KeyPressedName == "Return" ||
            e.LogicalKey == "KP_Enter")
            {
                if (FocusedControl != null)
                {
                   // Enter goes to the button only when that button actually holds focus, which
                   // keeps click handling and the index in step.
                   if(FocusedControl == popupButton[focusedIndex])
                   {
                    AudioFeedback.Instance.Play(AudioFeedback.Pattern.Select);

                    return FocusedControl.OnKey(e);
                    }
                }
            }

            return false;
        }

        protected override void OnUpdate(Control.Attributes attrs)
        {
            popupAttrs = attrs as Attributes;
            // With unusable attributes, empty defaults are stored and the view is not refreshed.
            if (popupAttrs == null)
            {
                popupAttrs = new Attributes
                {
                    BgImageAttrs = new ImageAttributes(),
                    TitleAttrs = new TextAttributes(),
                    ColorPickMaskImageAttrs = new ImageAttributes(),
                };
            }
            else
            {
                // Title text set at runtime is kept when a new style is applied; otherwise the
                // style's own text would replace it.
                if (titleText.Text != null)
                    popupAttrs.TitleAttrs.Text = titleText.Text;

                UpdateBackgroundImage();
                UpdateColorPickMask();
                UpdateTitleText();
                UpdateButton();
            }
        }

        protected override void Dispose(DisposeTypes type)
        {
            if (disposed)
                return;

            // Child views are released only on an explicit dispose; on the implicit path the base
            // class cleans up.
            if (type == DisposeTypes.Explicit)
            {
                if (bgImage != null)
                {
                    Remove(bgImage);
                    bgImage.Dispose();
                    bgImage = null;
                }
                if (colorPickMask != null)
                {
                    Remove(colorPickMask);
                    colorPickMask.Dispose();
                    colorPickMask = null;
                }
                if (titleText != null)
                {
                    Remove(titleText);
                    titleText.Dispose();
                    titleText = null;
                }

                // Unsubscribing stops direction changes from reaching a popup that has been
                // disposed.
                UIDirectionChangedEvent -= OnUIDirectionChagned;

                if (popupButton != null)
                {
                    foreach (Button button in popupButton)
                    {
                        if (button != null)
                        {
                            Remove(button);
                            button.Dispose();
                        }
                    }
                }
            }
            base.Dispose(type);
        }
    }
}
