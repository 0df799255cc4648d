using Tizen.NUI.BaseComponents;

namespace Tizen.TV.FLUX.Component
{
    /// <summary>
    /// BarV_Scroll component.
    /// </summary>
    public class BarVScroll : BarVBase
    {
        /// <summary>
        /// BarV_Scroll Constructor
        /// </summary>
        public BarVScroll() : base()
        {
            CreateBarV(typeof(View));
            // Sets a colour chip rather than a colour preset, so ThemeColorPreset is left null.
            ThemeColorChip = "CC_Basic150";
        }
    }
}
