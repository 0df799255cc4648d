/*
 * Supplies text and JSON previews for the audio language setting. Text maps a codec or format enum
 * to a display label: most labels are resolved through ResourceSettingHelper.Text, and some are
 * returned as literal strings. Data is separate from Text. It builds a ResourcePreview whose
 * subtitle joins the language name, an optional descriptor and an optional format name. It picks
 * an icon from the language index and returns the preview serialized with Json.NET. Data does not
 * call Text.
 */
using Newtonsoft.Json;
using Tizen.TV.Service.CoBA.Common;

namespace Tizen.Tv.App.CoBA.Components.Setting
{
    public sealed class ResourceAudioLang
    {
        /// <summary>
        /// Values are implicit and sequential, from AudioOption = 0 to VORBIS = 33 (DTS is 9, PCM
        /// is 30). If callers cast integers to this enum, inserting or reordering a member shifts
        /// the meaning of every later value.
        /// </summary>
        public enum TextType
        {
            AudioOption = 0,
            AC3,
            MPEG2,
            AAC,
            HE_AAC,
            EnhancedAC3,
            AC3_5_1,
            EnhancedAC3_5_1,
            MPEG4_AAC,
            DTS,
            HE_AAC5_1,
            DRA,
            DTSHD_LBR,
            DTSHD,
            HE_AAC_V2,
            HE_AAC_V2_5_1,
            DRA_1_0,
            DRA_2_0,
            DRA_2_1,
            DRA_3_0,
            DRA_3_1,
            DRA_4_0,
            DRA_4_1,
            DRA_5_0,
            DRA_5_1,
            MPEGH,
            TRUEHD,
            HE_ACC_INDICATOR_ACC,
            AC4,
            Unknown,
            PCM,
            FLAC,
            OPUS,
            VORBIS,
        };

        /// <summary>
        /// Plain input holder for Data. The three strings are only concatenated into the subtitle
        /// and the index only selects an icon. None of them is validated here.
        /// </summary>
        public sealed class InputData
        {
            public string languageName { get; set; }
            public string descriptor { get; set; }
            public string formatName { get; set; }
            public int languageIndex { get; set; }
        }

        /// <summary>
        /// Every named member has its own case, so the default branch is reached only for an
        /// integer cast outside 0 to 33.
        /// </summary>
        public static string Text(TextType type)
        {
            switch (type)
            {
                case TextType.AudioOption:
                    return ResourceSettingHelper.Text("TV_SID_EDEN_GO_TO_AUDIO_OPTIONS");
                case TextType.AC3:
                    return ResourceSettingHelper.Text("SID_DOLBY_DIGITAL_20");
                case TextType.MPEG2:
                    return ResourceSettingHelper.Text("SID_MPEG");
                case TextType.AAC:
                    return ResourceSettingHelper.Text("SID_AAC");
                case TextType.HE_AAC:
                    return ResourceSettingHelper.Text("TV_SID_HE_AAC_V_1_2_0");
                case TextType.EnhancedAC3:
                    return ResourceSettingHelper.Text("SID_DOLBY_DIGITAL_PLUS");
                case TextType.AC3_5_1:
                    return ResourceSettingHelper.Text("SID_DOLBY_DIGITAL_51");
                case TextType.EnhancedAC3_5_1:
                    return ResourceSettingHelper.Text("SID_DOLBY_DIGITAL_PLUS_51");
                // These formats return fixed English text rather than a resource lookup, so their
                // labels are the same in every language.
                case TextType.MPEG4_AAC:
                    return "MPEG4 AAC";
                case TextType.DTS:
                    return "DTS";
                case TextType.HE_AAC5_1:
                    return ResourceSettingHelper.Text("TV_SID_HE_AAC_V_1_5_1");
                case TextType.DRA:
                    return "DRA";
                case TextType.DTSHD_LBR:
                    return "DTSHD LBR";
                case TextType.DTSHD:
                    return "DTSHD";
                case TextType.HE_AAC_V2:
                    return ResourceSettingHelper.Text("TV_SID_HE_AAC_V_2_2_0");
                case TextType.HE_AAC_V2_5_1:
                    return ResourceSettingHelper.Text("TV_SID_HE_AAC_V_2_5_1");
                case TextType.DRA_1_0:
                    return ResourceSettingHelper.Text("TV_SID_DRA_MONO");
                case TextType.DRA_2_0:
                    return ResourceSettingHelper.Text("TV_SID_DRA_STEREO");
                case TextType.DRA_2_1:
                    return ResourceSettingHelper.Text("TV_SID_DRA_2_1");
                case TextType.DRA_3_0:
                    return ResourceSettingHelper.Text("TV_SID_DRA_3_0");
                case TextType.DRA_3_1:
                    return ResourceSettingHelper.Text("TV_SID_DRA_3_1");
                case TextType.DRA_4_0:
                    return ResourceSettingHelper.Text("TV_SID_DRA_4_0");
                case TextType.DRA_4_1:
                    return ResourceSettingHelper.Text("TV_SID_DRA_4_1");
                case TextType.DRA_5_0:
                    return ResourceSettingHelper.Text("TV_SID_DRA_5_0");
                case TextType.DRA_5_1:
                    return ResourceSettingHelper.Text("TV_SID_DRA_5_1");
                case TextType.MPEGH:
                    return "MPEGH";
                case TextType.TRUEHD:
                    return "TrueHD";
                // This member gets the same label as plain AAC, so the two are indistinguishable
                // in the UI.
                case TextType.HE_ACC_INDICATOR_ACC:
                    return ResourceSettingHelper.Text("SID_AAC");
                case TextType.AC4:
                    return ResourceSettingHelper.Text("TV_SID_NON_DOLBY_AUDIO_AC_4_ABBR");
                case TextType.Unknown:
                    return ResourceSettingHelper.Text("SID_UNKNOWN");
                case TextType.PCM:
                    return "PCM";
                case TextType.FLAC:
                    return "FLAC";
                case TextType.OPUS:
                    return "Opus";
                case TextType.VORBIS:
                    return "Vorbis";
                // Logs the raw value and returns an empty label rather than throwing.
                default:
                    FSLogger.Debug("Wrong type !!! : " + type.ToString());
                    return "";
            }
        }

        /// <summary>
        /// inputData must not be null, because its properties are read without a check. The dim
        /// flag is copied as given.
        /// </summary>
        public static string Data(InputData inputData, bool flagDim)
        {
            ResourcePreview preview = new ResourcePreview();

            preview.title = ResourceSettingHelper.Text("COM_SID_AUDIO_LANGUAGE");

            // Example: languageName "English", descriptor "AD" and formatName "AC3" give "English
            // - AD (AC3)". An empty descriptor gives "English (AC3)". A null languageName with
            // descriptor "AD" gives " - AD", because C# concatenation treats null as empty.
            preview.subtitle = inputData.languageName;

            if (!string.IsNullOrEmpty(inputData.descriptor))
            {
                preview.subtitle += " - " + inputData.descriptor;
            }

            if (!string.IsNullOrEmpty(inputData.formatName))
            {
                preview.subtitle += " (" + inputData.formatName + ")";
            }

            preview.extension.dim = flagDim;

            // Index 0 selects the primary icon, and 1 and 2 select the two secondary icons. Both
            // icon fields always get the same file.
            switch (inputData.languageIndex)
            {
                case 0:
                    preview.focused_icon = ResourceSettingHelper.GetResourcePath("Eden QuickSetting/47_audio language_Primary.json");
                    preview.unfocused_icon = ResourceSettingHelper.GetResourcePath("Eden QuickSetting/47_audio language_Primary.json");
                    break;

                case 1:
                    preview.focused_icon = ResourceSettingHelper.GetResourcePath("Eden QuickSetting/45_audio language_Secondary1.json");
                    preview.unfocused_icon = ResourceSettingHelper.GetResourcePath("Eden QuickSetting/45_audio language_Secondary1.json");
                    break;

                case 2:
                    preview.focused_icon = ResourceSettingHelper.GetResourcePath("Eden QuickSetting/46_audio language_Secondary2.json");
                    preview.unfocused_icon = ResourceSettingHelper.GetResourcePath("Eden QuickSetting/46_audio language_Secondary2.json");
                    break;

                // Any other index, including negative values or 3 and above, falls back to the
                // primary icon instead of failing.
                default:
                    preview.focused_icon = ResourceSettingHelper.GetResourcePath("Eden QuickSetting/47_audio language_Primary.json");
                    preview.unfocused_icon = ResourceSettingHelper.GetResourcePath("Eden QuickSetting/47_audio language_Primary.json");
                    break;
            }

            return JsonConvert.SerializeObject(preview);
        }
    }
}
