namespace Tizen.TV.Service.VoiceInteraction
{
    /// <summary>
    /// <para> Voice Navigation Positions </para>
    /// </summary>
    public enum VoiceNavigation
    {
        /// <summary>
        /// <para> Previous page </para>
        /// </summary>
        NAV_PREVIOUS = 0,
        /// <summary>
        /// <para> Next page </para>
        /// </summary>
        NAV_NEXT = 1,
        /// <summary>
        /// <para> left  </para>
        /// </summary>
        NAV_LEFT = 2,
        /// <summary>
        /// <para> right  </para>
        /// </summary>
        NAV_RIGHT =3,
        /// <summary>
        /// <para> up </para>
        /// </summary>
        NAV_UP =4,
        /// <summary>
        /// <para> down </para>
        /// </summary>
        NAV_DOWN = 5,
        /// <summary>
        /// <para> More page </para>
        /// </summary>
        NAV_SHOW_MORE = 6,
        /// <summary>
        /// <para> Unknown Position </para>
        /// </summary>
        NAV_UNKNOWN = 7
    }
}
