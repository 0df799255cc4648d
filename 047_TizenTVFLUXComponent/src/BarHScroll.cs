using Tizen.NUI.BaseComponents;

namespace Tizen.TV.FLUX.Component
{
    /// <summary>
    /// BarH_Scroll component.
    /// </summary>
    public class BarHScroll : BarHBase
    {
        /// <summary>
        /// BarH_Scroll Constructor
        /// </summary>
        public BarHScroll() : base()
        {
            CreateBarH(typeof(View));
            // Sets a colour chip rather than a colour preset, so ThemeColorPreset is left null.
            ThemeColorChip = "CC_Basic150";
        }
    }
}
