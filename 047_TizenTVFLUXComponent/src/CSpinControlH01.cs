/*
 * Fills the base spin control's "1-2" row with three parts. A 2x2 left arrow, then a clipped value
 * area holding three text boxes spaced one OffsetUnit apart horizontally, then a 2x2 right arrow.
 * Only the middle text starts opaque, and all three are stored in TextArray, where GetTextBoxArray
 * returns them. Every element here is created after the base constructor has built the root,
 * background and row.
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
    /// A preset of spin control with arrow indicators placed left and right.
    /// @since_tizen 6.5
    /// </summary>
    public class CSpinControlH01 : SpinControlPresetBase
    {
        /// <summary>
        /// Constructor
        /// @since_tizen 6.5
        /// </summary>
        public CSpinControlH01() : base()
        {
            Initialize();
        }
        private void Initialize()
        {
            // Marks this preset horizontal; SpinControlPresetBase defaults the flag to false.
            this.IsHorizontal = true;

            ElementName["IndicatorL"] = "1-2-1";
            // The left arrow uses the shared button-arrow frames turned 180 degrees and starts on
            // its last frame. Its Unit, Minimum and Maximum sizes are all 2x2, so it cannot grow
            // or shrink.
            var IndicatorL = this.CreateFrameImageBox("1-2-1");
            IndicatorL.UnitSize = new UnitSize(2, 2);
            IndicatorL.MinimumUnitSize = new UnitSize(2, 2);
            IndicatorL.MaximumUnitSize = new UnitSize(2, 2);
            IndicatorL.BackgroundColor = Color.Transparent;
            IndicatorL.FolderPath = ResourceUtility.GetCommonResourcePath("i_img_buttonarrow_01");
            IndicatorL.Orientation = new Rotation(new Radian(new Degree(180)), Vector3.ZAxis);
            IndicatorL.CurrentFrameIndex = IndicatorL.LastFrameIndex;
            IndicatorL.LayoutParam.WidthResizePolicy = ResizePolicyTypes.Fixed;
            IndicatorL.ThemeOverlayColorChip = "CC_Basic2100";

            ElementName["CurrentValue"] = "1-2-2";
            var componentArea = this.CreateComponentArea("1-2-2");
            componentArea.LayoutParam.WidthResizePolicy = ResizePolicyTypes.Shared;
            componentArea.LayoutParam.HeightResizePolicy = ResizePolicyTypes.Fixed;
            // Clipping keeps the side texts, which are shifted by OffsetUnit, from drawing outside
            // the 6-unit-high value area.
            componentArea.ClippingMode = ClippingModeType.ClipToBoundingBox;
            componentArea.UnitSizeHeight = 6;

            // The array is sized to exactly the three slots built by the loop below.
            this.TextArray = new TextBox[3];
            for (int i = 0; i < 3; i++)
            {
                string elementName = "1-2-2-" + (i + 1).ToString();
                var text = CreateTextBoxCP(elementName, "C_TextBoxSingleLine_01", "CP_Info2100", Constant.T28, Tizen.NUI.HorizontalAlignment.Center);
                text.TextWeight = "QuavilorOneUI_500";
                text.WidthResizePolicy = ResizePolicyType.FillToParent;
                text.HeightResizePolicy = ResizePolicyType.FillToParent;
                // With the default OffsetUnit of 3, the slots sit at X = -3, 0 and 3 units for i =
                // 0, 1, 2, which puts index 1 in the centre.
                text.UnitPosition = new UnitPosition(-this.OffsetUnit + (this.OffsetUnit * i), 0);
                // Only index 1 starts visible; indexes 0 and 2 are fully transparent.
                if (i != 1) text.Opacity = 0.0f;
                this.TextArray[i] = text;
            }

            ElementName["IndicatorR"] = "1-2-3";
            // The right arrow is configured like the left one but is not rotated, so the two point
            // in opposite directions.
            var IndicatorR = this.CreateFrameImageBox("1-2-3");
            IndicatorR.UnitSize = new UnitSize(2, 2);
            IndicatorR.MinimumUnitSize = new UnitSize(2, 2);
            IndicatorR.MaximumUnitSize = new UnitSize(2, 2);
            IndicatorR.BackgroundColor = Color.Transparent;
            IndicatorR.FolderPath = ResourceUtility.GetCommonResourcePath("i_img_buttonarrow_01");
            IndicatorR.CurrentFrameIndex = IndicatorR.LastFrameIndex;
            IndicatorR.LayoutParam.WidthResizePolicy = ResizePolicyTypes.Fixed;
            IndicatorR.ThemeOverlayColorChip = "CC_Basic2100";
        }
    }
}
