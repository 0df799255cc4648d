/*
 * Builds the attribute set for a Dropdown from a style name. It takes an option-list part from
 * OptionListStyle, a button part from DropdownButtonStyle, and the side the list opens on. Both
 * helper styles are reached through their Instance singletons. This class is also a singleton,
 * created on first access. Unknown style names yield null.
 */
using Tizen.NUI;
using static Tizen.TV.NUI.Dropdown;
using Tizen.TV.UIFW.UIConfig;

namespace Tizen.TV.NUI
{
    /// <summary>
    /// Style class of Dropdown
    /// </summary>
    internal class DropdownStyle : Style
    {
        /// <summary>
        /// Get the only instance
        /// </summary>
        public static DropdownStyle Instance
        {
            get
            {
                // Created on the first read; every later read returns the same object.
                if (instance == null)
                {
                    instance = new DropdownStyle();
                }
                return instance;
            }
        }
        /// <summary>
        /// Get the attribute, will be called by Styleset.cs for Dropdown
        /// </summary>
        /// <param name="style">Dropdown style name</param>
        /// <param name="newSize">New Size</param>
        internal override Control.Attributes GetAttr(string style, Size newSize, bool enlargeState, EnlargeType enlargeType, bool highContrastState)
        {
            Dropdown.Attributes attrs = new Dropdown.Attributes();
            DropdownButtonStyle btnStyle=DropdownButtonStyle.Instance;
            OptionListStyle listStyle = OptionListStyle.Instance;

            // The option list is always asked for C_ListOption_White at 6 wider than newSize and
            // the same height, e.g. 400x300 gives 406x300. newSize must be non-null here, and this
            // work runs even when the switch below returns null.
            attrs.OptionlistAttrs = listStyle.GetAttr("C_ListOption_White",new Size(newSize.Width+6,newSize.Height,0),enlargeState,enlargeType,highContrastState) as OptionList.Attributes;
            // The as cast gives null when the list style returns null or another type. An empty
            // OptionList.Attributes is then used, so the list part is never null.
            if(attrs.OptionlistAttrs == null)
            {
                attrs.OptionlistAttrs = new OptionList.Attributes();
            }

            // Each known style picks its matching button style name and list side. The button is
            // newSize.Width wide and always 84 high, whatever newSize.Height is, e.g. 400x300
            // gives a 400x84 button.
            switch (style)
            {
                case "C_Dropdown_WhiteDown":
                    attrs.DropdownButtonAttrs = btnStyle.GetAttr("C_ButtonDropdown_WhiteDown", new Size(newSize.Width, 84f, 0f), enlargeState, enlargeType, highContrastState) as DropdownButton.Attributes;
                    attrs.ListPosition = ListPosition.Down;
                    break;
                case "C_Dropdown_WhiteUp":
                    attrs.DropdownButtonAttrs = btnStyle.GetAttr("C_ButtonDropdown_WhiteUp", new Size(newSize.Width, 84f, 0f), enlargeState, enlargeType, highContrastState) as DropdownButton.Attributes;
                    attrs.ListPosition = ListPosition.Up;
                    break;
                case "C_Dropdown_WhiteDown_Expand":
                    attrs.DropdownButtonAttrs = btnStyle.GetAttr("C_ButtonDropdown_WhiteDown_Expand", new Size(newSize.Width, 84f, 0f), enlargeState, enlargeType, highContrastState) as DropdownButton.Attributes;
                    attrs.ListPosition = ListPosition.Down;
                    break;
                case "C_Dropdown_WhiteUp_Expand":
                    attrs.DropdownButtonAttrs = btnStyle.GetAttr("C_ButtonDropdown_WhiteUp_Expand", new Size(newSize.Width, 84f, 0f), enlargeState, enlargeType, highContrastState) as DropdownButton.Attributes;
                    attrs.ListPosition = ListPosition.Up;
                    break;
                case "C_Dropdown_WhiteIcon":
                    attrs.DropdownButtonAttrs = btnStyle.GetAttr("C_ButtonDropdown_WhiteIcon", new Size(newSize.Width, 84f, 0f), enlargeState, enlargeType, highContrastState) as DropdownButton.Attributes;
                    attrs.ListPosition = ListPosition.Down;
                    break;
                default:
                    return null;
            }

            return attrs;
        }

        private DropdownStyle() { }

        private static DropdownStyle instance = null;
    }
}
