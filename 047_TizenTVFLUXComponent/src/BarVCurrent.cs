using Tizen.NUI.BaseComponents;

namespace Tizen.TV.FLUX.Component
{
    /// <summary>
    /// BarV_Current component.
    /// </summary>
    public class BarVCurrent : BarVBase
    {
        /// <summary>
        /// BarV_Current Constructor
        /// </summary>
        public BarVCurrent() : base()
        {
            // Passes the plain View type and sets the same colour preset as BarVProgress.
            CreateBarV(typeof(View));
            ThemeColorPreset = "CP_Point1100";
        }
    }
}
