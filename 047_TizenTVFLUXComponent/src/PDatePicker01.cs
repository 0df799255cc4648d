/*
 * Fixed three-column picker: spin controls at 1-1, 1-3 and 1-5 are separated by "/" text boxes at
 * 1-2 and 1-4. Each control comes from the base CreateSpinControlV, which sets format D2, a range
 * of 0 to 9999 and auto-looping values. After the row is built, the first column's format is
 * changed to D4. Note that the ElementName keys count columns from 0 (SpinControlV0 is 1-1); they
 * do not use the id suffix.
 */
using Tizen.NUI;
using Tizen.NUI.BaseComponents;

namespace Tizen.TV.FLUX.Component
{
    public class PDatePicker01 : PickerPresetBase
    {
        public PDatePicker01()
        {
            Initialize();
        }
        private void Initialize()
        {
            ElementName["SpinControlV0"] = "1-1";
            SpinControlV spinControlV = CreateSpinControlV("1-1");
            // The spin columns share the row width, while the delimiters between them keep a fixed
            // G3 width.
            spinControlV.LayoutParam.WidthResizePolicy = ResizePolicyTypes.Shared;
            spinControlV.LayoutParam.HeightResizePolicy = ResizePolicyTypes.Fixed;

            ElementName["Delimiter1"] = "1-2";
            var delimiter1 = CreateTextBoxCP("1-2",
                        "C_TextBoxSingleLine_01", "CP_Info2100", Constant.T28, HorizontalAlignment.Center);
            delimiter1.TextWeight = "QuavilorOneUI_400";
            // The minimum and maximum unit sizes are set equal to the unit size, which holds the
            // delimiter at exactly G3 by G6.
            delimiter1.UnitSize = new UnitSize(Constant.G3, Constant.G6);
            delimiter1.MinimumUnitSize = new UnitSize(Constant.G3, Constant.G6);
            delimiter1.MaximumUnitSize = new UnitSize(Constant.G3, Constant.G6);
            delimiter1.LayoutParam.WidthResizePolicy = ResizePolicyTypes.Fixed;

            ElementName["SpinControlV1"] = "1-3";
            SpinControlV spinControlV2 = CreateSpinControlV("1-3");
            spinControlV2.LayoutParam.WidthResizePolicy = ResizePolicyTypes.Shared;
            spinControlV2.LayoutParam.HeightResizePolicy = ResizePolicyTypes.Fixed;

            ElementName["Delimiter2"] = "1-4";
            var delimiter2 = CreateTextBoxCP("1-4",
                        "C_TextBoxSingleLine_01", "CP_Info2100", Constant.T28, HorizontalAlignment.Center);
            delimiter2.TextWeight = "QuavilorOneUI_400";
            delimiter2.UnitSize = new UnitSize(Constant.G3, Constant.G6);
            delimiter2.MinimumUnitSize = new UnitSize(Constant.G3, Constant.G6);
            delimiter2.MaximumUnitSize = new UnitSize(Constant.G3, Constant.G6);
            delimiter2.LayoutParam.WidthResizePolicy = ResizePolicyTypes.Fixed;

            // The delimiter text and the first column's D4 format are set only after all five
            // elements exist, by looking them up through elements.
            ElementName["SpinControlV2"] = "1-5";
            SpinControlV spinControlV3 = CreateSpinControlV("1-5");
            spinControlV3.LayoutParam.WidthResizePolicy = ResizePolicyTypes.Shared;
            spinControlV3.LayoutParam.HeightResizePolicy = ResizePolicyTypes.Fixed;

            (elements["1-1"] as SpinControlV).TextFormat = "D4";
            (elements["1-2"] as TextBox).Text = "/";
            (elements["1-4"] as TextBox).Text = "/";
        }
    }
}
