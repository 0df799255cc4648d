/*
 * Downloads a URL into the local file named by a DownloadManager.Url, and skips the transfer when
 * a local file already has the length the server reports. DownloadOnce makes one attempt and
 * either returns an outcome or throws. DownloadAsync repeats it up to three times, but only after
 * exceptions. The handler overload passes the outcome to a Result callback. DownloadInBackground
 * starts that overload on a scheduler shared by the instance, which runs at most two tasks at
 * once. The Url object is also written to: its filesize is updated during each attempt.
 */
using System;
using System.Net.Http;
using System.Threading.Tasks;

namespace Tizen.Tv.App.FirstScreen.Common.Manager
{
    public class FileDownloader
    {
        /// <summary>
        /// Callback base for the handler overloads; OnResult does nothing unless a subclass
        /// overrides it, and it receives the same Url object that was downloaded.
        /// </summary>
        public class Result
        {
            public enum Ret
            {
                Unkonwn = 0,
                DownloadComplete = 1,
                DownloadFail = 2,
                EqualFile = 3,
            }
            public virtual void OnResult(Ret result, DownloadManager.Url url)
            {
            }
        }
        private static readonly int MAX_CONCURRENT_THREADS = 2;
        private static readonly int RETRY_COUNT = 3;
        private static readonly int NETWORK_READ_BUFFER_SIZE = 1024 * 64;
        private static readonly int REQUEST_TIMEOUT_MS = 10000;

        /// <summary>
        /// One client per downloader; this timeout covers SendAsync up to the response headers,
        /// while each body read below gets its own token.
        /// </summary>
        HttpClient httpClient = new HttpClient() { Timeout = TimeSpan.FromMilliseconds(REQUEST_TIMEOUT_MS) };

        /// <summary>
        /// Tasks started through this factory run on the concurrent side of a scheduler pair capped
        /// at MAX_CONCURRENT_THREADS, so at most two execute at once.
        /// </summary>
        TaskFactory taskFactory = new TaskFactory(new ConcurrentExclusiveSchedulerPair(TaskScheduler.Default, MAX_CONCURRENT_THREADS).ConcurrentScheduler);
        private async Task<Result.Ret> DownloadOnce(DownloadManager.Url url)
        {
            Logger.Debug("DownloadOnce");
            // ResponseHeadersRead lets the size comparison below happen before any of the body is
            // transferred.
            using (HttpRequestMessage request = new HttpRequestMessage(HttpMethod.Get, url.srcUrl))
            using (HttpResponseMessage response = await httpClient.SendAsync(request, HttpCompletionOption.ResponseHeadersRead))
            {
                global::System.IO.FileInfo f = new global::System.IO.FileInfo(url.fullfilename);
                if ( f.Exists )
                {
                    try {
                        Logger.Debug(string.Format("ServerFileSize: {0} LocalFileSize:{1}", response.Content.Headers.ContentLength, f.Length));
                        // A missing Content-Length makes this comparison false, so the file is
                        // fetched again; on a match the status code is never checked and the body
                        // is never read.
                        if (f.Length == response.Content.Headers.ContentLength) {
                            url.filesize = f.Length;
                            return Result.Ret.EqualFile;
                        }
                    }
                    catch(Exception e)
                    {
                       Logger.Exception(e);
                    }
                }

                try
                {
                    // A non-success status returns DownloadFail instead of throwing, so
                    // DownloadAsync does not retry it.
                    response.EnsureSuccessStatusCode();
                    Logger.Debug("DEBUG 2 ContentLength:" + response.Content.Headers.ContentLength + " -> " + url.fullfilename);
                }
                catch(Exception e) {
                    return Result.Ret.DownloadFail;
                }

                try
                {
                    byte[] buffer = new byte[NETWORK_READ_BUFFER_SIZE];
                    // The body is gathered in memory and the file is written only after the
                    // stream has ended, so an aborted read leaves any previous copy untouched.
                    using (var contentStream = await response.Content.ReadAsStreamAsync())
                    using (var fileStream = new global::System.IO.MemoryStream())
                    {
                        int readLength = 0;
                        do
                        {
                            // Each read gets a fresh 10 s token, so a long transfer that keeps
                            // progressing is not cut off, but a single stalled read is.
                            using (var cancellationTokenSource = new global::System.Threading.CancellationTokenSource(REQUEST_TIMEOUT_MS))
                            {
                                readLength = await contentStream.ReadAsync(buffer, 0, NETWORK_READ_BUFFER_SIZE, cancellationTokenSource.Token);
                                // filesize grows by each chunk; the final zero-length read adds
                                // nothing and ends the loop.
                                url.filesize += readLength;
                                await fileStream.WriteAsync(buffer, 0, readLength);
                            }
                        } while (readLength > 0);
                        global::System.IO.File.WriteAllBytes(url.fullfilename, fileStream.ToArray());
                    }
                }
                catch (global::System.Threading.Tasks.TaskCanceledException)
                {
                    Logger.Error("Timeout while reading from network");
                    // Rethrown as TimeoutException so that DownloadAsync treats it like any other
                    // exception and tries again.
                    throw new TimeoutException($"ContentStream timeout: could not read in {REQUEST_TIMEOUT_MS} ms");
                }
            }
            return Result.Ret.DownloadComplete;
        }
        public async Task<Result.Ret> DownloadAsync(DownloadManager.Url url)
        {
            Logger.Debug("DOWNBEGIN : " + url.fullfilename + ", URI:" + url.srcUrl);
            var ret = Result.Ret.Unkonwn;

            // Only exceptions lead to another try; any returned value, including DownloadFail,
            // breaks out. Example: a timeout followed by a finished download returns
            // DownloadComplete, while three exceptions in a row return DownloadFail.
            for (int i = 0; i < RETRY_COUNT; i++)
            {
                try
                {
                    ret = await DownloadOnce(url);
                }
                catch (Exception e)
                {
                    Logger.Debug("DownloadAsync " + e.GetType().Name + " for " + url.fullfilename + " , " + url.srcUrl + ": " + e.Message);
                    if (i == (RETRY_COUNT - 1))
                    {
                        Logger.Debug("Download failed for " + url.fullfilename + ", " + url.srcUrl + " with: " + e.GetType().FullName + ":\n " + e.Message);
                        return Result.Ret.DownloadFail;
                    }
                    else
                    {
                        Logger.Debug($"Doing trial {(i + 1)} for {url.fullfilename} , {url.srcUrl}");
                    }
                    continue;
                }
                break;
            }
            if (ret != Result.Ret.EqualFile)
            {
                Logger.Debug("Download Complete :" + url.fullfilename + " URI:" + url.srcUrl + "   done " + ret.ToString());
            }
            Logger.Debug("DOWNEND   : " + url.fullfilename + ", URI:" + url.srcUrl);
            return ret;
        }
        public async Task DownloadAsync(DownloadManager.Url url, Result handler)
        {
            var ret = await DownloadAsync(url);
            handler?.OnResult(ret, url);
        }

        public void DownloadInBackground(DownloadManager.Url url, Result handler)
        {
            // The returned task is not kept, so the caller learns the outcome only through
            // handler.
            taskFactory.StartNew(async () => {
              await DownloadAsync(url, handler);
            });
        }
    }
}
