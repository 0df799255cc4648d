/*
 * Sets up the root shared by the basic button presets: a frame layout stored as element "1" under
 * the name RootLayout, with Reserved width and height policies. C# runs this constructor before a
 * subclass's own, so each button subclass adds its plate, label or icon after "1" already exists.
 * The three unit-size properties default to 19x8, 39x9 and 59x9.
 */
using Tizen.NUI;
using Tizen.NUI.BaseComponents;
using Tizen.TV.UIFW.UIConfig;

namespace Tizen.TV.FLUX.Component
{
    /// <summary>
    /// ButtonBasic component class .
    /// </summary>
    public class ButtonBasicPreset : PresetBase
    {
        /// <summary>
        /// MinUnitSize.
        /// </summary>
        public UnitSize MinUnitSize { get; set; } = new UnitSize(19, 8);
        /// <summary>
        /// DefaultUnitSize.
        /// </summary>
        public UnitSize DefaultUnitSize { get; set; } = new UnitSize(39, 9);
        /// <summary>
        /// MaxUnitSize.
        /// </summary>
        internal UnitSize MaxUnitSize { get; set; } = new UnitSize(59, 9);

        /// <summary>
        /// Constructor of ButtonBasicPreset.
        /// </summary>
        public ButtonBasicPreset()
        {
            Initialize();
        }

        private void Initialize()
        {
            InitState();

            Layout Layout = CreateLayout("1", LayoutTypes.Frame);
            Layout.LayoutParam.WidthResizePolicy = ResizePolicyTypes.Reserved;
            Layout.LayoutParam.HeightResizePolicy = ResizePolicyTypes.Reserved;
            AddToElementTree("1", Layout, "RootLayout");
        }

        /// <summary>
        /// Runs before the root layout is created and currently sets nothing.
        /// </summary>
        private void InitState()
        {
        }
    }
}
