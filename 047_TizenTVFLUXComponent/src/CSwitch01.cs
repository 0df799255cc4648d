using Tizen.NUI;
using Tizen.NUI.BaseComponents;
using Tizen.TV.UIGadget.Auto;
using Tizen.Applications;

namespace Tizen.TV.FLUX.Component
{
    /// @ingroup TV_UIGADGET
    /// @brief class of CSwitch01
    /// @since_tizen 7.0
    /// @}
    public class CSwitch01 : SelectionPresetBase
    {
        /// @ingroup TV_UIGADGET
        /// @{
        /// @brief Constructor of CSwitch01
        /// @since_tizen 7.0
        /// @}
        public CSwitch01() : base()
        {
        }
    }
}
