/*
 * Builds the JSON descriptor for the home notification tile, including its localized title and
 * image paths. CreateNotificationUIJsonData fills a UIData object with a title from
 * ResourceHelper.Text, icon paths under the package's shared resource folder, and an extension
 * carrying the badge count, then serializes it with Json.NET. ResourceHelper reads the menu
 * language from config, loads that locale's satellite resource assembly at most once per locale,
 * and looks up the string for that culture. BASE_PATH is computed on first use and cached for the
 * life of the process.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Tizen.Applications;
using Tizen.TV.Application.Utility;
using Tizen.TV.Service.CoBA.Common;
using Tizen.TV.UIFW.UIConfig;
using Tizen.Tv.App.CoBA.Text.HomeNotification;

namespace Tizen.Tv.App.CoBA.Components.HomeNotification {
    /**
     * Component-level resource and text management class, which has the following responsibilities
     * 1. component specific text resource loading and UI JSON data creation
     * 2. Package specific path management
     */
    public static class ResourceHomeNotification {
        public static readonly string PACKAGE_ID = "com.quavilor.tv.coba.home-notification";

        /// <summary>
        /// Cache for BASE_PATH, which stays null until the first read of that property.
        /// </summary>
        private static string basePath = null;
        private static string BASE_PATH {
            get {
                if (basePath == null) {
                    Package package = PackageManager.GetPackage(PACKAGE_ID);
                    // If the package lookup returns null, package?.RootPath is null and the result
                    // is just "/shared/res/". That value is cached and not looked up again,
                    // because basePath is no longer null.
                    basePath = package?.RootPath + "/shared/res/";
                    FSLogger.Debug("[" + PACKAGE_ID + "] Resource Base Path : [" + basePath + "]");
                }
                return basePath;
            }
        }

        public static string CreateNotificationUIJsonData(int notificationCount) {
            FSLogger.Info("PreviewData");
            // Fields left unset, such as subtitle and unfocused_icon, still appear in the JSON
            // with null values, and item_separator and default_focus appear as false.
            UIData newObj = new UIData {
                type = "SourcePreview",
                title = ResourceHelper.Text("COM_SID_VOICE_NOTIFICATION"),
                focused_icon = ResourceUtility.GetResourcePath(PACKAGE_ID, "eden_i_icon_noti.svg"),
                focused_bg_icon = BASE_PATH + "Resource/mask_profile_f.png",
                unfocused_bg_icon = BASE_PATH + "Resource/mask_profile_n.png",
                extension = new JObject {
                        {"badge_number", notificationCount },
                        {"auto_bg_color", true }
                }
            };

            string json = JsonConvert.SerializeObject(newObj);
            FSLogger.Debug(json);
            return json;
        }

        private class UIData {
            public string title;
            public string subtitle;
            public string focused_icon;
            public string unfocused_icon;
            public string focused_bg_icon;
            public string unfocused_bg_icon;
            public bool item_separator = false;
            public bool default_focus = false;
            public string type;
            public JObject extension;
        }

        /**
        * Localization library class, which helps components to have language specific texts
        */
        private static class ResourceHelper {
            private static readonly string TEXT_RESOURCE_LOCAL_DLL = "TextResourceHomeNotification.resources.dll";
            /// <summary>
            /// Holds the locale names whose satellite assembly has already been loaded, so later
            /// calls skip loading it again.
            /// </summary>
            private static List<string> loadedSatelliteDlls = new List<string>();
            public static string Text(string propertyName) {
                if (propertyName == null) {
                    FSLogger.Debug("No Property Name ==> return...");
                    return null;
                }
                // The menu language is read on every call, so a language change takes effect on
                // the next title lookup.
                FSConfigAdapter.GetInstance().GetConfigStr(FSConfigAdapter.StrKey.MENU_LANGUAGE, out string menuLanguage);
                CultureInfo cultureInfo = new CultureInfo(LanguageUtil.ConvertTizenLocaleToDotnetLocale(menuLanguage));
                // Runs before the lookup so the satellite assembly for this culture is already
                // loaded when GetString resolves it.
                LoadTextResourceByCultureInfo(menuLanguage);

                string name = null;
                try {
                    // If the key is missing or the lookup throws, the exception is logged and null
                    // is returned.
                    name = Resources.ResourceManager.GetString(propertyName, cultureInfo);
                    FSLogger.Debug(" " + cultureInfo + " - " + propertyName + " : " + name);
                } catch (Exception e) {
                    FSLogger.Exception(e);
                }
                return name;
            }
            private static void LoadTextResourceByCultureInfo(string menuLanguage) {
                try {
                    string locale = LanguageUtil.ConvertTizenLocaleToDotnetLocale(menuLanguage);

                    if (loadedSatelliteDlls.Contains(locale)) {
                        FSLogger.Debug("[" + locale + "] resource already loaded");
                        return;
                    }
                    string dllPath = BASE_PATH + "/" + locale + "/";
                    FSLogger.Debug("Load dll path : " + dllPath);

                    System.Reflection.Assembly assemblyResource = System.Runtime.Loader.AssemblyLoadContext.Default.LoadFromAssemblyPath(dllPath + TEXT_RESOURCE_LOCAL_DLL);
                    if (assemblyResource == null) {
                        FSLogger.Error("Failed LoadFromAssemblyPath");
                        return;
                    }
                    FSLogger.Error(assemblyResource.FullName ?? "");
                    // A locale is recorded only after a successful load, so a failed load is
                    // attempted again on the next call.
                    loadedSatelliteDlls.Add(locale);
                } catch (Exception e) {
                    FSLogger.Error(e);
                }
            }
        }
    }
}
