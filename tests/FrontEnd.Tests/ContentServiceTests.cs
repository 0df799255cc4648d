/*
 * Exercises the content DB's preview metadata calls, its change events and the privilege checker.
 * Change events arrive as port messages on the main loop, so the event test writes from inside
 * RunLoop and ends the loop with Quit when its own package is reported. A timer bounds each loop,
 * so a lost event turns into a failed assertion rather than a hang.
 */
using System;
using Tizen.Applications;
using Tizen.TV.Service.ContentService;
using Tizen.TV.Service.ContentService.Privileage;
using Xunit;

namespace FrontEnd.Tests
{
    public class ContentServiceTests
    {
        /// <summary>Runs the main loop (where port messages arrive) until Quit or the timeout.</summary>
        private static void RunLoop(Action started, int timeoutMs = 5000)
        {
            int timeout = 0;
            AppHost.RunLoop(() =>
            {
                // The timer is added from inside the running loop. If no handler quits, the loop
                // ends after timeoutMs, and the caller's assertions then show what never arrived.
                timeout = AppHost.AddTimer(timeoutMs, AppHost.Quit);
                started();
            });
            // Ended sooner: its timeout must not end a later test's loop.
            AppHost.CancelTimer(timeout);
        }

        [Fact]
        public void PreviewMetadataIsWrittenReadBackAndReported()
        {
            // A fresh package per run means events and stored metadata from other tests or earlier
            // runs cannot match the filter below.
            string package = "org.tizen.preview" + Guid.NewGuid().ToString("N").Substring(0, 8);
            string metadata = "{\"sections\":[{\"title\":\"Continue watching\",\"tiles\":[{\"title\":\"Episode 3\"}]}]}";
            ContentDBEventArgs reported = null;
            using (var events = new ContentDBEvent())
            {
                events.EventReceived += (s, e) =>
                {
                    // The listener hears changes to every package, so only this test's own package
                    // ends the loop.
                    if (e.PackageName == package)
                    {
                        reported = e;
                        AppHost.Quit();
                    }
                };
                RunLoop(() =>
                {
                    // Listening starts before the write, so the write's own event is not missed.
                    events.Listen();
                    Assert.True(ContentDBAPI.SetPreviewMetadata(metadata, package));
                });
            }
            // The read-back happens after the listener is disposed and does not depend on it.
            Assert.Equal(metadata, ContentDBAPI.GetPreviewMetadata(package));
            Assert.NotNull(reported);
            // A first write for a package that has no metadata is expected to be reported as
            // InsertAll.
            Assert.Equal(ContentDBOperationType.InsertAll, reported.Operation);
        }

        [Fact]
        public void MetadataThatIsNoJsonIsRefused()
        {
            string package = "org.tizen.preview" + Guid.NewGuid().ToString("N").Substring(0, 8);
            Assert.False(ContentDBAPI.SetPreviewMetadata("Continue watching", package));
            // A refused write stores nothing: an unknown package reads back as an empty string.
            Assert.Equal("", ContentDBAPI.GetPreviewMetadata(package));
        }

        [Fact]
        public void ThePrivilegeAskedForIsChecked()
        {
            // The test app declares the platform and launch privileges, not the display one.
            var privileges = new PrivileageUtil();
            // A declared privilege returns normally. A missing one is reported by an exception,
            // not by a return value.
            privileges.PrivilegeChecker("http://tizen.org/privilege/appmanager.launch");
            Assert.Throws<MethodAccessException>(() => privileges.PrivilegeChecker("http://tizen.org/privilege/display"));
        }
    }
}
