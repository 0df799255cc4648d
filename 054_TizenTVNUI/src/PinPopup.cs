/*
 * Collects a four- or eight-digit PIN on a focusable TV control and draws each entered digit as an
 * asterisk over its own slot image. The typing itself is done in an external number-pad
 * application, launched through AppControl. Initialize builds the view tree: a Popup holds a
 * container, which holds a content label and then either one body label carrying four slots or two
 * chained line labels carrying four slots each. Style Attributes that arrive through OnUpdate are
 * merged by UpdateAttributes and pushed to the views by ApplyComponents. Key presses move
 * focusedPinIndex, fill inputtedPins and raise the FocusChanged, PinInput and PinInputCompleted
 * events. A vconf key, both polled and watched, decides whether the current slot shows its
 * Selected or its Focused look.
 */
using System;
using System.Runtime.InteropServices;
using System.Collections.Generic;
using System.ComponentModel;
using Tizen.NUI;
using Tizen.NUI.BaseComponents;
using Tizen.Applications;
using Tizen.Applications.Exceptions;
using Tizen.TV.System;
using Tizen.TV.System.Information;

namespace Tizen.TV.NUI
{
    /// <summary>
    /// PinPopup class is a popup that can be used to receive PIN numbers. When a user tap ‘Center’ key or click it, show special pannel(screen magaement app) to user can input the PIN numbers.\n
    /// Button is located at bottom of the popup so the user can navigate the option using ‘Down’ key. Button itself has no focus indicator and Popup will have a specific focus indicator.
    /// Supported style is defined in below table.
    /// <table>
    /// <caption>Predefined style for PinPopup</caption>
    /// <tr>
    /// <td>"C_PIN1Line_White"</td>
    ///     <td>
    ///         <table border="1">
    ///             <tr>
    ///                 <td rowspan="11" align="left">unfocusable background image component for PIN 4 input inside</td>
    ///                 <td rowspan="8" align="left">focusable background image component for PIN 4 input inside</td>
    ///                 <td align="left">"C_PIN1Line_White_Normal_BG"</td>
    ///             </tr>
    ///             <tr><td align="left">"C_PIN1Line_White_Selected_BG"</td></tr>
    ///             <tr><td align="left">"C_PIN1Line_White_Focus_BG"</td></tr>
    ///             <tr><td align="left">"C_PIN1Line_White_Normal_Asterisk"</td></tr>
    ///             <tr><td align="left">"C_PIN1Line_White_Selected_Asterisk"</td></tr>
    ///             <tr><td align="left">"C_PIN1Line_White_Focus_Asterisk"</td></tr>
    ///             <tr><td align="left">"C_PIN1Line_White_Body"</td></tr>
    ///             <tr><td align="left">"C_PIN1Line_White_ContainView"</td></tr>
    ///             <tr><td align="left">"C_PIN1Line_White_Normal_Animation"</td></tr>
    ///             <tr><td align="left">"C_PIN1Line_White_Focus_Animation"</td></tr>
    ///             <tr><td align="left">"C_PIN1Line_White_Selected_Animation"</td></tr>
    ///             <tr><td align="left">-</td></tr>
    ///             <tr><td align="left">"C_PIN1Line_White_Content"</td></tr>
    ///             <tr><td align="left">-</td></tr>
    ///             <tr><td align="left">-</td></tr>
    ///         </table>
    ///     </td>
    ///    </tr>
    /// <tr>
    /// <td>"C_PIN2Line_White"</td>
    ///     <td>
    ///         <table border="1">
    ///             <tr>
    ///                 <td rowspan="11" align="left">unfocusable background image component for PIN 4 input inside</td>
    ///                 <td rowspan="8" align="left">focusable background image component for PIN 4 input inside</td>
    ///                 <td align="left">"C_PIN2Line_White_Normal_BG"</td>
    ///             </tr>
    ///             <tr><td align="left">"C_PIN2Line_White_Selected_BG"</td></tr>
    ///             <tr><td align="left">"C_PIN2Line_White_Focus_BG"</td></tr>
    ///             <tr><td align="left">"C_PIN2Line_White_Normal_Asterisk"</td></tr>
    ///             <tr><td align="left">"C_PIN2Line_White_Selected_Asterisk"</td></tr>
    ///             <tr><td align="left">"C_PIN2Line_White_Focus_Asterisk"</td></tr>
    ///             <tr><td align="left">"C_PIN2Line_White_Body"</td></tr>
    ///             <tr><td align="left">"C_PIN2Line_White_ContainView"</td></tr>
    ///             <tr><td align="left">"C_PIN2Line_White_Normal_Animation"</td></tr>
    ///             <tr><td align="left">"C_PIN2Line_White_Focus_Animation"</td></tr>
    ///             <tr><td align="left">"C_PIN2Line_White_Selected_Animation"</td></tr>
    ///             <tr><td align="left">-</td></tr>
    ///             <tr><td align="left">"C_PIN2Line_White_Content"</td></tr>
    ///             <tr><td align="left">-</td></tr>
    ///             <tr><td align="left">-</td></tr>
    ///         </table>
    ///     </td>
    ///    </tr>
    ///    </table>\n
    /// You can specify the class style parameter through constructor parameter \n
    /// You can also specify the style parameter through constructor parameter\n
    /// If you specify both class style parameter and style parameter , we will use the style parameter when we render the popup\n
    /// \n
    /// </summary>
    public class PinPopup : Control
    {
        /// <summary>
        /// Backing delegates for the four public events, combined with += and -= in custom
        /// accessors. Each stays null until something subscribes, so every raise goes through a
        /// null check or ?.Invoke.
        /// </summary>
        private EventHandler<PinInputEventArgs> pinInputHandler;
        private EventHandler<PinInputCompletedEventArgs> pinInputCompletedHandler;
        private EventHandler<ButtonClickEventArgs> buttonClickHandler;
        private EventHandler<FocusChangedEventArgs> focusChangedHandler;
        /// <summary>
        /// Static, so every instance reads and writes the same stored system-settings value:
        /// GetSavedPins reads it and SaveInputtedPins writes it.
        /// </summary>
        private static readonly Tizen.TV.System.Information.SystemSettingsKey pinKey = SystemSettingsKey.PinForScreenMirroring;
        /// <summary>
        /// Fixed pixel heights that ApplyComponents adds together to size containerView and the
        /// popup. The title and button heights are added only to the popup; the shadow height is
        /// added only in the one-row sum.
        /// </summary>
        private readonly float pinFieldInnerGabHeight = 8.0f;
        private readonly float pinFieldAreaHeight = 120.0f;
        private readonly float contentsViewPaddingHeight = 16.0f;
        private readonly float pinFieldPaddingHeight = 16.0f;
        private readonly float popupTitleAreaHeight = 136.0f;
        private readonly float popupButtonAreaHeight = 160.0f;
        private readonly float popupShadowAreaHeight = 48.0f;
        /// <summary>
        /// Merged style state, created by the constructors before Initialize runs. The Apply*
        /// methods dereference it without a null check. UpdateAttributes copies in only the
        /// non-null parts of each incoming Attributes, so any field left unspecified keeps its
        /// earlier value.
        /// </summary>
        private Attributes attributes = null;
        private TextAttributes contentsProperty; //!< The contents text attribute
        private TextAttributes bodyProperty; //!< The body text attribute
        private TextAttributes pin1LineProperty; //!< The pin1 text attribute
        private TextAttributes pin2LineProperty; //!< The pin2 text attribute
        /// <summary>
        /// Set once in Initialize. Their product, 4 or 8, sizes every per-slot array below.
        /// </summary>
        private int numberOfRow = 0;
        private int numberOfPinsPerRow = 0;
        /// <summary>
        /// The index focus came from before the latest move, used as FromIndex in FocusChanged
        /// events and to pick which asterisk animates. Indices 0..n-1 are slots; n plus a button
        /// index stands for a popup button.
        /// </summary>
        private int previousFocusedIndex = 0;
        /// <summary>
        /// Cursor slot in the range 0..n-1. A digit advances it, BackSpace moves it back but not
        /// below 0, and once the last slot is filled it stays on the last slot.
        /// </summary>
        private int focusedPinIndex = 0;
        /// <summary>
        /// One entry per slot: -1 means empty, 0 to 9 is an entered digit. GetInputtedPins hands
        /// out this same array.
        /// </summary>
        private int[] inputtedPins;
        /// <summary>
        /// contentLabel's LineCount times PointSize, or 0 when its text is empty. It is recomputed
        /// by UpdateComponentsPosition and added into the body label's Y offset and into the
        /// container height.
        /// </summary>
        private float contentsTextHeight = 0;

        private View containerView = null;
        /// <summary>
        /// Parallel arrays sharing a slot index: each asterisk image is a child of the background
        /// image with the same index.
        /// </summary>
        private ImageView[] pinBgImageArray = null;
        private ImageView[] pinAsteriskImageArray = null;
        private View contentLabelView = null;
        private TextLabel contentLabel = null;
        private TextLabel bodyLabel = null;
        private TextLabel pin1LineLabel = null;
        private TextLabel pin2LineLabel = null;
        private Popup popup = null;
        /// <summary>
        /// Five players per slot. ApplyAnimationAttrs binds each one to a scale target, and the
        /// key, focus and vconf paths choose which one to play for the current state.
        /// </summary>
        private AnimationPlayer[] selectedAniArray = null;
        private AnimationPlayer[] normalAniArray = null;
        private AnimationPlayer[] focusedAniArray = null;
        private AnimationPlayer[] asteriskShowAniArray = null;
        private AnimationPlayer[] asteriskHideAniArray = null;
        /// <summary>
        /// Vconf key whose integer value is 1 while the number pad is shown. Any other value is
        /// treated as hidden.
        /// </summary>
        private const string numberPadKeyValue = "memory/function-osd/number_pad_show";

        /// <summary>
        /// Set when the last slot receives a digit. OnKeyEvent then ignores every key, navigation
        /// included, until ResetPins clears it.
        /// </summary>
        private bool isEventBlock = false;
        /// <summary>
        /// Set by the Up key handler just before it focuses this control, so OnFocusGained skips
        /// starting the timer. It is cleared on every focus gain.
        /// </summary>
        private bool isPinGainedFocusFromUpPress = false;
        /// <summary>
        /// Set when OnButtonFocusChangedEvent has already reported a move from the buttons back to
        /// a slot. The next slot-side SendFocusChangeEvent consumes the flag and sends nothing, so
        /// the move is reported once.
        /// </summary>
        private bool isFocusChangedEventProcessed = false;
        private readonly string MOREKEY = "more_key";
        /// <summary>
        /// Started by OnFocusGained and stopped by OnTimerTick after its first tick, so it launches
        /// the number pad once, about 200 ms after focus arrives.
        /// </summary>
        Tizen.NUI.Timer timer;

        /// <summary>
        /// The enum values double as indices into attributes.PinBgImageAttrs: 0 Normal, 1 Focused,
        /// 2 Selected. That array therefore needs at least three entries.
        /// </summary>
        private enum StateType
        {
            Normal = 0,
            Focused = 1,
            Selected = 2
        }

        /// <summary>
        /// Constructor of PinPopup Class which creates PinPopup with pin 4.
        /// </summary>
        public PinPopup()
        {
            // The field initializer makes this always null here. The Attributes object must exist
            // before any Apply* method runs.
            if (attributes == null)
            {
                attributes = new Attributes();
            }

            // The parameterless form gives one row of four slots, the same as the
            // "C_PIN1Line_White" style.
            Initialize(1, 4);
        }

        /// <summary>
        /// Constructor of PinPopup Class with style
        /// </summary>
        /// <param name="style">key value : "C_PIN1Line_White", "C_PIN2Line_White"</param>
        /// <param name="numberOfPinsPerRow">numberOfPinsPerRow == 4 : default</param>
        /// <exception cref="ArgumentException">Throw exception when invalid style keyValue is used.</exception>
        public PinPopup(string style, int numberOfPinsPerRow = 4) : base(style, null)
        {
            // The style string also goes to the base Control constructor. numberOfPinsPerRow is
            // only logged here: both supported styles pass 4 to Initialize.
            TNLog.D("style = " + style + ", numberOfPinsPerRow = " + numberOfPinsPerRow);

            if (attributes == null)
            {
                attributes = new Attributes();
            }

            // The style string selects the row count: one row builds a body label holding four
            // slots, two rows build two line labels holding four slots each. Any other string
            // throws ArgumentException after the base constructor has already run.
            switch (style)
            {
                case "C_PIN1Line_White":
                {
                    Initialize(1, 4);
                    break;
                }
                case "C_PIN2Line_White":
                {
                    Initialize(2, 4);
                    break;
                }
                default:
                {
                    throw new ArgumentException(style + "is not supported.");
                }
            }
        }

        /// <summary>
        /// FocusChanged Event.
        /// </summary>
        /// <since_tizen> 9 </since_tizen>
        public event EventHandler<FocusChangedEventArgs> FocusChangedEvent
        {
            // Plain delegate combination: the same handler added twice is invoked twice, and
            // removing it removes one occurrence.
            add
            {
                focusChangedHandler += value;
            }
            remove
            {
                focusChangedHandler -= value;
            }
        }

        /// <summary>
        /// ButtonClick Event.
        /// </summary>
        /// <since_tizen> 9 </since_tizen>
        public event EventHandler<ButtonClickEventArgs> ButtonClickEvent
        {
            add
            {
                buttonClickHandler += value;
            }
            remove
            {
                buttonClickHandler -= value;
            }
        }

        /// <summary>
        /// PinInput Event.
        /// </summary>
        /// <since_tizen> 9 </since_tizen>
        public event EventHandler<PinInputEventArgs> PinInputEvent
        {
            add
            {
                pinInputHandler += value;
            }
            remove
            {
                pinInputHandler -= value;
            }
        }

        /// <summary>
        /// Complete PinInput Event.
        /// </summary>
        /// <since_tizen> 9 </since_tizen>
        public event EventHandler<PinInputCompletedEventArgs> PinInputCompletedEvent
        {
            add
            {
                pinInputCompletedHandler += value;
            }
            remove
            {
                pinInputCompletedHandler -= value;
            }
        }

        /// <summary>
        /// Gets inputted pins.
        /// </summary>
        /// <since_tizen> 9 </since_tizen>
        public int[] GetInputtedPins()
        {
            // Returns the live internal array, not a copy, so a caller's writes change the popup's
            // own state. Unfilled slots hold -1.
            return inputtedPins;
        }

        /// <summary>
        /// Gets saved pins.
        /// </summary>
        /// <since_tizen> 9 </since_tizen>
        public int[] GetSavedPins()
        {
            // GetPinsFromVconf maps null to an empty string, so an unset value yields an empty
            // array rather than an exception.
            string pins = GetPinsFromVconf();
            TNLog.I("pins.Length = " + pins.Length, "GetSavedPins");

            int[] savedPins = new int[pins.Length];

            for (int i = 0; i < pins.Length; i++)
            {
                // Each character becomes a number by subtracting '0'. For example, "1234" gives
                // {1,2,3,4}.
                savedPins[i] = pins[i] - '0';
                TNLog.I("i = " + i, "GetSavedPins");
            }

            return savedPins;
        }

        /// <summary>
        /// Save the inputted pinds.
        /// </summary>
        /// <since_tizen> 9 </since_tizen>
        public void SaveInputtedPins()
        {
            // Builds a four-character string from entries 0 to 3, adding '0' to each. For example,
            // {5,0,7,2} becomes "5072". Only the first four entries are written, even in the
            // eight-slot layout.
            string pins = string.Empty;

            for (int i = 0; i < 4; i++)
            {
                pins = pins + (char)(inputtedPins[i] + '0');
            }

            // UpdatePinByNumberKeyInput reads this value back through GetSavedPins when a
            // four-slot entry is completed.
            SystemSettings.SetValueString(pinKey, pins);
        }

        /// <summary>
        /// Reset pind.
        /// </summary>
        /// <since_tizen> 9 </since_tizen>
        public void ResetPins()
        {
            TNLog.D("reset pins", "ResetPins");

            // Moves the cursor back to slot 0 and clears isEventBlock, which re-enables key
            // handling after a completed entry.
            previousFocusedIndex = 0;
            focusedPinIndex = 0;
            isEventBlock = false;

            if (inputtedPins != null)
            {
                int size = inputtedPins.Length;
                for (int i = 0; i < size; i++)
                {
                    // -1 marks each slot as empty again.
                    inputtedPins[i] = -1;
                }
            }

            // Redraws with focusedPinIndex now 0. Slot 0 gets the Focused or Selected image and
            // the others Normal. With four or eight slots, no index is below 0, so every asterisk
            // is hidden at scale 0.
            ApplyPinBgImageAttrs();
            ApplyPinAsteriskImageAttrs();

            // Scales are set directly rather than animated, so slot 0 appears enlarged
            // immediately: 1.1 while the pad is shown, 1.05 otherwise, and 1.0 for every other
            // slot. These literals are separate from the ratios in AnimationAttrs.
            bool isNumberPadShow = CheckNumberPadState();
            int pinCount = pinBgImageArray.Length;

            for (int index = 0; index < pinCount; index++)
            {
                if (index == 0)
                {
                    if (isNumberPadShow)
                    {
                        pinBgImageArray[index].ScaleX = 1.1f;
                        pinBgImageArray[index].ScaleY = 1.1f;
                    }
                    else
                    {
                        pinBgImageArray[index].ScaleX = 1.05f;
                        pinBgImageArray[index].ScaleY = 1.05f;
                    }
                }
                else
                {
                    pinBgImageArray[index].ScaleX = 1.0f;
                    pinBgImageArray[index].ScaleY = 1.0f;
                }
            }
        }

        /// <summary>
        /// Sets/Gets the title text.
        /// </summary>
        /// <since_tizen> 9 </since_tizen>
        public string TitleText
        {
            set
            {
                TNLog.D("value = " + value, "TitleText");
                // Forwards to the inner popup only; the property has no getter.
                if (popup != null)
                {
                    popup.TitleText = value;
                }
            }
        }

        /// <summary>
        /// Sets/Gets the body text.
        /// </summary>
        /// <since_tizen> 9 </since_tizen>
        public string BodyText
        {
            set
            {
                TNLog.I("value = " + value, "BodyText");
                // The body label's wrapped height depends on its text, so the layout is recomputed
                // after every change.
                if (bodyLabel != null)
                {
                    bodyLabel.Text = value;
                }

                // Unlike the contents and pin-line setters, this one does not call
                // ApplyComponents, so the container and popup heights are not recomputed here.
                UpdateComponentsPosition();
            }
        }

        /// <summary>
        /// Sets/Gets the content text.
        /// </summary>
        /// <since_tizen> 9 </since_tizen>
        public string ContentsText
        {
            set
            {
                TNLog.I("value = " + value, "ContentsText");

                if (contentLabel != null)
                {
                    // Order matters: UpdateComponentsPosition first recomputes contentsTextHeight
                    // from the new text, then ApplyComponents uses it for the body offset and the
                    // total height. Reversed, the sizes would use the old height.
                    contentLabel.Text = value;
                }

                UpdateComponentsPosition();
                ApplyComponents();
            }
        }

        /// <summary>
        /// Sets/Gets the pin1 text.
        /// </summary>
        /// <since_tizen> 9 </since_tizen>
        public string Pin1LineText
        {
            set
            {
                TNLog.I("value = " + value, "Pin1LineText");

                if (pin1LineLabel != null)
                {
                    // The line labels exist only in the two-row layout. In the one-row layout the
                    // text is dropped but relayout still runs.
                    pin1LineLabel.Text = value;
                }

                UpdateComponentsPosition();
                ApplyComponents();
            }
        }

        /// <summary>
        /// Sets/Gets the pin2 text.
        /// </summary>
        /// <since_tizen> 9 </since_tizen>
        public string Pin2LineText
        {
            set
            {
                TNLog.I("value = " + value, "Pin2LineText");

                if (pin2LineLabel != null)
                {
                    pin2LineLabel.Text = value;
                }

                UpdateComponentsPosition();
                ApplyComponents();
            }
        }

        /// <summary>
        /// Sets/Gets the button count.
        /// </summary>
        /// <since_tizen> 9 </since_tizen>
        public int ButtonCount
        {
            set {

                // Accepts only 1 to 3. Zero, negative values and 4 or more throw. popup is used
                // without a null check; Initialize always creates it.
                if (value <= 0 || value >= 4)
                {
                    throw new ArgumentException("UX principle doesn't allow more than 4 button or less than 0 button");
                }

                popup.ButtonCount = value;
            }
        }

        /// <summary>
        /// Set the button text
        /// </summary>
        /// <since_tizen> 9 </since_tizen>
        public void SetButtonText(int index, string text)
        {
            // The index is passed straight to the Popup without checking.
            popup.SetButtonText(index, text);
        }

        /// <summary>
        /// Gets the button text
        /// </summary>
        /// <since_tizen> 9 </since_tizen>
        public string GetButtonText(int index)
        {
            // The index is passed straight to the Popup without checking.
            return popup.GetButtonText(index);
        }

        /// <summary>
        /// Sets/Gets the button text.
        /// Please do not use ! This will be deprecated! Please use SetButtonText instead
        /// </summary>
        /// <since_tizen> 9 </since_tizen>
        [EditorBrowsable(EditorBrowsableState.Never)]
        [Obsolete("Please do not use! This will be deprecated! Please use SetButtonText API")]
        public string ButtonText
        {
            set
            {
                TNLog.D("value = " + value, "ButtonText");

                if (popup != null)
                {
                    // Writes only button 0.
                    popup.SetButtonText(0, value);
                }
            }
        }

        /// <summary>
        /// Sets/Gets the text attribute of the content.
        /// </summary>
        /// <since_tizen> 9 </since_tizen>
        public TextAttributes ContentsTextProperty
        {
            get
            {
                return contentsProperty;
            }
            set
            {
                // Applied immediately. ApplyContentsTextAttrs overwrites contentsProperty from
                // attributes.textStyle whenever attributes.ContentsTextAttrs is set, so a value
                // set here can be replaced on the next style update or ContentsText change.
                this.contentsProperty = value;
                ApplyAttributes(contentLabel, contentsProperty);
            }
        }

        /// <summary>
        /// Sets/Gets the text attribute of the body.
        /// </summary>
        /// <since_tizen> 9 </since_tizen>
        public TextAttributes BodyTextProperty
        {
            get
            {
                return bodyProperty;
            }
            set
            {
                // Applied immediately, but ApplyBodyTextAttrs replaces bodyProperty whenever
                // attributes.BodyTextAttrs is set.
                this.bodyProperty = value;
                ApplyAttributes(bodyLabel, bodyProperty);
            }
        }

        /// <summary>
        /// Sets/Gets the text attribute of the pin1 line.
        /// </summary>
        /// <since_tizen> 9 </since_tizen>
        public TextAttributes Pin1LineTextProperty
        {
            get
            {
                return pin1LineProperty;
            }
            set
            {
                // Applied immediately, but ApplyPin1TextAttrs replaces this whenever
                // attributes.Pin1LineTextAttrs is set. pin1LineLabel exists only in the two-row
                // layout.
                this.pin1LineProperty = value;
                ApplyAttributes(pin1LineLabel, pin1LineProperty);
            }
        }

        /// <summary>
        /// Sets/Gets the text attribute of the pin2 line.
        /// </summary>
        /// <since_tizen> 9 </since_tizen>
        public TextAttributes Pin2LineTextProperty
        {
            get
            {
                return pin2LineProperty;
            }
            set
            {
                // Applied immediately, but ApplyPin2TextAttrs replaces this whenever
                // attributes.Pin2LineTextAttrs is set. pin2LineLabel exists only in the two-row
                // layout.
                this.pin2LineProperty = value;
                ApplyAttributes(pin2LineLabel, pin2LineProperty);
            }
        }

        /// <summary>
        /// It is called if the focus is obtained.
        /// </summary>
        /// <since_tizen> 9 </since_tizen>
        public override void OnFocusGained()
        {
            TNLog.I("on focus gained, isPinGainedFocusFromUpPress = " + isPinGainedFocusFromUpPress, "OnFocusGained");
            // The current slot is drawn Focused and animated, even while the pad is shown. The
            // FocusChanged event follows with FromIndex previousFocusedIndex and ToIndex
            // focusedPinIndex, unless OnButtonFocusChangedEvent already reported this move.
            UpdateFocusedPinBetweenNormalAndFocused(true);
            SendFocusChangeEvent(false);
            // When focus came through the Up key handler, the timer is not started and the pad is
            // not launched automatically. Any other focus gain launches it after one 200 ms tick.
            if (!isPinGainedFocusFromUpPress)
            {
                if (timer != null)
                {
                    timer.Start();
                }
            }

            isPinGainedFocusFromUpPress = false;

            // Grabbing XF86More at the topmost position lets OnKeyEventFromWindow receive it while
            // the slots have focus. OnFocusLost and Dispose release it.
            TVWindow.GrabKey(Window.Instance, "XF86More", TVKeyGrabModes.TopmostPosition);
        }

        /// <summary>
        /// It is called if the focus is lost.
        /// </summary>
        /// <since_tizen> 9 </since_tizen>
        public override void OnFocusLost()
        {
            TNLog.I("on focus lost", "OnFocusLost");
            // Stopping the timer cancels a pending automatic launch if focus leaves within the 200
            // ms interval.
            if (timer != null)
            {
                timer.Stop();
            }
            TVWindow.UnGrabKey(Window.Instance, "XF86More", TVKeyGrabModes.TopmostPosition);
        }

        /// @brief Called after a Control has been updated.
        ///
        /// @attention Subclasses of TvControl may implement this methods.
        /// In this way, subclasses can apply attributes in their style.
        /// When Control::Update is called, it will call this method.
        protected override void OnUpdate(Control.Attributes attrs)
        {
            // Only PinPopup.Attributes are handled; any other attribute type is ignored without
            // effect.
            Attributes popupAttr = attrs as Attributes;

            if (popupAttr != null)
            {
                TNLog.D("update with attributes", "OnUpdate");
                // Merge first, then apply. The Apply* methods read only the merged copy in the
                // attributes field, never attrs directly.
                UpdateAttributes(popupAttr);
                ApplyComponents();
            }
        }

        /// <summary>
        /// Dispose() function's implement to release the resources allocated for this class.
        /// </summary>
        /// <param name="type">Enumeration whether Disposing or not</param>
        protected override void Dispose(DisposeTypes type)
        {
            // A second call returns at once, so nothing is released twice.
            if (disposed)
                return;

            // Children, handlers and animations are released only on explicit disposal; both paths
            // still reach base.Dispose.
            if (type == DisposeTypes.Explicit)
            {
                // The pad is hidden, the key grab released and the window handler detached first,
                // so later XF86More presses no longer reach this instance.
                HideNumberPad();
                TVWindow.UnGrabKey(Window.Instance, "XF86More", TVKeyGrabModes.TopmostPosition);
                Window.Instance.KeyEvent -= OnKeyEventFromWindow;

                // Tick is unsubscribed before Stop and Dispose so that no tick runs on a disposed
                // popup.
                if (timer != null)
                {
                    timer.Tick -= OnTimerTick;
                    timer.Stop();
                    timer.Dispose();
                    timer = null;
                }

                // Each of the five animation arrays gets the same treatment: stop with Cancel,
                // dispose, null the entry, then null the array.
                if(normalAniArray != null)
                {
                    int num = normalAniArray.Length;
                    for(int index=0; index<num; index++)
                    {
                        if(normalAniArray[index] != null)
                        {
                            normalAniArray[index].Stop(AnimationPlayer.EndActions.Cancel);
                            normalAniArray[index].Dispose();
                            normalAniArray[index] = null;
                        }
                    }

                    normalAniArray = null;
                }

                if(focusedAniArray != null)
                {
                    int num = focusedAniArray.Length;
                    for(int index=0; index<num; index++)
                    {
                        if(focusedAniArray[index] != null)
                        {
                            focusedAniArray[index].Stop(AnimationPlayer.EndActions.Cancel);
                            focusedAniArray[index].Dispose();
                            focusedAniArray[index] = null;
                        }
                    }

                    focusedAniArray = null;
                }

                if (selectedAniArray != null)
                {
                    int num = selectedAniArray.Length;
                    for(int index=0; index<num; index++)
                    {
                        if(selectedAniArray[index] != null)
                        {
                            selectedAniArray[index].Stop(AnimationPlayer.EndActions.Cancel);
                            selectedAniArray[index].Dispose();
                            selectedAniArray[index] = null;
                        }
                    }

                    selectedAniArray = null;
                }

                if (asteriskShowAniArray != null)
                {
                    int num = asteriskShowAniArray.Length;
                    for(int index=0; index<num; index++)
                    {
                        if(asteriskShowAniArray[index] != null)
                        {
                            asteriskShowAniArray[index].Stop(AnimationPlayer.EndActions.Cancel);
                            asteriskShowAniArray[index].Dispose();
                            asteriskShowAniArray[index] = null;
                        }
                    }

                    asteriskShowAniArray = null;
                }

                if (asteriskHideAniArray != null)
                {
                    int num = asteriskHideAniArray.Length;
                    for(int index=0; index<num; index++)
                    {
                        if(asteriskHideAniArray[index] != null)
                        {
                            asteriskHideAniArray[index].Stop(AnimationPlayer.EndActions.Cancel);
                            asteriskHideAniArray[index].Dispose();
                            asteriskHideAniArray[index] = null;
                        }
                    }

                    asteriskHideAniArray = null;
                }

                // The asterisks are removed from their slot images while pinBgImageArray is still
                // populated. This step must stay ahead of the background-image loop below, which
                // nulls that array.
                if(pinAsteriskImageArray != null)
                {
                    int num = pinAsteriskImageArray.Length;
                    for(int index=0; index<num; index++)
                    {
                        if(pinAsteriskImageArray[index] != null)
                        {
                            pinBgImageArray[index].Remove(pinAsteriskImageArray[index]);
                            pinAsteriskImageArray[index].Dispose();
                            pinAsteriskImageArray[index] = null;
                        }
                    }

                    pinAsteriskImageArray = null;
                }

                // Slot images are unparented from whichever label holds them: the body label or
                // one of the two line labels.
                if(pinBgImageArray != null)
                {
                    int num = pinBgImageArray.Length;
                    for(int index=0; index<num; index++)
                    {
                        if(pinBgImageArray[index] != null)
                        {
                            pinBgImageArray[index].Unparent();
                            pinBgImageArray[index].Dispose();
                            pinBgImageArray[index] = null;
                        }
                    }

                    pinBgImageArray = null;
                }

                // Labels are detached from their actual parents: the content label from
                // contentLabelView, the body label from containerView, and the line labels through
                // Unparent, because pin1 sits under contentLabel and pin2 under pin1.
                if(contentLabel != null)
                {
                    contentLabelView.Remove(contentLabel);
                    contentLabel.Dispose();
                    contentLabel = null;
                }

                if(bodyLabel != null)
                {
                    containerView.Remove(bodyLabel);
                    bodyLabel.Dispose();
                    bodyLabel = null;
                }

                if (pin1LineLabel != null)
                {
                    pin1LineLabel.Unparent();
                    pin1LineLabel.Dispose();
                    pin1LineLabel = null;
                }

                if (pin2LineLabel != null)
                {
                    pin2LineLabel.Unparent();
                    pin2LineLabel.Dispose();
                    pin2LineLabel = null;
                }

                // Children go before parents: contentLabelView, then containerView, then the popup
                // itself.
                if (contentLabelView != null)
                {
                    containerView.Remove(contentLabelView);
                    contentLabelView.Dispose();
                    contentLabelView = null;
                }

                if (containerView != null)
                {
                    // The touch handler is removed before the container is disposed.
                    containerView.TouchEvent -= OnTouchEvent;

                    popup.Remove(containerView);
                    containerView.Dispose();
                    containerView = null;
                }

                if (popup != null)
                {
                    // All three popup subscriptions are removed. Removing FocusChangedEvent is
                    // harmless even if it was never added.
                    popup.FocusGained -= OnButtonFocusGained;
                    popup.PopupEvent -= OnButtonClickEvent;
                    popup.FocusChangedEvent -= OnButtonFocusChangedEvent;

                    Remove(popup);
                    popup.Dispose();
                    popup = null;
                }

                // After this, neither OnKeyEvent nor NumberPadStateVConfCB is invoked for this
                // instance.
                KeyEvent -= OnKeyEvent;

                Vconf.IgnoreKeyChanged(numberPadKeyValue, NumberPadStateVConfCB);
            }

            base.Dispose(type);
        }

        /// <summary>
        /// Target application invoke numberpad through AppControl
        /// </summary>
        /// <since_tizen> 9 </since_tizen>
        private void ShowNumberPad(string keyName = "")
        {
            // Sends a launch request to the number-pad application id with type NUM_PIN and tts
            // skip. The timer, Return key and touch paths pass no key name; only the XF86More path
            // adds launch_mode. Only LaunchRejectedException is caught and logged; any other
            // exception propagates.
            try
            {
                AppControl appControl = new AppControl
                {
                    ApplicationId = "org.tizen.function-osd"
                };

                // An object initializer never yields null, so this check always passes.
                if (appControl != null)
                {
                    appControl.ExtraData.Add("type", "NUM_PIN");
                    appControl.ExtraData.Add("tts", "skip");

                    if (keyName == MOREKEY)
                    {
                        TNLog.I("keyName = more_key", "ShowNumberPad");
                        appControl.ExtraData.Add("launch_mode", keyName);
                    }

                    AppControl.SendLaunchRequest(appControl);
                }

                TNLog.I("show number pad", "ShowNumberPad");
            }
            catch (LaunchRejectedException ex)
            {
                TNLog.E("Applications.Exceptions.LaunchRejectedException = " + ex, "ShowNumberPad");
            }
        }

        /// <summary>
        /// Target application wants to hide numberpad through AppControl
        /// </summary>
        /// <since_tizen> 9 </since_tizen>
        private void HideNumberPad()
        {
            // Targets the same application id but sends only cmd=hide. Dispose calls this on
            // explicit disposal.
            try
            {
                AppControl appControl = new AppControl
                {
                    ApplicationId = "org.tizen.function-osd"
                };

                if (appControl != null)
                {
                    appControl.ExtraData.Add("cmd", "hide");
                    AppControl.SendLaunchRequest(appControl);
                }

                TNLog.I("hide number pad", "HideNumberPad");
            }
            catch (LaunchRejectedException ex)
            {
                TNLog.E("Applications.Exceptions.LaunchRejectedException = " + ex, "HideNumberPad");
            }
        }

        /// <summary>
        /// Initialize the member components.
        /// </summary>
        /// <since_tizen> 9 </since_tizen>
        private void Initialize(int numberOfRow, int numberOfPinsPerRow)
        {
            // Called exactly once per instance, from a constructor. It sets counts and state,
            // builds the view tree and per-slot arrays, loads default fonts and subscribes to
            // window, key and vconf notifications.
            TNLog.D("initial components, numberOfRow = " + numberOfRow + ", numberOfPinsPerRow = " + numberOfPinsPerRow, "Initialize");
            this.numberOfRow = numberOfRow;

            // A zero or negative count falls back to 4. Both constructors pass 4.
            if (numberOfPinsPerRow <= 0)
            {
                numberOfPinsPerRow = 4;
            }

            this.numberOfPinsPerRow = numberOfPinsPerRow;
            previousFocusedIndex = 0;
            focusedPinIndex = 0;
            // Must be focusable so the focus manager can land here; that focus entry runs
            // OnFocusGained.
            Focusable = true;
            isEventBlock = false;
            isPinGainedFocusFromUpPress = false;
            Name = "PinPopup";

            // Not started here; OnFocusGained starts it.
            timer = new Tizen.NUI.Timer(200);
            timer.Tick += OnTimerTick;

            // The popup fills this control, centered, with one button focused at index 0.
            // PopupEvent forwards clicks, and FocusGained returns the current slot to Normal.
            // FocusChangedEvent is subscribed only later, in SendFocusChangeEvent.
            popup = new Popup("C_PopupBasic_WhiteBottom");
            popup.Focusable = true;
            popup.PositionUsesPivotPoint = true;
            popup.ParentOrigin = ParentOrigin.Center;
            popup.PivotPoint = PivotPoint.Center;
            popup.ButtonCount = 1;
            popup.FocusedButtonIndex = 0;
            popup.WidthResizePolicy = ResizePolicyType.FillToParent;
            popup.HeightResizePolicy = ResizePolicyType.FillToParent;
            popup.PopupEvent += OnButtonClickEvent;
            popup.FocusGained += OnButtonFocusGained;
            Add(popup);

            // Anchored at the popup's top center and raised to the top so the slots draw above
            // other popup content. A touch anywhere in it can launch the pad.
            containerView = new View();
            containerView.PositionUsesPivotPoint = true;
            containerView.ParentOrigin = ParentOrigin.TopCenter;
            containerView.PivotPoint = PivotPoint.TopCenter;
            popup.Add(containerView);
            containerView.RaiseToTop();

            containerView.TouchEvent += OnTouchEvent;

            // Sits 20 pixels below the container's top and centers contentLabel.
            // UpdateComponentsPositionForContentsText sets its size.
            contentLabelView = new View();
            contentLabelView.PositionUsesPivotPoint = true;
            contentLabelView.ParentOrigin = ParentOrigin.TopCenter;
            contentLabelView.PivotPoint = PivotPoint.TopCenter;
            contentLabelView.Position2D = new Position2D(0, 20);
            containerView.Add(contentLabelView);

            contentLabel = new TextLabel();
            contentLabel.PositionUsesPivotPoint = true;
            contentLabel.ParentOrigin = ParentOrigin.Center;
            contentLabel.PivotPoint = PivotPoint.Center;
            contentLabel.MultiLine = true;
            contentLabel.HorizontalAlignment = HorizontalAlignment.Center;
            contentLabel.MatchSystemLanguageDirection = true;
            contentLabelView.Add(contentLabel);

            // One row: bodyLabel is a child of the container, and all four slot images hang from
            // its bottom edge, so they move with the body text's height.
            if(numberOfRow == 1)
            {
                bodyLabel = new TextLabel();
                bodyLabel.PositionUsesPivotPoint = true;
                bodyLabel.ParentOrigin = ParentOrigin.TopCenter;
                bodyLabel.PivotPoint = PivotPoint.TopCenter;
                bodyLabel.MultiLine = true;
                bodyLabel.HorizontalAlignment = HorizontalAlignment.Center;
                bodyLabel.MatchSystemLanguageDirection = true;
                containerView.Add(bodyLabel);
            }
            else if(numberOfRow == 2)
            {
                // Two rows: pin1LineLabel hangs below contentLabel (parent origin bottom-center,
                // pivot top-center), and pin2LineLabel hangs below pin1LineLabel in the same way.
                // Each line label carries four slots at its bottom edge.
                pin1LineLabel = new TextLabel();
                pin1LineLabel.PositionUsesPivotPoint = true;
                pin1LineLabel.ParentOrigin = ParentOrigin.BottomCenter;
                pin1LineLabel.PivotPoint = PivotPoint.TopCenter;
                pin1LineLabel.MultiLine = true;
                pin1LineLabel.HorizontalAlignment = HorizontalAlignment.Center;
                pin1LineLabel.MatchSystemLanguageDirection = true;
                contentLabel.Add(pin1LineLabel);

                pin2LineLabel = new TextLabel();
                pin2LineLabel.PositionUsesPivotPoint = true;
                pin2LineLabel.ParentOrigin = ParentOrigin.BottomCenter;
                pin2LineLabel.PivotPoint = PivotPoint.TopCenter;
                pin2LineLabel.MultiLine = true;
                pin2LineLabel.HorizontalAlignment = HorizontalAlignment.Center;
                pin2LineLabel.MatchSystemLanguageDirection = true;
                pin1LineLabel.Add(pin2LineLabel);
            }

            // n is rows times slots per row: 4 or 8. Every parallel array is sized n, and later
            // loops take their count from pinBgImageArray.Length.
            int num = this.numberOfRow * this.numberOfPinsPerRow;
            inputtedPins = new int[num];
            pinBgImageArray = new ImageView[num];
            pinAsteriskImageArray= new ImageView[num];
            normalAniArray = new AnimationPlayer[num];
            focusedAniArray = new AnimationPlayer[num];
            selectedAniArray = new AnimationPlayer[num];
            asteriskShowAniArray = new AnimationPlayer[num];
            asteriskHideAniArray = new AnimationPlayer[num];

            for(int index=0; index<num; index++)
            {
                // Every slot starts empty at -1.
                inputtedPins[index] = -1;
                pinBgImageArray[index] = new ImageView();
                pinBgImageArray[index].PositionUsesPivotPoint = true;
                // Each slot is anchored at its label's bottom center with a center pivot.
                // ApplyPinPositionAttrs then offsets it from that point.
                pinBgImageArray[index].ParentOrigin = ParentOrigin.BottomCenter;
                pinBgImageArray[index].PivotPoint = PivotPoint.Center;

                if(numberOfRow == 1)
                {
                    bodyLabel.Add(pinBgImageArray[index]);
                }
                else if(numberOfRow == 2)
                {
                    // Slots 0 to 3 go on the first line and 4 to 7 on the second. The literal 4
                    // matches numberOfPinsPerRow because both styles use 4.
                    if(index < 4)
                    {
                        pin1LineLabel.Add(pinBgImageArray[index]);
                    }
                    else
                    {
                        pin2LineLabel.Add(pinBgImageArray[index]);
                    }
                }

                pinBgImageArray[index].RaiseToTop();

                pinAsteriskImageArray[index] = new ImageView();
                pinAsteriskImageArray[index].PositionUsesPivotPoint = true;
                // The asterisk is centered in its slot. Visibility comes from its scale, 0 or 1,
                // not from a visible flag.
                pinAsteriskImageArray[index].ParentOrigin = ParentOrigin.Center;
                pinAsteriskImageArray[index].PivotPoint = PivotPoint.Center;
                pinBgImageArray[index].Add(pinAsteriskImageArray[index]);
                pinAsteriskImageArray[index].RaiseToTop();

                // The players are created without targets. ApplyAnimationAttrs adds their scale
                // targets once AnimationAttrs are supplied.
                normalAniArray[index] = new AnimationPlayer(AnimatorType.NUIAnimator);
                focusedAniArray[index] = new AnimationPlayer(AnimatorType.NUIAnimator);
                selectedAniArray[index] = new AnimationPlayer(AnimatorType.NUIAnimator);
                asteriskShowAniArray[index] = new AnimationPlayer(AnimatorType.NUIAnimator);
                asteriskHideAniArray[index] = new AnimationPlayer(AnimatorType.NUIAnimator);
            }

            // System accessibility flags are read once, here, for the default fonts. The later
            // Apply*TextAttrs methods use attributes.enlargeState and highContrastState instead,
            // which default to false.
            bool isEnlarge = SystemProperty.Instance.Enlarge;
            bool isHighTextContrast = SystemProperty.Instance.HighContrast;

            // All four text properties start from the same font style. They are stored but not
            // applied to the labels here.
            contentsProperty = FontStyle.GetAttribute("R_BLACKTEXT_BODY1",
                "Normal", isEnlarge, EnlargeType.TextOnly, isHighTextContrast);
            bodyProperty = FontStyle.GetAttribute("R_BLACKTEXT_BODY1",
                "Normal", isEnlarge,  EnlargeType.TextOnly, isHighTextContrast);
            pin1LineProperty = FontStyle.GetAttribute("R_BLACKTEXT_BODY1",
                "Normal", isEnlarge,  EnlargeType.TextOnly, isHighTextContrast);
            pin2LineProperty = FontStyle.GetAttribute("R_BLACKTEXT_BODY1",
                "Normal", isEnlarge,  EnlargeType.TextOnly, isHighTextContrast);

            // Three subscriptions: the window handler catches XF86More, the control's own KeyEvent
            // handles navigation and digits, and the vconf watcher redraws the current slot when
            // the pad state changes. Dispose removes all three.
            Window.Instance.KeyEvent += OnKeyEventFromWindow;
            KeyEvent += OnKeyEvent;

            Vconf.NotifyKeyChanged(numberPadKeyValue, NumberPadStateVConfCB, IntPtr.Zero);
        }

        /// <summary>
        /// Handle the focus changed event on button component.
        /// This event triggered when press down key is received on pin component.
        /// </summary>
        /// <since_tizen> 9 </since_tizen>
        private void OnButtonFocusChangedEvent(object sender, Popup.FocusChangedEventArgs e)
        {
            // Translates Popup button focus moves into the combined index space, with buttons
            // numbered after the slots. With four slots, button 0 is 4 and button 1 is 5. Without
            // any FocusChanged subscriber nothing here runs, including the self-unsubscription.
            if (focusChangedHandler != null)
            {
                int num = 0;

                if(inputtedPins != null)
                {
                    num = inputtedPins.Length;
                }

                FocusChangedEventArgs args = new FocusChangedEventArgs();
                args.FromIndex = previousFocusedIndex;

                // A negative ToIndex from the popup is treated as focus leaving the buttons and is
                // reported as a move to the current slot. The handler then unsubscribes itself and
                // sets a flag so that OnFocusGained's SendFocusChangeEvent does not report the
                // same move again.
                if (e.ToIndex >= 0)
                {
                    args.ToIndex = num + e.ToIndex;
                }
                else
                {
                    args.ToIndex = focusedPinIndex;
                    popup.FocusChangedEvent -= OnButtonFocusChangedEvent;

                    isFocusChangedEventProcessed = true;
                }

                // Remembered so the next event's FromIndex is this ToIndex.
                previousFocusedIndex = args.ToIndex;

                focusChangedHandler(this, args);
            }
        }

        /// <summary>
        /// Update the attributes.
        /// </summary>
        /// <param name="attrs">Attributes to be update</param>
        /// <since_tizen> 9 </since_tizen>
        private void UpdateAttributes(Attributes attrs)
        {
            // A null argument changes nothing. Arrays are copied with Array.Clone, which is
            // shallow: the element objects are shared with the caller. Text, animation and view
            // attributes are copied through their own Clone methods. Nullable values are copied
            // only when they have a value.
            TNLog.D("update Attributes", "UpdateAttributes");

            if (attrs == null)
                return;

            if (attrs.PinBgImageAttrs != null)
            {
                attributes.PinBgImageAttrs = attrs.PinBgImageAttrs.Clone() as ImageAttributes[];
            }

            if (attrs.PinAsteriskImageAttrs != null)
            {
                attributes.PinAsteriskImageAttrs = attrs.PinAsteriskImageAttrs.Clone() as ImageAttributes[];
            }

            if (attrs.PinPosition != null)
            {
                attributes.PinPosition = attrs.PinPosition.Clone() as Position[];
            }

            if (attrs.ContentsTextAttrs != null)
            {
                attributes.ContentsTextAttrs = (attrs.ContentsTextAttrs.Clone() as TextAttributes);
            }

            if (attrs.BodyTextAttrs != null)
            {
                attributes.BodyTextAttrs = (attrs.BodyTextAttrs.Clone() as TextAttributes);
            }

            if (attrs.Pin1LineTextAttrs != null)
            {
                attributes.Pin1LineTextAttrs = (attrs.Pin1LineTextAttrs.Clone() as TextAttributes);
            }

            if (attrs.Pin2LineTextAttrs != null)
            {
                attributes.Pin2LineTextAttrs = (attrs.Pin2LineTextAttrs.Clone() as TextAttributes);
            }

            if (attrs.AnimationAttrs != null)
            {
                attributes.AnimationAttrs = attrs.AnimationAttrs.Clone() as AnimationAttributes;
            }

            if (attrs.containViewAttrs != null)
            {
                attributes.containViewAttrs = attrs.containViewAttrs.Clone() as ViewAttributes;
            }

            if (attrs.pinHeight.HasValue)
            {
                attributes.pinHeight = attrs.pinHeight;
            }

            if (attrs.pinAreaHeight.HasValue)
            {
                attributes.pinAreaHeight = attrs.pinAreaHeight;
            }

            if (attrs.enlargeState.HasValue)
            {
                attributes.enlargeState = attrs.enlargeState;
            }

            if (attrs.highContrastState.HasValue)
            {
                attributes.highContrastState = attrs.highContrastState;
            }

            if (attrs.textStyle != null)
            {
                attributes.textStyle = attrs.textStyle;
            }
        }

        /// <summary>
        /// Apply current attributes to components.
        /// </summary>
        /// <since_tizen> 9 </since_tizen>
        private void ApplyComponents()
        {
            // Order matters: container size, text styles, slot positions (which also recompute the
            // layout), slot images, asterisks, animations. The total height is then computed from
            // the labels' LineCount and PointSize.
            TNLog.D("apply components", "ApplyComponents");
            ApplyContainerViewAttrs();
            ApplyContentsTextAttrs();
            ApplyBodyTextAttrs();
            ApplyPin1TextAttrs();
            ApplyPin2TextAttrs();
            ApplyPinPositionAttrs();
            ApplyPinBgImageAttrs();
            ApplyPinAsteriskImageAttrs();
            ApplyAnimationAttrs();

            float viewSizeHeight = 0f;

            if(numberOfRow == 1)
            {
                // Example, one row: a single body line at 28 pt with no content text gives 16 + 28
                // + 8 + 120 + 16 + 0 + 48 = 236. The popup height becomes 136 + 236 + 160 = 532.
                viewSizeHeight = contentsViewPaddingHeight + bodyLabel.LineCount * bodyLabel.PointSize + pinFieldInnerGabHeight
                    + pinFieldAreaHeight + pinFieldPaddingHeight + contentsTextHeight + popupShadowAreaHeight;
            }
            else if(numberOfRow == 2)
            {
                // Example, two rows: one line at 28 pt on each line label with no content text
                // gives 16 + 28 + 8 + 120 + 16 + 28 + 8 + 120 + 16 + 16 + 0 = 376. The popup
                // height becomes 136 + 376 + 160 = 672. This sum has no shadow term.
                viewSizeHeight = contentsViewPaddingHeight + pin1LineLabel.LineCount * pin1LineLabel.PointSize + pinFieldInnerGabHeight
                    + pinFieldAreaHeight + contentsViewPaddingHeight + pin2LineLabel.LineCount * pin2LineLabel.PointSize + pinFieldInnerGabHeight + pinFieldAreaHeight
                        + contentsViewPaddingHeight + pinFieldPaddingHeight + contentsTextHeight;
            }

            // Only the height changes here; the width comes from containViewAttrs in
            // ApplyContainerViewAttrs.
            containerView.SizeHeight = viewSizeHeight;

            // The popup keeps its current width; only the height is recomputed.
            popup.Size = new Size(popup.Size.Width, popupTitleAreaHeight + viewSizeHeight + popupButtonAreaHeight);
        }

        /// <summary>
        /// Apply animation attributes to components.
        /// </summary>
        /// <since_tizen> 9 </since_tizen>
        private void ApplyAnimationAttrs()
        {
            // For each slot, every non-null duration is set on its player, and every non-null
            // ratio adds a Scale AnimateTo with z fixed at 0. The curves are Out for normal,
            // Elastic for focused, and Basic for selected, show and hide. This runs again on every
            // ApplyComponents.
            if (attributes.AnimationAttrs == null)
                return;

            TNLog.D("apply animation", "ApplyAnimationAttrs");

            int pinBgCount = pinBgImageArray.Length;

            for(int index=0; index<pinBgCount; index++)
            {
                if (attributes.AnimationAttrs.NormalAniDuration != null)
                {
                    // The nullable uint is cast to int for the player's Duration.
                    int ani1Duration = (int)attributes.AnimationAttrs.NormalAniDuration;
                    normalAniArray[index].Duration = ani1Duration;
                }

                if (attributes.AnimationAttrs.NormalAniScaleRatio != null)
                {
                    float ani1ScaleRatio = (float)attributes.AnimationAttrs.NormalAniScaleRatio;
                    normalAniArray[index].AnimateTo(pinBgImageArray[index], "Scale",
                        new Vector3(ani1ScaleRatio, ani1ScaleRatio, 0.0f), AnimationCurve.Out);
                }

                if (attributes.AnimationAttrs.FocusedAniDuration != null)
                {
                    int ani2Duration = (int)attributes.AnimationAttrs.FocusedAniDuration;
                    focusedAniArray[index].Duration = ani2Duration;
                }

                if (attributes.AnimationAttrs.FocusedAniScaleRatio != null)
                {
                    float ani2ScaleRatio = (float)attributes.AnimationAttrs.FocusedAniScaleRatio;
                    focusedAniArray[index].AnimateTo(pinBgImageArray[index], "Scale",
                        new Vector3(ani2ScaleRatio, ani2ScaleRatio, 0.0f), AnimationCurve.Elastic);
                }

                if (attributes.AnimationAttrs.SelectedAniDuration != null)
                {
                    int ani3Duration = (int)attributes.AnimationAttrs.SelectedAniDuration;
                    selectedAniArray[index].Duration = ani3Duration;
                }

                if (attributes.AnimationAttrs.SelectedAniScaleRatio != null)
                {
                    float ani3ScaleRatio = (float)attributes.AnimationAttrs.SelectedAniScaleRatio;
                    selectedAniArray[index].AnimateTo(pinBgImageArray[index], "Scale",
                        new Vector3(ani3ScaleRatio, ani3ScaleRatio, 0.0f), AnimationCurve.Basic);
                }

                if (attributes.AnimationAttrs.ShowAsteriskAniDuration != null)
                {
                    int ani4Duration = (int)attributes.AnimationAttrs.ShowAsteriskAniDuration;
                    asteriskShowAniArray[index].Duration = ani4Duration;
                }

                if (attributes.AnimationAttrs.ShowAsteriskAniScaleRatio != null)
                {
                    float ani4ScaleRatio = (float)attributes.AnimationAttrs.ShowAsteriskAniScaleRatio;
                    // The asterisk show and hide animations scale the asterisk image, not the slot
                    // background.
                    asteriskShowAniArray[index].AnimateTo(pinAsteriskImageArray[index], "Scale",
                        new Vector3(ani4ScaleRatio, ani4ScaleRatio, 0.0f), AnimationCurve.Basic);
                }

                if (attributes.AnimationAttrs.HideAsteriskAniDuration != null)
                {
                    int ani5Duration = (int)attributes.AnimationAttrs.HideAsteriskAniDuration;
                    asteriskHideAniArray[index].Duration = ani5Duration;
                }

                if (attributes.AnimationAttrs.HideAsteriskAniScaleRatio != null)
                {
                    float ani5ScaleRatio = (float)attributes.AnimationAttrs.HideAsteriskAniScaleRatio;
                    asteriskHideAniArray[index].AnimateTo(pinAsteriskImageArray[index], "Scale",
                        new Vector3(ani5ScaleRatio, ani5ScaleRatio, 0.0f), AnimationCurve.Basic);
                }
            }
        }

        /// <summary>
        /// Apply container view attributes to component.
        /// </summary>
        /// <since_tizen> 9 </since_tizen>
        private void ApplyContainerViewAttrs()
        {
            // containViewAttrs is internal, so it is set only within this assembly or by copying.
            // Example: a 1200×300 size gives the popup a minimum of 1200 by 300 + 136 + 160 = 596.
            if (attributes.containViewAttrs == null)
                return;

            TNLog.D("apply containerView", "ApplyContainerViewAttrs");

            if(attributes.containViewAttrs.Size != null)
            {
                int containerViewWidth = (int)attributes.containViewAttrs.Size.Width;
                int containerViewHeight = (int)attributes.containViewAttrs.Size.Height;

                containerView.Size2D = new Size2D(containerViewWidth, containerViewHeight);
                popup.MinimumSize = new Size2D(containerViewWidth, containerViewHeight + (int)(popupTitleAreaHeight + popupButtonAreaHeight));
            }

            // Only the Y coordinate is applied to the container.
            if(attributes.containViewAttrs.Position != null)
            {
                float positionX = attributes.containViewAttrs.Position.X;
                float positionY = attributes.containViewAttrs.Position.Y;
                containerView.PositionY = positionY;
            }
        }

        /// <summary>
        /// Apply pin bg attributes to component
        /// </summary>
        /// <since_tizen> 9 </since_tizen>
        private void ApplyPinBgImageAttrs()
        {
            // The slot at focusedPinIndex gets the Selected image if vconf reports the pad shown,
            // otherwise Focused; every other slot gets Normal. The vconf value is read fresh on
            // each call.
            if (attributes.PinBgImageAttrs == null || pinBgImageArray == null)
                return;

            bool isNumberPadShow = CheckNumberPadState();
            int pinBgCount = pinBgImageArray.Length;
            TNLog.D("apply pinBgImage, count = " + pinBgCount, "ApplyPinBgImageAttrs");

            for (var index = 0; index < pinBgCount; index++)
            {
                if(index == focusedPinIndex)
                {
                    if (isNumberPadShow)
                    {
                        UpdatePinBgImageBetweenStates(index, StateType.Selected);
                    }
                    else
                    {
                        UpdatePinBgImageBetweenStates(index, StateType.Focused);
                    }
                }
                else
                {
                    UpdatePinBgImageBetweenStates(index, StateType.Normal);
                }
            }
        }

        /// <summary>
        /// Apply pin asterisk attributes to component
        /// </summary>
        /// <since_tizen> 9 </since_tizen>
        private void ApplyPinAsteriskImageAttrs()
        {
            // If the cursor is on the last slot, every asterisk is shown, whether or not the last
            // slot holds a digit. Otherwise only slots before the cursor show. Example with four
            // slots and cursor 2: slots 0 and 1 shown, 2 and 3 hidden. The normal asterisk image
            // is always used.
            if (attributes.PinAsteriskImageAttrs == null)
                return;

            int pinBgCount = pinAsteriskImageArray.Length;
            TNLog.D("apply pinAsterishImage, count = " + pinBgCount, "ApplyPinAsteriskImageAttrs");
            for(var index = 0; index < pinBgCount; index++)
            {
                if(focusedPinIndex == pinBgCount - 1)
                {
                    UpdatePinAsteriskImageBetweenNormalAndFocused(index, false, true);
                }
                else
                {
                    if (index < focusedPinIndex)
                    {
                        UpdatePinAsteriskImageBetweenNormalAndFocused(index, false, true);
                    }
                    else
                    {
                        UpdatePinAsteriskImageBetweenNormalAndFocused(index, false, false);
                    }
                }
            }
        }

        /// <summary>
        /// Apply pin position attributes to component
        /// </summary>
        /// <since_tizen> 9 </since_tizen>
        private void ApplyPinPositionAttrs()
        {
            // Needs PinBgImageAttrs with a Size at index 0 and a PinPosition entry for each slot.
            // Half the Normal height is added to Y because the slot pivot is its center. Example:
            // height 80 and PinPosition (-150, 10) place the slot at (-150, 50), so its top edge
            // sits 10 below the label's bottom.
            if (attributes.PinPosition == null)
                return;

            int pinBgCount = pinBgImageArray.Length;
            TNLog.D("count = " + pinBgCount, "ApplyPinPositionAttrs");

            float verticalOffSet = attributes.PinBgImageAttrs[0].Size.Height / 2;
            for(int index=0; index<pinBgCount; index++)
            {
                if(attributes.PinPosition[index] != null)
                {
                    float pinBgPositionX = attributes.PinPosition[index].X;
                    float pinBgPositionY = attributes.PinPosition[index].Y + verticalOffSet;
                    pinBgImageArray[index].Position = new Position(pinBgPositionX, pinBgPositionY, 0);
                }
            }

            // Recomputes label heights after the slots move, so ApplyComponents' height sum uses
            // current text sizes.
            UpdateComponentsPosition();
        }

        /// <summary>
        /// Apply contents text attributes to component
        /// </summary>
        /// <since_tizen> 9 </since_tizen>
        private void ApplyContentsTextAttrs()
        {
            // Width and position come from ContentsTextAttrs. The font comes from
            // attributes.textStyle (empty if unset) with the enlarge and contrast flags defaulting
            // to false, and the result replaces contentsProperty.
            if (attributes.ContentsTextAttrs == null || contentLabel == null)
                return;

            if (attributes.ContentsTextAttrs.Size != null)
            {
                float textWidth = attributes.ContentsTextAttrs.Size.Width;
                contentLabel.SizeWidth = textWidth;
            }

            if (attributes.ContentsTextAttrs.Position != null)
            {
                float posX = attributes.ContentsTextAttrs.Position.X;
                float posY = attributes.ContentsTextAttrs.Position.Y;
                contentLabel.Position = new Position(posX, posY, 0);
            }

            bool isEnlargeState = false;
            if (attributes.enlargeState != null)
            {
                isEnlargeState = (bool)attributes.enlargeState;
            }

            bool isHighContrastState = false;
            if (attributes.highContrastState != null)
            {
                isHighContrastState = (bool)attributes.highContrastState;
            }

            string style = string.Empty;
            if (attributes.textStyle != null)
            {
                style = attributes.textStyle;
            }

            TNLog.I("style = " + style + ", enlargeState = " + isEnlargeState + ", highContrastState = " + isHighContrastState, "ApplyContentsTextAttrs");

            contentsProperty = FontStyle.GetAttribute(style,
                "Normal", isEnlargeState, EnlargeType.TextOnly, isHighContrastState);
            ApplyAttributes(contentLabel, contentsProperty);
        }

        /// <summary>
        /// Apply body text attributes to component
        /// </summary>
        /// <since_tizen> 9 </since_tizen>
        private void ApplyBodyTextAttrs()
        {
            if (attributes.BodyTextAttrs == null || bodyLabel == null)
                return;

            if (attributes.BodyTextAttrs.Size != null)
            {
                float textWidth = attributes.BodyTextAttrs.Size.Width;
                bodyLabel.SizeWidth = textWidth;
            }

            if (attributes.BodyTextAttrs.Position != null)
            {
                float posX = attributes.BodyTextAttrs.Position.X;
                // The body is pushed down by the content height plus 30. Example: attribute Y 0
                // and two content lines at 28 pt give 0 + 56 + 30 = 86. contentsTextHeight is
                // whatever the last UpdateComponentsPosition computed.
                float posY = attributes.BodyTextAttrs.Position.Y + contentsTextHeight + 30.0f;
                bodyLabel.Position = new Position(posX, posY, 0);
            }

            bool isEnlargeState = false;
            if (attributes.enlargeState != null)
            {
                isEnlargeState = (bool)attributes.enlargeState;
            }

            bool isHighContrastState = false;
            if (attributes.highContrastState != null)
            {
                isHighContrastState = (bool)attributes.highContrastState;
            }

            string style = string.Empty;
            if (attributes.textStyle != null)
            {
                style = attributes.textStyle;
            }

            TNLog.I("style = " + style + ", enlargeState = " + isEnlargeState + ", highContrastState = " + isHighContrastState, "ApplyBodyTextAttrs");

            bodyProperty = FontStyle.GetAttribute(style,
                "Normal", isEnlargeState, EnlargeType.TextOnly, isHighContrastState);
            ApplyAttributes(bodyLabel, bodyProperty);
        }

        /// <summary>
        /// Apply pin1 text attributes to component
        /// </summary>
        /// <since_tizen> 9 </since_tizen>
        private void ApplyPin1TextAttrs()
        {
            // Only the font is set here. The size and position of this label are set in
            // UpdateComponentsPositionFor2Line.
            if (attributes.Pin1LineTextAttrs == null || pin1LineLabel == null)
                return;

            bool isEnlargeState = false;
            if (attributes.enlargeState != null)
            {
                isEnlargeState = (bool)attributes.enlargeState;
            }

            bool isHighContrastState = false;
            if (attributes.highContrastState != null)
            {
                isHighContrastState = (bool)attributes.highContrastState;
            }

            string style = string.Empty;
            if (attributes.textStyle != null)
            {
                style = attributes.textStyle;
            }

            TNLog.I("style = " + style + ", enlargeState = " + isEnlargeState + ", highContrastState = " + isHighContrastState, "ApplyPin1TextAttrs");

            pin1LineProperty = FontStyle.GetAttribute(style,
                "Normal", isEnlargeState, EnlargeType.TextOnly, isHighContrastState);
            // pin1LineLabel is already a TextLabel, so this cast does not change the reference.
            ApplyAttributes((pin1LineLabel as TextLabel), pin1LineProperty);
        }

        /// <summary>
        /// Apply pin2 text attributes to component
        /// </summary>
        /// <since_tizen> 9 </since_tizen>
        private void ApplyPin2TextAttrs()
        {
            // Only the font is set here. The size and position of this label are set in
            // UpdateComponentsPositionFor2Line.
            if (attributes.Pin2LineTextAttrs == null || pin2LineLabel == null)
                return;

            bool isEnlargeState = false;
            if (attributes.enlargeState != null)
            {
                isEnlargeState = (bool)attributes.enlargeState;
            }

            bool isHighContrastState = false;
            if (attributes.highContrastState != null)
            {
                isHighContrastState = (bool)attributes.highContrastState;
            }

            string style = string.Empty;
            if (attributes.textStyle != null)
            {
                style = attributes.textStyle;
            }

            TNLog.I("style = " + style + ", enlargeState = " + isEnlargeState + ", highContrastState = " + isHighContrastState, "ApplyPin2TextAttrs");

            pin2LineProperty = FontStyle.GetAttribute(style,
                "Normal", isEnlargeState, EnlargeType.TextOnly, isHighContrastState);
            ApplyAttributes((pin2LineLabel as TextLabel), pin2LineProperty);
        }

        /// <summary>
        /// Function which is triggered when focus is gained from button.
        /// </summary>
        private void OnButtonFocusGained(object sender, EventArgs e)
        {
            // Focus moved onto a popup button: the current slot is drawn Normal and shrinks back,
            // then a slot-to-button FocusChanged is sent. That call also subscribes to the popup's
            // FocusChangedEvent, but only if FocusChanged has subscribers.
            TNLog.D("on button focus gained", "OnButtonFocusGained");
            UpdateFocusedPinBetweenNormalAndFocused(false);
            SendFocusChangeEvent(true);
        }

        /// <summary>
        /// Function which is triggered when button on popup is clicked.
        /// </summary>
        private void OnButtonClickEvent(object sender, Popup.PopupEventArgs e)
        {
            TNLog.D("on buttom click event", "OnButtonClickEvent");
            // Only ButtonClicked popup events are forwarded, carrying the popup's button index.
            if(e.PopupEventType == Popup.EventType.ButtonClicked)
            {
                TNLog.D("on buttom click event, call buttonClickHandler", "OnButtonClickEvent");
                ButtonClickEventArgs buttonClickEventArgs = new ButtonClickEventArgs();
                buttonClickEventArgs.ButtonIndex = e.ButtonIndex;
                buttonClickHandler?.Invoke(this, buttonClickEventArgs);
            }
        }

        /// <summary>
        /// Update the pin status with BackSpace key event.
        /// </summary>
        /// <since_tizen> 9 </since_tizen>
        private void UpdatePinByBackSpaceKeyInput()
        {
            // OnKeyEvent has already cleared the entry under the cursor. Here the cursor steps
            // back, unless it is already at 0. Example: cursor 2 moves to 1 and slot 1's asterisk
            // plays its hide animation. Slot 1's digit stays in inputtedPins until the next digit
            // overwrites it.
            TNLog.D("update pins, focusedPinIndex = " + focusedPinIndex, "UpdatePinByBackSpaceKeyInput");

            previousFocusedIndex = focusedPinIndex;
            if (focusedPinIndex > 0)
            {
                focusedPinIndex--;
            }

            UpdatePinComponentStateByKeyInput();
            SendFocusChangeEvent(false);
        }

        /// <summary>
        /// Update the pin status with Number key event.
        /// </summary>
        /// <since_tizen> 9 </since_tizen>
        private void UpdatePinByNumberKeyInput()
        {
            // attributes is set by both constructors, so this guard never stops a call from them.
            if(attributes == null)
                return;

            TNLog.I("update pins, focusedPinIndex = " + focusedPinIndex, "UpdatePinByNumberKeyInput");
            previousFocusedIndex = focusedPinIndex;

            // The event arguments are captured before the cursor moves, so PinIndex is the slot
            // just filled and PinNumber its digit.
            PinInputEventArgs pinInputEventArgs = new PinInputEventArgs();
            pinInputEventArgs.NumberOfPins = pinBgImageArray.Length;
            pinInputEventArgs.NumberOfPinsPerRow = numberOfPinsPerRow;
            pinInputEventArgs.PinIndex = focusedPinIndex;
            pinInputEventArgs.PinNumber = inputtedPins[focusedPinIndex];

            PinInputCompletedEventArgs pinInputCompletedEventArgs = null;
            int lastPinIndex = pinBgImageArray.Length;

            // Before the last slot, the cursor advances. On the last slot it stays put, keys are
            // blocked, and a completion result is built. Because the cursor does not move,
            // UpdatePinComponentStateByKeyInput takes its early path and only shows the last
            // asterisk.
            if (focusedPinIndex < lastPinIndex - 1)
            {
                focusedPinIndex++;
            }
            else if (focusedPinIndex == lastPinIndex - 1)
            {
                isEventBlock = true;

                pinInputCompletedEventArgs = new PinInputCompletedEventArgs();

                // Four slots: the entry is compared with the stored settings value. Stored "1234"
                // against typed {1,2,3,4} gives true. An empty stored value has length 0, below 4,
                // and gives false. Extra stored digits past the fourth are not compared.
                if (lastPinIndex == 4)
                {
                    int[] savedPins = GetSavedPins();

                    if (savedPins.Length >= inputtedPins.Length && IsSequenceEqual(inputtedPins, savedPins))
                    {
                        pinInputCompletedEventArgs.AreInputtedPinsCorrect = true;
                    }
                    else
                    {
                        pinInputCompletedEventArgs.AreInputtedPinsCorrect = false;
                    }
                }
                else if (lastPinIndex == 8)
                {
                    // Eight slots: the second row must repeat the first, as a confirmation entry.
                    // The stored value is not consulted.
                    int[] firstPins = new int[4];
                    for (int i = 0; i < 4; i++)
                    {
                        firstPins[i] = inputtedPins[i];
                        TNLog.I("i = " + i, "UpdatePinByNumberKeyInput");
                    }

                    int[] secondPins = new int[4];
                    for (int i = 0; i < 4; i++)
                    {
                        secondPins[i] = inputtedPins[4 + i];
                        TNLog.I("i = " + i, "UpdatePinByNumberKeyInput");
                    }

                    if (IsSequenceEqual(firstPins, secondPins))
                    {
                        pinInputCompletedEventArgs.AreInputtedPinsCorrect = true;
                    }
                    else
                    {
                        pinInputCompletedEventArgs.AreInputtedPinsCorrect = false;
                    }
                }
            }

            // Visuals first, then FocusChanged, then PinInput, and completion last. Because
            // isEventBlock is now set, ResetPins is required before any further key is accepted.
            UpdatePinComponentStateByKeyInput();
            SendFocusChangeEvent(false);
            OnPinInputEvent(this, pinInputEventArgs);

            if (pinInputCompletedEventArgs != null)
            {
                OnPinInputCompletedEvent(this, pinInputCompletedEventArgs);
            }
        }

        /// <summary>
        /// Update the focused pin index and each component.
        /// </summary>
        /// <since_tizen> 9 </since_tizen>
        private void UpdatePinComponentStateByKeyInput()
        {
            // Redraws slot backgrounds and asterisks after the cursor moves from
            // previousFocusedIndex to focusedPinIndex, then plays the matching animations.
            bool isNumberPadShow = CheckNumberPadState();
            int pinBgCount = pinBgImageArray.Length;

            if (pinBgCount <= 0)
                return;
            // Both indices sit on the last slot only after the final digit, because the cursor did
            // not move. Only that asterisk's show animation plays and the backgrounds are left as
            // they were.
            if (previousFocusedIndex == pinBgCount - 1 && focusedPinIndex == pinBgCount - 1)
            {
                PlayShowAnimationOnAsteriskImage(focusedPinIndex);
                return;
            }

            for (var index = 0; index < pinBgCount; index++)
            {
                if (index == focusedPinIndex)
                {
                    if (isNumberPadShow)
                    {
                        UpdatePinBgImageBetweenStates(index, StateType.Selected);
                    }
                    else
                    {
                        UpdatePinBgImageBetweenStates(index, StateType.Focused);
                    }
                }
                else
                {
                    UpdatePinBgImageBetweenStates(index, StateType.Normal);
                }

                // Moving forward: asterisks before the old cursor are shown at once, and the old
                // cursor and everything after it are set to scale 0. The show animation then grows
                // the old cursor's asterisk. Example, 1 to 2: slot 0 shown, 1 to 3 hidden, then
                // slot 1 animates in.
                if (previousFocusedIndex < focusedPinIndex)
                {
                    if (index < previousFocusedIndex)
                    {
                        UpdatePinAsteriskImageBetweenNormalAndFocused(index, false, true);
                    }
                    else
                    {
                        UpdatePinAsteriskImageBetweenNormalAndFocused(index, false, false);
                    }
                }
                else if (previousFocusedIndex > focusedPinIndex)
                {
                    if (index <= focusedPinIndex)
                    {
                        UpdatePinAsteriskImageBetweenNormalAndFocused(index, false, true);
                    }
                    else
                    {
                        UpdatePinAsteriskImageBetweenNormalAndFocused(index, false, false);
                    }
                }
            }

            // The new cursor slot plays the selected or focused animation according to the pad
            // state, and the old slot plays normal.
            if (isNumberPadShow)
            {
                PlaySelectedAnimation();
            }
            else
            {
                PlayFocusedAnimation();
            }

            if (previousFocusedIndex < focusedPinIndex)
            {
                PlayShowAnimationOnAsteriskImage(previousFocusedIndex);
            }
            else if (previousFocusedIndex > focusedPinIndex)
            {
                PlayHideAnimationOnAsteriskImage(focusedPinIndex);
            }
        }

        /// <summary>
        /// Play the selected animation.
        /// </summary>
        /// <since_tizen> 9 </since_tizen>
        private void PlaySelectedAnimation()
        {
            TNLog.D("previousFocusedPinIndex = " + previousFocusedIndex + ", focusedPinIndex = " + focusedPinIndex, "PlaySelectedAnimation");
            // Both indices must be valid slot indices; the key paths keep them within 0..n-1.
            selectedAniArray[focusedPinIndex].Play();

            if (focusedPinIndex != previousFocusedIndex)
            {
                normalAniArray[previousFocusedIndex].Play();
            }
        }

        /// <summary>
        /// Play the focused animation.
        /// </summary>
        /// <since_tizen> 9 </since_tizen>
        private void PlayFocusedAnimation()
        {
            TNLog.D("previousFocusedPinIndex = " + previousFocusedIndex + ", focusedPinIndex = " + focusedPinIndex, "PlayFocusedAnimation");
            // When the cursor did not move, only the focused animation plays.
            focusedAniArray[focusedPinIndex].Play();
            if(focusedPinIndex != previousFocusedIndex)
            {
                normalAniArray[previousFocusedIndex].Play();
            }
        }

        /// <summary>
        /// Play the show animation on asterisk.
        /// </summary>
        /// <since_tizen> 9 </since_tizen>
        private void PlayShowAnimationOnAsteriskImage(int index)
        {
            TNLog.D("previousFocusedPinIndex = " + previousFocusedIndex + ", focusedPinIndex = " + focusedPinIndex + ", index = " + index, "PlayShowAnimationOnAsteriskImage");
            // The index comes from the caller: the old cursor when moving forward, or the last
            // slot after completion.
            asteriskShowAniArray[index].Play();
        }

        /// <summary>
        /// Play the hide animation on asterisk.
        /// </summary>
        /// <since_tizen> 9 </since_tizen>
        private void PlayHideAnimationOnAsteriskImage(int index)
        {
            TNLog.D("previousFocusedPinIndex = " + previousFocusedIndex + ", focusedPinIndex = " + focusedPinIndex + ", index = " + index, "PlayHideAnimationOnAsteriskImage");
            // The index comes from the caller: the new cursor when moving back.
            asteriskHideAniArray[index].Play();
        }

        /// <summary>
        /// Update the pin background image from current state to target state.
        /// </summary>
        /// <since_tizen> 9 </since_tizen>
        private void UpdatePinBgImageBetweenStates(int index, StateType targetState)
        {
            // Out-of-range indices and missing views are ignored. The attribute entry is chosen by
            // the enum value, so PinBgImageAttrs must be longer than the target state's value.
            // Sizes are truncated to whole pixels.
            if (attributes.PinBgImageAttrs == null || pinBgImageArray == null)
                return;

            int pinBgCount = pinBgImageArray.Length;

            if (index < 0 || index > pinBgCount - 1)
            {
                return;
            }

            if (pinBgImageArray[index] == null)
            {
                return;
            }

            if(attributes.PinBgImageAttrs[(int)targetState] != null)
            {
                if (attributes.PinBgImageAttrs[(int)targetState].Size != null)
                {
                    float pinBgWidth = attributes.PinBgImageAttrs[(int)targetState].Size.Width;
                    float pinBgHeight = attributes.PinBgImageAttrs[(int)targetState].Size.Height;
                    pinBgImageArray[index].Size2D = new Size2D((int)pinBgWidth, (int)pinBgHeight);
                }

                if (attributes.PinBgImageAttrs[(int)targetState].Border != null)
                {
                    Rectangle border = attributes.PinBgImageAttrs[(int)targetState].Border;

                    int x = border.X;
                    int y = border.Y;
                    int width = border.Width;
                    int height = border.Height;

                    pinBgImageArray[index].Border = new Rectangle(x, y, width, height);
                }

                if (attributes.PinBgImageAttrs[(int)targetState].ResourceURL != null)
                {
                    string pinBgResourceUrl = attributes.PinBgImageAttrs[(int)targetState].ResourceURL;
                    pinBgImageArray[index].ResourceUrl = pinBgResourceUrl;
                }

                // Focused raises the slot to the top so its enlarged image draws over its
                // neighbours.
                if(targetState == StateType.Focused)
                {
                    pinBgImageArray[index].RaiseToTop();
                }
            }
        }

        /// <summary>
        /// Update the pin asterisk image with normal/focused state.
        /// </summary>
        /// <since_tizen> 9 </since_tizen>
        private void UpdatePinAsteriskImageBetweenNormalAndFocused(int index, bool isFromNormalToFocused, bool isShow)
        {
            // The flag chooses PinAsteriskImageAttrs[1] or [0]. If that entry is missing, a 0×0
            // size and an empty URL are written anyway.
            if (attributes.PinAsteriskImageAttrs == null || pinAsteriskImageArray == null)
                return;

            int pinAsteriskCount = pinAsteriskImageArray.Length;

            if (index < 0 || index > pinAsteriskCount - 1)
            {
                return;
            }

            if (pinAsteriskImageArray[index] == null)
            {
                return;
            }

            float pinWidthAsterisk = 0.0f;
            float pinHeightAsterisk = 0.0f;
            string pinResourceUrlAsterisk = string.Empty;

            if (isFromNormalToFocused)
            {
                if(attributes.PinAsteriskImageAttrs[1] != null)
                {
                    if (attributes.PinAsteriskImageAttrs[1].Size != null)
                    {
                        pinWidthAsterisk = attributes.PinAsteriskImageAttrs[1].Size.Width;
                        pinHeightAsterisk = attributes.PinAsteriskImageAttrs[1].Size.Height;
                    }

                    if (attributes.PinAsteriskImageAttrs[1].ResourceURL != null)
                    {
                        pinResourceUrlAsterisk = attributes.PinAsteriskImageAttrs[1].ResourceURL;
                    }
                }
            }
            else
            {
                if(attributes.PinAsteriskImageAttrs[0] != null)
                {
                    if (attributes.PinAsteriskImageAttrs[0].Size != null)
                    {
                        pinWidthAsterisk = attributes.PinAsteriskImageAttrs[0].Size.Width;
                        pinHeightAsterisk = attributes.PinAsteriskImageAttrs[0].Size.Height;
                    }

                    if (attributes.PinAsteriskImageAttrs[0].ResourceURL != null)
                    {
                        pinResourceUrlAsterisk = attributes.PinAsteriskImageAttrs[0].ResourceURL;
                    }
                }
            }

            pinAsteriskImageArray[index].Size2D = new Size2D((int)pinWidthAsterisk, (int)pinHeightAsterisk);
            pinAsteriskImageArray[index].ResourceUrl = pinResourceUrlAsterisk;

            // Scale 1 or 0 shows or hides the asterisk instantly. The show and hide animations
            // handle the animated cases.
            if (isShow)
            {
                pinAsteriskImageArray[index].ScaleX = 1.0f;
                pinAsteriskImageArray[index].ScaleY = 1.0f;
            }
            else
            {
                pinAsteriskImageArray[index].ScaleX = 0.0f;
                pinAsteriskImageArray[index].ScaleY = 0.0f;
            }
        }

        /// <summary>
        /// Function which send PinInput event.
        /// </summary>
        /// <since_tizen> 9 </since_tizen>
        private void OnPinInputEvent(object sender, PinInputEventArgs e)
        {
            TNLog.D("on pin input event", "OnPinInputEvent");
            // Raised only if something subscribed.
            pinInputHandler?.Invoke(sender, e);
        }

        /// <summary>
        /// Function which send PinInputComplete event.
        /// </summary>
        /// <since_tizen> 9 </since_tizen>
        private void OnPinInputCompletedEvent(object sender, PinInputCompletedEventArgs e)
        {
            TNLog.D("on pin input complete event", "OnPinInputCompletedEvent");
            // Raised only if something subscribed.
            pinInputCompletedHandler?.Invoke(sender, e);
        }

        /// <summary>
        /// Get the pins through VCONF
        /// </summary>
        /// <since_tizen> 9 </since_tizen>
        private string GetPinsFromVconf()
        {
            // Null is mapped to an empty string so callers can read Length directly.
            string pins;
            SystemSettings.GetValueString(pinKey, out pins);
            return pins ?? string.Empty;
        }

        /// <summary>
        /// Compare the input array and target array
        /// </summary>
        /// <since_tizen> 9 </since_tizen>
        private bool IsSequenceEqual(int[] array1, int[] array2)
        {
            // Walks array1's length, so array2 must be at least as long. The four-slot path checks
            // the lengths first, and the eight-slot path compares two four-element arrays.
            for (int i = 0; i < array1.Length; i++)
            {
                if (array1[i] != array2[i])
                {
                    return false;
                }
            }

            return true;
        }

        /// <summary>
        /// Check the number pad state through VCONF value
        /// </summary>
        /// <since_tizen> 9 </since_tizen>
        private bool CheckNumberPadState()
        {
            bool isNumberPadShow = false;
            Vconf.GetInt(numberPadKeyValue, out int value);

            TNLog.D("NumberPad show/hide state. 1 indicate show; !1 indicate hide. value = " + value, "CheckNumberPadState");
            // Only exactly 1 counts as shown.
            if (value == 1)
            {
                isNumberPadShow = true;
            }

            return isNumberPadShow;
        }

        /// <summary>
        /// Receive 'Number pad show/hide state' event in the VCONF and change each component state
        /// </summary>
        /// <since_tizen> 9 </since_tizen>
        private void NumberPadStateVConfCB(IntPtr nodePtr, IntPtr userData)
        {
            // Same slot redraw as ApplyPinBgImageAttrs, but using the value read here. It then
            // plays the selected or focused animation on the current slot only; other slots keep
            // their scale.
            Vconf.GetInt(numberPadKeyValue, out int value);

            TNLog.D("NumberPad show/hide state. 1 indicate show; !1 indicate hide. value = " + value, "NumberPadStateVConfCB");

            if (pinBgImageArray == null)
                return;

            int pinBgCount = pinBgImageArray.Length;

            // Skips the redraw if the cursor is outside the slot range.
            if (focusedPinIndex < 0 || focusedPinIndex > pinBgCount - 1)
            {
                return;
            }

            for (int index = 0; index < pinBgCount; index++)
            {
                if (index == focusedPinIndex)
                {
                    if (value == 1)
                    {
                        UpdatePinBgImageBetweenStates(index, StateType.Selected);
                    }
                    else
                    {
                        UpdatePinBgImageBetweenStates(index, StateType.Focused);
                    }
                }
                else
                {
                    UpdatePinBgImageBetweenStates(index, StateType.Normal);
                }
            }

            if (value == 1)
            {
                selectedAniArray[focusedPinIndex].Play();
            }
            else
            {
                focusedAniArray[focusedPinIndex].Play();
            }
        }

        /// <summary>
        /// Function which is triggered when touch or key event is received.
        /// </summary>
        private bool OnKeyEvent(object source, KeyEventArgs e)
        {
            // The key name is not logged: the digit keys are the PIN being entered.
            TNLog.I("---, on key event, e.Key.State = " + e.Key.State, "OnKeyEvent");
            // Only key-down is handled; other states return false so other handlers still see
            // them.
            if (e.Key.State != Key.StateType.Down)
            {
                return false;
            }

            // After completion every key is ignored until ResetPins clears the flag.
            if (isEventBlock)
            {
                return false;
            }

            if (e.Key.KeyPressedName == "Return")
            {
                // Return opens the pad only while this control has focus, and it is not marked
                // handled.
                if (IsFocused)
                {
                    TNLog.D("---, this is focused, when receive return key, should show numberpad", "OnKeyEvent");

                    ShowNumberPad();
                }
            }
            else if (e.Key.KeyPressedName == "Up")
            {
                // The flag is set before focusing this control so that OnFocusGained skips the
                // automatic pad launch.
                isPinGainedFocusFromUpPress = true;
                FocusManager.Instance.SetCurrentFocusView(this);
            }
            else if (e.Key.KeyPressedName == "Down")
            {
                // Moving focus into the popup leads to OnButtonFocusGained, which returns the slot
                // to Normal.
                FocusManager.Instance.SetCurrentFocusView(popup);
            }
            else if (e.Key.KeyPressedName == "BackSpace")
            {
                TNLog.D("---, receive BackSpace, focusedPinIndex = " + focusedPinIndex, "OnKeyEvent");
                // BackSpace clears the cursor slot and is the only key this handler marks as
                // consumed.
                inputtedPins[focusedPinIndex] = -1;
                UpdatePinByBackSpaceKeyInput();

                return true;
            }
            else if (e.Key.KeyPressedName == "0" || e.Key.KeyPressedName == "1" || e.Key.KeyPressedName == "2"
                || e.Key.KeyPressedName == "3" || e.Key.KeyPressedName == "4" || e.Key.KeyPressedName == "5"
                || e.Key.KeyPressedName == "6" || e.Key.KeyPressedName == "7" || e.Key.KeyPressedName == "8"
                || e.Key.KeyPressedName == "9" || e.Key.KeyPressedName == "KP_0" || e.Key.KeyPressedName == "KP_1"
                || e.Key.KeyPressedName == "KP_2" || e.Key.KeyPressedName == "KP_3" || e.Key.KeyPressedName == "KP_4"
                || e.Key.KeyPressedName == "KP_5" || e.Key.KeyPressedName == "KP_6" || e.Key.KeyPressedName == "KP_7"
                || e.Key.KeyPressedName == "KP_8" || e.Key.KeyPressedName == "KP_9" || e.Key.LogicalKey == "KP_0"
                || e.Key.LogicalKey == "KP_1" || e.Key.LogicalKey == "KP_2" || e.Key.LogicalKey == "KP_3"
                || e.Key.LogicalKey == "KP_4" || e.Key.LogicalKey == "KP_5" || e.Key.LogicalKey == "KP_6"
                || e.Key.LogicalKey == "KP_7" || e.Key.LogicalKey == "KP_8" || e.Key.LogicalKey == "KP_9")
            {
                // Digits are accepted only while this control has focus. Three forms are read:
                // KeyPressedName "0" to "9" by its first character, "KP_n" by its fourth
                // character, or LogicalKey "KP_n" by its fourth character. Example: "KP_7"[3] is
                // '7', which gives 7.
                if (IsFocused)
                {
                    int numberKey = 0;

                    if (e.Key.KeyPressedName == "0" || e.Key.KeyPressedName == "1" || e.Key.KeyPressedName == "2"
                    || e.Key.KeyPressedName == "3" || e.Key.KeyPressedName == "4" || e.Key.KeyPressedName == "5"
                    || e.Key.KeyPressedName == "6" || e.Key.KeyPressedName == "7" || e.Key.KeyPressedName == "8"
                    || e.Key.KeyPressedName == "9")
                    {
                        numberKey = e.Key.KeyPressedName[0] - '0';
                    }
                    else if (e.Key.KeyPressedName == "KP_0" || e.Key.KeyPressedName == "KP_1" || e.Key.KeyPressedName == "KP_2"
                    || e.Key.KeyPressedName == "KP_3" || e.Key.KeyPressedName == "KP_4" || e.Key.KeyPressedName == "KP_5"
                    || e.Key.KeyPressedName == "KP_6" || e.Key.KeyPressedName == "KP_7" || e.Key.KeyPressedName == "KP_8"
                    || e.Key.KeyPressedName == "KP_9")
                    {
                       numberKey = e.Key.KeyPressedName[3] - '0';
                    }
                    else if (e.Key.LogicalKey == "KP_0" || e.Key.LogicalKey == "KP_1" || e.Key.LogicalKey == "KP_2"
                    || e.Key.LogicalKey == "KP_3" || e.Key.LogicalKey == "KP_4" || e.Key.LogicalKey == "KP_5"
                    || e.Key.LogicalKey == "KP_6" || e.Key.LogicalKey == "KP_7" || e.Key.LogicalKey == "KP_8"
                    || e.Key.LogicalKey == "KP_9")
                    {
                        numberKey = e.Key.LogicalKey[3] - '0';
                    }

                    TNLog.I("---, focusedPinIndex = " + focusedPinIndex, "OnKeyEvent");
                    // The digit is written at the cursor first, then UpdatePinByNumberKeyInput
                    // advances the cursor and raises the events.
                    inputtedPins[focusedPinIndex] = numberKey;
                    UpdatePinByNumberKeyInput();
                }
            }

            return false;
        }

        /// <summary>
        /// Update each state of focued pin.
        /// </summary>
        private void UpdateFocusedPinBetweenNormalAndFocused(bool isFromNormalToFocused)
        {
            // Toggles only between Focused and Normal, with animation. On focus gain the slot is
            // drawn Focused even if the pad is showing.
            if (pinBgImageArray == null || focusedPinIndex < 0)
                return;

            int pinBgCount = pinBgImageArray.Length;

            if (focusedPinIndex > pinBgCount - 1)
            {
                return;
            }

            if (pinBgImageArray[focusedPinIndex] == null)
            {
                return;
            }

            if (isFromNormalToFocused)
            {
                UpdatePinBgImageBetweenStates(focusedPinIndex, StateType.Focused);
                if (focusedAniArray[focusedPinIndex] != null)
                {
                    TNLog.D("focusedPinIndex = " + focusedPinIndex + ", play normal to focused animation", "UpdateFocusedPinBetweenNormalAndFocused");
                    focusedAniArray[focusedPinIndex].Play();
                }
            }
            else
            {
                UpdatePinBgImageBetweenStates(focusedPinIndex, StateType.Normal);
                if (normalAniArray[focusedPinIndex] != null)
                {
                    TNLog.D("focusedPinIndex = " + focusedPinIndex + ", play focused to normal animation", "UpdateFocusedPinBetweenNormalAndFocused");
                    normalAniArray[focusedPinIndex].Play();
                }
            }
        }

        /// <summary>
        /// Function which is sended to applicatin using api.
        /// </summary>
        private void SendFocusChangeEvent(bool isFocusChangedFromPinToButton)
        {
            // Nothing is sent, and no button subscription is made, unless FocusChanged has
            // subscribers.
            if (focusChangedHandler != null)
            {
                FocusChangedEventArgs focusChangedEventArgs = new FocusChangedEventArgs();
                if (isFocusChangedFromPinToButton)
                {
                    // Pin to button: FromIndex is the slot and ToIndex is n plus
                    // popup.FocusedButtonIndex, for example 4 + 0 = 4 with four slots. Removing
                    // before adding keeps exactly one button subscription across repeated calls.
                    focusChangedEventArgs.FromIndex = focusedPinIndex;
                    int num = 0;

                    if(inputtedPins != null)
                    {
                        num = inputtedPins.Length;
                    }

                    focusChangedEventArgs.ToIndex = num + popup.FocusedButtonIndex;
                    TNLog.D("isFocusChangedFromPinToButton == true, FromIndex = " + focusChangedEventArgs.FromIndex
                        + ", ToIndex = " + focusChangedEventArgs.ToIndex, "SendFocusChangeEvent");
                    previousFocusedIndex = focusChangedEventArgs.ToIndex;
                    popup.FocusChangedEvent -= OnButtonFocusChangedEvent;
                    popup.FocusChangedEvent += OnButtonFocusChangedEvent;
                }
                else
                {
                    // Skips exactly one slot-side event after OnButtonFocusChangedEvent has
                    // already reported the button-to-slot move.
                    if(isFocusChangedEventProcessed)
                    {
                        isFocusChangedEventProcessed = false;
                        return;
                    }

                    focusChangedEventArgs.FromIndex = previousFocusedIndex;
                    focusChangedEventArgs.ToIndex = focusedPinIndex;
                    TNLog.D("isFocusChangedFromPinToButton == false, FromIndex = " + focusChangedEventArgs.FromIndex
                        + ", ToIndex = " + focusChangedEventArgs.ToIndex, "SendFocusChangeEvent");
                }

                focusChangedHandler(this, focusChangedEventArgs);
            }
        }

        /// <summary>
        /// Update the components on container view.
        /// </summary>
        private void UpdateComponentsPosition()
        {
            // Recomputes the content height, sizes the content label, then lays out by slot count:
            // 4 for the body layout, 8 for the two-line layout.
            if (pinBgImageArray == null)
                return;

            int pinCount = pinBgImageArray.Length;

            // contentLabel.Text is read without a null check. Initialize creates the label.
            if (contentLabel.Text.Length != 0)
            {
                // Example: two lines at 28 pt give 56.
                contentsTextHeight = contentLabel.LineCount * contentLabel.PointSize;
            }
            else
            {
                contentsTextHeight = 0.0f;
            }

            UpdateComponentsPositionForContentsText();

            if(pinCount == 4)
            {
                UpdateComponentsPositionFor1Line();
            }
            else if(pinCount == 8)
            {
                UpdateComponentsPositionFor2Line();
            }
        }

        /// <summary>
        /// Update the contents text component on container view.
        /// </summary>
        private void UpdateComponentsPositionForContentsText()
        {
            // ContentsTextAttrs.Size is read without a null check. The label height comes from
            // wrapping at that width, and the holder view's height from contentsTextHeight.
            if (attributes.ContentsTextAttrs != null)
            {
                if (contentLabel != null && contentLabel.Text != null)
                {
                    float textWidth = 0.0f;
                    textWidth = attributes.ContentsTextAttrs.Size.Width;
                    contentLabel.Size2D = new Size2D((int)textWidth, (int)contentLabel.GetHeightForWidth(textWidth));
                    contentLabelView.Size2D = new Size2D((int)textWidth, (int)contentsTextHeight);
                }
            }
        }

        /// <summary>
        /// Update the components on container view for 1 line.
        /// </summary>
        private void UpdateComponentsPositionFor1Line()
        {
            // The body label's height is set to its text wrapped at BodyTextAttrs' width. The
            // slots hang from its bottom edge, so they move with it.
            TNLog.I("update pin position", "UpdateComponentsPositionFor1Line");

            if (attributes == null)
                return;

            float bodyTextHeight = 0.0f;
            if (attributes.BodyTextAttrs != null)
            {
                if (attributes.BodyTextAttrs.Size != null)
                {
                    float bodyTextWidth = attributes.BodyTextAttrs.Size.Width;
                    TNLog.I("bodyTextWidth = " + bodyTextWidth, "UpdateComponentsPositionFor1Line");
                    if (bodyLabel != null)
                    {
                        bodyTextHeight = bodyLabel.GetHeightForWidth(bodyTextWidth);
                        bodyLabel.SizeHeight = bodyTextHeight;
                    }
                }
            }

            float containerViewHeight = 0.0f;
            if (attributes.containViewAttrs != null)
            {
                if (attributes.containViewAttrs.Size != null)
                {
                    containerViewHeight = attributes.containViewAttrs.Size.Height;
                }
            }

            float pinHeight = 0f;
            if (attributes.pinHeight != null)
            {
                pinHeight = (float)attributes.pinHeight;
            }
        }

        /// <summary>
        /// Update the components on container view for 2 line.
        /// </summary>
        private void UpdateComponentsPositionFor2Line()
        {
            // pin1LineLabel is sized to its wrapped text and placed 20 below contentLabel's
            // bottom. pin2LineLabel is placed 120 + 8 = 128 below pin1's bottom edge, which leaves
            // room for the first row of slots.
            if (attributes == null)
                return;

            float containerViewHeight = 0.0f;
            if (attributes.containViewAttrs != null)
            {
                if (attributes.containViewAttrs.Size != null)
                {
                    containerViewHeight = attributes.containViewAttrs.Size.Height;
                }
            }

            float pin1TextHeight = 0.0f;
            if (attributes.Pin1LineTextAttrs != null)
            {
                if (attributes.Pin1LineTextAttrs.Size != null)
                {
                    float pin1TextWidth = attributes.Pin1LineTextAttrs.Size.Width;

                    if (pin1LineLabel != null)
                    {
                        pin1TextHeight = pin1LineLabel.GetHeightForWidth(pin1TextWidth);
                        pin1LineLabel.Size2D = new Size2D((int)pin1TextWidth, (int)pin1TextHeight);
                        pin1LineLabel.Position = new Position(0.0f, 20.0f, 0.0f);
                    }
                }
            }

            float pin2TextHeight = 0.0f;
            if (attributes.Pin2LineTextAttrs != null)
            {
                if (attributes.Pin2LineTextAttrs.Size != null)
                {
                    float pin2TextWidth = attributes.Pin2LineTextAttrs.Size.Width;

                    if (pin2LineLabel != null)
                    {
                        pin2TextHeight = pin2LineLabel.GetHeightForWidth(pin2TextWidth);
                        pin2LineLabel.Size2D = new Size2D((int)pin2TextWidth, (int)pin2TextHeight);
                        float positionY = pinFieldAreaHeight + pinFieldInnerGabHeight;
                        pin2LineLabel.Position = new Position(0.0f, positionY, 0.0f);
                    }
                }
            }

            float pinHeight = 0f;
            if (attributes.pinHeight != null)
            {
                pinHeight = (float)attributes.pinHeight;
            }

            float pinAreaHeight = 0f;
            if (attributes.pinAreaHeight != null)
            {
                pinAreaHeight = (float)attributes.pinAreaHeight;
            }
        }

        /// <summary>
        /// Called when pin popup timer tick.
        /// </summary>
        private bool OnTimerTick(object source, Tizen.NUI.Timer.TickEventArgs e)
        {
            // Launches the pad once, stops the timer, and returns false so the tick does not
            // repeat.
            TNLog.I("Show NumberPad", "OnTimerTick");
            ShowNumberPad();
            if (timer != null)
            {
                timer.Stop();
            }
            return false;
        }

        private void OnKeyEventFromWindow(object sender, Window.KeyEventArgs e)
        {
            // The log line is written for every key-down, but only XF86More launches the pad,
            // using the more-key launch mode.
            if (e.Key.State == Key.StateType.Down)
            {
                TNLog.I("Show NumberPad again, KeyName: XF86More", "OnKeyEventFromWindow");
                if (e.Key.KeyPressedName == "XF86More")
                {
                    ShowNumberPad(MOREKEY);
                }
            }
        }

        /// <summary>
        /// Function which is triggered when pin component is clicked.
        /// </summary>
        private bool OnTouchEvent(object source, View.TouchEventArgs e)
        {
            // Only a first-point Down counts. The pad is launched only if vconf does not already
            // report it shown. Returns false so the touch is not consumed.
            PointStateType type = e.Touch.GetState(0);

            if (type == PointStateType.Down)
            {
                TNLog.I("show number pad", "OnTouchEvent");
                bool isNumberPadShow = CheckNumberPadState();
                TNLog.I("is numberpad show state = " + isNumberPadShow, "OnTouchEvent");
                if (!isNumberPadShow)
                {
                    ShowNumberPad();
                }
            }

            return false;
        }

        /// <summary>
        /// Attributes which can be used to update pin popup.
        /// </summary>
        public class Attributes : Control.Attributes
        {
            /// <summary>
            /// PinBgImageAttrs is indexed by StateType and needs at least three entries.
            /// PinAsteriskImageAttrs needs at least two: [0] normal and [1] focused. PinPosition
            /// needs one entry per slot.
            /// </summary>
            public ImageAttributes[] PinBgImageAttrs = null;
            public ImageAttributes[] PinAsteriskImageAttrs = null;
            public Position[] PinPosition = null;
            public TextAttributes ContentsTextAttrs = null;
            public TextAttributes BodyTextAttrs = null;
            public TextAttributes Pin1LineTextAttrs = null;
            public TextAttributes Pin2LineTextAttrs = null;
            public AnimationAttributes AnimationAttrs = null;

            /// <summary>
            /// Internal fields, set only within the assembly or by copying: container size and Y,
            /// height hints, the enlarge and contrast flags, and the font style name passed to
            /// FontStyle.GetAttribute.
            /// </summary>
            internal ViewAttributes containViewAttrs = null;
            internal float? pinHeight = null;
            internal float? pinAreaHeight = null;
            internal bool? enlargeState = null;
            internal bool? highContrastState = null;
            internal string textStyle = null;

            public Attributes() : base()
            {
            }

            /// <summary>
            /// Copies the same way UpdateAttributes merges: arrays shallowly, nested attributes
            /// through Clone, nullable values only when set. A null source leaves every field null.
            /// </summary>
            public Attributes(Attributes attrs) : base(attrs)
            {
                if (attrs == null)
                    return;

                if (attrs.PinBgImageAttrs != null)
                {
                    PinBgImageAttrs = attrs.PinBgImageAttrs.Clone() as ImageAttributes[];
                }

                if (attrs.PinAsteriskImageAttrs != null)
                {
                    PinAsteriskImageAttrs = attrs.PinAsteriskImageAttrs.Clone() as ImageAttributes[];
                }

                if (attrs.PinPosition != null)
                {
                    PinPosition = attrs.PinPosition.Clone() as Position[];
                }

                if (attrs.ContentsTextAttrs != null)
                {
                    ContentsTextAttrs = (attrs.ContentsTextAttrs.Clone() as TextAttributes);
                }

                if (attrs.BodyTextAttrs != null)
                {
                    BodyTextAttrs = (attrs.BodyTextAttrs.Clone() as TextAttributes);
                }

                if (attrs.Pin1LineTextAttrs != null)
                {
                    Pin1LineTextAttrs = (attrs.Pin1LineTextAttrs.Clone() as TextAttributes);
                }

                if (attrs.Pin2LineTextAttrs != null)
                {
                    Pin2LineTextAttrs = (attrs.Pin2LineTextAttrs.Clone() as TextAttributes);
                }

                if (attrs.AnimationAttrs != null)
                {
                    AnimationAttrs = attrs.AnimationAttrs.Clone() as AnimationAttributes;
                }

                if (attrs.containViewAttrs != null)
                {
                    containViewAttrs = attrs.containViewAttrs.Clone() as ViewAttributes;
                }

                if (attrs.pinHeight.HasValue)
                {
                    pinHeight = attrs.pinHeight;
                }

                if (attrs.pinAreaHeight.HasValue)
                {
                    pinAreaHeight = attrs.pinAreaHeight;
                }

                if (attrs.enlargeState.HasValue)
                {
                    enlargeState = attrs.enlargeState;
                }

                if (attrs.highContrastState.HasValue)
                {
                    highContrastState = attrs.highContrastState;
                }

                if (attrs.textStyle != null)
                {
                    textStyle = attrs.textStyle;
                }
            }

            public override Control.Attributes Clone()
            {
                TNLog.D("Clone Attributes;", "Clone");
                // Returns a new copy built by the copy constructor.
                return new Attributes(this);
            }
        }

        /// <summary>
        /// Attributes which can be used to update animation on pin popup.
        /// </summary>
        public class AnimationAttributes
        {
            /// <summary>
            /// Each duration and ratio is nullable. A null value leaves the matching player's
            /// duration or scale target unchanged in ApplyAnimationAttrs.
            /// </summary>
            public uint? NormalAniDuration = null;
            public float? NormalAniScaleRatio = null;
            public uint? FocusedAniDuration = null;
            public float? FocusedAniScaleRatio = null;
            public uint? SelectedAniDuration = null;
            public float? SelectedAniScaleRatio = null;
            public uint? ShowAsteriskAniDuration = null;
            public float? ShowAsteriskAniScaleRatio = null;
            public uint? HideAsteriskAniDuration = null;
            public float? HideAsteriskAniScaleRatio = null;

            public AnimationAttributes()
            {
            }

            public AnimationAttributes(AnimationAttributes attrs)
            {
                if (attrs == null)
                    return;

                // All fields are nullable value types, so this plain copy shares nothing with the
                // source.
                NormalAniDuration = attrs.NormalAniDuration;
                NormalAniScaleRatio = attrs.NormalAniScaleRatio;
                FocusedAniDuration = attrs.FocusedAniDuration;
                FocusedAniScaleRatio = attrs.FocusedAniScaleRatio;
                SelectedAniDuration = attrs.SelectedAniDuration;
                SelectedAniScaleRatio = attrs.SelectedAniScaleRatio;
                ShowAsteriskAniDuration = attrs.ShowAsteriskAniDuration;
                ShowAsteriskAniScaleRatio = attrs.ShowAsteriskAniScaleRatio;
                HideAsteriskAniDuration = attrs.HideAsteriskAniDuration;
                HideAsteriskAniScaleRatio = attrs.HideAsteriskAniScaleRatio;
            }

            public virtual AnimationAttributes Clone()
            {
                return new AnimationAttributes(this);
            }
        }

        /// <summary>
        /// Class encapsulating the parameters of the FocusChanged being emitted.
        /// </summary>
        public class FocusChangedEventArgs : EventArgs
        {
            /// <since_tizen> 9 </since_tizen>
            public int FromIndex;
            /// <since_tizen> 9 </since_tizen>
            public int ToIndex;
        }

        /// <summary>
        /// Class encapsulating the parameters of the ButtonClick being emitted.
        /// </summary>
        public class ButtonClickEventArgs : KeyEventArgs
        {
            /// <since_tizen> 9 </since_tizen>
            public int ButtonIndex;
        }

        /// <summary>
        /// Class encapsulating the parameters of the PinInput being emitted.
        /// </summary>
        public class PinInputEventArgs : EventArgs
        {
            /// <since_tizen> 9 </since_tizen>
            public int PinIndex;
            /// <since_tizen> 9 </since_tizen>
            public int PinNumber;
            /// <since_tizen> 9 </since_tizen>
            public int NumberOfPinsPerRow;
            /// <since_tizen> 9 </since_tizen>
            public int NumberOfPins;
        }

        /// <summary>
        /// Class encapsulating the parameters of the PinInputCompleted being emitted.
        /// </summary>
        public class PinInputCompletedEventArgs : EventArgs
        {
            /// <since_tizen> 9 </since_tizen>
            public bool AreInputtedPinsCorrect;
        }
    }
}
