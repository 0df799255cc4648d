/*
 * A vertical slider component built from a named preset. It wraps a Slider element and adds
 * Up/Down key stepping, top and bottom title texts, and up/down indicator animations. Child
 * elements are found by name through GetElement. The slider is cached once at construction, while
 * the title and indicator fields are filled lazily by the color chip properties. OnKey plays an
 * indicator animation and then sets CurrentValue, which writes through to the slider and raises
 * ValueChangedEvent only when the slider's stored value actually changes.
 */
using System;
using Tizen.NUI;
using Tizen.NUI.BaseComponents;
using Tizen.NUI.Accessibility;


namespace Tizen.TV.FLUX.Component
{
    /// <summary>
    /// BasicSliderV is a vertical slider.
    /// </summary>
    public class BasicSliderV : Component
    {
        /// <summary>
        /// The step when moving CurrentValue by arrow key. 
        /// </summary>
        public int Step { get; set; } = 1;

        /// <summary>
        /// Cached in Initialize. While it is null, MinValue, MaxValue and CurrentValue read 0,
        /// their setters do nothing, and the tooltip and preset properties are ignored.
        /// </summary>
        private Slider slider = null;
        /// <summary>
        /// Filled lazily by TitleTopThemeTextColorChip only; the TitleTop setter does its own local
        /// lookup and leaves this field untouched.
        /// </summary>
        private TextBox titleTop = null;
        private TextBox titleBottom = null;
        /// <summary>
        /// Filled lazily by IndicatorUpThemeOverlayColorChip; DoAnimation and
        /// StopAndDisposeAnimation look the indicators up by name each time instead of using these
        /// fields.
        /// </summary>
        private FrameImageBox indicatorUp = null;
        private FrameImageBox indicatorDown = null;
        /// <summary>
        /// Backing delegate for ValueChangedEvent. It is invoked only from the CurrentValue setter
        /// and is null while no handler is attached.
        /// </summary>
        private EventHandler<ValueChangedArgs> valueChangedHandler;
        /// <summary>
        /// Create a new instance of a BasicSliderV.
        /// </summary>
        /// <param name="preset">The preset of the BasicSliderV.</param>
        public BasicSliderV(string preset = "C_BasicSliderV_01") : base(preset, null)
        {
            // Runs after the base constructor has handled the preset. If no element named "Slider"
            // of type Slider is found, slider stays null.
            Initialize();
        }
        
        /// <summary>
        /// It will be called when the component size is changed.
        /// </summary>
        /// <returns>void</returns>
        /// <since_tizen> 6 </since_tizen>
        public override void UpdateLayout()
        {
            // A zero or negative width or height means no size has been assigned yet, so layout is
            // skipped.
            if(Size2D.Width <= 0 || Size2D.Height <= 0)
            {
                return;
            }

            Log.Info("TV.FLUX.Component", "name = " + Name + ", w = " + Size2D.Width.ToString() + ", h = " + Size2D.Height.ToString());

            // The root layout is resized to the component's full size and then lays out its own
            // children.
            Layout rootLayout = GetElement("RootLayout") as Layout;
            
            if(rootLayout != null)
            {
                rootLayout.Size2D = Size2D;
                rootLayout.UpdateLayout();
            }
        }     
        /// <summary>
        /// It is invoked after the focused child of the component is gained the focus.
        /// </summary>
        /// <returns>void</returns>
        /// <since_tizen> 6 </since_tizen>
        public override void OnFocusGained()
        {
            // The tooltip is shown only when its label is non-empty, so a null or empty
            // TooltipLabel keeps it hidden on focus.
            if(slider != null && slider.Tooltip != null && slider.Tooltip.Label != null && slider.Tooltip.Label.Length > 0)
            {
                slider.Tooltip.ShowWithAppearAnimation();
            }
        }

        /// <summary>
        /// It is invoked after the focused child of the component is lost the focus.
        /// </summary>
        /// <returns>void</returns>
        /// <since_tizen> 6 </since_tizen>
        public override void OnFocusLost()
        {
            if(slider != null && slider.Tooltip != null)
            {
                slider.Tooltip.HideWithDisappearAnimation();
            }
        }

        /// <summary>
        /// The event for the key event of the component.
        /// The event arises when the Component has focused. 
        /// </summary>
        /// <since_tizen> 6 </since_tizen>
        public override bool OnKey(Key key)
        {
            // A disabled component returns false, so the key is left for other handlers.
            if(Disabled)
            {
                return false;
            }

            // Only key-down events act; key-up events and other key names fall through and return
            // false.
            if(key.State == Key.StateType.Down)
            {
                switch(key.KeyPressedName){
                    case "Down": // Move minus.
                        // Already at MinValue, the case breaks and returns false, so the key is
                        // not consumed and no animation plays.
                        if(CurrentValue > MinValue)
                        {
                            DoAnimation(false);
                            // The result is clamped to the minimum, e.g. CurrentValue 3, Step 5,
                            // MinValue 0 gives 3 - 5 = -2, which is below 0, so the value becomes
                            // 0.
                            CurrentValue = (CurrentValue - Step < MinValue) ? MinValue : (CurrentValue - Step);
                            return true;
                        }
                        break;
                    case "Up": // Move plus.
                        if(CurrentValue < MaxValue)
                        {
                            DoAnimation(true);
                            // Clamped to the maximum, e.g. CurrentValue 98, Step 5, MaxValue 100
                            // gives 103, which is above 100, so the value becomes 100.
                            CurrentValue = (CurrentValue + Step > MaxValue) ? MaxValue : (CurrentValue + Step);
                            return true;
                        }
                        break;
                }
            }                
            return false;
        }

        protected override void Dispose(DisposeTypes type)
        {
            // A second Dispose call returns at once, so references are cleared and base disposal
            // runs only once.
            if (disposed)
            {
                return;
            }

            // Only explicit disposal drops the cached element references; base.Dispose runs for
            // every dispose type.
            if (type == DisposeTypes.Explicit)
            {
                //Called by User
                //Release your own managed resources here.
                //You should release all of your own disposable objects here.
                slider = null;
                titleTop = null;
                titleBottom = null;
                indicatorUp = null;
                indicatorDown = null;
            }
            base.Dispose(type);
        }

        /// <summary>
        /// It will be called when the CurrentValue is changed.
        /// </summary>
        public event EventHandler<ValueChangedArgs> ValueChangedEvent
        {
            add
            {
                // Handlers are combined on the private delegate, so subscribers receive only the
                // changes made through CurrentValue.
                valueChangedHandler += value;
            }
            remove
            {
                valueChangedHandler -= value;
            }
        }

        /// <summary>
        /// The string of the title top. 
        /// </summary>
        public string TitleTop { 
            set
            {
                // This local variable shadows the titleTop field, so the lookup is not cached.
                TextBox titleTop = GetElement("TitleTop") as TextBox;

                if(titleTop != null)
                {
                    titleTop.Text = value;

                    // The first set shows a hidden title and relayouts with it visible; later sets
                    // while it is visible only change the text and skip UpdateLayout.
                    if(! titleTop.Visibility)
                    {
                        ((View) titleTop).Show();
                        UpdateLayout();
                    }
                }
            }
        }

        /// <summary>
        /// The string of the title bottom. 
        /// </summary>
        public string TitleBottom { 
            set
            {
                // The local lookup shadows the titleBottom field, exactly as in TitleTop.
                TextBox titleBottom = GetElement("TitleBottom") as TextBox;

                if(titleBottom != null)
                {
                    titleBottom.Text = value;

                    if(! titleBottom.Visibility)
                    {
                        ((View) titleBottom).Show();
                        UpdateLayout();
                    }
                }
            }
        }

        /// <summary>
        /// The min value of the slider. 
        /// </summary>
        public int MinValue { 
            get
            {
                return slider != null ? slider.MinValue : 0;
            }
            set
            {
                if(slider != null)
                {
                    slider.MinValue = value;
                }
            }
        }

        /// <summary>
        /// The max value of the slider. 
        /// </summary>
        public int MaxValue { 
            get
            {
                return slider != null ? slider.MaxValue : 0;
            }
            set
            {
                if(slider != null)
                {
                    slider.MaxValue = value;
                }
            }
        }

        /// <summary>
        /// The current value of the slider. 
        /// </summary>
        public int CurrentValue { 
            get
            {
                return slider != null ? slider.CurrentValue : 0;
            }
            set
            {
                if(slider != null)
                {
                    // The value the slider holds after assignment is read back and compared with
                    // the old one, so the event carries the stored value. Assigning the current
                    // value raises no event.
                    int oldValue = slider.CurrentValue;
                    slider.CurrentValue = value;
                    int currentValue = slider.CurrentValue;

                    if(currentValue != oldValue)
                    {
                        ValueChangedArgs arg = new ValueChangedArgs();
                        arg.CurrentValue = currentValue;
                        // With no subscribers the delegate is null and the null-conditional call
                        // skips the invoke.
                        valueChangedHandler?.Invoke(this, arg);
                    }
                }
            }
        }

        /// <summary>
        /// The tooltip of the slider. 
        /// </summary>
        public string TooltipLabel{
            set
            {
                if(slider != null && slider.Tooltip != null)
                {
                    // This label decides whether OnFocusGained shows the tooltip.
                    slider.Tooltip.Label = value;
                }
            }
        }

        /// <summary>
        /// The track preset of the slider. 
        /// </summary>
        public string TrackPreset{
            get
            {
                // Returns null when the slider element was not found.
                return slider?.TrackPreset;
            }
            set
            {
                if(slider != null)
                {
                    slider.TrackPreset = value;
                }
            }
        }

        /// <summary>
        /// The indicator preset of the BasicSliderV. 
        /// </summary>
        public string IndicatorPreset{
            get
            {
                return slider?.IndicatorPreset;
            }
            set
            {
                if(slider != null)
                {
                    slider.IndicatorPreset = value;
                }
            }
        }


        public string TitleTopThemeTextColorChip { 
            get
            {
                // The ?? keeps the first successful lookup. A failed lookup leaves the field null,
                // so later calls retry, and until then the getter returns null.
                titleTop = titleTop ?? GetElement("TitleTop") as TextBox;

                if(titleTop != null)
                {
                    return titleTop.ThemeTextColorChip;
                }
                return null;
            }
            set
            {
                titleTop = titleTop ?? GetElement("TitleTop") as TextBox;

                if(titleTop != null)
                {
                    titleTop.ThemeTextColorChip = value;
                }
            }
        }

        public string TitleBottomThemeTextColorChip { 
            get
            {
                titleBottom = titleBottom ?? GetElement("TitleBottom") as TextBox;

                if(titleBottom != null)
                {
                    return titleBottom.ThemeTextColorChip;
                }
                return null;
            }
            set
            {
                titleBottom = titleBottom ?? GetElement("TitleBottom") as TextBox;

                if(titleBottom != null)
                {
                    titleBottom.ThemeTextColorChip = value;
                }
            }
        }

        public string IndicatorUpThemeOverlayColorChip { 
            get
            {
                // Same lazy lookup as the title chips; the value read here comes from whichever
                // IndicatorUp element was cached first.
                indicatorUp = indicatorUp ?? GetElement("IndicatorUp") as FrameImageBox;

                if(indicatorUp != null)
                {
                    return indicatorUp.ThemeOverlayColorChip;
                }
                return null;
            }
            set
            {
                indicatorUp = indicatorUp ?? GetElement("IndicatorUp") as FrameImageBox;

                if(indicatorUp != null)
                {
                    indicatorUp.ThemeOverlayColorChip = value;
                }
            }
        }


        public string IndicatorDownThemeOverlayColorChip { 
            get
            {
                indicatorDown = indicatorDown ?? GetElement("IndicatorDown") as FrameImageBox;

                if(indicatorDown != null)
                {
                    return indicatorDown.ThemeOverlayColorChip;
                }
                return null;
            }
            set
            {
                indicatorDown = indicatorDown ?? GetElement("IndicatorDown") as FrameImageBox;

                if(indicatorDown != null)
                {
                    indicatorDown.ThemeOverlayColorChip = value;
                }
            }
        }

        internal override void InitializeComponent(PresetBase preset)
        {
            if(preset is CBasicSliderV01 customPreset)
            {
            }
        }

        private void Initialize()
        {
            // The cast yields null if the "Slider" element is missing or is another type, and
            // every slider-backed property checks for that.
            slider = GetElement("Slider") as Slider;
        }
        /// <summary>
        /// The event arguments of the Tizen.TV.FLUX.Component.BasicSliderV.ValueChangedEvent.
        /// </summary>
        public class ValueChangedArgs : EventArgs
        {
            /// <summary>
            /// The current value of the component.  
            /// </summary>
            public int CurrentValue;
        }

        internal void DoAnimation(bool isUp) {
            // Both indicators are stopped first, so a press in the opposite direction does not
            // leave the other indicator still playing.
            StopAndDisposeAnimation();

            // isUp true plays IndicatorUp and false plays IndicatorDown. OnKey calls this before
            // changing the value, and only when a step is possible.
            if(isUp) {
                FrameImageBox indicatorImageBox = GetElement("IndicatorUp") as FrameImageBox; 

                if(indicatorImageBox != null)
                {
                    indicatorImageBox.Play();
                }
            } else {
                FrameImageBox indicatorImageBox = GetElement("IndicatorDown") as FrameImageBox; 

                if(indicatorImageBox != null)
                {
                    indicatorImageBox.Play();
                }
            }
        }

        private void StopAndDisposeAnimation() {
            FrameImageBox upIndicatorImageBox = GetElement("IndicatorUp") as FrameImageBox; 

            if(upIndicatorImageBox != null)
            {
                // Each indicator is stopped with the StopFinal end action; a missing element is
                // skipped without error.
                upIndicatorImageBox.Stop(FrameImageBox.EndActions.StopFinal);
            }

            FrameImageBox downIndicatorImageBox = GetElement("IndicatorDown") as FrameImageBox; 

            if(downIndicatorImageBox != null)
            {
                downIndicatorImageBox.Stop(FrameImageBox.EndActions.StopFinal);
            }
        }
    }
}
