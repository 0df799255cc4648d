/*
 * Sets text colors for six states with one hex value throughout, so only Hex2Color's second
 * argument varies. It is 0.6 for Normal, 1.0 for Selected and both active focused states, 0.3 for
 * Disabled and 0.4 for DisabledFocused.
 */
using Tizen.TV.FLUX;

namespace Tizen.TV.FLUX.Component
{
    public class FCBlack03 : FontColorPreset
    {
        public FCBlack03() 
        {
            FontColorSet[StateUtility.Normal] = Utility.Hex2Color(0x555555, 0.6f);
            FontColorSet[StateUtility.Selected] = Utility.Hex2Color(0x555555, 1.0f);
            FontColorSet[StateUtility.Disabled] = Utility.Hex2Color(0x555555, 0.3f);

            FontColorSet[StateUtility.NormalFocused] = Utility.Hex2Color(0x555555, 1.0f);
            FontColorSet[StateUtility.SelectedFocused] = Utility.Hex2Color(0x555555, 1.0f);
            FontColorSet[StateUtility.DisabledFocused] = Utility.Hex2Color(0x555555, 0.4f);
        }
    }
}
