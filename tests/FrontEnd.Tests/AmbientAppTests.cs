using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;
using System.Threading;
using Tizen.Applications;
using Tizen.TV.DownloadableApplications;
using Tizen.TV.Service.CoBA.Common;
using Tizen.TV.System;
using Tizen.TV.System.DisplayRotator;
using Xunit;

namespace FrontEnd.Tests
{
    /// <summary>
    /// The ambient portrait app (001) as it runs: its program started from the apps folder with the app
    /// host's commands, with its presentation (023, 002, 003) and the clock component (006, 029, 082) loaded
    /// from their packages.
    /// </summary>
    // Run apart from the tests that rotate the display or change the disclaimer setting the app reads.
    [Collection("Display and disclaimer")]
    public class AmbientAppTests
    {
        private const string AppId = "com.quavilor.tv.aod";
        private const string Program = "Com.Quavilor.TV.Aod.dll";
        private const string Data = "/home/owner/apps_rw/" + AppId + "/data";

        /// <summary>
        /// The program as a newly installed app starts it: no status JSON of an earlier run (whose last focus
        /// would be put back; the device's status key is shared with other tests) and an empty data folder
        /// (an earlier run's clock faces, caches and package paths, which may be another checkout's, stay out).
        /// </summary>
        private static ProgramRun StartFresh(DisplayRotatorOrientation orientation = DisplayRotatorOrientation.Landscape)
        {
            Vconf.SetString("db/portland/status", "");
            foreach (string entry in Directory.Exists(Data) ? Directory.GetFileSystemEntries(Data) : new string[0])
            {
                if (Directory.Exists(entry))
                    Directory.Delete(entry, true);
                else
                    File.Delete(entry);
            }
            Rotate(orientation);
            return new ProgramRun(AppId, Program);
        }

        /// <summary>The TV's stand turns the screen (the rotator tells every program that listens).</summary>
        private static void Rotate(DisplayRotatorOrientation orientation) => new DisplayRotator().Orientation = orientation;

        /// <summary>The window manager shows (1) or hides (0) a dim window over the screen.</summary>
        [DllImport("libscreen-controller.so", EntryPoint = "screen_controller_set_status")]
        private static extern int SetDimWindow(int kind, int status);

        /// <summary>The screen manager's state of the name, once it has the value expected.</summary>
        private static void ExpectScreenManager(string name, int expected, int timeoutMs = 30000)
        {
            string state = Path.Combine(AppHost.DeviceRoot, "screen-manager", "state");
            var until = DateTime.UtcNow.AddMilliseconds(timeoutMs);
            string line = null;
            while (DateTime.UtcNow < until)
            {
                line = File.ReadAllLines(state).FirstOrDefault(l => l.StartsWith(name + "="));
                if (line == name + "=" + expected)
                    return;
                Thread.Sleep(200);
            }
            throw new Xunit.Sdk.XunitException("screen manager: " + line + ", expected " + expected);
        }

        /// <summary>The ambient screen's state: 0 none, 1 full power.</summary>
        private static void ExpectAmbientState(int expected) => ExpectScreenManager("ambient_screen_state", expected);

        /// <summary>The Bluetooth scanner reports a phone near the TV (0).</summary>
        [DllImport("libscreen-manager.so", EntryPoint = "screen_manager_report_mobile_detection")]
        private static extern int ReportMobileDetection(int state);

        /// <summary>A clock face that the store server holds (a web app package, as the TV's store has it); its package.</summary>
        private static string PutClockFaceInStore(string storeId)
        {
            string package = "C" + storeId.Substring(4);
            string store = Path.Combine(AppHost.DeviceRoot, "was", "store", storeId);
            Directory.CreateDirectory(store);
            File.WriteAllText(Path.Combine(store, "config.xml"),
                "<widget xmlns=\"http://www.w3.org/ns/widgets\" xmlns:tizen=\"http://tizen.org/ns/widgets\" version=\"1.0.0\">" +
                "<tizen:application id=\"" + package + ".Clock\" package=\"" + package + "\"/><name>Neon Clock</name></widget>");
            File.WriteAllText(Path.Combine(store, "index.html"), "<html><body>clock</body></html>");
            return package;
        }

        /// <summary>The face is installed on the TV (from the store, as its app does).</summary>
        private static void InstallClockFace(string storeId)
        {
            using (var done = new ManualResetEventSlim())
            {
                new AppManager().Install(new InstallControl(storeId), (id, type, progress, error, data) =>
                {
                    if (type == AppManager.CallBackEventType.WAS_EVENT_INSTALL_SUCCESS)
                        done.Set();
                });
                Assert.True(done.Wait(15000), "the face was not installed");
            }
        }

        /// <summary>
        /// The ambient server, at the setting that names it: its placement lists the clock faces (with their
        /// preview images, which it serves too); the requests are kept.
        /// </summary>
        private static LocalServer PlacementServer(System.Collections.Concurrent.ConcurrentQueue<string> requested, params string[] faces) =>
            new LocalServer(context =>
            {
                requested.Enqueue(context.Request.Url.PathAndQuery);
                string path = context.Request.Url.AbsolutePath;
                string root = context.Request.Url.GetLeftPart(UriPartial.Authority);
                byte[] reply = path == "/ciel/ambient/v2/store/placement" ? System.Text.Encoding.UTF8.GetBytes(
                    "{\"rsp\":{\"stat\":\"ok\",\"items\":[{\"item_type\":\"app\",\"item_attribute\":\"category|appid_3201901017676\",\"sub_items\":[" +
                    string.Join(",", faces.Select(face => "{\"item_id\":\"" + face + "\",\"item_detail\":{\"item_name\":\"Neon Clock\",\"item_url\":{\"icon\":\"" +
                        root + "/preview/" + face + "_{w}x{h}.png\",\"mobile2\":\"\"}}}")) + "]}]}}")
                    : path.StartsWith("/preview/") ? Convert.FromBase64String("iVBORw0KGgoAAAANSUhEUgAAAAEAAAABCAYAAAAfFcSJAAAADUlEQVR42mP8z8BQDwAEhQGAhKmMIQAAAABJRU5ErkJggg==")
                    : System.Text.Encoding.UTF8.GetBytes("{\"rsp\":{\"stat\":\"fail\"}}");
                context.Response.OutputStream.Write(reply, 0, reply.Length);
            });

        private static void RemoveClockFace(string storeId, string package)
        {
            Directory.Delete(Path.Combine(AppHost.DeviceRoot, "was", "store", storeId), true);
            if (Directory.Exists(AppHost.PackageRoot(package)))
                new AppManager().Uninstall(new InstallControl(storeId), (id, type, progress, error, data) => { });
        }

        /// <summary>
        /// The faces in the store and installed, listed by the placement server at the setting that names it,
        /// with the terms agreed: the body runs with the server's requests, then all is put back.
        /// </summary>
        private static void WithPlacedFaces(Action<System.Collections.Concurrent.ConcurrentQueue<string>> body, params string[] faces)
        {
            string[] packages = faces.Select(PutClockFaceInStore).ToArray();
            var requested = new System.Collections.Concurrent.ConcurrentQueue<string>();
            using (var server = PlacementServer(requested, faces))
            {
                Vconf.SetString("rtc/db/comss/gpmurl/ciel", server.Root);
                FSConfigAdapter.GetInstance().GetConfigInt(FSConfigAdapter.IntKey.DefaultDisclaimerAgree, out int agreed);
                FSConfigAdapter.GetInstance().SetConfigInt(FSConfigAdapter.IntKey.DefaultDisclaimerAgree, 1);
                try
                {
                    foreach (string face in faces)
                        InstallClockFace(face);
                    body(requested);
                }
                finally
                {
                    FSConfigAdapter.GetInstance().SetConfigInt(FSConfigAdapter.IntKey.DefaultDisclaimerAgree, agreed);
                    for (int i = 0; i < faces.Length; i++)
                        RemoveClockFace(faces[i], packages[i]);
                }
            }
        }

        /// <summary>Whether the settings cache (.AodSettingCache, kept in two files in turn) holds the text.</summary>
        private static bool SettingsCacheHolds(string text)
        {
            foreach (string file in Directory.GetFiles(Data, ".AodSettingCache*"))
            {
                try
                {
                    using (var reader = new StreamReader(new FileStream(file, FileMode.Open, FileAccess.Read, FileShare.ReadWrite | FileShare.Delete)))
                        if (reader.ReadToEnd().Contains(text))
                            return true;
                }
                catch (IOException)
                {
                    // Being written: read at the next try.
                }
            }
            return false;
        }

        /// <summary>The phone's JSON on the channel "aodBrowser", and the TV's reply.</summary>
        private static string Phone(ProgramRun run, string json)
        {
            run.Send("iot aodBrowser " + json);
            return run.Expect("iot aodBrowser: ");
        }

        /// <summary>The ambient status JSON's field, once it has the value expected.</summary>
        private static void ExpectStatus(string field, string expected, int timeoutMs = 30000)
        {
            var until = DateTime.UtcNow.AddMilliseconds(timeoutMs);
            string status = null;
            while (DateTime.UtcNow < until)
            {
                status = Vconf.GetString("db/portland/status");
                if (!string.IsNullOrEmpty(status) && (string)Newtonsoft.Json.Linq.JObject.Parse(status)[field] == expected)
                    return;
                Thread.Sleep(200);
            }
            throw new Xunit.Sdk.XunitException("status: " + status + ", expected " + field + "=" + expected);
        }

        /// <summary>The line of the clock's preview page, which shows the screen is built.</summary>
        private const string Shown = "text=\"Elevator\"";

        /// <summary>The window's view tree, once it holds the line that shows the screen is built.</summary>
        private static List<string> DumpWhen(ProgramRun run, string shown, int timeoutMs = 60000)
        {
            var until = DateTime.UtcNow.AddMilliseconds(timeoutMs);
            while (DateTime.UtcNow < until)
            {
                run.Send("dump");
                var lines = new List<string>();
                while (run.TryReadLine(out var line, 1000))
                    lines.Add(line);
                // The last tree printed (each starts with its window's line; an earlier dump may come late).
                lines = lines.Skip(lines.FindLastIndex(l => l.StartsWith("Window "))).ToList();
                if (lines.Any(l => l.Contains(shown)))
                    return lines;
                run.Send("wait 500");
            }
            throw new Xunit.Sdk.XunitException("the window never showed \"" + shown + "\"; last log lines:\n" +
                string.Join("\n", run.Log.Skip(Math.Max(0, run.Log.Count - 30))));
        }

        [Fact]
        public void StartShowsThePortraitScreenAndWritesTheReadyMark()
        {
            var started = DateTime.Now.AddSeconds(-1);
            using (var run = StartFresh())
            {
                // The clock category's preview page, with its title, over the background; the launcher
                // list below holds one item a category.
                var tree = DumpWhen(run, Shown);
                Assert.Contains(tree, line => line.Contains("LinearView 'AcceleratorPageView[0].List'"));
                Assert.Contains(tree, line => line.Contains("TextLabel") && line.Contains("text=\"Clock Layer\""));
                Assert.Contains(tree, line => line.EndsWith("/com.quavilor.tv.coba.aodview/shared/res/portland_common_bg.png"));
                int launcher = tree.FindIndex(line => line.Contains("LinearView 'LauncherView'"));
                Assert.True(launcher > 0, "no launcher list");
                Assert.Equal(2, tree.Skip(launcher).Count(line => line.Contains("DummyView")));
                Assert.True(File.GetLastWriteTime("/run/user/5001/.aod_ready") >= started, "the ready mark was not written");
            }
        }

        [Fact]
        public void LaunchModesShowAndLowerTheWindowAndPauseTurnsTheAmbientScreenOff()
        {
            using (var run = StartFresh())
            {
                Assert.Equal("Window shown", DumpWhen(run, Shown)[0]);

                // Lowered under the landscape app that comes to the front, and shown on top again.
                run.Send("appcontrol http://tizen.org/appcontrol/operation/default mode=lower type=on_landscape");
                Assert.Equal("Window lowered", DumpWhen(run, "Window ")[0]);
                run.Send("appcontrol http://tizen.org/appcontrol/operation/default mode=activate");
                Assert.Equal("Window shown", DumpWhen(run, "Window ")[0]);

                // In portrait the focused window turns the ambient screen on; leaving the front turns it off.
                Rotate(DisplayRotatorOrientation.Portrait);
                ExpectAmbientState(1);
                run.Send("pause");
                ExpectAmbientState(0);
            }
        }

        [Fact]
        public void RotationAndTheDimWindowTurnTheAmbientScreenAndLandscapeBeforeSetupLaunchesTheWizard()
        {
            Vconf.SetInt("db/wizard/oobe_ending_status", 0);
            using (var run = StartFresh(DisplayRotatorOrientation.Portrait))
            {
                DumpWhen(run, Shown);
                ExpectAmbientState(1);
                SetDimWindow(0, 1);
                ExpectAmbientState(0);
                SetDimWindow(0, 0);
                ExpectAmbientState(1);

                // The wizard that landscape launches comes to the front (the full-screen app).
                Rotate(DisplayRotatorOrientation.Landscape);
                run.Expect("app=org.tizen.wizard type=TV_SETUP mode=popup_continue");
                ExpectAmbientState(0);
            }
        }

        [Fact]
        public void PhoneCommandsGetTheirRepliesAndUpdateContentAppInstallsAndFocusesTheClock()
        {
            string storeId = "3201" + Guid.NewGuid().ToString("N").Substring(0, 9);
            string package = PutClockFaceInStore(storeId);
            try
            {
                using (var run = StartFresh())
                {
                    DumpWhen(run, Shown);
                    Assert.Contains("\"version\": \"1.0\",   \"request_id\": \"1\"", Phone(run, "{\"request\":\"api_version\",\"request_id\":\"1\"}"));
                    string info = Phone(run, "{\"request\":\"tv_information\",\"request_id\":\"2\"}");
                    Assert.Contains("\"lifeStyleType\": \"portland\"", info);
                    Assert.Contains("\"event\": \"tv_information\"", info);

                    string setting = Phone(run, "{\"request\":\"update_setting\",\"request_id\":\"3\",\"function\":\"overlaid_info\",\"value\":\"Y\"}");
                    Assert.Contains("\"stat\": \"ok\",   \"request_id\": \"3\",   \"event\": \"update_setting\"", setting);
                    ExpectStatus("overlaid_info", "Y");
                    Assert.Contains("\"event\": \"current_status\"", Phone(run, "{\"request\":\"current_status\",\"request_id\":\"4\"}"));

                    // The clock category installs the face, adds it to its row and focuses it.
                    string content = Phone(run, "{\"request\":\"update_content_app\",\"request_id\":\"5\",\"item_attr\":\"clock_3201901017676\",\"item_id\":\"" + storeId + "\"}");
                    Assert.Contains("\"current_app_id\": \"" + storeId + "\",   \"stat\": \"ok\",   \"request_id\": \"5\",   \"event\": \"update_content_app\"", content);
                    Assert.True(Directory.Exists(AppHost.PackageRoot(package)), "the clock face was not installed");
                    ExpectStatus("lastPreviewFocus", "s/clock.layer.preview@" + storeId);
                }
            }
            finally
            {
                RemoveClockFace(storeId, package);
            }
        }
    

        [Fact]
        public void SettingsAreKeptInTheirCacheMirroredToTheStatusAndSyncedWithTheServer()
        {
            // The ambient server: it supports the portrait mode, takes the settings posted to it and places no clock faces.
            var posted = new System.Collections.Concurrent.ConcurrentQueue<string>();
            using (var server = new LocalServer(context =>
            {
                string body = new StreamReader(context.Request.InputStream).ReadToEnd();
                if (context.Request.Url.AbsolutePath == "/ciel/ambient/v3/config/ambientsetting")
                    posted.Enqueue(body);
                byte[] reply = System.Text.Encoding.UTF8.GetBytes(context.Request.Url.AbsolutePath == "/ciel/ambient/v3/config" ?
                    "{\"rsp\":{\"stat\":\"ok\",\"mode\":[\"aod\"]}}" : "{\"rsp\":{\"stat\":\"ok\",\"items\":[]}}");
                context.Response.OutputStream.Write(reply, 0, reply.Length);
            }))
            {
                Vconf.SetString("rtc/db/comss/gpmurl/ciel", server.Root);
                FSConfigAdapter.GetInstance().GetConfigInt(FSConfigAdapter.IntKey.DefaultDisclaimerAgree, out int agreed);
                FSConfigAdapter.GetInstance().SetConfigInt(FSConfigAdapter.IntKey.DefaultDisclaimerAgree, 1);
                try
                {
                    using (var run = StartFresh())
                    {
                        DumpWhen(run, Shown);
                        ExpectStatus("ambient_config", "Y");
                        Assert.True(SpinWait.SpinUntil(() => posted.Count > 0, 30000), "the settings were not posted");

                        // A setting the phone changes is kept, mirrored and posted again.
                        Phone(run, "{\"request\":\"update_setting\",\"request_id\":\"7\",\"function\":\"off_timer\",\"value\":\"2\"}");
                        ExpectStatus("off_timer_time", "2");
                        Assert.True(SpinWait.SpinUntil(() => posted.Any(p => p.Contains("\"off_timer_time\": \"2\"")), 30000), "the change was not posted");
                        string last = posted.Last();
                        var settings = Newtonsoft.Json.Linq.JObject.Parse(last);
                        Assert.Equal(10, settings.Properties().Count(p => p.Name != "attribute") + ((Newtonsoft.Json.Linq.JObject)settings["attribute"]).Count);
                        Assert.True(SpinWait.SpinUntil(() => SettingsCacheHolds("\"off_timer_time\":\"2\""), 30000), "the change was not kept");
                    }
                }
                finally
                {
                    FSConfigAdapter.GetInstance().SetConfigInt(FSConfigAdapter.IntKey.DefaultDisclaimerAgree, agreed);
                }
            }
        }
    

        [Fact]
        public void ASettingChangedAfterParentalControlIsTurnedOffIsKeptWithTheOthers()
        {
            // Parental control is on at the start; turned off while the app runs, it drops the settings in memory.
            Vconf.GetInt("db/setappl/parental_control", out int parental);
            Vconf.SetInt("db/setappl/parental_control", 1);
            try
            {
                using (var run = StartFresh())
                {
                    DumpWhen(run, Shown);
                    Assert.True(SpinWait.SpinUntil(() => SettingsCacheHolds("\"off_timer_time\":\"4\""), 30000), "the settings were not kept");
                    Vconf.SetInt("db/setappl/parental_control", 0);
                    run.Send("wait 2000");

                    // The phone's change then is applied to the kept settings and saved, not an empty cache.
                    Phone(run, "{\"request\":\"update_setting\",\"request_id\":\"11\",\"function\":\"off_timer\",\"value\":\"2\"}");
                    Assert.True(SpinWait.SpinUntil(() => SettingsCacheHolds("\"off_timer_time\":\"2\""), 30000), "the change was not kept");
                }
            }
            finally
            {
                Vconf.SetInt("db/setappl/parental_control", parental);
            }
        }
    

        [Fact]
        public void AShowListThatCannotBeReadGivesTheDefaultFaceAgain()
        {
            string showList = Data + "/clock/json/seroclockshowlist.json";
            using (var run = StartFresh())
            {
                DumpWhen(run, Shown);
                Assert.True(SpinWait.SpinUntil(() => File.Exists(showList), 30000), "the show list was not written");
            }

            // The list was left empty (the TV went off while it was written): the next start writes the default face.
            File.WriteAllText(showList, "");
            using (var run = new ProgramRun(AppId, Program))
            {
                Assert.True(SpinWait.SpinUntil(() =>
                {
                    try
                    {
                        return File.ReadAllText(showList).Contains("3201904018125");
                    }
                    catch (IOException)
                    {
                        return false;
                    }
                }, 60000), "the default face was not put back");
            }
        }
    

        [Fact]
        public void WhenTheOffTimerEndsTheWelcomeModeIsLaunched()
        {
            using (var run = StartFresh(DisplayRotatorOrientation.Portrait))
            {
                DumpWhen(run, Shown);
                ExpectStatus("off_timer", "Y");
                ExpectAmbientState(1);
                // The ambient screen's off timer counts whole hours: a day passes.
                run.Send("clock 86400");
                run.Expect("launch request: operation= app=org.tizen.welcome-mode");
            }
        }
    

        [Fact]
        public void WidgetShowsTheLoadingOverlayAndTheBleNotificationWhoseAnswerReachesTheScreenManager()
        {
            string storeId = "3201" + Guid.NewGuid().ToString("N").Substring(0, 9);
            string package = PutClockFaceInStore(storeId);
            try
            {
                using (var run = StartFresh())
                {
                    DumpWhen(run, Shown);
                    // The widget is loaded a while after the start.
                    Assert.True(SpinWait.SpinUntil(() => run.Logged("command:update_aod_loading"), 40000), "the widget was not loaded");

                    // A face that the phone asks for is downloaded under the loading overlay (shown while the download
                    // runs, too briefly here for a dump); the phone's cancel hides it.
                    Phone(run, "{\"request\":\"update_content_app\",\"request_id\":\"8\",\"item_attr\":\"clock_3201901017676\",\"item_id\":\"" + storeId + "\"}");
                    Assert.True(SpinWait.SpinUntil(() => run.Logged("Show _runApp:" + storeId) && run.Logged("opacityEnter play"), 20000), "the overlay was not shown");
                    run.Send("iot aodBrowser {\"request\":\"cancel_photo_update\",\"request_id\":\"9\"}");
                    Assert.True(SpinWait.SpinUntil(() => run.Logged("LoadingView hide"), 20000), "the overlay was not hidden");
                    Assert.DoesNotContain(DumpWhen(run, "Window "), line => line.Contains("Downloading content"));

                    // A phone comes near: the popup with its two buttons; the Yes button's answer.
                    ReportMobileDetection(0);
                    string popup = run.Expect("notification posted:");
                    Assert.Contains("title=The Portland", popup);
                    Assert.Contains("buttons=[No -> app=" + AppId + " ble_notipopup_operation=cancel | Yes -> app=" + AppId + " ble_notipopup_operation=close]", popup);
                    run.Send("appcontrol http://tizen.org/appcontrol/operation/default ble_notipopup_operation=close");
                    ExpectScreenManager("notification_result", 1);
                }
            }
            finally
            {
                RemoveClockFace(storeId, package);
            }
        }
    

        [Fact]
        public void AutoBluetoothLaunchesTheBluetoothAppAnswersThePhoneAndForwardsTheAutoConnectList()
        {
            using (var run = StartFresh())
            {
                DumpWhen(run, Shown);
                string reply = Phone(run, "{\"request\":\"auto_bt_connection\",\"request_id\":\"10\",\"mobile_list\":[\"AA:BB\"]}");
                Assert.Contains("\"request_id\": \"10\",   \"event\": \"auto_bt_connection\",   \"stat\": \"ok\"", reply);
                // Launched before the reply, with the phone's message (printed over several lines).
                int launch = run.Seen.FindIndex(l => l.StartsWith("launch request: operation= app=org.tizen.btapp cmd=auto_connect data={"));
                Assert.True(launch >= 0, "the Bluetooth app was not launched");
                Assert.Contains(run.Seen.Skip(launch), l => l.Trim() == "\"AA:BB\"");

                // The Bluetooth app changes its list of phones to connect; the settings take it.
                string list = "[\"CC:DD:" + Guid.NewGuid().ToString("N").Substring(0, 4) + "\"]";
                Vconf.SetString("db/btapp/auto_connect_mobile_list", list);
                string stored = "\"auto_bt_connection_list\":" + Newtonsoft.Json.JsonConvert.SerializeObject(list);
                Assert.True(SpinWait.SpinUntil(() => SettingsCacheHolds(stored), 30000), "the list did not reach the settings");
            }
        }
    

        [Fact]
        public void FullViewShowsTheVivClockAndTheClockRowTakesTheInstalledFacesOfThePlacementServer()
        {
            string storeId = "3201" + Guid.NewGuid().ToString("N").Substring(0, 9);
            WithPlacedFaces(requested =>
            {
                using (var run = StartFresh())
                {
                    // The focused preview's full view holds the VIV clock plug-in's view (its digit sections).
                    Assert.Contains(DumpWhen(run, "SectionView"), line => line.Contains("/com.quavilor.tv.coba.clock/shared/res/Resource/clock_02/c2_"));

                    // The placement server's faces that are installed make the clock row, whose preview takes the focus.
                    ExpectStatus("lastPreviewFocus", "s/clock.layer.preview@" + storeId);
                    Assert.Contains(requested, request => request.StartsWith("/ciel/ambient/v2/store/placement?") && request.Contains("mode=aod"));
                    Assert.True(SpinWait.SpinUntil(() => requested.Contains("/preview/" + storeId + "_1080x1920.png"), 30000), "the preview image was not downloaded");
                }
            }, storeId);
        }
    

        [Fact]
        public void BlockedKeysToastTheLastFocusComesBackKpiRecordsAreWrittenAndAPrivacyResetWipesTheData()
        {
            string events = Path.Combine(AppHost.DeviceRoot, "logger", "events.log");
            int recorded = File.Exists(events) ? File.ReadAllLines(events).Length : 0;
            // Two faces in the clock row, from the placement server: the focus moves to the second.
            string first = "3201" + Guid.NewGuid().ToString("N").Substring(0, 9), second = "3201" + Guid.NewGuid().ToString("N").Substring(0, 9);
            string focused = "s/clock.layer.preview@" + second;
            WithPlacedFaces(_ =>
            {
                using (var run = StartFresh(DisplayRotatorOrientation.Portrait))
                {
                    DumpWhen(run, Shown);
                    // Once a face of the placement has the focus, the focus goes up to the first face and down to
                    // the second (in portrait the row runs top to bottom); the focused face is kept.
                    Assert.True(SpinWait.SpinUntil(() => new[] { first, second }.Any(face => Vconf.GetString("db/portland/status").Contains("@" + face)), 30000), "no face was focused");
                    run.Send("key Up");
                    run.Send("key Down");
                    ExpectStatus("lastPreviewFocus", focused);
                    ExpectAmbientState(1);
                    run.Send("key XF86ChannelList");
                    run.Expect("launch request: operation=http://tizen.org/appcontrol/operation/default app=org.tizen.alert-syspopup type=toast text=Not supported in this mode.");
                    // The toast, a system popup, shows over the app, which stays the full-screen app.
                    run.Send("wait 2000");
                    Assert.Equal("Window shown", DumpWhen(run, "Window ")[0]);
                    ExpectScreenManager("ambient_screen_state", 1, 1000);
                }
                // The ambient content's KPI records, through the logger (018).
                Assert.Contains(File.ReadAllLines(events).Skip(recorded), line => line.Contains("_portrait\tCONTENT_IN\t"));

                using (var run = new ProgramRun(AppId, Program))
                {
                    // The next start puts the kept face first in the row, where the focus goes.
                    DumpWhen(run, Shown);
                    Assert.True(SpinWait.SpinUntil(() => run.Logged("SetInitiailFocusID :s/clock") && run.Logged(" preview: s/clock.layer.preview@"), 20000), "no face was focused");
                    Assert.EndsWith(" preview: " + focused, run.Log.First(line => line.Contains(" preview: s/clock.layer.preview@")));

                    // The privacy reset (its counter set to 0 by the settings) wipes the app's data.
                    Vconf.SetInt("db/smarthub/reset/privacy_counter", 0);
                    Assert.True(SpinWait.SpinUntil(() => Vconf.GetInt("db/smarthub/reset/privacy_counter", out int counter) == 0 && counter == 1, 20000), "no reset");
                    Assert.Empty(Directory.GetFileSystemEntries(Data));
                }
            }, first, second);
        }
    }
}
