/*
 * Builds the Clock component's UI description strings and resolves its localized text. The public
 * entry points fill private data classes (UIData, or UIDataExtension for the preview) and
 * serialize them to JSON with Newtonsoft.Json. Text lookups and file paths go through the nested
 * ResourceHelper. ResourceHelper resolves the package resource folder once and caches it, and it
 * loads a per-culture text resource assembly into the default load context before each string
 * lookup.
 */
using System;
using Tizen.TV.Service.CoBA.Common;
using Tizen.TV.Service.CoBA.Core;
using Newtonsoft.Json;

namespace Tizen.Tv.App.CoBA.Components.Clock
{
    /**
    * @brief      UI resource collector class of Clock
    *             This class collects all UI resource
    *             In other words, all UI resource should be changed in this class if need.
    *
    */
    public class ResourceClock
    {
        public enum TextType
        {
            Title = 0
        };
        public enum UIType
        {
            Launcher = 0,
            Layer,
            Preview
        };

        /// <summary>
        /// JSON payload shape. Property names are serialized exactly as written, so renaming one
        /// changes the JSON keys the consumer receives. Unset strings serialize as null and the
        /// unset float as 0.
        /// </summary>
        private class UIData
        {
            public string title { get; set; }
            public string title_icon { get; set; }
            public string subtitle { get; set; }
            public string focused_icon { get; set; }
            public float focused_icon_opacity { get; set; }
            public string unfocused_icon { get; set; }
            public string type { get; set; }
        }

        /// <summary>
        /// Adds a public extension field, which Newtonsoft also serializes. The constructor creates
        /// the nested object so PreviewData can fill its list and dictionary directly.
        /// </summary>
        private sealed class UIDataExtension : UIData
        {
            public Extention extension;

            public UIDataExtension()
            {
                extension = new Extention();
            }

            public sealed class Extention
            {
                public global::System.Collections.Generic.List<string> extensionList;
                public global::System.Collections.Generic.Dictionary<string, string> extensionCreateParam;
            }
        }

        private sealed class ClockExentionCreateParam
        {
            public string mode { get; set; }
        }

        public static string VoiceName()
        {
            return "Clock";
        }

        /// <summary>
        /// Any enum value without a case logs and returns an empty string rather than throwing.
        /// </summary>
        public static string Text(TextType type)
        {
            switch (type)
            {
                case TextType.Title:
                    return ResourceHelper.Text("COM_SID_PORTLAND_CLOCK");
            }

            FSLogger.Debug("Wrong type !!! : " + type.ToString());
            return "";
        }

        /// <summary>
        /// Only Launcher and Layer have cases; any other value, Preview included, logs and returns
        /// an empty string.
        /// </summary>
        public static string Data(UIType type)
        {
            switch (type)
            {
                case UIType.Launcher:
                    return LauncherData();
                case UIType.Layer:
                    return LayerData();
            }

            FSLogger.Debug("Wrong type !!! : " + type.ToString());
            return "";
        }

        /// <summary>
        /// Reading BASE_PATH here may trigger the one-time path resolution in ResourceHelper. The
        /// title is localized through Text, so it depends on the culture assembly loading.
        /// </summary>
        private static string LauncherData()
        {
            UIData data = new UIData();
            data.type = "System";
            data.title = Text(TextType.Title);
            data.focused_icon = ResourceHelper.BASE_PATH + "Resource/icon_clock_focused.png";
            return JsonConvert.SerializeObject(data);
        }

        /// <summary>
        /// Unlike the launcher entry, this title is a fixed literal and is not localized.
        /// </summary>
        private static string LayerData()
        {
            UIData data = new UIData();
            data.type = "Layer";
            data.title = "Clock Layer";
            return JsonConvert.SerializeObject(data);
        }

        private static string GetValueFromJson(string json, string query)
        {
            FSLogger.Debug("GetValueFromJson query : " + query);
            Newtonsoft.Json.Linq.JObject jobject = Newtonsoft.Json.Linq.JObject.Parse(json);

            switch (query)
            {
                case "item_name":
                    return jobject["item_detail"]["item_name"].ToString();
                case "mobile2":
                    return jobject["item_detail"]["item_url"]["mobile2"].ToString();
                case "item_attribute":
                    return jobject["item_attribute"].ToString();
            }

            FSLogger.Debug("Wrong type !!!");
            return "";
        }

        /// <summary>
        /// Produces an extension-type entry whose extension names one component. The create
        /// parameters for that component are keyed by the same component id.
        /// </summary>
        public static string PreviewData(string instanceId)
        {
            FSLogger.Debug("PreviewData param instanceId :  " + instanceId);

            UIDataExtension data = new UIDataExtension();
            data.type = "Extension";
            data.title_icon = ResourceHelper.BASE_PATH + "Resource/portland_browser_title_clock.png";
            data.focused_icon = ResourceHelper.BASE_PATH + "Resource/clock_02/preview_local.png";
            data.focused_icon_opacity = 0.1f;
            data.title = "Elevator";
            // Set explicitly to null, so the serialized JSON carries subtitle as null.
            data.subtitle = null;

            // The same id is both the list entry and the dictionary key, which ties the two
            // together for the consumer.
            string componentId = Component.ComponentID("VIVClock", instanceId);
            FSLogger.Debug("component id: " + componentId);
            data.extension.extensionList = new global::System.Collections.Generic.List<string>();
            data.extension.extensionList.Add(componentId);
            data.extension.extensionCreateParam = new global::System.Collections.Generic.Dictionary<string, string>();

            var dict = data.extension.extensionCreateParam;
            
            Newtonsoft.Json.Linq.JObject json = new Newtonsoft.Json.Linq.JObject();
            json.Add("vivObj", "VIVClock");
            json.Add("id", instanceId);
            json.Add("mode", "clock_simple");
            json.Add("position", "0,0,1,1");

            // Stores the parameters as a JSON text string, not as an object. After the outer
            // serialization, the value appears as an escaped string inside the payload.
            dict[componentId] = json.ToString();

            return JsonConvert.SerializeObject(data);
        }

        /**
        * @brief      Do nothing for now.
        *
        * @date       2019/12/15
        */
        public static void Prepare()
        {
            // Reading BASE_PATH forces its lazy resolution, so the package path is queried and
            // logged here and not on first use.
            FSLogger.Debug("ResourceClock BasePath: " + ResourceHelper.BASE_PATH);
        }

        /**
        * @brief      ResourceHelper - this class is a delegator class to get ResourceHelper Instance
        *             In other words, no need to access directly ResourceHelper instance.
        *             Note that BASE_PATH is path [*.wgt]/shared/res/
        *
        * @date       2019/12/15
        */
        public static class ResourceHelper
        {
            /// <summary>
            /// File name looked up inside each culture folder under BASE_PATH.
            /// </summary>
            private static readonly string TEXT_RESOURCE_LOCAL_DLL = "TextResourceClock.resources.dll";
            /// <summary>
            /// Cultures whose resource assembly has already loaded, so each is loaded at most once
            /// per process.
            /// </summary>
            private static global::System.Collections.Generic.List<string> dllCultures = new global::System.Collections.Generic.List<string>();

            public static readonly string PACKAGE_ID = "com.quavilor.tv.coba.clock";

            private static string basePath = null;
            /// <summary>
            /// Resolved on first access from the package manager and cached in basePath afterwards.
            /// If the package path is "/p", the result is "/p/shared/res/", always ending with a
            /// slash.
            /// </summary>
            public static string BASE_PATH
            {
                get
                {
                    if (basePath == null)
                    {
                        basePath = FSPackageManagerAgent.GetInstance().Path(PACKAGE_ID) + "/shared/res/";
                        FSLogger.Debug("[" + PACKAGE_ID + "] Base Path : [" + basePath + "]");
                    }
                    return basePath;
                }
            }

            /**
            * @brief      Text - this function is resource string wrapper function
            *
            * @param[in]  propertyName  The string name keyword of .strings file
            * @return     The localized string of propertyName
            *
            * @date       2019/12/15
            */
            public static string Text(string propertyName)
            {
                FSLogger.Debug("Ver.2");
                if (propertyName == null)
                {
                    FSLogger.Debug("No Property Name ==> return...");
                    return null;
                }

                // Ensures the satellite assembly for the device locale is loaded before the
                // ResourceManager looks up the string.
                LoadTextResourceByCultureInfo();

                string str = null;
                try
                {
                    // The lookup uses the thread's CurrentCulture, not the locale converted in
                    // LoadTextResourceByCultureInfo. ResourceManager returns null for a missing
                    // key, and any exception is logged, so callers can receive null.
                    str = global::Tizen.Tv.App.CoBA.Text.Clock.Resources.ResourceManager.GetString(propertyName, global::System.Globalization.CultureInfo.CurrentCulture);
                    FSLogger.Debug("  " + propertyName + " : " + str);
                }
                catch (global::System.Exception e)
                {
                    FSLogger.Exception(e);
                }
                return str;
            }

            /// <summary>
            /// Reads the device language locale, converts it to a .NET culture name, and loads that
            /// culture's resource DLL. It does this only if the culture is not yet in dllCultures.
            /// </summary>
            private static void LoadTextResourceByCultureInfo()
            {
                try
                {
                    string system_language_locale;
                    FSConfigAdapter.GetInstance().GetConfigStr(FSConfigAdapter.StrKey.SYSTEM_LANGUAGE_LOCALE, out system_language_locale);

                    var cultureInfo = Tizen.TV.Application.Utility.LanguageUtil.ConvertTizenLocaleToDotnetLocale(system_language_locale);
                    if (dllCultures.Contains(cultureInfo))
                    {
                        FSLogger.Debug("[" + cultureInfo + "] resource already loaded");
                        return;
                    }

                    var path = BASE_PATH + "/" + cultureInfo + "/";
                    FSLogger.Debug("Load dll path : " + path);
                    global::System.Runtime.Loader.AssemblyLoadContext.Default.LoadFromAssemblyPath(path + TEXT_RESOURCE_LOCAL_DLL);
                    // Recorded only after a successful load. If the load fails, the exception is
                    // caught below, the culture stays unrecorded, and the next call tries again.
                    dllCultures.Add(cultureInfo);
                }
                catch (global::System.Exception e)
                {
                    // Errors are logged and swallowed, so Text still proceeds with whatever
                    // resources are available.
                    FSLogger.Error(e);
                }

                return;
            }
        }
    }
}
