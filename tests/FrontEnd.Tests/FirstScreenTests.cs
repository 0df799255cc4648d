using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using Tizen.Applications;
using Tizen.TV.DownloadableApplications;
using Tizen.TV.Service.CoBA.Common;
using Xunit;
using static Tizen.TV.DownloadableApplications.AppManager;

namespace FrontEnd.Tests
{
    /// <summary>
    /// The first screen (013 with its presentation 024/031 on the CoBA core), run as the TV starts it. The
    /// TV it runs on is in normal use, has shown its first screen before (at its first start after a Smart Hub reset the screen drops the web apps of the layout)
    /// and has a web app installed that the home layout (the app row's cache) holds.
    /// </summary>
    [Collection(Collection)]
    public class FirstScreenTests : IDisposable
    {
        /// <summary>The tests that run the first screen, one at a time (they share its device and data).</summary>
        internal const string Collection = "First screen";
        private const string AppId = "com.quavilor.tv.daldatra";
        internal const string Data = "/home/owner/apps_rw/" + AppId + "/data/";
        private static readonly string Was = Path.Combine(AppHost.DeviceRoot, "was");

        /// <summary>The two web apps of the home layout, in the app row's order.</summary>
        internal readonly string[] storeIds = { NewStoreId(), NewStoreId() };
        private readonly string[] titles = { "Weather", "News" };
        private readonly string terms;
        private readonly AppManager manager = new AppManager();
        private readonly IDisposable data = HoldData();

        private string storeId => storeIds[0];

        private static string NewStoreId() => "3201" + Guid.NewGuid().ToString("N").Substring(0, 9);

        internal static string Package(string storeId) => "W" + storeId.Substring(4);

        public FirstScreenTests()
        {
            // The viewer has agreed to the terms (the apps that need them are launched).
            FSConfigAdapter.GetInstance().GetConfigStr(FSConfigAdapter.StrKey.DISCLAIMER_AGREE, out terms);
            FSConfigAdapter.GetInstance().SetConfigStr(FSConfigAdapter.StrKey.DISCLAIMER_AGREE, "{\"tnc\":\"true\",\"pp\":\"true\"}");
            StartedBefore();

            // The home layout the TV keeps: the app row holds the web apps, with their previews (icons, title).
            Directory.CreateDirectory(Data);
            using (var cache = new FSStreamWriter(Data + ".appLayerCache"))
            using (var preview = new FSStreamWriter(Data + ".previewCache2"))
            {
                preview.WriteLine(storeIds.Length.ToString());
                for (int i = 0; i < storeIds.Length; i++)
                {
                    Install(storeIds[i], titles[i]);
                    cache.WriteLine("d/webapp@" + storeIds[i]);
                    string icon = Path.Combine(AppHost.PackageRoot(Package(storeIds[i])), "res", "wgt", "icon.png");
                    preview.WriteLine(storeIds[i]);
                    preview.WriteLine("{\"focused_icon\":\"" + icon + "\",\"unfocused_icon\":\"" + icon + "\",\"title\":\"" + titles[i] +
                        "\",\"stored_id\":\"" + storeIds[i] + "\",\"type\":\"WebAppLauncher\"}");
                    preview.WriteLine("0");
                }
            }
        }

        /// <summary>Installs a web app from the store through the TV's web app service.</summary>
        private void Install(string storeId, string title)
        {
            string dir = Path.Combine(Was, "store", storeId);
            Directory.CreateDirectory(dir);
            File.WriteAllText(Path.Combine(dir, "config.xml"),
                "<widget xmlns=\"http://www.w3.org/ns/widgets\" xmlns:tizen=\"http://tizen.org/ns/widgets\" version=\"1.0.0\">" +
                "<tizen:application id=\"" + Package(storeId) + "." + title + "\" package=\"" + Package(storeId) + "\"/><name>" + title + "</name><icon src=\"icon.png\"/></widget>");
            File.WriteAllBytes(Path.Combine(dir, "icon.png"), new byte[] { 0x89, (byte)'P', (byte)'N', (byte)'G' });
            Request(cb => manager.Install(new InstallControl(storeId), cb), CallBackEventType.WAS_EVENT_INSTALL_SUCCESS, CallBackEventType.WAS_EVENT_INSTALL_FALIED);
        }

        private static void Request(Action<InstallEventHandler> start, params CallBackEventType[] last)
        {
            using (var done = new ManualResetEventSlim())
            {
                start((id, type, progress, error, userData) =>
                {
                    if (last.Contains(type))
                        done.Set();
                });
                Assert.True(done.Wait(10000), "the web app service did not answer");
            }
        }

        public void Dispose()
        {
            foreach (var id in storeIds)
            {
                Request(cb => manager.Uninstall(new InstallControl(id), cb), CallBackEventType.WAS_EVENT_UNINSTALL_SUCCESS, CallBackEventType.WAS_EVENT_UNINSTALL_FAILED);
                Directory.Delete(Path.Combine(Was, "store", id), true);
            }
            FSConfigAdapter.GetInstance().SetConfigStr(FSConfigAdapter.StrKey.DISCLAIMER_AGREE, terms ?? "");
            data.Dispose();
        }

        /// <summary>
        /// The first screen keeps its data (home layout, caches) where the TV does, under /home/owner,
        /// which is one folder for every checkout on this machine. A test that writes it or runs the
        /// first screen holds this machine-wide lock for its length (dispose to release), so that
        /// test runs from other checkouts, or other test classes, do not change it under it.
        /// </summary>
        public static IDisposable HoldData()
        {
            var until = DateTime.UtcNow.AddMinutes(10);
            while (true)
            {
                try
                {
                    return new FileStream("/tmp/" + AppId + ".data.lock", FileMode.OpenOrCreate, FileAccess.ReadWrite, FileShare.None);
                }
                catch (IOException) when (DateTime.UtcNow < until)
                {
                    Thread.Sleep(200);
                }
            }
        }

        /// <summary>
        /// The TV has shown its first screen before: the Smart Hub reset count that the first start sets
        /// (0 on a fresh device, where the first start drops the web apps of the home layout and puts
        /// Live TV into it).
        /// </summary>
        internal static void StartedBefore() => Tizen.TV.System.Vconf.SetInt("db/smarthub/reset/count", 1);

        internal static ProgramRun Start(params string[] extraData) => new ProgramRun(AppId, "Tizen.Tv.App.FirstScreen.dll", extraData);

        /// <summary>The lines of one "dump".</summary>
        internal static List<string> Dump(ProgramRun run)
        {
            run.Send("dump");
            var lines = new List<string> { run.Expect("Window ") };
            while (run.TryReadLine(out var line, 2000))
                lines.Add(line);
            return lines;
        }

        /// <summary>Dumps the view tree until the condition holds of it (at most the given time); the last dump.</summary>
        private static List<string> DumpUntil(ProgramRun run, Func<List<string>, bool> condition, int timeoutMs = 60000)
        {
            var until = DateTime.UtcNow.AddMilliseconds(timeoutMs);
            var dump = Dump(run);
            while (!condition(dump) && DateTime.UtcNow < until)
                dump = Dump(run);
            return dump;
        }

        /// <summary>Whether the view with the type and name is in the tree and shown.</summary>
        private static bool Showing(List<string> dump, string typeAndName) =>
            dump.Any(l => l.TrimStart().StartsWith(typeAndName + " ") && l.Contains(" shown"));

        /// <summary>
        /// The dump's lines from the view with the name to the end of its subtree (the further lines of
        /// a text of several lines, which are not view lines, included).
        /// </summary>
        internal static List<string> Subtree(List<string> dump, string typeAndName)
        {
            int at = dump.FindIndex(l => l.TrimStart().StartsWith(typeAndName));
            Assert.True(at >= 0, typeAndName + " is not in the view tree");
            int depth = dump[at].Length - dump[at].TrimStart().Length;
            return dump.Skip(at).TakeWhile((l, i) => i == 0 || l.Length - l.TrimStart().Length > depth ||
                !System.Text.RegularExpressions.Regex.IsMatch(l, @"^\s*\S+ '[^']*'( |$)")).ToList();
        }

        [Fact]
        public void StartShowsTheHomeScreenWithItsBackgroundAndLauncher()
        {
            using (var run = Start())
            {
                var dump = DumpUntil(run, d => d.Count(l => l.TrimStart().StartsWith("ContentItemView 'ItemView0-") && l.EndsWith("shown")) == 2);

                // The launch AppControl shows the window: the background, the launcher bar with the
                // system row (no component package is installed: empty) and the app row, which holds
                // the web apps of the home layout (.appLayerCache).
                Assert.Equal("Window shown", dump[0]);
                Assert.Contains(dump, l => l.TrimStart().StartsWith("Layout 'commonBackground'") && l.EndsWith("shown"));
                Assert.DoesNotContain(Subtree(dump, "ListH 'LauncherSystem'"), l => l.Contains("'ItemView"));
                var apps = Subtree(dump, "ListH 'LauncherApps'");
                Assert.Equal(new[] { "ItemView0-0", "ItemView0-1" }, apps.Where(l => l.TrimStart().StartsWith("ContentItemView ") && l.EndsWith("shown"))
                    .Select(l => l.Split('\'')[1]));
                Assert.True(run.Logged("ImplNUI.AddItem entity=d/webapp@" + storeId + " to parent=s/app.layer"));
            }
        }

        [Fact]
        public void BackHidesTheWindowAndAnAppControlShowsItWithTheFocusWhereItAsks()
        {
            using (var run = Start())
            {
                run.Send("wait 4000");
                // Back: WindowHider lowers the window, the listeners hear of the hide, and the show
                // status is written; the platform then pauses the hidden app.
                run.Send("key XF86Back");
                Assert.Equal("Window lowered", DumpUntil(run, d => d[0] == "Window lowered")[0]);
                Assert.Equal("none", Tizen.TV.System.Vconf.GetString("memory/eden/show_status"));

                // An app control that asks for the web app's tile resumes the screen with the focus there,
                // and the keys move it again.
                run.Send("appcontrol http://tizen.org/appcontrol/operation/default __COBA_REQUEST_FOCUS_ON__=d/webapp@" + storeId);
                var dump = DumpUntil(run, d => d[0] == "Window shown" && d.Any(l => l.TrimStart().StartsWith("ContentItemView 'ItemView0-0'") && l.EndsWith(" focused")));
                Assert.Equal("Window shown", dump[0]);
                Assert.Single(Subtree(dump, "ListH 'LauncherApps'"), l => l.TrimStart().StartsWith("ContentItemView 'ItemView0-0'") && l.EndsWith(" focused"));
                run.Send("key Right");
                Assert.Single(Subtree(Dump(run), "ListH 'LauncherApps'"), l => l.TrimStart().StartsWith("ContentItemView 'ItemView0-1'") && l.EndsWith(" focused"));
            }
        }

        /// <summary>Back, then an app control that asks for the tile: the screen shows with the focus on it.</summary>
        internal static void FocusTile(ProgramRun run, string componentId)
        {
            run.Send("key XF86Back");
            // Once the screen has taken the request in (it names the tile that it focuses), and shows.
            string target = "] Target:[" + componentId + "]";
            int asked = run.Log.Count(l => l.Contains(target));
            run.Send("appcontrol http://tizen.org/appcontrol/operation/default __COBA_REQUEST_FOCUS_ON__=" + componentId);
            for (int i = 0; i < 600 && run.Log.Count(l => l.Contains(target)) == asked; i++)
                Thread.Sleep(100);
            DumpUntil(run, d => d[0] == "Window shown");
        }

        private static void WaitFor(Func<bool> condition, int timeoutMs)
        {
            for (int i = 0; i < timeoutMs / 100 && !condition(); i++)
                Thread.Sleep(100);
            Assert.True(condition());
        }

        /// <summary>Waits until the program has logged the text.</summary>
        internal static void WaitLogged(ProgramRun run, string text, int timeoutMs = 15000)
        {
            for (int i = 0; i < timeoutMs / 100 && !run.Logged(text); i++)
                Thread.Sleep(100);
            Assert.True(run.Logged(text), "not logged: " + text + "; last log lines:\n" +
                string.Join("\n", run.Log.Skip(Math.Max(0, run.Log.Count - 20))));
        }

        internal static string Focused(List<string> dump) => dump.Single(l => l.EndsWith(" focused")).Trim().Split('\'')[1];

        [Fact]
        public void KeysMoveTheFocusAlongTheLauncherAndReturnLaunchesTheFocusedApp()
        {
            using (var run = Start())
            {
                run.Send("wait 4000");
                FocusTile(run, "d/webapp@" + storeIds[0]);
                run.Send("key Right");
                Assert.Equal("ItemView0-1", Focused(Dump(run)));
                run.Send("key Left");
                Assert.Equal("ItemView0-0", Focused(Dump(run)));

                // Return: the tile's component (the web app) is selected, and the TV's web app service
                // launches the app.
                run.Send("key Return");
                WaitLogged(run, "OnSelected ID:d/webapp@" + storeIds[0]);
                string running = Path.Combine(Was, "running");
                WaitFor(() => File.Exists(running) && File.ReadAllLines(running).Contains(storeIds[0]), 30000);
            }
        }

        [Fact]
        public void RightFromHomeFocusesTheNextLauncherTile()
        {
            using (var run = Start())
            {
                DumpUntil(run, d => d.Any(l => l.TrimStart().StartsWith("FluxHomeView 's/home'") && l.EndsWith(" focused")));
                run.Send("key Right");
                Assert.Single(Subtree(Dump(run), "ListH 'LauncherApps'"), l => l.TrimStart().StartsWith("ContentItemView 'ItemView0-0'") && l.EndsWith(" focused"));
            }
        }

        [Fact]
        public void ReturnOnHomeHandsTheRunningScreenItsContentsBrowserRequest()
        {
            using (var run = Start())
            {
                DumpUntil(run, d => d.Any(l => l.TrimStart().StartsWith("FluxHomeView 's/home'") && l.EndsWith(" focused")));
                // The Home tile launches the first screen itself with contentbrowser=1: the running
                // screen gets it as an app control, shows, and hands it to the core as its request.
                run.Send("key Return");
                run.Expect("app=" + AppId + " contentbrowser=1");
                WaitLogged(run, "OnShow   contentbrowser = 1");
                WaitLogged(run, "Changed AppControlData: {\"contentbrowser\":\"1\"}");
                Assert.Equal("Window shown", Dump(run)[0]);
            }
        }

        [Fact]
        public void AtColdBootTheRenderedScreenMakesTheBootMarks()
        {
            // A cold boot (the boot manager's launch says so) with Smart Hub's auto start on shows the
            // screen; once it is rendered the marks that the boot waits for appear, the second one four
            // seconds later. (The marks are the machine's: a first screen run from another checkout
            // may make them too.)
            File.Delete("/tmp/firstscreen_ready");
            File.Delete("/tmp/firstscreen_done");
            Tizen.TV.System.Vconf.GetInt("db/menu/smart_hub/ontvsetting/auto_start", out int autoStart);
            Tizen.TV.System.Vconf.SetInt("db/menu/smart_hub/ontvsetting/auto_start", 1);
            try
            {
                using (var run = Start("entry_point=cold_booting"))
                {
                    WaitLogged(run, "isColdboot True");
                    WaitFor(() => File.Exists("/tmp/firstscreen_ready"), 15000);
                    Assert.Equal("Window shown", Dump(run)[0]);
                    WaitFor(() => File.Exists("/tmp/firstscreen_done"), 10000);
                }
            }
            finally
            {
                Tizen.TV.System.Vconf.SetInt("db/menu/smart_hub/ontvsetting/auto_start", autoStart);
            }
        }

        [Fact]
        public void ContentsBrowserRequestIsAnsweredOnceTheTvViewerShowsThePicture()
        {
            using (var run = Start())
            {
                run.Send("wait 4000");
                string focused = Dump(run).Single(l => l.EndsWith(" focused"));
                // The app control waits for the TV viewer's /tmp/cb_show (its stand-in signals it once
                // up), so the screen answers at once; the core's waits for the viewer end as well.
                var asked = DateTime.UtcNow;
                run.Send("appcontrol http://tizen.org/appcontrol/operation/default contentbrowser=1");
                var dump = Dump(run);
                Assert.Equal("Window shown", dump[0]);
                // The contents browser's layer (s/terra.layer) is of a package that is not here, so the
                // browser never shows: the screen takes the request and the focus stays where the start
                // put it, on the Home tile.
                Assert.True(run.Logged("ViewController.FocusToContent"));
                Assert.StartsWith("FluxHomeView 's/home'", focused.Trim());
                Assert.Equal(focused, dump.Single(l => l.EndsWith(" focused")));
                Assert.True(DateTime.UtcNow - asked < TimeSpan.FromSeconds(5));
                Assert.True(run.Logged("CheckTime END  : Waiting cb_show"));
                Assert.True(run.Logged("CheckTime END  : Waiting tv-viewer_ready"));
                Assert.False(run.Logged("tv-viewer(/tmp/cb_show) file not created."));
            }
        }

        [Fact]
        public void DownOpensTheTileMenuWhoseMoveKeepsTheNewOrderInTheAppLayerCache()
        {
            using (var run = Start())
            {
                run.Send("wait 4000");
                FocusTile(run, "d/webapp@" + storeIds[0]);
                // Down on a launcher tile opens its option menu (Move, Remove); Return on Move starts
                // the move mode, Right moves the tile past its neighbour and Return ends the move.
                run.Send("key Down");
                var menu = Subtree(DumpUntil(run, d => Showing(d, "ListOption 'buttonListOption'")), "ListOption 'buttonListOption'");
                Assert.Contains(menu, l => l.EndsWith("text=\"Move\""));
                Assert.Contains(menu, l => l.EndsWith("text=\"Remove\""));
                run.Send("key Return");
                run.Send("wait 1000");
                WaitLogged(run, "ImplNUI.RequestMove obj=d/webapp@" + storeIds[0]);
                run.Send("key Right");
                run.Send("wait 1000");
                run.Send("key Return");
                // The move is done and the home layout saved after it.
                WaitFor(() =>
                {
                    var lines = run.Log.ToList();
                    int moved = lines.FindIndex(l => l.Contains("FSEdenModel.MoveItem id = d/webapp@" + storeIds[0]));
                    return moved >= 0 && lines.FindIndex(moved, l => l.Contains("UpdateAppList --- END")) >= 0;
                }, 60000);
                // The focus stays on the moved tile (its view keeps its name), now the second.
                var dump = Dump(run);
                Assert.Equal("ItemView0-0", Focused(dump));
                // The home layout is saved in the new order (the live TV tile stands in the app row too).
                // (The file is the TV's, under /home/owner, which first screens run from other checkouts
                // write too: the save is read from the log.)
                var log = run.Log.ToList();
                var saved = log.Skip(log.FindLastIndex(l => l.Contains("UpdateAppList --- BEGIN"))).TakeWhile(l => !l.Contains("UpdateAppList --- END"))
                    .Where(l => l.Contains("APP       : ")).Select(l => l.Substring(l.IndexOf("APP       : ") + 12).Trim()).ToList();
                Assert.Equal(new[] { "d/webapp@" + storeIds[1], "d/webapp@" + storeIds[0] }, saved.Where(a => a.StartsWith("d/webapp@")));
                int moved = saved.IndexOf("d/webapp@" + storeIds[0]);
                Assert.True(run.Logged("FSModelBase.MoveItem done  from:" + (moved - 1) + " to:" + moved));
            }
        }

        [Fact]
        public void RemoveAsksInAMessageBoxWhoseButtonRemovesTheTileAndToastsIt()
        {
            using (var run = Start())
            {
                run.Send("wait 4000");
                FocusTile(run, "d/webapp@" + storeIds[0]);
                // The tile's menu, its second entry (Remove): the core asks in a message box (BPI
                // MessageBox.Show), whose first button (Remove) answers it; the tile goes and a toast
                // (BPI ToastPopup.Show) tells of it.
                run.Send("key Down");
                DumpUntil(run, d => Showing(d, "ListOption 'buttonListOption'"));
                run.Send("key Down");
                run.Send("key Return");
                var box = Subtree(DumpUntil(run, d => Showing(d, "PopupBottom 'EdenMessage'")), "PopupBottom 'EdenMessage'");
                Assert.EndsWith("shown", box[0]);
                Assert.Contains(box, l => l.EndsWith("text=\"Remove from the Home Screen?"));
                Assert.Equal(new[] { "Remove", "Cancel" }, Subtree(box, "Layout '1-2-4'").Where(l => l.Contains("TextLabel ") && l.EndsWith("shown text=" + l.Split("text=")[1]))
                    .Select(l => l.Split("text=\"")[1].TrimEnd('"')));
                // The focus starts on Cancel; Left, Return: Remove.
                run.Send("key Left");
                run.Send("key Return");
                // The toast shows for three seconds once the removal is done.
                WaitLogged(run, "message=Removed successfully.", 60000);
                var dump = Dump(run);
                Assert.EndsWith("hidden", Subtree(dump, "PopupBottom 'EdenMessage'")[0]);
                var toast = Subtree(dump, "PopupToast 'EdenToast'");
                Assert.EndsWith("shown", toast[0]);
                Assert.Contains(toast, l => l.EndsWith("text=\"Removed successfully.\""));
                Assert.Single(Subtree(dump, "ListH 'LauncherApps'"), l => l.TrimStart().StartsWith("ContentItemView ") && l.Contains(" shown"));
                Assert.True(run.Logged("ImplNUI.RemoveItem ID=d/webapp@" + storeIds[0]));
            }
        }

        [Fact]
        public void FirstScreenResetWipesItsDataButTheCachesThatAskToBeSpared()
        {
            // The TV's reset of the first screen (db/smarthub/reset/firstscreen set to 0) wipes its
            // data folder, except the caches registered with no_delete_on_smarthub_reset (the home
            // layout, the sources).
            const string key = "db/smarthub/reset/firstscreen";
            Tizen.TV.System.Vconf.GetInt(key, out int reset);
            Tizen.TV.System.Vconf.SetInt(key, 1);
            FSConfigAdapter.GetInstance().GetConfigStr(FSConfigAdapter.StrKey.XML_STATUS, out string xmlStatus);
            File.WriteAllText(Data + "resetProbe", "");
            try
            {
                using (var run = Start())
                {
                    run.Send("wait 5000");
                    Dump(run);
                    Assert.True(run.Logged(".appLayerCache.1 is added in noResetFiles"));
                    Tizen.TV.System.Vconf.SetInt(key, 0);
                    WaitLogged(run, "OnFirstScreenReset 0");
                    run.Send("wait 1000");
                    Dump(run);
                    Assert.True(run.Logged("Delete " + Data + "resetProbe"));
                    Assert.False(File.Exists(Data + "resetProbe"));
                    Assert.False(run.Logged("Delete " + Data + ".appLayerCache"));
                    Assert.Equal("reset", FSConfigAdapter.GetInstance().GetConfigStr(FSConfigAdapter.StrKey.XML_STATUS, out string status) ? status : null);
                }
            }
            finally
            {
                Tizen.TV.System.Vconf.SetInt(key, reset);
                FSConfigAdapter.GetInstance().SetConfigStr(FSConfigAdapter.StrKey.XML_STATUS, xmlStatus ?? "");
            }
        }

        [Fact]
        public void AfterAnUpgradeOnlyTheTilesWhoseRestoredIconsAreDownloadedTakeThem()
        {
            // The TV was upgraded: once the viewer agrees to the terms, the screen asks the store for
            // its web apps' icons. The first app's icons download; the second's are not on the server.
            const string agreed = "db/homedatacontrol/disclaimer_agreed", store = "rtc/db/comss/gpmurl/store";
            string storeUrl = Tizen.TV.System.Vconf.GetString(store);
            Tizen.TV.System.Vconf.GetInt(agreed, out int agreedBefore);
            FSConfigAdapter.GetInstance().GetConfigInt(FSConfigAdapter.IntKey.DefaultDisclaimerAgree, out int defaultAgree);
            using var server = new LocalServer(context =>
            {
                string root = context.Request.Url.GetLeftPart(UriPartial.Authority);
                byte[] body = context.Request.Url.AbsolutePath == "/store/firstscreen/v1/restore"
                    ? System.Text.Encoding.UTF8.GetBytes("{\"rsp\":{\"apps\":[{\"appId\":\"" + storeIds[0] + "\",\"icon\":\"" + root + "/icon/{w}.png\"}," +
                        "{\"appId\":\"" + storeIds[1] + "\",\"icon\":\"" + root + "/missing/{w}.png\"}]}}")
                    : context.Request.Url.AbsolutePath.StartsWith("/icon/") ? new byte[] { 0x89, (byte)'P', (byte)'N', (byte)'G' } : null;
                if (body == null)
                    context.Response.StatusCode = 404;
                else
                    context.Response.OutputStream.Write(body, 0, body.Length);
            });
            File.WriteAllText(Data + ".osuflagfile", "");
            Tizen.TV.System.Vconf.SetInt(agreed, 0);
            Tizen.TV.System.Vconf.SetString(store, server.Root);
            FSConfigAdapter.GetInstance().SetConfigInt(FSConfigAdapter.IntKey.DefaultDisclaimerAgree, 1);
            try
            {
                using (var run = Start())
                {
                    run.Send("wait 4000");
                    Dump(run);
                    Tizen.TV.System.Vconf.SetInt(agreed, 1);
                    WaitLogged(run, "Update d/webapp@" + storeIds[0], 30000);
                    WaitFor(() => run.Log.Any(l => l.Contains("OnFSResult " + server.Root + "/missing/") && l.EndsWith(", 3")), 30000);
                    run.Send("wait 1000");
                    Dump(run);
                    Assert.False(run.Logged("Update d/webapp@" + storeIds[1]));
                }
            }
            finally
            {
                File.Delete(Data + ".osuflagfile");
                File.Delete(Data + ".retryFlagfile");
                Tizen.TV.System.Vconf.SetInt(agreed, agreedBefore);
                Tizen.TV.System.Vconf.SetString(store, storeUrl ?? "");
                FSConfigAdapter.GetInstance().SetConfigInt(FSConfigAdapter.IntKey.DefaultDisclaimerAgree, defaultAgree);
            }
        }

        [Fact]
        public void VoiceClosesAndOpensTheScreen()
        {
            using (var run = Start())
            {
                // The voice assistant's app control: the core loads the voice library and registers
                // its actions.
                run.Send("appcontrol http://tizen.org/appcontrol/operation/default caller=org.tizen.voice-client");
                run.Send("wait 4000");
                Assert.Equal("Window shown", Dump(run)[0]);
                // "Close the home screen": the screen goes (the app pauses).
                run.Send("bixby tvLauncher.Close actionId=tvLauncher.Close item=" + AppId + " action=close");
                Assert.NotEqual("Window shown", DumpUntil(run, d => d[0] != "Window shown")[0]);
                WaitLogged(run, "bixby result: 1 {");
                // "Open the home screen": it shows again.
                run.Send("bixby tvLauncher.Open actionId=tvLauncher.Open item=" + AppId + " action=open");
                Assert.Equal("Window shown", DumpUntil(run, d => d[0] == "Window shown")[0]);
                WaitLogged(run, "bixby result: 2 {");
            }
        }

        [Fact]
        public void TheWindowGrabsTheListedKeysAndTheFocusedTileIsSpoken()
        {
            // The voice guide is on: what the screen says goes to the TV's speech (standard error).
            const string tts = "db/setting/accessibility/tts";
            Tizen.TV.System.Vconf.GetBool(tts, out bool ttsOn);
            Tizen.TV.System.Vconf.SetBool(tts, true);
            try
            {
                using (var run = Start())
                {
                    run.Send("wait 4000");
                    // The program lists its keys (register_keylist); the window grabs them with the
                    // navigation keys.
                    var grabbed = Dump(run)[1];
                    Assert.StartsWith("Keys grabbed: ", grabbed);
                    foreach (var key in new[] { "XF86Home", "XF86Display", "XF86MultiView", "XF86Back", "Up", "Down", "Left", "Right", "Return" })
                        Assert.Contains(" " + key, grabbed);
                    FocusTile(run, "d/webapp@" + storeIds[0]);
                    run.Send("key Right");
                    // The tile the focus moved to is spoken.
                    WaitFor(() => run.Log.Any(l => l.StartsWith("tts: ") && l.Contains(titles[1])), 30000);
                }
            }
            finally
            {
                Tizen.TV.System.Vconf.SetBool(tts, ttsOn);
            }
        }
    }
}
