/*
 * Builds the frame of the step indicator: a centred FlexH root "1" holding a left arrow, a left
 * text, a middle container "1-3", a right text and a right arrow. It then calls the
 * CreateComponentAreaChild hook to fill the container. The base hook does nothing, so this class
 * on its own leaves the middle empty. CStepIndicator01 and CStepIndicator02 override the hook to
 * add "1-3-1".
 */
using Tizen.NUI;
using Tizen.NUI.BaseComponents;
using RectSize = Tizen.NUI.RectSize;
using Tizen.TV.UIFW.UIConfig;

namespace Tizen.TV.FLUX.Component
{
    /// <summary>
    /// A preset of step indicator.
    /// </summary>
    public class StepIndicatorPresetBase : PresetBase
    {
        public StepIndicatorPresetBase() : base()
        {
            Initialize();
        }

        /// <summary>
        /// This is called from the base constructor, so an override runs before the subclass's
        /// constructor body. It can rely only on field initializers, not on anything that body
        /// sets.
        /// </summary>
        public virtual void CreateComponentAreaChild()
        {
            return;
        }

        private void Initialize()
        {
            ElementName["RootLayout"] = "1";
            var RootLayout = CreateLayout("1", LayoutTypes.FlexH);
            RootLayout.LayoutParam.ItemGap = 1;
            RootLayout.LayoutParam.Align = Aligns.Center;
            RootLayout.LayoutParam.Rearrange = RearrangeRules.Off;

            ElementName["ArrowL"] = "1-1";
            var ArrowL = this.CreateFrameImageBox("1-1");
            // Both arrows are 4x4 units, tinted CC_Basic150 and loaded from the same frame folder.
            ArrowL.UnitSize = new UnitSize(4, 4);
            ArrowL.ThemeOverlayColorChip = "CC_Basic150";
            ArrowL.FolderPath = Tizen.TV.UIFW.UIConfig.ResourceUtility.GetCommonResourcePath("i_icon_arrow_m");
            // Working only in firstframeindex
            ArrowL.Play();
            ArrowL.Stop(FrameImageBox.EndActions.StopFinal);

            ElementName["TextL"] = "1-2";
            // Both side texts are 38x5 units with a minimum width of 13 units. The left text is
            // begin-aligned and the right text end-aligned.
            var TextLeft = CreateTextBoxCC("1-2", "C_TextBoxSingleLine_01", "CC_Basic160", Constant.T24, Tizen.NUI.HorizontalAlignment.Begin);
            TextLeft.MinimumUnitSize = new UnitSize(13, 0);
            TextLeft.UnitSize = new UnitSize(38, 5);
            TextLeft.TextWeight = "QuavilorOneUI_400";

            var container = this.CreateLayout("1-3", LayoutTypes.FlexH);
            container.LayoutParam.HeightResizePolicy = ResizePolicyTypes.MatchParent;
            // The middle container is the only child with Shared width and a weight of 1, and it
            // matches the root's height.
            container.LayoutParam.WidthResizePolicy = ResizePolicyTypes.Shared;
            container.LayoutParam.Weight = 1;
            container.LayoutParam.ItemGap = 1;
            container.LayoutParam.Align = Aligns.Center;

            ElementName["ArrowR"] = "1-5";
            var ArrowR = this.CreateFrameImageBox("1-5");
            ArrowR.UnitSize = new UnitSize(4, 4);
            ArrowR.ThemeOverlayColorChip = "CC_Basic150";
            ArrowR.FolderPath = Tizen.TV.UIFW.UIConfig.ResourceUtility.GetCommonResourcePath("i_icon_arrow_m");
            // The right arrow is the same frames turned 180 degrees about Z, so it points opposite
            // to the left one.
            ArrowR.Orientation = new Rotation(new Radian(new Degree(180)), Vector3.ZAxis);
            // Working only in firstframeindex
            ArrowR.Play();
            ArrowR.Stop(FrameImageBox.EndActions.StopFinal);

            ElementName["TextR"] = "1-4";
            var TextRight = CreateTextBoxCC("1-4", "C_TextBoxSingleLine_01", "CC_Basic160", Constant.T24, Tizen.NUI.HorizontalAlignment.End);
            TextRight.MinimumUnitSize = new UnitSize(13, 0);
            TextRight.UnitSize = new UnitSize(38, 5);
            TextRight.TextWeight = "QuavilorOneUI_400";

            // This runs after container "1-3" exists, which is the container the overrides'
            // "1-3-1" child belongs under.
            CreateComponentAreaChild();
        }
    }
}
