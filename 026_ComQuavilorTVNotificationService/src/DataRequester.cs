using System;
using System.Net;
using System.IO;
using System.Threading;
using System.Security;

namespace Com.Quavilor.TV.NotificationServiceApp
{
    /// <summary>
    /// The helper class for downloading resources such as images. When a web exception happens, retry to download to max retry count.
    /// </summary>
    class DataRequester
    {
        private const int BUFFER_SIZE = 4096; /** Sets a buffer size to transmit to 4K bytes */
        private const int MAX_SIZE = 16200; /** Sets the maximum size of the entire file to 16200 * 4K = 64.8MB */
        private const int MAX_RETRY = 3; /** Sets the maximum retry count to download */

        /// <summary>
        /// Downloads the resource image from the url. The file path is received as a parameter.
        /// </summary>
        /// <param name="url">The URL.</param>
        /// <param name="filePath">The file path.</param>
        /// <returns>The downloaded image file path.</returns>
        public static string DownloadImage(string url, string filePath)
        {
            // Files are cached under the shared resource directory; an existing file is returned
            // without downloading.
            string localPath = Resource.Path.SharedRes + "/" + filePath;
            if(File.Exists(localPath))
            {
                return localPath;
            }

            RequestResource(url, localPath);
            if(File.Exists(localPath))
            {
                return localPath;
            }

            // An empty string tells the caller that no file could be obtained.
            return "";
        }

        /// <summary>
        /// Requests resource to the web using HTTP request/response.
        /// </summary>
        /// <param name="url">The URL.</param>
        /// <param name="filePath">The file path to store.</param>
        public static void RequestResource(string url, string filePath)
        {
            int count = 0;
            // Only a WebException leads to another attempt; other caught exceptions and a non-HTTP
            // response stop at once. There are three attempts, each failure followed by a 1 s
            // pause.
            while (count < MAX_RETRY)
            {
                try
                {
                    HttpWebRequest webRequest = (HttpWebRequest)WebRequest.Create(url);
                    webRequest.AllowReadStreamBuffering = false;
                    // GetResponse waits at most 30 s, so three timed-out attempts take about 3 ×
                    // 30 s + 3 × 1 s = 93 s.
                    webRequest.Timeout = 30000;

                    using (WebResponse webResponse = webRequest.GetResponse())
                    using (HttpWebResponse httpWebResponse = webResponse as HttpWebResponse)
                    {
                        if(httpWebResponse == null)
                        {
                            ComUtil.LOGE("webResponse is null");
                            break;
                        }

                        using (Stream outStream = httpWebResponse.GetResponseStream())
                        using (FileStream fileStream = new FileStream(filePath, FileMode.Create, FileAccess.Write))
                        {
                            byte[] streamBuffer = new byte[BUFFER_SIZE];
                            int readSize = 0;
                            int index = 0;

                            do
                            {
                                // The check runs before each read, so up to 16201 reads pass: at
                                // most 16201 × 4096 = 66,359,296 bytes are written.
                                if (index > MAX_SIZE)
                                {
                                    ComUtil.LOGE("exceed max size");
                                    break;
                                }

                                readSize = outStream.Read(streamBuffer, 0, streamBuffer.Length);
                                // A read of 0 bytes at the end of the stream writes nothing and
                                // ends the loop.
                                fileStream.Write(streamBuffer, 0, readSize);
                                index++;
                            } while (readSize != 0);

                            // A non-zero value here means the size cap stopped the copy, and the
                            // flush is skipped.
                            if (readSize == 0)
                            {
                                ComUtil.LOGI("flush stream");
                                fileStream.Flush();
                            }
                        }
                    }

                    break;
                }
                catch (WebException webException)
                {
                    // Disposing the error response releases its connection before the next
                    // attempt.
                    using (HttpWebResponse httpWebResponse = webException.Response as HttpWebResponse)
                    {
                        ComUtil.LOGE("web exception:" + webException.Message + ", Source:" + webException.Source.ToString());
                    }
                }
                catch (ArgumentException e)
                {
                    ComUtil.LOGE(e.Message);
                    break;
                }
                catch (IOException e)
                {
                    ComUtil.LOGE(e.Message);
                    // A partly written file must not be kept as a cached resource.
                    try
                    {
                        File.Delete(filePath);
                    }
                    catch (Exception deleteException)
                    {
                        ComUtil.LOGE(deleteException.Message);
                    }
                    break;
                }
                catch (UnauthorizedAccessException e)
                {
                    ComUtil.LOGE(e.Message);
                    break;
                }
                catch (NotSupportedException e)
                {
                    ComUtil.LOGE(e.Message);
                    break;
                }
                catch (SecurityException e)
                {
                    ComUtil.LOGE(e.Message);
                    break;
                }
                catch (ObjectDisposedException e)
                {
                    ComUtil.LOGE(e.Message);
                    break;
                }

                ComUtil.LOGE("retry..." + count.ToString());
                Thread.Sleep(1000);
                count++;
            }
        }
    }
}
