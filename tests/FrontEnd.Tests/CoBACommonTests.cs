using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using Tizen.Applications;
using Tizen.TV.Service.CoBA.Common;
using Tizen.TV.Service.CoBA.Common.HttpRequest;
using Tizen.TV.System;
using Xunit;

namespace FrontEnd.Tests
{
    /// <summary>
    /// What CoBA.Initialize sets up before the framework's code runs: the logger (with its lazy job
    /// thread), the parallel workers, the package paths, and the main loop that FSEventManager posts to.
    /// </summary>
    internal static class CoBAHost
    {
        private static readonly object gate = new object();
        private static bool initialized;
        private static Thread loop;
        public static int LoopThreadId { get; private set; }

        /// <summary>The service the tests run in: its main loop is the one FSEventManager posts to.</summary>
        private class Service : ServiceApplication
        {
            private readonly ManualResetEventSlim ready;

            public Service(ManualResetEventSlim ready)
            {
                this.ready = ready;
            }

            protected override void OnCreate()
            {
                base.OnCreate();
                LoopThreadId = Environment.CurrentManagedThreadId;
                FSEventManager.Initialize();
                ready.Set();
            }
        }

        public static void Start()
        {
            lock (gate)
            {
                if (loop == null || !loop.IsAlive)
                {
                    var ready = new ManualResetEventSlim();
                    loop = new Thread(() => new Service(ready).Run(new string[0])) { IsBackground = true, Name = "coba-main-loop" };
                    loop.Start();
                    ready.Wait();
                }
                if (!initialized)
                {
                    initialized = true;
                    FSLogger.Initialize(TestHost.PackageId, "COBATEST");
                    FSParallelThread.Initialize(4);
                    DB.Initialize(TestHost.PackageId, Application.Current.DirectoryInfo);
                }
            }
        }

        /// <summary>
        /// Ends the service's main loop, so that it takes no work that other tests post to the app host.
        /// </summary>
        public static void Stop()
        {
            lock (gate)
            {
                if (loop != null && loop.IsAlive)
                {
                    AppHost.Quit();
                    loop.Join(10000);
                }
            }
        }

        /// <summary>Waits until the condition holds (checked every 20 ms), at most the given time.</summary>
        public static bool WaitFor(Func<bool> condition, int ms = 10000)
        {
            var until = DateTime.UtcNow.AddMilliseconds(ms);
            while (!condition())
            {
                if (DateTime.UtcNow > until)
                    return false;
                Thread.Sleep(20);
            }
            return true;
        }
    }

    /// <summary>A local HTTP server for the tests: each request is answered by the handler.</summary>
    internal sealed class LocalServer : IDisposable
    {
        private readonly HttpListener listener = new HttpListener();
        public readonly string Root;

        public LocalServer(Action<HttpListenerContext> handler)
        {
            var probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            int port = ((IPEndPoint)probe.LocalEndpoint).Port;
            probe.Stop();
            Root = "http://127.0.0.1:" + port;
            listener.Prefixes.Add(Root + "/");
            listener.Start();
            new Thread(() =>
            {
                while (listener.IsListening)
                {
                    HttpListenerContext context;
                    try
                    {
                        context = listener.GetContext();
                    }
                    catch
                    {
                        return;
                    }
                    handler(context);
                    context.Response.Close();
                }
            }) { IsBackground = true }.Start();
        }

        public void Dispose() => listener.Close();
    }

    [Collection("Display and disclaimer")]
    public class CoBACommonTests : IDisposable
    {
        public void Dispose() => CoBAHost.Stop();

        private class StrListener : IConfigStrListener
        {
            public readonly BlockingCollection<(FSConfigAdapter.StrKey key, string value, int thread)> Changes = new BlockingCollection<(FSConfigAdapter.StrKey, string, int)>();
            public void OnChange(FSConfigAdapter.StrKey key, string changedValue) => Changes.Add((key, changedValue, Environment.CurrentManagedThreadId));
        }

        private class BoolListener : IConfigBoolListener
        {
            public readonly BlockingCollection<(FSConfigAdapter.BoolKey key, bool value)> Changes = new BlockingCollection<(FSConfigAdapter.BoolKey, bool)>();
            public void OnChange(FSConfigAdapter.BoolKey key, bool changedValue) => Changes.Add((key, changedValue));
        }

        [Fact]
        public void ConfigKeyIsReadWrittenAndWatchedUnderEachOfItsNames()
        {
            CoBAHost.Start();
            var config = FSConfigAdapter.GetInstance();

            // TTS: written under the name one part uses, read under the others, stored once in vconf.
            Assert.True(config.SetConfigBool(FSConfigAdapter.BoolKey.TTS_ON, true));
            Assert.Equal(0, Vconf.GetBool("db/setting/accessibility/tts", out bool stored));
            Assert.True(stored);
            Assert.True(config.GetConfigBool(FSConfigAdapter.BoolKey.TtsOn, out bool tts) && tts);

            var boolListener = new BoolListener();
            Assert.True(config.RegisterConfigBoolChanged(FSConfigAdapter.BoolKey.CobaTTsOn, boolListener));
            Assert.Equal(0, Vconf.SetBool("db/setting/accessibility/tts", false));
            Assert.True(boolListener.Changes.TryTake(out var change, 10000));
            Assert.Equal(FSConfigAdapter.BoolKey.TTS, change.key);
            Assert.False(change.value);
            Assert.True(config.GetConfigBool(FSConfigAdapter.BoolKey.Tts, out tts));
            Assert.False(tts);
            config.UnregisterConfigBoolChanged(FSConfigAdapter.BoolKey.Tts, boolListener);

            // The ambient status JSON: 001 writes it under three names and reads it under four; one key.
            var strListener = new StrListener();
            Assert.True(config.RegisterConfigStrChanged(FSConfigAdapter.StrKey.AodState, strListener));
            string json = "{\"currentStatus\":\"on\",\"lastFocus\":\"" + Guid.NewGuid().ToString("N") + "\"}";
            Assert.True(config.SetConfigStr(FSConfigAdapter.StrKey.VCONFKEY_AOD, json));
            Assert.Equal(json, Vconf.GetString("db/portland/status"));
            foreach (var name in new[] { FSConfigAdapter.StrKey.AodState, FSConfigAdapter.StrKey.AodLatestStatus, FSConfigAdapter.StrKey.DICTIONARY, FSConfigAdapter.StrKey.AOD_CONTENT_LAST_PREVIEW_FOCUS })
            {
                Assert.True(config.GetConfigStr(name, out string read));
                Assert.Equal(json, read);
            }
            Assert.True(strListener.Changes.TryTake(out var strChange, 10000));
            Assert.Equal(json, strChange.value);
            Assert.Equal(CoBAHost.LoopThreadId, strChange.thread);
            config.UnregisterConfigStrChanged(FSConfigAdapter.StrKey.AodCurrentStatus, strListener);

            // A caller's key with no counterpart before: stored in its own vconf key, read under both names.
            Assert.True(config.SetConfigInt(FSConfigAdapter.IntKey.CONTAINER_SHOW, 1));
            Assert.Equal(0, Vconf.GetInt("memory/firstscreen/container_show", out int shown));
            Assert.Equal(1, shown);
            Assert.True(config.GetConfigInt(FSConfigAdapter.IntKey.DALDATRA_GUI_SHOW, out shown) && shown == 1);

            // Only the common (vconf) keys take writes and listeners; a feature key is read-only.
            Assert.False(config.SetConfigBool(FSConfigAdapter.BoolKey.IS_FRAMETV, true));
            Assert.False(config.RegisterConfigBoolChanged(FSConfigAdapter.BoolKey.FrameTv, boolListener));
        }

        [Fact]
        public void AStoreKeyOfTwoMapsIsFollowedInBoth()
        {
            CoBAHost.Start();
            var config = FSConfigAdapter.GetInstance();
            string vod = "memory/org.tizen.ug-mheg/running-valsalin-vod", country = "db/system/analog_country";
            try
            {
                // The VOD running key is in the bool and the int maps: its int cache follows a change.
                Assert.Equal(0, Vconf.SetInt(vod, 0));
                Assert.True(config.GetConfigInt(FSConfigAdapter.IntKey.ValsalinVodRunning, out int running));
                Assert.Equal(0, Vconf.SetInt(vod, 1));
                Assert.True(config.GetConfigInt(FSConfigAdapter.IntKey.ValsalinVodRunning, out running));
                Assert.Equal(1, running);

                // The analog country is in the int and the string maps: a string reaches the string cache and listeners.
                Assert.Equal(0, Vconf.SetString(country, "DE"));
                Assert.True(config.GetConfigStr(FSConfigAdapter.StrKey.AnalogCountry, out string read));
                var listener = new StrListener();
                Assert.True(config.RegisterConfigStrChanged(FSConfigAdapter.StrKey.AnalogCountry, listener));
                Assert.Equal(0, Vconf.SetString(country, "FR"));
                Assert.True(listener.Changes.TryTake(out var change, 10000));
                Assert.Equal((FSConfigAdapter.StrKey.AnalogCountry, "FR"), (change.key, change.value));
                Assert.True(config.GetConfigStr(FSConfigAdapter.StrKey.AnalogCountry, out read));
                Assert.Equal("FR", read);
                config.UnregisterConfigStrChanged(FSConfigAdapter.StrKey.AnalogCountry, listener);
            }
            finally
            {
                // Neither key is set on this TV.
                foreach (string path in new[] { vod, country }.Select(key => Path.Combine(AppHost.DeviceRoot, "vconf", key)).Where(File.Exists))
                    File.Delete(path);
            }
        }

        private class InstallListener : FSPackageInstaller.IListener
        {
            private readonly Action<FSPackageInstaller.EventType, string> onEvent;
            public InstallListener(Action<FSPackageInstaller.EventType, string> onEvent) => this.onEvent = onEvent;
            public void OnInstallEvent(FSPackageInstaller.EventType e, int progress, string storeId) => onEvent(e, storeId);
        }

        [Fact]
        public void AnInstallListenerAddedWhileAnInstallIsReportedLeavesItsReportsWhole()
        {
            CoBAHost.Start();
            // An app the store does not hold: its install starts, then fails.
            string storeId = "3201" + Guid.NewGuid().ToString("N").Substring(0, 9);
            var installer = new FSPackageInstaller();
            var events = new BlockingCollection<FSPackageInstaller.EventType>();
            var reporting = new ManualResetEventSlim();
            var added = new ManualResetEventSlim();
            var first = new InstallListener((e, id) =>
            {
                if (id != storeId)
                    return;
                reporting.Set();
                added.Wait(10000);
                events.Add(e);
            });
            var second = new InstallListener((e, id) => { });
            installer.AddListener(first);
            try
            {
                installer.Install(storeId);
                // The web app service reports on its own thread; another listener is added meanwhile.
                Assert.True(reporting.Wait(10000));
                installer.AddListener(second);
                added.Set();
                Assert.True(events.TryTake(out var start, 10000));
                Assert.True(events.TryTake(out var end, 10000));
                Assert.Equal((FSPackageInstaller.EventType.Downloading, FSPackageInstaller.EventType.Failed), (start, end));
            }
            finally
            {
                installer.RemoveListener(first);
                installer.RemoveListener(second);
            }
        }

        [Fact]
        public void EventsRunOnTheMainLoopByPriority()
        {
            CoBAHost.Start();
            var order = new BlockingCollection<string>();
            var threads = new ConcurrentBag<int>();
            var hold = new ManualResetEventSlim();
            var held = new ManualResetEventSlim();
            AppHost.Post(() => { held.Set(); hold.Wait(10000); });
            Assert.True(held.Wait(10000));

            // While the loop is busy: a high-priority event is posted at once, low-priority ones join
            // the delayed queue, which is drained in one go where its first event was posted.
            FSEventManager.Send(o => { threads.Add(Environment.CurrentManagedThreadId); order.Add("high1"); }, null, FSEventManager.Priority.HIGH);
            FSEventManager.Send(o => { threads.Add(Environment.CurrentManagedThreadId); order.Add("low1"); });
            FSEventManager.Send<FSEventManager.Object>(o => { threads.Add(Environment.CurrentManagedThreadId); order.Add("low2:" + o.userdata); }, new FSEventManager.Object("x"), FSEventManager.Priority.MEDIUM);
            FSEventManager.Send(o => { threads.Add(Environment.CurrentManagedThreadId); order.Add("high2"); }, null, FSEventManager.Priority.Immediately);
            FSEventManager.Send(o => { threads.Add(Environment.CurrentManagedThreadId); order.Add("low3"); }, null, FSEventManager.Priority.NORMAL);
            Thread.Sleep(50);
            Assert.Equal(0, order.Count);
            hold.Set();

            var seen = new List<string>();
            for (int i = 0; i < 5; i++)
            {
                Assert.True(order.TryTake(out string item, 10000));
                seen.Add(item);
            }
            Assert.Equal(new[] { "high1", "low1", "low2:x", "low3", "high2" }, seen);
            Assert.All(threads, t => Assert.Equal(CoBAHost.LoopThreadId, t));

            // An event that throws is logged, and the events after it still run.
            FSEventManager.Send(o => throw new InvalidOperationException("event fails"));
            FSEventManager.Send(o => order.Add("after"));
            Assert.True(order.TryTake(out string after, 10000));
            Assert.Equal("after", after);
        }

        [Fact]
        public void WorkerThreadsRunJobsAndATimeoutCallTimesOut()
        {
            CoBAHost.Start();

            // The lazy thread runs its jobs one at a time, in the order they were registered.
            var lazy = new BlockingCollection<int>();
            for (int i = 0; i < 5; i++)
                FSLazyThread.RegisterJob(o => { Thread.Sleep(5); lazy.Add((int)o); }, i);
            var got = new List<int>();
            for (int i = 0; i < 5; i++)
            {
                Assert.True(lazy.TryTake(out int n, 10000));
                got.Add(n);
            }
            Assert.Equal(new[] { 0, 1, 2, 3, 4 }, got);

            // A synchronous parallel task hands back the job's result, or rethrows its exception.
            Assert.Equal(42, FSParallelThread.Task(o => (int)o * 2, 21, true));
            Assert.Throws<ArgumentException>(() => FSParallelThread.Task(o => throw new ArgumentException("bad job"), null, true));

            // A call that finishes in time reports true; one that overruns its time reports false.
            int ran = 0;
            Assert.True(FSTimeoutCall.Run<object>(o => ran++, null, 2000, true));
            Assert.Equal(1, ran);
            var started = DateTime.UtcNow;
            Assert.False(FSTimeoutCall.Run<object>(o => Thread.Sleep(5000), null, 200, true));
            Assert.True((DateTime.UtcNow - started).TotalMilliseconds < 3000);
        }

        [Fact]
        public void DownloadCacheKeepsAUrlAsAFileAndEvictsPastItsSizeCap()
        {
            CoBAHost.Start();
            var hits = new ConcurrentDictionary<string, int>();
            using var server = new LocalServer(context =>
            {
                string name = context.Request.Url.AbsolutePath.Trim('/');
                hits.AddOrUpdate(name, 1, (k, v) => v + 1);
                byte[] body = Enumerable.Repeat((byte)name[0], 1000).ToArray();
                context.Response.ContentLength64 = body.Length;
                context.Response.OutputStream.Write(body, 0, body.Length);
            });
            string dir = Path.Combine(AppHost.TvRoot, "cobatest", Guid.NewGuid().ToString("N")) + "/";
            // As in the program, the cache is set up before any download manager is made: an earlier
            // test's (its table and total size, which Initialize keeps) ends first.
            GC.Collect();
            GC.WaitForPendingFinalizers();
            // A cap of 2500 bytes: the third 1000-byte image pushes out the least recently used one.
            FSDownloadManager.Initialize(dir + "index/", dir + "image/", 16, 2500, 4000);
            var dm = new FSDownloadManager();

            var results = new BlockingCollection<(FSDLResult result, string url)>();
            var listener = new FSListener((result, url) => results.Add((result, url.srcUrl)));
            string Fetch(string name)
            {
                string url = server.Root + "/" + name;
                Assert.True(dm.RequestDownloadImage(new FSDownloadManager.FSUrl(TestHost.PackageId, name, url), listener));
                Assert.True(results.TryTake(out var done, 15000));
                Assert.Equal(url, done.url);
                Assert.Equal(FSDLResult.Success, done.result);
                return url;
            }

            string a = Fetch("a");
            string pathA = dm.GetPath(a, false);
            Assert.StartsWith(dir + "image/", pathA);
            Assert.Equal(Enumerable.Repeat((byte)'a', 1000), File.ReadAllBytes(pathA));

            // Another instance shares the one cache (the instances are counted, the cache is not copied).
            var other = new FSDownloadManager();
            Assert.Equal(pathA, other.GetPath(a, false));

            // Asking again for a cached URL answers from the file when the server's size is the same.
            Assert.True(dm.RequestDownloadImage(new FSDownloadManager.FSUrl(TestHost.PackageId, "a", a), listener));
            Assert.True(results.TryTake(out var again, 15000));
            Assert.Equal(FSDLResult.Equal, again.result);

            string b = Fetch("b");
            Assert.NotEqual("", dm.GetPath(a, false)); // a is now more recently used than b
            string c = Fetch("c");
            // The cap is enforced after the list is saved, on the save worker: b goes, a and c stay.
            Assert.True(CoBAHost.WaitFor(() => Directory.GetFiles(dir + "image/").Length == 2));
            Assert.Equal("", dm.GetPath(b, false));
            Assert.NotEqual("", dm.GetPath(a, false));
            Assert.NotEqual("", dm.GetPath(c, false));
            GC.KeepAlive(other);
        }

        [Fact]
        public void ServerRequestSendsItsETagAndA304KeepsTheCachedBody()
        {
            CoBAHost.Start();
            var ifNoneMatch = new ConcurrentQueue<string>();
            string etag = "\"v" + Guid.NewGuid().ToString("N") + "\"";
            using var server = new LocalServer(context =>
            {
                string sent = context.Request.Headers["If-None-Match"];
                ifNoneMatch.Enqueue(sent ?? "");
                if (sent == etag)
                {
                    context.Response.StatusCode = 304;
                    return;
                }
                byte[] body = Encoding.UTF8.GetBytes("{\"rows\":[1,2,3]}");
                context.Response.Headers["ETag"] = etag;
                context.Response.ContentLength64 = body.Length;
                context.Response.OutputStream.Write(body, 0, body.Length);
            });
            // The server of a service is looked up in vconf by the API's first path segment.
            Assert.Equal(0, Vconf.SetString("rtc/db/comss/gpmurl/cobatest", server.Root));
            Assert.True(FSConfigAdapter.GetInstance().SetConfigInt(FSConfigAdapter.IntKey.DefaultDisclaimerAgree, 1));

            try
            {
                var http = new HttpRequest();
                var request = new RequestDataPackage { API = "/cobatest/rows", Parameter = new SortedDictionary<string, string> { { "vdlangcode", "en_US" } } };
                string cacheKey = "rows-" + Guid.NewGuid().ToString("N");
                string first = http.RequestData(request, RequestMethodType.GET, cacheKey).Result;
                Assert.Equal("{\"rows\":[1,2,3]}", first);
                string second = http.RequestData(request, RequestMethodType.GET_METHOD, cacheKey).Result;
                Assert.Equal(first, second);
                Assert.Equal(new[] { "", etag }, ifNoneMatch.ToArray());

                // Without an agreed disclaimer a request that needs the terms is refused before it is sent.
                Assert.True(FSConfigAdapter.GetInstance().SetConfigInt(FSConfigAdapter.IntKey.DefaultDisclaimerAgree, 0));
                Assert.Throws<AggregateException>(() => http.RequestData(request, RequestMethodType.GET, cacheKey).Result);
                Assert.Equal(2, ifNoneMatch.Count);
            }
            finally
            {
                FSConfigAdapter.GetInstance().SetConfigInt(FSConfigAdapter.IntKey.DefaultDisclaimerAgree, 0);
            }
        }
    }
}
