/*
 * Builds the JSON preview payload for the picture size quick setting, plus its one label. Data
 * fills a ResourcePreview with a fixed title and the subtitle and icon for one of three aspect
 * choices, then serializes it with JsonConvert. Text returns the label for the single TextType
 * member.
 */
using Tizen.TV.Service.CoBA.Common;

using Newtonsoft.Json;
using Tizen.TV.Broadcast.TVService;
using Tizen.TV.Broadcast.TVService.API.Interface;
using Tizen.TV.Broadcast.TVService.Types;
using Tizen.TV.Service.SourceList;

namespace Tizen.Tv.App.CoBA.Components.Setting
{
    public sealed class ResourcePictureSize
    {
        public enum TextType
        {
            GotoPictureSetup
        }

        public enum UIType
        {
            Ratio4to3,
            Ratio16to9,
            Custom
        }

        /// <summary>
        /// Only GotoPictureSetup has a case, so any other value is an out-of-range cast that gets
        /// logged and returns an empty string.
        /// </summary>
        public static string Text(TextType type)
        {
            switch (type)
            {
                case TextType.GotoPictureSetup:
                    return ResourceSettingHelper.Text("TV_SID_GO_TO_PICTURE_SETUP");
                default:
                    FSLogger.Debug(string.Format("Wrong type !!! : {0}", type));
                    return "";
            }
        }

        /// <summary>
        /// dim comes straight from flagDim, and no case overrides it. Each case uses one icon file
        /// for both focus states. Example: Data(Custom, true) gives the SID_CUSTOM subtitle, the
        /// custom-size icon and dim true.
        /// </summary>
        public static string Data(UIType type, bool flagDim)
        {
            var uiData = new ResourcePreview();
            uiData.title = ResourceSettingHelper.Text("COM_SID_PICTURE_SIZE");
            uiData.extension.dim = flagDim;

            switch (type)
            {
                case UIType.Ratio4to3:
                    uiData.subtitle = ResourceSettingHelper.Text("SID_4_COLON_3");
                    uiData.focused_icon = ResourceSettingHelper.GetResourcePath("Eden QuickSetting/70_picture size_4;3.json");
                    uiData.unfocused_icon = ResourceSettingHelper.GetResourcePath("Eden QuickSetting/70_picture size_4;3.json");
                    break;
                case UIType.Ratio16to9:
                    uiData.subtitle = ResourceSettingHelper.Text("TV_SID_16_9_STANDARD");
                    uiData.focused_icon = ResourceSettingHelper.GetResourcePath("Eden QuickSetting/71_picture size_16;9.json");
                    uiData.unfocused_icon = ResourceSettingHelper.GetResourcePath("Eden QuickSetting/71_picture size_16;9.json");
                    break;
                case UIType.Custom:
                    uiData.subtitle = ResourceSettingHelper.Text("SID_CUSTOM");
                    uiData.focused_icon = ResourceSettingHelper.GetResourcePath("Eden QuickSetting/74_picture size_custome.json");
                    uiData.unfocused_icon = ResourceSettingHelper.GetResourcePath("Eden QuickSetting/74_picture size_custome.json");
                    break;
                default:
                    FSLogger.Debug(string.Format("Wrong type !!! : {0}", type));
                    // Returns an empty string rather than JSON for values outside the three
                    // members, so callers must check for it before parsing.
                    return "";
            }

            return JsonConvert.SerializeObject(uiData);
        }
    }
}
