/*
 * Stores a mapping from a state key to a color preset name and lets it be cloned, with ColorPreset
 * wrapping a ColorPresetTable.
 */
using System.Collections.Generic;

namespace Tizen.TV.FLUX.Component
{
    public class ColorPreset
    {
        public ColorPresetTable ColorPresetSet = new ColorPresetTable();

        public ColorPreset()
        {

        }

        /// <summary>
        /// Returns a base ColorPreset even when called on a subclass, carrying a separate table so
        /// that later edits to either one stay apart.
        /// </summary>
        public ColorPreset Clone()
        {
            ColorPreset cp = new ColorPreset();
            cp.ColorPresetSet = ColorPresetSet.Clone();
            return cp;
        }
    }

    public class ColorPresetTable
    {
        Dictionary<string, string> ColorSet = new Dictionary<string, string>();

        /// <returns>Returns null if state is not found.</returns>
        public string this[string state]
        {
            get
            {
                if (ColorSet.TryGetValue(state, out string colorSetName))
                    return colorSetName;
                else
                    return null;
            }

            set
            {
                // Assigning an existing state overwrites its name. A null state throws
                // ArgumentNullException here and in the getter.
                ColorSet[state] = value;
            }
        }

        public ColorPresetTable Clone()
        {
            ColorPresetTable cpt = new ColorPresetTable();

            foreach (var pair in ColorSet)
            {
                cpt[pair.Key] = pair.Value;
            }

            return cpt;
        }
    }
}
