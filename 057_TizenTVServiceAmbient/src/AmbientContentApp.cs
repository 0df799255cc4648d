using Tizen.NUI;
using static System.Threading.Monitor;
using Tizen.Applications;
using Tizen.Multimedia;
using Tizen.TV.Service.Ambient;
using Tizen.TV.Multimedia;

namespace Tizen.TV.Service.Ambient
{
    /// <summary>
    /// Describes event of ambient content application. This event is transmitted service application to content application.
    /// </summary>
    public enum EContentAppEvent
    {
        /// <summary>
        /// The background music is to be start.
        /// </summary>
        E_EVENT_BG_MUSIC_START = 0,
        /// <summary>
        /// The background music is to be end.
        /// </summary>
        E_EVENT_BG_MUSIC_END,
        /// <summary>
        /// The font color is to be changed.
        /// </summary>
        E_EVENT_FONT_COLOR_CHANGED,
        /// <summary>
        /// The key is received.
        /// </summary>
        E_EVENT_KEY_RECEIVED
    }
    /// <summary>
    /// Describes tts type of ambient content application.
    /// </summary>
    public enum ETTSType
    {
        /// <summary>
        /// The tts is to be start.
        /// </summary>
        E_EVENT_ENTERED_TTS = 0,
        /// <summary>
        /// The tts is to be resume.
        /// </summary>
        E_EVENT_RESUME_TTS
    }
    /// <summary>
    /// Describes message to ambient app from ambient content application.
    /// </summary>
    internal enum EMessageToAmbientApp
    {
        /// <summary>
        /// The invalid message.
        /// </summary>
        E_MESSAGE_INVAILD = -1,
        /// <summary>
        /// It is launched.
        /// </summary>
        E_MESSAGE_PREPARED_LAUNCH = 0,
        /// <summary>
        /// It is terminated.
        /// </summary>
        E_MESSAGE_PREPARED_TERMINATE,
        /// <summary>
        /// The music is to be stop.
        /// </summary>
        E_MESSAGE_MUSIC_STATUS_STOP,
        /// <summary>
        /// The music is to be play.
        /// </summary>
        E_MESSAGE_MUSIC_STATUS_PLAY,
        /// <summary>
        /// The first rendering is completed.
        /// </summary>
        E_MESSAGE_FIRST_RENDERING_FINISH
    }
}
