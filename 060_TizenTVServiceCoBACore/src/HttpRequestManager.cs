/*
 * Builds and sends authenticated GET requests to a REST domain that is looked up from the first
 * path segment of the request, and keeps a disk-backed cache of ETags and bodies keyed by content
 * id. Callers first call GetHttpRequestData or GetHttpRequestDataWithParameter to fill an
 * InputData with token, domain, host and query parameters, then pass it to getHttpWebRequestData.
 * That method joins the URL, adds the query and headers (including If-None-Match from the cache),
 * and returns the body on 200, the cached body on 304, or a status marker string. The cache
 * dictionary is static, shared by all instances and guarded by one lock; every successful store
 * rewrites the whole file as JSON.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Net;
using System.Text;
using System.Threading.Tasks;
using Newtonsoft.Json;
using Tizen.TV.Network.Curl;
using Tizen.TV.Service.CoBA.Common;
using Tizen.TV.System;

namespace Tizen.TV.Service.CoBA.Core
{
    public abstract class HttpRequestManager
    {
        /// <summary>
        /// In-memory ETag/body cache keyed by content id; it is replaced from the file by GetETag
        /// and written back by SetResponseInfo, always under lockForCache.
        /// </summary>
        private static Dictionary<string, ResponseInfo> responseList = new Dictionary<string, ResponseInfo>();
        private static readonly string HTTP_RESPONSE_LIST_PATH = DB.PATH_SHARED_TRUSTED + ".httpResponseList";

        /// <summary>
        /// Applied as HttpWebRequest.Timeout, so a request that gets no response within 10 seconds
        /// fails with a WebException and yields null.
        /// </summary>
        private static readonly int REQUEST_TIMEOUT_MS = 10000;
        /// <summary>
        /// Serializes all reads and writes of responseList and its backing file, since requests run
        /// on thread-pool threads.
        /// </summary>
        private static readonly object lockForCache = new object();

        /// <summary>
        /// Carries everything getHttpWebRequestData needs; it is filled by SetSmartTVHeader, where
        /// contentId is never left null and Parameter is never left null.
        /// </summary>
        public sealed class InputData
        {
            public string reference { get; set; }
            public string contentId { get; set; }
            public string domain { get; set; }
            public string host { get; set; }
            public string atoken { get; set; }
            public Dictionary<string, string> Parameter { get; set; }
        }

        /// <summary>
        /// Cache entry stored per content id; its public fields are what Json.NET writes to and
        /// reads from the cache file.
        /// </summary>
        private class ResponseInfo
        {
            public string eTag;
            public string body;
        }

        /// <summary>
        /// Its single member's name is returned as the response text for client-error statuses, so
        /// callers compare the result against that string.
        /// </summary>
        public enum CoBAHttpStatusCode
        {
            BadRequest,
        }

        /// <summary>
        /// Same as GetHttpRequestDataWithParameter with no explicit query parameters, so the
        /// default device query is used.
        /// </summary>
        public bool GetHttpRequestData(string reference, string contentId, out InputData inputData)
        {
            FSLogger.Debug("GetHttpRequestData", "GetHttpRequestData");
            return GetHttpRequestDataWithParameter(reference, contentId, null, out inputData);
        }

        /// <summary>
        /// Returns true only when the reference is non-empty, the agreement flag is non-zero,
        /// SetSmartTVHeader succeeds and the ATT_EUR_HEADER flag is false; inputData can still be
        /// filled when the result is false because of that flag.
        /// </summary>
        public bool GetHttpRequestDataWithParameter(string reference, string contentId, Dictionary<string, string> param, out InputData inputData)
        {
            FSLogger.Debug("GetHttpRequestData with Parameter", "GetHttpRequestDataWithParameter");
            inputData = null;
            if (String.IsNullOrEmpty(reference))
            {
                FSLogger.Debug("HttpRequest data call fail :" + reference, "GetHttpRequestDataWithParameter");
                return false;
            }

            int isAgree;
            FSConfigAdapter.GetInstance().GetConfigInt(FSConfigAdapter.IntKey.ATT_AGREE, out isAgree);
            FSLogger.Debug(string.Format("isAgree:{0}", isAgree), "GetHttpRequestDataWithParameter");

            // A zero agreement value stops before any token or domain lookup, leaving inputData
            // null.
            if (isAgree == 0)
            {
                return false;
            }

            bool setResult = SetSmartTVHeader(reference, contentId, out inputData, param);
            bool isForCP;
            FSConfigAdapter.GetInstance().GetConfigBool(FSConfigAdapter.BoolKey.ATT_EUR_HEADER, out isForCP);
            FSLogger.Debug("setResult:" + setResult + " / isForCP:" + isForCP, "GetHttpRequestDataWithParameter" );

            if (!setResult || isForCP)
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// Runs the blocking request on the thread pool and returns the body text, the cached body,
        /// the BadRequest marker, or null for no network, a non-200 success status, an unauthorized
        /// answer or any other failure.
        /// </summary>
        public static async Task<string> getHttpWebRequestData(InputData inputData)
        {
            FSLogger.Error("getHttpWebRequestData");

            string responseData = null;
            await Task.Run(() =>
            {
                using (new CheckTime(""))
                {
                    if (FSNetworkUtil.FlagNetworkConnected() == false)
                    {
                        FSLogger.Error("Network connect fail");
                        return;
                    }

                    // Joins domain, reference and contentId with exactly one slash unless both
                    // sides already have one; for example domain "D", reference "r" and contentId
                    // "7" give "D/r/7", while a reference of "/r" gives "D/r".
                    string baseUri = inputData.domain;
                    if (inputData.reference.StartsWith("/") || baseUri.EndsWith("/"))
                    {
                        baseUri += inputData.reference;
                    }
                    else
                    {
                        baseUri += "/" + inputData.reference;
                    }

                    // An empty contentId adds nothing, so the URL ends at the reference.
                    if (!string.IsNullOrEmpty(inputData.contentId))
                    {
                        if (inputData.contentId.StartsWith("/") || baseUri.EndsWith("/"))
                        {
                            baseUri += inputData.contentId;
                        }
                        else
                        {
                            baseUri += "/" + inputData.contentId;
                        }
                    }

                    var uriBuilder = new UriBuilder(baseUri);
                    // The query must be in place before WebRequest.Create, since the request is
                    // built from uriBuilder.Uri.
                    SetBaseUrlQuery(ref uriBuilder, inputData);

                    HttpWebRequest request = (HttpWebRequest)WebRequest.Create(uriBuilder.Uri);
                    // SetRequestHeader calls GetETag, which reloads responseList from the file;
                    // GetResponseBody in the 304 branch below reads that in-memory copy and does
                    // not reload it.
                    SetRequestHeader(ref request, inputData);
                    // Each request uses its own connection rather than a pooled keep-alive one.
                    request.KeepAlive = false;
                    try
                    {
                        FSLogger.Debug("Get the data");
                        using (HttpWebResponse response = (HttpWebResponse)request.GetResponse())
                        {
                            HttpStatusCode statusCode = response.StatusCode;
                            FSLogger.Debug(string.Format("statusCode:{0}", statusCode));

                            if (statusCode == HttpStatusCode.OK)
                            {
                                FSLogger.Debug("statusCode -> 200");

                                Stream responseStream = response.GetResponseStream();
                                // The server is asked for gzip or deflate in SetRequestHeader, so
                                // the stream is wrapped in the matching decompressor before
                                // reading; any other encoding is read as is.
                                if (response.ContentEncoding != null)
                                {
                                    FSLogger.Debug("response.ContentEncoding.ToLower():" + response.ContentEncoding.ToLower());
                                    if (response.ContentEncoding.ToLower().Contains("gzip"))
                                    {
                                        responseStream = new GZipStream(responseStream, CompressionMode.Decompress);
                                    }
                                    else if (response.ContentEncoding.ToLower().Contains("deflate"))
                                    {
                                        responseStream = new DeflateStream(responseStream, CompressionMode.Decompress);
                                    }
                                }

                                using (var streamReader = new StreamReader(responseStream))
                                {

                                    string eTag = response.Headers["ETag"];
                                    string result = streamReader.ReadToEnd();
                                    FSLogger.Info("result:" + result);

                                    // Stores the new ETag and body so the next request for the
                                    // same contentId can send If-None-Match and fall back to this
                                    // body on 304.
                                    SetResponseInfo(inputData.contentId, eTag, result);
                                    responseData = result;
                                }
                            }
                        }
                    }
                    catch (WebException we)
                    {
                        FSLogger.Error(we.Message != null ? we.Message : "");
                        // With no response, as on a timeout or connection failure, there is no
                        // status to inspect and the result stays null.
                        if (we.Response == null)
                        {
                            FSLogger.Error("Response is null.");
                            return;
                        }
                        FSLogger.Error(string.Format("Status :{0}", we.Status));
                        // Only a ProtocolError WebException carries an HTTP status; with other
                        // WebException statuses the result stays null.
                        if (we.Status == WebExceptionStatus.ProtocolError)
                        {
                            HttpStatusCode status = ((HttpWebResponse)we.Response).StatusCode;
                            FSLogger.Error(string.Format("{0}", ((HttpWebResponse)we.Response).StatusCode));
                            // 304 means the server copy is unchanged, so the body cached for this
                            // contentId is returned; it is null if nothing is cached.
                            if (status == HttpStatusCode.NotModified)
                            {
                                string body = GetResponseBody(inputData.contentId);
                                FSLogger.Debug("Restore body:" + body);
                                responseData = body;
                            }
                            else if (status == HttpStatusCode.Unauthorized)
                            {
                                FSConfigAdapter.GetInstance().SetConfigStr(FSConfigAdapter.StrKey.STBG_AUTH, HttpStatusCode.Unauthorized.ToString());
                            }
                            else if (status >= HttpStatusCode.BadRequest && status <= HttpStatusCode.Conflict)
                            {
                                responseData = CoBAHttpStatusCode.BadRequest.ToString();
                            }
                        }
                        FSLogger.Error("HttpWebResponse -> Close()");
                        // Closes the error response after its status has been read, freeing its
                        // connection.
                        we.Response.Close();
                    }
                    catch (TaskCanceledException tce)
                    {
                        FSLogger.Error(string.Format("TaskCanceledException MESSAGE : {0}", tce));
                    }
                    catch (OperationCanceledException oce)
                    {
                        FSLogger.Error(string.Format("OperationCanceledException MESSAGE : {0}", oce));
                    }
                    catch (Exception e)
                    {
                        FSLogger.Exception(e);
                    }
                }
            });
            return responseData;
        }

        /// <summary>
        /// Uses the caller's parameters when any are given, otherwise builds a fixed device query;
        /// any exception is logged and the URI keeps whatever query was set before it.
        /// </summary>
        private static void SetBaseUrlQuery(ref UriBuilder baseUri, InputData inputData)
        {
            try
            {
                // Pairs are appended as key=value& in dictionary order without escaping; {a:1,
                // b:2} gives "a=1&b=2&".
                if (inputData.Parameter.Count != 0)
                {
                    FSLogger.Debug("SetBaseUrlQuery from inputData.Parameter");
                    baseUri.Query = "";
                    foreach (var member in inputData.Parameter)
                    {
                        baseUri.Query += member.Key + "=" + member.Value + "&";
                    }
                    FSLogger.Debug(string.Format("uri:{0}", baseUri.Uri));
                    return;
                }

                string modelid;
                string countrycode;
                string vdlangcode;

                FSConfigAdapter.GetInstance().GetConfigStr(FSConfigAdapter.StrKey.SYS_MODELNAME, out modelid);
                FSConfigAdapter.GetInstance().GetConfigStr(FSConfigAdapter.StrKey.ATT_COUNTRY, out countrycode);
                vdlangcode = MenuLanguageUtil.GetInstance().MenuLanguage();
                // Keeps only the part before the first dot; "xx.yy" becomes "xx".
                vdlangcode = vdlangcode.Split('.')[0];

                StringBuilder strFirmCodeKey;
                StringBuilder strFirmCodeValue;
                CurlManager.GetInfoLinkFirmcodeout(out strFirmCodeKey, out strFirmCodeValue);

                // Milliseconds since the Unix epoch, taken fresh on every request.
                string timestamp = DateTimeOffset.Now.ToUnixTimeMilliseconds().ToString();

                int resolution;
                var resolutionValue = FSConfigAdapter.GetInstance().GetConfigInt(FSConfigAdapter.IntKey.DESKTOP_RESOLUTION_HEIGHT, out resolution);
                // When the height cannot be read from config, 1080 is sent instead.
                if (!resolutionValue)
                {
                    resolution = 1080;
                }
                string strResolution = resolution.ToString();

                FSLogger.Debug("SetBaseUrlQuery");
                baseUri.Query = "modelid=" + modelid +
                           "&countrycode=" + countrycode +
                           "&vdlangcode=" + vdlangcode +
                           "&firmcode=" + strFirmCodeValue.ToString() +
                           "&timestamp=" + timestamp +
                           "&resolution=" + strResolution;

                FSLogger.Debug(string.Format("uri:{0}", baseUri.Uri));
            }
            catch (Exception e)
            {
                FSLogger.Error(e);
            }
        }

        /// <summary>
        /// Exceptions are logged and the request is still sent, so settings after the failing step,
        /// including AllowAutoRedirect, are then not applied.
        /// </summary>
        private static void SetRequestHeader(ref HttpWebRequest request, InputData inputData)
        {
            try
            {
                FSLogger.Debug("SetRequestHeader");

                request.Timeout = REQUEST_TIMEOUT_MS;
                request.Method = "GET";
                request.ContentType = "application/json; charset=utf8";
                request.Accept = "application/json";
                request.Headers["Content-Length"] = "0";
                request.Headers["Cache-control"] = "no-cache";
                request.Headers["Accept-Encoding"] = "gzip,deflate";
                // Host is the domain without its scheme, as computed in SetSmartTVHeader.
                request.Headers["Host"] = inputData.host;
                request.Headers["LocalTime"] = DateTime.Now.ToString("yyyy-MM-ddTHH:mm:ss%K");

                StringBuilder keyForRequestHeader;
                StringBuilder valueAtServiceCode;
                // CurlManager supplies both the header name and its value, so the header name is
                // not fixed here.
                CurlManager.GetSmartTVClient(out keyForRequestHeader, out valueAtServiceCode);
                request.Headers[keyForRequestHeader.ToString()] = valueAtServiceCode.ToString();

                StringBuilder keyForDUIDSerialNum;
                StringBuilder valueAtSerialNum;
                CurlManager.GetDUIDValue(out keyForDUIDSerialNum, out valueAtSerialNum);
                request.Headers[keyForDUIDSerialNum.ToString()] = valueAtSerialNum.ToString();
                request.Headers["AToken"] = inputData.atoken;
                // GetETag returns null with no cache entry and an empty string when the cached
                // body is empty, so only a usable cached body produces a real ETag.
                request.Headers["If-None-Match"] = GetETag(inputData.contentId);
                request.AllowAutoRedirect = false;
            }
            catch (Exception e)
            {
                FSLogger.Error(e);
            }
        }

        /// <summary>
        /// Reloads the cache from the file before looking up the entry, so this is the step that
        /// brings entries stored by other runs into memory.
        /// </summary>
        private static string GetETag(string contentId)
        {
            lock (lockForCache)
            {
                LoadResponseList(ref responseList);
                if (responseList.ContainsKey(contentId))
                {
                    string eTag = responseList[contentId].eTag;
                    string result = responseList[contentId].body;
                    if (String.IsNullOrEmpty(result))
                    {
                        FSLogger.Error("contentId:" + contentId + " body is null or empty!");
                        return "";
                    }
                    FSLogger.Debug("eTag:" + eTag);
                    return eTag;
                }
            }
            return null;
        }

        /// <summary>
        /// Reads the in-memory cache only; it sees file contents only after a GetETag call has
        /// loaded them.
        /// </summary>
        private static string GetResponseBody(string contentId)
        {
            FSLogger.Debug("GetResponseBody");
            lock (lockForCache)
            {
                if (responseList.ContainsKey(contentId))
                {
                    return responseList[contentId].body;
                }

            }
            return null;
        }

        /// <summary>
        /// Bodies that are null, empty or one character long are not cached, and the old entry, if
        /// any, is left unchanged.
        /// </summary>
        private static void SetResponseInfo(string contentId, string eTag, string result)
        {
            FSLogger.Debug("SetResponseInfo");
            lock (lockForCache)
            {
                if (String.IsNullOrEmpty(result) || !(result.Length > 1))
                {
                    FSLogger.Debug("result file is null or empty!");
                    return;
                }

                // An existing entry is updated in place, so a content id has at most one cached
                // ETag and body.
                if (responseList.ContainsKey(contentId))
                {
                    responseList[contentId].eTag = eTag;
                    responseList[contentId].body = result;
                }
                else
                {
                    var info = new ResponseInfo();
                    info.eTag = eTag;
                    info.body = result;
                    responseList.Add(contentId, info);
                }

                // Rewrites the whole cache file on every store while still holding the lock, so
                // file and memory stay in step.
                SaveResponseList(responseList);
            }
        }

        private static void SaveResponseList(Dictionary<string, ResponseInfo> list)
        {
            FSLogger.Debug("SaveResponseList");
            using (var writer = new FSStreamWriter(HTTP_RESPONSE_LIST_PATH))
            {
                // An empty dictionary writes no JSON line.
                if (list.Count != 0)
                {
                    string jsonStr = JsonConvert.SerializeObject(list);
                    writer.WriteLine(jsonStr);
                }
            }
        }

        /// <summary>
        /// Replaces the caller's dictionary only when the file parses to a non-null dictionary; on
        /// a read or parse exception the existing one is kept and the error is logged.
        /// </summary>
        private static void LoadResponseList(ref Dictionary<string, ResponseInfo> list)
        {
            FSLogger.Debug("LoadResponseList");
            try
            {
                string jsonStr = "";
                Dictionary<string, ResponseInfo> temp = new Dictionary<string, ResponseInfo>();
                using (var reader = new FSStreamReader(HTTP_RESPONSE_LIST_PATH))
                {
                    jsonStr = reader.ReadToEnd();
                    temp = JsonConvert.DeserializeObject<Dictionary<string, ResponseInfo>>(jsonStr);
                    if (temp != null)
                    {
                        list = temp;
                    }
                }
            }
            catch (Exception e)
            {
                FSLogger.Error(e);
            }
        }

        /// <summary>
        /// Fills inputData step by step and returns false at the first missing piece (token,
        /// agreement, domain); on failure inputData is a partly filled object, not null.
        /// </summary>
        private bool SetSmartTVHeader(string reference, string contentId, out InputData inputData, Dictionary<string, string> param = null)
        {
            inputData = new InputData();

            StringBuilder atokenKey;
            StringBuilder atokenValue;
            CurlManager.GetATokenValue(out atokenKey, out atokenValue);
            FSLogger.Debug(string.Format("atokenKey:{0}", atokenKey) );
            // The token key is logged but only its value is used, sent later as the AToken header.
            if (String.IsNullOrEmpty(atokenValue.ToString()))
            {
                FSLogger.Debug("atoken is null or empty");
                return false;
            }
            inputData.atoken = atokenValue.ToString();

            int isAgree;
            FSConfigAdapter.GetInstance().GetConfigInt(FSConfigAdapter.IntKey.ATT_AGREE, out isAgree);
            FSLogger.Debug(string.Format("isAgree:{0}", isAgree));

            // The agreement flag is checked again here, so this method refuses on its own even
            // when called without GetHttpRequestDataWithParameter.
            if (isAgree == 0)
            {
                return false;
            }

            inputData.reference = reference;
            inputData.contentId = contentId;

            // The domain is looked up from the reference before contentId is normalised, so a null
            // contentId is concatenated as empty.
            GetRequestDomain(inputData, out string domain);
            if (String.IsNullOrEmpty(domain))
            {
                FSLogger.Error("domain is null or empty");
                return false;
            }

            inputData.domain = domain;
            if (domain.Contains("https://"))
            {
                inputData.host = domain.Replace("https://", "");
            }
            else if (domain.Contains("http://"))
            {
                inputData.host = domain.Replace("http://", "");
            }
            else
            {
                inputData.host = "stg-apps.example";
            }

            // Normalises a null contentId to empty so later concatenation and cache keys use "".
            if (String.IsNullOrEmpty(inputData.contentId))
            {
                inputData.contentId = "";
            }

            if (param == null)
            {
                inputData.Parameter = new Dictionary<string, string>();
            }
            else
            {
                inputData.Parameter = param;
            }

            FSLogger.Debug("Set the data : /" + inputData.domain + "/" + inputData.reference + "/" + inputData.contentId);
            return true;
        }

        /// <summary>
        /// Takes the first non-empty path segment of reference plus contentId and reads the domain
        /// from the Vconf key built from that segment; the result is null or empty when none is
        /// configured.
        /// </summary>
        private void GetRequestDomain(InputData inputData, out string domain)
        {
            // The two parts are joined with no slash, so reference "apps" and contentId "12" give
            // the key segment "apps12", while reference "/apps/x" gives "apps".
            string sum = inputData.reference + inputData.contentId;
            string[] keyCollection = sum.Split('/');
            foreach (string single_key in keyCollection)
            {
                FSLogger.Debug("KeyArray :" + single_key);
            }
            string keyValue = "";
            // A leading slash makes the first split element empty, so the second element is used;
            // "/a/b" splits into "", "a", "b" and picks "a".
            if (sum.StartsWith("/"))
            {
                keyValue = keyCollection[1];
            }
            else
            {
                keyValue = keyCollection[0];
            }
            FSLogger.Debug("keyValue :" + keyValue);
            domain = Vconf.GetString("rtc/db/comss/gpmurl/" + keyValue);
            FSLogger.Debug("[REST] Request Domain:" + domain);
        }
    }

}
