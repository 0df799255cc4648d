/*
 * Turns a sound-mode choice into either text or a JSON preview item. Text maps a TextType to the
 * string ResourceSettingHelper.Text gives for one key. Data maps a UIType to a ResourcePreview
 * with a fixed title, a subtitle and an icon path, then serializes it with Json.NET. Both methods
 * are static and keep no state, so they can be called in any order. Each switch names every enum
 * member, so the empty-string default is reached only by a value cast from an integer outside the
 * declared members, and callers then get "" instead of JSON.
 */
using Newtonsoft.Json;

namespace Tizen.Tv.App.CoBA.Components.Setting
{
    public sealed class ResourceSoundMode
    {
        /// <summary>
        /// Keys for the fixed strings Text can return; each member maps to exactly one lookup key.
        /// </summary>
        public enum TextType
        {
            SetupSoundMode,
            SoundMode,
            SpeakerUnavailable,
            EqualizerUnavailable,
            FunctionUnavailable,
            Ok,
        }

        /// <summary>
        /// Returns the looked-up string for the given member; for example, Ok gives whatever
        /// ResourceSettingHelper.Text returns for COM_SID_OK. Nothing is cached, so each call
        /// repeats the lookup.
        /// </summary>
        public static string Text(TextType type)
        {
            switch (type)
            {
                case TextType.SetupSoundMode:
                    return ResourceSettingHelper.Text("TV_SID_EQUALIZER_SETUP");
                case TextType.SoundMode:
                    return ResourceSettingHelper.Text("SID_SOUND_MODE");
                case TextType.SpeakerUnavailable:
                    return ResourceSettingHelper.Text("TV_SID_SOUND_MODE_UNAVAIL_SPEAKER");
                case TextType.EqualizerUnavailable:
                    return ResourceSettingHelper.Text("TV_SID_EDEN_EQUALIZER_AVAIL_SOUND_MODE_STANDARD");
                case TextType.FunctionUnavailable:
                    return ResourceSettingHelper.Text("COM_TV_SID_THIS_FUNCTION_ISNT_AVAILABLE");
                case TextType.Ok:
                    return ResourceSettingHelper.Text("COM_SID_OK");
                // Only an out-of-range cast value lands here; it is logged at debug level and an
                // empty string is returned rather than an exception thrown.
                default:
                    Tizen.TV.Service.CoBA.Common.FSLogger.Debug("Wrong type !!! : " + type.ToString());
                    return "";
            }
        }

        /// <summary>
        /// Sound modes Data can draw. A TV member and a Soundbar member that share a case in Data
        /// produce identical output; for example, Movie and SoundbarMovie both yield the movie
        /// subtitle and icon.
        /// </summary>
        public enum UIType
        {
            Amplify,
            ClearVoice,
            Movie,
            Music,
            Optimize,
            Adative,
            Standard,
            Game,
            SoundbarStandard,
            SoundbarDtsVirtualX,
            SoundbarMusic,
            SoundbarSpeech,
            SoundbarSport,
            SoundbarMovie,
            SoundbarNight,
            SoundbarSurround,
            SoundbarSmart,
            SoundbarGame,
            SoundbarAdaptive,
            SoundbarBassBoost,
            SoundbarAdaptivePlus,
        }

        /// <summary>
        /// Builds the preview JSON for one sound mode. flagDim is copied into extension.dim
        /// unchanged. flagAiSoundStatus matters only for Amplify, Standard and SoundbarStandard,
        /// where it swaps the icon file. In every case the focused and unfocused icons are set to
        /// the same path.
        /// </summary>
        public static string Data(UIType type, bool flagDim, bool flagAiSoundStatus)
        {
            var data = new ResourcePreview();
            data.title = ResourceSettingHelper.Text("SID_SOUND_MODE");
            data.extension.dim = flagDim;

            // The inputs are logged before the switch, so an unknown type still leaves a record of
            // the flags passed with it.
            Tizen.TV.Service.CoBA.Common.FSLogger.Debug(string.Format("UIType: {0}, flagDim: {1}, flagAiSoundStatus: {2}", type, flagDim, flagAiSoundStatus));

            switch (type)
            {
                // Amplify traced: when flagAiSoundStatus is true, both icons get the path for
                // "Eden QuickSetting/89_AI_sound mode_amplify.json"; when it is false, they get
                // the 27_soundmode_Amplify.json path. The subtitle is the same either way.
                case UIType.Amplify:
                    data.subtitle = ResourceSettingHelper.Text("COM_SID_AMPLIFY");
                    if (flagAiSoundStatus)
                    {
                        data.focused_icon = ResourceSettingHelper.GetResourcePath("Eden QuickSetting/89_AI_sound mode_amplify.json");
                        data.unfocused_icon = ResourceSettingHelper.GetResourcePath("Eden QuickSetting/89_AI_sound mode_amplify.json");
                    }
                    else
                    {
                        data.focused_icon = ResourceSettingHelper.GetResourcePath("Eden QuickSetting/27_soundmode_Amplify.json");
                        data.unfocused_icon = ResourceSettingHelper.GetResourcePath("Eden QuickSetting/27_soundmode_Amplify.json");
                    }
                    break;
                // ClearVoice and SoundbarSpeech fall through to one body, so a change here affects
                // both.
                case UIType.ClearVoice:
                case UIType.SoundbarSpeech:
                    data.subtitle = ResourceSettingHelper.Text("COM_SID_CLEAR_VOICE");
                    data.focused_icon = ResourceSettingHelper.GetResourcePath("Eden QuickSetting/22_soundmode_Clear.json");
                    data.unfocused_icon = ResourceSettingHelper.GetResourcePath("Eden QuickSetting/22_soundmode_Clear.json");
                    break;
                case UIType.Movie:
                case UIType.SoundbarMovie:
                    data.subtitle = ResourceSettingHelper.Text("COM_SID_MOVIE_KR_SOUND");
                    data.focused_icon = ResourceSettingHelper.GetResourcePath("Eden QuickSetting/24_soundmode_Movie.json");
                    data.unfocused_icon = ResourceSettingHelper.GetResourcePath("Eden QuickSetting/24_soundmode_Movie.json");
                    break;
                case UIType.Music:
                case UIType.SoundbarMusic:
                    data.subtitle = ResourceSettingHelper.Text("COM_TV_SID_MUSIC");
                    data.focused_icon = ResourceSettingHelper.GetResourcePath("Eden QuickSetting/25_soundmode_Music.json");
                    data.unfocused_icon = ResourceSettingHelper.GetResourcePath("Eden QuickSetting/25_soundmode_Music.json");
                    break;
                // Optimize uses the same icon file as SoundbarSmart below, but a different
                // subtitle key.
                case UIType.Optimize:
                    data.subtitle = ResourceSettingHelper.Text("TV_SID_SPEAKER_OPTIMIZED_MALEID");
                    data.focused_icon = ResourceSettingHelper.GetResourcePath("Eden QuickSetting/30_soundmode_Smart Audio.json");
                    data.unfocused_icon = ResourceSettingHelper.GetResourcePath("Eden QuickSetting/30_soundmode_Smart Audio.json");
                    break;
                // Adative shares its subtitle key with SoundbarAdaptive but has its own icon file.
                case UIType.Adative:
                    data.subtitle = ResourceSettingHelper.Text("TV_SID_AITECH_ADAPTIVE_SOUND_KR_SETTINGS");
                    data.focused_icon = ResourceSettingHelper.GetResourcePath("Eden QuickSetting/130_soundmode_adaptive_sound.json");
                    data.unfocused_icon = ResourceSettingHelper.GetResourcePath("Eden QuickSetting/130_soundmode_adaptive_sound.json");
                    break;
                case UIType.Standard:
                case UIType.SoundbarStandard:
                    data.subtitle = ResourceSettingHelper.Text("COM_SID_STANDARD_KR_SOUND_MALEID");
                    // Standard and SoundbarStandard share this flag test, so a soundbar in
                    // Standard mode also gets the AI icon when flagAiSoundStatus is true.
                    if (flagAiSoundStatus)
                    {
                        data.focused_icon = ResourceSettingHelper.GetResourcePath("Eden QuickSetting/87_AI_sound mode_standard.json");
                        data.unfocused_icon = ResourceSettingHelper.GetResourcePath("Eden QuickSetting/87_AI_sound mode_standard.json");
                    }
                    else
                    {
                        data.focused_icon = ResourceSettingHelper.GetResourcePath("Eden QuickSetting/21_soundmode_Standard.json");
                        data.unfocused_icon = ResourceSettingHelper.GetResourcePath("Eden QuickSetting/21_soundmode_Standard.json");
                    }
                    break;
                case UIType.SoundbarDtsVirtualX:
                    // This subtitle is a literal, not a key, so it does not go through
                    // ResourceSettingHelper.Text and is emitted exactly as written.
                    data.subtitle = "DTS Virtual:X";
                    data.focused_icon = ResourceSettingHelper.GetResourcePath("Eden QuickSetting/126_soundmode_dts_virtualx.json");
                    data.unfocused_icon = ResourceSettingHelper.GetResourcePath("Eden QuickSetting/126_soundmode_dts_virtualx.json");
                    break;
                case UIType.Game:
                case UIType.SoundbarGame:
                    data.subtitle = ResourceSettingHelper.Text("COM_SID_GAME");
                    data.focused_icon = ResourceSettingHelper.GetResourcePath("Eden QuickSetting/23_soundmode_Game.json");
                    data.unfocused_icon = ResourceSettingHelper.GetResourcePath("Eden QuickSetting/23_soundmode_Game.json");
                    break;
                case UIType.SoundbarSport:
                    data.subtitle = ResourceSettingHelper.Text("SID_SPORTS");
                    data.focused_icon = ResourceSettingHelper.GetResourcePath("Eden QuickSetting/26_soundmode_Sports.json");
                    data.unfocused_icon = ResourceSettingHelper.GetResourcePath("Eden QuickSetting/26_soundmode_Sports.json");
                    break;
                case UIType.SoundbarNight:
                    data.subtitle = ResourceSettingHelper.Text("SID_NIGHT");
                    data.focused_icon = ResourceSettingHelper.GetResourcePath("Eden QuickSetting/29_soundmode_Night.json");
                    data.unfocused_icon = ResourceSettingHelper.GetResourcePath("Eden QuickSetting/29_soundmode_Night.json");
                    break;
                case UIType.SoundbarSurround:
                    data.subtitle = ResourceSettingHelper.Text("COM_TV_SID_SURROUND_MODE");
                    data.focused_icon = ResourceSettingHelper.GetResourcePath("Eden QuickSetting/28_soundmode_Surround.json");
                    data.unfocused_icon = ResourceSettingHelper.GetResourcePath("Eden QuickSetting/28_soundmode_Surround.json");
                    break;
                case UIType.SoundbarSmart:
                    data.subtitle = ResourceSettingHelper.Text("TV_SID_SPEAKER_SOUND_OPTION_SMART");
                    data.focused_icon = ResourceSettingHelper.GetResourcePath("Eden QuickSetting/30_soundmode_Smart Audio.json");
                    data.unfocused_icon = ResourceSettingHelper.GetResourcePath("Eden QuickSetting/30_soundmode_Smart Audio.json");
                    break;
                // SoundbarAdaptive and SoundbarAdaptivePlus point at the same icon file and differ
                // only in subtitle key.
                case UIType.SoundbarAdaptive:
                    data.subtitle = ResourceSettingHelper.Text("TV_SID_AITECH_ADAPTIVE_SOUND_KR_SETTINGS");
                    data.focused_icon = ResourceSettingHelper.GetResourcePath("Eden QuickSetting/109_AI_soundmode_defalut.json");
                    data.unfocused_icon = ResourceSettingHelper.GetResourcePath("Eden QuickSetting/109_AI_soundmode_defalut.json");
                    break;
                case UIType.SoundbarBassBoost:
                    data.subtitle = ResourceSettingHelper.Text("TV_SID_SOUNDMODE_CAOCT_BASS_BOOST");
                    data.focused_icon = ResourceSettingHelper.GetResourcePath("Eden QuickSetting/137_soundmode_BassBoost.json");
                    data.unfocused_icon = ResourceSettingHelper.GetResourcePath("Eden QuickSetting/137_soundmode_BassBoost.json");
                    break;
                case UIType.SoundbarAdaptivePlus:
                    data.subtitle = ResourceSettingHelper.Text("TV_SID_SETTINGS_ADAPTIVE_SOUND_PLUS");
                    data.focused_icon = ResourceSettingHelper.GetResourcePath("Eden QuickSetting/109_AI_soundmode_defalut.json");
                    data.unfocused_icon = ResourceSettingHelper.GetResourcePath("Eden QuickSetting/109_AI_soundmode_defalut.json");
                    break;
                // Reached only by a value outside the declared members. No ResourcePreview is
                // serialized and "" is returned, so callers must test for an empty string before
                // parsing.
                default:
                    Tizen.TV.Service.CoBA.Common.FSLogger.Debug(string.Format("Wrong type !!! : {0}", type));
                    return "";
            }

            // Only a matched case reaches this line, with title, dim flag, subtitle and both icons
            // filled in.
            return JsonConvert.SerializeObject(data);
        }
    }
}
