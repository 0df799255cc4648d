using Tizen.NUI.BaseComponents;

namespace Tizen.TV.FLUX.Component
{
    /// <summary>
    /// BarV_Preloading component.
    /// </summary>
    public class BarVPreloading : BarVBase
    {
        /// <summary>
        /// BarV_Preloading Constructor
        /// </summary>
        public BarVPreloading() : base()
        {
            CreateBarV(typeof(View));
            // Sets a colour chip rather than a colour preset, so ThemeColorPreset is left null.
            ThemeColorChip = "CC_Point140";
        }
    }
}
