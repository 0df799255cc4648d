/*
 * Collects the string keys and values used to read notification payloads and to describe their
 * actions, grouped by payload section. It also holds small enums for message, action, tune and
 * deep-link kinds. Changing a value changes the string looked up in or compared against the
 * payload, not just a name in code, so pairs that share a string must stay equal.
 */
namespace Com.Quavilor.TV.NotificationServiceApp
{
    /// <summary>
    /// Payload format from Notification Service Provider
    /// </summary>
    static class NotificationPayloadData
    {
        /// <summary>
        /// The id, provider id, title and content text keys share the x.org.iotivity.ns prefix; the
        /// code and data keys use x.com.quavilor instead.
        /// </summary>
        public const string msgId = "x.org.iotivity.ns.messageid";
        public const string msgProviderId = "x.org.iotivity.ns.providerid";
        public const string msgCode = "x.com.quavilor.code";
        public const string msgTitle = "x.org.iotivity.ns.title";
        public const string msgContentText = "x.org.iotivity.ns.contenttext";
        /// <summary>
        /// Same string as keyData below, so either constant reads the same field.
        /// </summary>
        public const string msgData = "x.com.quavilor.data";
        public const string msgRep = "rep";
        public const string IotDeviceName = "dname";
        public const string IotDeviceType = "dt";
        public const string IotSkipFilter = "x.com.quavilor.tv.skip_filter";

        // IoT Things msg
        public const string keyData = "x.com.quavilor.data";

        // message type
        public const string keyNotiData = "x.com.quavilor.tv.notification";
        /// <summary>
        /// Paired with the two value strings that follow, notification and action.
        /// </summary>
        public const string keyMessageType = "x.com.quavilor.tv.message_type";
        public const string valueMessageTypeNotification = "notification";
        public const string valueMessageTypeAction = "action";

        // action type
        public const string keyAction = "x.com.quavilor.tv.action";
        /// <summary>
        /// The action_type values listed after this key are two service values, then tune, launch,
        /// deeplink, reminder and noti_delete.
        /// </summary>
        public const string keyActionType = "action_type";
        public const string valueActionTypeServiceRegister = "service_register";
        /// <summary>
        /// The unregister value is the string service_delete.
        /// </summary>
        public const string valueActionTypeServiceUnRegister = "service_delete";

        public const string valueActionTypeTune = "tune";
        public const string valueActionTypeLaunch = "launch";
        public const string valueActionTypeDeeplink = "deeplink";
        public const string valueActionTypeReminder = "reminder";
        public const string valueActionTypeDelete = "noti_delete";

        // Delete Notification
        public const string keyNotiDeleteInfo = "noti_info";
        /// <summary>
        /// service_id here is the same string that GetExtraData writes into vd_details and
        /// DeleteNotificationByServiceId matches on.
        /// </summary>
        public const string keyNotiDeleteInfoMessageId = "message_id";
        public const string keyNotiDeleteInfoServiceId = "service_id";

        // service info.
        public const string keyServiceInfo = "service_info";
        /// <summary>
        /// keyServiceInfo equals keyNotiServiceInfo and keyServiceInfoID equals
        /// keyNotiDeleteInfoServiceId, so each pair names the same payload field.
        /// </summary>
        public const string keyServiceInfoName = "service_name";
        public const string keyServiceInfoNameSID = "service_name_sid";
        public const string keyServiceInfoID = "service_id";
        public const string keyServiceInfoIcon = "service_icon";
        public const string keyServiceInfoOption = "service_default_option";
        public const string keyServiceInfoPopupOption = "service_show_popup";
        public const string keyServiceInfoManagedApp = "service_popup_name";
        public const string keyServiceInfoAccountOption = "service_account_option";

        // noti info
        public const string keyNotiServiceInfo = "service_info";
        /// <summary>
        /// Same string as keyNotiDeleteInfoMessageId.
        /// </summary>
        public const string keyNotiMessageId = "message_id";

        // Layout
        public const string keyNotiLayoutType = "layout_type";
        public const string valueNotiLayoutTypeBasic = "basic";
        public const string valueNotiLayoutTypeRich = "rich";

        // notification type
        public const string keyNotiType = "type";
        /// <summary>
        /// user_requested is also NotificationInfo's default NotiType, which GetExtraData stores as
        /// noti_type.
        /// </summary>
        public const string valueNotiTypeSystem = "system";
        public const string valueNotiTypeUserRequested = "user_requested";
        public const string valueNotiTypeApp = "app";

        public const string keyMainImage = "main_image";
        public const string keyLargeImage = "large_image";
        public const string keyTitle = "title";
        public const string keyMessage = "message";
        public const string keyMessageSID = "message_sid";
        public const string keyMessageParams = "message_params";
        public const string keyHideTimeout = "hide_timeout";
        public const string keyDeleteTimeout = "delete_timeout";

        // noti button
        public const string keyButtonArr = "buttons";
        public const string keyButtonTextSID = "text_sid";
        public const string keyButtonAction = "action";

        // Tune Action
        public const string keyTuneInfo = "tune_info";
        public const string keyTuneInfoType = "tune_type";
        public const string keyTuneMajor = "tune_major";
        public const string keyTuneMinor = "tune_minor";
        public const string keyTuneServiceId = "tune_serviceid";
        public const string keyTuneSource = "tune_source";
        public const string keyTuneSourceId = "tune_sourceid";
        public const string keyTuneChnum = "tune_chnum";
        public const string keyTuneURL = "tune_url";
        public const string keyTuneIsTuneable = "is_tuneable";
        /// <summary>
        /// The four tune enums line up by name with the four tune_type values below, and their
        /// members mirror the tune_* keys above.
        /// </summary>
        public enum TuneAntenna
        {
            Major,
            Minor,
            ServiceId,
        };
        public enum TuneMBR
        {
            Major,
            Minor,
            Source
        };
        public enum TuneRVU
        {
            Channel
        };
        public enum TuneMVPD
        {
            URL
        };
        public const string valueTuneInfoTypeAntenna = "antenna";
        public const string valueTuneInfoTypeMBR = "mbr";
        public const string valueTuneInfoTypeRVU = "rvu";
        public const string valueTuneInfoTypeMVPD = "mvpd";

        // App Launch
        public const string keyLaunchInfo = "launch_info";
        public const string keyLaunchAppId = "launch_appid";
        public const string keyLaunchParams = "launch_params";
        public const string keyLaunchURI = "launch_uri";
        public const string keyLaunchArgsArr = "launch_args";
        public const string keyLaunchArgsKey = "key";
        public const string keyLaunchArgsValue = "value";
        public const string keyLaunchStoreAppid = "launch_store_appid";
        public const string keyLaunchPayload = "launch_payload";
        public const string keyLaunchContentId = "launch_contentid";

        public static string EventKey = "NotiEvent";
        /// <summary>
        /// NotificationInfo starts with None for both MessageType and ActionType, so an info never
        /// assigned one reports None.
        /// </summary>
        public enum MessageType
        {
            Action,
            None
        };

        /// <summary>
        /// Has members for tune, launch and deeplink only; the reminder and noti_delete strings
        /// above have no matching member.
        /// </summary>
        public enum ActionType
        {
            Tune,
            Launch,
            Deeplink,
            None
        };

        public enum DeepLink
        {
            Appld,
            ContentId
        };
    }
}
