/*
 * Sets six state text colors. Unfocused states share one hex value and focused states another.
 * Hex2Color's second argument is 0.4 for unfocused Normal and Selected, 0.3 for focused ones, 0.2
 * for Disabled and 0.15 for DisabledFocused.
 */
using Tizen.TV.FLUX;

namespace Tizen.TV.FLUX.Component
{
    public class FCBlack06 : FontColorPreset
    {
        public FCBlack06() 
        {
            FontColorSet[StateUtility.Normal] = Utility.Hex2Color(0x000000, 0.4f);
            FontColorSet[StateUtility.Selected] = Utility.Hex2Color(0x000000, 0.4f);
            FontColorSet[StateUtility.Disabled] = Utility.Hex2Color(0x000000, 0.2f);

            FontColorSet[StateUtility.NormalFocused] = Utility.Hex2Color(0xFFFFFF, 0.3f);
            FontColorSet[StateUtility.SelectedFocused] = Utility.Hex2Color(0xFFFFFF, 0.3f);
            FontColorSet[StateUtility.DisabledFocused] = Utility.Hex2Color(0xFFFFFF, 0.15f);
        }
    }
}
