/*
 * Draws a transparent outline with a 4-pixel border whose color follows a theme color chip.
 * Setting ThemeLineColorChip maps the chip to BorderColor through ThemeHelper, and explicit
 * disposal unmaps it. Under high contrast, ApplyStateColor picks one chip for states containing
 * Focused and another otherwise, then lets the base class apply the state.
 */
using System;
using Tizen.NUI;

using Tizen.TV.UIFW.UIConfig;
using Colors = Tizen.TV.UIFW.UIConfig.ColorChipTable;
using Themes = Tizen.TV.UIFW.UIConfig.ThemeHelper;
using Aspect = Tizen.TV.UIFW.UIConfig.ThemeAspect;
using Animation = Tizen.TV.UIFW.UIConfig.ThemeAnimation;

namespace Tizen.TV.FLUX.Component
{
    internal class InnerLine : Component
    {
        public InnerLine()
        {
            Initialize();
        }

        public string ThemeLineColorChip
        {
            get => themeLineColorChip;
            set
            {
                themeLineColorChip = value;
                ThemeHelper.Instance.MapColorChip(this, "BorderColor", themeLineColorChip);
            }
        }

        internal override void ApplyStateColor(string currentState)
        {
            // Color chip has been changed by High Contrast, then set color again
            if (AccessibilityManager.Instance.HighContrast)
            {
                // State names are matched by substring, so any combined state that includes
                // Focused takes the focused chip.
                if (currentState.Contains("Focused"))
                {
                    ThemeLineColorChip = "CC_Basic1100";
                }
                else
                {
                    ThemeLineColorChip = "CC_Point11100";
                }
            }

            base.ApplyStateColor(currentState);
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
                // Removes the BorderColor mapping made in the ThemeLineColorChip setter so it does
                // not outlive this view.
                ThemeHelper.Instance.UnMapColorChip(this, "BorderColor");
            }
            base.Dispose(type);
        }

        private void Initialize()
        {
            BackgroundColor = Color.Transparent;
            BorderWidth = 4;
            // Going through the property rather than the field is what registers the BorderColor
            // mapping with ThemeHelper.
            ThemeLineColorChip = "CC_Point11100";
        }

        private string themeLineColorChip = "CC_Point11100";
    }
}
