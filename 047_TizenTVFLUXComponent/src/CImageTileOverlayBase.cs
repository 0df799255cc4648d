using Tizen.NUI;
using Tizen.NUI.BaseComponents;
using Tizen.TV.FLUX;

namespace Tizen.TV.FLUX.Component
{
    /// <summary>
    /// Image Tile Overlay Base Preset <br />
    /// This is the base class of all image tile overlay presets.
    /// </summary>
    /// <since_tizen> 8 </since_tizen>
    public class CImageTileOverlayBase : ImageTilePreset
    {
        /// <since_tizen> 8 </since_tizen>
        public int TextTileDefaultUnitHeight = 8;

        /// <summary>
        /// Constructor of Image Tile Overlay Base Preset
        /// </summary>
        /// <remarks> Overlap text tile on image tile basic. </remarks>
        /// <since_tizen> 8 </since_tizen>
        public CImageTileOverlayBase()
        {
            /// RootLayout
            ElementName["RootLayout"] = "1";
            CreateLayout("1", LayoutTypes.Frame);
            // These Record calls break down the time spent on each build step under the tracker
            // started by ImageTilePreset.
            performanceTracker.Record(string.Format("{0} CImageTileOverlayBase - RootLayout", this));

            /// MainImage
            ElementName["MainImage"] = "1-2";
            ImageBox ImageBox_MainImage = CreateImageBox("1-2");
            if (ImageBox_MainImage != null)
            {
                StateUtility.UpdateDisabledOpacityValue(ImageBox_MainImage, Constant.OPACITY_DIM);
            }
            performanceTracker.Record(string.Format("{0} CImageTileOverlayBase - MainImage", this));

            /// AdditionalArea being Containers
            ElementName[ADDITIONALAREA] = "1-3";
            CreateComponentBase("1-3");
            performanceTracker.Record(string.Format("{0} CImageTileOverlayBase - AdditionalArea", this));

            ///CheckBox
            ElementName[CHECKBOX] = "1-3-1";
            performanceTracker.Record(string.Format("{0} CImageTileOverlayBase - CheckBox", this));

            ///AdditionalInfo1
            ElementName[INFOTRAY] = "1-3-2";
            performanceTracker.Record(string.Format("{0} CImageTileOverlayBase - InfoTray", this));

            ///AdditionalInfo2
            ElementName["AdditionalInfo2"] = "1-3-3";
            ComponentBase ComponentBase_AdditionalInfo2 = CreateComponentBase("1-3-3");
            ComponentBase_AdditionalInfo2.UnitSize = AdditionalInfo2DefaultUnitSize;
            ComponentBase_AdditionalInfo2.ParentOrigin = Tizen.NUI.ParentOrigin.Center;
            ComponentBase_AdditionalInfo2.PivotPoint = Tizen.NUI.PivotPoint.Center;
            ComponentBase_AdditionalInfo2.PositionUsesPivotPoint = true;
            performanceTracker.Record(string.Format("{0} CImageTileOverlayBase - AdditionalInfo2", this));
        }
    }
}
