/*
 * Wraps a preset-built slider with optional left and right title boxes and left and right
 * indicator animations, and drives it with the Left and Right keys. Every part is found by element
 * name through GetElement. The "Slider" element is cached once at construction, and most
 * properties forward to it, returning defaults or doing nothing when it is absent. OnKey moves
 * CurrentValue by Step, clamped to MinValue and MaxValue, and plays the matching indicator first.
 * The CurrentValue setter raises ValueChangedEvent only when the slider's stored value really
 * changes, and focus changes show or hide the slider's tooltip.
 */
using System;
using System.ComponentModel;
using Tizen.NUI;
using Tizen.NUI.BaseComponents;
using Tizen.TV.FLUX.Utility;

namespace Tizen.TV.FLUX.Component
{
    /// <summary>
    /// BasicSliderH is a Horizontal Slider. BasicSliderH is controled by Left/Right Key Event.
    /// </summary>
    /// <code>
    /// using System;
    /// using Tizen.NUI;
    /// using Tizen.NUI.BaseComponents;
    /// using Tizen.TV.FLUX.Component;
    /// public class BasicSliderHExample: FluxApplication
    /// {
    ///     protected override void OnCreate()
    ///     {
    ///         // Basic slider example
    ///         BasicSliderH slider = new BasicSliderH("C_BasicSliderH_01");
    ///         slider.TitleLeft = "Volume";
    ///         slider.UnitSizeWidth = 760;
    ///         slider.UnitPositionX = 160;
    ///         slider.UnitPositionY = 130;
    ///         slider.Focusable = true;
    ///         slider.MinValue = 0;
    ///         slider.MaxValue = 20;
    ///         slider.CurrentValue = 10;
    ///         slider.TooltipLabel = "10";
    ///         slider.ValueChangedEvent += (o, args) =>
    ///         {
    ///             slider.TooltipLabel = slider.CurrentValue.ToString();
    ///         };
    ///         this.GetEffectLayer().Add(slider);
    ///     }
    /// }
    /// </code>
    [Obsolete("Use slider that replaces this component.")]
    public class BasicSliderH : Component
    {
        /// <summary>
        /// Backing delegate for ValueChangedEvent; it is invoked only from the CurrentValue setter,
        /// so key presses and direct assignments notify the same way.
        /// </summary>
        private EventHandler<ValueChangedArgs> valueChangedHandler;
        /// <summary>
        /// Set once by Initialize. If the preset has no "Slider" element it stays null: the value
        /// getters then return 0, the setters do nothing, and OnKey's range checks compare 0 with
        /// 0.
        /// </summary>
        private Slider slider = null;
        /// <summary>
        /// The title fields are filled lazily by the color chip properties only; TitleLeft,
        /// TitleRight and their width properties look the element up again on every call.
        /// </summary>
        private TextBox titleLeft = null;
        private TextBox titleRight = null;
        /// <summary>
        /// Lazily cached by the overlay color chip properties; DoAnimation and
        /// StopAndDisposeAnimation look the indicators up by name each time instead of using these
        /// fields.
        /// </summary>
        private FrameImageBox indicatorLeft = null;
        private FrameImageBox indicatorRight = null;

        /// <summary>
        /// Create an instance of BasicSliderH and indicate preset id to use.<br />
        /// preset : "C_BasicSliderH_01"<br />
        /// </summary>
        /// <param name="preset">preset id</param>
        public BasicSliderH(string preset = "C_BasicSliderH_01") : base(preset)
        {
            // Runs after the base constructor has handled the preset, so the "Slider" element can
            // be found by name here.
            Initialize();
        }

        /// <summary>
        /// Update layout of BasicSliderH.
        /// </summary>
        public override void UpdateLayout()
        {
            // With a zero or negative width or height the root layout is left untouched; it is
            // sized only by a later call that sees a positive size.
            if (Size2D.Width <= 0 || Size2D.Height <= 0)
            {
                return;
            }

            // Writes the component name and pixel size to the log on every layout pass that gets
            // past the size check.
            Log.Fatal("TV.FLUX.Component", $"--------------, name = " + Name + ", w = " + Size2D.Width + ", h = " + Size2D.Height);

            // The root layout is stretched over the whole component at its origin and then laid
            // out itself; without a "RootLayout" element nothing is repositioned.
            Layout layout = GetElement("RootLayout") as Layout;
            if (layout != null)
            {
                layout.Size2D = Size2D;
                layout.Position2D = new Position2D(0, 0);
                layout.UpdateLayout();
            }
        }

        /// <summary>
        /// Called when the component has got the focus.
        /// </summary>
        public override void OnFocusGained()
        {
            // The tooltip appears on focus only when its label holds text, so leaving TooltipLabel
            // null or empty keeps it hidden.
            if (slider != null && slider.Tooltip != null
                && slider.Tooltip.Label != null
                && slider.Tooltip.Label.Length > 0)
            {
                slider.Tooltip.ShowWithAppearAnimation();
            }
        }

        /// <summary>
        /// Called when the component's focus has been lost.
        /// </summary>
        public override void OnFocusLost()
        {
            // Hiding does not check the label, so an empty tooltip is also sent its disappear
            // animation.
            if (slider != null && slider.Tooltip != null)
            {
                slider.Tooltip.HideWithDisappearAnimation();
            }
        }

        /// <summary>
        /// Handles key events.
        /// </summary>
        /// <param name="key">The information of key event.</param>
        public override bool OnKey(Key key)
        {
            // Returning false leaves the key unconsumed, so a disabled slider never changes value
            // and other handlers may act on it.
            if (Disabled)
            {
                return false;
            }

            // Only key-down is handled; key-up and any key other than Left or Right fall through
            // and return false.
            if (key.State == Key.StateType.Down)
            {
                switch (key.KeyPressedName)
                {
                    case "Left":
                        // At MinValue, Left is not consumed, which lets focus move away. For
                        // example, with Min 0, Step 3 and Current 2, the first Left gives 2 - 3 =
                        // -1, which is below 0, so the value becomes 0. A second Left returns
                        // false.
                        if (CurrentValue > MinValue)
                        {
                            // The indicator plays before the value changes, and it also plays when
                            // the step is clamped.
                            DoAnimation(true);
                            if (CurrentValue - Step < MinValue)
                            {
                                CurrentValue = MinValue;
                            }
                            else
                            {
                                CurrentValue = CurrentValue - Step;
                            }
                            return true;
                        }
                        break;

                    case "Right":
                        // Mirrors the Left case. For example, with Max 20, Step 3 and Current 19,
                        // Right computes 22, which is above 20, so the value is set to 20. The
                        // next Right is not consumed.
                        if (CurrentValue < MaxValue)
                        {
                            DoAnimation(false);
                            if (CurrentValue + Step > MaxValue)
                            {
                                CurrentValue = MaxValue;
                            }
                            else
                            {
                                CurrentValue = CurrentValue + Step;
                            }
                            return true;
                        }
                        break;

                    default:
                        break;
                }
            }
            return false;
        }

        /// <summary>
        /// Clean the resources.
        /// </summary>
        protected override void Dispose(DisposeTypes type)
        {
            // A second Dispose call returns here, so base.Dispose runs only once.
            if (disposed)
            {
                return;
            }
            // Only references are cleared here; the elements themselves are not destroyed by this
            // method. Afterwards the value properties return 0 and the setters do nothing.
            if (type == DisposeTypes.Explicit)
            {
                slider = null;
                titleRight = null;
                titleLeft = null;
                indicatorLeft = null;
                indicatorRight = null;
            }
            base.Dispose(type);
        }

        /// <summary>
        /// Event Type when the CurrentValue in the BasicSliderH is changed.
        /// </summary>
        public event EventHandler<ValueChangedArgs> ValueChangedEvent
        {
            // Custom accessors store subscribers in valueChangedHandler, which the CurrentValue
            // setter invokes.
            add { valueChangedHandler += value; }
            remove { valueChangedHandler -= value; }
        }

        /// <summary>
        /// Step of value accrodingt to direction key. Default is 1.
        /// </summary>
        [EditorBrowsable(EditorBrowsableState.Never)]
        public int Step { get; set; } = 1;

        /// <summary>
        /// Text of left TextBox of BasicSliderH.<br />
        /// When this value is null, TextBox will not be displayed.
        /// </summary>
        [Obsolete("Use slider that replaces this component.")]
        public string TitleLeft
        {
            set
            {
                // The first assignment to a hidden box makes it visible and reruns UpdateLayout so
                // the root layout accounts for it; later assignments only change the text.
                TextBox tb = GetElement("TitleLeft") as TextBox;
                if (tb != null)
                {
                    tb.Text = value;
                    if (!tb.Visibility)
                    {
                        tb.Show();
                        UpdateLayout();
                    }
                }
            }
        }

        /// <summary>
        /// Width(Unit) of left TextBox of BasicSliderH.
        /// </summary>
        [Obsolete("Use slider that replaces this component.")]
        public int TitleLeftWidth
        {
            get
            {
                // The getter throws when the preset has no "TitleLeft" box, but the setter
                // silently ignores the value in that case.
                TextBox tb = GetElement("TitleLeft") as TextBox;
                if (tb != null)
                {
                    return tb.UnitSizeWidth;
                }
                throw new InvalidOperationException("BasicSliderH doesn't support TitleLeft TextBox.");
            }
            set
            {
                TextBox tb = GetElement("TitleLeft") as TextBox;
                if (tb != null)
                {
                    tb.UnitSizeWidth = value;
                }
            }
        }

        /// <summary>
        /// Text of right TextBox of BasicSliderH.<br />
        /// When this value is null, TextBox will not be displayed.
        /// </summary>
        [Obsolete("Use slider that replaces this component.")]
        public string TitleRight
        {
            set
            {
                TextBox tb = GetElement("TitleRight") as TextBox;
                if (tb != null)
                {
                    tb.Text = value;
                    if (!tb.Visibility)
                    {
                        tb.Show();
                        UpdateLayout();
                    }
                }
            }
        }

        /// <summary>
        /// Width(Unit) of right TextBox of BasicSliderH.
        /// </summary>
        [Obsolete("Use slider that replaces this component.")]
        public int TitleRightWidth
        {
            get
            {
                // Same rule as TitleLeftWidth: reading throws without a "TitleRight" box, while
                // writing is ignored.
                TextBox tb = GetElement("TitleRight") as TextBox;
                if (tb != null)
                {
                    return tb.UnitSizeWidth;
                }
                throw new InvalidOperationException("BasicSliderH doesn't support TitleRight TextBox.");
            }
            set
            {
                TextBox tb = GetElement("TitleRight") as TextBox;
                if (tb != null)
                {
                    tb.UnitSizeWidth = value;
                }
            }
        }

        /// <summary>
        /// Minimum value of BasicSliderH.
        /// </summary>
        [Obsolete("Use slider that replaces this component.")]
        public int MinValue
        {
            // Reports 0 when there is no slider, and OnKey's clamping uses this value.
            get => slider != null ? slider.MinValue : 0;
            set
            {
                if (slider != null)
                {
                    slider.MinValue = value;
                }
            }
        }

        /// <summary>
        /// Maximum value of BasicSliderH.
        /// </summary>
        [Obsolete("Use slider that replaces this component.")]
        public int MaxValue
        {
            get => slider != null ? slider.MaxValue : 0;
            set
            {
                if (slider != null)
                {
                    slider.MaxValue = value;
                }
            }
        }

        /// <summary>
        /// Current value of BasicSliderH.
        /// </summary>
        [Obsolete("Use slider that replaces this component.")]
        public int CurrentValue
        {
            get => slider != null ? slider.CurrentValue : 0;
            set
            {
                if (slider != null)
                {
                    // The value read back from the slider, not the assigned value, decides whether
                    // to notify. Setting 10 when the slider already holds 10 raises no event.
                    int preValue = slider.CurrentValue;
                    slider.CurrentValue = value;

                    int curValue = slider.CurrentValue;
                    if (curValue != preValue)
                    {
                        var valueChanged = new ValueChangedArgs()
                        {
                            CurrentValue = curValue,
                        };
                        // Handlers run synchronously inside the setter, so during a key press they
                        // finish before OnKey returns true.
                        valueChangedHandler?.Invoke(this, valueChanged);
                    }
                }
            }
        }

        /// <summary>
        /// Text of tooltip of Slider.<br />
        /// When this value is null, tooltip will not be displayed.
        /// </summary>
        [Obsolete("Use slider that replaces this component.")]
        public string TooltipLabel
        {
            set
            {
                // Only stores the text; the tooltip is shown on the next focus gain if the text is
                // non-empty.
                if (slider != null && slider.Tooltip != null)
                {
                    slider.Tooltip.Label = value;
                }
            }
        }

        /// <summary>
        /// Preset of Track of Slider.
        /// </summary>
        [Obsolete("Use slider that replaces this component.")]
        public string TrackPreset
        {
            get
            {
                // Returns null when there is no slider.
                return slider?.TrackPreset;
            }
            set
            {
                if (slider != null)
                {
                    slider.TrackPreset = value;
                }
            }
        }

        /// <summary>
        /// Preset of Indicator of Slider.
        /// </summary>
        [Obsolete("Use slider that replaces this component.")]
        public string IndicatorPreset
        {
            get
            {
                return slider?.IndicatorPreset;
            }
            set
            {
                if (slider != null)
                {
                    slider.IndicatorPreset = value;
                }
            }
        }

        /// <summary>
        /// Text-color-chip of titleLeft.
        /// </summary>
        [Obsolete("Use slider that replaces this component.")]
        public string TitleLeftThemeTextColorChip
        {
            get
            {
                // The first successful lookup is kept in titleLeft, so later calls reuse it. A
                // failed lookup leaves the field null and returns null, and the next call searches
                // again.
                TextBox tb = titleLeft = titleLeft ?? (GetElement("TitleLeft") as TextBox);
                if (tb != null)
                {
                    return titleLeft.ThemeTextColorChip;
                }
                return null;
            }

            set
            {
                TextBox tb = titleLeft = titleLeft ?? (GetElement("TitleLeft") as TextBox);
                if (tb != null)
                {
                    titleLeft.ThemeTextColorChip = value;
                }
            }
        }

        /// <summary>
        /// Text-color-chip of titleRight.
        /// </summary>
        [Obsolete("Use slider that replaces this component.")]
        public string TitleRightThemeTextColorChip
        {
            get
            {
                TextBox tb = titleRight = titleRight ?? (GetElement("TitleRight") as TextBox);
                if (tb != null)
                {
                    return titleRight.ThemeTextColorChip;
                }
                return null;
            }

            set
            {
                TextBox tb = titleRight = titleRight ?? (GetElement("TitleRight") as TextBox);
                if (tb != null)
                {
                    titleRight.ThemeTextColorChip = value;
                }
            }
        }

        /// <summary>
        /// Overlay-color-chip of indicatorLeft.
        /// </summary>
        [Obsolete("Use slider that replaces this component.")]
        public string IndicatorLeftThemeOverlayColorChip
        {
            get
            {
                // Same lazy caching as the title chips, applied to the "IndicatorLeft" frame
                // animation element.
                FrameImageBox fi = indicatorLeft = indicatorLeft ?? (GetElement("IndicatorLeft") as FrameImageBox);
                if (fi != null)
                {
                    return indicatorLeft.ThemeOverlayColorChip;
                }
                return null;
            }

            set
            {
                FrameImageBox fi = indicatorLeft = indicatorLeft ?? (GetElement("IndicatorLeft") as FrameImageBox);
                if (fi != null)
                {
                    indicatorLeft.ThemeOverlayColorChip = value;
                }
            }
        }

        /// <summary>
        /// Overlay-color-chip of indicatorRight.
        /// </summary>
        [Obsolete("Use slider that replaces this component.")]
        public string IndicatorRightThemeOverlayColorChip
        {
            get
            {
                FrameImageBox fi = indicatorRight = indicatorRight ?? (GetElement("IndicatorRight") as FrameImageBox);
                if (fi != null)
                {
                    return indicatorRight.ThemeOverlayColorChip;
                }
                return null;
            }

            set
            {
                FrameImageBox fi = indicatorRight = indicatorRight ?? (GetElement("IndicatorRight") as FrameImageBox);
                if (fi != null)
                {
                    indicatorRight.ThemeOverlayColorChip = value;
                }
            }
        }

        /// <summary>
        /// Empty body: this class does nothing with the preset object itself and reaches its parts
        /// through GetElement instead.
        /// </summary>
        internal override void InitializeComponent(PresetBase preset) { }

        /// <summary>
        /// Initialize BasicSliderH.
        /// </summary>
        private void Initialize()
        {
            // Any element named "Slider" that is not a Slider leaves the field null, which
            // disables value handling.
            slider = GetElement("Slider") as Slider;
        }

        internal void DoAnimation(bool isLeft)
        {
            // Both indicators are stopped first, so a quick Left then Right never leaves the two
            // animations playing together.
            StopAndDisposeAnimation();
            if (isLeft)
            {
                FrameImageBox fi = GetElement("IndicatorLeft") as FrameImageBox;
                if (fi != null)
                {
                    fi.Play();
                }
            }
            else
            {
                FrameImageBox fi = GetElement("IndicatorRight") as FrameImageBox;
                if (fi != null)
                {
                    fi.Play();
                }
            }
        }

        private void StopAndDisposeAnimation()
        {
            // Each indicator is looked up by name and stopped with StopFinal; a missing indicator
            // is skipped.
            FrameImageBox fi = GetElement("IndicatorLeft") as FrameImageBox;
            if (fi != null)
            {
                fi.Stop(FrameImageBox.EndActions.StopFinal);
            }

            FrameImageBox fiR = GetElement("IndicatorRight") as FrameImageBox;
            if (fiR != null)
            {
                fiR.Stop(FrameImageBox.EndActions.StopFinal);
            }
        }

        /// <summary>
        /// Value changed event arguments that arrive via the ValueChanged.
        /// </summary>
        public class ValueChangedArgs : EventArgs
        {
            /// <summary>
            /// Holds the value read back from the slider after the change, so it matches what
            /// CurrentValue returns inside the handler.
            /// </summary>
            public int CurrentValue;
        }
    }
}
