/*
 * Lazily created shared helper that progress-bar components call to do their common work. It sizes
 * a root layout to its component and reads or writes the min, max and current values of the
 * "ProgressBar" element, chosen by a string key. It also sets label text, showing hidden labels,
 * and gets or sets label colour chips. Every method takes the component as an argument, so the
 * helper itself keeps no state except the instance.
 */
using System.Collections.Generic;
using Tizen.NUI;
using Tizen.NUI.BaseComponents;

namespace Tizen.TV.FLUX.Component
{
    internal class ProgressBarCommonUtility
    {
        /// <summary>
        /// Created on the first Instance access; Dispose sets it back to null so the next access
        /// builds a new one.
        /// </summary>
        private static ProgressBarCommonUtility instance = null;
        public static ProgressBarCommonUtility Instance
        {
            get
            {
                if (instance == null)
                {
                    instance = new ProgressBarCommonUtility();
                }
                return instance;
            }
        }
        public static void Dispose()
        {
            instance = null;
        }

        public void UpdateLayout(Component progeressComponent, Dictionary<string, string> elementName, Dictionary<string, ComponentBase> elements)
        {
            // Nothing is laid out for a null component or while its width or height is zero or
            // negative.
            if (progeressComponent == null || progeressComponent.Size2D.Width <= 0 || progeressComponent.Size2D.Height <= 0)
            {
                return;
            }

            if (elementName == null || elements == null)
            {
                return;
            }

            Tizen.Log.Fatal("TV.FLUX.Component", "--------------, name = " + progeressComponent.Name + ", w = " + progeressComponent.Size2D.Width.ToString() + ", h = " + progeressComponent.Size2D.Height.ToString());

            string rootKey;
            ComponentBase rootLayout;

            // Two-step lookup: elementName maps "RootLayout" to a key, and elements maps that key
            // to the component. For example, "RootLayout" maps to "Root", which maps to the
            // layout; if either entry is missing, nothing happens.
            if (true == elementName.TryGetValue("RootLayout", out rootKey) && true == elements.TryGetValue(rootKey, out rootLayout))
            {
                Layout layout = rootLayout as Layout;
                if (layout != null)
                {
                    // The root layout fills the component from its top-left corner before being
                    // laid out.
                    layout.Size2D = progeressComponent.Size2D;
                    layout.Position2D = new NUI.Position2D(0, 0);
                    layout.UpdateLayout();
                }
            }
        }

        public int GetNumberValue(Component progeressComponent, string valueType)
        {
            // Returns 0 for a null component, a missing "ProgressBar" element or an unrecognised
            // valueType; only "MinValue", "MaxValue" and "CurrentValue" are read.
            int retVal = 0;
            ProgressBar progressbar = progeressComponent?.GetElement("ProgressBar") as ProgressBar;

            if (progressbar != null)
            {
                switch (valueType)
                {
                    case "MinValue":
                        retVal = progressbar.MinValue;
                        break;
                    case "MaxValue":
                        retVal = progressbar.MaxValue;
                        break;
                    case "CurrentValue":
                        retVal = progressbar.CurrentValue;
                        break;
                    default:
                        Tizen.Log.Fatal("TV.FLUX.Component", "wrong value type used : " + valueType);
                        break;
                }
            }
            return retVal;
        }

        public void SetNumberValue(Component progeressComponent, int value, string valueType)
        {
            // Uses the same three keys as GetNumberValue; in any other case nothing changes.
            ProgressBar progressbar = progeressComponent?.GetElement("ProgressBar") as ProgressBar;

            if (progressbar != null)
            {
                switch (valueType)
                {
                    case "MinValue":
                        progressbar.MinValue = value;
                        break;
                    case "MaxValue":
                        progressbar.MaxValue = value;
                        break;
                    case "CurrentValue":
                        progressbar.CurrentValue = value;
                        break;
                    default:
                        Tizen.Log.Fatal("TV.FLUX.Component", "wrong value type used : " + valueType);
                        break;
                }
            }
        }

        public void SetTextValue(Component progeressComponent, string value, string target)
        {
            // A null target returns before any logging or lookup.
            if (target == null)
            {
                return;
            }

            Tizen.Log.Fatal("Tizen.TV.FLUX.Component", target + " ==> \"" + value + "\"");

            TextBox label = progeressComponent?.GetElement(target) as TextBox;
            if (label != null)
            {
                label.Text = value;
                // A visible label only gets its text. A hidden one is shown with its parent, and
                // then the whole component is laid out again.
                if (label.Visibility == false)
                {
                    label.Show();
                    View parent = label.GetParent() as View;
                    if (parent != null)
                    {
                        // Exceptional case (equalizer's Balance label), A label has own layout with record view. So, one more calling Show.
                        parent.Show();
                    }
                    progeressComponent.UpdateLayout();
                }
            }
        }

        public string GetLabelThemeTextColorChip(Component progeressComponent, string name)
        {
            TextBox label = progeressComponent?.GetElement(name) as TextBox;
            if (label != null)
            {
                return label.ThemeTextColorChip;
            }
            // Returns an empty string, not null, when the label is missing.
            return string.Empty;
        }

        public void SetLabelThemeTextColorChip(Component progeressComponent, string name, string colorChip)
        {
            TextBox label = progeressComponent?.GetElement(name) as TextBox;
            if (label != null)
            {
                label.ThemeTextColorChip = colorChip;
            }
        }
    }
}
