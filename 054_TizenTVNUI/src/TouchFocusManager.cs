/*
 * Moves focus in response to touch. One eagerly created TouchFocusManager checks whether a control
 * may take focus in touch mode, then hands focus to it, or to its focusable parent, through
 * FocusManager. For list, banner and popup controls it then points their inner focus at the given
 * item indices.
 */
using Tizen.NUI.BaseComponents;
using Tizen.NUI;

namespace Tizen.TV.NUI
{
    /// @brief Preset specification and utility class for managing touch focus
    /// @since_TV_5.5
    internal sealed class TouchFocusManager
    {
        // singleton instance
        private static readonly TouchFocusManager instance = new TouchFocusManager();

        /// @brief Instance of TouchFocusManager
        /// @since_tizen_NUI 5.0
        public static TouchFocusManager Instance
        {
            get
            {
                return instance;
            }
        }

        /// @brief Move the input focus to a specific control
        /// @since_tizen_NUI 5.0
        public void SetFocus(Control control, int index1 = 0, int index2 = 0)
        {
            // Controls that refuse focus in touch mode are only logged; no focus change or index
            // update happens.
            if (false == control.StateFocusableOnTouchMode)
            {
                TNLog.I(string.Format("[Name : {0} : StateFocusableOnTouchMode = {1}", control.Name, control.StateFocusableOnTouchMode));
                return;
            }

            // This checks the view that is focused before this call moves focus, so the earlier
            // LinearView gets selection enabled, not the control.
            if (FocusManager.Instance.GetCurrentFocusView() is LinearView && true == control.StateLinearViewSelect)
                (FocusManager.Instance.GetCurrentFocusView() as LinearView).StateSelectEnable = true;

            // A non-focusable control passes focus to its parent view and must be a Container for
            // the cast. If the parent is missing or not focusable, focus stays where it was, yet
            // the item indices below are still applied.
            if (false == control.Focusable)
            {
                Tizen.NUI.BaseComponents.View pView = ((Container)control).GetParent() as Tizen.NUI.BaseComponents.View;

                if (pView != null && pView.Focusable == true)
                {
                   FocusManager.Instance.SetCurrentFocusView(pView);
                }
            }
            else
            {
                FocusManager.Instance.SetCurrentFocusView(control);
            }

            // Item focus by type: a LinearView checks the index pair before SetFocusTo, while a
            // BannerView and a Popup use only index1. A Banner receives index2 first and index1
            // second. Any other control gets only the focus move.
            LinearView linearObject = control as LinearView;

            if (linearObject != null)
            {
                if (linearObject.IsItemIndexValid(index1, index2))
                {
                    linearObject.SetFocusTo(index1, index2, true);
                }
                else
                {
                    TNLog.E(string.Format("{0} and {1} are invalid", index1, index2));
                }
            }
            else
            {
                BannerView bannerobject = control as BannerView;
                
                if (bannerobject != null)
                {
                    bannerobject.FocusItemIndex = index1;
                }
                else
                {
                    Banner bannerobject1 = control as Banner;

                    if (bannerobject1 != null)
                    {
                        bannerobject1.SetFoucsItemIndex(index2, index1);
                    }
                    else
                    {
                        Popup popupobject = control as Popup;

                        if (popupobject != null)
                        {
                            popupobject.FocusedButtonIndex = index1;
                        }
                    }
                }
            }
        }
    }
}
