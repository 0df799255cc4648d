/*
 * Declares the enums that the ambient service uses to label events, messages, launch modes,
 * intensity results and font styles. Members without an explicit value count up from zero in the
 * order listed. Some names are aliases that share the value of an earlier member.
 */
namespace Tizen.TV.Service.Ambient
{
    public enum EContentAppEvent
    {
        E_EVENT_BG_MUSIC_START,
        E_EVENT_BG_MUSIC_END,
        E_EVENT_FONT_COLOR_CHANGED,
        E_EVENT_KEY_RECEIVED,
        E_EVENT_INTENSITY_CHANGED,
        E_EVENT_REQUEST_MUSIC_PLAY,
        E_EVENT_REQUEST_MUSIC_STOP,
        /// <summary>
        /// These are aliases: MUSIC_PLAYED equals BG_MUSIC_START (0) and MUSIC_STOPPED equals
        /// BG_MUSIC_END (1), so a switch cannot list both names of a pair as separate cases.
        /// </summary>
        E_EVENT_MUSIC_PLAYED = E_EVENT_BG_MUSIC_START,
        E_EVENT_MUSIC_STOPPED = E_EVENT_BG_MUSIC_END,
    }

    public enum ETTSType
    {
        E_EVENT_ENTERED_TTS,
        E_EVENT_RESUME_TTS
    }

    public enum EDownloadType
    {
        E_MESSAGE_NEED_DOWNLOAD,
        E_MESSAGE_DOWNLOAD_FAIL,
        E_MESSAGE_DOWNLOAD_SUCCESS
    }

    internal enum EMessageToAmbientApp
    {
        /// <summary>
        /// The count starts at -1, so PREPARED_LAUNCH is 0 and the download members below are 7, 8
        /// and 9, not the 0, 1 and 2 they have in EDownloadType. A direct cast between the two
        /// enums does not keep the meaning.
        /// </summary>
        E_MESSAGE_INVAILD = -1,
        E_MESSAGE_PREPARED_LAUNCH,
        E_MESSAGE_PREPARED_TERMINATE,
        E_MESSAGE_MUSIC_STATUS_STOP,
        E_MESSAGE_MUSIC_STATUS_PLAY,
        E_MESSAGE_FIRST_RENDERING_FINISH,
        E_MESSAGE_SETTING_FINISH_COMPLETED,
        E_MESSAGE_SETTING_FINISH_UNCOMPLETED,
        // DOWNLOAD
        E_MESSAGE_NEED_DOWNLOAD,
        E_MESSAGE_DOWNLOAD_FAIL,
        E_MESSAGE_DOWNLOAD_SUCCESS,
        E_MESSAGE_WANT_TO_SHOW_CONTENT,
        E_MESSAGE_SUCCEED_CHANGING_INTENSITY,
        E_MESSAGE_INTENSITY_MAX,
        E_MESSAGE_INTENSITY_MIN,
        E_MESSAGE_SETTING_SUCCEED = E_MESSAGE_SETTING_FINISH_COMPLETED,
        E_MESSAGE_SETTING_FAIL = E_MESSAGE_SETTING_FINISH_UNCOMPLETED
    }

    public enum ELaunchStyle
    {
        E_LAUNCH_NORMAL,
        E_LAUNCH_FIRST_RENDER_PAUSE
    }

    public enum IntensityResultTypes
    {
        Success,
        FailMax,
        FailMin,
    }

    public enum EFontStyle
    {
        E_INVALID_FONT,
        E_BLACK_FONT,
        E_WHITE_FONT,
    }

}
