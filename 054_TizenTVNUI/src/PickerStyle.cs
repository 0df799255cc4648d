using Tizen.NUI;
using Tizen.TV.UIFW.UIConfig;

namespace Tizen.TV.NUI
{
    /// <summary>
    /// PickerStyle sets the attributes(which were used to configure Picker) according to designical guide. And the attribute will recalculate to adapt the actual size.
    /// </summary>
    internal class PickerStyle : Style
    {
        /// <summary>
        /// Lazily created singleton; the class has no private constructor, so other code can still
        /// create separate instances.
        /// </summary>
        private static PickerStyle instance = null;
        /// <summary>
        /// Static property of instance for singleton.
        /// </summary>
        /// <since_tizen> 3 </since_tizen>
        public static PickerStyle Instance
        {
            get
            {
                if (instance == null)
                {
                    instance = new PickerStyle();
                }
                return instance;
            }
        }

        /// <summary>
        ///  Gets attribute of style that used to Picker.
        /// </summary>
        /// <param name="style">The name of style.</param>
        /// <param name="newSize">The width of view.(Not use.)</param>
        /// <param name="enlargeState">The state of enlarge.</param>
        /// <param name="enlargeType">The type of enlarge.</param>
        /// <param name="highContrastState">The state of highContrast</param>
        /// <since_tizen> 3 </since_tizen>
        internal override Control.Attributes GetAttr(string style, Size newSize, bool enlargeState, EnlargeType enlargeType, bool highContrastState)
        {
            // This method has no default case, so an unknown style name returns an empty
            // Attributes object, not null.
            Picker.Attributes pickerAttributesStyle = new Picker.Attributes();

            switch (style)
            {
                //White DatePicker
                case "C_DatePicker_White":
                    {
                        // The nine-patch border (8, 8, 10, 10) keeps the corners fixed while the
                        // 582 x 128 background stretches.
                        pickerAttributesStyle.PickerBgAttr = new ImageAttributes() { ResourceURL = ResourceUtility.GetCommonResourcePath("component/c_datepicker/c_picker_white_bg_9patch.png"), Size = new Size(582, 128, 0), Border = new Rectangle(8, 8, 10, 10) };
                        // Spin width 3 * 160 + 2 * 8 gaps + 2 * 22 margins = 540, which leaves 42
                        // of the 582 width for the slash images.
                        pickerAttributesStyle.SlashAttr = new ImageAttributes() { ResourceURL = ResourceUtility.GetCommonResourcePath("component/c_datepicker/c_datepicker_white_slash.png"), Size = new Size(13, 84, 0) };
                        pickerAttributesStyle.SpinSize = new Size(160, 84, 0);
                        pickerAttributesStyle.SpinGap = 8;
                        pickerAttributesStyle.MarginX = 22;
                        pickerAttributesStyle.MarginY = 22;
                        // Spin attributes come from the shared "C_SpinControl_White" style; the
                        // "as" cast gives null if that style is missing or has another type.
                        pickerAttributesStyle.SpinAttributes = StyleSet.GetAttribute("C_SpinControl_White") as SpinControl.Attributes;
                    }
                    break;

                //White TimePicker
                case "C_TimePicker_White":
                    {
                        // The time picker uses the date picker's background image and layout
                        // numbers; only the separator and the AM/PM strings differ.
                        pickerAttributesStyle.PickerBgAttr = new ImageAttributes() { ResourceURL = ResourceUtility.GetCommonResourcePath("component/c_datepicker/c_picker_white_bg_9patch.png"), Size = new Size(582, 128, 0), Border = new Rectangle(8, 8, 10, 10) };
                        pickerAttributesStyle.SlashAttr = new ImageAttributes() { ResourceURL = ResourceUtility.GetCommonResourcePath("component/c_timepicker/c_timepicker_white_colon.png"), Size = new Size(13, 84, 0) };
                        pickerAttributesStyle.SpinSize = new Size(160, 84, 0);
                        pickerAttributesStyle.SpinGap = 8;
                        pickerAttributesStyle.MarginX = 22;
                        pickerAttributesStyle.MarginY = 22;
                        // These two strings are literal English labels; no localization is applied
                        // here.
                        pickerAttributesStyle.StringArray = new string[] { "AM", "PM" };
                        pickerAttributesStyle.SpinAttributes = StyleSet.GetAttribute("C_SpinControl_White") as SpinControl.Attributes;
                    }
                    break;
            }

            return pickerAttributesStyle;
        }
    }
}
