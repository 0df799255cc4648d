/*
 * Provides a deprecated adapter that turns a simple RequestData description into a
 * RequestDataPackage and sends it through HttpRequest, returning the response body as a string.
 * Network and format errors never reach the caller: they are logged and an empty string is
 * returned. The one exception is an HTTP 400 to 409 response, which yields the string form of
 * CoBAHttpStatusCode.BadRequest.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Net;
using System.Threading.Tasks;
using System.Linq;
using Tizen.TV.Service.CoBA.Common.HttpRequest;

namespace Tizen.TV.Service.CoBA.Common
{
    [Obsolete("FSHttpRequest is deprecated, please use HttpRequest (Tizen.TV.Service.QuareMex.Common.HttpRequest) instead.")]
    [EditorBrowsable(EditorBrowsableState.Never)]
    public class FSHttpRequest
    {
        public FSHttpRequest()
        {
        }

        /// <summary>
        /// Logs the given data path.
        /// </summary>
        /// <param name="dataPath">Copied data path in ope <see cref="Tizen.Applications.Application.DataPath">Application.DataPath</see> </param> 
        public static void Initialize(string dataPath)
        {
            FSLogger.Debug("dataPath: " + dataPath);
        }

        /// <summary>
        /// Requests data from the given API, as POST when a body is set and as GET otherwise.
        /// </summary>
        /// <param name="api">API URL corresponding to RequestMethodType</param>
        /// <param name="data">HTTP Parameters, Body, Header class</param>
        [Obsolete("GetHttpWebRequestData is deprecated, please use RequestData API of HttpRequest (Tizen.TV.Service.QuareMex.Common.HttpRequest) instead.")]
        [EditorBrowsable(EditorBrowsableState.Never)]
        public async Task<string> GetHttpWebRequestData(string api, RequestData data = null)
        {
            // Stays empty on every error path except the 400 to 409 case below.
            string responseData = "";
            try
            {
                HttpRequest.RequestDataPackage inputData = new HttpRequest.RequestDataPackage();
                inputData.API = api;
                // Without a non-empty Body, the request is a GET.
                var type = RequestMethodType.GET;
                if (data != null)
                {
                    if (data.Parameter != null)
                    {
                        // Entries are copied into a SortedDictionary, so they reach HttpRequest
                        // ordered by key rather than in insertion order.
                        inputData.Parameter = new SortedDictionary<string, string>();
                        foreach (var param in data.Parameter)
                        {
                            inputData.Parameter.Add(param.Key, param.Value);
                        }
                    }
                    if (data.Header != null)
                    {
                        inputData.Header = new SortedDictionary<string, string>();
                        foreach (var header in data.Header)
                        {
                            inputData.Header.Add(header.Key, header.Value);
                        }
                    }
                    // An empty Body string counts as no body, which keeps the method GET.
                    if (!string.IsNullOrEmpty(data.Body))
                    {
                        inputData.Body = data.Body;
                        type = RequestMethodType.POST;
                    }
                }
                HttpRequest.HttpRequest httpRequest = new HttpRequest.HttpRequest();
                responseData = await httpRequest.RequestData(inputData, type);
            }
            catch (WebException webException)
            {
                FSLogger.Debug("Message: " + webException.Message);
                FSLogger.Debug(string.Format("Status: {0}", webException.Status));
                if (webException.Data.Contains("uri"))
                {
                    FSLogger.Error("Uri: " + webException.Data["uri"].ToString());
                }
                // Failures at the connection level carry no response, so the empty string is
                // returned with nothing to close.
                if (webException.Response == null)
                {
                    FSLogger.Debug("Response is null.");
                    FSLogger.Error(webException);
                    return responseData;
                }
                if (webException.Status == WebExceptionStatus.ProtocolError)
                {
                    HttpStatusCode httpStatusCode = ((HttpWebResponse)webException.Response).StatusCode;
                    FSLogger.Debug(string.Format("{0}", ((HttpWebResponse)(webException.Response)).StatusCode));
                    // Example: 404 falls in the 400 to 409 range and returns the BadRequest name,
                    // while 410 or 500 leave the empty string.
                    if((int)httpStatusCode >= 400 && (int)httpStatusCode <= 409)
                        responseData = CoBAHttpStatusCode.BadRequest.ToString();
                }
                FSLogger.Debug("HttpWebResponse -> Close()");
                // Every response that reaches this point is closed, including non-protocol errors
                // that carry one.
                webException.Response.Close();
            }
            catch (InvalidOperationException e)
            {
                FSLogger.Error(string.Format("InvalidOperationException MESSAGE : {0}", e));
            }
            catch (UriFormatException e)
            {
                FSLogger.Error(string.Format("UriFormatException MESSAGE : {0}", e));
            }
            catch (TaskCanceledException e)
            {
                FSLogger.Debug(string.Format("TaskCanceledException MESSAGE : {0}", e));
            }
            catch (OperationCanceledException e)
            {
                FSLogger.Debug(string.Format("OperationCanceledException MESSAGE : {0}", e));
            }
            catch (Exception e)
            {
                FSLogger.Exception(e);
            }
            return responseData;
        }


        /// <summary>
        /// All members default to null, meaning omitted: a null Parameter or Header adds nothing,
        /// and a null Body sends a GET.
        /// </summary>
        public class RequestData
        {
            /// <summary> HTTPParameters. </summary>
            public Dictionary<string, string> Parameter { get; set; } = null;
            /// <summary> HTTPHeaderParameters. </summary>
            public Dictionary<string, string> Header { get; set; } = null;
            /// <summary> HTTPPOSTRequestBodydata. </summary>
            public string Body { get; set; } = null;
        }
        /// <summary> CoBA http status code </summary>
        public enum CoBAHttpStatusCode
        {
            /// <summary>Not less than 400 &amp;&amp; less than or equal to 409 HttpStatusCode </summary>
            BadRequest,
            /// <summary>The name the ciel callers compare the same result with.</summary>
            CoBA_EVENT_HTTP_CIEL_RESULT_WRONG = BadRequest,
        }

    }
}
