/*
 * Maps each of the twelve normal, selected, disabled, focused and checked states to a color preset
 * name for a FLUX component. Checked states reuse the names of their unchecked counterparts:
 * Normal uses CC_Basic1100, while Selected and every focused state that is not disabled use
 * CC_Basic2100.
 */
using Tizen.TV.FLUX;
using Tizen.TV.FLUX.Component;

namespace Tizen.Tv.App.CoBA.Edenview.NUI
{
    public class FSColorPresetInfo1100: ColorPreset
    {
        public FSColorPresetInfo1100()
        {
            this.ColorPresetSet[ StateUtility.Normal ]                     = "CC_Basic1100";
            this.ColorPresetSet[ StateUtility.Selected ]                   = "CC_Basic2100";
            // Disabled states get their own names, CC_Basic120 without focus and CC_Basic240 with
            // focus, so they differ from both Normal and focused.
            this.ColorPresetSet[ StateUtility.Disabled ]                   = "CC_Basic120";
            this.ColorPresetSet[ StateUtility.NormalFocused ]              = "CC_Basic2100";
            this.ColorPresetSet[ StateUtility.SelectedFocused ]            = "CC_Basic2100";
            this.ColorPresetSet[ StateUtility.DisabledFocused ]            = "CC_Basic240";
            this.ColorPresetSet[ StateUtility.NormalChecked ]              = "CC_Basic1100";
            this.ColorPresetSet[ StateUtility.SelectedChecked ]            = "CC_Basic2100";
            this.ColorPresetSet[ StateUtility.DisabledChecked ]            = "CC_Basic120";
            this.ColorPresetSet[ StateUtility.NormalFocusedChecked ]       = "CC_Basic2100";
            this.ColorPresetSet[ StateUtility.SelectedFocusedChecked ]     = "CC_Basic2100";
            this.ColorPresetSet[ StateUtility.DisabledFocusedChecked ]     = "CC_Basic240";
        }
    }
}
