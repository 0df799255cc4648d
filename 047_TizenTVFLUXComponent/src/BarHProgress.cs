using Tizen.NUI.BaseComponents;

namespace Tizen.TV.FLUX.Component
{
    /// <summary>
    /// BarH_Progress component.
    /// </summary>
    public class BarHProgress : BarHBase
    {
        /// <summary>
        /// BarH_Progress Constructor
        /// </summary>
        public BarHProgress() : base()
        {
            CreateBarH(typeof(View));
            // Uses the same colour preset as BarHCurrent; only the class type differs between
            // them.
            ThemeColorPreset = "CP_Point1100";
        }
    }
}
