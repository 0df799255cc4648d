/*
 * Shows the notification center panel on the root view and keeps it in step with the notification
 * data while it is open. OnCreate builds a right-aligned vertical layout holding a
 * NotificationCenterView, shows it, and starts an 800 ms one-shot timer. Only when that timer
 * fires are the button handlers attached, the full notification list loaded and IsListLoaded set,
 * so the add, update, delete and focus callbacks do nothing before then. Close paths call Destroy
 * with a KPILogger.CloseType; OnDestroy reads it, sends the KPI record and fades the view out
 * before OnHide disposes it and schedules the app exit.
 */
using System;
using System.Collections.Generic;
using Com.Quavilor.TV.NotificationApp.Common;
using Com.Quavilor.TV.NotificationApp.Controllers;
using Com.Quavilor.TV.NotificationApp.Models;
using Com.Quavilor.TV.NotificationApp.UI;
using NotificationAppTextResources;
using Tizen.NUI;
using Tizen.NUI.BaseComponents;
using Tizen.TV.FLUX.Component;

namespace Com.Quavilor.TV.NotificationApp.Views
{
    internal class NotificationCenter : NotificationView
    {
        /// <summary>
        /// Outer layout added to the root view; it is disposed by OnPause or OnHide.
        /// </summary>
        private Layout centerRightLayout;
        private NotificationCenterView view;
        /// <summary>
        /// One-shot timer that delays loading the list; it is null whenever no load is pending.
        /// </summary>
        private Timer delayTimer = null;

        /// <summary>
        /// Gates every data and focus callback; set by the delay timer tick and cleared in
        /// OnDestroy.
        /// </summary>
        private bool IsListLoaded { get; set; } = false;

        public NotificationCenter() : base("NotiCenterHome", NotificationCenterData.TIMEOUT_MS, true)
        {
        }

        public override View GetUIView()
        {
            return view;
        }

        public override void OnNotificationAdded(NotificationInfo info)
        {
            // Changes skipped here are not lost, because the tick reads the whole list from
            // NotificationDataController.
            if (!IsListLoaded)
                return;

            AppStatus.IsNewNotification = true;
            view.AddItem(info);
            ViewManager.Instance.ResetHideTimer();
            // noti_cnt is read after AddItem, so it already counts the new item; a null Details
            // gives null svc_id and account values.
            KPILogger.SendKPILog(KPILogger.CategoryType.NOTI_SHOW, new Dictionary<string, string>
            {
                { "caller", info.AppID },
                { "svc_id", info.Details?.serviceid },
                { "account", info.Details?.ssoId },
                { "layout", info.BannerType.ToString() },
                { "noti_cnt", view.ItemCount.ToString() },
                { "bg", KPILogger.Util.GetBackgroundSource() },
                { "sl", "center" } // Center
            });
            // The sound plays only for added notifications, not for updates.
            NotificationApp.Instance.PlayNotiSound();
        }

        public override void OnNotificationUpdated(NotificationInfo info)
        {
            if (!IsListLoaded)
                return;

            AppStatus.IsNewNotification = true;
            view.UpdateItem(info);
            ViewManager.Instance.ResetHideTimer();
        }

        public override void OnNotificationDeleted(int uniqueID)
        {
            if (!IsListLoaded)
                return;
            view.DeleteItem(uniqueID);
            ViewManager.Instance.ResetHideTimer();
        }

        public override void OnTimeOut()
        {
            Destroy(KPILogger.CloseType.Timeout);
        }

        protected override void OnCreate()
        {
            AppStatus.CurrentStatus = NotificationCenterStatus.TypeNotificationCenterNormal;
            AppStatus.IsFirstEnterIntoNotificationCenter = true;

            // The timer starts before the view exists; the tick checks for a null view because
            // OnPause may dispose it first.
            SetDelayTimer();

            centerRightLayout = new Layout(LayoutTypes.Vertical) { };

            centerRightLayout.LayoutParam.Align = Aligns.TopEnd;
            centerRightLayout.LayoutParam.Padding = new Padding()
            {
                Top = 12,
                Right = 5,
            };
            centerRightLayout.LayoutParam.EnableRTL = false;
            centerRightLayout.LayoutParam.ExpandWidthToUIArea = true;

            view = new NotificationCenterView();
            centerRightLayout.Add(view);

            NotificationApp.Instance.RootView.Add(centerRightLayout);
            NotificationApp.Instance.RootView.UpdateLayout();

            // The view appears empty and is filled about 800 ms later by OnDelayTimerTick.
            view.Appear();
        }

        protected override void OnPause()
        {
            NotiLogger.Info("Hidden by OnPause");
            // Disposing here leaves view null, so when OnDestroy runs it calls TryExitAfter
            // directly and skips the Disappear animation.
            view?.UnparentAndDispose();
            view = null;

            centerRightLayout?.UnparentAndDispose();
            centerRightLayout = null;

            Destroy(KPILogger.CloseType.Etc);

            base.OnPause();
        }

        private void SetDelayTimer()
        {
            // Replacing a running timer keeps at most one load pending.
            if (delayTimer != null)
            {
                UnsetDelayTimer();
            }

            delayTimer = new Timer(800);
            delayTimer.Tick += OnDelayTimerTick;
            delayTimer.Start();
        }

        private void UnsetDelayTimer()
        {
            if (delayTimer == null)
            {
                return;
            }

            delayTimer.Stop();
            delayTimer.Dispose();
            delayTimer = null;
        }

        /// <summary>
        /// Attaches the button handlers and loads the list once; returning false stops the NUI
        /// timer from repeating, and UnsetDelayTimer also disposes it.
        /// </summary>
        private bool OnDelayTimerTick(object source, Timer.TickEventArgs e)
        {
            if (view != null)
            {
                NotiLogger.Info("start drawing");
                view.OnDeleteAllButtonClick += OnDeleteAllButtonClicked;
                view.OnSettingButtonClick += OnSettingButtonClicked;
                view.OnReturnButtonClick += OnReturnButtonClicked;
                view.SetNotificationList(NotificationDataController.Instance.GetNotificationList());
                IsListLoaded = true;
            }

            UnsetDelayTimer();

            return false;
        }

        protected override void OnDestroy(object hint)
        {
            NotiLogger.Info("OnDestory");
            // Stops a pending load so a later tick cannot attach handlers or set IsListLoaded
            // after closing.
            UnsetDelayTimer();

            // A hint that is not a CloseType is logged as Etc.
            var closeType = KPILogger.CloseType.Etc;
            if (hint is KPILogger.CloseType)
            {
                closeType = (KPILogger.CloseType)hint;
            }

            SendKpiPG002(closeType);
            AppStatus.CurrentStatus = NotificationCenterStatus.TypeNone;
            IsListLoaded = false;
            // view is already null after OnPause or the XF86Exit key, so no hide animation runs.
            if (view == null)
            {
                AppStatus.TryExitAfter(3);
            }
            else
            {
                // OnHide is passed to Disappear and does the disposal and exit scheduling.
                view.Disappear(OnHide);
            }
            AppStatus.IsFirstEnterIntoNotificationCenter = true;
        }

        private void OnHide()
        {
            if (view != null)
            {
                view.UnparentAndDispose();
                view = null;
            }

            if (centerRightLayout != null)
            {
                centerRightLayout?.UnparentAndDispose();
                centerRightLayout = null;
            }

            AppStatus.TryExitAfter(3);
        }

        protected override void OnUpdate()
        {
        }

        protected override void OnFocusGained()
        {
            NotiLogger.Info("OnFocusGained");
            AppStatus.CurrentStatus = NotificationCenterStatus.TypeNotificationCenterNormal;

            // Focus is restored only once the list is loaded.
            if (!IsListLoaded)
            {
                NotiLogger.Warn("Not in a proper state to perform this method");
                return;
            }

            // LastFocused is reused only while it can still take focus and is visible; otherwise
            // focus goes to the view itself.
            if (LastFocused != null && LastFocused.Focusable && LastFocused.Visibility)
            {
                FocusManager.Instance.SetCurrentFocusView(LastFocused);
            }
            else if (view != null)
            {
                NotiLogger.Info("SetFocus to the view");
                view.SetFocus();
            }
            else
            {
                NotiLogger.Error("nothing to be focused");
            }
        }

        private void OnSettingButtonClicked()
        {
            NotificationApp.Instance.ShowSettingPopup(null);

            KPILogger.SendKPILog(KPILogger.CategoryType.SETTING_SEL, new Dictionary<string, string>
            {
                { "du", KPILogger.Util.GetDurationSec(creationTime).ToString() },
                { "noti_cnt", KPILogger.Util.TryGetNotificationCount() },
                { "bg", KPILogger.Util.GetBackgroundSource() }
            });
        }

        private void OnDeleteAllButtonClicked()
        {
            PopupViewModel model = new PopupViewModel();
            model.Title = Resources.COM_SID_DELETE_ALL;

            // With zero items the popup only has OK; otherwise Delete is wired to DeleteAll and
            // Cancel does nothing.
            if (view.ItemCount == 0)
            {
                model.Message = Resources.TV_SID_THERE_NO_NOTIFICATIONS;
                model.AddButton(Resources.COM_SID_OK);
            }
            else
            {
                model.Message = Resources.TV_SID_NOTIFI_DO_U_WANT_DEL_ALL_NOTI;
                model.AddButton(Resources.COM_SID_DELETE, DeleteAll);
                model.AddButton(Resources.COM_SID_CANCEL);
            }
            ViewManager.Instance.Add(new InfomationPopup(model));

            KPILogger.SendKPILog(KPILogger.CategoryType.DELETE_SEL, new Dictionary<string, string>
            {
                { "du", KPILogger.Util.GetDurationSec(creationTime).ToString() },
                { "noti_cnt", KPILogger.Util.TryGetNotificationCount() },
                { "bg", KPILogger.Util.GetBackgroundSource() }
            });
        }

        public void DeleteAll()
        {
            // The list is read before view.DeleteAll empties it, so each item gets its
            // ClickOnThumbnail event first.
            var list = view.GetNotificationList();
            if (list != null)
            {
                foreach (var item in list)
                {
                    NotificationDataController.Instance.SendEvent(item,
                        Tizen.Applications.NotificationEventListener.UserEventType.ClickOnThumbnail);
                }
            }

            view.DeleteAll();
            NotificationDataController.Instance.DeleteAll();
        }

        public override void OnExitKeyReceived(string key)
        {
            KPILogger.CloseType closeType = KPILogger.CloseType.Etc;

            switch (key)
            {
                // Disposing the view here makes OnDestroy skip the hide animation; XF86Back keeps
                // the view so it animates out, and any other key is logged as Etc.
                case "XF86Exit":
                    closeType = KPILogger.CloseType.Exit;
                    if (view != null)
                    {
                        view.UnparentAndDispose();
                        view = null;
                    }

                    break;

                case "XF86Back":
                    closeType = KPILogger.CloseType.Return;
                    break;
            }

            // OnDestroy later sets the status to TypeNone.
            AppStatus.CurrentStatus = NotificationCenterStatus.TypeInvalid;

            Destroy(closeType);
        }

        private void OnReturnButtonClicked()
        {
            Destroy(KPILogger.CloseType.ClickButton);
        }

        /// <summary>
        /// 3.19.1.22 PG002_notification center
        /// </summary>
        private void SendKpiPG002(KPILogger.CloseType closeType)
        {
            // Any failure building or sending the record is logged and swallowed, so OnDestroy
            // still finishes the close.
            try
            {
                Dictionary<string, string> dict = new Dictionary<string, string>
                {
                    { "noti_cnt", KPILogger.Util.TryGetNotificationCount() },
                    { "du", KPILogger.Util.GetDurationSec(creationTime).ToString() },
                    { "ct", closeType.ToString() },
                    { "bg", KPILogger.Util.GetBackgroundSource() }
                };
                KPILogger.SendKPILog(KPILogger.CategoryType.NOTI_CENTER, dict);
            }
            catch (Exception e)
            {
                NotiLogger.Error("Failed to send data. Skipped");
                NotiLogger.Error(e.Message);
            }
        }

        protected override void OnDimmed()
        {
        }

        protected override void OnDimRemoved()
        {
        }

        public override void OnRotationChanged(RotateManager.RotationChangedEventArgs e)
        {
            // On this config, a hidden view is shown again once rotation stops in an orientation
            // other than Landscape or PortraitReveresed.
            if (SystemConfig.IsTheSero && view != null && !view.Visibility)
            {
                if (e.state == RotateManager.RotationState.Stop &&
                    e.orientation != RotateManager.Orientation.Landscape &&
                    e.orientation != RotateManager.Orientation.PortraitReveresed)
                {
                    NotiLogger.Info("Show NotificationCenter");
                    view.Show();
                    view.Appear();
                }
            }
        }
    }
}
