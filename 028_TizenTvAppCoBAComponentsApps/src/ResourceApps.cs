/*
 * Produces localized UI strings and JSON descriptors for the apps panel. Text maps each TextType
 * to a resource key, which the nested ResourceHelper looks up. The Data overloads route a UIType
 * to a private builder that fills a ResourceLauncher or ResourcePreview and serializes it with
 * Json.NET. A type that an overload does not handle is logged and yields an empty string instead
 * of JSON. Prepare only forces and logs the helper's base path, which every text lookup and
 * resource load builds on.
 */
using System;
using System.IO;
using Newtonsoft.Json;
using Tizen.TV.UIFW.UIConfig;
using Tizen.TV.Service.CoBA.Common;

namespace Tizen.Tv.App.CoBA.Components.Apps
{
    public partial class ResourceApps : ResourceCommon
    {
        /// <summary>
        /// Every member has a case in Text, so only a value cast from an out-of-range integer
        /// reaches its logged fallback.
        /// </summary>
        public enum TextType { AddToHome, Cancel, RemoveAllTitle, RemoveAllMessage, PopupRemove, Remove, RemoveMessage, Information, UpdateingTryAgain, OK, Delete, DeleteMessage };
        public enum UIType { LAUNCHER, RECENT_LAYER, RECOMMEND_LAYER, PREVIEW };
        /// <summary>
        /// Package whose resource folder holds the launcher icon resolved in LauncherData.
        /// </summary>
        static readonly string PACKAGE_NAME = "com.quavilor.tv.coba.apps";

        /// <summary>
        /// Passes on whatever ResourceHelper.Text gives, which is null when the key has no string
        /// or the lookup throws. An empty string comes back only for an undefined enum value.
        /// </summary>
        public static string Text(TextType type)
        {
            switch (type)
            {
                case TextType.AddToHome: return ResourceHelper.Text("TV_SID_ADD_TO_HOME");
                case TextType.Remove: return ResourceHelper.Text("IDWS_MOIP_SKYPE_REMOVE_KR_LIST");
                case TextType.RemoveAllTitle: return ResourceHelper.Text("COM_IDS_3D_DELETE_ALL_FILE_V2");
                case TextType.Cancel: return ResourceHelper.Text("COM_SID_CANCEL");
                case TextType.RemoveAllMessage: return ResourceHelper.Text("COM_TV_SID_DO_YOU_WANT_TO_REMOVE_ALL_ITEMS_FROM_THIS_LIST");
                case TextType.PopupRemove: return ResourceHelper.Text("UID_REMOVE");
                case TextType.RemoveMessage: return ResourceHelper.Text("TV_SID_MIX_REMOVE_FROM_THIS_LIST_KR_16");
                case TextType.Information: return ResourceHelper.Text("TV_SID_EDEN_INFORMATION");
                case TextType.UpdateingTryAgain: return ResourceHelper.Text("COM_TV_SID_SMART_HUB_UPDATED_TRY_AGAIN_LATER_KR_SMARTHUB");
                case TextType.OK: return ResourceHelper.Text("COM_SID_OK");
                case TextType.Delete: return ResourceHelper.Text("COM_SID_DELETE");
                case TextType.DeleteMessage: return ResourceHelper.Text("COM_TV_SID_MIX_WANT_TO_DLELTE_KR_ITEM");
            }

            FSLogger.Debug("Wrong type !!! : " + type.ToString());

            return "";
        }

        /// <summary>
        /// Handles LAUNCHER and the two layers. PREVIEW needs one of the overloads that take a
        /// ResourcePreview or an id, and here it falls through to the logged empty result.
        /// </summary>
        public static string Data(UIType type, int highContrast = 0)
        {
            switch (type)
            {
                case UIType.LAUNCHER: return LauncherData(highContrast);
                case UIType.RECENT_LAYER: return RecentLayerData();
                case UIType.RECOMMEND_LAYER: return RecommendLayerData();
            }

            FSLogger.Debug("Wrong type !!! : " + type.ToString());

            return "";
        }

        /// <summary>
        /// Only PREVIEW is served; any other UIType is logged and returns an empty string.
        /// </summary>
        public static string Data(UIType type, ResourcePreview uiData)
        {
            switch (type)
            {
                case UIType.PREVIEW: return PreviewData(uiData);
            }

            FSLogger.Debug("Wrong type !!! : " + type.ToString());

            return "";
        }

        /// <summary>
        /// Same routing as the ResourcePreview overload, but the descriptor is built here from an
        /// id instead of being supplied by the caller.
        /// </summary>
        public static string Data(UIType type, string previewId)
        {
            switch (type)
            {
                case UIType.PREVIEW: return PreviewData(previewId);
            }

            FSLogger.Debug("Wrong type !!! : " + type.ToString());

            return "";
        }

        public static string GetAppsTitle()
        {
            return ResourceHelper.Text("TV_SID_NON_APPS_PANEL");
        }

        /// <summary>
        /// Builds a System descriptor titled with the apps panel name, whose focused and unfocused
        /// icons share one path.
        /// </summary>
        private static string LauncherData(int highContrast)
        {
            ResourceLauncher res = new ResourceLauncher();

            res.type = "System";
            res.title = ResourceHelper.Text("TV_SID_NON_APPS_PANEL");

            string image = "";
            try
            {
                // Tizen Lite gets the PNG icon, and every other build gets the SVG one.
                if (FSSystemProperty.IsTizenLite)
                {
                    image = ResourceUtility.GetResourcePath(PACKAGE_NAME, "eden_i_icon_apps.png");
                }
                else
                {
                    image = ResourceUtility.GetResourcePath(PACKAGE_NAME, "eden_i_icon_apps.svg");
                }

                // A missing file is only logged, and the path is still used, so the JSON carries
                // it either way.
                if (File.Exists(image) == false)
                {
                    FSLogger.Error($"No image in {image}");
                }
            }
            catch (Exception ex)
            {
                FSLogger.Error(string.Format("Exception: {0}", ex));
                // After an exception both icons serialize as empty strings rather than as a
                // partial path.
                image = "";
            }

            FSLogger.Debug("IMAGE PATH: " + image);

            res.focused_icon = image;
            res.unfocused_icon = image;

            // The output also carries extension.dim as false, set by the ResourceLauncher
            // constructor.
            return JsonConvert.SerializeObject(res);
        }

        /// <summary>
        /// Layer descriptors set only type and title. The icon fields stay null, and Json.NET
        /// writes them out as null under its default settings.
        /// </summary>
        private static string RecentLayerData()
        {
            ResourcePreview res = new ResourcePreview();

            res.type = "Layer";
            res.title = ResourceHelper.Text("COM_SID_RECENT");

            return JsonConvert.SerializeObject(res);
        }

        private static string RecommendLayerData()
        {
            ResourcePreview res = new ResourcePreview();

            res.type = "Layer";
            res.title = ResourceHelper.Text("TV_SID_EDEN_RECOMMENDED_APPS");

            return JsonConvert.SerializeObject(res);
        }

        private static string PreviewData(ResourcePreview uiData)
        {
            // Only an empty type is replaced, so a non-empty type or a null one is kept. The
            // caller's object is changed in place before it is serialized.
            uiData.type = (uiData.type == "") ? "ImagePreview" : uiData.type;

            FSLogger.Debug("uiData.focused_icon:" + uiData.focused_icon);

            return JsonConvert.SerializeObject(uiData);
        }

        private static string PreviewData(string previewId)
        {
            ResourcePreview res = new ResourcePreview();

            res.type = "ImagePreview";
            // Example: previewId "abc" yields .../FirstScreen/abc/250x250.png, while a null id
            // concatenates as empty and leaves an empty path segment.
            res.focused_icon = "/opt/share/webappservice/apps_icon/FirstScreen/" + previewId + "/250x250.png";

            return JsonConvert.SerializeObject(res);
        }

        public static void Prepare()
        {
            // Reading BASE_PATH here triggers its one-time resolution, so the package path is
            // looked up and logged before the first text request.
            FSLogger.Debug("ResourceApps BasePath: " + ResourceHelper.BASE_PATH);
        }
    }
}
