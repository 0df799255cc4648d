/*
 * Runs the notification app's program end to end: each test starts it through the app host's
 * standard-input commands, posts to or clears the device notification store from the test process,
 * drives the app with key and app-control lines, and checks the window dump, the log and the app's
 * exit. StartAppAndWait must return before anything is posted, or the post may land before the app
 * listens. Tests share the store, the service database under SharedDir and some device settings,
 * so each uses unique tags or clears the store first, and puts back any setting it changes in a
 * finally block.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using Tizen.Applications;
using Mono.Data.Sqlite;
using Tizen.Applications.NotificationEventListener;
using Tizen.Applications.Notifications;
using Tizen.TV.System.DisplayRotator;
using Tizen.TV.System.Information;
using Xunit;

namespace FrontEnd.Tests
{
    /// <summary>
    /// The notification app (025) as it runs: the test starts its program with the app host's
    /// standard-input commands, posts into the device's notification store as another app does, and
    /// reads the window the program dumps.
    /// </summary>
    // Run apart from the other tests that rotate the display (the rotation test turns it).
    [Collection("Display and disclaimer")]
    public class NotificationAppTests
    {
        private const string AppId = "com.quavilor.tv.notification-app";
        /// <summary>
        /// Folder for the app's shared files, made from the TZ_USER_SHARE variable plus
        /// "/.notification"; ServiceRows opens the service database in it, and the reset test
        /// checks that files left here are removed.
        /// </summary>
        private static readonly string SharedDir = Tizen.System.PlatformConfig.GetEnv("TZ_USER_SHARE") + "/.notification";

        private static ProgramRun StartApp() => new ProgramRun(AppId, "Com.Quavilor.TV.NotificationApp.dll");

        private static string AppControlLine(string extra) => "appcontrol " + AppControlOperations.Default + " " + extra;

        /// <summary>The store's notification with the tag, as a viewer sees it, or null.</summary>
        private static NotificationEventArgs Stored(string tag) => NotificationListenerManager.GetList().FirstOrDefault(n => n.Tag == tag);

        /// <summary>Deletes what the app posted itself (its test hooks), so later tests start from the store they left.</summary>
        private static void DeleteAppsOwnNotifications()
        {
            // Only entries whose AppID is this app's id are removed, so notifications posted by
            // the test process itself are left in place.
            foreach (var n in NotificationListenerManager.GetList().Where(n => n.AppID == AppId))
                NotificationListenerManager.Delete(n.AppID, n.UniqueNumber);
        }

        /// <summary>Waits for a line of the program's log (standard error, read apart from its output).</summary>
        private static void WaitLogged(ProgramRun run, string text)
        {
            // Polls every 50 ms for at most 15 seconds, then fails the assertion naming the
            // missing text.
            var until = DateTime.UtcNow.AddSeconds(15);
            while (!run.Logged(text))
            {
                Assert.True(DateTime.UtcNow < until, "not logged: " + text);
                System.Threading.Thread.Sleep(50);
            }
        }

        /// <summary>
        /// Returns the service_onoff_option rows first and the service_id rows after, so for a
        /// registered service index 0 is its on/off option and index 1 its id, for example {"True",
        /// "svc.1a2b3c4d"}; an unknown id gives an empty list.
        /// </summary>
        private static List<string> ServiceRows(string serviceId)
        {
            var rows = new List<string>();
            using (var connection = new SqliteConnection("Data Source=" + Path.Combine(SharedDir, ".notification-serviceapp.db")))
            {
                connection.Open();
                // The two queries run in this order on one connection, and the callers depend on
                // that order when they index the result.
                foreach (var sql in new[] { "SELECT service_onoff_option FROM service_info WHERE service_id=@id", "SELECT service_id FROM service_list WHERE service_id=@id" })
                {
                    using (var command = new SqliteCommand(sql, connection))
                    {
                        command.Parameters.AddWithValue("@id", serviceId);
                        using (var reader = command.ExecuteReader())
                        {
                            while (reader.Read())
                                rows.Add(reader.GetString(0));
                        }
                    }
                }
            }
            return rows;
        }

        /// <summary>Starts the app and waits until it shows its window, so that what is posted next reaches it.</summary>
        private static ProgramRun StartAppAndWait()
        {
            var run = StartApp();
            // The first dump reaches the root layout only once the window exists, so Expect blocks
            // until the app is ready for posts.
            run.Send("dump");
            run.Expect("RootLayout 'rootLayout'");
            return run;
        }

        /// <summary>Posts a notification whose one button launches the app, as another app does.</summary>
        private static Notification PostWithButton(string tag, string title, string launchedAppId)
        {
            // The button sits at the first index and its action is a default-operation app control
            // naming launchedAppId, which the tests later find in the app's "launch request" line.
            var style = new Notification.ActiveStyle();
            style.AddButtonAction(new Notification.ButtonAction { Index = ButtonIndex.First, Text = "Open", Action = new AppControl { Operation = AppControlOperations.Default, ApplicationId = launchedAppId } });
            var notification = new Notification { Title = title, Content = "Tap to open", Tag = tag, TimeStamp = DateTime.Now };
            notification.AddStyle(style);
            NotificationManager.Post(notification);
            return notification;
        }

        [Fact]
        public void BannerButtonLaunchesItsActionAndDeletesTheNotification()
        {
            // A Guid in "N" form gives 32 hex digits with no hyphens, so the tag is new on every
            // run and cannot match another test's notification.
            string tag = "action-" + Guid.NewGuid().ToString("N");
            using (var run = StartAppAndWait())
            {
                PostWithButton(tag, "Order shipped", "org.example.shop");
                // The pause lets the banner appear and take focus, so Return presses its button
                // and not some other view.
                run.Send("wait 1000");
                run.Send("key Return");
                run.Expect("launch request: operation=" + AppControlOperations.Default + " app=org.example.shop");
                // The trailing space makes the match end at the tag, so a longer tag that starts
                // with this one cannot satisfy it.
                run.Expect("notification deleted: tag=" + tag + " ");
            }
        }

        [Fact]
        public void KpiRecordsCarryTheTitleOnlyWhileTheViewingAgreementIsGiven()
        {
            // The KPI log and the viewing-agreement file both live under the simulated device
            // root; the agreement file is deleted in finally so later runs start without it.
            string log = Path.Combine(AppHost.DeviceRoot, "logger", "events.log"), terms = Path.Combine(AppHost.DeviceRoot, "terms", "agreements");
            // Search starts at the log's current length, so only records written during this test
            // are found; a missing log counts as length 0.
            long start = File.Exists(log) ? new FileInfo(log).Length : 0;
            Func<string, string> record = eventName =>
            {
                // Up to 100 reads with 100 ms between them, about 10 seconds; the sleep sits in
                // the loop's increment, so it also runs after the last failed read and just before
                // the exception.
                for (int i = 0; i < 100; i++, System.Threading.Thread.Sleep(100))
                {
                    // FileShare.ReadWrite lets the log be read while the program still has it open
                    // for writing, and OpenOrCreate keeps the first read from failing before the
                    // log exists.
                    using (var reader = new StreamReader(new FileStream(log, FileMode.OpenOrCreate, FileAccess.Read, FileShare.ReadWrite)))
                    {
                        reader.BaseStream.Seek(start, SeekOrigin.Begin);
                        // Fields are tab-separated, so surrounding the event name with tabs
                        // matches only that event field, not a longer name that contains it.
                        string found = reader.ReadToEnd().Split('\n').FirstOrDefault(l => l.Contains("\t" + eventName + "\t"));
                        if (found != null)
                            return found;
                    }
                }
                throw new Xunit.Sdk.XunitException("no KPI record " + eventName);
            };
            try
            {
                using (var run = StartAppAndWait())
                {
                    PostWithButton("kpi-" + Guid.NewGuid().ToString("N"), "Not agreed", "org.example.shop");
                    run.Send("wait 1000");
                    run.Send("key Return");
                    run.Expect("launch request: ");
                    // With no agreement file the record carries the caller but no title.
                    string plain = record("BTN_SEL");
                    Assert.Contains("21_notiservice\tBTN_SEL\tEV101\t{caller=" + TestHost.PackageId + ";", plain);
                    Assert.DoesNotContain("title=", plain);

                    Directory.CreateDirectory(Path.GetDirectoryName(terms));
                    // Writing viewing=1 gives the agreement, after which the second press should
                    // produce the VW_ event carrying the title.
                    File.WriteAllText(terms, "viewing=1\n");
                    PostWithButton("kpi-" + Guid.NewGuid().ToString("N"), "Agreed", "org.example.shop");
                    run.Send("wait 1000");
                    run.Send("key Return");
                    run.Expect("launch request: ");
                    Assert.Contains("\tVW_BTN_SEL\tEV101_VW\t", record("VW_BTN_SEL"));
                    Assert.Contains("title=Agreed", record("VW_BTN_SEL"));
                }
            }
            finally
            {
                File.Delete(terms);
            }
        }

        [Fact]
        public void StateIsPublishedAndTheAppExitsOnceNothingIsShown()
        {
            const string StateKey = "memory/notification/current_state";
            string tag = "life-" + Guid.NewGuid().ToString("N");
            using (var run = StartAppAndWait())
            {
                PostWithButton(tag, "Shown", "org.example.shop");
                run.Send("wait 1000");
                run.Send("dump");
                run.Expect("text=\"Shown\"");
                // Vconf returns 0 on success; the state key reads 1 while a banner is on screen.
                Assert.Equal(0, Tizen.TV.System.Vconf.GetInt(StateKey, out int shown));
                Assert.Equal(1, shown);
                // Back dismisses the banner, which deletes the notification; with nothing left
                // shown the app exits and sets the state back to 0.
                run.Send("key XF86Back");
                run.Expect("notification deleted: tag=" + tag + " ");
                Assert.True(run.WaitForExit(30000), "the app did not exit by itself");
            }
            // Read after the using block, once the program has ended, so the value checked is what
            // it left behind.
            Assert.Equal(0, Tizen.TV.System.Vconf.GetInt(StateKey, out int closed));
            Assert.Equal(0, closed);
        }

        [Fact]
        public void VoiceOpensAndClosesTheCentreAndTheSettingsAndAnswersTheState()
        {
            using (var run = StartAppAndWait())
            {
                run.Send("bixby tvLauncher.Open item=noticenter");
                // Each voice command is answered in the log, read apart from the dump output, so
                // WaitLogged is used for it and not Expect.
                WaitLogged(run, "bixby result: 1 {\"result_code\":\"SUCCESS\"}");
                run.Send("bixby state");
                WaitLogged(run, "bixby state: noticenter");
                run.Send("dump");
                run.Expect("NotificationCenterView");
                run.Send("bixby tvLauncher.Close item=noticenter");
                run.Send("bixby state");
                // After closing, the state reply carries an empty value, which shows up as a
                // second space after the colon.
                WaitLogged(run, "bixby state:  ");
                run.Send("bixby tvLauncher.Open item=settings");
                run.Send("wait 1000");
                run.Send("dump");
                run.Expect("SettingPopup");
                run.Send("bixby tvLauncher.Close item=settings");
                run.Send("dump");
                run.Expect("RootLayout 'rootLayout'");
                // In the dump, views shown on top of the root are indented by two spaces under it,
                // so an indented next line within 500 ms means something is still open.
                Assert.False(run.TryReadLine(out string line, 500) && line.StartsWith("  "), "a view is still shown: " + line);
            }
        }

        [Fact]
        public void OnTheRotatingModelTurningToPortraitClosesTheViewsAndTheAppExits()
        {
            // The rotator switch is a key in the shared model file; setRotator replaces only that
            // key's text, and does nothing if the key does not hold the "from" value.
            string model = Path.Combine(AppHost.DeviceRoot, "system-info", "model.conf");
            Action<string, string> setRotator = (from, to) => File.WriteAllText(model, File.ReadAllText(model).Replace("display_rotator_supported=" + from, "display_rotator_supported=" + to));
            // The home screen reads the same model key: its tests wait meanwhile.
            using (FirstScreenTests.HoldData())
            {
                try
                {
                    // The display is set to landscape first, so that setting portrait later is a
                    // real change that the app sees.
                    new DisplayRotator().Orientation = DisplayRotatorOrientation.Landscape;
                    setRotator("false", "true");
                    using (var run = StartApp())
                    {
                        // The centre view is opened straight from an app control, without waiting
                        // for the root first.
                        run.Send(AppControlLine("view=center"));
                        run.Send("dump");
                        run.Expect("NotificationCenterView");
                        new DisplayRotator().Orientation = DisplayRotatorOrientation.Portrait;
                        // Turning to portrait on a model that supports rotation makes the app log
                        // "close all", drop every view and exit on its own.
                        WaitLogged(run, "close all");
                        run.Send("dump");
                        run.Expect("RootLayout 'rootLayout'");
                        Assert.False(run.TryReadLine(out string line, 500) && line.StartsWith("  "), "a view is still shown: " + line);
                        Assert.True(run.WaitForExit(15000), "the app did not exit after the rotation");
                    }
                }
                finally
                {
                    // Only the key is put back: other tests may change the model's other keys meanwhile.
                    setRotator("true", "false");
                    // Landscape is restored even when the test fails, so the other tests that use
                    // the display find it unturned.
                    new DisplayRotator().Orientation = DisplayRotatorOrientation.Landscape;
                }
            }
        }

        [Fact]
        public void SettingsSwitchOffAServiceWhoseNotificationsNoLongerShowAndKeepSoundAndAllowAll()
        {
            // Both settings are read before the test and written back in finally, whatever the
            // test does to them.
            const string AllowSound = "db/notification_service/allow_sound", AllowAll = "db/notification_service/allow_all_notification";
            // The eight-digit suffix makes the service id, its display name and the tag unique, so
            // the focus_to lookup and the database rows belong to this run only.
            string suffix = Guid.NewGuid().ToString("N").Substring(0, 8), id = "svc." + suffix, name = "Weather" + suffix, tag = "denied-" + suffix;
            Tizen.TV.System.Vconf.GetBool(AllowSound, out bool soundBefore);
            Tizen.TV.System.Vconf.GetBool(AllowAll, out bool allBefore);
            try
            {
                using (var run = StartAppAndWait())
                {
                    run.Send(AppControlLine("service_register={\"service_id\":\"" + id + "\",\"service_name\":\"" + name + "\",\"service_icon\":\"sun.png\"}"));
                    run.Send(AppControlLine("view=setting"));
                    run.Send("wait 1000");
                    // focus_to moves focus to the row showing the service name, so the next Return
                    // switches that service.
                    run.Send(AppControlLine("view=setting focus_to=" + name));
                    run.Send("key Return");
                    WaitLogged(run, "serviceid : " + id + " , value False");
                    // Index 0 is the service_onoff_option row, which has just turned to "False".
                    Assert.Equal("False", ServiceRows(id)[0]);

                    var notification = new Notification { Title = "Rain", Content = "from a switched-off service", Tag = tag, TimeStamp = DateTime.Now };
                    var details = new Bundle();
                    details.AddItem("service_id", id);
                    // The service id goes in the vd_details bundle; because the service is
                    // switched off, the app deletes the notification instead of showing it.
                    notification.SetExtraData("vd_details", details);
                    NotificationManager.Post(notification);
                    run.Expect("notification deleted: tag=" + tag + " ");

                    // Twenty Up presses bring focus to the top of the settings list, where Return
                    // toggles sound and Down moves to allow-all.
                    for (int i = 0; i < 20; i++)
                        run.Send("key Up");
                    run.Send("key Return");
                    run.Send("key Down");
                    // When allow-all was on, the first Return turns it off so the next one turns
                    // it back on; when it was off, the one Return turns it on, so in both cases it
                    // ends on.
                    if (allBefore)
                        run.Send("key Return");
                    run.Send("key Return");
                    run.Send("dump");
                    // With allow-all turned on, the switched-off service reads "[on]" again, and
                    // its database row returns to "True".
                    run.Expect("text=\"" + name + " [on]\"");
                }
                Assert.Equal(0, Tizen.TV.System.Vconf.GetBool(AllowSound, out bool sound));
                // Sound was pressed once, so it ends as the opposite of its starting value.
                Assert.Equal(!soundBefore, sound);
                Assert.Equal(0, Tizen.TV.System.Vconf.GetBool(AllowAll, out bool all));
                Assert.True(all);
                Assert.Equal("True", ServiceRows(id)[0]);
            }
            finally
            {
                Tizen.TV.System.Vconf.SetBool(AllowSound, soundBefore);
                Tizen.TV.System.Vconf.SetBool(AllowAll, allBefore);
            }
        }

        [Fact]
        public void RichBannerVideosPlayThroughTheIoTPlayerAndTheMediaPlayer()
        {
            string clip = Path.Combine(Path.GetTempPath(), "noti-clip-" + Guid.NewGuid().ToString("N") + ".mp4");
            // Four bytes are enough for a file that exists; the app only needs a local path to
            // hand to its player.
            File.WriteAllBytes(clip, new byte[] { 0, 0, 0, 24 });
            try
            {
                using (var run = StartAppAndWait())
                {
                    // The rtsp address takes the network-player path and the local file the
                    // media-player path; each one must show a video canvas of the asserted size
                    // and the title.
                    foreach (var uri in new[] { "rtsp://camera.local/front-door", clip })
                    {
                        var notification = new Notification { Title = "Video " + uri, Content = "Someone is at the door", Tag = "video-" + Guid.NewGuid().ToString("N"), TimeStamp = DateTime.Now };
                        var video = new Bundle();
                        video.AddItem("uri", uri);
                        notification.SetExtraData("video_info", video);
                        NotificationManager.Post(notification);
                        run.Send("wait 2500");
                        run.Send("dump");
                        Assert.EndsWith(" size=352x200 shown", run.Expect("VideoCanvasView 'VideoCanvasView'"));
                        run.Expect("text=\"Video " + uri + "\"");
                    }
                    WaitLogged(run, "iotplayer: connect rtsp://camera.local/front-door");
                }
            }
            finally
            {
                File.Delete(clip);
                // Stored notifications whose tag starts with "video-" are removed, including ones
                // left by earlier failed runs.
                foreach (var n in NotificationListenerManager.GetList().Where(n => n.Tag.StartsWith("video-")))
                    NotificationListenerManager.Delete(n.AppID, n.UniqueNumber);
            }
        }

        [Fact]
        public void CentreListsTheStoreAndItsButtonsDeleteOneByOneUntilItIsEmpty()
        {
            // The store is emptied first so that the centre's count and order hold only this
            // test's two notifications.
            NotificationListenerManager.DeleteAll();
            string older = "older-" + Guid.NewGuid().ToString("N"), newer = "newer-" + Guid.NewGuid().ToString("N");
            PostWithButton(older, "Older", "org.example.first");
            // The short sleep gives the second post a later time stamp, so "Newer" is listed first
            // as item 0-0.
            System.Threading.Thread.Sleep(20);
            PostWithButton(newer, "Newer", "org.example.second");
            using (var run = StartApp())
            {
                run.Send(AppControlLine("view=center"));
                run.Send("wait 1500");
                run.Send("dump");
                run.Expect("NotiCenterItem 'ItemView0-0'");
                run.Expect("text=\"Newer\"");
                run.Expect("text=\"Notification (2)\"");
                // Return on the first item presses its button: the newer one launches
                // org.example.second and is deleted, then focus falls to the older one, which the
                // next Return handles the same way.
                run.Send("key Return");
                run.Expect("launch request: operation=" + AppControlOperations.Default + " app=org.example.second");
                run.Expect("notification deleted: tag=" + newer + " ");
                run.Send("wait 800");
                run.Send("key Return");
                run.Expect("launch request: operation=" + AppControlOperations.Default + " app=org.example.first");
                run.Expect("notification deleted: tag=" + older + " ");
                run.Send("wait 800");
                run.Send("dump");
                run.Expect("text=\"There are no notifications.\"");
                // Once both are deleted the empty-list text shows and the header count reads 0.
                run.Expect("text=\"Notification (0)\"");
            }
        }

        [Fact]
        public void CentreHeaderDeletesAllAfterConfirmingAndOpensTheSettings()
        {
            NotificationListenerManager.DeleteAll();
            using (var run = StartApp())
            {
                run.Send(AppControlLine("view=center"));
                run.Send("wait 1500");
                // From an empty list, Up reaches the header; delete-all there only opens a popup
                // saying there is nothing to delete, which OK closes.
                run.Send("key Up");
                run.Send("key Return");
                run.Send("dump");
                run.Expect("PopupBottom");
                run.Expect("text=\"There are no notifications.\"");
                run.Expect("text=\"OK\"");
                run.Send("key Return");

                // After one post, the focus stays on the header's delete-all, so Return now opens
                // the confirmation and the next Return deletes the one notification.
                PostWithButton("all-" + Guid.NewGuid().ToString("N"), "Arrived", "org.example.shop");
                run.Send("wait 1000");
                run.Send("key Return");
                run.Send("dump");
                run.Expect("text=\"Do you want to delete all notifications?\"");
                run.Send("key Return");
                run.Expect("notifications deleted: all count=1");

                // Right moves along the header to its settings button, which opens the settings
                // popup.
                run.Send("key Right");
                run.Send("key Return");
                run.Send("wait 1000");
                run.Send("dump");
                run.Expect("SettingPopup 'SettingPopup'");
            }
        }

        [Fact]
        public void UpFromTheTopNotificationReachesTheHeaderWhoseDeleteAllDeletesThemAll()
        {
            NotificationListenerManager.DeleteAll();
            PostWithButton("older-" + Guid.NewGuid().ToString("N"), "Older", "org.example.first");
            PostWithButton("newer-" + Guid.NewGuid().ToString("N"), "Newer", "org.example.second");
            using (var run = StartApp())
            {
                run.Send(AppControlLine("view=center"));
                run.Send("wait 1500");
                // Up from the top notification moves into the header, where focus lands on
                // delete-all.
                run.Send("key Up");
                run.Send("key Return");
                run.Send("dump");
                run.Expect("text=\"Do you want to delete all notifications?\"");
                run.Send("key Return");
                run.Expect("notifications deleted: all count=2");
                run.Send("wait 800");
                run.Send("dump");
                run.Expect("text=\"Notification (0)\"");
            }
        }

        [Fact]
        public void TestHooksPostTheirNotifications()
        {
            try
            {
                using (var run = StartApp())
                {
                    // tomato=1 turns the test hooks on, and the log line confirms it before the
                    // hook app controls are sent.
                    run.Send(AppControlLine("tomato=1"));
                    WaitLogged(run, "[NotificationApp] test");
                    run.Send(AppControlLine("testtest=send"));
                    run.Expect("notification posted: tag= title=title content=Msg ");
                    run.Send(AppControlLine("testtest=send2"));
                    run.Expect("notification posted: tag= title=Video Notification content=Video is running");
                    run.Send(AppControlLine("view=banner titleText=Hooked msgText=Body buttonNum=2 currentValue=40 uid=4242"));
                    // The banner hook posts under the app's own id using uid as the tag, with one
                    // button per buttonNum and no launch target.
                    run.Expect("notification posted: tag=4242 title=Hooked content=Body icon=- buttons=[Button0 -> app= | Button1 -> app=]");
                    run.Send("wait 1000");
                    run.Send("dump");
                    run.Expect("text=\"Hooked\"");
                    // currentValue=40 is shown as "40/100".
                    run.Expect("text=\"40/100\"");
                }
            }
            finally
            {
                // Everything these hooks post belongs to the app, so only the app's own
                // notifications are removed, whether the test passed or not.
                DeleteAppsOwnNotifications();
            }
        }

        [Fact]
        public void ServiceRegistryAddsAndRemovesTheService()
        {
            string id = "svc." + Guid.NewGuid().ToString("N").Substring(0, 8);
            using (var run = StartApp())
            {
                run.Send(AppControlLine("service_register={\"service_id\":\"" + id + "\",\"service_name\":\"Deliveries\",\"service_icon\":\"box.png\"}"));
                WaitLogged(run, "insert service info:" + id);
                // Registering writes both rows: the on/off option, which starts at "True", and the
                // id in the service list.
                Assert.Equal(new[] { "True", id }, ServiceRows(id));
                run.Send(AppControlLine("service_unregister=" + id));
                WaitLogged(run, "delete service id:" + id);
            }
            // Checked after the program has ended: unregistering removes the service from both
            // tables.
            Assert.Empty(ServiceRows(id));
        }

        [Fact]
        public void ExpiredNotificationsAreDeletedByTheAlarmAndBeforeTheAppExits()
        {
            string alarmed = "alarm-" + Guid.NewGuid().ToString("N"), aged = "aged-" + Guid.NewGuid().ToString("N");
            // The time stamp an hour in the past, together with the auto-remove setting, makes
            // this notification already expired when the app starts.
            var style = new Notification.ActiveStyle { IsAutoRemove = true };
            style.SetRemoveTime(10, 3);
            var old = new Notification { Title = "Old", Content = "expired an hour ago", Tag = aged, TimeStamp = DateTime.Now.AddHours(-1) };
            old.AddStyle(style);
            NotificationManager.Post(old);
            NotificationManager.Post(new Notification { Title = "Alarm", Content = "expires by its alarm", Tag = alarmed, TimeStamp = DateTime.Now });
            using (var run = StartApp())
            {
                // The app control names the alarmed notification by its unique number and the
                // posting package, the same shape an expiry alarm sends.
                run.Send(AppControlLine("expired_notification=" + Stored(alarmed).UniqueNumber + "," + TestHost.PackageId));
                run.Expect("notification deleted: tag=" + alarmed + " ");
                // The already-aged notification is swept as well, before the app exits on its own.
                run.Expect("notification deleted: tag=" + aged + " ");
                Assert.True(run.WaitForExit(30000), "the app did not exit by itself");
            }
        }

        [Fact]
        public void ResetClearsTheStoreAndTheSharedFilesOnce()
        {
            string tag = "reset-" + Guid.NewGuid().ToString("N");
            NotificationManager.Post(new Notification { Title = "Before", Content = "the reset", Tag = tag, TimeStamp = DateTime.Now });
            Directory.CreateDirectory(SharedDir);
            File.WriteAllText(Path.Combine(SharedDir, "left-over"), "x");
            // Setting the reset key to 0 makes the next app start clear the store and the shared
            // folder, then set the key to 1 so the clearing is not repeated.
            Assert.Equal(0, SystemSettings.SetValueInt(SystemSettingsKey.Reset, 0));
            using (var run = StartApp())
                run.Expect("notifications deleted: all");
            Assert.Null(Stored(tag));
            Assert.False(File.Exists(Path.Combine(SharedDir, "left-over")));
            Assert.Equal(0, SystemSettings.GetValueInt(SystemSettingsKey.Reset, out int reset));
            Assert.Equal(1, reset);
        }

        [Fact]
        public void AfterTheFirstBannerIsHandledTheNextNotificationOfTheServiceShows()
        {
            // The store is emptied first so that each pushed notification is the only banner
            // waiting.
            NotificationListenerManager.DeleteAll();
            using (var run = StartAppAndWait())
            {
                foreach (string title in new[] { "First", "Second" })
                {
                    string id = Guid.NewGuid().ToString("N");
                    // The service program turns the push into a stored notification with
                    // message_id as its tag, and it ends before the app is checked, so only the
                    // store connects the two.
                    using (var service = new ProgramRun("com.quavilor.tv.notification-serviceapp", "Com.Quavilor.TV.NotificationServiceApp.dll"))
                    {
                        service.Send("push {\"x.com.quavilor.data\":{\"x.com.quavilor.tv.message_type\":\"notification\",\"x.com.quavilor.tv.notification\":" +
                            "{\"message_id\":\"" + id + "\",\"title\":\"" + title + "\",\"message\":\"pushed\"}}}");
                        service.Expect("notification posted: tag=" + id + " ");
                    }
                    run.Send("wait 1000");
                    run.Send("dump");
                    run.Expect("text=\"" + title + "\"");
                    // Handling the first banner deletes it; the loop then shows that the second
                    // notification from the same service still reaches the screen.
                    run.Send("key Return");
                    run.Expect("notification deleted: tag=" + id + " ");
                }
            }
        }

        [Fact]
        public void ShowsTheBannerOfANotificationAnotherAppPosts()
        {
            using (var run = new ProgramRun(AppId, "Com.Quavilor.TV.NotificationApp.dll"))
            {
                run.Send("dump");
                run.Expect("RootLayout 'rootLayout'");

                string title = "Update ready " + Guid.NewGuid().ToString("N").Substring(0, 6);
                // No tag is set, so the test keeps the Notification object and deletes it by
                // object in finally.
                var notification = new Notification { Title = title, Content = "Version 2 can be installed", TimeStamp = DateTime.Now };
                NotificationManager.Post(notification);
                try
                {
                    run.Send("wait 1000");
                    run.Send("dump");
                    run.Expect("NotificationBannerView");
                    run.Expect("text=\"" + title + "\"");

                    // Quit asks the program to end and waits up to 30 seconds; the log line then
                    // shows the teardown ran before it stopped.
                    Assert.True(run.Quit(30000), "the app did not quit");
                    Assert.True(run.Logged("Dispose appMain"), "the app quit without its teardown");
                }
                finally
                {
                    NotificationManager.Delete(notification);
                }
            }
        }
    }
}
