namespace Tizen.TV.System.Avoc.LibavocEnum
{
    /// <summary>
    /// avoc's results. Where callers know a result under several names, they stand for one value.
    /// </summary>
    public enum AvocErrore
    {
        AvocExitSuccess = 0,
        AVOC_OK = AvocExitSuccess,
        ERROR_NONE = AvocExitSuccess,
        AvocExitFailure = -1,
        /// <summary>Not supported on this TV.</summary>
        AvocExitNoSupport = -2,
    }

    /// <summary>The result of setting the color space, as one caller names it.</summary>
    public enum AvocErrTypee
    {
        AvocErr_Ok = 0,
    }

    /// <summary>avoc's success result, as one caller names it.</summary>
    public enum AvocSystemErrorType
    {
        AVOC_SYSTEM_ERROR_NONE = 0,
    }

    /// <summary>How long a setting lasts: now only, for the current input, or saved.</summary>
    public enum AvocSaveTypee
    {
        AVOC_SAVE_TYPE_CURRENT = 0,
        AvocSaveTypeInput = 1,
        AVOC_SAVETYPE_TOTAL = 2,
        AVOC_SAVE_TYPEE_FULL_SAVE = AVOC_SAVETYPE_TOTAL,
        NonVolatile = 3,
        AvocSaveType_User = 4,
    }

    /// <summary>The picture modes, numbered as avoc numbers them. Two callers' names stand for Dynamic and Game.</summary>
    public enum AvocPictureModee
    {
        MODE_PICTURE_DYNAMIC = 65536,
        AvocPictureModeDynamic = MODE_PICTURE_DYNAMIC,
        MODE_PICTURE_STANDARD = 65537,
        MODE_PICTURE_MOVIE = 65538,
        MODE_PICTURE_NATURAL = 65542,
        MODE_PICTURE_GAME = 65547,
        Game = MODE_PICTURE_GAME,
        MODE_PICTURE_DYNAMICONE = 65548,
        MODE_PICTURE_STORE_DYNAMIC = 327680,
        MODE_PICTURE_STORE_STANDARD = 327681,
        MODE_PICTURE_STORE_MOVIE = 327682,
        MODE_PICTURE_STORE_BRIGHTSTANDARD = 327683,
        MODE_PICTURE_STORE_SDRCINEMA = 327684,
        MODE_PICTURE_AUTOSTORE = 327685,
        MODE_PICTURE_STORE_RETAIL_BRIGHT = 327689,
        MODE_PICTURE_STORE_RETAIL_DARK = 327690,
        MODE_PICTURE_HDRMOVIE = 393217,
        MODE_PICTURE_HDRGAME = 393222,
        MODE_PICTURE_HDR10PLUS = 393223,
        MODE_PICTURE_HDR10PLUS_OFF = 393224,
        MODE_PICTURE_GAMEVRR = 524290,
        MODE_PICTURE_GAMEALLM = 524291,
        MODE_PICTURE_INTELLIGENT = 589824,
        MODE_PICTURE_INTELLIGENT_WCG = 589825,
        MODE_PICTURE_FILMMAKERMODE = 655360,
        MODE_PICTURE_FILMMAKERMODE_PREDEFINED = 655361,
    }

    /// <summary>The sound modes, numbered as avoc numbers them.</summary>
    public enum AvocAudioSoundModee
    {
        AvocAudioSoundMode_Standard = 1,
        /// <summary>One past the last sound mode: no mode.</summary>
        AVOC_AUDIO_SOUNDMODE_NUM = 113,
    }

    public enum AvocGameModee
    {
        AVOC_GAMEMODE_OFF = 0,
        AVOC_GAMEMODE_ON = 1,
        AVOC_GAMEMODE_AUTO = 2,
    }

    public enum AvocSettingOnOffe
    {
        AvocSettingOff = 0,
        AvocSettingOn = 1,
        AVOC_SETTING_ON = AvocSettingOn,
    }

    /// <summary>The HDR type of the picture shown (0: none).</summary>
    public enum AvocHDRTypee
    {
        AvocHDRTypeauto = 1,
        AvocHDRTypehdr10 = 2,
        AvocHDRTypehdr10plus = 3,
    }

    /// <summary>
    /// The settings below are numbered as avoc numbers them; callers pass their numbers, and nothing
    /// names a member.
    /// </summary>
    public enum AvocAutoMotionPluse
    {
    }

    public enum AvocColorSpaceTypee
    {
    }

    public enum AvocColorToneModee
    {
    }

    public enum AvocAudioFormate
    {
    }

    public enum AvocDynamicContrastTypee
    {
    }

    public enum AvocAutoVolumeTypee
    {
    }

    public enum AvocDedicatedMixTypee
    {
    }

    /// <summary>The color sensor's information as avoc fills it in. Nothing reads one.</summary>
    public struct AvocColorSensorInfos
    {
    }
}

namespace Tizen.TV.System.Avoc.LibavocOriginEnum
{
    /// <summary>
    /// avoc's own names for its results and settings, numbered as the LibavocEnum ones: the facade
    /// converts between them by number.
    /// </summary>
    public enum avoc_error_e
    {
    }

    public enum avoc_save_type_e
    {
    }

    public enum avoc_setting_on_off_e
    {
    }

    public enum avoc_game_mode_e
    {
    }

    public enum avoc_audio_sound_mode_e
    {
    }
}
