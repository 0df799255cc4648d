/*
 * Sets six state text colors, all with 1.0 as Hex2Color's second argument, so states differ only
 * by hex value. Disabled and DisabledFocused share one value, and NormalFocused and
 * SelectedFocused share another.
 */
using Tizen.TV.FLUX;

namespace Tizen.TV.FLUX.Component
{
    public class FCHighContrast : FontColorPreset
    {
        public FCHighContrast() 
        {
            FontColorSet[StateUtility.Normal] = Utility.Hex2Color(0xFFFFFF, 1.0f);
            FontColorSet[StateUtility.Selected] = Utility.Hex2Color(0xFFFF00, 1.0f);
            FontColorSet[StateUtility.Disabled] = Utility.Hex2Color(0xA9A9A9, 1.0f);

            FontColorSet[StateUtility.NormalFocused] = Utility.Hex2Color(0x000000, 1.0f);
            FontColorSet[StateUtility.SelectedFocused] = Utility.Hex2Color(0x000000, 1.0f);
            FontColorSet[StateUtility.DisabledFocused] = Utility.Hex2Color(0xA9A9A9, 1.0f);
        }
    }
}
