using Tizen.NUI;
using Tizen.NUI.BaseComponents;
using Tizen.TV.FLUX;

namespace Tizen.TV.FLUX.Component
{
    /// <summary>
    /// Image Tile Basic Base Preset <br />
    /// This class is the base class of all image tile basic presets.
    /// </summary>
    /// <since_tizen> 8 </since_tizen>
    public class CImageTileBasicBase : ImageTilePreset
    {
        /// <summary>
        /// Constructor of Image Tile Basic Base Preset <br/>
        /// Structure: MainImage(ImageBox), AdditionalArea
        /// </summary>
        /// <since_tizen> 8 </since_tizen>
        public CImageTileBasicBase()
        {
            ElementName["RootLayout"] = "1";
            // The names of all child elements start with "1-" and nest under this root layout.
            CreateLayout("1", LayoutTypes.Frame);

            /// MainImage
            ElementName["MainImage"] = "1-2";
            ImageBox ImageBox_MainImage = CreateImageBox("1-2");
            // The disabled opacity is applied only when the image box was actually created.
            if (ImageBox_MainImage != null)
            {
                StateUtility.UpdateDisabledOpacityValue(ImageBox_MainImage, Constant.OPACITY_DIM);
            }

            /// AdditionalArea being Containers
            ElementName[ADDITIONALAREA] = "1-3";
            // This is the container that the checkbox, info tray and additional info elements use
            // as their parent.
            CreateComponentBase("1-3");
        }
    }
}
