/*
 * Assembles the element set for a system tile. Each component is stored in elements under an id,
 * and ElementName maps "RootLayout", "UIPlate", "Icon" and "Main Text" to those ids; the last
 * three are the names FluxSystemTile passes to GetElement. The plate and title start hidden and
 * fitted to their content. The icon gets its own state machine, which switches its overlay colour
 * between white and black.
 */
using System;

namespace Tizen.Tv.App.CoBA.Edenview.NUI
{
    using TV = Tizen.TV.FLUX;
    using TC = Tizen.TV.FLUX.Component;

    internal class SystemTilePreset : TC.PresetBase
    {
        /// <summary>
        /// One overlay-colour state per icon state. They are instance fields because IconInitState
        /// both registers them and fills them.
        /// </summary>
        private TC.StateProperty IconNormalState = new TC.StateProperty(TC.StateUtility.Normal);
        private TC.StateProperty IconSelectedState = new TC.StateProperty(TC.StateUtility.Selected);
        private TC.StateProperty IconDisabledState = new TC.StateProperty(TC.StateUtility.Disabled);
        private TC.StateProperty IconNormalFocusedState = new TC.StateProperty(TC.StateUtility.NormalFocused);
        private TC.StateProperty IconSelectedFocusedState = new TC.StateProperty(TC.StateUtility.SelectedFocused);

        public SystemTilePreset()
        {
            InitTileState();
            // Logical names are recorded beside the ids, so callers can ask for a name while
            // elements stays keyed by id.
            ElementName["RootLayout"] = "1";

            var RootLayout = CreateLayout("1", TV.Component.LayoutTypes.Grid);
            RootLayout.LayoutParam.WidthResizePolicy = TV.Component.ResizePolicyTypes.FillToParent;
            RootLayout.LayoutParam.HeightResizePolicy = TV.Component.ResizePolicyTypes.FillToParent;

            ElementName["UIPlate"] = "1-1";
            var UIPlate = CreateUIPlate(name: "1-1", plateType: "Rect");
            UIPlate.ThemeBackgroundPlaneColorChip = "CC_Basic1100";
            UIPlate.LayoutParam.WidthResizePolicy = TV.Component.ResizePolicyTypes.FitToChildren;
            UIPlate.LayoutParam.HeightResizePolicy = TV.Component.ResizePolicyTypes.FitToChildren;
            UIPlate.Hide();

            // The horizontal layout "1-2" gets no ElementName entry, so it can only be found by
            // its id.
            var HorizLayout = CreateLayout("1-2", TC.LayoutTypes.Horizontal);
            HorizLayout.LayoutParam.WidthResizePolicy = TC.ResizePolicyTypes.FitToChildren;
            HorizLayout.LayoutParam.HeightResizePolicy = TC.ResizePolicyTypes.FitToChildren;
            HorizLayout.LayoutParam.Align = TC.Aligns.CenterCenter;
            HorizLayout.LayoutParam.Rearrange = TC.RearrangeRules.AlwaysStay;

            ElementName["Icon"] = "1-2-1";

            // The icon is built directly rather than through a helper, so it is added to elements
            // by hand on the next line.
            var Icon = new TC.ImageBox { UnitSize = new TV.UnitSize(10, 10), Name = "1-2-1" };

            elements["1-2-1"] = Icon;
            Icon.BackgroundColor = Tizen.NUI.Color.Transparent;
            Icon.LayoutParam.HeightResizePolicy = TV.Component.ResizePolicyTypes.FitToChildren;
            Icon.LayoutParam.WidthResizePolicy = TV.Component.ResizePolicyTypes.FitToChildren;

            var iconState = new TV.Component.StateMachine();

            IconInitState(iconState);

            Icon.State = iconState;

            ElementName["Main Text"] = "1-2-2";

            // The title's width fits its text, its height fills the row, and weight 1 gives it the
            // row's spare room. It starts hidden until a focus handler shows it.
            var MainText = CreateTextBox("1-2-2", "C_TextBoxSingleLine_01", "CC_Basic2100", TV.Component.Constant.T24, Tizen.NUI.HorizontalAlignment.Center);
            MainText.LayoutParam.WidthResizePolicy = TC.ResizePolicyTypes.FitToChildren;
            MainText.LayoutParam.HeightResizePolicy = TC.ResizePolicyTypes.FillToParent;
            MainText.LayoutParam.Weight = 1;
            MainText.UnitSize = new TV.UnitSize(19, 5);
            MainText.Hide();
        }

        /// <summary>
        /// Normal and disabled icons get a white overlay, while the selected and both focused
        /// states get black, so the tint flips when the tile is focused or selected.
        /// </summary>
        private void IconInitState(TV.Component.StateMachine machine)
        {
            machine.AddStateProperty(IconNormalState);
            machine.AddStateProperty(IconSelectedState);
            machine.AddStateProperty(IconDisabledState);
            machine.AddStateProperty(IconNormalFocusedState);
            machine.AddStateProperty(IconSelectedFocusedState);

            IconNormalState.SetPropertyValue("OverlayColor", TV.Component.Utility.Hex2Color(0xffffff, 1.0f));
            IconSelectedState.SetPropertyValue("OverlayColor", TV.Component.Utility.Hex2Color(0X000000, 1.0f));
            IconDisabledState.SetPropertyValue("OverlayColor", TV.Component.Utility.Hex2Color(0xffffff, 1.0f));
            IconNormalFocusedState.SetPropertyValue("OverlayColor", TV.Component.Utility.Hex2Color(0X000000, 1.0f));
            IconSelectedFocusedState.SetPropertyValue("OverlayColor", TV.Component.Utility.Hex2Color(0X000000, 1.0f));
        }

        /// <summary>
        /// Like CreateLayout and CreateTextBox, this builds a component, stores it in elements
        /// under its name and returns it for further setup.
        /// </summary>
        private TV.Component.UIPlate CreateUIPlate(string name, string plateType)
        {
            var uiPlate = new TV.Component.UIPlate { Name = name, PlateType = plateType };
            elements[name] = uiPlate;
            return uiPlate;
        }

        private void InitTileState()
        {
        }

        private TV.Component.Layout CreateLayout(String name, TC.LayoutTypes type)
        {
            var layout = new TV.Component.Layout(type) { Name = name };
            elements[name] = layout;
            return layout;
        }

        private TV.Component.TextBox CreateTextBox(String name, String textBoxStyle, String colorChip, int pointSize, Tizen.NUI.HorizontalAlignment hAlign)
        {
            var textBox = new TV.Component.TextBox(textBoxStyle)
            {
                Name = name,
                VerticalAlign = Tizen.NUI.VerticalAlignment.Center,
                HorizontalAlign = hAlign,
                ThemeTextColorChip = colorChip,
                PointSize = pointSize
            };
            elements[name] = textBox;
            return textBox;
        }
    }
}
