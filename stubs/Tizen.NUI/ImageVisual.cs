// Stand-in for Tizen.NUI.ImageVisual and RelativeVector4: an image's visual description (its url, mask
// and how it fills its view), kept as a property map; nothing renders it.
namespace Tizen.NUI
{
    public class ImageVisual : VisualMap
    {
        public string URL { get; set; }
        public string AlphaMaskURL { get; set; }
        public VisualFittingModeType VisualFittingMode { get; set; }

        public new PropertyMap OutputVisualMap
        {
            get
            {
                var map = new PropertyMap();
                map.Add("url", new PropertyValue(URL ?? ""));
                if (AlphaMaskURL != null)
                    map.Add("alphaMaskUrl", new PropertyValue(AlphaMaskURL));
                map.Add("visualFittingMode", new PropertyValue((int)VisualFittingMode));
                return map;
            }
        }
    }

    /// <summary>A rectangle in fractions of a whole (x, y, width, height, each 0..1).</summary>
    public class RelativeVector4 : Vector4
    {
        public RelativeVector4() { }
        public RelativeVector4(float x, float y, float z, float w) : base(x, y, z, w) { }
    }
}
