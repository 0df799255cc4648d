/*
 * Checks the colour-chip table and theme mapping. A chip lookup resolves from the current theme,
 * falls back to the dark theme, or throws for an unknown chip. A view property mapped to a chip
 * follows theme switches until it is unmapped. High contrast selects the theme and is always
 * turned off again in a finally block, since the table and the helper are shared instances.
 */
using System;
using Tizen.NUI;
using Tizen.NUI.BaseComponents;
using Tizen.TV.UIFW.UIConfig;
using Xunit;

namespace FrontEnd.Tests
{
    /// <summary>The colour chips and their themes (079).</summary>
    public class UIConfigTests
    {
        [Fact]
        public void ColorChipComesFromTheCurrentThemeElseFromTheDarkThemeAndAnUnknownChipIsAnError()
        {
            var table = ColorChipTable.Instance;
            // Outside high contrast the dark theme is current. This chip is white at 0.7 alpha
            // there and fully opaque in high contrast.
            Assert.Equal(new Color(1, 1, 1, 0.7f), table.GetColor("CC_Basic170"));

            try
            {
                // High contrast on: the high-contrast theme is the current one.
                ResourceUtility.IsHighContrast = true;
                Assert.Equal(new Color(1, 1, 1, 1), table.GetColor("CC_Basic170"));
                // A chip the high-contrast theme lacks comes from the dark theme.
                Assert.Equal(new Color(0, 0, 0, 0), table.GetColor("CC_BG200"));
                // Naming a theme explicitly reads that theme, whichever theme is current.
                Assert.Equal(new Color(0, 0, 0, 1), table.GetColor("LIGHT_THEME", "CC_Basic1100"));

                // The error message names the missing chip. A name without the CC_ prefix is
                // unknown as well, even in an explicitly named theme.
                var error = Assert.Throws<ArgumentException>(() => table.GetColor("CC_Basic3100"));
                Assert.Contains("CC_Basic3100", error.Message);
                Assert.Throws<ArgumentException>(() => table.GetColor("DARK_THEME", "Basic1100"));
            }
            finally
            {
                ResourceUtility.IsHighContrast = false;
            }
            // The value is back to 0.7 once high contrast is off, so the lookup follows the live
            // setting.
            Assert.Equal(new Color(1, 1, 1, 0.7f), table.GetColor("CC_Basic170"));
        }

        [Fact]
        public void MappedColourFollowsTheThemeUntilUnmapped()
        {
            var label = new TextLabel();
            string changedTo = null;
            EventHandler<string> changed = (s, theme) => changedTo = theme;
            ThemeHelper.Instance.ThemeChanged += changed;
            try
            {
                // Mapping sets the property at once from the current theme and keeps updating it
                // on each theme change.
                ThemeHelper.Instance.MapColorChip(label, "TextColor", "CC_Basic150");
                Assert.Equal(new Color(1, 1, 1, 0.5f), label.TextColor);

                ResourceUtility.IsHighContrast = true;
                // Turning high contrast on raises ThemeChanged with the theme name, and mapped
                // properties are already updated when the setter returns.
                Assert.Equal("HIGHCONTRAST_THEME", changedTo);
                Assert.Equal(new Color(1, 1, 1, 1), label.TextColor);

                // After unmapping, the colour keeps its last high-contrast value when the theme
                // returns to dark.
                ThemeHelper.Instance.UnMapColorChip(label, "TextColor");
                ResourceUtility.IsHighContrast = false;
                Assert.Equal("DARK_THEME", changedTo);
                Assert.Equal(new Color(1, 1, 1, 1), label.TextColor);
            }
            finally
            {
                ThemeHelper.Instance.ThemeChanged -= changed;
                ResourceUtility.IsHighContrast = false;
            }
        }
    }
}
