namespace Tizen.TV.Service.VoiceInteraction
{
    /// <summary>
    /// <para> Voice search terms and related APIs </para>
    /// </summary>
    public enum VoiceSearchTermField
    {
        /// <summary>
        /// <para> Utterance of a User </para>
        /// </summary>
        SEARCH_TERM_UTTERANCE = 0,
        /// <summary>
        /// <para> Title of DTV Content </para>
        /// </summary>
        SEARCH_TERM_TITLE = 1,
        /// <summary>
        /// <para> Genre of DTV Content </para>
        /// </summary>
        SEARCH_TERM_GENRE = 2,
        /// <summary>
        /// <para> Cast of DTV Content </para>
        /// </summary>
        SEARCH_TERM_CAST = 3,
        /// <summary>
        /// <para> Content type of DTV Content </para>
        /// </summary>
        SEARCH_TERM_CONTENT_TYPE = 4,
        /// <summary>
        /// <para> Release Date from of DTV Content </para>
        /// </summary>
        SEARCH_TERM_RELEASE_DATE_FROM = 5,
        /// <summary>
        /// <para> Release Date to of DTV Content </para>
        /// </summary>
        SEARCH_TERM_RELEASE_DATE_TO = 6,
        /// <summary>
        /// <para> Reserved term </para>
        /// </summary>
        SEARCH_TERM_RAW = 7
    }
}
