/*
 * Shows one notification at a time as a banner pinned to the top-right of the app's root view, and
 * swaps it out as notifications are added, updated or deleted. Hiding is asynchronous:
 * DestroyOrHideBanner records a close type and an AfterHiddenAction, then asks the view to hide.
 * The view raises HideReady, which starts the disappear animation and sends the close KPI. It then
 * raises PopupHiddenFinished, where the view is disposed, any queued newInfo is promoted to info,
 * and the recorded action rebuilds the banner, opens the notification center or destroys the view.
 * OnCreate builds the layout and first banner, and OnDestroy tears them down.
 */
using System;
using System.Collections.Generic;
using Tizen.NUI;
using Tizen.NUI.BaseComponents;
using Tizen.NUI.Binding;
using Tizen.TV.FLUX.Component;

using Tizen.Applications.NotificationEventListener;

using Tizen.Applications;
using Com.Quavilor.TV.NotificationApp.UI;
using Com.Quavilor.TV.NotificationApp.Models;
using Com.Quavilor.TV.NotificationApp.Voice;

namespace Com.Quavilor.TV.NotificationApp.Views
{
    /// <summary>
    /// Passes the base class the name "Banner" and a hide time in milliseconds built from the
    /// notification's BannerHideTimeOut seconds, for example 5 seconds becomes 5000.
    /// </summary>
    class NotificationBanner : NotificationView
    {

        /// <summary>
        /// Notification that arrived while an earlier banner was still up; PopupHiddenFinished
        /// copies it into info and clears it, so the next banner is built from it.
        /// </summary>
        private NotificationInfo newInfo;

        /// <summary>
        /// Chosen when a hide is requested and read once the hide animation finishes, in the
        /// PopupHiddenFinished branch of OnNotificationPopupEvent.
        /// </summary>
        public enum AfterHiddenAction
        {
            CreateNewBanner,
            Close,
            EnterNotiCenter,
        }

        /// <summary>
        /// Each hide request overwrites this, so the last value set before the animation ends wins.
        /// A request made while the animation is already playing does not restart it, but still
        /// changes what happens when it finishes.
        /// </summary>
        internal AfterHiddenAction ActionAfterPopupHidden
        {
            get => afterHiddenAction;

            set
            {
                if (value == afterHiddenAction)
                {
                    return;
                }
                NotiLogger.Debug(string.Format("After Hidden has been changed to {0} from {1}",
                                                value, afterHiddenAction));
                afterHiddenAction = value;
            }
        }

        public NotificationBannerView bannerView = null;
        public NotificationInfo info = null;
        Layout topRightLayout = new Layout(LayoutTypes.RelativeLayout);
        AfterHiddenAction afterHiddenAction = AfterHiddenAction.Close;
        /// <summary>
        /// Recorded by DestroyOrHideBanner and reported later by OnBannerViewHideReady, because the
        /// close KPI is only sent once the view is ready to hide.
        /// </summary>
        KPILogger.CloseType closeType = KPILogger.CloseType.Etc;

        public NotificationBanner(NotificationInfo info) : base("Banner", info.BannerHideTimeOut * 1000, true)
        {
            this.info = info;
        }

        public override View GetUIView()
        {
            return bannerView;
        }

        /// <summary>
        /// A notification that cannot be shown only refreshes the view-all count. Otherwise the
        /// current banner is reported as hidden externally, unless it is the same notification and
        /// already animating out. The new banner is then built directly when no view exists, or
        /// after the old view finishes hiding.
        /// </summary>
        public override void OnNotificationAdded(NotificationInfo info)
        {
            if (!CanShow(info))
            {
                bannerView?.CreateOrUpdateViewAllButton(NotificationDataProvider.GetNotificationCount());
                return;
            }

            if (this.info != null && bannerView != null)
            {
                if (!bannerView.IsDisappearAniPlaying || info.UniqueId != this.info.UniqueId)
                {
                    NotificationDataController.Instance.SendEvent(this.info, UserEventType.HiddenByExternal);
                }
            }
            newInfo = info;
            // With no view there is nothing to wait for, so info is set now and newInfo cleared,
            // and DestroyOrHideBanner builds the banner at once through CreateBannerView.
            if (bannerView == null)
            {
                this.info = info;
                newInfo = null;
            }
            this.DestroyOrHideBanner(KPILogger.CloseType.Etc, AfterHiddenAction.CreateNewBanner);
            this.info = info;
        }

        /// <summary>
        /// The banner is updated in place only when the update keeps the same id and button count,
        /// is an ongoing-progress item, and the banner is not disappearing. Any other non-null
        /// update is redrawn through OnNotificationAdded, while a null one is only logged.
        /// </summary>
        public override void OnNotificationUpdated(NotificationInfo info)
        {
            if (info == null)
            {
                NotiLogger.Error("info is null");
            }
            else if (this.info != null && bannerView != null &&
                     this.info.UniqueId == info.UniqueId && info.ButtonNum == this.info.ButtonNum &&
                     !bannerView.IsDisappearAniPlaying && info.ItemType == NotificationInfo.ItemTypeEnum.OngoingProgress)
            {
                NotiLogger.Info("updateInfo");
                this.info = info;
                bannerView.Notification = info;
                bannerView.Opacity = 1;
                bannerView.CreateOrUpdateViewAllButton(NotificationDataProvider.GetNotificationCount());
                bannerView.UpdateLayout();
                // Focus is restored only when nothing holds focus and this view is the current
                // one, so focus is not taken from another view.
                if (FocusManager.Instance.GetCurrentFocusView() == null)
                {
                    if (ViewManager.Instance.Current?.Name == Name)
                    {
                        SetFocus();
                    }
                }
                // Resets the timeout from the updated notification, so a progress update can
                // extend or shorten how long the banner stays.
                HideTime = info.BannerHideTimeOut * 1000;
            }
            else
            {
                NotiLogger.Error("re-draw banner");
                OnNotificationAdded(info);
            }
        }

        /// <summary>
        /// Deleting the shown notification hides the banner with the default Close action; deleting
        /// any other one only changes the count on the view-all button.
        /// </summary>
        public override void OnNotificationDeleted(int uid)
        {
            if (bannerView == null || info == null)
            {
                return;
            }

            if (uid == info.UniqueId)
            {
                NotiLogger.Info("CurrentBanner is going to be deleted");
                DestroyOrHideBanner(KPILogger.CloseType.Etc);
            }
            else
            {
                bannerView.CreateOrUpdateViewAllButton(NotificationDataProvider.GetNotificationCount());
            }
        }

        /// <summary>
        /// Tells the notification source the banner timed out before hiding, and records Timeout as
        /// the close type for the KPI.
        /// </summary>
        public override void OnTimeOut()
        {
            if (info != null)
            {
                NotificationDataController.Instance.SendEvent(info, UserEventType.HiddenByTimeout);
            }

            DestroyOrHideBanner(KPILogger.CloseType.Timeout);
        }

        protected override void OnCreate()
        {
            AppStatus.CurrentStatus = AppStatus.Status.Foreground;
            // The value -1 marks that no notification has been shown yet, so only the first
            // banner's creation time is kept.
            if (AppStatus.firstShownNotificationTime == -1)
            {
                AppStatus.firstShownNotificationTime = info.CreateTime;
            }

            NotiLogger.Debug("OnCreate");
            topRightLayout.Name = "topRightLayout";
            topRightLayout.LayoutParam.Align = Aligns.TopRight;
            topRightLayout.LayoutParam.EnableRTL = false;
            topRightLayout.LayoutParam.Padding = new Padding() { Top = 5, Right = 5 };
            topRightLayout.LayoutParam.ExpandWidthToUIArea = true;
            // The layout must be in the root view before CreateBannerView, which adds the banner
            // view into it.
            NotificationApp.Instance.RootView.Add(topRightLayout);
            CreateBannerView();

            // This subscription is only made on Sero devices, and OnDestroy removes it under the
            // same check.
            if (SystemConfig.IsTheSero)
            {
                RotateManager.Current.ScreenRotate += OnSeroRotated;
            }
        }

        private void OnSeroRotated(object sender, RotateManager.RotationChangedEventArgs e)
        {
            OnRotationChanged(e);
        }

        /// <summary>
        /// A banner view that is still animating out is left alone here; the PopupHiddenFinished
        /// branch of OnNotificationPopupEvent disposes it once the animation ends.
        /// </summary>
        protected override void OnDestroy(object hint)
        {
            if (SystemConfig.IsTheSero)
            {
                RotateManager.Current.ScreenRotate -= OnSeroRotated;
            }
            NotiLogger.Info("OnDestory");

            AppStatus.CurrentStatus = AppStatus.Status.Idle;
            AppStatus.IsNewNotification = false;
            if (bannerView != null)
            {
                if (bannerView.IsDisappearAniPlaying)
                {
                    NotiLogger.Info("wait hide ani");
                    // the bannerView will be disposed after ani is finished
                }
                else
                {
                    NotiLogger.Info("Remove bannerView");
                    bannerView.UnparentAndDispose();
                    bannerView = null;
                }
            }
            info = null;
            topRightLayout.UnparentAndDispose();
            topRightLayout = null;
        }

        /// <summary>
        /// Re-binds the current notification, restores full opacity and focus, and refreshes the
        /// count when the view is shown again.
        /// </summary>
        protected override void OnUpdate()
        {
            if (info != null && bannerView != null)
            {
                bannerView.Notification = info;
                bannerView.CreateOrUpdateViewAllButton(NotificationDataProvider.GetNotificationCount());
                bannerView.Opacity = 1;
                SetFocus();
            }
        }

        /// <summary>
        /// Expects bannerView to exist and to have at least one button, since the first button
        /// receives focus.
        /// </summary>
        protected override void OnFocusGained()
        {
            NotiLogger.Debug("OnFocusGained");
            FocusManager.Instance.SetCurrentFocusView(bannerView.contents.Buttons[0]);

            AppStatus.CurrentStatus = AppStatus.Status.Foreground;
        }

        /// <summary>
        /// The view is destroyed at once, with no hide animation. A notification that is not
        /// already disappearing is reported as hidden externally first, and the action is forced to
        /// Close.
        /// </summary>
        protected override void OnPause()
        {
            NotiLogger.Info("OnPause called");

            if (bannerView != null && bannerView.Notification != null && !bannerView.IsDisappearAniPlaying)
            {
                NotificationDataController.Instance.SendEvent(bannerView.Notification, UserEventType.HiddenByExternal);
            }

            ActionAfterPopupHidden = AfterHiddenAction.Close;
            Destroy(hint: null);
        }

        /// <summary>
        /// The notification center is opened only after the banner finishes hiding, through the
        /// EnterNotiCenter action.
        /// </summary>
        private void OnViewAllButtonClicked()
        {
            var end_data = new Dictionary<string, string>()
            {
                { "du", KPILogger.Util.GetDurationSec(this).ToString() },
                { "noti_cnt", KPILogger.Util.TryGetNotificationCount() },
                { "bg", KPILogger.Util.GetBackgroundSource() }
            };
            KPILogger.SendKPILog(KPILogger.CategoryType.VIEW_ALL_SEL, end_data);
            DestroyOrHideBanner(KPILogger.CloseType.Etc, AfterHiddenAction.EnterNotiCenter);
        }

        /// <summary>
        /// When a view already exists, no second one is created. The old one is reported hidden and
        /// asked to hide with CreateNewBanner, so this method runs again from PopupHiddenFinished
        /// once bannerView is null.
        /// </summary>
        private void CreateBannerView()
        {
            if (bannerView != null)
            {
                if (bannerView.Notification != null)
                {
                    NotificationDataController.Instance.SendEvent(bannerView.Notification, UserEventType.HiddenByExternal);
                }

                DestroyOrHideBanner(KPILogger.CloseType.Etc, AfterHiddenAction.CreateNewBanner);
                return;
            }

            bannerView = new NotificationBannerView(info);
            bannerView.PopupEvent += OnNotificationPopupEvent;
            bannerView.ViewAllButtonClick += OnViewAllButtonClicked;
            bannerView.HideReady += OnBannerViewHideReady;

            topRightLayout.Add(bannerView);
            bannerView.UpdateLayout();
            bannerView.Appear();
            // Resets the pending action so a later hide without an explicit action closes the view
            // instead of rebuilding it.
            ActionAfterPopupHidden = AfterHiddenAction.Close;

            NotiLogger.Info("END OF BANNERVIWE CREATION");
            NotificationApp.Instance.RootView.UpdateLayout();
        }

        /// <summary>
        /// Stops the shared hide timer so the timeout cannot fire during the disappear animation,
        /// then reports the close type recorded by DestroyOrHideBanner.
        /// </summary>
        private void OnBannerViewHideReady()
        {
            if (bannerView == null || bannerView.Notification == null)
            {
                return;
            }

            bannerView.Disappear();

            ViewManager.Instance.HideTimer.Stop();
            SendKpiPG001(closeType);
        }

        /// <summary>
        /// Handles three cases. With no view, CreateNewBanner builds one directly and any other
        /// action is only logged. While the hide animation is playing, only the stored action and
        /// close type change. Otherwise the view is asked to hide.
        /// </summary>
        private void DestroyOrHideBanner(KPILogger.CloseType closeType, AfterHiddenAction action = AfterHiddenAction.Close)
        {
            ActionAfterPopupHidden = action;
            this.closeType = closeType;
            if (bannerView == null)
            {
                if (action == AfterHiddenAction.CreateNewBanner)
                {
                    CreateBannerView();
                }
                else
                {
                    NotiLogger.Error("BannerView is null");
                }
            }
            else if (bannerView.IsDisappearAniPlaying)
            {
                NotiLogger.Error("HideAni is playing.. AfterAction is " + ActionAfterPopupHidden.ToString());
            }
            else
            {
                bannerView.RequestHide();
            }
        }

        private void OnNotificationPopupEvent(object sender, PopupEventArgs e)
        {
            NotiLogger.Info(e.type.ToString());
            switch (e.type)
            {
            case PopupEventArgs.EventType.ButtonPressed:
                // The button index arrives as the event's data and is cast to int for both the
                // action and the remind check.
                NotificationApp.Instance.PerformNotificationButtonPressedAction(info, (int)e.data, "banner");
                this.DestroyOrHideBanner(KPILogger.CloseType.ClickButton);
                // A button whose extra data carries the remind-requested key keeps the
                // notification; every other button press deletes it after hiding starts.
                if (info?.GetBtnAction((int)e.data)?.ExtraData?.TryGet("KEY_NOTIFICATION_REMIND_REQUESTED", out string _) == true)
                {
                    NotiLogger.Info("HiddenByUser, DisableAutoDelete");
                }
                else
                {
                    NotificationDataController.Instance.Delete(info.AppID, info.UniqueId);
                }
                break;

            case PopupEventArgs.EventType.PopupShow:
                OnAfterBannerShow();
                break;

            case PopupEventArgs.EventType.PopupHiddenStarted:
                break;

            // Handlers are removed before disposal so a disposed view cannot call back into this
            // object.
            case PopupEventArgs.EventType.PopupHiddenFinished:
                NotiLogger.Info("AfterHiddenAction : " + ActionAfterPopupHidden.ToString());
                if (bannerView != null)
                {
                    bannerView.HideReady -= OnBannerViewHideReady;
                    bannerView.PopupEvent -= OnNotificationPopupEvent;

                    bannerView.UnparentAndDispose();
                    bannerView = null;
                }

                // Promotes the queued notification before the action runs, so CreateNewBanner
                // builds the banner for the newest notification.
                if (newInfo != null)
                {
                    info = newInfo;
                    newInfo = null;
                }

                switch (ActionAfterPopupHidden)
                {
                    case AfterHiddenAction.CreateNewBanner:
                        CreateBannerView();
                        SetFocus();
                        break;
                    case AfterHiddenAction.EnterNotiCenter:
                        NotificationApp.Instance.ShowNotificationCenter();
                        break;
                    default:
                    // Close and any unrecognised action destroy the view and then ask AppStatus to
                    // try exiting with an argument of 3.
                    case AfterHiddenAction.Close:
                        Destroy(hint: null);
                        AppStatus.TryExitAfter(3);
                        break;
                }
                break;
            }
        }

        /// <summary>
        /// Runs when the banner's show event arrives: plays the sound, refreshes the count, reads
        /// the guide aloud when TTS is on, sends the show KPI and restarts the timeout.
        /// </summary>
        private void OnAfterBannerShow()
        {
            if (bannerView == null || info == null)
            {
                return;
            }

            NotificationApp.Instance.PlayNotiSound();
            int notificationCount = NotificationDataProvider.GetNotificationCount();
            bannerView.CreateOrUpdateViewAllButton(notificationCount);

            if (SystemConfig.IsTTSON)
            {
                // The voice text is built before IsNewNotification and isFirstEntered change
                // below, so it reflects their values from before this banner appeared.
                TtsHelper.Instance.PlayVoiceGuide(GetVoiceGuideMessage(notificationCount));
            }

            if (!AppStatus.IsNewNotification)
            {
                AppStatus.IsNewNotification = true;
            }

            if (bannerView.isFirstEntered)
            {
                bannerView.isFirstEntered = false;
            }

            var start_data = new Dictionary<string, string>()
            {
                { "caller", info.AppID },
                { "svc_id", info.Details?.serviceid },
                { "account", info.Details?.ssoId },
                { "layout", info.BannerType.ToString() },
                { "noti_cnt", KPILogger.Util.TryGetNotificationCount() },
                { "bg", KPILogger.Util.GetBackgroundSource() },
                { "sl", "banner" }
            };
            KPILogger.SendKPILog(KPILogger.CategoryType.NOTI_SHOW, start_data);
            HideTime = info.BannerHideTimeOut * 1000;
        }

        /// <summary>
        /// The main phrase depends on IsNewNotification. The count phrase is added only when a
        /// view-all button exists, the notification is not new, and the banner is on its first
        /// entry. For example, a count of 4 formats 4 into the show-guide text. Without the count
        /// phrase the null concatenates as empty, giving the main phrase, two commas and the
        /// notification's text.
        /// </summary>
        private string GetVoiceGuideMessage(int notificationCount)
        {
            string mainMessage;
            string remainingsMessage = null;

            var message = TtsHelper.BuildVoiceText(info, 0);
            mainMessage = AppStatus.IsNewNotification ?
                NotificationAppTextResources.Resources.TV_SID_NOTIFI_NEW_NOTI : NotificationAppTextResources.Resources.COM_SID_VOICE_NOTIFICATION;

            bool hasRemainingMessage = bannerView.HasViewAllButton && (!AppStatus.IsNewNotification && bannerView.isFirstEntered);
            if (hasRemainingMessage)
                remainingsMessage = string.Format(NotificationAppTextResources.Resources.COM_SID_POPUP_WIDGET_SHOW_GUIDE, notificationCount);
            return mainMessage + "," + remainingsMessage + "," + message;
        }

        /// <summary>
        /// Key presses are ignored while the banner animates out. XF86Exit maps to Exit, XF86Back
        /// to Return, and any other key to Etc. The notification is reported hidden and deleted
        /// before the banner hides with the Close action.
        /// </summary>
        public override void OnExitKeyReceived(string key)
        {
            if (bannerView != null && bannerView.IsDisappearAniPlaying)
            {
                NotiLogger.Warn("restricted");
                return;
            }

            KPILogger.CloseType type = KPILogger.CloseType.Etc;
            switch(key)
            {
                case "XF86Exit":
                    type = KPILogger.CloseType.Exit;
                    break;
                case "XF86Back":
                    type = KPILogger.CloseType.Return;
                    break;
            }

            if (info != null)
            {
                NotificationDataController.Instance.SendEvent(info, Tizen.Applications.NotificationEventListener.UserEventType.HiddenByUser);
                NotificationDataController.Instance.SendEvent(info, Tizen.Applications.NotificationEventListener.UserEventType.DeleteNotification);
                NotificationDataController.Instance.Delete(info.AppID, info.UniqueId);
            }
            DestroyOrHideBanner(type);
        }

        /// <summary>
        /// Sends the banner close record using the shown notification's fields and its age since
        /// creation. Any exception while building or sending is caught and logged, so closing the
        /// banner never fails because of logging.
        /// </summary>
        private void SendKpiPG001(KPILogger.CloseType closeType)
        {
            if (info == null)
            {
                NotiLogger.Error("param ItemInfo is null !!");
                return;
            }

            try
            {
                var dataList = new Dictionary<string, string>
                {
                    { "caller", info.AppID },
                    { "svc_id", info.Details?.serviceid },
                    { "title", info.TitleText },
                    { "msg", info.DescriptionText },
                    { "msg_sid", string.Empty },
                    { "btn_cnt", info.ButtonNum.ToString() },
                    { "account", info.Details?.ssoId },
                    { "layout", info.BannerType.ToString() },
                    { "noti_cnt", KPILogger.Util.TryGetNotificationCount() },
                    { "du", KPILogger.Util.GetDurationSec(info.CreateTime).ToString() },
                    { "ct", closeType.ToString() },
                    { "bg", KPILogger.Util.GetBackgroundSource() },
                };

                KPILogger.SendKPILog(KPILogger.CategoryType.NOTI_BANNER, dataList);
            }
            catch(Exception e)
            {
                NotiLogger.Error("Failed to send data. Skipped");
                NotiLogger.Error(e.Message);
            }
        }

        /// <summary>
        /// Only acts when the banner is a video notification with a video player, the new rotation
        /// is portrait or a landscape-to-portrait change, and the banner is not disappearing. If
        /// the video is also not stopped, the banner unsubscribes from rotation and hides with
        /// Close.
        /// </summary>
        public override void OnRotationChanged(RotateManager.RotationChangedEventArgs re)
        {
            if (bannerView == null || info == null)
            {
                return;
            }

            var isVideo = info.IsVideoNotification && bannerView.contents?.Video != null;
            var isLandscape = RotateManager.Current.IsPortrait(re.type) || (re.state == RotateManager.RotationState.LandscapeToPortrait);
            var isVideoPlaying = isVideo && isLandscape && !bannerView.IsDisappearAniPlaying;

            if (isVideoPlaying && bannerView.contents.Video.PlayerState != UI.Components.RichVideo.State.Stopped)
            {
                NotiLogger.Error("unsupported spec. disconnect callback and hide the current notification");
                RotateManager.Current.ScreenRotate -= OnSeroRotated;
                this.DestroyOrHideBanner(KPILogger.CloseType.Etc, AfterHiddenAction.Close);
            }
        }

        public bool CanShow()
        {
            return CanShow(info);
        }

        /// <summary>
        /// Checks in order: no notification, an art app running for the caller, frame TV art mode
        /// with a caller outside the allowed list, then the update-without-showing flag. The first
        /// match returns false.
        /// </summary>
        public bool CanShow(NotificationInfo notification)
        {
            if (notification == null)
            {
                NotiLogger.Error("notification is null");
                return false;
            }

            var appId = notification.AppID;

            if (SystemConfig.IsArtAppRunning(appId))
            {
                NotiLogger.Info("can't be displayed. IsArtAppRunning is true");
                return false;
            }
            else if (SystemConfig.IsArtModeInFrameTV && !IsDisplayableNotificationInFrameTV(appId))
            {
                NotiLogger.Info("can't be displayed. " + appId + " is not an allowed caller in frameTV mode");
                return false;
            }
            else if (HasUpdateWithoutShowing(notification))
            {
                NotiLogger.Info(string.Format("can't be displayed. {0} has UpdateWithoutShowing", notification.UniqueId));
                return false;
            }
            return true;
        }

        /// <summary>
        /// In frame TV art mode, only the three caller ids listed below may show a banner.
        /// </summary>
        private static bool IsDisplayableNotificationInFrameTV(string appid)
        {
            switch (appid)
            {
                case "org.tizen.register-device-ux":
                case "org.tizen.btappui":
                case "org.tizen.easysetup-daemon":
                    NotiLogger.Info("allowed");
                    return true;
                default:
                    NotiLogger.Info("not allowed");
                    return false;
            }
        }

        /// <summary>
        /// A notification without Details never counts as update-without-showing.
        /// </summary>
        private static bool HasUpdateWithoutShowing(NotificationInfo notification)
        {
            return notification.Details != null && notification.Details.updateWithOutShowing;
        }

    }
}
