/*
 * Maps six component states to text colors via Hex2Color. The focused states share one hex value
 * that differs from the unfocused ones. Both disabled states use 0.4 as the second argument,
 * against 1.0 for the rest.
 */
using Tizen.TV.FLUX;

namespace Tizen.TV.FLUX.Component
{
    public class FCBlack01 : FontColorPreset
    {
        public FCBlack01() 
        {
            FontColorSet[StateUtility.Normal] = Utility.Hex2Color(0x1A1A1A, 1.0f);
            FontColorSet[StateUtility.Selected] = Utility.Hex2Color(0x1A1A00, 1.0f);
            FontColorSet[StateUtility.Disabled] = Utility.Hex2Color(0x1A1A1A, 0.4f);
			
            FontColorSet[StateUtility.NormalFocused] = Utility.Hex2Color(0x000000, 1.0f);
            FontColorSet[StateUtility.SelectedFocused] = Utility.Hex2Color(0x000000, 1.0f);
            FontColorSet[StateUtility.DisabledFocused] = Utility.Hex2Color(0x000000, 0.4f);
        }
    }
}
