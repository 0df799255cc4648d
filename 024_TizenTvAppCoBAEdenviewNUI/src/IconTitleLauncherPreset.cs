/*
 * Builds a preset for an icon-and-title launcher tile. It creates each element and stores it in
 * the inherited elements table under a dash-separated id, and ElementName maps readable names such
 * as "Icon" to those ids. The constructor makes a horizontal root layout with a fixed background
 * color, a centered floating flex layout, a 10x10 image box whose overlay color is driven by a
 * six-state state machine, and a centered single-line title. CreateLayout and CreateTextBox do the
 * shared naming and registration. No child is attached to a layout in this code.
 */
using Tizen.TV.FLUX;
using Tizen.TV.FLUX.Component;
using Tizen.NUI;

namespace Tizen.Tv.App.CoBA.Edenview.NUI
{
    internal class IconTitleLauncherPreset : PresetBase
    {
        /// <summary>
        /// One StateProperty per icon state. These are instance fields, so each preset has its own
        /// set, and IconInitState both registers them and gives them their overlay colors.
        /// </summary>
        private StateProperty IconNormalState = new StateProperty(StateUtility.Normal);
        private StateProperty IconSelectedState = new StateProperty(StateUtility.Selected);
        private StateProperty IconDisabledState = new StateProperty(StateUtility.Disabled);
        private StateProperty IconNormalFocusedState = new StateProperty(StateUtility.NormalFocused);
        private StateProperty IconSelectedFocusedState = new StateProperty(StateUtility.SelectedFocused);
        private StateProperty IconDisabledFocusedState = new StateProperty(StateUtility.DisabledFocused);

        public IconTitleLauncherPreset() : base()
        {
            InitTileState();

            ElementName["RootLayout"] = "1";
            var rootLayout = CreateLayout("1", LayoutTypes.LayoutHBox);
            rootLayout.BackgroundColor = Utility.Hex2Color(0x0EA2D9);

            var iconTextLayout = CreateLayout("1-2", LayoutTypes.LayoutFlex);
            iconTextLayout.LayoutParam.WidthResizePolicy = ResizePolicyTypes.FlexibleFillToParentHeight;
            iconTextLayout.LayoutParam.HeightResizePolicy = ResizePolicyTypes.FlexibleFillToParentHeight;
            iconTextLayout.LayoutParam.Align = Aligns.Center;
            iconTextLayout.LayoutParam.Rearrange = RearrangeRules.Floating;

            ElementName["Icon"] = "1-2-1";
            var icon = new ImageBox
            {
                Name = "1-2-1",
                UnitSize = new UnitSize(10, 10),
            };
            // The icon is built by hand instead of through a helper, so it must be stored in
            // elements here to be found under its id.
            elements["1-2-1"] = icon;
            icon.BackgroundColor = Color.Transparent;
            // The machine is filled with all six states before it is assigned to the icon's State.
            StateMachine stateMachine = new StateMachine();
            IconInitState(stateMachine);
            icon.State = stateMachine;

            ElementName["Main Text"] = "1-2-2";
            var title = CreateTextBox("1-2-2", "C_TextBoxSingleLine_01", "CP_Info1100", Constant.T28, HorizontalAlignment.Center);
            title.LayoutParam.WidthResizePolicy = ResizePolicyTypes.FlexibleFillToParentHeight;
            title.LayoutParam.HeightResizePolicy = ResizePolicyTypes.ResizeToChild;
            // The title is the only element here given a layout weight; its 19x5 UnitSize is set
            // after the helper has applied style, alignment and point size.
            title.LayoutParam.Weight = 1;
            title.OverflowOption = 4;
            title.UnitSize = new UnitSize(19, 5);
        }

        /// <summary>
        /// Registers all six states first and then sets each one's OverlayColor. Selected keeps
        /// 0x2EB0C8 whether focused or not, normal changes from 0xFFFFFF to 0x333333 on focus, and
        /// disabled uses those two colors with alpha 0.2 unfocused and 0.4 focused.
        /// </summary>
        private void IconInitState(StateMachine machine)
        {
            machine.AddStateProperty(IconNormalState);
            machine.AddStateProperty(IconSelectedState);
            machine.AddStateProperty(IconDisabledState);
            machine.AddStateProperty(IconNormalFocusedState);
            machine.AddStateProperty(IconSelectedFocusedState);
            machine.AddStateProperty(IconDisabledFocusedState);

            IconNormalState.SetPropertyValue("OverlayColor", Utility.Hex2Color(0xFFFFFF));
            IconSelectedState.SetPropertyValue("OverlayColor", Utility.Hex2Color(0x2EB0C8));
            IconDisabledState.SetPropertyValue("OverlayColor", Utility.Hex2Color(0xFFFFFF, 0.2f));
            IconNormalFocusedState.SetPropertyValue("OverlayColor", Utility.Hex2Color(0x333333));
            IconSelectedFocusedState.SetPropertyValue("OverlayColor", Utility.Hex2Color(0x2EB0C8));
            IconDisabledFocusedState.SetPropertyValue("OverlayColor", Utility.Hex2Color(0x333333, 0.4f));
        }

        private void InitTileState()
        {
        }

        /// <summary>
        /// Creates a layout of the given type, gives it the name and stores it in elements under
        /// that same name, so the name doubles as the lookup key.
        /// </summary>
        private Layout CreateLayout(string name, LayoutTypes type)
        {
            var Layout = new Layout(type);

            Layout.Name = name;
            elements[name] = Layout;

            return Layout;
        }

        /// <summary>
        /// Creates a text box from the style id, centers it vertically, applies the horizontal
        /// alignment, color preset and point size, and registers it in elements by name; callers
        /// set sizing afterwards.
        /// </summary>
        private TextBox CreateTextBox(string name, string textBoxStyle, string colorPreset, int pointSize, HorizontalAlignment hAlign)
        {
            var TextBox = new TextBox(textBoxStyle);

            TextBox.Name = name;
            TextBox.VerticalAlign = VerticalAlignment.Center;
            TextBox.HorizontalAlign = hAlign;
            TextBox.ThemeTextColorPreset = colorPreset;
            TextBox.PointSize = pointSize;
            elements[name] = TextBox;

            return TextBox;
        }
    }
}
