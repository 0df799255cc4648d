/*
 * Downloads a URL's body into a local file and reports the outcome to a handler.
 * DownloadInBackground queues the work through a task factory; DownloadAsync picks a destination
 * path when none is set, then calls DownloadOnce up to three times, retrying only when it throws.
 * DownloadOnce skips the transfer when a local file already matches the server's Content-Length,
 * and rejects bodies above the size limit. Otherwise it reads the whole body into memory and only
 * then writes the file. Progress and the final size are written back into the shared Url object.
 */
using System;
using System.Collections.Concurrent;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Threading.Tasks;

namespace Tizen.TV.Service.CoBA.Common {
public sealed class FileDownloader {
    /// <summary>
    /// Shared by all instances; each DownloadOnce call takes the next value only to tag its log
    /// lines.
    /// </summary>
    private static int nIndex = 0;
    private static readonly int MAX_CONCURRENT_THREADS = 2;
    private static readonly int RETRY_COUNT = 3;
    private static readonly int NETWORK_READ_BUFFER_SIZE = 64 * 1024;
    private static readonly int REQUEST_TIMEOUT_MS = 10000;
    /// <summary>
    /// One client per downloader; its 10-second timeout applies to each SendAsync call.
    /// </summary>
    private HttpClient httpClient = new HttpClient {
        Timeout = TimeSpan.FromMilliseconds(REQUEST_TIMEOUT_MS)
    };
    /// <summary>
    /// Work started through this factory is scheduled on the concurrent side of a scheduler pair
    /// capped at MAX_CONCURRENT_THREADS tasks at a time.
    /// </summary>
    private TaskFactory taskFactory = new TaskFactory(
        new ConcurrentExclusiveSchedulerPair(TaskScheduler.Default, MAX_CONCURRENT_THREADS).ConcurrentScheduler
    );
    /// <summary>
    /// 360 &lt;&lt; 10 is 368,640 bytes, the limit used when a Url has no positive maxSize of its
    /// own.
    /// </summary>
    public FileDownloader(int max = (360) << 10) {
        FSLogger.Debug($"Max file size : {max}");
        MaxFileSize = max;
    }
    public FileDownloader() {
        MaxFileSize = (360) << 10;
    }
    // non UI task
    public void DownloadInBackground(DownloadManager.Url url, Result handler ) {
        // The returned task is discarded, so the caller learns the outcome only through handler.
        taskFactory.StartNew(
            async() => {
                await DownloadAsync(url, handler);
            });
    }
    internal async Task<DLResult> DownloadAsync(DownloadManager.Url url) {
        // A preset fullfilename is used as is; otherwise the folder depends on free space at
        // IMAGE_PATH. With 1 GB available out of 32 GB, per is 0.03125, below 0.05, so the file
        // goes under IMAGE_SUB_PATH instead.
        if (string.IsNullOrEmpty(url.fullfilename)) {
            try {
                DriveInfo drv = new DriveInfo(DownloadManagerST.IMAGE_PATH);
                var per = (double)drv.AvailableFreeSpace / (double)drv.TotalSize;
                FSLogger.Debug($"Total:{drv.TotalSize}, Free:{drv.TotalFreeSpace}, availableFree:{drv.AvailableFreeSpace} / per:{per}");
                if (per < 0.05) {
                    FSLogger.Error($"The storage capacity is not enough. Total:{drv.TotalSize}, Free:{drv.TotalFreeSpace}, availableFree:{drv.AvailableFreeSpace}");
                    url.fullfilename = DownloadManagerST.IMAGE_SUB_PATH + url.filename;
                }
                else {
                    url.fullfilename = DownloadManagerST.IMAGE_PATH + url.filename;
                }
            }
            catch (Exception e) {
                // A failure reading the drive ends the download as Fail before any network request
                // is made.
                FSLogger.Error(e);
                return DLResult.Fail;
            }
        }
        FSLogger.Debug("DOWNBEGIN : " + url.fullfilename + ", URI:" + url.srcUrl);
        DLResult ret = DLResult.Unknown;
        // Only a thrown exception leads to another attempt; a result returned by DownloadOnce,
        // even Fail, exits the loop at the break. After the third exception the method returns
        // Fail.
        for (var i = 0; i < RETRY_COUNT; i++) {
            try {
                ret = await DownloadOnce(url);
            }
            catch (Exception e) {
                FSLogger.Debug("DownloadAsync " + e.GetType().Name +
                              " for " + url.fullfilename + " , " + url.srcUrl + ": " + e.Message);
                if (i == RETRY_COUNT - 1) {
                    FSLogger.Debug("Download failed for " + url.fullfilename + ", " + url.srcUrl +
                                  " with: " + e.GetType().FullName + ":\n " + e.Message);
                    return DLResult.Fail;
                }
                FSLogger.Debug($"Doing trial {i + 1} for {url.fullfilename} , {url.srcUrl}");
                continue;
            }
            break;
        }
        // Equal means nothing was written, so no completion line is logged for it.
        if (ret != DLResult.Equal)
            FSLogger.Debug("Download Complete :" + url.fullfilename + " URI:" + url.srcUrl + "   done " + ret.ToString());
        FSLogger.Debug("DOWNEND   : " + url.fullfilename + ", URI:" + url.srcUrl);
        return ret;
    }
    private async Task<DLResult>  DownloadOnce(DownloadManager.Url url) {
        FSLogger.Debug("DownloadOnce");
        int index = nIndex++;
        // A positive per-Url maxSize overrides the downloader-wide MaxFileSize.
        int maxFileSize = url.maxSize > 0 ? url.maxSize : MaxFileSize;
        FSLogger.Debug($"IDX[{index}] MaxFileSize = {maxFileSize} bytes ({url.maxSize} vs {MaxFileSize}))");
        // ResponseHeadersRead lets the headers be checked before the body is read; the using
        // blocks dispose request and response on every return or throw.
        using (HttpRequestMessage request = new HttpRequestMessage(HttpMethod.Get, url.srcUrl))
        using (HttpResponseMessage response = await httpClient.SendAsync(request, HttpCompletionOption.ResponseHeadersRead)) {
            //Check the existence & size of the file
            FileInfo f = new FileInfo(url.fullfilename);
            if (f.Exists) {
                try {
                    FSLogger.Debug($"IDX[{index}] ServerFileSize: {response.Content.Headers.ContentLength} LocalFileSize:{f.Length}   srcUrl:{url.srcUrl}");
                    //The file was already download successfully.
                    if (f.Length == response.Content.Headers.ContentLength) {
                        FSLogger.Debug($"IDX[{index}] FileDownloader engine don't download this file because the size of this file is equal to the file size of server. : ");
                        url.filesize = f.Length;
                        return DLResult.Equal;
                    }
                }
                catch (Exception e) {
                    FSLogger.Exception(e);
                    // proceed to download
                }
            }
            FSLogger.Debug($"IDX[{index}] FileExist : {url.srcUrl} -> {f.Exists}");
            // Without a Content-Length header contentLength stays 0, which passes the size check
            // below.
            long contentLength = 0;
            if (response.Content.Headers.ContentLength != null) {
                contentLength = response.Content.Headers.ContentLength.Value;
                FSLogger.Debug($"CotentLength: {contentLength}");
            }
            //check the file size
            if (contentLength > maxFileSize) {
                FSLogger.Error($"IDX[{index}] ServerFileSize ({response.Content.Headers.ContentLength}) is larger than {maxFileSize}. {url.srcUrl}");
                return DLResult.Fail;
            }
            // A known length sizes the buffer to the body exactly; an unknown one falls back to
            // MaxFileSize.
            int bufferSize = contentLength > 0 ? (int)contentLength : MaxFileSize;
            FSLogger.Debug($"bufferSize: {bufferSize}");
            // Check that response was successful
            try {
                // The status is checked after the size checks, so an oversized error response
                // reports the size failure; any non-success status returns Fail, which is not
                // retried.
                response.EnsureSuccessStatusCode();
                FSLogger.Debug($"IDX[{index}] DEBUG 2 ContentLength:" + response.Content.Headers.ContentLength + " -> " + url.fullfilename);
            }
            catch (Exception) {
                return DLResult.Fail;
            }
            // Read response into a buffer
            try {
                // The extra NETWORK_READ_BUFFER_SIZE gives headroom: a 100,000-byte body gets a
                // 165,536-byte buffer, read in chunks of at most 65,536.
                var buffer = new byte[bufferSize + NETWORK_READ_BUFFER_SIZE];
                using (var contentStream = await response.Content.ReadAsStreamAsync() ) {
                    {
                        int readLength = 0;
                        int pos = 0;
                        do {
                            int count = Math.Min(NETWORK_READ_BUFFER_SIZE, buffer.Length - pos);
                            // With the buffer full, a one-byte probe tells whether the stream has
                            // more; more data throws InvalidDataException, which the outer catch
                            // rethrows and DownloadAsync retries.
                            if (count <= 0) {
                                if (contentStream.Read(new byte[1], 0, 1) > 0) {
                                    throw new InvalidDataException($"IDX[{index}] Content exceeds {buffer.Length} bytes: {url.srcUrl}");
                                }
                                readLength = 0;
                                break;
                            }
                            readLength = contentStream.Read(buffer, pos, count);
                            // filesize is added to, not reset here; callback gets the expected
                            // total (0 when unknown) and the running count after each chunk.
                            url.filesize += readLength;
                            pos += readLength;
                            if (url.callback!=null) {
                                url.callback(contentLength, url.filesize);
                            }
                        } while (readLength > 0);
                        FSLogger.Debug($"IDX[{index}] Download Size: {url.srcUrl} -> " + "pos:" + pos + " complete : " + readLength + "  filesize:" + url.filesize);
                        // The file is opened and written only after the full body is read, so a
                        // read failure leaves any previous copy untouched.
                        using (FileStream fileStream = new FileStream(url.fullfilename, FileMode.Create) ) {
                            fileStream.Write(buffer, 0, pos);
                            fileStream.Flush(true);
                        }
                    }
                }
            }
            catch (TaskCanceledException) {
                // A cancelled read is rethrown as TimeoutException, which DownloadAsync treats
                // like any other exception and retries.
                FSLogger.Error($"IDX[{index}] Timeout while reading from network");
                throw new TimeoutException($"IDX[{index}] ContentStream timeout: could not read in {REQUEST_TIMEOUT_MS} ms");
            } catch(Exception e) {
                FSLogger.Error(e);
                throw e;
            }
            FSLogger.Debug($"IDX[{index}] Download done:{url.srcUrl}");
        }
        return DLResult.Success;
    }

    /// <summary>
    /// Overload used by DownloadInBackground; the handler, when present, receives the result
    /// together with the same Url object whose fullfilename and filesize were filled in.
    /// </summary>
    internal async Task DownloadAsync(DownloadManager.Url url, Result handler ) {
        DLResult ret = await DownloadAsync(url);
        handler?.OnResult(ret,url);
    }
    public int MaxFileSize { get; set; }
    /// <summary>
    /// Base callback whose OnResult does nothing; callers override it to act on a result.
    /// </summary>
    public class Result {
        public virtual void OnResult(DLResult result, DownloadManager.Url url) {
        }
    }
}
}
