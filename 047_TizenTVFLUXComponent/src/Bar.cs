/*
 * Draws a single bar whose look comes from a named bar preset. UpdateBarPreset looks the preset
 * up, copies its color names, thickness ratios and orientation, and takes the preset's view as the
 * colored child. It then sizes that child with HandleHighcontrast. The thickness is the ratio
 * times DisplayMetrics PPU, applied to height for horizontal bars and to width for vertical ones.
 * BarColor only paints that child, while the two theme color strings are just stored here for
 * callers such as ProgressBar to resolve.
 */
using Tizen.NUI;

using Tizen.TV.UIFW.UIConfig;
using Colors = Tizen.TV.UIFW.UIConfig.ColorChipTable;
using Themes = Tizen.TV.UIFW.UIConfig.ThemeHelper;

namespace Tizen.TV.FLUX.Component
{
    internal class Bar : Component
    {
        public Bar(string barPreset)
        {
            presetName = barPreset;
            Initialize();
        }

        public string ThemeColorPreset
        {
            get => themeColorPreset;
            set => themeColorPreset = value;
        }

        public string ThemeColorChip
        {
            get => themeColorChip;
            set => themeColorChip = value;
        }

        public string BarPreset
        {
            get => presetName;
            set
            {
                presetName = value;
                // Detaches the current preset view before the new preset's view is added, so a
                // preset change does not leave both views as children.
                if (colorView != null)
                {
                    Remove(colorView);
                }
                UpdateBarPreset();
            }
        }

        internal Color BarColor
        {
            set
            {
                if (colorView != null)
                {
                    colorView.BackgroundColor = value;
                }
            }
        }

        /// <summary>
        /// Defaults used until a preset supplies its own ratios and orientation.
        /// </summary>
        internal float BarThickRatio = 0.5f;
        internal float BarThickRatioHC = 0.75f;
        internal BarPresetBase.BarTypes barType = BarPresetBase.BarTypes.Horizontal;

        internal override void HandleHighcontrast(bool isHighcontrast)
        {
            if (colorView == null)
            {
                return;
            }
            // With a PPU of 10, the normal ratio 0.5 gives 5 and the high-contrast ratio 0.75
            // gives 7.5, truncated to 7.
            int size = (int)(((isHighcontrast) ? BarThickRatioHC : BarThickRatio) * DisplayMetrics.Instance.PPU);
            if (barType == BarPresetBase.BarTypes.Horizontal)
            {
                colorView.SizeHeight = size;
            }
            else if (barType == BarPresetBase.BarTypes.Vertical)
            {
                colorView.SizeWidth = size;
            }
        }

        private void Initialize()
        {
            UpdateBarPreset();
        }

        private void UpdateBarPreset()
        {
            BarPresetBase preset = PresetManager.GetPreset(presetName) as BarPresetBase;
            // A missing preset, or one that is not a BarPresetBase, leaves the bar unchanged.
            if (preset != null)
            {
                ThemeColorChip = preset.ThemeColorChip;
                ThemeColorPreset = preset.ThemeColorPreset;

                colorView = preset.barView;
                BarThickRatio = preset.BarThickRatio;
                BarThickRatioHC = preset.BarThickRatioHC;
                barType = preset.barType;
                HandleHighcontrast(AccessibilityManager.Instance.HighContrast);

                Add(colorView);
                colorView.LowerToBottom();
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
                DestroyUtility.DestroyView<View>(ref colorView);
            }
            base.Dispose(type);
        }

        private string themeColorChip = null;
        private string themeColorPreset = null;
        private View colorView = null;
    }
}
