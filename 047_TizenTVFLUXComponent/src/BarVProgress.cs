using Tizen.NUI.BaseComponents;

namespace Tizen.TV.FLUX.Component
{
    /// <summary>
    /// BarV_Progress component.
    /// </summary>
    public class BarVProgress : BarVBase
    {
        /// <summary>
        /// BarV_Progress Constructor
        /// </summary>
        public BarVProgress() : base()
        {
            CreateBarV(typeof(View));
            // Uses the same colour preset as BarVCurrent; only the class type differs between
            // them.
            ThemeColorPreset = "CP_Point1100";
        }
    }
}
