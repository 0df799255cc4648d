// Stand-in for Tizen.NUI.BaseComponents.ImageView: keeps its image url and properties; loads and draws
// nothing.
using System;

namespace Tizen.NUI.BaseComponents
{
    public class ImageView : View
    {
        public ImageView() { }
        public ImageView(string url) { ResourceUrl = url; }

        public string ResourceUrl
        {
            get => resourceUrl;
            set
            {
                resourceUrl = value;
                // The image is "loaded" (read when asked) on the main loop after the url is set.
                if (ResourcesLoaded != null)
                    Tizen.Applications.AppHost.Post(() => ResourcesLoaded?.Invoke(this, EventArgs.Empty));
            }
        }
        private string resourceUrl = "";

        /// <summary>Raised on the main loop after a url is set, when the view's resources are ready.</summary>
        public event EventHandler ResourcesLoaded;
        public Rectangle Border { get; set; }
        public Vector4 PixelArea { get; set; }
        public bool PreMultipliedAlpha { get; set; }
        public bool SynchronosLoading { get; set; }
        public PropertyMap Image { get; set; }

        public void SetImage(string url) => ResourceUrl = url;

        public enum LoadingStatusType
        {
            Preparing,
            Ready,
            Failed,
        }

        /// <summary>Ready when the url names an image file that is there, Failed when it does not, Preparing without a url.</summary>
        public LoadingStatusType LoadingStatus
        {
            get
            {
                if (string.IsNullOrEmpty(ResourceUrl))
                    return LoadingStatusType.Preparing;
                return System.IO.File.Exists(ResourceUrl) ? LoadingStatusType.Ready : LoadingStatusType.Failed;
            }
        }

        public ReleasePolicyType ReleasePolicy { get; set; } = ReleasePolicyType.Detached;
        public string AlphaMaskURL { get; set; }

        /// <summary>An animated image's frames: there are none to run here.</summary>
        public void Play() { }
        public void Pause() { }
        public void Stop() { }
        public void Reload() { }

        /// <summary>The image's own size, read from a PNG file's header (0 when it is no PNG file that is there).</summary>
        public Vector3 GetNaturalSize()
        {
            try
            {
                if (!string.IsNullOrEmpty(ResourceUrl) && System.IO.File.Exists(ResourceUrl))
                {
                    var header = new byte[24];
                    using (var file = System.IO.File.OpenRead(ResourceUrl))
                    {
                        if (file.Read(header, 0, 24) == 24 && header[1] == 'P' && header[2] == 'N' && header[3] == 'G')
                        {
                            int width = header[16] << 24 | header[17] << 16 | header[18] << 8 | header[19];
                            int height = header[20] << 24 | header[21] << 16 | header[22] << 8 | header[23];
                            return new Vector3(width, height, 0);
                        }
                    }
                }
            }
            catch (System.IO.IOException)
            {
            }
            return new Vector3(0, 0, 0);
        }

        public event EventHandler<ResourceReadyEventArgs> ResourceReady;

        public class ResourceReadyEventArgs : EventArgs
        {
            public View View { get; set; }
        }
    }
}
