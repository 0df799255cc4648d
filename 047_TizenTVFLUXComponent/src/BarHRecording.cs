using Tizen.NUI.BaseComponents;

namespace Tizen.TV.FLUX.Component
{
    /// <summary>
    /// BarH_Recording component.
    /// </summary>
    public class BarHRecording : BarHBase
    {
        /// <summary>
        /// BarH_Recording Constructor
        /// </summary>
        public BarHRecording() : base()
        {
            CreateBarH(typeof(View));
            // Sets the recording colour preset; ThemeColorChip is left null.
            ThemeColorPreset = "CP_Point5100";
        }
    }
}
