/*
 * Builds the JSON string that describes the notification item for a system layer. The JSON holds a
 * localized title, focused and unfocused icon paths, and an extension object that can carry a
 * badge count. SystemLayer stores the given path in BASE_PATH before anything else, because
 * ResourceHelper.Text, called next, uses it to find the per-culture resource DLL. Any exception
 * gives back an empty string instead of partial JSON.
 */
using Newtonsoft.Json.Linq;
using System;
using Tizen.TV.Service.CoBA.Common;

namespace Tizen.Tv.App.CoBA.Components.Notification
{
    public static class ResourceNotification
    {
        /// <summary>
        /// Null until SystemLayer is called; each call replaces it.
        /// </summary>
        internal static string BASE_PATH { get; set; } = null;
        private static readonly string FOCUSED_ICON = "Resource/notification/eden_lt_icon_notification_f.png";
        private static readonly string UNFOCUSED_ICON = "Resource/notification/eden_lt_icon_notification.png";
        private static readonly string CONTRAST_UNFOCUSED_ICON = "Resource/notification/eden_lt_icon_notification_hc.png";
        private static readonly int MAX_BADGE_NUMBER = 99;
        public static string SystemLayer(int highContrast, int notiCount, string path)
        {
            string result = "";
            BASE_PATH = path;
            try
            {
                string title = ResourceHelper.Text("COM_SID_VOICE_NOTIFICATION");
                // A nonzero highContrast, or IsTheWall, selects the high-contrast unfocused icon.
                // The focused icon is the same in every case.
                string unfocusedIconUri = ((highContrast != 0) || FSSystemProperty.IsTheWall) ? CONTRAST_UNFOCUSED_ICON : UNFOCUSED_ICON;
                
                JObject jresult = new JObject { { "title", title }, 
                                       { "type", "System" }, 
                                       { "focused_icon", path + FOCUSED_ICON }, 
                                       { "unfocused_icon", path + unfocusedIconUri } ,
                                       { "extension", new JObject
                                       {
                                            { "composition_item", true }
                                        }
                                        }};
                // This is a reference to the nested object, so adding badge_number changes jresult
                // in place.
                JObject jextension = (JObject)jresult["extension"];

                if (notiCount > 0)
                {
                    // The badge is capped at 99: 150 gives 99, 5 gives 5, and zero or a negative
                    // count adds no badge_number key.
                    int badgeNumber = notiCount > MAX_BADGE_NUMBER ? MAX_BADGE_NUMBER : notiCount;
                    jextension.Add("badge_number", badgeNumber);
                }
                result = jresult.ToString();
            }
            catch (Exception e)
            {
                FSLogger.Exception(e);
            }
            return result;
        }
    }
}
