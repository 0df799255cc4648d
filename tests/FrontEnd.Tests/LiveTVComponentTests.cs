using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Text.RegularExpressions;
using System.Threading.Tasks;
using Tizen.Applications;
using Tizen.TV.Service.CoBA.Common;
using Tizen.TV.Service.ContentService;
using Xunit;

namespace FrontEnd.Tests
{
    /// <summary>
    /// The first screen (013) as the TV starts it, with the component packages installed (the build lays
    /// them out): the TV is in normal use, the viewer agreed to the terms, and the home layout's app row
    /// (.appLayerCache) holds the tiles a test asks for.
    /// </summary>
    internal sealed class HomeScreen : IDisposable
    {
        private const string AppId = "com.quavilor.tv.daldatra";
        public const string Data = "/home/owner/apps_rw/" + AppId + "/data/";
        private readonly IDisposable data = FirstScreenTests.HoldData();
        private readonly Dictionary<FSConfigAdapter.StrKey, string> settings = new Dictionary<FSConfigAdapter.StrKey, string>();
        // What the TV service keeps (the service tuned, which the TV viewer's launches change), put back at the end.
        private static readonly string TVState = Path.Combine(AppHost.DeviceRoot, "tv", "state");
        private readonly string tvState = File.Exists(TVState) ? File.ReadAllText(TVState) : null;
        public ProgramRun Run { get; private set; }

        public HomeScreen(params string[] appRow)
        {
            Set(FSConfigAdapter.StrKey.DISCLAIMER_AGREE, "{\"tnc\":\"true\",\"pp\":\"true\"}");
            FirstScreenTests.StartedBefore();
            Directory.CreateDirectory(Data);
            using (var cache = new FSStreamWriter(Data + ".appLayerCache"))
                foreach (string id in appRow)
                    cache.WriteLine(id);
        }

        /// <summary>A setting of the TV, put back when the test ends.</summary>
        public void Set(FSConfigAdapter.StrKey key, string value)
        {
            FSConfigAdapter.GetInstance().GetConfigStr(key, out string old);
            settings.TryAdd(key, old ?? "");
            FSConfigAdapter.GetInstance().SetConfigStr(key, value);
        }

        /// <summary>Starts the first screen and lets it build the home screen.</summary>
        public ProgramRun Start()
        {
            Run = new ProgramRun(AppId, "Tizen.Tv.App.FirstScreen.dll");
            Run.Send("wait 8000");
            // The launcher's system row is laid out once the components have loaded, which a slow
            // machine's first start may take longer than the wait to do.
            FirstScreenTests.WaitLogged(Run, " to parent=s/system.layer", 60000);
            return Run;
        }

        /// <summary>Back, then an app control that asks for the tile: the screen shows again with the
        /// focus on it.</summary>
        public void Focus(string componentId)
        {
            Run.Send("key XF86Back");
            Run.Send("appcontrol http://tizen.org/appcontrol/operation/default __COBA_REQUEST_FOCUS_ON__=" + componentId);
            Run.Send("wait 3000");
        }

        /// <summary>Return on the focused tile.</summary>
        public void Select()
        {
            Dump();
            Run.Send("key Return");
        }

        /// <summary>The tile's menu (Up opens it on its last item; the keys move to another item): its texts.</summary>
        public List<string> OpenMenu(string componentId, params string[] keys)
        {
            Focus(componentId);
            Run.Send("key Up");
            Run.Send("wait 1500");
            foreach (string key in keys)
                Run.Send("key " + key);
            return Texts(Dump());
        }

        /// <summary>Return on the menu's item, and the box that then asks is confirmed (its first button).</summary>
        public void ConfirmMenuItem()
        {
            Run.Send("key Return");
            Run.Send("wait 1500");
            Run.Send("key Left");
            Run.Send("key Return");
            Run.Send("wait 3000");
            Dump();
        }

        /// <summary>The lines of one "dump".</summary>
        public List<string> Dump()
        {
            Run.Send("dump");
            var lines = new List<string> { Run.Expect("Window ") };
            while (Run.TryReadLine(out var line, 2000))
                lines.Add(line);
            return lines;
        }

        /// <summary>The id of the component that the presentation added under the parent, whose id matches.</summary>
        public string Added(string pattern)
        {
            var regex = new Regex("ImplNUI.AddItem entity=(" + pattern + ") to parent=");
            for (int i = 0; i < 10; i++)
            {
                Dump();
                Match added = Run.Log.Select(l => regex.Match(l)).FirstOrDefault(m => m.Success);
                if (added != null)
                    return added.Groups[1].Value;
                Run.Send("wait 2000");
            }
            throw new Xunit.Sdk.XunitException("nothing matching " + pattern + " was added");
        }

        /// <summary>The texts the dump shows, in its order.</summary>
        public static List<string> Texts(List<string> dump) =>
            dump.Where(l => l.Contains(" text=\"")).Select(l => l.Substring(l.IndexOf(" text=\"") + 7).TrimEnd('"')).ToList();

        public void Dispose()
        {
            Run?.Dispose();
            foreach (var setting in settings)
                FSConfigAdapter.GetInstance().SetConfigStr(setting.Key, setting.Value);
            if (tvState == null)
                File.Delete(TVState);
            else
                File.WriteAllText(TVState, tvState);
            data.Dispose();
        }
    }

    /// <summary>The live TV tile (010 with its resources 034) on the running first screen.</summary>
    public class LiveTVComponentTests
    {
        [Fact]
        public void TileShowsTitleIconAndTheAntennaOfTheTVService()
        {
            using (var home = new HomeScreen("s/livetv@RF"))
            {
                home.Start();
                var dump = home.Dump();
                int tile = dump.FindIndex(l => l.TrimStart().StartsWith("IconTitleLauncherView 'ItemView0-0'"));
                Assert.True(tile >= 0, "the live TV tile is not in the app row");
                var view = dump.Skip(tile).Take(16).ToList();
                Assert.Equal(new[] { "Live TV", "Air" }, HomeScreen.Texts(view));
                Assert.Contains(view, l => l.EndsWith("/com.quavilor.tv.coba.livetv/res/images/EDEN_HOME/eden_i_icon_livetv.svg"));
            }
        }

        [Fact]
        public void SelectingTheTileLaunchesTheTVViewerOnTheTVInput()
        {
            using (var home = new HomeScreen("s/livetv@RF"))
            {
                home.Start();
                home.Focus("s/livetv@RF");
                home.Select();
                string launch = home.Run.Expect("launch request: ");
                Assert.Contains("app=org.tizen.tv-viewer change_source=0 sourceName=TV", launch);
            }
        }

        [Fact]
        public void WithTheAmbientScreenShowingTheCardsLaunchNothingAndTheScreenStaysHidden()
        {
            string powerFile = Path.Combine(AppHost.DeviceRoot, "deviced", "power");
            string power = File.ReadAllText(powerFile);
            try
            {
                using (var home = new HomeScreen("s/livetv@RF"))
                {
                    home.Start();
                    home.Focus("s/livetv.func.tv_app@RF.SchedManager");
                    Assert.Equal("Window shown", home.Dump()[0]);
                    // The TV shows its ambient screen (deviced's ambient mode 2, activated).
                    File.WriteAllText(powerFile, power.Replace("ambient_mode=0", "ambient_mode=2"));
                    home.Select();
                    home.Focus("s/livetv@RF");
                    Assert.NotEqual("Window shown", home.Dump()[0]);
                    Assert.True(home.Run.Logged("Don't launch org.tizen.schedule-manager because of AmbientMode"));
                    Assert.True(home.Run.Logged("Don't show DALDATRA window because of AmbientMode"));
                    Assert.DoesNotContain(home.Run.Seen, l => l.StartsWith("launch request: "));
                }
            }
            finally
            {
                File.WriteAllText(powerFile, power);
            }
        }

        [Fact]
        public void FunctionCardsLaunchTheirAppOrSendTheSetTopBoxKey()
        {
            using (var home = new HomeScreen("s/livetv@RF", "s/livetv@HDMI1/0"))
            using (var box = new HttpListener())
            {
                // The cable box on HDMI 1 is the operator's (Dish), which takes its keys over IP: the
                // local service that the code names (localhost:4000).
                home.Set(FSConfigAdapter.StrKey.MsoConfig, "{\"config\":{\"str_additional_info_with_json_format\":\"{\\\"strLineUpID\\\":\\\"DISH1\\\",\\\"strTvSource\\\":\\\"HDMI1\\\"}\"}}");
                home.Set(FSConfigAdapter.StrKey.SelectedMvpd, "livetv_dish");
                home.Set(FSConfigAdapter.StrKey.IpControl, "IP");
                box.Prefixes.Add("http://localhost:4000/api/v1/");
                box.Start();
                Task<HttpListenerContext> request = box.GetContextAsync();
                home.Start();

                home.Focus("s/livetv.func.tv_app@RF.SchedManager");
                home.Select();
                Assert.Contains("app=org.tizen.schedule-manager", home.Run.Expect("launch request: "));
                home.Dump();
                Assert.Single(home.Run.Seen, l => l.Contains("launch request: "));

                home.Focus("s/livetv.func.http@HDMI1/0.EPG");
                home.Select();
                Assert.True(request.Wait(20000), "the box's service got no key");
                Assert.Equal("/api/v1/dish/remotekeycommand/Guide", request.Result.Request.Url.AbsolutePath);
                request.Result.Response.Close();
                Assert.False(box.GetContextAsync().Wait(5000), "the box's service got the key twice");
            }
        }

        [Fact]
        public void AnMbrCardSendsItsKeyOnce()
        {
            // The TV has the universal remote (MBR) and shows HDMI 1, the cable box of the remote's
            // activity 0 (the device's activities).
            string sent = Path.Combine(AppHost.DeviceRoot, "mbr", "sent.log");
            var device = new[] { "system-info/model.conf", "source/sources", "source/current" }.Select(f => Path.Combine(AppHost.DeviceRoot, f)).ToArray();
            var kept = device.ToDictionary(f => f, File.ReadAllText);
            File.WriteAllText(device[0], kept[device[0]].Replace("mbr_support=false", "mbr_support=true"));
            File.WriteAllText(device[1], kept[device[1]].Replace("13\tHDMI 1\tGame Console\t\tHDMI1\t1\t1\t-1\t2\t7", "13\tHDMI 1\tCable Box\t\tHDMI1\t1\t1\t0\t2\t3"));
            Tizen.TV.Service.SourceList.SourceList.ChangeSource(13);
            var viewer = new AppControl { ApplicationId = "org.tizen.tv-viewer" };
            viewer.ExtraData.Add("change_source", "13");
            AppControl.SendLaunchRequest(viewer);
            File.Delete(sent);
            try
            {
                using (var home = new HomeScreen("s/livetv@HDMI1/0"))
                {
                    home.Start();
                    home.Focus("s/livetv.func.mbr@HDMI1/0.Home");
                    home.Select();
                    // The box's Home goes out as the remote's home key (8).
                    Assert.True(CoBAHost.WaitFor(() => File.Exists(sent) && File.ReadAllText(sent).Contains("key=8 "), 30000), "the box got no key");
                    home.Dump();
                    Assert.Single(File.ReadAllLines(sent), l => l.Contains("key=8 "));
                }
            }
            finally
            {
                foreach (var file in kept)
                    File.WriteAllText(file.Key, file.Value);
            }
        }

        [Theory]
        [InlineData("s/livetv@RF", "s/livetv.func.tv_app@RF.EPG", 5001UL)]
        [InlineData("s/livetv@TVPLUS", "s/livetv.func.tv_app@TVPlus.EPG", 1001UL)]
        public void GuideLaunchesItsAppAfterTheSourceChange(string tile, string guide, ulong watched)
        {
            using (var home = new HomeScreen(tile))
            {
                // The TV shows a channel of the other kind: TV Plus before the antenna's guide, the antenna before TV Plus's.
                using (var control = Tizen.TV.Broadcast.TVService.TVServiceAPI.Instance().CreateSourceControl(Tizen.TV.Broadcast.TVService.Types.Profile.Main, 0))
                    Assert.Equal(0, control.SetSource(Tizen.TV.Broadcast.TVService.Types.Source.TV, watched, "NoAppId"));
                home.Start();
                home.Focus(guide);
                home.Select();
                // The TV viewer is asked for the TV source and the tile's kind of channel; once the TV
                // service reports it, with the viewer holding its picture, the guide's app is launched.
                Assert.Contains("app=org.tizen.tv-viewer change_source=0", home.Run.Expect("launch request: "));
                Assert.Contains("app=http://quavilor.com/tv/appcontrol/operation/epg", home.Run.Expect("launch request: "));
                home.Dump();
                Assert.Equal(2, home.Run.Seen.Count(l => l.Contains("launch request: ")));
            }
        }

        [Fact]
        public void TheTVPlusTileIsSpokenByItsTitleAndLaunches()
        {
            // The voice guide is on: the focused tile is spoken by its title.
            const string tts = "db/setting/accessibility/tts";
            Tizen.TV.System.Vconf.GetBool(tts, out bool ttsOn);
            Tizen.TV.System.Vconf.SetBool(tts, true);
            try
            {
                using (var home = new HomeScreen("s/livetv@TVPLUS"))
                {
                    home.Start();
                    home.Focus("s/livetv@TVPLUS");
                    home.Select();
                    Assert.Contains(home.Run.Log, l => l.StartsWith("tts: ") && l.Contains("Quavilor TV Plus"));
                    // The broadcast service has the TV viewer show the last TV Plus channel (none was
                    // tuned: the first of its list).
                    Assert.Contains("app=org.tizen.tv-viewer change_source=0 change_source_with_svcid=5001", home.Run.Expect("launch request: "));
                }
            }
            finally
            {
                Tizen.TV.System.Vconf.SetBool(tts, ttsOn);
            }
        }

        [Fact]
        public void SuggestedChannelsComeFromTheContextAwareListTuneAndCanBeRemoved()
        {
            string learnt = Path.Combine(AppHost.DeviceRoot, "contextaware");
            var kept = Directory.GetFiles(learnt).ToDictionary(f => f, File.ReadAllText);
            try
            {
                using (var home = new HomeScreen("s/livetv@RF"))
                {
                    home.Start();
                    // The channels the TV learnt (Nine Sports, 1002, first) make the suggested row.
                    string channel = home.Added(@"s/livetv\.default_ch@RF\.\w+\.[0-9-]+\.1002");
                    home.Focus(channel);
                    Assert.Contains("Recent Channels", HomeScreen.Texts(home.Dump()));
                    home.Select();
                    Assert.Contains("app=org.tizen.tv-viewer change_source=0", home.Run.Expect("change_source_with_svcid=1002"));
                    home.Dump();
                    Assert.Single(home.Run.Seen, l => l.Contains("launch request: "));

                    // Its menu's Remove, confirmed (the box's first button): the TV forgets the channel
                    // and the row loses its tile.
                    Assert.Contains("Remove from List", home.OpenMenu(channel));
                    home.ConfirmMenuItem();
                    Assert.True(home.Run.Logged("ImplNUI.RemoveItem ID=" + channel));
                    Assert.DoesNotContain("1002", Directory.GetFiles(learnt).SelectMany(File.ReadAllLines));
                }
            }
            finally
            {
                foreach (var file in kept)
                    File.WriteAllText(file.Key, file.Value);
            }
        }

        [Fact]
        public void PreviewChannelsComeFromThePreviewDataAndTune()
        {
            // The antenna's "On now" previews, as the TV's broadcast service publishes them in the
            // content DB: one channel now on air (Eleven Kids, 1003).
            string onNow = "{\"app_pkg_name\":\"livetv_antenna\",\"enabled\":1,\"sections\":[{\"_id\":71,\"title\":\"On now\",\"position\":0," +
                "\"tiles\":[{\"_id\":7101,\"title\":\"Cartoon Hour\",\"subtitle\":\"11-2 Eleven Kids\",\"action_type\":\"TUNER_REQUEST\"," +
                "\"action_play_url\":\"{\\\"serviceId\\\":\\\"1003\\\"}\"}]}]}";
            Assert.True(ContentDBAPI.SetPreviewMetadata(onNow, "livetv_antenna"));
            try
            {
                using (var home = new HomeScreen("s/livetv@RF"))
                {
                    // The TV's channels come from its own antenna: the previews are its "On now".
                    home.Set(FSConfigAdapter.StrKey.MsoConfig, "{\"config\":{\"str_additional_info_with_json_format\":\"{\\\"strLineUpID\\\":\\\"AIR1\\\",\\\"strTvSource\\\":\\\"TV\\\"}\"}}");
                    home.Set(FSConfigAdapter.StrKey.SelectedMvpd, "livetv_antenna");
                    home.Set(FSConfigAdapter.StrKey.IpControl, "RF");
                    home.Start();
                    string channel = home.Added(@"s/livetv\.preview_ch\.livetv@[^ ]*tile@7101[^ ]*");
                    home.Focus(channel);
                    Assert.Contains("On now", HomeScreen.Texts(home.Dump()));
                    home.Select();
                    Assert.Contains("app=org.tizen.tv-viewer change_source=0", home.Run.Expect("change_source_with_svcid=1003"));
                    home.Dump();
                    Assert.Single(home.Run.Seen, l => l.Contains("launch request: "));
                }
            }
            finally
            {
                File.Delete(Path.Combine(AppHost.DeviceRoot, "contentdb", "livetv_antenna.json"));
            }
        }

        [Fact]
        public void AnOperatorChangeRebuildsTheLayersOnceAfterTheDebounce()
        {
            using (var home = new HomeScreen("s/livetv@RF"))
            {
                home.Set(FSConfigAdapter.StrKey.MsoConfig, "{\"config\":{\"str_additional_info_with_json_format\":\"{\\\"strLineUpID\\\":\\\"AIR1\\\",\\\"strTvSource\\\":\\\"TV\\\"}\"}}");
                home.Set(FSConfigAdapter.StrKey.IpControl, "RF");
                home.Set(FSConfigAdapter.StrKey.SelectedMvpd, "");
                home.Start();
                Assert.Equal("s/livetv.ch_layer.context_aware@RF", home.Added(@"s/livetv\.ch_layer\.[a-z_]+@RF"));

                // Once the start's own rebuilds (the TV's service list) are over, the operator is
                // chosen twice within the debounce: one rebuild, which binds the channels to the
                // antenna's previews in place of the learnt channels.
                Func<int> rebuilds = () => home.Run.Log.Count(l => l.Contains("CheckTime BEGIN: Reload child layers:s/livetv@RF"));
                home.Run.Send("wait 6000");
                home.Dump();
                int before = rebuilds();
                home.Set(FSConfigAdapter.StrKey.SelectedMvpd, "livetv_cable");
                home.Set(FSConfigAdapter.StrKey.SelectedMvpd, "livetv_antenna");
                home.Run.Send("wait 2000");
                home.Dump();
                Assert.Equal(before + 1, rebuilds());
                Assert.True(home.Run.Logged("ImplNUI.RemoveItem ID=s/livetv.ch_layer.context_aware@RF"));
            }
        }
    }
}
