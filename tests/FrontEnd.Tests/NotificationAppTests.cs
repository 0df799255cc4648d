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

        [Fact]
        public void ShowsTheBannerOfANotificationAnotherAppPosts()
        {
            using (var run = new ProgramRun(AppId, "Com.Quavilor.TV.NotificationApp.dll"))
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
