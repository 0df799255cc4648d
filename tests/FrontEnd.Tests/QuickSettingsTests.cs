using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using Newtonsoft.Json.Linq;
using Tizen.Applications;
using Tizen.TV.Service.Settings;
using Tizen.TV.System;
using Xunit;

namespace FrontEnd.Tests
{
    /// <summary>
    /// The quick settings panel (008/030, the package com.quavilor.tv.coba.setting), run in the first
    /// screen (013) as the TV starts it, in normal use. The tiles' settings are the device's (the
    /// stand-ins' files); each test puts back what it and the run changed. It runs the first screen, so
    /// it runs with its tests and holds its data; of the model's settings, which other apps' tests
    /// change too, it puts back only the keys it set.
    /// </summary>
    [Collection(FirstScreenTests.Collection)]
    public class QuickSettingsTests : IDisposable
    {
        private const string AppId = "com.quavilor.tv.daldatra";
        private const string TestApp = "org.tizen.frontend.tests";
        private const string Model = "system-info/model.conf";
        private const string SleepTime = "db/menu/system/time/sleeptimer/time_t";

        /// <summary>The TV services' files that the tests set or the runs change, put back whole.</summary>
        private static readonly string[] Kept = { "avoc/settings", "audio/settings", "soundbar/settings", "hdmicec/state", "tv/state" };

        /// <summary>The config keys (numbers) that the tests set or the runs change.</summary>
        private static readonly string[] Keys =
        {
            "memory/menu/system/time/sleeptimer/savetime", "db/menu/caption/caption", "db/menu/picture/pip/onoff",
            "db/menu/subtitle/subtitle", "db/menu/subtitle/subtitlelanguage", "db/menu/subtitle/subtitlemode", "db/menu/support/use_mode",
        };

        private readonly IDisposable data = FirstScreenTests.HoldData();
        private readonly Dictionary<string, string> kept = new Dictionary<string, string>();
        private readonly Dictionary<string, int> keys = new Dictionary<string, int>();
        private readonly string sleepTime = Vconf.GetString(SleepTime) ?? "0";
        /// <summary>The model's keys that a test set, with the lines they had (null: none); other tests change its other keys.</summary>
        private readonly Dictionary<string, string> model = new Dictionary<string, string>();

        public QuickSettingsTests()
        {
            foreach (string file in Kept)
                kept[file] = File.Exists(Device(file)) ? File.ReadAllText(Device(file)) : null;
            foreach (string key in Keys)
            {
                Vconf.GetInt(key, out int value);
                keys[key] = value;
            }
            FirstScreenTests.StartedBefore();
            Edit("avoc/settings", "picture_mode", "65537");
            Edit("avoc/settings", "sound_mode", "1");
            Edit("avoc/settings", "game_mode", "0");
            Edit("avoc/settings", "auto_motion_plus", "0");
            Edit("avoc/settings", "color_space", "0");
            Edit("audio/settings", "speaker_selection", "0");
            Edit("soundbar/settings", "mode", "100");
        }

        public void Dispose()
        {
            try
            {
                Settings.RemoveDisabledItemsByAppname(TestApp);
                foreach (var file in kept)
                {
                    if (file.Value != null)
                        File.WriteAllText(Device(file.Key), file.Value);
                    else if (File.Exists(Device(file.Key)))
                        File.Delete(Device(file.Key));
                }
                foreach (var key in keys)
                    Vconf.SetInt(key.Key, key.Value);
                Vconf.SetString(SleepTime, sleepTime);
                foreach (var line in model)
                    Edit(Model, line.Key, line.Value?.Substring(line.Key.Length + 1));
            }
            finally
            {
                data.Dispose();
            }
        }

        private static string Device(string file) => Path.Combine(AppHost.DeviceRoot, file);

        /// <summary>Sets "name=value" in a device file of such lines (a null value removes it).</summary>
        private static void Edit(string file, string name, string value)
        {
            var lines = File.Exists(Device(file)) ? File.ReadAllLines(Device(file)).Where(l => !l.StartsWith(name + "=")).ToList() : new List<string>();
            if (value != null)
                lines.Add(name + "=" + value);
            File.WriteAllLines(Device(file), lines);
        }

        /// <summary>Sets a key of the system info's model, kept to be put back.</summary>
        private void SetModel(string name, string value)
        {
            if (!model.ContainsKey(name))
                model[name] = File.ReadAllLines(Device(Model)).LastOrDefault(l => l.StartsWith(name + "="));
            Edit(Model, name, value);
        }

        private static string Setting(string file, string name) =>
            File.ReadAllLines(Device(file)).Last(l => l.StartsWith(name + "=")).Substring(name.Length + 1);

        private static int Key(string key)
        {
            Vconf.GetInt(key, out int value);
            return value;
        }

        /// <summary>The first screen, on a TV whose system info selects the quick settings list of the region.</summary>
        private ProgramRun Start(int region)
        {
            SetModel("com.quavilor/featureconf/eden_quick_setting", region.ToString());
            var run = new ProgramRun(AppId, "Tizen.Tv.App.FirstScreen.dll");
            run.Send("wait 4000");
            return run;
        }

        /// <summary>
        /// Back, then an app control that asks for the tile: the screen shows with the focus on it; its
        /// dump.
        /// </summary>
        private static List<string> Focus(ProgramRun run, string componentId)
        {
            run.Send("key XF86Back");
            run.Send("appcontrol http://tizen.org/appcontrol/operation/default __COBA_REQUEST_FOCUS_ON__=" + componentId);
            run.Send("wait 3000");
            return Dump(run);
        }

        /// <summary>A key, then the dump of the screen once the program has taken it in.</summary>
        private static List<string> Press(ProgramRun run, string key, int waitMs = 1500)
        {
            run.Send("key " + key);
            run.Send("wait " + waitMs);
            return Dump(run);
        }

        private static List<string> Dump(ProgramRun run)
        {
            run.Send("dump");
            var lines = new List<string> { run.Expect("Window ") };
            while (run.TryReadLine(out var line, 2000))
                lines.Add(line);
            return lines;
        }

        /// <summary>The views of the panel's tiles that the dump shows.</summary>
        private static List<string> PanelTiles(List<string> dump)
        {
            // Each launcher tile with a panel has its accelerator page (the sources' one, this one);
            // the panel is the page titled Quick Settings.
            for (int at = 0; at < dump.Count; at++)
            {
                if (!dump[at].TrimStart().StartsWith("ListH 'AcceleratorPageView["))
                    continue;
                int depth = dump[at].Length - dump[at].TrimStart().Length;
                var page = dump.Skip(at).TakeWhile((l, i) => i == 0 || l.Length - l.TrimStart().Length > depth).ToList();
                if (page.Any(l => l.EndsWith("text=\"Quick Settings\"")))
                    return page.Where(l => l.Contains(" 'ItemView0-") && l.Contains(" shown")).ToList();
            }
            Assert.Fail("the panel is not in the view tree");
            return null;
        }

        /// <summary>The components that the panel's layer was given, in its order.</summary>
        private static List<string> PanelComponents(ProgramRun run) =>
            run.Log.Select(l => Regex.Match(l, @"ImplNUI\.AddItem entity=s/setting\.layer\.(\S+) to parent=s/setting\.layer$"))
                .Where(m => m.Success).Select(m => m.Groups[1].Value).Distinct().ToList();

        /// <summary>The last UI data of the tile with the title (or, with no title, that subtitle) that the presentation read.</summary>
        private static JObject Tile(ProgramRun run, string title)
        {
            string line = run.Log.LastOrDefault(l => l.Contains(" Parse: {") &&
                (l.Contains("\"title\":\"" + title + "\"") || l.Contains("\"title\":null,\"subtitle\":\"" + title + "\"")));
            Assert.True(line != null, "no tile \"" + title + "\" was shown");
            return JObject.Parse(line.Substring(line.IndexOf(" Parse: ") + 8));
        }

        [Fact]
        public void PanelShowsTheRegionsTilesAndADisabledTileFollowsTheSettingsService()
        {
            // An app has disabled the picture mode menu; the TV has one display.
            Settings.DisableItemsByList(new[] { "picture-mode" }, 1, TestApp);
            SetModel("NUMBEROFDISPLAY_COUNT_KEY", "1");
            using (var run = Start(3))
            {
                var tiles = PanelTiles(Focus(run, "s/setting"));

                // The emerging regions' list: the TV's common tiles, subtitle, caption, sleep timer,
                // network, more and store demo; no PIP with one display, no audio language in an ATSC
                // region. The tiles of packages that are not installed (e-manual, AI, device manager)
                // are not shown, nor are the subtitle (captions in this region) and the store demo
                // (no retail mode).
                Assert.Equal(new[] { "picturemode", "soundmode", "soundoutput", "gamemode", "subtitle", "caption", "sleeptimer", "network", "more", "storedemo" },
                    PanelComponents(run).Where(id => !new[] { "emanual", "aitech", "devicemanager" }.Contains(id)));
                Assert.Equal(8, tiles.Count);
                Assert.True((bool)Tile(run, "Picture Mode")["extension"]["dim"]);
                Assert.False((bool)Tile(run, "Sound Mode")["extension"]["dim"]);

                // The app gives the menu back: the panel refreshes its tiles' states as the screen
                // hides, so the tile shows undimmed when it comes back.
                Settings.RemoveDisabledItemsByAppname(TestApp);
                Focus(run, "s/setting");
                Assert.False((bool)Tile(run, "Picture Mode")["extension"]["dim"]);
            }
        }

        [Fact]
        public void OnTheWallThePanelShowsTheWallsList()
        {
            SetModel("com.quavilor/featureconf/the_wall_support", "true");
            using (var run = Start(3))
            {
                Focus(run, "s/setting");
                // The Wall's list of the emerging regions: no AI or device manager tile, the store demo before More.
                Assert.Equal(new[] { "picturemode", "soundmode", "soundoutput", "gamemode", "subtitle", "caption", "sleeptimer", "network", "storedemo", "more" },
                    PanelComponents(run));
            }
        }

        [Fact]
        public void PictureTilesCycleThroughAvocAndTheTvServiceWithTheEnergyConfirmation()
        {
            SetModel("com.quavilor/featureconf/setting.eu_energy_regulation", "true");
            using (var run = Start(1))
            {
                // Standard goes to Natural, which asks first (energy regulation); OK sets it.
                Focus(run, "s/setting.layer.picturemode");
                var popup = Press(run, "Return");
                Assert.Contains(popup, l => l.TrimStart().StartsWith("PopupBottom 'EdenMessage'") && l.Contains(" shown"));
                Assert.Equal("65537", Setting("avoc/settings", "picture_mode"));
                Press(run, "Return");
                Assert.Equal("65542", Setting("avoc/settings", "picture_mode"));
                Assert.Equal("Natural", (string)Tile(run, "Picture Mode")["subtitle"]);

                // Game mode Off goes to On after its confirmation too.
                Focus(run, "s/setting.layer.gamemode");
                Press(run, "Return");
                Press(run, "Return");
                Assert.Equal("1", Setting("avoc/settings", "game_mode"));

                // Auto motion plus Off goes to Auto, the colour space Auto to Native.
                Focus(run, "s/setting.layer.automotion");
                Press(run, "Return");
                Assert.Equal("2", Setting("avoc/settings", "auto_motion_plus"));
                Focus(run, "s/setting.layer.colorspace");
                Press(run, "Return");
                Assert.Equal("1", Setting("avoc/settings", "color_space"));

                // Picture size 16:9 goes to Custom through the TV service's video control, saved for
                // the current input.
                Focus(run, "s/setting.layer.picturesize");
                Press(run, "Return");
                string source = File.ReadAllText(Device("source/current")).Split('\t')[0];
                Assert.Equal("2", Setting("tv/state", "picture_size." + source));
                Assert.Equal("Custom", (string)Tile(run, "Picture Size")["subtitle"]);
            }
        }

        [Fact]
        public void SoundTilesSwitchTheModeAndTheSpeakerAndTheSpeakerListLaunches()
        {
            using (var run = Start(0))
            {
                // The TV speaker's modes go through avoc: Standard to Amplify.
                Focus(run, "s/setting.layer.soundmode");
                Press(run, "Return");
                Assert.Equal("5", Setting("avoc/settings", "sound_mode"));

                // The sound output steps from the TV speaker to the receiver (switched on over CEC),
                // then to the Bluetooth soundbar (an audio-video device: headphones' route), each
                // applied once the presses stop.
                Focus(run, "s/setting.layer.soundoutput");
                Press(run, "Return", 2500);
                Assert.Equal("2", Setting("audio/settings", "speaker_selection"));
                Assert.Contains("receiver on", File.ReadAllLines(Device("hdmicec/state")));
                Press(run, "Return", 2500);
                Assert.Equal("5", Setting("audio/settings", "speaker_selection"));

                // With the soundbar playing, the sound mode goes through the soundbar's bridge.
                Focus(run, "s/setting.layer.soundmode");
                Press(run, "Return");
                Assert.Equal("101", Setting("soundbar/settings", "mode"));
                Assert.Equal("5", Setting("avoc/settings", "sound_mode"));

                // The output's menu opens the speaker list.
                Focus(run, "s/setting.layer.soundoutput");
                Press(run, "Up");
                Press(run, "Return");
                Assert.Contains(run.Seen, l => l.StartsWith("launch request: ") && l.Contains(" app=org.tizen.btaudiolist"));
            }
        }

        [Fact]
        public void AudioLanguageSubtitleAndCaptionTilesSwitchTheirSettings()
        {
            // An ISDB region (Brazil) has both subtitles and captions; the TV shows service 1001.
            SetModel("REGION_INFO_REGION_KIND_KEY", "4");
            Edit("tv/state", "service", "1001");
            Edit("tv/state", "audio.1001", "0");
            Vconf.SetInt("db/menu/subtitle/subtitle", 0);
            Vconf.SetInt("db/menu/subtitle/subtitlelanguage", 0);
            Vconf.SetInt("db/menu/subtitle/subtitlemode", 0);
            Vconf.SetInt("db/menu/caption/caption", 0);
            using (var run = Start(3))
            {
                // The current service's audio tracks come from the TV service: English, then French.
                Focus(run, "s/setting.layer.audiolang");
                Assert.Equal("English (Dolby Digital 2.0)", (string)Tile(run, "Audio Language")["subtitle"]);
                Press(run, "Return");
                Assert.Equal("1", Setting("tv/state", "audio.1001"));
                Assert.Equal("French (MPEG)", (string)Tile(run, "Audio Language")["subtitle"]);

                // Its subtitle tracks too: Off, English, Portuguese (for the hard of hearing), then Off again.
                Focus(run, "s/setting.layer.subtitle");
                Assert.Equal("Off", (string)Tile(run, "Subtitle")["subtitle"]);
                Press(run, "Return");
                Assert.Equal(1, Key("db/menu/subtitle/subtitle"));
                Assert.Equal(0, Key("db/menu/subtitle/subtitlelanguage"));
                Assert.Equal(0, Key("db/menu/subtitle/subtitlemode"));
                Assert.Equal("English", (string)Tile(run, "Subtitle")["subtitle"]);
                Press(run, "Return");
                Assert.Equal(1, Key("db/menu/subtitle/subtitlelanguage"));
                Assert.Equal(1, Key("db/menu/subtitle/subtitlemode"));
                Assert.Equal("Portuguese(Hearing Impaired)", (string)Tile(run, "Subtitle")["subtitle"]);
                Press(run, "Return");
                Assert.Equal(0, Key("db/menu/subtitle/subtitle"));
                Assert.Equal(1, Key("db/menu/subtitle/subtitlelanguage"));

                Focus(run, "s/setting.layer.caption");
                Press(run, "Return");
                Assert.Equal(1, Key("db/menu/caption/caption"));
                Assert.Equal("On", (string)Tile(run, "Caption")["subtitle"]);
            }
        }

        [Fact]
        public void SleepTimerStepsThroughItsTimesAndPipShowsWithTwoDisplays()
        {
            Vconf.SetInt("memory/menu/system/time/sleeptimer/savetime", 0);
            Vconf.SetString(SleepTime, "0");
            Vconf.SetInt("db/menu/picture/pip/onoff", 0);
            SetModel("NUMBEROFDISPLAY_COUNT_KEY", "2");
            using (var run = Start(3))
            {
                // Off, 30, 60, 120, 180 minutes and back to off; each step sets the saved time and
                // the remaining minutes.
                Focus(run, "s/setting.layer.sleeptimer");
                foreach (var (saved, minutes) in new[] { (1, 30), (2, 60), (3, 120), (4, 180), (0, 0) })
                {
                    Press(run, "Return");
                    Assert.Equal(saved, Key("memory/menu/system/time/sleeptimer/savetime"));
                    Assert.Equal(minutes.ToString(), Vconf.GetString(SleepTime));
                }

                // Two displays: the PIP tile is in the list, and it turns PIP on.
                Assert.Contains("pip", PanelComponents(run));
                Focus(run, "s/setting.layer.pip");
                Press(run, "Return");
                Assert.Equal(1, Key("db/menu/picture/pip/onoff"));
            }
        }

        [Fact]
        public void NetworkTileShowsTheWiredConnectionAndItsMenuLaunchesNetworkSettings()
        {
            using (var run = Start(0))
            {
                // This machine's connection is wired: the LAN icon.
                Focus(run, "s/setting.layer.network");
                Assert.Contains("_lan_", (string)Tile(run, "Network")["focused_icon"]);

                // The menu opens upwards at its last item, Network Settings.
                Assert.Contains(Press(run, "Up"), l => l.Contains("'Item0-1'") && l.EndsWith(" focused"));
                Press(run, "Return");
                Assert.Contains(run.Seen, l => l.StartsWith("launch request: ") && l.Contains(" app=org.tizen.NetworkSetting-Tizen"));
            }
        }

        [Fact]
        public void ProjectorStoreDemoMoreAndThePanelLaunchTheirApps()
        {
            // A projector in retail mode.
            SetModel("com.quavilor/featureconf/projector_feature_support", "true");
            Vconf.SetInt("db/menu/support/use_mode", 1);
            using (var run = Start(0))
            {
                foreach (var (tile, launch) in new[]
                {
                    ("s/setting.layer.projector", " app=com.quavilor.tv.projectorsetting"),
                    ("s/setting.layer.storedemo", " app=org.tizen.menu type=tools"),
                    ("s/setting.layer.more", " app=org.tizen.menu"),
                    ("s/setting", " app=org.tizen.menu"),
                })
                {
                    Focus(run, tile);
                    int before = run.Seen.Count;
                    Press(run, "Return");
                    Assert.Contains(run.Seen.Skip(before), l => l.StartsWith("launch request: ") && l.Contains(launch));
                }
            }
        }

        [Fact]
        public void VoiceOpensAndClosesThePanelAndRegistersTheTilesCommands()
        {
            using (var run = Start(0))
            {
                Focus(run, "s/setting");
                // The voice assistant's app control has the first screen load its voice library.
                run.Send("appcontrol http://tizen.org/appcontrol/operation/default caller=org.tizen.voice-client");
                run.Send("wait 4000");

                run.Send("bixby tvLauncher.Close actionId=tvLauncher.Close item=QuickSettings action=close");
                run.Send("wait 1500");
                Assert.Equal("Window lowered", Dump(run)[0]);

                run.Send("bixby tvLauncher.Open actionId=tvLauncher.Open item=QuickSettings action=open");
                run.Send("wait 3000");
                var dump = Dump(run);
                Assert.Equal("Window shown", dump[0]);
                Assert.Contains(dump, l => l.TrimStart().StartsWith("FluxCompositeView 'CompositeTileView'") && l.EndsWith(" focused"));
                PanelTiles(dump);

                // With the panel's tile focused, each tile's voice command focuses it.
                Assert.True(run.Logged("Register SID_SOUND_MODE, action CompSetFocus, applyNow True"));
                Assert.True(run.Logged("Register SID_SLEEP_TIMER, action CompSetFocus, applyNow True"));
                // The voice service took them: its record of the first screen's command list.
                string commands = File.ReadAllText(Device("voice-control/" + AppId));
                Assert.Contains("Foreground SID_SOUND_MODE\n", commands);
                Assert.Contains("Foreground SID_SLEEP_TIMER\n", commands);
            }
        }
    }
}
