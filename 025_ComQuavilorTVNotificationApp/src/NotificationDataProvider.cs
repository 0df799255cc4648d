/*
 * Keeps a cached list of platform notifications and mirrors its size into the NotificationCount
 * system setting. Init subscribes to the listener manager's Added, Updated and Deleted events. If
 * that throws, a 2-second UI timer retries until the subscription succeeds. The list loads lazily
 * on first use and is then kept up to date by SyncronizeNotificationList, which handles both
 * platform events and deletions made by the app. New and updated notifications first pass
 * NotificationVerifier. Denied ones are deleted from the platform and never reach the view.
 * Allowed ones go to ViewManager along with the VD details that were parsed from them.
 */
using System;
using System.Collections.Generic;
using Tizen.Applications;
using Tizen.Applications.NotificationEventListener;
using Tizen.TV.System.Information;
using Com.Quavilor.TV.NotificationApp.Common;
using Com.Quavilor.TV.NotificationApp.Models;

namespace Com.Quavilor.TV.NotificationApp
{
    public static class NotificationDataProvider
    {
        internal enum NotificationListLoadState
        {
            UnLoaded,
            Loaded,
            Failed
        }

        /// <summary>
        /// Loaded means the cache is in use. Failed means the last platform read threw, and the
        /// next LoadNotificationList call tries again.
        /// </summary>
        internal static NotificationListLoadState ListState { get; private set; } = NotificationListLoadState.UnLoaded;
        /// <summary>
        /// Set to true only after all three event handlers have been attached, and checked by Init
        /// and the retry timer so that the handlers are not added a second time.
        /// </summary>
        internal static bool IsInitialized { get; set; } = false;

        /// <summary>
        /// The shared cache that GetNotificationEventArgsList hands out directly, with no copy, so
        /// callers see every later change. It is replaced wholesale by a successful load.
        /// </summary>
        private static IList<NotificationEventArgs> notificationList;
        static NotificationDataProvider()
        {
            notificationList = new List<NotificationEventArgs>();
        }

        /// <summary>
        /// Holds the unique number of the first added notification that was seen; any later Added
        /// event carrying that same number is ignored.
        /// </summary>
        public static int initialUniqueNumber = ComDef.UNDEFINED;
        /// <summary>
        /// When this is false, loading only marks the list as Loaded and syncing does nothing, so
        /// the cache keeps whatever it held before, which starts out empty.
        /// </summary>
        public static bool ManageNotificationCount = true;

        public static void Init()
        {
            // Repeated calls do nothing once the subscription has succeeded.
            if (IsInitialized)
            {
                return;
            }

            NotiLogger.Info("register NotificationListenerManager events ...");
            try
            {
                NotificationListenerManager.Added += OnNotificationAdded;
                NotificationListenerManager.Updated += OnNotificationUpdated;
                NotificationListenerManager.Deleted += OnNotificationDeleted;
                IsInitialized = true;
            }
            catch (InvalidOperationException e)
            {
                NotiLogger.Error("DataProviderMaster is not ready " + e.Message);
                // Starts a timer only if none is running, so repeated failures never stack up
                // timers.
                CreateRetryTimer(TryRegisterNotificationEvents);
            }
        }

        public static IList<NotificationEventArgs> GetNotificationEventArgsList()
        {
            NotiLogger.Info("GetList");
            LoadNotificationList();
            return notificationList;
        }

        public static int GetNotificationCount()
        {
            LoadNotificationList();
            return notificationList.Count;
        }

        internal enum EventType
        {
            Added,
            Updated,
            Deleted,
            DeleteAll
        }

        internal static void SyncronizeNotificationList(int uniqueNumber, EventArgs e, EventType eventType)
        {
            if (!ManageNotificationCount)
            {
                return;
            }

            // Syncing can trigger the first load. If that load fails, the event is dropped, and
            // the next successful load reads the full list from the platform anyway.
            LoadNotificationList();
            if (ListState != NotificationListLoadState.Loaded)
            {
                return;
            }

            NotiLogger.Info("ProcessEvent");

            // Starts as true, so a DeleteAll or an unknown event type still rewrites the saved
            // count.
            var isChanged = true;
            var findIndex = 0;
            switch (eventType)
            {
                case EventType.Added:
                case EventType.Updated:
                    {
                        findIndex = FindIndex(uniqueNumber);
                        var eventArgs = e as NotificationEventArgs;
                        if (e == null)
                        {
                            return;
                        }

                        if (findIndex == -1)
                        {
                            if (eventType == EventType.Added)
                            {
                                // New notifications go to the front, and the limit check then
                                // trims entries from the end of the list.
                                notificationList.Insert(0, eventArgs);
                                CheckNotificationLimit(ref notificationList);
                            }
                            else
                            {
                                NotiLogger.Error($"notification not found. ({uniqueNumber})");
                                isChanged = false;
                            }
                        }
                        else
                        {
                            // Replaces the existing entry at the same position, so the order is
                            // kept. The count does not change, so the setting is not written.
                            notificationList.RemoveAt(findIndex);
                            notificationList.Insert(findIndex, eventArgs);
                            isChanged = false;
                        }
                    }
                    break;
                case EventType.Deleted:
                    findIndex = FindIndex(uniqueNumber);
                    // A delete for an entry that is not cached is only logged, so duplicate or
                    // unknown deletes are harmless.
                    if (findIndex == -1)
                    {
                        NotiLogger.Debug($"notification not found. ({uniqueNumber})");
                        isChanged = false;
                    }
                    else
                    {
                        notificationList.RemoveAt(findIndex);
                    }
                    break;
                case EventType.DeleteAll:
                    notificationList.Clear();
                    break;
                default:
                    break;
            }

            if (isChanged)
            {
                // Called only when the list size may have changed.
                SetNotificationCount(notificationList.Count);
            }
        }

        internal static void ProcessNotificationAddEvent(NotificationEventArgs e)
        {
            NotiLogger.Error("Added Noti Info : Caller : " + e.AppID + " Title : " + e.Title + " Message : " + e.Content + " / Tag : " + e.Tag + " / UniqueNumber :" + e.UniqueNumber);
            NotiLogger.Error("    Icon: " + e.Icon + " SubIcon: " + e.SubIcon);

            // A denied notification is removed from the platform and never reaches the cache or
            // the view. Its own Deleted event, if one is raised, then finds nothing to remove.
            NotificationVerifier.VerificationResult notificationVerifyResult = NotificationVerifier.VerifyNotification(e, out var details);
            if (notificationVerifyResult == NotificationVerifier.VerificationResult.Denied)
            {
                NotificationListenerManager.Delete(e.AppID, e.UniqueNumber);
                return;
            }

            // Details carries the VD bundle data parsed during verification, or null if the
            // notification had no bundle.
            var info = new NotificationInfo(e)
            {
                Details = details,
            };

            // Syncing only when the cache is already loaded keeps an add event from starting a
            // full platform read.
            if (ListState == NotificationListLoadState.Loaded)
            {
                // Update current Notification List
                SyncronizeNotificationList(e.UniqueNumber, e, EventType.Added);
            }

            ViewManager.Instance.OnNotificationAdded(info);
        }

        #region private

        internal static void LoadNotificationList()
        {
            if (ListState == NotificationListLoadState.Loaded)
            {
                return;
            }

            if (!ManageNotificationCount)
            {
                if (ListState != NotificationListLoadState.Loaded)
                {
                    ListState = NotificationListLoadState.Loaded;
                }
                NotiLogger.Warn("ManageNotificationCount Option is false");
                return;
            }

            try
            {
                // If the read fails, the state is set to Failed and the load is attempted again
                // on the next call. The old (initially empty) list is kept meanwhile.
                notificationList = NotificationListenerManager.GetList();
            }
            catch (Exception)
            {
                Tizen.InternalLog.Error("NOTIFICATION_UI_APP", "Failed to get notification list.");
                ListState = NotificationListLoadState.Failed;
                return;
            }

            // The limit is enforced on the freshly read list too, and any surplus is deleted from
            // the platform as well.
            CheckNotificationLimit(ref notificationList);
            // The count is saved before the state becomes Loaded.
            SetNotificationCount(notificationList.Count);

            ListState = NotificationListLoadState.Loaded;
            NotiLogger.Info("Done");
        }

        internal static void OnNotificationAdded(object sender, NotificationEventArgs e)
        {
            // With the first uid 5, the first Added event for 5 sets initialUniqueNumber and is
            // processed, while any later Added event for uid 5 returns here.
            if (initialUniqueNumber == e.UniqueNumber)
            {
                return;
            }
            if (initialUniqueNumber == ComDef.UNDEFINED)
            {
                initialUniqueNumber = e.UniqueNumber;
            }

            ProcessNotificationAddEvent(e);
        }

        private static void OnNotificationUpdated(object sender, NotificationEventArgs e)
        {
            NotificationVerifier.VerificationResult notificationVerifyResult = NotificationVerifier.VerifyNotification(e, out var details);
            if (notificationVerifyResult == NotificationVerifier.VerificationResult.Denied)
            {
                NotificationListenerManager.Delete(e.AppID, e.UniqueNumber);
                return;
            }

            var info = new NotificationInfo(e)
            {
                Details = details,
            };

            // For updates the view is notified before the cache; for deletes the cache is updated
            // first.
            ViewManager.Instance.OnNotificationUpdate(info);

            // Update current Notification List
            SyncronizeNotificationList(e.UniqueNumber, e, EventType.Updated);
        }

        private static void OnNotificationDeleted(object sender, NotificationDeleteEventArgs e)
        {
            // Update current Notification List
            SyncronizeNotificationList(e.UniqueNumber, e, EventType.Deleted);

            ViewManager.Instance.OnNotificationDeleted(e.UniqueNumber);
        }

        private static void SetNotificationCount(int count)
        {
            // The system setting is written only when the value differs from the one already
            // stored.
            SystemSettings.GetValueInt(SystemSettingsKey.NotificationCount, out int savedCount);
            if (count == savedCount)
            {
                return;
            }

            SystemSettings.SetValueInt(SystemSettingsKey.NotificationCount, count);
            NotiLogger.Info(count.ToString());
        }

        private static void CheckNotificationLimit(ref IList<NotificationEventArgs> notificationList)
        {
            if (notificationList == null)
            {
                return;
            }
            NotiLogger.Info("Check maximum number of notifications");
            // Always removes the first item past the limit. With a limit of N and N+2 entries,
            // index N is removed twice, leaving indexes 0 to N-1. Each removed entry is also
            // deleted on the platform.
            while (notificationList.Count > ComDef.MAX_NOTIFICAITON_COUNT)
            {
                var arg = notificationList[ComDef.MAX_NOTIFICAITON_COUNT];
                NotiLogger.Info($"maximum count of notifications has been reached. deletes oldest noti. UniqueNumber({arg.UniqueNumber}) AppID({arg.AppID}) Message({arg.Content})");
                NotificationListenerManager.Delete(arg.AppID, arg.UniqueNumber);
                notificationList.RemoveAt(ComDef.MAX_NOTIFICAITON_COUNT);
            }
        }

        private static int FindIndex(int uniqueNumber)
        {
            // A linear scan that returns the first entry with a matching unique number, or -1 when
            // there is none.
            for (int index = 0; index < notificationList.Count; index++)
            {
                if (notificationList[index].UniqueNumber == uniqueNumber)
                {
                    return index;
                }
            }
            return -1;
        }

        static Tizen.NUI.Timer uiThreadTimer;
        private static void CreateRetryTimer(Tizen.NUI.EventHandlerWithReturnType<object, Tizen.NUI.Timer.TickEventArgs, bool> callback)
        {
            if (uiThreadTimer == null)
            {
                // Ticks every 2000 ms on the NUI main loop. The callback's return value decides
                // whether the timer keeps running.
                uiThreadTimer = new Tizen.NUI.Timer(2000);
                uiThreadTimer.Tick += callback;
                uiThreadTimer.Start();
            }
        }

        internal static void RemoveRetryTimer()
        {
            if (uiThreadTimer != null)
            {
                uiThreadTimer.Stop();
                uiThreadTimer.Dispose();
                uiThreadTimer = null;
            }
        }

        private static bool TryRegisterNotificationEvents(object source, Tizen.NUI.Timer.TickEventArgs e)
        {
            // Returning true keeps the timer running. After Init succeeds, the next tick takes the
            // branch below, removes the timer and returns false.
            if (!IsInitialized)
            {
                Init();
                return true;
            }

            NotiLogger.Error("DataProviderMastere is now available");
            RemoveRetryTimer();
            return false;
        }

        private class NotificationVerifier
        {
            public enum VerificationResult
            {
                Allowed,
                Denied
            }

            public static VerificationResult VerifyNotification(NotificationEventArgs args, out NotificationInfo.VdDetails details)
            {
                // A notification without VD details or without a service_id counts as a system
                // notification and is always allowed; any bundle it has is still parsed into
                // details.
                if (!args.TryGetVDDetails(out var bundle) || !bundle.TryGetItem("service_id", out string serviceId))
                {
                    var hasBundle = bundle != null;
                    NotiLogger.Info("system notification hasBundle ? " + hasBundle);
                    if (hasBundle)
                    {
                        details = new NotificationInfo.VdDetails(bundle);
                    }
                    else
                    {
                        details = null;
                    }
                    return VerificationResult.Allowed;
                }

                NotiLogger.Info("service notification");
                details = new NotificationInfo.VdDetails(bundle);
                // A service notification whose icon path is rejected is denied before its service
                // settings are checked.
                if (!CheckSmackSecurity(args))
                {
                    return VerificationResult.Denied;
                }

                return IsAllowedNotification(details) ? VerificationResult.Allowed : VerificationResult.Denied;
            }

            public static bool IsAllowedNotification(NotificationInfo.VdDetails details)
            {
                if (details == null)
                {
                    return true;
                }

                NotiLogger.Info("ServiceId : " + details.serviceid);
                var service = NotificationSetting.GetService(details.serviceid);
                // A service is allowed only if it is registered in NotificationSetting and its
                // on/off option is enabled.
                if ((service == null) || (!service.service_onoff_option))
                {
                    NotiLogger.Error("this notification is not allowed.");
                    return false;
                }

                if (details.ssoId != null)
                {
                    var currentSsoId = GetCurrentSsoId();
                    NotiLogger.Info("data.ssoId : " + details.ssoId);
                    // When the login lookup fails it returns null, so a notification that names an
                    // ssoId is then denied.
                    if (details.ssoId != currentSsoId)
                    {
                        NotiLogger.Error("the accout(" + details.ssoId + ") doesn't match the current account(" + currentSsoId + ").");
                        return false;
                    }
                }
                return true;
            }

            private static string GetCurrentSsoId()
            {
                try
                {
                    Tizen.TV.Service.Sso.Sso.LoginInfo loginInfo;
                    // The login ID is used only when GetLoginInfo returns 0. Any other result, or
                    // either caught exception, falls through to null.
                    if (Tizen.TV.Service.Sso.Sso.GetLoginInfo(out loginInfo) == 0)
                    {
                        return loginInfo.LoginId;
                    }
                }
                catch (InvalidOperationException e)
                {
                    NotiLogger.Error("Failed to get sso id : InvaildOperationException - " + e.Message);
                }
                catch (PlatformNotSupportedException e)
                {
                    NotiLogger.Error("Failed to get sso id : PlatformNotSupportedException - " + e.Message);
                }

                return null;
            }

            private static bool CheckSmackSecurity(NotificationEventArgs args)
            {
                var path = "zone/template/securedata";
                // Checks the main icon and the sub icon for the path as a substring; a null icon
                // counts as not matching.
                if ((args.Icon?.Contains(path) ?? false) || (args.SubIcon?.Contains(path) ?? false))
                {
                    NotiLogger.Error(args.AppID + " request wrong icon path : " + args.Icon + " / " + args.SubIcon);
                    return false;
                }

                return true;
            }
        }
        #endregion private
    }
}
