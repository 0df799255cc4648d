/*
 * Writes events through the TV logger, both synchronously and with a completion callback, and
 * checks them in the logger's events.log, where an event shows as its service and event name
 * between tabs. Each test names its event with a fresh GUID, so a line left by an earlier run
 * cannot satisfy the check.
 */
using System;
using System.IO;
using System.Linq;
using System.Threading;
using Tizen.Applications;
using Tizen.TV.Logger;
using Xunit;

namespace FrontEnd.Tests
{
    public class LoggerTests
    {
        private static string EventLog => Path.Combine(AppHost.DeviceRoot, "logger", "events.log");

        /// <summary>
        /// Matches a line holding "\tfirstscreen\t&lt;name&gt;\t". A missing log counts as nothing
        /// logged.
        /// </summary>
        private static bool Logged(string eventName) =>
            File.Exists(EventLog) && File.ReadAllLines(EventLog).Any(l => l.Contains("\tfirstscreen\t" + eventName + "\t"));

        [Fact]
        public void SyncEventIsRecorded()
        {
            string name = "launch-" + Guid.NewGuid();
            Logger.AddEventLogSync("firstscreen", name, "KPI", "app=tv");
            Assert.True(Logged(name));
        }

        [Fact]
        public void AsyncEventReportsSuccessThroughTheCallback()
        {
            string name = "async-" + Guid.NewGuid();
            int result = 0;
            var done = new ManualResetEventSlim();
            NativeCallback callback = (code, data) => { result = code; done.Set(); };
            Logger.AddEventLogAsync("firstscreen", name, "KPI", "", callback);
            // Fails if the callback has not run within 5 seconds.
            Assert.True(done.Wait(5000));
            Assert.Equal((int)LoggerError.None, result);
            Assert.True(Logged(name));
            // Unregistered afterwards so the callback does not outlive the test.
            Logger.UnregisterUsercallback(callback);
        }

        [Fact]
        public void EmptyNamesAreRejected()
        {
            var e = Assert.Throws<LoggerException>(() => Logger.AddEventLogSync("", "x", "KPI", ""));
            Assert.Equal(LoggerError.ServiceNameIsEmpty, e.ErrorCode);
            int reported = 0;
            // reported is read right away, so the empty event name must be reported before the
            // call returns.
            Logger.AddEventLogAsync("firstscreen", "", "KPI", "", (code, data) => reported = code);
            Assert.Equal((int)LoggerError.EventNameIsEmpty, reported);
        }

        [Fact]
        public void PackageWithoutTheLoggingPrivilegeIsRefused()
        {
            TestHost.AsPackage("org.tizen.frontend.nologging", new[] { "http://tizen.org/privilege/internal/default/platform" }, () =>
            {
                var e = Assert.Throws<LoggerException>(() => Logger.AddEventLogSync("firstscreen", "refused", "KPI", ""));
                Assert.Equal(LoggerError.PrivilegeCheckFailed, e.ErrorCode);
            });
            // A refused call must leave no line in the log, checked after the package context has
            // ended.
            Assert.False(Logged("refused"));
        }
    }
}
