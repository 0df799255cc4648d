using System.Collections.Generic;
using Tizen.NUI;
using Tizen.NUI.BaseComponents;
using RectSize = Tizen.NUI.RectSize;
using Tizen.TV.UIFW.UIConfig;

namespace Tizen.TV.FLUX.Component
{
    /// <summary>
    /// A vertical tabbar preset usable with a C_TextTileSingleLine_02 preset.
    /// </summary>
    public class PTabV02 : TabPresetBase
    {
        /// <summary>
        ///  Constructor
        /// @since_tizen 6.5
        /// </summary>
        public PTabV02() : base()
        {
            Initialize();
        }
        private void Initialize()
        {
            ElementName["List"] = "1-2";
            // The list sits directly under the root as "1-2", with no "1-1" wrapper and no item
            // size set.
            this.CreateList("1-2", "Vertical");

            this.TextTilePreset = "C_TextTileSingleLine_02";
        }
    }
}
