using Tizen.NUI;
using Tizen.NUI.BaseComponents;
using Tizen.NUI.Components;
using Tizen.TV.FLUX;

namespace Tizen.TV.FLUX.Component
{
    /// <summary>
    /// Info Tray 01 Preset
    /// </summary>
    /// <since_tizen> 8 </since_tizen>
    public class CInfoTray01 : InfoTrayPreset
    {
        /// <summary>
        /// Constructor of Info Tray 01 Preset
        /// </summary>
        /// <since_tizen> 8 </since_tizen>
        public CInfoTray01()
        {
            Initialize();
        }

        private void Initialize()
        {
            // RootLayout
            ElementName["RootLayout"] = "1";
            Layout layout = CreateLayout("1", LayoutTypes.FlexH);
            layout.LayoutParam.Align = Aligns.Center;

            // The height is fixed at 4 units to match AdditionalInfo1UnitHeight. The width wraps
            // its contents, so an empty tray takes no width.
            layout.UnitSizeHeight = 4;
            layout.LayoutParam.HeightResizePolicy = ResizePolicyTypes.Reserved;
            layout.LayoutParam.WidthResizePolicy = ResizePolicyTypes.Wrap;

            /// Empty container
        }
    }
}
