/*
 * Sets text colors for six states, plus outline stroke colors for Normal and Selected only, with
 * second argument 0.08. The stroke width is taken from Constant.OutStrokeWidth. Disabled states
 * keep their hex value and use 0.4, against 1.0 for the others.
 */
using Tizen.TV.FLUX;

namespace Tizen.TV.FLUX.Component
{
    public class FCWhite02 : FontColorPreset
    {
        public FCWhite02() 
        {
            FontColorSet[StateUtility.Normal] = Utility.Hex2Color(0xe0e0e0, 1.0f);
            FontOutStrokeSet[StateUtility.Normal] = Utility.Hex2Color(0x000000, 0.08f);
            FontColorSet[StateUtility.Selected] = Utility.Hex2Color(0xe0e0e0, 1.0f);
            FontOutStrokeSet[StateUtility.Selected] = Utility.Hex2Color(0x000000, 0.08f);
            FontColorSet[StateUtility.Disabled] = Utility.Hex2Color(0xe0e0e0, 0.4f);

            FontColorSet[StateUtility.NormalFocused] = Utility.Hex2Color(0x333333, 1.0f);
            FontColorSet[StateUtility.SelectedFocused] = Utility.Hex2Color(0x333333, 1.0f);
            FontColorSet[StateUtility.DisabledFocused] = Utility.Hex2Color(0x333333, 0.4f);

            OutStrokeWidth = Constant.OutStrokeWidth;
        }
    }
}
