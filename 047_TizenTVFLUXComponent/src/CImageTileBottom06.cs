/*
 * Builds the Bottom 06 tile: a transparent background, a nested Basic 03 image tile in the center
 * of the image area, a pagination strip at its bottom and a double-line text tile below the image,
 * with no bottom line. Unlike the other bottom presets, it does not call the base helpers, so no
 * checkbox, info tray or AdditionalInfo4 name is mapped.
 */
using Tizen.NUI;
using Tizen.NUI.Components;
using Tizen.NUI.BaseComponents;
using Tizen.TV.FLUX;

namespace Tizen.TV.FLUX.Component
{
    /// <summary>
    /// Image Tile Bottom 06 Preset
    /// </summary>
    /// <since_tizen> 8 </since_tizen>
    public class CImageTileBottom06 : CImageTileBottomBase
    {
        /// <summary>
        /// Constructor of ImageTile Bottom 06 Preset
        /// </summary>
        /// <since_tizen> 8 </since_tizen>
        public CImageTileBottom06()
        {
            ThemeBackgroundColorPreset = "CP_Internal_ImageTileTransparentBG";

            // Both helpers store ready-made controls directly into elements instead of creating
            // CreateComponentBase slots.
            CreateImageTileBasic03("C_ImageTileBasic_03");
            CreatePagination("C_Pagination_01");

            // Create text tiles according to presetname given.
            TextTileBase textTile = CreateTextTile("1-2-2", "C_TextTileDoubleLine_01", 12);

            /// Override TextTile Specific
            textTile.LayoutParam.WidthResizePolicy = ResizePolicyTypes.MatchParent;

            // GetElement with as yields null when the element is missing or is not a TextBox, so
            // each override is guarded.
            TextBox mainText = textTile.GetElement("MainText") as TextBox;
            if (mainText != null)
            {
                mainText.ThemeTextColorPreset = "CP_Info1100A";
                mainText.PointSize = Constant.T24;
                mainText.UnitSizeHeight = 5;
            }

            TextBox subText = textTile.GetElement("SubText1") as TextBox;
            if (subText != null)
            {
                subText.ThemeTextColorPreset = "CP_Info180A";
            }

            // This clears the flag that defaults to true in CImageTileBottomBase.
            EnableBottomLine = false;

            performanceTracker.Stop(string.Format("{0} (preset)", this));
            performanceTracker = null;
        }

        private void CreateImageTileBasic03(string presetName)
        {
            /// Override AdditionalInfo2
            ElementName["AdditionalInfo2"] = "1-2-1-2-3";
            // The nested tile is 18 by 18 units, larger than the 15 by 15
            // AdditionalInfo2DefaultUnitSize, and it is not focusable.
            ImageTileBasic imageTile = new ImageTileBasic(presetName)
            {
                Name = "1-2-1-2-3",
                UnitSize = new UnitSize(18, 18),
                ParentOrigin = Tizen.NUI.ParentOrigin.Center,
                PivotPoint = Tizen.NUI.PivotPoint.Center,
                PositionUsesPivotPoint = true,
                Focusable = false
            };

            elements["1-2-1-2-3"] = imageTile;
        }

        private void CreatePagination(string presetName)
        {
            ElementName["AdditionalInfo3"] = "1-2-1-2-4";

            // The strip is anchored bottom-center, raised by Padding.Top (1 unit with the default
            // padding) and 2 units high.
            Pagination pagination = new Pagination("C_Pagination_01")
            {
                Name = "1-2-1-2-4",
                ParentOrigin = Tizen.NUI.ParentOrigin.BottomCenter,
                PivotPoint = Tizen.NUI.PivotPoint.BottomCenter,
                PositionUsesPivotPoint = true,
                UnitPosition = new UnitPosition(0, -Padding.Top),
                UnitSizeHeight = 2
            };

            elements["1-2-1-2-4"] = pagination;
        }
    }
}
