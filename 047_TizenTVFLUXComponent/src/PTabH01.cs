/*
 * Horizontal tab bar built on TabPresetBase. Inside the base's root frame it adds a centred FlexH
 * row "1-1" that matches the parent's width and wraps its height. It then creates a horizontal
 * list "1-1-1" there, mapped in ElementName as "List". Items use the C_TextTileSingleLine_01 tile
 * preset and a tab item size of 49x9 units.
 */
using System.Collections.Generic;
using Tizen.NUI;
using Tizen.NUI.BaseComponents;
using RectSize = Tizen.NUI.RectSize;
using Tizen.TV.UIFW.UIConfig;
using Tizen.TV.UIFW;

namespace Tizen.TV.FLUX.Component
{
    /// @addtogroup CSAPI_TV_FLUX_COMPONENT_MODULE
    /// @{
    /// <summary>
    /// A horizontal tabbar preset usable with a C_TextTileSingleLine_01 preset.
    /// </summary>
    public class PTabH01 : TabPresetBase
    {
        /// <summary>
        /// Constructor
        /// @since_tizen 6.5
        /// </summary>
        public PTabH01() : base()
        {
            Initialize();
            // These set TabPresetBase's internal WidthResizePolicy and HeightResizePolicy
            // properties, after Initialize has already built the elements.
            this.WidthResizePolicy = ResizePolicyTypes.Reserved;
            this.HeightResizePolicy = ResizePolicyTypes.Reserved;
        }
        private void Initialize()
        {
            var mainlayout = CreateLayout("1-1", LayoutTypes.FlexH);
            if (mainlayout != null)
            {
                mainlayout.LayoutParam.WidthResizePolicy = ResizePolicyTypes.MatchParent;
                mainlayout.LayoutParam.HeightResizePolicy = ResizePolicyTypes.Wrap;
                mainlayout.LayoutParam.Align = Aligns.Center;
            }

            ElementName["List"] = "1-1-1";
            this.CreateList("1-1-1", "Horizontal");

            this.TextTilePreset = "C_TextTileSingleLine_01";
            this.TabItemSize = new UnitSize(49, 9);
        }
    }
}
