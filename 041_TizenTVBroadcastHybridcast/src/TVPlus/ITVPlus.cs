namespace Tizen.TV.Broadcast.Hybridcast.TVPlus
{
    /// <summary>
    /// The sizes of a channel logo.
    /// </summary>
    public enum ChannelLogoSize
    {
    }

    /// <summary>
    /// The free streaming channel service (TV Plus).
    /// </summary>
    public interface ITVPlus
    {
        bool SetMyTvplus(bool condition);

        /// <summary>
        /// The TV Plus channels and what they show, as JSON text.
        /// </summary>
        bool GetTvplusPreviewData(out string outData);

        bool SetDeepLink(string deepLinkInfo);

        bool SetTVPlusOnOff(bool onoff);

        bool LaunchTVPlusHomeScreen();
    }
}
