/*
 * A base for text-area presets that creates root layout "1" as a horizontal flex row aligned
 * center-left and registers it as "RootLayout"; derived constructors fill it.
 */
namespace Tizen.TV.FLUX.Component
{
    public class TextAreaBasicPreset : PresetBase
    {
        public TextAreaBasicPreset()
        {
            Initialize();
        }
        private void Initialize()
        {
            ElementName["RootLayout"] = "1";
            Layout layout1 = CreateLayout("1", LayoutTypes.FlexH);
            layout1.LayoutParam.Rearrange = RearrangeRules.Off;
            layout1.LayoutParam.Align = Aligns.CenterLeft;
        }
    }
}
