/*
 * Builds a circular progress preset through the base-class helpers: a Frame root layout, a
 * frame-image box whose frames come from a common resource folder, and a centered current-value
 * text box. The name-to-id entry is written before each Create call, and each helper is given the
 * id. Both the circle and the text box get the OPACITY_DIM level for the disabled state.
 */
using Tizen.NUI.BaseComponents;
using Tizen.TV.UIFW.UIConfig;
using static Tizen.TV.FLUX.Component.Constant;
using ColorChips = Tizen.TV.UIFW.UIConfig.ResourceUtility.ColorChips;

namespace Tizen.TV.FLUX.Component
{
    /// <summary>
    /// The CProgressCircle01 is derived from the Tizen.TV.FLUX.PresetBase
    /// That provides functionality to define component's position information.
    /// </summary>
    /// <since_tizen> 6 </since_tizen>
    public class CProgressCircle01 : PresetBase
    {
        /// <summary>
        /// Constructor of CProgressCircle01.
        /// </summary>
        /// <since_tizen> 6 </since_tizen>
        public CProgressCircle01()
        {
            Initialize();
        }

        private void Initialize()
        {
            this.ElementName[ElementName.RootLayout] = "1";
            // Frame layout type is used for the root, with the circle and the value text as its
            // children "1-1" and "1-2".
            CreateLayout("1", LayoutTypes.Frame);


            this.ElementName[Components.ProgressCircle] = "1-1";
            FrameImageBox progresscircle1_1 = CreateFrameImageBox("1-1");
            // The frame sequence is read from the common resource folder named by this key.
            progresscircle1_1.FolderPath = ResourceUtility.GetCommonResourcePath("i_img_progresscircle_01_m");
            StateUtility.UpdateDisabledOpacityValue(progresscircle1_1, OPACITY_DIM);

            this.ElementName[Components.CurrentValue] = "1-2";
            // Centered text with chip Basic11 and size T28; the weight is set on the returned box
            // after creation.
            TextBox textbox1_2 = CreateTextBoxCC("1-2", Components.TextBoxSingleLine_01, ColorChips.Basic11, Constant.T28, HorizontalAlignment.Center);
            textbox1_2.TextWeight = Fonts.QuavilorOneUI600;
            StateUtility.UpdateDisabledOpacityValue(textbox1_2, OPACITY_DIM);
        }
    }
}
