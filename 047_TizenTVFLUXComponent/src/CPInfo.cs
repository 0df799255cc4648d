
/*
 * Defines two color presets that fill the inherited ColorPresetSet with a preset name for each of
 * twelve StateUtility keys. The keys combine normal, selected and disabled with focused and
 * checked. Each checked state reuses the name of its unchecked counterpart.
 */
namespace Tizen.TV.FLUX.Component
{
    public class CPInfo1100 : ColorPreset
    {
        /// <summary>
        /// Focused states get their own preset names here, so gaining focus changes the color while
        /// checking does not.
        /// </summary>
        public CPInfo1100()
        {
            ColorPresetSet[StateUtility.Normal] = "CC_Basic1100";
            ColorPresetSet[StateUtility.Selected] = "CC_Point3100";
            ColorPresetSet[StateUtility.Disabled] = "CC_Basic120";

            ColorPresetSet[StateUtility.NormalFocused] = "CC_Basic2100";
            ColorPresetSet[StateUtility.SelectedFocused] = "CC_Point4100";
            ColorPresetSet[StateUtility.DisabledFocused] = "CC_Basic240";

            ColorPresetSet[StateUtility.NormalChecked] = "CC_Basic1100";
            ColorPresetSet[StateUtility.SelectedChecked] = "CC_Point3100";
            ColorPresetSet[StateUtility.DisabledChecked] = "CC_Basic120";

            ColorPresetSet[StateUtility.NormalFocusedChecked] = "CC_Basic2100";
            ColorPresetSet[StateUtility.SelectedFocusedChecked] = "CC_Point4100";
            ColorPresetSet[StateUtility.DisabledFocusedChecked] = "CC_Basic240";
        }
    }

    public class CPInfo1100A : ColorPreset
    {
        /// <summary>
        /// Focused and unfocused states use the same names, so in this preset neither focus nor
        /// checking changes the color.
        /// </summary>
        public CPInfo1100A()
        {
            ColorPresetSet[StateUtility.Normal] = "CC_Basic1100";
            ColorPresetSet[StateUtility.Selected] = "CC_Point3100";
            ColorPresetSet[StateUtility.Disabled] = "CC_Basic120";

            ColorPresetSet[StateUtility.NormalFocused] = "CC_Basic1100";
            ColorPresetSet[StateUtility.SelectedFocused] = "CC_Point3100";
            ColorPresetSet[StateUtility.DisabledFocused] = "CC_Basic120";

            ColorPresetSet[StateUtility.NormalChecked] = "CC_Basic1100";
            ColorPresetSet[StateUtility.SelectedChecked] = "CC_Point3100";
            ColorPresetSet[StateUtility.DisabledChecked] = "CC_Basic120";

            ColorPresetSet[StateUtility.NormalFocusedChecked] = "CC_Basic1100";
            ColorPresetSet[StateUtility.SelectedFocusedChecked] = "CC_Point3100";
            ColorPresetSet[StateUtility.DisabledFocusedChecked] = "CC_Basic120";
        }
    }
}
