using System.Collections.Generic;

namespace Tizen.TV.Service.VoiceInteraction
{
    /// <summary>
    /// <para> Voice Interaction application states </para>
    /// <para> (Usually, 'State' means 'Page')</para>
    /// </summary>
    public enum VoiceApplicationState
    {
        /// <summary>
        /// <para> None State </para>
        /// <para> (Represents the very first 'viewable' state of an Application)</para>
        /// </summary>
        STATE_NONE=0,
        /// <summary>
        /// <para> Home State </para>
        /// <para> (Represents the Home, launch page of an Application)</para>
        /// </summary>
        STATE_HOME=1,
        /// <summary>
        /// <para> List State </para>
        /// <para> (Represents a general State that displays contents in a list)</para>
        /// </summary>
        STATE_LIST=2,
        /// <summary>
        /// <para> Player State </para>
        /// <para> (Represents the simple media player)</para>
        /// </summary>
        STATE_PLAYER=3,
        /// <summary>
        /// <para> Setting State </para>
        /// <para> (Represents the setting page of an Application)</para>
        /// </summary>
        STATE_SETTING=4,
        /// <summary>
        /// <para> Search State </para>
        /// </summary>
        STATE_SEARCH=5,
        /// <summary>
        /// <para> Unknown State </para>
        /// <para> (Represents any State that cannot be specified)</para>
        /// </summary>
        STATE_UNKNOWN=6

    }
}
