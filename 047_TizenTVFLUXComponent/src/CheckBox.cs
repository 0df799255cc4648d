using Tizen.NUI;
using Tizen.NUI.BaseComponents;
using Tizen.NUI.Binding;
using Tizen.TV.UIFW.UIConfig;

namespace Tizen.TV.FLUX.Component
{
    /// <summary> CheckBox
    /// class CheckBox inherits from the Selection
    /// \n 
    /// @}
    /// </summary>
    /// \n Available Presets by default:
    /// \n not supported
    public class CheckBox : Selection
    {
        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="preset">preset</param>
        /// <since_tizen> undefined </since_tizen>
        public CheckBox(string preset = "C_CheckBox_01"):base(preset, "CheckBox")
        {
            // Only this constructor sets the 5x5 unit size; the visibility overload keeps the base
            // size.
            UnitSize = new UnitSize(5, 5);
            ResourceURL = ResourceUtility.GetCommonResourcePath("i_img_checkbox_unchecked");
        }

        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="preset">preset</param>
        /// <since_tizen> undefined </since_tizen>
        public CheckBox(string preset, bool visibility):base(preset, visibility, "CheckBox")
        {
            Log.Debug("TV.FLUX.Component", "CheckBox.... visibility: " + visibility);
            // Both constructors start on the unchecked image, whatever the checked state is.
            ResourceURL = ResourceUtility.GetCommonResourcePath("i_img_checkbox_unchecked");
        }

        /// <summary>
        /// ActionChecked
        /// </summary>
        internal override void ActionChecked()
        {
            // Called when the state becomes checked; swaps to the checked image from the common
            // resource path.
            ResourceURL = ResourceUtility.GetCommonResourcePath("i_img_checkbox_checked");
        }

        /// <summary>
        /// ActionUnchecked
        /// </summary>
        internal override void ActionUnchecked()
        {
            ResourceURL = ResourceUtility.GetCommonResourcePath("i_img_checkbox_unchecked");
        }
    }
}
