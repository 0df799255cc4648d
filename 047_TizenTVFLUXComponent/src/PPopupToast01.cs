/*
 * Single-line toast. A wrap-sized frame root "1" holds a shadowed background plate "1-1" and a
 * padded column "1-2" with one message "1-2-1", so the toast sizes itself to the text within fixed
 * bounds. The sizes line up through the padding: message height 6 plus 2 + 2 gives the root's 10.
 * The message width bounds of 33 and 104 plus 3 + 3 give the root's 39 and 110.
 */
using Tizen.NUI;
using Tizen.TV.UIFW;
using Tizen.NUI.BaseComponents;

namespace Tizen.TV.FLUX.Component
{
    /// <summary>
    /// PPopupToast01
    /// </summary>
    public class PPopupToast01 : PresetBase
    {
        /// <summary>
        /// Constructor
        /// </summary>
        public PPopupToast01()
        {
            this.Initialize();
        } // end PPopupToast01()

        private void Initialize()
        {
            // Logs every construction under the "TV.FLUX.Component" tag.
            Log.Info("TV.FLUX.Component", "PPopupToast01 ");
            //Root
            ElementName["RootLayout"] = "1";
            Layout rootLayout = CreateLayout("1", LayoutTypes.Frame);
            rootLayout.LayoutParam.Align = Aligns.Center;
            rootLayout.LayoutParam.WidthResizePolicy = ResizePolicyTypes.Wrap;
            rootLayout.LayoutParam.HeightResizePolicy = ResizePolicyTypes.Wrap;
            rootLayout.UnitSize = new UnitSize(39, 10);
            rootLayout.MaximumUnitSize = new UnitSize(110, 0);
            rootLayout.MinimumUnitSize = new UnitSize(39, 0);

            //Background
            ElementName["Background"] = "1-1";
            UIPlate background = CreateUIPlate("1-1", "Rect");
            background.LayoutParam.WidthResizePolicy = ResizePolicyTypes.Reserved;
            background.LayoutParam.HeightResizePolicy = ResizePolicyTypes.Reserved;
            background.ThemeBackgroundPlaneColorChip = Constant.CC_BG6100;
            // Both shadow layers are turned on for every state, not only the default one.
            background.UpdateStateProperty(StateUtility.StateAll, "Shadow1Visible", true);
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
            flexV.LayoutParam.WidthResizePolicy = ResizePolicyTypes.Wrap;
            // The column wraps its content in both directions, so the message size alone decides
            // the toast size inside the root bounds.
            flexV.LayoutParam.HeightResizePolicy = ResizePolicyTypes.Wrap;

            //Message
            ElementName["Message"] = "1-2-1";
            TextBox msg = CreateTextBoxCC("1-2-1", Constant.C_TextBoxSingleLine_01, Constant.CC_Basic1100, Constant.T28, HorizontalAlignment.Center);
            if (msg)
            {
                msg.TextWeight = "QuavilorOneUI_500";
                msg.OverflowOption = 3;
                msg.UnitSizeHeight = 6;
                msg.LayoutParam.WidthResizePolicy = ResizePolicyTypes.Reserved;
                msg.LayoutParam.HeightResizePolicy = ResizePolicyTypes.MatchParent;
                msg.IsTextEnlarge = false;
                // The message width may shrink to 33 or grow to 104 as the text changes, which
                // keeps the toast inside the root's 39-to-110 width.
                msg.MaximumUnitSize = new UnitSize(104, 0);
                msg.MinimumUnitSize = new UnitSize(33, 0);
            }
        } // end Initialize()
    } // end class PPopupToast01
} // end namespace
