/*
 * A text box preset that turns MultiLine on in every state through StateAll.
 */
namespace Tizen.TV.FLUX.Component
{
    public class CTextBoxMultiLine01 : TextBoxPreset
    {
        public CTextBoxMultiLine01()
        {
            ComponentState.ChangeStatePropertyValue(StateUtility.StateAll, "MultiLine", true);
        }
    }
}
