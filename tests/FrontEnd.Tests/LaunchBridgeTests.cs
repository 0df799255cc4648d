/*
 * Starts the launch bridge as its own program in each test. Each test checks, from the program's
 * output and log, what it asks to launch, which service ends up current, what it writes to the
 * deeplink file, and how its PIN and message popups answer keys. Launch data go in as extra data
 * strings, either a PayLoad string built by PayLoad or written out in full, or popup keys.
 * Commands such as key, wait, dump and appcontrol are sent to the running program. Tests that
 * change shared device settings (the current service, the PIN, the country, the voice guide) put
 * them back in finally blocks.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using Tizen.Applications;
using Tizen.TV.Broadcast.TVService;
using Tizen.TV.Broadcast.TVService.API.Interface;
using Tizen.TV.Broadcast.TVService.Types;
using Tizen.TV.Broadcast.TVService.Types.Exceptions;
using Tizen.TV.System;
using Xunit;

namespace FrontEnd.Tests
{
    /// <summary>
    /// The launch bridge (038): its program started from the apps folder with a preview's payload or a popup's
    /// keys as the launch's extra data, talking to the Seal middleware's stand-in (libseal-app-fwk), which
    /// launches, tunes through the TV service's stand-in and keeps the TV Plus deeplink.
    /// </summary>
    public class LaunchBridgeTests
    {
        private const string BridgeId = "com.quavilor.tv.safLaunchBridge";
        /// <summary>
        /// Vconf key of the PIN; the tests set it to 2468 and reset it to 0000 in finally.
        /// </summary>
        private const string PinKey = "db/menu/system/change_pin";

        /// <summary>
        /// The program file is the bridge id plus .dll, and each extra data string is passed on as
        /// given.
        /// </summary>
        private static ProgramRun StartBridge(params string[] extraData) => new ProgramRun(BridgeId, BridgeId + ".dll", extraData);

        /// <summary>The preview's payload: {"values": "<its keys as JSON text>"}, with the keys every payload carries (a null value leaves one out).</summary>
        private static string PayLoad(params (string key, string value)[] keys)
        {
            // Starts from the four keys every payload carries; a given key overrides its default,
            // and a null value drops the key, as in the test without svcid and content_rating.
            var values = new Dictionary<string, string> { { "last_focus_info", "" }, { "content_rating", "" }, { "isLock", "false" }, { "svcid", "" } };
            foreach (var (key, value) in keys)
                values[key] = value;
            // Keys and values are quoted as they stand, without escaping: ("PAYLOAD", "movie-42")
            // adds "PAYLOAD":"movie-42".
            string text = "{" + string.Join(",", values.Where(kv => kv.Value != null).Select(kv => "\"" + kv.Key + "\":\"" + kv.Value + "\"")) + "}";
            // The keys' JSON text becomes a string value, so its quotes are escaped: {"a":"b"}
            // turns into PayLoad={"values":"{\"a\":\"b\"}"}.
            return "PayLoad={\"values\":\"" + text.Replace("\"", "\\\"") + "\"}";
        }

        /// <summary>Waits until the program has logged the text (its Seal connection is up, ...).</summary>
        private static void WaitLogged(ProgramRun run, string text)
        {
            // Polls every 100 ms for up to 300 tries (about 30 s), then asserts once more so a
            // failure names the missing text.
            for (int i = 0; i < 300 && !run.Logged(text); i++)
                Thread.Sleep(100);
            Assert.True(run.Logged(text), "not logged: " + text);
        }

        private static ulong CurrentService()
        {
            // The navigation object is disposed after the read; any nonzero return from
            // GetCurrentServiceInfo fails the test.
            using (IServiceNavigation navigation = TVServiceAPI.Instance().CreateServiceNavigation())
            {
                var current = new ServiceData();
                Assert.Equal(0, navigation.GetCurrentServiceInfo(new CriteriaHelper(), current));
                return current.GetServiceId();
            }
        }

        private static void Tune(ulong serviceId)
        {
            // Sets the main profile's source to TV on the given service and fails the test unless
            // the result is NO_ERROR.
            using (ISourceControl control = TVServiceAPI.Instance().CreateSourceControl(Profile.Main, 0))
                Assert.Equal((int)SourceError.NO_ERROR, control.SetSource(Source.TV, serviceId, "NoAppId"));
        }

        [Fact]
        public void PreviewPayloadLaunchesTheDetailOpensTheDeeplinkOrTunesTheChannel()
        {
            // The last_focus_info value row1 comes back in the launch as its PayLoad parameter,
            // next to the PAYLOAD value.
            using (var run = StartBridge(PayLoad(("DeepLink_Type", "Detail"), ("PAYLOAD", "movie-42"), ("last_focus_info", "row1"))))
                run.Expect("launch request: operation= app=com.quavilor.tv.ContentsBrowserDetail DeepLink_Type=detail CallerId=" + BridgeId + " PAYLOAD=movie-42 PayLoad=row1");

            using (var run = StartBridge(PayLoad(("DeepLink_Type", "Deeplink"), ("content_id", "ep-7"), ("app_id", TestHost.PackageId))))
                run.Expect("launch request: operation= app=" + TestHost.PackageId + " PAYLOAD=ep-7 CallerId=" + BridgeId);

            // The tune for channel 9-1 starts from service 1001 and should leave 1002 current;
            // finally retunes to 1001 whatever happens.
            Tune(1001);
            try
            {
                using (var run = StartBridge(PayLoad(("DeepLink_Type", "Tune"), ("action", "tune"), ("actionType", "TUNER_REQUEST"), ("channelNum", "9-1"),
                    ("programSourceId", "PS-9-1"), ("source", ""), ("callerid", "com.example.preview"))))
                {
                    run.Expect("launch request: operation= app=org.tizen.tv-viewer");
                    // The bridge must exit on its own before the current service is read.
                    Assert.True(run.WaitForExit(30000));
                }
                Assert.Equal(1002UL, CurrentService());
            }
            finally
            {
                Tune(1001);
            }
        }

        [Fact]
        public void PayloadWithoutSvcidAndContentRatingStillLaunchesTheDetail()
        {
            using (var run = StartBridge(PayLoad(("DeepLink_Type", "Detail"), ("PAYLOAD", "movie-43"), ("svcid", null), ("content_rating", null))))
                run.Expect("launch request: operation= app=com.quavilor.tv.ContentsBrowserDetail DeepLink_Type=detail CallerId=" + BridgeId + " PAYLOAD=movie-43");
        }

        [Fact]
        public void TuneByProgramSourceIdChangesTheCurrentService()
        {
            Tune(1001);
            try
            {
                // channelNum is 0 here, so the service comes from programSourceId PS-11-2, which
                // should make 1003 current.
                using (var run = StartBridge(PayLoad(("DeepLink_Type", "Tune"), ("action", "tune"), ("actionType", "TUNER_REQUEST"), ("channelNum", "0"),
                    ("programSourceId", "PS-11-2"), ("source", ""), ("callerid", "com.example.preview"))))
                {
                    run.Expect("launch request: operation= app=org.tizen.tv-viewer");
                    Assert.True(run.WaitForExit(30000));
                }
                Assert.Equal(1003UL, CurrentService());
            }
            finally
            {
                Tune(1001);
            }
        }

        [Fact]
        public void TVPlusPayloadTunesTheViewerToItsChannelsServiceAndKeepsTheDeeplink()
        {
            string deeplink = Path.Combine(AppHost.DeviceRoot, "seal", "deeplink");
            // The file is deleted first so the check reads only what this run writes.
            File.Delete(deeplink);
            // The server's deeplink info stands in the values' text as it came, unquoted.
            string info = "{\"tvplus_deeplink_server_info\":\"{\"provider_id\":\"QV-TVPLUS\",\"service_id\":\"TVP-1102\",\"program_id\":\"prog-9\",\"link_type\":\"detail\",\"title\":\"Encore\"}\"}";
            // This payload has none of PayLoad's default keys; the nested server info is embedded
            // as raw JSON text inside the values string, not as a quoted JSON string.
            using (var run = StartBridge("PayLoad={\"values\":\"" + info.Replace("\"", "\\\"") + "\"}"))
            {
                run.Expect("launch request: operation= app=org.tizen.tv-viewer svcid=5002");
                Assert.True(run.WaitForExit(30000));
            }
            // The kept deeplink puts TCServiceId, set to the tuned service 5002, and cert_flag
            // before the server's fields.
            Assert.Equal("{\"TCServiceId\":\"5002\",\"cert_flag\":\"Yes\",\"link_type\":\"detail\",\"provider_id\":\"QV-TVPLUS\",\"service_id\":\"TVP-1102\",\"program_id\":\"prog-9\",\"title\":\"Encore\"}",
                File.ReadAllText(deeplink));
        }

        [Fact]
        public void TVPlusPayloadOfAChannelTheTVLacksTunesNothingAndEnds()
        {
            string deeplink = Path.Combine(AppHost.DeviceRoot, "seal", "deeplink");
            File.Delete(deeplink);
            // Same payload shape with service TVP-9999: the run must exit without a viewer launch
            // and without writing the deeplink file.
            string info = "{\"tvplus_deeplink_server_info\":\"{\"provider_id\":\"QV-TVPLUS\",\"service_id\":\"TVP-9999\",\"program_id\":\"prog-9\",\"link_type\":\"detail\",\"title\":\"Encore\"}\"}";
            using (var run = StartBridge("PayLoad={\"values\":\"" + info.Replace("\"", "\\\"") + "\"}"))
            {
                Assert.True(run.WaitForExit(30000));
                Assert.True(run.Logged("ExitProgram"));
                Assert.DoesNotContain(run.Seen, line => line.Contains("app=org.tizen.tv-viewer"));
            }
            Assert.False(File.Exists(deeplink));
        }

        [Fact]
        public void LockedPayloadLaunchesOnlyAfterTheRightPin()
        {
            // A zero return from SetString is taken as a successful write.
            Assert.Equal(0, Vconf.SetString(PinKey, "2468"));
            try
            {
                using (var run = StartBridge(PayLoad(("DeepLink_Type", "Detail"), ("PAYLOAD", "movie-18"), ("content_rating", "19"), ("isLock", "true"))))
                {
                    // Keys are sent only once the Seal connection is ready.
                    WaitLogged(run, "Seal init Ready: True");
                    // The wrong PIN 1357 must bring up the incorrect-PIN message and no detail
                    // launch.
                    foreach (char digit in "1357")
                        run.Send("key " + digit);
                    run.Send("wait 1000");
                    run.Send("dump");
                    run.Expect("text=\"The PIN entered is incorrect. Try again.\"");
                    Assert.DoesNotContain(run.Seen, line => line.Contains("app=com.quavilor.tv.ContentsBrowserDetail"));

                    foreach (char digit in "2468")
                        run.Send("key " + digit);
                    run.Expect("launch request: operation= app=com.quavilor.tv.ContentsBrowserDetail DeepLink_Type=detail CallerId=" + BridgeId + " PAYLOAD=movie-18");
                    // No digit entered is written to the log by its key name (logged before the accepted PIN).
                    WaitLogged(run, "PasswordAccepted");
                    // All eight digits sent in both attempts are checked against the end of every
                    // log line, ignoring case.
                    Assert.DoesNotContain(run.Log, line => "13572468".Any(digit => line.EndsWith("PressedName = " + digit, StringComparison.OrdinalIgnoreCase)));
                }
            }
            finally
            {
                Vconf.SetString(PinKey, "0000");
            }
        }

        [Fact]
        public void LockedTuneWaitsForThePinWhereTheAdultLockApplies()
        {
            // A Korean TV asks for the PIN before it tunes to a locked channel.
            string model = Path.Combine(AppHost.DeviceRoot, "system-info", "model.conf");
            string[] settings = File.ReadAllLines(model);
            // Only the TV_COUNTRY line changes; the saved lines are written back in finally.
            File.WriteAllLines(model, settings.Select(l => l.StartsWith("TV_COUNTRY=") ? "TV_COUNTRY=KOR" : l));
            Assert.Equal(0, Vconf.SetString(PinKey, "2468"));
            Tune(1001);
            try
            {
                // The locked tune comes while the bridge is up and its Seal connection ready.
                using (var run = StartBridge(PayLoad(("DeepLink_Type", "Detail"), ("PAYLOAD", "movie-44"))))
                {
                    // This first launch shows the bridge is running before the locked tune arrives
                    // as an app control.
                    run.Expect("launch request: operation= app=com.quavilor.tv.ContentsBrowserDetail");
                    run.Send("appcontrol http://tizen.org/appcontrol/operation/default " + PayLoad(("DeepLink_Type", "Tune"), ("action", "tune"),
                        ("actionType", "TUNER_REQUEST"), ("channelNum", "9-1"), ("programSourceId", "PS-9-1"), ("source", ""), ("isLock", "true")));
                    run.Send("wait 1000");
                    run.Send("dump");
                    run.Expect("text=\"Enter your PIN.\"");
                    // While the PIN popup shows, the service is still 1001; the viewer launch and
                    // the move to 1002 come only after the right PIN.
                    Assert.Equal(1001UL, CurrentService());

                    foreach (char digit in "2468")
                        run.Send("key " + digit);
                    run.Expect("launch request: operation= app=org.tizen.tv-viewer");
                    Assert.True(run.WaitForExit(30000));
                }
                Assert.Equal(1002UL, CurrentService());
            }
            finally
            {
                File.WriteAllLines(model, settings);
                Vconf.SetString(PinKey, "0000");
                Tune(1001);
            }
        }

        [Fact]
        public void PopupKeysShowTheMessagePopupAndItsButtonsAnswer()
        {
            // Popup keys instead of a payload: an AUTHENTICATE popup with a title, a description
            // and two buttons.
            using (var run = StartBridge("popup_detail=AUTHENTICATE", "title=Sign in", "desc=Enter the code on your phone.", "button1=Confirm", "button2=Cancel"))
            {
                WaitLogged(run, "Seal init Ready: True");
                run.Send("dump");
                run.Expect("text=\"Sign in\"");
                run.Expect("text=\"Cancel\"");
                run.Expect("text=\"Enter the code on your phone.\"");
                run.Expect("text=\"Confirm\"");

                // Right, then Return, answers with button 2, Cancel.
                run.Send("key Right");
                run.Send("key Return");
                run.Expect("popup answer: popup=AUTHENTICATE button=2");
            }
        }

        [Fact]
        public void NothingIsSpokenOnceThePopupsButtonAnswered()
        {
            // The voice guide is on: the popup and its focused button are spoken while it shows.
            const string tts = "db/setting/accessibility/tts";
            // The voice guide setting is saved here and restored in finally.
            Vconf.GetBool(tts, out bool ttsOn);
            Vconf.SetBool(tts, true);
            try
            {
                using (var run = StartBridge("popup_detail=AUTHENTICATE", "title=Sign in", "desc=Enter the code on your phone.", "button1=Confirm", "button2=Cancel"))
                {
                    WaitLogged(run, "tts: Sign in");
                    run.Send("key Right");
                    run.Send("key Return");
                    run.Expect("popup answer: popup=AUTHENTICATE button=2");
                    // The count below is taken only after the program has quit.
                    Assert.True(run.Quit(30000));
                    // Cancel was spoken exactly once, when the focus reached it; nothing was
                    // spoken again after the answer.
                    Assert.Single(run.Log, line => line == "tts: Cancel");
                }
            }
            finally
            {
                Vconf.SetBool(tts, ttsOn);
            }
        }

        [Fact]
        public void BridgeExitsOnItsOwnTimerAfterTheLaunch()
        {
            using (var run = StartBridge(PayLoad(("DeepLink_Type", "Deeplink"), ("content_id", "ep-8"), ("app_id", TestHost.PackageId))))
            {
                run.Expect("launch request: operation= app=" + TestHost.PackageId + " PAYLOAD=ep-8");
                // No quit is sent: the program must end on its own within 30 s and log
                // ExitProgram.
                Assert.True(run.WaitForExit(30000));
                Assert.True(run.Logged("ExitProgram"));
            }
        }
    }
}
