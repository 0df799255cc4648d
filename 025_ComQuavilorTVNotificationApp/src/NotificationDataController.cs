/*
 * Manages notifications for the UI as a lazily created singleton that sits on top of
 * NotificationDataProvider's cached list and the platform NotificationListenerManager. Reads go
 * through the provider's cache, which loads itself from the platform on first use. Deletions
 * usually go to the platform first and then to the cache, so the cache and the saved notification
 * count follow the platform. DeleteExpiredNotifications sweeps auto-remove entries by age.
 * SendEvent launches the AppControl tied to a user action and, when the notification asks for it,
 * passes the event back through the listener manager.
 */
using System;
using System.Collections.Generic;
using System.Text;
using Com.Quavilor.TV.NotificationApp.Common;
using Com.Quavilor.TV.NotificationApp.Models;
using Tizen.Applications;
using Tizen.Applications.NotificationEventListener;

namespace Com.Quavilor.TV.NotificationApp
{
    internal class NotificationDataController
    {
        /// <summary>
        /// The one shared instance, created by the Instance getter on its first read; the private
        /// constructor stops other code from creating a second one.
        /// </summary>
        private static NotificationDataController instance = null;
        private NotificationDataController()
        {
        }

        public static NotificationDataController Instance
        {
            get
            {
                if (instance == null)
                {
                    instance = new NotificationDataController();
                }

                return instance;
            }
        }

        public List<NotificationInfo> GetNotificationList()
        {
            // The provider returns its own cached list object, loading it from the platform if it
            // is not loaded yet; each entry is wrapped in a NotificationInfo and kept in the same
            // order.
            var eventArgs = NotificationDataProvider.GetNotificationEventArgsList();
            var result = new List<NotificationInfo>();

            foreach (var arg in eventArgs)
            {
                result.Add(new NotificationInfo(arg));
            }

            NotiLogger.Debug("done");
            return result;
        }

        public void Delete(string appID, int uniqueId)
        {
            try
            {
                // The platform delete runs first, so if it throws InvalidOperationException the
                // cached list and the saved count stay unchanged and the failure is only logged.
                NotificationListenerManager.Delete(appID, uniqueId);
                NotificationDataProvider.SyncronizeNotificationList(uniqueId, null, NotificationDataProvider.EventType.Deleted);
            }
            catch (System.InvalidOperationException)
            {
                NotiLogger.Error($"Failed to Delete a notification ({uniqueId} {appID})");
            }
        }

        public void DeleteAll()
        {
            // Here the cache is cleared first, which also resets the saved count when the cache is
            // managed and loaded, and only then does the platform remove everything.
            NotificationDataProvider.SyncronizeNotificationList(-1, null, NotificationDataProvider.EventType.DeleteAll);
            NotificationListenerManager.DeleteAll();
        }

        public void DeleteExpiredNotifications()
        {
            System.Collections.Generic.IList<NotificationEventArgs> eventArgsList = null;
            try
            {
                // If loading fails in any way, the sweep stops quietly and nothing is deleted.
                eventArgsList = NotificationDataProvider.GetNotificationEventArgsList();
            }
            catch (Exception)
            {
                NotiLogger.Debug("canceled");
                return;
            }

            if (eventArgsList.Count == 0)
            {
                return;
            }

            var sb = new StringBuilder();
            List<NotificationInfo> deleteTargets = null;

            // Runs from the last index to the first. Entries are only collected here, because the
            // list is the provider's live cache, and SyncronizeNotificationList removes items from
            // that same object.
            for (var i = eventArgsList.Count - 1; i >= 0; i--)
            {
                var info = new NotificationInfo(eventArgsList[i]);
                // Only notifications marked auto-remove can expire; all others are skipped.
                if (!info.IsAutoRemove)
                {
                    continue;
                }

                // CreateTime is treated as DateTime ticks, and 10,000,000 ticks make one second,
                // so the result is whole seconds. For example, a gap of 305,000,000 ticks gives
                // 30, which counts as expired when DataRemoveTimeOut is 30 or less.
                var elapseTime = (DateTime.Now.Ticks - info.CreateTime) / 10000000;
                var isExpired = elapseTime >= info.DataRemoveTimeOut;

                sb.Append("uid : ").Append(info.UniqueId)
                  .Append(" elapseTime : ").Append(elapseTime)
                  .Append(" DeleteTimeout : ").Append(info.DataRemoveTimeOut)
                  .Append(" IsExpired : ").Append(isExpired);

                NotiLogger.Info(sb.ToString());
                sb.Clear();
                if (isExpired)
                {
                    // The list is created only when the first expired entry shows up, so when
                    // nothing is expired no list is allocated and the delete step is skipped.
                    if (deleteTargets == null)
                    {
                        deleteTargets = new List<NotificationInfo>();
                    }
                    deleteTargets.Add(info);
                }
            }
            sb = null;

            if (deleteTargets != null)
            {
                // Each expired entry is removed from the platform and then from the cache.
                // Exceptions are not caught here, so one failing delete stops the rest.
                foreach (var info in deleteTargets)
                {
                    NotificationListenerManager.Delete(info.AppID, info.UniqueId);
                    NotificationDataProvider.SyncronizeNotificationList(info.UniqueId, null, NotificationDataProvider.EventType.Deleted);
                }
            }
        }

        public void SendEvent(NotificationInfo info, UserEventType eventType)
        {
            if (info == null)
            {
                NotiLogger.Info("info is null !!");
            }
            else
            {
                // The AppControl is launched whether or not the notification registered for event
                // callbacks.
                SendAppControlByEventType(info, eventType);

                // check if the notification has a callback
                if (info.HasEventFlag)
                {
                    SendEventInternal(info.UniqueId, eventType);
                }
                else
                {
                    NotiLogger.Info("HasEventFlag false");
                }
            }
        }

        private void SendEventInternal(int uniqueNumber, UserEventType eventType)
        {
            try
            {
                NotiLogger.Info($"uid : {uniqueNumber} eventType : {eventType}");
                // Any exception is logged as a warning and swallowed, so a failed callback
                // delivery does not reach the UI caller.
                NotificationListenerManager.SendEvent(uniqueNumber, eventType);
            }
            catch (Exception e)
            {
                NotiLogger.Warn("SendEvent Failed " + e.Message);
            }
        }

        public void SendAppControlByEventType(NotificationInfo info, UserEventType eventType)
        {
            if (info == null || info.ActiveStyleArgs == null)
            {
                return;
            }

            AppControl appControl;
            // All three buttons, a click on the notification and a user hide share
            // HiddenByUserAction. An external hide and a timeout each have their own action. Any
            // other event type launches nothing.
            switch (eventType)
            {
                case UserEventType.Button1:
                case UserEventType.Button2:
                case UserEventType.Button3:
                case UserEventType.HiddenByUser:
                case UserEventType.ClickOnNotification:
                    appControl = info.ActiveStyleArgs.HiddenByUserAction;
                    break;
                case UserEventType.HiddenByExternal:
                    appControl = info.ActiveStyleArgs.HiddenByExternalAction;
                    break;
                case UserEventType.HiddenByTimeout:
                    appControl = info.ActiveStyleArgs.HiddenByTimeoutAction;
                    break;
                default:
                    appControl = null;
                    break;
            }

            if (appControl == null)
            {
                return;
            }

            try
            {
                // Launch failures are logged and swallowed.
                AppControl.SendLaunchRequest(appControl);
            }
            catch (Exception e)
            {
                NotiLogger.Error(e.ToString());
            }
        }
    }
}
