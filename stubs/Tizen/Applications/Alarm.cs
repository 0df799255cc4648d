// Stand-in for Tizen.Applications' AlarmManager and Alarm (the TV's alarm daemon): an app's alarms are
// kept in <TvRoot>/device/alarm/alarms.json, so they outlive the app's run as the daemon keeps them. A
// process of the app fires its due alarms on its main loop: an alarm made with a notification posts that
// notification. The standard-input command "clock <seconds>" lets that much time pass for the alarms
// (each comes that much nearer), so a run can reach an alarm that is due in half an hour.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Text.Json;
using Tizen.Applications.Notifications;

namespace Tizen.Applications
{
    public class Alarm
    {
        internal Alarm(int id)
        {
            AlarmId = id;
        }

        public int AlarmId { get; }

        public void Cancel()
        {
            AlarmManager.Remove(a => a.Id == AlarmId);
        }
    }

    public static class AlarmManager
    {
        internal class Record
        {
            public int Id;
            public string AppId;
            public long DueUtcTicks;
            public NotificationStore.Record Notification;
        }

        /// <summary>The daemon's alarms, and the last id it gave (ids are never given twice).</summary>
        internal class Store
        {
            public int LastId;
            public List<Record> Alarms = new List<Record>();
        }

        private static readonly JsonSerializerOptions Options = new JsonSerializerOptions { IncludeFields = true, WriteIndented = true };
        private static readonly object Lock = new object();
        private static int timerId;

        private static string FilePath => Path.Combine(AppHost.DeviceRoot, "alarm", "alarms.json");

        [ModuleInitializer]
        internal static void Start()
        {
            AppHost.AddCommand("clock", words =>
            {
                if (words.Length == 0 || !int.TryParse(words[0], out int seconds))
                    return;
                Change(store => store.Alarms.ForEach(a => a.DueUtcTicks -= TimeSpan.TicksPerSecond * seconds));
                AppHost.PassTime(TimeSpan.FromSeconds(seconds));
                Console.WriteLine("clock: " + seconds + " s passed");
                Schedule();
            });
            AppHost.Post(Schedule);
        }

        /// <summary>An alarm that posts the notification after the delay (seconds).</summary>
        public static Alarm CreateAlarm(int delay, Notification notification)
        {
            if (delay < 0 || notification == null)
                throw new ArgumentException("Invalid parameter");
            string appId = Caller.ApplicationId;
            var record = new Record
            {
                AppId = appId,
                DueUtcTicks = DateTime.UtcNow.AddSeconds(delay).Ticks,
                Notification = NotificationStore.ToRecord(notification, appId, 0),
            };
            Change(store =>
            {
                record.Id = ++store.LastId;
                store.Alarms.Add(record);
            });
            Console.WriteLine("alarm set: id=" + record.Id + " in " + delay + " s: post notification tag=" + notification.Tag);
            Schedule();
            return new Alarm(record.Id);
        }

        public static IEnumerable<Alarm> GetAllScheduledAlarms()
        {
            string appId = Caller.ApplicationId;
            return Read().Alarms.Where(a => a.AppId == appId).Select(a => new Alarm(a.Id)).ToList();
        }

        public static void CancelAll()
        {
            string appId = Caller.ApplicationId;
            Remove(a => a.AppId == appId);
        }

        internal static void Remove(Predicate<Record> match)
        {
            Change(store =>
            {
                foreach (var a in store.Alarms.Where(a => match(a)))
                    Console.WriteLine("alarm canceled: id=" + a.Id + " (notification tag=" + a.Notification?.Tag + ")");
                store.Alarms.RemoveAll(match);
            });
            Schedule();
        }

        private static Store Read()
        {
            lock (Lock)
            {
                if (!File.Exists(FilePath))
                    return new Store();
                return JsonSerializer.Deserialize<Store>(File.ReadAllText(FilePath), Options) ?? new Store();
            }
        }

        private static void Change(Action<Store> change)
        {
            lock (Lock)
            {
                using (DeviceFile.Lock(FilePath))
                {
                    var store = Read();
                    change(store);
                    DeviceFile.Write(FilePath, JsonSerializer.Serialize(store, Options));
                }
            }
        }

        /// <summary>Sets the main loop's timer for this app's next alarm.</summary>
        private static void Schedule()
        {
            string appId = Caller.ApplicationId;
            lock (Lock)
            {
                if (timerId != 0)
                    AppHost.CancelTimer(timerId);
                timerId = 0;
                var mine = Read().Alarms.Where(a => a.AppId == appId).ToList();
                if (mine.Count == 0)
                    return;
                double ms = TimeSpan.FromTicks(mine.Min(a => a.DueUtcTicks) - DateTime.UtcNow.Ticks).TotalMilliseconds;
                timerId = AppHost.AddTimer((int)Math.Clamp(ms, 0, int.MaxValue), Fire);
            }
        }

        /// <summary>Fires this app's due alarms: each posts its notification, once.</summary>
        private static void Fire()
        {
            string appId = Caller.ApplicationId;
            var due = new List<Record>();
            lock (Lock)
            {
                timerId = 0;
                Change(store =>
                {
                    due = store.Alarms.Where(a => a.AppId == appId && a.DueUtcTicks <= DateTime.UtcNow.Ticks).ToList();
                    store.Alarms.RemoveAll(a => due.Contains(a));
                });
            }
            foreach (var a in due)
            {
                Console.WriteLine("alarm fired: id=" + a.Id);
                if (a.Notification != null)
                    NotificationManager.Post(NotificationStore.FromRecord(a.Notification));
            }
            Schedule();
        }
    }
}
