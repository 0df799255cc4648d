/*
 * Keeps one static table of font color presets by name. Registration keeps the first preset stored
 * under a name and only logs later attempts with that name. The stored object is the caller's own
 * instance. Lookups return a Clone, so setting states on what a caller gets back doesn't change
 * the registered entry.
 */
using System;
using System.Collections.Generic;

namespace Tizen.TV.FLUX.Component
{
    public class FontColorPresetManager
    {
        internal static Dictionary<string, FontColorPreset> colorThemeDic = new Dictionary<string, FontColorPreset>();

        public static FontColorPreset GetFontColorPreset(string fontColorPreset)
        {
            if (!colorThemeDic.TryGetValue(fontColorPreset, out FontColorPreset colorTheme))
            {
                // An unknown name throws ArgumentNullException rather than KeyNotFoundException.
                throw new ArgumentNullException("You enter wrong ColorSetName, We don't have " + fontColorPreset);
            }

            return colorTheme.Clone();
        }

        public static void RegisterColorThemePreSet(string userPresetName, FontColorPreset fontColorPreset)
        {
            if (!colorThemeDic.ContainsKey(userPresetName))
            {
                colorThemeDic.Add(userPresetName, fontColorPreset);
            }
            else
            {
                Tizen.Log.Error("TV.FLUX.Component", " We already have " + userPresetName);
            }
        }
    }
}
