/*
 * Makes a toggle-icon button whose only element is a nested ButtonBasicIcon built from style
 * "C_ButtonBasicIcon_01". That element is stored in elements under "1-1" and mapped from the name
 * ButtonBasicIcon. The button is 9x9 units, with a minimum of 4x4.
 */
using Tizen.NUI;
using Tizen.NUI.BaseComponents;

namespace Tizen.TV.FLUX.Component
{
    /// <summary>
    /// CButtonToggleIcon_01 preset class.
    /// </summary>
    public class CButtonToggleIcon01 : ButtonBasicPreset
    {
        /// <summary>
        /// Constructor of CButtonToggleIcon_01.
        /// </summary>
        public CButtonToggleIcon01()
        {
            Initialize();
        }

        private void CreateButtonBasicIcon(string name)
        {
            // The view's Name is set to its key, so the element's name and key match.
            ButtonBasicIcon view = new ButtonBasicIcon("C_ButtonBasicIcon_01") { Name = name };
            elements[name] = view;
        }

        private void Initialize()
        {
            // Component properties
            this.UnitSize = new UnitSize(9, 9);
            MinimumUnitSize = new UnitSize(4, 4);
            MaximumUnitSize = new UnitSize(0, 0);

            ElementName["ButtonBasicIcon"] = "1-1";
            CreateButtonBasicIcon("1-1");
        }
    }
}
