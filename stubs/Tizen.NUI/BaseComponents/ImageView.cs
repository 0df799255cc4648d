// Stand-in for Tizen.NUI.BaseComponents.ImageView: keeps its image url and properties; loads and draws
// nothing.
using System;

namespace Tizen.NUI.BaseComponents
{
    public class ImageView : View
    {
        public ImageView() { }
        public ImageView(string url) { ResourceUrl = url; }

        public string ResourceUrl { get; set; } = "";
        public Rectangle Border { get; set; }
        public Vector4 PixelArea { get; set; }
        public bool PreMultipliedAlpha { get; set; }
        public bool SynchronosLoading { get; set; }
        public PropertyMap Image { get; set; }

        public void SetImage(string url) => ResourceUrl = url;

        public event EventHandler<ResourceReadyEventArgs> ResourceReady;

        public class ResourceReadyEventArgs : EventArgs
        {
            public View View { get; set; }
        }
    }
}
