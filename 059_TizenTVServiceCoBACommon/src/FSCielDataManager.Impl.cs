/*
 * Shared engine behind FSCielDataManager that fetches the store placement API once per distinct
 * request and keeps the response in memory. A request is identified by a JObject holding the api
 * path plus the JSON-serialized header and parameter. Cache and in-progress lookups compare these
 * keys with JToken.DeepEquals, so separately built but equal keys match. GetPlacementData first
 * tries the cache, then waits on an identical request already in flight. Otherwise it marks the
 * key in progress, makes the HTTP call, caches a usable result and clears the mark. Listeners are
 * kept only through weak references.
 */
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Newtonsoft.Json;
using System.Threading;

namespace Tizen.TV.Service.CoBA.Common
{
    public sealed partial class FSCielDataManager
    {
        internal class FSCielDataManagerST
        {
            public class NotifyKey
            {
                public ICielDataChangedListener listener;
                public JObject cielDataKey;
            }

            /// <summary>
            /// Number of one-second polls that WaitForRequestDone makes, so a waiter gives up after
            /// about 30 seconds.
            /// </summary>
            private const int MAX_WAIT_TIME = 30;
            /// <summary>
            /// Entries are weak references, so a NotifyKey with no other holder can be collected.
            /// </summary>
            private List<WeakReference<NotifyKey>> cielDataChangedNotifyList = new List<WeakReference<NotifyKey>>();
            /// <summary>
            /// Keys are matched by a DeepEquals scan over the entries, not by dictionary lookup.
            /// </summary>
            private Dictionary<JObject, string> cielDataCache = new Dictionary<JObject, string>();
            /// <summary>
            /// Keys of requests currently in flight; each call adds and later removes the same
            /// JObject instance.
            /// </summary>
            private List<JObject> progressList = new List<JObject>();

            public FSCielDataManagerST()
            {
            }

            ~FSCielDataManagerST()
            {
                cielDataChangedNotifyList.Clear();
                lock (cielDataCache)
                {
                    cielDataCache.Clear();
                }
                progressList.Clear();
            }

            public void AddListener(FSHttpRequest.RequestData requestData, ICielDataChangedListener listener)
            {
                FSLogger.Debug();
                NotifyKey cielDataChangedNotifyItem = new NotifyKey();
                cielDataChangedNotifyItem.listener = listener;

                // Unlike MakeRequestDataObject, this adds header and parameter only when they are
                // non-null, so this key can differ from the cache key for the same request.
                JObject requestDataObject = new JObject();
                requestDataObject.Add("api", "/ciel/ambient/v2/store/placement");
                if (requestData.Header != null)
                {
                    requestDataObject.Add("header", JsonConvert.SerializeObject(requestData.Header));
                }

                if (requestData.Parameter != null)
                {
                    requestDataObject.Add("parameter", JsonConvert.SerializeObject(requestData.Parameter));
                }

                cielDataChangedNotifyItem.cielDataKey = requestDataObject;
                cielDataChangedNotifyList.Add(new WeakReference<NotifyKey>(cielDataChangedNotifyItem));
            }

            private JObject MakeRequestDataObject(string api, FSHttpRequest.RequestData requestData)
            {
                try
                {
                    JObject requestDataObject = new JObject();
                    requestDataObject.Add("api", api);
                    // SerializeObject writes a null value as the text "null", so this key always
                    // holds all three properties.
                    requestDataObject.Add("header", JsonConvert.SerializeObject(requestData.Header));
                    requestDataObject.Add("parameter", JsonConvert.SerializeObject(requestData.Parameter));

                    return requestDataObject;
                }
                catch (Exception ex)
                {
                    // A null return makes GetPlacementData return an empty string without sending
                    // a request.
                    FSLogger.Error(ex);
                    return null;
                }
            }

            // return true: cache; return false: no cache
            private bool GetCielDataCache(JObject requestDataObject, ref string data)
            {
                // Cleared first, so a miss leaves the caller's string empty rather than holding an
                // earlier value.
                data = "";
                lock (cielDataCache)
                {
                    foreach (var pair in cielDataCache)
                    {
                        FSLogger.Debug("Cache: " + pair.Key.ToString());
                        // The first deep-equal key wins; the cost grows linearly with the number
                        // of cached requests.
                        if (JToken.DeepEquals(pair.Key, requestDataObject))
                        {
                            FSLogger.Error("CielDataCache have cache data");
                            data = pair.Value;
                            return true;
                        }
                    }
                }

                FSLogger.Error("CielDataCache don't have cache data");
                return false;
            }

            private void SaveCielDataCache(JObject requestDataObject, string result)
            {
                // Empty results are not cached, and neither is the literal text "BadRequest", the
                // enum name that ToString yields. The next identical call then asks the server
                // again.
                if (!String.IsNullOrEmpty(result) && result != FSHttpRequest.CoBAHttpStatusCode.BadRequest.ToString())
                {
                    lock (cielDataCache)
                    {
                        FSLogger.Debug("Add in CielDataCache");
                        cielDataCache.Add(requestDataObject, result);
                    }
                }
                else
                {
                    FSLogger.Error("result is null or BasRequest");
                }
            }

            private bool IsProgress(JObject requestDataObject)
            {
                bool ret = false;
                lock (progressList)
                {
                    foreach (var pair in progressList)
                    {
                        if (JToken.DeepEquals(pair, requestDataObject))
                        {
                            FSLogger.Error("Request is on progress");
                            ret = true;
                            break;
                        }
                    }
                }
                return ret;
            }

            private void AddProgress(JObject requestDataObject)
            {
                FSLogger.Debug("AddProgressList");
                lock (progressList)
                {
                    progressList.Add(requestDataObject);
                }
            }

            private void RemoveProgress(JObject requestDataObject)
            {
                FSLogger.Debug("RemoveProgressList");
                lock (progressList)
                {
                    // Passing the same instance that AddProgress stored means Remove finds it.
                    progressList.Remove(requestDataObject);
                }
            }

            public async Task<string> GetPlacementData(FSHttpRequest.RequestData requestData)
            {
                string result = "";
                try
                {
                    JObject requestObj = MakeRequestDataObject(
                        "/ciel/ambient/v2/store/placement", requestData);
                    if (requestObj == null)
                    {
                        return result;
                    }

                    // Cache first: a hit returns without touching the progress list or the
                    // network.
                    if (GetCielDataCache(requestObj, ref result))
                    {
                        return result;
                    }

                    // An identical request is already running, so this call waits for it to leave
                    // the progress list and then reads its cached result. If the wait timed out or
                    // the result was not cacheable, the answer is an empty string.
                    if (IsProgress(requestObj))
                    {
                        FSLogger.Error("Wait...");
                        await WaitForRequestDone(requestObj);
                        if (GetCielDataCache(requestObj, ref result))
                        {
                            return result;
                        }
                        else
                        {
                            FSLogger.Error("Failed to get GetCielDataCache");
                            return "";
                        }
                    }

                    // Marked before the await, so concurrent callers with the same key take the
                    // wait path.
                    AddProgress(requestObj);

                    FSHttpRequest httpRequest = new FSHttpRequest();
                    result = await httpRequest.GetHttpWebRequestData("/ciel/ambient/v2/store/placement", requestData);
                    // Caches before clearing the mark, so a waiter that sees the key gone finds
                    // the result already stored.
                    SaveCielDataCache(requestObj, result);
                    RemoveProgress(requestObj);
                }
                catch (Exception ex)
                {
                    // On an exception, the result so far is returned: empty unless the HTTP call
                    // had already returned.
                    FSLogger.Error(ex);
                }
                return result;
            }

            private async Task WaitForRequestDone(JObject key)
            {
                FSLogger.Info();
                // Polling runs on a pool thread, so the one-second sleeps do not block the caller.
                await Task.Run(() =>
                {
                    for (int i = 0; i < MAX_WAIT_TIME; i++)
                    {
                        var ret = false;
                        // This loop reads progressList while holding its lock.
                        lock (progressList)
                        {
                            foreach (var pair in progressList)
                            {
                                if (JToken.DeepEquals(pair, key))
                                {
                                    ret = true;
                                }
                            }
                        }
                        // The key being gone means the other request finished. A request ending
                        // 4.5 seconds in releases the waiter at the check made near 5 seconds.
                        if (ret == false)
                        {
                            return;
                        }
                        Thread.Sleep(1000);
                    }
                });
            }
        }
    }
}
