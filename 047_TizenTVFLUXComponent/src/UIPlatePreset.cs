/*
 * Sets four visual flags per state for a plate component. Normal, Disabled and Selected each hide
 * both shadows and show the inner shadow and the high-contrast stroke, while Focused reverses
 * every one of the four.
 */
using Tizen.TV.FLUX;

namespace Tizen.TV.FLUX.Component
{
    public class UIPlatePreset : PresetBase
    {
        public UIPlatePreset()
        {
            // Values go into ComponentState, keyed by StateUtility constants. States not listed
            // here get no entry from this constructor.
            ComponentState[StateUtility.Normal].SetPropertyValue("Shadow1Visible", false);
            ComponentState[StateUtility.Normal].SetPropertyValue("Shadow2Visible", false);
            ComponentState[StateUtility.Normal].SetPropertyValue("InnerShadowVisible", true);
            ComponentState[StateUtility.Normal].SetPropertyValue("HighContrastStrokeVisible", true);

            ComponentState[StateUtility.Disabled].SetPropertyValue("Shadow1Visible", false);
            ComponentState[StateUtility.Disabled].SetPropertyValue("Shadow2Visible", false);
            ComponentState[StateUtility.Disabled].SetPropertyValue("InnerShadowVisible", true);
            ComponentState[StateUtility.Disabled].SetPropertyValue("HighContrastStrokeVisible", true);

            ComponentState[StateUtility.Selected].SetPropertyValue("Shadow1Visible", false);
            ComponentState[StateUtility.Selected].SetPropertyValue("Shadow2Visible", false);
            ComponentState[StateUtility.Selected].SetPropertyValue("InnerShadowVisible", true);
            ComponentState[StateUtility.Selected].SetPropertyValue("HighContrastStrokeVisible", true);

            // Focused is the only state here that shows Shadow1 and Shadow2 and hides the inner
            // shadow and the high-contrast stroke, so gaining focus swaps which of the four are
            // visible.
            ComponentState[StateUtility.Focused].SetPropertyValue("Shadow1Visible", true);
            ComponentState[StateUtility.Focused].SetPropertyValue("Shadow2Visible", true);
            ComponentState[StateUtility.Focused].SetPropertyValue("InnerShadowVisible", false);
            ComponentState[StateUtility.Focused].SetPropertyValue("HighContrastStrokeVisible", false);
        }
    }
}
