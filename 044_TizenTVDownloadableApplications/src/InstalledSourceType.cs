namespace Tizen.TV.DownloadableApplications
{
    /// <summary>
    /// Where an installed app came from (DownloadableApp.InstalledSourceType).
    /// </summary>
    public enum InstalledSourceType
    {
        /// <summary>
        /// Preinstalled and downloaded: the TV's recommended apps.
        /// </summary>
        PreInstalled_Downloaded = 3,
    }
}
