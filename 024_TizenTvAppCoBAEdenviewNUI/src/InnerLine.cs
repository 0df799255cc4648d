/*
 * Transparent component drawn as a 4-unit border whose color comes from a theme color chip. The
 * chip is mapped to BorderColor again each time ThemeLineColorChip is set. ApplyStateColor picks
 * one chip when focused and another when unfocused, and explicit disposal removes the mapping.
 */
using Tizen.NUI;
using Tizen.TV.FLUX.Component;

namespace Tizen.Tv.App.CoBA.Edenview.NUI
{
    internal class InnerLine : Component
    {
        string themeLineColorChip = "CC_Point11100";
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
                TV.UIFW.UIConfig.ThemeHelper.Instance.MapColorChip(this, "BorderColor", themeLineColorChip);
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

            // Only explicit disposal touches the theme helper; finalizer-driven disposal skips the
            // unmapping.
            if (type == DisposeTypes.Explicit)
            {
                themeLineColorChip = null;
                TV.UIFW.UIConfig.ThemeHelper.Instance.UnMapColorChip(this, "BorderColor");
            }

            base.Dispose(type);
        }
        private void Initialize()
        {
            this.BackgroundColor = Color.Transparent;
            this.BorderWidth = 4;
            ThemeLineColorChip = "CC_Point11100";
        }
    }
}
