/*
 * Builds the cell for each step of a pagination-based step indicator. For a given index,
 * CreateImage makes a fixed-width, 13-unit-high component area. Inside it are a text box showing
 * the index and a hidden checked image centred over it. The public properties hold widths, point
 * sizes, weights and theme colour chips. The cells use the width, normal weight and normal colour
 * chip. The constructor only changes the item gap of the "1" layout that PaginationPresetBase
 * provides.
 */
using Tizen.NUI;
using Tizen.NUI.BaseComponents;
using RectSize = Tizen.NUI.RectSize;
using Color = Tizen.NUI.Color;
using Rect = Tizen.NUI.Rect;

using ControlState = Tizen.TV.UIFW.ControlState;
using Tizen.TV.UIFW.UIConfig;
using Tizen.TV.UIFW.UIData;
using Tizen.TV.UIFW;
using Tizen.TV.UIFW.Text;
using Size = Tizen.NUI.Size;

using Log = Tizen.Log;

namespace Tizen.TV.FLUX.Component
{
    /// @addtogroup CSAPI_TV_FLUX_COMPONENT_MODULE
    /// @{
    /// <summary>
    /// A pagination preset containing only one normal-styled step to indicate current step.
    /// </summary>
    internal class CStepIndicator01ComponentArea : PaginationPresetBase
    {
        /// <summary>
        /// Read each time CreateImage runs and copied into the cell's Unit, Minimum and Maximum
        /// sizes. A changed value only affects cells created afterwards.
        /// </summary>
        public int ComponentAreaUnitWidth { get; set; } = 14;
        public int NormalStepTextPointSize { get; set; } = Constant.T32;
        public int CurrentStepTextPointSize { get; set; } = Constant.T48;
        public string NormalStepTextWeight { get; set; } = "QuavilorOneUI_400";
        public string CurrentStepTextWeight { get; set; } = "QuavilorOneUI_400";
        public string NormalStepTextColorTheme { get; set; } = "CC_Basic150";
        public string CurrentStepTextColorTheme { get; set; } = "CC_Point3100";

        public CStepIndicator01ComponentArea() : base()
        {
            (this.elements["1"] as Layout).LayoutParam.ItemGap = 1;
        }

        /// <summary>
        /// Example: index 3 builds area "1-3" holding text box "TextBox3", which shows "3", and
        /// image "SelectImage3". Equal minimum and maximum sizes keep the cell at exactly
        /// ComponentAreaUnitWidth by 13 units.
        /// </summary>
        public override void CreateImage(int index)
        {
            var component = this.CreateComponentArea("1-" + index.ToString());
            component.LayoutParam.HeightResizePolicy = ResizePolicyTypes.MatchParent;
            component.LayoutParam.WidthResizePolicy = ResizePolicyTypes.Fixed;
            component.UnitSize = new UnitSize(ComponentAreaUnitWidth, 13);
            component.MaximumUnitSize = new UnitSize(ComponentAreaUnitWidth, 13);
            component.MinimumUnitSize = new UnitSize(ComponentAreaUnitWidth, 13);

            // The text fills the whole cell and is centred horizontally, using the normal-step
            // colour chip and weight.
            var selectText = CreateTextBoxCC("TextBox" + index.ToString(), "C_TextBoxSingleLine_01", this.NormalStepTextColorTheme, Constant.T32, Tizen.NUI.HorizontalAlignment.Center);
            selectText.WidthResizePolicy = ResizePolicyType.FillToParent;
            selectText.HeightResizePolicy = ResizePolicyType.FillToParent;
            selectText.TextWeight = this.NormalStepTextWeight;
            selectText.Text = index.ToString();
            component?.Add(selectText);

            // The 4x4 checked image is centred on the cell through its Center parent origin and
            // pivot point, and is tinted with the normal-step colour chip.
            var selectImage = CreateFrameImageBox("SelectImage" + index.ToString());
            selectImage.UnitSize = new UnitSize(4, 4);
            selectImage.ThemeOverlayColorChip = NormalStepTextColorTheme;
            selectImage.ParentOrigin = ParentOrigin.Center;
            selectImage.PivotPoint = PivotPoint.Center;
            selectImage.PositionUsesPivotPoint = true;
            selectImage.FolderPath = ResourceUtility.GetCommonResourcePath("i_img_stepindicator_checked");
            // The image starts hidden, so a new cell shows only its number.
            selectImage.Hide();
            component?.Add(selectImage);
        }
    }
}
