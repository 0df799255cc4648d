/*
 * Sets six state text colors, one hex value for unfocused states and another for focused ones.
 * Normal and Selected use 0.8 in both groups; here Disabled uses 0.4 and DisabledFocused 0.2.
 */
using Tizen.TV.FLUX;

namespace Tizen.TV.FLUX.Component
{
    public class FCBlackPoint03 : FontColorPreset
    {
        public FCBlackPoint03() 
        {
            FontColorSet[StateUtility.Normal] = Utility.Hex2Color(0xE13B3B, 0.8f);
            FontColorSet[StateUtility.Selected] = Utility.Hex2Color(0xE13B3B, 0.8f);
            FontColorSet[StateUtility.Disabled] = Utility.Hex2Color(0xE13B3B, 0.4f);

            FontColorSet[StateUtility.NormalFocused] = Utility.Hex2Color(0xFF4D4D, 0.8f);
            FontColorSet[StateUtility.SelectedFocused] = Utility.Hex2Color(0xFF4D4D, 0.8f);
            FontColorSet[StateUtility.DisabledFocused] = Utility.Hex2Color(0xFF4D4D, 0.2f);
        }
    }
}
