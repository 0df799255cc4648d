// Stand-in for Tizen.Applications.NotificationEventListener: what a notification viewer sees of the
// device's notification store (stubs/Tizen/Applications/Notifications.cs), every app's notifications.
using System;
using System.Collections.Generic;
using System.Linq;
using Tizen.Applications.Notifications;

namespace Tizen.Applications.NotificationEventListener
{
    public class NotificationEventArgs : EventArgs
    {
        private readonly Dictionary<string, Dictionary<string, string>> extraData;

        internal NotificationEventArgs(NotificationStore.Record record)
        {
            UniqueNumber = record.Id;
            AppID = record.AppId;
            Tag = record.Tag;
            extraData = record.ExtraData;
            Title = record.Title;
            Content = record.Content;
            Icon = record.Icon;
            SubIcon = record.SubIcon;
            TimeStamp = new DateTime(record.TimeStamp);
            IsVisible = record.IsVisible;
            if (record.HasProgress)
                Progress = new ProgressArgs { Category = (ProgressCategory)record.ProgressCategory, Current = record.ProgressCurrent, Max = record.ProgressMax };
            if (record.HasActiveStyle)
            {
                styles.Add(new ActiveStyleArgs
                {
                    IsAutoRemove = record.IsAutoRemove,
                    HideTimeout = record.HideTimeout,
                    DeleteTimeout = record.DeleteTimeout,
                    Button = record.Buttons.OrderBy(b => b.Index).Select(b => new ButtonActionArgs
                    {
                        Index = (ButtonIndex)b.Index, Text = b.Text, Action = NotificationStore.ToAppControl(b.Action),
                    }).ToList(),
                });
            }
        }

        private readonly List<StyleArgs> styles = new List<StyleArgs>();

        public string Title { get; }
        public string Content { get; }
        public string Icon { get; }
        public string SubIcon { get; }
        public DateTime TimeStamp { get; }
        public bool IsVisible { get; }

        /// <summary>Whether the posting app asked for the user's events; no app of this device does.</summary>
        public bool HasEventFlag => false;

        public ProgressArgs Progress { get; }

        /// <summary>The style of the type that the notification carries, or null.</summary>
        public T GetStyle<T>() where T : StyleArgs => styles.OfType<T>().FirstOrDefault();

        public abstract class StyleArgs
        {
        }

        public sealed class ActiveStyleArgs : StyleArgs
        {
            public bool IsAutoRemove { get; internal set; }
            public int HideTimeout { get; internal set; }
            public int DeleteTimeout { get; internal set; }
            public IList<ButtonActionArgs> Button { get; internal set; } = new List<ButtonActionArgs>();
            public AppControl HiddenByUserAction { get; internal set; }
            public AppControl HiddenByExternalAction { get; internal set; }
            public AppControl HiddenByTimeoutAction { get; internal set; }
        }

        /// <summary>
        /// This stub never produces an indicator style, and the active style's HiddenBy actions
        /// stay null, as the store keeps neither.
        /// </summary>
        public sealed class IndicatorStyleArgs : StyleArgs
        {
            public string SubText { get; internal set; }
        }

        public sealed class ButtonActionArgs
        {
            public ButtonIndex Index { get; internal set; }
            public string Text { get; internal set; }
            public AppControl Action { get; internal set; }
        }

        public sealed class ProgressArgs
        {
            public ProgressCategory Category { get; internal set; }
            public double Current { get; internal set; }
            public double Max { get; internal set; }
        }

        public int UniqueNumber { get; }
        public string AppID { get; }
        public string Tag { get; }

        /// <summary>The bundle under the key; a key that the notification does not carry is an invalid parameter.</summary>
        public Bundle GetExtraData(string key)
        {
            if (key == null || !extraData.TryGetValue(key, out var items))
                throw new ArgumentException("Invalid parameter: no extra data " + key);
            return NotificationStore.ToBundle(items);
        }
    }

    /// <summary>What the user did with a notification, sent back to the app that posted it.</summary>
    public enum UserEventType
    {
        Button1 = 0,
        Button2,
        Button3,
        Button4,
        Button5,
        Button6,
        Button7,
        Button8,
        Button9,
        Button10,
        ClickOnIcon,
        ClickOnThumbnail,
        ClickOnTextInputButton,
        ClickOnNotification,
        HiddenByUser,
        HiddenByTimeout,
        HiddenByExternal,
        DeleteNotification,
    }

    public class NotificationDeleteEventArgs : EventArgs
    {
        internal NotificationDeleteEventArgs(NotificationStore.Record record)
        {
            UniqueNumber = record.Id;
            AppID = record.AppId;
        }

        public int UniqueNumber { get; }
        public string AppID { get; }
    }

    public static class NotificationListenerManager
    {
        private static EventHandler<NotificationEventArgs> added;
        private static EventHandler<NotificationEventArgs> updated;
        private static EventHandler<NotificationDeleteEventArgs> deleted;
        private static global::System.Threading.Timer watcher;
        private static Dictionary<int, string> seen;

        /// <summary>A notification was posted to the store (seen by watching the device's store).</summary>
        public static event EventHandler<NotificationEventArgs> Added { add { added += value; Watch(); } remove { added -= value; } }
        public static event EventHandler<NotificationEventArgs> Updated { add { updated += value; Watch(); } remove { updated -= value; } }
        public static event EventHandler<NotificationDeleteEventArgs> Deleted { add { deleted += value; Watch(); } remove { deleted -= value; } }

        /// <summary>Starts watching the store: its changes since now are raised on the main loop.</summary>
        private static void Watch()
        {
            if (watcher != null)
                return;
            seen = Snapshot(NotificationStore.Read());
            // Unlike the platform's pushed events, the store is polled every 200 ms and a record
            // counts as updated when its JSON text differs, so a change undone between two polls
            // raises nothing; removing the last handler does not stop the timer.
            watcher = new global::System.Threading.Timer(_ => AppHost.Post(RaiseChanges), null, 200, 200);
        }

        private static Dictionary<int, string> Snapshot(List<NotificationStore.Record> list) =>
            list.ToDictionary(r => r.Id, r => global::System.Text.Json.JsonSerializer.Serialize(r, new global::System.Text.Json.JsonSerializerOptions { IncludeFields = true }));

        private static void RaiseChanges()
        {
            var list = NotificationStore.Read();
            var now = Snapshot(list);
            var before = seen;
            seen = now;
            foreach (var id in before.Keys.Where(id => !now.ContainsKey(id)).ToList())
                deleted?.Invoke(null, new NotificationDeleteEventArgs(new NotificationStore.Record { Id = id }));
            foreach (var r in list)
            {
                if (!before.TryGetValue(r.Id, out var old))
                    added?.Invoke(null, new NotificationEventArgs(r));
                else if (old != now[r.Id])
                    updated?.Invoke(null, new NotificationEventArgs(r));
            }
        }

        /// <summary>The notification with the number; an unknown number is an invalid parameter.</summary>
        public static NotificationEventArgs GetNotificationEventArgs(int uniqueNumber)
        {
            var record = NotificationStore.Read().FirstOrDefault(r => r.Id == uniqueNumber);
            if (record == null)
                throw new ArgumentException("Invalid parameter: no notification " + uniqueNumber);
            return new NotificationEventArgs(record);
        }

        /// <summary>Sends the user's event to the app that posted the notification.</summary>
        public static void SendEvent(int uniqueNumber, UserEventType type)
        {
            var record = NotificationStore.Read().FirstOrDefault(r => r.Id == uniqueNumber);
            if (record == null)
                throw new ArgumentException("Invalid parameter: no notification " + uniqueNumber);
            // The event is only printed; the posting app receives nothing in this stub.
            Console.WriteLine("notification event: id=" + uniqueNumber + " app=" + record.AppId + " event=" + type);
        }

        public static IList<NotificationEventArgs> GetList() =>
            NotificationStore.Read().Select(r => new NotificationEventArgs(r)).ToList();

        public static void Delete(string appId, int uniqueNumber)
        {
            NotificationStore.Change(list =>
            {
                int i = list.FindIndex(r => r.AppId == appId && r.Id == uniqueNumber);
                if (i < 0)
                    throw new ArgumentException("Invalid parameter: no notification " + uniqueNumber + " of " + appId);
                NotificationStore.Print("deleted", list[i]);
                list.RemoveAt(i);
            });
        }

        /// <summary>Deletes every notification of the device.</summary>
        public static void DeleteAll()
        {
            NotificationStore.Change(list =>
            {
                Console.WriteLine("notifications deleted: all count=" + list.Count);
                list.Clear();
            });
        }
    }
}
