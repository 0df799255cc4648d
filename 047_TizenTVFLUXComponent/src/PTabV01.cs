/*
 * Vertical tab bar built on TabPresetBase. It adds a FlexV column "1-1" that wraps its width,
 * matches its parent's height, and is padded 8 units on the left and 7 on the right. In it sits
 * the vertical list "1-1-1", mapped as "List". Items use C_TextTileSingleLine_02 and a tab item
 * size of 44x10 units.
 */
using System.Collections.Generic;
using Tizen.NUI;
using Tizen.NUI.BaseComponents;
using Tizen.TV.UIFW.UIConfig;
using RectSize = Tizen.NUI.RectSize;

namespace Tizen.TV.FLUX.Component
{
    /// @addtogroup CSAPI_TV_FLUX_COMPONENT_MODULE
    /// @{
    /// <summary>
    /// A vertical tabbar preset usable with a C_TextTileSingleLine_02 preset.
    /// </summary>
    public class PTabV01 : TabPresetBase
    {
        /// <summary>
        /// Constructor
        /// @since_tizen 6.5
        /// </summary>
        public PTabV01() : base()
        {
            Initialize();
            // These are set after Initialize: MatchParent for the internal width policy and
            // Reserved for the height policy.
            this.WidthResizePolicy = ResizePolicyTypes.MatchParent;
            this.HeightResizePolicy = ResizePolicyTypes.Reserved;
        }
        private void Initialize()
        {
            // Only the left and right sides are padded; top and bottom keep the Padding defaults.
            var padding = new Padding();
            padding.Left = 8;
            padding.Right = 7;

            var mainlayout = CreateLayout("1-1", LayoutTypes.FlexV);
            if (mainlayout != null)
            {
                mainlayout.LayoutParam.WidthResizePolicy = ResizePolicyTypes.Wrap;
                mainlayout.LayoutParam.HeightResizePolicy = ResizePolicyTypes.MatchParent;
                mainlayout.LayoutParam.Padding = padding;
            }

            ElementName["List"] = "1-1-1";
            this.CreateList("1-1-1", "Vertical");

            this.TextTilePreset = "C_TextTileSingleLine_02";
            this.TabItemSize = new UnitSize(44, 10);
        }
    }
}
