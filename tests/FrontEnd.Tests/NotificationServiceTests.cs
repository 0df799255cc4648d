/*
 * Runs the notification service's program end to end: each test starts it through the app host's
 * standard-input commands, feeds it push payloads, app controls, data control requests or clock
 * steps, and checks its printed lines and what it leaves in the notification store, shared files
 * and databases. Payloads are built as JSON strings by Push, IotMessage and ServiceMessage, and
 * Query reads or changes the service databases in SharedDir directly. Tests that change device
 * settings, files or installed packages put them back in finally blocks.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Threading.Tasks;
using Mono.Data.Sqlite;
using Tizen.Applications;
using Tizen.TV.System.Information;
using Xunit;

namespace FrontEnd.Tests
{
    /// <summary>
    /// The notification service (026) as it runs: each test starts the service's program with the app
    /// host's standard-input commands and reads what it prints (notifications, alarms, launch requests,
    /// data control answers) and what it leaves on the device.
    /// </summary>
    public class NotificationServiceTests
    {
        private const string ServiceId = "com.quavilor.tv.notification-serviceapp";
        private const string IotTag = "com.quavilor.notification.iot";
        /// <summary>
        /// Shared folder for downloaded images and the service databases, made from the
        /// TZ_USER_SHARE variable plus "/.notification".
        /// </summary>
        private static readonly string SharedDir = Tizen.System.PlatformConfig.GetEnv("TZ_USER_SHARE") + "/.notification";

        /// <summary>The service's program, started from the apps folder.</summary>
        private static ProgramRun StartService() => new ProgramRun(ServiceId, "Com.Quavilor.TV.NotificationServiceApp.dll");

        private static string Push(string payload) => "push " + payload;

        /// <summary>
        /// Arguments are inserted into the JSON without escaping, so they must not contain quotes
        /// or backslashes.
        /// </summary>
        private static string IotMessage(string code, string deviceName, string deviceType, string text) =>
            "{\"x.com.quavilor.code\":\"" + code + "\",\"x.com.quavilor.data\":{\"dname\":\"" + deviceName + "\",\"dt\":\"" + deviceType +
            "\"},\"x.org.iotivity.ns.contenttext\":\"" + text + "\"}";

        /// <summary>
        /// The type serves as both the message type and the suffix of the key holding the body, so
        /// "notification" gives message_type "notification" with the body under the key ending
        /// ".tv.notification".
        /// </summary>
        private static string ServiceMessage(string type, string body) =>
            "{\"x.com.quavilor.data\":{\"x.com.quavilor.tv.message_type\":\"" + type + "\",\"x.com.quavilor.tv." + type + "\":" + body + "}}";

        /// <summary>
        /// Each row must have at least two string columns, and the first two are returned; callers
        /// also pass delete statements, which return no rows and leave the list empty.
        /// </summary>
        private static List<string[]> Query(string db, string sql, string tag)
        {
            var rows = new List<string[]>();
            using (var connection = new SqliteConnection("Data Source=" + Path.Combine(SharedDir, db)))
            {
                connection.Open();
                using (var command = new SqliteCommand(sql, connection))
                {
                    command.Parameters.AddWithValue("@id", tag);
                    using (var reader = command.ExecuteReader())
                    {
                        while (reader.Read())
                            rows.Add(new[] { reader.GetString(0), reader.GetString(1) });
                    }
                }
            }
            return rows;
        }

        [Fact]
        public void PushedPayloadIsPostedWithItsImagesDownloadedAndRecorded()
        {
            // A listener on port 0 gets a free loopback port from the system; it is stopped at
            // once so that HttpListener can take that port.
            var probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            int port = ((IPEndPoint)probe.LocalEndpoint).Port;
            probe.Stop();
            var images = new Dictionary<string, byte[]> { { "/icon.png", new byte[] { 1, 2, 3 } }, { "/thumb.png", new byte[] { 4, 5 } } };
            using (var server = new HttpListener())
            {
                server.Prefixes.Add("http://127.0.0.1:" + port + "/");
                server.Start();
                // The background task answers exactly as many requests as there are images,
                // picking the bytes by request path; any other path would throw inside the task.
                Task.Run(() =>
                {
                    for (int i = 0; i < images.Count; i++)
                    {
                        var context = server.GetContext();
                        byte[] body = images[context.Request.Url.AbsolutePath];
                        context.Response.OutputStream.Write(body, 0, body.Length);
                        context.Response.Close();
                    }
                });

                string id = Guid.NewGuid().ToString("N");
                // The service builds the tag from the service id followed by the message id, and
                // the downloaded file names from the tag followed by the image file name.
                string tag = "com.example.news" + id;
                using (var run = StartService())
                {
                    run.Send(Push(ServiceMessage("notification", "{\"service_info\":{\"service_id\":\"com.example.news\"},\"message_id\":\"" + id +
                        "\",\"title\":\"Breaking\",\"message\":\"Something happened\",\"main_image\":\"http://127.0.0.1:" + port +
                        "/icon.png\",\"large_image\":\"http://127.0.0.1:" + port + "/thumb.png\"}")));
                    string posted = run.Expect("notification posted: tag=" + tag);
                    Assert.Contains("title=Breaking content=Something happened icon=" + SharedDir + "/" + tag + "icon.png thumbnail=" + SharedDir + "/" + tag + "thumb.png", posted);
                }
                Assert.Equal(images["/icon.png"], File.ReadAllBytes(Path.Combine(SharedDir, tag + "icon.png")));
                Assert.Equal(images["/thumb.png"], File.ReadAllBytes(Path.Combine(SharedDir, tag + "thumb.png")));
                // The resource list records both downloaded paths in a single row for the tag.
                var row = Assert.Single(Query(".resource-list.db", "select icon, thumbnail from resource_list where tag = @id", tag));
                Assert.Equal(new[] { SharedDir + "/" + tag + "icon.png", SharedDir + "/" + tag + "thumb.png" }, row);
            }
        }

        [Fact]
        public void SmartThingsMessagePostsOnlyWhiteListedCodesWithTheDeviceIcon()
        {
            using (var run = StartService())
            {
                // door_unlocked is not white-listed; the short wait and the next message show it
                // was skipped, since the first posted IoT tag seen is the washer's.
                run.Send(Push(IotMessage("door_unlocked", "Front door", "oic.d.smartlock", "The door was unlocked")));
                run.Send("wait 500");
                run.Send(Push(IotMessage("washer_finished", "Laundry washer", "oic.d.washer", "Washing is done")));
                string washer = run.Expect("tag=" + IotTag + "washer_finished ");
                Assert.Matches("title=Laundry washer content=Washing is done icon=.*/st_ic_device_washer.svg ", washer);
                // A remindable code gets a snooze button whose app control returns to the service
                // with the remind key set to the notification's tag.
                Assert.EndsWith("buttons=[Close | 30 Min Snooze -> app=" + ServiceId + " KEY_NOTIFICATION_REMIND_REQUESTED=" + IotTag + "washer_finished]", washer);

                run.Send(Push(IotMessage("doorbell_pressed", "Doorbell", "x.com.st.d.doorbell", "Someone is at the door")));
                string doorbell = run.Expect("tag=" + IotTag + "doorbell_pressed ");
                // The doorbell code is not remindable, so Close is its only button.
                Assert.Matches("icon=.*/st_ic_device_door_bell.svg buttons=\\[Close\\]$", doorbell);
            }
            // Read after the service ended, the store must not hold the skipped code's
            // notification.
            Assert.DoesNotContain(NotificationEventListenerTags(), t => t == IotTag + "door_unlocked");
        }

        [Fact]
        public void ServerWhiteListIsUsedOnlyWhenItsVersionIsNotOlderThanTheBundledOne()
        {
            string serverList = Path.Combine(SharedDir, "data", "whitelist");
            Directory.CreateDirectory(Path.GetDirectoryName(serverList));
            try
            {
                // With version 5 the server list replaces the bundled one, so the feeder code is
                // posted first; with version 0 it is ignored, the feeder code is skipped, and the
                // washer's is the first IoT tag.
                foreach (int version in new[] { 5, 0 })
                {
                    File.WriteAllText(serverList, "{\"version\":" + version + ",\"allowed_code_list\":[\"pet_feeder_empty\"],\"remindable_code_list\":[]}");
                    using (var run = StartService())
                    {
                        run.Send(Push(IotMessage("pet_feeder_empty", "Feeder", "oic.d.feeder", "The feeder is empty")));
                        run.Send("wait 500");
                        run.Send(Push(IotMessage("washer_finished", "Laundry washer", "oic.d.washer", "Washing is done")));
                        string posted = run.Expect("tag=" + IotTag);
                        Assert.Contains("tag=" + IotTag + (version == 5 ? "pet_feeder_empty " : "washer_finished "), posted);
                    }
                }
            }
            finally
            {
                File.Delete(serverList);
            }
        }

        private static IEnumerable<string> NotificationEventListenerTags() =>
            Tizen.Applications.NotificationEventListener.NotificationListenerManager.GetList().Select(n => n.Tag);

        [Fact]
        public void RemindPostsTheNotificationAgainWhenDueAndCancelRemovesIt()
        {
            string tag = IotTag + "dryer_finished";
            string remind = "appcontrol " + AppControlOperations.Default + " KEY_NOTIFICATION_REMIND_REQUESTED=" + tag;
            string message = Push(IotMessage("dryer_finished", "Dryer", "oic.d.dryer", "Drying is done"));
            using (var run = StartService())
            {
                run.Send(message);
                run.Expect("tag=" + tag + " ");
                // The remind app control deletes the shown notification and sets an alarm to post
                // it again.
                run.Send(remind);
                run.Expect("alarm set: ");
                run.Expect("notification deleted: tag=" + tag + " ");
                // The simulated clock is moved 1000 s and then 800 s more, 1800 s in all, matching
                // the 30-minute snooze; the alarm fires only after the second step.
                run.Send("clock 1000");
                run.Expect("clock: 1000 s passed");
                run.Send("clock 800");
                run.Expect("alarm fired: ");
                run.Expect("notification posted: tag=" + tag + " ");

                // Reminding again, then receiving the same message before the alarm is due,
                // cancels the alarm and posts the notification at once.
                run.Send(remind);
                run.Expect("notification deleted: tag=" + tag + " ");
                run.Send(message);
                run.Expect("alarm canceled: ");
                run.Expect("notification posted: tag=" + tag + " ");
                run.Send("clock 1800");
                run.Expect("clock: 1800 s passed");
                run.Send("wait 300");
                // Disposing ends the program so that Seen holds all of its output; no alarm may
                // fire after the cancel, even though the full 1800 s has passed.
                run.Dispose();
                Assert.DoesNotContain(run.Seen.SkipWhile(l => !l.StartsWith("alarm canceled")), l => l.StartsWith("alarm fired"));
            }
        }

        /// <summary>Installs a package of one app; with a service file, its metadata asks to be registered.</summary>
        private static string InstallApp(string appId, string serviceJson)
        {
            // The package gets a shared/res folder; only when a service file is given does the
            // manifest carry the metadata entry pointing to it.
            string dir = AppHost.PackageRoot(appId);
            Directory.CreateDirectory(Path.Combine(dir, "shared", "res"));
            string metadata = "";
            if (serviceJson != null)
            {
                File.WriteAllText(Path.Combine(dir, "shared", "res", "noti_service.json"), serviceJson);
                metadata = "<metadata key=\"http://quavilor.com/tv/metadata/register_noti_service\" value=\"noti_service.json\"/>";
            }
            File.WriteAllText(Path.Combine(dir, "tizen-manifest.xml"),
                "<manifest package=\"" + appId + "\"><ui-application appid=\"" + appId + "\">" + metadata + "</ui-application></manifest>");
            return dir;
        }

        /// <summary>
        /// Returns the service_name column of the one matching row, or null when the service is not
        /// registered.
        /// </summary>
        private static string ServiceName(string serviceId) =>
            Query(".notification-serviceapp.db", "select service_id, service_name from service_info where service_id = @id", serviceId).SingleOrDefault()?[1];

        [Fact]
        public void ServiceRegistryRegistersTheInstalledAppsThatAskForIt()
        {
            string id = Guid.NewGuid().ToString("N").Substring(0, 8);
            string one = "org.tests.news" + id, other = "org.tests.sports" + id, none = "org.tests.plain" + id;
            var dirs = new[]
            {
                InstallApp(one, "{\"service_id\":\"" + one + "\",\"service_name\":\"News\"}"),
                InstallApp(other, "{\"service_id\":\"" + other + "\",\"service_name\":\"Sports\"}"),
                InstallApp(none, null),
            };
            try
            {
                // The default disclaimer agreement is set before the service starts, as
                // registration runs with it in place.
                Assert.Equal(0, SystemSettings.SetValueInt(SystemSettingsKey.System_DefaultDisclaimerAgree, 1));
                using (var run = StartService())
                {
                    // An appid app control registers only that app's service, so the other
                    // installed app stays unregistered until the scan.
                    run.Send("appcontrol " + AppControlOperations.Default + " appid=" + one);
                    run.Send("wait 300");
                }
                Assert.Equal("News", ServiceName(one));
                Assert.Null(ServiceName(other));

                using (var run = StartService())
                {
                    // scan_package_info goes through every installed package and registers only
                    // those whose metadata asks for it.
                    run.Send("appcontrol " + AppControlOperations.Default + " cmd=scan_package_info");
                    run.Send("wait 300");
                }
                Assert.Equal("Sports", ServiceName(other));
                Assert.Null(ServiceName(none));
            }
            finally
            {
                // Package folders and both service tables are cleaned whether the test passed or
                // not.
                foreach (var dir in dirs)
                    Directory.Delete(dir, true);
                foreach (var service in new[] { one, other })
                {
                    Query(".notification-serviceapp.db", "delete from service_info where service_id = @id", service);
                    Query(".notification-serviceapp.db", "delete from service_list where service_id = @id", service);
                }
            }
        }

        [Fact]
        public void DataControlProviderAnswersGetAddAndRemoveFromTheServiceDb()
        {
            string id = "org.tests.dc" + Guid.NewGuid().ToString("N");
            using (var run = StartService())
            {
                run.Send("datacontrol _SERVICE_ID_ add service_id " + id);
                // The first add succeeds; the same add a second time answers False because the id
                // is already present.
                Assert.EndsWith(": result=True", run.Expect("datacontrol _SERVICE_ID_ add service_id " + id + ":"));
                run.Send("datacontrol _SERVICE_ID_ add service_id " + id);
                Assert.EndsWith(": result=False", run.Expect("datacontrol _SERVICE_ID_ add service_id " + id + ":"));
                run.Send("datacontrol _SERVICE_ID_ get service_id");
                Assert.Contains("service_id=" + id, run.Expect("datacontrol _SERVICE_ID_ get service_id:"));
                run.Send("datacontrol _SERVICE_ID_ get service_name");
                // Under _SERVICE_ID_ only service ids are kept, so asking for service_name returns
                // False and no values.
                Assert.EndsWith(": result=False values=[]", run.Expect("datacontrol _SERVICE_ID_ get service_name:"));

                // The service's server registers its record; a remove takes the service away.
                run.Send(Push(ServiceMessage("action", "{\"action_type\":\"service_register\",\"service_info\":{\"service_id\":\"" + id + "\",\"service_name\":\"Quiz\"}}")));
                run.Send("wait 1000");
                run.Send("datacontrol " + id + " get service_name");
                Assert.EndsWith(": result=True values=[service_name=Quiz]", run.Expect("datacontrol " + id + " get service_name:"));
                run.Send("datacontrol _SERVICE_ID_ remove service_id " + id);
                Assert.EndsWith(": result=True", run.Expect("datacontrol _SERVICE_ID_ remove service_id " + id + ":"));
                run.Send("datacontrol _SERVICE_ID_ get service_id");
                Assert.DoesNotContain("service_id=" + id, run.Expect("datacontrol _SERVICE_ID_ get service_id:"));
            }
            Assert.Null(ServiceName(id));
        }

        [Fact]
        public void ActionMessagesAndTuneDeeplinkAppControlsEndInTheirLaunchRequest()
        {
            using (var run = StartService())
            {
                run.Send(Push(ServiceMessage("action", "{\"action_type\":\"launch\",\"launch_info\":{\"launch_appid\":\"com.example.weather\"," +
                    "\"launch_params\":{\"launch_uri\":\"weather://today\",\"launch_args\":[{\"key\":\"city\",\"value\":\"Seoul\"}]}}}")));
                // A launch action becomes a launch request for its app id, with the uri and each
                // key-value argument appended.
                Assert.EndsWith(" app=com.example.weather uri=weather://today city=Seoul", run.Expect("launch request: "));
                run.Send(Push(ServiceMessage("action", "{\"action_type\":\"tune\",\"tune_info\":{\"tune_type\":\"antenna\",\"tune_major\":\"7\",\"tune_minor\":\"1\",\"tune_sourceid\":\"1001\"}}")));
                // An antenna tune is sent to the TV viewer, with the major, minor and source id
                // passed as Major, Minor and ServiceId.
                Assert.EndsWith(" app=org.tizen.tv-viewer tune_type=antenna Major=7 Minor=1 ServiceId=1001", run.Expect("launch request: "));
                run.Send("appcontrol " + AppControlOperations.Default + " NotiEvent=Tune tune_type=rvu Channel=11");
                // NotiEvent app controls are answered the same way: Tune passes its arguments on
                // to the viewer, and Deeplink launches the app given by Appld with its content id.
                Assert.EndsWith(" app=org.tizen.tv-viewer tune_type=rvu Channel=11", run.Expect("launch request: "));
                run.Send("appcontrol " + AppControlOperations.Default + " NotiEvent=Deeplink Appld=com.example.movies ContentId=m456");
                Assert.EndsWith(" app=com.example.movies ContentId=m456", run.Expect("launch request: "));
            }
        }

        [Fact]
        public void FactoryResetDeletesEveryNotificationAndTheSharedFiles()
        {
            string id = Guid.NewGuid().ToString("N");
            using (var run = StartService())
            {
                run.Send(Push(ServiceMessage("notification", "{\"message_id\":\"" + id + "\",\"title\":\"Before\",\"message\":\"reset\"}")));
                run.Expect("notification posted: tag=" + id + " ");
            }
            File.WriteAllText(Path.Combine(SharedDir, "left-over"), "x");
            // Setting the key to 0 marks a factory reset in progress; the next service start
            // deletes every notification and the shared files, then sets the key to 1.
            Assert.Equal(0, SystemSettings.SetValueInt(SystemSettingsKey.FactoryResetUnderProcessing, 0));

            using (var run = StartService())
                run.Expect("notifications deleted: all");

            Assert.DoesNotContain(NotificationEventListenerTags(), t => t == id);
            Assert.False(File.Exists(Path.Combine(SharedDir, "left-over")));
            Assert.Equal(0, SystemSettings.GetValueInt(SystemSettingsKey.FactoryResetUnderProcessing, out int underProcessing));
            Assert.Equal(1, underProcessing);
        }

        [Fact]
        public void ServiceExitsByItselfOnceNoWorkIsPending()
        {
            string id = Guid.NewGuid().ToString("N");
            using (var run = StartService())
            {
                // Timing starts before the push, so the elapsed time covers the work and the idle
                // time up to the exit; an exit sooner than 4 s or later than 30 s fails.
                var clock = Stopwatch.StartNew();
                run.Send(Push(ServiceMessage("notification", "{\"message_id\":\"" + id + "\",\"title\":\"Last\",\"message\":\"work\"}")));
                run.Expect("notification posted: tag=" + id + " ");
                Assert.True(run.WaitForExit(30000), "the service did not exit by itself");
                Assert.InRange(clock.Elapsed.TotalSeconds, 4, 30);
            }
        }
    }
}
