/*
 * Process-wide singleton that attaches the notification UI to the window and decides from the
 * product type which features are available. Init must run first. It creates the transparent root
 * layout, sets the support flags and the partial-window mode, records the initial window size, and
 * hooks pre-exit and, on some models, screen rotation. Other code then uses it to open the
 * notification center or the setting popup through ViewManager and to resize the partial window.
 * It also carries out a notification button press by sending the event, writing a KPI record and
 * launching the button's app control. A touch on the root view becomes an exit key for the current
 * view.
 */
using System;
using System.Collections.Generic;

using Tizen.NUI;
using Tizen.TV.System;
using Tizen.TV.System.Manager;
using Tizen.TV.Logger;
using Tizen.TV.FLUX.Component;
using Tizen.TV.FLUX;

using Tizen.Applications;

using Com.Quavilor.TV.NotificationApp.Common;
using Com.Quavilor.TV.NotificationApp.Models;
using Com.Quavilor.TV.NotificationApp.Views;

using View = Tizen.NUI.BaseComponents.View;

namespace Com.Quavilor.TV.NotificationApp
{
    public class NotificationApp
    {
        /// <summary>
        /// Created lazily on first access to Instance.
        /// </summary>
        private static NotificationApp instance = null;

        private View rotatableView = null;
        /// <summary>
        /// Window size at Init, recorded only for partial windows. SetWindowSize uses it both as
        /// the full size and as the right-edge anchor.
        /// </summary>
        private int initialResoultionW = 0;
        private int initialResoultionH = 0;

        // callback for theSero
        private EventHandler<RotateManager.RotationChangedEventArgs> rotationChangedCallback;

        // default value will be changed later after configuration initialized
        private bool supportViewAllButtonDefault = true;
        /// <summary>
        /// These flags stay true until Init overwrites them per product type, so a read before Init
        /// reports every feature as supported.
        /// </summary>
        private bool supportSettingIconDefault = true;
        private bool supportSettingPopupDefault = true;
        private bool supportNotificationSoundDefault = true;

        private NotificationApp()
        { }

        public static NotificationApp Instance
        {
            get
            {
                if (instance == null)
                    instance = new NotificationApp();

                return instance;
            }
        }

        /// <summary>
        /// True while either the setting popup or a dialog popup is registered in ViewManager.
        /// </summary>
        public bool IsPopupOn => ViewManager.Instance.SettingPopup != null || ViewManager.Instance.DialogPopup != null;

        public RootLayout RootView { get; private set; }

        public bool SupportViewAllButton { get => supportViewAllButtonDefault; private set => supportViewAllButtonDefault = value; }

        /// <summary>
        /// Plays the notification feedback pattern only when the user setting allows sound.
        /// SupportNotificationSound is not consulted here.
        /// </summary>
        public void PlayNotiSound()
        {
            if (NotificationSetting.AllowSound)
            {
                NotiLogger.Debug("Play Sound");
                Feedback.FeedbackPlay(FeedbackPattern.Notification);
            }
        }

        public bool SupportSettingIcon { get => supportSettingIconDefault; private set => supportSettingIconDefault = value; }

        public bool SupportSettingPopup { get => supportSettingPopupDefault; private set => supportSettingPopupDefault = value; }

        public bool SupportNotificationSound { get => supportNotificationSoundDefault; private set => supportNotificationSoundDefault = value; }


        /// <summary>
        /// Set in Init. When false, SetWindowSize leaves the window alone.
        /// </summary>
        public bool IsPartialWindow { get; private set; }

        public void Init()
        {
            ComponentEntry.Initialize();

            // The root layout fills the default layer with a transparent background, so only its
            // child views are visible, and its touch handler sends the exit key to the current
            // view.
            RootView = new RootLayout(Window.Instance.GetDefaultLayer(), LayoutTypes.LayerPartialFull)
            {
                Name = "rootLayout",
                BackgroundColor = Color.Transparent
            };
            RootView.TouchEvent += OnRootViewTouched;
            Window.Instance.GetDefaultLayer().Add(RootView);


            // Any product type other than LFD falls through to the TV settings.
            switch (SystemConfig.CurrentProductType)
            {
                case SystemConfig.ProductType.TV:
                default:
                    {
                        // The window is partial only on Tizen Lite builds where IsTheFrame is
                        // false.
                        IsPartialWindow = SystemConfig.IsTizenLite && !SystemConfig.IsTheFrame;
                        SupportViewAllButton = true;
                        // B2B products show the setting icon only when app downloads are allowed.
                        // Other TV products always show it.
                        SupportSettingIcon = SystemConfig.IsB2BProduct ? SystemConfig.AppsDownloadable : true;
                        SupportSettingPopup = true;
                        SupportNotificationSound = true;
                        break;
                    }

                case SystemConfig.ProductType.LFD:
                    {
                        IsPartialWindow = false;
                        SupportViewAllButton = false;
                        SupportSettingIcon = false;
                        SupportSettingPopup = false;
                        SupportNotificationSound = true;
                        // Besides hiding the setting UI, LFD turns off notification-count
                        // management in the data provider.
                        NotificationDataProvider.ManageNotificationCount = false;
                        break;
                    }
            }

            if (IsPartialWindow)
            {
                // The size must be read here, before any SetWindowSize call shrinks the window,
                // because later values would no longer be the full size.
                initialResoultionW = Window.Instance.WindowSize.Width;
                initialResoultionH = Window.Instance.WindowSize.Height;
            }

            AppStatus.PreExit += OnPreExit;

            // Rotation events are subscribed only when IsTheSero is true.
            if (SystemConfig.IsTheSero)
            {
                rotationChangedCallback = OnRotationChangedForTheSero;
                RotateManager.Current.ScreenRotate += rotationChangedCallback;
            }
        }

        public void ShowNotificationCenter()
        {
            // LFD has no notification center, so the call returns without touching other views.
            if (SystemConfig.CurrentProductType == SystemConfig.ProductType.LFD)
            {
                // not supported in LFD
                return;
            }
            // A second call while the center is open does nothing. Otherwise open popups are
            // closed first, so the center is added alone.
            if (ViewManager.Instance.NotiCenter == null)
            {
                NotiLogger.Info("Show NotificationCenter");

                ViewManager.Instance.CloseAllPopup();
                ViewManager.Instance.Add(new NotificationCenter());
            }
        }

        public void ShowSettingPopup(string serviceNameToFocusFirst = null)
        {
            if (SupportSettingPopup == false)
                return;

            // Any banner is destroyed before the popup is shown or updated.
            ViewManager.Instance.Banner?.Destroy();

            if (ViewManager.Instance.SettingPopup != null)
            {
                NotiLogger.Info("SettingPopup exists");
                // An existing popup is reused, and only a non-empty service name replaces its
                // focus target.
                if (!string.IsNullOrEmpty(serviceNameToFocusFirst))
                    ViewManager.Instance.SettingPopup.ServiceNameToFocus = serviceNameToFocusFirst;
            }
            else
            {
                NotificationSettingPopup notiSettingPopup = new NotificationSettingPopup();
                notiSettingPopup.ServiceNameToFocus = serviceNameToFocusFirst;
                // When the popup opens over the notification center, other popups are closed and
                // the center is dimmed behind the new popup.
                if (ViewManager.Instance.NotiCenter != null)
                {
                    ViewManager.Instance.CloseAllPopup();
                    ViewManager.Instance.NotiCenter.ApplyDim();
                }

                ViewManager.Instance.Add(notiSettingPopup);
            }
        }

        internal void SetWindowSize(bool fullscreen)
        {
            if (IsPartialWindow == false)
                return;

            // The collapsed width is 88 layout units converted to pixels. The height always stays
            // at the initial height.
            int newWidth = fullscreen ? initialResoultionW : DisplayMetrics.Instance.UnitToPixel(88);
            int newHeight = initialResoultionH;

            // Skips the resize when the window already has the target size, so no layout update
            // runs.
            if (Window.Instance.WindowSize.Width == newWidth
                && Window.Instance.WindowSize.Height == newHeight)
                return;

            // The x offset keeps the right edge at the initial width. For example, with an initial
            // width of 1920 and a collapsed width of 100 pixels, the window sits at x 1820 with
            // width 100, while fullscreen gives x 0 and width 1920.
            Window.Instance.WindowPositionSize = new Rectangle(initialResoultionW - newWidth, 0, newWidth, newHeight);

            if (RootView != null)
                RootView.UpdateLayout();

            NotiLogger.Info("WindowSizeChanged : " + newWidth + " " + newHeight);
        }

        internal void PerformNotificationButtonPressedAction(NotificationInfo notification, int pressedButtonIndex, string location)
        {
            // Accepts indexes from -1 up to ButtonNum inclusive. The index is passed on as a
            // UserEventType cast, so its meaning follows that enum's values.
            if (notification == null || pressedButtonIndex < -1 || pressedButtonIndex > notification.ButtonNum)
                return;

            NotiLogger.Info("SendEvent");
            // The event is sent outside the try, so its exceptions reach the caller, while
            // failures in the logging or launch below are only logged.
            NotificationDataController.Instance.SendEvent(notification, (Tizen.Applications.NotificationEventListener.UserEventType)pressedButtonIndex);

            try
            {
                // Records the button selection with the caller's app id, the texts, the button
                // count and layout, and the location argument as "sl".
                KPILogger.SendKPILog(KPILogger.CategoryType.BTN_SEL, new Dictionary<string, string>
                {
                    { "caller", notification.AppID },
                    { "svc_id", notification.Details?.serviceid },
                    { "account", notification.Details?.ssoId },
                    { "title", notification.TitleText },
                    { "msg", notification.DescriptionText },
                    { "msg_sid", string.Empty },
                    { "btn_cnt", notification.ButtonNum.ToString() },
                    { "layout", notification.BannerType.ToString() },
                    { "noti_cnt", KPILogger.Util.TryGetNotificationCount() },
                    { "et", KPILogger.Util.GetCurrentTime("yyyy-MM-ddTHH:mm:ssK") },
                    { "du", KPILogger.Util.GetDurationSec(notification.CreateTime).ToString() },
                    { "btn_txt", notification.GetButtonText(pressedButtonIndex) },
                    { "btn_sid", notification.HasDefaultButton ? "COM_SID_OK" : string.Empty },
                    { "bg", KPILogger.Util.GetBackgroundSource() },
                    { "sl", location }
                });

                // A notification with a default button launches nothing; only the event and the
                // KPI record are sent.
                if (notification.HasDefaultButton) return;

                // A button without an app control produces only the event.
                var appControl = notification.GetBtnAction(pressedButtonIndex);
                if (appControl != null)
                {
                    NotiLogger.Info("SendEventLaunchRequest");
                    AppControl.SendLaunchRequest(appControl);
                }
            }
            catch (Exception e)
            {
                NotiLogger.Warn("exception occured while processing ButtonClickedEvent." + e?.ToString());
            }
        }

        private void OnRotationChangedForTheSero(object sender, RotateManager.RotationChangedEventArgs e)
        {
            switch (e.state)
            {
                case RotateManager.RotationState.LandscapeToPortrait:
                    // Turning to portrait removes every view, clears the status and schedules an
                    // exit, but only while the app is not hidden.
                    if (AppMain.isHidden == false)
                    {
                        NotiLogger.Info("close all");
                        ViewManager.Instance.RemoveAll();
                        AppStatus.CurrentStatus = AppStatus.AppState.NONE;
                        AppStatus.TryExitAfter(3); // keyEvent will not work
                    }
                    break;

                case RotateManager.RotationState.PortraitToLandscape:
                    // Turning back to landscape only drops a banner, if one exists.
                    if (ViewManager.Instance.Banner != null)
                    {
                        NotiLogger.Info("Destroy CreatedBanner");
                        ViewManager.Instance.Banner.Destroy();
                    }
                    break;

                case RotateManager.RotationState.Stop:
                // Stop and any other state close the popups, then each remaining view gets the
                // rotation through OnRotationChanged.
                default:
                    ViewManager.Instance.CloseAllPopup();
                    foreach (var item in ViewManager.Instance.GetViews())
                        item.OnRotationChanged(e);
                    break;
            }
        }

        /// <summary>
        /// Hooked to AppStatus.PreExit in Init.
        /// </summary>
        private void OnPreExit()
        {
            // delete contents with isDeleteOnAppExit is true
            NotificationDataController.Instance.DeleteExpiredNotifications();
        }

        /// <summary>
        /// Only the down state of the first touch point counts. Returning true consumes it, while
        /// moves and releases return false.
        /// </summary>
        private bool OnRootViewTouched(object source, View.TouchEventArgs e)
        {
            // Notification is not based on key, requirement is to hide popup when any mouse or key pressed
            if (e.Touch.GetState(0) == PointStateType.Down)
            {
                // The current view receives this key name and handles it through its exit-key
                // path.
                ViewManager.Instance.Current?.OnExitKeyReceived("XF86Return");
                return true;
            }

            return false;
        }
    }
}
