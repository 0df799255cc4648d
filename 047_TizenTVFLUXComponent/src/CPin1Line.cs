/*
 * Builds a one-line PIN entry. The constructor creates a vertical root holding a hidden message
 * line (1-1) and an empty horizontal row (1-2). CreatePinBox is then called once for each digit;
 * each call adds a fixed square box under 1-2 that contains a hidden asterisk image. The
 * constructor must run before CreatePinBox, because every box id is built under the 1-2 prefix of
 * that row.
 */
using Tizen.NUI;
using Tizen.NUI.BaseComponents;
using Tizen.Uix.Tts;

namespace Tizen.TV.FLUX.Component
{
    /// <summary>
    /// This is the class to create the pin input element, which has one line.
    /// </summary>
    /// <since_tizen> 6 </since_tizen>
    public class CPin1Line : PresetBase
    {
        /// <since_tizen> 6 </since_tizen>
        public CPin1Line()
        {
            ElementName["RootLayout"] = "1";
            Layout rootLayout = CreateLayout(ElementName["RootLayout"], LayoutTypes.FlexV);
            rootLayout.LayoutParam.Padding.Top = Constant.G2;
            rootLayout.LayoutParam.Padding.Bottom = Constant.G2;
            rootLayout.LayoutParam.ItemGap = Constant.G1;
            rootLayout.LayoutParam.Align = Aligns.Center;
            // With the Wrap height policy, the root grows to fit the message and the pin row
            // instead of filling its parent.
            rootLayout.LayoutParam.HeightResizePolicy = ResizePolicyTypes.Wrap;

            ElementName["Message"] = "1-1";
            var messageArea = CreateTextBoxCC(ElementName["Message"],
                        "C_TextBoxSingleLine_01", "CC_Basic1100", Constant.T28,
                        HorizontalAlignment.Center);
            messageArea.UnitSize = new UnitSize(Constant.G49, Constant.G6);
            messageArea.LayoutParam.WidthResizePolicy = ResizePolicyTypes.MatchParent;
            messageArea.LayoutParam.HeightResizePolicy = ResizePolicyTypes.Reserved;
            messageArea.TextWeight = "QuavilorOneUI_500";
            messageArea.OverflowOption = 3;
            // The message starts hidden, so at first only the pin row shows.
            messageArea.Hide();

            Layout pinBoxLayer = CreateLayout("1-2", LayoutTypes.Linear);
            pinBoxLayer.LayoutParam.Align = Aligns.Center;
            pinBoxLayer.LayoutParam.WidthResizePolicy = ResizePolicyTypes.MatchParent;
            pinBoxLayer.UnitSizeHeight = Constant.G7;
            // RTL mirroring is turned off for the pin row, so the boxes keep their index order
            // from left to right in every locale.
            pinBoxLayer.LayoutParam.EnableRTL = false;
        }
        /// <summary>
        /// It creates each pin input space.
        /// </summary>
        /// <param name="index"> The index of pin </param>
        /// <since_tizen> 6 </since_tizen>
        public void CreatePinBox(int index)
        {
            // For example, index 3 registers PinBox3 as 1-2-3, PinBox3UIPlate as 1-2-3-1, an
            // unkeyed inner layout as 1-2-3-2, and PinBox3Image as 1-2-3-2-1. Calling it again
            // with the same index replaces those ElementName entries.
            string parentName = $"1-2-{index}";
            string pinBoxName = $"PinBox{index}";
            ElementName[pinBoxName] = parentName;
            Layout pinBoxWrap = CreateLayout(parentName, LayoutTypes.Frame);
            // The size, minimum and maximum are all G7 by G7, which locks each box to a G7 square.
            // That matches the row's G7 height.
            pinBoxWrap.UnitSize = new UnitSize(Constant.G7, Constant.G7);
            pinBoxWrap.MinimumUnitSize = new UnitSize(Constant.G7, Constant.G7);
            pinBoxWrap.MaximumUnitSize = new UnitSize(Constant.G7, Constant.G7);

            string uiPlateName = $"{parentName}-1";
            ElementName[$"{pinBoxName}UIPlate"] = uiPlateName;
            var uiPlate = CreateUIPlate(uiPlateName, "RoundRect");
            uiPlate.ThemeBackgroundPlaneColorPreset = "CP_PlaneInputfield";
            uiPlate.EnableInnerShadow = true;

            string innerLayoutName = $"{parentName}-2";
            Layout innerLayout = CreateLayout(innerLayoutName, LayoutTypes.FlexH);
            innerLayout.LayoutParam.Align = Aligns.Center;

            string pinBoxImageName = $"{innerLayoutName}-1";
            ElementName[$"{pinBoxName}Image"] = pinBoxImageName;
            // Writes the image key to the log at the Fatal level, under the component's log tag.
            Tizen.Log.Fatal("TV.FLUX.Component", $"created image, Name = {pinBoxName}Image");
            var pinBoxImage = CreateFrameImageBox(pinBoxImageName);
            pinBoxImage.FolderPath = Tizen.TV.UIFW.UIConfig.ResourceUtility.GetCommonResourcePath("i_img_asterisk");
            pinBoxImage.UnitSize = new UnitSize(Constant.G2, Constant.G2);
            // The asterisk starts hidden with no background, so each box first appears empty.
            pinBoxImage.ClearBackground();
            pinBoxImage.Hide();
        }
    }
}
