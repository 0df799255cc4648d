using Tizen.NUI;
using Tizen.NUI.BaseComponents;

namespace Tizen.TV.FLUX.Component
{
    /// <summary>
    /// The base class for the pagination components.
    /// </summary>
    /// <since_tizen> 6 </since_tizen>
    public class PaginationPresetBase : PresetBase
    {
        /// <since_tizen> 6 </since_tizen>
        public string PaginationResourceURL { get; set; } = Tizen.TV.UIFW.UIConfig.ResourceUtility.GetCommonResourcePath("i_img_pagination_nf");
        /// <since_tizen> 6 </since_tizen>
        public PaginationPresetBase()
        {
            Initialize();
        }
        /// <summary>
        /// The virtual function to create the each dot of the pagination component.
        /// </summary>
        /// <param name="index"> The index of the dot of the pagination component. </param>
        /// <since_tizen> 6 </since_tizen>
        public virtual void CreateImage(int index)
        {

        }
        private void Initialize()
        {
            ElementName["RootLayout"] = "1";
            // The dots are laid out in a centered horizontal row with a G0 gap, and their order is
            // kept.
            Layout rootLayout = CreateLayout(ElementName["RootLayout"], LayoutTypes.FlexH);
            rootLayout.LayoutParam.ItemGap = Constant.G0;
            rootLayout.LayoutParam.Align = Aligns.Center;
            rootLayout.LayoutParam.Rearrange = RearrangeRules.Off;
        }
    }
}
