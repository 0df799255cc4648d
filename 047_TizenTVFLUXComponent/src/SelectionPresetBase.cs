using Tizen.NUI;
using Tizen.NUI.BaseComponents;
using Tizen.TV.UIFW.UIConfig;
using Tizen.Applications;

namespace Tizen.TV.FLUX.Component
{
    /// @ingroup TV_UIGADGET
    /// @brief class of SelectionPresetBase
    /// @since_tizen 7.0
    /// @}
    public class SelectionPresetBase : PresetBase
    {
        /// @ingroup TV_UIGADGET
        /// @{
        /// @brief Constructor of SelectionPresetBase
        /// @since_tizen 7.0
        /// @}
        public SelectionPresetBase()
        {
        }
    }
}
