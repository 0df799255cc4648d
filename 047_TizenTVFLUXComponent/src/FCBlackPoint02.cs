/*
 * Sets six state text colors, one hex value for unfocused states and another for focused ones.
 * Normal and Selected use 0.8 as the second argument in both groups; Disabled uses 0.2 and
 * DisabledFocused 0.4.
 */
using Tizen.TV.FLUX;

namespace Tizen.TV.FLUX.Component
{
    public class FCBlackPoint02 : FontColorPreset
    {
        public FCBlackPoint02() 
        {
            FontColorSet[StateUtility.Normal] = Utility.Hex2Color(0x1DB8F2, 0.8f);
            FontColorSet[StateUtility.Selected] = Utility.Hex2Color(0x1DB8F2, 0.8f);
            FontColorSet[StateUtility.Disabled] = Utility.Hex2Color(0x1DB8F2, 0.2f);

            FontColorSet[StateUtility.NormalFocused] = Utility.Hex2Color(0x29C5FF, 0.8f);
            FontColorSet[StateUtility.SelectedFocused] = Utility.Hex2Color(0x29C5FF, 0.8f);
            FontColorSet[StateUtility.DisabledFocused] = Utility.Hex2Color(0x29C5FF, 0.4f);
        }
    }
}
