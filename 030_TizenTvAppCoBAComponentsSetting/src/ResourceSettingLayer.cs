/*
 * Maps voice-related enum values to string ids and builds the serialized header entry for the
 * quick settings layer. GetVoiceId returns the id itself without translating it. Data resolves one
 * title through ResourceSettingHelper.Text and serializes a ResourceCommon of type "Layer" to
 * JSON.
 */
using Newtonsoft.Json;
using Tizen.TV.Service.CoBA.Common;

namespace Tizen.Tv.App.CoBA.Components.Setting
{
    public sealed class ResourceSettingLayer
    {
        /// <summary>
        /// Each member has its own case in GetVoiceId. A member added here without a matching case
        /// falls into the default branch and yields an empty string.
        /// </summary>
        public enum VoiceId
        {
            Dynamic,
            Standard,
            Movie,
            Natural,
            SoundBarStandard,
            Music,
            ClearVoice,
            Amplify,
            Optimize,
            TvSpeaker,
            DevicesList,
            AudioOutOptical,
            Off,
            On,
            QuickSetting,
            ToastMessage,
            OpenSettings,
            ChangePictureMode,
            ChangeSoundMode,
            ChangeSource,
            ComparePictureMode,
            SmartHub,
            SleepTimer,
            ConnectMobileDevice,
            EditSource,
            GameModeSettings,
            StartApps,
            ConnectDevice,
            AllSettings,
            VoiceGuide,
        }

        /// <summary>
        /// Unlike the Text methods in the other classes, this does no resource lookup and cannot
        /// throw for a declared member. For example, Standard gives
        /// "COM_SID_STANDARD_KR_PICTURE_MALEID", while SoundBarStandard gives the separate
        /// "COM_SID_STANDARD_KR_SOUND_MALEID".
        /// </summary>
        public static string GetVoiceId(VoiceId voiceId)
        {
            switch (voiceId)
            {
                case VoiceId.Dynamic:
                    return "COM_SID_DYNAMIC";

                case VoiceId.Standard:
                    return "COM_SID_STANDARD_KR_PICTURE_MALEID";

                case VoiceId.Movie:
                    return "COM_SID_MOVIE";

                case VoiceId.Natural:
                    return "COM_SID_NATURAL";

                case VoiceId.SoundBarStandard:
                    return "COM_SID_STANDARD_KR_SOUND_MALEID";

                case VoiceId.Music:
                    return "COM_TV_SID_MUSIC";

                case VoiceId.ClearVoice:
                    return "COM_SID_CLEAR_VOICE";

                case VoiceId.Amplify:
                    return "COM_SID_AMPLIFY";

                case VoiceId.Optimize:
                    return "TV_SID_SPEAKER_OPTIMIZED_MALEID";

                case VoiceId.TvSpeaker:
                    return "SID_TV_SPEAKER";

                case VoiceId.DevicesList:
                    return "COM_TV_SID_BLUETOOTH_AUDIO_DEVICES_KR_LIST";

                case VoiceId.AudioOutOptical:
                    return "TV_SID_AUDIO_OUT_OPTICAL";

                case VoiceId.Off:
                    return "SID_OFF_KR_VOICE";

                case VoiceId.On:
                    return "SID_ON_KR_VOICE";

                case VoiceId.QuickSetting:
                    return "TV_SID_EDEN_QUICK_SETTINGS";

                case VoiceId.ToastMessage:
                    return "TV_SID_FIRST_SCREEN_SET_MENU_NAME_CHANGE_SETTING_PICTURE_MODE";

                case VoiceId.OpenSettings:
                    return "TV_SID_VOICE_OPEN_SETTINGS";

                case VoiceId.ChangePictureMode:
                    return "TV_SID_VOICE_CHANGE_PICTURE_MODE";

                case VoiceId.ChangeSoundMode:
                    return "TV_SID_VOICE_CHANGE_SOUND_MODE";

                case VoiceId.ChangeSource:
                    return "TV_SID_VOICE_CHANGE_SOURCE";

                case VoiceId.ComparePictureMode:
                    return "TV_SID_VOICE_COMPARE_PICTURE_MODE";

                case VoiceId.SmartHub:
                    return "TV_SID_VOICE_SMART_HUB";

                case VoiceId.SleepTimer:
                    return "TV_SID_VOICE_SLEEP_TIMER";

                case VoiceId.ConnectMobileDevice:
                    return "TV_SID_VOICE_CONNECT_MOBILE_DEVICE";

                case VoiceId.EditSource:
                    return "TV_SID_VOICE_EDIT_SOURCE";

                case VoiceId.GameModeSettings:
                    return "TV_SID_VOICE_GAME_MODE_SETTINGS";

                case VoiceId.StartApps:
                    return "TV_SID_VOICE_START_APPS";

                case VoiceId.ConnectDevice:
                    return "TV_SID_VOICE_CONNECT_DEVICE";

                case VoiceId.AllSettings:
                    return "TV_SID_VOICE_ALL_SETTINGS";

                case VoiceId.VoiceGuide:
                    return "TV_SID_VOICE_VOICE_GUIDE";

                // Reached only by a value outside the declared members; it is logged at error
                // level, unlike the Debug level the other resource classes use.
                default:
                    FSLogger.Error("Wrong type !!! : " + voiceId.ToString());
                    return "";
            }
        }

        /// <summary>
        /// item_separator is written into the JSON explicitly as false. The title is resolved in
        /// the menu language current at call time.
        /// </summary>
        public static string Data()
        {
            var data = new ResourceCommon();

            data.type = "Layer";
            data.item_separator = false;
            data.title = ResourceSettingHelper.Text("TV_SID_EDEN_QUICK_SETTINGS");

            return JsonConvert.SerializeObject(data);
        }
    }
}
