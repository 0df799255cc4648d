using Tizen.NUI.BaseComponents;

namespace Tizen.TV.FLUX.Component
{
    /// <summary>
    /// BarH_Current component.
    /// </summary>
    public class BarHCurrent : BarHBase
    {
        /// <summary>
        /// BarH_Current Constructor
        /// </summary>
        public BarHCurrent() : base()
        {
            // Passes the plain View type, so the bar is a bare view that is tinted only through
            // its theme colour.
            CreateBarH(typeof(View));
            // Uses the same colour preset as BarHProgress, so the two presets look alike.
            ThemeColorPreset = "CP_Point1100";
        }
    }
}
