/*
 * Shows a horizontal progress bar built from two Bar views: a track that fills the parent's width,
 * and an indicator nested in it whose width is proportional to CurrentValue between MinValue and
 * MaxValue. Both bars are recolored whenever the state changes, high contrast toggles or the theme
 * changes. Each bar's color chip is resolved directly or through its color preset for the current
 * state. Min and max must be set before CurrentValue, since values outside the range are ignored.
 */
using System;
using Tizen.NUI;

using Tizen.TV.UIFW.UIConfig;
using Colors = Tizen.TV.UIFW.UIConfig.ColorChipTable;
using Themes = Tizen.TV.UIFW.UIConfig.ThemeHelper;

namespace Tizen.TV.FLUX.Component
{
    internal class ProgressBar : Component
    {
        public ProgressBar()
        {
            Initialize();
        }

        public ProgressBar(string type)
        {
            Initialize();
        }

        protected override void OnUpdate()
        {
            base.OnUpdate();
            // Recomputes the indicator width from the stored value on update, skipping an empty
            // range to avoid dividing by zero.
            if (indicator != null && MaxValue != MinValue)
            {
                indicator.SizeWidth = (int)(SizeWidth * (currentValue - MinValue) / (MaxValue - MinValue));
            }
        }

        protected override void Dispose(DisposeTypes type)
        {
            if (disposed)
            {
                return;
            }
            if (type == DisposeTypes.Explicit)
            {
                DestroyUtility.DestroyView<Bar>(ref indicator);
                DestroyUtility.DestroyView<Bar>(ref track);

                ThemeHelper.Instance.ThemeChanged -= ThemeChanged;
            }
            base.Dispose(type);
        }

        public int MinValue { get => minValue; set => minValue = value; }
        public int MaxValue { get => maxValue; set => maxValue = value; }

        /// <summary>
        /// Get / set the current value.
        /// </summary>
        public int CurrentValue
        {
            get => currentValue;
            set
            {
                // Both bounds start at 0, so until they are set only 0 is accepted; out-of-range
                // values are dropped without clamping.
                if (value < MinValue || value > MaxValue)
                {
                    return;
                }
                currentValue = value;
                if (MaxValue == MinValue)
                {
                    return;
                }

                if (indicator != null && track != null)
                {
                    // For example, with MinValue 0, MaxValue 200, value 50 and a track 400 wide,
                    // the indicator becomes 400 * 50 / 200 = 100 wide.
                    indicator.SizeWidth = (int)(track.SizeWidth * (value - MinValue) / (MaxValue - MinValue));
                }
            }
        }

        internal override void ApplyStateColor(string currentState)
        {
            UpdateBarThemeColor();
            base.ApplyStateColor(currentState);
        }

        protected override void OnHighContrastChanged(object sender, EventArgs e)
        {
            UpdateBarThemeColor();
        }

        private void Initialize()
        {
            InitializeBar();
            UpdateBarThemeColor();
        }

        /// <summary>
        /// Initialize the default Bar items.
        /// </summary>
        private void InitializeBar()
        {
            track = new Bar("I_BarH_BG")
            {
                Name = "Track",
                ParentOrigin = ParentOrigin.CenterLeft,
                PivotPoint = PivotPoint.CenterLeft,
                PositionUsesPivotPoint = true,
                WidthResizePolicy = ResizePolicyType.FillToParent,
                UnitSizeHeight = 1
            };


            Add(track);

            // The indicator sits inside the track and takes its height, so only its width changes
            // with the value.
            indicator = new Bar("I_BarH_Current")
            {
                Name = "Indicator",
                HeightResizePolicy = ResizePolicyType.FillToParent,
            };
            track.Add(indicator);

            // Paired with the unsubscription in Dispose.
            ThemeHelper.Instance.ThemeChanged += ThemeChanged;
        }

        private void ThemeChanged(object sender, string e)
        {
            UpdateBarThemeColor();
        }

        private void UpdateBarThemeColor()
        {
            ApplyCurrentColorChip(track);
            ApplyCurrentColorChip(indicator);
        }

        private void ApplyCurrentColorChip(Bar bar)
        {
            string colorChip = bar.ThemeColorChip;
            // An explicit chip wins; otherwise the chip comes from the bar's color preset for the
            // current preset state.
            if (colorChip == null && bar.ThemeColorPreset != null)
            {
                ColorPreset preset = ColorPresetManager.GetColorPreset(bar.ThemeColorPreset);
                if (preset != null)
                {
                    colorChip = preset.ColorPresetSet[State.PresetState];
                }
            }
            if (colorChip != null)
            {
                bar.BarColor = Tizen.TV.UIFW.UIConfig.ColorChipTable.Instance.GetColor(colorChip);
            }
            else
            {
                // With no chip resolved, the bar is made transparent rather than keeping its
                // previous color.
                bar.BarColor = Color.Transparent;
            }
        }

        private int currentValue;
        private int minValue;
        private int maxValue;
        private Bar track = null;     // Default Track
        private Bar indicator = null; // Default Indicator
    }
}
