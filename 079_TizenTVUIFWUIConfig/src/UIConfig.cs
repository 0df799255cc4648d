using Tizen.NUI;

namespace Tizen.TV.UIFW.UIConfig
{
    /// <summary>
    /// The UI's display settings: the scale of the screen against the 1080-line screen the UI is
    /// designed for, and the corner radius of rounded plates (in layout units).
    /// </summary>
    public static class UIConfig
    {
        private const float DesignHeight = 1080.0f;

        public static float ScaleFactor => Window.Instance.WindowSize.Height / DesignHeight;

        public static int UIRadius => 1;
    }

    /// <summary>The UI theme's aspect settings. Its one importer (047's InnerLine, by an alias) names no member of it.</summary>
    public static class ThemeAspect
    {
    }

    /// <summary>The UI theme's animation settings. Its one importer (047's InnerLine, by an alias) names no member of it.</summary>
    public static class ThemeAnimation
    {
    }
}
