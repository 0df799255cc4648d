using Tizen.NUI.BaseComponents;

namespace Tizen.TV.FLUX.Component
{
    /// <summary>
    /// BarV_Recording component.
    /// </summary>
    public class BarVRecording : BarVBase
    {
        /// <summary>
        /// BarV_Recording Constructor
        /// </summary>
        public BarVRecording() : base()
        {
            CreateBarV(typeof(View));
            // Sets the recording colour preset; ThemeColorChip is left null.
            ThemeColorPreset = "CP_Point5100";
        }
    }
}
