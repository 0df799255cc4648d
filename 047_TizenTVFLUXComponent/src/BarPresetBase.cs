using Tizen.NUI.BaseComponents;

namespace Tizen.TV.FLUX.Component
{
    /// <summary>
    /// BarPresetBase class.
    /// </summary>
    public class BarPresetBase : PresetBase
    {
        /// <summary>
        /// Bar type such as horizontal or vertical
        /// </summary>
        public enum BarTypes
        {
            /// <summary>
            /// Set by the constructor of each base class; it records the bar direction and does not
            /// lay anything out here.
            /// </summary>
            Horizontal, Vertical
        }

        internal BarTypes barType;
        /// <summary>
        /// Holds the view built by the last successful CreateBarH or CreateBarV call, and stays
        /// null until one succeeds.
        /// </summary>
        internal View barView = null;
        internal readonly float BarThickRatio = 0.5f;
        /// <summary>
        /// Not read by any code shown here; only BarThickRatio sets the bar thickness.
        /// </summary>
        internal readonly float BarThickRatioHC = 0.75f;

        /// <summary>
        /// Each preset sets either this field or ThemeColorChip, and the one it does not set stays
        /// null.
        /// </summary>
        public string ThemeColorPreset = null;
        public string ThemeColorChip = null;

        /// <summary>
        /// BarPresetBase Constructor
        /// </summary>
        public BarPresetBase() : base()
        {
        }
    }
}
