/*
 * Builds a TV PIN entry control of one or two rows of four pin boxes, each a background image with
 * an asterisk image nested inside, and drives it from remote-control key events. OnKeyEvent writes
 * digits and BackSpace into inputtedPins, then UpdatePinByNumberKeyInput or
 * UpdatePinByBackSpaceKeyInput moves focusedPinIndex, swaps pin images by StateType, plays the
 * per-pin AnimationPlayer arrays and raises FocusChanged, PinInput and PinInputCompleted in that
 * order. Styling arrives through OnUpdate, which merges an Attributes object into the stored one
 * and reapplies every component; the vertical layout is recomputed from the measured label
 * heights. A vconf key reports whether a separate number-pad application is on screen, which picks
 * the Selected or Focused look for the current pin, and the control opens or hides that pad
 * through AppControl, after a 200 ms timer on focus or on the More key. Once the last pin gets a
 * digit, key input stays blocked until ResetPins.
 */
using Tizen.Applications;
using Tizen.Applications.Exceptions;
using Tizen.NUI;
using Tizen.NUI.BaseComponents;
using Tizen.NUI.Binding;
using Tizen.TV.UIFW.UIConfig;
using Tizen.TV.System;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.InteropServices;
using Window = Tizen.NUI.Window;

namespace Tizen.TV.NUI
{
    /// <summary>
    /// PinField to show the pin.
    /// </summary>
    public partial class PinField : Control
    {
        /// <summary>
        /// Backing delegate for the public PinInputEvent; OnPinInputEvent invokes it once per
        /// accepted digit, after the pin visuals and FocusChanged have been handled.
        /// </summary>
        internal EventHandler<PinInputEventArgs> pinInputHandler;
        /// <summary>
        /// Backing delegate for PinInputCompletedEvent; UpdatePinByNumberKeyInput raises it only
        /// for the digit that fills the last pin.
        /// </summary>
        internal EventHandler<PinInputCompletedEventArgs> pinInputCompletedHandler;
        /// <summary>
        /// Backing delegate for FocusChangedEvent; SendFocusChangeEvent builds its arguments only
        /// when at least one handler is subscribed.
        /// </summary>
        internal EventHandler<FocusChangedEventArgs> focusChangedHandler;

        /// <summary>
        /// Merged style state for the whole control; UpdateAttributes copies non-null incoming
        /// values into it and every Apply and layout method reads from it, so it has to exist
        /// before OnUpdate runs.
        /// </summary>
        private Attributes attributes = null;
        /// <summary>
        /// Text attributes last applied to the first-line label; ApplyPin1TextAttrs recomputes them
        /// from the stored style on each OnUpdate, replacing whatever Pin1LineTextProperty set.
        /// </summary>
        internal TextAttributes pin1LineProperty;
        internal TextAttributes pin2LineProperty;
        /// <summary>
        /// Set when the last pin receives a digit; while true, OnKeyEvent returns false for every
        /// key-down, so no further digits, BackSpace or Return are taken until ResetPins clears it.
        /// </summary>
        private bool isEventBlock = false;
        /// <summary>
        /// 1 or 2, chosen by the style given to the constructor; multiplied by numberOfPinsPerRow
        /// to size every per-pin array.
        /// </summary>
        internal int numberOfRow;
        internal int numberOfPinsPerRow;

        /// <summary>
        /// One background image per pin in row-major order: indexes 0 to 3 sit in pin1LineView and
        /// 4 to 7 in pin2LineView.
        /// </summary>
        internal ImageView[] pinBgImageArray;

        /// <summary>
        /// Asterisk for each pin, parented to the background image at the same index; it is shown
        /// or hidden by scaling between 1 and 0 rather than by adding or removing it.
        /// </summary>
        internal ImageView[] pinAsteriskImageArray;

        /// <summary>
        /// Caption above the first row; its height, measured for the configured width, pushes the
        /// row view and the control height down in UpdateComponentsPosition.
        /// </summary>
        internal TextLabel pin1LineLabel;

        internal TextLabel pin2LineLabel;

        /// <summary>
        /// Centered holder for the labels and row views; its height is recalculated from them and
        /// copied to the control's own height.
        /// </summary>
        private View containerView;
        private View pin1LineView;
        private View pin2LineView;
        /// <summary>
        /// Value of focusedPinIndex before the latest key; comparing the two tells
        /// UpdatePinComponentStateByKeyInput whether focus moved forward, backward or stayed, and
        /// it becomes FromIndex in FocusChanged.
        /// </summary>
        internal int previousFocusedIndex;
        /// <summary>
        /// Index of the pin that receives the next digit, kept between 0 and the last index; at the
        /// last index it no longer advances.
        /// </summary>
        internal int focusedPinIndex;
        /// <summary>
        /// Digits by pin index, -1 for an empty slot and 0 to 9 otherwise; GetInputtedPins hands
        /// out this same array.
        /// </summary>
        private int[] inputtedPins;

        /// <summary>
        /// vconf key that CheckNumberPadState reads and NumberPadStateVConfCB watches; a stored
        /// value of 1 means the number pad is shown.
        /// </summary>
        private const string numberPadKeyValue = "memory/function-osd/number_pad_show";
        /// <summary>
        /// When true, the next SendFocusChangeEvent call sends nothing and clears the flag.
        /// </summary>
        private bool isFocusChangedEventProcessed = false;
        /// <summary>
        /// Set by an Up key press just before the control focuses itself, so OnFocusGained skips
        /// starting the number-pad timer; cleared on every focus gain.
        /// </summary>
        private bool isPinGainedFocusFromUpPress;
        /// <summary>
        /// Delay before the number pad opens after focus: started in OnFocusGained, stopped on
        /// focus loss, by OnTimerTick after one tick, and disposed in Dispose.
        /// </summary>
        private Tizen.NUI.Timer timer;
        /// <summary>
        /// launch_mode value that ShowNumberPad adds when the pad is opened by the More key.
        /// </summary>
        private const string MOREKEY = "more_key";

        /// <summary>
        /// One player of each kind per pin; ApplyAnimationAttrs attaches their scale targets and
        /// the Play calls replay them for the pin being focused, selected, filled or cleared.
        /// </summary>
        internal AnimationPlayer[] selectedAniArray = null;
        internal AnimationPlayer[] normalAniArray = null;
        internal AnimationPlayer[] focusedAniArray = null;
        internal AnimationPlayer[] asteriskShowAniArray = null;
        internal AnimationPlayer[] asteriskHideAniArray = null;

        /// <summary>
        /// Durations and target scales for the five per-pin animations; each is nullable so
        /// ApplyAnimationAttrs skips whatever is unset.
        /// </summary>
        internal class AnimationAttributes
        {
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
            /// <summary>
            /// Copy constructor; a null source leaves every field null. All fields are nullable
            /// value types, so the copy shares nothing with its source.
            /// </summary>
            public AnimationAttributes(AnimationAttributes attrs)
            {
                if (attrs == null)
                {
                    return;
                }
                this.NormalAniDuration = attrs.NormalAniDuration;
                this.NormalAniScaleRatio = attrs.NormalAniScaleRatio;
                this.FocusedAniDuration = attrs.FocusedAniDuration;
                this.FocusedAniScaleRatio = attrs.FocusedAniScaleRatio;
                this.SelectedAniDuration = attrs.SelectedAniDuration;
                this.SelectedAniScaleRatio = attrs.SelectedAniScaleRatio;
                this.ShowAsteriskAniDuration = attrs.ShowAsteriskAniDuration;
                this.ShowAsteriskAniScaleRatio = attrs.ShowAsteriskAniScaleRatio;
                this.HideAsteriskAniDuration = attrs.HideAsteriskAniDuration;
                this.HideAsteriskAniScaleRatio = attrs.HideAsteriskAniScaleRatio;
            }
            /// <summary>
            /// Used by the Attributes copy constructor so each attribute set gets its own
            /// AnimationAttributes.
            /// </summary>
            public virtual AnimationAttributes Clone()
            {
                return new AnimationAttributes(this);
            }
        }

        /// <summary>
        /// The ordinals 0, 1 and 2 are used directly as indexes into PinBgImageAttrs and
        /// PinAsteriskImageAttrs, so those arrays must hold their entries in this order.
        /// </summary>
        internal enum StateType
        {
            Normal,
            Focused,
            Selected
        }

        /// <summary>
        /// Style data passed to OnUpdate; a null field means keep the value already stored when
        /// UpdateAttributes merges it.
        /// </summary>
        public class Attributes : Control.Attributes
        {
            /// <summary>
            /// Indexed by StateType (Normal, Focused, Selected); UpdatePinBgImageBetweenStates
            /// reads up to index 2, so an array given here needs three entries.
            /// </summary>
            public ImageAttributes[] PinBgImageAttrs = null;
            /// <summary>
            /// Indexed by StateType; UpdatePinAsteriskImageBetweenNormalAndFocused reads the Normal
            /// entry, or the Focused entry when asked for the focused look.
            /// </summary>
            public ImageAttributes[] PinAsteriskImageAttrs = null;
            /// <summary>
            /// Positions by pin index; ApplyPinPositionAttrs reads one entry per pin and skips null
            /// entries.
            /// </summary>
            public Position[] PinPosition = null;
            public TextAttributes Pin1LineTextAttrs = null;
            public TextAttributes Pin2LineTextAttrs = null;
            /// <summary>
            /// Never taken from incoming attributes in practice: UpdateAttributes always replaces
            /// the stored value with fixed durations and scales.
            /// </summary>
            internal AnimationAttributes AnimationAttrs = null;
            internal ViewAttributes containViewAttrs = null;
            internal float? pinHeight = null;
            internal float? pinAreaHeight = null;
            /// <summary>
            /// Passed to FontStyle.GetAttribute by ApplyPin1TextAttrs and ApplyPin2TextAttrs; unset
            /// flags count as false and an unset style as an empty name.
            /// </summary>
            internal bool? enlargeState = null;
            internal bool? highContrastState = null;
            internal String textStyle = null;

            public Attributes()
            {
            }

            /// <summary>
            /// Copy constructor; a null source leaves every field null. Array.Clone copies only the
            /// array, so ImageAttributes and Position elements are shared with the source, while
            /// the text, animation and view attributes get their own clones.
            /// </summary>
            public Attributes(Attributes attrs) : base(attrs)
            {
                if (attrs == null)
                {
                    return;
                }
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
                if (attrs.Pin1LineTextAttrs != null)
                {
                    Pin1LineTextAttrs = attrs.Pin1LineTextAttrs.Clone() as TextAttributes;
                }
                if (attrs.Pin2LineTextAttrs != null)
                {
                    Pin2LineTextAttrs = attrs.Pin2LineTextAttrs.Clone() as TextAttributes;
                }
                if (attrs.AnimationAttrs != null)
                {
                    AnimationAttrs = attrs.AnimationAttrs.Clone();
                }
                if (attrs.containViewAttrs != null)
                {
                    this.containViewAttrs = attrs.containViewAttrs.Clone();
                }
                if (attrs.pinHeight.HasValue)
                {
                    this.pinHeight = attrs.pinHeight;
                }
                if (attrs.pinAreaHeight.HasValue)
                {
                    this.pinAreaHeight = attrs.pinAreaHeight;
                }
                if (attrs.enlargeState.HasValue)
                {
                    this.enlargeState = attrs.enlargeState;
                }
                if (attrs.highContrastState.HasValue)
                {
                    this.highContrastState = attrs.highContrastState;
                }
                if (attrs.textStyle != null)
                {
                    this.textStyle = attrs.textStyle;
                }
            }
            /// <summary>
            /// Returns a copy built by the copy constructor, typed as the base attributes so it
            /// overrides Control.Attributes.Clone.
            /// </summary>
            public override Control.Attributes Clone()
            {
                TNLog.D("Clone Attributes;");
                return new Attributes(this);
            }
        }

        /// <summary>
        /// FocusChangedEventArgs
        /// </summary>
        public class FocusChangedEventArgs : EventArgs
        {
            /// <summary>
            /// FromIndex is previousFocusedIndex and ToIndex is focusedPinIndex at the moment
            /// SendFocusChangeEvent runs; after a digit they differ by one unless the last pin was
            /// filled.
            /// </summary>
            public int FromIndex;

            public int ToIndex;
        }

        /// <summary>
        /// PinInputEventArgs
        /// </summary>
        public class PinInputEventArgs : EventArgs
        {
            /// <summary>
            /// Index of the pin that just received a digit, taken before focus advances.
            /// </summary>
            public int PinIndex;

            /// <summary>
            /// The digit 0 to 9 just stored at PinIndex.
            /// </summary>
            public int PinNumber;

            public int NumberOfPinsPerRow;

            /// <summary>
            /// Total pin count, 4 or 8 for the supported styles.
            /// </summary>
            public int NumberOfPins;
        }

        /// <summary>
        /// PinInputCompletedEventArgs
        /// </summary>
        public class PinInputCompletedEventArgs : EventArgs
        {
            /// <summary>
            /// Null for a four-pin field; for eight pins, true only when the second row repeats the
            /// first row digit for digit.
            /// </summary>
            public bool? AreInputtedPinsCorrect;

            public int numberOfRows;

            public int numberOftotalPins;

            /// <summary>
            /// The control's live input array, not a copy, so a later ResetPins overwrites its
            /// values with -1.
            /// </summary>
            public int[] inputtedPins;
        }

        /// <summary>
        /// Creates a new instance of a PinField.
        /// </summary>
        /// <param name="style">
        /// Style Names List
        /// C_PINFIELD1Line_White
        /// C_PINFIELD2Line_White
        /// </param>
        /// <param name="numberOfPinsPerRow">The maximum number of pins per row(Default number is 4)</param>
        /// <exception cref="ArgumentException">Thrown when the style is not supported.</exception>
        /// <since_tizen> 3 </since_tizen>
        public PinField(string style, int numberOfPinsPerRow = 4) : base(style)
        {
            TNLog.D("style = " + style + ", numberOfPinsPerRow = " + numberOfPinsPerRow);
            // Ensures the attribute store exists before Initialize and before OnUpdate merges
            // styles into it.
            if (this.attributes == null)
            {
                this.attributes = new Attributes();
            }
            // The style only selects the row count; both supported styles pass four pins per row
            // to Initialize. Any other style throws ArgumentException after the base constructor
            // has run.
            switch (style)
            {
                case "C_PINFIELD1Line_White":
                    this.Initialize(1, 4);
                    break;
                case "C_PINFIELD2Line_White":
                    this.Initialize(2, 4);
                    break;
                default:
                    throw new ArgumentException(style + "is not supported.");
            }
        }

        /// <summary>
        /// Register the function, which is called when a component receives or loses its focus.
        /// </summary>
        /// <since_tizen> 3 </since_tizen>
        public event EventHandler<FocusChangedEventArgs> FocusChangedEvent
        {
            // Handlers are combined on focusChangedHandler, which is raised on focus gain and
            // after every digit or BackSpace.
            add
            {
                this.focusChangedHandler += value;
            }
            remove
            {
                this.focusChangedHandler -= value;
            }
        }

        /// <summary>
        /// Register the function, which is called when the pin field receives the key input and renders pins.
        /// </summary>
        /// <since_tizen> 3 </since_tizen>
        public event EventHandler<PinInputEventArgs> PinInputEvent
        {
            // Raised once per accepted digit, after the pin images and animations are updated and
            // after FocusChanged.
            add
            {
                this.pinInputHandler += value;
            }
            remove
            {
                this.pinInputHandler -= value;
            }
        }

        /// <summary>
        /// Register the function, which is called when the pin field receives the key input completely.
        /// </summary>
        /// <since_tizen> 3 </since_tizen>
        public event EventHandler<PinInputCompletedEventArgs> PinInputCompletedEvent
        {
            // Raised after PinInput for the digit that fills the last pin; from then on input is
            // blocked until ResetPins.
            add
            {
                this.pinInputCompletedHandler += value;
            }
            remove
            {
                this.pinInputCompletedHandler -= value;
            }
        }

        /// <summary>
        /// Gets the inputted keys.
        /// </summary>
        /// <returns>The array of key that are entered.</returns>
        /// <since_tizen> 3 </since_tizen>
        public int[] GetInputtedPins()
        {
            // Returns the internal array itself, so callers see later key input and ResetPins
            // writes; empty slots hold -1.
            return this.inputtedPins;
        }

        /// <summary>
        /// Resets all pins.
        /// </summary>
        /// <since_tizen> 3 </since_tizen>
        public void ResetPins()
        {
            TNLog.D("reset pins");

            // Go back to the first pin and accept key input again; every slot is cleared to -1 so
            // GetInputtedPins reports all pins empty.
            this.previousFocusedIndex = 0;
            this.focusedPinIndex = 0;

            this.isEventBlock = false;

            if (this.inputtedPins != null)
            {
                for (int i = 0, length = this.inputtedPins.Length; i < length; i++)
                {
                    this.inputtedPins[i] = -1;
                }
            }

            // Pin 0 gets its Selected or Focused image and the rest Normal; with focusedPinIndex 0
            // the asterisk pass hides every asterisk, since no index is below 0.
            this.ApplyPinBgImageAttrs();
            this.ApplyPinAsteriskImageAttrs();

            // focused pin's scale ratio can be changed by numberpad's state.
            bool isNumberPadOnTop = this.CheckNumberPadState();

            // Scales are set directly, without animation: pin 0 becomes 1.1 when the pad is on top
            // or 1.15 otherwise, matching the selected and focused animation targets, and every
            // other pin returns to 1.0.
            int count = pinBgImageArray.Length;
            for (int i = 0; i < count; i++)
            {
                if (i == 0)
                {
                    if (isNumberPadOnTop)
                    {
                        pinBgImageArray[i].ScaleX = 1.1f;
                        pinBgImageArray[i].ScaleY = 1.1f;
                    }
                    else
                    {
                        pinBgImageArray[i].ScaleX = 1.15f;
                        pinBgImageArray[i].ScaleY = 1.15f;
                    }
                }
                else
                {
                    pinBgImageArray[i].ScaleX = 1.0f;
                    pinBgImageArray[i].ScaleY = 1.0f;
                }
            }
        }

        /// <summary>
        /// Sets the pin1LineText.
        /// </summary>
        /// <remark>
        /// If 4 pins are requested,  1 line must be set.
        /// If 8 pins are requested, 2 lines must be set.
        /// </remark>
        /// <since_tizen> 3 </since_tizen>
        public string Pin1LineText
        {
            set
            {
                // Relayout follows because wrapped text can change the label height and therefore
                // the positions of the rows and the control's height.
                if (pin1LineLabel != null)
                {
                    pin1LineLabel.Text = value;
                }
                UpdateComponentsPosition();
            }
        }

        /// <summary>
        /// Sets the pin2LineText.
        /// </summary>
        /// <remark>
        /// If 4 pins are requested,  1 line must be set.
        /// If 8 pins are requested, 2 lines must be set.
        /// </remark>
        /// <since_tizen> 3 </since_tizen>
        public string Pin2LineText
        {
            set
            {
                // Same as Pin1LineText; the label is null for the one-row style, so only the
                // relayout happens then.
                if (pin2LineLabel != null)
                {
                    pin2LineLabel.Text = value;
                }
                UpdateComponentsPosition();
            }
        }

        /// <summary>
        /// Gets or sets the text property.
        /// </summary>
        /// <remarks>
        /// Text property for pin1LineText of PinField.
        /// If 4 pins are requested,  1 line must be set.
        /// If 8 pins are requested, 2 lines must be set.
        /// </remarks>
        /// <since_tizen> 3 </since_tizen>
        public TextAttributes Pin1LineTextProperty
        {
            get
            {
                return this.pin1LineProperty;
            }
            // Applied to the label at once through ApplyAttributes; the next OnUpdate recomputes
            // pin1LineProperty from the stored style and overwrites this value.
            set
            {
                pin1LineProperty = value;
                ApplyAttributes(pin1LineLabel, pin1LineProperty);
            }
        }

        /// <summary>
        /// Gets or sets the text property.
        /// </summary>
        /// <remarks>
        /// Text property for pin2LineText of PinField.
        /// If 4 pins are requested,  1 line must be set.
        /// If 8 pins are requested, 2 lines must be set.
        /// </remarks>
        /// <since_tizen> 3 </since_tizen>
        public TextAttributes Pin2LineTextProperty
        {
            get
            {
                return this.pin2LineProperty;
            }
            // Applied to the second label; the next OnUpdate recomputes it from the stored style
            // in ApplyPin2TextAttrs.
            set
            {
                pin2LineProperty = value;
                ApplyAttributes(pin2LineLabel, pin2LineProperty);
            }
        }

        /// <summary>
        /// OnFocusGained will be called on focus gained
        /// </summary>
        /// <since_tizen> 3 </since_tizen>
        public override void OnFocusGained()
        {
            TNLog.I("on focus gained, isPinGainedFocusFromUpPress = " + isPinGainedFocusFromUpPress);

            // Gives the current pin its Focused image and plays its focused animation, then
            // reports the current pair of indexes.
            UpdateFocusedPinBetweenNormalAndFocused(true);
            SendFocusChangeEvent();            
            
            // Gaining focus by any route other than the Up key arms the 200 ms timer that opens
            // the number pad; the Up flag is consumed here either way.
            if (!isPinGainedFocusFromUpPress)
            {
                if (timer != null) {
                    timer.Start();
                }
            }
            isPinGainedFocusFromUpPress = false;
            // Grabs the More key for the window while focused, so its presses reach
            // OnKeyEventFromWindow; OnFocusLost and Dispose release the grab.
            TVWindow.GrabKey(Window.Instance, "XF86More", TVKeyGrabModes.TopPosition);
        }

        /// <summary>
        /// OnFocusLost will be called on when PinField lost focus
        /// </summary>
        /// <since_tizen> 3 </since_tizen>
        public override void OnFocusLost()
        {
            TNLog.I("on focus lost");

            if (timer != null)
            {
                // Stopping the timer cancels a pending automatic number-pad launch when focus
                // leaves within 200 ms.
                timer.Stop();
            }
            TVWindow.UnGrabKey(Window.Instance, "XF86More", TVKeyGrabModes.TopPosition);
        }

        protected override void OnUpdate(Control.Attributes attrs)
        {
            // Attributes of any other type are ignored. Merging comes first so every apply step in
            // ApplyComponents reads the merged values.
            Attributes newAttrs = attrs as Attributes;
            if (newAttrs != null)
            {
                UpdateAttributes(newAttrs);
                ApplyComponents();
            }
        }

        protected override void Dispose(DisposeTypes type)
        {

            // A second Dispose call does nothing.
            if (disposed)
            {
                return;
            }

            // Only explicit disposal tears down the children, handlers and timer; otherwise the
            // call goes straight to the base.
            if (type == DisposeTypes.Explicit)
            {
                //Called by User
                //Release your own managed resources here.
                //You should release all of your own disposable objects here.
                HideNumberPad();
                // The pad is hidden and the More-key grab and window handler are released before
                // the views they act on are disposed below.
                TVWindow.UnGrabKey(Window.Instance, "XF86More", TVKeyGrabModes.TopPosition);
                Window.Instance.KeyEvent -= this.OnKeyEventFromWindow;
                if (timer != null)
                {
                    // The tick handler is detached before the timer is stopped and disposed, so
                    // OnTimerTick cannot run afterwards.
                    timer.Tick -= OnTimerTick;
                    timer.Stop();
                    timer.Dispose();
                    timer = null;
                }

                // Each player is cancelled before disposal, null entries are skipped, and each
                // array is set to null.
                if (normalAniArray != null)
                {
                    for (int i = 0, length = normalAniArray.Length; i < length; i++)
                    {
                        if (normalAniArray[i] != null)
                        {
                            normalAniArray[i].Stop(AnimationPlayer.EndActions.Cancel);
                            normalAniArray[i].Dispose();
                            normalAniArray[i] = null;
                        }
                    }
                    normalAniArray = null;
                }

                if (focusedAniArray != null)
                {
                    for (int i = 0, length = focusedAniArray.Length; i < length; i++)
                    {
                        if (focusedAniArray[i] != null)
                        {
                            focusedAniArray[i].Stop(AnimationPlayer.EndActions.Cancel);
                            focusedAniArray[i].Dispose();
                            focusedAniArray[i] = null;
                        }
                    }
                    focusedAniArray = null;
                }

                if (selectedAniArray != null)
                {
                    for (int i = 0, length = selectedAniArray.Length; i < length; i++)
                    {
                        if (selectedAniArray[i] != null)
                        {
                            selectedAniArray[i].Stop(AnimationPlayer.EndActions.Cancel);
                            selectedAniArray[i].Dispose();
                            selectedAniArray[i] = null;
                        }
                    }
                    selectedAniArray = null;
                }

                if (asteriskShowAniArray != null)
                {
                    for (int i = 0, length = asteriskShowAniArray.Length; i < length; i++)
                    {
                        if (asteriskShowAniArray[i] != null)
                        {
                            asteriskShowAniArray[i].Stop(AnimationPlayer.EndActions.Cancel);
                            asteriskShowAniArray[i].Dispose();
                            asteriskShowAniArray[i] = null;
                        }
                    }
                    asteriskShowAniArray = null;
                }

                if (asteriskHideAniArray != null)
                {
                    for (int i = 0, length = asteriskHideAniArray.Length; i < length; i++)
                    {
                        if (asteriskHideAniArray[i] != null)
                        {
                            asteriskHideAniArray[i].Stop(AnimationPlayer.EndActions.Cancel);
                            asteriskHideAniArray[i].Dispose();
                            asteriskHideAniArray[i] = null;
                        }
                    }
                    asteriskHideAniArray = null;
                }


                // Asterisks are detached from the background image at the same index before those
                // backgrounds are disposed further down.
                if (pinAsteriskImageArray != null)
                {
                    for (int i = 0, length = pinAsteriskImageArray.Length; i < length; i++)
                    {
                        if (pinAsteriskImageArray[i] != null)
                        {
                            pinBgImageArray[i].Remove(pinAsteriskImageArray[i]);
                            pinAsteriskImageArray[i].Dispose();
                            pinAsteriskImageArray[i] = null;
                        }
                    }
                    pinAsteriskImageArray = null;
                }

                if (pinBgImageArray != null)
                {
                    // Background images are unparented from their row views before those views are
                    // removed below.
                    for (int i = 0, length = pinBgImageArray.Length; i < length; i++)
                    {
                        if (pinBgImageArray[i] != null)
                        {
                            pinBgImageArray[i].Unparent();
                            pinBgImageArray[i].Dispose();
                            pinBgImageArray[i] = null;
                        }
                    }
                    pinBgImageArray = null;
                }

                if (pin1LineLabel != null)
                {
                    pin1LineLabel.Unparent();
                    pin1LineLabel.Dispose();
                    pin1LineLabel = null;
                }

                // Row views live in containerView, so they are removed from it; the labels are
                // simply unparented.
                if (pin1LineView != null)
                {
                    containerView.Remove(pin1LineView);
                    pin1LineView.Dispose();
                    pin1LineView = null;
                }

                if (pin2LineLabel != null)
                {
                    pin2LineLabel.Unparent();
                    pin2LineLabel.Dispose();
                    pin2LineLabel = null;
                }

                if (pin2LineView != null)
                {
                    containerView.Remove(pin2LineView);
                    pin2LineView.Dispose();
                    pin2LineView = null;
                }

                // The container goes last among the views because it held the labels and row
                // views.
                if (containerView != null)
                {
                    this.Remove(containerView);
                    containerView.Dispose();
                    containerView = null;
                }

                // Unsubscribing the control key handler and the vconf watcher keeps OnKeyEvent and
                // NumberPadStateVConfCB from running after the arrays above are null.
                this.KeyEvent -= this.OnKeyEvent;

                Tizen.TV.System.Vconf.IgnoreKeyChanged(numberPadKeyValue, NumberPadStateVConfCB);
            }
            //You must call base.Dispose(type) as the last statement of this function and must not modify the argument 'type'.
            base.Dispose(type);
        }

        /// <summary>
        /// Asks the number-pad application to open for PIN entry through an AppControl launch
        /// request with type NUM_PIN and tts skip; a keyName of MOREKEY adds launch_mode, any other
        /// value including the default empty string sends no launch_mode.
        /// </summary>
        private void ShowNumberPad(string keyName="")
        {
            try
            {
                var bundleMenu = new Tizen.Applications.AppControl
                {
                    ApplicationId = "org.tizen.function-osd"
                };
                if (bundleMenu != null)
                {
                    bundleMenu.ExtraData.Add("type", "NUM_PIN");
                    bundleMenu.ExtraData.Add("tts", "skip");
                    // Only the More-key path from OnKeyEventFromWindow passes MOREKEY; Return and
                    // the timer call with no argument.
                    if (keyName == MOREKEY)
                    {
                        TNLog.I("keyName = more_key");
                        bundleMenu.ExtraData.Add("launch_mode", keyName);
                    }
                    Tizen.Applications.AppControl.SendLaunchRequest(bundleMenu);
                }
                TNLog.I("show number pad");
            }
            catch (Tizen.Applications.Exceptions.LaunchRejectedException e)
            {
                // Only a rejected launch is caught and logged; any other exception from the launch
                // request reaches the caller.
                TNLog.E("Applications.Exceptions.LaunchRejectedException = " + e);
            }
        }

        /// <summary>
        /// Sends the same application a cmd=hide request; only Dispose calls it in this class.
        /// </summary>
        private void HideNumberPad()
        {
            try
            {
                var bundleMenu = new Tizen.Applications.AppControl
                {
                    ApplicationId = "org.tizen.function-osd"
                };
                if (bundleMenu != null)
                {
                    bundleMenu.ExtraData.Add("cmd", "hide");
                    Tizen.Applications.AppControl.SendLaunchRequest(bundleMenu);
                }
                TNLog.I("hide number pad");
            }
            catch (Tizen.Applications.Exceptions.LaunchRejectedException e)
            {
                TNLog.E("Applications.Exceptions.LaunchRejectedException = " + e);
            }
        }

        private void Initialize(int numberOfRow, int numberOfPinsPerRow)
        {
            TNLog.D("initial components, numberOfRow = " + numberOfRow + ", numberOfPinsPerRow = " + numberOfPinsPerRow);
            // Builds the whole view tree: container, one or two label and row-view pairs, the
            // per-pin images and players, then subscribes to key and vconf events.
            this.numberOfRow = numberOfRow;

            // Zero or negative counts fall back to four pins per row.
            if (!(numberOfPinsPerRow > 0))
            {
                numberOfPinsPerRow = 4;
            }
            this.numberOfPinsPerRow = numberOfPinsPerRow;
            previousFocusedIndex = 0;
            focusedPinIndex = 0;
            this.Focusable = true;
            isEventBlock = false;

            this.Name = "PinField";
            isPinGainedFocusFromUpPress = false;
            // 200 ms timer, created stopped; OnFocusGained starts it and OnTimerTick opens the
            // pad.
            timer = new Tizen.NUI.Timer(200);
            timer.Tick += OnTimerTick;
            containerView = new View()
            {
                SizeWidth = 842, //containerView's size must be set before creating numberOfRow == 1 or numberOfRow == 2
                PositionUsesPivotPoint = true,
                ParentOrigin = Tizen.NUI.ParentOrigin.Center,
                PivotPoint = Tizen.NUI.PivotPoint.Center
            };
            this.SizeWidth = 842; //pinFiled's size must be set before creating numberOfRow == 1 or numberOfRow == 2
            this.Add(containerView);
            containerView.RaiseToTop();
            // The one-row style creates only the first label and row view, so pin2LineLabel and
            // pin2LineView stay null; code below that uses them either checks for null or runs
            // only with eight pins.
            if (numberOfRow == 1)
            {
                //pin1LineLabel.SizeWidth mustn't be changed after creating pin1LineLabel -> Extends from the center on N-Layout
                pin1LineLabel = new TextLabel()
                {
                    Position = new Position(0, 0, 0),
                    SizeWidth = 842,
                    PositionUsesPivotPoint = true,
                    ParentOrigin = Tizen.NUI.ParentOrigin.TopCenter,
                    PivotPoint = Tizen.NUI.PivotPoint.TopCenter,
                    MultiLine = true,
                    HorizontalAlignment = HorizontalAlignment.Center,
                    MatchSystemLanguageDirection = true
                };
                containerView.Add(pin1LineLabel);
                // Each row view is 842 by 120 and the pins inside it are centered; the layout
                // methods later place it below its label.
                pin1LineView = new View()
                {
                    PositionUsesPivotPoint = true,
                    Size2D = new Size2D(842, 120),
                    ParentOrigin = Tizen.NUI.ParentOrigin.TopCenter,
                    PivotPoint = Tizen.NUI.PivotPoint.TopCenter
                };
                containerView.Add(pin1LineView);
                pin1LineView.RaiseToTop();
            }
            else if (numberOfRow == 2)
            {
                pin1LineLabel = new TextLabel()
                {
                    Position = new Position(0, 0, 0),
                    SizeWidth = 842,
                    PositionUsesPivotPoint = true,
                    ParentOrigin = Tizen.NUI.ParentOrigin.TopCenter,
                    PivotPoint = Tizen.NUI.PivotPoint.TopCenter,
                    MultiLine = true,
                    HorizontalAlignment = HorizontalAlignment.Center,
                    MatchSystemLanguageDirection = true
                };
                containerView.Add(pin1LineLabel);
                pin1LineView = new View()
                {
                    PositionUsesPivotPoint = true,
                    Size2D = new Size2D(842, 120),
                    ParentOrigin = Tizen.NUI.ParentOrigin.TopCenter,
                    PivotPoint = Tizen.NUI.PivotPoint.TopCenter
                };
                containerView.Add(pin1LineView);
                pin1LineView.RaiseToTop();

                pin2LineLabel = new TextLabel()
                {
                    Position = new Position(0, 0, 0),
                    SizeWidth = 842,
                    PositionUsesPivotPoint = true,
                    ParentOrigin = Tizen.NUI.ParentOrigin.TopCenter,
                    PivotPoint = Tizen.NUI.PivotPoint.TopCenter,
                    MultiLine = true,
                    HorizontalAlignment = HorizontalAlignment.Center,
                    MatchSystemLanguageDirection = true
                };
                containerView.Add(pin2LineLabel);
                pin2LineView = new View()
                {
                    PositionUsesPivotPoint = true,
                    Size2D = new Size2D(842, 120),
                    ParentOrigin = Tizen.NUI.ParentOrigin.TopCenter,
                    PivotPoint = Tizen.NUI.PivotPoint.TopCenter
                };
                containerView.Add(pin2LineView);
                pin2LineView.RaiseToTop();
            }

            // One row times four gives 4 pins and two rows give 8; every per-pin array is sized to
            // this.
            int totalNumberOfPins = this.numberOfRow * this.numberOfPinsPerRow;
            this.inputtedPins = new int[totalNumberOfPins];
            this.pinBgImageArray = new ImageView[totalNumberOfPins];
            this.pinAsteriskImageArray = new ImageView[totalNumberOfPins];

            normalAniArray = new AnimationPlayer[totalNumberOfPins];
            focusedAniArray = new AnimationPlayer[totalNumberOfPins];
            selectedAniArray = new AnimationPlayer[totalNumberOfPins];

            asteriskShowAniArray = new AnimationPlayer[totalNumberOfPins];
            asteriskHideAniArray = new AnimationPlayer[totalNumberOfPins];

            for (int i = 0; i < totalNumberOfPins; i++)
            {
                // Every slot starts empty.
                inputtedPins[i] = -1;

                this.pinBgImageArray[i] = new ImageView()
                {
                    PositionUsesPivotPoint = true,
                    ParentOrigin = Tizen.NUI.ParentOrigin.Center,
                    PivotPoint = Tizen.NUI.PivotPoint.Center
                };
                // The first four pins go into the first row view and the rest into the second.
                if (i < 4)
                {
                    pin1LineView.Add(pinBgImageArray[i]);
                }
                else
                {
                    pin2LineView.Add(pinBgImageArray[i]);
                }
                pinBgImageArray[i].RaiseToTop();
                //pinAsteriskImageArray is added on pinBgImageArray. Because it is used to add and remove to PinBgImageArray if image is changed.
                this.pinAsteriskImageArray[i] = new ImageView
                {
                    PositionUsesPivotPoint = true,
                    ParentOrigin = Tizen.NUI.ParentOrigin.Center,
                    PivotPoint = Tizen.NUI.PivotPoint.Center
                };
                // The asterisk is a child of its background image, so it moves and scales with
                // that pin.
                this.pinBgImageArray[i].Add(this.pinAsteriskImageArray[i]);
                this.pinAsteriskImageArray[i].RaiseToTop();

                // Players start without targets; ApplyAnimationAttrs attaches their scale
                // animations once attributes arrive through OnUpdate.
                this.normalAniArray[i] = new AnimationPlayer(AnimatorType.NUIAnimator);
                this.focusedAniArray[i] = new AnimationPlayer(AnimatorType.NUIAnimator);
                this.selectedAniArray[i] = new AnimationPlayer(AnimatorType.NUIAnimator);
                this.asteriskShowAniArray[i] = new AnimationPlayer(AnimatorType.NUIAnimator);
                this.asteriskHideAniArray[i] = new AnimationPlayer(AnimatorType.NUIAnimator);
            }

            // Until OnUpdate supplies a style, both label text attributes come from a fixed body
            // text style and the current system enlarge and high-contrast settings.
            bool isEnlarge = SystemProperty.Instance.Enlarge;
            bool isHighContrast = SystemProperty.Instance.HighContrast;
            pin1LineProperty = FontStyle.GetAttribute("R_BLACKTEXT_BODY1", "Normal", isEnlarge, EnlargeType.TextOnly, isHighContrast);
            pin2LineProperty = FontStyle.GetAttribute("R_BLACKTEXT_BODY1", "Normal", isEnlarge, EnlargeType.TextOnly, isHighContrast);
            // Window-level key events carry the More key to OnKeyEventFromWindow; OnKeyEvent
            // handles keys delivered to the control itself.
            Window.Instance.KeyEvent += this.OnKeyEventFromWindow;

            this.KeyEvent += this.OnKeyEvent;
            Tizen.TV.System.Vconf.NotifyKeyChanged(numberPadKeyValue, NumberPadStateVConfCB, IntPtr.Zero); // return value is never used.
        }

        private void UpdateAttributes(Attributes attrs)
        {
            TNLog.D("update Attributes");

            // A null argument leaves the stored attributes unchanged.
            if (attrs == null)
            {
                return;
            }

            // Only non-null incoming values replace stored ones, so a partial Attributes keeps
            // earlier settings for everything it leaves null.
            if (attrs.PinBgImageAttrs != null)
            {
                this.attributes.PinBgImageAttrs = attrs.PinBgImageAttrs.Clone() as ImageAttributes[];
            }

            if (attrs.PinAsteriskImageAttrs != null)
            {
                this.attributes.PinAsteriskImageAttrs = attrs.PinAsteriskImageAttrs.Clone() as ImageAttributes[];
            }

            if (attrs.PinPosition != null)
            {
                this.attributes.PinPosition = attrs.PinPosition.Clone() as Position[];
            }

            if (attrs.Pin1LineTextAttrs != null)
            {
                this.attributes.Pin1LineTextAttrs = attrs.Pin1LineTextAttrs.Clone() as TextAttributes;
            }

            if (attrs.Pin2LineTextAttrs != null)
            {
                this.attributes.Pin2LineTextAttrs = attrs.Pin2LineTextAttrs.Clone() as TextAttributes;
            }

            if (attrs.containViewAttrs != null)
            {
                this.attributes.containViewAttrs = attrs.containViewAttrs.Clone();
            }

            if (attrs.pinHeight != null)
            {
                this.attributes.pinHeight = attrs.pinHeight;
            }

            if (attrs.pinAreaHeight != null)
            {
                this.attributes.pinAreaHeight = attrs.pinAreaHeight;
            }

            if (attrs.enlargeState != null)
            {
                this.attributes.enlargeState = attrs.enlargeState;
            }

            if (attrs.highContrastState != null)
            {
                this.attributes.highContrastState = attrs.highContrastState;
            }

            if (attrs.textStyle != null)
            {
                this.attributes.textStyle = attrs.textStyle;
            }
            // AnimationAttrs is always rebuilt with fixed values, whatever attrs holds: normal
            // scales to 1.0, focused to 1.15, selected to 1.1, asterisk show to 1.0 and hide to
            // 0.0, each over Constants.DURATION_20FRAME.
            this.attributes.AnimationAttrs = new AnimationAttributes()
            {
                NormalAniDuration = (uint)Constants.DURATION_20FRAME,
                NormalAniScaleRatio = 1.0f,

                FocusedAniDuration = (uint)Constants.DURATION_20FRAME,
                FocusedAniScaleRatio = 1.15f,

                SelectedAniDuration = (uint)Constants.DURATION_20FRAME,
                SelectedAniScaleRatio = 1.1f,

                ShowAsteriskAniDuration = (uint)Constants.DURATION_20FRAME,
                ShowAsteriskAniScaleRatio = 1.0f,

                HideAsteriskAniDuration = (uint)Constants.DURATION_20FRAME,
                HideAsteriskAniScaleRatio = 0.0f
            };
        }

        private void ApplyComponents()
        {
            TNLog.D("apply components");
            // Text attributes are applied before positions because ApplyPinPositionAttrs ends with
            // UpdateComponentsPosition, which measures the labels with their current font;
            // animations come last so their targets reference the fully set up images.
            this.ApplyContainerViewAttrs();
            this.ApplyPin1TextAttrs();
            this.ApplyPin2TextAttrs();
            this.ApplyPinPositionAttrs();
            this.ApplyPinBgImageAttrs();
            this.ApplyPinAsteriskImageAttrs();
            this.ApplyAnimationAttrs();
        }

        private void ApplyAnimationAttrs()
        {
            // Without animation attributes the players keep any targets they already have.
            if (attributes.AnimationAttrs == null)
            {
                return;
            }

            TNLog.D("apply animation");

            uint durationTime;
            float scaleRatio;
            int count = pinBgImageArray.Length;
            // For each pin, every set duration and target scale is written to the matching player;
            // durations are cast from uint to int.
            for (int i = 0; i < count; i++)
            {
                if (attributes.AnimationAttrs.NormalAniDuration.HasValue)
                {
                    durationTime = attributes.AnimationAttrs.NormalAniDuration.Value;
                    normalAniArray[i].Duration = (int)durationTime;
                }
                if (attributes.AnimationAttrs.NormalAniScaleRatio.HasValue)
                {
                    scaleRatio = attributes.AnimationAttrs.NormalAniScaleRatio.Value;
                    // AnimateTo records the scale target once; later Play calls on the same player
                    // replay this animation from the pin's current scale. Normal uses an Out
                    // curve, focused Elastic, and the others Basic.
                    normalAniArray[i].AnimateTo(pinBgImageArray[i], "Scale",
                        new Vector3(scaleRatio, scaleRatio, 0),
                        AnimationCurve.Out);
                }

                if (attributes.AnimationAttrs.FocusedAniDuration.HasValue)
                {
                    durationTime = attributes.AnimationAttrs.FocusedAniDuration.Value;
                    focusedAniArray[i].Duration = (int)durationTime;
                }
                if (attributes.AnimationAttrs.FocusedAniScaleRatio.HasValue)
                {
                    scaleRatio = attributes.AnimationAttrs.FocusedAniScaleRatio.Value;
                    focusedAniArray[i].AnimateTo(pinBgImageArray[i], "Scale",
                        new Vector3(scaleRatio, scaleRatio, 0),
                        AnimationCurve.Elastic);
                }

                if (attributes.AnimationAttrs.SelectedAniDuration.HasValue)
                {
                    durationTime = attributes.AnimationAttrs.SelectedAniDuration.Value;
                    selectedAniArray[i].Duration = (int)durationTime;
                }
                if (attributes.AnimationAttrs.SelectedAniScaleRatio.HasValue)
                {
                    scaleRatio = attributes.AnimationAttrs.SelectedAniScaleRatio.Value;
                    selectedAniArray[i].AnimateTo(pinBgImageArray[i], "Scale",
                        new Vector3(scaleRatio, scaleRatio, 0),
                        AnimationCurve.Basic);
                }
                if (attributes.AnimationAttrs.ShowAsteriskAniDuration.HasValue)
                {
                    durationTime = attributes.AnimationAttrs.ShowAsteriskAniDuration.Value;
                    asteriskShowAniArray[i].Duration = (int)durationTime;
                }
                if (attributes.AnimationAttrs.ShowAsteriskAniScaleRatio.HasValue)
                {
                    scaleRatio = attributes.AnimationAttrs.ShowAsteriskAniScaleRatio.Value;
                    // The asterisk players animate the asterisk image, not its background; show
                    // grows it to 1.0 and hide shrinks it to 0.0.
                    asteriskShowAniArray[i].AnimateTo(pinAsteriskImageArray[i], "Scale",
                        new Vector3(scaleRatio, scaleRatio, 0),
                        AnimationCurve.Basic);
                }
                if (attributes.AnimationAttrs.HideAsteriskAniDuration.HasValue)
                {
                    durationTime = attributes.AnimationAttrs.HideAsteriskAniDuration.Value;
                    asteriskHideAniArray[i].Duration = (int)durationTime;
                }
                if (attributes.AnimationAttrs.HideAsteriskAniScaleRatio.HasValue)
                {
                    scaleRatio = attributes.AnimationAttrs.HideAsteriskAniScaleRatio.Value;
                    asteriskHideAniArray[i].AnimateTo(pinAsteriskImageArray[i], "Scale",
                        new Vector3(scaleRatio, scaleRatio, 0),
                        AnimationCurve.Basic);
                }
            }
        }

        private void ApplyContainerViewAttrs()
        {
            // Without container attributes the container keeps the size and position from
            // Initialize and the layout methods.
            if (attributes.containViewAttrs == null)
            {
                return;
            }
            TNLog.D("apply containerView");

            if (attributes.containViewAttrs.Size != null)
            {
                var width = attributes.containViewAttrs.Size.Width;
                var height = attributes.containViewAttrs.Size.Height;
                // Width and height are truncated to integers.
                containerView.Size2D = new Size2D((int)width, (int)height);
            }

            if (attributes.containViewAttrs.Position != null)
            {
                var x = attributes.containViewAttrs.Position.X;
                var y = attributes.containViewAttrs.Position.Y;
                // Only the Y coordinate of the configured position is applied; X stays as it is.
                containerView.PositionY = y;
            }
        }

        private void ApplyPinBgImageAttrs()
        {
            // Skipped until background attributes have arrived, or after Dispose has cleared the
            // array.
            if (this.attributes.PinBgImageAttrs == null || this.pinBgImageArray == null)
            {
                return;
            }

            // DO NOT change focused pin's scale ratio because animation should not operated.
            bool isNumberPadOnTop = this.CheckNumberPadState();

            int count = this.pinBgImageArray.Length;

            TNLog.D("apply pinBgImage, count = " + count);

            // The focused pin shows Selected while the number pad is up and Focused otherwise;
            // every other pin shows Normal.
            for (int i = 0; i < count; i++)
            {
                if (i == focusedPinIndex)
                {
                    if (isNumberPadOnTop)
                    {
                        this.UpdatePinBgImageBetweenStates(i, StateType.Selected);
                    }
                    else
                    {
                        this.UpdatePinBgImageBetweenStates(i, StateType.Focused);
                    }
                }
                else
                {
                    this.UpdatePinBgImageBetweenStates(i, StateType.Normal);
                }
            }
        }

        private void ApplyPinAsteriskImageAttrs()
        {
            if (this.attributes.PinAsteriskImageAttrs == null)
            {
                return;
            }

            int count = this.pinAsteriskImageArray.Length;

            TNLog.D("apply pinAsterishImage, count = " + count);

            for (int i = 0; i < count; i++)
            {
                // when UpdatePinAsteriskImageBetweenNormalAndFocused in ApplyPinBgImageAttrs is called, pinAsteriskImageArray[i].Size is updated, but pinAsteriskImageArray[i].ScaleX, Y is not updated.
                // So, if you call UpdatePinAsteriskImageBetweenNormalAndFocused again, isShow parameter is false.
                if (focusedPinIndex == count - 1)
                {
                    this.UpdatePinAsteriskImageBetweenNormalAndFocused(i, false, true);
                }
                else
                {
                    if (i < focusedPinIndex)
                    {
                        this.UpdatePinAsteriskImageBetweenNormalAndFocused(i, false, true);
                    }
                    else
                    {
                        this.UpdatePinAsteriskImageBetweenNormalAndFocused(i, false, false);
                    }
                }                
            }
        }

        private void ApplyPinPositionAttrs()
        {
            if (this.attributes.PinPosition == null)
            {
                return;
            }

            // PinPosition must have at least as many entries as there are pins; a shorter array
            // throws IndexOutOfRangeException here.
            int count = this.pinBgImageArray.Length;
            TNLog.D("count = " + count);

            for (int i = 0; i < count; i++)
            {
                if (this.attributes.PinPosition[i] != null)
                {
                    var x = this.attributes.PinPosition[i].X;
                    var y = this.attributes.PinPosition[i].Y;
                    // Only x and y are taken; z is forced to 0.
                    pinBgImageArray[i].Position = new Position(x, y, 0);
                }
            }
            // Relayout after the pins move, which also updates the label sizes and the control
            // height.
            UpdateComponentsPosition();
        }

        private void ApplyPin1TextAttrs()
        {
            // Skipped for missing text attributes and, in practice, never runs after Dispose has
            // cleared the label.
            if (this.attributes.Pin1LineTextAttrs == null || this.pin1LineLabel == null)
            {
                return;
            }

            if (this.attributes.Pin1LineTextAttrs.Size != null)
            {
                var width = this.attributes.Pin1LineTextAttrs.Size.Width;
            }

            if (this.attributes.Pin1LineTextAttrs.Position != null)
            {
                var x = this.attributes.Pin1LineTextAttrs.Position.X;
                var y = this.attributes.Pin1LineTextAttrs.Position.Y;
                // The label's X and Y come straight from the configured position; its vertical
                // offset from the layout methods is not applied to this label.
                this.pin1LineLabel.Position = new Position(x, y, 0);
            }

            // Unset flags default to false and an unset style name to an empty string before the
            // font lookup.
            bool enlarge = false;
            if (this.attributes.enlargeState != null)
            {
                enlarge = this.attributes.enlargeState.Value;
            }

            bool hcState = false;
            if (this.attributes.highContrastState != null)
            {
                hcState = this.attributes.highContrastState.Value;
            }

            string textStyle = string.Empty;
            if (this.attributes.textStyle != null)
            {
                textStyle = this.attributes.textStyle;
            }

            TNLog.I("style = " + textStyle + ", enlargeState = " + enlarge + ", highContrastState = " + hcState);
            // The font lookup uses the stored style name with the fixed Normal state and text-only
            // enlarge, then applies the result to the label at once.
            pin1LineProperty = FontStyle.GetAttribute(textStyle, "Normal", enlarge, EnlargeType.TextOnly, hcState); //hard-coding
            ApplyAttributes(pin1LineLabel, pin1LineProperty);
        }

        private void ApplyPin2TextAttrs()
        {
            // The one-row style has no second label, so this returns early there.
            if (this.attributes.Pin2LineTextAttrs == null || this.pin2LineLabel == null)
            {
                return;
            }

            // Unlike the first label, no position is applied here;
            // UpdateComponentsPositionFor2Line places the second label below the first row.
            bool enlarge = false;
            if (this.attributes.enlargeState != null)
            {
                enlarge = this.attributes.enlargeState.Value;
            }

            bool hcState = false;
            if (this.attributes.highContrastState != null)
            {
                hcState = this.attributes.highContrastState.Value;
            }

            string textStyle = string.Empty;
            if (this.attributes.textStyle != null)
            {
                textStyle = this.attributes.textStyle;
            }

            TNLog.I("style = " + textStyle + ", enlargeState = " + enlarge + ", highContrastState = " + hcState);
            pin2LineProperty = FontStyle.GetAttribute(textStyle, "Normal", enlarge, EnlargeType.TextOnly, hcState); //hard-coding
            ApplyAttributes(pin2LineLabel, pin2LineProperty);
        }

        private void UpdatePinByBackSpaceKeyInput()
        {
            TNLog.D("update pins, focusedPinIndex = " + focusedPinIndex);

            // The old index is recorded first so UpdatePinComponentStateByKeyInput can see the
            // direction of the move.
            previousFocusedIndex = focusedPinIndex;

            // At pin 0 the index stays 0, so previous and current are equal and only the focus
            // look is refreshed. Example: from index 3, previous becomes 3 and focus moves to 2,
            // whose asterisk then plays the hide animation.
            if (focusedPinIndex > 0)
            {
                focusedPinIndex--;
            }

            this.UpdatePinComponentStateByKeyInput();

            this.SendFocusChangeEvent();
        }

        private void UpdatePinByNumberKeyInput()
        {
            // Returns without touching the visuals when no attribute store exists.
            if (attributes == null)
            {
                return;
            }

            TNLog.I("update pins, focusedPinIndex = " + focusedPinIndex);

            // OnKeyEvent has already stored the digit at focusedPinIndex, so the event arguments
            // built next describe the pin just filled.
            previousFocusedIndex = focusedPinIndex;

            PinInputEventArgs pinInputEventArgs = new PinInputEventArgs();
            pinInputEventArgs.NumberOfPins = pinBgImageArray.Length;
            pinInputEventArgs.NumberOfPinsPerRow = numberOfPinsPerRow;
            pinInputEventArgs.PinIndex = focusedPinIndex;
            pinInputEventArgs.PinNumber = inputtedPins[focusedPinIndex];

            PinInputCompletedEventArgs pinInputCompletedEventArgs = null;

            int count = pinBgImageArray.Length;
            // Focus advances by one until the last pin; entering a digit there completes input
            // instead of moving further.
            if (focusedPinIndex < count - 1)
            {
                focusedPinIndex++;
            }
            else if (focusedPinIndex == count - 1)
            {
                // Blocks all further key-down handling until ResetPins.
                isEventBlock = true;
                pinInputCompletedEventArgs = new PinInputCompletedEventArgs();

                // Only totals of 4 and 8 fill in the completion arguments; any other total would
                // send them with default fields.
                if (count == 4)
                {
                    pinInputCompletedEventArgs.numberOfRows = 1;
                    pinInputCompletedEventArgs.numberOftotalPins = count;
                    pinInputCompletedEventArgs.inputtedPins = GetInputtedPins();
                    pinInputCompletedEventArgs.AreInputtedPinsCorrect = null;
                }
                else if (count == 8)
                {
                    // Splits the eight digits into rows of four. Example: 1,2,3,4 then 1,2,3,4
                    // gives AreInputtedPinsCorrect true; 1,2,3,4 then 1,2,3,5 gives false.
                    int[] firstPins = new int[numberOfPinsPerRow];
                    for (int i = 0; i < numberOfPinsPerRow; i++)
                    {
                        firstPins[i] = inputtedPins[i];
                        TNLog.D("i = " + i + ", firstPins copied");
                    }
                    int[] secondPins = new int[numberOfPinsPerRow];
                    for (int i = 0; i < numberOfPinsPerRow; i++)
                    {
                        secondPins[i] = inputtedPins[numberOfPinsPerRow + i];
                        TNLog.D("i = " + i + ", secondPins copied");
                    }

                    pinInputCompletedEventArgs.numberOfRows = 2;
                    pinInputCompletedEventArgs.numberOftotalPins = count;
                    pinInputCompletedEventArgs.inputtedPins = GetInputtedPins();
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

            // Visuals are updated first, then FocusChanged, then PinInput, and PinInputCompleted
            // last, so handlers of the completion event see the finished visuals.
            this.UpdatePinComponentStateByKeyInput();

            this.SendFocusChangeEvent();

            // The arguments were built before the index advanced, so handlers get the filled pin,
            // not the newly focused one.
            this.OnPinInputEvent(this, pinInputEventArgs);
            if (pinInputCompletedEventArgs != null)
            {
                this.OnPinInputCompletedEvent(this, pinInputCompletedEventArgs);
            }
        }

        private void UpdatePinComponentStateByKeyInput()
        {
            // focused pin's scale ratio can be changed by numberpad's state.
            bool isNumberPadOnTop = this.CheckNumberPadState();

            // Previous and current both at the last index happens when the last pin receives its
            // digit: no focus changes, only its asterisk grows in. Every other case refreshes all
            // pin images and asterisks before animating.
            int count = this.pinBgImageArray.Length;
            if (count <= 0)
            {
                return;
            }
            else if (previousFocusedIndex == count - 1 && focusedPinIndex == count - 1)
            {
                //focused index is last index, so all pins are not changed. only show asterisk.
                PlayShowAnimationOnAsteriskImage(focusedPinIndex);
            }
            else
            {
                // The focused pin gets Selected or Focused depending on the number pad, every
                // other pin Normal.
                for (int i = 0; i < count; i++)
                {
                    if (i == focusedPinIndex)
                    {
                        if (isNumberPadOnTop)
                        {
                            this.UpdatePinBgImageBetweenStates(i, StateType.Selected);
                        }
                        else
                        {
                            this.UpdatePinBgImageBetweenStates(i, StateType.Focused);
                        }
                    }
                    else
                    {
                        this.UpdatePinBgImageBetweenStates(i, StateType.Normal);
                    }

                    // Moving forward, asterisks before the previous pin are shown at full scale
                    // and the rest are set to 0. Example: a digit at pin 1 moves focus to 2, so
                    // pin 0 is shown, pins 1 to 3 are hidden, and the show animation below grows
                    // pin 1's asterisk.
                    if (previousFocusedIndex < focusedPinIndex)
                    {
                        if (i < previousFocusedIndex)
                        {
                            this.UpdatePinAsteriskImageBetweenNormalAndFocused(i, false, true);
                        }
                        else
                        {
                            this.UpdatePinAsteriskImageBetweenNormalAndFocused(i, false, false);
                        }
                    }
                    else if (previousFocusedIndex > focusedPinIndex)
                    {
                        // Moving backward, asterisks up to and including the new focused pin are
                        // shown and the rest hidden. Example: BackSpace from 3 to 2 shows pins 0
                        // to 2, then the hide animation below shrinks pin 2's asterisk, leaving 0
                        // and 1 visible.
                        if (!(i > focusedPinIndex))
                        {
                            this.UpdatePinAsteriskImageBetweenNormalAndFocused(i, false, true);
                        }
                        else
                        {
                            this.UpdatePinAsteriskImageBetweenNormalAndFocused(i, false, false);
                        }
                    }
                }

                // The newly focused pin scales up to the selected or focused size, and the
                // previous pin scales back to normal if focus moved.
                if (isNumberPadOnTop)
                {
                    this.PlaySelectedAnimation();
                }
                else
                {
                    this.PlayFocusedAnimation();
                }
                // With equal indexes, which happens for BackSpace at pin 0, neither asterisk
                // animation plays.
                if (previousFocusedIndex < focusedPinIndex)
                {
                    PlayShowAnimationOnAsteriskImage(previousFocusedIndex);
                }
                else if (previousFocusedIndex > focusedPinIndex)
                {
                    PlayHideAnimationOnAsteriskImage(focusedPinIndex);
                }
            }
        }

        private void PlaySelectedAnimation()
        {
            TNLog.D("previousFocusedPinIndex = " + previousFocusedIndex + ", focusedPinIndex = " + focusedPinIndex);

            // Both indexes are within the arrays because focusedPinIndex is kept between 0 and the
            // last pin.
            selectedAniArray[this.focusedPinIndex].Play();

            // Skipped when focus stayed on the same pin, so that pin is not scaled up and back
            // down at once.
            if (focusedPinIndex != previousFocusedIndex)
            {
                normalAniArray[this.previousFocusedIndex].Play();
            }
        }

        private void PlayFocusedAnimation()
        {
            TNLog.D("previousFocusedPinIndex = " + previousFocusedIndex + ", focusedPinIndex = " + focusedPinIndex);

            // Same as PlaySelectedAnimation but toward the focused scale, used while the number
            // pad is not shown.
            focusedAniArray[this.focusedPinIndex].Play();

            if (focusedPinIndex != previousFocusedIndex)
            {
                normalAniArray[this.previousFocusedIndex].Play();
            }
        }

        private void PlayShowAnimationOnAsteriskImage(int index)
        {
            TNLog.D("previousFocusedPinIndex = " + previousFocusedIndex + ", focusedPinIndex = " + focusedPinIndex + ", index = " + index);
            // Callers pass indexes already kept within the pin range; there is no check here.
            asteriskShowAniArray[index].Play();
        }

        private void PlayHideAnimationOnAsteriskImage(int index)
        {
            TNLog.D("previousFocusedPinIndex = " + previousFocusedIndex + ", focusedPinIndex = " + focusedPinIndex + ", index = " + index);
            asteriskHideAniArray[index].Play();
        }

        private bool OnKeyEvent(object source, View.KeyEventArgs e)
        {
            // The key name is not logged: the digit keys are the PIN being entered.
            TNLog.I("---, on key event, e.Key.State = " + e.Key.State);
            // Only key-down is acted on; key-up and other states fall through to return false.
            switch (e.Key.State)
            {
                case Key.StateType.Down:
                    {
                        // After the last pin is filled, every key-down is left unhandled until
                        // ResetPins.
                        if (isEventBlock)
                        {
                            return false;
                        }
                        else if (e.Key.KeyPressedName == "Return")
                        {
                            // Return opens the number pad only while this control has focus.
                            if (this.IsFocused)
                            {
                                TNLog.D("---, this is focused, when receive return key, should show numberpad");
                                ShowNumberPad();
                            }
                        }
                        else if (e.Key.KeyPressedName == "Up")
                        {
                            // The flag tells the coming OnFocusGained not to start the number-pad
                            // timer; the key is still returned unhandled.
                            isPinGainedFocusFromUpPress = true;
                            FocusManager.Instance.SetCurrentFocusView(this);
                        }
                        else if (e.Key.KeyPressedName == "Down")
                        {
                            // Down is left unhandled, so it reaches other handlers and focus
                            // navigation.
                            return false;
                        }
                        else if (e.Key.KeyPressedName == "Left")
                        {
                            //PinField inside widgets have condition blocking Key move
                            return true;
                        }
                        else if (e.Key.KeyPressedName == "Right")
                        {
                            // Right is consumed like Left, so neither moves focus away from the
                            // control.
                            return true;
                        }
                        else if (e.Key.KeyPressedName == "BackSpace")
                        {
                            TNLog.D("---, receive BackSpace, focusedPinIndex = " + this.focusedPinIndex);
                            // The slot at the current index is cleared before focus moves back, so
                            // at the last pin the digit entered there is erased; the key is always
                            // consumed.
                            inputtedPins[this.focusedPinIndex] = -1;
                            UpdatePinByBackSpaceKeyInput();
                            return true;
                        }
                        else if (e.Key.KeyPressedName == "0"
                            || e.Key.KeyPressedName == "1"
                            || e.Key.KeyPressedName == "2"
                            || e.Key.KeyPressedName == "3"
                            || e.Key.KeyPressedName == "4"
                            || e.Key.KeyPressedName == "5"
                            || e.Key.KeyPressedName == "6"
                            || e.Key.KeyPressedName == "7"
                            || e.Key.KeyPressedName == "8"
                            || e.Key.KeyPressedName == "9"
                            || e.Key.KeyPressedName == "KP_0"
                            || e.Key.KeyPressedName == "KP_1"
                            || e.Key.KeyPressedName == "KP_2"
                            || e.Key.KeyPressedName == "KP_3"
                            || e.Key.KeyPressedName == "KP_4"
                            || e.Key.KeyPressedName == "KP_5"
                            || e.Key.KeyPressedName == "KP_6"
                            || e.Key.KeyPressedName == "KP_7"
                            || e.Key.KeyPressedName == "KP_8"
                            || e.Key.KeyPressedName == "KP_9")
                        {
                            // Digits are taken only while focused and are not consumed, so the
                            // method still returns false.
                            if (this.IsFocused)
                            {
                                int value = 0;
                                if (e.Key.KeyPressedName == "0"
                                    || e.Key.KeyPressedName == "1"
                                    || e.Key.KeyPressedName == "2"
                                    || e.Key.KeyPressedName == "3"
                                    || e.Key.KeyPressedName == "4"
                                    || e.Key.KeyPressedName == "5"
                                    || e.Key.KeyPressedName == "6"
                                    || e.Key.KeyPressedName == "7"
                                    || e.Key.KeyPressedName == "8"
                                    || e.Key.KeyPressedName == "9")
                                {
                                    // A plain digit key name is a single character: "7"[0] - '0'
                                    // gives 7.
                                    value = e.Key.KeyPressedName[0] - '0';
                                }
                                else if (e.Key.KeyPressedName == "KP_0"
                                    || e.Key.KeyPressedName == "KP_1"
                                    || e.Key.KeyPressedName == "KP_2"
                                    || e.Key.KeyPressedName == "KP_3"
                                    || e.Key.KeyPressedName == "KP_4"
                                    || e.Key.KeyPressedName == "KP_5"
                                    || e.Key.KeyPressedName == "KP_6"
                                    || e.Key.KeyPressedName == "KP_7"
                                    || e.Key.KeyPressedName == "KP_8"
                                    || e.Key.KeyPressedName == "KP_9")
                                {
                                    // Keypad names have the digit at index 3: "KP_7"[3] is '7', so
                                    // the value is 7.
                                    value = e.Key.KeyPressedName[3] - '0';
                                }
                                TNLog.I("---, focusedPinIndex = " + this.focusedPinIndex + ", digit entered");
                                // The digit is stored before UpdatePinByNumberKeyInput so that
                                // method can report it and, at the last pin, compare the rows.
                                inputtedPins[this.focusedPinIndex] = value;
                                UpdatePinByNumberKeyInput();
                            }
                        }
                        break;
                    }
            }
            return false;
        }
        
        internal void UpdatePinBgImageBetweenStates(int index, StateType targetState)
        {
            // Returns early before background attributes arrive, after Dispose, for an index
            // outside the pins, or for a disposed image.
            if (attributes.PinBgImageAttrs == null || pinBgImageArray == null)
            {
                return;
            }
            int count = this.pinBgImageArray.Length;
            if (index < 0 || index > count - 1)
            {
                return;
            }
            if (pinBgImageArray[index] == null)
            {
                return;
            }

            // The state's ordinal picks the attribute entry; a null entry, or a null size, border
            // or URL within it, leaves that property of the image unchanged. Sizes are truncated
            // to integers.
            if (this.attributes.PinBgImageAttrs[(int)targetState] != null)
            {
                if (this.attributes.PinBgImageAttrs[(int)targetState].Size != null)
                {
                    var width = this.attributes.PinBgImageAttrs[(int)targetState].Size.Width;
                    var height = this.attributes.PinBgImageAttrs[(int)targetState].Size.Height;
                    this.pinBgImageArray[index].Size2D = new Size2D((int)width, (int)height);
                }

                if (this.attributes.PinBgImageAttrs[(int)targetState].Border != null)
                {
                    Rectangle border = this.attributes.PinBgImageAttrs[(int)targetState].Border;
                    int x = border.X;
                    int y = border.Y;
                    int width = border.Width;
                    int height = border.Height;
                    this.pinBgImageArray[index].Border = new Rectangle(x, y, width, height);
                }

                if (this.attributes.PinBgImageAttrs[(int)targetState].ResourceURL != null)
                {
                    string resourceUrl = this.attributes.PinBgImageAttrs[(int)targetState].ResourceURL;
                    this.pinBgImageArray[index].ResourceUrl = resourceUrl;
                }
            }
        }
        
        private void UpdatePinAsteriskImageBetweenNormalAndFocused(int index, bool isFromNormalToFocused, bool isShow)
        {
            // Every call in this class passes isFromNormalToFocused as false, so the Normal entry
            // supplies size and image.
            if (attributes.PinAsteriskImageAttrs == null || pinAsteriskImageArray == null)
            {
                return;
            }
            int count = this.pinAsteriskImageArray.Length;
            if (index < 0 || index > count - 1)
            {
                return;
            }
            if (pinAsteriskImageArray[index] == null)
            {
                return;
            }

            // Unlike the background update, a missing entry or field falls back to a zero size and
            // an empty resource URL.
            float width = 0.0f;
            float height = 0.0f;
            string resourceUrl = string.Empty;
            if (isFromNormalToFocused)
            {
                if (this.attributes.PinAsteriskImageAttrs[(int)StateType.Focused] != null)
                {
                    if (this.attributes.PinAsteriskImageAttrs[(int)StateType.Focused].Size != null)
                    {
                        width = this.attributes.PinAsteriskImageAttrs[(int)StateType.Focused].Size.Width;
                        height = this.attributes.PinAsteriskImageAttrs[(int)StateType.Focused].Size.Height;
                    }
                    if (this.attributes.PinAsteriskImageAttrs[(int)StateType.Focused].ResourceURL != null)
                    {
                        resourceUrl = this.attributes.PinAsteriskImageAttrs[(int)StateType.Focused].ResourceURL;
                    }
                }
            }
            else
            {
                if (this.attributes.PinAsteriskImageAttrs[(int)StateType.Normal] != null)
                {
                    if (this.attributes.PinAsteriskImageAttrs[(int)StateType.Normal].Size != null)
                    {
                        width = this.attributes.PinAsteriskImageAttrs[(int)StateType.Normal].Size.Width;
                        height = this.attributes.PinAsteriskImageAttrs[(int)StateType.Normal].Size.Height;
                    }
                    if (this.attributes.PinAsteriskImageAttrs[(int)StateType.Normal].ResourceURL != null)
                    {
                        resourceUrl = this.attributes.PinAsteriskImageAttrs[(int)StateType.Normal].ResourceURL;
                    }
                }
            }
            
            // Size and image are reassigned on every call; the scale is then set instantly to 1 or
            // 0, and the show and hide players animate from that starting point.
            this.pinAsteriskImageArray[index].Size2D = new Size2D((int)width, (int)height);
            this.pinAsteriskImageArray[index].ResourceUrl = resourceUrl;
            if (isShow)
            {
                pinAsteriskImageArray[index].ScaleX = 1;
                pinAsteriskImageArray[index].ScaleY = 1;
            }
            else
            {
                pinAsteriskImageArray[index].ScaleX = 0;
                pinAsteriskImageArray[index].ScaleY = 0;
            }
            
        }
        
        private void OnPinInputEvent(object sender, PinInputEventArgs e)
        {
            TNLog.D("on pin input event");
            // Nothing happens when no handler is subscribed.
            pinInputHandler?.Invoke(sender, e);
        }

        private void OnPinInputCompletedEvent(object sender, PinInputCompletedEventArgs e)
        {
            TNLog.D("on pin input complete event");
            pinInputCompletedHandler?.Invoke(sender, e);
        }

        private bool IsSequenceEqual(int[] array1, int[] array2)
        {
            // Compares index by index over array1's length, so array2 must be at least as long;
            // both callers' arrays hold numberOfPinsPerRow entries.
            for (int i = 0; i < array1.Length; i++)
            {
                if (array1[i] != array2[i])
                {
                    return false;
                }
            }
            return true;
        }

        private bool CheckNumberPadState()
        {
            bool isNumberPadOn = false;
            int state;
            // The state is read fresh on every call; any value other than 1 counts as the pad
            // being hidden.
            Tizen.TV.System.Vconf.GetInt(numberPadKeyValue, out state);
            TNLog.D("NumberPad show/hide state. 1 indicate show; !1 indicate hide. value = " + state);
            if (state == 1)
            {
                isNumberPadOn = true;
            }
            return isNumberPadOn;
        }

        private void NumberPadStateVConfCB(IntPtr nodePtr, IntPtr userData)
        {
            int state;
            // Called by vconf when the number-pad key changes; the new state is read again here
            // rather than taken from the callback arguments.
            Tizen.TV.System.Vconf.GetInt(numberPadKeyValue, out state);
            TNLog.D("NumberPad show/hide state. 1 indicate show; !1 indicate hide. value = " + state);

            // A notification arriving after Dispose finds the array null and returns.
            if (pinBgImageArray == null)
            {
                return;
            }

            int count = this.pinBgImageArray.Length;
            // Guards the index before it is used for the images and players.
            if (focusedPinIndex < 0 || focusedPinIndex > count - 1)
            {
                return;
            }

            // Only the focused pin changes look: Selected while the pad is shown, Focused once it
            // is hidden; every other pin is set back to Normal.
            for (int i = 0; i < count; i++)
            {
                if (i == focusedPinIndex)
                {
                    if (state == 1)
                    {

                        this.UpdatePinBgImageBetweenStates(i, StateType.Selected);
                    }
                    else
                    {
                        this.UpdatePinBgImageBetweenStates(i, StateType.Focused);
                    }
                }
                else
                {
                    this.UpdatePinBgImageBetweenStates(i, StateType.Normal);
                }
            }

            // The focused pin scales to 1.1 while the pad is up and to 1.15 otherwise.
            if (state == 1)
            {
                selectedAniArray[focusedPinIndex].Play();
            }
            else
            {
                focusedAniArray[focusedPinIndex].Play();
            }
        }

        internal void UpdateFocusedPinBetweenNormalAndFocused(bool isFromNormalToFocused)
        {
            // Returns when the control is disposed or the focused index is outside the pins.
            if (pinBgImageArray == null || focusedPinIndex < 0)
            {
                return;
            }
            int count = this.pinBgImageArray.Length;
            if (focusedPinIndex > count - 1)
            {
                return;
            }
            if (pinBgImageArray[focusedPinIndex] == null)
            {
                return;
            }

            // True gives the current pin its Focused image and focused animation, as OnFocusGained
            // does; false returns it to Normal and plays its normal animation.
            if (isFromNormalToFocused)
            {
                UpdatePinBgImageBetweenStates(focusedPinIndex, StateType.Focused);
                if (focusedAniArray[focusedPinIndex] != null)
                {
                    TNLog.D("focusedPinIndex = " + focusedPinIndex + ", play normal to focused animation");
                    focusedAniArray[focusedPinIndex].Play();
                }
            }
            else
            {
                UpdatePinBgImageBetweenStates(focusedPinIndex, StateType.Normal);
                if (normalAniArray[focusedPinIndex] != null)
                {
                    TNLog.D("focusedPinIndex = " + focusedPinIndex + ", play focused to normal animation");
                    normalAniArray[focusedPinIndex].Play();
                }
            }
        }

        private void SendFocusChangeEvent()
        {
            // Arguments are built only when someone listens; if the skip flag is set, this one
            // event is dropped and the flag cleared.
            if (this.focusChangedHandler != null)
            {
                FocusChangedEventArgs eventArgs = new FocusChangedEventArgs();
                if(isFocusChangedEventProcessed)
                {
                    isFocusChangedEventProcessed = false;
                    return;
                }
                eventArgs.FromIndex = previousFocusedIndex;
                eventArgs.ToIndex = focusedPinIndex;
                this.focusChangedHandler(this, eventArgs);
            }
        }

        internal void UpdateComponentsPosition()
        {
            // Called from the text setters and ApplyPinPositionAttrs; returns quietly after
            // Dispose.
            if (pinBgImageArray == null)
            {
                return;
            }

            int count = this.pinBgImageArray.Length;
            // The pin total selects the layout: 4 pins for one row, 8 for two; other totals change
            // nothing.
            if (count == 4)
            {
                UpdateComponentsPositionFor1Line();
            }
            else if (count == 8)
            {
                UpdateComponentsPositionFor2Line();
            }
        }

        private void UpdateComponentsPositionFor1Line()
        {
            if (attributes == null)
            {
                return;
            }

            // The label height is measured for the configured width only when text attributes with
            // a size exist; otherwise the label keeps its current size.
            float pin1LineLabelHeight = 0;
            if (this.attributes.Pin1LineTextAttrs != null)
            {
                if (this.attributes.Pin1LineTextAttrs.Size != null)
                {
                    var pin1LineLabelWidth = this.attributes.Pin1LineTextAttrs.Size.Width;
                    if (pin1LineLabel != null)
                    {
                        pin1LineLabelHeight = this.pin1LineLabel.GetHeightForWidth((float)pin1LineLabelWidth);
                        this.pin1LineLabel.Size2D = new Size2D((int)pin1LineLabelWidth, (int)pin1LineLabelHeight);
                    }
                }
            }

            float pinBgImageBottomY = 0;
            if (pinBgImageArray != null)
            {
                int count = pinBgImageArray.Length;
                for (int i = 0; i < count; i++)
                {
                    if (pinBgImageArray[i] != null)
                    {
                        // Pins keep Y 0 inside their row view, whose center origin puts them on
                        // its middle line.
                        pinBgImageArray[i].PositionY = pinBgImageBottomY;

                    }
                }
            }


            if (pin1LineLabel != null)
            {
                // The row view sits 30 below the label and the container height adds label, row
                // height and 30. Example: label height 50 puts the row at Y 80 and makes the
                // container 50 + 120 + 30 = 200.
                this.pin1LineView.PositionY = 30 + pin1LineLabel.SizeHeight;
                this.containerView.SizeHeight = pin1LineLabel.SizeHeight + pin1LineView.SizeHeight + 30;
            }
            // When the control's own height differs, it is updated and the layout width and height
            // are fixed to the current size so a parent layout uses these values.
            if (this.SizeHeight != this.containerView.SizeHeight)
            {
                SizeHeight = this.containerView.SizeHeight;
                LayoutUtil.SetLayoutHeightSpecificationFixed(this, (int)SizeHeight);
                LayoutUtil.SetLayoutWidthSpecificationFixed(this, (int)SizeWidth);
            }
        }

        private void UpdateComponentsPositionFor2Line()
        {
            if (attributes == null)
            {
                return;
            }

            // Both labels are measured for their configured widths when text attributes with a
            // size exist.
            float pin1LineLabelHeight = 0;
            if (this.attributes.Pin1LineTextAttrs != null)
            {
                if (this.attributes.Pin1LineTextAttrs.Size != null)
                {
                    var pin1LineLabelWidth = this.attributes.Pin1LineTextAttrs.Size.Width;
                    if (pin1LineLabel != null)
                    {
                        pin1LineLabelHeight = this.pin1LineLabel.GetHeightForWidth((float)pin1LineLabelWidth);
                        this.pin1LineLabel.Size2D = new Size2D((int)pin1LineLabelWidth, (int)pin1LineLabelHeight);
                    }
                }
            }

            float pin2LineLabelHeight = 0;
            if (this.attributes.Pin2LineTextAttrs != null)
            {
                if (this.attributes.Pin2LineTextAttrs.Size != null)
                {
                    var pin2LineLabelWidth = this.attributes.Pin2LineTextAttrs.Size.Width;
                    if (pin2LineLabel != null)
                    {
                        pin2LineLabelHeight = this.pin2LineLabel.GetHeightForWidth((float)pin2LineLabelWidth);
                        this.pin2LineLabel.Size2D = new Size2D((int)pin2LineLabelWidth, (int)pin2LineLabelHeight);
                    }
                }
            }

            float pinBgImageTopY = 0;
            float pinBgImageBottomY = 0;
            if (pinBgImageArray != null)
            {
                int count = pinBgImageArray.Length;
                for (int i = 0; i < count; i++)
                {
                    if (pinBgImageArray[i] != null)
                    {
                        // count / 2 splits the pins into the two rows; both halves get Y 0 inside
                        // their own row view.
                        if (i < (count / 2))
                        {
                            pinBgImageArray[i].PositionY = pinBgImageTopY;

                        }
                        else
                        {
                            pinBgImageArray[i].PositionY = pinBgImageBottomY;
                        }

                    }
                }
            }


            if (pin1LineLabel != null && pin2LineLabel != null)
            {
                // The stack is label 1, row 1, label 2, row 2. Example with both labels 50 high:
                // row 1 at 80, label 2 at 200, row 2 at 250, and container 50 + 120 + 10 + 50 +
                // 120 + 30 = 380.
                this.pin1LineView.PositionY = this.pin1LineLabel.SizeHeight + 30;
                this.pin2LineLabel.PositionY = this.pin1LineView.PositionY + this.pin1LineView.SizeHeight;
                this.pin2LineView.PositionY = this.pin2LineLabel.PositionY + this.pin2LineLabel.SizeHeight;
                this.containerView.SizeHeight = pin1LineLabel.SizeHeight + pin1LineView.SizeHeight + 10 + pin2LineLabel.SizeHeight + pin2LineView.SizeHeight + 30;
            }

            // As in the one-row layout, the control's height and layout specifications follow the
            // container height.
            if (this.SizeHeight != this.containerView.SizeHeight)
            {
                SizeHeight = this.containerView.SizeHeight;
                LayoutUtil.SetLayoutHeightSpecificationFixed(this, (int)SizeHeight);
                LayoutUtil.SetLayoutWidthSpecificationFixed(this, (int)SizeWidth);
            }
        }

        private bool OnTimerTick(object source, Tizen.NUI.Timer.TickEventArgs e)
        {
            TNLog.I("Show NumberPad");
            // Opens the pad once per armed timer; it is not reopened on later ticks.
            ShowNumberPad();
            if (timer != null)
            { 
                timer.Stop();
            }
            // Returning false also tells the timer not to repeat, on top of the explicit Stop.
            return false;
        }

        private void OnKeyEventFromWindow(object sender, Window.KeyEventArgs e)
        {
            // Only key-down of the More key opens the pad, passing MOREKEY for launch_mode; the
            // key grab exists only while the control is focused.
            if (e.Key.State == Key.StateType.Down)
            {
                TNLog.I("Show NumberPad again, KeyName: XF86More");
                if (e.Key.KeyPressedName == "XF86More")
                {
                    ShowNumberPad(MOREKEY);
                }
            }
        }
    }
}
