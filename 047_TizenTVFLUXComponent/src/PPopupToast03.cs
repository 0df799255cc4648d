/*
 * Builds a toast popup preset through the base helpers: a Frame root that wraps its content within
 * limits of 39 by 10 and 110 by 60 units, a rectangle plate with both shadows turned on as the
 * background, and a padded FlexV layout holding one multi-line message box. Each element is
 * created under a dashed id and then attached with AddToElementTree under a role name: RootLayout,
 * Background, FlexV or Message.
 */
using System.Linq;

using Tizen.NUI;
using Tizen.NUI.BaseComponents;
using Tizen.TV.UIFW;
using Tizen.TV.UIFW.UIConfig;
using ColorChips = Tizen.TV.UIFW.UIConfig.ResourceUtility.ColorChips;
using ResourcePath = Tizen.TV.UIFW.UIConfig.ResourceUtility.ResourcePaths;
using DrawablePath = Tizen.TV.UIFW.UIConfig.ResourceUtility.DrawablePaths;

namespace Tizen.TV.FLUX.Component
{
    /// <summary>
    /// The PPopupToast03 is derived from the PresetBase and
    /// it provides to a function that contains components position information.
    /// </summary>
    /// <since_tizen> 6 </since_tizen>
    public class PPopupToast03 : PresetBase
    {
        /// <summary>
        /// Constructor of PPopupToast03.
        /// </summary>
        /// <since_tizen> 6 </since_tizen>
        public PPopupToast03()
        {
            Initialize();
        }

        private void Initialize()
        {
            Layout layout1= CreateLayout("1", LayoutTypes.Frame);
            layout1.LayoutParam.Align = Aligns.Center;
            layout1.LayoutParam.WidthResizePolicy = ResizePolicyTypes.Wrap;
            layout1.LayoutParam.HeightResizePolicy = ResizePolicyTypes.Wrap;
            // Wrap sizing is bounded by these limits, so the toast's size follows its message only
            // between 39 by 10 and 110 by 60 units.
            layout1.MaximumUnitSize = new UnitSize(110, 60);
            layout1.MinimumUnitSize = new UnitSize(39, 10);

            AddToElementTree("1", layout1, ElementName.RootLayout);

            UIPlate plate1_1 = CreateUIPlate("1-1", ResourcePath.Rect);
            plate1_1.ThemeBackgroundPlaneColorChip = ColorChips.BG;
            // StateUtility.StateAll applies each shadow setting to every state in one call instead
            // of per state.
            plate1_1.UpdateStateProperty(StateUtility.StateAll, UIPlate.Property.Shadow1Visible, true);
            plate1_1.UpdateStateProperty(StateUtility.StateAll, UIPlate.Property.Shadow2Visible, true);
            AddToElementTree("1-1", plate1_1, ElementName.Background);

            Layout layout1_2 = CreateLayout("1-2", LayoutTypes.FlexV);
            // Padding is 3 units left and right and 2 top and bottom around the message box.
            layout1_2.LayoutParam.Padding = new Padding()
            {
                Left = 3,
                Right = 3,
                Top = 2,
                Bottom = 2
            };
            layout1_2.LayoutParam.Align = Aligns.Center;
            layout1_2.LayoutParam.WidthResizePolicy = ResizePolicyTypes.Wrap;
            layout1_2.LayoutParam.HeightResizePolicy = ResizePolicyTypes.Wrap;

            AddToElementTree("1-2", layout1_2, ElementName.FlexV);

            TextBox textbox1_2_1 = CreateTextBoxCC("1-2-1", Components.TextBoxMultiLine_01, ColorChips.Basic11, Constant.T28, HorizontalAlignment.Left);
            // The box is tested as a boolean before it is configured; AddToElementTree below runs
            // whether or not that test passed.
            if (textbox1_2_1)
            {
                textbox1_2_1.TextWeight = Fonts.QuavilorOneUI500;
                // Text beyond the box's bounds is cut with an ellipsis at its end.
                textbox1_2_1.OverflowOption = TextBox.OverflowType.ELLIPSIS_END;
                textbox1_2_1.LayoutParam.WidthResizePolicy = ResizePolicyTypes.Reserved;
                textbox1_2_1.LayoutParam.HeightResizePolicy = ResizePolicyTypes.Reserved;
                textbox1_2_1.IsTextEnlarge = false;
                textbox1_2_1.AutoHorizontalAlignmentEnabled = true;
            }
            AddToElementTree("1-2-1", textbox1_2_1, ElementName.Message);
        }
    }
}
