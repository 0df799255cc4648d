/*
 * Draws a transparent rectangle with a 4-unit border whose colour comes from a named theme colour
 * chip. Setting ThemeLineColorChip re-maps that chip onto the BorderColor property through
 * ThemeHelper, and ApplyStateColor switches between two chips for the focused and unfocused
 * states.
 */
using Tizen.NUI;
using Tizen.NUI.BaseComponents;
using Tizen.TV.FLUX.Component;
using Tizen.TV.UIFW.UIConfig;

namespace Tizen.TV.Service.ViewPlugin
{
    internal class InnerLine : Component
    {
        private string themeLineColorChip = "CC_Point11100";

        public InnerLine()
        {
            Initialize();
        }

        public string ThemeLineColorChip
        {
            get
            {
                return themeLineColorChip;
            }

            set
            {
                themeLineColorChip = value;
                // Assigning the field alone does not recolour anything; the mapping call is what
                // ties the new chip to the border.
                ThemeHelper.Instance.MapColorChip(this, "BorderColor", themeLineColorChip);
            }
        }

        public void ApplyStateColor(bool isFocused)
        {
            if (isFocused)
            {
                ThemeLineColorChip = "CC_Basic1100";
            }
            else
            {
                ThemeLineColorChip = "CC_Point11100";
            }
        }

        protected override void Dispose(DisposeTypes type)
        {
            if (disposed)
            {
                return;
            }

            if (type == DisposeTypes.Explicit)
            {
                themeLineColorChip = null;
                // Unmapped only on explicit disposal, and the disposed check above keeps a second
                // Dispose from unmapping again.
                ThemeHelper.Instance.UnMapColorChip(this, "BorderColor");
            }

            base.Dispose(type);
        }

        private void Initialize()
        {
            BackgroundColor = Color.Transparent;
            BorderWidth = 4;
            ThemeLineColorChip = "CC_Point11100";
        }
    }
}
