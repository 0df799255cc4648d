/*
 * Wraps one incoming notification event and exposes what the banner and list views need: texts,
 * icon and thumbnail paths, buttons, progress values, video info, timeouts and the banner kind.
 * Most values are read from the event args on first access and then cached, using sentinel values
 * or loaded flags. A style that could not be read therefore stays null on later reads. The banner
 * kind comes first from progress data, then from a thumbnail or video, and is basic otherwise.
 * Hide and remove timeouts come from the active style with lower bounds, or from defaults based on
 * the notification type in the extra data. Instances sort newest first.
 */
using System.Collections.Generic;
using Tizen;
using Tizen.Applications;
using Tizen.Applications.NotificationEventListener;
using static Tizen.Applications.NotificationEventListener.NotificationEventArgs;

namespace Com.Quavilor.TV.NotificationApp.Models
{
    public sealed class NotificationInfo : System.IComparable<NotificationInfo>
    {
        /// <summary>
        /// 60 is both the remove time when there is no active style and the hide time for
        /// user-requested notifications. 3 and 10 are the lowest remove and hide times accepted
        /// from a style.
        /// </summary>
        const int NOTIFICATION_REMOVE_TIME_DEFAULT = 60;
        const int NOTIFICATION_REMOVE_TYPE_MIN = 3;
        const int NOTIFICATION_HIDE_TYPE_MIN = 10;
       

        public NotificationInfo.VdDetails Details { get; set; } = null;
        private NotificationInfo.Video videoInfo;
        private NotificationEventArgs notificationEventArgs = null;
        private string _notificaionType = null;
        private NotificationInfo.ItemTypeEnum _itemType = ItemTypeEnum.Undefined;
        private NotificationInfo.ItemValueTypeEnum _itemValueType = ItemValueTypeEnum.Undefined;
        private BannerViewType bannerType = BannerViewType.Undefined;
        private ActiveStyleArgs activeStyleArgs = null;
        private IndicatorStyleArgs indicatorStyleArgs = null;
        /// <summary>
        /// These flags record that a style lookup was tried, so a null result from a missing or
        /// failed style is cached instead of being retried on every access.
        /// </summary>
        private bool isActiveStyleArgsLoaded = false;
        private bool isIndicatorStyleArgsLoaded = false;
        private List<ButtonInfo> buttons = null;
        public bool HasDefaultButton { get; private set; } = false;
        private int hideTime = ComDef.UNDEFINED;
        private int removeTime = ComDef.UNDEFINED;

        /// <summary>
        /// A null event throws at once, so every member can assume the args are present.
        /// </summary>
        public NotificationInfo(NotificationEventArgs e)
        {
            notificationEventArgs = e ?? throw new System.NullReferenceException("param is null");
        }

        private class ButtonInfo
        {
            public string text;
            public AppControl action;
            public ButtonInfo(string text, AppControl action)
            {
                // Null or empty text becomes a single space, so a button never has empty text.
                this.text = string.IsNullOrEmpty(text) ? " " : text;
                this.action = action;
            }

            /// <summary>
            /// The default button carries the localized OK text and no action.
            /// </summary>
            public static ButtonInfo CreateDefaultButtonInfo()
            {
                return new ButtonInfo(NotificationAppTextResources.Resources.COM_SID_OK, null);
            }
        }

        ~NotificationInfo()
        {
            notificationEventArgs = null;
            Buttons.Clear();
            buttons = null;
            activeStyleArgs = null;
            indicatorStyleArgs = null;
            Details = null;
            videoInfo = null;
        }

        public ActiveStyleArgs ActiveStyleArgs
        {
            get
            {
                if (!isActiveStyleArgsLoaded)
                {
                    try
                    {
                        activeStyleArgs = notificationEventArgs.GetStyle<ActiveStyleArgs>();
                    }
                    catch (System.Exception e)
                    {
                        NotiLogger.Error("Exception in ActiveStyleArgs.GetStyle: " + e.ToString());
                        activeStyleArgs = null;
                    }
                    isActiveStyleArgsLoaded = true;
                }
                return activeStyleArgs;
            }
        }

        public ProgressArgs ProgressArgs
        {
            get
            {
                return notificationEventArgs.Progress;
            }
        }

        public IndicatorStyleArgs IndicatorStyleArgs
        {
            get
            {
                if (!isIndicatorStyleArgsLoaded)
                {
                    try
                    {
                        indicatorStyleArgs = notificationEventArgs.GetStyle<IndicatorStyleArgs>();

                    }
                    catch (System.Exception e)
                    {
                        NotiLogger.Error("Exception in IndicatorStyleArgs.GetStyle: " + e.ToString());
                        indicatorStyleArgs = null;
                    }
                    isIndicatorStyleArgsLoaded = true;
                }
                return indicatorStyleArgs;
            }
        }

        /// <summary>
        /// ItemType below only ever assigns None or OngoingProgress; Undefined marks a value not
        /// yet computed.
        /// </summary>
        public enum ItemTypeEnum
        {
            Undefined = -99,
            None = 0,
            SingleEvent = 1,
            Thumbnail = 3,
            OngoingEvent = 4,
            OngoingProgress = 5
        }

        public enum ItemValueTypeEnum
        {
            /// <summary>
            /// ItemValueType casts the progress category's numeric value onto this enum, so these
            /// numbers define the mapping. Undefined marks a value not yet computed, and None is
            /// used when there is no progress data.
            /// </summary>
            Undefined = -99,
            Percent = 0,
            Time = 1,
            PendingBar = 2,
            None = 3
        }

        public int UniqueId => notificationEventArgs.UniqueNumber;

        public string AppID => notificationEventArgs.AppID;

        public string IconPath => notificationEventArgs.Icon;

        public string ThumbnailPath => notificationEventArgs.SubIcon;

        public string TitleText => notificationEventArgs.Title ?? string.Empty;

        public string DescriptionText => notificationEventArgs.Content ?? string.Empty;

        public bool VisibleMode => notificationEventArgs.IsVisible;

        /// <summary>
        /// The creation time is given in ticks, which CompareTo uses for ordering.
        /// </summary>
        public long CreateTime => notificationEventArgs.TimeStamp.Ticks;

        public NotificationInfo.ItemTypeEnum ItemType
        {
            get
            {
                // This is computed once: any progress data makes the item OngoingProgress,
                // otherwise it is None.
                if (_itemType == ItemTypeEnum.Undefined)
                {
                    if (ProgressArgs != null)
                    {
                        _itemType = ItemTypeEnum.OngoingProgress;
                    }
                    else
                    {
                        _itemType = ItemTypeEnum.None;
                    }
                }
                return _itemType;
            }
        }

        public NotificationInfo.ItemValueTypeEnum ItemValueType
        {
            get
            {
                if (_itemValueType == ItemValueTypeEnum.Undefined)
                {
                    if (ProgressArgs != null)
                    {
                        _itemValueType = (ItemValueTypeEnum)ProgressArgs.Category;
                    }
                    else
                    {
                        _itemValueType = ItemValueTypeEnum.None;
                    }
                }
                return _itemValueType;
            }
        }

        /// <summary>
        /// The list is built on first access. With no usable style buttons it gets a single default
        /// OK button and HasDefaultButton is set; otherwise it gets one entry per style button, in
        /// order. The inner call to Buttons returns the list just assigned rather than building it
        /// again.
        /// </summary>
        List<ButtonInfo> Buttons
        {
            get
            {
                if (buttons == null)
                {
                    buttons = new List<ButtonInfo>();

                    if (IsButtonless)
                    {
                        Buttons.Add(ButtonInfo.CreateDefaultButtonInfo());
                        HasDefaultButton = true;
                    }
                    else
                    {
                        foreach (ButtonActionArgs item in ActiveStyleArgs.Button)
                        {
                            buttons.Add(new ButtonInfo(item.Text, item.Action));
                        }
                    }
                }

                return buttons;
            }
        }

        /// <summary>
        /// True when there is no active style, when its button list is null, or when that list is
        /// empty.
        /// </summary>
        bool IsButtonless
        {
            get => ActiveStyleArgs != null && ActiveStyleArgs.Button != null &&
                    ActiveStyleArgs.Button.Count != 0 ? false : true;
        }

        /// <summary>
        /// Computed once with this priority: progress data gives Progress; otherwise a thumbnail or
        /// a video gives Rich; otherwise Basic. A notification with both progress data and a
        /// thumbnail is shown as Progress.
        /// </summary>
        public BannerViewType BannerType
        {
            get
            {
                if (bannerType == BannerViewType.Undefined)
                {
                    
                        if (ItemType == ItemTypeEnum.OngoingProgress)
                        {
                            bannerType = BannerViewType.Progress;
                        }
                        else if (HasThumbnail || IsVideoNotification)
                        {
                            bannerType = BannerViewType.Rich;
                        }
                        else
                        {
                            bannerType = BannerViewType.Basic;
                        }
                }
                return bannerType;
            }
        }

        /// <summary>
        /// Without an active style, the notification is not auto-removed.
        /// </summary>
        public bool IsAutoRemove
        {
            get
            {
                if (ActiveStyleArgs == null)
                {
                    return false;
                }
                return ActiveStyleArgs.IsAutoRemove;
            }
        }

        /// <summary>
        /// The UNDEFINED sentinel triggers the computation only once. The computed values are never
        /// -99, so later reads return the cached value.
        /// </summary>
        public int BannerHideTimeOut
        {
            get
            {
                if (hideTime == ComDef.UNDEFINED)
                {
                    AssignHideTime();
                }
                return hideTime;
            }
        }

        public int DataRemoveTimeOut
        {
            get
            {
                if (removeTime == ComDef.UNDEFINED)
                {
                    AssginRemoveTime();
                }
                return removeTime;
            }
        }
        /// <summary>
        /// Reading this builds the button list. The count is at least 1, because a buttonless
        /// notification gets the default button.
        /// </summary>
        public int ButtonNum
        {
            get => Buttons.Count;
        }

        /// <summary>
        /// Progress values are truncated to int, and both read 0 when there is no progress data.
        /// </summary>
        public int CurrentProgressValue
        {
            get
            {
                if (ProgressArgs == null)
                {
                    return 0;
                }
                return (int)ProgressArgs.Current;
            }
        }

        public int MaxProgressValue
        {
            get
            {
                if (ProgressArgs == null)
                {
                    return 0;
                }
                return (int)ProgressArgs.Max;
            }
        }

        /// <summary>
        /// Returns null, not an empty string, when there is no indicator style.
        /// </summary>
        public string SubText
        {
            get
            {
                if (IndicatorStyleArgs == null)
                {
                    return null;
                }
                return IndicatorStyleArgs.SubText;
            }
        }
        public bool HasEventFlag => notificationEventArgs.HasEventFlag;

        /// <summary>
        /// Reads the service id, SSO id and type strings from the given bundle; a missing key
        /// leaves its field null.
        /// </summary>
        public class VdDetails
        {
            public string serviceid;
            public string ssoId;
            public string notiType;
            public bool updateWithOutShowing = false;
            public VdDetails(Bundle vdDetails)
            {
                vdDetails.TryGetItem("service_id", out serviceid);
                vdDetails.TryGetItem("sso_id", out ssoId);
                vdDetails.TryGetItem("noti_type", out notiType);
                // The flag is true whenever the key exists, whatever string it holds.
                updateWithOutShowing = vdDetails.TryGetItem("update_without_showing", out string updateOption);
            }
        }
        /// <summary>
        /// Type is IoT for a uri starting with rtsp and MM for any other uri. The constructor is
        /// internal, so only this assembly creates instances.
        /// </summary>
        public class Video
        {
            public VideoType Type { get; private set; }
            public string Uri { get; private set; }
            internal Video(VideoType type, string uri)
            {
                Type = type;
                Uri = uri;
            }
            public enum VideoType
            {
                IoT,
                MM
            }
        }

        /// <summary>
        /// When there is no video info, the field stays null, so each access runs BindVideoInfo
        /// again against the extra data.
        /// </summary>
        public NotificationInfo.Video VideoInfo
        {
            get
            {
                if (videoInfo == null)
                {
                    BindVideoInfo();
                }
                return videoInfo;
            }
        }

        /// <summary>
        /// Acts only when the default button is in use: it replaces that button with a new one that
        /// reads the OK resource text again. Buttons supplied by the caller are left alone.
        /// </summary>
        public void Update()
        {
            if (HasDefaultButton)
            {
                Buttons.Clear();
                Buttons.Add(new ButtonInfo(NotificationAppTextResources.Resources.COM_SID_OK, null));
            }
        }

        public bool IsVideoNotification => VideoInfo != null;

        /// <summary>
        /// True for any non-empty thumbnail path.
        /// </summary>
        public bool HasThumbnail => !string.IsNullOrEmpty(ThumbnailPath) || !string.IsNullOrWhiteSpace(ThumbnailPath);

        /// <summary>
        /// The index must be below ButtonNum; outside that range the list indexer throws before the
        /// null check is reached.
        /// </summary>
        public string GetButtonText(int idx)
        {
            ButtonInfo btnInfo = Buttons[idx];

            return btnInfo?.text;
        }

        /// <summary>
        /// The default OK button has no action, so null is returned for it without indexing the
        /// list.
        /// </summary>
        public AppControl GetBtnAction(int idx)
        {
            if (HasDefaultButton)
            {
                return null;
            }

            ButtonInfo buttonInfo = Buttons[idx];
            return buttonInfo?.action;
        }

        /// <summary>
        /// Reads noti_type from the extra-data bundle of the same name. Known values pass through
        /// unchanged. Any other value, a missing bundle or key, or an exception all give "app"; for
        /// example, "promo" becomes "app".
        /// </summary>
        private string GetNotificationType()
        {
            string type = null;

            try
            {
                if (notificationEventArgs?.GetExtraData("noti_type")?.TryGetItem("noti_type", out type) == true)
                {
                    switch (type)
                    {
                        case ComDef.NOTIFICATION_TYPE_APP:
                        case ComDef.NOTIFICATION_TYPE_SYSTEM:
                        case ComDef.NOTIFICATION_TYPE_USERREQ:
                            // do nothing
                            break;
                        default:
                            type = ComDef.NOTIFICATION_TYPE_APP;
                            break;
                    }
                }
                else
                {
                    NotiLogger.Error("Exception : Failed to get a notification's type. type will be 'app' by default");
                    type = ComDef.NOTIFICATION_TYPE_APP;
                }
            }
            catch (System.Exception e)
            {
                NotiLogger.Error("Exception : " + e.ToString() + " - Failed to get a notification's type. type will be 'app' by default");
                type = ComDef.NOTIFICATION_TYPE_APP;
            }

            return type;
        }

        /// <summary>
        /// The type is looked up once and cached. App and system notifications get 10, and
        /// user-requested ones get 60.
        /// </summary>
        private int GetDefaultHideTime()
        {
            if (_notificaionType == null)
            {
                _notificaionType = GetNotificationType();
            }

            switch (_notificaionType)
            {
                case ComDef.NOTIFICATION_TYPE_APP:
                case ComDef.NOTIFICATION_TYPE_SYSTEM:
                    return NOTIFICATION_HIDE_TYPE_MIN;
                case ComDef.NOTIFICATION_TYPE_USERREQ:
                    return NOTIFICATION_REMOVE_TIME_DEFAULT;
                default:
                    return NOTIFICATION_HIDE_TYPE_MIN;
            }
        }

        /// <summary>
        /// Needs a video_info bundle that holds a uri item; otherwise the method returns and the
        /// field stays null. A uri starting with rtsp gives IoT, and an http uri gives MM.
        /// </summary>
        private void BindVideoInfo()
        {
            Bundle bundle = null;
            notificationEventArgs.TryGetExtraData("video_info", out bundle);

            if (bundle == null)
            {
                return;
            }

            bundle.TryGetItem("uri", out string uri);
            if (uri == null)
            {
                return;
            }
            videoInfo = new Video(uri.StartsWith("rtsp") ? Video.VideoType.IoT : Video.VideoType.MM, uri);
        }

        /// <summary>
        /// With no style, the type-based default is used. A style timeout below 10 is raised to 10;
        /// otherwise the style's value is kept. Example: 5 becomes 10 and 30 stays 30. A style
        /// timeout of 0 also gives 10, not the 60 a user-requested default would give.
        /// </summary>
        private void AssignHideTime()
        {
            if (ActiveStyleArgs == null)
            {
                NotiLogger.Debug("Set HideTimer by default");
                hideTime = GetDefaultHideTime();
                return;
            }
            if (ActiveStyleArgs.HideTimeout < NOTIFICATION_HIDE_TYPE_MIN)
            {
                NotiLogger.Debug("Set HideTimer by default");
                hideTime = NOTIFICATION_HIDE_TYPE_MIN;
                return;
            }
            NotiLogger.Debug("Set HideTimer by caller");
            hideTime = ActiveStyleArgs.HideTimeout;
        }
        /// <summary>
        /// Without a style, the remove time is 60. A style value below 3 becomes 3; otherwise it is
        /// kept. Example: 0 gives 3 and 120 gives 120.
        /// </summary>
        private void AssginRemoveTime()
        {
            if (ActiveStyleArgs == null)
            {
                removeTime = NOTIFICATION_REMOVE_TIME_DEFAULT;
                return;
            }
            if (ActiveStyleArgs.DeleteTimeout < NOTIFICATION_REMOVE_TYPE_MIN)
            {
                removeTime = NOTIFICATION_REMOVE_TYPE_MIN;
                return;
            }
            removeTime = ActiveStyleArgs.DeleteTimeout;
        }

        /// <summary>
        /// Compares the other item's time against this one, which reverses the natural order, so a
        /// sorted list puts the newest first. For example, ticks 200 sort before ticks 100. A null
        /// other throws.
        /// </summary>
        public int CompareTo(NotificationInfo other)
        {
            return other.CreateTime.CompareTo(CreateTime);
        }
    }
}
