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

    public static class NotificationListenerManager
    {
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
