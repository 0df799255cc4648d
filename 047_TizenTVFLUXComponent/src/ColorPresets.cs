/*
 * Each preset class fills the ColorPresetSet table it inherits from ColorPreset, once, in its
 * constructor. It passes either six chip names, one for each unchecked state, to
 * ColorPresetStates.Set, or one chip to SetAll. Set mirrors every unchecked state into its checked
 * twin, so the table always holds twelve entries. A preset made this way cannot give a checked
 * state a colour of its own.
 */
namespace Tizen.TV.FLUX.Component
{
    // The colour presets that ComponentEntry registers beside CPInfo1100 and CPInfo1100A: the chip of
    // each state, in the same form. A checked state takes the colour of its unchecked state; the Info
    // presets colour text (Basic1 at the opacity the name gives, Basic2 while focused), the Plane
    // presets colour plates (the chip of the name, a full Basic1 plate while focused), the Point, Line
    // and Stroke presets keep one chip.
    internal static class ColorPresetStates
    {
        /// <summary>
        /// The argument order is the three unfocused states (normal, selected, disabled) and then
        /// the same three focused. Swapping two arguments moves a chip to another state without any
        /// error. The last six assignments copy the first six argument for argument, so normal and
        /// normal-checked always end up equal.
        /// </summary>
        internal static void Set(ColorPresetTable table, string normal, string selected, string disabled,
            string normalFocused, string selectedFocused, string disabledFocused)
        {
            table[StateUtility.Normal] = normal;
            table[StateUtility.Selected] = selected;
            table[StateUtility.Disabled] = disabled;
            table[StateUtility.NormalFocused] = normalFocused;
            table[StateUtility.SelectedFocused] = selectedFocused;
            table[StateUtility.DisabledFocused] = disabledFocused;
            table[StateUtility.NormalChecked] = normal;
            table[StateUtility.SelectedChecked] = selected;
            table[StateUtility.DisabledChecked] = disabled;
            table[StateUtility.NormalFocusedChecked] = normalFocused;
            table[StateUtility.SelectedFocusedChecked] = selectedFocused;
            table[StateUtility.DisabledFocusedChecked] = disabledFocused;
        }

        /// <summary>
        /// Writes one chip into all twelve states. For example, SetAll(table, "CC_Basic120") gives
        /// normal, disabled-focused-checked and every state between them the same colour.
        /// </summary>
        internal static void SetAll(ColorPresetTable table, string chip) => Set(table, chip, chip, chip, chip, chip, chip);
    }

    public class CPInfo190 : ColorPreset
    {
        public CPInfo190() => ColorPresetStates.Set(ColorPresetSet, "CC_Basic190", "CC_Point3100", "CC_Basic120", "CC_Basic290", "CC_Point4100", "CC_Basic240");
    }

    public class CPInfo180 : ColorPreset
    {
        public CPInfo180() => ColorPresetStates.Set(ColorPresetSet, "CC_Basic180", "CC_Point3100", "CC_Basic120", "CC_Basic280", "CC_Point4100", "CC_Basic240");
    }

    public class CPInfo180A : ColorPreset
    {
        /// <summary>
        /// Unlike CPInfo180, the focused states repeat the unfocused chips here, so focus leaves
        /// this text colour unchanged.
        /// </summary>
        public CPInfo180A() => ColorPresetStates.Set(ColorPresetSet, "CC_Basic180", "CC_Point3100", "CC_Basic120", "CC_Basic180", "CC_Point3100", "CC_Basic120");
    }

    public class CPInfo170 : ColorPreset
    {
        public CPInfo170() => ColorPresetStates.Set(ColorPresetSet, "CC_Basic170", "CC_Point3100", "CC_Basic120", "CC_Basic270", "CC_Point4100", "CC_Basic240");
    }

    public class CPInfo160 : ColorPreset
    {
        public CPInfo160() => ColorPresetStates.Set(ColorPresetSet, "CC_Basic160", "CC_Point3100", "CC_Basic120", "CC_Basic260", "CC_Point4100", "CC_Basic240");
    }

    public class CPInfo150 : ColorPreset
    {
        public CPInfo150() => ColorPresetStates.Set(ColorPresetSet, "CC_Basic150", "CC_Point3100", "CC_Basic120", "CC_Basic250", "CC_Point4100", "CC_Basic240");
    }

    public class CPInfo2100 : ColorPreset
    {
        /// <summary>
        /// Disabled uses CC_Basic240 whether focused or not, where the other Info presets switch
        /// from CC_Basic120 to CC_Basic240 only under focus.
        /// </summary>
        public CPInfo2100() => ColorPresetStates.Set(ColorPresetSet, "CC_Basic2100", "CC_Point3100", "CC_Basic240", "CC_Basic2100", "CC_Point4100", "CC_Basic240");
    }

    public class CPInfo3100 : ColorPreset
    {
        /// <summary>
        /// Normal and selected share one chip, so the two are told apart only by focus. Focus moves
        /// both to CC_Point4100.
        /// </summary>
        public CPInfo3100() => ColorPresetStates.Set(ColorPresetSet, "CC_Point3100", "CC_Point3100", "CC_Basic120", "CC_Point4100", "CC_Point4100", "CC_Basic240");
    }

    public class CPPlane230 : ColorPreset
    {
        public CPPlane230() => ColorPresetStates.Set(ColorPresetSet, "CC_Basic230", "CC_Point3100", "CC_Basic230", "CC_Basic1100", "CC_Point3100", "CC_Basic140");
    }

    public class CPPlane220 : ColorPreset
    {
        public CPPlane220() => ColorPresetStates.Set(ColorPresetSet, "CC_Basic220", "CC_Point3100", "CC_Basic220", "CC_Basic1100", "CC_Point3100", "CC_Basic140");
    }

    public class CPPlane200 : ColorPreset
    {
        public CPPlane200() => ColorPresetStates.Set(ColorPresetSet, "CC_Basic200", "CC_Point3100", "CC_Basic200", "CC_Basic1100", "CC_Point3100", "CC_Basic140");
    }

    public class CPPlane200A : ColorPreset
    {
        public CPPlane200A() => ColorPresetStates.SetAll(ColorPresetSet, "CC_Basic200");
    }

    public class CPPlane110 : ColorPreset
    {
        public CPPlane110() => ColorPresetStates.Set(ColorPresetSet, "CC_Basic110", "CC_Point3100", "CC_Basic110", "CC_Basic1100", "CC_Point3100", "CC_Basic140");
    }

    public class CPPlaneInputfield : ColorPreset
    {
        /// <summary>
        /// Selected keeps the normal plate here, where CPPlane110 switches to CC_Point3100. The
        /// same holds for selected-focused, which keeps the focused plate.
        /// </summary>
        public CPPlaneInputfield() => ColorPresetStates.Set(ColorPresetSet, "CC_Basic110", "CC_Basic110", "CC_Basic110", "CC_Basic1100", "CC_Basic1100", "CC_Basic140");
    }

    public class CPPlaneDropdown : ColorPreset
    {
        public CPPlaneDropdown() => ColorPresetStates.Set(ColorPresetSet, "CC_Basic220", "CC_Basic220", "CC_Basic220", "CC_Basic1100", "CC_Basic1100", "CC_Basic140");
    }

    public class CPPoint1100 : ColorPreset
    {
        /// <summary>
        /// In the Point presets focus never changes the chip. Only disabled differs, using the 40
        /// chip of the same point.
        /// </summary>
        public CPPoint1100() => ColorPresetStates.Set(ColorPresetSet, "CC_Point1100", "CC_Point1100", "CC_Point140", "CC_Point1100", "CC_Point1100", "CC_Point140");
    }

    public class CPPoint3100 : ColorPreset
    {
        public CPPoint3100() => ColorPresetStates.Set(ColorPresetSet, "CC_Point3100", "CC_Point3100", "CC_Point340", "CC_Point3100", "CC_Point3100", "CC_Point340");
    }

    public class CPPoint5100 : ColorPreset
    {
        public CPPoint5100() => ColorPresetStates.Set(ColorPresetSet, "CC_Point5100", "CC_Point5100", "CC_Point540", "CC_Point5100", "CC_Point5100", "CC_Point540");
    }

    public class CPPoint6100 : ColorPreset
    {
        public CPPoint6100() => ColorPresetStates.Set(ColorPresetSet, "CC_Point6100", "CC_Point6100", "CC_Point640", "CC_Point6100", "CC_Point6100", "CC_Point640");
    }

    public class CPLine120 : ColorPreset
    {
        public CPLine120() => ColorPresetStates.SetAll(ColorPresetSet, "CC_Basic120");
    }

    public class CPLine105 : ColorPreset
    {
        public CPLine105() => ColorPresetStates.SetAll(ColorPresetSet, "CC_Basic105");
    }

    public class CPStroke210 : ColorPreset
    {
        public CPStroke210() => ColorPresetStates.SetAll(ColorPresetSet, "CC_Basic210");
    }

    public class CPImageTileCommonBG : ColorPreset
    {
        /// <summary>
        /// Follows the Plane pattern (own chip, CC_Point3100 when selected, CC_Basic1100 when
        /// focused, CC_Basic140 when disabled and focused) with CC_Basic210 as the base.
        /// </summary>
        public CPImageTileCommonBG() => ColorPresetStates.Set(ColorPresetSet, "CC_Basic210", "CC_Point3100", "CC_Basic210", "CC_Basic1100", "CC_Point3100", "CC_Basic140");
    }

    public class CPImageTileTransparentBG : ColorPreset
    {
        /// <summary>
        /// Gives the same table as CPPlane200A: one chip in every state.
        /// </summary>
        public CPImageTileTransparentBG() => ColorPresetStates.SetAll(ColorPresetSet, "CC_Basic200");
    }
}
