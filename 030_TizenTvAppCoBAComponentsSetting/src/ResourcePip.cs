/*
 * Builds the localized strings and the serialized preview tile for the picture-in-picture quick
 * setting. Text maps each TextType to a fixed string id and resolves it through
 * ResourceSettingHelper.Text. Data fills a ResourcePreview with a title, an On or Off subtitle,
 * icon paths and the dim flag, then returns it as JSON. Both methods return an empty string only
 * for a value outside the declared enum members, such as a cast integer.
 */
using Tizen.TV.Service.CoBA.Common;
using Newtonsoft.Json;

namespace Tizen.Tv.App.CoBA.Components.Setting
{
    public sealed class ResourcePip
    {
        public enum TextType
        {
            PipSetup,
            Pip,
            PipIsNotAvaliable,
            Ok,
        }

        /// <summary>
        /// The id is resolved on every call, so the text follows the current menu language.
        /// ResourceSettingHelper.Text throws rather than returning an empty string when an id has
        /// no translation.
        /// </summary>
        public static string Text(TextType type)
        {
            switch (type)
            {
                case TextType.PipSetup:
                    return ResourceSettingHelper.Text("TV_SID_PIP_SETUP");
                case TextType.Pip:
                    return ResourceSettingHelper.Text("COM_SID_PIP");
                case TextType.PipIsNotAvaliable:
                    return ResourceSettingHelper.Text("TV_SID_PIP_IS_NOT_AVAILABLE");
                case TextType.Ok:
                    return ResourceSettingHelper.Text("COM_SID_OK");
                default:
                    FSLogger.Debug("Wrong type !!! : " + type.ToString());
                    return "";
            }
        }

        public enum UIType
        {
            Off,
            On,
        }

        /// <summary>
        /// flagDim is copied into extension.dim whatever the state. Off and On differ only in
        /// subtitle and icon json, and each uses the same file for focused and unfocused.
        /// </summary>
        public static string Data(UIType type, bool flagDim)
        {
            var data = new ResourcePreview();

            data.title = ResourceSettingHelper.Text("COM_SID_PIP");
            data.extension.dim = flagDim;
            switch (type)
            {
                case UIType.Off:
                    data.subtitle = ResourceSettingHelper.Text("TV_SID_EDEN_STATUS_OFF");
                    data.focused_icon = ResourceSettingHelper.GetResourcePath("Eden QuickSetting/51_pip_Off.json");
                    data.unfocused_icon = ResourceSettingHelper.GetResourcePath("Eden QuickSetting/51_pip_Off.json");
                    break;

                case UIType.On:
                    data.subtitle = ResourceSettingHelper.Text("COM_SID_SECURITY_ON_NEUTRALID");
                    data.focused_icon = ResourceSettingHelper.GetResourcePath("Eden QuickSetting/50_pip_On.json");
                    data.unfocused_icon = ResourceSettingHelper.GetResourcePath("Eden QuickSetting/50_pip_On.json");
                    break;

                default:
                    FSLogger.Debug("Wrong type !!! : " + type.ToString());
                    // This early return skips serialization, so the caller gets "" rather than a
                    // JSON object.
                    return "";
            }

            return JsonConvert.SerializeObject(data);
        }
    }
}
