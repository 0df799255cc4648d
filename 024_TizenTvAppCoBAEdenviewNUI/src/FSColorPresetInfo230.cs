/*
 * Gives each component state a color preset name from a pair. Normal, Disabled, NormalChecked and
 * DisabledChecked use CC_Eden_Info_230. All selected or focused states, disabled or not, use
 * CC_Eden_Info_2100.
 */
using Tizen.TV.FLUX;
using Tizen.TV.FLUX.Component;

namespace Tizen.Tv.App.CoBA.Edenview.NUI
{
    public class FSColorPresetInfo230: ColorPreset
    {
        public FSColorPresetInfo230()
        {
            this.ColorPresetSet[ StateUtility.Normal ]                     = "CC_Eden_Info_230";
            this.ColorPresetSet[ StateUtility.Selected ]                   = "CC_Eden_Info_2100";
            this.ColorPresetSet[ StateUtility.Disabled ]                   = "CC_Eden_Info_230";
            this.ColorPresetSet[ StateUtility.NormalFocused ]              = "CC_Eden_Info_2100";
            this.ColorPresetSet[ StateUtility.SelectedFocused ]            = "CC_Eden_Info_2100";
            // Disabled plus focus falls into the focused group, so DisabledFocused reads the same
            // as NormalFocused.
            this.ColorPresetSet[ StateUtility.DisabledFocused ]            = "CC_Eden_Info_2100";
            this.ColorPresetSet[ StateUtility.NormalChecked ]              = "CC_Eden_Info_230";
            this.ColorPresetSet[ StateUtility.SelectedChecked ]            = "CC_Eden_Info_2100";
            this.ColorPresetSet[ StateUtility.DisabledChecked ]            = "CC_Eden_Info_230";
            this.ColorPresetSet[ StateUtility.NormalFocusedChecked ]       = "CC_Eden_Info_2100";
            this.ColorPresetSet[ StateUtility.SelectedFocusedChecked ]     = "CC_Eden_Info_2100";
            this.ColorPresetSet[ StateUtility.DisabledFocusedChecked ]     = "CC_Eden_Info_2100";
        }
    }
}
