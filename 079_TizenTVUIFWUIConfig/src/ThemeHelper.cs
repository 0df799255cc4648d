using System;
using System.Collections.Generic;
using System.Reflection;

namespace Tizen.TV.UIFW.UIConfig
{
    /// <summary>
    /// Keeps view colours in step with the colour theme: a property mapped to a colour chip takes the
    /// chip's colour from ColorChipTable now and again whenever the theme changes.
    /// </summary>
    public class ThemeHelper
    {
        private static readonly ThemeHelper instance = new ThemeHelper();

        private class Mapping
        {
            public WeakReference Target;
            public PropertyInfo Property;
            public string ColorChip;
        }

        private readonly List<Mapping> mappings = new List<Mapping>();

        private ThemeHelper()
        {
        }

        public static ThemeHelper Instance => instance;

        /// <summary>Raised after the theme changed, with the new theme's name.</summary>
        public event EventHandler<string> ThemeChanged;

        /// <summary>Sets the target's colour property from the chip and keeps it mapped to that chip.</summary>
        public void MapColorChip(object target, string propertyName, string colorChip)
        {
            // A control maps its parts' colours before it has made them: there is nothing to colour yet.
            if (target == null)
            {
                return;
            }
            var property = target.GetType().GetProperty(propertyName, BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance);
            if (property == null)
            {
                throw new ArgumentException("No property " + propertyName + " on " + target.GetType().Name);
            }
            var mapping = Find(target, propertyName);
            if (mapping == null)
            {
                mapping = new Mapping { Target = new WeakReference(target), Property = property };
                mappings.Add(mapping);
            }
            mapping.ColorChip = colorChip;
            Apply(target, mapping);
        }

        /// <summary>Points an existing mapping at another chip (maps it if it was not mapped).</summary>
        public void ChangeColorchip(object target, string propertyName, string colorChip) => MapColorChip(target, propertyName, colorChip);

        /// <summary>Stops following the theme for the target's property; its colour stays as it is.</summary>
        public void UnMapColorChip(object target, string propertyName)
        {
            mappings.RemoveAll(m => !m.Target.IsAlive || (ReferenceEquals(m.Target.Target, target) && m.Property.Name == propertyName));
        }

        /// <summary>Switches ColorChipTable to the theme, recolours every mapped property and raises ThemeChanged.</summary>
        internal void ChangeTheme(string theme)
        {
            ColorChipTable.Instance.ChangeDictionary(theme);
            mappings.RemoveAll(m => !m.Target.IsAlive);
            foreach (var mapping in mappings.ToArray())
            {
                var target = mapping.Target.Target;
                if (target != null)
                {
                    Apply(target, mapping);
                }
            }
            ThemeChanged?.Invoke(this, theme);
        }

        private Mapping Find(object target, string propertyName) =>
            mappings.Find(m => ReferenceEquals(m.Target.Target, target) && m.Property.Name == propertyName);

        private static void Apply(object target, Mapping mapping) =>
            mapping.Property.SetValue(target, ColorChipTable.Instance.GetColor(mapping.ColorChip));
    }
}
