using System;

using Newtonsoft.Json;

using System.IO;

using Tizen.TV.Service.CoBA.Common;
using Tizen.TV.UIFW.UIConfig;

namespace Tizen.Tv.App.CoBA.Components.Home
{
    public partial class ResourceHome
    {
        private static readonly string PACKAGE_NAME = "com.quavilor.tv.coba.home"; // packagename for Home Content

        /* Resource Home Content basic information */
        public static string VoiceName() {
            // This id stays fixed regardless of the menu language, unlike Text, which returns the
            // localized title.
            return "COM_TV_SID_HOME"; // Systemized ID of the name of Home Content
        }

        /* text could be Home Content Name ... */
        public static string Text(TextType type) {
            switch (type) {
                case TextType.Title:
                // The result may be null when the resource lookup fails, and LauncherData then
                // serializes "title" as null.
                return ResourceHelper.Text("COM_TV_SID_HOME");
            }

            FSLogger.Debug("Wrong type !!! : " + type.ToString());
            // Unknown types give an empty string rather than null, so callers can concatenate
            // without a check.
            return "";
        }

        /* Resource Home Content UI information */
        public static string Data(UIType type, int highContrast = 0) {
            switch (type) {
                case UIType.Launcher:
                return LauncherData(highContrast);
                case UIType.PreviewLayer:
                return PreviewLayerData();
            }

            FSLogger.Debug("Wrong type !!! : " + type.ToString());
            // Callers get an empty string, not JSON, for an unknown type and must handle that
            // before parsing.
            return "";
        }

        /* text could be Home Content Type... */
        private static string LauncherData(int highContrast) {
            UIData ui_data = new UIData();
            ui_data.type = "Home";
            ui_data.title = Text(TextType.Title);

            string imagePath = "";

            try
            {
                // The path is still returned when the file is missing; that case is only logged,
                // so the launcher may receive a path that does not resolve. An exception clears
                // the path to empty.
                imagePath = ResourceUtility.GetResourcePath(PACKAGE_NAME, "eden_i_icon_home.svg");
                if (!File.Exists(imagePath))
                {
                    FSLogger.Error("No image in " + imagePath);
                }
            }
            catch (System.Exception e)
            {
                FSLogger.Error(string.Format("Exception: {0}", e));
                imagePath = "";
            }

            FSLogger.Debug("IMAGE PATH: " + imagePath);
            // One icon serves both focus states.
            ui_data.focused_icon   = imagePath;
            ui_data.unfocused_icon = imagePath;

            // Newtonsoft writes properties that were never set as null by default, so every UIData
            // field always appears in the JSON.
            return JsonConvert.SerializeObject(ui_data);
        }

        private static string EmptyLayerData() {
            UIData ui_data = new UIData();
            ui_data.type = "Layer";
            return JsonConvert.SerializeObject(ui_data);
        }

        private static string PreviewLayerData() {
            UIData ui_data = new UIData();
            ui_data.type = "Layer";
            // The title is set explicitly so that the preview layer receives "title":"" instead of
            // null.
            ui_data.title = "";

            return JsonConvert.SerializeObject(ui_data);
        }

        /* Resource Home Content UI Type */
        public enum UIType {
            /* launcher information to draw a UI icon in launcher */
            Launcher,
            /* launcher information to draw a UI icon in a layer(ex- Content Panel, tool list layer ...) */
            PreviewLayer
        }

        /* Resource Home Content Property Type */
        public enum TextType {
            /* name of Home Content */
            Title
        }

        /* Preview Data format that is supplied to Resource content (During Preview)*/
        public sealed class PreviewData {
            public string  type
            {
                get; set;
            }
            public string  poster
            {
                get; set;
            }
            public string  name
            {
                get; set;
            }
            public string title
            {
                get; set;
            }
            public bool  adultFlag
            {
                get; set;
            }
        }

        /* Launcher Data format for C#...*/
        private sealed class UIData {
            public string title
            {
                get; set;
            }
            public string focused_icon
            {
                get; set;
            }
            public string unfocused_icon
            {
                get; set;
            }
            public string type
            {
                get; set;
            }
        }
    }
}
