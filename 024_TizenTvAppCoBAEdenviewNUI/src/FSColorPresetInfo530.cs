/*
 * Assigns each component state a color preset name. The four states without selection or focus use
 * CC_Eden_Info_530. Every selected or focused state, including disabled ones, uses
 * CC_Eden_Info_5100; checked states mirror the unchecked ones.
 */
using Tizen.TV.FLUX;
using Tizen.TV.FLUX.Component;

namespace Tizen.Tv.App.CoBA.Edenview.NUI
{
    public class FSColorPresetInfo530: ColorPreset
    {
        public FSColorPresetInfo530()
        {
            this.ColorPresetSet[ StateUtility.Normal ]                     = "CC_Eden_Info_530";
            this.ColorPresetSet[ StateUtility.Selected ]                   = "CC_Eden_Info_5100";
            this.ColorPresetSet[ StateUtility.Disabled ]                   = "CC_Eden_Info_530";
            this.ColorPresetSet[ StateUtility.NormalFocused ]              = "CC_Eden_Info_5100";
            this.ColorPresetSet[ StateUtility.SelectedFocused ]            = "CC_Eden_Info_5100";
            this.ColorPresetSet[ StateUtility.DisabledFocused ]            = "CC_Eden_Info_5100";
            this.ColorPresetSet[ StateUtility.NormalChecked ]              = "CC_Eden_Info_530";
            this.ColorPresetSet[ StateUtility.SelectedChecked ]            = "CC_Eden_Info_5100";
            this.ColorPresetSet[ StateUtility.DisabledChecked ]            = "CC_Eden_Info_530";
            // As in each state mapping in this file, a focused checked item reads the same as a
            // focused unchecked one.
            this.ColorPresetSet[ StateUtility.NormalFocusedChecked ]       = "CC_Eden_Info_5100";
            this.ColorPresetSet[ StateUtility.SelectedFocusedChecked ]     = "CC_Eden_Info_5100";
            this.ColorPresetSet[ StateUtility.DisabledFocusedChecked ]     = "CC_Eden_Info_5100";
        }
    }
}
