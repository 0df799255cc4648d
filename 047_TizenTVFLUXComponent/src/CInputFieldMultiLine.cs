/*
 * Builds a multi-line input field as a horizontal row with three parts: a label, a framed input
 * area, and a vertical scroll bar. Each element is created through a base-class helper under a
 * hyphenated id, and ids share a prefix with the group they are built under: the plate 1-2-1 and
 * the content layout 1-2-2 both belong to frame 1-2. Most elements are also recorded in
 * ElementName under a readable key so other code can find them. The inner content layout 1-2-2
 * gets no key.
 */
using Tizen.NUI;
using Tizen.NUI.BaseComponents;

namespace Tizen.TV.FLUX.Component
{
    /// <summary>
    /// This is the class to create the input field which has multiple lines.
    /// <para>
    /// This can contain text with word wrap
    /// </para>
    /// </summary>
    /// <since_tizen> 6 </since_tizen>
    public class CInputFieldMultiLine : CInputFieldBase
    {
        /// <summary>
        /// Constructor
        /// </summary>
        /// <since_tizen> 6 </since_tizen>
        public CInputFieldMultiLine()
        {
            ElementName["RootLayout"] = "1";
            Layout contentLayout = CreateLayout(ElementName["RootLayout"], LayoutTypes.FlexH);
            // Unlike the wide field, which uses CenterLeft, the children here are aligned
            // top-left, so the label sits at the top of the row and not in its vertical middle.
            contentLayout.LayoutParam.Rearrange = RearrangeRules.Off;
            contentLayout.LayoutParam.Align = Aligns.TopLeft;
            contentLayout.LayoutParam.ItemGap = Constant.G3;

            ElementName["Label"] = "1-1";
            var label = CreateTextBoxCC(ElementName["Label"],
                        "C_TextBoxSingleLine_01", "CC_Basic190", Constant.T28, HorizontalAlignment.End);
            label.TextWeight = "QuavilorOneUI_400";
            // The label's width policy is Reserved, while the input frame below uses Shared. The
            // label's unit size comes from the inherited LabelUnitHeight value and G10.
            label.LayoutParam.WidthResizePolicy = ResizePolicyTypes.Reserved;
            label.UnitSize = new UnitSize(LabelUnitHeight, Constant.G10);
            label.OverflowOption = 4;

            ElementName["InputBoxRootLayout"] = "1-2";
            var inputBoxLayout = CreateLayout(ElementName["InputBoxRootLayout"], LayoutTypes.Frame);
            inputBoxLayout.LayoutParam.WidthResizePolicy = ResizePolicyTypes.Shared;
            inputBoxLayout.LayoutParam.HeightResizePolicy = ResizePolicyTypes.MatchParent;

            ElementName["UIPlate"] = "1-2-1";
            var uiPlate = CreateUIPlate(ElementName["UIPlate"], "RoundRect");
            uiPlate.ThemeBackgroundPlaneColorPreset = "CP_PlaneInputfield";
            uiPlate.EnableInnerShadow = true;

            var inputBoxContentLayout = CreateLayout("1-2-2", LayoutTypes.FlexH);
            inputBoxContentLayout.LayoutParam.Rearrange = RearrangeRules.Off;
            inputBoxContentLayout.LayoutParam.Align = Aligns.Center;
            // Builds a new Padding from the component's own Padding, mapping Start to Left and End
            // to Right, so the inset around the input box follows the field's padding.
            var contentPadding = new Padding(){
                Left = Padding.Start, Right = Padding.End,
                Top = Padding.Top, Bottom = Padding.Bottom
            };
            inputBoxContentLayout.LayoutParam.Padding = contentPadding;

            ElementName["InputBox"] = "1-2-2-1";
            // Passes false for the second argument, where the single-line stack and wide fields
            // pass true.
            var inputBox = CreateInputBoxR(ElementName["InputBox"], false);
            inputBox.ThemeTextColorPreset = "CP_Info2100";
            // The Basic and Focused states use different text weights, so focusing the box
            // switches its text from the _400 weight preset to the heavier _600 one.
            inputBox.State.ChangeStatePropertyValue(StateUtility.Basic, "TextWeight", "QuavilorOneUI_400");
            inputBox.State.ChangeStatePropertyValue(StateUtility.Focused, "TextWeight", "QuavilorOneUI_600");
            inputBox.LayoutParam.WidthResizePolicy = ResizePolicyTypes.MatchParent;
            inputBox.LayoutParam.HeightResizePolicy = ResizePolicyTypes.MatchParent;

            ElementName["ScrollBar"] = "1-3";
            // The scroll bar is the root's third child (1-3). Its policies are Reserved width and
            // MatchParent height, so it spans the row's full height at G1 units wide.
            var scrollBar = CreateScrollBarInternal(ElementName["ScrollBar"], "C_ScrollBarV_01");
            scrollBar.LayoutParam.WidthResizePolicy = ResizePolicyTypes.Reserved;
            scrollBar.LayoutParam.HeightResizePolicy = ResizePolicyTypes.MatchParent;
            scrollBar.UnitSize = new UnitSize(Constant.G1, 0);
            // Starts the scroll bar with a 0 to 100 range and a current value of 50, the midpoint.
            scrollBar.MaxValue = 100;
            scrollBar.MinValue = 0;
            scrollBar.CurrentValue = 50;
        }
    }
}
