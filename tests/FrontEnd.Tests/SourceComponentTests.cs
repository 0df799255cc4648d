using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Tizen.Applications;
using Tizen.TV.Service.CoBA.Common;
using Xunit;

namespace FrontEnd.Tests
{
    /// <summary>
    /// The sources (012 with 037's resources) and the source widget (020), installed as
    /// com.quavilor.tv.coba.source, in the running first screen. The TV's inputs come from the source
    /// service's stand-in (TV, HDMI 1 with a game console, a USB storage; HDMI 2 is not connected).
    /// </summary>
    [Collection(FirstScreenTests.Collection)]
    public class SourceComponentTests : IDisposable
    {
        private const string AppId = "com.quavilor.tv.daldatra";
        private const string Data = "/home/owner/apps_rw/" + AppId + "/data/";
        private static readonly string Sources = Path.Combine(AppHost.DeviceRoot, "source", "sources");
        private static readonly string Activities = Path.Combine(AppHost.DeviceRoot, "mbr", "activities.conf");
        private static readonly string Model = Path.Combine(AppHost.DeviceRoot, "system-info", "model.conf");
        private static readonly string MbrSent = Path.Combine(AppHost.DeviceRoot, "mbr", "sent.log");
        private static readonly string DetectionState = Path.Combine(AppHost.DeviceRoot, "vconf", "db", "source-service", "detection_state_HDMI1");
        private static readonly string ProviderSetting = Path.Combine(AppHost.DeviceRoot, "vconf", "db", "mw", "autoadaptive_care_info");
        private static readonly string FullScreenApp = Path.Combine(AppHost.DeviceRoot, "vconf", "memory", "appfw", "current_fullscreen_appid");
        private static readonly string CurrentSource = Path.Combine(AppHost.DeviceRoot, "vconf", "memory", "eden", "source", "current_source");

        private readonly Dictionary<string, string> saved = new Dictionary<string, string>();
        private readonly string terms;
        // The first screen's data folder is the machine's: held for the test's length.
        private readonly IDisposable data = FirstScreenTests.HoldData();

        public SourceComponentTests()
        {
            // The TV's inputs and the current source as the device has them (given back after the test), and a home screen
            // without its caches (the app row, the sources and the remote's activities, two copies each).
            foreach (string file in new[] { Sources, Activities, Model, DetectionState, ProviderSetting, FullScreenApp, CurrentSource })
                saved[file] = File.Exists(file) ? File.ReadAllText(file) : null;
            // The viewer has agreed to the terms (else the home screen starts with the terms' setup tile).
            FSConfigAdapter.GetInstance().GetConfigStr(FSConfigAdapter.StrKey.DISCLAIMER_AGREE, out terms);
            FSConfigAdapter.GetInstance().SetConfigStr(FSConfigAdapter.StrKey.DISCLAIMER_AGREE, "{\"tnc\":\"true\",\"pp\":\"true\"}");
            FirstScreenTests.StartedBefore();
            Directory.CreateDirectory(Data);
            foreach (string cache in new[] { ".appLayerCache.1", ".appLayerCache.2", ".sourceCache", ".sourceSortedItemListCache", ".mbrCache.1", ".mbrCache.2" })
                File.Delete(Data + cache);
        }

        public void Dispose()
        {
            foreach (var file in saved)
            {
                if (file.Value != null)
                    File.WriteAllText(file.Key, file.Value);
                else if (File.Exists(file.Key))
                    File.Delete(file.Key);
            }
            FSConfigAdapter.GetInstance().SetConfigStr(FSConfigAdapter.StrKey.DISCLAIMER_AGREE, terms ?? "");
            data.Dispose();
        }

        /// <summary>
        /// Starts the first screen with the focus on the Sources tile.
        /// </summary>
        private ProgramRun Start()
        {
            var run = new ProgramRun(AppId, "Tizen.Tv.App.FirstScreen.dll");
            run.Send("wait 8000");
            FirstScreenTests.FocusTile(run, "s/source");
            Dump(run);
            return run;
        }

        /// <summary>Presses the keys, each followed by a short wait.</summary>
        private static void Keys(ProgramRun run, params string[] keys)
        {
            foreach (string key in keys)
            {
                run.Send("key " + key);
                run.Send("wait 1500");
            }
        }

        /// <summary>The lines of one "dump".</summary>
        private static List<string> Dump(ProgramRun run, int timeoutMs = 30000)
        {
            run.Send("dump");
            var lines = new List<string> { run.Expect("Window ", timeoutMs) };
            while (run.TryReadLine(out var line, 2000))
                lines.Add(line);
            return lines;
        }

        private static bool Shows(List<string> dump, string text) => dump.Any(l => l.EndsWith("text=\"" + text + "\""));

        [Fact]
        public void SourcesTileAndTheConnectedInputsAreShown()
        {
            using (var run = Start())
            {
                var dump = Dump(run);
                int tile = dump.FindIndex(l => l.TrimStart().StartsWith("FluxSystemTile 's/source'"));
                Assert.True(tile >= 0, "the Sources tile is not in the system row");
                Assert.Contains(dump.Skip(tile), l => l.EndsWith("text=\"Source\""));
                Assert.True(Shows(dump, "Sources"));
                foreach (string id in new[] { "tv@TV", "hdmi@HDMI1", "usb@USB//dev/sda1" })
                    Assert.True(run.Logged("ImplNUI.AddItem entity=s/source.layer." + id + " to parent=s/source.layer"), id);
                Assert.False(run.Logged("entity=s/source.layer.hdmi@HDMI2"));
            }
        }

        [Fact]
        public void SelectingASourceSwitchesToIt()
        {
            using (var run = Start())
            {
                Keys(run, "Up", "Return");
                Assert.Contains("app=org.tizen.tv-viewer change_source=0 ", run.Expect("launch request:"));
                Dump(run);
                Assert.Single(run.Seen, l => l.Contains("launch request:"));
            }
            using (var run = Start())
            {
                Keys(run, "Up", "Right", "Right", "Return");
                string request = run.Expect("launch request:");
                Assert.Contains("app=com.quavilor.tv.mycontents", request);
                Assert.Contains("device_path=/opt/media/USBDriveA1", request);
                Dump(run);
                Assert.Single(run.Seen, l => l.Contains("launch request:"));
            }
        }

        /// <summary>The titles of the source tiles that show the current source's check mark.</summary>
        private static List<string> Marked(List<string> dump)
        {
            var marked = new List<string>();
            for (int i = 0; i < dump.Count; i++)
            {
                if (!dump[i].TrimStart().StartsWith("AcceleratorTileWrapper "))
                    continue;
                var tile = dump.Skip(i + 1).TakeWhile(l => !l.TrimStart().StartsWith("AcceleratorTileWrapper ")).ToList();
                if (tile.Any(l => l.EndsWith("/i_icon_info_check")))
                    marked.Add(tile.First(l => l.Contains(" text=\"")).Split(" text=\"")[1].TrimEnd('"'));
            }
            return marked;
        }

        [Fact]
        public void TheMarkFollowsTheSelectedSource()
        {
            using (var run = Start())
            {
                // Each source is selected on its tile; the TV viewer and My Contents tell the switch, the
                // mark follows (TV first).
                foreach (var source in new[] { ("tv@TV", "TV"), ("hdmi@HDMI1", "HDMI 1"), ("usb@USB//dev/sda1", "USB Drive") })
                {
                    FirstScreenTests.FocusTile(run, "s/source.layer." + source.Item1);
                    Keys(run, "Return");
                    Assert.True(CoBAHost.WaitFor(() => Marked(Dump(run)).SequenceEqual(new[] { source.Item2 }), 60000), source.Item2);
                }
            }
        }

        [Fact]
        public void SourceKeyStepsThroughTheSourcesAndSwitchesAfterTheTimer()
        {
            using (var run = Start())
            {
                // From the Sources tile, the first press focuses the first source (TV, none is
                // current), the next steps on to HDMI 1, which is switched to once the focus has
                // rested there for the timer's two seconds.
                Keys(run, "XF86Source", "XF86Source");
                Assert.Contains("app=org.tizen.tv-viewer change_source=13 ", run.Expect("launch request:"));
                var dump = Dump(run);
                int focused = dump.FindIndex(l => l.TrimStart().StartsWith("AcceleratorTileWrapper ") && l.EndsWith(" focused"));
                Assert.True(focused >= 0, "no source tile is focused");
                Assert.Contains(dump.Skip(focused + 1).TakeWhile(l => !l.TrimStart().StartsWith("AcceleratorTileWrapper ")), l => l.EndsWith("text=\"HDMI 1\""));
            }
        }

        [Fact]
        public void MenusAddToHomeAndEditTheSource()
        {
            using (var run = Start())
            {
                // HDMI 1's menu: Add to Home puts its tile into the app row.
                Keys(run, "Up", "Right", "Up", "Up", "Return");
                Assert.True(CoBAHost.WaitFor(() => run.Logged("ImplNUI.AddItem entity=s/source.layer.hdmi@HDMI1 to parent=s/app.layer"), 60000));
                Assert.True(run.Quit(20000));
                Assert.Contains(new[] { ".appLayerCache.1", ".appLayerCache.2" }, c => File.Exists(Data + c) && File.ReadAllText(Data + c).Contains("s/source.layer.hdmi@HDMI1"));
            }
            using (var run = Start())
            {
                // Edit opens the widget's popup; the type picked (Cable Box) and OK answer the component,
                // which keeps the name and type in the source list.
                Keys(run, "Up", "Right", "Up", "Return");
                var dump = Dump(run);
                Assert.True(Shows(dump, "Edit Device Type"));
                Assert.True(Shows(dump, "Cable Box"));
                Keys(run, "Down", "Return", "Down", "Down", "Down", "Down", "Down", "Return");
                Assert.True(CoBAHost.WaitFor(() => File.ReadAllLines(Sources).Contains("13\tCable Box\tGame Console\t\tHDMI1\t1\t1\t-1\t2\t3\t\t"), 60000));
            }
        }

        [Fact]
        public void MenusLaunchAnynetUniversalRemoteAndSetUpTV()
        {
            // An AV receiver on HDMI 3 (the CEC devices have it there): Anynet+ opens the HDMI-CEC app.
            File.AppendAllText(Sources, "15\tHDMI 3\tAV Receiver\t\tHDMI3\t1\t1\t-1\t2\t6\t\t\n");
            using (var run = Start())
            {
                Keys(run, "Up", "Right", "Right", "Up", "Up", "Return");
                Assert.Contains("app=org.tizen.hdmicec wnd=homemenu", run.Expect("launch request:", 60000));
            }
            File.WriteAllText(Sources, saved[Sources]);

            // A cable box on HDMI 1, on a TV with the universal remote and a provider's setup: its menu
            // ends with Universal Remote and Set Up TV.
            File.WriteAllText(Model, File.ReadAllText(Model).Replace("mbr_support=false", "mbr_support=true"));
            File.WriteAllText(Sources, File.ReadAllText(Sources).Replace("13\tHDMI 1\tGame Console\t\tHDMI1\t1\t1\t-1\t2\t7", "13\tHDMI 1\tCable Box\t\tHDMI1\t1\t1\t-1\t2\t3"));
            Directory.CreateDirectory(Path.GetDirectoryName(DetectionState));
            File.WriteAllText(DetectionState, "s:unknown");
            Directory.CreateDirectory(Path.GetDirectoryName(ProviderSetting));
            File.WriteAllText(ProviderSetting, "s:{\"strProSetting\":\"Yes\"}");
            using (var run = Start())
            {
                Keys(run, "Up", "Right", "Up", "Return");
                Assert.Contains("app=org.tizen.wizard type=PROVIDER_SETUP", run.Expect("launch request:", 60000));
            }
            using (var run = Start())
            {
                Keys(run, "Up", "Right", "Up", "Up", "Return");
                Assert.Contains("app=org.tizen.mbr-app", run.Expect("launch request:", 60000));
            }
        }

        [Fact]
        public void UsbDetailShowsNameAndSpaceAndHidesAfterThirtySeconds()
        {
            using (var run = Start())
            {
                Keys(run, "Up", "Right", "Right", "Up", "Return");
                var dump = Dump(run);
                int popup = dump.FindIndex(l => l.TrimStart().StartsWith("SourceWidgetPopupBottom") && l.EndsWith("shown"));
                Assert.True(popup >= 0, "the USB detail popup is not shown");
                var texts = dump.Skip(popup).Where(l => l.Contains("text=\"")).Select(l => l.Substring(l.IndexOf("text=\"") + 6).TrimEnd('"')).ToList();
                Assert.Contains("USB Drive", texts);
                Assert.Contains("Used Space", texts);
                Assert.Contains(texts, t => t.EndsWith("GB") || t.EndsWith("MB"));
                run.Send("wait 31000");
                Assert.DoesNotContain(Dump(run, 60000), l => l.TrimStart().StartsWith("SourceWidgetPopupBottom") && l.EndsWith("shown"));
            }
        }

        [Fact]
        public void FunctionKeysOfAnHdmiPlayerAreSentThroughTheRemote()
        {
            // The TV has the universal remote (MBR); a UHD Blu-ray player on HDMI 2 is set up in it.
            File.WriteAllText(Model, File.ReadAllText(Model).Replace("mbr_support=false", "mbr_support=true"));
            File.WriteAllText(Activities, "supported 1\nactivity 0|0|14|0|Acme|U0079|1|0|||0|79,61,47,48|-|UHD Blu-ray\n");
            File.WriteAllText(Sources, File.ReadAllText(Sources).Replace("14\tHDMI 2\t\t\tHDMI2\t0\t0\t-1\t0\t0", "14\tHDMI 2\tUltra HD Blu-ray\t\tHDMI2\t1\t1\t0\t2\t15"));
            File.Delete(MbrSent);
            using (var run = Start())
            {
                // Add to Home, place the tile, open its functions and select the first (Play Disc).
                Keys(run, "Up", "Right", "Right", "Up", "Up", "Return", "Return", "Up");
                Assert.True(Shows(Dump(run), "UHD Blu-ray Menu"));
                Keys(run, "Return");
                Assert.True(CoBAHost.WaitFor(() => File.Exists(MbrSent) && File.ReadAllText(MbrSent).Contains("brand=Acme codeset=U0079 key=79"), 60000));
                Dump(run);
                Assert.Single(File.ReadAllLines(MbrSent), l => l.Contains("key=79"));
            }
        }
    }
}
