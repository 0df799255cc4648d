/*
 * Sets six state text colors. Unfocused states share one hex value and focused states another.
 * Hex2Color's second argument is 0.6 for Normal and Selected in both groups, 0.4 for Disabled and
 * 0.2 for DisabledFocused.
 */
using Tizen.TV.FLUX;

namespace Tizen.TV.FLUX.Component
{
    public class FCBlack04 : FontColorPreset
    {
        public FCBlack04() 
        {
            FontColorSet[StateUtility.Normal] = Utility.Hex2Color(0x000000, 0.6f);
            FontColorSet[StateUtility.Selected] = Utility.Hex2Color(0x000000, 0.6f);
            FontColorSet[StateUtility.Disabled] = Utility.Hex2Color(0x000000, 0.4f);

            FontColorSet[StateUtility.NormalFocused] = Utility.Hex2Color(0xFFFFFF, 0.6f);
            FontColorSet[StateUtility.SelectedFocused] = Utility.Hex2Color(0xFFFFFF, 0.6f);
            FontColorSet[StateUtility.DisabledFocused] = Utility.Hex2Color(0xFFFFFF, 0.2f);
        }
    }
}
