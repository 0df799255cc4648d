/*
 * Picker with a variable layout: its overrides let columns be added or removed at a given
 * position. Each create hook registers the new spin control or delimiter under SpinControlV{index}
 * or Delimiter{index} mapped to 1-{index}, and adds it to SpinControlList or TextBoxList. Each
 * destroy hook undoes those steps.
 */
using System.Collections.Generic;
using Tizen.NUI;
using Tizen.NUI.BaseComponents;

namespace Tizen.TV.FLUX.Component
{
    /// <summary>
    /// The class to create the date/time pickers, which can be configured by the format text.
    /// </summary>
    /// <since_tizen> 6 </since_tizen>
    public class PBasicPicker01 : PickerPresetBase
    {
        /// <since_tizen> 6 </since_tizen>
        public PBasicPicker01()
        {
            Initialize();
        }
        internal override void CreateSpinControlV(Dictionary<string, ComponentBase> elements, Dictionary<string, string> ElementName, int index)
        {
            var spinControlV = CreateSpinControlVByIndex(elements, ElementName, index);
            // Tracks the new control so the matching destroy call can remove it from the list.
            SpinControlList.Add(spinControlV);
        }
        internal override void DestroySpinControlV(Dictionary<string, ComponentBase> elements, Dictionary<string, string> ElementName, int index)
        {
            // For example, index 2 looks for the key SpinControlV2 and removes the element stored
            // at 1-2.
            string nameOfElement = $"SpinControlV{index}";
            // If the key is not registered, nothing is removed, so a second destroy call for the
            // same index has no effect.
            if (ElementName.ContainsKey(nameOfElement))
            {
                ElementName.Remove(nameOfElement);
                var hashKeyString = $"1-{index}";
                // The indexer throws KeyNotFoundException when 1-{index} is missing. If the stored
                // element is not a SpinControlV, the cast gives null and the element is dropped
                // from the dictionary without being disposed.
                var spinControlV = elements[hashKeyString] as SpinControlV;
                if(spinControlV != null)
                {
                    SpinControlList.Remove(spinControlV);
                    spinControlV.Dispose();
                }
                elements.Remove(hashKeyString);
            }
        }
        internal override void CreateDelimiter(Dictionary<string, ComponentBase> elements, Dictionary<string, string> ElementName, int index)
        {
            var delimiter = CreateDelimiterByIndex(elements, ElementName, index);
            // Tracks the delimiter in TextBoxList so DestroyDelimiter can remove it.
            TextBoxList.Add(delimiter);
        }
        internal override void DestroyDelimiter(Dictionary<string, ComponentBase> elements, Dictionary<string, string> ElementName, int index)
        {
            string nameOfElement = $"Delimiter{index}";
            if (ElementName.ContainsKey(nameOfElement))
            {
                ElementName.Remove(nameOfElement);
                var hashKeyString = $"1-{index}";
                // Follows the same steps as DestroySpinControlV, but casts to TextBox and updates
                // TextBoxList.
                var delimiter = elements[hashKeyString] as TextBox;
                if (delimiter != null)
                {
                    TextBoxList.Remove(delimiter);
                    delimiter.Dispose();
                }
                elements.Remove(hashKeyString);
            }
        }
        private void Initialize()
        {
            
        }
    }
}
