using System.Collections.Generic;
using System.Linq;
using System.IO;
using Tizen.Applications;
using Tizen.Applications.Notifications;

namespace Com.Quavilor.TV.NotificationServiceApp
{
    /// <summary>
    /// Entry point for snoozing a notification: it moves the notification off screen and into a
    /// platform alarm, and each pending alarm is tracked by one file under /tmp named after the
    /// notification tag.
    /// </summary>
    public static class NotificationRemindController
    {
        /// <summary>
        /// Snooze delay passed to the alarm in seconds; 1800 s is 30 min.
        /// </summary>
        private const int SECONDS_IN_30MIN = 1800;
        public const string KEY_NOTIFICATION_REMIND_REQUESTED = "KEY_NOTIFICATION_REMIND_REQUESTED";

        /// <summary>
        /// Register a notification which will be reminded.
        /// This function can be used many times for the same notification.
        /// For instance, if this function is called a notification is reminded after 30min, if this function is called again in 20mins, the notification is reminded 20mins more.
        /// </summary>
        /// <remarks>
        /// This function does a following job
        /// 1. the timestamp of the notification is updated
        /// 2. save the notification information to disk
        /// 3. delete the notification from DB
        /// </remarks>
        /// <param name="notificationTag">tag to search a notification for remind</param>
        public static void SetRemind(string notificationTag)
        {
            // A null or empty tag, or a tag that fails to load, returns null here, so nothing gets
            // scheduled or deleted.
            Notification notification = LoadNotification(notificationTag);
            if (notification == null)
            {
                return;
            }

            // The alarm is scheduled before the notification is deleted, so the notification
            // object is still whole when it is handed to the alarm. If scheduling fails, SetAlarm
            // only logs, and the delete below still runs.
            AlarmManagerEx.SetAlarm(SECONDS_IN_30MIN, notification);

            try
            {
                // A failed delete is only logged; the alarm stays scheduled, so the notification
                // can show twice.
                NotificationManager.Delete(notification);
            }
            catch (System.InvalidOperationException)
            {
                ComUtil.LOGE("Failed to delete a notifciation");
            }
        }

        /// <summary>
        /// Clear a notification to remind.
        /// </summary>
        /// <param name="notificationTag"></param>
        public static void CancelRemind(string notificationTag)
        {
            // When the tag has no cached alarm, this only removes the history file, if there is
            // one.
            AlarmManagerEx.Cancel(notificationTag);
        }

        /// <summary>
        /// Clear all notifications to remind.
        /// </summary>
        public static void CancelAllReminds()
        {
            ComUtil.LOGI("CancelAll");
            AlarmManagerEx.CancelAllAlarms();
        }

        /// <summary>
        /// Load notification
        /// </summary>
        private static Notification LoadNotification(string notificationTag)
        {
            // The null and empty cases are caught here, so Load is never called with them.
            if (string.IsNullOrEmpty(notificationTag))
            {
                ComUtil.LOGE("Failed to load notification. argument is null");
                return null;
            }

            // load received notification from DB
            try
            {
                // Any exception from Load counts as "not found" and gives null; callers treat that
                // as "nothing to remind".
                return NotificationManager.Load(notificationTag);
            }
            catch
            {
                ComUtil.LOGE("Failed to load a notification. matched notification(" + notificationTag + ") not found");
                return null;
            }
        }

        /// <summary>
        /// Wrapper of AlarmManager Set/Cancel and also it has a feature to save/load an alarm information to disk
        /// </summary>
        /// <remarks>
        /// file name format : we use Notification.tag as a key for alarm history. and file contents include <AlarmID> and <updated notification timestamp>
        /// notiservice_scheduled_alarmInfo@{Notification.tag}
        /// ex) notiservice_scheduled_alarmInfo@tag1234        contentsp-x425f4_348_1507013580@620305064452106954
        /// </remarks>
        private static class AlarmManagerEx
        {
            /// <summary>
            /// History files live in /tmp, so they last only as long as that directory keeps its
            /// contents.
            /// </summary>
            private const string TempDir = "/tmp/";
            private const string AlarmHistoryFileNameFormat = "notiservice_scheduled_alarmInfo@{0}";
            /// <summary>
            /// Used as the prefix in file searches; it must stay equal to the part of
            /// AlarmHistoryFileNameFormat before '@'.
            /// </summary>
            private const string AlarmHistoryFileMainName = "notiservice_scheduled_alarmInfo"; // @{0}

            /// <summary>
            /// cache of alarms
            /// </summary>
            private static readonly Dictionary<string, AlarmInfo> alarmHistory = LoadAlarmHistories();

            /// <summary>
            /// Load all alarm histories from files.
            /// </summary>
            /// <returns>Dictionary of alarm information. Key is matched notification tag</returns>
            private static Dictionary<string, AlarmInfo> LoadAlarmHistories()
            {
                Dictionary<string, AlarmInfo> histories = new Dictionary<string, AlarmInfo>();
                try
                {
                    // The file pattern is matched only by prefix, so files from other code that
                    // share the prefix get parsed too; files that fail to parse are skipped.
                    string[] fileNames = Directory.GetFiles(TempDir, AlarmHistoryFileMainName + "*");
                    if (fileNames != null)
                    {
                        foreach (string fileName in fileNames)
                        {
                            ComUtil.LOGD("AlarmHistory Found : " + fileName);

                            string notificationTag;     //key
                            int alarmId;                //value
                            long notificationTimeStamp; //value
                            if (ParseFile(fileName, out notificationTag, out alarmId, out notificationTimeStamp))
                            {
                                ComUtil.LOGD(string.Format("- {0}/{1}/{2}", notificationTag, alarmId, notificationTimeStamp));
                                // Add throws ArgumentException on a duplicate tag. The catch below
                                // then stops the load and keeps only the entries read so far.
                                histories.Add(notificationTag, new AlarmInfo(notificationTag, alarmId, notificationTimeStamp));
                            }
                            else
                            {
                                ComUtil.LOGD("- Failed to parse the name of file : " + fileName);
                            }
                        }
                    }
                }
                catch (System.IO.IOException e)
                {
                    LogLoadError(e.Message);
                }
                catch (System.UnauthorizedAccessException e)
                {
                    LogLoadError(e.Message);
                }
                catch (System.FormatException e)
                {
                    LogLoadError(e.Message);
                }
                catch (System.ArgumentException e)
                {
                    LogLoadError(e.Message);
                }

                // The result is never null; any error gives an empty or partial dictionary.
                return histories;
            }

            internal static void LogLoadError(string message)
            {
                ComUtil.LOGE("an exception occurred while loading alarm histories : " + message);
            }

            /// <summary>
            /// Create and set an alarm with a delay. if a same alarm is already scheduled, update its time stamp, then create and set an alarm again.
            /// </summary>
            /// <param name="delay">The time in seconds to become The triggered state</param>
            /// <param name="notification">A notification to create an alarm with</param>
            public static void SetAlarm(int delay, Notification notification)
            {
                // GetAlarm also drops stale entries whose platform alarm no longer exists, so a
                // non-null result means an alarm is really still pending.
                AlarmInfo alarm = GetAlarm(notification.Tag);
                if (alarm != null)
                {
                    ComUtil.LOGI("Update the timestamp of " + notification.Tag);
                    // On a repeat snooze the original timestamp is put back, so the reminded
                    // notification keeps its first time and is not shown with the time it was
                    // snoozed. Ticks come from the saved file, e.g. 636425000000000000.
                    notification.TimeStamp = new System.DateTime(alarm.NotificationTimeStamp);
                }

                try
                {
                    Alarm alarmRegistered = AlarmManager.CreateAlarm(delay, notification);
                    // WriteAlarmInfo replaces the previous history entry for this tag. The older
                    // platform alarm is cancelled once the new one is recorded.
                    WriteAlarmInfo(alarmRegistered, notification);
                    if (alarm != null)
                    {
                        AlarmManager.GetAllScheduledAlarms()?.Where(x => x.AlarmId == alarm.AlarmID)?.FirstOrDefault()?.Cancel();
                    }
                }
                catch (System.InvalidOperationException e)
                {
                    ComUtil.LOGE("Failed to register a notification to remind. " + e);
                }
            }

            /// <summary>
            /// Cancel an alarm if the alarm exist, otherwise leave.
            /// </summary>
            /// <remarks>we apply CancelAlarm in <notificationDB> layer because we have to save notification tag and alarmID</remarks>
            public static void Cancel(string notificationTag)
            {
                if(notificationTag == null)
                {
                    return;
                }

                if (alarmHistory.ContainsKey(notificationTag))
                {
                    // The platform alarm is looked up by its saved id; if it has already fired or
                    // been removed, nothing is cancelled.
                    int alarmId = alarmHistory[notificationTag].AlarmID;
                    try
                    {
                        // find an alarm with the same alarmInfo
                        var alarmRegistered = AlarmManager.GetAllScheduledAlarms()?.Where(x => x.AlarmId == alarmId)?.FirstOrDefault();
                        // cancel the alarm
                        alarmRegistered?.Cancel();
                    }
                    catch (System.Exception e)
                    {
                        ComUtil.LOGE("Exception occurred " + e);
                    }
                }

                // Runs whether or not the cancel worked, so the cache and the file are always
                // cleared for this tag.
                DeleteAlarmInfo(notificationTag);
            }

            /// <summary>
            /// Find an alarm information.
            /// </summary>
            /// <param name="notificationTag">A notification tag for search.</param>
            private static AlarmInfo GetAlarm(string notificationTag)
            {
                if (notificationTag == null)
                {
                    ComUtil.LOGE("Failed to get alarm. notificationTag is null!!");
                    return null;
                }

                // 1. check alarms registered by this device (it maybe not all alarms registered by alarm api)
                if (alarmHistory.ContainsKey(notificationTag))
                {
                    AlarmInfo alarmInfo = alarmHistory[notificationTag];

                    // 2. check a alarm stored
                    Alarm alarm = AlarmManager.GetAllScheduledAlarms()?.Where(x => x.AlarmId == alarmInfo.AlarmID)?.FirstOrDefault();
                    if (alarm == null)
                    {
                        // The alarm has already fired or been removed, so the leftover file and
                        // cache entry are dropped.
                        DeleteAlarmInfo(notificationTag);
                    }
                    else
                    {
                        return alarmInfo;
                    }
                }
                return null;
            }

            /// <summary>
            /// Clear all schedule information
            /// </summary>
            public static void CancelAllAlarms()
            {
                // 1. clear scheduled alarms
                try
                {
                    // Cancels all platform alarms of this app, including ones that have no history
                    // file.
                    AlarmManager.CancelAll();
                }
                catch (System.InvalidOperationException e)
                {
                    ComUtil.LOGE(e.ToString());
                }

                // 2. clear on disk info
                try
                {
                    IEnumerable<string> lsFiles = Directory.EnumerateFiles(TempDir, AlarmHistoryFileMainName + "*");
                    if (lsFiles != null)
                    {
                        foreach (string fileName in lsFiles)
                        {
                            // A delete failure raises IOException, which stops the loop, so later
                            // files may be left on disk; the cache is still cleared below.
                            File.Delete(fileName);
                        }
                    }
                }
                catch (System.IO.IOException e)
                {
                    ComUtil.LOGE(e.ToString());
                }

                alarmHistory.Clear();
            }

            /// <summary>
            /// Save an alarm information for recovery
            /// </summary>
            private static void WriteAlarmInfo(Alarm alarm, Notification notification)
            {
                if (alarm == null || notification == null)
                {
                    ComUtil.LOGE("InvalidArgument");
                    return;
                }

                // The timestamp is read after SetAlarm may have restored it, so the file keeps the
                // original time across repeat snoozes.
                AlarmInfo alarmInfo = new AlarmInfo(alarm, notification);
                try
                {
                    // erase pre-existing alarm (only applied in A.P.I level and notification-service level. )
                    DeleteAlarmInfo(alarmInfo.NotificationTag);

                    // write an alarm history file
                    string fileName = CreateAlarmHistoryFilePath(alarmInfo.NotificationTag);
                    // File body is "<alarmId>@<ticks>", e.g. "348@636425000000000000"; ParseFile
                    // splits on the same '@'.
                    File.WriteAllText(fileName, string.Format("{0}@{1}", alarmInfo.AlarmID, alarmInfo.NotificationTimeStamp));
                }
                catch (System.IO.IOException e)
                {
                    ComUtil.LOGE("failed to create an alarm history." + e);
                }

                // The cache is updated even when the file write failed, so the in-memory state can
                // be ahead of the disk.
                alarmHistory.Add(alarmInfo.NotificationTag, alarmInfo);
            }

            /// <summary>
            /// Delete an alarm information
            /// </summary>
            private static void DeleteAlarmInfo(string notificationTag)
            {
                if (notificationTag == null)
                {
                    ComUtil.LOGE("Failed to delete an alarmInfo. notificationTag is null!!");
                    return;
                }

                try
                {
                    string fileName = CreateAlarmHistoryFilePath(notificationTag);
                    if (File.Exists(fileName))
                    {
                        ComUtil.LOGD("delete an alarm history. " + notificationTag);
                        File.Delete(fileName);
                    }
                }
                catch (System.IO.IOException e)
                {
                    ComUtil.LOGE("failed to delete an alarmInfo. " + e);
                }

                // Removing a missing key is a no-op, so calling this for an unknown tag is
                // harmless.
                alarmHistory.Remove(notificationTag);
            }

            /// <summary>
            /// Parse
            /// </summary>
            private static bool ParseFile(string fileName, out string notificationTag, out int alarmId, out long notificationTimeStamp)
            {
                try
                {
                    if (!string.IsNullOrEmpty(fileName))
                    {
                        // The whole path is split, so a tag or directory containing '@' gives more
                        // than two parts and the file is rejected.
                        string[] nameInfo = fileName.Split(new char[] { '@' });

                        if (nameInfo.Length == 2)
                        {
                            string content = File.ReadAllText(fileName);
                            if (!string.IsNullOrEmpty(content))
                            {
                                // apply "@" for <AlarmID> <Time Stamp>
                                string[] contentInfo = content.Split(new string[] { "@" }, System.StringSplitOptions.None);

                                // The tag is the text after '@' in the file name, as written by
                                // CreateAlarmHistoryFilePath.
                                notificationTag = nameInfo[1];
                                if (contentInfo.Length == 2)
                                {
                                    // A bad number throws FormatException or OverflowException,
                                    // which the catch below turns into a false result.
                                    alarmId = int.Parse(contentInfo[0]);
                                    notificationTimeStamp = long.Parse(contentInfo[1]);
                                    return true;
                                }
                            }
                        }
                    }
                }
                catch (System.Exception e)
                {
                    ComUtil.LOGI("Exception occurred  : " + e.ToString());
                }
                ComUtil.LOGD("Failed to parse !!");

                // Every out parameter has to be assigned on the failure path; -1 marks "no value".
                notificationTag = null;
                alarmId = -1;
                notificationTimeStamp = -1;
                return false;
            }

            /// <summary>
            /// Create an unique alarm history file path
            /// </summary>
            private static string CreateAlarmHistoryFilePath(string notificationTag)
            {
                // Directory separators in the tag are replaced, so the file always stays directly
                // under /tmp.
                return TempDir + string.Format(AlarmHistoryFileNameFormat, notificationTag?.Replace('/', '_').Replace('\\', '_'));
            }

            /// <summary>
            /// Consist of AlarmId and the updated DateTime
            /// </summary>
            private class AlarmInfo
            {
                /// <summary>
                /// The timestamp is stored as DateTime ticks, and SetAlarm rebuilds it with new
                /// DateTime(ticks).
                /// </summary>
                public AlarmInfo(Alarm alarm, Notification notification) :
                    this(notification.Tag, alarm.AlarmId, notification.TimeStamp.Ticks)
                {
                }

                public AlarmInfo(string notificationTag, int alarmID, long notificationTimeStamp)
                {
                    this.NotificationTag = notificationTag;
                    this.AlarmID = alarmID;
                    this.NotificationTimeStamp = notificationTimeStamp;
                }

                public int AlarmID { get; }
                public long NotificationTimeStamp { get; }
                public string NotificationTag { get; }
            }
        }
    }
}
