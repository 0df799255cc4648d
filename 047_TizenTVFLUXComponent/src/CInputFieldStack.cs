/*
 * Builds a stacked input field: a vertical column with a label on top, a framed single-line input
 * box in the middle, and an additional-info text line below. The label and the info line both get
 * a dimmed opacity for the disabled state. The input box itself is a frame holding a rounded,
 * inner-shadowed plate and a padded horizontal layout that contains the editable box.
 */
using Tizen.NUI;
using Tizen.NUI.BaseComponents;

namespace Tizen.TV.FLUX.Component
{
    /// <summary>
    /// This is the class to create the input field, which has label, additional infomation, 
    /// and single line, at the same column layout.
    /// </summary>
    /// <seealso cref="CInputFieldWide"/>
    /// <since_tizen> 6 </since_tizen>
    public class CInputFieldStack : CInputFieldBase
    {
        /// <summary>
        /// Constructor
        /// </summary>
        /// <since_tizen> 6 </since_tizen>
        public CInputFieldStack()
        {
            ElementName["RootLayout"] = "1";
            // FlexV stacks the children from top to bottom, with a G1 gap between them and each
            // child aligned to the centre-left.
            Layout contentLayout = CreateLayout(ElementName["RootLayout"], LayoutTypes.FlexV);
            contentLayout.LayoutParam.Align = Aligns.CenterLeft;
            contentLayout.LayoutParam.ItemGap = Constant.G1;

            ElementName["Label"] = "1-1";
            var label = CreateTextBoxCC(ElementName["Label"],
                        "C_TextBoxSingleLine_01", "CC_Basic190", Constant.T28, HorizontalAlignment.Begin);
            label.TextWeight = "QuavilorOneUI_400";
            // The label's first unit-size component is the literal 17 here, not the inherited
            // LabelUnitHeight that the wide and multi-line fields use.
            label.UnitSize = new UnitSize(17, Constant.G6);
            label.LayoutParam.WidthResizePolicy = ResizePolicyTypes.Reserved;
            label.OverflowOption = 4;
            // Registers OPACITY_DIM as the label's disabled opacity. The multi-line field does not
            // make this call for its label.
            StateUtility.UpdateDisabledOpacityValue(label, Constant.OPACITY_DIM);

            ElementName["InputBoxRootLayout"] = "1-2";
            var inputBoxLayout = CreateLayout(ElementName["InputBoxRootLayout"], LayoutTypes.Frame);
            inputBoxLayout.LayoutParam.WidthResizePolicy = ResizePolicyTypes.MatchParent;
            // The width comes from MatchParent, so only the second UnitSize component (G9)
            // matters. This fixes the frame's height while it spans the column's width.
            inputBoxLayout.UnitSize = new UnitSize(0, Constant.G9);

            ElementName["UIPlate"] = "1-2-1";
            var uiPlate = CreateUIPlate(ElementName["UIPlate"], "RoundRect");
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
            // Passes true for the second argument, the same as the wide field; the multi-line
            // field passes false.
            var inputBox = CreateInputBoxR(ElementName["InputBox"], true);
            inputBox.ThemeTextColorPreset = "CP_Info2100";
            inputBox.State.ChangeStatePropertyValue(StateUtility.Basic, "TextWeight", "QuavilorOneUI_400");
            inputBox.State.ChangeStatePropertyValue(StateUtility.Focused, "TextWeight", "QuavilorOneUI_600");
            inputBox.LayoutParam.WidthResizePolicy = ResizePolicyTypes.MatchParent;
            inputBox.LayoutParam.HeightResizePolicy = ResizePolicyTypes.MatchParent;

            ElementName["AdditionalInfo"] = "1-3";
            var additionalInfo = CreateTextBoxCC(ElementName["AdditionalInfo"],
                        "C_TextBoxSingleLine_01", "CC_Basic190", Constant.T28, HorizontalAlignment.Begin);
            additionalInfo.TextWeight = "QuavilorOneUI_400";
            // The info line is sized from the inherited AdditionalInfoUnitHeight and G10. It is
            // dimmed in the same way as the label when the field is disabled.
            additionalInfo.UnitSize = new UnitSize(AdditionalInfoUnitHeight, Constant.G10);
            additionalInfo.OverflowOption = 4;
            StateUtility.UpdateDisabledOpacityValue(additionalInfo, Constant.OPACITY_DIM);
        }
    }
}
