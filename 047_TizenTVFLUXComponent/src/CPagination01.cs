using Tizen.NUI;
using Tizen.NUI.BaseComponents;

namespace Tizen.TV.FLUX.Component
{
    /// <summary>
    /// The class to create the pagination component.
    /// </summary>
    /// <since_tizen> 6 </since_tizen>
    public class CPagination01 : PaginationPresetBase
    {
        /// <since_tizen> 6 </since_tizen>
        public CPagination01()
        {
        }
        /// <summary>
        /// The function to create the each dot of the pagination component.
        /// </summary>
        /// <param name="index"> The index of the dot of the pagination component. </param>
        /// <since_tizen> 6 </since_tizen>
        public override void CreateImage(int index)
        {
            // Dot keys are "1-{index}" under the root row, so each index must be unique or it
            // overwrites the previous dot.
            ElementName[$"Image{index}"] = $"1-{index}";
            var imageView = CreateFrameImageBox($"1-{index}");
            imageView.UnitSize = new UnitSize(Constant.G2, Constant.G2);
            // Playing and then stopping with StopFinal leaves the dot on its final frame without
            // animating it.
            imageView.FolderPath = PaginationResourceURL;
            imageView.Play();
            imageView.Stop(FrameImageBox.EndActions.StopFinal);
        }
    }
}
