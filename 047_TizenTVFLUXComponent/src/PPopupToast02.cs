/*
 * Multi-line toast, built like PPopupToast01 but with a multi-line, begin-aligned message and a
 * column that matches the root's width. Heights follow from the 2-unit top and bottom padding: a
 * message of 10 to 56 units gives a root of 14 to 60. Widths follow from the 3 + 3 side padding:
 * 33 to 104 gives 39 to 110.
 */
using Tizen.NUI;
using Tizen.TV.UIFW;
using Tizen.NUI.BaseComponents;

namespace Tizen.TV.FLUX.Component
{
    /// <summary>
    /// PPopupToast02
    /// </summary>
    public class PPopupToast02 : PresetBase
    {
        /// <summary>
        /// Constructor
        /// </summary>
        public PPopupToast02()
        {
            this.Initialize();
        } // end PPopupToast02()

        private void Initialize()
        {
            //Root
            ElementName["RootLayout"] = "1";
            Layout rootLayout = CreateLayout("1", LayoutTypes.Frame);
            rootLayout.LayoutParam.Align = Aligns.Center;
            rootLayout.LayoutParam.WidthResizePolicy = ResizePolicyTypes.Reserved;
            rootLayout.LayoutParam.HeightResizePolicy = ResizePolicyTypes.Wrap;
            rootLayout.UnitSize = new UnitSize(39, 14);
            rootLayout.MaximumUnitSize = new UnitSize(110, 60);
            rootLayout.MinimumUnitSize = new UnitSize(39, 14);

            //Background
            ElementName["Background"] = "1-1";
            UIPlate background = CreateUIPlate("1-1", "Rect");
            background.LayoutParam.WidthResizePolicy = ResizePolicyTypes.Reserved;
            background.LayoutParam.HeightResizePolicy = ResizePolicyTypes.Reserved;
            background.ThemeBackgroundPlaneColorChip = Constant.CC_BG6100;
            background.UpdateStateProperty(StateUtility.StateAll, "Shadow1Visible", true);
            // As in PPopupToast01, both shadow layers are on for every state.
            background.UpdateStateProperty(StateUtility.StateAll, "Shadow2Visible", true);

            ElementName["FlexV"] = "1-2";
            Layout flexV = CreateLayout("1-2", LayoutTypes.FlexV);
            Padding flexVPadding = new Padding()
            {
                Left = 3,
                Right = 3,
                Top = 2,
                Bottom = 2
            };
            flexV.LayoutParam.Padding = flexVPadding;
            flexV.LayoutParam.Align = Aligns.Center;
            // Unlike PPopupToast01, the column matches the root's width instead of wrapping, so
            // the message width follows the root.
            flexV.LayoutParam.WidthResizePolicy = ResizePolicyTypes.MatchParent;
            flexV.LayoutParam.HeightResizePolicy = ResizePolicyTypes.Wrap;

            //Message
            ElementName["Message"] = "1-2-1";
            TextBox msg = CreateTextBoxCC("1-2-1", Constant.C_TextBoxMultiLine_01, Constant.CC_Basic1100, Constant.T28, HorizontalAlignment.Begin);
            if (msg)
            {
                msg.TextWeight = "QuavilorOneUI_500";
                msg.LayoutParam.WidthResizePolicy = ResizePolicyTypes.MatchParent;
                msg.LayoutParam.HeightResizePolicy = ResizePolicyTypes.Reserved;
                msg.UnitSizeHeight = 10;
                msg.OverflowOption = 3;
                msg.IsTextEnlarge = false;
                msg.MaximumUnitSize = new UnitSize(104, 56);
                // The message height starts at its 10-unit minimum and can grow to 56; its width
                // stays between 33 and 104.
                msg.MinimumUnitSize = new UnitSize(33, 10);
            }
        } // end Initialize()
    } // end class PPopupToast02
} // end namespace
