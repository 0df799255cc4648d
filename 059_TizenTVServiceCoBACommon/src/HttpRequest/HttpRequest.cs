/*
 * Sends HTTP requests through one HttpRequestST object that every instance shares, with a
 * reference count guarded by a lock deciding when that object is created and dropped. Both request
 * paths follow the same steps: check request status, build the URI, copy this instance's client ID
 * and terms flag into the package, then hand off to the shared object. RequestData awaits the
 * response text on the thread pool. RequestCacheAndData returns any cached body right away and
 * sends the live response to a listener later. Listed exception types are rethrown tagged with the
 * URI, and any other exception is logged and swallowed.
 */
using System;
using System.Net;
using System.IO;
using System.Threading.Tasks;

namespace Tizen.TV.Service.CoBA.Common.HttpRequest
{
    public class HttpRequest
    {
        /// <summary>
        /// Created by the first constructor and set to null when the count drops back to zero.
        /// </summary>
        private static HttpRequestST singleton = null;
        private static readonly object singletonLock = new object();
        private static int referenceCount = 0;

        /// <summary>
        /// Copied into each package before it is sent, overwriting whatever the caller set there.
        /// </summary>
        public bool TermsAgreementRequired = true;
        public string ClientIDForSAccessToken = "";

        public HttpRequest()
        {
            lock (singletonLock)
            {
                if (referenceCount == 0)
                {
                    singleton = new HttpRequestST();
                }
                referenceCount++;
            }
        }

        /// <summary>
        /// Finalizers run on the garbage collector's thread, hence the lock. After the last live
        /// instance is finalized, the next construction builds a fresh shared object.
        /// </summary>
        ~HttpRequest()
        {
            lock (singletonLock)
            {
                referenceCount--;

                if (referenceCount == 0)
                {
                    singleton = null;
                }
            }
        }

        public async Task<string> RequestData(RequestDataPackage requestDataPackage,
            RequestMethodType method = RequestMethodType.GET, string cacheKey = null)
        {
            string responseData = "";
            UriBuilder uri = null;

            try
            {
                // ConfigureAwait(false) means the code after the await does not resume on the
                // caller's context.
                responseData = await Task.Run(() =>
                {
                    singleton.CheckRequestStatus(requestDataPackage);

                    //Make uri with requestDataInput
                    if (!singleton.MakeUri(requestDataPackage, out uri))
                    {
                        FSLogger.Error("Failed to Make Uri");
                        // Leaves the lambda with "", so the caller gets an empty string instead of
                        // an exception.
                        return responseData; //Return empty string if fail to make uri
                    }

                    requestDataPackage.clientID = ClientIDForSAccessToken;
                    requestDataPackage.tncRequired = TermsAgreementRequired;

                    return singleton.RequestData(uri.Uri.ToString(), requestDataPackage, method, cacheKey);
                }).ConfigureAwait(false);
            }
            catch (Exception ex)
            {
                // uri is still null here if the failure came before MakeUri assigned it.
                if (IsHandledException(ex, uri))
                {
                    throw;
                }

                FSLogger.Exception(ex);
            }
            return responseData;
        }

        public string RequestCacheAndData(RequestDataPackage requestDataPackage,
            IHttpRequestResultListener listener, object userData = null, string cacheKey = null)
        {
            string cache = "";
            UriBuilder uri = null;

            try
            {
                singleton.CheckRequestStatus(requestDataPackage);

                //Make uri with requestDataInput
                if (singleton.MakeUri(requestDataPackage, out uri))
                {
                    if (!string.IsNullOrEmpty(cacheKey))
                    {
                        // Without a cacheKey, cache stays "".
                        Singleton<ETagManager>.GetInstance().GetResponseBody(cacheKey, out cache);
                    }
                }
                else
                {
                    FSLogger.Error("Failed to make uri. Return empty string as cache data");
                    // The listener hears of the failure right away, before the empty cache is
                    // returned.
                    singleton.SendResponse(listener, requestDataPackage, "", RequestResultType.Error, userData);
                    return cache; //Return empty string if fail to make uri
                }

                requestDataPackage.clientID = ClientIDForSAccessToken;
                requestDataPackage.tncRequired = TermsAgreementRequired;

                // Not awaited: the result reaches only the listener, and exceptions thrown inside
                // this task never reach the catch below.
                Task.Run(() => singleton.RequestData(uri.Uri.ToString(), requestDataPackage,
                    RequestMethodType.GET, cacheKey, listener, userData));
            }
            catch (Exception ex)
            {
                if (IsHandledException(ex, uri))
                {
                    throw;
                }

                FSLogger.Exception(ex);
            }
            
            return cache;
        }

        private bool IsHandledException(Exception ex, UriBuilder uri)
        {
            FSLogger.Error("uri: " + uri);

            // These types return true so the caller rethrows them. Any other type returns false,
            // and the caller logs it and returns its default result.
            if ((ex is WebException || ex is InvalidOperationException ||
                ex is ArgumentException || ex is TaskCanceledException ||
                ex is OperationCanceledException || ex is UriFormatException) ||
                ex is IOException)
            {
                FSLogger.Error(ex);
                

                // Records "" when no URI was built.
                ex.Data.Add("uri", uri == null ? "" : uri.ToString());

                return true;
            }
            return false;
        }
    }
}
