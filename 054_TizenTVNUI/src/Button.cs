using System;
using System.Collections.Generic;
using Tizen.NUI.BaseComponents;
using Tizen.NUI.Binding;
using Tizen.System;

namespace Tizen.TV.NUI
{
    using Size = Tizen.NUI.Size;
    using Position = Tizen.NUI.Position;
    using Position2D = Tizen.NUI.Position2D;
    using ParentOrigin = Tizen.NUI.ParentOrigin;
    using PivotPoint = Tizen.NUI.PivotPoint;
    using TapGestureDetector = Tizen.NUI.TapGestureDetector;
    using View = Tizen.NUI.BaseComponents.View;
    using TextLabel = Tizen.NUI.BaseComponents.TextLabel;
    using ImageView = Tizen.NUI.BaseComponents.ImageView;
    using Key = Tizen.NUI.Key;
    using KeyStateType = Tizen.NUI.Key.StateType;
    using DisposeTypes = Tizen.NUI.DisposeTypes;
    /// <summary>
    /// This is the class to represent the Button.
    /// Button is consist of background image, text, icon and a focus indicator.
    /// <br>This class be used two ways.
    /// One is the style string and the other is an Buttton.Attributes instance.<br/>
    /// <example>
    /// This is a sample code for using the style string.
    /// <code>
    /// // Button is highest class, we can use it two steps. 
    ///  //First: we can create button instance with style string directly.
    ///  // finally : there are no any picture showing.
    ///  Button button1 = new Button("button_with_only_text");
    ///  button1.Text = "only text";  // Button text  is showing OK.****** 
    ///  window.DefaultLayer.Add(button1);
    /// </code>
    /// </example>
    /// <example>
    /// This is a sample code for using the style string.
    /// <code>
    /// //Second :  but we can't config background image for it , and must find these picture resource names 
    /// from TIZEN_DATA_PATH_TO_TV_SDK ＝/usr/apps/tvsdk.Sample/shared/res
    /// like the sample blow:
    ///  Button button4 = new Button("button_button_select_function");
    ///  button4.Text = "select function";  // now find there are two png resource pictures in  : 
    ///  //TIZEN_DATA_PATH_TO_TV_SDK ＝/usr/apps/tvsdk.Sample/shared/res/images/common/widget/button
    ///  //button_btn_focus_55H.9.png
    ///  //button_button_select_function.png
    ///  // finally : the button will show two picture in its background.
    ///  window.DefaultLayer.Add(button4);
    /// </code>
    /// </example>
    /// </summary>
    public partial class Button : Control
    {
        /// <summary>
        /// This is a enum type about Button States.
        /// </summary>
        public enum States
        {
            /// <summary>
            /// This item is in normal when not focused or been selected.
            /// </summary>
            Normal = 0,

            /// <summary>
            /// This item is in Focused while focus on it.
            /// </summary>
            Focused,

            /// <summary>
            /// This iten is in disabled .
            /// </summary>
            Disabled,

            /// <summary>
            /// This item is in Disabled_focused state while focused on it.
            /// </summary>
            Disabled_focused,

            /// <summary>
            /// This item is in Selected mode while been selected.
            /// </summary>
            Selected,
            /// <summary>
            /// Just a place holder，should never been used 
            /// </summary>
            StateAll,    // Just a place holder，should never been used 
        }

        /// <summary>
        /// This is a enum type about tooltip's position.
        /// </summary>
        public enum TooltipPosition
        {
            /// <summary>
            /// tooltip's position is top center.
            /// </summary>
            TopCenter,

            /// <summary>
            /// tooltip's position is bottom center.
            /// </summary>
            BottomCenter
        }

        /// <summary>
        /// This is Button Attributes class to hold the Button's BackgroundImage and TextAttributes.
        /// </summary>
        public class Attributes : Control.Attributes
        {
            /// <summary>
            /// Background Image attributes for Button
            /// </summary>
            public ImageAttributes BGAttrs;

            /// <summary>
            /// Text attributes for Button
            /// </summary>
            public TextAttributes TextAttrs;

            /// <summary>
            /// Icon attributes for Button
            /// </summary>
            public ImageAttributes IconAttrs;

            /// <summary>
            /// giving Tooltip.Attributes by status
            /// </summary>
            public Tooltip.Attributes TooltipAttrs;

            /// <summary>
            /// specific the tooltip to the distance of button.
            /// </summary>
            public float? TooltipGapToButton;

            /// <summary>
            /// Indexed by (int)States, so it holds one slot for each state from Normal to Selected;
            /// StateAll is the length and never a valid index.
            /// </summary>
            internal ImageAttributes[] BGAttrsArry = new ImageAttributes[(int)States.StateAll];

            internal TextAttributes[] TextAttrsArry = new TextAttributes[(int)States.StateAll];

            internal ImageAttributes[] IconAttrsArry = new ImageAttributes[(int)States.StateAll];
            /// <summary>
            /// Constructor of Button.Attributes without parameters
            /// </summary>
            public Attributes()
            {
            }

            /// <summary>
            /// Copy constructor
            /// </summary>
            public Attributes(Attributes attrs) : base(attrs)
            {
                // A null source yields empty attributes whose per-state arrays keep their default
                // all-null slots.
                if (attrs == null)
                {
                    return;
                }

                if (attrs.BGAttrs != null)
                {
                    this.BGAttrs = attrs.BGAttrs.Clone() as ImageAttributes;
                }

                if (attrs.TextAttrs != null)
                {
                    this.TextAttrs = attrs.TextAttrs.Clone() as TextAttributes;
                }

                if (attrs.IconAttrs != null)
                {
                    this.IconAttrs = attrs.IconAttrs.Clone() as ImageAttributes;
                }

                if (attrs.TooltipAttrs != null)
                {
                    this.TooltipAttrs = attrs.TooltipAttrs.Clone() as Tooltip.Attributes;
                }

                this.TooltipGapToButton = attrs.TooltipGapToButton;

                // Array.Clone is shallow: the new array is separate, but its slots still point at
                // the same ImageAttributes objects as the source, unlike BGAttrs above, which is
                // cloned itself.
                if (attrs.BGAttrsArry != null)
                {
                    this.BGAttrsArry = attrs.BGAttrsArry.Clone() as ImageAttributes[];
                }

                if (attrs.TextAttrsArry != null)
                {
                    this.TextAttrsArry = attrs.TextAttrsArry.Clone() as TextAttributes[];
                }

                if (attrs.IconAttrsArry != null)
                {
                    this.IconAttrsArry = attrs.IconAttrsArry.Clone() as ImageAttributes[];
                }
            }

            /// <summary>
            /// Create one Button.Attributes with a filling Button.Attributes instance 
            /// </summary>
            public override Control.Attributes Clone()
            {
                // The copy constructor takes care of the Button-specific fields, so a clone taken
                // through the Control.Attributes base still keeps the per-state arrays.
                return new Button.Attributes(this);
            }
        }


        /// <summary>
        /// This is a class with TV.NUI Event StatesChangeEventArgs,it includes two properties: PreviousState and CurrentState
        /// </summary>
        public class StatesChangeEventArgs : EventArgs
        {
            /// <summary>
            /// this property is to let user know the previous Button.States
            /// </summary>
            public States PreviousState;

            /// <summary>
            /// this property is to let user know the current Button.States
            /// </summary>
            public States CurrentState;
        }

        /// <summary>
        /// This is a class with TV.NUI Event ClickEventArgs,it includes the key that clicked the button.
        /// </summary>
        public class ClickEventArgs : EventArgs
        {
            /// <summary>
            /// Evnet Key
            /// </summary>
            public Key EventKey;
            /// <summary>
            /// Tells a key click (Enter) from a touch click (tap) for code inside the assembly; the
            /// public EventKey is set only for key clicks.
            /// </summary>
            internal ClickType clickType;
        }

    }
    /// <summary>
    /// Button is consist of background image, text, icon and a focus indicator.
    ///  <br>This class be used two ways.
    /// One is the style string and the other is an Buttton.Attributes instance.<br/>
    /// <example>
    /// This is a sample code for using the style string.
    /// <code>
    /// // Button is highest class, we can use it two steps. 
    ///  //First: we can create button instance with style string directly.
    ///  // finally : there are no any picture showing.
    ///  Button button1 = new Button("button_with_only_text");
    ///  button1.Text = "only text";  // Button text  is showing OK.****** 
    ///  window.DefaultLayer.Add(button1);
    /// </code>
    /// </example>
    /// <example>
    /// This is a sample code for using the style string.
    /// <code>
    /// //Second :  but we can't config background image for it , and must find these picture resource names 
    /// from TIZEN_DATA_PATH_TO_TV_SDK ＝/usr/apps/tvsdk.Sample/shared/res
    /// like the sample blow:
    ///  Button button4 = new Button("button_button_select_function");
    ///  button4.Text = "select function";  // now find there are two png resource pictures in  : 
    ///  //TIZEN_DATA_PATH_TO_TV_SDK ＝/usr/apps/tvsdk.Sample/shared/res/images/common/widget/button
    ///  //button_btn_focus_55H.9.png
    ///  //button_button_select_function.png
    ///  // finally : the button will show two picture in its background.
    ///  window.DefaultLayer.Add(button4);
    /// </code>
    /// </example>
    /// </summary>
    /// 
    public partial class Button : Control
    {
        private EventHandler<ClickEventArgs> clickCallbacks;
        private EventHandler<StatesChangeEventArgs> statesChangeHandler;

        /// <summary>
        /// These hold the attributes resolved for each state by SetAttributes. UpdateState reads
        /// the slot for the target state, so a null slot leaves that part's look unchanged.
        /// </summary>
        private ImageAttributes[] bgAttrsArry = new ImageAttributes[(int)States.StateAll];
        private TextAttributes[] textAttrsArry = new TextAttributes[(int)States.StateAll];
        private ImageAttributes[] iconAttrsArry = new ImageAttributes[(int)States.StateAll];
        private bool isRTL;
        private States currentState = States.Normal;
        private bool isEnable = true;
        private bool isShowTooltip = false;
        private ImageView bgImage = null;
        private ImageView btnIcon = null;
        private TextLabel btnText = null;
        private Tooltip toolTip = null;
        private float tooltipGapToBtn = 0.0f;
        private uint tooltipDuration = 0;
        private TooltipPosition tooltipPosition = TooltipPosition.BottomCenter;
        /// <summary>
        /// Maps (from state, to state) to the motion to play. A pair that is not in the table
        /// changes the look with no animation.
        /// </summary>
        private Dictionary<KeyValuePair<States, States>, Action> stateActionTable;

        private AnimationPlayer focusInAniPlayer = null;
        private AnimationPlayer focusOutAniPlayer = null;
        private AnimationPlayer dimInAniPlayer = null;
        private AnimationPlayer dimOutAniPlayer = null;
        private AnimationPlayer pressFeedbackAniPlayer = null;

        private TapGestureDetector tapGestureDetector;

        /// <summary>
        /// Construct a new Button without parameters.
        /// Mostly it will be used when a instance is created through the dependency system, e.g. UXAML.
        /// </summary>
        public Button()
        {
            Initialize();
        }

        /// <summary>
        /// Construct a new Button with Button.Attributes.
        /// </summary>
        /// <param name="attrs">the Button.Attributes that given to new Button</param>
        public Button(Attributes attrs = null) : base(attrs, null)
        {
            // Passing a null style to the base means the look comes only from attrs.
            TNLog.I($"[{Name}] " + "[------enter into button constructor with attribute parameter");;
            Initialize();
        }

        /// <summary>
        /// Create a Button with style string.<used for usage scene two>
        /// Mostly it will be used when a instance is created through the dependency system, e.g. UXAML.<br/>
        /// <example>
        /// Change Button to a circle.
        /// <code>
        /// Button button2 = new Button("button_disableable");
        /// button2.Text = "Focused not with background pngs"; 
        /// </code>
        /// </example>
        /// </summary>

        public Button(string style) : base(style)
        {
            TNLog.I($"[{Name}] " + "[------enter into button constructor with style : " + style);;
            Initialize();
        }

        /// <summary>
        /// Click event. It is emitted when there are  TouchEvent's UP event or Enter-key's Down event and button's currentState is Forcus or Select
        /// </summary>
        /// <since_tizen> 3 </since_tizen>
        public event EventHandler<ClickEventArgs> ClickedEvent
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
        /// Emitted when the current state of the Button is changed.
        /// </summary>
        /// <since_tizen> 3 </since_tizen>
        public event EventHandler<StatesChangeEventArgs> StateChangedEvent
        {
            add
            {
                statesChangeHandler += value;
            }
            remove
            {
                statesChangeHandler -= value;
            }
        }

        /// <summary>
        /// Check and update button's enable state,through set true or false.
        /// </summary>
        /// <example>
        /// <code>
        /// Button button2 = new Button("button_disableable");
        /// button2.Text = "Focused not with background pngs"; 
        /// button2.StateEnable = false;
        /// </code>
        /// </example>
        public bool StateEnable
        {
            get
            {
                return this.isEnable;
            }
            set
            {
                if (value)
                {
                    this.isEnable = true;
                    if (IsFocused)
                    {
                        UpdateState(States.Focused);
                    }
                    else
                    {
                        UpdateState(States.Normal);
                    }
                }
                else
                {
                    this.isEnable = false;
                    if (IsFocused)
                    {
                        UpdateState(States.Disabled_focused);
                    }
                    else
                    {
                        UpdateState(States.Disabled);
                    }
                }
            }
        }

        /// <summary>
        /// Get the current state of the button.
        /// </summary>
        /// <returns>returns the current button 's state </returns>
        /// <example>
        /// <code>
        /// var button_state = button2.CurrentState;
        /// if(button2.CurrentState == button.States.Normal)
        /// {
        /// // do event about button2 is "Normal"  
        /// }
        /// </code>
        /// </example>
        public States CurrentState
        {
            get
            {
                return this.currentState;
            }
        }
        /// <summary>
        /// Text on Button.It is typically a action written on the button.<br/>
        /// <example>
        /// Another new Button event,change its text to :"new Text",show it.
        /// <code>
        /// button2.Text = "new Text";
        /// </code>
        /// </example>
        /// </summary>
        public string Text
        {
            get
            {
                // Throws NullReferenceException after Dispose, because btnText is null by then;
                // only the setter checks for null.
                return this.btnText.Text;
            }

            set
            {
                if (this.btnText != null)
                {
                    this.btnText.Text = value;
                    // The label text is written first so that UpdateTextAttrsArry copies it into
                    // the current state's TextAttributes; otherwise ApplyAttributes would put back
                    // the old text.
                    UpdateTextAttrsArry(currentState);

                    //modify VoiceTexts
                    VoiceTexts = new string[] { value };
                }
            }

        }

        /// <summary>
        /// Enables or disables markup text support.<br/>
        /// When enabled, you can add markup to specify style(e.g." span color=#ff0000 Help /span ") at run-time.
        /// </summary>
        public bool EnableTextMarkup
        {
            get
            {
                return this.btnText.EnableMarkup;
            }
            set
            {
                if (this.btnText != null)
                {
                    this.btnText.EnableMarkup = value;
                }
            }
        }

        /// <summary>
        /// Text translatable on the Button.<br/>
        /// Text that is translatable in the current language tTextAttributes.cs. This text will register with the app's localization strings
        /// </summary>
        public string TranslatableText
        {
            get
            {
                return this.btnText.TranslatableText;
            }

            set
            {
                this.btnText.TranslatableText = value;
            }
        }

        /// <summary>
        /// Icon's URL property.
        /// </summary>
        public string IconURL
        {
            get
            {
                return this.btnIcon.ResourceUrl;
            }

            set
            {
                if (this.btnIcon != null)
                {
                    this.btnIcon.ResourceUrl = value;
                }
            }
        }

        /// <summary>
        /// For Button icon's size
        /// </summary>
        public Size IconSize
        {
            get
            {
                return this.btnIcon.Size;
            }
            set
            {
                //size can't be set to null
                if (value == null)
                {
                    TNLog.E("Set null value to the size of icon!");
                    // A null size is rejected instead of ignored. UpdateState later copies the
                    // icon size into every state's attributes whenever both dimensions are
                    // non-zero.
                    throw new global::System.InvalidOperationException("Wrong size value of icon. It should be a not-null value!");
                }

                if (this.btnIcon != null)
                {
                    // A new Size is built so the button does not share the caller's instance.
                    this.btnIcon.Size = new Size(value.Width, value.Height);
                    TNLog.I($"[{Name}] " + string.Format("UpdateState TextAttr  btnIcon.SizeHeight : {0}  btnIcon.SizeWidth : {1}", btnIcon.SizeHeight, btnIcon.SizeWidth));;
                }
            }
        }

        /// <summary>
        /// Sets the Text of the Tooltip.
        /// </summary>
        public string TooltipsText
        {
            get
            {
                if (this.toolTip != null)
                {
                    return toolTip.Text;
                }
                else
                {
                    return null;
                }
            }

            set
            {
                if (this.toolTip != null)
                {
                    // Setting the same text again keeps the existing tooltip and does not move it.
                    if (toolTip.Text == value)
                    {
                        return;
                    }

                    // An empty or null text removes and disposes the tooltip, so a later non-empty
                    // text builds a new one.
                    if (value == "" || value == null)
                    {
                        DisposeTooltip();
                        return;
                    }
                }
                else
                {
                    if (value == "" || value == null)
                    {
                        return;
                    }

                    CreateTooltip();
                    // Starts hidden; it appears on focus through ShowTooltips or through an
                    // explicit ShowTooltip.
                    toolTip?.Hide(false);
                    TNLog.I($"[{Name}] " + "enter into button TooltipsText");;
                }
                toolTip.Text = value;
                toolTip.IsNaturalWidth = true;
                TNLog.I($"[{Name}] " + "enter into button TooltipText toolTip.Text : " + toolTip.Text);;
                // The tooltip is positioned again on every text change because its height may
                // change and the position depends on it.
                SetTooltipPosition(tooltipPosition);
            }
        }

        /// <summary>
        /// Sets the position of the Tooltip.
        /// </summary>
        public TooltipPosition TooltipsPosition
        {
            get
            {
                return this.tooltipPosition;
            }

            set
            {
                this.tooltipPosition = value;
                TNLog.I($"[{Name}] " + string.Format("enter into button TooltipsPosition tooltipPosition : {0}", tooltipPosition));;
                if (this.toolTip != null)
                {
                    // Only repositions once a tooltip exists; otherwise the value is stored and
                    // used when TooltipsText creates one.
                    SetTooltipPosition(tooltipPosition);
                }
            }
        }

        /// <summary>
        /// Sets/gets the duration time of delay to  show the Tooltip.
        /// </summary>
        public uint TooltipDuration
        {
            get
            {
                return this.tooltipDuration;
            }

            set
            {
                tooltipDuration = value;
                TNLog.I($"[{Name}] " + string.Format("enter into button  tooltipDuration : {0}", tooltipDuration));;
            }
        }


        /// <summary>
        /// Change user's magnifier settings and Enlarge convert to EnlargeType.
        /// </summary>
        public EnlargeType EnlargeType
        {
            get { return base.EnlargeType; }
            set
            {
                base.EnlargeType = value;
                if (toolTip != null)
                {
                    // Keeps the tooltip's enlarge behaviour the same as the button's.
                    toolTip.EnlargeType = value;
                }
            }
        }
        /// <summary>
        /// Shows the Tooltip.
        /// </summary>
        public void ShowTooltip()
        {
            if (toolTip != null)
            {
                // This flag marks the tooltip as shown by the caller. While it is set, focus loss
                // does not hide it and focus gain does not show it again with the delay.
                this.isShowTooltip = true;
                // Shows it at once, without the TooltipDuration delay used on focus.
                toolTip.Show(0);
            }
        }

        /// <summary>
        /// Hides the Tooltip.
        /// </summary>
        public void HideTooltip()
        {
            if (toolTip != null)
            {
                this.isShowTooltip = false;
                toolTip.Hide();
            }
        }

        /// <summary>
        /// Called after losing focus
        /// </summary>
        public override void OnFocusLost()
        {
            TNLog.I($"[{Name}] " + "enter into button OnFocusLost");;
            // Falling back to Disabled keeps the dimmed look when a disabled button loses focus.
            if (isEnable)
            {
                UpdateState(States.Normal);
            }
            else
            {
                UpdateState(States.Disabled);
            }

            HideTooltips();
        }
        /// <summary>
        /// Called after gaining focus
        /// </summary>
        public override void OnFocusGained()
        {
            TNLog.I($"[{Name}] " + "enter into button OnFocusGained");;
            // The navigation sound plays on every focus gain, even when the button is disabled.
            AudioFeedback.Instance.Play(AudioFeedback.Pattern.MoveNavigation);
            
            if (isEnable)
            {
                UpdateState(States.Focused);
            }
            else
            {
                UpdateState(States.Disabled_focused);
            }

            ShowTooltips();
        }

        /// <summary>
        /// Called when a button is key Up pressed
        /// </summary>
        public override bool OnKey(Key key)
        {
            TNLog.I($"[{Name}] " + "enter into button OnKey");;
            switch (key.State)
            {
                case KeyStateType.Down:
                    {
                        if (key.KeyPressedName == "Return" || key.LogicalKey == "KP_Enter")
                        {
                            TNLog.I($"[{Name}] " + "enter into button OnKey Return");;
                            // Only Focused fires: a disabled, disabled-focused or selected button
                            // ignores Enter here.
                            if (this.currentState == States.Focused)
                            {
                                OnEnterKey(this.currentState);
                                var args = new ClickEventArgs{EventKey=key,clickType = ClickType.Key};
                                ClickHandler(args);
                            }
                        }
                    }
                    break;
            }
            // Always returns false, so the key event keeps propagating even after a click.
            return false;
        }

        /// <summary>
        /// Called when button is added to window
        /// </summary>
        public void OnWindowConnection(global::System.Object sender, EventArgs e)
        {
            TNLog.I($"[{Name}] " + "enter into button OnStageConnection");;
            // The tooltip is a sibling of the button under the same parent, not a child, so that
            // the button's own bounds do not clip it.
            var parent = this.GetParent();
            if (parent == null)
            {
                TNLog.E($"[{Name}] "+ "parent is null, abnormal!!");;
                return;
            }

            if (toolTip != null)
            {
                parent.Add(toolTip);
            }
        }


        private void Initialize()
        {
            TNLog.I($"[{Name}] " + "enter into button Initialize");;
            // With PositionUsesPivotPoint false, Position is the top-left corner from the parent's
            // top-left, which is what GetTopLeftPosition and GetViewPositionX assume.
            PositionUsesPivotPoint = false;
            ParentOrigin = ParentOrigin.TopLeft;
            PivotPoint = PivotPoint.Center;

            // Read once here; after that it is changed only by UIDirectionChangedEvent.
            isRTL = (SystemProperty.Instance.UIDirection == UIDirection.RTL) ? true : false;

            this.stateActionTable = new Dictionary<KeyValuePair<States, States>, Action>     //Dictionary := <transforming state pair, corresponding motion>
            {
                {new KeyValuePair<States,States>(States.Normal,States.Focused), PlayFocusInMotion},
                {new KeyValuePair<States,States>(States.Focused,States.Normal), PlayFocusOutMotion},
                {new KeyValuePair<States,States>(States.Normal,States.Disabled), PlayDimInMotion},
                {new KeyValuePair<States,States>(States.Disabled,States.Normal),PlayDimOutMotion},
               {new KeyValuePair<States,States>(States.Selected,States.Disabled),PlayDimInMotion},
                {new KeyValuePair<States,States>(States.Focused,States.Selected),PlaySelectedInMotion},
                {new KeyValuePair<States,States>(States.Selected,States.Focused),PlaySelectedOutMotion},
                {new KeyValuePair<States,States>(States.Focused,States.Disabled_focused),PlayDimInMotion},
                {new KeyValuePair<States,States>(States.Disabled_focused,States.Focused),PlayDimOutMotion},
                {new KeyValuePair<States,States>(States.Disabled,States.Disabled_focused),PlayFocusInMotion},
                {new KeyValuePair<States,States>(States.Disabled_focused,States.Disabled),PlayFocusOutMotion}
            };

            // Children are added in the order background, icon, text, so the background is the
            // lowest. UpdateState later raises the icon to the top.
            CreateBgImage();
            CreateIcon();
            CreateText();
            // Must run after CreateText and CreateIcon, because the dim players capture btnText
            // and btnIcon.
            CreateAnimation();
            this.AddedToWindow += OnWindowConnection;
            UIDirectionChangedEvent += OnUIDirectionChangedEvent;
            tapGestureDetector = new TapGestureDetector();
            tapGestureDetector.Attach(this);
            tapGestureDetector.Detected += OnTapGestureDetected;
        }

        internal virtual void OnTap(States currentState)
        {
        }

        private void OnTapGestureDetected(object source, TapGestureDetector.DetectedEventArgs e)
        {
            // A disabled button ignores taps completely: no focus, no click.
            if (!StateEnable) return;
            OnTap(currentState);

            var eventArgs = new ClickEventArgs{clickType = ClickType.Touch};

            // Focus is set before the click is raised, so click handlers see the button focused.
            TouchFocusManager.Instance.SetFocus(this);

            ClickHandler(eventArgs);
        }

        private void CreateBgImage()
        {
            TNLog.I($"[{Name}] " + "enter into button CreateBgImage");;

            bgImage = new ImageView()
            {
                Name = "button background",
            };
            Add(bgImage);
        }

        private void CreateIcon()
        {
            TNLog.I($"[{Name}] " + "enter into button CreateIcon");
            // Any earlier icon is detached before it is replaced, so only one icon child exists at
            // a time.
            if (btnIcon != null)
            {
                Remove(btnIcon);
            }

            btnIcon = new ImageView()
            {
                Name = "button icon",
            };
            Add(btnIcon);
        }

        private void CreateText()
        {
            TNLog.I($"[{Name}] " + "enter into button CreateText");
            if (btnText != null)
            {
                Remove(btnText);
            }

            btnText = new TextLabel()
            {
                Name = "button text",
                MatchSystemLanguageDirection = true,
            };
            Add(btnText);
        }

        private void CreateAnimation()
        {
            TNLog.I($"[{Name}] " + "enter into button CreateAnimation");;
            focusInAniPlayer = new AnimationPlayer(this, TVMotionType.FocusIn);
            focusOutAniPlayer = new AnimationPlayer(this, TVMotionType.FocusOut);
            // Focus motions follow the current accessibility enlarge setting from the start;
            // OnEnlargeChanged keeps them in step later.
            if (EnlargeType == EnlargeType.All)
            {
                focusInAniPlayer.EnlargeUpdate(AccessibilityManager.Instance.Enlarge);
                focusOutAniPlayer.EnlargeUpdate(AccessibilityManager.Instance.Enlarge);
            }
            List<Tizen.NUI.BaseComponents.View> viewsOfDimAnimationPlayer = new List<Tizen.NUI.BaseComponents.View>()   //creating an list for later dimAnimationPlayer.
            {
                btnText,
                btnIcon
            };
            dimInAniPlayer = new AnimationPlayer(viewsOfDimAnimationPlayer, TVMotionType.DimIn);
            dimOutAniPlayer = new AnimationPlayer(viewsOfDimAnimationPlayer, TVMotionType.DimOut);
            // Clearing the local list after the players are built keeps the views out of the list;
            // the players are not asked to drop them.
            viewsOfDimAnimationPlayer.Clear();
            pressFeedbackAniPlayer = new AnimationPlayer(this, TVMotionType.PressFeedback);
        }

        private void PlayMotion(States srcState, States targetState)
        {
            TNLog.D("[play motion : " + srcState + " -> " + targetState + "]");
            KeyValuePair<States, States> statePair = new KeyValuePair<States, States>(srcState, targetState);
            if (stateActionTable.ContainsKey(statePair))
            {
                stateActionTable[statePair].Invoke();
            }
        }

        private void StopPlayer(AnimationPlayer player)
        {
            // Only a playing animation is stopped, and Cancel is used so its end values are not
            // applied before the next motion starts.
            if (player != null && player.State == AnimationPlayer.States.Playing)
            {
                player.Stop(AnimationPlayer.EndActions.Cancel);
            }
        }

        private void PlayFocusInMotion()
        {
            TNLog.I($"[{Name}] " + "enter into button PlayFocusInMotion");;
            // Both focus players are cancelled first so that a fast in/out toggle does not leave
            // two motions fighting over the same properties.
            StopPlayer(focusInAniPlayer);
            StopPlayer(focusOutAniPlayer);
            StopSelectedMotion();

            focusInAniPlayer.Play();
        }

        private void PlayFocusOutMotion()
        {
            TNLog.I($"[{Name}] " + "enter into button PlayFocusOutMotion");;
            StopPlayer(focusInAniPlayer);
            StopPlayer(focusOutAniPlayer);
            // A press feedback still running is cancelled so it does not end after focus has left.
            StopPlayer(pressFeedbackAniPlayer);
            StopSelectedMotion();

            focusOutAniPlayer.Play();
        }

        private void PlayPressFeedbackMotion()
        {
            TNLog.I($"[{Name}] " + "enter into button PlayPressFeedbackMotion");;
            // Only focus-in is stopped, so the press feedback runs on top of a finished focus
            // state.
            StopPlayer(focusInAniPlayer);

            pressFeedbackAniPlayer.Play();
        }

        private void StopPressFeedbackMotion(AnimationPlayer.EndActions action = AnimationPlayer.EndActions.Cancel)
        {
            if (pressFeedbackAniPlayer != null && pressFeedbackAniPlayer.State == AnimationPlayer.States.Playing)
            {
                pressFeedbackAniPlayer.Stop(action);
            }
        }

        private void UpdateTextAttrsArry(States targetState)
        {
            // Example: with state Focused (1) the slot textAttrsArry[1] is used. A null slot skips
            // all text updates, including the auto-scroll rules.
            if (textAttrsArry[(int)targetState] != null)
            {
                TNLog.I($"[{Name}] " + string.Format("UpdateState TextAttr targetState : {0}", targetState));;
                var ta = textAttrsArry[(int)targetState];
                if (ta != null)
                {
                    // Copying the label's current text into the attributes stops ApplyAttributes
                    // from overwriting text set through the Text property.
                    if (btnText.Text != null && btnText.Text != "")
                    {
                        TNLog.I($"[{Name}] "+"UpdateState TextAttr btnText.Text : " + btnText.Text);;
                        ta.Text = btnText.Text;
                    }

                    ApplyAttributes(btnText, ta);

                    // Mirrors the x position for right-to-left after ApplyAttributes has reset it.
                    btnText.PositionX = GetViewPositionX(btnText, btnText.PositionX);

                    TNLog.I(
                        $"[{Name}] " +string.Format("UpdateState TextAttr btnText.Text : {0}, btnText.PointSize : {1}", btnText.Text,
                            btnText.PointSize));;

                    // The check uses currentState, not targetState. UpdateState sets currentState
                    // before the call, while the Text setter passes currentState itself, so both
                    // stay equal.
                    if ((currentState == States.Focused || currentState == States.Disabled_focused) &&
                        ta.EnableAutoScroll.HasValue)
                    {
                        float naturalWidth = this.btnText.NaturalSize.Width;
                        float settingWidth = btnText.SizeWidth;

                        TNLog.I(
                                $"[{Name}] " + string.Format("UpdateState TextAttr naturalWidth : {0}, settingWidth : {1}, ta.EnableAutoScroll.Value : {2}", naturalWidth, settingWidth, ta.EnableAutoScroll.Value));;
                        // High contrast or enlarge always turns scrolling off, whatever the text
                        // width.
                        if (!SystemProperty.Instance.HighContrast && !SystemProperty.Instance.Enlarge)
                        {
                            // Scrolls only when the text is wider than its box. The box must be
                            // wider than 0.000001 so that an unsized label does not scroll.
                            if (naturalWidth > settingWidth && settingWidth > 0.000001)
                            {
                                ta.EnableAutoScroll = true;
                                btnText.EnableAutoScroll = true;
                            }
                            else
                            {
                                ta.EnableAutoScroll = false;
                                btnText.EnableAutoScroll = false;
                            }
                        }
                        else
                        {
                            ta.EnableAutoScroll = false;
                            btnText.EnableAutoScroll = false;

                        }
                    }
                    else if ((currentState == States.Normal || currentState == States.Disabled || currentState == States.Selected) && ta.EnableAutoScroll.HasValue)
                    {
                        TNLog.I($"[{Name}] " + string.Format("UpdateState TextAttr targetState : {0}", targetState));;
                        ta.EnableAutoScroll = false;
                        btnText.EnableAutoScroll = false;
                    }
                }
            }
        }

        private void StatesChangeHandler(object sender, StatesChangeEventArgs e)
        {
            if (statesChangeHandler != null)
            {
                TNLog.I($"[{Name}] " + "enter into button StatesChangeHandler");;
                statesChangeHandler(sender, e);
            }
        }

        private void ClickHandler(ClickEventArgs eventArgs)
        {
            if (clickCallbacks != null)
            {
                TNLog.I($"[{Name}] " + "enter into button ClickHandler");;
                clickCallbacks(this, eventArgs);
            }
        }

        private void CreateTooltip()
        {
            if (toolTip == null)
            {
                toolTip = new Tooltip()
                {
                    Name = "button tooltip"
                };

                //if the button has been add to parent, toolTip show with add to parent;
                if (this.GetParent() != null)
                {
                    // A tooltip created before the button is parented is added later by
                    // OnWindowConnection.
                    this.GetParent().Add(toolTip);
                }
                TNLog.I($"[{Name}] " + "create tooltip!");
            }
        }

        private void DisposeTooltip()
        {
            if (toolTip != null)
            {
                if (toolTip.GetParent() != null)
                {
                    toolTip.GetParent().Remove(toolTip);
                }

                toolTip.Dispose();
                toolTip = null;
            }
        }

        private Position2D GetTopLeftPosition()
        {
            // Finds the button's top-left inside the parent. Example: ParentOrigin.X 0.5, parent
            // 1920 wide, Position2D.X 100, no pivot use: x = 960 + 100 = 1060. With no parent the
            // origin part is 0.
            int positionX = (int)((this.ParentOrigin.X * this.Parent?.SizeWidth) ?? 0);
            int positionY = (int)((this.ParentOrigin.Y * this.Parent?.SizeHeight) ?? 0);
            int xOffset = this.PositionUsesPivotPoint ? (int)(this.PivotPoint.X * this.SizeWidth) : 0;
            int yOffset = this.PositionUsesPivotPoint ? (int)(this.PivotPoint.Y * this.SizeHeight) : 0;
            Position2D topLeftPosition = new Position2D(positionX + this.Position2D.X - xOffset, positionY + this.Position2D.Y - yOffset);
            return topLeftPosition;
        }
        private void SetTooltipPosition(TooltipPosition tooltipPos)
        {
            Position2D topLeftPosition = GetTopLeftPosition();

            switch (tooltipPos)
            {
                case TooltipPosition.TopCenter:
                    this.toolTip.ArrowPosition = Tooltip.ArrowImagePosition.BottomCenter;
                    this.toolTip.PositionUsesPivotPoint = true;
                    this.toolTip.ParentOrigin = ParentOrigin.TopLeft;
                    this.toolTip.PivotPoint = PivotPoint.Center;
                    // The tooltip pivot is its centre, so the centre sits over the button's middle
                    // and half its height plus the gap above the button's top.
                    toolTip.Position = new Position(topLeftPosition.X + SizeWidth / 2,
                        topLeftPosition.Y - (tooltipGapToBtn + toolTip.SizeHeight / 2));
                    break;
                case TooltipPosition.BottomCenter:
                    TNLog.I(Name + " [------enter into button BottomCenter ------]");;
                    this.toolTip.ArrowPosition = Tooltip.ArrowImagePosition.TopCenter;
                    this.toolTip.PositionUsesPivotPoint = true;
                    this.toolTip.ParentOrigin = ParentOrigin.TopLeft;
                    this.toolTip.PivotPoint = PivotPoint.Center;

                    // Example: top 200, gap 10, button height 60, tooltip height 40: posY = 200 +
                    // 10 + 60 + 20 = 290.
                    float posY = topLeftPosition.Y + tooltipGapToBtn + SizeHeight + toolTip.SizeHeight / 2;

                    if (this.EnlargeEnable)
                    {
                        if (this.EnlargeType == EnlargeType.All)
                        {
                            if (AccessibilityManager.Instance.Enlarge)
                            {
                                // Under full enlarge the button and tooltip are assumed scaled
                                // (1.1 and 1.2). The same example gives 200 + 12 + 66 + 24 = 302.
                                posY = topLeftPosition.Y + tooltipGapToBtn * 1.2f + SizeHeight * 1.1f + toolTip.SizeHeight / 2 * 1.2f;
                            }
                        }
                    }

                    toolTip.Position = new Position(topLeftPosition.X + SizeWidth / 2,
                        posY);

                    TNLog.I(Name + " [------enter into button BottomCenter ------]" +
                               "ParentOrigin[" + ParentOrigin.X + ", " + ParentOrigin.Y + "] " +
                               "PivotPoint[" + PivotPoint.X + " " + PivotPoint.Y + "] " +
                               "Box[" + PositionX + ", " + PositionY + ", " + SizeWidth + ", " + SizeHeight);;
                    TNLog.I(Name + " [------enter into button BottomCenter ------]" +
                               "ParentOrigin[" + toolTip.ParentOrigin.X + ", " + toolTip.ParentOrigin.Y + "] " +
                               "PivotPoint[" + toolTip.PivotPoint.X + " " + toolTip.PivotPoint.Y + "] " +
                               "Box[" + toolTip.PositionX + ", " + toolTip.PositionY + ", " + toolTip.Size.Width + ", " + toolTip.Size.Height);;
                    break;
            }
        }

        private void LayoutContents(bool isRTL)
        {
            var atrs = attrs as Attributes;

            if (atrs != null)
            {
                // Slot 0 is the Normal state; its configured x is the base that gets mirrored, not
                // the current position.
                if (btnIcon != null && atrs.IconAttrsArry[0]?.Position != null)
                {
                    btnIcon.PositionX = GetViewPositionX(btnIcon, atrs.IconAttrsArry[0].Position.X);
                }

                if (btnText != null && atrs.TextAttrsArry[0]?.Position != null)
                {
                    btnText.PositionX = GetViewPositionX(btnText, atrs.TextAttrsArry[0].Position.X);
                }
            }
        }

        private void OnUIDirectionChangedEvent(object sender, DirectionChangedEventArgs e)
        {
            isRTL = (e.ParentUIDirection == UIDirection.RTL) ? true : false;

            LayoutContents(isRTL);
        }

        /// <summary>
        /// For left-to-right the value is returned unchanged. For right-to-left it mirrors the x
        /// about the parent's width, taking into account how the pivot and parent origin shift the
        /// view. A view with no parent returns 0.
        /// </summary>
        private float GetViewPositionX(View view, float posX)
        {
            float x = 0.0f;

            if (!isRTL)
            {
                x = posX;
            }
            else
            {
                View parent;
                if (view != null && (parent = view.GetParent() as View) != null)
                {
                    if (!view.PositionUsesPivotPoint)
                    {
                        // childlocal.PositionX = parent.SizeWidth - child.SizeWidth - childLocal.PositionX;
                        x = parent.SizeWidth - view.SizeWidth - posX;
                    }
                    else
                    {
                        if (view.PivotPoint.X < 0.000001 && view.ParentOrigin.X < 0.000001)
                        {
                            // The PositionUsesPivotPoint Property is True which just affects the Position Property,not the PositionX property.
                            // childlocal.PositionX = parent.SizeWidth - child.SizeWidth - childLocal.PositionX;
                            x = parent.SizeWidth - view.SizeWidth - posX;
                        }
                        else if ((Math.Abs(view.PivotPoint.X - 0.5f) < 0.000001) && (Math.Abs(view.ParentOrigin.X - 0.5f) < 0.000001))
                        {
                            // The PositionUsesPivotPoint Property is True which just affects the Position Property,not the PositionX property.
                            x = posX;
                        }

                        // This block sets x again for every pivot and origin case, so its result
                        // replaces the one from the branch above.
                        if (view.PivotPoint.X < 0.000001)
                        {
                            if (view.ParentOrigin.X < 0.000001)
                            {
                                x = parent.SizeWidth - view.SizeWidth - posX;
                            }
                            else if ((Math.Abs(view.ParentOrigin.X - 0.5f) < 0.000001))
                            {
                                // Pivot left, origin centre: the view's right edge ends posX to
                                // the left of the centre. Example: posX 20, width 100 gives -120.
                                x = -(posX + view.SizeWidth);
                            }
                            else
                            {
                                x = -(parent.SizeWidth + posX + view.SizeWidth);
                            }
                        }
                        else if ((Math.Abs(view.PivotPoint.X - 0.5f) < 0.000001))
                        {
                            if (view.ParentOrigin.X < 0.000001)
                            {
                                // Pivot centre, origin left: the centre is mirrored to posX from
                                // the parent's right edge. Example: parent 400, posX 20 gives 380.
                                x = parent.SizeWidth - posX;
                            }
                            else if ((Math.Abs(view.ParentOrigin.X - 0.5f) < 0.000001))
                            {
                                x = -posX;
                            }
                            else
                            {
                                x = -(parent.SizeWidth + posX);
                            }
                        }
                        else
                        {
                            if (view.ParentOrigin.X < 0.000001)
                            {
                                x = parent.SizeWidth + view.SizeWidth - posX;
                            }
                            else if ((Math.Abs(view.ParentOrigin.X - 0.5f) < 0.000001))
                            {
                                x = view.SizeWidth / 2 - posX;
                            }
                            else
                            {
                                x = view.SizeWidth - parent.SizeWidth - posX;
                            }
                        }
                    }
                }
                else
                {
                    TNLog.E("parent or view is null");;
                }
            }

            TNLog.I(" posX : " + posX + " realPosX : " + x);;
            return x;
        }

        protected override void OnEnlargeChanged(object sender, EventArgs e)
        {
            base.OnEnlargeChanged(sender, e);
            if (toolTip != null)
            {
                // Enlargement changes the tooltip's computed y, so the tooltip is positioned
                // again.
                SetTooltipPosition(tooltipPosition);
            }

            if (this.EnlargeType == EnlargeType.All)
            {
                focusInAniPlayer.EnlargeUpdate(AccessibilityManager.Instance.Enlarge);
                focusOutAniPlayer.EnlargeUpdate(AccessibilityManager.Instance.Enlarge);
            }
        }

        /// <summary>
        /// Called when this Button is removed from the window.
        /// </summary>
        protected override void Dispose(DisposeTypes type)
        {
            // Guards against a second Dispose, which would otherwise detach and dispose everything
            // again.
            if (disposed)
            {
                return;
            }

            if (type == DisposeTypes.Explicit)
            {
                //Called by User
                //Release your own managed resources here.
                //You should release all of your own disposable objects here.
                this.AddedToWindow -= OnWindowConnection;
                UIDirectionChangedEvent -= OnUIDirectionChangedEvent;
                // The handler is unhooked and the detector detached before disposal, so no tap
                // reaches a button that is being torn down.
                tapGestureDetector.Detected -= OnTapGestureDetected;
                tapGestureDetector.Detach(this);
                tapGestureDetector.Dispose();

                if (focusInAniPlayer != null)
                {
                    focusInAniPlayer.Stop(AnimationPlayer.EndActions.Cancel);
                    focusInAniPlayer.Clear();
                    focusInAniPlayer.Dispose();
                    focusInAniPlayer = null;
                }

                if (focusOutAniPlayer != null)
                {
                    focusOutAniPlayer.Stop(AnimationPlayer.EndActions.Cancel);
                    focusOutAniPlayer.Clear();
                    focusOutAniPlayer.Dispose();
                    focusOutAniPlayer = null;
                }

                if (dimInAniPlayer != null)
                {
                    dimInAniPlayer.Stop(AnimationPlayer.EndActions.Cancel);
                    dimInAniPlayer.Clear();
                    dimInAniPlayer.Dispose();
                    dimInAniPlayer = null;
                }

                if (dimOutAniPlayer != null)
                {
                    dimOutAniPlayer.Stop(AnimationPlayer.EndActions.Cancel);
                    dimOutAniPlayer.Clear();
                    dimOutAniPlayer.Dispose();
                    dimOutAniPlayer = null;
                }

                if (bgImage != null)
                {
                    Remove(bgImage);
                    bgImage.Dispose();
                    bgImage = null;
                }

                if (btnText != null)
                {
                    Remove(btnText);
                    btnText.Dispose();
                    btnText = null;
                }

                if (btnIcon != null)
                {
                    Remove(btnIcon);
                    btnIcon.Dispose();
                    btnIcon = null;
                }

                // The tooltip lives under the button's parent, not under this button, so it has to
                // be removed and disposed here explicitly.
                DisposeTooltip();
            }
            base.Dispose(type);
        }
    }
}
