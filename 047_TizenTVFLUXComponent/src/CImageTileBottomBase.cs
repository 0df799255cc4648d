/*
 * Lays out the shared frame of the bottom image tiles: a vertical flex container with no gap
 * stacks an image area above the slot where subclasses put their text tile. The image area holds
 * the dimmable main image and an additional area. Subclass constructors run after this one. They
 * call the protected helpers to map the checkbox and info tray names and to create the
 * AdditionalInfo2 to AdditionalInfo4 slots inside that area, then add the text tile at "1-2-2".
 */
using Tizen.NUI;
using Tizen.NUI.BaseComponents;
using Tizen.TV.FLUX;

namespace Tizen.TV.FLUX.Component
{
    /// <summary>
    /// Image Tile Bottom Base Preset <br />
    /// This class is the base class of all image tile bottom presets.
    /// </summary>
    /// <since_tizen> 8 </since_tizen>
    public class CImageTileBottomBase : ImageTilePreset
    {
        /// <summary>
        /// This defaults to true, and CImageTileBottom06 sets it to false.
        /// </summary>
        internal bool EnableBottomLine { get; set; } = true;

        /// <summary>
        /// Constructor of Image Tile Bottom Base Preset
        /// </summary>
        /// <since_tizen> 8 </since_tizen>
        public CImageTileBottomBase()
        {
            /// RootLayout
            ElementName["RootLayout"] = "1";
            CreateLayout("1", LayoutTypes.Frame);

            /// FlexContainer for image and text tile
            Layout IT_FlexContainer = CreateLayout("1-2", LayoutTypes.FlexV);
            // A zero gap makes the image container and the text tile sit directly against each
            // other.
            IT_FlexContainer.LayoutParam.ItemGap = 0;

            Layout IT_FlexContainer_ImageContainer = CreateLayout("1-2-1", LayoutTypes.Frame);
            // The image container fills the flex container's width, while its height uses the
            // Shared policy.
            IT_FlexContainer_ImageContainer.LayoutParam.WidthResizePolicy = ResizePolicyTypes.MatchParent;
            IT_FlexContainer_ImageContainer.LayoutParam.HeightResizePolicy = ResizePolicyTypes.Shared;

            /// ImageContainer
            /// MainImage
            ElementName["MainImage"] = "1-2-1-1";
            ImageBox ImageBox_MainImage = CreateImageBox("1-2-1-1");
            if (ImageBox_MainImage != null)
            {
                StateUtility.UpdateDisabledOpacityValue(ImageBox_MainImage, Constant.OPACITY_DIM);
            }

            /// AdditionalArea being Containers
            ElementName[ADDITIONALAREA] = "1-2-1-2";
            CreateComponentBase("1-2-1-2");
        }

        /// <summary>
        /// This overloads the inherited CreateCheckBox(name, presetName) but creates nothing. It
        /// only maps the CHECKBOX name to its slot in the additional area.
        /// </summary>
        protected void CreateCheckBox()
        {
            ElementName[CHECKBOX] = "1-2-1-2-1";
        }

        /// <summary>
        /// This maps only the info tray name, and no element is created here.
        /// </summary>
        protected void CreateAdditionalInfo1()
        {
            ElementName[INFOTRAY] = "1-2-1-2-2";
        }

        protected void CreateAdditionalInfo2()
        {
            /// AdditionalInfo2
            ElementName["AdditionalInfo2"] = "1-2-1-2-3";
            // The slot is a centered square of AdditionalInfo2DefaultUnitSize, which is 15 by 15
            // units by default.
            ComponentBase ComponentBase_AdditionalInfo2 = CreateComponentBase("1-2-1-2-3");
            ComponentBase_AdditionalInfo2.UnitSize = AdditionalInfo2DefaultUnitSize;
            ComponentBase_AdditionalInfo2.ParentOrigin = Tizen.NUI.ParentOrigin.Center;
            ComponentBase_AdditionalInfo2.PivotPoint = Tizen.NUI.PivotPoint.Center;
            ComponentBase_AdditionalInfo2.PositionUsesPivotPoint = true;
        }

        /// <summary>
        /// When isAlignedBottomCenter is true, the slot is centered horizontally and raised by
        /// Padding.Top. Otherwise it sits at the bottom-left, offset by (Padding.Start,
        /// -Padding.Top), which is (1, -1) with the default Padding.
        /// </summary>
        protected void CreateAdditionalInfo3(bool isAlignedBottomCenter = false)
        {
            /// AdditionalInfo3
            /// To align start: AdditionalInfo3 set as ParentOrigin.BottomLeft and have UnitPosition(Padding.Left). x = 0 ~ 
            /// To align end: AdditionalInfo3 set as ParentOrigin.BottomRight and have UnitPosition(-Padding.Right). 0 ~ x = 0
            /// To align center: if isAlignedBottomCenter == true, then ParentOrigin.BottomCenter, PivotPoint.BottomCenter

            ElementName["AdditionalInfo3"] = "1-2-1-2-4";
            ComponentBase ComponentBase_AdditionalInfo3 = CreateComponentBase("1-2-1-2-4");
            ComponentBase_AdditionalInfo3.UnitSizeHeight = AdditionalInfo3UnitHeight;
            if (isAlignedBottomCenter)
            {
                ComponentBase_AdditionalInfo3.UnitPosition = new UnitPosition(0, -Padding.Top);
                ComponentBase_AdditionalInfo3.ParentOrigin = ParentOrigin.BottomCenter;
                ComponentBase_AdditionalInfo3.PivotPoint = Tizen.NUI.PivotPoint.BottomCenter;
                ComponentBase_AdditionalInfo3.PositionUsesPivotPoint = true;
            }
            else
            {
                ComponentBase_AdditionalInfo3.UnitPosition = new UnitPosition(Padding.Start, -Padding.Top);
                ComponentBase_AdditionalInfo3.ParentOrigin = ParentOrigin.BottomLeft;
                ComponentBase_AdditionalInfo3.PivotPoint = Tizen.NUI.PivotPoint.BottomLeft;
                ComponentBase_AdditionalInfo3.PositionUsesPivotPoint = true;
            }
        }

        protected void CreateAdditionalInfo4()
        {
            /// AdditionalInfo4
            ElementName["AdditionalInfo4"] = "1-2-1-2-5";
            ComponentBase ComponentBase_AdditionalInfo4 = CreateComponentBase("1-2-1-2-5");
            ComponentBase_AdditionalInfo4.UnitSizeHeight = AdditionalInfo4UnitHeight;
            // This mirrors the bottom-left case: with the default Padding, the offset is (-1, -1)
            // from the bottom-right corner.
            ComponentBase_AdditionalInfo4.UnitPosition = new UnitPosition(-Padding.Start, -Padding.Top);
            ComponentBase_AdditionalInfo4.ParentOrigin = ParentOrigin.BottomRight;
            ComponentBase_AdditionalInfo4.PivotPoint = Tizen.NUI.PivotPoint.BottomRight;
            ComponentBase_AdditionalInfo4.PositionUsesPivotPoint = true;
        }
    }
}
