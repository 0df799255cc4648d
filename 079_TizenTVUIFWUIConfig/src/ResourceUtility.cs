namespace Tizen.TV.UIFW.UIConfig
{
    /// <summary>
    /// Where the TV's UI resources are, and the display settings that the UI libraries report.
    /// </summary>
    public static partial class ResourceUtility
    {
        /// <summary>The TV's common UI images (highlights, icons, component images).</summary>
        private const string CommonResourceRoot = "/usr/share/resources/image/";

        /// <summary>The path of a common UI image, from its path under the common image folder.</summary>
        public static string GetCommonResourcePath(string fileName) => CommonResourceRoot + fileName;

        /// <summary>The path of an app's own UI image: the images folder of the package's resources.</summary>
        public static string GetResourcePath(string packageId, string fileName) =>
            Tizen.Applications.AppHost.PackageRoot(packageId) + "/res/images/" + fileName;

        /// <summary>Whether the UI takes the high-dimension (4K) resources; set before any resource loads.</summary>
        public static bool IsHighDimension { get; set; }

        private static bool isHighContrast;

        /// <summary>
        /// Whether the high-contrast setting is on. Setting it switches the colour chips to the
        /// high-contrast theme (or back to the default dark theme).
        /// </summary>
        public static bool IsHighContrast
        {
            get => isHighContrast;
            set
            {
                if (isHighContrast == value)
                {
                    return;
                }
                isHighContrast = value;
                // The theme names are those of ColorChipTable.
                ThemeHelper.Instance.ChangeTheme(value ? "HIGHCONTRAST_THEME" : "DARK_THEME");
            }
        }
    }
}
