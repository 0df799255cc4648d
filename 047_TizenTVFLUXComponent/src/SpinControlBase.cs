/*
 * Implements a spin control that shows an integer value, or an index into an optional string list,
 * in one of three text boxes supplied by the preset, and changes it with a slide-and-fade
 * animation. Setting MinValue, MaxValue, CurrentValue or TextStringList leads into
 * UpdateCurrentValue. That method clamps or wraps the value, writes it into the current box and
 * raises ValueChangedEvent when the value differs from the last one reported. DoAnimation is
 * called by the subclasses before they step CurrentValue; it rotates the roles of the three boxes,
 * fills the neighbours, and plays the out/in animations and the direction indicator. Both paths
 * need a three-element text array from the preset, and do nothing without one.
 */
using System;
using System.ComponentModel;
using System.Collections.Generic;
using static Tizen.TV.FLUX.Component.FluxAnimationPlayer;

namespace Tizen.TV.FLUX.Component
{
    /// <summary>
    /// Base for the horizontal and vertical spin controls; it keeps the range, display and
    /// animation, while the subclasses map keys to DoAnimation plus a CurrentValue step.
    /// </summary>
    [EditorBrowsable(EditorBrowsableState.Never)]
    public class SpinControlBase : Component
    {
        /// <summary>
        /// ValueChangedArgs
        /// </summary>
        public class ValueChangedArgs : EventArgs
        {
            /// <summary>
            ///  CurrentValue
            /// </summary>
            public int CurrentValue;
        }

        /// <summary>
        /// ValueChangedEvent
        /// </summary>
        public event EventHandler<ValueChangedArgs> ValueChangedEvent
        {
            add
            {
                // Handlers are held in a private delegate that UpdateCurrentValue invokes, so
                // subscribers hear of changes from the setters and from key steps alike.
                valueChangedHandler += value;
            }
            remove
            {
                valueChangedHandler -= value;
            }
        }

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="preset">Preset</param>
        public SpinControlBase(string preset) : base(preset)
        {
            // Initialize here is empty; the subclass constructors then run their own private
            // Initialize, a separate method rather than an override, to hook key events.
            Initialize();
        }

        /// <summary>
        /// OnFocusGained
        /// </summary>
        public override void OnFocusGained()
        {
        }

        /// <summary>
        /// OnFocusLost
        /// </summary>
        public override void OnFocusLost()
        {
        }

        /// <summary>
        /// UpdateLayout
        /// </summary>
        public override void UpdateLayout()
        {
            // A control with no size yet cannot place its children, so layout waits until both
            // dimensions are positive.
            if (Size2D.Width <= 0 || Size2D.Height <= 0)
            {
                return;
            }
            else
            {
                Log.Fatal("TV.FLUX.Component", $"--------------, name = {Name}, w = {Size2D.Width.ToString()}, h = {Size2D.Height.ToString()}");
                // The preset's RootLayout element, if present, is stretched to the control's own
                // size at its origin and then asked to lay out its children.
                var rootLayout = GetElement("RootLayout") as Layout;
                if (rootLayout != null)
                {
                    rootLayout.Size2D = Size2D;
                    rootLayout.Position2D = new Tizen.NUI.Position2D(0, 0);
                    rootLayout.UpdateLayout();
                }
            }
        }

        /// <summary>
        /// Dispose(DisposeTypes type)
        /// </summary>
        /// <param name="type">DisposeTypes</param>
        protected override void Dispose(Tizen.NUI.DisposeTypes type)
        {
            // The disposed guard makes a second Dispose call return without doing anything.
            if (disposed)
            {
                return;
            }

            // Managed members are released only on explicit disposal, while base.Dispose runs for
            // both kinds.
            if (type == Tizen.NUI.DisposeTypes.Explicit)
            {
                textStringList?.Clear();
                textStringList = null;
                DestroyUtility.DestroyFluxAnimationPlayer(ref fadeOutAnimationPlayer);
                DestroyUtility.DestroyFluxAnimationPlayer(ref fadeInAnimationPlayer);
                DestroyUtility.DestroyFluxAnimationPlayer(ref posOutAnimation);
                DestroyUtility.DestroyFluxAnimationPlayer(ref posInAnimation);
                // This runs before DestroyTree so the indicators are still found by element name
                // in the current tree.
                StopFrameAnimation();
                DestroyUtility.DestroyViewArray(ref textArray);
                DestroyTree();
            }
            base.Dispose(type);
        }

        /// <summary>
        /// MinValue
        /// </summary>
        public int MinValue
        {
            get => minValue;
            set 
            { 
                minValue = value;
                // Changing either bound empties the string list, which switches the display back
                // to numbers formatted with TextFormat, and then rechecks the current value
                // against the new range.
                textStringList.Clear();
                UpdateCurrentValue();
            }
        }

        /// <summary>
        /// MaxValue
        /// </summary>
        public int MaxValue
        {
            get => maxValue;
            set 
            { 
                maxValue = value;
                // As with MinValue, the string list is emptied so the numeric range takes effect,
                // then the value is rechecked.
                textStringList.Clear();
                UpdateCurrentValue();
            }
        }

        /// <summary>
        /// CurrentValue
        /// </summary>
        public int CurrentValue
        {
            get => currentValue;
            // Assigning here does not animate; the value is clamped or wrapped by
            // UpdateCurrentValue and may raise ValueChangedEvent.
            set { currentValue = value;UpdateCurrentValue(); }
        }

        /// <summary>
        /// TextStringList
        /// </summary>
        public List<String> TextStringList
        {
            get => textStringList;
            set
            {
                // Items are appended to the existing list rather than replacing it.
                // UpdateCurrentValue then sets the range to 0..Count-1, so with three strings a
                // CurrentValue of 5 becomes 2, or 0 with looping.
                foreach (string item in value)
                {
                    textStringList.Add(item);
                }
                UpdateCurrentValue();
            }
        }

        /// <summary>
        /// TextFormat
        /// </summary>
        public string TextFormat
        {
            // A numeric format string passed to int.ToString whenever a number is written; for
            // example "D2" shows 7 as 07, and null gives plain digits.
            get; set;
        }

        /// <summary>
        /// Copies the box array, offset and orientation from a SpinControlPresetBase. Any other
        /// preset leaves textArray null, which makes UpdateCurrentValue and DoAnimation return at
        /// once.
        /// </summary>
        internal override void InitializeComponent(PresetBase preset)
        {
            base.InitializeComponent(preset);
            var spinControlPreset = preset as SpinControlPresetBase;

            //get SpinControl preset attributes
            if (spinControlPreset != null)
            {
                offsetUnit = spinControlPreset.OffsetUnit;
                textArray = spinControlPreset.GetTextBoxArray();
                isHorizontal = spinControlPreset.IsHorizontal;
                DefaultFocusMotionEnabled = true;
            }
        }

        private void Initialize()
        {
        }

        /// <summary>
        /// Normalises currentValue and shows it. It returns early, leaving the value unchecked,
        /// when there are not three boxes, or when there are no strings and the numeric range is
        /// empty or reversed.
        /// </summary>
        private void UpdateCurrentValue()
        {
            if (!CheckTextArrayValid())
            {
                return;
            }

            // Check stringList is valid or not
            // if it is valid, then , use stringList to instead max and min value.
            if (textStringList.Count > 0)
            {
                // A non-empty string list overrides both bounds, so after clamping the value is a
                // valid list index.
                maxValue = textStringList.Count - 1;
                minValue = 0;
            }
            else if (!(minValue < maxValue))
            {
                return;
            }

            if (currentValue > maxValue)
            {
                // Without looping, the value is clamped. With looping, a range of 0..9 and a
                // value of 10 wraps to 0.
                if (!valueAutoLoop)
                {
                    currentValue = maxValue;
                }
                else
                {
                    currentValue = minValue;
                }
            }

            // Below the minimum the same rule applies: clamp, or wrap to the maximum
            // (0..9 and -1 gives 9).
            if (currentValue < minValue)
            {
                if (!valueAutoLoop)
                {
                    currentValue = minValue;
                }
                else
                {
                    currentValue = maxValue; 
                }
            }

            // Only the box at curIndex is written. With strings, the value selects the entry
            // shown; otherwise it is formatted with TextFormat.
            textArray[curIndex].Text = textStringList.Count > 0 ? textStringList[currentValue] : currentValue.ToString(TextFormat);

            // preValue starts at -1, so the first update with value 0 still raises the event,
            // while setting the same value again does not.
            if (currentValue != preValue)
            {
                ValueChangedArgs arg = new ValueChangedArgs();
                arg.CurrentValue = currentValue;
                valueChangedHandler?.Invoke(this, arg);
                preValue = currentValue;
            }
        }

        /// <summary>
        /// Prepares and plays one step of the slide; isLeftOrUp is true for Left/Up, which the
        /// subclasses pair with a decrement. Only the boxes move here, and the new value is written
        /// afterwards by the caller's CurrentValue step.
        /// </summary>
        internal void DoAnimation(bool isLeftOrUp)
        {
            if (!CheckTextArrayValid())
            {
                return;
            }

            // Unlike UpdateCurrentValue, this check ignores the string list and relies on minValue
            // and maxValue already having been set from it.
            if (!(minValue < maxValue))
            {
                return;
            }

            // At an end without looping no animation runs, and the caller's CurrentValue step is
            // then clamped back by UpdateCurrentValue.
            if (!isLeftOrUp && currentValue + 1 > maxValue && !valueAutoLoop)
            {
                return;
            }
            if (isLeftOrUp && currentValue - 1 < minValue && !valueAutoLoop)
            {
                return;
            }

            // Stop last animation
            StopFrameAnimation();

            // Ready View
            // The box left visible by the last step stays current; its neighbours take the
            // previous and next roles.
            preIndex = (curIndex + 2) % 3;
            // The roles rotate cyclically. With curIndex 1, preIndex becomes 0 and nextIndex 2;
            // after a Left/Up step curIndex is 2, so the next call uses 1 and 0.
            nextIndex = (curIndex + 1) % 3;

            // The neighbours start hidden, one offsetUnit either side of centre along the spin
            // axis.
            textArray[preIndex].Opacity = 0.0f;
            textArray[nextIndex].Opacity = 0.0f;
            
            if (isHorizontal)
            {
                textArray[preIndex].UnitPositionX = -offsetUnit;
                textArray[nextIndex].UnitPositionX = offsetUnit;
            }
            else
            {
                textArray[preIndex].UnitPositionY = -offsetUnit;
                textArray[nextIndex].UnitPositionY = offsetUnit;
            }

            // if CurrentValue <= minValue, and valueAutoLoop == true,
            // set the textArray[preIndex].Text to be maxValue

            if (currentValue > minValue)
            {
                // The previous box shows value-1, or the maximum when wrapping from the minimum;
                // at the minimum without looping it keeps its old text.
                int index = currentValue - 1;
                textArray[preIndex].Text = textStringList.Count > 0 ? textStringList[index] : index.ToString(TextFormat);
            }
            else
            {
                if (valueAutoLoop)
                {
                    int index = maxValue;
                    textArray[preIndex].Text = textStringList.Count > 0 ? textStringList[index] : index.ToString(TextFormat);
                }
            }

            // if CurrentValue >= maxValue, and valueAutoLoop == true,
            // set the textArray[nextIndex].Text to be minValue

            if (currentValue < maxValue)
            {
                // The next box shows value+1, or the minimum when wrapping from the maximum; at
                // the maximum without looping it keeps its old text.
                int index = currentValue + 1;
                textArray[nextIndex].Text = textStringList.Count > 0 ? textStringList[index] : index.ToString(TextFormat);
            }
            else
            {
                if (valueAutoLoop)
                {
                    int index = minValue;
                    textArray[nextIndex].Text = textStringList.Count > 0 ? textStringList[index] : index.ToString(TextFormat);
                }
            }

            TextBox outView = null;
            TextBox inView = null;
            int swapIndex = -1;
            if (isLeftOrUp)
            {
                // For Left/Up, the old previous box is parked at the next position and becomes the
                // spare, while the current box leaves and the next box enters.
                textArray[preIndex].UnitPosition = textArray[nextIndex].UnitPosition; // bottom

                outView = textArray[curIndex]; // outView is the curIndex
                inView = textArray[nextIndex]; // inView is the nextIndex

                // The three indices are reassigned here. Starting from pre 0, cur 1, next 2,
                // Left/Up yields pre 1, cur 2, next 0, and Right/Down yields pre 2, cur 0, next 1.
                swapIndex = preIndex;
                preIndex = curIndex;
                curIndex = nextIndex;
                nextIndex = swapIndex;
            }
            else
            {
                textArray[nextIndex].UnitPosition = textArray[preIndex].UnitPosition; // bottom

                outView = textArray[curIndex]; // outView is the curIndex
                inView = textArray[preIndex]; // inView is the preIndex

                swapIndex = nextIndex;
                nextIndex = curIndex;
                curIndex = preIndex;
                preIndex = swapIndex;
            }

            String posItem = "PositionY";
            if (isHorizontal)
            {
                posItem = "PositionX";
                // The entering box is made transparent and placed on the side opposite the leaving
                // box's target: for Left/Up it starts at -offsetUnit while the outgoing box slides
                // to +offset.
                inView.Opacity = 0.0f;
                if (isLeftOrUp)
                {
                    inView.UnitPositionX = -offsetUnit;
                }
                else
                {
                    inView.UnitPositionX = offsetUnit;
                } // back
                
            }
            else
            {
                inView.Opacity = 0.0f;
                if (isLeftOrUp)
                {
                    inView.UnitPositionY = -offsetUnit;
                }
                else
                {
                    inView.UnitPositionY = offsetUnit;
                } // back
            }

            // The players are created on the first step and reused after that, and each position
            // player is Reset with StopFinal before a new target is set.
            if (fadeOutAnimationPlayer == null)
            {
                fadeOutAnimationPlayer = new FluxAnimationPlayer(MotionTypes.FadeOut_02);
            }
            if (posOutAnimation == null)
            {
                posOutAnimation = new FluxAnimationPlayer(MotionTypes.Basic_01);
            }

            posOutAnimation.Reset(EndActions.StopFinal);
            if (isLeftOrUp)
            {
                // AnimateTo targets the pixel property named by posItem, so the unit offset is
                // converted with UnitToPixel.
                posOutAnimation.AnimateTo((FluxView)outView, posItem, DisplayMetrics.Instance.UnitToPixel(offsetUnit));
            }
            else
            {
                posOutAnimation.AnimateTo((FluxView)outView, posItem, -DisplayMetrics.Instance.UnitToPixel(offsetUnit));
            }
            
            if (fadeInAnimationPlayer == null)
            {
                fadeInAnimationPlayer = new FluxAnimationPlayer(MotionTypes.FadeIn_02);
            }
            if (posInAnimation == null)
            {
                posInAnimation = new FluxAnimationPlayer(MotionTypes.Basic_01);
            }
            posInAnimation.Reset(EndActions.StopFinal);
            // The incoming move returns the box to 0 and is passed AnimationDelay and
            // AnimationDelay + AnimationDuration, which are 33 and 233 with the defaults.
            posInAnimation.AnimateTo((FluxView)inView, posItem, 0, AnimationDelay, AnimationDuration + AnimationDelay);

            // The fades play on the same two boxes as the moves, so the outgoing box fades while
            // sliding away and the incoming one fades in while sliding to centre.
            fadeOutAnimationPlayer.Play((FluxView)outView);
            posOutAnimation.Play();
            fadeInAnimationPlayer.Play((FluxView)inView);
            posInAnimation.Play();

            // The indicator is picked by orientation and direction; StopFrameAnimation has already
            // stopped both indicators of this orientation.
            String indicator = null;
            if (isLeftOrUp)
            {
                if (!isHorizontal)
                {
                    indicator = "IndicatorUp";
                }
                else
                {
                    indicator = "IndicatorL";
                }
            }
            else
            {
                if (!isHorizontal)
                {
                    indicator = "IndicatorDown";
                }
                else
                {
                    indicator = "IndicatorR";
                }
            }
            var frameImageBox = GetElement(indicator) as FrameImageBox;
            if (frameImageBox != null)
            {
                frameImageBox.Play();
            }
        }

        /// <summary>
        /// Looping is off by default, so stepping past an end clamps. When it is on, both
        /// UpdateCurrentValue and DoAnimation wrap between minValue and maxValue.
        /// </summary>
        internal bool ValueAutoLoop
        {
            get => valueAutoLoop;
            set 
            {
                valueAutoLoop = value;
            }
        }

        /// <summary>
        /// DoAnimation assigns roles by index modulo 3, so any length other than three is rejected.
        /// </summary>
        private bool CheckTextArrayValid()
        {
            if (textArray == null)
            {
                return false;
            }

            if (textArray.Length != 3)
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// Only the indicator pair for the current orientation is looked up and stopped.
        /// </summary>
        private void StopFrameAnimation()
        {
            if (!isHorizontal)
            {
                var frameImageBox = GetElement("IndicatorUp") as FrameImageBox;
                if (frameImageBox != null)
                {
                    frameImageBox.Stop(FrameImageBox.EndActions.StopFinal);
                }
                var frameImageBox1 = GetElement("IndicatorDown") as FrameImageBox;
                if (frameImageBox1 != null)
                {
                    frameImageBox1.Stop(FrameImageBox.EndActions.StopFinal);
                }
            }
            else 
            {
                var frameImageBox = GetElement("IndicatorL") as FrameImageBox;
                if (frameImageBox != null)
                {
                    frameImageBox.Stop(FrameImageBox.EndActions.StopFinal);
                }
                var frameImageBox1 = GetElement("IndicatorR") as FrameImageBox;
                if (frameImageBox1 != null)
                {
                    frameImageBox1.Stop(FrameImageBox.EndActions.StopFinal);
                }
            }
            
        }

        /// <summary>
        /// These are the defaults kept when the preset is not a SpinControlPresetBase; offsetUnit
        /// is converted to pixels only for the outgoing animation target.
        /// </summary>
        internal int offsetUnit = 3;
        internal bool isHorizontal = false; // H or V
        internal TextBox[] textArray = null;
        /// <summary>
        /// These two values are passed only to the incoming slide's AnimateTo.
        /// </summary>
        internal int AnimationDuration = 200;
        internal int AnimationDelay = 33;

        private EventHandler<ValueChangedArgs> valueChangedHandler;
        /// <summary>
        /// The range is 0..100 until a bound is set or a string list replaces it.
        /// </summary>
        private int maxValue = 100;
        private int minValue = 0;
        private int currentValue = 0;
        /// <summary>
        /// Holds the last value passed to handlers, compared in UpdateCurrentValue.
        /// </summary>
        private int preValue = -1;
        private List<string> textStringList = new List<string>();

        /// <summary>
        /// These indices say which of the three text boxes is centred and which sit before and
        /// after it; DoAnimation rotates them.
        /// </summary>
        private int curIndex = 1;
        private int preIndex = 0;
        private int nextIndex = 2;

        private FluxAnimationPlayer fadeInAnimationPlayer = null;
        private FluxAnimationPlayer fadeOutAnimationPlayer = null;
        private FluxAnimationPlayer posInAnimation = null;
        private FluxAnimationPlayer posOutAnimation = null;

        private bool valueAutoLoop = false;
    }
}
