using Tizen.NUI.BaseComponents;

namespace Tizen.TV.FLUX.Component
{
    /// <summary>
    /// BarH_Preloading component.
    /// </summary>
    public class BarHPreloading : BarHBase
    {
        /// <summary>
        /// BarH_Preloading Constructor
        /// </summary>
        public BarHPreloading() : base()
        {
            CreateBarH(typeof(View));
            // Sets a colour chip rather than a colour preset, so ThemeColorPreset is left null
            // here.
            ThemeColorChip = "CC_Point140";
        }
    }
}
