/*
 * Describes a dropdown button of 49x9 units, bounded by 19x8 and 59x9. It has a rounded plate
 * "1-1" and a horizontal flex row "1-2" holding four parts in order: an icon "1-2-1", a label
 * "1-2-2" that takes the leftover width, a vertical divider "1-2-3" and a small arrow indicator
 * "1-2-4". ElementName maps Icon, Label, Divider and Indicator to these keys, so callers can reach
 * each part by name.
 */
using Tizen.NUI;
using Tizen.NUI.BaseComponents;
using Tizen.TV.UIFW.UIConfig;

namespace Tizen.TV.FLUX.Component
{
    /// <summary>
    /// CButtonDropdown_01 preset class.
    /// </summary>
    public class CButtonDropdown01 : ButtonBasicPreset
    {

        /// <summary>
        /// Constructor of CButtonDropdown_01.
        /// </summary>
        public CButtonDropdown01()
        {
            Initialize();
        }

        private void Initialize()
        {
            // Component properties
            this.UnitSize = new UnitSize(49, 9);
            MinimumUnitSize = new UnitSize(19, 8);
            MaximumUnitSize = new UnitSize(59, 9);

            UIPlate Background = CreateUIPlate("1-1", "RoundRect") as UIPlate;

            Layout DropdownIconText = CreateLayout("1-2", LayoutTypes.FlexH) as Layout;
            {
                {
                    // Left padding of 2 against 3 on the right, together with CenterLeft
                    // alignment, packs the content toward the start of the button rather than
                    // centring it.
                    Padding padding = new Padding() { Left = 2, Right = 3, Top = 1, Bottom = 1 };
                    DropdownIconText.LayoutParam.Padding = padding;
                    DropdownIconText.LayoutParam.ItemGap = 2;
                    DropdownIconText.LayoutParam.Align = Aligns.CenterLeft;
                    DropdownIconText.LayoutParam.Rearrange = RearrangeRules.Off;
                }

                ElementName["Icon"] = "1-2-1";
                ImageBox Icon = CreateImageBox("1-2-1");
                Icon.UnitSize = new UnitSize(5, 5);
                Icon.MinimumUnitSize = new UnitSize(5, 5);
                // The icon may widen from 5 up to 15 units, while its height stays fixed at 5, so
                // wider icons fit without raising the row.
                Icon.MaximumUnitSize = new UnitSize(15, 5);
                Icon.LayoutParam.WidthResizePolicy = ResizePolicyTypes.Reserved;
                Icon.LayoutParam.HeightResizePolicy = ResizePolicyTypes.Fixed;
                Icon.ScaleType = ImageBox.ScaleTypes.Fit;
                // Dims the icon to Constant.OPACITY_DIM when the button is disabled.
                StateUtility.UpdateDisabledOpacityValue(Icon, Constant.OPACITY_DIM);

                ElementName["Label"] = "1-2-2";
                TextBox label = CreateTextBoxCP("1-2-2", "C_TextBoxSingleLine_01", "CP_Info1100", Constant.T28, HorizontalAlignment.Begin) as TextBox;
                {
                    // The label is the only child here given a weight, so with Shared width it
                    // takes whatever row width is left after the padding, gaps, icon, divider and
                    // indicator. In the default 49-unit button that is roughly 49 - 5 - 2 - 2 - 3
                    // - 2 - 2 - 2 - 3 = 28 units.
                    label.LayoutParam.WidthResizePolicy = ResizePolicyTypes.Shared;
                    label.LayoutParam.Weight = 1;
                    label.UnitSizeHeight = 6;
                    label.OverflowOption = TextBox.Overflow.AutoSize;
                    // Weight 600 normally and 700 when focused, the same as the other text
                    // buttons.
                    label.State.ChangeStatePropertyValue(StateUtility.Basic, "TextWeight", "QuavilorOneUI_600");
                    label.State.ChangeStatePropertyValue(StateUtility.Focused, "TextWeight", "QuavilorOneUI_700");
                }

                ElementName["Divider"] = "1-2-3";
                Divider divider = CreateDivider("1-2-3", "DividerV") as Divider;
                {
                    // A 2-unit-wide divider that stretches to the row's height, separating the
                    // label from the arrow.
                    divider.UnitSizeWidth = 2;
                    divider.LayoutParam.HeightResizePolicy = ResizePolicyTypes.MatchParent;
                }

                ElementName["Indicator"] = "1-2-4";
                FrameImageBox indicator = CreateFrameImageBox("1-2-4") as FrameImageBox;
                {
                    indicator.LayoutParam.WidthResizePolicy = ResizePolicyTypes.Fixed;
                    indicator.LayoutParam.HeightResizePolicy = ResizePolicyTypes.Fixed;
                    // Default, minimum and maximum are all 2x2, so layout can never resize the
                    // arrow.
                    indicator.UnitSize = new UnitSize(2, 2);
                    indicator.MinimumUnitSize = new UnitSize(2, 2);
                    indicator.MaximumUnitSize = new UnitSize(2, 2);
                    indicator.BackgroundColor = Color.Transparent;
                    // Frames come from the common resource folder and are tinted with CP_Info150.
                    // LoopCount 1 and CurrentFrameIndex 0 start the sequence at its first frame
                    // and play it once.
                    indicator.FolderPath = ResourceUtility.GetCommonResourcePath("i_img_buttonarrow_01");
                    indicator.ThemeOverlayColorPreset = "CP_Info150";
                    indicator.LoopCount = 1;
                    indicator.CurrentFrameIndex = 0;
                    // Turns the arrow frames 90 degrees about the Z axis relative to how they are
                    // drawn.
                    indicator.Orientation = new Rotation(new Radian(new Degree(90.0f)), PositionAxis.Z);
                }

            }

        }

    }
}
