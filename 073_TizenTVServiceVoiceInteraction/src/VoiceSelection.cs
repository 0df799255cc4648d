namespace Tizen.TV.Service.VoiceInteraction
{
    /// <summary>
    /// <para> Voice selection positions </para>
    /// </summary>
    public enum VoiceSelection
    {
        /// <summary>
        /// <para> Last </para>
        /// </summary>
        ORD_LAST = -1,
        /// <summary>
        /// <para> This </para>
        /// </summary>
        ORD_THIS = 0,
        /// <summary>
        /// <para> First </para>
        /// </summary>
        ORD_FIRST = 1,
        /// <summary>
        /// <para> Second </para>
        /// </summary>
        ORD_SECOND = 2,
        /// <summary>
        /// <para> Third </para>
        /// </summary>
        ORD_THIRD = 3,
        /// <summary>
        /// <para> Fourth </para>
        /// </summary>
        ORD_FOURTH = 4,
        /// <summary>
        /// <para> Fifth </para>
        /// </summary>
        ORD_FIFTH = 5,
        /// <summary>
        /// <para> Sixth </para>
        /// </summary>
        ORD_SIXTH = 6,
        /// <summary>
        /// <para> Seventh </para>
        /// </summary>
        ORD_SEVENTH = 7,
        /// <summary>
        /// <para> Eighth </para>
        /// </summary>
        ORD_EIGHTH = 8,
        /// <summary>
        /// <para> Ninth </para>
        /// </summary>
        ORD_NINTH = 9,
        /// <summary>
        /// <para> Tenth </para>
        /// </summary>
        ORD_TENTH = 10,
        /// <summary>
        /// <para> Unknown </para>
        /// </summary>
        ORD_UNKNOWN = 11
    }
}
