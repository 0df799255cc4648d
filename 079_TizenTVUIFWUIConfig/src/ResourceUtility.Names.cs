namespace Tizen.TV.UIFW.UIConfig
{
    public static partial class ResourceUtility
    {
        /// <summary>Whether the FLUX toolkit's colour theme is in use (set while the toolkit is initialised).</summary>
        public static bool IsFlux { get; set; }

        /// <summary>
        /// Colour chips by short name: a base chip and its opacity in tenths (1 for the full chip), as
        /// ColorChipTable names them ("Basic17": "CC_Basic170").
        /// </summary>
        public static class ColorChips
        {
            public const string Basic11 = "CC_Basic1100";
            public const string Basic15 = "CC_Basic150";
            public const string Basic17 = "CC_Basic170";
            public const string Basic18 = "CC_Basic180";
            public const string BG = "CC_BG4100";
        }

        /// <summary>The resolutions that the common images are made for.</summary>
        public enum ResourceSizes
        {
            R_1080x1080,
        }

        /// <summary>The path of a common UI image made for a resolution (the TV holds one set, as GetCommonResourcePath).</summary>
        public static string GetCommonResourcePath(string fileName, ResourceSizes size) => GetCommonResourcePath(fileName);

        /// <summary>The shapes of the plates, by name.</summary>
        public static class ResourcePaths
        {
            public const string Rect = "Rect";
        }

        /// <summary>Drawable images. Its one importer (047's PPopupToast03, by an alias) names none of them.</summary>
        public static class DrawablePaths
        {
        }
    }
}
