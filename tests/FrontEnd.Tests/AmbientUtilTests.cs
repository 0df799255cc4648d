/*
 * Two tests of the ambient util helpers. The first compares the storage sizes that SystemStorage
 * reports with a DriveInfo on the owner's content folder. The second serves one JSON body from a
 * local server that records each request's If-None-Match header. It fetches the same URL twice
 * from inside a running CoreApplication, then checks that both reads give the body and that only
 * the second request carried the tag.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Text;
using Tizen.Applications;
using Tizen.System;
using Tizen.TV.Service.Ambient.Util;
using Xunit;

namespace FrontEnd.Tests
{
    public class AmbientUtilTests
    {
        // The owner's content storage: its whole size, and its free space less the 200 MB kept back.
        [Fact]
        public void SystemStorageGivesTheContentStorageSizesLessTheReserve()
        {
            ulong total = SystemStorage.GetSystemTotalSize();
            var drive = new DriveInfo(Path.Combine(PlatformConfig.GetEnv("TZ_SYS_HOME"), "owner", "content"));
            Assert.Equal((ulong)drive.TotalSize, total);

            // Free space can change between reads, so the test reads it before and after the call
            // and accepts anything in that window less the reserve: with 1000 MB before and 998 MB
            // after, the result must lie between 798 MB and 800 MB.
            const long reserve = 200L * 1024 * 1024;
            long before = drive.AvailableFreeSpace;
            ulong available = SystemStorage.GetSystemAvailableSize();
            long after = drive.AvailableFreeSpace;
            Assert.InRange((long)available, Math.Min(before, after) - reserve, Math.Max(before, after) - reserve);
        }

        // A response that carries an entity tag is kept; the next request for it sends the tag, and the
        // server's "not modified" is answered from the kept copy.
        [Fact]
        public void ResponseWithAnETagIsAnsweredFromTheCacheWhenNotModified()
        {
            const string body = "{\"items\":[1,2,3]}";
            var tags = new List<string>();
            using (var server = new LocalServer(context =>
            {
                string tag = context.Request.Headers["If-None-Match"];
                // The handler can run on the listener's threads, hence the lock; a missing header
                // is recorded as "" so the expected list can hold it.
                lock (tags)
                    tags.Add(tag ?? "");
                if (tag == "\"v1\"")
                {
                    // A 304 has no body, so the second read can only equal the body if the cached
                    // copy is used.
                    context.Response.StatusCode = 304;
                    return;
                }
                context.Response.Headers["ETag"] = "\"v1\"";
                byte[] bytes = Encoding.UTF8.GetBytes(body);
                context.Response.OutputStream.Write(bytes, 0, bytes.Length);
            }))
            {
                // The cache of the test app's data from an earlier run.
                string kept = Path.Combine(AppHost.PackageRoot(TestHost.PackageId), "data", "ETAG", "_v1_ambient_items");
                // Without this, the first request would already send the kept tag and get a 304.
                if (File.Exists(kept))
                    File.Delete(kept);
                string url = server.Root + "/v1/ambient/items?lang=en";
                string first = null, second = null;
                var app = new CoreApplication();
                // The requests run on the app's loop through a timer; the finally exits the app so
                // Run returns even when a request throws.
                int run = AppHost.AddTimer(0, () =>
                {
                    try
                    {
                        first = ((HttpWebRequest)WebRequest.Create(url)).GetResponseStringAsync().Result;
                        second = ((HttpWebRequest)WebRequest.Create(url)).GetResponseStringAsync().Result;
                    }
                    finally
                    {
                        app.Exit();
                    }
                });
                app.Run(new string[0]);
                AppHost.CancelTimer(run);

                Assert.Equal(body, first);
                Assert.Equal(body, second);
                // The first request has no tag and the second sends the one the first response
                // gave, in that order.
                Assert.Equal(new[] { "", "\"v1\"" }, tags);
            }
        }
    }
}
