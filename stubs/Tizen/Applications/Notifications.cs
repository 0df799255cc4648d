// Stand-in for Tizen.Applications.Notifications (the notification system): a notification that an app
// posts is kept in the device's notification store, <TvRoot>/device/notification/notifications.json, as
// the TV's notification daemon keeps them across the apps' runs, each with a number the store never gave
// before (the last one given is kept in last-id beside it); Load, Update and Delete act on the
// calling app's own notifications by tag. Each change is printed as one line ("notification posted:
// tag=... title=... content=... icon=... buttons=[...]"), so a run can see it.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.Json;

namespace Tizen.Applications.Notifications
{
    public enum ButtonIndex
    {
        None = -1,
        First = 0,
        Second = 1,
        Third = 2,
    }

    public enum ProgressCategory
    {
        Percent,
        Time,
        PendingBar,
    }

    public class Notification : IDisposable
    {
        private readonly Dictionary<string, Bundle> extraData = new Dictionary<string, Bundle>();
        private readonly Dictionary<Type, StyleBase> styles = new Dictionary<Type, StyleBase>();

        /// <summary>The notification's number in the store (0 until it is posted).</summary>
        internal int PrivateId { get; set; }

        public string Title { get; set; }
        public string Content { get; set; }
        public string Icon { get; set; }
        public string SubIcon { get; set; }
        public string Tag { get; set; }
        public bool IsOngoing { get; set; }
        public DateTime TimeStamp { get; set; }
        public bool IsVisible { get; set; } = true;
        /// <summary>The number the notification shows.</summary>
        public int Count { get; set; }
        public ProgressType Progress { get; set; }

        public sealed class ProgressType
        {
            public ProgressType(ProgressCategory category, double current, double max)
            {
                Category = category;
                ProgressCurrent = current;
                ProgressMax = max;
            }

            public ProgressCategory Category { get; set; }
            public double ProgressCurrent { get; set; }
            public double ProgressMax { get; set; }
        }

        public void AddStyle(StyleBase style)
        {
            if (style == null)
                throw new ArgumentException("Invalid parameter: style is null");
            styles[style.GetType()] = style;
        }

        internal IEnumerable<StyleBase> Styles => styles.Values;

        public void SetExtraData(string key, Bundle value)
        {
            if (string.IsNullOrEmpty(key) || value == null)
                throw new ArgumentException("Invalid parameter: key or value is null");
            extraData[key] = value;
        }

        /// <summary>The bundle under the key; a key that the notification does not carry is an invalid parameter.</summary>
        public Bundle GetExtraData(string key)
        {
            if (key == null || !extraData.TryGetValue(key, out var value))
                throw new ArgumentException("Invalid parameter: no extra data " + key);
            return value;
        }

        internal IEnumerable<string> ExtraDataKeys => extraData.Keys;

        /// <summary>
        /// Dispose does nothing here, as a notification holds no native handle in this stub.
        /// </summary>
        public void Dispose()
        {
        }

        public abstract class StyleBase
        {
        }

        public sealed class ActiveStyle : StyleBase
        {
            private readonly List<ButtonAction> buttons = new List<ButtonAction>();

            public bool IsAutoRemove { get; set; } = true;
            public ButtonIndex DefaultButton { get; set; } = ButtonIndex.None;
            internal int HideTimeout { get; private set; }
            internal int DeleteTimeout { get; private set; }
            internal IList<ButtonAction> Buttons => buttons;

            public void SetRemoveTime(int hideTime, int deleteTime)
            {
                if (hideTime < 0 || deleteTime < 0)
                    throw new ArgumentException("Invalid parameter: negative time");
                HideTimeout = hideTime;
                DeleteTimeout = deleteTime;
            }

            public void AddButtonAction(ButtonAction action)
            {
                if (action == null)
                    throw new ArgumentException("Invalid parameter: action is null");
                buttons.RemoveAll(b => b.Index == action.Index);
                buttons.Add(action);
            }
        }

        public sealed class ButtonAction
        {
            public ButtonIndex Index { get; set; } = ButtonIndex.None;
            public string Text { get; set; }
            public AppControl Action { get; set; }
        }
    }

    public static class NotificationManager
    {
        public static void Post(Notification notification)
        {
            if (notification == null)
                throw new ArgumentException("Invalid parameter: notification is null");
            NotificationStore.Change(list =>
            {
                // Post always appends a new record, so posting twice gives two records even with
                // the same tag; Load then reaches the first of them by tag, while Update and
                // Delete use the number the last Post set.
                var record = NotificationStore.ToRecord(notification, Caller.ApplicationId, NotificationStore.NextId(list));
                list.Add(record);
                notification.PrivateId = record.Id;
                NotificationStore.Print("posted", record);
            });
        }

        public static void Update(Notification notification)
        {
            if (notification == null)
                throw new ArgumentException("Invalid parameter: notification is null");
            NotificationStore.Change(list =>
            {
                // A notification that was never posted here (PrivateId 0) is found by its tag
                // instead; the record keeps its old number while every other field is replaced.
                int i = NotificationStore.IndexOf(list, Caller.ApplicationId, notification.PrivateId, notification.Tag);
                list[i] = NotificationStore.ToRecord(notification, Caller.ApplicationId, list[i].Id);
                NotificationStore.Print("updated", list[i]);
            });
        }

        public static void Delete(Notification notification)
        {
            if (notification == null)
                throw new ArgumentException("Invalid parameter: notification is null");
            NotificationStore.Change(list =>
            {
                int i = NotificationStore.IndexOf(list, Caller.ApplicationId, notification.PrivateId, notification.Tag);
                NotificationStore.Print("deleted", list[i]);
                list.RemoveAt(i);
            });
        }

        /// <summary>Deletes every notification of the calling app.</summary>
        public static void DeleteAll()
        {
            string appId = Caller.ApplicationId;
            NotificationStore.Change(list =>
            {
                int n = list.RemoveAll(r => r.AppId == appId);
                Console.WriteLine("notifications deleted: app=" + appId + " count=" + n);
            });
        }

        /// <summary>The calling app's notification with the tag; an unknown tag is an invalid parameter.</summary>
        public static Notification Load(string tag)
        {
            if (string.IsNullOrEmpty(tag))
                throw new ArgumentException("Invalid parameter: tag is empty");
            var list = NotificationStore.Read();
            return NotificationStore.FromRecord(list[NotificationStore.IndexOf(list, Caller.ApplicationId, 0, tag)]);
        }
    }

    /// <summary>The device's notification store: one JSON file of records, shared by the apps of the device.</summary>
    internal static class NotificationStore
    {
        internal class AppControlRecord
        {
            public string Operation;
            public string ApplicationId;
            public string Uri;
            public Dictionary<string, string> Extra = new Dictionary<string, string>();
        }

        internal class ButtonRecord
        {
            public int Index;
            public string Text;
            public AppControlRecord Action;
        }

        internal class Record
        {
            public int Id;
            public string AppId;
            public string Tag;
            public string Title;
            public string Content;
            public string Icon;
            public string SubIcon;
            public bool IsOngoing;
            public long TimeStamp;
            public Dictionary<string, Dictionary<string, string>> ExtraData = new Dictionary<string, Dictionary<string, string>>();
            public bool HasActiveStyle;
            public bool IsAutoRemove;
            public int DefaultButton;
            public int HideTimeout;
            public int DeleteTimeout;
            public List<ButtonRecord> Buttons = new List<ButtonRecord>();
            public bool IsVisible = true;
            public bool HasProgress;
            public int ProgressCategory;
            public double ProgressCurrent;
            public double ProgressMax;
        }

        private static readonly JsonSerializerOptions Options = new JsonSerializerOptions { IncludeFields = true, WriteIndented = true };
        private static readonly object Lock = new object();

        private static string FilePath => Path.Combine(AppHost.DeviceRoot, "notification", "notifications.json");

        internal static List<Record> Read()
        {
            lock (Lock)
            {
                if (!File.Exists(FilePath))
                    return new List<Record>();
                return JsonSerializer.Deserialize<List<Record>>(File.ReadAllText(FilePath), Options) ?? new List<Record>();
            }
        }

        /// <summary>Reads the store, lets the change act on it and writes it back, as one step of all the device's apps.</summary>
        internal static void Change(Action<List<Record>> change)
        {
            lock (Lock)
            {
                // The in-process lock serializes this process's threads and the lock file
                // serializes the device's processes, and the store is read inside both, so a
                // change another app made since an earlier read is kept rather than overwritten.
                using (DeviceFile.Lock(FilePath))
                {
                    var list = Read();
                    change(list);
                    DeviceFile.Write(FilePath, JsonSerializer.Serialize(list, Options));
                }
            }
        }

        /// <summary>A new number, as the platform's store gives them: one past the last it gave (kept beside the store), never one used before.</summary>
        internal static int NextId(List<Record> list)
        {
            string last = Path.Combine(Path.GetDirectoryName(FilePath), "last-id");
            // For example, with last-id holding 7 and the highest stored number 5, the new number
            // is 8 and 8 is written back; with neither a last-id file nor any record it is 1, so
            // deleting records never lets a number come back.
            int id = Math.Max(File.Exists(last) ? int.Parse(File.ReadAllText(last)) : 0, list.Count == 0 ? 0 : list.Max(r => r.Id)) + 1;
            File.WriteAllText(last, id.ToString());
            return id;
        }

        /// <summary>The app's record with the number, or else with the tag; none is an invalid parameter.</summary>
        internal static int IndexOf(List<Record> list, string appId, int id, string tag)
        {
            // The number is tried first and only among the app's own records; the tag is the
            // fallback, and the first record of the app with that tag wins.
            int i = id > 0 ? list.FindIndex(r => r.AppId == appId && r.Id == id) : -1;
            if (i < 0 && !string.IsNullOrEmpty(tag))
                i = list.FindIndex(r => r.AppId == appId && r.Tag == tag);
            if (i < 0)
                throw new ArgumentException("Invalid parameter: no notification " + (tag ?? id.ToString()) + " of " + appId);
            return i;
        }

        internal static Record ToRecord(Notification n, string appId, int id)
        {
            var r = new Record
            {
                Id = id, AppId = appId, Tag = n.Tag, Title = n.Title, Content = n.Content, Icon = n.Icon, SubIcon = n.SubIcon,
                IsOngoing = n.IsOngoing, TimeStamp = n.TimeStamp.Ticks, IsVisible = n.IsVisible,
            };
            if (n.Progress != null)
            {
                r.HasProgress = true;
                r.ProgressCategory = (int)n.Progress.Category;
                r.ProgressCurrent = n.Progress.ProgressCurrent;
                r.ProgressMax = n.Progress.ProgressMax;
            }
            foreach (var key in n.ExtraDataKeys)
            {
                var bundle = n.GetExtraData(key);
                // Only the string items of each extra-data bundle are kept; items of any other
                // type are lost when the record is stored.
                r.ExtraData[key] = bundle.Keys.Where(k => bundle.GetItemType(k) == BundleType.String).ToDictionary(k => k, k => bundle.GetItem<string>(k));
            }
            if (n.Styles.OfType<Notification.ActiveStyle>().FirstOrDefault() is Notification.ActiveStyle active)
            {
                r.HasActiveStyle = true;
                r.IsAutoRemove = active.IsAutoRemove;
                r.DefaultButton = (int)active.DefaultButton;
                r.HideTimeout = active.HideTimeout;
                r.DeleteTimeout = active.DeleteTimeout;
                r.Buttons = active.Buttons.Select(b => new ButtonRecord { Index = (int)b.Index, Text = b.Text, Action = ToRecord(b.Action) }).ToList();
            }
            return r;
        }

        private static AppControlRecord ToRecord(AppControl a)
        {
            if (a == null)
                return null;
            var r = new AppControlRecord { Operation = a.Operation, ApplicationId = a.ApplicationId, Uri = a.Uri };
            // Extra data that is a collection is skipped and Mime is not kept, so an action read
            // back from the store has neither.
            foreach (var key in a.ExtraData.GetKeys().Where(k => !a.ExtraData.IsCollection(k)))
                r.Extra[key] = a.ExtraData.Get<string>(key);
            return r;
        }

        internal static Notification FromRecord(Record r)
        {
            var n = new Notification
            {
                PrivateId = r.Id, Tag = r.Tag, Title = r.Title, Content = r.Content, Icon = r.Icon, SubIcon = r.SubIcon,
                IsOngoing = r.IsOngoing, TimeStamp = new DateTime(r.TimeStamp), IsVisible = r.IsVisible,
                Progress = r.HasProgress ? new Notification.ProgressType((ProgressCategory)r.ProgressCategory, r.ProgressCurrent, r.ProgressMax) : null,
            };
            foreach (var e in r.ExtraData)
                n.SetExtraData(e.Key, ToBundle(e.Value));
            if (r.HasActiveStyle)
            {
                var active = new Notification.ActiveStyle { IsAutoRemove = r.IsAutoRemove, DefaultButton = (ButtonIndex)r.DefaultButton };
                active.SetRemoveTime(r.HideTimeout, r.DeleteTimeout);
                foreach (var b in r.Buttons)
                    active.AddButtonAction(new Notification.ButtonAction { Index = (ButtonIndex)b.Index, Text = b.Text, Action = FromRecord(b.Action) });
                n.AddStyle(active);
            }
            return n;
        }

        internal static AppControl ToAppControl(AppControlRecord r) => FromRecord(r);

        private static AppControl FromRecord(AppControlRecord r)
        {
            if (r == null)
                return null;
            var a = new AppControl { Operation = r.Operation, ApplicationId = r.ApplicationId, Uri = r.Uri };
            foreach (var e in r.Extra)
                a.ExtraData.Add(e.Key, e.Value);
            return a;
        }

        internal static Bundle ToBundle(Dictionary<string, string> items)
        {
            var bundle = new Bundle();
            foreach (var e in items)
                bundle.AddItem(e.Key, e.Value);
            return bundle;
        }

        internal static void Print(string change, Record r)
        {
            string buttons = string.Join(" | ", r.Buttons.OrderBy(b => b.Index).Select(b => b.Text +
                (b.Action == null ? "" : " -> app=" + b.Action.ApplicationId + (b.Action.Uri == null ? "" : " uri=" + b.Action.Uri) + string.Concat(b.Action.Extra.Select(e => " " + e.Key + "=" + e.Value)))));
            Console.WriteLine("notification " + change + ": tag=" + r.Tag + " title=" + r.Title + " content=" + r.Content +
                " icon=" + r.Icon + (string.IsNullOrEmpty(r.SubIcon) ? "" : " thumbnail=" + r.SubIcon) + " buttons=[" + buttons + "]");
        }
    }
}

namespace Tizen.Applications
{
    /// <summary>A file of the device's state that several apps' processes change.</summary>
    internal static class DeviceFile
    {
        /// <summary>Waits for the file's lock, which one process at a time holds (until it is disposed).</summary>
        internal static IDisposable Lock(string path)
        {
            Directory.CreateDirectory(Path.GetDirectoryName(path));
            while (true)
            {
                try
                {
                    // FileShare.None makes a second opener fail with an IOException, which is
                    // retried every 10 ms with no time limit until the holder disposes its stream.
                    return new FileStream(path + ".lock", FileMode.OpenOrCreate, FileAccess.ReadWrite, FileShare.None);
                }
                catch (IOException)
                {
                    global::System.Threading.Thread.Sleep(10);
                }
            }
        }

        /// <summary>Replaces the file's text in one step, so that a reader sees the old text or the new.</summary>
        internal static void Write(string path, string text)
        {
            // The process id in the temporary name keeps two processes from writing the same
            // temporary file; the move then overwrites the store.
            string temp = path + "." + Environment.ProcessId + ".tmp";
            File.WriteAllText(temp, text);
            File.Move(temp, path, true);
        }
    }

    /// <summary>The app that calls a platform service: the package of the process's security label, as the launcher gave it.</summary>
    internal static class Caller
    {
        internal static string ApplicationId
        {
            get
            {
                const string prefix = "User::Pkg::";
                string label = null;
                try
                {
                    label = File.ReadAllText("/proc/self/attr/current").Trim('\0', '\n', ' ');
                }
                catch (Exception)
                {
                }
                // Without a readable label of the expected prefix, the package of AppHost.Current
                // is used, and without either the process's domain name is returned as the id.
                string packageId = label != null && label.StartsWith(prefix) ? label.Substring(prefix.Length) : AppHost.Current?.PackageId;
                if (packageId == null)
                    return AppDomain.CurrentDomain.FriendlyName;
                var manifest = PackageManifest.Load(Path.Combine(AppHost.PackageRoot(packageId), "tizen-manifest.xml"));
                return manifest?.ApplicationIds.FirstOrDefault() ?? packageId;
            }
        }
    }
}
