using Tizen.NUI;
using Tizen.NUI.BaseComponents;
using Tizen.NUI.Components;
using Tizen.TV.FLUX;

namespace Tizen.TV.FLUX.Component
{
    /// <summary>
    /// Input Field Base Preset <br />
    /// This is the base class of all input-field presets.
    /// </summary>
    /// <since_tizen> 8 </since_tizen>
    public class CInputFieldBase : PresetBase
    {
        /// <since_tizen> 8 </since_tizen>
        public Extents Padding { get; set; } = new Extents(3, 3, 0, 0);

        /// <since_tizen> 8 </since_tizen>
        public int LabelUnitHeight = 17;

        /// <since_tizen> 8 </since_tizen>
        public int AdditionalInfoUnitHeight = 17;

        /// <since_tizen> 8 </since_tizen>
        public string InputTextFontColorPresetName = "FC_Black01";

        /// <since_tizen> 8 </since_tizen>
        public string HintTextFontColorPresetName = "FC_Black06";

        /// <since_tizen> 8 </since_tizen>
        public string InputTextPresetName = "C_TextBoxSingleLine_01";

        /// <summary>
        /// Constructor of Input Field Base Preset
        /// </summary>
        /// <since_tizen> 8 </since_tizen>
        public CInputFieldBase()
        {
        }

        /// <summary>
        /// Create Input box in Input Field
        /// </summary>
        /// <param name="name"> Name of the element </param>
        /// <param name="isSingleLine"> Whether or not text box in input box is single-line text box </param>
        /// <since_tizen> 8 </since_tizen>
        public void CreateInputBox(string name, bool isSingleLine = true)
        {
            CreateInputBoxR(name, isSingleLine);
        }

        internal InputBox CreateInputBoxR(string name, bool isSingleLine = true)
        {
            // The element is stored under its name, so a repeated name replaces the earlier entry.
            InputBox inputBox = new InputBox(isSingleLine)
            {
                Name = name
            };

            elements[name] = inputBox;
            return inputBox;
        }

        /// <summary>
        /// Create Scroll Bar in Input Field
        /// </summary>
        /// <param name="name"> Name of the element </param>
        /// <param name="styleName"> Style name of scroll bar </param>
        /// <since_tizen> 8 </since_tizen>
        public void CreateScrollBar(string name, string styleName)
        {
            CreateScrollBarInternal(name, styleName);
        }

        internal ScrollBar CreateScrollBarInternal(string name, string styleName)
        {
            // The bar is stored under its name, so a repeated name replaces any earlier element.
            ScrollBar scrollbar = new ScrollBar(styleName)
            {
                Name = name
            };

            elements[name] = scrollbar;
            return scrollbar;
        }
    }
}
