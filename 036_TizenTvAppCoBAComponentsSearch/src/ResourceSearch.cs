/*
 * Produces display strings and JSON tile descriptions for the search UI. Text maps each TextType
 * to a resource id and resolves it through ResourceHelper.Text. The Data overloads choose a
 * builder by UIType or EmptyType and serialize a private UIData object with Json.NET. Icon paths
 * are resolved through ResourceUtility under the package name, using PNG files on Tizen Lite and
 * SVG files otherwise. Prepare only reads ResourceHelper.BASE_PATH, which makes it compute and
 * cache the resource path.
 */
using Newtonsoft.Json;
using System.IO;
using Tizen.TV.Service.CoBA.Common;
using Tizen.TV.UIFW.UIConfig;

namespace Tizen.Tv.App.CoBA.Components.Search
{
    public class ResourceSearch
    {
        private static readonly string PACKAGE_NAME = "com.quavilor.tv.coba.search";

        /// <summary>
        /// Returns the raw resource id that TextType.Title also uses, not a translated string.
        /// </summary>
        public static string VoiceName()
        {
            return "COM_TV_SID_SEARCH";
        }

        public enum TextType
        {
            Title,
            ClearAll,
            Remove,
            Cancel,
            ClearAllMessage,
            PopupRemove,
            RemoveMessage,
            OK,
            Information,
            UpdatingTryAgain,
        }

        /// <summary>
        /// A value outside the listed cases, such as one cast from an int, is logged and returns
        /// "". The listed cases return whatever ResourceHelper.Text gives, which can be null.
        /// </summary>
        public static string Text(TextType type)
        {
            switch (type)
            {
                case TextType.Title:
                    return ResourceHelper.Text("COM_TV_SID_SEARCH");

                case TextType.ClearAll:
                    return ResourceHelper.Text("COM_IDS_3D_DELETE_ALL_FILE_V2");

                case TextType.Remove:
                    return ResourceHelper.Text("IDWS_MOIP_SKYPE_REMOVE_KR_LIST");

                case TextType.Cancel:
                    return ResourceHelper.Text("UID_CANCEL");

                case TextType.ClearAllMessage:
                    return ResourceHelper.Text("TV_SID_SURE_WANT_TO_DELETE_ENTIRE_SEARCH_HISTORY");

                case TextType.PopupRemove:
                    return ResourceHelper.Text("UID_REMOVE");

                case TextType.RemoveMessage:
                    return ResourceHelper.Text("TV_SID_MIX_REMOVE_FROM_THIS_LIST_KR_16");

                case TextType.Information:
                    return ResourceHelper.Text("TV_SID_EDEN_INFORMATION");

                case TextType.UpdatingTryAgain:
                    return ResourceHelper.Text("COM_TV_SID_SMART_HUB_UPDATED_TRY_AGAIN_LATER_KR_SMARTHUB");

                case TextType.OK:
                    return ResourceHelper.Text("COM_SID_OK");

                default:
                    FSLogger.Debug("Wrong type !!! : " + type.ToString());
                    return "";
            }
        }

        /// <summary>
        /// RecentPreview is handled only by the Data overload that takes a PreviewData. Launcher,
        /// RecentPreviewLayer and Layer are handled only by the overload that takes an int.
        /// </summary>
        public enum UIType
        {
            Launcher,
            RecentPreviewLayer,
            RecentPreview,
            Layer,
        }

        /// <summary>
        /// The notices the search row shows in place of recent searches.
        /// </summary>
        public enum EmptyType
        {
            NO_RESULT,
            UAVA_DISCONTINUING,
            UAVA_BEGINNING,
            NET_ERROR,
        }

        /// <summary>
        /// Json.NET writes these property names exactly as declared, so renaming one changes the
        /// JSON key the consumer receives. The public extension field is serialized as well, so the
        /// output carries "extension":{"is_playable":null} unless a builder sets it.
        /// </summary>
        private sealed class UIData
        {
            public string title { get; set; }
            public string focused_icon { get; set; }
            public string unfocused_icon { get; set; }
            public string type { get; set; }

            /// <summary>
            /// Defaults to true. In the shown code, only the empty-notice tile sets it to false.
            /// </summary>
            public bool focusable { get; set; } = true;

            public class Extension
            {
                public string is_playable = null;
            }

            public Extension extension = new Extension();
        }

        /// <summary>
        /// Input for a recent-search tile. name is preferred over title, and poster is kept as the
        /// icon unless the type is "web", the item is flagged adult, or the poster is blank.
        /// </summary>
        public sealed class PreviewData
        {
            public string type { get; set; }
            public string poster { get; set; }
            public string name { get; set; }
            public string title { get; set; }
            public bool adultFlag { get; set; }
        }

        /// <summary>
        /// Passing RecentPreview here is logged and returns "". Layer yields a UIData whose only
        /// set value is type "Layer", with the title and icons serialized as null.
        /// </summary>
        public static string Data(UIType type, int highContrast = 0)
        {
            switch (type)
            {
                case UIType.Launcher:
                    return LauncherData(highContrast);
                case UIType.RecentPreviewLayer:
                    return RecentPreviewLayerData();
                case UIType.Layer:
                    return JsonConvert.SerializeObject(new UIData() { type = "Layer" });
                default:
                    FSLogger.Debug("Wrong type !!! : " + type.ToString());
                    return "";
            }
        }

        /// <summary>
        /// previewData must not be null, because RecentPreviewData reads its fields straight away.
        /// </summary>
        public static string Data(UIType type, PreviewData previewData)
        {
            switch (type)
            {
                case UIType.RecentPreview:
                    return RecentPreviewData(previewData);
                default:
                    FSLogger.Debug("Wrong type !!! : " + type.ToString());
                    return "";
            }
        }

        /// <summary>
        /// A notice tile that takes no focus.
        /// </summary>
        public static string Data(EmptyType type)
        {
            // The array is indexed by the enum's integer value, so its order must match EmptyType.
            // For example, NET_ERROR is 3 and picks the fourth id. A value outside 0 to 3 throws
            // IndexOutOfRangeException.
            string[] textIds = { "COM_TV_SID_NO_SEARCH_RESULTS", "TV_SID_SEARCH_SERVICE_DISCONTINUING", "TV_SID_SEARCH_SERVICE_BEGINNING", "COM_TV_SID_NETWORK_NOT_CONNECTED" };
            return JsonConvert.SerializeObject(new UIData() { type = "SearchEmptyPreview", title = ResourceHelper.Text(textIds[(int)type]), focusable = false });
        }

        private static string LauncherData(int highContrast)
        {
            UIData uiData = new UIData();
            uiData.type = "System";
            uiData.title = Text(TextType.Title);
            string imagePath = "";
            try
            {
                if (FSSystemProperty.IsTizenLite)
                {
                    imagePath = ResourceUtility.GetResourcePath(PACKAGE_NAME, "eden_i_icon_search.png");
                }
                else
                {
                    imagePath = ResourceUtility.GetResourcePath(PACKAGE_NAME, "eden_i_icon_search.svg");
                }
                // A missing file is only logged; the path is still used for both icons.
                if (!File.Exists(imagePath))
                {
                    FSLogger.Error("No image in " + imagePath);
                }
            }
            catch (System.Exception e)
            {
                // If resolving the path throws, the icons become empty strings instead of the
                // exception propagating.
                FSLogger.Error($"Exception: {e}");
                imagePath = "";
            }
            FSLogger.Debug("IMAGE PATH: " + imagePath);
            uiData.focused_icon = imagePath;
            uiData.unfocused_icon = imagePath;
            return JsonConvert.SerializeObject(uiData);
        }

        private static string RecentPreviewLayerData()
        {
            UIData uiData = new UIData();
            uiData.type = "Layer";
            // Resolved by resource id directly rather than through TextType, since no enum value
            // exists for this text.
            uiData.title = ResourceHelper.Text("COM_TV_SID_RECENT_SEARCHES");
            return JsonConvert.SerializeObject(uiData);
        }

        private static string RecentPreviewData(PreviewData previewData)
        {
            FSLogger.Debug("previewData.type: " + previewData.type + " /previewData.poster: " + previewData.poster);
            FSLogger.Debug("previewData.name: " + previewData.name + " /previewData.title: " + previewData.title);
            FSLogger.Debug($"previewData.adultFlag: {previewData.adultFlag}");
            UIData uiData = new UIData();
            uiData.type = "ImageTextPreview";
            uiData.title = previewData.name;
            uiData.focused_icon = previewData.poster;
            // Falls back to title when name is null or empty. If both are empty, the tile has no
            // title.
            if (string.IsNullOrEmpty(uiData.title))
            {
                uiData.title = previewData.title;
            }

            // The icon is chosen in order: a web result first, then an adult lock, then a default
            // icon only when the poster is blank. For example, type "web" with a poster still gets
            // the internet icon and stays ImageTextPreview.
            if (previewData.type == "web")
            {
                if (FSSystemProperty.IsTizenLite)
                {
                    uiData.focused_icon = ResourceUtility.GetResourcePath(PACKAGE_NAME, "eden_i_icon_search_internet.png");
                }
                else
                {
                    uiData.focused_icon = ResourceUtility.GetResourcePath(PACKAGE_NAME, "eden_i_icon_search_internet.png");
                }
            }
            else if (previewData.adultFlag)
            {
                if (FSSystemProperty.IsTizenLite)
                {
                    uiData.focused_icon = ResourceUtility.GetResourcePath(PACKAGE_NAME, "eden_lock.png");
                }
                else
                {
                    uiData.focused_icon = ResourceUtility.GetResourcePath(PACKAGE_NAME, "eden_lock.svg");
                }
            }
            else if (string.IsNullOrWhiteSpace(uiData.focused_icon))
            {
                switch (previewData.type)
                {
                    case "app":
                        if (FSSystemProperty.IsTizenLite)
                        {
                            uiData.focused_icon = ResourceUtility.GetResourcePath(PACKAGE_NAME, "eden_i_icon_default_app.png");
                        }
                        else
                        {
                            uiData.focused_icon = ResourceUtility.GetResourcePath(PACKAGE_NAME, "eden_i_icon_default_app.svg");
                        }
                        break;
                    default:
                        if (FSSystemProperty.IsTizenLite)
                        {
                            uiData.focused_icon = ResourceUtility.GetResourcePath(PACKAGE_NAME, "eden_i_icon_default_tv.png");
                        }
                        else
                        {
                            uiData.focused_icon = ResourceUtility.GetResourcePath(PACKAGE_NAME, "eden_i_icon_default_tv.svg");
                        }
                        // Only non-"app" items that use the default icon are marked playable with
                        // "1".
                        uiData.extension.is_playable = "1";
                        break;
                }
                // Only the default-icon branch switches the type. Web, adult and poster tiles stay
                // ImageTextPreview; for example, an "app" item with a blank poster becomes
                // IconPreview with the default app icon.
                uiData.type = "IconPreview";
            }
            return JsonConvert.SerializeObject(uiData);
        }

        public static void Prepare()
        {
            // Reading BASE_PATH here triggers the package-path lookup and caches it before the
            // first Text call needs it.
            FSLogger.Debug("ResourceSearch BasePath: " + ResourceHelper.BASE_PATH);
        }

    }
}
