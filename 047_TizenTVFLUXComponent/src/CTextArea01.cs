/*
 * Fills the base's main layout "1" with two frames and narrows its item gap to 1 unit. The first
 * frame, "1-1", has Shared width and holds a multi-line text box. The second, "1-2", wraps its
 * content and holds a 9x9-unit icon button that starts hidden.
 */
using Tizen.NUI;
using Tizen.NUI.BaseComponents;
using RectSize = Tizen.NUI.RectSize;
using Tizen.TV.UIFW.UIConfig;

namespace Tizen.TV.FLUX.Component
{
    /// @addtogroup CSAPI_TV_FLUX_COMPONENT_MODULE
    /// @{
    /// <summary>
    /// A preset of text area with a button on the right-bottom side.
    /// </summary>
    public class CTextArea01 : TextAreaBasicPreset
    {
        /// <summary>
        /// Constructor
        /// @since_tizen 6.5
        /// </summary>
        public CTextArea01() : base()
        {
            Initialize();
        }

        private void Initialize()
        {
            var mainLayout = this.elements["1"] as Layout;
            // If "1" is missing or not a Layout, the as-cast gives null and only the gap change is
            // skipped.
            if (mainLayout != null)
            {
                mainLayout.LayoutParam.ItemGap = 1;
            }

            var textLayout = this.CreateLayout("1-1", LayoutTypes.Frame);
            textLayout.LayoutParam.WidthResizePolicy = ResizePolicyTypes.Shared;
            textLayout.LayoutParam.HeightResizePolicy = ResizePolicyTypes.MatchParent;

            this.ElementName["Text"] = "1-1-1";
            var text = this.CreateTextBoxCP("1-1-1", "C_TextBoxMultiLine_01", "CP_Info1100", Constant.T32, Tizen.NUI.HorizontalAlignment.Begin);
            text.LayoutParam.WidthResizePolicy = ResizePolicyTypes.MatchParent;
            text.LayoutParam.HeightResizePolicy = ResizePolicyTypes.MatchParent;
            text.VerticalAlign = Tizen.NUI.VerticalAlignment.Center;
            text.OverflowOption = 4;
            // The text keeps 2 units of padding on every side and is centred vertically.
            text.UnitPadding = new Extents(2, 2, 2, 2);

            var iconLayout = this.CreateLayout("1-2", LayoutTypes.Frame);
            iconLayout.LayoutParam.WidthResizePolicy = ResizePolicyTypes.Wrap;
            iconLayout.LayoutParam.HeightResizePolicy = ResizePolicyTypes.Wrap;

            this.ElementName["Button"] = "1-2-1";
            // The button is built directly instead of through a Create helper. It is stored only
            // in elements under "1-2-1", and its Name is not set here.
            var button = new ButtonBasicIcon("C_ButtonBasicIcon_01") { UnitSize = new UnitSize(9, 9) };
            button.LayoutParam.WidthResizePolicy = ResizePolicyTypes.Reserved;
            button.LayoutParam.HeightResizePolicy = ResizePolicyTypes.Reserved;
            button.Hide();
            this.elements["1-2-1"] = button;
        }
    }
}
