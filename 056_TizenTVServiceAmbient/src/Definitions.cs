/*
 * Constants shared with the content app control. They give the message port name, the ambient
 * app's id, and the table that turns each outgoing message type into one bundle key/value pair.
 * SendMessageToAmbientApp looks types up in this table and calls Send with the id and port name.
 * IsAmbientAppRunningAsync compares running application ids against AmbientAppID.
 */
using System.Collections.Generic;

namespace Tizen.TV.Service.Ambient
{
    internal class Definitions
    {
        /// <summary>
        /// The same name is used to listen locally and to address the ambient app's port, so both
        /// sides must agree on it.
        /// </summary>
        internal const string PortName = "AmbientMessage";
        /// <summary>
        /// The target of every Send and the id matched when checking whether the ambient app is
        /// running.
        /// </summary>
        internal const string AmbientAppID = "org.tizen.ambientapp";

        internal const double AmbientLiteSupportedVersion = 3;

        /// <summary>
        /// Each entry becomes exactly one bundle item. Launch and terminate use the "Status" key,
        /// and every other message uses "Event". For example, E_MESSAGE_MUSIC_STATUS_PLAY is sent
        /// as Event=MusicPlay. A type missing from this table is sent as an empty bundle.
        /// </summary>
        internal static readonly Dictionary<EMessageToAmbientApp,
            KeyValuePair<string, string>> MessageMap = new
            Dictionary<EMessageToAmbientApp, KeyValuePair<string, string>>
        {
            { EMessageToAmbientApp.E_MESSAGE_NEED_DOWNLOAD,
                new KeyValuePair<string, string>("Event", "NeedToDownload") },
            { EMessageToAmbientApp.E_MESSAGE_DOWNLOAD_FAIL,
                new KeyValuePair<string, string>("Event", "DownloadFail") },
            { EMessageToAmbientApp.E_MESSAGE_DOWNLOAD_SUCCESS,
                new KeyValuePair<string, string>("Event", "DownloadSuccess") },
            { EMessageToAmbientApp.E_MESSAGE_PREPARED_LAUNCH,
                new KeyValuePair<string, string>("Status", "AppLaunched") },
            { EMessageToAmbientApp.E_MESSAGE_PREPARED_TERMINATE,
                new KeyValuePair<string, string>("Status", "AppTerminated") },
            { EMessageToAmbientApp.E_MESSAGE_MUSIC_STATUS_PLAY,
                new KeyValuePair<string, string>("Event", "MusicPlay") },
            { EMessageToAmbientApp.E_MESSAGE_MUSIC_STATUS_STOP,
                new KeyValuePair<string, string>("Event", "MusicStop") },
            { EMessageToAmbientApp.E_MESSAGE_FIRST_RENDERING_FINISH,
                new KeyValuePair<string, string>("Event", "FirstRenderingFinish") },
            { EMessageToAmbientApp.E_MESSAGE_SETTING_FINISH_COMPLETED,
                new KeyValuePair<string, string>("Event", "SettingFinishCompleted") },
            { EMessageToAmbientApp.E_MESSAGE_SETTING_FINISH_UNCOMPLETED,
                new KeyValuePair<string, string>("Event", "SettingFinishUnCompleted") },
            { EMessageToAmbientApp.E_MESSAGE_WANT_TO_SHOW_CONTENT,
                new KeyValuePair<string, string>("Event", "PrepareContent") },
            { EMessageToAmbientApp.E_MESSAGE_SUCCEED_CHANGING_INTENSITY,
                new KeyValuePair<string, string>("Event", "ChangeIntensitySuccess") },
            { EMessageToAmbientApp.E_MESSAGE_INTENSITY_MAX,
                new KeyValuePair<string, string>("Event", "ChangeIntensityFailMax") },
            { EMessageToAmbientApp.E_MESSAGE_INTENSITY_MIN,
                new KeyValuePair<string, string>("Event", "ChangeIntensityFailMin") }
        };
    }
}
