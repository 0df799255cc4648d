/*
 * Sets text colors and outline stroke colors per state, covering six basic states plus their
 * Checked variants. Each Checked entry repeats the values of its unchecked counterpart, so being
 * checked alone does not change the text's look in this preset.
 */
using Tizen.TV.FLUX;

namespace Tizen.TV.FLUX.Component
{
    public class FCWhite01 : FontColorPreset
    {
        public FCWhite01() 
        {
            FontColorSet[StateUtility.Normal] = Utility.Hex2Color(0xFFFFFF, 1.0f);
            // Only Normal, Selected and their Checked forms get a stroke entry, each with second
            // argument 0.14; no disabled or focused state gets one here.
            FontOutStrokeSet[StateUtility.Normal] = Utility.Hex2Color(0x000000, 0.14f);
            FontColorSet[StateUtility.Selected] = Utility.Hex2Color(0xFFFFFF, 1.0f);
            FontOutStrokeSet[StateUtility.Selected] = Utility.Hex2Color(0x000000, 0.14f);
            FontColorSet[StateUtility.Disabled] = Utility.Hex2Color(0xFFFFFF, 0.4f);

            FontColorSet[StateUtility.NormalFocused] = Utility.Hex2Color(0x000000, 1.0f);
            FontColorSet[StateUtility.SelectedFocused] = Utility.Hex2Color(0x000000, 1.0f);
            FontColorSet[StateUtility.DisabledFocused] = Utility.Hex2Color(0x000000, 0.4f);

            FontColorSet[StateUtility.NormalChecked] = Utility.Hex2Color(0xFFFFFF, 1.0f);
            FontOutStrokeSet[StateUtility.NormalChecked] = Utility.Hex2Color(0x000000, 0.14f);
            FontColorSet[StateUtility.SelectedChecked] = Utility.Hex2Color(0xFFFFFF, 1.0f);
            FontOutStrokeSet[StateUtility.SelectedChecked] = Utility.Hex2Color(0x000000, 0.14f);
            FontColorSet[StateUtility.DisabledChecked] = Utility.Hex2Color(0xFFFFFF, 0.4f);

            FontColorSet[StateUtility.NormalFocusedChecked] = Utility.Hex2Color(0x000000, 1.0f);
            FontColorSet[StateUtility.SelectedFocusedChecked] = Utility.Hex2Color(0x000000, 1.0f);
            FontColorSet[StateUtility.DisabledFocusedChecked] = Utility.Hex2Color(0x000000, 0.4f);

            // The stroke width comes from Constant.OutStrokeWidth, the same constant FCWhite02
            // uses.
            OutStrokeWidth = Constant.OutStrokeWidth;
        }
    }
}
