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
    /// TV it runs on is in ambient mode (the home screen shows only then) and has a web app installed that
    /// the home layout (the app row's cache) holds.
    /// </summary>
    public class FirstScreenTests : IDisposable
    {
        private const string AppId = "com.quavilor.tv.daldatra";
        private const string Data = "/home/owner/apps_rw/" + AppId + "/data/";
        private static readonly string Was = Path.Combine(AppHost.DeviceRoot, "was");
        private static readonly string Power = Path.Combine(AppHost.DeviceRoot, "deviced", "power");

        private readonly string storeId = "3201" + Guid.NewGuid().ToString("N").Substring(0, 9);
        private readonly string power;
        private readonly AppManager manager = new AppManager();

        public FirstScreenTests()
        {
            power = File.ReadAllText(Power);
            File.WriteAllText(Power, power.Replace("ambient_mode=0", "ambient_mode=1"));

            string dir = Path.Combine(Was, "store", storeId);
            Directory.CreateDirectory(dir);
            File.WriteAllText(Path.Combine(dir, "config.xml"),
                "<widget xmlns=\"http://www.w3.org/ns/widgets\" xmlns:tizen=\"http://tizen.org/ns/widgets\" version=\"1.0.0\">" +
                "<tizen:application id=\"W" + storeId.Substring(4) + ".Weather\" package=\"W" + storeId.Substring(4) + "\"/><name>Weather</name><icon src=\"icon.png\"/></widget>");
            File.WriteAllBytes(Path.Combine(dir, "icon.png"), new byte[] { 0x89, (byte)'P', (byte)'N', (byte)'G' });
            using (var done = new ManualResetEventSlim())
            {
                manager.Install(new InstallControl(storeId), (id, type, progress, error, userData) =>
                {
                    if (type == CallBackEventType.WAS_EVENT_INSTALL_SUCCESS || type == CallBackEventType.WAS_EVENT_INSTALL_FALIED)
                        done.Set();
                });
                Assert.True(done.Wait(10000), "the web app service did not install the app");
            }

            // The home layout the TV keeps: the app row holds the web app, with its preview (icons, title).
            Directory.CreateDirectory(Data);
            using (var cache = new FSStreamWriter(Data + ".appLayerCache"))
                cache.WriteLine("d/webapp@" + storeId);
            string icon = Path.Combine(AppHost.PackageRoot("W" + storeId.Substring(4)), "res", "wgt", "icon.png");
            using (var preview = new FSStreamWriter(Data + ".previewCache2"))
            {
                preview.WriteLine("1");
                preview.WriteLine(storeId);
                preview.WriteLine("{\"focused_icon\":\"" + icon + "\",\"unfocused_icon\":\"" + icon + "\",\"title\":\"Weather\",\"stored_id\":\"" + storeId + "\",\"type\":\"WebAppLauncher\"}");
                preview.WriteLine("0");
            }
        }

        public void Dispose()
        {
            using (var done = new ManualResetEventSlim())
            {
                manager.Uninstall(new InstallControl(storeId), (id, type, progress, error, userData) =>
                {
                    if (type == CallBackEventType.WAS_EVENT_UNINSTALL_SUCCESS || type == CallBackEventType.WAS_EVENT_UNINSTALL_FAILED)
                        done.Set();
                });
                done.Wait(10000);
            }
            Directory.Delete(Path.Combine(Was, "store", storeId), true);
            File.WriteAllText(Power, power);
        }

        private static ProgramRun Start() => new ProgramRun(AppId, "Tizen.Tv.App.FirstScreen.dll");

        /// <summary>The lines of one "dump".</summary>
        private static List<string> Dump(ProgramRun run)
        {
            run.Send("dump");
            var lines = new List<string> { run.Expect("Window ") };
            while (run.TryReadLine(out var line, 2000))
                lines.Add(line);
            return lines;
        }

        /// <summary>The dump's lines from the view with the name to the end of its subtree.</summary>
        private static List<string> Subtree(List<string> dump, string typeAndName)
        {
            int at = dump.FindIndex(l => l.TrimStart().StartsWith(typeAndName));
            Assert.True(at >= 0, typeAndName + " is not in the view tree");
            int depth = dump[at].Length - dump[at].TrimStart().Length;
            return dump.Skip(at).TakeWhile((l, i) => i == 0 || l.Length - l.TrimStart().Length > depth).ToList();
        }

        [Fact]
        public void StartShowsTheHomeScreenWithItsBackgroundAndLauncher()
        {
            using (var run = Start())
            {
                run.Send("wait 6000");
                var dump = Dump(run);

                // The launch AppControl shows the window: the background, the launcher bar with the
                // system row (no component package is installed: empty) and the app row, which holds
                // the web app of the home layout (.appLayerCache).
                Assert.Equal("Window shown", dump[0]);
                Assert.Contains(dump, l => l.TrimStart().StartsWith("Layout 'commonBackground'") && l.EndsWith("shown"));
                Assert.DoesNotContain(Subtree(dump, "ListH 'LauncherSystem'"), l => l.Contains("'ItemView"));
                var apps = Subtree(dump, "ListH 'LauncherApps'");
                Assert.Single(apps, l => l.TrimStart().StartsWith("ContentItemView 'ItemView0-0'") && l.EndsWith("shown"));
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
                run.Send("wait 1000");
                Assert.Equal("Window lowered", Dump(run)[0]);
                Assert.Equal("none", Tizen.TV.System.Vconf.GetString("memory/eden/show_status"));
                run.Send("pause");

                // An app control that asks for the web app's tile resumes the screen with the focus there.
                run.Send("appcontrol http://tizen.org/appcontrol/operation/default __COBA_REQUEST_FOCUS_ON__=d/webapp@" + storeId);
                run.Send("wait 3000");
                var dump = Dump(run);
                Assert.Equal("Window shown", dump[0]);
                Assert.Single(Subtree(dump, "ListH 'LauncherApps'"), l => l.TrimStart().StartsWith("ContentItemView 'ItemView0-0'") && l.EndsWith(" focused"));
            }
        }
    }
}
