/*
 * Builds JSON strings that describe a subtitle preview: a localized title, a status subtitle,
 * focused and unfocused icon paths, and a dim flag. The two Data overloads choose by UIType. The
 * two-argument form handles only Off, and the form that takes InputData handles only
 * MultiLanguage, which it passes to MultiLanguageData. Any other type is logged and returns an
 * empty string instead of JSON, so callers must treat an empty result as no data.
 */
using Newtonsoft.Json;
using Tizen.TV.Service.CoBA.Common;

namespace Tizen.Tv.App.CoBA.Components.Setting
{
    public sealed class ResourceSubtitle
    {
        /// <summary>
        /// Holds the current subtitle name and whether hearing-impaired mode is on. Only
        /// MultiLanguageData reads it.
        /// </summary>
        public class InputData{
            public string subtitleName{ set; get; }
            public bool subtitleHohMode { set; get; }
        }
        //다국어 Text 관련
        public enum TextType{
            SubtitleSetup,
        }
        public enum UIType{
            Off,
            MultiLanguage,
        }
        /// <summary>
        /// Only SubtitleSetup is mapped. Any other value is logged and returns an empty string.
        /// </summary>
        public static string Text(TextType type){
            switch(type){
                case TextType.SubtitleSetup:
                    return ResourceSettingHelper.Text("UID_ACCESSIBILITY_SHORTCUTS");
            }
            FSLogger.Debug( "Wrong type !!! : " + type.ToString());
            return "";
        }

        /// <summary>
        /// A MultiLanguage type falls through to default here and returns an empty string, because
        /// that case needs InputData.
        /// </summary>
        public static string Data(UIType type, bool flagDim){
            ResourcePreview data = new ResourcePreview();
            data.title = ResourceSettingHelper.Text("COM_SID_SUBTITLE");
            data.extension.dim = flagDim;
            switch(type){
                case UIType.Off:
                    data.subtitle = ResourceSettingHelper.Text("TV_SID_EDEN_STATUS_OFF");
                    data.focused_icon = ResourceSettingHelper.GetResourcePath("Eden QuickSetting/49_caption_Off.json");
                    data.unfocused_icon = ResourceSettingHelper.GetResourcePath("Eden QuickSetting/49_caption_Off.json");
                    break;
                default:
                    FSLogger.Debug( "Wrong type !!! : " + type.ToString());
                    return "";
            }
            return JsonConvert.SerializeObject(data);
        }
        ///@return JSON 타입의 문자열
        public static string Data(UIType type, InputData inputData, bool flagDim){
            switch(type){
                case UIType.MultiLanguage:
                    return MultiLanguageData(inputData, flagDim);
            }
            FSLogger.Debug( "Wrong type !!! : " + type.ToString());
            return "";
        }

        /// <summary>
        /// inputData must not be null, since its fields are read directly. For example, a name of
        /// "English" with hearing-impaired mode on gives the subtitle "English(" + localized label
        /// + ")" and the hearing-impaired icon. With the mode off, the name is kept unchanged and
        /// the caption-on icon is used.
        /// </summary>
        static string MultiLanguageData(InputData inputData, bool flagDim){
            ResourcePreview data = new ResourcePreview();
            data.title = ResourceSettingHelper.Text("COM_SID_SUBTITLE");
            data.subtitle = inputData.subtitleName;
            data.extension.dim = flagDim;
            if(inputData.subtitleHohMode){
                data.focused_icon = ResourceSettingHelper.GetResourcePath("Eden QuickSetting/01_subtitle_Hearing Impaired.json");
                data.unfocused_icon = ResourceSettingHelper.GetResourcePath("Eden QuickSetting/01_subtitle_Hearing Impaired.json");
                data.subtitle = data.subtitle + "(" + ResourceSettingHelper.Text("COM_SID_HEARING_IMPAIRED") + ")";
            }
            else{
                data.focused_icon = ResourceSettingHelper.GetResourcePath("Eden QuickSetting/48_caption_On.json");
                data.unfocused_icon = ResourceSettingHelper.GetResourcePath("Eden QuickSetting/48_caption_On.json");
            }
            return JsonConvert.SerializeObject(data);
        }
    }
}
