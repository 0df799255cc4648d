/*
 * Builds a playback bar once, in the constructor. The root is a horizontal flex layout, and its
 * children are a state icon, a current-time text, a left arrow, a slider, a right arrow and a
 * total-time text. Each element is registered twice: in ElementName, which maps its Name to a key,
 * and in elements, which maps that key to the object. Of the children, only the slider starts
 * visible, so a caller must show the icons, arrows and time texts it needs. The tooltip is
 * attached to the slider and is keyed by its own name rather than a numbered key.
 */
using Tizen.NUI;
using Tizen.NUI.BaseComponents;
using RectSize = Tizen.NUI.RectSize;
using Tizen.TV.UIFW.UIConfig;
using Tooltip = Tizen.TV.UIFW.Tooltip;

namespace Tizen.TV.FLUX.Component
{
    /// @addtogroup CSAPI_TV_FLUX_COMPONENT_MODULE
    /// @{
    /// <summary>
    /// This is a triggering preset containing playback status icons, a current time text, a slider, a tooltip, and a total time text.
    /// </summary>
    public class CPlaybackSlider01 : PresetBase
    {
        /// <summary>
        /// Constructor
        /// @since_tizen 6.5
        /// </summary>
        public CPlaybackSlider01() : base()
        {
            // All child elements are created here, once per instance; nothing else in this class
            // adds or rebuilds them.
            Initialize();
        }
        private void Initialize()
        {
            Layout layout = new Layout(LayoutTypes.FlexH) { Name = "RootLayout", WidthResizePolicy = ResizePolicyType.FillToParent, HeightResizePolicy = ResizePolicyType.FillToParent };
            // The children sit 2 units apart in the row.
            layout.LayoutParam.ItemGap = 2;
            layout.LayoutParam.Rearrange = RearrangeRules.Off;
            layout.LayoutParam.Align = Aligns.CenterLeft;
            // With EnableRTL off, the row is not mirrored for right-to-left locales, so current
            // time stays on the left of the slider and total time on the right.
            layout.LayoutParam.EnableRTL = false;
            // The root is keyed "1" and each child under it gets a "1-n" key; both maps must be
            // filled for an element to be reachable by name and by key.
            this.ElementName[layout.Name] = "1";
            this.elements["1"] = layout;

            // The 5x5-unit state icon keeps Reserved sizing on both axes and stays hidden until a
            // caller shows it.
            var statecon = new ImageBox() { Name = "StateIcon", UnitSize = new UnitSize(5, 5) };
            StateUtility.UpdateDisabledOpacityValue(statecon, Constant.OPACITY_DIM);
            statecon.LayoutParam.WidthResizePolicy = ResizePolicyTypes.Reserved;
            statecon.LayoutParam.HeightResizePolicy = ResizePolicyTypes.Reserved;
            statecon.Hide();
            this.ElementName[statecon.Name] = "1-1";
            this.elements["1-1"] = statecon;

            // The current time is end-aligned in its 14-unit-wide box, so its text hugs the edge
            // next to the slider. The total time below uses Begin alignment, hugging its left edge
            // instead.
            var currentTime = new TextBox("C_TextBoxSingleLine_01") { Name = "CurrentTime", HorizontalAlign = Tizen.NUI.HorizontalAlignment.End, VerticalAlign = Tizen.NUI.VerticalAlignment.Center, UnitSizeWidth = 14, PointSize = Constant.T28, ThemeTextColorChip = "CC_Basic1100", TextWeight = "QuavilorOneUI_600" };
            StateUtility.UpdateDisabledOpacityValue(currentTime, Constant.OPACITY_DIM);
            currentTime.LayoutParam.WidthResizePolicy = ResizePolicyTypes.Reserved;
            currentTime.LayoutParam.HeightResizePolicy = ResizePolicyTypes.MatchParent;
            this.ElementName[currentTime.Name] = "1-2";
            this.elements["1-2"] = currentTime;
            currentTime.Hide();

            // Both arrows load the same frame-image folder and are pinned at 6x6 units with Fixed
            // sizing. The right arrow differs only by a 180-degree turn about the Z axis, so the
            // two point opposite ways.
            var indicatorLeft = new FrameImageBox() { Name = "IndicatorLeft", UnitSize = new UnitSize(6, 6), FolderPath = ResourceUtility.GetCommonResourcePath("i_icon_arrow_s") };
            StateUtility.UpdateDisabledOpacityValue(indicatorLeft, Constant.OPACITY_DIM);
            indicatorLeft.LayoutParam.WidthResizePolicy = ResizePolicyTypes.Fixed;
            indicatorLeft.LayoutParam.HeightResizePolicy = ResizePolicyTypes.Fixed;
            this.ElementName[indicatorLeft.Name] = "1-3";
            this.elements["1-3"] = indicatorLeft;
            indicatorLeft.Hide();

            // The slider is the only child with Shared width; every other child is Fixed or
            // Reserved. Its 24-unit UnitSizeWidth is the value set here.
            var slider = new Slider(Constant.HORIZONTAL) { Name = "Slider", UnitSizeWidth = 24 };
            slider.LayoutParam.WidthResizePolicy = ResizePolicyTypes.Shared;
            slider.LayoutParam.HeightResizePolicy = ResizePolicyTypes.MatchParent;
            this.ElementName[slider.Name] = "1-4";
            this.elements["1-4"] = slider;

            // ParentOrigin TopCenter, PivotPoint BottomCenter and PositionUsesPivotPoint together
            // put the tooltip's bottom centre on its parent's top centre. UnitPositionY of -2 then
            // lifts it 2 more units upward, with the arrow at its bottom centre pointing down at
            // the parent.
            var tooltip = new Tooltip("C_TooltipSingleLine_01", "")
            {
                Name = "Tooltip",
                ArrowPosition = Tooltip.ArrowImagePosition.BottomCenter,
                ParentOrigin = ParentOrigin.TopCenter,
                PivotPoint = PivotPoint.BottomCenter,
                PositionUsesPivotPoint = true,
                UnitPositionY = -2
            };
            // Unlike the numbered children, the tooltip uses "Tooltip" as both its ElementName
            // value and its elements key.
            this.ElementName[tooltip.Name] = tooltip.Name;
            this.elements[tooltip.Name] = tooltip;
            tooltip.Hide();
            // The tooltip is hidden before it is attached to the slider, so it does not appear
            // until something shows it.
            slider.Tooltip = tooltip;

            var indicatorRight = new FrameImageBox()
            {
                Name = "IndicatorRight",
                UnitSize = new UnitSize(6, 6),
                FolderPath = ResourceUtility.GetCommonResourcePath("i_icon_arrow_s"),
                Orientation = new Rotation(new Radian(new Degree(180)), Vector3.ZAxis)
            };
            StateUtility.UpdateDisabledOpacityValue(indicatorRight, Constant.OPACITY_DIM);
            indicatorRight.LayoutParam.WidthResizePolicy = ResizePolicyTypes.Fixed;
            indicatorRight.LayoutParam.HeightResizePolicy = ResizePolicyTypes.Fixed;
            this.ElementName[indicatorRight.Name] = "1-5";
            this.elements["1-5"] = indicatorRight;
            indicatorRight.Hide();

            var totalTime = new TextBox("C_TextBoxSingleLine_01") { Name = "TotalTime", HorizontalAlign = Tizen.NUI.HorizontalAlignment.Begin, VerticalAlign = Tizen.NUI.VerticalAlignment.Center, UnitSizeWidth = 14, PointSize = Constant.T28, ThemeTextColorChip = "CC_Basic1100", TextWeight = "QuavilorOneUI_600" };
            StateUtility.UpdateDisabledOpacityValue(totalTime, Constant.OPACITY_DIM);
            totalTime.LayoutParam.WidthResizePolicy = ResizePolicyTypes.Reserved;
            totalTime.LayoutParam.HeightResizePolicy = ResizePolicyTypes.MatchParent;
            this.ElementName[totalTime.Name] = "1-6";
            this.elements["1-6"] = totalTime;
            totalTime.Hide();
        }
    }
}
