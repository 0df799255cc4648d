using Tizen.NUI.BaseComponents;

namespace Tizen.TV.FLUX.Component
{
    /// <summary>
    /// BarV_Background component.
    /// </summary>
    public class BarVBackground : BarVBase
    {
        /// <summary>
        /// BarV_Background Constructor
        /// </summary>
        public BarVBackground() : base()
        {
            // Passes the plain View type, so the bar is a bare view tinted only through its theme
            // colour.
            CreateBarV(typeof(View));
            // Uses the same background colour preset as BarHBackground.
            ThemeColorPreset = "CP_Line120";
        }
    }
}
