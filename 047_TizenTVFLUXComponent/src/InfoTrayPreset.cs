using System;
using System.Linq;
using Tizen.NUI;
using Tizen.NUI.BaseComponents;
using Tizen.NUI.Components;
using Tizen.NUI.Binding;
using Tizen.TV.UIFW.UIConfig;

namespace Tizen.TV.FLUX.Component
{
    /// <summary>
    /// Info Tray Preset
    /// </summary>
    /// <remarks> Always include all required elements in your info tray preset. </remarks>
    /// <since_tizen> 8 </since_tizen>
    public class InfoTrayPreset : PresetBase
    {
        /// <since_tizen> 8 </since_tizen>
        public InfoTrayPreset()
        {
        }

        /// <summary>
        /// Sets image index to retrieve the right image
        /// </summary>
        /// <param name="imageIndex"> Index value. Ranges from 1 to 5. </param>
        /// <since_tizen> 8 </since_tizen>
        public void InitializeImageBox(int imageIndex)
        {
        }
    }
}
