/*
 * Horizontal tab bar with the same structure as PTabH01: a centred FlexH row "1-1" holding the
 * horizontal list "1-1-1", with a tab item size of 49x9 units. It differs in two ways. It uses the
 * C_TextTileSingleLine_02 tile preset, and it leaves the internal WidthResizePolicy and
 * HeightResizePolicy properties at their default values.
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
    /// This is a horizontal tabbar preset containing the C_TextTileSingleLine_02 preset.
    /// </summary>
    public class PTabH02 : TabPresetBase
    {
        /// <summary>
        /// Constructor
        /// @since_tizen 6.5
        /// </summary>
        public PTabH02() : base()
        {
            Initialize();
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
            // CreateList with "Horizontal" builds a ListH stored under "1-1-1".
            this.CreateList("1-1-1", "Horizontal");

            this.TextTilePreset = "C_TextTileSingleLine_02";
            this.TabItemSize = new UnitSize(49, 9);
        }
    }
}
