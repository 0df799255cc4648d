/*
 * Assigns a color preset name to each component state. The four states that are neither focused
 * nor selected (Normal, Disabled and their checked forms) use CC_Eden_Info_130. Every selected or
 * focused state uses CC_Eden_Info_1100.
 */
using Tizen.TV.FLUX.Component;

namespace Tizen.Tv.App.CoBA.Edenview.NUI
{
    public class FSColorPresetInfo130: ColorPreset
    {
        public FSColorPresetInfo130()
        {
            this.ColorPresetSet[ StateUtility.Normal ]                     = "CC_Eden_Info_130";
            this.ColorPresetSet[ StateUtility.Selected ]                   = "CC_Eden_Info_1100";
            this.ColorPresetSet[ StateUtility.Disabled ]                   = "CC_Eden_Info_130";
            this.ColorPresetSet[ StateUtility.NormalFocused ]              = "CC_Eden_Info_1100";
            this.ColorPresetSet[ StateUtility.SelectedFocused ]            = "CC_Eden_Info_1100";
            // A disabled item that holds focus gets the same name as a focused enabled one, unlike
            // FSColorPresetInfo1100.
            this.ColorPresetSet[ StateUtility.DisabledFocused ]            = "CC_Eden_Info_1100";
            this.ColorPresetSet[ StateUtility.NormalChecked ]              = "CC_Eden_Info_130";
            this.ColorPresetSet[ StateUtility.SelectedChecked ]            = "CC_Eden_Info_1100";
            this.ColorPresetSet[ StateUtility.DisabledChecked ]            = "CC_Eden_Info_130";
            this.ColorPresetSet[ StateUtility.NormalFocusedChecked ]       = "CC_Eden_Info_1100";
            this.ColorPresetSet[ StateUtility.SelectedFocusedChecked ]     = "CC_Eden_Info_1100";
            this.ColorPresetSet[ StateUtility.DisabledFocusedChecked ]     = "CC_Eden_Info_1100";
        }
    }
}
