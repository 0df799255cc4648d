/*
 * Holds shared constants for screen state names, notification type strings, banner timeouts, the
 * count limit, sentinel values and login results.
 */
using System;
using Tizen.TV.Logger;

namespace Com.Quavilor.TV.NotificationApp
{
    public static class ComDef
    {
        //Screen State
        public const string SCREEN_STATE_NOTI_CENTER = "NotiCenterHome";
        public const string SCREEN_STATE_SETTING = "NotiCenterSetting";
        public const string SCREEN_STATE_INFORMATION = "Information";
        public const string SCREEN_STATE_BANNER = "Banner";

        // Notification Type
        public const string NOTIFICATION_TYPE_USERREQ = "user_requested";
        public const string NOTIFICATION_TYPE_SYSTEM = "system";
        public const string NOTIFICATION_TYPE_APP = "app";
        public const string KEY_EXPIRED_NOTIFICATION = "expired_notification";

        // Timeout
        public const int TIMEOUT_SEC_USERRQ = 60;
        public const int TIMEOUT_SEC_SYSTEM_AND_APP = 10;

        // Limit
        public const int MAX_NOTIFICAITON_COUNT = 99;

        // Init 
        public const int UNDEFINED = -99;
        /// <summary>
        /// NOT_FOUND and DELETED are both -1, so a caller cannot tell them apart by value alone.
        /// </summary>
        public const int NOT_FOUND = -1;
        public const int DELETED = -1;

        // SSO Login
        public const int SSO_LOGIN_SUCCESS = 0;
        public const int SSO_LOGIN_FAIL = -1;
    }
}
