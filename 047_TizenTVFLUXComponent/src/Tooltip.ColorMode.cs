namespace Tizen.TV.FLUX.Component
{
    public partial class Tooltip
    {
        /// <summary>
        /// Colours the tooltip for the mode: the dark mode is its own (light text on the point plate),
        /// the light mode dark text on a light plate.
        /// </summary>
        public void SetColorMode(ColorMode mode)
        {
            if (mode == ColorMode.LIGHT)
            {
                BackgroundColorChip = "CC_Basic1100";
                TextColorChip = "CC_Basic2100";
            }
            else
            {
                BackgroundColorChip = "CC_Point7100";
                TextColorChip = "CC_Basic1100";
            }
        }
    }
}
