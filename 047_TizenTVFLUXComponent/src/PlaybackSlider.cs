using System;
using Tizen.NUI;
using Tizen.NUI.BaseComponents;
using Tizen.NUI.Accessibility;


namespace Tizen.TV.FLUX.Component
{
    /// <summary>
    /// PlaybackSlider is a horizontal slider for playback.
    /// </summary>
    public class PlaybackSlider : Component
    {
        /// <summary>
        /// The step when moving CurrentValue by arrow key. 
        /// </summary>
        public int Step { get; set; } = 1;

        private Slider slider = null;
        private TextBox currentTime = null;
        private TextBox totalTime = null;
        private FrameImageBox indicatorLeft = null;
        private FrameImageBox indicatorRight = null;
        private EventHandler<ValueChangedArgs> valueChangedHandler;
        /// <summary>
        /// Create a new instance of a PlaybackSlider.
        /// </summary>
        /// <param name="preset">The preset of the PlaybackSlider.</param>
        public PlaybackSlider(string preset = "C_PlaybackSlider_01") : base(preset, null)
        {
            Initialize();
        }
        
        /// <summary>
        /// It will be called when the component size is changed.
        /// </summary>
        /// <returns>void</returns>
        /// <since_tizen> 6 </since_tizen>
        public override void UpdateLayout()
        {
            // Skips layout until the component has a positive size.
            if(Size2D.Width <= 0 || Size2D.Height <= 0)
            {
                return;
            }

            // This logs at fatal level on every layout pass with a positive size.
            Log.Fatal("TV.FLUX.Component", "--------------, name = " + Name + ", w = " + Size2D.Width.ToString() + ", h = " + Size2D.Height.ToString());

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
            // The tooltip appears on focus only when it has a non-empty label.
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
        /// The track background color chip. 
        /// </summary>
        [Obsolete("TrackBackgroundColorChip is deprecated, please use Custom Preset for that.")]
        [global::System.ComponentModel.EditorBrowsable(global::System.ComponentModel.EditorBrowsableState.Never)]
        public string TrackBackgroundColorChip { get; set; } = null;
        /// <summary>
        /// The indicator background color chip. 
        /// </summary>
        [Obsolete("IndicatorBackgroundColorChip is deprecated, please use Custom Preset for that.")]
        [global::System.ComponentModel.EditorBrowsable(global::System.ComponentModel.EditorBrowsableState.Never)]
        public string IndicatorBackgroundColorChip { get; set; } = null;

        /// <summary>
        /// The event for the key event of the component.
        /// The event arises when the Component has focused. 
        /// </summary>
        /// <since_tizen> 6 </since_tizen>
        public override bool OnKey(Key key)
        {
            // Unlike the vertical slider, no indicator animation plays on key presses here.
            if(Disabled)
            {
                return false;
            }

            if(key.State == Key.StateType.Down)
            {
                switch(key.KeyPressedName){
                    case "Left": // Move minus.
                        if(CurrentValue > MinValue)
                        {
                            // Clamps to MinValue, e.g. value 2, Step 10, min 0 gives 0; at the
                            // minimum the key is left unhandled so focus can leave.
                            CurrentValue = (CurrentValue - Step < MinValue) ? MinValue : (CurrentValue - Step);
                            return true;
                        }
                        break;
                    case "Right": // Move plus.
                        if(CurrentValue < MaxValue)
                        {
                            // Clamps to MaxValue, e.g. value 95, Step 10, max 100 gives 100; at
                            // the maximum the key is left unhandled.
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
            if (disposed)
            {
                return;
            }

            // References are cleared only for explicit disposal; the element tree is released by
            // the base class.
            if (type == DisposeTypes.Explicit)
            {
                //Called by User
                //Release your own managed resources here.
                //You should release all of your own disposable objects here.
                slider = null;
                currentTime = null;
                totalTime = null;
                indicatorLeft = null;
                indicatorRight = null;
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
                valueChangedHandler += value;
            }
            remove
            {
                valueChangedHandler -= value;
            }
        }

        /// <summary>
        /// The resource URL of the state icon. 
        /// </summary>
        public string StateIconURL { 
            get
            {
                ImageBox stateIcon = GetElement("StateIcon") as ImageBox;
                return stateIcon != null ? stateIcon.ResourceUrl : null;
            }
            set
            {
                ImageBox stateIcon = GetElement("StateIcon") as ImageBox;

                if(stateIcon != null)
                {
                    ((View) stateIcon).Show();
                    stateIcon.ResourceUrl = value;
                }
            }
        }

        /// <summary>
        /// The size of the state icon. 
        /// </summary>
        public UnitSize StateIconSize { 
            set
            {
                ImageBox stateIcon = GetElement("StateIcon") as ImageBox;

                if(stateIcon != null)
                {
                    stateIcon.UnitSize = value;
                }
            }
        }

        /// <summary>
        /// The string of the current time. 
        /// </summary>
        public string CurrentTime { 
            set
            {
                // Fresh lookup into a local that hides the cached field; the first text shown
                // triggers a relayout so the label gets space.
                TextBox currentTime = GetElement("CurrentTime") as TextBox;

                if(currentTime != null)
                {
                    currentTime.Text = value;

                    if(! currentTime.Visibility)
                    {
                        ((View) currentTime).Show();
                        UpdateLayout();
                    }
                }
            }
        }

        /// <summary>
        /// The string of the total time. 
        /// </summary>
        public string TotalTime { 
            set
            {
                // Same as CurrentTime: the first assignment shows the label and relayouts, later
                // ones only change the text.
                TextBox totalTime = GetElement("TotalTime") as TextBox;

                if(totalTime != null)
                {
                    totalTime.Text = value;

                    if(! totalTime.Visibility)
                    {
                        ((View) totalTime).Show();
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
                    // The event reports the value the slider holds after setting, and fires only
                    // when it actually changed, so repeated or rejected values stay silent.
                    int oldValue = slider.CurrentValue;
                    slider.CurrentValue = value;
                    int currentValue = slider.CurrentValue;

                    if(currentValue != oldValue)
                    {
                        ValueChangedArgs arg = new ValueChangedArgs();
                        arg.CurrentValue = currentValue;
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
                // Looked up again rather than using the cached field, so this works even if the
                // constructor found no slider.
                Slider slider = GetElement("Slider") as Slider;

                if(slider != null && slider.Tooltip != null)
                {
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
        /// The indicator preset of the PlaybackSlider. 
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


        public string CurrentTimeThemeTextColorChip { 
            get
            {
                // Lazily cached so theme chips can be read or set at any time after construction.
                currentTime = currentTime ?? GetElement("CurrentTime") as TextBox;

                if(currentTime != null)
                {
                    return currentTime.ThemeTextColorChip;
                }
                return null;
            }
            set
            {
                currentTime = currentTime ?? GetElement("CurrentTime") as TextBox;

                if(currentTime != null)
                {
                    currentTime.ThemeTextColorChip = value;
                }
            }
        }

        public string TotalTimeThemeTextColorChip { 
            get
            {
                totalTime = totalTime ?? GetElement("TotalTime") as TextBox;

                if(totalTime != null)
                {
                    return totalTime.ThemeTextColorChip;
                }
                return null;
            }
            set
            {
                totalTime = totalTime ?? GetElement("TotalTime") as TextBox;

                if(totalTime != null)
                {
                    totalTime.ThemeTextColorChip = value;
                }
            }
        }

        public string IndicatorLeftThemeOverlayColorChip { 
            get
            {
                indicatorLeft = indicatorLeft ?? GetElement("IndicatorLeft") as FrameImageBox;

                if(indicatorLeft != null)
                {
                    return indicatorLeft.ThemeOverlayColorChip;
                }
                return null;
            }
            set
            {
                indicatorLeft = indicatorLeft ?? GetElement("IndicatorLeft") as FrameImageBox;

                if(indicatorLeft != null)
                {
                    indicatorLeft.ThemeOverlayColorChip = value;
                }
            }
        }


        public string IndicatorRightThemeOverlayColorChip { 
            get
            {
                indicatorRight = indicatorRight ?? GetElement("IndicatorRight") as FrameImageBox;

                if(indicatorRight != null)
                {
                    return indicatorRight.ThemeOverlayColorChip;
                }
                return null;
            }
            set
            {
                indicatorRight = indicatorRight ?? GetElement("IndicatorRight") as FrameImageBox;

                if(indicatorRight != null)
                {
                    indicatorRight.ThemeOverlayColorChip = value;
                }
            }
        }


        internal override void InitializeComponent(PresetBase preset)
        {
            if(preset is CPlaybackSlider01 customPreset)
            {
            }
        }

        private void Initialize()
        {
            slider = GetElement("Slider") as Slider;
        }

        /// <summary>
        /// The event arguments of the Tizen.TV.FLUX.Component.PlaybackSlider.ValueChangedEvent.
        /// </summary>
        public class ValueChangedArgs : EventArgs
        {
            /// <summary>
            /// The current value of the component.  
            /// </summary>
            public int CurrentValue;
        }
    }
}
