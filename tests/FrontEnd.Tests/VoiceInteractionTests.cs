/*
 * Runs a service application whose handler registers with the voice app, then sends voice actions
 * to the handler's message port. Each test checks the handler's recorded calls and the log lines
 * the voice app received. RunApp starts the app, creates the shared handler only on the first run,
 * runs the body and lets the app exit. The actions sent in the body are handled before Run
 * returns, and a ten-second timer quits the app if it never exits. The handler and the log persist
 * across tests, so each test looks only at its own new log lines and the last calls.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Tizen.Applications;
using Tizen.Applications.Messages;
using Tizen.TV.Service.VoiceInteraction;
using Xunit;

namespace FrontEnd.Tests
{
    /// <summary>
    /// 073: an app's handler registers with the voice app (com.quavilor.tv.vif) and answers the voice
    /// actions that arrive on its port; the voice app's stand-in logs what reaches it.
    /// </summary>
    public class VoiceInteractionTests
    {
        private const string Port = "com.port.vif.voiceinteraction";

        private class Player : VoiceInteractionHandler
        {
            /// <summary>
            /// Every handler callback appends here. Tests read only the last entries because the
            /// list outlives each test.
            /// </summary>
            public readonly List<string> Calls = new List<string>();

            /// <summary>
            /// Reported to the voice app as the app context, which the log records as "Player".
            /// </summary>
            protected override VoiceApplicationState AppState() => VoiceApplicationState.STATE_PLAYER;

            protected override bool OnNavigation(VoiceNavigation vn)
            {
                Calls.Add(vn.ToString());
                // Returning false makes the reply "not_support", and every other navigation
                // replies success.
                return vn != VoiceNavigation.NAV_SHOW_MORE;
            }

            protected override bool OnSearch(Bundle vt)
            {
                // Reads the title and genre fields out of the search-term bundle.
                Calls.Add("search " + VoiceInteractionSearchTerm.GetStringDataFromSearchTerm(vt, VoiceSearchTermField.SEARCH_TERM_TITLE) +
                    " / " + VoiceInteractionSearchTerm.GetStringDataFromSearchTerm(vt, VoiceSearchTermField.SEARCH_TERM_GENRE));
                return true;
            }

            protected override bool OnSkipForward(int offsetSeconds)
            {
                Calls.Add("skip " + offsetSeconds);
                return true;
            }

            protected override bool OnChangeRepeatMode(MediaRepeatMode mode)
            {
                Calls.Add(mode.ToString());
                return true;
            }
        }

        private class App : ServiceApplication
        {
            private readonly Action created;

            public App(Action created) => this.created = created;

            /// <summary>
            /// base.OnCreate runs first. Exit is posted rather than called, so the loop can first
            /// handle the messages the body sent.
            /// </summary>
            protected override void OnCreate()
            {
                base.OnCreate();
                created();
                AppHost.Post(Exit);
            }
        }

        // The handler's port is one for the process, bound to the handler that made it: one handler for all tests.
        private static Player player;

        private static string Log => Path.Combine(AppHost.DeviceRoot, "vif", "messages.log");

        private static string[] Logged() => File.Exists(Log) ? File.ReadAllLines(Log) : new string[0];

        /// <summary>
        /// Runs the app (the handler is made in its first run, which registers) with the body, then the
        /// log lines the voice app got meanwhile.
        /// </summary>
        private static string[] RunApp(Action body)
        {
            int before = Logged().Length;
            // Quits the app after ten seconds so a hung app cannot block the test run. The timer
            // is cancelled however Run ends.
            int failSafe = AppHost.AddTimer(10000, AppHost.Quit);
            try
            {
                // ??= makes the handler only on the first run in the process, because its port is
                // bound to the handler that made it.
                new App(() => { player ??= new Player(); body(); }).Run(new string[0]);
            }
            finally
            {
                AppHost.CancelTimer(failSafe);
            }
            // Lines that existed before the run are skipped by count, so this relies on the log
            // only growing.
            return Logged().Skip(before).ToArray();
        }

        /// <summary>A voice action sent to the app's port, as the voice app sends it.</summary>
        private static void Action(string command, string data)
        {
            // The message holds the command and a string data item, the format the handler's port
            // reads.
            var message = new Bundle();
            message.AddItem("command", command);
            message.AddItem("strData", data);
            // Sent from a port named vif.test, with false as its second argument, to the test
            // package's voice port.
            new MessagePort("vif.test", false).Send(message, TestHost.PackageId, Port);
        }

        [Fact]
        public void HandlerRegistersAndUnregistersWithTheVoiceApp()
        {
            var lines = RunApp(() =>
            {
                // Stop and then start should log "unregister" and then "register" as the second
                // word of each line, and each line ends in the package id.
                player.StopListeningVoiceInteractionAction();
                player.StartListeningVoiceInteractionAction();
            });
            Assert.Equal(new[] { "unregister", "register" }, lines.Select(l => l.Split(' ')[1]).TakeLast(2));
            Assert.All(lines.TakeLast(2), l => Assert.EndsWith(" " + TestHost.PackageId, l));
        }

        [Fact]
        public void NavigationAndAppContextAreAnswered()
        {
            var lines = RunApp(() =>
            {
                Action("ACTION_REQUEST_APP_CONTEXT", "");
                Action("ACTION_NAVIGATION", "MoveLeftCommand");
                Action("ACTION_NAVIGATION", "ShowMore");
            });
            // The first word of each log line is dropped. The app-context reply comes first, then
            // one result per navigation in the order sent.
            Assert.Equal(new[] { "appContext Player", "result success", "result not_support" },
                lines.TakeLast(3).Select(l => l.Substring(l.IndexOf(' ') + 1)));
            // MoveLeftCommand reaches the handler as NAV_LEFT.
            Assert.Equal(new[] { "NAV_LEFT", "NAV_SHOW_MORE" }, player.Calls.TakeLast(2));
        }

        [Fact]
        public void SearchTermsArriveAsABundle()
        {
            var term = new Bundle();
            term.AddItem("title", "The Long Road");
            term.AddItem("genre", "drama");
            // The term bundle is encoded to a string and sent as strData.
            var lines = RunApp(() => Action("ACTION_SEARCH", term.Encode()));
            Assert.Equal("search The Long Road / drama", player.Calls.Last());
            Assert.EndsWith("result success", lines.Last());
        }

        [Fact]
        public void MediaControlsGetTheirValues()
        {
            var lines = RunApp(() =>
            {
                // Values arrive as strings: "30" reaches OnSkipForward as the int 30, and "all"
                // arrives as MEDIA_REPEAT_ALL.
                Action("ACTION_MEDIA_SKIP_FORWARD", "30");
                Action("ACTION_MEDIA_SET_REPEAT", "all");
            });
            Assert.Equal(new[] { "skip 30", "MEDIA_REPEAT_ALL" }, player.Calls.TakeLast(2));
            Assert.Equal(2, lines.Count(l => l.EndsWith("result success")));
        }
    }
}
