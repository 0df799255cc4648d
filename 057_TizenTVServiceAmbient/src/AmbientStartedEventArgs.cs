namespace Tizen.TV.Service.Ambient
{
    /// <summary>
    /// Font style passed to content apps; members take implicit values in order, so inserting one
    /// shifts the numbers of those after it.
    /// </summary>
    public enum EFontStyle
    {
        /// <summary>
        /// Zero, so an unset value reads as invalid.
        /// </summary>
        E_INVALID_FONT = 0,
        E_BLACK_FONT,
        E_WHITE_FONT
    }
    /// <summary>
    /// Describes launch style of ambient content application. This event is transmitted service application to content application.
    /// </summary>
    public enum ELaunchStyle
    {
        /// <summary>
        /// The app is launched normaly.
        /// </summary>
        E_LAUNCH_NORMAL = 0,
        /// <summary>
        /// The first rendering is paused.
        /// </summary>
        E_LAUNCH_FIRST_RENDER_PAUSE
    }
}
