/*
 * Maps each of twelve display states to a theme color chip name. Each Checked state uses the same
 * chip as its unchecked counterpart, and all focused states except the disabled ones use
 * CC_Eden_Basic_8100.
 */
using Tizen.NUI;
using Tizen.TV.FLUX.Component;

namespace Tizen.Tv.App.CoBA.Edenview.NUI
{
    public class FSColorPresetInfo8100 : ColorPreset
    {
        public FSColorPresetInfo8100()
        {
            ColorPresetSet[StateUtility.Normal] = "CC_Basic1100";
            ColorPresetSet[StateUtility.Selected] = "CC_Eden_Basic_8100";
            ColorPresetSet[StateUtility.Disabled] = "CC_Basic120";
            ColorPresetSet[StateUtility.NormalFocused] = "CC_Eden_Basic_8100";
            ColorPresetSet[StateUtility.SelectedFocused] = "CC_Eden_Basic_8100";
            // A disabled item takes a different chip when focused, CC_Eden_Basic_840 instead of
            // CC_Basic120, so focus stays visible on it.
            ColorPresetSet[StateUtility.DisabledFocused] = "CC_Eden_Basic_840";
            ColorPresetSet[StateUtility.NormalChecked] = "CC_Basic1100";
            ColorPresetSet[StateUtility.SelectedChecked] = "CC_Eden_Basic_8100";
            ColorPresetSet[StateUtility.DisabledChecked] = "CC_Basic120";
            ColorPresetSet[StateUtility.NormalFocusedChecked] = "CC_Eden_Basic_8100";
            ColorPresetSet[StateUtility.SelectedFocusedChecked] = "CC_Eden_Basic_8100";
            ColorPresetSet[StateUtility.DisabledFocusedChecked] = "CC_Eden_Basic_840";
        }
    }
}
