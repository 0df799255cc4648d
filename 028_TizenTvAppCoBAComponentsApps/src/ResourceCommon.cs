/*
 * Plain data classes whose public fields Json.NET serializes under their own names, forming the
 * descriptors that ResourceApps builds.
 */
namespace Tizen.Tv.App.CoBA.Components.Apps
{
    public class ResourceCommon
    {
        public string title = null;
        public string focused_icon = null;
        public string unfocused_icon = null;
        public string type = null;
    }

    /// <summary>
    /// Starts with type System and an extension whose dim is false.
    /// </summary>
    public sealed class ResourceLauncher : ResourceCommon
    {
        public ResourceLauncher()
        {
            extension = new LauncherExtention();
            type = "System";
        }
        public LauncherExtention extension;

        public sealed class LauncherExtention
        {
            public bool dim = false;
        }
    }

    /// <summary>
    /// Starts with type ImagePreview and an extension with dim and is_lock both false. These
    /// defaults hold unless a ResourceApps builder overwrites them.
    /// </summary>
    public sealed class ResourcePreview : ResourceCommon
    {
        public ResourcePreview()
        {
            extension = new PreviewExtention();
            type = "ImagePreview";
        }
        public PreviewExtention extension;

        public sealed class PreviewExtention
        {
            public bool dim = false;
            public bool is_lock = false;
        }
    }
}
