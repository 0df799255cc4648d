/*
 * Vertical variant of the spin control. Inside the base's "1-2" row it places a clipped value
 * area, with three begin-aligned text boxes spaced one OffsetUnit apart vertically. Next to it is
 * a 2-unit-wide column holding two 2x2 arrows. The base constructor runs first, so the "1-2"
 * layout already exists when its padding and gap are replaced here. The text boxes are kept in
 * TextArray like in the horizontal variant.
 */
using Tizen.NUI;
using Tizen.NUI.BaseComponents;
using RectSize = Tizen.NUI.RectSize;
using Tizen.TV.UIFW.UIConfig;

namespace Tizen.TV.FLUX.Component
{
    /// @addtogroup CSAPI_TV_FLUX_COMPONENT_MODULE
    /// @{
    /// <summary>
    /// A preset of spin control with arrow indicators placed up and down.
    /// @since_tizen 6.5
    /// </summary>
    public class CSpinControlV01 : SpinControlPresetBase
    {
        /// <summary>
        /// Constructor
        /// @since_tizen 6.5
        /// </summary>
        public CSpinControlV01() : base()
        {
            Initialize();
        }
        private void Initialize()
        {
            this.IsHorizontal = false;

            // This replaces the base row's all-1 padding with a left padding of 2. It also sets a
            // 1-unit gap between the value area and the arrow column, where the base had 0. The
            // lookup of elements["1-2"] relies on the base constructor having already created that
            // layout.
            Padding padding = new Padding();
            padding.Left = 2;
            padding.Right = 1;
            padding.Top = 1;
            padding.Bottom = 1;
            (this.elements["1-2"] as Layout).LayoutParam.Padding = padding;
            (this.elements["1-2"] as Layout).LayoutParam.ItemGap = 1;

            ElementName["CurrentValue"] = "1-2-1";
            // The value area takes Shared width, is clipped to its bounds so shifted texts stay
            // inside, and is fixed at 6 units high.
            var componentArea = this.CreateComponentArea("1-2-1");
            componentArea.LayoutParam.WidthResizePolicy = ResizePolicyTypes.Shared;
            componentArea.LayoutParam.HeightResizePolicy = ResizePolicyTypes.Fixed;
            componentArea.ClippingMode = ClippingModeType.ClipToBoundingBox;
            componentArea.UnitSizeHeight = 6;

            this.TextArray = new TextBox[3];
            for (int i = 0; i < 3; i++)
            {
                string elementName = "1-2-1-" + (i + 1).ToString();
                var text = CreateTextBoxCP(elementName, "C_TextBoxSingleLine_01", "CP_Info2100", Constant.T28, Tizen.NUI.HorizontalAlignment.Begin);
                text.TextWeight = "QuavilorOneUI_500";
                text.WidthResizePolicy = ResizePolicyType.FillToParent;
                text.HeightResizePolicy = ResizePolicyType.FillToParent;
                // Here the slots are offset along Y: with OffsetUnit 3, the texts for i = 0, 1, 2
                // sit at Y = -3, 0 and 3 units.
                text.UnitPosition = new UnitPosition(0, -this.OffsetUnit + (this.OffsetUnit * i));
                // Only the middle text, index 1, starts opaque.
                if (i != 1) text.Opacity = 0.0f;
                this.TextArray[i] = text;
            }

            // The arrow column "1-2-2" is fixed at 2 units wide and matches its parent's height.
            // It stacks the two arrows with no gap, centred.
            Layout indicator = this.CreateLayout("1-2-2", LayoutTypes.FlexV);
            indicator.UnitSizeWidth = 2;
            indicator.LayoutParam.WidthResizePolicy = ResizePolicyTypes.Fixed;
            indicator.LayoutParam.HeightResizePolicy = ResizePolicyTypes.MatchParent;
            indicator.LayoutParam.ItemGap = 0;
            indicator.LayoutParam.Align = Aligns.Center;

            ElementName["IndicatorUp"] = "1-2-2-1";
            var IndicatorUp = this.CreateFrameImageBox("1-2-2-1");
            IndicatorUp.UnitSize = new UnitSize(2, 2);
            IndicatorUp.MinimumUnitSize = new UnitSize(2, 2);
            IndicatorUp.MaximumUnitSize = new UnitSize(2, 2);
            IndicatorUp.BackgroundColor = Color.Transparent;
            IndicatorUp.FolderPath = ResourceUtility.GetCommonResourcePath("i_img_buttonarrow_01");
            // Turns of 270 and 90 degrees about Z point the same arrow frames in opposite vertical
            // directions. Both arrows start on their last frame and are pinned to 2x2 units.
            IndicatorUp.Orientation = new Rotation(new Radian(new Degree(270)), Vector3.ZAxis);
            IndicatorUp.CurrentFrameIndex = IndicatorUp.LastFrameIndex;
            IndicatorUp.ThemeOverlayColorChip = "CC_Basic2100";

            ElementName["IndicatorDown"] = "1-2-2-2";
            var IndicatorDown = this.CreateFrameImageBox("1-2-2-2");
            IndicatorDown.UnitSize = new UnitSize(2, 2);
            IndicatorDown.MinimumUnitSize = new UnitSize(2, 2);
            IndicatorDown.MaximumUnitSize = new UnitSize(2, 2);
            IndicatorDown.BackgroundColor = Color.Transparent;
            IndicatorDown.FolderPath = ResourceUtility.GetCommonResourcePath("i_img_buttonarrow_01");
            IndicatorDown.Orientation = new Rotation(new Radian(new Degree(90)), Vector3.ZAxis);
            IndicatorDown.CurrentFrameIndex = IndicatorDown.LastFrameIndex;
            IndicatorDown.ThemeOverlayColorChip = "CC_Basic2100";
            return;
        }
    }
}
