/*
 * Shows an integer value between a minimum and a maximum as a bar. A track fills the slider along
 * one axis, an indicator inside it is resized in proportion to the value, and an animated handle
 * rides the indicator's moving end. Initialize builds this view tree for the chosen direction and
 * hooks state and theme events, and both the CurrentValue setter and OnUpdate turn the value into
 * an indicator length. Bar colors come from each bar's color chip or theme preset and are
 * reapplied on state, high-contrast and theme changes, while focus changes replay a frame range of
 * the handle animation.
 */
using System;
using System.ComponentModel;
using System.Runtime.CompilerServices;
using Tizen.NUI;
using Tizen.NUI.BaseComponents;
using Tizen.TV.UIFW.UIConfig;

namespace Tizen.TV.FLUX.Component
{
    internal class Slider : Component
    {
        /// <summary>
        /// The minumum value.<br/>
        /// You can get and set the minumum value of the Slider.
        /// </summary>
        public int MinValue
        {
            get;
            set;
        } = 0;

        /// <summary>
        /// The maximum value.<br/>
        /// You can get and set the maximum value of the Slider.
        /// </summary>
        public int MaxValue
        {
            get;
            set;
        } = 0;

        /// <summary>
        /// The current value.<br/>
        /// You can get and set the current value of the Slider.
        /// </summary>
        public int CurrentValue
        {
            get => currentValue;
            // Values outside MinValue..MaxValue are dropped silently. With both bounds at their
            // default of zero, only zero is accepted, so set MaxValue before CurrentValue. An
            // in-range value is stored even when the bounds are equal, but the indicator is then
            // not resized, because the ratio below would divide by zero.
            set
            {
                // Out of boudnary out out of range
                if (value < MinValue || value > MaxValue)
                {
                    return;
                }
                else
                {
                    currentValue = value;
                    if (MaxValue == MinValue)
                    {
                        return;
                    }
                    if (type == Constant.HORIZONTAL)
                    {
                        // The float product is divided by the range and then cut to whole pixels.
                        // A 300-pixel track with range 0..100 and value 33 gives 300*33/100 = 99.
                        // A 150-pixel track at value 1 gives 1.5, which is cut to 1.
                        indicator.SizeWidth = (float)(int)(track.SizeWidth * (value - MinValue) / (MaxValue - MinValue));
                    }
                    else
                    {
                        indicator.SizeHeight = (float)(int)(track.SizeHeight * (value - MinValue) / (MaxValue - MinValue));
                    }
                }
            }
        }

        /// <summary>
        /// The tooltip for the Slider.<br/>
        /// You can get and set the tooltip for the Slider.
        /// </summary>
        public Tooltip Tooltip
        {
            get => tooltip;
            set
            {
                // A null value is ignored. Otherwise the tooltip is parented to the handle so it
                // moves with it, and it starts hidden.
                if (value != null)
                {
                    tooltip = value;
                    handle?.Add(tooltip);
                    tooltip.Hide();
                }
            }
        }

        /// <summary>
        /// The resource path for the handle.
        /// </summary>
        public string HandleResourceURL
        {
            get => handle?.FolderPath;
            set
            {
                // Without a handle, the new path is discarded and the getter returns null.
                if (handle != null)
                {
                    // A running animation is stopped only when a folder is already loaded. The
                    // frame range chosen next matches StateAction: frames 0 to 29 in the
                    // NormalFocused state and 29 to 60 in any other. Playback then starts from the
                    // new folder.
                    if (handle.FolderPath != null)
                    {
                        handle.Stop(FrameImageBox.EndActions.StopFinal);
                    }
                    if (State.CurrentState.Equals("NormalFocused"))
                    {
                        handle.SetMinandMaxFrame(0, 29, false);
                    }
                    else
                    {
                        handle.SetMinandMaxFrame(29, 60, false);
                    }
                    handle.FolderPath = value;
                    handle.Play();
                }
            }
        }

        /// <summary>
        /// The track preset for the Slider.
        /// </summary>
        public string TrackPreset
        {
            get => track.BarPreset;
            set
            {
                track.BarPreset = value;
                ApplyCurrentColorChip(track);
            }
        }

        /// <summary>
        /// The indicator preset for the Slider.
        /// </summary>
        public string IndicatorPreset
        {
            get => indicator.BarPreset;
            set
            {
                indicator.BarPreset = value;
                ApplyCurrentColorChip(indicator);
            }
        }

        protected override void ChangeStateColor()
        {
            // Component State Color을 바꾸지 않는 대신에, Bar 자체에서 Bar.ThemeColorPreset에 대한 색상을 변경한다.
            // Nothing to do
        }

        internal override void ApplyStateColor(string currentState)
        {
            // Both bars are recolored from their chip or preset here, because ChangeStateColor
            // does nothing for this component.
            UpdateBarThemeColor();
            base.ApplyStateColor(currentState);
        }

        /// <summary>
        /// Only the bars are recolored on a high-contrast change; the base handler is not called.
        /// </summary>
        protected override void OnHighContrastChanged(object sender, EventArgs e)
        {
            UpdateBarThemeColor();
        }

        internal void UpdateBarThemeColor()
        {
            ApplyCurrentColorChip(track);
            ApplyCurrentColorChip(indicator);
        }

        /// <summary>
        /// Nests the views as handle inside indicator inside track inside the slider, so resizing
        /// the indicator carries the handle along. Any type other than Constant.HORIZONTAL builds
        /// the vertical layout.
        /// </summary>
        private void Initialize(string type)
        {
            this.type = type;
            if (type == Constant.HORIZONTAL)
            {
                track = new Bar("I_BarH_BG")
                {
                    Name = "Track",
                };
                Add(track);
                indicator = new Bar("I_BarH_Current")
                {
                    Name = "Indicator",
                };
                track.Add(indicator);
                handle = new FrameImageBox()
                {
                    Name = "Handle",
                    UnitSize = new UnitSize(5, 5),
                };
                indicator.Add(handle);

                track.ParentOrigin = NUI.ParentOrigin.CenterLeft;
                track.PivotPoint = NUI.PivotPoint.CenterLeft;
                track.PositionUsesPivotPoint = true;
                // The track spans the slider's width at one unit tall. The indicator fills the
                // track's height, and only its width is driven by the value.
                track.WidthResizePolicy = ResizePolicyType.FillToParent;

                track.UnitSizeHeight = 1;

                indicator.HeightResizePolicy = ResizePolicyType.FillToParent;

                // Centering the handle on the indicator's right edge places it at the position of
                // the current value.
                handle.ParentOrigin = NUI.ParentOrigin.CenterRight;
                handle.PivotPoint = NUI.PivotPoint.Center;
                handle.PositionUsesPivotPoint = true;
            }
            else
            {
                track = new Bar("I_BarV_BG")
                {
                    Name = "Track",
                };
                Add(track);

                indicator = new Bar("I_BarV_Current")
                {
                    Name = "Indicator",
                };
                track.Add(indicator);

                handle = new FrameImageBox()
                {
                    Name = "Handle",
                    UnitSize = new UnitSize(5, 5),
                };
                indicator.Add(handle);

                track.ParentOrigin = NUI.ParentOrigin.TopCenter;
                track.PivotPoint = NUI.PivotPoint.TopCenter;
                track.PositionUsesPivotPoint = true;
                track.HeightResizePolicy = ResizePolicyType.FillToParent;
                track.UnitSizeWidth = 1;

                // Anchored at the bottom, the vertical indicator grows upward as its height
                // increases, and the handle below sits on its top edge.
                indicator.ParentOrigin = NUI.ParentOrigin.BottomCenter;
                indicator.PivotPoint = NUI.PivotPoint.BottomCenter;
                indicator.PositionUsesPivotPoint = true;
                indicator.WidthResizePolicy = ResizePolicyType.FillToParent;

                handle.ParentOrigin = NUI.ParentOrigin.TopCenter;
                handle.PivotPoint = NUI.PivotPoint.Center;
                handle.PositionUsesPivotPoint = true;
            }

            handle.FolderPath = ResourceUtility.GetCommonResourcePath("i_img_handle_nf");
            // The handle starts on its last frame until a state change plays a range.
            handle.CurrentFrameIndex = handle.LastFrameIndex;

            // The focus-driven handle animation is wired only to the Normal and NormalFocused
            // states.
            State[StateUtility.Normal].AddStateAction(StateAction);
            State[StateUtility.NormalFocused].AddStateAction(StateAction);

            // This subscription to a shared singleton is removed in Dispose.
            ThemeHelper.Instance.ThemeChanged += this.ThemeChanged;
        }

        void ThemeChanged(object sender, string e)
        {
            UpdateBarThemeColor();
        }

        void ApplyCurrentColorChip(Bar bar)
        {
            // An explicit ThemeColorChip wins. Otherwise the chip is looked up in the bar's
            // ThemeColorPreset for the current preset state. With neither, or with an unknown
            // preset, the bar becomes transparent.
            string colorChip = bar.ThemeColorChip;
            if (colorChip == null && bar.ThemeColorPreset != null)
            {
                ColorPreset colorPreset = ColorPresetManager.GetColorPreset(bar.ThemeColorPreset);
                if (colorPreset != null)
                {
                    colorChip = colorPreset.ColorPresetSet[State.PresetState];
                }
            }

            if (colorChip != null)
            {
                bar.BarColor = ColorChipTable.Instance.GetColor(colorChip);
            }
            else
            {
                bar.BarColor = Color.Transparent;
            }
        }

        /// <summary>
        /// Description: Slider Constructor<br />
        /// </summary>
        /// <remarks>
        /// Because there are no parameters in the constructor, it has a default UI and empty event handler.<br />
        /// </remarks>
        public Slider()
        {
            // With no argument, the slider is horizontal.
            Initialize(Constant.HORIZONTAL);
        }

        /// <summary>
        /// Description: Slider Constructor<br />
        /// </summary>
        /// <remarks>
        /// It is possible to choose horizontal or vertical UI by parameters type. This constructor has a default UI and empty event handler.<br />
        /// </remarks>
        /// <param name="type">
        /// The direction type.
        /// </param>
        public Slider(string type)
        {
            Initialize(type);
        }

        protected override void OnUpdate()
        {
            base.OnUpdate();

            // Recomputes the indicator length from the slider's own width or height rather than
            // the track's. Equal bounds are skipped to avoid a divide by zero, as in the setter.
            // For example, a 200-pixel slider at value 5 in 0..10 gives 200*5/10 = 100.
            if (indicator != null)
            {
                if (MaxValue != MinValue)
                {
                    if (type == Constant.HORIZONTAL)
                    {
                        indicator.SizeWidth = (float)(int)(SizeWidth * (currentValue - MinValue) / (MaxValue - MinValue));
                    }
                    else
                    {
                        indicator.SizeHeight = (float)(int)(SizeHeight * (currentValue - MinValue) / (MaxValue - MinValue));
                    }

                }
            }
        }

        protected override void Dispose(Tizen.NUI.DisposeTypes type)
        {
            if (disposed)
            {
                return;
            }

            // On explicit dispose, the theme handler is first detached from the singleton. The
            // tooltip and handle are then destroyed before the bars that contain them.
            if (type == Tizen.NUI.DisposeTypes.Explicit)
            {
                ThemeHelper.Instance.ThemeChanged -= this.ThemeChanged;

                DestroyUtility.DestroyView(ref tooltip);
                DestroyUtility.DestroyView(ref handle);

                DestroyUtility.DestroyView(ref track);
                DestroyUtility.DestroyView(ref indicator);
            }

            base.Dispose(type);
        }

        private void StateAction(string from, string to)
        {
            // Entering a focused state from an unfocused one plays frames 0 to 29. Every other
            // transition, including focused to focused, plays 29 to 60. Current playback is
            // stopped first in both cases.
            if (!from.Contains(StateUtility.Focused) && to.Contains(StateUtility.Focused))
            {
                handle.Stop(FrameImageBox.EndActions.StopFinal);
                handle.SetMinandMaxFrame(0, 29, false);
                handle.Play();
            }
            else
            {
                handle.Stop(FrameImageBox.EndActions.StopFinal);
                handle.SetMinandMaxFrame(29, 60, false);
                handle.Play();
            }
        }

        /// <summary>
        /// Last accepted value; OnUpdate reads it to resize the indicator.
        /// </summary>
        int currentValue;
        Bar track;
        Bar indicator;
        FrameImageBox handle;
        Tooltip tooltip;
        /// <summary>
        /// Direction string given to Initialize, compared against Constant.HORIZONTAL when sizing
        /// the indicator.
        /// </summary>
        string type;
    }
}
