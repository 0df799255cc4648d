/*
 * Base class for pickers, whose columns are added to a horizontal root (1) with G3 padding. There
 * are two ways to build a column. CreateSpinControlV(name) builds a preconfigured control under a
 * fixed name. The static ByIndex helpers build a control or delimiter at 1-{index} and register it
 * in the dictionaries they are passed. The four virtual create and destroy hooks do nothing here;
 * subclasses override them and use TextBoxList and SpinControlList to track what they added.
 */
using System.Collections.Generic;
using Tizen.NUI;
using Tizen.NUI.BaseComponents;

namespace Tizen.TV.FLUX.Component
{
    public class PickerPresetBase : PresetBase
    {
        /// <summary>
        /// These lists hold the delimiters and spin controls added by subclass hooks, so that the
        /// destroy hooks can find and remove them.
        /// </summary>
        internal List<TextBox> TextBoxList { get; set; } = new List<TextBox>();
        internal List<SpinControlBase> SpinControlList { get; set; } = new List<SpinControlBase>();
        public PickerPresetBase()
        {
            Initialize();
        }
        /// <summary>
        /// Stores the control in elements under the given name, but does not add it to ElementName;
        /// callers add that key themselves.
        /// </summary>
        internal SpinControlV CreateSpinControlV(string name)
        {
            var spinControlV = new SpinControlV("C_SpinControlV_01");
            spinControlV.Name = name;
            spinControlV.TextFormat = "D2";
            // Sets a range of 0 to 9999, and ValueAutoLoop makes the value wrap around at its
            // ends.
            spinControlV.MaxValue = 9999;
            spinControlV.MinValue = 0;
            spinControlV.ValueAutoLoop = true;
            elements[name] = spinControlV;
            return spinControlV;
        }
        /// <summary>
        /// In this base class, all four hooks are empty; a picker that does not override them
        /// ignores add and remove requests.
        /// </summary>
        internal virtual void CreateSpinControlV(Dictionary<string, ComponentBase> elements, Dictionary<string, string> ElementName, int index)
        {

        }
        internal virtual void DestroySpinControlV(Dictionary<string, ComponentBase> elements, Dictionary<string, string> ElementName, int index)
        {

        }
        internal virtual void CreateDelimiter(Dictionary<string, ComponentBase> elements, Dictionary<string, string> ElementName, int index)
        {

        }
        internal virtual void DestroyDelimiter(Dictionary<string, ComponentBase> elements, Dictionary<string, string> ElementName, int index)
        {

        }
        /// <summary>
        /// This helper registers the key in the ElementName dictionary it is passed. For example,
        /// index 3 maps SpinControlV3 to 1-3. Unlike the name-based overload, it sets no format,
        /// range or looping, but it does set a G20 by G9 unit size.
        /// </summary>
        internal static SpinControlV CreateSpinControlVByIndex(Dictionary<string, ComponentBase> elements, Dictionary<string, string> ElementName, int index)
        {
            string hashKeys = $"1-{index}";
            ElementName[$"SpinControlV{index}"] = hashKeys;
            var spinControlV = new SpinControlV("C_SpinControlV_01");
            spinControlV.Name = hashKeys;
            spinControlV.LayoutParam.WidthResizePolicy = ResizePolicyTypes.Shared;
            spinControlV.LayoutParam.HeightResizePolicy = ResizePolicyTypes.Fixed;
            spinControlV.UnitSize = new UnitSize(Constant.G20, Constant.G9);
            elements[hashKeys] = spinControlV;
            return spinControlV;
        }
        /// <summary>
        /// The delimiter uses the CC_Basic1100 color chip with no text. The fixed pickers instead
        /// use the CP_Info2100 preset and then set "/", ":" or a space as the text.
        /// </summary>
        internal static TextBox CreateDelimiterByIndex(Dictionary<string, ComponentBase> elements, Dictionary<string, string> ElementName, int index)
        {
            string hashKeys = $"1-{index}";
            ElementName[$"Delimiter{index}"] = hashKeys;
            var delimiter = new TextBox("C_TextBoxSingleLine_01");
            delimiter.Name = hashKeys;
            delimiter.ThemeTextColorChip = "CC_Basic1100";
            delimiter.HorizontalAlign = HorizontalAlignment.Center;
            delimiter.LayoutParam.WidthResizePolicy = ResizePolicyTypes.Fixed;
            delimiter.LayoutParam.HeightResizePolicy = ResizePolicyTypes.Fixed;
            delimiter.PointSize = Constant.T28;
            delimiter.UnitSize = new UnitSize(Constant.G3, Constant.G6);
            elements[hashKeys] = delimiter;
            return delimiter;
        }
        private void Initialize()
        {
            ElementName["RootLayout"] = "1";
            Layout rootLayout = CreateLayout(ElementName["RootLayout"], LayoutTypes.FlexH);
            rootLayout.LayoutParam.WidthResizePolicy = ResizePolicyTypes.Shared;
            rootLayout.LayoutParam.HeightResizePolicy = ResizePolicyTypes.MatchParent;
            // With no gap between items, the spacing between columns comes only from the
            // delimiters' widths.
            rootLayout.LayoutParam.ItemGap = Constant.G0;
            rootLayout.LayoutParam.Padding.Left =Constant.G3;
            rootLayout.LayoutParam.Padding.Right = Constant.G3;
            rootLayout.LayoutParam.Padding.Top = Constant.G3;
            rootLayout.LayoutParam.Padding.Bottom = Constant.G3;
            rootLayout.LayoutParam.Align = Aligns.Center;
            rootLayout.LayoutParam.Rearrange = RearrangeRules.Off;
        }
    }
}
