/*
 * Extension methods that prepare HttpWebRequest objects for the service's JSON API and read their
 * responses. A caller applies the timeout and common headers, optionally adds the access-token
 * headers from SATManager and a POST body or PUT file, then calls GetResponseStringAsync. That
 * method sends the cached ETag as If-None-Match, saves each tagged response through ETagManager
 * and serves the cached body on a 304. It also turns the server's JSON error codes into the
 * exceptions that CommonHttpJob reacts to.
 */
using System;
using System.IO;
using System.Net;
using System.Text;
using System.Threading;
using System.Text.RegularExpressions;
using Tizen.TV.Network.Curl;
using Tizen.TV.System.Config;
using System.Threading.Tasks;
using Newtonsoft.Json.Linq;
using Tizen.Applications;

namespace Tizen.TV.Service.Ambient.Util
{
    static class HttpRequestExtension
    {
        public async static Task<string> GetResponseStringAsync(this HttpWebRequest req)
        {
            
            string result;
            try
            {
                // The tag is looked up by the full request URL. GetETag returns null when there is
                // no valid entry, and the header is then left out.
                var etag = ETagManager.Instance.GetETag(req.RequestUri.ToString());
                if (!string.IsNullOrEmpty(etag))
                {
                    req.Headers["If-None-Match"] = etag;
                }
                using (var response = await req.GetResponseAsync().ConfigureAwait(false))
                {
                    var headers = response.Headers;
                    foreach (string keys in headers.AllKeys)
                    {
                        Log.Info(DEFINE.COMMON.LOG_TAG, "rh : " + keys + " / " + headers[keys]);
                    }

                    using (Stream responseStream = response.GetResponseStream())
                    using (StreamReader reader = new StreamReader(responseStream))
                    {
                        result = reader.ReadToEnd();
                        // WebHeaderCollection lookups ignore case, so this finds an ETag header
                        // however it is spelled. Responses without one are not cached.
                        var newEtag = headers["ETAG"];
                        if (!string.IsNullOrEmpty(newEtag))
                        {
                            Log.Error(DEFINE.COMMON.LOG_TAG, " has e tag " + newEtag);
                            ETagManager.Instance.SaveContent(req.RequestUri.ToString(), newEtag, result);
                        }
                    }
                }
            }
            catch (WebException exc)
            {
                InternalLog.Error(DEFINE.COMMON.LOG_TAG, "status : " + exc.Status);
                if (exc.Response != null)
                {
                    InternalLog.Error(DEFINE.COMMON.LOG_TAG, "code : " + ((HttpWebResponse)exc.Response).StatusCode);
                    // A 304 answer to the If-None-Match request arrives through this exception
                    // path. The cached body is returned, and LoadContent rethrows if the entry
                    // fails its checks.
                    if(((HttpWebResponse)exc.Response).StatusCode == HttpStatusCode.NotModified)
                    {
                        return ETagManager.Instance.LoadContent(req.RequestUri.ToString(), req.Headers["If-None-Match"].ToString());
                    }
                    var resp = exc.Response;
                    Stream responseStream = resp.GetResponseStream();
                    StreamReader reader = new StreamReader(responseStream);
                    var res = reader.ReadToEnd();
                    InternalLog.Error(DEFINE.COMMON.LOG_TAG, "ERROR : " + res);
                    try
                    {
                        JObject jo = JObject.Parse(res);

                        // The code is read from rsp.err.code in the error body. A missing level
                        // gives null, which matches no case and ends in ErrorCodeException.
                        var code = jo?["rsp"]?["err"]?["code"]?.ToString();
                        switch (code)
                        {
                            case "1674006": // geo block
                            case "1674513":
                                throw new UnSupportedCountryException();
                            case "1784011":
                            case "1784015":
                            case "1784014":
                            case "1785001":
                            case "1674011":
                            case "1675001":
                                throw new TokenInvalidException();
                        }
                        // Reached for any code not listed above; the whole error body becomes the
                        // exception message.
                        throw new ErrorCodeException(res);

                    }
                    catch(UnSupportedCountryException)
                    {
                        Log.Error(DEFINE.COMMON.LOG_TAG, "errorcode 1674513: unSupportedCountryException");
                        throw;
                    }
                    catch (TokenInvalidException)
                    {
                        Log.Error(DEFINE.COMMON.LOG_TAG, "errorcode 1675001: tokenInvalidException");
                        throw;
                    }
                    catch(ErrorCodeException errorException)
                    {
                        Log.Error(DEFINE.COMMON.LOG_TAG, "errorcode" + errorException);
                        throw;
                    }
                    catch (Exception ex1)
                    {
                        // Only a body that is not valid JSON lands here, because the three
                        // exception types above are caught first. Control then falls through to
                        // the rethrow of the original WebException.
                        Log.Info(DEFINE.COMMON.LOG_TAG, "failed to parse" + ex1);
                    }
                }
                throw;
            }

           
            Log.Info(DEFINE.COMMON.LOG_TAG, "result length : " + result?.Length);
            return result;
        }

        /// <summary>
        /// Applies gzip/deflate decompression, the DEFINE timeout in milliseconds (as
        /// HttpWebRequest.Timeout defines), and then the common headers.
        /// </summary>
        public static void ApplyCLSettings(this HttpWebRequest req)
        {
            req.AutomaticDecompression = DecompressionMethods.Deflate | DecompressionMethods.GZip;
            req.Timeout = DEFINE.COMMON.TIMEOUT;
            req.ApplyCommonHeaders();
        }

        public static void ApplyCommonHeaders(this HttpWebRequest req)
        {
            req.Headers["Host"] = req.Host;
            req.Headers["Accept"] = "application/json";
            req.Headers["Cache-Control"] = "no-cache";
            req.Headers["Accept-Encoding"] = "gzip,deflate";

            // not post
            if (req.Method != "POST" && req.Method != "PUT")
            {
                // Method is read when this runs, so a request still on the default GET gets a JSON
                // content type and zero length here. SetBody and SetFile assign their own method,
                // content type and length when called later.
                req.Headers["Content-Type"] = "application/json";
                req.Headers["Content-Length"] = "0";
            }

            req.Headers["LocalTime"] = GetLocalTime();

            StringBuilder headerName, headerValue;
            // Each CurlManager call hands back a header name and value as StringBuilders, which
            // are copied in as one header.
            CurlManager.GetATokenValue(out headerName, out headerValue);
            req.Headers[headerName.ToString()] = headerValue.ToString();

            CurlManager.GetDUIDValue(out headerName, out headerValue);
            req.Headers[headerName.ToString()] = headerValue.ToString();

            CurlManager.GetSmartTVClient(out headerName, out headerValue);
            req.Headers[headerName.ToString()] = headerValue.ToString();

            CurlManager.GetUserTokenValue(out headerName, out headerValue);
            req.Headers[headerName.ToString()] = headerValue.ToString();
            if(Tizen.Applications.Application.Current != null)
            {
                req.Headers["X-Vd-Caller"] = Tizen.Applications.Application.Current.ApplicationInfo?.ApplicationId;
            }
            else
            {
                Log.Error(DEFINE.COMMON.LOG_TAG, "Application.Current return null");
            }
        }

        public static void ApplySAccessHeaders(this HttpWebRequest req, CancellationToken ct)
        {
            ct.ThrowIfCancellationRequested();
            using (new PerformanceTimer("ApplySAccessHeadersAsync"))
            {
                // Blocks until SATManager has a stored token or throws. Every key of the stored
                // dictionary (SAccessToken, SClientID, SApiUrl and guid, as Update saves them)
                // becomes a header.
                var headers = SATManager.Inst.GetSAccessToken(ct);
                foreach (var i in headers)
                {
                    req.Headers[i.Key] = i.Value;
                }
            }
        }

        public static void SetBody(this HttpWebRequest req, string body)
        {
            Log.Info(DEFINE.COMMON.LOG_TAG, "body length : " + body?.Length);
            // ContentLength is the UTF-8 byte count, not the character count: "é" is one character
            // but two bytes. A null body logs an empty length and then makes GetBytes throw.
            var data = Encoding.UTF8.GetBytes(body);
            req.Method = "POST";
            req.ContentType = "application/json";
            req.ContentLength = data.Length;

            using (var requestStream = req.GetRequestStream())
            {
                requestStream.Write(data, 0, data.Length);
            }
        }

        public static void SetFile(this HttpWebRequest req, string filePath)
        {
            Log.Error(DEFINE.COMMON.LOG_TAG, "set file ");
            req.Method = "PUT";
            req.ContentType = "image/jpeg";
            
            using (var fileStream = File.OpenRead(filePath))
            {
                // The declared length comes from the open file stream before its bytes are copied.
                req.ContentLength = fileStream.Length;
                Log.Error(DEFINE.COMMON.LOG_TAG, "length : " + req.ContentLength);
                using (var requestStream = req.GetRequestStream())
                {
                    fileStream.CopyTo(requestStream);
                }
            }
        }

        private static string GetLocalTime()
        {
            // %K adds the local UTC offset, for example "+09:00", after the seconds.
            return DateTime.Now.ToString("yyyy-MM-ddTHH:mm:ss%K");
        }
    }
}
