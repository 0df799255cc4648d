/*
 * Builds and sends KPI event logs for the notification UI. SendKPILog takes a category and a
 * key/value dictionary, filters and rewrites some values in place, and maps the category to an
 * event name and code through ParseCategoryType. It then formats the remaining pairs into a braced
 * description with BuildDescription and hands the result to the TV logger under SERVICE_NAME. The
 * nested Util class supplies values callers put into those dictionaries (time, durations,
 * foreground app id, display location, service names, notification count), plus the
 * viewing-agreement check and character sanitizing used while sending.
 */
using System;
using System.Collections.Generic;
using System.Text;
using Tizen.TV.Logger;
using Com.Quavilor.TV.NotificationApp.Models;

namespace Com.Quavilor.TV.NotificationApp
{
    public static class KPILogger
    {
        public const string SERVICE_NAME = "21_notiservice";
        /// <summary>
        /// Each of these characters is replaced by '?' in free-text values; '=' and ';' are also
        /// the pair and entry separators in the description built below.
        /// </summary>
        private const string PROHIBITED_CHARACTERS = "=&^;";
        /// <summary>
        /// Default pattern for GetCurrentTime; K appends the local UTC offset.
        /// </summary>
        public const string TIME_FORMAT = "yyyy-MM-ddTHH:mm:ssK";
        /// <summary>
        /// Only values under these keys are sanitized; all other values go into the description as
        /// given.
        /// </summary>
        private static string[] keysMayContainProhibitedChars = { "title", "msg" };

        /// <summary>
        /// Event name, Category, Description of a KPI log.
        /// </summary>
        public enum CategoryType
        {
            ///////////////////////////////////////////////////////////////////
            /// Page
            ///////////////////////////////////////////////////////////////////
            // banner
            NOTI_BANNER = 1, // EVENT NOTI_BANNER PG001, N/A

            // center
            NOTI_CENTER = 2, // EVENT NOTI_CENTER PG002, N/A

            // setting
            NOTI_SETTING = 3, // EVENT NOTI_SETTING PG003, N/A

            ///////////////////////////////////////////////////////////////////
            /// Event
            ///////////////////////////////////////////////////////////////////
            // display noti
            NOTI_SHOW = 100, // EVENT NOTI_SHOW EV100, NOTI LIST

            // touch button
            BTN_SEL = 101, // EVENT BTN_SEL EV101, BTN NAME

            // touch view all
            VIEW_ALL_SEL = 102, // EVENT VIEW_ALL_SEL EV102, N/A

            // delete app
            DELETE_SEL = 103, // EVENT DELETE_SEL EV103, SERVICE NAME

            // load setting ui
            SETTING_SEL = 104, // EVENT SETTING_SEL EV104, N/A

            // select all
            SELECT_ALL = 105, // EVELT SELECT_ALL EV105, N/A

            // allow sound
            ALLOW_SOUND = 106, // EVENT ALLOW_SOUND EV106, IS CHANGED

            // Setting menu On/off
            ON_OFF_SETTING = 107, // EVENT ON_OFF EV107, IS CHANGED
        }

        /// <summary>
        /// Describes the reason to close NotiBanner or NotiCenter.
        /// </summary>
        public enum CloseType
        {
            ClickButton = 0,
            Timeout = 1,
            Return = 2,
            Exit = 3,
            Etc = 4,
        }

        /// <summary>
        /// Send KPI Log.
        /// Context in param should be described by alphabet.
        /// </summary>
        public static void SendKPILog(CategoryType categoryType, Dictionary<string, string> collections)
        {
            // A null dictionary is rejected before anything is logged.
            if (collections == null)
            {
                NotiLogger.Error("param is null");
                return;
            }

            // Set only when a "title" is present and the viewing agreement holds; it later adds
            // the VW prefix and suffix to the event.
            bool hasViewingAgreeItem = false;

            if (collections.ContainsKey("title"))
            {
                if (!Util.GetViewingAgreement())
                {
                    NotiLogger.Info("ViewingAgreement is false. Don't send \"title\"");
                    // The caller's dictionary is modified: without agreement the title is dropped
                    // and the event keeps its plain name.
                    collections.Remove("title");
                }
                else
                {
                    hasViewingAgreeItem = true;
                }
            }

            // Sanitizing runs after the title check, so a removed title is never processed; for
            // example msg "a=b;c" becomes "a?b?c".
            foreach (string key in keysMayContainProhibitedChars)
            {
                if (collections.ContainsKey(key))
                {
                    collections[key] = Util.ConvertProhibitedCharacters(collections[key]);
                }
            }

            if (collections.ContainsKey("account"))
            {
                // Only presence is reported: a null or empty account becomes "N", and any other
                // value becomes "Y".
                collections["account"] = string.IsNullOrEmpty(collections["account"]) ? "N": "Y";
            }

            // An unmapped category stops the send, with only the error logged in
            // ParseCategoryType.
            if (!ParseCategoryType(categoryType, out string eventName, out string category)) return;

            if (hasViewingAgreeItem)
            {
                // For example, NOTI_SHOW with an agreed title is sent as event "VW_NOTI_SHOW" in
                // category "EV100_VW".
                eventName = "VW_" + eventName;
                category += "_VW";
            }

            string desc = BuildDescription(collections);
            // Nothing is sent when no pair has a non-empty value.
            if (desc == string.Empty) return;

            NotiLogger.Info($"Category : {category} EventName : {eventName} Desc : {desc}");
            try
            {
                // Exceptions thrown while issuing this call are logged and not rethrown, so they
                // do not reach the caller.
                Logger.AddEventLogAsync(SERVICE_NAME, eventName, category, desc, null, IntPtr.Zero);
            }
            catch (Exception e)
            {
                NotiLogger.Error($"Failed to send kpi log. eventName : {eventName} category : {category} desc : {desc} exception : {e.Message}");
            }
        }

        /// <summary>
        /// Each of the eleven CategoryType members has its own case. The default branch is reached
        /// only by integer values cast to the enum that match no member, and it returns false with
        /// both outputs null.
        /// </summary>
        private static bool ParseCategoryType(CategoryType type, out string eventName, out string category)
        {
            switch (type)
            {
                case CategoryType.NOTI_SHOW:
                    eventName = "NOTI_SHOW";
                    category = "EV100";
                    break;

                case CategoryType.BTN_SEL:
                    eventName = "BTN_SEL";
                    category = "EV101";
                    break;

                case CategoryType.VIEW_ALL_SEL:
                    eventName = "VIEW_ALL_SEL";
                    category = "EV102";
                    break;

                case CategoryType.DELETE_SEL:
                    eventName = "DELETE_SEL";
                    category = "EV103";
                    break;

                case CategoryType.SETTING_SEL:
                    eventName = "SETTING_SEL";
                    category = "EV104";
                    break;

                case CategoryType.SELECT_ALL:
                    eventName = "SELECT_ALL";
                    category = "EV105";
                    break;

                case CategoryType.ALLOW_SOUND:
                    eventName = "ALLOW_SOUND";
                    category = "EV106";
                    break;

                case CategoryType.ON_OFF_SETTING:
                    eventName = "ON_OFF_SETTING";
                    category = "EV107";
                    break;

                case CategoryType.NOTI_BANNER:
                    eventName = "NOTI_BANNER";
                    category = "PG001";
                    break;

                case CategoryType.NOTI_CENTER:
                    eventName = "NOTI_CENTER";
                    category = "PG002";
                    break;

                case CategoryType.NOTI_SETTING:
                    eventName = "NOTI_SETTING";
                    category = "PG003";
                    break;

                default:
                    NotiLogger.Error("Failed to identify the category");
                    eventName = null;
                    category = null;
                    return false;
            }

            return true;
        }

        private static string BuildDescription(Dictionary<string, string> collections)
        {
            // An empty dictionary yields an empty string, which SendKPILog treats as nothing to
            // send.
            if (collections.Count == 0)
            {
                NotiLogger.Error("collection is empty");
                return string.Empty;
            }
            var sb = new StringBuilder("{");
            foreach (var kvp in collections)
            {
                // Pairs with null or empty values are left out rather than written as "key=".
                if (string.IsNullOrEmpty(kvp.Value))
                    continue;

                sb.Append(kvp.Key).Append("=").Append(kvp.Value).Append(";");
            }
            // A length of 1 means only the opening brace was written, i.e. every value was empty.
            if (sb.Length <= 1)
                return string.Empty;

            // The trailing ';' is swapped for the closing brace: pairs a=1 and c=2 give
            // "{a=1;c=2;" and then "{a=1;c=2}".
            return sb.Replace(";", "}", sb.Length - 1, 1).ToString();
        }

        public static class Util
        {
            public static string ConvertProhibitedCharacters(string input)
            {
                var sb = new StringBuilder(input);
                for (int i = 0; i < PROHIBITED_CHARACTERS.Length; i++)
                {
                    // One pass per prohibited character, each pass replacing every occurrence of
                    // it.
                    sb = sb.Replace(PROHIBITED_CHARACTERS[i], '?');
                }
                return sb.ToString();
            }

            public static bool GetViewingAgreement()
            {
                int v = 0;
                try
                {
                    // The agreement value is written through the ref parameter; if the call
                    // throws, v stays 0 and the result is false.
                    Tizen.TV.Device.Terms.Terms.GetInstance().GetDisclaimerItemAgreement("viewing", ref v);
                }
                catch (Exception e)
                {
                    NotiLogger.Error("Failed to GetViewingAgreement" + e.Message);
                }
                // Only an exact value of 1 counts as agreed.
                return v == 1;
            }

            public static string GetBackgroundSource()
            {
                try
                {
                    // On failure an empty string is returned; as a dictionary value it would be
                    // left out of the description by BuildDescription.
                    return Tizen.TV.System.Vconf.GetString("memory/appfw/current_fullscreen_appid");
                }
                catch (Exception e)
                {
                    NotiLogger.Error("Failed to GetBackgroundSource." + e.Message);
                    return string.Empty;
                }
            }

            public static string GetCurrentTime(string format = TIME_FORMAT)
            {
                return DateTime.Now.ToString(format);
            }

            /// <summary>
            /// Returns the duration between creationTime and now. (in seconds)
            /// </summary>
            public static int GetDurationSec(long creationTime)
            {
                // The difference is in DateTime ticks against local DateTime.Now; for example
                // 25,000,000 ticks is 2.5 s, truncated to 2.
                long duration = DateTime.Now.Ticks - creationTime;
                return (int)(duration / (float)TimeSpan.TicksPerSecond);
            }

            /// <summary>
            /// Returns the duration between creationTime and now. (in seconds, -1 if there is a problem)
            /// </summary>
            public static int GetDurationSec(NotificationView view)
            {
                // A missing or destroyed view yields -1 instead of reading its creation time.
                if (view == null || view.State == InstanceState.Destroyed)
                    return -1;

                return GetDurationSec(view.creationTime);
            }

            internal static string GetNotificationDisplayLocation()
            {
                // A dialogue counts as the center only while the notification center exists; every
                // other state, including a dialogue with no center, reports "banner".
                if (AppStatus.CurrentStatus == AppStatus.Status.NotiCenter)
                    return "center";
                else if (AppStatus.CurrentStatus == AppStatus.Status.NotiBanner)
                    return "banner";
                else if (AppStatus.CurrentStatus == AppStatus.Status.Dialogue && ViewManager.Instance.NotiCenter != null)
                    return "center";

                return "banner";
            }
            internal static string GetDelimitedStringFromList(List<ServiceInfo> serviceList)
            {
                // Null and empty lists both give an empty string.
                if (serviceList == null)
                    return string.Empty;
                if (serviceList.Count == 0)
                    return string.Empty;

                var sb = new StringBuilder();
                foreach (var info in serviceList)
                {
                    sb.Append(info.service_name).Append(",");
                }
                // The last character, always the trailing comma here, is removed; names A and B
                // give "A,B".
                return sb.Replace(",", "", sb.Length - 1, 1).ToString();
            }

            internal static string TryGetNotificationCount()
            {
                // Until the notification list is fully loaded, the string "-1" is returned instead
                // of a count.
                if (NotificationDataProvider.ListState != NotificationDataProvider.NotificationListLoadState.Loaded)
                {
                    return "-1";
                }

                return NotificationDataProvider.GetNotificationCount().ToString();
            }
        }
    }
}
