/*
 * Keeps every displayed notification view in a dictionary keyed by view name, marks one as
 * Current, and drives one hide timer for it. Add first checks
 * SystemConfig.IsApplicationDisplayable. For banners and the notification center it clears all
 * existing views, then saves focus of the outgoing view, sets Current and creates the new view.
 * Setting Current restarts the hide timer for that view, removes its dim, focuses it and resizes
 * the window. Remove destroys a view, unsubscribes it from the notification events and promotes a
 * remaining entry to Current. Incoming notifications go to subscribed views, or spawn a new banner
 * when no view is subscribed. Key-up events for Exit and Back go to Current and reset the timer.
 */
using System;
using System.Collections.Generic;
using Com.Quavilor.TV.NotificationApp.Models;
using Com.Quavilor.TV.NotificationApp.Views;
using Tizen.NUI;

namespace Com.Quavilor.TV.NotificationApp {
    /// <summary>
    /// This class manages lifetime of all Views.
    /// </summary>
    internal class ViewManager {
        /// <summary>
        /// Wraps one NUI Timer for one target view. Start and ChangeTime destroy any existing timer
        /// and build a new one with the new interval. A tick stops the timer and hands control to
        /// the target's OnTimeOut.
        /// </summary>
        internal class ViewHideTimer
        {
            public enum TimerState
            {
                /// <summary>
                /// UnPrepared means no timer object exists. Stop and Run follow as 0 and 1.
                /// </summary>
                UnPrepared = -1,
                Stop,
                Run
            }

            public TimerState State { get; set; } = TimerState.UnPrepared;

            /// <summary>
            /// A null view throws before the existing timer is touched. HideTime is cast to uint,
            /// so a negative value becomes a very large interval; for example, -1 becomes
            /// 4294967295 ms.
            /// </summary>
            public void Start(NotificationView view)
            {
                target = view ?? throw new ArgumentNullException("hide target is null");
                // Stop, Destroy timer if already exists
                DestroyTimer();
                // Create and Start Timer again
                CreateTimer((uint)target.HideTime);
                StartTimer();
            }

            public void Stop()
            {
                timer?.Stop();
                State = TimerState.Stop;
            }

            /// <summary>
            /// Restarts the countdown from the full interval. Does nothing when no timer exists,
            /// and unlike StartTimer it does not check AppMain.isHidden.
            /// </summary>
            public void Reset()
            {
                if (timer != null)
                {
                    NotiLogger.Info("Reset timer");
                    timer.Stop();
                    timer.Start();
                    State = TimerState.Run;
                }
            }

            public void ChangeTime(uint ms)
            {
                NotiLogger.Info($"HideTimer Changed. HideTime : {ms}ms");
                DestroyTimer();
                CreateTimer(ms);
                StartTimer();
            }

            /// <summary>
            /// When the app is hidden, the timer object exists but is not started; a later Reset or
            /// StartTimer can start it.
            /// </summary>
            public void StartTimer()
            {
                if (AppMain.isHidden)
                {
                    NotiLogger.Info("Could not start the timer. App is in background");
                    return;
                }

                if (timer == null)
                {
                    NotiLogger.Info("Could not start the timer. Timer is null");
                    return;
                }

                NotiLogger.Info($"HideTimer Start. HideTime :  {target.HideTime}ms");
                timer.Start();
                State = TimerState.Run;
            }

            public void DestroyTimer()
            {
                if (timer != null)
                {
                    NotiLogger.Info("Disabled the previous timer");
                    timer.Stop();
                    timer.Dispose();
                    timer = null;
                }

                State = TimerState.UnPrepared;
            }

            /// <summary>
            /// Only builds a timer when none exists, which is why Start and ChangeTime call
            /// DestroyTimer first.
            /// </summary>
            private void CreateTimer(uint ms)
            {
                if (timer == null)
                {
                    timer = new Timer(ms);
                    timer.Tick += OnTimeOut;
                    State = TimerState.Run;
                }
            }

            /// <summary>
            /// State becomes Stop before the target reacts. Returning false ends NUI ticking, so
            /// each Start fires at most once.
            /// </summary>
            private bool OnTimeOut(object source, Timer.TickEventArgs e)
            {
                NotiLogger.Info("time's up. target : " + target.Name);
                Stop();
                target.OnTimeOut();
                return false;
            }

            private Timer timer = null;
            private NotificationView target = null;
        }

        private ViewHideTimer hideTimer = new ViewHideTimer();
        /// <summary>
        /// Private, so Instance is the only way to get an object. The window key handler is
        /// attached here for the singleton's lifetime.
        /// </summary>
        private ViewManager()
        {
            Window.Instance.KeyEvent += OnGlobalKeyEvent;
        }

        ~ViewManager()
        {
            Window.Instance.KeyEvent -= OnGlobalKeyEvent;
        }

        private static ViewManager instance = null;
        /// <summary>
        /// Created lazily on first access, which also attaches the key handler.
        /// </summary>
        public static ViewManager Instance
        {
            get
            {
                if (instance == null)
                {
                    instance = new ViewManager();
                }

                return instance;
            }
        }

        /// <summary>
        /// Add reads this field directly; the Current getter would log when it is null.
        /// </summary>
        private NotificationView current;  // only for BackKey
        public NotificationView Current
        {
            get
            {
                if (current == null)
                {
                    NotiLogger.Info("Current View is NULL !!!!!!!");
                }

                return current;
            }
            // Every assignment, including null, runs OnCurrentChanged, so the timer, dim, focus
            // and window size follow the new value.
            private set
            {
                current = value;
                OnCurrentChanged();
            }
        }

        /// <summary>
        /// These lookups use fixed view names and give null when no view is registered under the
        /// name or the view has another type.
        /// </summary>
        public NotificationBanner Banner => GetView("Banner") as NotificationBanner;

        public NotificationCenter NotiCenter => GetView("NotiCenterHome") as NotificationCenter;

        public NotificationSettingPopup SettingPopup => GetView("NotiCenterSetting") as NotificationSettingPopup;

        public InfomationPopup DialogPopup => GetView("Information") as InfomationPopup;

        public int ViewCount
        {
            get
            {
                return viewList.Count;
            }
        }

        internal ViewHideTimer HideTimer => hideTimer;

        public event Action<NotificationInfo> NotificationAdded;
        public event Action<NotificationInfo> NotificationUpdated;
        public event Action<int> NotificationDeleted;

        public void Add(NotificationView view)
        {
            NotiLogger.Info("add view. name : " + view.Name);
            bool isRemoveAllNotificationView = false;
            // When display is blocked nothing is shown, but a refused banner still triggers a
            // reload of the notification list.
            if (!SystemConfig.IsApplicationDisplayable())
            {
                NotiLogger.Warn("Failed to add a view. Undisplayble state");
                if (view is NotificationBanner)
                {
                    NotificationDataProvider.LoadNotificationList();
                }

                return;
            }
            switch (view)
            {
                case NotificationBanner banner:
                    if (banner.CanShow() == false)
                    {
                        NotiLogger.Error("Could not add NotificationBanner");
                        NotificationDataProvider.LoadNotificationList();
                        return;
                    }

                    isRemoveAllNotificationView = true;
                    break;
                case NotificationCenter center:
                    isRemoveAllNotificationView = true;

                    // Notification Setting Popup is not added to Notification Center
                    // Dialog popup(from quicknav) or Notification Center Popup(from setting)
                    break;
                default:
                    break;
            }

            // To show NotificationCenter isPopup,  NotificationBanner could be removed
            if (isRemoveAllNotificationView)
            {
                // After RemoveAll, current is null, so the focus save below applies only to views
                // stacked on an existing non-banner view.
                RemoveAll();
            }

            // Dictionary.Add throws ArgumentException when a view with the same name is still
            // registered, for example a second "Information" popup while the first is open.
            viewList.Add(view.Name, view);

            // To maintain the current focus
            if (current != null &&
                !(current is NotificationBanner))
            {
                // The outgoing view remembers its focused control so it can refocus when it
                // becomes Current again. Banners are excluded.
                var currentFocusedView = FocusManager.Instance.GetCurrentFocusView();
                if (currentFocusedView != null)
                {
                    Current.LastFocused = currentFocusedView;
                    NotiLogger.Info("########################### " + Current.Name + "'s lastFocused =  " + currentFocusedView.Name);
                }
            }

            // Current is set before Create, so the timer and focus are handled first. SetFocus
            // runs again once the view exists.
            Current = view;
            view.Create();
            view.SetFocus();
        }

        /// <summary>
        /// Destroys whichever of the two popups exists, going through the singleton's name lookups.
        /// </summary>
        internal void CloseAllPopup()
        {
            Instance.DialogPopup?.Destroy();
            Instance.SettingPopup?.Destroy();
        }

        /// <summary>
        /// An unknown name does nothing. Otherwise the view leaves the dictionary and is destroyed,
        /// the entry returned by GetLast becomes Current (or null when none remain), its three
        /// event handlers are detached, and an empty voice guide is played to stop speech.
        /// </summary>
        public void Remove(string name)
        {
            NotiLogger.Info("########## REMOVE VIEW " + name);
            NotificationView removed = GetView(name);
            if (removed == null)
            {
                return;
            }

            viewList.Remove(name);
            removed.Destroy();

            // Need new CurrentView ?
            if (viewList.Count != 0)
            {
                Current = viewList.GetLast().Value;
            }
            else
            {
                Current = null;
            }

            NotificationAdded -= removed.OnNotificationAdded;
            NotificationUpdated -= removed.OnNotificationUpdated;
            NotificationDeleted -= removed.OnNotificationDeleted;

            NotiLogger.Info("force stop tts");
            Voice.TtsHelper.Instance.PlayVoiceGuide("");
        }

        public void Remove(NotificationView view)
        {
            Remove(view.Name);
        }

        public void RemoveAll()
        {
            if (viewList.Count == 0)
            {
                return;
            }

            // The keys are copied first because Remove changes the dictionary, which would break a
            // foreach over it. Each Remove reassigns Current; the last one sets null and destroys
            // the timer.
            List<string> removeList = new List<string>();

            foreach (var item in viewList)
            {
                removeList.Add(item.Key);
            }

            foreach (var key in removeList)
            {
                Remove(key);
            }

            viewList.Clear();
        }

        public void UpdateAll()
        {
            foreach (KeyValuePair<string, NotificationView> item in viewList)
            {
                item.Value.Update();
            }
        }

        /// <summary>
        /// Returns the dictionary's live value collection, so later Add or Remove calls show up in
        /// it.
        /// </summary>
        internal Dictionary<string, NotificationView>.ValueCollection GetViews()
        {
            return viewList.Values;
        }

        private Dictionary<string, NotificationView> viewList = new Dictionary<string, NotificationView>();

        public void ResetHideTimer() => hideTimer?.Reset();

        public void OnNotificationAdded(NotificationInfo info)
        {
            NotiLogger.Info("OnNotificationAdded");
            RaiseCallbackIfDisplayble(info, NotificationAdded);
        }

        public void OnNotificationDeleted(int uniqueId)
        {
            NotiLogger.Info("OnNotificationDeleted " + uniqueId.ToString());
            // Deletions are dropped while no view is current, and they never create a banner.
            if (Current == null)
            {
                return;
            }

            NotificationDeleted?.Invoke(uniqueId);
        }

        public void OnNotificationUpdate(NotificationInfo info)
        {
            NotiLogger.Info("OnNotificationUpdate");
            RaiseCallbackIfDisplayble(info, NotificationUpdated);
        }

        /// <summary>
        /// A null delegate means no view is subscribed, so a new banner goes through Add with all
        /// its display checks. Otherwise every subscriber receives the info and no banner is made.
        /// </summary>
        private void RaiseCallbackIfDisplayble(NotificationInfo info, Action<NotificationInfo> callback)
        {
            if (callback == null)
            {
                // Add NotifcationBanner if NotificationCenter is not exist
                Instance.Add(new NotificationBanner(info));
            }
            else
            {
                callback(info);
            }
        }

        internal NotificationView GetView(string name)
        {
            viewList.TryGetValue(name, out NotificationView view);
            return view;
        }

        internal void ChangeHideTime(int ms)
        {
            hideTimer.ChangeTime((uint)ms);
        }

        /// <summary>
        /// Only key-up events count. Exit and Back are passed to Current, and every key-up resets
        /// the hide timer.
        /// </summary>
        private void OnGlobalKeyEvent(object sender, Window.KeyEventArgs e)
        {
            if (e.Key.State == Key.StateType.Up)
            {
                NotiLogger.Info(e.Key.KeyPressedName);
                if ((e.Key.KeyPressedName == "XF86Exit") ||
                    (e.Key.KeyPressedName == "XF86Back"))
                    {
                        Instance.Current?.OnExitKeyReceived(e.Key.KeyPressedName);
                    }

                // Always reset timer if any key pressed
                hideTimer?.Reset();
            }
        }

        /// <summary>
        /// For a non-null view, restarts the timer with that view's HideTime and sizes the window
        /// by its isPopup flag. For null, the timer is destroyed.
        /// </summary>
        private void OnCurrentChanged()
        {
            if (current != null)
            {
                NotiLogger.Info("CurrentView has been changed to " + current.Name);
                hideTimer.Start(current);

                current.RemoveDim();
                current.SetFocus();
                NotificationApp.Instance.SetWindowSize(current.isPopup);
            }
            else
            {
                NotiLogger.Info("CurrentView is null. DestroyTimer");
                hideTimer.DestroyTimer();
            }
        }

        private static void UpdateViewAllButtonOrTryEnterIntoWaitingState()
        {
            var bannerView = Instance.Banner?.GetUIView() as UI.NotificationBannerView;
            if (bannerView != null)
            {
                bannerView.CreateOrUpdateViewAllButton(NotificationDataProvider.GetNotificationCount());
            }
            else
            {
                AppStatus.TryExitAfter(3);
            }
        }
    }
}
