using System.Collections.Generic;

namespace Tizen.TV.NUI
{
    /// <summary>A colour chip for each state name ("Normal", "Focused", ...).</summary>
    public class ColorPresetTable
    {
        private readonly Dictionary<string, string> colorSet = new Dictionary<string, string>();

        /// <returns>The state's chip, or null when the table has none for it.</returns>
        public string this[string state]
        {
            get => colorSet.TryGetValue(state, out string chip) ? chip : null;
            set => colorSet[state] = value;
        }

        public ColorPresetTable Clone()
        {
            var table = new ColorPresetTable();
            foreach (var pair in colorSet)
            {
                table[pair.Key] = pair.Value;
            }
            return table;
        }
    }

    /// <summary>
    /// The text presets (FontStyle): for each text style of the TV's typography, its font and its
    /// colour chip per state. "R_BLACKTEXT_*" texts are in the dark colour (chip Basic2 at 100%),
    /// "R_WHITETEXT_*" ones in the light colour (Basic1 at 100%), in every state.
    /// </summary>
    internal static class ColorPresetManager
    {
        private const string FontFamily = "QuavilorOneUI_400";
        private static readonly string[] Styles = { "DISPLAY", "HEADLINE1", "HEADLINE2", "TITLE1", "TITLE2", "BODY1", "BODY2", "BODY3", "CALLOUT1", "CALLOUT2", "CAPTION" };
        private static readonly string[] States = { "Normal", "Focused", "Selected", "Disabled", "Disable", "DisableFocused" };

        private static readonly Dictionary<string, ColorPreset> presets = Build();

        private static Dictionary<string, ColorPreset> Build()
        {
            var table = new Dictionary<string, ColorPreset>();
            foreach (var (family, chip) in new[] { ("R_BLACKTEXT_", "CC_Basic2100"), ("R_WHITETEXT_", "CC_Basic1100") })
            {
                foreach (var style in Styles)
                {
                    var preset = new ColorPreset { FontFamily = FontFamily };
                    foreach (var state in States)
                    {
                        preset.ColorPresetSet[state] = chip;
                    }
                    table[family + style] = preset;
                }
            }
            return table;
        }

        /// <summary>A copy of the named preset, or null when there is none.</summary>
        public static ColorPreset GetColorPreset(string name)
        {
            return name != null && presets.TryGetValue(name, out var preset) ? preset.Clone() : null;
        }
    }
}
