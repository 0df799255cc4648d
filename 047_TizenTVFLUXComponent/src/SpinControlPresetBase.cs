/*
 * Base class for the spin-control presets. Its constructor sets a 20x9-unit size and builds a
 * centred root frame "1". Inside that go a rounded-rectangle background plate "1-1" with an inner
 * shadow, and a FlexH row "1-2" with 1 unit of padding on each side. Subclasses then fill "1-2"
 * with arrows and value text boxes and store the texts in TextArray. Destroy clears TextArray
 * after the base cleanup.
 */
using Tizen.NUI;
using Tizen.NUI.BaseComponents;
using RectSize = Tizen.NUI.RectSize;
using Tizen.TV.UIFW;
using Tizen.TV.UIFW.UIConfig;

namespace Tizen.TV.FLUX.Component
{
    /// @addtogroup CSAPI_TV_FLUX_COMPONENT_MODULE
    /// @{
    /// <summary>
    /// A preset of spin control.
    /// </summary>
    public class SpinControlPresetBase : PresetBase
    {
        /// <summary>
        /// This is filled by subclasses and returned unchanged by GetTextBoxArray; it is null
        /// before a subclass assigns it and after Destroy.
        /// </summary>
        internal TextBox[] TextArray;

        public SpinControlPresetBase() : base()
        {
            Initialize();
        }

        internal TextBox[] GetTextBoxArray()
        {
            return this.TextArray;
        }

        internal override void Destroy()
        {
            base.Destroy();
            // TextArray is cleared only after base.Destroy has run.
            this.TextArray = null;
            return;
        }

        /// <summary>
        /// The spacing in units between adjacent value text slots. Subclasses multiply it by the
        /// slot index, so the default of 3 gives offsets of -3, 0 and 3.
        /// </summary>
        internal int OffsetUnit { get; set; } = 3;
        internal bool IsHorizontal { get; set; } = false;

        private void Initialize()
        {
            this.UnitSize = new UnitSize(20, 9);

            ElementName["RootLayout"] = "1";
            var rootLayout = CreateLayout("1", LayoutTypes.Frame);
            rootLayout.LayoutParam.Align = Aligns.Center;
            rootLayout.LayoutParam.Rearrange = RearrangeRules.Off;

            ElementName["Background"] = "1-1";
            var background = CreateUIPlate("1-1", "RoundRect");
            background.ThemeBackgroundPlaneColorPreset = "CP_PlaneInputfield";
            background.EnableInnerShadow = true;

            var container = this.CreateLayout("1-2", LayoutTypes.FlexH);
            var padding = new Padding();
            padding.Left = 1;
            padding.Right = 1;
            padding.Top = 1;
            padding.Bottom = 1;
            container.LayoutParam.Padding = padding;
            container.LayoutParam.ItemGap = 0;
            container.LayoutParam.Align = Aligns.CenterLeft;
            container.LayoutParam.Rearrange = RearrangeRules.Off;

            // State machine
            if (this.ComponentState == null)
            {
                // A state machine is created only if none exists yet; one that is already set is
                // kept.
                this.ComponentState = new StateMachine();
            }
        }

    }
}
