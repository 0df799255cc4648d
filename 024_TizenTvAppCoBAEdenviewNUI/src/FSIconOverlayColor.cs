/*
 * Maps the twelve component states to overlay color preset names. The states that are neither
 * selected nor focused use CC_Basic1100, and every selected or focused state uses CC_Basic2100, so
 * the overlay changes with selection and focus only.
 */
using Tizen.TV.FLUX;
using Tizen.TV.FLUX.Component;

namespace Tizen.Tv.App.CoBA.Edenview.NUI
{
    public class FSIconOverlayColor: ColorPreset
    {
        public FSIconOverlayColor()
        {
            this.ColorPresetSet[ StateUtility.Normal ]                     = "CC_Basic1100";
            this.ColorPresetSet[ StateUtility.Selected ]                   = "CC_Basic2100";
            // Disabled keeps the Normal name rather than having a separate disabled color, so
            // disabling an item does not change its overlay.
            this.ColorPresetSet[ StateUtility.Disabled ]                   = "CC_Basic1100";
            this.ColorPresetSet[ StateUtility.NormalFocused ]              = "CC_Basic2100";
            this.ColorPresetSet[ StateUtility.SelectedFocused ]            = "CC_Basic2100";
            this.ColorPresetSet[ StateUtility.DisabledFocused ]            = "CC_Basic2100";
            this.ColorPresetSet[ StateUtility.NormalChecked ]              = "CC_Basic1100";
            this.ColorPresetSet[ StateUtility.SelectedChecked ]            = "CC_Basic2100";
            this.ColorPresetSet[ StateUtility.DisabledChecked ]            = "CC_Basic1100";
            this.ColorPresetSet[ StateUtility.NormalFocusedChecked ]       = "CC_Basic2100";
            this.ColorPresetSet[ StateUtility.SelectedFocusedChecked ]     = "CC_Basic2100";
            this.ColorPresetSet[ StateUtility.DisabledFocusedChecked ]     = "CC_Basic2100";
        }
    }
}
