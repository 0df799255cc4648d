/*
 * Builds a vertical slider preset: a column of a top title, an up arrow, the slider, a down arrow
 * and a bottom title, with a tooltip placed to the slider's right. Views are registered in the
 * same Name-to-key and key-to-view maps, with keys "1-1" to "1-5" running top to bottom under the
 * root "1". Compared with the horizontal preset, the flex direction, arrow angles, title sizing
 * and tooltip side change, while the five-slot key order stays the same.
 */
using Tizen.NUI;
using Tizen.NUI.BaseComponents;
using Tizen.TV.UIFW.UIConfig;
using Tizen.Applications;

namespace Tizen.TV.FLUX.Component
{
    /// @ingroup TV_UIGADGET
    /// @brief Class of CBasicSliderV01
    /// @since_tizen 7.0
    /// @}
    public class CBasicSliderV01 : PresetBase
    {
        public CBasicSliderV01() : base()
        {
            Initialize();
        }

        private void Initialize()
        {
            // The root fills its parent and stacks its children vertically, 2 units apart, aligned
            // to the top center.
            Layout RootLayout = new Layout(LayoutTypes.FlexV)
            {
                Name = "RootLayout",
                WidthResizePolicy = ResizePolicyType.FillToParent,
                HeightResizePolicy = ResizePolicyType.FillToParent,
            };
            RootLayout.LayoutParam.ItemGap = 2;
            RootLayout.LayoutParam.Rearrange = RearrangeRules.Off;
            RootLayout.LayoutParam.Align = Aligns.TopCenter;
            ElementName[RootLayout.Name] = "1";
            elements["1"] = RootLayout;

            // Centered text in a 14x5-unit box. Here only the height policy is set, to Reserved,
            // and no width policy is given, unlike the horizontal titles.
            TextBox TitleTop = new TextBox("C_TextBoxSingleLine_01")
            {
                Name = "TitleTop",
                HorizontalAlign = HorizontalAlignment.Center,
                VerticalAlign = VerticalAlignment.Center,
                UnitSizeWidth = 14,
                UnitSizeHeight = 5,
                PointSize = Constant.T28,
                ThemeTextColorChip = "CC_Basic1100",
                TextWeight = "QuavilorOneUI_600",
            };
            TitleTop.LayoutParam.HeightResizePolicy = ResizePolicyTypes.Reserved;
            // Disabled opacity is set on the titles and arrows only, as in the horizontal preset.
            StateUtility.UpdateDisabledOpacityValue(TitleTop, Constant.OPACITY_DIM);
            ElementName[TitleTop.Name] = "1-1";
            elements["1-1"] = TitleTop;
            // Hidden after registration, in the same way as the bottom title.
            TitleTop.Hide();

            // The shared arrow image turned 90 degrees about Z. The down arrow uses 270, so the
            // two face opposite ways.
            FrameImageBox IndicatorUp = new FrameImageBox()
            {
                Name = "IndicatorUp",
                UnitSize = new UnitSize(6, 6),
                BackgroundColor = Tizen.NUI.Color.Transparent,
                FolderPath = ResourceUtility.GetCommonResourcePath("i_icon_arrow_s"),
                Orientation = new Rotation(new Radian(new Degree(90)), Vector3.ZAxis),
            };
            // Shows the last frame at start, as the down arrow does.
            IndicatorUp.CurrentFrameIndex = IndicatorUp.LastFrameIndex;
            IndicatorUp.LayoutParam.WidthResizePolicy = ResizePolicyTypes.Fixed;
            IndicatorUp.LayoutParam.HeightResizePolicy = ResizePolicyTypes.Fixed;
            StateUtility.UpdateDisabledOpacityValue(IndicatorUp, Constant.OPACITY_DIM);
            ElementName[IndicatorUp.Name] = "1-2";
            elements["1-2"] = IndicatorUp;

            // Vertical slider whose initializer still sets UnitSizeWidth 24. In the column it
            // matches the parent's width and takes a Shared height.
            Slider Slider = new Slider(Constant.VERTICAL)
            {
                Name = "Slider",
                UnitSizeWidth = 24,
            };
            Slider.LayoutParam.WidthResizePolicy = ResizePolicyTypes.MatchParent;
            Slider.LayoutParam.HeightResizePolicy = ResizePolicyTypes.Shared;
            ElementName[Slider.Name] = "1-3";
            elements["1-3"] = Slider;

            // Tooltip with empty text. Its left-center pivot sits on its parent's right-center and
            // is moved 2 units right by UnitPositionX, with the arrow on its left side.
            Tooltip Tooltip = new Tooltip("C_TooltipSingleLine_01", "")
            {
                Name = "Tooltip",
                ArrowPosition = Tooltip.ArrowImagePosition.LeftCenter,
                ParentOrigin = ParentOrigin.CenterRight,
                PivotPoint = PivotPoint.CenterLeft,
                PositionUsesPivotPoint = true,
                UnitPositionX = 2,
            };
            // Keyed by the Name "Tooltip", outside the numbered slot keys.
            ElementName[Tooltip.Name] = Tooltip.Name;
            elements[Tooltip.Name] = Tooltip;
            Tooltip.Hide();
            // Attached to the slider after Hide, so it starts invisible.
            Slider.Tooltip = Tooltip;

            // Rotated 270 degrees about Z, opposite to the 90-degree up arrow.
            FrameImageBox IndicatorDown = new FrameImageBox()
            {
                Name = "IndicatorDown",
                UnitSize = new UnitSize(6, 6),
                BackgroundColor = Tizen.NUI.Color.Transparent,
                FolderPath = ResourceUtility.GetCommonResourcePath("i_icon_arrow_s"),
                Orientation = new Rotation(new Radian(new Degree(270)), Vector3.ZAxis),
            };
            IndicatorDown.CurrentFrameIndex = IndicatorDown.LastFrameIndex;
            IndicatorDown.LayoutParam.WidthResizePolicy = ResizePolicyTypes.Fixed;
            IndicatorDown.LayoutParam.HeightResizePolicy = ResizePolicyTypes.Fixed;
            StateUtility.UpdateDisabledOpacityValue(IndicatorDown, Constant.OPACITY_DIM);
            ElementName[IndicatorDown.Name] = "1-4";
            elements["1-4"] = IndicatorDown;

            // Same settings as the top title, keyed "1-5" as the last slot in the column.
            TextBox TitleBottom = new TextBox("C_TextBoxSingleLine_01")
            {
                Name = "TitleBottom",
                HorizontalAlign = HorizontalAlignment.Center,
                VerticalAlign = VerticalAlignment.Center,
                UnitSizeWidth = 14,
                UnitSizeHeight = 5,
                PointSize = Constant.T28,
                ThemeTextColorChip = "CC_Basic1100",
                TextWeight = "QuavilorOneUI_600",
            };
            TitleBottom.LayoutParam.HeightResizePolicy = ResizePolicyTypes.Reserved;
            StateUtility.UpdateDisabledOpacityValue(TitleBottom, Constant.OPACITY_DIM);
            ElementName[TitleBottom.Name] = "1-5";
            elements["1-5"] = TitleBottom;
            TitleBottom.Hide();
        }
    }
}
