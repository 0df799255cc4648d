/*
 * Supplies the E-manual tile's strings. Text maps a TextType to a localized string, and Data
 * returns a serialized ResourcePreview whose subtitle uses the same key as Text(TextType.EManual).
 */
using Newtonsoft.Json;
using Tizen;
using Tizen.TV.Service.CoBA.Common;

namespace Tizen.Tv.App.CoBA.Components.Setting
{
    public sealed class ResourceEManual
    {
        public enum TextType : int
        {
            EManual = 0,
            TryAgain,
            Ok
        }

        public static string Text(TextType type)
        {
            switch(type)
            {
                case TextType.EManual: return ResourceSettingHelper.Text("COM_TV_SID_E_MANUAL");
                case TextType.TryAgain: return ResourceSettingHelper.Text("COM_TV_SID_SMART_HUB_UPDATED_TRY_AGAIN_LATER_KR_SMARTHUB");
                case TextType.Ok: return ResourceSettingHelper.Text("COM_SID_OK");
            };

            FSLogger.Debug(string.Format("Wrong type !!! : {0}", type));
            // Reached only when type is none of the three named members, for example (TextType)3;
            // the empty string is returned after logging.
            return "";
        }

        public static string Data()
        {
            // Title is never assigned here and extension.dim keeps its false default, unlike the
            // dimmable tiles.
            ResourcePreview resourcePreview = new ResourcePreview();
            resourcePreview.subtitle = ResourceSettingHelper.Text("COM_TV_SID_E_MANUAL");
            resourcePreview.focused_icon = ResourceSettingHelper.GetResourcePath("Eden QuickSetting/93_E-manual.json");
            resourcePreview.unfocused_icon = ResourceSettingHelper.GetResourcePath("Eden QuickSetting/93_E-manual.json");
            return JsonConvert.SerializeObject(resourcePreview);
        } 
    }
}
