/*
 * Builds the display labels and the JSON preview payload for the picture mode quick setting. Text
 * turns a TextType into a string. Data fills a ResourcePreview with a fixed title, a subtitle and
 * a pair of icon paths, then serializes it with Newtonsoft.Json. The icon pair is chosen by mode,
 * HDR kind and, for game modes, the game sync kind. Data sets the title, subtitle and dim flag
 * itself and hands the same preview by ref to one private Set*Icon helper, which writes only
 * focused_icon and unfocused_icon. IsPCSource asks the TV service about the current input, and
 * Data calls it only for the two PC variants to pick their subtitle.
 */
using System;
using Tizen.TV.Application.Utility;
using Tizen.TV.Broadcast.TVService;
using Tizen.TV.Broadcast.TVService.API.Interface;
using Tizen.TV.Broadcast.TVService.Types;
using Tizen.TV.Service.CoBA.Common;
using Tizen.TV.Service.SourceList;

namespace Tizen.Tv.App.CoBA.Components.Setting
{
    /// <summary>
    /// Holds no state: every member is a constant or a static method, so calls need no setup and
    /// can come in any order.
    /// </summary>
    public sealed class ResourcePictureMode
    {
        /// <summary>
        /// Passed together with MainTuner when IsPCSource opens the source control; nothing else in
        /// this class reads it.
        /// </summary>
        private const Profile MainProfile = (Profile)1;
        private const ushort MainTuner = 0;
        /// <summary>
        /// IsPCSource compares this with the device type SourceList reports for the current source,
        /// and only an exact match counts as a PC input.
        /// </summary>
        private const int PcDeviceType = 9;

        /// <summary>
        /// Selects a label for Text. Every member has its own case there, so Text's default branch
        /// is reached only by integer values cast into this enum from outside its range.
        /// </summary>
        public enum TextType
        {
            PictureSetup,
            PictureMode,
            FunctionNotAvailable,
            ChangeMode,
            Game,
            SeeColors,
            Settings,
            QuickSettings,
            Picture,
            General,
            ExternalDeviceManager,
            Ok,
            Cancel,
            AdaptivePicture,
            AiMode,
            Information,
            EnergyRegulation,
            Dynamic,
            Tv
        }

        /// <summary>
        /// Picture mode whose preview Data builds, and every member has a case there. DynamicPC and
        /// StandardPC share icons with Dynamic and Standard and differ only in subtitle when the
        /// current source is a PC.
        /// </summary>
        public enum UIType
        {
            Dynamic,
            DynamicPC,
            Movie,
            Natural,
            Standard,
            StandardPC,
            CalNight,
            CalNightHdr,
            CalDay,
            CalDayHdr,
            RetailBright,
            RetailDark,
            Game,
            GameHdr,
            SeeColors,
            AdaptivePicture,
            AdaptivePictureHdr,
            FilmMaker
        }

        /// <summary>
        /// Chooses the icon variant within a mode. None falls into each helper's default branch,
        /// which gives the non-HDR icon for most modes but the plain HDR icon for CalDayHdr,
        /// CalNightHdr and GameHdr.
        /// </summary>
        public enum HdrType
        {
            None,
            HDR,
            HDR10Plus
        }

        /// <summary>
        /// Read only by the game icon helpers; for every mode other than Game and GameHdr, Data
        /// ignores this value.
        /// </summary>
        public enum GameType
        {
            None,
            FreeSync,
            Vrr
        }

        /// <summary>
        /// Passes a fixed string key to ResourceSettingHelper.Text for each label. An unknown value
        /// is logged and yields an empty string rather than an exception, so callers must accept an
        /// empty label.
        /// </summary>
        public static string Text(TextType type)
        {
            switch (type)
            {
                case TextType.PictureSetup:
                    return ResourceSettingHelper.Text("TV_SID_PICTURE_SETUP");
                case TextType.PictureMode:
                    return ResourceSettingHelper.Text("SID_PICTURE_MODE");
                case TextType.FunctionNotAvailable:
                    return ResourceSettingHelper.Text("COM_TV_SID_THIS_FUNCTION_ISNT_AVAILABLE");
                case TextType.ChangeMode:
                    return ResourceSettingHelper.Text("TV_SID_MIX_CHANGE_MODE_TURN_OFF_MODE_GOING_PATH");
                case TextType.Game:
                    return ResourceSettingHelper.Text("COM_SID_GAME_MODE");
                case TextType.SeeColors:
                    // This label is a literal that never goes through ResourceSettingHelper.Text,
                    // so it is the same string whatever the helper would return for other keys.
                    return "SeeColors";
                case TextType.Settings:
                    return ResourceSettingHelper.Text("COM_SID_SETTINGS");
                case TextType.QuickSettings:
                    return ResourceSettingHelper.Text("TV_SID_EDEN_QUICK_SETTINGS");
                case TextType.Picture:
                    return ResourceSettingHelper.Text("COM_IDS_TXT_PICTURE");
                case TextType.General:
                    return ResourceSettingHelper.Text("TV_SID_GENERAL");
                case TextType.ExternalDeviceManager:
                    return ResourceSettingHelper.Text("TV_SID_SYSTEM_42683_EXTERNAL_DEVICE_MANAGER");
                case TextType.Ok:
                    return ResourceSettingHelper.Text("COM_SID_OK");
                case TextType.Cancel:
                    return ResourceSettingHelper.Text("COM_SID_CANCEL");
                case TextType.Information:
                    return ResourceSettingHelper.Text("COM_SID_INFORMATION_KR_AENNAE");
                case TextType.EnergyRegulation:
                    return ResourceSettingHelper.Text("TV_SID_QUICKSETTINGS_MIX_CAJUL_CHANGE_THIS_MAY_INCREASE_PWR_OK");
                case TextType.Dynamic:
                    return ResourceSettingHelper.Text("COM_SID_DYNAMIC");
                case TextType.AdaptivePicture:
                    return ResourceSettingHelper.Text("TV_SID_SETTINGS_ADAPTIVE_PIC");
                case TextType.AiMode:
                    return ResourceSettingHelper.Text("TV_SID_SETTINGS_INTELLIGNET_MODE");
                case TextType.Tv:
                    return ResourceSettingHelper.Text("SID_TV");
                default:
                    // Reached only for out-of-range cast values, since each declared member has a
                    // case above.
                    FSLogger.Debug("Wrong type !!! : " + type.ToString());
                    return "";
            }
        }

        /// <summary>
        /// Returns the serialized preview, or an empty string for an unknown mode. flagDim is only
        /// a default: Game, GameHdr, SeeColors, AdaptivePicture and AdaptivePictureHdr force dim to
        /// true. Example: Data(Movie, HDR10Plus, false, Vrr) gives the COM_SID_MOVIE subtitle, the
        /// movie HDR10+ icon and dim false, and the Vrr value has no effect.
        /// </summary>
        public static string Data(UIType type, HdrType hdrType, bool flagDim, GameType gameType)
        {
            // The title is the same for every mode. dim is assigned before the switch so that the
            // cases below can overwrite it.
            var uiData = new ResourcePreview();
            uiData.title = ResourceSettingHelper.Text("SID_PICTURE_MODE");
            uiData.extension.dim = flagDim;
            // Logs all four inputs before the switch, so even the empty-string result for an
            // unknown mode leaves a trace of what was asked.
            FSLogger.Debug(
                $"type: {type}, hdrType: {hdrType}, flagDim: {flagDim}, gameType: {gameType}");

            switch (type)
            {
                case UIType.Dynamic:
                    uiData.subtitle = ResourceSettingHelper.Text("COM_SID_DYNAMIC");
                    SetDynamicIcon(ref uiData, hdrType);
                    break;
                case UIType.DynamicPC:
                    // IsPCSource queries the TV service on each call. If the service is
                    // terminated, the source number is not positive or the query throws, it
                    // returns false, and the Dynamic label is used.
                    if (IsPCSource())
                    {
                        uiData.subtitle = ResourceSettingHelper.Text("SID_ENTERTAIN");
                    }
                    else
                    {
                        uiData.subtitle = ResourceSettingHelper.Text("COM_SID_DYNAMIC");
                    }

                    // Runs after either branch, because the icon depends only on hdrType and never
                    // on whether the source is a PC.
                    SetDynamicIcon(ref uiData, hdrType);
                    break;
                case UIType.Movie:
                    uiData.subtitle = ResourceSettingHelper.Text("COM_SID_MOVIE");
                    SetMovieIcon(ref uiData, hdrType);
                    break;
                case UIType.Natural:
                    uiData.subtitle = ResourceSettingHelper.Text("COM_SID_NATURAL");
                    SetNaturalIcon(ref uiData, hdrType);
                    break;
                case UIType.Standard:
                    uiData.subtitle = ResourceSettingHelper.Text("COM_SID_STANDARD_KR_PICTURE_MALEID");
                    SetStandardIcon(ref uiData, hdrType);
                    break;
                case UIType.StandardPC:
                    // Same PC test as DynamicPC. A PC source gets the graphic label and any other
                    // source gets the Standard label, with the Standard icons in both cases.
                    if (IsPCSource())
                    {
                        uiData.subtitle = ResourceSettingHelper.Text("TV_SID_SETTINGS_CASEP_PICTURE_GRAPHIC");
                    }
                    else
                    {
                        uiData.subtitle = ResourceSettingHelper.Text("COM_SID_STANDARD_KR_PICTURE_MALEID");
                    }

                    SetStandardIcon(ref uiData, hdrType);
                    break;
                case UIType.CalNight:
                    uiData.subtitle = ResourceSettingHelper.Text("SID_CAL_NIGHT");
                    SetCalNightIcon(ref uiData, hdrType);
                    break;
                case UIType.CalDay:
                    uiData.subtitle = ResourceSettingHelper.Text("SID_CAL_DAY");
                    SetCalDayIcon(ref uiData, hdrType);
                    break;
                // The HDR variants reuse the plain Day and Night subtitles and differ only in
                // which icon helper runs.
                case UIType.CalNightHdr:
                    uiData.subtitle = ResourceSettingHelper.Text("SID_CAL_NIGHT");
                    SetCalNightHdrIcon(ref uiData, hdrType);
                    break;
                case UIType.CalDayHdr:
                    uiData.subtitle = ResourceSettingHelper.Text("SID_CAL_DAY");
                    SetCalDayHdrIcon(ref uiData, hdrType);
                    break;
                case UIType.RetailBright:
                    uiData.subtitle = ResourceSettingHelper.Text("TV_SID_SETTINGS_RETAILE_BRIGHT");
                    SetRetailBrightIcon(ref uiData, hdrType);
                    break;
                case UIType.RetailDark:
                    uiData.subtitle = ResourceSettingHelper.Text("TV_SID_SETTINGS_RETAILE_DARK");
                    SetRetailDarkIcon(ref uiData, hdrType);
                    break;
                case UIType.Game:
                    // Overwrites the flagDim value set above, so game previews are dimmed whatever
                    // the caller passed.
                    uiData.extension.dim = true;
                    uiData.subtitle = ResourceSettingHelper.Text("COM_SID_GAME");
                    // Game is the only non-HDR mode whose icon also depends on gameType.
                    SetGameIcon(ref uiData, hdrType, gameType);
                    break;
                case UIType.GameHdr:
                    uiData.extension.dim = true;
                    uiData.subtitle = ResourceSettingHelper.Text("COM_SID_GAME");
                    SetGameHdrIcon(ref uiData, hdrType, gameType);
                    break;
                case UIType.SeeColors:
                    uiData.extension.dim = true;
                    uiData.subtitle = "SeeColors";
                    // One icon serves both focus states, and hdrType is not consulted for this
                    // mode.
                    uiData.focused_icon = ResourceSettingHelper.GetResourcePath("Eden QuickSetting/19_picturemode_See Color.json");
                    uiData.unfocused_icon = ResourceSettingHelper.GetResourcePath("Eden QuickSetting/19_picturemode_See Color.json");
                    break;
                case UIType.AdaptivePicture:
                    // AdaptivePicture and AdaptivePictureHdr pick their icon from the mode itself
                    // rather than from hdrType, which both cases ignore.
                    uiData.extension.dim = true;
                    uiData.subtitle = ResourceSettingHelper.Text("TV_SID_SETTINGS_ADAPTIVE_PIC");
                    uiData.focused_icon = ResourceSettingHelper.GetResourcePath("Eden QuickSetting/121_AI_picturemode_adaptive-picture.json");
                    uiData.unfocused_icon = ResourceSettingHelper.GetResourcePath("Eden QuickSetting/121_AI_picturemode_adaptive-picture.json");
                    break;
                case UIType.AdaptivePictureHdr:
                    uiData.extension.dim = true;
                    uiData.subtitle = ResourceSettingHelper.Text("TV_SID_SETTINGS_ADAPTIVE_PIC");
                    uiData.focused_icon = ResourceSettingHelper.GetResourcePath("Eden QuickSetting/122_AI_picturemode_hdr.json");
                    uiData.unfocused_icon = ResourceSettingHelper.GetResourcePath("Eden QuickSetting/122_AI_picturemode_hdr.json");
                    break;
                case UIType.FilmMaker:
                    // FilmMaker is the only mode that turns animation support off and sets the
                    // animation count and end index. It is also the only one with different
                    // focused and unfocused files, a PNG and an SVG, instead of one shared JSON
                    // file.
                    uiData.extension.animation_support = false;
                    uiData.extension.focused_icon_animation_count = 1;
                    uiData.extension.focused_icon_animation_end_index = 0;
                    uiData.subtitle = ResourceSettingHelper.Text("TV_SID_PICTURE_FLIMMAKER_MODE");
                    uiData.focused_icon = ResourceSettingHelper.GetResourcePath("quickset_icon_filmmaker_focus.png");
                    uiData.unfocused_icon = ResourceSettingHelper.GetResourcePath("quickset_icon_filmmaker_normal.svg");
                    break;
                default:
                    FSLogger.Debug(string.Format("Wrong type !!! : {0}", type));
                    // Returns an empty string instead of JSON, skipping serialization; only
                    // out-of-range UIType values reach this.
                    return "";
            }

            // Serializes the whole preview, so fields this method never touched go out with
            // whatever ResourcePreview's constructor left in them.
            return Newtonsoft.Json.JsonConvert.SerializeObject(uiData);
        }

        /// <summary>
        /// Three-way choice on hdrType: HDR gives the day HDR icon (117), HDR10Plus the day HDR10+
        /// icon (118), and None or any other value the plain Day icon (14). The same path goes into
        /// both focus states.
        /// </summary>
        private static void SetCalDayIcon(ref ResourcePreview uiData, HdrType hdrType)
        {
            switch (hdrType)
            {
                case HdrType.HDR:
                    uiData.focused_icon = ResourceSettingHelper.GetResourcePath("Eden QuickSetting/117_picture mode_day_hdr.json");
                    uiData.unfocused_icon = ResourceSettingHelper.GetResourcePath("Eden QuickSetting/117_picture mode_day_hdr.json");
                    break;
                case HdrType.HDR10Plus:
                    uiData.focused_icon = ResourceSettingHelper.GetResourcePath("Eden QuickSetting/118_picturemode_day_hdr10+.json");
                    uiData.unfocused_icon = ResourceSettingHelper.GetResourcePath("Eden QuickSetting/118_picturemode_day_hdr10+.json");
                    break;
                default:
                    uiData.focused_icon = ResourceSettingHelper.GetResourcePath("Eden QuickSetting/14_picturemode_Day.json");
                    uiData.unfocused_icon = ResourceSettingHelper.GetResourcePath("Eden QuickSetting/14_picturemode_Day.json");
                    break;
            }
        }

        /// <summary>
        /// Night counterpart of SetCalDayIcon: HDR gives 119, HDR10Plus gives 120, and None or any
        /// other value gives the plain Night icon (15).
        /// </summary>
        private static void SetCalNightIcon(ref ResourcePreview uiData, HdrType hdrType)
        {
            switch (hdrType)
            {
                case HdrType.HDR:
                    uiData.focused_icon = ResourceSettingHelper.GetResourcePath("Eden QuickSetting/119_picturemode_night_hdr.json");
                    uiData.unfocused_icon = ResourceSettingHelper.GetResourcePath("Eden QuickSetting/119_picturemode_night_hdr.json");
                    break;
                case HdrType.HDR10Plus:
                    uiData.focused_icon = ResourceSettingHelper.GetResourcePath("Eden QuickSetting/120_picturemode_night_hdr10+.json");
                    uiData.unfocused_icon =
                        ResourceSettingHelper.GetResourcePath("Eden QuickSetting/120_picturemode_night_hdr10+.json");
                    break;
                default:
                    uiData.focused_icon = ResourceSettingHelper.GetResourcePath("Eden QuickSetting/15_picturemode_Night.json");
                    uiData.unfocused_icon = ResourceSettingHelper.GetResourcePath("Eden QuickSetting/15_picturemode_Night.json");
                    break;
            }
        }

        /// <summary>
        /// Differs from SetCalDayIcon only for None, which is treated like HDR here. For example,
        /// (CalDayHdr, None) gets the 117 HDR icon, while (CalDay, None) gets the plain 14 icon.
        /// </summary>
        private static void SetCalDayHdrIcon(ref ResourcePreview uiData, HdrType hdrType)
        {
            switch (hdrType)
            {
                case HdrType.HDR10Plus:
                    uiData.focused_icon = ResourceSettingHelper.GetResourcePath("Eden QuickSetting/118_picturemode_day_hdr10+.json");
                    uiData.unfocused_icon = ResourceSettingHelper.GetResourcePath("Eden QuickSetting/118_picturemode_day_hdr10+.json");
                    break;
                default:
                    uiData.focused_icon = ResourceSettingHelper.GetResourcePath("Eden QuickSetting/117_picture mode_day_hdr.json");
                    uiData.unfocused_icon = ResourceSettingHelper.GetResourcePath("Eden QuickSetting/117_picture mode_day_hdr.json");
                    break;
            }
        }

        /// <summary>
        /// Like SetCalDayHdrIcon: only HDR10Plus gets the 120 icon, and both HDR and None get the
        /// 119 night HDR icon, so this mode never shows the plain Night icon.
        /// </summary>
        private static void SetCalNightHdrIcon(ref ResourcePreview uiData, HdrType hdrType)
        {
            switch (hdrType)
            {
                case HdrType.HDR10Plus:
                    uiData.focused_icon =
                        ResourceSettingHelper.GetResourcePath("Eden QuickSetting/120_picturemode_night_hdr10+.json");
                    uiData.unfocused_icon =
                        ResourceSettingHelper.GetResourcePath("Eden QuickSetting/120_picturemode_night_hdr10+.json");
                    break;
                default:
                    uiData.focused_icon = ResourceSettingHelper.GetResourcePath("Eden QuickSetting/119_picturemode_night_hdr.json");
                    uiData.unfocused_icon = ResourceSettingHelper.GetResourcePath("Eden QuickSetting/119_picturemode_night_hdr.json");
                    break;
            }
        }

        /// <summary>
        /// Sends HDR10Plus to SetHdr10PlusIcon and everything else, None included, to SetHdrIcon. A
        /// GameHdr preview therefore never gets one of the non-HDR game icons.
        /// </summary>
        private static void SetGameHdrIcon(ref ResourcePreview uiData, HdrType hdrType, GameType gameType)
        {
            switch (hdrType)
            {
                case HdrType.HDR10Plus:
                    SetHdr10PlusIcon(ref uiData, gameType);
                    break;
                default:
                    SetHdrIcon(ref uiData, gameType);
                    break;
            }
        }

        /// <summary>
        /// Same routing as SetGameHdrIcon for HDR and HDR10Plus. Only None falls through to the
        /// inner switch, which picks a non-HDR game icon by gameType.
        /// </summary>
        private static void SetGameIcon(ref ResourcePreview uiData, HdrType hdrType, GameType gameType)
        {
            switch (hdrType)
            {
                case HdrType.HDR:
                    SetHdrIcon(ref uiData, gameType);
                    break;
                case HdrType.HDR10Plus:
                    SetHdr10PlusIcon(ref uiData, gameType);
                    break;
                default:
                    // Example: (Game, None, Vrr) ends here and gets the 127 VRR icon. With
                    // gameType None the plain game icon (11) is used.
                    switch (gameType)
                    {
                        case GameType.FreeSync:
                            uiData.focused_icon = ResourceSettingHelper.GetResourcePath("Eden QuickSetting/60_gamemode_Freesync.json");
                            uiData.unfocused_icon =
                                ResourceSettingHelper.GetResourcePath("Eden QuickSetting/60_gamemode_Freesync.json");
                            break;
                        case GameType.Vrr:
                            uiData.focused_icon = ResourceSettingHelper.GetResourcePath("Eden QuickSetting/127_picturemode_game_vrr.json");
                            uiData.unfocused_icon =
                                ResourceSettingHelper.GetResourcePath("Eden QuickSetting/127_picturemode_game_vrr.json");
                            break;
                        default:
                            uiData.focused_icon = ResourceSettingHelper.GetResourcePath("Eden QuickSetting/11_picturemode_Game.json");
                            uiData.unfocused_icon = ResourceSettingHelper.GetResourcePath("Eden QuickSetting/11_picturemode_Game.json");
                            break;
                    }

                    break;
            }
        }

        /// <summary>
        /// Shared by both game helpers for HDR10+ content. FreeSync gives 108, Vrr gives 129, and
        /// None or any other value gives the HDR10+ game icon (106).
        /// </summary>
        private static void SetHdr10PlusIcon(ref ResourcePreview uiData, GameType gameType)
        {
            switch (gameType)
            {
                case GameType.FreeSync:
                    uiData.focused_icon =
                        ResourceSettingHelper.GetResourcePath("Eden QuickSetting/108_picture mode_game_freesync_hdr10+.json");
                    uiData.unfocused_icon =
                        ResourceSettingHelper.GetResourcePath("Eden QuickSetting/108_picture mode_game_freesync_hdr10+.json");
                    break;
                case GameType.Vrr:
                    uiData.focused_icon = ResourceSettingHelper.GetResourcePath("Eden QuickSetting/129_picturemode_game_hdr+_vrr.json");
                    uiData.unfocused_icon =
                        ResourceSettingHelper.GetResourcePath("Eden QuickSetting/129_picturemode_game_hdr+_vrr.json");
                    break;
                default:
                    uiData.focused_icon = ResourceSettingHelper.GetResourcePath("Eden QuickSetting/106_picture mode_game_hdr10+.json");
                    uiData.unfocused_icon =
                        ResourceSettingHelper.GetResourcePath("Eden QuickSetting/106_picture mode_game_hdr10+.json");
                    break;
            }
        }

        /// <summary>
        /// Shared by both game helpers for HDR content, and also for None under GameHdr. FreeSync
        /// gives 107, Vrr gives 128, and any other value gives the HDR game icon (04).
        /// </summary>
        private static void SetHdrIcon(ref ResourcePreview uiData, GameType gameType)
        {
            switch (gameType)
            {
                case GameType.FreeSync:
                    uiData.focused_icon =
                        ResourceSettingHelper.GetResourcePath("Eden QuickSetting/107_picture mode_game_freesync_hdr.json");
                    uiData.unfocused_icon =
                        ResourceSettingHelper.GetResourcePath("Eden QuickSetting/107_picture mode_game_freesync_hdr.json");
                    break;
                case GameType.Vrr:
                    uiData.focused_icon = ResourceSettingHelper.GetResourcePath("Eden QuickSetting/128_picturemode_game_hdr_vrr.json");
                    uiData.unfocused_icon =
                        ResourceSettingHelper.GetResourcePath("Eden QuickSetting/128_picturemode_game_hdr_vrr.json");
                    break;
                default:
                    uiData.focused_icon = ResourceSettingHelper.GetResourcePath("Eden QuickSetting/04_picturemodeHDR_Game.json");
                    uiData.unfocused_icon = ResourceSettingHelper.GetResourcePath("Eden QuickSetting/04_picturemodeHDR_Game.json");
                    break;
            }
        }

        /// <summary>
        /// Retail dark icons are kept in a separate Retail Mode folder. HDR gives 114, HDR10Plus
        /// gives 116, and None or any other value gives 112.
        /// </summary>
        private static void SetRetailDarkIcon(ref ResourcePreview uiData, HdrType hdrType)
        {
            switch (hdrType)
            {
                case HdrType.HDR:
                    uiData.focused_icon = ResourceSettingHelper.GetResourcePath("Eden QuickSetting/Retail Mode/114_Retail_picturemode_Dark_hdr.json");
                    uiData.unfocused_icon =
                        ResourceSettingHelper.GetResourcePath("Eden QuickSetting/Retail Mode/114_Retail_picturemode_Dark_hdr.json");
                    break;
                case HdrType.HDR10Plus:
                    uiData.focused_icon =
                        ResourceSettingHelper.GetResourcePath("Eden QuickSetting/Retail Mode/116_Retail_picturemode_Dark_hdr10+.json");
                    uiData.unfocused_icon =
                        ResourceSettingHelper.GetResourcePath("Eden QuickSetting/Retail Mode/116_Retail_picturemode_Dark_hdr10+.json");
                    break;
                default:
                    uiData.focused_icon = ResourceSettingHelper.GetResourcePath("Eden QuickSetting/Retail Mode/112_Retail_picturemode_Dark.json");
                    uiData.unfocused_icon = ResourceSettingHelper.GetResourcePath("Eden QuickSetting/Retail Mode/112_Retail_picturemode_Dark.json");
                    break;
            }
        }

        /// <summary>
        /// Bright counterpart of SetRetailDarkIcon, in the same folder: HDR gives 113, HDR10Plus
        /// gives 115, and None or any other value gives 111.
        /// </summary>
        private static void SetRetailBrightIcon(ref ResourcePreview uiData, HdrType hdrType)
        {
            switch (hdrType)
            {
                case HdrType.HDR:
                    uiData.focused_icon =
                        ResourceSettingHelper.GetResourcePath("Eden QuickSetting/Retail Mode/113_Retail_picturemode_Bright_hdr.json");
                    uiData.unfocused_icon =
                        ResourceSettingHelper.GetResourcePath("Eden QuickSetting/Retail Mode/113_Retail_picturemode_Bright_hdr.json");
                    break;
                case HdrType.HDR10Plus:
                    uiData.focused_icon =
                        ResourceSettingHelper.GetResourcePath("Eden QuickSetting/Retail Mode/115_Retail_picturemode_Bright_hdr10+.json");
                    uiData.unfocused_icon =
                        ResourceSettingHelper.GetResourcePath("Eden QuickSetting/Retail Mode/115_Retail_picturemode_Bright_hdr10+.json");
                    break;
                default:
                    uiData.focused_icon = ResourceSettingHelper.GetResourcePath("Eden QuickSetting/Retail Mode/111_Retail_picturemode_Bright.json");
                    uiData.unfocused_icon =
                        ResourceSettingHelper.GetResourcePath("Eden QuickSetting/Retail Mode/111_Retail_picturemode_Bright.json");
                    break;
            }
        }

        /// <summary>
        /// Used by both Standard and StandardPC. HDR gives 02, HDR10Plus gives 95, and None or any
        /// other value gives the plain Standard icon (09).
        /// </summary>
        private static void SetStandardIcon(ref ResourcePreview uiData, HdrType hdrType)
        {
            switch (hdrType)
            {
                case HdrType.HDR:
                    uiData.focused_icon = ResourceSettingHelper.GetResourcePath("Eden QuickSetting/02_picturemode HDR_Standard.json");
                    uiData.unfocused_icon = ResourceSettingHelper.GetResourcePath("Eden QuickSetting/02_picturemode HDR_Standard.json");
                    break;
                case HdrType.HDR10Plus:
                    uiData.focused_icon = ResourceSettingHelper.GetResourcePath("Eden QuickSetting/95_picture mode_standard_hdr10+.json");
                    uiData.unfocused_icon =
                        ResourceSettingHelper.GetResourcePath("Eden QuickSetting/95_picture mode_standard_hdr10+.json");
                    break;
                default:
                    uiData.focused_icon = ResourceSettingHelper.GetResourcePath("Eden QuickSetting/09_picturemode_Standard.json");
                    uiData.unfocused_icon = ResourceSettingHelper.GetResourcePath("Eden QuickSetting/09_picturemode_Standard.json");
                    break;
            }
        }

        /// <summary>
        /// HDR gives 03, HDR10Plus gives 97, and None or any other value gives the plain Natural
        /// icon (10).
        /// </summary>
        private static void SetNaturalIcon(ref ResourcePreview uiData, HdrType hdrType)
        {
            switch (hdrType)
            {
                case HdrType.HDR:
                    uiData.focused_icon = ResourceSettingHelper.GetResourcePath("Eden QuickSetting/03_picturemodeHDR_Natural.json");
                    uiData.unfocused_icon = ResourceSettingHelper.GetResourcePath("Eden QuickSetting/03_picturemodeHDR_Natural.json");
                    break;
                case HdrType.HDR10Plus:
                    uiData.focused_icon = ResourceSettingHelper.GetResourcePath("Eden QuickSetting/97_natural_hdr10+.json");
                    uiData.unfocused_icon = ResourceSettingHelper.GetResourcePath("Eden QuickSetting/97_natural_hdr10+.json");
                    break;
                default:
                    uiData.focused_icon = ResourceSettingHelper.GetResourcePath("Eden QuickSetting/10_picturemode_Natural.json");
                    uiData.unfocused_icon = ResourceSettingHelper.GetResourcePath("Eden QuickSetting/10_picturemode_Natural.json");
                    break;
            }
        }

        /// <summary>
        /// HDR gives 07, HDR10Plus gives 98, and None or any other value gives the plain Movie icon
        /// (12).
        /// </summary>
        private static void SetMovieIcon(ref ResourcePreview uiData, HdrType hdrType)
        {
            switch (hdrType)
            {
                case HdrType.HDR:
                    uiData.focused_icon = ResourceSettingHelper.GetResourcePath("Eden QuickSetting/07_picturemodeHDR_Movie.json");
                    uiData.unfocused_icon = ResourceSettingHelper.GetResourcePath("Eden QuickSetting/07_picturemodeHDR_Movie.json");
                    break;
                case HdrType.HDR10Plus:
                    uiData.focused_icon = ResourceSettingHelper.GetResourcePath("Eden QuickSetting/98_picture mode_movie_hdr10+.json");
                    uiData.unfocused_icon =
                        ResourceSettingHelper.GetResourcePath("Eden QuickSetting/98_picture mode_movie_hdr10+.json");
                    break;
                default:
                    uiData.focused_icon = ResourceSettingHelper.GetResourcePath("Eden QuickSetting/12_picturemode_Movie.json");
                    uiData.unfocused_icon = ResourceSettingHelper.GetResourcePath("Eden QuickSetting/12_picturemode_Movie.json");
                    break;
            }
        }

        /// <summary>
        /// Used by both Dynamic and DynamicPC. HDR gives 08, HDR10Plus gives 96, and None or any
        /// other value gives the plain Dynamic icon (13).
        /// </summary>
        private static void SetDynamicIcon(ref ResourcePreview uiData, HdrType hdrType)
        {
            switch (hdrType)
            {
                case HdrType.HDR:
                    uiData.focused_icon = ResourceSettingHelper.GetResourcePath("Eden QuickSetting/08_picturemodeHDR_Dynamic.json");
                    uiData.unfocused_icon = ResourceSettingHelper.GetResourcePath("Eden QuickSetting/08_picturemodeHDR_Dynamic.json");
                    break;
                case HdrType.HDR10Plus:
                    uiData.focused_icon = ResourceSettingHelper.GetResourcePath("Eden QuickSetting/96_picture mode_dynamic_hdr10+.json");
                    uiData.unfocused_icon =
                        ResourceSettingHelper.GetResourcePath("Eden QuickSetting/96_picture mode_dynamic_hdr10+.json");
                    break;
                default:
                    uiData.focused_icon = ResourceSettingHelper.GetResourcePath("Eden QuickSetting/13_picturemode_Dynamic.json");
                    uiData.unfocused_icon = ResourceSettingHelper.GetResourcePath("Eden QuickSetting/13_picturemode_Dynamic.json");
                    break;
            }
        }
        

        /// <summary>
        /// Returns true only when three things hold: the TV service reports it is not terminated,
        /// the current source number is above zero, and SourceList gives that source the
        /// PcDeviceType code. Every other outcome returns false, including an exception from any of
        /// these calls. The whole query runs inside a CheckDeadlock using block.
        /// </summary>
        public static bool IsPCSource()
        {
            using (new CheckDeadlock("IsPCSource"))
            {
                try
                {
                    // Starts at -1 so that, if the service is terminated and the source is never
                    // read, the value fails the positive check below and the method returns false.
                    int tvType = -1;
                    Source uiCurrentSource = (Source)tvType;
                    IServiceUtility pIServiceUtility = TVServiceAPI.Instance().CreateServiceUtility();
                    bool isTvsTerminated = false;
                    // Only when this reports the service still running is a source control created
                    // and the current source read.
                    pIServiceUtility.IsTvsTerminated(ref isTvsTerminated);
                    if (!isTvsTerminated)
                    {
                        // The using block disposes the source control as soon as the current
                        // source has been read.
                        using (ISourceControl pISourceControl =
                            TVServiceAPI.Instance()
                                .CreateSourceControl(MainProfile, MainTuner))
                        {
                            pISourceControl.GetCurrentSourceInfo(ref uiCurrentSource);
                        }
                    }

                    // Zero, negative values and the untouched -1 all skip the device type lookup
                    // and end in false.
                    if ((int)uiCurrentSource > 0)
                    {
                        int deviceType = 0;
                        // Looks up the device type for the source number; only a result equal to
                        // PcDeviceType returns true.
                        SourceList.GetSourceDeviceType((int)uiCurrentSource, out deviceType, -2);
                        if (PcDeviceType == deviceType)
                        {
                            return true;
                        }
                    }
                }
                catch (Exception ex)
                {
                    // Any exception from the service or SourceList calls is logged and swallowed,
                    // and control falls through to false, so a failed query reads as a non-PC
                    // source.
                    FSLogger.Exception(ex);
                }
            }

            return false;
        }
    }
}
