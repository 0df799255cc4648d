/*
 * Sends REST calls to service domains looked up from device settings, builds their URLs, headers
 * and bodies, and hands the results to a listener. Concurrent GET calls for the same URI are
 * merged: the first caller sends the request, and later callers wait on a shared ManualResetEvent
 * and read the stored result. requestList and requestLock hold that shared state, and every access
 * to it takes the lock. RequestData is the entry point. CallRestAPI retries, SendRequest runs one
 * HTTP exchange and applies ETag caching and token reset rules, and the Set* helpers fill the
 * HttpWebRequest before it is sent.
 */
#region

using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.IO.Compression;
using System.Net;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Tizen.Applications;
using Tizen.TV.Network.Curl;
using Tizen.TV.System;

#endregion

namespace Tizen.TV.Service.CoBA.Common.HttpRequest
{
    internal class HttpRequestST
    {
        /// <summary>
        /// Result of one HTTP exchange: the body text and whether it is new data, unchanged cached
        /// data or an error.
        /// </summary>
        private class Result
        {
            public string ResponseData { get; set; }
            public RequestResultType ResultType { get; set; }
        }

        // HTTP retry count
        private const int RETRY_COUNT = 3;

        /// <summary>
        /// In-flight GET requests, keyed by full URI. An entry exists while at least one
        /// RequestData call for that URI is running, and the last caller removes it.
        /// </summary>
        private Dictionary<string, RequestBlock> requestList = new Dictionary<string, RequestBlock>();
        /// <summary>
        /// Guards requestList and every RequestBlock inside it, since waiting callers and the
        /// sending caller touch the same entry from different threads.
        /// </summary>
        private object requestLock = new object();

        #region Constructor

        public HttpRequestST()
        {
        }

        ~HttpRequestST()
        {
        }

        #endregion

        /// <summary>
        /// Runs one request and returns the response body, or "" when none was stored. For GET,
        /// callers that share a URI share one network call. Each caller waits for the event and
        /// then notifies its own listener. For POST, PUT and DELETE the call is made directly, and
        /// the listener is not used.
        /// </summary>
        internal string RequestData(string uri, RequestDataPackage data, RequestMethodType method, string cacheKey,
            IHttpRequestResultListener listener = null, object userData = null)
        {
            FSLogger.Debug("RequestData");
            string responseData = "";

            try
            {
                switch (method)
                {
                    case RequestMethodType.GET:
                        // Registers this caller on the URI's entry. Only the caller that created
                        // the entry gets true and does the network work.
                        bool isRequestAPICaller = GetRequestEvent(uri, out ManualResetEvent block);
                        if (isRequestAPICaller == true)
                        {
                            // The sending caller runs the whole retry loop here, on its own
                            // thread. CallRestAPI sets the event in its finally, so the WaitOne
                            // below returns at once for this caller.
                            CallRestAPI(uri, data, method, cacheKey);
                        }

                        FSLogger.Info("Wait One:: " + uri);
                        // The wait covers every try plus a margin for the pauses between them.
                        // With TimeOut 5000, the wait is 5000*3+3000 = 18000 ms.
                        if (block.WaitOne(data.TimeOut * HttpRequestST.RETRY_COUNT + 3000))
                        {
                            FSLogger.Info("After Wait:: " + uri);
                            bool hasEntry;
                            lock (requestLock)
                            {
                                hasEntry = requestList.ContainsKey(uri);
                            }
                            // The entry can only be missing if it was removed before this caller
                            // read it. In that case the listener is not called.
                            if (hasEntry)
                            {
                                RequestResultType resultType = RequestResultType.Error;
                                lock (requestLock)
                                {
                                    // A null result means the sending caller failed every try. The
                                    // listener then gets "" with Error.
                                    if (requestList[uri].result != null)
                                    {
                                        responseData = requestList[uri].result.ResponseData;
                                        resultType = requestList[uri].result.ResultType;
                                    }
                                }
                                if (listener != null)
                                {
                                    SendResponse(listener, data, responseData, resultType, userData);
                                }
                            }

                        }
                        else
                        {
                            FSLogger.Error("Time out:: " + uri);
                            if (listener != null)
                            {
                                SendResponse(listener, data, "", RequestResultType.Error, userData);
                            }
                            // A timeout is reported to the listener first and then raised to the
                            // caller, so both paths see the failure.
                            throw new TaskCanceledException("Failed to get response");
                        }
                        break;
                    case RequestMethodType.POST:
                    case RequestMethodType.PUT:
                    case RequestMethodType.DELETE:
                    default:
                        // Only a non-empty body replaces the default "". Error results with bodies
                        // are passed through as well.
                        var result = CallRestAPI(uri, data, method, cacheKey);
                        if (result != null && !string.IsNullOrEmpty(result.ResponseData))
                        {
                            responseData = result.ResponseData;
                        }
                        break;
                }
            }
            finally
            {
                // Every GET caller added one reference in GetRequestEvent, including the one that
                // sent. The entry is dropped when the last one leaves, so a later request for the
                // URI sends again.
                if (method == RequestMethodType.GET)
                {
                    lock (requestLock)
                    {
                        requestList[uri].referenceCount--;
                        if (requestList[uri].referenceCount == 0)
                        {
                            FSLogger.Info("Remove block:: " + uri);
                            requestList.Remove(uri);
                        }
                    }
                }
            }
            return responseData;
        }

        /// <summary>
        /// Tries the request up to RETRY_COUNT times and returns the last Result, or rethrows the
        /// exception of the final try. For GET it stores a copy of the result in the URI's entry
        /// and always sets the entry's event, even on failure, so that waiters in RequestData wake
        /// up.
        /// </summary>
        private Result CallRestAPI(string uri, RequestDataPackage data, RequestMethodType method, string cacheKey)
        {
            FSLogger.Info("CallRestAPI:: " + uri);
            Result result = null;
            try
            {
                // tryCount runs 1..3. A try is repeated when it throws, or for GET when it returns
                // null. On the third failing try the exception leaves the loop.
                for (int tryCount = 1/* first try */; tryCount <= HttpRequestST.RETRY_COUNT; tryCount++)
                {
                    try
                    {
                        FSLogger.Error(string.Format("Try times[{0}/{1}] {2}", tryCount, HttpRequestST.RETRY_COUNT, uri));

                        // A new HttpWebRequest is built on each try, because a sent request object
                        // cannot be sent again.
                        HttpWebRequest request = (HttpWebRequest)WebRequest.Create(uri);

                        // Fill HTTP header & body
                        SetCommonHeader(ref request, data, method, cacheKey);
                        SetRequestHeader(ref request, data);
                        // Each try opens its own connection instead of reusing one.
                        request.KeepAlive = false;

                        // Send
                        result = SendRequest(request, cacheKey, data.TimeOut);

                        // Non-GET requests stop after the first try that does not throw, whatever
                        // its result.
                        if (method != RequestMethodType.GET) { break; }

                        if (result != null)
                        {
                            FSLogger.Info("Success! [" + uri + "]");
                            if (method == RequestMethodType.GET)
                            {
                                lock (requestLock)
                                {
                                    // A copy is stored so that waiting callers read it under
                                    // requestLock after the event is set.
                                    requestList[uri].result = new Result
                                    {
                                        ResponseData = result.ResponseData,
                                        ResultType = result.ResultType
                                    };
                                }
                            }
                            break;
                        }

                        // Delay for 1 seconds between retries is recommended
                        Thread.Sleep(1000);
                    }
                    catch (Exception ex)
                    {
                        FSLogger.Error(ex);
                        // Earlier failed tries are only logged. The last one is rethrown to
                        // RequestData.
                        if (tryCount == HttpRequestST.RETRY_COUNT)
                        {
                            FSLogger.Error("Failed to get response 3 tiems");
                            throw ex;
                        }
                    }
                }
            }
            finally
            {
                // Setting the event in finally releases waiting callers even when every try threw.
                // Without it they would block until the RequestData timeout.
                if (method == RequestMethodType.GET)
                {
                    lock (requestLock)
                    {
                        FSLogger.Info("[block.Set] " + uri);
                        requestList[uri].block.Set();
                    }
                }
            }
            return result;
        }

        /// <summary>
        /// Sends one request and maps the HTTP outcome to a Result. 200 gives Updated with the
        /// body, 304 gives the cached body as UpToDate, 4xx/5xx protocol errors give Error with the
        /// server body after token rules are applied, and transport failures are rethrown. Any
        /// other status that arrives as a normal response falls through to the Error result at the
        /// end.
        /// </summary>
        private Result SendRequest(HttpWebRequest request, string cacheKey, int timeout)
        {
            try
            {
                string responseData = "";
                FSLogger.Info(string.Format("SendRequest: [{0}]", request.RequestUri));
                // using will automatically release any types implementing 'IDisposable' interface
                using (HttpWebResponse webResponse = (HttpWebResponse)request.GetResponse())
                {
                    HttpStatusCode statusCode = webResponse.StatusCode;
                    FSLogger.Error(string.Format("statusCode:{0}", statusCode));
                    // This runtime hands a 304 back as a response rather than as a WebException:
                    // it answers with the cached body, as the protocol-error path below does.
                    if (statusCode == HttpStatusCode.NotModified)
                    {
                        string cachedBody = "";
                        // The cached body is used only when a cacheKey was given and ETagManager
                        // holds an entry. Otherwise the 304 is reported as Error with "".
                        bool cached = !string.IsNullOrEmpty(cacheKey) && Singleton<ETagManager>.GetInstance().GetResponseBody(cacheKey, out cachedBody);
                        return new Result
                        {
                            ResponseData = cachedBody,
                            ResultType = cached ? RequestResultType.UpToDate : RequestResultType.Error
                        };
                    }
                    // Only 200 counts as success. 201, 204 or a 3xx (redirects are off) leave the
                    // using block and reach the final Error result.
                    if (statusCode == HttpStatusCode.OK)
                    {
                        responseData = GetResponseData(webResponse, timeout);
                        // Only GET responses with a cacheKey update the cache, storing the new
                        // ETag with the body. SetCommonHeader then sends that ETag as
                        // If-None-Match next time.
                        if (request.Method == "GET" && !string.IsNullOrEmpty(cacheKey))
                        {
                            var eTag = webResponse.Headers["ETag"];
                            FSLogger.Error("CacheKey: " + cacheKey);
                            FSLogger.Error("ETag: " + eTag);
                            Singleton<ETagManager>.GetInstance().UpdateResponseCache(cacheKey, eTag, responseData);
                        }

                        var result = new Result
                        {
                            ResponseData = responseData,
                            ResultType = RequestResultType.Updated
                        };

                        return result;
                    }
                }
            }
            catch (WebException exception)
            {
                FSLogger.Error("WebException.Message: " + exception.Message);
                FSLogger.Error(string.Format("WebException.Status: {0}", exception.Status));
                // WebException Status가 ProtocolError면, Response가 있음.
                if (exception.Response == null)
                {
                    FSLogger.Error("WebException.Response is null.");
                    FSLogger.Error(exception);
                    throw exception;
                }
                // Only ProtocolError is mapped to a Result. Other statuses that carry a response
                // are rethrown below.
                if (exception.Status == WebExceptionStatus.ProtocolError)
                {
                    // using 보호 아래 있으므로, 함수가 리턴하면서 자동으로 HttpWebResponse 리소스를 release한다.
                    using (HttpWebResponse errorResponse = (HttpWebResponse)exception.Response)
                    {
                        HttpStatusCode statusCode = errorResponse.StatusCode;
                        FSLogger.Error(string.Format("{0}", statusCode));
                        // The error body is read without the timeout wrapper, because timeout
                        // defaults to 0.
                        string errorResponseData = GetResponseData(errorResponse);
                        Result result = new Result
                        {
                            ResponseData = errorResponseData,
                            ResultType = RequestResultType.Error
                        };

                        switch (statusCode)
                        {
                            // Same cache lookup as the 304 branch above, for runtimes that report
                            // 304 as a WebException.
                            case HttpStatusCode.NotModified:
                                string cachedResponseBody = "";
                                bool eTagResult = false;
                                if (!string.IsNullOrEmpty(cacheKey))
                                {
                                    eTagResult = Singleton<ETagManager>.GetInstance().GetResponseBody(cacheKey, out cachedResponseBody);
                                }
                                result.ResponseData = cachedResponseBody;
                                result.ResultType = eTagResult ? RequestResultType.UpToDate : RequestResultType.Error;
                                break;
                            case HttpStatusCode.Unauthorized:
                                // For error codes 4103 and 4104, the stored access-token state is
                                // set to "Unauthorized". Other 401 codes change nothing.
                                if (ParseErrorCode(errorResponseData, out int serviceCode, out int errorCode))
                                {
                                    if (errorCode == 4103 || errorCode == 4104)//atoken expire or Invalid
                                    {
                                        FSConfigAdapter.GetInstance().SetConfigStr(FSConfigAdapter.StrKey.AtokenState, HttpStatusCode.Unauthorized.ToString());
                                    }
                                }
                                break;
                            case HttpStatusCode.BadRequest:
                            case HttpStatusCode.InternalServerError:
                                // Token expire or Invalid Error Case
                                if (ParseErrorCode(errorResponseData, out serviceCode, out errorCode) && CheckToAuthReset(serviceCode, errorCode))
                                {
                                    // For the service/error pairs accepted by CheckToAuthReset,
                                    // the SATManager token state is reset.
                                    Singleton<SATManager>.GetInstance().Reset();
                                }
                                break;
                        }

                        return result; 
                    }
                }
                // Rethrowing inside a catch does not pass through the sibling catch below.
                // WebExceptions therefore leave without that extra log.
                throw exception;
            }
            catch (Exception ex)
            {
                // Logs and rethrows any other failure, for example the TaskCanceledException from
                // a timed-out body read.
                FSLogger.Error(ex);
                throw ex;
            }
            // Reached only when GetResponse returned a status other than 200 or 304.
            return new Result
            {
                ResponseData = "",
                ResultType = RequestResultType.Error
            };
        }

        /// <summary>
        /// Reads the whole body as text, decoding gzip or deflate according to Content-Encoding. A
        /// non-zero timeout in ms bounds the read through FSTimeoutCall and raises
        /// TaskCanceledException when exceeded. With 0 the read is unbounded.
        /// </summary>
        private string GetResponseData(HttpWebResponse httpWebResponse, int timeout = 0)
        {
            string responseData = "";
            Stream stream = httpWebResponse.GetResponseStream();
            if (httpWebResponse.ContentEncoding != null)
            {
                FSLogger.Debug("httpWebResponse.ContentEncoding.ToLower() -> " + httpWebResponse.ContentEncoding.ToLower());
                // "gzip" is checked first. A header that names both is decoded as gzip only.
                if (httpWebResponse.ContentEncoding.ToLower().Contains("gzip"))
                {
                    stream = new GZipStream(stream, CompressionMode.Decompress);
                }
                else if (httpWebResponse.ContentEncoding.ToLower().Contains("deflate"))
                {
                    stream = new DeflateStream(stream, CompressionMode.Decompress);
                }
            }
            bool isSuccess;
            using (StreamReader readStream = new StreamReader(stream))
            {
                if (timeout != 0)
                {
                    isSuccess = FSTimeoutCall.Run<object>((o) =>
                    {
                        responseData = readStream.ReadToEnd();
                    }, null, timeout, true);
                    if (!isSuccess)
                    {
                        FSLogger.Info(string.Format("Timeout to read response [{0}]", httpWebResponse.ResponseUri));
                        throw new TaskCanceledException("Timeout");
                    }
                }
                else
                {
                    responseData = readStream.ReadToEnd();
                }
            }

            return responseData;
        }
        /// <summary>
        /// Reads rsp.err.code from a JSON error body and splits it into a 3-digit service code and
        /// the remaining digits as the error code. For example, "1784011" gives 178 and 4011. Any
        /// failure returns false: bad JSON, a missing err, or a code shorter than 3 characters or
        /// not numeric. The out values are reliable only when it returns true.
        /// </summary>
        private bool ParseErrorCode(string responseData, out int serviceCode, out int errorCode)
        {
            serviceCode = 0;
            errorCode = 0;
            try
            {
                JObject jsonParser = JObject.Parse(responseData);

                // If rsp is present but err is missing, the index throws. The catch below turns
                // that into false.
                if (jsonParser["rsp"] != null && jsonParser["rsp"]["err"]["code"] != null)
                {
                    string code = jsonParser["rsp"]["err"]["code"].ToString();
                    serviceCode = int.Parse(code.Substring(0, 3));
                    errorCode = int.Parse(code.Substring(3));
                    FSLogger.Debug(string.Format("serviceCode[{0}] errorCode[{1}]", serviceCode, errorCode));
                    return true;
                }
            }
            catch (Exception ex)
            {
                FSLogger.Error(ex);
            }
            return false;
        }

        /// <summary>
        /// CoBA - AuthenticateToken 6.1.2.4.6 - Token 재발급 조건
        /// </summary>
        /// <param name="serviceCode"></param>
        /// <param name="errorCode"></param>
        /// <returns></returns>
        private bool CheckToAuthReset(int serviceCode, int errorCode)
        {
            // True only for service 178 with error 4011, 4013, 4014, 4015 or 5001. For example,
            // code "1785001" from ParseErrorCode resets SATManager, while "1774011" does not.
            if (serviceCode == 178)
            {
                if (errorCode == 4011 ||
                    errorCode == 4013 ||
                    errorCode == 4014 ||
                    errorCode == 4015 ||
                    errorCode == 5001)
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Joins the caller to the URI's in-flight entry or creates one, and returns the event to
        /// wait on. Returns true only for the creator, who must then call CallRestAPI so that the
        /// event is eventually set.
        /// </summary>
        private bool GetRequestEvent(string uri, out ManualResetEvent block)
        {
            block = null;
            bool isRequestAPICaller = false;
            lock (requestLock)
            {
                // A later caller adds a reference and gets the existing event, which may already
                // be set if the sender finished.
                if (requestList.ContainsKey(uri))
                {
                    block = requestList[uri].block;
                    requestList[uri].referenceCount += 1;
                    isRequestAPICaller = false;
                    FSLogger.Debug(string.Format(">>Request same uri [{0}]", requestList[uri].referenceCount));
                }
                else
                {
                    // ManualResetEvent(false) : block, ManualResetEvent(true) : non block
                    block = new ManualResetEvent(false);
                    // RequestBlock starts with referenceCount 1, which counts this creating
                    // caller.
                    requestList.Add(uri, new RequestBlock(block));
                    requestList[uri].result = null;
                    isRequestAPICaller = true;
                    FSLogger.Debug(string.Format(">>First Request uri [{0}]", requestList[uri].referenceCount));
                }
            }
            return isRequestAPICaller;
        }

        /// <summary>
        /// Checks the preconditions for sending. It returns true or throws, and never returns
        /// false.
        /// </summary>
        internal bool CheckRequestStatus(RequestDataPackage data)
        {
            FSLogger.Debug("CheckRequestStatus");
            if (string.IsNullOrEmpty(data.API))
            {
                FSLogger.Error("HttpRequest API is Null or Empty");
                throw new ArgumentException("HttpRequest API could not be Null or Empty");
            }
            FSConfigAdapter.GetInstance().GetConfigInt(FSConfigAdapter.IntKey.DefaultDisclaimerAgree, out int isAgree);
            FSLogger.Debug(string.Format("isAgree: {0}, tncRequired: {1}", isAgree, data.tncRequired));
            // Requests that need terms agreement are refused while the stored agreement flag is 0.
            // Others go through whatever the flag is.
            if (isAgree == 0 && data.tncRequired == true)
            {
                throw new InvalidOperationException("Disclaimer was not agreed");
            }
            FSConfigAdapter.GetInstance().GetConfigBool(FSConfigAdapter.BoolKey.PartnerRelease, out bool isForCP);
            FSLogger.Debug("isForCP:" + isForCP.ToString());
            // When PartnerRelease is set, every request is refused here, whatever the API.
            if (isForCP == true)
            {
                throw new InvalidOperationException("PartnerRelease is true");
            }
            return true;
        }

        /// <summary>
        /// Builds the full request URI: the domain stored for the API's first path segment, joined
        /// to the API path, plus query parameters. UriFormatException is rethrown. Other failures
        /// return false, leaving an empty UriBuilder in baseUri.
        /// </summary>
        internal bool MakeUri(RequestDataPackage requestDataPacakge, out UriBuilder baseUri)
        {
            baseUri = new UriBuilder();
            try
            {
                GetRequestDomain(requestDataPacakge.API, out string domainUri);
                if (requestDataPacakge.API.StartsWith("/") || domainUri.EndsWith("/"))
                {
                    baseUri = new UriBuilder(domainUri + requestDataPacakge.API);
                }
                else
                {
                    baseUri = new UriBuilder(domainUri + "/" + requestDataPacakge.API);
                }
                SetRequestParameter(ref baseUri, requestDataPacakge);
            }
            catch (UriFormatException e)
            {
                FSLogger.Info("UriFormatException" + e);
                throw e;
            }
            catch (Exception ex)
            {
                FSLogger.Exception(ex);
                return false;
            }

            return true;
        }

        /// <summary>
        /// Wraps the result in an HttpRequestResult and posts the listener call through
        /// FSEventManager at Low priority. The listener is therefore called later from the event
        /// queue, not inside this call.
        /// </summary>
        internal void SendResponse(IHttpRequestResultListener listener, RequestDataPackage requestData,
            string responseData, RequestResultType resultType, object userData)
        {
            FSLogger.Debug("SendResponse");
            var response = new HttpRequestResult();
            response.RequestDataPackage = requestData;
            response.ResponseData = responseData;

            // HTTP Request의 결과를 CP에게 전달할 때, 기존에 소비자가 사용하던 owner에 post하여 전달하는 경우,
            // Tizen framework가 client에서 부족한 owner를 늘려주기 위해 통신을 시도하다가 failure가 발생하므로,
            // delay를 발생시켜 이를 해결함.
            FSEventManager.Send<FSEventManager.Object>(_ =>
            {
                listener.OnRequestComplete(userData, resultType, response);
            }, null, FSEventManager.Priority.Low);
        }

        /// <summary>
        /// Finds the service domain for an API path in the vconf key "rtc/db/comss/gpmurl/"
        /// followed by the path's first segment.
        /// </summary>
        private void GetRequestDomain(string api, out string domain)
        {
            string uriAPI = api;
            string[] splitUri = uriAPI.Split('/');
            foreach (string Key in splitUri)
            {
                FSLogger.Debug("KeyArray :" + Key);
            }
            string keyValue = "";
            // With a leading "/", Split puts "" at index 0. For example, "/svc/v1" splits to ["",
            // "svc", "v1"] and the key is "svc". A path without "/" uses the whole string.
            if (uriAPI.StartsWith("/"))
            {
                keyValue = splitUri[1];
            }
            else
            {
                keyValue = splitUri[0];
            }
            FSLogger.Info("keyValue: " + keyValue);
            domain = Tizen.TV.System.Vconf.GetString("rtc/db/comss/gpmurl/" + keyValue);
            FSLogger.Info("[REST] Request Domain:" + domain);
        }

        /// <summary>
        /// Looks up the target group tag for the API's first path segment, picked as in
        /// GetRequestDomain, through ComSSAPI. The call is timed by CheckTime. Any failure is
        /// logged and leaves tag as "".
        /// </summary>
        private void GetTargetGroupTag(string api, out string tag)
        {
            tag = "";
            try
            {
                string uriAPI = api;
                string[] splitUri = uriAPI.Split('/');
                foreach (string Key in splitUri)
                {
                    FSLogger.Debug("KeyArray :" + Key);
                }
                string keyValue = "";
                if (uriAPI.StartsWith("/"))
                {
                    keyValue = splitUri[1];
                }
                else
                {
                    keyValue = splitUri[0];
                }
                using (new CheckTime("GetTargetGroupTagbyService [" + keyValue +"]")) { 
                    Tizen.TV.DownloadableApplications.ComSS.ComSSAPI ss = new Tizen.TV.DownloadableApplications.ComSS.ComSSAPI();
                    ss.GetTargetGroupTagbyService(keyValue, out tag);
                }
            }
            catch (Exception e)
            {
                FSLogger.Error(e);
            }
            FSLogger.Info("targetgrouptag:" + tag);
        }

        /// <summary>
        /// Rebuilds the query from scratch: the caller's parameters first, then targetgrouptag,
        /// vdvendorcode and vdlangcode, each added only if the caller did not supply it. Errors are
        /// logged and swallowed, so the URI may keep whatever was appended before the failure.
        /// </summary>
        private void SetRequestParameter(ref UriBuilder baseUri, RequestDataPackage data)
        {
            try
            {
                FSLogger.Debug("SetRequestParameter");
                baseUri.Query = "";
                if (data.Parameter != null)
                {
                    foreach (KeyValuePair<string, string> pair in data.Parameter)
                    {
                        // Each pair is appended as "key=value&" in dictionary order, with no
                        // encoding applied here.
                        baseUri.Query += pair.Key + "=" + pair.Value + "&";
                    }
                }
                // A targetgrouptag is appended only when the lookup gives a non-empty tag.
                if (data.Parameter == null || !data.Parameter.ContainsKey("targetgrouptag"))
                {
                    string targetgrouptag;
                    GetTargetGroupTag(data.API, out targetgrouptag);
                    if (!string.IsNullOrEmpty(targetgrouptag))
                    {
                        baseUri.Query += "targetgrouptag=" + targetgrouptag + "&";
                    }
                }
                if (data.Parameter == null || !data.Parameter.ContainsKey("vdvendorcode"))
                {
                    string vendorCode;
                    if (FSConfigAdapter.GetInstance().GetConfigStr(FSConfigAdapter.StrKey.Manufacturer, out vendorCode))
                    {
                        FSLogger.Error("Manufacturer: " + vendorCode);
                        // The vendor code is left out when the manufacturer equals "QUAVILOR",
                        // compared without regard to case.
                        if (string.Compare(vendorCode, "QUAVILOR", true) != 0) // Not Case-sensitive
                        {
                            baseUri.Query += "vdvendorcode=" + vendorCode + "&";
                        }
                    }
                }
                if (data.Parameter == null || !data.Parameter.ContainsKey("vdlangcode"))
                {
                    string language = Tizen.TV.System.Vconf.GetString("db/menu_widget/language");
                    // Keeps the part before the first '.'. For example, "en_US.UTF-8" becomes
                    // "en_US". vdlangcode is appended last with no trailing "&".
                    language = language.Split('.')[0];
                    baseUri.Query += "vdlangcode=" + language;
                }
                FSLogger.Debug(string.Format("uri: {0}", baseUri.Uri));
            }
            catch (Exception e)
            {
                FSLogger.Error(e);
            }
        }

        /// <summary>
        /// Writes data.Body as UTF-8 and sets ContentLength to its byte count before the stream is
        /// opened. A null Body writes nothing. Errors are logged and swallowed.
        /// </summary>
        private void SetRequestBody(ref HttpWebRequest request, RequestDataPackage data)
        {
            try
            {
                FSLogger.Debug("SetRequestBody");
                if (data.Body != null)
                {
                    byte[] bytes = Encoding.UTF8.GetBytes(data.Body);
                    request.ContentLength = bytes.Length;
                    using (Stream stream = request.GetRequestStream())
                    {
                        stream.Write(bytes, 0, bytes.Length);
                    }
                }
            }
            catch (Exception e)
            {
                FSLogger.Error(e);
            }
        }

        /// <summary>
        /// Sets timeout, method, body, standard headers, device and token headers, and the ETag
        /// condition. The whole method sits in one try, so a failure leaves the later headers unset
        /// but the request is still sent.
        /// </summary>
        private void SetCommonHeader(ref HttpWebRequest request, RequestDataPackage data, RequestMethodType method,
            string cacheKey)
        {
            FSLogger.Debug("SetCommonHeader");
            try
            {
                // TimeOut is in ms and also bounds the body read in SendRequest.
                request.Timeout = data.TimeOut;
                request.Headers["Accept"] = "application/json";
                request.Headers["Content-Type"] = "application/json; charset=utf-8";
                switch (method)
                {
                    case RequestMethodType.POST:
                        request.Method = "POST";
                        // POST and PUT write their body here, before the remaining headers are
                        // set.
                        SetRequestBody(ref request, data);
                        break;
                    case RequestMethodType.PUT:
                        request.Method = "PUT";
                        SetRequestBody(ref request, data);
                        break;
                    case RequestMethodType.DELETE:
                        request.Method = "DELETE";
                        request.Headers["Content-Length"] = "0";
                        break;
                    case RequestMethodType.GET:
                    default:
                        request.Method = "GET";
                        request.Headers["Content-Length"] = "0";
                        break;
                }
                request.Headers["Cache-control"] = "no-cache";
                request.Headers["Accept-Encoding"] = "gzip, deflate";
                request.Headers["Host"] = request.Host;

                // Local time with the offset that %K adds.
                request.Headers["LocalTime"] = DateTime.Now.ToString("yyyy-MM-ddTHH:mm:ss%K");
                request.Headers["X-Vd-Caller"] = GetCallerAppID();

                StringBuilder dCaller, dClient;
                CurlManager.GetSmartTVClient(out dCaller, out dClient);
                // CurlManager supplies both the header name and its value as StringBuilders.
                request.Headers[dCaller.ToString()] = dClient.ToString();

                // For TnC, TnCExpire, Device is agree
                StringBuilder uUserToken, uUserTokenValue;
                CurlManager.GetUserTokenValue(out uUserToken, out uUserTokenValue);
                request.Headers[uUserToken.ToString()] = uUserTokenValue.ToString();

                // For TnCExpire, Agreed Device Info was changed
                if (data.tncRequired == true)
                {
                    // The device ID and access token headers are sent only for requests that need
                    // terms agreement.
                    StringBuilder dUIDHeaderType, dUID;
                    CurlManager.GetDUIDValue(out dUIDHeaderType, out dUID);
                    request.Headers[dUIDHeaderType.ToString()] = dUID.ToString();

                    StringBuilder aToken, aTokenValue;
                    CurlManager.GetATokenValue(out aToken, out aTokenValue);
                    request.Headers[aToken.ToString()] = aTokenValue.ToString();
                }

                #region S-Token & SAcceesToken & SApiUrl => Using Cookie
                // S-Token && SAcceesToken : Required
                // in case of ClientID is not null
                if (string.IsNullOrEmpty(data.clientID) == false)
                {
                    // A failed token lookup is logged and the request goes on without the
                    // SAccessToken, SClientID and SApiUrl headers.
                    try
                    {
                        CancellationToken ct = new CancellationToken();
                        ct.ThrowIfCancellationRequested();
                        SATManager.TokenInfo tokenInfo = Singleton<SATManager>.GetInstance().GetSAccessToken(data.clientID, ct);
                        if (tokenInfo == null)
                        {
                            FSLogger.Error("tokenInfo is null");
                        }
                        else
                        {
                            if (FSSystemProperty.IsDevelopMode)
                            {
                                FSLogger.Error("SClientID: " + tokenInfo.SClientID);
                                FSLogger.Error("SApiUrl: " + tokenInfo.SApiUrl);
                            }
                            else 
                            {   // PR release
                                FSLogger.Error("Set Header SAccessToken, SClientID, SApiUrl");
                            }
                            request.Headers["SAccessToken"] = tokenInfo.SAccessToken;
                            request.Headers["SClientID"] = tokenInfo.SClientID;
                            request.Headers["SApiUrl"] = tokenInfo.SApiUrl;
                        }
                    }
                    catch (Exception ex)
                    {
                        FSLogger.Error(ex);
                    }
                }
                #endregion

                // GET with cache key: if a stored ETag is available, set If-None-Match
                if (method == RequestMethodType.GET && string.IsNullOrEmpty(cacheKey) == false)
                {
                    // Sent only for GET with a cacheKey and a stored ETag. A matching server
                    // answers 304, which SendRequest turns into the cached body.
                    if (Singleton<ETagManager>.GetInstance().GetETag(cacheKey, out string value))
                    {
                        request.Headers["If-None-Match"] = value;
                    }
                }
                // Redirects are not followed, so a 3xx comes back as a normal response and
                // SendRequest maps it to Error.
                request.AllowAutoRedirect = false;
            }
            catch (Exception e)
            {
                FSLogger.Error(e);
            }
        }

        /// <summary>
        /// Applies the caller's own headers after SetCommonHeader, so a caller header with the same
        /// name replaces the common one. In develop mode the final header set is logged. Errors are
        /// logged and swallowed.
        /// </summary>
        private void SetRequestHeader(ref HttpWebRequest request, RequestDataPackage data)
        {
            try
            {
                FSLogger.Debug("SetRequestHeader");
                if (data.Header != null)
                {
                    foreach (KeyValuePair<string, string> pair in data.Header)
                    {
                        request.Headers[pair.Key] = pair.Value;
                    }
                }
                if (FSSystemProperty.IsDevelopMode)
                {
                    FSLogger.Info("--- Reqeust Headers ---");
                    foreach (var header in request.Headers)
                    {
                        FSLogger.Info(header.ToString());
                    }
                }
            }
            catch (Exception e)
            {
                FSLogger.Error(e);
            }
        }

        /// <summary>
        /// Resolves the app ID of the current process for the X-Vd-Caller header.
        /// </summary>
        private string GetCallerAppID()
        {
            int processId = Process.GetCurrentProcess().Id;
            var appId = ApplicationManager.GetAppId(processId);
            FSLogger.Debug(string.Format("process Id[{0}], callerApp[{1}]", processId, appId));
            return appId;
        }

        /// <summary>
        /// Shared state for one in-flight GET URI: the event waiters block on, the stored result,
        /// and how many RequestData calls still use the entry.
        /// </summary>
        private class RequestBlock
        {
            public ManualResetEvent block;
            public Result result { get; set; }
            /// <summary>
            /// Starts at 1 for the caller that creates the entry. GetRequestEvent adds one per
            /// joining caller, and RequestData removes one per exit.
            /// </summary>
            public int referenceCount = 1;
            public RequestBlock(ManualResetEvent block)
            {
                this.block = block;
            }
        }
    }
}
