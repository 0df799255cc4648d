namespace Tizen.TV.NUI
{
    using System;
    using System.Collections.Generic;
    using Tizen.NUI;
    using Tizen.NUI.BaseComponents;
    using Tizen.TV.UIFW.UIConfig;

    /// <summary>
    /// TextItem component.
    /// </summary>
    public partial class TextItem : Control
    {
        /// <summary>
        /// Maximum count of Information Icon in TextItem.
        /// </summary>
        private const int informationIconMaxCount = 4;

        /// <summary>
        /// All Focused, Selected Components count.
        /// </summary>
        private const int currentStateCount = 3;

        /// <summary>
        /// Maximum count of Information Icon in TextItem.
        /// </summary>
        private const int informationIconArrayMaxCount = 4;

        /// <summary>
        /// Create an instance of TextItem.
        /// </summary>
        /// <returns>An instance of TextItem</returns>
        private static TextItem CreateInstance()
        {
            TNLog.I("static CreateInstance");

            return new TextItem();
        }

        /// <summary>
        /// Static Constructor
        /// </summary>
        static TextItem()
        {
            TNLog.I("static TextItem");
        }

        /// <summary>
        /// Store the TextItem attribute
        /// </summary>
        private TextItem.Attributes textItemAttrs = null;

        /// <summary>
        /// RootView Component
        /// </summary>
        private View rootView = null;

        /// <summary>
        /// Background image view
        /// </summary>
        private ImageView backgroundView = null;

        /// <summary>
        /// Mainbot text view
        /// </summary>
        private TextLabel mainText = null;

        /// <summary>
        /// Subbot text view
        /// </summary>
        private TextLabel subText1 = null;

        /// <summary>
        /// Subbot2 text component
        /// </summary>
        private TextLabel subText2 = null;

        /// <summary>
        /// Icon text component
        /// </summary>
        private TextLabel iconText = null;

        /// <summary>
        /// Icon image view
        /// </summary>
        private ImageView mainIcon = null;

        /// <summary>
        /// Check image view
        /// </summary>
        private ImageView checkIcon = null;

        /// <summary>
        /// InformationRootView Component
        /// </summary>
        private View informationRootView = null;

        /// <summary>
        /// Information icon image view array
        /// </summary>
        private ImageView[] informationIconArray = null;

        /// <summary>
        /// List Line image view
        /// </summary>
        private ImageView listLineView = null;

        /// <summary>
        /// ProgressBar component
        /// </summary>
        private ProgressBar progressBar = null;

        /// <summary>
        /// Switch component
        /// </summary>
        private Switch switchObj = null;

        /// <summary>
        /// Slider component
        /// </summary>
        private Slider slider = null;

        /// <summary>
        /// CheckBox component
        /// </summary>
        private CheckBox checkBox = null;

        /// <summary>
        /// Store the focus state flag
        /// </summary>
        private bool isFocused = false;

        /// <summary>
        /// Store the selected state flag
        /// </summary>
        private bool isSelected = false;

        /// <summary>
        /// Store the enabled state flag
        /// </summary>
        private bool isEnabled = true;

        /// <summary>
        /// Store the editabled state flag
        /// </summary>
        private bool isEditabled = false;

        /// <summary>
        /// Store the selected state
        /// </summary>
        private TextItem.SelectedStates selectedState = TextItem.SelectedStates.UnSelected;

        /// <summary>
        /// Store the animation focus in effect
        /// </summary>
        private AnimationPlayer focusInAni = null;

        /// <summary>
        /// Store the animation focus out effect
        /// </summary>
        private AnimationPlayer focusOutAni = null;

        /// <summary>
        /// Store the animation dim in effect
        /// </summary>
        private AnimationPlayer dimInAni = null;

        /// <summary>
        /// Store the animation dim out effect
        /// </summary>
        private AnimationPlayer dimOutAni = null;

        /// <summary>
        /// Store the animation select in effect
        /// </summary>
        private AnimationPlayer selectedInAni = null;

        /// <summary>
        /// Store the animation select out effect
        /// </summary>
        private AnimationPlayer selectedOutAni = null;

        /// <summary>
        /// Store the MainIconEnabled flag
        /// </summary>
        private bool isMainIconEnabled = false;

        /// <summary>
        /// Store the Main icon URL
        /// </summary>
        private string mainIconURL = null;

        /// <summary>
        /// Store the Main icon size
        /// </summary>
        private Tizen.NUI.Size2D mainIconSize = null;

        /// <summary>
        /// Store the Main Text content
        /// </summary>
        private string mainTextContent = null;

        /// <summary>
        /// Store the Sub Text1 content
        /// </summary>
        private string subText1Content = null;

        /// <summary>
        /// Store the Sub Text2 content
        /// </summary>
        private string subText2Content = null;

        /// <summary>
        /// Store the Icon Text content
        /// </summary>
        private string iconTextContent = null;

        /// <summary>
        /// Store the Information icon URL array
        /// </summary>
        private string[] informationIconURLArray = null;

        /// <summary>
        /// Store the Main Text Width before focused
        /// </summary>
        private float mainTextWidth = 0;

        /// <summary>
        /// Store the Main Text PositionX before focused
        /// </summary>
        private float mainTextPosX = 0;

        /// <summary>
        /// Store the Sub Text1 Width
        /// </summary>
        private float subText1Width = 0;

        /// <summary>
        /// Store the Sub Text1 PositionX
        /// </summary>
        private float subText1PosX = 0;

        /// <summary>
        /// Store the Component to be used
        /// </summary>
        private TextItem.ComponentTypes componentTypes = TextItem.ComponentTypes.None;

        /// <summary>
        /// Store the Width of the Appended Component
        /// </summary>
        private float? componentWidth = null;

        /// <summary>
        /// Store the ProgressBar Max Value
        /// </summary>
        private uint? progressBarMaxValue = null;

        /// <summary>
        /// Store the ProgressBar Min Value
        /// </summary>
        private uint? progressBarMinValue = null;

        /// <summary>
        /// Store the ProgressBar Current Value
        /// </summary>
        private uint? progressBarCurrentValue = null;

        /// <summary>
        /// Store the ListLineEnabled flag
        /// </summary>
        private bool isListLineEnabled = false;

        /// <summary>
        /// Store the SwitchState flag
        /// </summary>
        private bool switchState = false;

        /// <summary>
        /// Store the Slider Min Value
        /// </summary>
        private int? sliderMinValue = null;

        /// <summary>
        /// Store the Slider Max Value
        /// </summary>
        private int? sliderMaxValue = null;

        /// <summary>
        /// Store the Slider Current Value
        /// </summary>
        private int? sliderCurrentValue = null;

        /// <summary>
        /// Store the UI Direction
        /// </summary>
        private UIDirection uiDirection = UIDirection.Right;

        /// <summary>
        /// Store the flag whether it is triggered by FocusIn
        /// </summary>
        private bool isTriggeredByFosucIn = false;

        /// <summary>
        /// Store the MainIconType
        /// </summary>
        private TextItem.MainIconTypes mainIconType = TextItem.MainIconTypes.Large;

        /// <summary>
        /// Store the Main Text Occupy Ratio of area
        /// </summary>
        private float? mainTextOccupyRatio = null;

        /// <summary>
        /// Store the Selected Type
        /// </summary>
        private TextItem.SelectedTypes selectedType = TextItem.SelectedTypes.Default;

        /// <summary>
        /// Store the Normal Type
        /// </summary>
        private TextItem.NormalTypes normalType = TextItem.NormalTypes.Default;

        /// <summary>
        /// Store the MainText EnableMarkup flag.
        /// If this flag is enabled, TextItem will not support Text color change and Text Attribute(Disable, UnderLine) change. 
        /// </summary>
        private bool isMainTextEnalbeMarkup = false;

        /// <summary>
        /// Store the Sub Text Sliding Enable flag
        /// </summary>
        private bool isSubTextSlidingEnabled = false;

        /// <summary>
        /// Initializes a new instance of the TextItem class.
        /// </summary>
        /// <code>
        /// TextItem ti = new TextItem();
        /// </code>
        public TextItem()
        {
            // Field initializers run before the base constructor, so an Attributes instance
            // assigned during base construction is kept. Default attributes are created only when
            // none exists, so the property getters always have a set to fall back on.
            if (textItemAttrs == null)
            {
                textItemAttrs = new TextItem.Attributes();
            }

            Initialize();
        }

        /// <summary>
        /// Initializes a new instance of the TextItem class with the specified style.
        /// </summary>
        /// <code>
        /// string useThemeStyle = "StandardAccentListItem";
        /// TextItem ti = new TextItem(useThemeStyle);
        /// </code>
        /// <param name="style">The name of the style to create.</param>
        public TextItem(string style) : base(style, "TextItem")
        {
            TNLog.I("Constructor with style = " + style);

            if (textItemAttrs == null)
            {
                textItemAttrs = new TextItem.Attributes();
            }

            Initialize();
        }

        /// <summary>
        /// Initializes a new instance of the TextItem class with the specified attributes.
        /// </summary>
        /// <code>
        /// // Create the attribute
        /// TextItem.Attributes ti_attrs = new TextItem.Attributes();
        ///
        /// // Set Attributes
        /// ti_attrs.ComponentType = TextItem.ComponentTypes.Switch;
        ///
        /// TextItem ti = new TextItem(ti_attrs);
        /// </code>
        /// <param name="attrs">Style Attributes of TextItem</param>
        public TextItem(TextItem.Attributes attrs = null) : base(attrs, "TextItem")
        {
            // A plain new TextItem() binds to the parameterless constructor, because overload
            // resolution prefers it over this one with an optional argument. This constructor is
            // reached with null only when null is passed explicitly.
            TNLog.I("Constructor with attributes");

            if (textItemAttrs == null)
            {
                textItemAttrs = new TextItem.Attributes();
            }

            Initialize();
        }

        /// <summary>
        /// MainIconURL property.<br />
        /// Represents the main icon URL of TextItem.
        /// </summary>
        /// <code>
        /// private void Test_TextItem_Property_MainIconURL()
        /// {
        ///     TextItem ti = new TextItem();
        ///
        ///     ti.MainIconURL = GlobalResourcePath.Get() + "images/Share.png";
        /// }
        /// </code>
        public string MainIconURL
        {
            get
            {
                // The explicitly set URL wins over the one from the attributes. When neither
                // exists, an empty string is returned instead of null.
                if (mainIconURL != null)
                {
                    return mainIconURL;
                }
                else if ((textItemAttrs != null) &&
                         (textItemAttrs.MainIconAttrs != null) &&
                         (textItemAttrs.MainIconAttrs.ResourceURL != null))
                {
                    return textItemAttrs.MainIconAttrs.ResourceURL;
                }

                return string.Empty;
            }

            set
            {
                TNLog.I("value = " + value);

                // Only null turns the main icon off. An empty string still counts as an icon and
                // keeps the icon slot enabled.
                if (value != null)
                {
                    isMainIconEnabled = true;
                }
                else
                {
                    isMainIconEnabled = false;
                }

                mainIconURL = value;

                // The icon view is updated first, and then the other parts are laid out around the
                // icon's new enabled state.
                ApplyMainIcon();
                UpdateComponentsByMainIconEnabled();
            }
        }

        /// <summary>
        /// MainIconSize property<br />
        /// Represents the main icon Size of TextItem.
        /// </summary>
        /// <code>
        /// private void Test_TextItem_Property_MainIconSize()
        /// {
        ///     TextItem ti = new TextItem();
        ///
        ///     ti.MainIconSize = new Tizen.NUI.Size(26, 26, 0);
        /// }
        /// </code>
        public Tizen.NUI.Size MainIconSize
        {
            get
            {
                if (mainIconSize != null)
                {
                    // A new Size is built from the stored Size2D, with depth always 0.
                    int w = mainIconSize.Width;
                    int h = mainIconSize.Height;

                    return new Tizen.NUI.Size(w, h, 0);
                }
                else if ((textItemAttrs != null) &&
                         (textItemAttrs.MainIconAttrs != null) &&
                         (textItemAttrs.MainIconAttrs.Size != null))
                {
                    return textItemAttrs.MainIconAttrs.Size;
                }

                return new Tizen.NUI.Size(0, 0, 0);
            }

            set
            {
                // A null value throws here. The width and height are truncated to whole numbers,
                // so 26.7 by 26.2 is stored as 26 by 26, and any depth is dropped.
                float width = value.Width;
                float height = value.Height;
                TNLog.I("width = " + width + ", height = " + height);

                mainIconSize = new Tizen.NUI.Size2D((int)width, (int)height);

                ApplyMainIcon();
                UpdateComponentsByMainIconEnabled();
            }
        }

        /// <summary>
        /// MainText property<br />
        /// Represents the main text of TextItem.
        /// </summary>
        /// <code>
        /// private void Test_TextItem_Property_MainText()
        /// {
        ///     TextItem ti = new TextItem();
        ///
        ///     ti.MainText = "MainText";
        /// }
        /// </code>
        public string MainText
        {
            get
            {
                return mainTextContent;
            }

            set
            {
                TNLog.I("value = " + value);

                // The content is stored even before the label exists, so it is kept until a label
                // is available. The scroll state is rechecked because the length of the text can
                // change whether it fits.
                mainTextContent = value;

                if (mainText != null)
                {
                    mainText.Text = mainTextContent;
                }

                UpdateMainTextScroll();
            }
        }

        /// <summary>
        /// SubText1 property<br />
        /// Represents the subbot1 text of TextItem.
        /// </summary>
        /// <code>
        /// private void Test_TextItem_Property_SubText1()
        /// {
        ///     TextItem ti = new TextItem();
        ///
        ///     ti.SubText1 = "SubText1";
        /// }
        /// </code>
        public string SubText1
        {
            get
            {
                return subText1Content;
            }

            set
            {
                TNLog.I("value = " + value);

                // SubText1 goes through ApplySubText1, unlike MainText and SubText2, which write
                // the label directly and then update scrolling.
                subText1Content = value;

                ApplySubText1();
            }
        }

        /// <summary>
        /// SubText2 property<br />
        /// Represents the subbot2 text of TextItem.
        /// </summary>
        /// <code>
        /// private void Test_TextItem_Property_SubText2()
        /// {
        ///     TextItem ti = new TextItem();
        ///
        ///     ti.SubText2 = "SubText2";
        /// }
        /// </code>
        public string SubText2
        {
            get
            {
                return subText2Content;
            }

            set
            {
                TNLog.I("value = " + value);

                subText2Content = value;

                if (subText2 != null)
                {
                    subText2.Text = subText2Content;
                }

                // Scrolling is rechecked because the new text may fit, or no longer fit, in the
                // label.
                UpdateSubText2Scroll();
            }
        }

        /// <summary>
        /// IconText property<br />
        /// Represents the icon text component of TextItem.
        /// </summary>
        /// <code>
        /// private void Test_TextItem_Property_IconText()
        /// {
        ///     TextItem ti = new TextItem();
        ///
        ///     ti.IconText = "Edit";
        /// }
        /// </code>
        public string IconText
        {
            get
            {
                return iconTextContent;
            }

            set
            {
                TNLog.I("value = " + value);

                iconTextContent = value;

                if (iconText != null)
                {
                    iconText.Text = iconTextContent;
                }
            }
        }

        /// <summary>
        /// ListLineEnabled property.<br />
        /// Get or set the enabled status of ListLineView.
        /// </summary>
        /// <code>
        /// private void Test_TextItem_Property_ListLineEnabled()
        /// {
        ///     TextItem ti = new TextItem();
        ///
        ///     ti.StateListLineEnabled = true;
        /// }
        /// </code>
        public bool StateListLineEnabled
        {
            get
            {
                return isListLineEnabled;
            }

            set
            {
                TNLog.I("value = " + value.ToString());

                isListLineEnabled = value;

                ApplyListLineView();
            }
        }

        /// <summary>
        /// ComponentType property.<br />
        /// Get or set the Component to be used.
        /// </summary>
        /// <remarks>
        /// Please refer the ComponentTypes enum ahead of this to view the possible values.
        /// </remarks>
        /// <code>
        /// private void Test_TextItem_Property_ComponentType()
        /// {
        ///     TextItem ti = new TextItem();
        ///
        ///     ti.ComponentType = TextItem.ComponentTypes.Slider;
        /// }
        /// </code>
        public TextItem.ComponentTypes ComponentType
        {
            get
            {
                return componentTypes;
            }

            set
            {
                TNLog.I("value = " + value.ToString());

                // The components are reapplied on every set, even when the same type is set again.
                componentTypes = value;

                ApplyComponents();
            }
        }

        /// <summary>
        /// ComponentWidth property.<br />
        /// Get or set the width of the Appended Component.
        /// </summary>
        /// <code>
        /// private void Test_TextItem_Property_ComponentWidth()
        /// {
        ///     TextItem ti = new TextItem();
        ///
        ///     ti.ComponentWidth = 0.6f;
        /// }
        /// </code>
        public float? ComponentWidth
        {
            get
            {
                return componentWidth;
            }

            set
            {
                TNLog.I("value = " + value.ToString());

                // Null is accepted and stored as it is. The appended component is rebuilt on every
                // set, even when the value has not changed.
                componentWidth = value;

                ApplyComponents();
            }
        }

        /// <summary>
        /// SwitchState property.<br />
        /// Get or set the state of the switch component.
        /// </summary>
        /// <code>
        /// private void Test_TextItem_Property_SwitchState()
        /// {
        ///     TextItem ti = new TextItem();
        ///
        ///     ti.SwitchState = true;
        /// }
        /// </code>
        public bool SwitchState
        {
            get
            {
                return switchState;
            }

            set
            {
                TNLog.I("value = " + value.ToString());

                // The switch is updated on every set, even when the state is unchanged.
                switchState = value;

                UpdateSwitchState();
            }
        }

        /// <summary>
        /// SliderMinValue property.<br />
        /// Get or set the Minimum Value of Slider.
        /// </summary>
        /// <code>
        /// private void Test_TextItem_Property_SliderMinValue()
        /// {
        ///     TextItem ti = new TextItem();
        ///
        ///     ti.SliderMinValue = 1;
        /// }
        /// </code>
        public int? SliderMinValue
        {
            get
            {
                return sliderMinValue;
            }

            set
            {
                // Null is stored as it is and passed on to the slider update. This setter does not
                // check the new value against the maximum or the current value.
                sliderMinValue = value;

                UpdateSliderMinValue();
            }
        }

        /// <summary>
        /// SliderMaxValue property.<br />
        /// Get or set the Maximum Value of Slider.
        /// </summary>
        /// <code>
        /// private void Test_TextItem_Property_SliderMaxValue()
        /// {
        ///     TextItem ti = new TextItem();
        ///
        ///     ti.SliderMaxValue = 1;
        /// }
        /// </code>
        public int? SliderMaxValue
        {
            get
            {
                return sliderMaxValue;
            }

            set
            {
                sliderMaxValue = value;

                UpdateSliderMaxValue();
            }
        }

        /// <summary>
        /// SliderCurrentValue property.<br />
        /// Get or set the Current Value of Slider.
        /// </summary>
        /// <code>
        /// private void Test_TextItem_Property_SliderCurrentValue()
        /// {
        ///     TextItem ti = new TextItem();
        ///
        ///     ti.SliderCurrentValue = 10;
        /// }
        /// </code>
        public int? SliderCurrentValue
        {
            get
            {
                return sliderCurrentValue;
            }

            set
            {
                // ToString on a null int? gives an empty string, so logging a null value does not
                // throw.
                TNLog.I("value = " + value.ToString());

                sliderCurrentValue = value;

                UpdateSliderCurrentValue();
            }
        }

        /// <summary>
        /// ProgressMaxValue property.<br />
        /// Get or set the Maximum Value of ProgressBar.
        /// </summary>
        /// <code>
        /// private void Test_TextItem_Property_ProgressMaxValue()
        /// {
        ///     TextItem ti = new TextItem();
        ///
        ///     ti.ProgressMaxValue = 10;
        /// }
        /// </code>
        public uint? ProgressMaxValue
        {
            get
            {
                return progressBarMaxValue;
            }

            set
            {
                // Null is accepted. The minimum and maximum are not checked against each other
                // here.
                TNLog.I("value = " + value.ToString());

                progressBarMaxValue = value;

                UpdateProgressBarMaxValue();
            }
        }

        /// <summary>
        /// ProgressMinValue property.<br />
        /// Get or set the Minimum Value of ProgressBar.
        /// </summary>
        /// <code>
        /// private void Test_TextItem_Property_ProgressMinValue()
        /// {
        ///     TextItem ti = new TextItem();
        ///
        ///     ti.ProgressMinValue = 10;
        /// }
        /// </code>
        public uint? ProgressMinValue
        {
            get
            {
                return progressBarMinValue;
            }

            set
            {
                TNLog.I("value = " + value.ToString());

                progressBarMinValue = value;

                UpdateProgressBarMinValue();
            }
        }

        /// <summary>
        /// ProgressCurrentValue property.<br />
        /// Get or set the Current Value of ProgressBar.
        /// </summary>
        /// <code>
        /// private void Test_TextItem_Property_ProgressCurrentValue()
        /// {
        ///     TextItem ti = new TextItem();
        ///
        ///     ti.ProgressCurrentValue = 0;
        /// }
        /// </code>
        public uint? ProgressCurrentValue
        {
            get
            {
                return progressBarCurrentValue;
            }

            set
            {
                TNLog.I("value = " + value.ToString());

                progressBarCurrentValue = value;

                UpdateProgressBarCurrentValue();
            }
        }

        /// <summary>
        /// StateFocused property.<br />
        /// Get or set the focused status of TextItem.
        /// </summary>
        /// <code>
        /// private void Test_TextItem_Property_StateFocused()
        /// {
        ///     TextItem ti = new TextItem();
        ///
        ///     ti.StateFocused = true;
        /// }
        /// </code>
        public bool StateFocused
        {
            get
            {
                return isFocused;
            }

            set
            {
                TNLog.I("value = " + value.ToString());

                // Setting the current value again returns early, so the focus update and its
                // animations are not replayed.
                if (isFocused == value)
                {
                    return;
                }

                isFocused = value;

                UpdateFocusedState();
            }
        }

        /// <summary>
        /// StateSelected property.<br />
        /// Get or set the selected status of TextItem.
        /// </summary>
        /// <code>
        /// private void Test_TextItem_Property_StateSelected()
        /// {
        ///     TextItem ti = new TextItem();
        ///
        ///     ti.StateSelected = true;
        /// }
        /// </code>
        public bool StateSelected
        {
            get
            {
                return isSelected;
            }

            set
            {
                TNLog.I("value = " + value.ToString());

                // Setting the current value again returns early, so the selection update does not
                // run twice.
                if (isSelected == value)
                {
                    return;
                }

                isSelected = value;

                UpdateSelectedState();
            }
        }

        /// <summary>
        /// StateEnabled property.<br />
        /// Get or set the enabled status of TextItem.
        /// </summary>
        /// <code>
        /// private void Test_TextItem_Property_StateEnabled()
        /// {
        ///     TextItem ti = new TextItem();
        ///
        ///     ti.StateEnabled = true;
        /// }
        /// </code>
        public bool StateEnabled
        {
            get
            {
                return isEnabled;
            }

            set
            {
                TNLog.I("value = " + value.ToString());

                // Setting the current value again returns early, so the dim animations are not
                // restarted for the same state.
                if (isEnabled == value)
                {
                    return;
                }

                isEnabled = value;

                UpdateEnabledState();
            }
        }

        /// <summary>
        /// StateEditabled property.<br />
        /// Get or set the editable status of TextItem.
        /// </summary>
        /// <code>
        /// private void Test_TextItem_Property_StateEditabled()
        /// {
        ///     TextItem ti = new TextItem();
        ///
        ///     ti.StateEditabled = true;
        /// }
        /// </code>
        public bool StateEditabled
        {
            get
            {
                return isEditabled;
            }

            set
            {
                if (isEditabled == value)
                {
                    return;
                }

                isEditabled = value;

                // The check box is created on the first change of this flag. After that it is only
                // updated, with its state set before its visibility.
                if (checkBox == null)
                {
                    ApplyCheckBox();
                }
                else
                {
                    UpdateCheckBoxState();
                    UpdateCheckBoxShowEnabled();
                }
            }
        }

        /// <summary>
        /// SelectedState property.<br />
        /// Get or set the selected state
        /// </summary>
        /// <remarks>
        /// Please refer the SelectedStates enum ahead of this to view the possible values.
        /// </remarks>
        /// <code>
        /// private void Test_TextItem_Property_SelectedState()
        /// {
        ///     TextItem ti = new TextItem();
        ///
        ///     ti.SelectedState = TextItem.SelectedStates.Selected02;
        /// }
        /// </code>
        public TextItem.SelectedStates SelectedState
        {
            get
            {
                return selectedState;
            }

            set
            {
                if (selectedState == value)
                {
                    return;
                }

                // Only the check box reflects this state. The background and texts are not updated
                // here.
                selectedState = value;

                UpdateCheckBoxState();
            }
        }

        /// <summary>
        /// InformationIconURLArray property
        /// </summary>
        /// <remarks>
        /// The length of the array is limited to 4 and in such a case only the first 4 items of the array will be used.<br />
        /// If array is null, clears the informationIconArray<br />
        /// If array is not null, the informationIconURLArray will be cloned for internal use.
        /// </remarks>
        /// <code>
        /// private void Test_TextItem_Property_InformationIconURLArray()
        /// {
        ///     TextItem ti = new TextItem();
        ///
        ///     string[] temp = { "images/IMG_INFORMATION_CONFIG_SCREEN_RECORDING_CONN_LOCATION.png", "images/IMG_INFORMATION_CONFIG_SCREEN_RECORDING_CONN_ROTATION.png" };
        ///
        ///     ti.InformaitionURLArray = temp;
        /// }
        /// </code>
        public string[] InformaitionURLArray
        {
            get
            {
                // A copy is handed out so callers cannot change the stored URLs behind the item's
                // back. The result is null while no URLs are stored.
                return (string[])informationIconURLArray?.Clone();
            }

            set
            {
                // If value is null, clears the informationIconArray
                TNLog.I("call InformationIconURLArray");
                // A null value disposes the icon views and takes them out of informationRootView.
                // The row layout is still refreshed so the space the icons used is reclaimed.
                if (value == null)
                {
                    if (informationIconArray != null)
                    {
                        int iconArrayLength = informationIconArray.Length;
                        TNLog.I("iconArrayLength = " + iconArrayLength);

                        for (int i = 0; i < iconArrayLength; i++)
                        {
                            informationRootView.Remove(informationIconArray[i]);
                            informationIconArray[i].Dispose();
                            informationIconArray[i] = null;
                        }

                        informationIconArray = null;
                    }

                    UpdateComponentsByInformationIconEnabled();

                    return;
                }

                int valueLength = value.Length;
                TNLog.I("value length = " + valueLength);

                // If array is not null, the informationIconURLArray will be cloned for internal use.
                if (valueLength > informationIconMaxCount)
                {
                    valueLength = informationIconMaxCount;
                }

                // The URLs are copied into a new array, so later edits to the caller's array do
                // not reach the icons. An empty input array gives an empty internal array rather
                // than null.
                informationIconURLArray = new string[valueLength];

                for (int i = 0; i < valueLength; i++)
                {
                    informationIconURLArray[i] = value[i];
                    TNLog.I("i = " + i + ", url = " + informationIconURLArray[i]);
                }

                // The icon views are prepared before the URLs are applied to them. The row layout
                // is refreshed last, once the icon count is final.
                InitializeInformationIcon();

                ApplyInformationIcon();
                UpdateComponentsByInformationIconEnabled();
            }
        }

        /// <summary>
        /// MainIconType property<br />
        /// Represents the MainIconType of TextItem.
        /// </summary>
        /// <remarks>
        /// Please refer the MainIconTypes enum ahead of this to view the possible values.
        /// </remarks>
        /// <code>
        /// private void Test_TextItem_Property_MainIconType()
        /// {
        ///     TextItem ti = new TextItem();
        ///
        ///     ti.MainIconType = TextItem.MainIconTypes.Large;
        /// }
        /// </code>
        public TextItem.MainIconTypes MainIconType
        {
            get
            {
                return mainIconType;
            }

            set
            {
                if (mainIconType == value)
                {
                    return;
                }

                mainIconType = value;
                TNLog.I("mainIconType = " + mainIconType.ToString());

                // Sizes are applied before positions because positions depend on the new sizes.
                // Scrolling is rechecked last, once the final widths are known.
                ApplyMainIcon();

                ApplyMainTextSize();
                ApplyMainTextPosition();
                ApplySubText1Size();
                ApplySubText1Position();
                ApplyCheckIconPosition();

                UpdateMainTextScroll();
                UpdateSubText1Scroll();
            }
        }

        /// <summary>
        /// MainTextOccupyRatio property<br />
        /// Get or set the Main Text Occupy Ratio of area.
        /// </summary>
        /// <remarks>
        /// Valid Values are contained between 0.0f and 1.0f.<br />
        /// If value is out of range, the property would not be changed.
        /// </remarks>
        /// <code>
        /// private void Test_TextItem_Property_MainTextOccupyRatio()
        /// {
        ///     TextItem ti = new TextItem();
        ///
        ///     ti.MainTextOccupyRatio = 0.7f;
        /// }
        /// </code>
        public float? MainTextOccupyRatio
        {
            get
            {
                return mainTextOccupyRatio;
            }

            set
            {
                TNLog.I("ratio value = " + value.ToString());
                float min = 0.0f;

                // Both bounds are exclusive, so 0.0f and 1.0f are ignored along with anything
                // outside them. For example, 0.7f is stored, while 1.0f or -0.2f leaves the
                // previous ratio in place without any error. A null value makes both lifted
                // comparisons false, so null passes this check and clears the stored ratio.
                if (value <= min || value >= 1.0f)
                {
                    return;
                }

                mainTextOccupyRatio = value;

                // The main text is resized first, and then SubText1 is resized and repositioned to
                // the space that is left. Each is rechecked for scrolling after its width changes.
                ApplyMainTextSize();
                UpdateMainTextScroll();
                ApplySubText1Size();
                ApplySubText1Position();
                UpdateSubText1Scroll();
            }
        }

        /// <summary>
        /// SelectedType property.<br />
        /// Get or set the Selected Type.
        /// </summary>
        /// <remarks>
        /// Please refer the SelectedTypes enum ahead of this to view the possible values.
        /// </remarks>
        /// <code>
        /// private void Test_TextItem_Property_SelectedType()
        /// {
        ///     TextItem ti = new TextItem();
        ///
        ///     ti.SelectedType = TextItem.SelectedTypes.Type02;
        /// }
        /// </code>
        public TextItem.SelectedTypes SelectedType
        {
            get
            {
                return selectedType;
            }

            set
            {
                if (selectedType == value)
                {
                    return;
                }

                TNLog.I("selectedType = " + selectedType.ToString());

                selectedType = value;

                // The background, the check icon and the main text width all depend on the
                // selected type, so all three are refreshed.
                ApplyBgView();
                UpdateCheckIconBySelectedTypeChange();
                UpdateMainTextSizeBySelectedTypeChange();
            }
        }

        /// <summary>
        /// NormalType property.<br />
        /// Get or set the Normal Type.
        /// </summary>
        /// <remarks>
        /// Please refer the NormalTypes enum ahead of this to view the possible values.
        /// </remarks>
        /// <code>
        /// private void Test_TextItem_Property_NormalType()
        /// {
        ///     TextItem ti = new TextItem();
        ///
        ///     ti.NormalType = TextItem.NormalTypes.Modeless;
        /// }
        /// </code>
        public TextItem.NormalTypes NormalType
        {
            get
            {
                return normalType;
            }

            set
            {
                if (normalType == value)
                {
                    return;
                }

                TNLog.I("normalType = " + normalType.ToString());

                normalType = value;

                ApplyBgView();
            }
        }

        /// <summary>
        /// StateSubTextSlidingEnabled property.<br />
        /// Get or set the sliding enabled status of SubText1, SubText2.
        /// </summary>
        /// <code>
        /// private void Test_TextItem_Property_StateSubTextSlidingEnabled()
        /// {
        ///     TextItem ti = new TextItem();
        ///
        ///     ti.StateSubTextSlidingEnabled = true;
        /// }
        /// </code>
        public bool StateSubTextSlidingEnabled
        {
            get
            {
                return isSubTextSlidingEnabled;
            }

            set
            {
                if (isSubTextSlidingEnabled == value)
                {
                    return;
                }

                // Only the sub texts are affected; the main text scrolling is left as it is.
                isSubTextSlidingEnabled = value;

                UpdateSubText1Scroll();
                UpdateSubText2Scroll();
            }
        }

        /// <summary>
        /// A flag indicating whether the markup processing is enabled or not for the main text label.
        /// </summary>
        /// <remarks>
        /// If this flag is enabled, TextItem will not support Text color change and Text Attribute(Disable, UnderLine) change. 
        /// </remarks>
        /// <since_tizen> 5 </since_tizen>
        internal bool EnableMainTextMarkup
        {
            set
            {
                if (isMainTextEnalbeMarkup == value)
                {
                    return;
                }

                // The flag is stored even when no label exists yet. With markup on, text color and
                // text attribute changes are not supported.
                isMainTextEnalbeMarkup = value;

                if (mainText != null)
                {
                    TNLog.I("isMainTextEnalbeMarkup = " + isMainTextEnalbeMarkup.ToString());
                    mainText.EnableMarkup = value;
                }
            }
        }

        /// <summary>
        /// Dispose TextItem and all its children
        /// </summary>
        /// This will release all Resources TextItem holds.
        /// Calling methods after it has been disposed will cause exceptions.
        /// <param name="type">Dispose type.</param>
        protected override void Dispose(DisposeTypes type)
        {
            if (disposed)
            {
                return;
            }

            // Child views and animations are released only on explicit disposal. base.Dispose runs
            // for both dispose types, and the disposed check above makes a second call do nothing.
            if (type == DisposeTypes.Explicit)
            {
                if (focusInAni != null)
                {
                    // Each animation is stopped with Cancel before it is cleared and disposed, so
                    // none keeps running against views that are about to be disposed below.
                    focusInAni.Stop(AnimationPlayer.EndActions.Cancel);
                    focusInAni.Clear();
                    focusInAni.Dispose();
                    focusInAni = null;
                }

                if (focusOutAni != null)
                {
                    // The Finished handler is detached before Stop, so no finished callback
                    // reaches this item once disposal has started.
                    focusOutAni.Finished -= this.OnFocusOutAniFinished;
                    focusOutAni.Stop(AnimationPlayer.EndActions.Cancel);
                    focusOutAni.Clear();
                    focusOutAni.Dispose();
                    focusOutAni = null;
                }

                if (selectedInAni != null)
                {
                    selectedInAni.Stop(AnimationPlayer.EndActions.Cancel);
                    selectedInAni.Clear();
                    selectedInAni.Dispose();
                    selectedInAni = null;
                }

                if (selectedOutAni != null)
                {
                    selectedOutAni.Stop(AnimationPlayer.EndActions.Cancel);
                    selectedOutAni.Clear();
                    selectedOutAni.Dispose();
                    selectedOutAni = null;
                }

                if (dimInAni != null)
                {
                    dimInAni.Stop(AnimationPlayer.EndActions.Cancel);
                    dimInAni.Clear();
                    dimInAni.Dispose();
                    dimInAni = null;
                }

                if (dimOutAni != null)
                {
                    dimOutAni.Stop(AnimationPlayer.EndActions.Cancel);
                    dimOutAni.Clear();
                    dimOutAni.Dispose();
                    dimOutAni = null;
                }

                // Each child is detached from rootView before it is disposed. rootView itself is
                // removed only after all its children are gone.
                if (mainText != null)
                {
                    if (rootView != null)
                    {
                        rootView.Remove(mainText);
                    }

                    mainText.Dispose();
                    mainText = null;
                }

                if (subText1 != null)
                {
                    if (rootView != null)
                    {
                        rootView.Remove(subText1);
                    }

                    subText1.Dispose();
                    subText1 = null;
                }

                if (subText2 != null)
                {
                    if (rootView != null)
                    {
                        rootView.Remove(subText2);
                    }

                    subText2.Dispose();
                    subText2 = null;
                }

                if (mainIcon != null)
                {
                    if (rootView != null)
                    {
                        rootView.Remove(mainIcon);
                    }

                    mainIcon.Dispose();
                    mainIcon = null;
                }

                if (checkIcon != null)
                {
                    if (rootView != null)
                    {
                        rootView.Remove(checkIcon);
                    }

                    checkIcon.Dispose();
                    checkIcon = null;
                }

                if (listLineView != null)
                {
                    if (rootView != null)
                    {
                        rootView.Remove(listLineView);
                    }

                    listLineView.Dispose();
                    listLineView = null;
                }

                if (progressBar != null)
                {
                    if (rootView != null)
                    {
                        rootView.Remove(progressBar);
                    }

                    progressBar.Dispose();
                    progressBar = null;
                }

                if (switchObj != null)
                {
                    if (rootView != null)
                    {
                        rootView.Remove(switchObj);
                    }

                    switchObj.Dispose();
                    switchObj = null;
                }

                if (slider != null)
                {
                    if (rootView != null)
                    {
                        rootView.Remove(slider);
                    }

                    slider.Dispose();
                    slider = null;
                }

                if (checkBox != null)
                {
                    if (rootView != null)
                    {
                        rootView.Remove(checkBox);
                    }

                    checkBox.Dispose();
                    checkBox = null;
                }

                if (informationIconArray != null)
                {
                    for (int i = 0; i < informationIconArray.Length; i++)
                    {
                        if (rootView != null)
                        {
                            rootView.Remove(informationIconArray[i]);
                        }

                        informationIconArray[i].Dispose();
                        informationIconArray[i] = null;
                    }

                    informationIconArray = null;
                }

                if (informationRootView != null)
                {
                    if (rootView != null)
                    {
                        rootView.Remove(informationRootView);
                    }

                    informationRootView.Dispose();
                    informationRootView = null;
                }

                // backgroundView and rootView were added to this item directly rather than to
                // rootView, so they are removed from this item.
                if (backgroundView != null)
                {
                    this.Remove(backgroundView);
                    backgroundView.Dispose();
                    backgroundView = null;
                }

                if (rootView != null)
                {
                    this.Remove(rootView);
                    rootView.Dispose();
                    rootView = null;
                }

                // The handler added in Initialize is removed so the disposed item no longer
                // receives direction changes.
                this.UIDirectionChangedEvent -= this.OnUIDirectionChangedEvent;
            }

            base.Dispose(type);
        }

        /// <summary>
        /// OnUpdate callback
        /// </summary>
        /// <param name="attrs">Style attributes of TextItem.</param>
        protected override void OnUpdate(Control.Attributes attrs)
        {
            TNLog.I("OnUpdate callback");

            // If attributes is not TextItem.Attributes, return directly.
            if ((attrs is TextItem.Attributes previousAttrs) == false)
            {
                return;
            }

            UpdateAttributes(previousAttrs);

            ApplyAttributes();
        }

        /// <summary>
        /// Call the various initialization functions
        /// </summary>
        private void Initialize()
        {
            TNLog.I("Create mandatory components");

            // rootView is created before the background, and the background is then lowered below
            // it. The information root is created last.
            InitializeRootView();
            InitializeBGView();
            InitializeInformationRootView();

            // The handler is subscribed before the current direction is read, so the stored
            // direction starts from the system value.
            this.UIDirectionChangedEvent += this.OnUIDirectionChangedEvent;
            uiDirection = SystemProperty.Instance.UIDirection;
        }

        /// <summary>
        /// Create rootView
        /// </summary>
        private void InitializeRootView()
        {
            TNLog.I("Create RootView");

            // rootView fills the item and is centered on it. The text, icons and appended
            // components are later added to it.
            rootView = new View()
            {
                WidthResizePolicy = ResizePolicyType.FillToParent,
                HeightResizePolicy = ResizePolicyType.FillToParent,
                PositionUsesPivotPoint = true,
                ParentOrigin = Tizen.NUI.ParentOrigin.Center,
                PivotPoint = Tizen.NUI.PivotPoint.Center,
                Name = "RootView"
            };
            this.Add(rootView);
        }

        /// <summary>
        /// Create image view for showing background
        /// </summary>
        private void InitializeBGView()
        {
            TNLog.I("Create BGView");
            // Backgound view
            backgroundView = new ImageView()
            {
                WidthResizePolicy = ResizePolicyType.Fixed,
                HeightResizePolicy = ResizePolicyType.Fixed,
                PositionUsesPivotPoint = true,
                ParentOrigin = Tizen.NUI.ParentOrigin.Center,
                PivotPoint = Tizen.NUI.PivotPoint.Center,
                Name = "BgView"
            };
            this.Add(backgroundView);
            // Lowering only works once the view has a parent, so this must follow Add. It puts the
            // background behind rootView, which was added first.
            backgroundView.LowerToBottom();
        }
    }
}
