/*
 * Builds a horizontal slider preset: a row holding a title, an arrow, the slider, a second arrow
 * and a second title, plus a tooltip attached to the slider. Every view is registered twice.
 * ElementName maps its Name to a dash-separated key, and elements maps that key to the view. The
 * keys run "1-1" to "1-5" in row order under the root key "1". All views are created inside the
 * constructor, so the full set exists as soon as the object is built.
 */
using Tizen.NUI;
using Tizen.NUI.BaseComponents;
using Tizen.TV.UIFW.UIConfig;
using Tizen.Applications;

namespace Tizen.TV.FLUX.Component
{
    /// @ingroup TV_UIGADGET
    /// @brief Class of CBasicSliderH01
    /// @since_tizen 7.0
    /// @}
    public class CBasicSliderH01 : PresetBase
    {
        /// <summary>
        /// Creates every element here, so both maps are populated right after construction.
        /// </summary>
        public CBasicSliderH01() : base()
        {
            Initialize();
        }

        private void Initialize()
        {
            // The root fills its parent in both directions and lays its children out side by side,
            // 2 units apart, centered vertically and packed from the left.
            Layout RootLayout = new Layout(LayoutTypes.FlexH)
            {
                Name = "RootLayout",
                WidthResizePolicy = ResizePolicyType.FillToParent,
                HeightResizePolicy = ResizePolicyType.FillToParent,
            };
            RootLayout.LayoutParam.ItemGap = 2;
            // Rearranging is switched off for this row. Right-to-left is disabled on the next
            // lines; the vertical preset sets Rearrange but has no RTL flag.
            RootLayout.LayoutParam.Rearrange = RearrangeRules.Off;
            RootLayout.LayoutParam.Align = Aligns.CenterLeft;
            RootLayout.LayoutParam.EnableRTL = false;
            // The same two-step registration is used for each element below: Name to key, then key
            // to view.
            ElementName[RootLayout.Name] = "1";
            elements["1"] = RootLayout;

            // The left title aligns its text to the End so it sits against the arrow beside it. It
            // is 14 units wide and shares style, size and weight with the right title.
            TextBox TitleLeft = new TextBox("C_TextBoxSingleLine_01")
            {
                Name = "TitleLeft",
                HorizontalAlign = HorizontalAlignment.End,
                VerticalAlign = VerticalAlignment.Center,
                UnitSizeWidth = 14,
                PointSize = Constant.T28,
                ThemeTextColorChip = "CC_Basic1100",
                TextWeight = "QuavilorOneUI_600",
            };
            // Reserved width and parent-matching height, unlike the slider's Shared width.
            TitleLeft.LayoutParam.WidthResizePolicy = ResizePolicyTypes.Reserved;
            TitleLeft.LayoutParam.HeightResizePolicy = ResizePolicyTypes.MatchParent;
            // Passes OPACITY_DIM to StateUtility for this view's disabled state. The two titles
            // and two arrows get this call; the root, slider and tooltip do not.
            StateUtility.UpdateDisabledOpacityValue(TitleLeft, Constant.OPACITY_DIM);
            ElementName[TitleLeft.Name] = "1-1";
            elements["1-1"] = TitleLeft;
            // Hidden only after registration, so it stays reachable through both maps while not
            // shown.
            TitleLeft.Hide();

            // A 6x6-unit arrow with a transparent background, using frames from the common
            // "i_icon_arrow_s" folder and drawn unrotated.
            FrameImageBox IndicatorLeft = new FrameImageBox()
            {
                Name = "IndicatorLeft",
                UnitSize = new UnitSize(6, 6),
                BackgroundColor = Tizen.NUI.Color.Transparent,
                FolderPath = ResourceUtility.GetCommonResourcePath("i_icon_arrow_s"),
            };
            // Starts on the last frame of the set rather than the first, as the right arrow does.
            IndicatorLeft.CurrentFrameIndex = IndicatorLeft.LastFrameIndex;
            IndicatorLeft.LayoutParam.WidthResizePolicy = ResizePolicyTypes.Fixed;
            IndicatorLeft.LayoutParam.HeightResizePolicy = ResizePolicyTypes.Fixed;
            StateUtility.UpdateDisabledOpacityValue(IndicatorLeft, Constant.OPACITY_DIM);
            ElementName[IndicatorLeft.Name] = "1-2";
            elements["1-2"] = IndicatorLeft;

            // The slider is 24 units wide in its initializer, while its width policy in the row is
            // Shared.
            Slider Slider = new Slider(Constant.HORIZONTAL)
            {
                Name = "Slider",
                UnitSizeWidth = 24,
            };
            Slider.LayoutParam.WidthResizePolicy = ResizePolicyTypes.Shared;
            Slider.LayoutParam.HeightResizePolicy = ResizePolicyTypes.MatchParent;
            ElementName[Slider.Name] = "1-3";
            elements["1-3"] = Slider;

            // The tooltip is created with empty text. Its bottom-center pivot is placed on its
            // parent's top-center, and UnitPositionY -2 lifts it 2 units, so it floats above with
            // its arrow at the bottom.
            Tooltip Tooltip = new Tooltip("C_TooltipSingleLine_01", "")
            {
                Name = "Tooltip",
                ArrowPosition = Tooltip.ArrowImagePosition.BottomCenter,
                ParentOrigin = ParentOrigin.TopCenter,
                PivotPoint = PivotPoint.BottomCenter,
                PositionUsesPivotPoint = true,
                UnitPositionY = -2,
            };
            // Keyed by its own Name "Tooltip" instead of a numbered slot key like the row members.
            ElementName[Tooltip.Name] = Tooltip.Name;
            elements[Tooltip.Name] = Tooltip;
            Tooltip.Hide();
            // Handed to the slider only after Hide, so it starts invisible.
            Slider.Tooltip = Tooltip;

            // The same arrow image as the left one, rotated 180 degrees about the Z axis so it
            // faces the opposite way.
            FrameImageBox IndicatorRight = new FrameImageBox()
            {
                Name = "IndicatorRight",
                UnitSize = new UnitSize(6, 6),
                BackgroundColor = Tizen.NUI.Color.Transparent,
                FolderPath = ResourceUtility.GetCommonResourcePath("i_icon_arrow_s"),
                Orientation = new Rotation(new Radian(new Degree(180)), Vector3.ZAxis),
            };
            IndicatorRight.CurrentFrameIndex = IndicatorRight.LastFrameIndex;
            IndicatorRight.LayoutParam.WidthResizePolicy = ResizePolicyTypes.Fixed;
            IndicatorRight.LayoutParam.HeightResizePolicy = ResizePolicyTypes.Fixed;
            StateUtility.UpdateDisabledOpacityValue(IndicatorRight, Constant.OPACITY_DIM);
            ElementName[IndicatorRight.Name] = "1-4";
            elements["1-4"] = IndicatorRight;

            // Mirrors the left title: its text aligns to Begin so it sits against the right arrow,
            // and it is keyed "1-5" as the last slot.
            TextBox TitleRight = new TextBox("C_TextBoxSingleLine_01")
            {
                Name = "TitleRight",
                HorizontalAlign = HorizontalAlignment.Begin,
                VerticalAlign = VerticalAlignment.Center,
                UnitSizeWidth = 14,
                PointSize = Constant.T28,
                ThemeTextColorChip = "CC_Basic1100",
                TextWeight = "QuavilorOneUI_600",
            };
            TitleRight.LayoutParam.WidthResizePolicy = ResizePolicyTypes.Reserved;
            TitleRight.LayoutParam.HeightResizePolicy = ResizePolicyTypes.MatchParent;
            StateUtility.UpdateDisabledOpacityValue(TitleRight, Constant.OPACITY_DIM);
            ElementName[TitleRight.Name] = "1-5";
            elements["1-5"] = TitleRight;
            TitleRight.Hide();
        }
    }
}
