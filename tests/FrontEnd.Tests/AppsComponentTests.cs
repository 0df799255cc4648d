using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using System.Threading;
using Tizen.Applications;
using Tizen.TV.DownloadableApplications;
using Tizen.TV.Service.CoBA.Common;
using Tizen.TV.System;
using Xunit;
using static Tizen.TV.DownloadableApplications.AppManager;

namespace FrontEnd.Tests
{
    /// <summary>
    /// The TV that the first screen (013) runs on for the component tests: in normal use, with the terms
    /// agreed, its servers' answers from a local server (the setting that names a service's server), the
    /// web apps the test installs through the web app service, and no home layout or component caches.
    /// </summary>
    internal sealed class ComponentScreen : IDisposable
    {
        public const string AppId = "com.quavilor.tv.daldatra";
        public const string Data = "/home/owner/apps_rw/" + AppId + "/data/";
        public static readonly string Was = Path.Combine(AppHost.DeviceRoot, "was");
        private static readonly string[] Caches = { ".appLayerCache", ".previewCache2", ".appsRecentCache", ".appsRecommendCache",
            ".appsCurrentRecommendCache", ".homeCache", "componentfile.cache", "packagemanager.cache", "components.cache", "cobaorder", ".ETagCacheIndex" };

        private readonly IDisposable data = FirstScreenTests.HoldData();
        private readonly List<string> installed = new List<string>();
        private readonly List<string> servers = new List<string>();
        private readonly AppManager manager = new AppManager();
        /// <summary>The paths the servers were asked for.</summary>
        public readonly List<string> Asked = new List<string>();
        private LocalServer server;
        public string Root => server.Root;

        public ComponentScreen(bool agreed = true)
        {
            FSConfigAdapter.GetInstance().SetConfigStr(FSConfigAdapter.StrKey.DISCLAIMER_AGREE, agreed ? "{\"tnc\":\"true\",\"pp\":\"true\"}" : "");
            FSConfigAdapter.GetInstance().SetConfigInt(FSConfigAdapter.IntKey.DefaultDisclaimerAgree, agreed ? 1 : 0);
            FirstScreenTests.StartedBefore();
            ClearCaches();
        }

        private static void ClearCaches()
        {
            Directory.CreateDirectory(Data);
            foreach (string cache in Caches)
                foreach (string copy in new[] { "", ".1", ".2" })
                    File.Delete(Data + cache + copy);
            // The server answers (ETag) and the image index (fsdm) that an earlier run kept.
            foreach (string folder in new[] { "ETagCache", "fsdm" })
                if (Directory.Exists(Data + folder))
                    Directory.Delete(Data + folder, true);
        }

        /// <summary>The servers of these services (the first segment of their API paths) answer with the handler.</summary>
        public void Serve(Func<string, string> answer, params string[] services)
        {
            server = new LocalServer(context =>
            {
                lock (Asked)
                    Asked.Add(context.Request.Url.AbsolutePath);
                byte[] body = Encoding.UTF8.GetBytes(answer(context.Request.Url.AbsolutePath) ?? "");
                context.Response.OutputStream.Write(body, 0, body.Length);
            });
            foreach (string service in services)
            {
                Vconf.SetString("rtc/db/comss/gpmurl/" + service, server.Root);
                servers.Add(service);
            }
        }

        /// <summary>Installs a web app from the store through the TV's web app service; its store id.</summary>
        public string Install(string title)
        {
            string storeId = "3201" + Guid.NewGuid().ToString("N").Substring(0, 9);
            string package = Package(storeId);
            string dir = Path.Combine(Was, "store", storeId);
            Directory.CreateDirectory(dir);
            File.WriteAllText(Path.Combine(dir, "config.xml"),
                "<widget xmlns=\"http://www.w3.org/ns/widgets\" xmlns:tizen=\"http://tizen.org/ns/widgets\" version=\"1.0.0\">" +
                "<tizen:application id=\"" + package + "." + title + "\" package=\"" + package + "\"/><name>" + title + "</name><icon src=\"icon.png\"/></widget>");
            File.WriteAllBytes(Path.Combine(dir, "icon.png"), new byte[] { 0x89, (byte)'P', (byte)'N', (byte)'G' });
            Request(cb => manager.Install(new InstallControl(storeId), cb), CallBackEventType.WAS_EVENT_INSTALL_SUCCESS, CallBackEventType.WAS_EVENT_INSTALL_FALIED);
            installed.Add(storeId);
            return storeId;
        }

        public static string Package(string storeId) => "W" + storeId.Substring(4);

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

        /// <summary>The viewer uses the app (the web app service launches it), then leaves it.</summary>
        public static void Use(string storeId)
        {
            var launcher = new AppLaunch();
            launcher.SendLaunchRequest(new AppControl { ApplicationId = storeId });
            Assert.True(CoBAHost.WaitFor(() => Running().Contains(storeId)));
            launcher.TerminateApp(storeId);
            Thread.Sleep(500);
        }

        /// <summary>The store ids of the web apps running.</summary>
        public static string[] Running()
        {
            string file = Path.Combine(Was, "running");
            return File.Exists(file) ? File.ReadAllLines(file) : new string[0];
        }

        public static ProgramRun Start() => new ProgramRun(AppId, "Tizen.Tv.App.FirstScreen.dll");

        /// <summary>The first screen shows again with the focus on the component's tile.</summary>
        public static void Focus(ProgramRun run, string componentId)
        {
            run.Send("key XF86Back");
            run.Send("appcontrol http://tizen.org/appcontrol/operation/default __COBA_REQUEST_FOCUS_ON__=" + componentId);
            run.Send("wait 3000");
        }

        /// <summary>The keys, one after another, then a second for the screen to follow.</summary>
        public static void Keys(ProgramRun run, params string[] keys)
        {
            foreach (string key in keys)
            {
                run.Send("key " + key);
                run.Send("wait 1000");
            }
            run.Send("wait 1000");
        }

        /// <summary>The names of a row's tiles under its title, in the accelerator page of the focused tile.</summary>
        public static List<string> Row(List<string> dump, string title)
        {
            int at = Enumerable.Range(0, dump.Count - 1).FirstOrDefault(i => dump[i].Contains("'GroupTitle") && dump[i + 1].EndsWith("text=\"" + title + "\""), -1);
            if (at < 0)
                return new List<string>();
            string group = dump[at].Split('\'')[1].Substring("GroupTitle".Length);
            int depth = dump[at].Length - dump[at].TrimStart().Length;
            return dump.Skip(at).TakeWhile(l => l.Length - l.TrimStart().Length >= depth)
                .Where(l => l.Length - l.TrimStart().Length == depth && l.Contains("'ItemView" + group + "-")).Select(l => l.Split('\'')[1]).ToList();
        }

        /// <summary>What the program keeps in its cache file (the framework writes it in two copies); a copy it is writing reads as empty.</summary>
        public static string Cached(string name) =>
            string.Concat(new[] { ".1", ".2" }.Select(copy =>
            {
                try
                {
                    return File.ReadAllText(Data + name + copy);
                }
                catch (IOException)
                {
                    return "";
                }
            }));

        /// <summary>Whether the program logs the text within ten seconds.</summary>
        public static bool Logged(ProgramRun run, string text) => CoBAHost.WaitFor(() => run.Logged(text));

        public static string Focused(List<string> dump) => dump.Single(l => l.EndsWith(" focused")).Trim().Split('\'')[1];

        public void Dispose()
        {
            foreach (string id in installed)
            {
                if (Directory.Exists(AppHost.PackageRoot(Package(id))))
                    Request(cb => manager.Uninstall(new InstallControl(id), cb), CallBackEventType.WAS_EVENT_UNINSTALL_SUCCESS, CallBackEventType.WAS_EVENT_UNINSTALL_FAILED);
                Directory.Delete(Path.Combine(Was, "store", id), true);
            }
            foreach (string service in servers)
                Vconf.SetString("rtc/db/comss/gpmurl/" + service, "");
            server?.Dispose();
            ClearCaches();
            FSConfigAdapter.GetInstance().SetConfigStr(FSConfigAdapter.StrKey.DISCLAIMER_AGREE, "");
            FSConfigAdapter.GetInstance().SetConfigInt(FSConfigAdapter.IntKey.DefaultDisclaimerAgree, 0);
            data.Dispose();
        }
    }

    /// <summary>The Apps tile (004 with its resources 028, the package com.quavilor.tv.coba.apps) on the first screen.</summary>
    public class AppsComponentTests : IDisposable
    {
        private readonly ComponentScreen screen = new ComponentScreen();
        private readonly string[] apps;

        public AppsComponentTests()
        {
            apps = Enumerable.Range(0, 4).Select(i => screen.Install("App" + i)).ToArray();
        }

        public void Dispose() => screen.Dispose();

        /// <summary>The store's recommendations for this TV: twelve apps, not installed.</summary>
        private static readonly string[] Recommended = Enumerable.Range(0, 12).Select(i => "32019" + i.ToString("D8")).ToArray();

        /// <summary>The store server: the recommended apps, and their icons.</summary>
        private string Accelerator(string path) => path == "/store/firstscreen/v2/accelerator/APPS"
            ? "{\"rsp\":{\"accelerator\":[" + string.Join(",", Recommended.Select((id, i) => "{\"appId\":\"" + id + "\",\"title\":\"Pick" + i +
                "\",\"icon\":\"" + screen.Root + "/icon/" + id + ".png\",\"order\":\"" + i + "\"}")) + "]}}"
            : "\u0089PNG";

        [Fact]
        public void RowsHoldTheRecentAndRecommendedAppsAndReturnLaunchesTheApp()
        {
            screen.Serve(Accelerator, "store");
            using (var run = ComponentScreen.Start())
            {
                run.Send("wait 6000");
                FirstScreenTests.Dump(run);
                // The launch history: four apps used, the last three of them shown, the latest first.
                foreach (string app in apps)
                    ComponentScreen.Use(app);
                // The store's first ten apps make the recommended row.
                Assert.True(CoBAHost.WaitFor(() => Recommended.Take(10).All(id => run.Logged("ImplNUI.AddItem entity=s/apps.layer.recommend@" + id + " to")), 60000));
                Assert.False(run.Logged("ImplNUI.AddItem entity=s/apps.layer.recommend@" + Recommended[10]));
                ComponentScreen.Focus(run, "s/apps");
                var dump = FirstScreenTests.Dump(run);
                Assert.Equal("s/apps", ComponentScreen.Focused(dump));
                Assert.Equal(3, ComponentScreen.Row(dump, "Recent").Count);
                // The row's list lays out the tiles that fit on the screen.
                Assert.NotEmpty(ComponentScreen.Row(dump, "Recommended Apps"));
                Assert.Contains("/store/firstscreen/v2/accelerator/APPS", screen.Asked);
                Assert.True(ComponentScreen.Logged(run, "ImplNUI.RemoveItem ID=s/apps.layer.recent@" + apps[0]));
                Assert.True(CoBAHost.WaitFor(() => ComponentScreen.Cached(".appsRecommendCache").Contains(Recommended[11])));

                ComponentScreen.Keys(run, "Up", "Return");
                Assert.True(ComponentScreen.Logged(run, "OnSelected ID:s/apps.layer.recent@" + apps[3]));
                Assert.True(CoBAHost.WaitFor(() => ComponentScreen.Running().Contains(apps[3])));
            }
        }

        /// <summary>The menu of the first recent app: Up opens it on its last item (Add to Home), each Up
        /// goes one item higher (Remove, Delete All, Delete), Return selects; a confirm box answers on its
        /// first button.</summary>
        private static void Menu(ProgramRun run, int ups, bool confirm)
        {
            ComponentScreen.Focus(run, "s/apps");
            ComponentScreen.Keys(run, Enumerable.Repeat("Up", 2 + ups).Append("Return").ToArray());
            if (confirm)
            {
                // The box is shown, its buttons laid out, before the keys move among them.
                run.Send("wait 1000");
                FirstScreenTests.Dump(run);
                ComponentScreen.Keys(run, "Left", "Return");
            }
        }

        [Fact]
        public void MenusAddToHomeRemoveClearAllAndUninstall()
        {
            // The TV offers to delete an app from its tile.
            Vconf.GetInt("db/eden/apps/support_remove_app", out int removable);
            Vconf.SetInt("db/eden/apps/support_remove_app", 1);
            try
            {
                using (var run = ComponentScreen.Start())
                {
                    run.Send("wait 6000");
                    FirstScreenTests.Dump(run);
                    foreach (string app in apps)
                        ComponentScreen.Use(app);

                    // Add to Home: the app row gets the app, which leaves the recent row.
                    Menu(run, 0, false);
                    Assert.True(ComponentScreen.Logged(run, "ImplNUI.AddItem entity=d/webapp@" + apps[3] + " to parent=s/app.layer"));
                    Assert.True(ComponentScreen.Logged(run, "ImplNUI.RemoveItem ID=s/apps.layer.recent@" + apps[3]));
                    // The added tile is left moving: Back ends the move.
                    ComponentScreen.Keys(run, "XF86Back");

                    // Remove, confirmed: the app leaves the recent row.
                    Menu(run, 1, true);
                    Assert.True(ComponentScreen.Logged(run, "ImplNUI.RemoveItem ID=s/apps.layer.recent@" + apps[2]));
                    run.Send("wait 1000");
                    FirstScreenTests.Dump(run);
                }

                // Next start, the recent row from its cache; Delete All, confirmed: the row empties.
                using (var run = ComponentScreen.Start())
                {
                    run.Send("wait 6000");
                    FirstScreenTests.Dump(run);
                    Assert.True(ComponentScreen.Logged(run, "ImplNUI.AddItem entity=s/apps.layer.recent@" + apps[1]));
                    Menu(run, 2, true);
                    Assert.True(ComponentScreen.Logged(run, "ImplNUI.RemoveItem ID=s/apps.layer.recent@" + apps[1]));
                    run.Send("wait 1000");
                }

                // Next start, an app used again is back; Delete, confirmed: the web app service uninstalls it.
                using (var run = ComponentScreen.Start())
                {
                    run.Send("wait 6000");
                    FirstScreenTests.Dump(run);
                    ComponentScreen.Use(apps[0]);
                    Menu(run, 3, true);
                    Assert.True(CoBAHost.WaitFor(() => !Directory.Exists(AppHost.PackageRoot(ComponentScreen.Package(apps[0])))));
                }
            }
            finally
            {
                Vconf.SetInt("db/eden/apps/support_remove_app", removable);
            }
        }
    }
}
