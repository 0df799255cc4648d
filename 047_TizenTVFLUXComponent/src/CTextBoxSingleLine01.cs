/*
 * A text box preset that keeps every TextBoxPreset default and sets nothing itself.
 */
namespace Tizen.TV.FLUX.Component
{
    public class CTextBoxSingleLine01 : TextBoxPreset
    {
        public CTextBoxSingleLine01()
        {
        }
    }
}
