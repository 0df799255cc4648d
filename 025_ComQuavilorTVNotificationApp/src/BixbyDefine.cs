/*
 * Holds string identifiers that pair allow and release commands, one pair for all notifications
 * and one for per-service notifications.
 */
using System;


namespace Com.Quavilor.TV.NotificationApp
{
    public static class BixbyDefine
    {
        public const String ALLOW_ALL_NOTI_6 = "TVNotificationCenterApp_6";
        public const String RELEASE_ALL_NOTI_7 = "TVNotificationCenterApp_7";

        public const String ALLOW_SERVICE_NOTI_16 = "TVNotificationCenterApp_16";
        public const String RELEASE_SERVICE_NOTI_17 = "TVNotificationCenterApp_17";
    }
}
