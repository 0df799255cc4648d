/*
 * Fixed three-column time picker with the same layout as the date picker: spin controls at 1-1,
 * 1-3 and 1-5, and D2-formatted delimiters at 1-2 and 1-4. After building, the first column is
 * switched to a text list of "AM" and "PM". The first delimiter becomes a single space and the
 * second a colon.
 */
using System.Collections.Generic;
using Tizen.NUI;
using Tizen.NUI.BaseComponents;

namespace Tizen.TV.FLUX.Component
{
    public class PTimePicker01 : PickerPresetBase
    {
        public PTimePicker01()
        {
            Initialize();
        }
        private void Initialize()
        {
            ElementName["SpinControlV0"] = "1-1";
            // The control starts with the base defaults (format D2, range 0 to 9999, auto-loop)
            // until its string list is set below.
            SpinControlV spinControlV = CreateSpinControlV("1-1");
            spinControlV.LayoutParam.WidthResizePolicy = ResizePolicyTypes.Shared;
            spinControlV.LayoutParam.HeightResizePolicy = ResizePolicyTypes.Fixed;

            ElementName["Delimiter1"] = "1-2";
            var delimiter1 = CreateTextBoxCP("1-2",
                        "C_TextBoxSingleLine_01", "CP_Info2100", Constant.T28, HorizontalAlignment.Center);
            delimiter1.TextWeight = "QuavilorOneUI_400";
            // Setting the unit size, minimum and maximum to the same value fixes the delimiter at
            // G3 by G6.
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

            ElementName["SpinControlV2"] = "1-5";
            SpinControlV spinControlV3 = CreateSpinControlV("1-5");
            spinControlV3.LayoutParam.WidthResizePolicy = ResizePolicyTypes.Shared;
            spinControlV3.LayoutParam.HeightResizePolicy = ResizePolicyTypes.Fixed;

            // Once set, this string list is used for the first column in place of the numeric
            // format.
            List<string> ampmList = new List<string>() { "AM", "PM" };
            (elements["1-1"] as SpinControlV).TextStringList = ampmList;
            (elements["1-2"] as TextBox).Text = " ";
            (elements["1-4"] as TextBox).Text = ":";
        }
    }
}
