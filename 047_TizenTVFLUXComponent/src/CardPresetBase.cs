/*
 * Gives every card preset a root frame "1", named RootLayout, whose children are centred and which
 * has Reserved width and height. Next to the root it registers the dummy plate that Card provides
 * statically.
 */
using Tizen.NUI;
using Tizen.NUI.BaseComponents;

namespace Tizen.TV.FLUX.Component
{
    /// <summary>
    /// CardPresetBase class.
    /// </summary>
    public class CardPresetBase : PresetBase
    {
        /// <summary>
        /// Constructor of CardPresetBase.
        /// </summary>
        public CardPresetBase()
        {
            Initialize();
        }

        private void Initialize()
        {
            Layout RootLayout = new Layout(LayoutTypes.Frame);
            RootLayout.LayoutParam.Align = Aligns.Center;
            RootLayout.LayoutParam.Rearrange = RearrangeRules.Off;
            RootLayout.LayoutParam.HeightResizePolicy = ResizePolicyTypes.Reserved;
            RootLayout.LayoutParam.WidthResizePolicy = ResizePolicyTypes.Reserved;
            AddToElementTree("1", RootLayout, "RootLayout");

            // The dummy plate's index, object and name all come from static members of Card, so
            // each card preset registers that same dummy plate.
            AddToElementTree(Card.DummyUIPlateIndex, Card.DummyUIPlate, Card.DummyUIPlateName);
        }
    }
}
