namespace Tizen.TV.Service.VoiceInteraction
{
    /// <summary>
    /// <para> Voice Interaction Service Actions </para>
    /// </summary>
    public enum VoiceInteractionAppAction
    {
        /// <summary>
        /// <para> App Context Request </para>
        /// </summary>
        ACTION_REQUEST_APP_CONTEXT = 0,
        /// <summary>
        /// <para> Navigation request </para>
        /// <para>  ex> PlayerUI : SkipForward, SkipBackward, Previous, Next, ShowMore, Top, Up, Right, Down, Left</para>
        /// </summary>
        ACTION_NAVIGATION = 1,
        /// <summary>
        /// <para> NLU Search request </para>
        /// <para> If application makes use of NLU task, this value will be set</para>
        /// </summary>
        ACTION_SEARCH = 2,
        /// <summary>
        /// <para> Media Play Request </para>
        /// <para> It can be 'Playing Screen', 'Media Player', 'Video On Demand', 'Music Player'</para>
        /// </summary>
        ACTION_PLAY = 3,
        /// <summary>
        /// <para> Media Stop Request </para>
        /// <para> It can be 'Playing Screen', 'Media Player', 'Video On Demand', 'Music Player'</para>
        /// </summary>
        ACTION_STOP = 4,
        /// <summary>
        /// <para> Media Pause Request </para>
        /// </summary>
        ACTION_PAUSE = 5,
        /// <summary>
        /// <para> Exit request </para>
        /// </summary>
        ACTION_EXIT = 6,
        /// <summary>
        /// <para> Item SELECTION request </para>
        /// <para> ex : "press enter" , "close/choose this one"</para>
        /// </summary>
        ACTION_SELECTION = 7,
        /// <summary>
        /// <para> Title SELECTION request </para>
        /// <para> ex : "press enter" , "close"</para>
        /// </summary>
        ACTION_TITLE_SELECTION = 8,
        /// <summary>
        /// <para> Custom action </para>
        /// </summary>
        ACTION_CUSTOM = 9,
        /// <summary>
        /// <para> FastForward request </para>
        /// </summary>
        ACTION_FAST_FORWARD = 10,
        /// <summary>
        /// <para> Rewind request </para>
        /// </summary>
        ACTION_REWIND = 11,
        /// <summary>
        /// <para> Default Search request </para>
        /// </summary>
        ACTION_DEFAULT_SEARCH = 12,
        /// <summary>
        /// <para> Default search-add-result request </para>
        /// </summary>
        ACTION_DEFAULT_SEARCH_ADD_RESULT = 13,
        /// <summary>
        /// <para> Search-collection request </para>
        /// </summary>
        ACTION_SEARCH_COLLECTION = 14,
        /// <summary>
        /// <para> Change-app-state request </para>
        /// <para> ex: Go To Home </para>
        /// </summary>
        ACTION_CHANGE_APP_STATE = 15,
        /// <summary>
        /// <para> Media track previous request </para>
        /// </summary>
        ACTION_MEDIA_TRACK_PREVIOUS = 16,
        /// <summary>
        /// <para> Media track next request </para>
        /// </summary>
        ACTION_MEDIA_TRACK_NEXT = 17,
        /// <summary>
        /// <para> Media restart request </para>
        /// </summary>
        ACTION_MEDIA_RESTART = 18,
        /// <summary>
        /// <para> Media skip backward request </para>
        /// </summary>
        ACTION_MEDIA_SKIP_BACKWARD = 19,
        /// <summary>
        /// <para> Media skip forward request </para>
        /// </summary>
        ACTION_MEDIA_SKIP_FORWARD = 20,
        /// <summary>
        /// <para> Media set play position request </para>
        /// <para> To seek to a specific position in the content being played, perform this action.</para>
        /// <para> e.g. jump to position 32, jump to 1 minute of movie</para>
        /// </summary>
        ACTION_MEDIA_SET_PLAY_POSITION = 21,
        /// <summary>
        /// <para> Media set subtitle request </para>
        /// <para> To play subtitles on the currently playing content, perform this action.</para>
        /// </summary>
        ACTION_MEDIA_SET_SUBTITLE = 22,
        /// <summary>
        /// <para> Media set shuffle request </para>
        /// <para> To play a content or list randomly, perform this action.</para>
        /// </summary>
        ACTION_MEDIA_SET_SHUFFLE = 23,
        /// <summary>
        /// <para> Media set screen fit request </para>
        /// <para> To view the content being played with filling the whole screen, perform this action.</para>
        /// </summary>
        ACTION_MEDIA_SET_SCREEN_FIT = 24,
        /// <summary>
        /// <para> Media set zoom request </para>
        /// <para> To zoom-in or zoom-out on the content being played, perform this action.</para>
        /// </summary>
        ACTION_MEDIA_SET_ZOOM = 25,
        /// <summary>
        /// <para> Media set rotate request </para>
        /// <para> To rotate the content being played, perform this action.</para>
        /// </summary>
        ACTION_MEDIA_SET_ROTATE = 26,
        /// <summary>
        /// <para> Media set 360 mode request </para>
        /// <para> To change the display mode between 360 and normal on photo or player page, perform this action.</para>
        /// </summary>
        ACTION_MEDIA_SET_360_MODE = 27,
        /// <summary>
        /// <para> Media set repeat request </para>
        /// <para> To repeat a a content or list, perform this action.</para>
        /// </summary>
        ACTION_MEDIA_SET_REPEAT = 28,
        /// <summary>
        /// <para> Media continue watching request </para>
        /// <para> To resume content that you had been watching recently on a specific device which has enough watching history, perform this action.</para>
        /// </summary>
        ACTION_MEDIA_CONTINUE_WATCHING = 29,
        /// <summary>
        /// <para> Request content context request </para>
        /// <para> If the requester wants the display information with the content metadata information, perform this action.</para>
        /// </summary>
        ACTION_REQUEST_CONTENT_CONTEXT = 30,
        /// <summary>
        /// <para> Unknown action </para>
        /// <para> It represents that an action cannot be specified</para>
        /// </summary>
        ACTION_UNKNOWN = 31
    }
}
