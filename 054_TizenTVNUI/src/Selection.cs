using System;
using Tizen.NUI;
using Tizen.NUI.BaseComponents;

namespace Tizen.TV.NUI
{
    /// <summary>
    /// Abstract selection class
    /// </summary>
    public abstract class Selection : Control
    {
        /// <summary>
        /// Checker state enumeration.
        /// </summary>
        /// <since_tizen> 4 </since_tizen>
        public enum States
        {
            /// <summary>
            /// Normal state.
            /// </summary>
            /// <since_tizen> 4 </since_tizen>
            Normal,
            /// <summary>
            /// Focused state.
            /// </summary>
            /// <since_tizen> 4 </since_tizen>
            Focused,
            /// <summary>
            /// Disabled state.
            /// </summary>
            /// <since_tizen> 4 </since_tizen>
            Disabled,
            /// <summary>
            /// Disabled and focused state.
            /// </summary>
            /// <since_tizen> 4 </since_tizen>
            DisabledFocused,
            /// <summary>
            /// All states.
            /// </summary>
            /// <since_tizen> 4 </since_tizen>
            All,
        };

        /// <summary>
        /// Selection event enumeration
        /// </summary>
        /// <since_tizen> 4 </since_tizen>
        public enum SelectionEventType
        {
            /// <summary>
            /// Indicates that the event is caused by changing check state, value is 0.
            /// </summary>
            /// <since_tizen> 4 </since_tizen>
            CheckChanged = 0,
            /// <summary>
            /// Indicates that the event is caused by changing state, value is 1.
            /// </summary>
            /// <since_tizen> 4 </since_tizen>
            StateChanged = 1,
        }

        /// <summary>
        /// State change event argument class
        /// </summary>
        /// <since_tizen> 4 </since_tizen>
        public class StateChangeEventArgs: EventArgs
        {
            /// <summary>
            /// A member indicates the event type of this state change event
            /// </summary>
            /// <since_tizen> 4 </since_tizen>
            public SelectionEventType EventType;
            /// <summary>
            /// A member indicates the ID object of the state change event
            /// </summary>
            /// <since_tizen> 4 </since_tizen>
            public int Id;
            /// <summary>
            /// A member indicates the check value chagned
            /// </summary>
            /// <since_tizen> 4 </since_tizen>
            public bool CheckState;
            /// <summary>
            /// A member indicates the changed current state value
            /// </summary>
            /// <since_tizen> 4 </since_tizen>
            public States CurrentState;

            /// <summary>
            /// Constructor.
            /// </summary>
            /// <since_tizen> 4 </since_tizen>
            public StateChangeEventArgs(Selection checkControl)
            {
                this.Id = checkControl.Id;
                this.CheckState = checkControl.CheckState;
                this.CurrentState = checkControl.CurrentState;
            }
        };

        /// <summary>
        /// Attributes for Selection
        /// </summary>
        /// <since_tizen> 4 </since_tizen>
        public class Attributes : Control.Attributes
        {
            /// <summary>
            /// A member indicates the background color attribute
            /// </summary>
            /// <since_tizen> 4 </since_tizen>
            public Tizen.NUI.Color BackgroundColor;
            /// <summary>
            /// A member indicates the box size attribute
            /// </summary>
            /// <since_tizen> 4 </since_tizen>
            public Tizen.NUI.Size BoxSize;
            /// <summary>
            /// A member indicates the focus out animation duration attribute
            /// </summary>
            /// <since_tizen> 4 </since_tizen>
            public int FocusOutOpacityDuration;
            /// <summary>
            /// A member indicates the click scale animation down duration attribute
            /// </summary>
            /// <since_tizen> 4 </since_tizen>
            public int ClickScaleDownDuration;
            /// <summary>
            /// A member indicates the click scale animation up duration attribute
            /// </summary>
            /// <since_tizen> 4 </since_tizen>
            public int ClickScaleUpDuration;
            /// <summary>
            /// A member indicates the text attribute
            /// </summary>
            /// <since_tizen> 4 </since_tizen>
            public TextAttributes[] TextAttributes = null;
            /// <summary>
            /// A member indicates whether the text is multiline
            /// </summary>
            /// <since_tizen> 4 </since_tizen>
            public bool EnableMultilineTextState = false;
            /// <summary>
            /// A member indicates the position of check button
            /// </summary>
            /// <since_tizen> 4 </since_tizen>
            public Tizen.NUI.Position TextPosition = null;

            /// <summary>
            /// A member indicates the check button image attribute
            /// </summary>
            /// <since_tizen> 4 </since_tizen>
            public ImageAttributes CheckImageAttributes = null;
            /// <summary>
            /// A member indicates the uncheck button image attribute
            /// </summary>
            /// <since_tizen> 4 </since_tizen>
            public ImageAttributes UnCheckImageAttributes = null;

            /// <summary>
            /// A member indicates the disabled checked image attribute
            /// </summary>
            /// <since_tizen> 4 </since_tizen>
            public ImageAttributes DisabledCheckImageAttributes = null;

            /// <summary>
            /// A member indicates the uncheck image attribute
            /// </summary>
            /// <since_tizen> 4 </since_tizen>
            public ImageAttributes DisabledUnCheckImageAttributes = null;

            /// <summary>
            /// A member indicates the background image attributes
            /// </summary>
            /// <since_tizen> 4 </since_tizen>
            public ImageAttributes[] BackgroundImageAttributes = null;

            /// <summary>
            /// A member indicates the background image scale size attribute
            /// </summary>
            /// <since_tizen> 4 </since_tizen>
            public float[][] BackgroundImageSpritSize = null;

            /// <summary>
            /// A member indicates the check in image arrary
            /// </summary>
            /// <since_tizen> 4 </since_tizen>
            public string[] CheckInImageArray = null;

            /// <summary>
            /// A member indicates the check out image array
            /// </summary>
            /// <since_tizen> 4 </since_tizen>
            public string[] CheckOutImageArray = null;

            /// <summary>
            /// A member indicates the padding in the box
            /// </summary>
            /// <since_tizen> 4 </since_tizen>
            public float[] Padding = new float[4];

            /// <summary>
            /// A member indicates the spacing between text and image
            /// </summary>
            /// <since_tizen> 4 </since_tizen>
            public float Spacing = 0f;

            /// <summary>
            /// A member indicates the size after scale
            /// </summary>
            /// <since_tizen> 4 </since_tizen>
            public Tizen.NUI.Size ScaleFactor = null;
            /// <summary>
            /// A member indicates the animation attribute of the scale animation when focus in
            /// </summary>
            /// <since_tizen> 4 </since_tizen>
            public AnimationAttributes FocusInScaleAnimationAttributes = null;
            /// <summary>
            /// A member indicates the animation attribute of the Opacity animation when focus in
            /// </summary>
            /// <since_tizen> 4 </since_tizen>
            public AnimationAttributes FocusInOpacityAnimationAttributes = null;
            /// <summary>
            /// A member indicates the animation attribute of the scale animation when focus out
            /// </summary>
            /// <since_tizen> 4 </since_tizen>
            public AnimationAttributes FocusOutScaleAnimationAttributes = null;
            /// <summary>
            /// A member indicates the animation attribute of the Opacity animation when focus out
            /// </summary>
            /// <since_tizen> 4 </since_tizen>
            public AnimationAttributes FocusOutOpacityAnimationAttributes = null;
            /// <summary>
            /// A member indicates the animation attribute of the animation when click
            /// </summary>
            /// <since_tizen> 4 </since_tizen>
            public AnimationAttributes ClickAnimationAttributes = null;

            /// <summary>
            /// Constructor.
            /// </summary>
            /// <since_tizen> 4 </since_tizen>
            protected Attributes() : base()
            {
            }

            /// <summary>
            /// Constructor.
            /// </summary>
            /// <since_tizen> 4 </since_tizen>
            protected Attributes(Attributes attrs) : base(attrs)
            {
            }
        }

        private Tizen.NUI.Size boxSize = null;
        private Tizen.NUI.Color bgColor = null;

        private int id = 0;

        private States currentState = States.Normal;
        private bool isFocused = false;
        private bool isChecked = false;
        // Save oldCheckState for generate a event when check changed
        private bool oldCheckState = false;

        private bool isEnable = true;
        private bool oldStateEnable = true;

        private StateChangeEventArgs eventArgs;

        /// <summary>
        /// One slot per drawable state, Normal through DisabledFocused.
        /// </summary>
        private TextAttributes[] textAttr = new TextAttributes[4] {null, null, null, null};

        private ImageAttributes checkImgAttr = new ImageAttributes();
        private ImageAttributes unCheckImgAttr = new ImageAttributes();
        private ImageAttributes disabledCheckImgAttr = new ImageAttributes();
        private ImageAttributes disabledUnCheckImgAttr = new ImageAttributes();

        private ImageAttributes[] bgImgAttr = null;
        private float[][] bgImgSpritSize = null;

        private string[] checkInAniImgsUrl = null;
        private string[] checkOutAniImgsUrl = null;

        private float[] padding = new float[4];
        private float spacing = 0;

        private bool enableMultiline = false;

        private ImageView bgImg = null;
        private TextLabel selectionText = null;
        private ImageView selectionImg = null;
        private ImageView frameImg = null;

        private TapGestureDetector tapGestrueDector;

        private EventHandler<StateChangeEventArgs> stateChangeHandlers = null;

        ///<since_tizen> 4 </since_tizen>
        protected SelectionGroup itemGroup = null;

        private FrameAnimation frameAni = null;

        private AnimationPlayer focusInAniPlayer = null;
        private AnimationPlayer focusOutAniPlayer = null;
        private AnimationPlayer pressFeedbackAniPlayer = null;

        private Tizen.NUI.Size scaleFactor = null;

        private UIDirection uiDirection = UIDirection.LTR;

        /// <summary>
        /// Constructor.
        /// </summary>
        /// <since_tizen> 4 </since_tizen>
        protected Selection() : base()
        {
            // Without attributes no background image is created, and the control is not made
            // focusable here.
            TNLog.I("Selection create with null");
            Initialize();
        }

        /// <summary>
        /// Constructor.
        /// </summary>
        /// <since_tizen> 4 </since_tizen>
        protected Selection(Attributes attrs = null, string name = null) : base(attrs, name)
        {
            TNLog.I("Selection create with attributes");
            // Attributes must be read before Initialize, which creates the background image and
            // applies the box size and color only when they are already set.
            InitialAttributes(attrs);
            Initialize();

        }

        /// <summary>
        /// Constructor.
        /// </summary>
        /// <since_tizen> 4 </since_tizen>
        protected Selection(string style, string name = null) : base(style, name)
        {
            TNLog.I("Selection create with sytle " + style);
            InitialAttributes(StyleSet.GetAttribute(style) as Attributes);
            Initialize();
        }

        /// <summary>
        /// Set size.
        /// </summary>
        /// <since_tizen> 4 </since_tizen>
        public new Tizen.NUI.Size Size
        {
            get
            {
                return base.Size;
            }

            set
            {
                // A null size is ignored. Layout reruns only when the size really changes.
                if (value == null)
                {
                    TNLog.I("Error! Size is null");
                    return;
                }
                if (base.Size.NotEqualTo(value))
                {
                    base.Size = value;
                    TNLog.I("size is changed");
                    this.UpdateState(currentState, false, true);
                }
            }
        }

        /// <summary>
        /// Id of the CheckButton.
        /// </summary>
        /// <since_tizen> 4 </since_tizen>
        public int Id
        {
            get
            {
                return id;
            }

            set
            {
                id = value;
            }
        }

        /// <summary>
        /// index value of the CheckButton.
        /// </summary>
        /// <since_tizen> 4 </since_tizen>
        public int Index
        {
            get
            {
                if (this.itemGroup != null)
                {
                    return this.itemGroup.GetIndex(this);
                }
                else
                {
                    // -1 when the control is not in a group.
                    return -1;
                }
            }
        }

        /// <summary>
        /// Check flag. true if button is selected.
        /// </summary>
        /// <since_tizen> 4 </since_tizen>
        public bool CheckState
        {
            get
            {
                return isChecked;
            }
            set
            {
                // Ignored while disabled. oldCheckState is captured first so UpdateState sees the
                // transition. Setting the same value again sends no event.
                if (isEnable)
                {
                    oldCheckState = isChecked;
                    isChecked = value;
                    UpdateState(currentState, false, true);
                }
            }
        }

        /// <summary>
        /// Enabled or Disabled
        /// </summary>
        /// <since_tizen> 4 </since_tizen>
        public bool StateEnable
        {
            get
            {
                return isEnable;
            }
            set
            {
                // oldStateEnable is captured so UpdateCheck switches between enabled and disabled
                // images.
                oldStateEnable = isEnable;
                isEnable = value;
                if (!isEnable)
                {
                    if (!isFocused)
                    {
                        UpdateState(States.Disabled, false, true);
                    }
                    else
                    {
                        UpdateState(States.DisabledFocused, false, true);
                    }
                }
                else
                {
                    if (!isFocused)
                    {
                        UpdateState(States.Normal, false, true);
                    }
                    else
                    {
                        UpdateState(States.Focused, false, true);
                    }
                }
            }
        }

        /// <summary>
        /// A property indicating the state of the control
        /// </summary>
        /// <since_tizen> 4 </since_tizen>
        public States CurrentState
        {
            get
            {
                return currentState;
            }
            set
            {
                // This only writes the field. Nothing is redrawn and no event is sent, but the
                // next UpdateState compares against this value.
                currentState = value;
            }
        }

        /// <summary>
        /// Text to show.
        /// </summary>
        public string Text
        {
            get
            {
                if (selectionText != null)
                {
                    return selectionText.Text;
                }
                else
                {
                    TNLog.W("Fail to get text.");
                    return null;
                }
            }
            set
            {
                if (selectionText != null)
                {
                    selectionText.Text = value;
                    // Restyles with the current state's text attributes and makes the new text the
                    // only voice text.
                    UpdateText(selectionText, textAttr[(int)currentState]);
                    UpdateTextPosSize();
                    this.VoiceTexts = new string[]{value};
                }
                else
                {
                    TNLog.W("Text label is not initialized");
                    return;
                }
            }
        }

        /// <summary>
        /// Multilingual text to show in this control
        /// Which is get from xml resource
        /// </summary>
        public string TranslatableText
        {
            get
            {
                if(selectionText == null)
                {
                    // An empty string is returned when there is no label.
                    return string.Empty;
                }

                return selectionText.TranslatableText;
            }
            set
            {
                if(selectionText == null)
                {
                    return;
                }
                selectionText.TranslatableText = value;
            }
        }

        /// <summary>
        /// State change event
        /// When state is changed, the event will be send.\n
        /// </summary>
        /// <since_tizen> 4 </since_tizen>
        public event EventHandler<StateChangeEventArgs> StateChangeEvent
        {
            add
            {
                stateChangeHandlers += value;
            }
            remove
            {
                stateChangeHandlers -= value;
            }
        }

        /// <summary>
        /// Update control's state.
        /// Generate a state changed event when state is real changed.
        /// </summary>
        private void UpdateState(States toState, bool forceUpdate = false, bool isBgUpdate = true)
        {
            TNLog.I("Change to " + toState.ToString());

            States oldState = this.currentState;
            // currentState is written before the guards below. A request that returns early still
            // leaves the field at toState, and the next call compares against that value.
            this.currentState = toState;

            switch(toState)
            {
                case States.All :
                    return;

                case States.Disabled :
                case States.DisabledFocused :
                    // Disabled looks are drawn only once isEnable is already false, so StateEnable
                    // must set the flag before calling UpdateState.
                    if (isEnable) return;
                    break;
            }

            // While disabled, only Disabled and DisabledFocused are drawn. Normal or Focused
            // requests stop here, with oldCheckState and oldStateEnable left as they were, so the
            // pending change is picked up by the next call that draws.
            if (isEnable == false && toState != States.DisabledFocused && toState != States.Disabled) return;

            // Update background image according to stateIndex
            if(isBgUpdate)
            {
                this.UpdateBGImg(toState);
            }

            // Update texts
            TextAttributes textA = textAttr[(int)toState];
            // textAttr is indexed by state, so any TextAttributes array from the attributes needs
            // an entry for each of the four drawable states (indices 0 to 3). States.All has no
            // slot and has already returned above.
            this.UpdateText(this.selectionText, textA);

            // Check
            this.UpdateCheck(forceUpdate);

            // Update text label size and position linkage to background image.
            this.UpdateTextPosSize(isBgUpdate);
            // With isBgUpdate false, neither layout step touches the background, so the background
            // keeps its current look and geometry.
            this.UpdateImgPosSize(isBgUpdate);

            //Send a state changed event.
            if (stateChangeHandlers != null)
            {
                TNLog.I("Send stateChange event");
                // The arguments copy Id, CheckState and CurrentState at this moment. EventType is
                // filled in afterwards.
                eventArgs = new StateChangeEventArgs(this);
                //Ensure generate only one event when click.
                if (oldCheckState != this.isChecked)
                {
                    // CheckChanged takes priority over StateChanged, so one call sends at most one
                    // event, even when both the check and the state changed.
                    eventArgs.EventType = SelectionEventType.CheckChanged;
                    stateChangeHandlers(this, eventArgs);
                }
                else if (oldState != this.currentState)
                {
                    eventArgs.EventType = SelectionEventType.StateChanged;
                    stateChangeHandlers(this, eventArgs);
                }
            }

            // This reset must stay after UpdateCheck and the event. Both compare oldCheckState
            // with isChecked, and leaving it stale would replay the check animation and the event
            // on the next update. It also runs when no handler is attached.
            oldCheckState = this.isChecked;
            oldStateEnable = this.isEnable;
        }

        // Play a check motion.
        private void PlayCheckAni(string[] imgArray)
        {
            // Raised above selectionImg so the frames draw over it. Stopping with Cancel before
            // swapping the array keeps a running sequence from continuing with the new frames.
            frameImg.RaiseToTop();
            frameAni.Stop(Tizen.NUI.Animation.EndActions.Cancel);
            frameAni.ImageArray = imgArray;
            frameImg.Show();
            frameAni.Play();
        }

        // Show check in image with animation
        private void ShowCheckInImg(ImageAttributes imgAttr)
        {
            // Size is taken only together with a non-null URL.
            if (imgAttr.ResourceURL != null)
            {
                selectionImg.Size = imgAttr.Size;
                selectionImg.ResourceUrl = imgAttr.ResourceURL;
                selectionImg.Show();
            }
        }

        /// <summary>
        /// Update the position and size of the background image after sprit scaled
        /// Update size of the control.
        /// The size of control should bigger than the size before sprit scale for self's animation.
        /// </summary>
        private void UpdateBgPosSize()
        {
            if (bgImg != null)
            {
                float bgPosX = 0;
                float bgPosY = 0;
                // Every cell size before sprit scale.
                float bgCellSizeW = this.SizeWidth;
                float bgCellSizeH = this.SizeHeight;

                if (this.enableMultiline && selectionText != null)
                {
                    // In multiline mode the background follows the wrapped text height. Example:
                    // text 60 high with top and bottom padding 10 gives 80.
                    bgCellSizeH = selectionText.GetHeightForWidth(selectionText.SizeWidth) + padding[2] + padding[3];
                }

                // Caculate the position and size of the background image after sprit scale.
                if (bgImgSpritSize != null && bgImgSpritSize[(int)currentState] != null)
                {
                    // Sprite sizes are, by index, left, right, top and bottom extensions past the
                    // cell. Example: a 400x80 cell with {10, 10, 5, 5} gives the background at
                    // (-10, -5), size 420x90.
                    bgPosX -= bgImgSpritSize[(int)currentState][0];
                    bgPosY -= bgImgSpritSize[(int)currentState][2];
                    bgCellSizeW += bgImgSpritSize[(int)currentState][0] + bgImgSpritSize[(int)currentState][1];
                    bgCellSizeH += bgImgSpritSize[(int)currentState][2] + bgImgSpritSize[(int)currentState][3];

                }
                //Move the position of bg image to position of text label for showing background image at bottom of text
                bgImg.Position = new Position(bgPosX, bgPosY);
                bgImg.Size = new Size(bgCellSizeW, bgCellSizeH);
            }
        }

        // Update the position and size of the text label.
        private void UpdateTextPosSize(bool isUpdateBg = true)
        {
            if (selectionText != null)
            {
                //Set text size with padding left, padding left must greater than zero for text show ellipsis(...)
                float textPosX = padding[0] + selectionImg.SizeWidth + spacing;
                float textPosY = 0;
                // Padding is by index left, right, top, bottom. Example: width 400, padding 20 and
                // 20, image 40, spacing 10 gives text x 70 and width 310. In RTL the x is 400 - 70
                // - 310 = 20.
                float textWidth = this.SizeWidth - textPosX - padding[1];
                float textHeight = selectionText.GetHeightForWidth(textWidth);

                selectionText.Size = new Size(textWidth, textHeight);
                if (this.enableMultiline == true)
                {
                    textPosY = padding[2];
                    if (isUpdateBg)
                    {
                        this.UpdateBgPosSize();
                    }
                }
                else
                {
                    // Single-line text is centred vertically. Example: height 80, text 30 gives y
                    // 25.
                    textPosY = (this.SizeHeight - textHeight) / 2.0f;
                }
                selectionText.Position = (uiDirection == UIDirection.LTR) ?
                    new Position(textPosX, textPosY, 0f) : new Position(this.SizeWidth - textPosX - selectionText.SizeWidth, textPosY, 0f);
                // Runs after the label has its new size, so the overflow test uses the current
                // width.
                EnableSelectTextScroll();
            }
        }

        // Update the position and size of the image
        private void UpdateImgPosSize(bool isUpdateBg = true)
        {
            if (isUpdateBg)
            {
                this.UpdateBgPosSize();
            }

            if (selectionImg != null)
            {
                float imgPosX = padding[0];
                float imgPosY = 0;
                if (this.enableMultiline == true)
                {
                    imgPosY = padding[2];
                }
                else
                {
                    imgPosY = (this.SizeHeight - selectionImg.SizeHeight) / 2.0f;
                }

                // RTL mirrors the image to the right edge. Example: width 400, padding 20, image
                // 40 gives x 340.
                selectionImg.Position = (uiDirection == UIDirection.LTR) ?
                    new Position(imgPosX, imgPosY, 0f) : new Position(this.SizeWidth - imgPosX - selectionImg.SizeWidth, imgPosY, 0f);
            }
            if (frameImg != null)
            {
                float frameImgPosX = padding[0];
                float imgHeight = 0;
                if (selectionImg != null)
                {
                    imgHeight = selectionImg.SizeHeight;
                }
                float frameImgPosY = (this.SizeHeight - imgHeight) / 2.0f;
                if (this.enableMultiline == true)
                {
                    frameImgPosY = padding[2];
                }
                // frameImg shares the check image's slot and uses selectionImg's width and height,
                // not its own.
                frameImg.Position = (uiDirection == UIDirection.LTR) ?
                    new Position(frameImgPosX, frameImgPosY, 0f) : new Position(this.SizeWidth - frameImgPosX - (selectionImg != null ? selectionImg.SizeWidth : 0), frameImgPosY, 0f);
            }
        }

        /// <summary>
        /// Update texts.\n
        /// Vefify text label is created\n
        /// Set attributes to the text label from TextAttributes
        /// </summary>
        private void UpdateText(TextLabel textLabel, TextAttributes attr)
        {
            if (attr == null)
            {
                TNLog.I("TextAttributes is null");
                return;
            }
            if (textLabel == null)
            {
                TNLog.I("TextLabel is null");
                return;
            }

            Control.ApplyAttributes(textLabel, attr);

            if(currentState == States.Disabled || currentState == States.DisabledFocused)
            {
                // Disabled looks dim the label to 40% opacity. Every other state restores it
                // fully.
                textLabel.Opacity = Constants.OPACITY_DIM;
            }
            else
            {
                textLabel.Opacity = Constants.OPACITY_ORIGINAL;
            }

            // Alignment is set after ApplyAttributes, so an attribute set cannot override it.
            this.selectionText.HorizontalAlignment = HorizontalAlignment.Begin;
        }

        private void EnableSelectTextScroll()
        {
            if(enableMultiline == false)
            {
                // Auto scroll runs only for single-line text in Focused state that overflows its
                // width, and only if the focused text attribute asks for it. In any other case it
                // is switched off, so leaving focus stops scrolling. Short-circuit order keeps the
                // attribute lookup to the Focused entry.
                if(currentState == States.Focused
                    && this.selectionText.NaturalSize2D.Width > this.selectionText.Size2D.Width
                    && textAttr[(int)currentState] != null
                    && textAttr[(int)currentState].EnableAutoScroll != null)
                {
                    this.selectionText.EnableAutoScroll = (bool)(textAttr[(int)currentState].EnableAutoScroll);
                }
                else
                {
                    this.selectionText.EnableAutoScroll = false;
                }
            }
        }

        // Update background imgages.
        private void UpdateBGImg(States toState)
        {
            if(bgImgAttr == null)
            {
                TNLog.I("Background image attribute is null");
                return;
            }
            ImageAttributes imageAttr = bgImgAttr[(int)toState];
            if(imageAttr == null)
            {
                TNLog.I("Target state background image attribute is null");
                return;
            }
            if(bgImg == null)
            {
                TNLog.I("Background image is null");
                return;
            }
            if (imageAttr.ResourceURL != null)
            {
                bgImg.ResourceUrl = imageAttr.ResourceURL;
            }
            if (imageAttr.Border != null)
            {
                bgImg.Border = imageAttr.Border;
            }
        }

        // Update selection image.
        private void UpdateSelectionImg(ImageAttributes attr)
        {
            if (attr == null)
            {
                TNLog.I("Selection image attribute is null");
                return;
            }
            if (selectionImg == null)
            {
                TNLog.W("Selection image is null");
                return;
            }

            // Size and URL are each applied only when non-null. A null member keeps the previous
            // value.
            if (attr.Size != null)
            {
                selectionImg.Size = attr.Size;
            }
            if (attr.ResourceURL != null)
            {
                selectionImg.ResourceUrl = attr.ResourceURL;
            }
            // Hiding frameImg lets the static image replace any check animation still on screen.
            if (frameImg != null)
            {
                frameImg.Hide();
            }
            selectionImg.Show();
            selectionImg.RaiseToTop();
        }

        private void UpdateCheck(bool forceUpdate = false)
        {
            // A check change shows the frame animation when an image array is configured,
            // otherwise the static image. When the block below also runs, its UpdateSelectionImg
            // hides frameImg, so the static image replaces any animation started here.
            if (oldCheckState != isChecked)
            {
                TNLog.I("update check state = " + isChecked.ToString());
                if (isChecked)
                {
                    if (checkInAniImgsUrl != null)
                    {
                        selectionImg.Hide();
                        PlayCheckAni(checkInAniImgsUrl);
                    }
                    else
                    {
                        UpdateSelectionImg(checkImgAttr);
                    }
                }
                else
                {
                    if (checkOutAniImgsUrl != null)
                    {
                        selectionImg.Hide();
                        PlayCheckAni(checkOutAniImgsUrl);
                    }
                    else
                    {
                        UpdateSelectionImg(unCheckImgAttr);
                    }
                }
            }

            // Runs on an enable change or a forced refresh and picks one of the four static images
            // from both the check flag and the enable flag.
            if (oldStateEnable != isEnable || forceUpdate)
            {
                TNLog.I("update enable state = " + isEnable.ToString());
                if (isChecked)
                {
                    if (isEnable)
                    {
                        UpdateSelectionImg(checkImgAttr);
                    }
                    else
                    {
                        UpdateSelectionImg(disabledCheckImgAttr);
                    }
                }
                else
                {
                    if (isEnable)
                    {
                        UpdateSelectionImg(unCheckImgAttr);
                    }
                    else
                    {
                        UpdateSelectionImg(disabledUnCheckImgAttr);
                    }
                }
            }
        }

        protected void PlayClickMotion()
        {
            TNLog.D("Enter");
            if (bgImg == null) return;
            // A press restarts the feedback animation from the start. Nothing plays when there is
            // no background image.
            StopAnimationPlayer(pressFeedbackAniPlayer);
            if (this.pressFeedbackAniPlayer == null)
            {
                pressFeedbackAniPlayer = new AnimationPlayer(this, TVMotionType.PressFeedback, AnimatorType.NUIAnimator);
            }
            pressFeedbackAniPlayer.Play();
        }

        /// <summary>
        /// The Dispose.
        /// </summary>
        protected override void Dispose(DisposeTypes type)
        {
            if (disposed)
            {
                return;
            }

            // Only an explicit dispose stops and releases the players and detaches the handlers.
            // Each player is stopped with Cancel before Clear and Dispose.
            if (type == DisposeTypes.Explicit)
            {
                frameAni?.Stop(Tizen.NUI.Animation.EndActions.Cancel);
                frameAni = null;
                if (focusOutAniPlayer != null)
                {
                    focusOutAniPlayer.Stop(AnimationPlayer.EndActions.Cancel);
                    focusOutAniPlayer.Clear();
                    focusOutAniPlayer.Dispose();
                    focusOutAniPlayer = null;
                }
                if (focusInAniPlayer != null)
                {
                    focusInAniPlayer.Stop(AnimationPlayer.EndActions.Cancel);
                    focusInAniPlayer.Clear();
                    focusInAniPlayer.Dispose();
                    focusInAniPlayer = null;
                }
                if (pressFeedbackAniPlayer != null)
                {
                    pressFeedbackAniPlayer.Stop(AnimationPlayer.EndActions.Cancel);
                    pressFeedbackAniPlayer.Clear();
                    pressFeedbackAniPlayer.Dispose();
                    pressFeedbackAniPlayer = null;
                }
                this.UIDirectionChangedEvent -= OnUIDirectionChangedEvent;
                // tapGestrueDector is always created in Initialize, so it is not null-checked
                // here.
                tapGestrueDector.Detected -= OnTapGestrueDetected;
                tapGestrueDector.Dispose();
                tapGestrueDector = null;
            }

            // Call Dispose of base class
            base.Dispose(type);
        }

        /// <summary>
        /// Update attribute.
        /// Override to update self's attribute.
        /// </summary>
        /// <since_tizen> 4 </since_tizen>
        protected override void OnUpdate(Control.Attributes attrs)
        {
            if (this.attrs == null)
            {
                TNLog.I("Set new attributes");
                this.attrs = attrs;
                InitialAttributes(attrs as Attributes);
                // forceUpdate makes UpdateCheck reload the static check image from the new
                // attributes.
                this.UpdateState(currentState, true, true);
            }
            else
            {
                Attributes lastAttrs = this.attrs as Attributes;
                Attributes newAttrs = attrs as Attributes;
                // Later attributes apply only when they are Selection attributes and a different
                // object. Passing the same instance again after mutating it does nothing.
                if (newAttrs != null && lastAttrs != newAttrs)
                {
                    TNLog.I("Change attributes");
                    this.attrs = attrs;
                    InitialAttributes(newAttrs);
                    this.UpdateState(currentState, true, true);
                }
            }
        }

        /// <summary>
        /// The OnSelected.
        /// </summary>
        /// <since_tizen> 4 </since_tizen>
        protected virtual void OnSelected()
        {
        }

        private void StopAnimationPlayer(AnimationPlayer player)
        {
            if (player != null && player.State == AnimationPlayer.States.Playing)
            {
                player.Stop(AnimationPlayer.EndActions.Cancel);
            }
        }

        /// <summary>
        /// The PlayFocusInMotion.
        /// Play opacity animation to visible background image
        /// </summary>
        private void PlayFocusInMotion()
        {
            TNLog.I("Enter");
            if (bgImg == null)
            {
                TNLog.I("Background image is null");
                return;
            }
            // The opposite player is stopped so two opacity animations never run on bgImg at once.
            // The player and its AnimateTo are set up once and reused.
            StopAnimationPlayer(focusOutAniPlayer);

            if (this.focusInAniPlayer == null)
            {
                this.focusInAniPlayer = new AnimationPlayer(this, TVMotionType.FocusIn, AnimatorType.NUIAnimator);
                this.focusInAniPlayer.AnimateTo(bgImg, "Opacity", Constants.OPACITY_ORIGINAL, 0, Constants.DURATION_APPEAR_OPACITY, AnimationCurve.Basic);
            }
            focusInAniPlayer.Play();
        }

        /// <summary>
        /// The PlayFocusOutMotion.
        /// Play opacity animation to hide background image
        /// </summary>
        private void PlayFocusOutMotion()
        {
            TNLog.I("Enter");
            if (bgImg == null)
            {
                return;
            }
            // Stops the fade-in before fading out, for the same reason as above.
            StopAnimationPlayer(this.focusInAniPlayer);

            if (this.focusOutAniPlayer == null)
            {
                this.focusOutAniPlayer = new AnimationPlayer(this, TVMotionType.FocusOut, AnimatorType.NUIAnimator);
                this.focusOutAniPlayer.AnimateTo(bgImg, "Opacity", Constants.OPACITY_HIDE, 0, Constants.DURATION_APPEAR_OPACITY, AnimationCurve.Basic);
            }
            focusOutAniPlayer.Play();
        }

        // When focus is lost, hide and reset background image status. Because focus scale animation has finished.
        private void OnFocusOutFinished(object sender, EventArgs e)
        {
            this.UpdateBGImg(currentState);
            this.UpdateBgPosSize();
        }

        private void OnFocusGained(object sender, EventArgs e)
        {
            TNLog.I("Enter");
            AudioFeedback.Instance.Play(AudioFeedback.Pattern.MoveNavigation);
            // Syncing oldCheckState means a focus change reports only StateChanged, never
            // CheckChanged.
            oldCheckState = this.CheckState;
            isFocused = true;
            States nextState;
            if (isEnable == false)
            {
                nextState = States.DisabledFocused;
            }
            else
            {
                nextState = States.Focused;
            }
            this.UpdateState(nextState, false, true);
            if (bgImg != null)
            {
                // The background starts transparent and fades in through the focus-in player.
                this.bgImg.Opacity = 0.0f;
                PlayFocusInMotion();
            }
        }

        private void OnFocusLost(object sender, EventArgs e)
        {
            TNLog.I("Enter");
            oldCheckState = this.CheckState;
            isFocused = false;
            States nextState;
            if (isEnable == false)
            {
                nextState = States.Disabled;
            }
            else
            {
                nextState = States.Normal;
            }

            // With a background image, its look and layout are left untouched so the focused
            // background fades out as it was.
            if(bgImg != null)
            {
                this.UpdateState(nextState, false, false);
            }
            else
            {
                this.UpdateState(nextState, false, true);
            }

            if (bgImg != null)
            {
                PlayFocusOutMotion();
            }
        }

        // Handle the Return key to select the control.
        private bool OnKeyEvent(object o, View.KeyEventArgs e)
        {
            switch (e.Key.State)
            {
                case Key.StateType.Down:
                    // Only the Down event of Return is handled. The select sound plays even when
                    // disabled, but OnSelected runs only when enabled.
                    if (e.Key.KeyPressedName == "Return")
                    {
                        TNLog.I("Return key pressed");
                        AudioFeedback.Instance.Play(AudioFeedback.Pattern.Select);
                        if (isEnable)
                        {
                            OnSelected();
                        }
                    }
                    break;
                default:
                    break;
            }
            // Always false, so the key event is never consumed here.
            return false;
        }

        private void InitialAttributes(Attributes attr)
        {
            if (attr == null)
            {
                TNLog.E("attr is null");
                return;
            }
            else
            {
                // BoxSize, BackgroundColor and ScaleFactor are kept by reference, not cloned.
                if (attr.BoxSize != null)
                {
                    boxSize = attr.BoxSize;
                }

                if (attr.BackgroundColor != null)
                {
                    bgColor = attr.BackgroundColor;
                }

                if (attr.TextAttributes != null)
                {
                    // Array.Clone is shallow. Later changes to the attribute's array do not reach
                    // this control, but the element objects, and the inner float arrays of the
                    // sprite sizes, stay shared.
                    this.textAttr = (TextAttributes[])attr.TextAttributes.Clone();
                }

                // Unlike the members above, multiline and spacing are always overwritten. A null
                // member keeps whatever value a previous attribute set gave.
                enableMultiline = attr.EnableMultilineTextState;

                if (attr.CheckImageAttributes != null)
                {
                    this.checkImgAttr = (ImageAttributes)attr.CheckImageAttributes.Clone();
                }

                if (attr.UnCheckImageAttributes != null)
                {
                    this.unCheckImgAttr = (ImageAttributes)attr.UnCheckImageAttributes.Clone();
                }

                if (attr.DisabledCheckImageAttributes != null)
                {
                    this.disabledCheckImgAttr = (ImageAttributes)attr.DisabledCheckImageAttributes.Clone();
                }

                if (attr.DisabledUnCheckImageAttributes != null)
                {
                    this.disabledUnCheckImgAttr = (ImageAttributes)attr.DisabledUnCheckImageAttributes.Clone();
                }

                if (attr.BackgroundImageAttributes != null)
                {
                    this.bgImgAttr = (ImageAttributes[])attr.BackgroundImageAttributes.Clone();
                }

                if (attr.BackgroundImageSpritSize != null)
                {
                    this.bgImgSpritSize = (float[][])attr.BackgroundImageSpritSize.Clone();
                }

                if (attr.CheckInImageArray != null)
                {
                    this.checkInAniImgsUrl = (string[])attr.CheckInImageArray.Clone();
                }

                if (attr.CheckOutImageArray != null)
                {
                    this.checkOutAniImgsUrl = (string[])attr.CheckOutImageArray.Clone();
                }

                if (attr.Padding != null)
                {
                    this.padding = (float[])attr.Padding.Clone();
                }

                if (attr.ScaleFactor != null)
                {
                    scaleFactor = attr.ScaleFactor;
                }

                this.spacing = attr.Spacing;
            }
        }

        /// <summary>
        /// Initialize Selection.
        /// </summary>
        private void Initialize()
        {
            this.PivotPoint = Tizen.NUI.PivotPoint.Center;
            this.uiDirection = SystemProperty.Instance.UIDirection;
            if (bgImgAttr != null)
            {
                bgImg = new ImageView();
                this.Add(bgImg);

                // Focusable is set only when background image attributes exist.
                this.Focusable = true;
            }

            selectionImg = new ImageView();
            this.Add(selectionImg);
            // isChecked starts false, so the unchecked image is the first shown. frameImg does not
            // exist yet, so nothing is hidden here.
            UpdateSelectionImg(unCheckImgAttr);
            selectionImg.RaiseToTop();

            frameImg = new ImageView();
            this.Add(frameImg);

            if (bgColor != null)
            {
                base.BackgroundColor = bgColor;
            }

            if (textAttr != null)
            {
                // Initial Text.
                selectionText = new TextLabel() { MatchSystemLanguageDirection = true };
                this.Add(selectionText);

                tapGestrueDector = new TapGestureDetector();
                tapGestrueDector.Attach(this);
                tapGestrueDector.Detected += OnTapGestrueDetected;
            }

            //Initial check animation
            this.frameAni = new FrameAnimation();
            this.frameAni.Attach(this.frameImg);

            // Focus call backs
            this.FocusGained += OnFocusGained;
            this.FocusLost += OnFocusLost;
            this.KeyEvent += OnKeyEvent;

            //Update state at the end of Initialize.
            this.UpdateState(States.Normal, false, true);
            // Sizing after the first UpdateState makes the Size setter lay everything out again
            // with the box size.
            if (boxSize != null)
            {
                this.Size = boxSize;
            }

            this.UIDirectionChangedEvent += OnUIDirectionChangedEvent;
        }

        private void OnTapGestrueDetected(object source, TapGestureDetector.DetectedEventArgs e)
        {
            TapGesture tapGesture = e.TapGesture;
            // Only single taps select, and only while enabled.
            if (1 == tapGesture.NumberOfTaps)
            {
                if (isEnable)
                {
                    OnSelected();
                }
            }
        }

        private void LayoutContents(UIDirection direction)
        {
            // Only X positions are mirrored. Y is left as set by the last layout.
            if (direction == UIDirection.LTR)
            {
                this.selectionText.PositionX = padding[0] + this.selectionImg.SizeWidth + spacing;
                this.selectionImg.PositionX = padding[0];
                this.frameImg.PositionX = this.selectionImg.PositionX;
            }
            else
            {
                // Example: width 400, padding 20, image 40, spacing 10, text 310 gives text x 20
                // and image x 340.
                this.selectionText.PositionX = this.Size.Width - padding[0] - this.selectionImg.SizeWidth
                    - spacing - this.selectionText.SizeWidth;
                this.selectionImg.PositionX = this.Size.Width - padding[0] - this.selectionImg.SizeWidth;
                this.frameImg.PositionX = this.selectionImg.PositionX;
            }
        }

        private void OnUIDirectionChangedEvent(object sender, DirectionChangedEventArgs e)
        {
            // Repeated notifications with the same direction are ignored.
            if (this.uiDirection == e.ParentUIDirection)
            {
                return;
            }
            this.uiDirection = e.ParentUIDirection;
            TNLog.I("UIDirection callback, uiDirection = " + this.uiDirection.ToString());
            LayoutContents(this.uiDirection);
        }
    }
}
