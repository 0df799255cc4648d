using Tizen.NUI;
using Tizen.NUI.BaseComponents;
using Tizen.TV.UIGadget.Auto;
using Tizen.Applications;

namespace Tizen.TV.FLUX.Component
{
    /// @ingroup TV_UIGADGET
    /// @brief class of CCheckBox01
    /// @since_tizen 7.0
    /// @}
    public class CCheckBox01 : SelectionPresetBase
    {
        /// @ingroup TV_UIGADGET
        /// @{
        /// @brief Constructor of CCheckBox01
        /// @since_tizen 7.0
        /// @}
        public CCheckBox01() : base()
        {
        }
    }
}
