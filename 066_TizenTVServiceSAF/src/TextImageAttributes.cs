/*
 * Holds a font style name and a text string together, with no validation or conversion in either
 * property.
 */
using Tizen.TV.NUI;
using Tizen.NUI;
using Tizen.NUI.Binding;
using Tizen.NUI.BaseComponents;

namespace Tizen.TV.Service.SAF
{
    public class TextImageAttributes
    {
        private FontStyleName textStyle;
        public FontStyleName TextStyle
        {
            get
            {
                return textStyle;
            }

            set
            {
                this.textStyle = value;
            }
        }
        private string text;
        public string Text
        {
            get
            {
                return text;
            }

            set
            {
                text = value;
            }
        }
    }
}
