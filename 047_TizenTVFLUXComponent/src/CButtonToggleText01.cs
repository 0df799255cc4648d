/*
 * Makes a toggle-text button whose only element is a nested ButtonBasicText built from style
 * "C_ButtonBasicText_01". It is stored under "1-1" and mapped from the name ButtonBasicText. The
 * button is 59x9 units, with a minimum of 19x8.
 */
using Tizen.NUI;
using Tizen.NUI.BaseComponents;

namespace Tizen.TV.FLUX.Component
{
    /// <summary>
    /// CButtonToggleText_01 preset class.
    /// </summary>
    public class CButtonToggleText01 : ButtonBasicPreset
    {


        /// <summary>
        /// Constructor of CButtonToggleText_01 preset.
        /// </summary>
        public CButtonToggleText01()
        {
            Initialize();
        }

        private void CreateButtonBasicText(string name)
        {
            ButtonBasicText view = new ButtonBasicText("C_ButtonBasicText_01") { Name = name };
            // Gives the nested button's text the CP_Info1100 preset, the same text color the other
            // basic buttons use.
            view.ThemeTextColorPreset = "CP_Info1100";
            elements[name] = view;
        }

        private void Initialize()
        {
            // Component properties
            this.UnitSize = new UnitSize(59, 9);
            MinimumUnitSize = new UnitSize(19, 8);
            MaximumUnitSize = new UnitSize(0, 0);

            ElementName["ButtonBasicText"] = "1-1";
            CreateButtonBasicText("1-1");
        }
    }
}
