namespace Tizen.TV.Service.VoiceInteraction
{
    /// <summary>
    /// Describes media control repeat mode.
    /// </summary>
    public enum MediaRepeatMode
    {
        /// <summary>
        /// If off, media will not be repeated.
        /// </summary>
        MEDIA_REPEAT_OFF,

        /// <summary>
        /// If one, single media will be repeated.
        /// </summary>
        MEDIA_REPEAT_ONE,

        /// <summary>
        /// If all, media play-list will be repeated.
        /// </summary>
        MEDIA_REPEAT_ALL,
    };

    /// <summary>
    /// Describes media control zoom mode.
    /// </summary>
    public enum MediaZoomMode
    {
        /// <summary>
        /// If in, screen will be zooming in.
        /// </summary>
        MEDIA_ZOOM_IN,

        /// <summary>
        /// If out, screen will be zooming out.
        /// </summary>
        MEDIA_ZOOM_OUT,
    };

    /// <summary>
    /// Describes media control rotate mode.
    /// </summary>
    public enum MediaRotateMode
    {
        /// <summary>
        /// If left, screen will be rotate to the left.
        /// </summary>
        MEDIA_ROTATE_LEFT,

        /// <summary>
        /// If right, screen will be rotate to the right.
        /// </summary>
        MEDIA_ROTATE_RIGHT,
    };

    /// <summary>
    /// Describes media control function mode.
    /// </summary>
    public enum MediaFunctionMode
    {
        /// <summary>
        /// If off, function mode will be off.
        /// </summary>
        MEDIA_FUNCTION_OFF,

        /// <summary>
        /// If on, function mode will be on.
        /// </summary>
        MEDIA_FUNCTION_ON,
    };
}
