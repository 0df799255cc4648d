/*
 * Builds a two-row PIN entry preset. A centered vertical root "1" holds rows "1-1" and "1-2", and
 * each row stacks a hidden single-line message above a horizontal row for PIN boxes. The
 * constructor creates only the empty rows and records their logical keys in ElementName.
 * CreatePinBox is then called once per box with a row name such as "1-1-2" to fill that row. Each
 * element name is its parent's name with "-n" appended, so a name spells its path in the preset
 * tree, and the logical keys map onto these paths.
 */
using System.ComponentModel;
using Tizen.NUI;
using Tizen.NUI.BaseComponents;
using Tizen.TV.UIFW;
using Tizen.TV.UIFW.UIConfig;

namespace Tizen.TV.FLUX.Component
{
    /// <summary>
    /// Channel 2Line Preset
    /// </summary>
    public class CPin2Line : PresetBase
    {
        /// <summary>
        /// Constructor
        /// </summary>
        public CPin2Line()
        {
            //Pin 2Line Root 프리셋 기본 레이아웃
            ElementName["RootLayout"] = "1";
            // The root stacks the two rows with no gap between them; spacing inside each row comes
            // from that row's own padding and item gap.
            Layout rootLayout = CreateLayout("1", LayoutTypes.FlexV);
            rootLayout.LayoutParam.Align = Aligns.Center;
            rootLayout.LayoutParam.ItemGap = 0;

            //Pin 2Line 구성 1줄 레이아웃
            Layout layout1 = CreateLayout("1-1", LayoutTypes.FlexV);
            layout1.LayoutParam.Align = Aligns.Center;
            layout1.LayoutParam.WidthResizePolicy = ResizePolicyTypes.MatchParent;
            layout1.LayoutParam.HeightResizePolicy = ResizePolicyTypes.Wrap;
            layout1.LayoutParam.Padding.Top = 2;
            layout1.LayoutParam.Padding.Bottom = 2;
            layout1.LayoutParam.ItemGap = 1;
            layout1.LayoutParam.Align = Aligns.Center;

            //Enter Message
            ElementName["EnterMessage"] = "1-1-1";
            TextBox textEnter = CreateTextBoxCC("1-1-1", Constant.C_TextBoxSingleLine_01, Constant.CC_Basic1100, Constant.T28, HorizontalAlignment.Center);
            textEnter.UnitSize = new UnitSize(49, 6);
            textEnter.LayoutParam.WidthResizePolicy = ResizePolicyTypes.MatchParent;
            textEnter.LayoutParam.HeightResizePolicy = ResizePolicyTypes.Reserved;
            textEnter.TextWeight = "QuavilorOneUI_500";
            textEnter.OverflowOption = 3;
            // The message starts hidden and nothing in this class shows it, so the code that sets
            // its text decides when it becomes visible.
            textEnter.Hide();

            //PIN 입력
            ElementName["EnterPin"] = "1-1-2";
            Layout EnterPin = CreateLayout("1-1-2", LayoutTypes.Linear);
            EnterPin.LayoutParam.Align = Aligns.Center;
            EnterPin.LayoutParam.WidthResizePolicy = ResizePolicyTypes.MatchParent;
            EnterPin.UnitSizeHeight = 7;
            // RTL is switched off here so the order of the boxes added by CreatePinBox does not
            // depend on the layout direction.
            EnterPin.LayoutParam.EnableRTL = false;

            //Pin 2Line 구성 2줄 레이아웃
            Layout layout2 = CreateLayout("1-2", LayoutTypes.FlexV);
            layout2.LayoutParam.Align = Aligns.Center;
            layout2.LayoutParam.WidthResizePolicy = ResizePolicyTypes.MatchParent;
            layout2.LayoutParam.HeightResizePolicy = ResizePolicyTypes.Wrap;
            layout2.LayoutParam.Padding.Top = 2;
            layout2.LayoutParam.Padding.Bottom = 2;
            layout2.LayoutParam.ItemGap = 1;
            layout2.LayoutParam.Align = Aligns.Center;

            //Confirm Message
            ElementName["ConfirmMessage"] = "1-2-1";
            TextBox textConfirm = CreateTextBoxCC("1-2-1", Constant.C_TextBoxSingleLine_01, Constant.CC_Basic1100, Constant.T28, HorizontalAlignment.Center);
            textConfirm.UnitSize = new UnitSize(49, 6);
            textConfirm.LayoutParam.WidthResizePolicy = ResizePolicyTypes.MatchParent;
            textConfirm.LayoutParam.HeightResizePolicy = ResizePolicyTypes.Reserved;
            textConfirm.TextWeight = "QuavilorOneUI_500";
            textConfirm.OverflowOption = 3;
            textConfirm.Hide();

            //PIN 입력
            ElementName["ConfirmPin"] = "1-2-2";
            // The second PIN row is built like "1-1-2" and registered as "ConfirmPin"; callers
            // pass "1-2-2" to CreatePinBox to fill it.
            Layout secondPin = CreateLayout("1-2-2", LayoutTypes.Linear);
            secondPin.LayoutParam.Align = Aligns.Center;
            secondPin.LayoutParam.WidthResizePolicy = ResizePolicyTypes.MatchParent;
            secondPin.UnitSizeHeight = 7;
            secondPin.LayoutParam.EnableRTL = false;
        } //end CPin2Line()

        /// <summary>
        /// PinBox 생성 
        /// </summary>
        public void CreatePinBox(string parentName, uint treeIndex, uint arrayIndex)
        {
            // The element name is the parent path plus treeIndex, while the lookup key uses
            // arrayIndex, so the two numbers are independent. CreatePinBox("1-1-2", 3, 2) makes
            // "1-1-2-3" under "PinBox2", its plate "1-1-2-3-1" under "PinBox2UIPlate" and its
            // image "1-1-2-3-2-1" under "PinBox2Image". Calling again with the same arrayIndex
            // replaces all three mappings.
            string strboxRootName = parentName + "-" + treeIndex.ToString();
            string strImageName = "PinBox" + arrayIndex.ToString();
            ElementName[strImageName] = strboxRootName;
            Layout layoutinputbox1 = CreateLayout(strboxRootName, LayoutTypes.Frame);

            // Equal unit, minimum and maximum sizes pin each box to 7 by 7, which matches the row
            // height of 7 set in the constructor.
            layoutinputbox1.UnitSize = new UnitSize(7, 7);
            layoutinputbox1.MinimumUnitSize = new UnitSize(7, 7);
            layoutinputbox1.MaximumUnitSize = new UnitSize(7, 7);

            string pinboxUIPlateName = strboxRootName + "-1";
            ElementName[strImageName + "UIPlate"] = pinboxUIPlateName;
            // Child "-1" of the frame is the rounded input-field plate with an inner shadow; child
            // "-2" is a horizontal layout that centers the mask image.
            UIPlate pinboxUIPlate = CreateUIPlate(pinboxUIPlateName, "RoundRect");
            pinboxUIPlate.ThemeBackgroundPlaneColorPreset = "CP_PlaneInputfield";
            pinboxUIPlate.EnableInnerShadow = true;

            string boxCenterRootName = strboxRootName + "-2";
            Layout layoutCenter = CreateLayout(boxCenterRootName, LayoutTypes.FlexH);
            layoutCenter.LayoutParam.Align = Aligns.Center;

            string imageName = boxCenterRootName + "-1";
            ElementName[strImageName + "Image"] = imageName;
            FrameImageBox framecontent = CreateFrameImageBox(imageName);
            framecontent.FolderPath = ResourceUtility.GetCommonResourcePath("i_img_asterisk");
            framecontent.UnitSize = new UnitSize(2, 2);
            framecontent.ClearBackground();
            // The asterisk image loses its background and starts hidden; nothing here shows it, so
            // the caller decides when to reveal it.
            framecontent.Hide();
        } //end CreatePinBox()
    } //end class CPin2Line
} //end namespace
