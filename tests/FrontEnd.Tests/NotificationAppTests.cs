using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using Tizen.Applications;
using Tizen.Applications.Notifications;
using Xunit;

namespace FrontEnd.Tests
{
    /// <summary>
    /// The notification app (025) as it runs: the test starts its program with the app host's
    /// standard-input commands, posts into the device's notification store as another app does, and
    /// reads the window the program dumps.
    /// </summary>
    public class NotificationAppTests
    {
        private const string AppId = "com.quavilor.tv.notification-app";

        private sealed class AppRun : IDisposable
        {
            private readonly Process process;
            private readonly BlockingCollection<string> output = new BlockingCollection<string>();
            private readonly ConcurrentQueue<string> log = new ConcurrentQueue<string>();
            public readonly List<string> Seen = new List<string>();

            public AppRun()
            {
                var start = new ProcessStartInfo("dotnet", Path.Combine(AppHost.PackageRoot(AppId), "bin", "Com.Quavilor.TV.NotificationApp.dll"))
                {
                    RedirectStandardInput = true,
                    RedirectStandardOutput = true,
                    RedirectStandardError = true,
                };
                start.Environment["TV_ROOT"] = AppHost.TvRoot;
                process = Process.Start(start);
                process.OutputDataReceived += (s, e) => { if (e.Data != null) output.Add(e.Data); };
                process.ErrorDataReceived += (s, e) => { if (e.Data != null) log.Enqueue(e.Data); };
                process.BeginOutputReadLine();
                process.BeginErrorReadLine();
            }

            public void Send(string line) => process.StandardInput.WriteLine(line);

            public string Expect(string text, int timeoutMs = 30000)
            {
                var until = DateTime.UtcNow.AddMilliseconds(timeoutMs);
                while (output.TryTake(out var line, Math.Max(0, (int)(until - DateTime.UtcNow).TotalMilliseconds)))
                {
                    Seen.Add(line);
                    if (line.Contains(text))
                        return line;
                }
                throw new Xunit.Sdk.XunitException("no line with \"" + text + "\"; printed:\n" + string.Join("\n", Seen) +
                    "\nlast log lines:\n" + string.Join("\n", log.Skip(Math.Max(0, log.Count - 20))));
            }

            public bool Quit(int timeoutMs)
            {
                Send("quit");
                bool exited = process.WaitForExit(timeoutMs);
                if (exited)
                    process.WaitForExit();
                return exited;
            }

            public bool Logged(string text) => log.Any(l => l.Contains(text));

            public void Dispose()
            {
                if (!process.HasExited)
                    process.Kill();
                process.Dispose();
            }
        }

        [Fact]
        public void ShowsTheBannerOfANotificationAnotherAppPosts()
        {
            using (var run = new AppRun())
            {
                run.Send("dump");
                run.Expect("RootLayout 'rootLayout'");

                string title = "Update ready " + Guid.NewGuid().ToString("N").Substring(0, 6);
                var notification = new Notification { Title = title, Content = "Version 2 can be installed", TimeStamp = DateTime.Now };
                NotificationManager.Post(notification);
                try
                {
                    run.Send("wait 1000");
                    run.Send("dump");
                    run.Expect("NotificationBannerView");
                    run.Expect("text=\"" + title + "\"");

                    Assert.True(run.Quit(30000), "the app did not quit");
                    Assert.True(run.Logged("Dispose appMain"), "the app quit without its teardown");
                }
                finally
                {
                    NotificationManager.Delete(notification);
                }
            }
        }
    }
}
