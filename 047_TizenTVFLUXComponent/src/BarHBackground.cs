using Tizen.NUI.BaseComponents;

namespace Tizen.TV.FLUX.Component
{
    /// <summary>
    /// BarH_Background component.
    /// </summary>
    public class BarHBackground : BarHBase
    {
        /// <summary>
        /// BarH_Background Constructor
        /// </summary>
        public BarHBackground() : base()
        {
            // The instance is created from a type, so whatever is passed must be a View with a
            // public parameterless constructor.
            CreateBarH(typeof(View));
            // Assigned after CreateBarH; this preset sets only the preset colour and leaves
            // ThemeColorChip null.
            ThemeColorPreset = "CP_Line120";
        }
    }
}
