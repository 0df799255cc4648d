using System;
using System.Collections.Generic;
using Newtonsoft.Json;
using Tizen.TV.Service.CoBA.Common;
using Tizen.TV.UIFW.UIConfig;


namespace Tizen.TV.Service.CoBA.Core {
    /// <summary>
    /// TV Application UI.
    /// </summary>
    /// <since_tizen> 4 </since_tizen>
    internal class ResourceSetup {
        /// <summary>
        /// Gererate With Extension.
        /// </summary>
        /// <typeparam name="ExtensionType"></typeparam>
        /// <since_tizen> 4 </since_tizen>
        public class UIJson<ExtensionType> where ExtensionType : new() {
            /// <summary>
            /// Title.
            /// </summary>
            public string title = null;
            /// <summary>
            /// SubTitle.
            /// </summary>
            public string subtitle = null;
            /// <summary>
            /// Focused Icon.
            /// </summary>
            public string focused_icon = null;
            /// <summary>
            /// Unfocused Icon.
            /// </summary>
            public string unfocused_icon = null;
            /// <summary>
            /// Focused BG Icon.
            /// </summary>
            public string focused_bg_icon = null;
            /// <summary>
            /// Unfocused BG Icon.
            /// </summary>
            public string unfocused_bg_icon = null;
            /// <summary>
            /// UI Json Type.
            /// </summary>
            public string type = null;
            /// <summary>
            /// Extension.
            /// </summary>
            public ExtensionType extension = default(ExtensionType);

            /// <summary>
            /// Constructor With Extension.
            /// </summary>
            /// <param name="uiJsonType">UI Json Type.</param>
            /// <since_tizen> 4 </since_tizen>
            public UIJson(string uiJsonType = null) {
                // The extension is always created with new(), so serialized JSON carries an object
                // for extension rather than null, unless a subclass overrides it.
                this.type = uiJsonType;
                this.extension = new ExtensionType();
            }

            /// <summary>
            /// To Json String.
            /// </summary>
            /// <returns>Json String.</returns>
            /// <since_tizen> 4 </since_tizen>
            public string ToJson() {
                // Newtonsoft serializes the public fields using their names as written, so the
                // snake_case field names are the JSON keys. Renaming a field changes the JSON
                // contract.
                return JsonConvert.SerializeObject(this);
            }
        }

        /// <summary>
        /// Gererate Without Extension.
        /// </summary>
        /// <since_tizen> 4 </since_tizen>
        public class UIJsonNoExtension : UIJson<object> {
            /// <summary>
            /// Constructor Without  Extension.
            /// </summary>
            /// <param name="uiJsonType">UI Json Type.</param>
            /// <since_tizen> 4 </since_tizen>
            public UIJsonNoExtension(string uiJsonType = null) : base(null) { //CA2214: Disable warning.
                // The base constructor has already created a plain object for extension. It is set
                // back to null here, so the serialized JSON holds "extension": null. The type is
                // set again because the base call passes null.
                this.type = uiJsonType;
                this.extension = null;
            }
        }

        /// <summary>
        /// Extension For Setup TV.
        /// </summary>
        /// <since_tizen> 4 </since_tizen>
        public class ExtSetupTV {
            /// <summary>
            /// Button Text.
            /// </summary>
            public string btn_text = null;
            /// <summary>
            /// Button Unfocused Icon.
            /// </summary>
            public string btn_unfocused_icon = null;
            /// <summary>
            /// Button Focused Icon.
            /// </summary>
            public string btn_focused_icon = null;
        }

        /// <summary>
        /// Setup Type
        /// </summary>
        /// <since_tizen> 4 </since_tizen>
        public enum SetupType {
            /// <summary>
            /// Setup TV.
            /// </summary>
            /// <since_tizen> 4 </since_tizen>
            SetupTV,
            /// <summary>
            /// TnC Agree.
            /// </summary>
            /// <since_tizen> 4 </since_tizen>
            TnCAgree,
            /// <summary>
            /// Other Setup.
            /// </summary>
            /// <since_tizen> 4 </since_tizen>
            OtherSetup,
        }

        /// <summary>
        /// Generate UI Json For Layer UI
        /// </summary>
        /// <returns>UI Json String.</returns>
        /// <since_tizen> 4 </since_tizen>
        public static string GenerateUIJsonLayer() {
            UIJsonNoExtension ui = new UIJsonNoExtension("Layer");
            return ui.ToJson();
        }

        /// <summary>
        /// Generate UI Json For Preview UI.
        /// </summary>
        /// <param name="type">Setup Type.</param>
        /// <param name="uiData">The Ui Data For The Type of Other Setup Is Not Null.</param>
        /// <returns>UI Json String.</returns>
        /// <since_tizen> 4 </since_tizen>
        public static string GenerateUIJsonPreview(SetupType type, Dictionary<string, string> uiData = null) {
            UIJson<ExtSetupTV> ui = new UIJson<ExtSetupTV>("SetupPreview");
            //Unified Focused and Unfocused Icon for preventing flashing screen, the bug about inconstant icon problem.
            ui.focused_bg_icon = ui.unfocused_bg_icon = ResourceUtility.GetResourcePath("com.quavilor.tv.coba.edenview", "eden_i_img_tc.png");
            switch (type) {
                case SetupType.SetupTV:
                    ui.title = ResourceHelper.Text("TV_SID_SET_UP_TV");
                    ui.subtitle = ResourceHelper.Text("TV_SID_EDEN_HOME_SETUP_TV_ENJOY_BETTER_VIEWING_EX");
                    // SetupTV and TnCAgree use fixed resource keys and ignore uiData entirely.
                    ui.extension.btn_text = ResourceHelper.Text("COM_STR_SETUP");
                    break;
                case SetupType.TnCAgree:
                    ui.title = ResourceHelper.Text("TV_SID_EDEN_TERMS_AND_POLISH_SETUP");
                    ui.subtitle = ResourceHelper.Text("TV_SID_EDEN_RANGE_SMART_SERVICE_TERMS_AND_CONDITIONS");
                    ui.extension.btn_text = ResourceHelper.Text("COM_STR_SETUP");
                    break;
                case SetupType.OtherSetup:
                    if(uiData != null) {
                        // A missing "title" or "subtitle" leaves that text null. The ?. only
                        // guards against null values.
                        ui.title = uiData.ContainsKey("title") ? uiData["title"]?.ToString() : null;
                        ui.subtitle = uiData.ContainsKey("subtitle") ? uiData["subtitle"]?.ToString() : null;
                        // btn_text and bg_icon are optional. When bg_icon is missing, the default
                        // background path set above is kept.
                        if(uiData.ContainsKey("btn_text")) {
                            ui.extension.btn_text = uiData["btn_text"]?.ToString();
                        }
                        if(uiData.ContainsKey("bg_icon")) {
                            ui.focused_bg_icon = uiData["bg_icon"]?.ToString();
                            ui.unfocused_bg_icon = uiData["bg_icon"]?.ToString();
                        }
                    }
                    else{
                        // With null uiData the tile is still serialized, with null title, subtitle
                        // and btn_text but with the default background.
                        FSLogger.Error("uiData should not be null");
                    }
                    break;
            }

            return ui.ToJson();
        }
    }//ResourceSetup
}
