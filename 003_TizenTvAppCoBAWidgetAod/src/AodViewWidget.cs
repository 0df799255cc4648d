/*
 * Turns service commands about the loading screen, tile changes and notifications into calls on
 * LoadingView or into a posted system notification. Load registers three command names with
 * ServiceManager and passes this object as their handler, so the commands arrive at OnCommand. The
 * finalizer unregisters the same three handles. A "show" request records the sender's app name,
 * cancels any pending hide timer and shows the view. A "hide" request removes that name and, if
 * the view is showing, arms a 10-second timer that hides it. OnCommand and the timer callback
 * share the loadingViewShowing flag and the timer.
 */
using System;
using System.Collections.Generic;
using Tizen.TV.Service.CoBA.Common;
using Tizen.TV.Service.CoBA.Core;
using Tizen.TV.Service.CoBA.BPI;
using static Tizen.Tv.App.CoBA.Aodview.NUI.ResourceAod;
using Tizen.NUI;
using Tizen.Applications.Notifications;
using Tizen.Applications;

namespace Tizen.Tv.App.CoBA.Widget.Aod
{
    /// <summary>
    /// Implementing IHandleService lets ServiceManager deliver the commands registered in Load to
    /// OnCommand.
    /// </summary>
    public class AodViewWidget : Singleton<AodViewWidget>, IHandleService
    {
        /// <summary>
        /// These are the handles returned by RegisterCommand. They stay null until Load runs, and
        /// the finalizer hands them back to UnregisterCommand.
        /// </summary>
        private object commandUpdateAodLoading = null;
        private object commandUpdateTileVisibillity = null;
        private object commandShowNotificaion = null;

        /// <summary>
        /// Set by "show" and cleared by "cancle", by a tile change or by the timer. A "hide" arms
        /// the timer only when this is true.
        /// </summary>
        private bool loadingViewShowing = false;
        /// <summary>
        /// Null while no hide check is pending. StartloadingViewHideCheckTimer creates it lazily
        /// and FinishloadingViewHideCheckTimer disposes it and clears it back to null.
        /// </summary>
        private Timer loadingViewHideCheckTimer = null;

        /// <summary>
        /// Names of apps that sent "show" with a runApp value, with duplicates skipped. Its count
        /// appears only in the logs and does not decide hiding.
        /// </summary>
        private List<string> runApp = new List<string>();

        public AodViewWidget()
        {

        }
        /// <summary>
        /// Runs when the garbage collector finalizes the object, and passes the three handles from
        /// Load back to ServiceManager.
        /// </summary>
        ~AodViewWidget()
        {
            FSLogger.Debug("");
            ServiceManager.GetInstance().UnregisterCommand(commandUpdateAodLoading);
            ServiceManager.GetInstance().UnregisterCommand(commandUpdateTileVisibillity);
            ServiceManager.GetInstance().UnregisterCommand(commandShowNotificaion);
        }

        public void Load()
        {
            FSLogger.Debug("");
            // Each call passes a command name, a help string describing the expected keys, and
            // this object as the handler.
            commandShowNotificaion = ServiceManager.GetInstance().RegisterCommand(SHOW_NOTIFICATION, SHOW_NOTIFICATION_DOXYGEN, this);
            commandUpdateTileVisibillity = ServiceManager.GetInstance().RegisterCommand(UPDATE_TILE_CHANGED, UPDATE_TILE_CHANGED_DOXYGEN, this);
            commandUpdateAodLoading = ServiceManager.GetInstance().RegisterCommand(UPDATE_AOD_LOADING_CMD, UPDATE_AOD_LOADING_DOXYGEN, this);
        }

        /// <summary>
        /// Each branch matches the command when string.Compare returns 0. The loading command needs
        /// an "update" key and the notification command needs a "type" key, because both are read
        /// with the indexer.
        /// </summary>
        public void OnCommand(string command, Dictionary<string, string> values, ServiceManager.ReplyCallback callback)
        {
            FSLogger.Info("Command : " + command);
            // Update Aod Loading View
            if (string.Compare(command, UPDATE_AOD_LOADING_CMD) == 0)
            {
                FSLogger.Info(values["update"]);
                // Example: {update: "show", runApp: "A"} adds "A" if it is absent, drops any
                // pending hide timer, and fades the view in.
                if (values["update"] == "show")
                {
                    // Add runApp
                    if (values.ContainsKey("runApp"))
                    {
                        var newApp = values["runApp"].ToString();
                        if (!runApp.Contains(newApp))
                        {
                            FSLogger.Info("Show _runApp:" + newApp);
                            runApp.Add(newApp);
                            FSLogger.Info(string.Format("Added. runApp Count: {0}", runApp.Count));
                        }
                    }
                    // Dropping the timer first keeps a countdown started by an earlier "hide" from
                    // closing the view that is being shown now.
                    FinishloadingViewHideCheckTimer();
                    LoadingView.Show();
                    loadingViewShowing = true;
                }

                else if (values["update"] == "hide")
                {
                    // Remove runApp
                    if (values.ContainsKey("runApp"))
                    {
                        var completedApp = values["runApp"].ToString();
                        if (runApp.Contains(completedApp))
                        {
                            FSLogger.Info("Hide _runApp:" + completedApp);
                            runApp.Remove(completedApp);
                            FSLogger.Info(string.Format("Removed. runApp Count: {0}", runApp.Count));
                        }
                    }

                    FSLogger.Info(string.Format("loadingViewShowing:{0}", loadingViewShowing));
                    // If nothing is showing, a "hide" only updates runApp and arms no timer.
                    if (loadingViewShowing == true)
                    {
                        // Example: a "hide" at t=0 hides the view at t=10 s unless a "show"
                        // arrives first and cancels the timer.
                        StartloadingViewHideCheckTimer();//start timer
                    }
                }

                else if ((values["update"] == "cancle"))
                {
                    FSLogger.Info("LoadingView hide");
                    LoadingView.Hide();
                    loadingViewShowing = false;
                }
            }
            // Tile changed
            else if (string.Compare(command, UPDATE_TILE_CHANGED) == 0)
            {
                // A tile change hides the view immediately, and only when it is marked as showing.
                if (loadingViewShowing == true)
                {
                    FSLogger.Info("LoadingView hide");
                    LoadingView.Hide();
                    loadingViewShowing = false;
                }
            }

            // Show Notification
            else if (string.Compare(command, SHOW_NOTIFICATION) == 0)
            {
                FSLogger.Info(values["type"]);
                // Only type "ble" posts the popup. Any other type is logged and ignored.
                if (values["type"] == "ble")
                {
                    ShowNotification();
                }
            }

            // Unknown command
            else
            {
                FSLogger.Error("Unknown Command:" + command);
            }
        }

        private static readonly string UPDATE_AOD_LOADING_CMD = "update_aod_loading";
        private static readonly string UPDATE_AOD_LOADING_DOXYGEN = "key: update, value: show or hide";
        private static readonly string UPDATE_TILE_CHANGED = "update_tile_changed";
        private static readonly string UPDATE_TILE_CHANGED_DOXYGEN = "key: update, value: show or hide";
        private static readonly string SHOW_NOTIFICATION = "show_notification";
        private static readonly string SHOW_NOTIFICATION_DOXYGEN = "key: type, value: ble or etc";

        //Loading View Hide Check Timer. loading screen is disappearing when Exception occurs.
        private void StartloadingViewHideCheckTimer()
        {
            // The first start creates the timer. Removing the handler before adding it keeps
            // exactly one subscription.
            if (loadingViewHideCheckTimer == null)
            {
                loadingViewHideCheckTimer = new Timer(10000);
                loadingViewHideCheckTimer.Tick -= OnloadingViewHideCheckTimer;
                loadingViewHideCheckTimer.Tick += OnloadingViewHideCheckTimer;
            }
            else
            {
                // On a later start the timer is stopped and started again, which restarts the
                // 10-second countdown from zero.
                loadingViewHideCheckTimer.Stop();
            }
            loadingViewHideCheckTimer.Start();
        }

        /// <summary>
        /// The timer is disposed and cleared, so the next start builds a new one.
        /// </summary>
        private void FinishloadingViewHideCheckTimer()
        {
            if (loadingViewHideCheckTimer != null)
            {
                loadingViewHideCheckTimer.Stop();
                loadingViewHideCheckTimer.Tick -= OnloadingViewHideCheckTimer;
                loadingViewHideCheckTimer.Dispose();
                loadingViewHideCheckTimer = null;
            }
        }
        /// <summary>
        /// Returning false tells the NUI Timer not to repeat, so each arming hides the view at most
        /// once.
        /// </summary>
        private bool OnloadingViewHideCheckTimer(object source, Timer.TickEventArgs e)
        {
            FSLogger.Info("OnloadingViewHideCheckTimer");
            LoadingView.Hide();
            loadingViewShowing = false;

            return false;
        }

        private void ShowNotification()
        {
            Notification noti = null;
            // This value sets both the notification Count and the popup's first remove time.
            uint NOTI_POPUP_TIMEOUT_SEC = 60;

            FSLogger.Debug(string.Format("Create NotiPopup timeout: {0}", NOTI_POPUP_TIMEOUT_SEC));
            noti = new Notification
            {
                Title = Text(TextType.NotiTitle),
                Content = Text(TextType.NotiContent1Minute),
                Count = (int)NOTI_POPUP_TIMEOUT_SEC
            };

            Notification.ActiveStyle activeStyle = new Notification.ActiveStyle()
            {
                IsAutoRemove = true,
                DefaultButton = ButtonIndex.First
            };
            // Passes the 60-second timeout and 3600 seconds as the popup's hide and delete times.
            activeStyle.SetRemoveTime((int)NOTI_POPUP_TIMEOUT_SEC, 3600);

            // Both buttons launch this same application. Their extra data under
            // "ble_notipopup_operation" differs: "cancel" for the No button and "close" for the
            // Yes button, so the launch request carries which button was pressed.
            AppControl btn01AppCtrl = new AppControl();
            btn01AppCtrl.ApplicationId = Tizen.Applications.Application.Current.ApplicationInfo.ApplicationId;
            btn01AppCtrl.ExtraData?.Add("ble_notipopup_operation", "cancel");

            Notification.ButtonAction button01 = new Notification.ButtonAction
            {
                Index = ButtonIndex.First,
                Text = Text(TextType.NotiButtonNo),
                Action = btn01AppCtrl
            };

            AppControl btn02AppCtrl = new AppControl();
            btn02AppCtrl.ApplicationId = Tizen.Applications.Application.Current.ApplicationInfo.ApplicationId;
            btn02AppCtrl.ExtraData?.Add("ble_notipopup_operation", "close");

            Notification.ButtonAction button02 = new Notification.ButtonAction
            {
                Index = ButtonIndex.Second,
                Text = Text(TextType.NotiButtonYes),
                Action = btn02AppCtrl
            };


            List<Notification.ButtonAction> buttonActionList = new List<Notification.ButtonAction>() { button01, button02 };

            // Buttons are added in list order, first No and then Yes, matching their ButtonIndex
            // values.
            for (int idx = 0; idx < buttonActionList.Count; idx++)
            {
                activeStyle.AddButtonAction(buttonActionList[idx]);
            }
            noti.AddStyle(activeStyle);
            NotificationManager.Post(noti);

            FSLogger.Info("NotificationManager.Post done");
        }
    }

}
