/*
 * Builds a wide input field: one horizontal row with a right-aligned label beside a framed
 * single-line input box. The label keeps a Reserved width and the frame takes a Shared width, with
 * both matching the row's height. Inside the frame, a rounded plate draws the background and a
 * padded horizontal layout holds the editable box. The label dims when the field is disabled.
 */
using Tizen.NUI;
using Tizen.NUI.BaseComponents;

namespace Tizen.TV.FLUX.Component
{
    /// <summary>
    /// This is the class to create the input field, which has label and single line,
    /// side by side in one line.
    /// </summary>
    /// <seealso cref="CInputFieldStack"/>
    /// <since_tizen> 6 </since_tizen>
    public class CInputFieldWide : CInputFieldBase
    {
        /// <summary>
        /// Constructor
        /// </summary>
        /// <since_tizen> 6 </since_tizen>
        public CInputFieldWide()
        {
            ElementName["RootLayout"] = "1";
            Layout contentLayout = CreateLayout(ElementName["RootLayout"], LayoutTypes.FlexH);
            contentLayout.LayoutParam.Rearrange = RearrangeRules.Off;
            // CenterLeft alignment centres the children vertically, and the G3 gap separates the
            // label from the box.
            contentLayout.LayoutParam.Align = Aligns.CenterLeft;
            contentLayout.LayoutParam.ItemGap = Constant.G3;

            ElementName["Label"] = "1-1";
            var label = CreateTextBoxCC(ElementName["Label"],
                        "C_TextBoxSingleLine_01", "CC_Basic190", Constant.T28, HorizontalAlignment.End);
            label.TextWeight = "QuavilorOneUI_400";
            label.LayoutParam.WidthResizePolicy = ResizePolicyTypes.Reserved;
            // The label matches the row height, so its text area is as tall as the input frame
            // next to it.
            label.LayoutParam.HeightResizePolicy = ResizePolicyTypes.MatchParent;
            label.UnitSize = new UnitSize(LabelUnitHeight, Constant.G10);
            label.OverflowOption = 4;
            StateUtility.UpdateDisabledOpacityValue(label, Constant.OPACITY_DIM);

            ElementName["InputBoxRootLayout"] = "1-2";
            var inputBoxLayout = CreateLayout(ElementName["InputBoxRootLayout"], LayoutTypes.Frame);
            inputBoxLayout.LayoutParam.WidthResizePolicy = ResizePolicyTypes.Shared;
            inputBoxLayout.LayoutParam.HeightResizePolicy = ResizePolicyTypes.MatchParent;

            ElementName["UIPlate"] = "1-2-1";
            var uiPlate = CreateUIPlate(ElementName["UIPlate"], "RoundRect");
            // Of the three input fields, only this one sets the plate's stroke color to
            // transparent.
            uiPlate.BackgroundStrokeColor = Color.Transparent;
            uiPlate.ThemeBackgroundPlaneColorPreset = "CP_PlaneInputfield";
            uiPlate.EnableInnerShadow = true;

            var inputBoxContentLayout = CreateLayout("1-2-2", LayoutTypes.FlexH);
            inputBoxContentLayout.LayoutParam.Rearrange = RearrangeRules.Off;
            inputBoxContentLayout.LayoutParam.Align = Aligns.Center;
            // Builds a new Padding from the component's Padding, with Start mapped to Left and End
            // to Right.
            var contentPadding = new Padding(){
                Left = Padding.Start, Right = Padding.End,
                Top = Padding.Top, Bottom = Padding.Bottom
            };
            inputBoxContentLayout.LayoutParam.Padding = contentPadding;

            ElementName["InputBox"] = "1-2-2-1";
            var inputBox = CreateInputBoxR(ElementName["InputBox"], true);
            inputBox.ThemeTextColorPreset = "CP_Info2100";
            // Focusing the box switches its text weight from the _400 weight preset to _600.
            inputBox.State.ChangeStatePropertyValue(StateUtility.Basic, "TextWeight", "QuavilorOneUI_400");
            inputBox.State.ChangeStatePropertyValue(StateUtility.Focused, "TextWeight", "QuavilorOneUI_600");
            inputBox.LayoutParam.WidthResizePolicy = ResizePolicyTypes.MatchParent;
            inputBox.LayoutParam.HeightResizePolicy = ResizePolicyTypes.MatchParent;
        }
    }
}
