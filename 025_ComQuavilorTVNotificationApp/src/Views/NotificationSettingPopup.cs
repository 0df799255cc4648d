/*
 * Shows the notification settings popup: an allow-sound tile, a select-all checkbox and one on/off
 * entry per service, with every change written straight to NotificationSetting and logged as a KPI
 * record. OnCreate puts a SettingPopup in a center-end layout and fills it later, through a 500 ms
 * one-shot timer on the first creation in the process or an idle callback after that. Add, update
 * and delete callbacks are ignored here. Timeout, exit keys, Return on Button1 and pause all close
 * through Destroy with a close type; OnDestroy logs the loaded services, detaches the key handler
 * and disposes the popup and layout.
 */
using System;
using System.Collections.Generic;
using Com.Quavilor.TV.NotificationApp.Common;
using Com.Quavilor.TV.NotificationApp.Controllers;
using Com.Quavilor.TV.NotificationApp.Models;
using Com.Quavilor.TV.NotificationApp.UI;
using NotificationAppTextResources;
using Tizen.Applications;
using Tizen.NUI;
using Tizen.NUI.BaseComponents;
using Tizen.TV.FLUX.Component;

namespace Com.Quavilor.TV.NotificationApp.Views
{
    internal class NotificationSettingPopup : NotificationView
    {
        SettingPopup popup;
        private Layout centerLayout;
        /// <summary>
        /// Shared by all instances and cleared only in OnLazyDrawTimerTick, so a popup destroyed
        /// before its timer fires leaves the next creation on the timer path too.
        /// </summary>
        static bool isFirstCreation = true;

        /// <summary>
        /// The setter stores the name and forwards it to the popup when one exists; before OnCreate
        /// only the stored value changes.
        /// </summary>
        public string ServiceNameToFocus
        {
            get => serviceNameToFocus;
            set
            {
                serviceNameToFocus = value;
                popup?.SetFocusTo(value);
            }
        }

        private string serviceNameToFocus = null;
        private Timer lazyLoadTimer;

        /// <summary>
        /// Signature handed to NUIApplication.AddIdle for the deferred draw.
        /// </summary>
        private delegate void LazyDrawEvent();

        /// <summary>
        /// Closes after a 60000 ms timeout.
        /// </summary>
        public NotificationSettingPopup() : base("NotiCenterSetting", 60000, false)
        {
        }

        public override View GetUIView()
        {
            return popup;
        }

        public override void OnNotificationAdded(NotificationInfo info)
        {
        }

        public override void OnNotificationUpdated(NotificationInfo info)
        {
        }

        public override void OnNotificationDeleted(int uniqueID)
        {
        }

        public override void OnTimeOut()
        {
            Destroy(KPILogger.CloseType.Timeout);
        }

        public override void OnExitKeyReceived(string key)
        {
            // The base handler runs first, then the key is mapped to a close type: XF86Exit to
            // Exit, XF86Back to Return, any other key to Etc.
            base.OnExitKeyReceived(key);
            KPILogger.CloseType closeType = KPILogger.CloseType.Etc;

            switch (key)
            {
                case "XF86Exit":
                    closeType = KPILogger.CloseType.Exit;
                    break;

                case "XF86Back":
                    closeType = KPILogger.CloseType.Return;
                    break;
            }

            Destroy(closeType);
        }

        protected override void OnCreate()
        {
            AppStatus.CurrentStatus = NotificationCenterStatus.TypeNotificationSettingPopup;

            centerLayout = new Layout(LayoutTypes.Horizontal)
            {
                Name = "centerLayout",
            };
            centerLayout.LayoutParam.Align = Aligns.CenterEnd;

            popup = new SettingPopup();

            popup.ServiceOptionChange += OnServiceCheckBoxClicked;
            popup.ConfigChange += OnPopupItemChanged;

            // This handler is removed in OnDestroy before the popup is disposed.
            popup.GetElement("Button1").KeyEvent += OnButtonKeyPressed;
            centerLayout.Add(popup);

            // Both paths clear focus; DrawPopupContent sets it again once the content exists.
            if (isFirstCreation)
            {
                FocusManager.Instance.ClearFocus();

                lazyLoadTimer = new Timer(500);
                lazyLoadTimer.Tick += OnLazyDrawTimerTick;
                lazyLoadTimer.Start();
            }
            else
            {
                FocusManager.Instance.ClearFocus();

                if (Tizen.Applications.Application.Current is NUIApplication nuiApp)
                {
                    var lazyLoad = new LazyDrawEvent(LazyDrawPopupContent);
                    nuiApp.AddIdle(lazyLoad);
                }
            }

            NotificationApp.Instance.RootView.Add(centerLayout);

            NotificationApp.Instance.RootView.UpdateLayout();
        }

        private void LazyDrawPopupContent()
        {
            DrawPopupContent();
        }

        protected override void OnDestroy(object hint)
        {
            KPILogger.CloseType closeType = KPILogger.CloseType.Etc;

            if (hint is KPILogger.CloseType)
            {
                closeType = (KPILogger.CloseType)hint;
            }
            else
            {
                NotiLogger.Error("unknown hint");
            }

            // Sent before the popup is disposed because it reads the popup's loaded services; if
            // the popup is null, the resulting exception is caught and logged.
            SendKpiPG003(closeType);

            // The status is reset only when no notification center is open behind this popup.
            if (ViewManager.Instance.NotiCenter == null)
            {
                AppStatus.CurrentStatus = NotificationCenterStatus.TypeNone;
            }

            // Stopping a pending timer keeps a tick from drawing into a disposed popup.
            if (lazyLoadTimer != null)
            {
                lazyLoadTimer.Stop();
                lazyLoadTimer.Dispose();
                lazyLoadTimer = null;
            }

            if (popup != null)
            {
                popup.GetElement("Button1").KeyEvent -= OnButtonKeyPressed;
                popup.UnparentAndDispose();
                popup = null;

                AppStatus.TryExitAfter(2);
            }
            else
            {
                AppStatus.TryExitAfter(2);
            }

            centerLayout?.UnparentAndDispose();
            centerLayout = null;
        }

        protected override void OnUpdate()
        {
        }

        protected override void OnPause()
        {
            Destroy(KPILogger.CloseType.Etc);
            base.OnPause();
        }

        /// <summary>
        /// Each regain of focus resets the popup focus and marks the setting popup as the current
        /// status.
        /// </summary>
        protected override void OnFocusGained()
        {
            popup.SetFocusTo(null);
            AppStatus.CurrentStatus = NotificationCenterStatus.TypeNotificationSettingPopup;
        }

        private bool OnLazyDrawTimerTick(object source, Timer.TickEventArgs e)
        {
            // The flag is cleared before drawing, so later popups use the idle path; returning
            // false stops the timer repeating.
            isFirstCreation = false;

            DrawPopupContent();

            lazyLoadTimer.Stop();
            lazyLoadTimer.Dispose();
            lazyLoadTimer = null;
            return false;
        }

        /// <summary>
        /// Builds the sound tile, applies the stored sound and select-all values, adds the
        /// services, finalizes the content, lays it out, then sets focus.
        /// </summary>
        private void DrawPopupContent()
        {
            popup.CreateAllowSoundTile();
            popup.AllowSound = NotificationSetting.AllowSound;
            popup.SelectAllNotifications = NotificationSetting.AllowAllNotifications;

            popup.AddServices(ServiceManager.GetServicesList());
            popup.AddToCustomAfterAddingContent();

            popup.UpdateLayout();

            SetFocus();
        }

        private bool OnButtonKeyPressed(object source, View.KeyEventArgs e)
        {
            // Only the key-down of Return closes the popup, and the event is then consumed.
            if (e.Key.State == Key.StateType.Down && e.Key.KeyPressedName == "Return")
            {
                Destroy(KPILogger.CloseType.ClickButton);
                return true;
            }

            return false;
        }

        private void OnServiceCheckBoxClicked(object sender, SettingPopup.ServiceOptionChangedEventArgs e)
        {
            // The stored option is written for every change, but the follow-up popup, select-all
            // check and KPI record happen only for user changes.
            NotificationSetting.UpdateServiceInfo(e.Service.service_id, e.Service.service_onoff_option);

            if (e.IsChangedByUser)
            {
                // Turning off a service flagged with service_show_popup shows an information popup
                // naming it.
                if (e.Service.service_show_popup && !e.Service.service_onoff_option)
                {
                    ShowAdditionalServicePopup(e.Service.service_popup_name);
                }

                // Example: with three services, two on and select-all off, turning on the third
                // finds all loaded services on and sets select-all in both NotificationSetting and
                // the popup.
                if (e.Service.service_onoff_option && !popup.SelectAllNotifications)
                {
                    bool is_all_on = true;
                    foreach (var service in popup.GetLoadedServiceList())
                    {
                        if (!service.service_onoff_option)
                        {
                            is_all_on = false;
                            break;
                        }
                    }

                    if (is_all_on)
                    {
                        NotificationSetting.AllowAllNotifications = popup.SelectAllNotifications = true;
                    }
                }

                KPILogger.SendKPILog(KPILogger.CategoryType.ON_OFF_SETTING, new Dictionary<string, string>
                {
                    { "svc_id", e.Service.service_id },
                    { "on_off", e.Service.service_onoff_option ? "On" : "Off" },
                    { "du", KPILogger.Util.GetDurationSec(creationTime).ToString() },
                    { "bg", KPILogger.Util.GetBackgroundSource() }
                });
            }
        }

        private void ShowAdditionalServicePopup(string popupName)
        {
            // Without a popup name nothing is shown and an error is logged.
            if (string.IsNullOrEmpty(popupName))
            {
                NotiLogger.Error("service_popup_name was not defined");
                return;
            }

            PopupViewModel model = new PopupViewModel();
            model.Title = Resources.COM_SID_INFORMATION_KR_AENNAE;
            model.Message = string.Format(Resources.COM_SID_MIX_WANT_TO_DELETE_APP_MOBILE, popupName);
            model.AddButton(Resources.COM_SID_OK);
            ViewManager.Instance.Add(new InfomationPopup(model));
        }

        private void OnPopupItemChanged(object sender, SettingPopup.PopupEventArgs e)
        {
            // Any item type other than these two is ignored.
            switch (e.Type)
            {
                case SettingPopup.PopupEventArgs.PopupItem.AllowSoundButton:
                    OnAllowSoundButtonClicked(e.Option);
                    break;

                case SettingPopup.PopupEventArgs.PopupItem.SelectAllCheckBox:
                    OnSelectAllButtonClicked(e.Option);
                    break;
            }
        }

        private void OnAllowSoundButtonClicked(bool isEnabled)
        {
            NotificationSetting.AllowSound = isEnabled;
            KPILogger.SendKPILog(KPILogger.CategoryType.ALLOW_SOUND, CreateOnOffKPIData(isEnabled));
        }

        private void OnSelectAllButtonClicked(bool isCheckBoxChecked)
        {
            NotificationSetting.AllowAllNotifications = isCheckBoxChecked;
            KPILogger.SendKPILog(KPILogger.CategoryType.SELECT_ALL, CreateOnOffKPIData(isCheckBoxChecked));
        }

        /// <summary>
        /// Builds the shared payload of on/off state, time since creation and background source for
        /// the sound and select-all records.
        /// </summary>
        private Dictionary<string, string> CreateOnOffKPIData(bool isOn)
        {
            Dictionary<string, string> dic = new Dictionary<string, string>
            {
                { "on_off", isOn ? "On" : "Off" },
                { "du", KPILogger.Util.GetDurationSec(creationTime).ToString() },
                { "bg", KPILogger.Util.GetBackgroundSource() }
            };

            return dic;
        }

        private void SendKpiPG003(KPILogger.CloseType closeType)
        {
            try
            {
                List<ServiceInfo> loadedList = popup.GetLoadedServiceList();
                Dictionary<string, string> dict = new Dictionary<string, string>
                {
                    { "svc_cnt", loadedList.Count.ToString() },
                    { "svc_list", KPILogger.Util.GetDelimitedStringFromList(loadedList) },
                    { "du", KPILogger.Util.GetDurationSec(creationTime).ToString() },
                    { "ct", closeType.ToString() },
                    { "bg", KPILogger.Util.GetBackgroundSource() }
                };
                KPILogger.SendKPILog(KPILogger.CategoryType.NOTI_SETTING, dict);
            }
            catch (Exception e)
            {
                NotiLogger.Error("Failed to send data. Skipped");
                NotiLogger.Error(e.Message);
            }
        }
    }
}
