/*
 * Sets text colors for six states through Hex2Color. Unfocused Normal and Selected use 0.7 as the
 * second argument, their focused counterparts use 1.0, and both disabled states use 0.4.
 */
using Tizen.TV.FLUX;

namespace Tizen.TV.FLUX.Component
{
    public class FCBlack02 : FontColorPreset
    {
        public FCBlack02() 
        {
            FontColorSet[StateUtility.Normal] = Utility.Hex2Color(0x1A1A1A, 0.7f);
            FontColorSet[StateUtility.Selected] = Utility.Hex2Color(0x1A1A00, 0.7f);
            FontColorSet[StateUtility.Disabled] = Utility.Hex2Color(0x1A1A1A, 0.4f);

            FontColorSet[StateUtility.NormalFocused] = Utility.Hex2Color(0x1A1A1A, 1.0f);
            FontColorSet[StateUtility.SelectedFocused] = Utility.Hex2Color(0x1A1A1A, 1.0f);
            FontColorSet[StateUtility.DisabledFocused] = Utility.Hex2Color(0x1A1A1A, 0.4f);
        }
    }
}
