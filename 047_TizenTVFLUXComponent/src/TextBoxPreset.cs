/*
 * The shared base for the text box presets; it adds nothing to PresetBase.
 */
namespace Tizen.TV.FLUX.Component
{
    public class TextBoxPreset : PresetBase
    {
        public TextBoxPreset()
        {
        }
    }
}
