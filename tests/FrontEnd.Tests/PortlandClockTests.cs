/*
 * Tests the clock app in two ways. In one, it runs as a separate program driven through ProgramRun
 * with text commands ("dump", "pause") whose output lines are read back. In the other, it runs in
 * this process by building its views and driving the AppHost main loop directly. The expected time
 * is taken both just before and just after each read, so a minute that turns over during the read
 * still passes. Private fields and the timer's tick handler are reached by reflection to inspect
 * and fire the off timer.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Reflection;
using Tizen.Applications;
using Tizen.NUI;
using Tizen.NUI.BaseComponents;
using Tizen.Tv.App.PortlandClock;
using Tizen.TV.Service.CoBA.Common;
using Xunit;

namespace FrontEnd.Tests
{
    /// <summary>
    /// The Portland clock (027): its program started from the apps folder with the app host's commands,
    /// and its clock and off timer in this process.
    /// </summary>
    public class PortlandClockTests
    {
        private const string ClockId = "com.quavilor.tv.portlandclock";

        /// <summary>The texts of the labels that "dump" prints (hours first, then minutes).</summary>
        private static string[] DumpLabels(ProgramRun run)
        {
            run.Send("dump");
            var texts = new List<string>();
            // Each TextLabel line yields the text after text="; for  TextLabel text="09"  the text
            // is 09. Reading stops after two labels or when no line arrives within 30 seconds, so
            // fewer than two texts means an incomplete dump.
            while (texts.Count < 2 && run.TryReadLine(out var line, 30000))
                if (line.TrimStart().StartsWith("TextLabel "))
                    texts.Add(line.Substring(line.IndexOf("text=\"") + 6).TrimEnd('"'));
            return texts.ToArray();
        }

        /// <summary>
        /// Two-digit hours and minutes, as the labels show them: 9:05 gives {"09", "05"}.
        /// </summary>
        private static string[] Shown(DateTime time) => new[] { time.Hour.ToString("D2"), time.Minute.ToString("D2") };

        /// <summary>
        /// GetField gives null for an unknown name, so a renamed field fails here with a
        /// NullReferenceException.
        /// </summary>
        private static object Field(object owner, string name) =>
            owner.GetType().GetField(name, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(owner);

        [Fact]
        public void ClockShowsTheMachinesHoursAndMinutes()
        {
            using (var run = new ProgramRun(ClockId, "Tizen.Tv.App.PortlandClock.dll"))
            {
                var before = DateTime.Now;
                string[] labels = DumpLabels(run);
                var after = DateTime.Now;
                Assert.True(labels.SequenceEqual(Shown(before)) || labels.SequenceEqual(Shown(after)),
                    "shown: " + string.Join(":", labels) + ", machine: " + after.ToString("HH:mm"));
            }
        }

        [Fact]
        public void LabelsAreRefreshedByTheOneSecondTick()
        {
            var parent = new View();
            var clock = new ClockBurnprotectionView(parent);
            clock.CreateView();
            var labels = parent.Children[0].Children.OfType<TextLabel>().ToArray();
            // Right after CreateView the labels are empty, so any text found later can only have
            // come from a tick.
            Assert.All(labels, label => Assert.True(string.IsNullOrEmpty(label.Text)));

            var before = DateTime.Now;
            var until = DateTime.UtcNow.AddMilliseconds(1500);
            // The main loop runs in slices until 1.5 seconds have passed, which covers at least
            // one one-second tick. Each slice arms a timer that quits the loop at the deadline.
            // That timer is cancelled after the loop returns, so a leftover one cannot quit a
            // later loop.
            while (DateTime.UtcNow < until)
            {
                int quit = 0;
                AppHost.RunLoop(() => quit = AppHost.AddTimer((int)Math.Max(0, (until - DateTime.UtcNow).TotalMilliseconds), AppHost.Quit));
                AppHost.CancelTimer(quit);
            }
            var after = DateTime.Now;

            string[] shown = labels.Select(label => label.Text).ToArray();
            Assert.True(shown.SequenceEqual(Shown(before)) || shown.SequenceEqual(Shown(after)), "shown: " + string.Join(":", shown));
            Assert.Equal(352 - 109, labels[1].PositionY);
            clock.Deactivate();
            Window.Instance.Show();
        }

        [Fact]
        public void PauseEndsTheClockAtOnceWithItsTeardown()
        {
            string lastInput = Path.Combine(AppHost.DeviceRoot, "screensaver", "last_input");
            // Deleting the file first means that finding it afterwards shows the program wrote it
            // during pause.
            File.Delete(lastInput);
            using (var run = new ProgramRun(ClockId, "Tizen.Tv.App.PortlandClock.dll"))
            {
                // Two labels in the dump show the clock is up before pause is sent.
                Assert.Equal(2, DumpLabels(run).Length);
                run.Send("pause");
                Assert.True(run.WaitForExit(10000), "the clock still runs after pause");
                Assert.Contains(run.Log, line => line.Contains("Clock is Deactivated"));
                Assert.Contains(run.Log, line => line.Contains("RootView Destory"));
                Assert.True(File.Exists(lastInput), "the screensaver timeout was not reset");
            }
        }

        [Fact]
        public void OffTimerOfFiveMinutesEndsTheAppWithItsTeardown()
        {
            // AppMain is built through its non-public constructor, and Run below blocks in the
            // main loop until the app quits.
            var app = (CoreUIApplication)Activator.CreateInstance(typeof(ClockView).Assembly.GetType("Tizen.Tv.App.PortlandClock.AppMain"), true);
            object controller = null;
            uint interval = 0;
            bool armed = false;
            // If the app never ends, this quits the loop after 20 seconds, and the 15-second check
            // below then fails.
            int failSafe = AppHost.AddTimer(20000, AppHost.Quit);
            // As the program's Main does first: the events of the CoBA library (the watchdog of the views'
            // teardown sends its own) go to this main loop.
            AppHost.AddTimer(0, FSEventManager.Initialize);
            // After 200 ms, with the app running, the off timer's interval and state are read,
            // then its tick handler is invoked directly instead of waiting five minutes.
            AppHost.AddTimer(200, () =>
            {
                controller = Field(Singleton<ClockView>.GetInstance(), "clockControl");
                var offTimer = (Timer)Field(controller, "offTimer");
                interval = offTimer.Interval;
                armed = offTimer.IsRunning();
                // The five minutes are up: the timer's own tick.
                controller.GetType().GetMethod("onClockTimerTick", BindingFlags.NonPublic | BindingFlags.Instance)
                    .Invoke(controller, new object[] { offTimer, new Timer.TickEventArgs() });
            });
            var started = DateTime.UtcNow;
            try
            {
                app.Run(new string[0]);
                app.Dispose();
            }
            finally
            {
                AppHost.CancelTimer(failSafe);
                Window.Instance.Show();
            }

            // 300000 ms is the five minutes of the off timer.
            Assert.Equal(300000u, interval);
            Assert.True(armed);
            Assert.True(DateTime.UtcNow - started < TimeSpan.FromSeconds(15), "the app did not end on the off timer's tick");
            // The teardown clears the controller's offTimer field and removes the root view from
            // the default layer.
            Assert.Null(Field(controller, "offTimer"));
            Assert.DoesNotContain(Window.Instance.GetDefaultLayer().Children, view => view.Name == "PortlandClock RootView");
        }
    }
}
