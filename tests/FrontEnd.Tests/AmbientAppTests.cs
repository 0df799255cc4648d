using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Tizen.TV.System;
using Xunit;

namespace FrontEnd.Tests
{
    /// <summary>
    /// The ambient portrait app (001) as it runs: its program started from the apps folder with the app
    /// host's commands, with its presentation (023, 002, 003) and the clock component (006, 029, 082) loaded
    /// from their packages.
    /// </summary>
    public class AmbientAppTests
    {
        private const string AppId = "com.quavilor.tv.aod";
        private const string Program = "Com.Quavilor.TV.Aod.dll";

        /// <summary>
        /// The program as a newly installed app starts it: no status JSON of an earlier run (whose last focus
        /// would be put back; the device's status key is shared with other tests).
        /// </summary>
        private static ProgramRun StartFresh()
        {
            Vconf.SetString("db/portland/status", "");
            return new ProgramRun(AppId, Program);
        }

        /// <summary>The window's view tree, once it holds the line that shows the screen is built.</summary>
        private static List<string> DumpWhen(ProgramRun run, string shown, int timeoutMs = 30000)
        {
            var until = DateTime.UtcNow.AddMilliseconds(timeoutMs);
            while (DateTime.UtcNow < until)
            {
                run.Send("dump");
                var lines = new List<string>();
                while (run.TryReadLine(out var line, 1000))
                    lines.Add(line);
                if (lines.Any(l => l.Contains(shown)))
                    return lines;
                run.Send("wait 500");
            }
            throw new Xunit.Sdk.XunitException("the window never showed \"" + shown + "\"");
        }

        [Fact]
        public void StartShowsThePortraitScreenAndWritesTheReadyMark()
        {
            var started = DateTime.Now.AddSeconds(-1);
            using (var run = StartFresh())
            {
                // The clock category's preview page, with its title, over the background; the launcher
                // list below holds one item a category.
                var tree = DumpWhen(run, "text=\"Clock Layer\"");
                Assert.Contains(tree, line => line.Contains("LinearView 'AcceleratorPageView[0].List'"));
                Assert.Contains(tree, line => line.Contains("TextLabel") && line.Contains("text=\"Elevator\""));
                Assert.Contains(tree, line => line.EndsWith("/com.quavilor.tv.coba.aodview/shared/res/portland_common_bg.png"));
                int launcher = tree.FindIndex(line => line.Contains("LinearView 'LauncherView'"));
                Assert.True(launcher > 0, "no launcher list");
                Assert.Equal(2, tree.Skip(launcher).Count(line => line.Contains("DummyView")));
                Assert.True(File.GetLastWriteTime("/run/user/5001/.aod_ready") >= started, "the ready mark was not written");
            }
        }
    }
}
