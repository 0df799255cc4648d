/*
 * Fetches the accelerator app list from the store server, turns each entry into an AppsData with
 * resolved icon paths, and keeps the result in memory and in a cache file. UpdateAppsConfiguration
 * builds the request and hands it to DoHttpAsync, whose response goes to ParseJson. ParseJson runs
 * Process on a worker task and posts the finished list back through FSEventManager. That callback
 * replaces the shared list, notifies the listener and saves the cache. appsAcceleratorList is
 * shared across these threads, and every access to it goes under lock (this). The first
 * GetAppsAcceleratorList call fills the list from the cache file.
 */
using System;
using System.Text;
using System.Net.Http;
using System.Threading.Tasks;
using System.Collections.Generic;
using System.Linq;

using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

using Tizen.TV.Service.CoBA.Common;
using Tizen.TV.Service.CoBA.Core;
using Tizen.TV.Network.Curl;

using Common = Tizen.TV.Service.CoBA.Common;
using FSLogger = Tizen.TV.Service.CoBA.Common.FSLogger;
using FSFile = Tizen.TV.Service.CoBA.Common.FSFile;
using FSConfigAdapter = Tizen.TV.Service.CoBA.Common.FSConfigAdapter;
using FSEventManager = Tizen.TV.Service.CoBA.Common.FSEventManager;
using DB = Tizen.TV.Service.CoBA.Common.DB;

using Singleton = Tizen.TV.Service.CoBA.Common.Singleton<Tizen.TV.Service.CoBA.Core.WebAppCommon>;

namespace Tizen.Tv.App.CoBA.Components.Apps
{
    public sealed class AppsHttpRequestManager
    {
        /// <summary>
        /// Cache file under the shared data path: GetAppsAcceleratorList reads it once, each list
        /// update rewrites it, and ClearAll removes it.
        /// </summary>
        public static readonly string RECOMMEND_HTTP_CACHE_PATH = DB.PATH_DATA + ".appsRecommendCache";

        private List<AppsData> appsAcceleratorList = new List<AppsData>();

        private string jsonData = "";

        /// <summary>
        /// Set by ParseJson to three times the number of server entries, so 4 entries give 12.
        /// </summary>
        static private int recommend_max = 0;

        /// <summary>
        /// Download callback used for the accelerator icon in Process: after the base handling, it
        /// passes the saved file name to the listener through OnUpdatePreview.
        /// </summary>
        class IconResult : FSFileDownloader.FSResult
        {
            public void SetListner(IHttpRequestListener listner)
            {
                this.listner = listner;
            }

            public override void OnFSResult(Common.FSDLResult result, FSDownloadManager.FSUrl url)
            {
                FSLogger.Debug(string.Format("OnResult {0}, {1}, {2}", url.srcUrl, url.fullfilename, result));
                base.OnFSResult(result, url);
                listner?.OnUpdatePreview(url.fullfilename);
            }

            private IHttpRequestListener listner = null;
        }

        private IHttpRequestListener listner = null;
        private FileDownloader downloader = new FileDownloader();
        private AppsCache appsCache = new AppsCache();
        private IconResult iconResult = new IconResult();
        /// <summary>
        /// Stays true until the first GetAppsAcceleratorList call has loaded the cache file, and is
        /// cleared under the same lock so the file is read only once.
        /// </summary>
        private bool init = true;

        /// <summary>
        /// The listener is shared with iconResult, so icon downloads and list updates report to the
        /// same receiver; it may be null, because every call on it goes through ?.
        /// </summary>
        public AppsHttpRequestManager(IHttpRequestListener listner)
        {
            this.listner = listner;
            iconResult.SetListner(this.listner);
        }

        /// <summary>
        /// Returns a copy taken under the lock, so callers can read or change it without touching
        /// the shared list. The copy is empty after ParseJson clears the list and before the worker
        /// result arrives.
        /// </summary>
        public List<AppsData> GetAppsAcceleratorList()
        {
            lock (this)
            {
                if (init)
                {
                    appsAcceleratorList = appsCache.LoadCache(RECOMMEND_HTTP_CACHE_PATH);
                    FSLogger.Debug(string.Format("==> (restore from file) count :{0}", appsAcceleratorList.Count));
                    init = false;
                }
                FSLogger.Debug(string.Format("count :{0}", appsAcceleratorList.Count));

                return new List<AppsData>(appsAcceleratorList);
            }
        }

        /// <summary>
        /// Empties the in-memory list and deletes the cache file together under the lock; init is
        /// not reset, so a later GetAppsAcceleratorList does not reload from disk.
        /// </summary>
        internal void ClearAll()
        {
            lock (this)
            {
                FSLogger.Debug("ClearAll");
                appsAcceleratorList.Clear();
                FSFile.Remove(RECOMMEND_HTTP_CACHE_PATH);
            }
        }

        /// <summary>
        /// Builds the accelerator request from device configuration and starts it without waiting.
        /// The parameters go into a SortedDictionary, so they are kept in key order: countrycode,
        /// firmcode, modelid, resolution, timestamp. An exception while gathering them is only
        /// logged, and no request is sent.
        /// </summary>
        public void UpdateAppsConfiguration()
        {
            try
            {
                FSLogger.Debug("");
                Common.HttpRequest.RequestDataPackage tvDRMData = new Common.HttpRequest.RequestDataPackage();
                tvDRMData.API = "/store/firstscreen/v2/accelerator/APPS";

                //model id
                FSConfigAdapter.GetInstance().GetConfigStr(FSConfigAdapter.StrKey.CONFIG_KEY_MODEL_ID, out string str_model_id);
                //country
                FSConfigAdapter.GetInstance().GetConfigStr(FSConfigAdapter.StrKey.CONFIG_KEY_SALES_COUNTRY_CODE, out string str_country);
                //link number
                CurlManager.GetInfoLinkFirmcodeout(out StringBuilder linkNum, out StringBuilder str_firmcode);

                //timestamp
                string timestamp = DateTimeOffset.Now.ToUnixTimeMilliseconds().ToString();
                bool getRet = FSConfigAdapter.GetInstance().GetConfigInt(FSConfigAdapter.IntKey.CONFIG_KEY_TIZEN_VERSION, out int resolution);
                // When the config read fails, 1080 is sent as the resolution value.
                if (getRet == false)
                {
                    resolution = 1080;
                }
                string resolutionStr = resolution.ToString();

                tvDRMData.Parameter = new SortedDictionary<string, string>()
                {
                    { "modelid", str_model_id },
                    { "countrycode", str_country },
                    { "firmcode", str_firmcode.ToString() },
                    { "timestamp", timestamp },
                    { "resolution", resolutionStr },
                };

                DoHttpAsync(tvDRMData);
            }
            catch (Exception e)
            {
                FSLogger.Debug("Exception occur: " + e);
            }
        }

        /// <summary>
        /// Sends a GET for the request's API path, with "/firstscreen/cachekey" as an extra
        /// argument, and passes a non-empty body to ParseJson. Because it is async void, callers
        /// cannot await it. Every exception is caught and logged here, so a failed request leaves
        /// the current list unchanged.
        /// </summary>
        public async void DoHttpAsync(Common.HttpRequest.RequestDataPackage inputData)
        {
            FSLogger.Debug("");
            try
            {
                // The previous body is dropped so that every call asks the server again.
                jsonData = "";
                if (string.IsNullOrEmpty(jsonData))
                {
                    Common.HttpRequest.HttpRequest httpRequest = new Common.HttpRequest.HttpRequest();
                    jsonData = await httpRequest.RequestData(inputData,
                        Common.HttpRequest.RequestMethodType.GET, inputData.API + "/firstscreen/cachekey");
                }

                // An empty or null body skips parsing, so the list is not cleared.
                if (!string.IsNullOrEmpty(jsonData))
                {
                    FSLogger.Debug("JSON DATA // : " + jsonData);
                    bool ret = ParseJson(jsonData);
                    FSLogger.Debug(string.Format("ret:{0}", ret));
                }
            }
            catch (UriFormatException e)
            {
                FSLogger.Error(string.Format("UriFormatException MESSAGE : {0}", e));
            }
            catch (TaskCanceledException e)
            {
                FSLogger.Error(string.Format("TaskCanceledException MESSAGE : {0}", e));
            }
            catch (OperationCanceledException e)
            {
                FSLogger.Error(string.Format("OperationCanceledException MESSAGE : {0}", e));
            }
            catch (Exception e)
            {
                FSLogger.Error(e);
            }
        }

        /// <summary>
        /// Converts each server entry into an AppsData. Entries whose launcherAppType is "SS1" are
        /// skipped and never appear in the result. For the other entries, icons are taken first
        /// from the app info looked up by store or app ID, and a download is requested only when
        /// the normal icon is missing. Any exception stops the loop and the entries built so far
        /// are returned, so the result can be partial but is never null.
        /// </summary>
        private List<AppsData> Process(JArray array)
        {
            List<AppsData> appsDataList = new List<AppsData>();
            try
            {
                foreach (JObject obj in array)
                {
                    AppsData appData = new AppsData();

                    appData.storeId = obj["appId"]?.ToString();
                    appData.packageName2 = "";
                    // cache this item into WebAppCommon.packages
                    Singleton.GetInstance().GetPackageName2(appData.storeId, ref appData.packageName2);

                    appData.titleLang = obj["titleLang"]?.ToString();
                    appData.title = obj["title"]?.ToString();
                    if (obj["icon"] != null)
                    {
                        appData.icon = obj["icon"].ToString();
                    }
                    appData.icon_r = obj["icon_r"]?.ToString();
                    appData.order = obj["order"]?.ToString();
                    appData.launcherApp = obj["launcherApp"]?.ToString();
                    appData.launcherAppType = obj["launcherAppType"]?.ToString();
                    FSLogger.Debug("AppsHttpIcon:" + obj["appId"]?.ToString() + ", " + obj["icon_r"]?.ToString());
                    FSLogger.Debug("launcherAppType:" + appData.launcherAppType);
                    if (!string.IsNullOrEmpty(appData.launcherAppType) && appData.launcherAppType == "SS1")
                    {
                    }
                    else
                    {
                        Tizen.TV.DownloadableApplications.DownloadableApp wasAppInfo = FSWebApp.GetAppInfoByStoreIdOrAppId(appData.storeId);
                        appData.normalIcon = FSWebApp.GetWasIcon(wasAppInfo, FSWebApp.WasIconType.NAV_ICON);
                        appData.focusedIcon = FSWebApp.GetWasIcon(wasAppInfo, FSWebApp.WasIconType.NAV_FOCUSED_ICON);
                        appData.acceleratorIcon = FSWebApp.GetWasIcon(wasAppInfo, FSWebApp.WasIconType.YELLOW_PUSH_ICON);

                        if (string.IsNullOrEmpty(appData.normalIcon ))
                        {
                            FSLogger.Debug("IsNullOrEmpty");
                            // Only the accelerator icon gets iconResult, so only its finished
                            // download is reported to the listener.
                            FSWebApp.Icons icons = new FSWebApp.Icons(new FSWebApp.Icons.Icon(null), new FSWebApp.Icons.Icon(null), new FSWebApp.Icons.Icon(iconResult));

                            // The icon field wins over icon_r when both are set: with icon "a.png"
                            // and icon_r "b.png", a.png is requested.
                            string url = appData.icon_r;
                            if (!string.IsNullOrEmpty(appData.icon))
                            {
                                url = appData.icon;
                            }

                            // RequestIcon fills icons through ref, and the paths it leaves are
                            // copied into the entry.
                            FSWebApp.RequestIcon(appData.storeId, url, ref icons);
                            appData.normalIcon = icons.normal.icon;
                            appData.focusedIcon = icons.focused.icon;
                            appData.acceleratorIcon = icons.accelerator.icon;
                        }
                        appsDataList.Add(appData);
                        FSLogger.Debug("title: " + appData.title + " / storeId: " + appData.storeId);
                        FSLogger.Debug("AppsData.normalIcon      : " + appData.normalIcon);
                        FSLogger.Debug("AppsData.focusedIcon     : " + appData.focusedIcon);
                        FSLogger.Debug("AppsData.acceleratorIcon : " + appData.acceleratorIcon);
                    }
                }
            }
            catch (JsonReaderException e)
            {
                FSLogger.Debug("JsonReaderException : " + e.Message);
            }
            catch (Exception e)
            {
                FSLogger.Exception(e);
            }
            return appsDataList;
        }

        /// <summary>
        /// Validation runs on the calling thread, while Process and its icon lookups run on a
        /// worker task. The result is handed over through FSEventManager, so the list swap, the
        /// listener calls and the cache save all happen together in that callback.
        /// </summary>
        private bool ParseJson(string json)
        {
            bool ret = false;
            try
            {
                FSLogger.Debug("json:" + json);
                if (string.IsNullOrEmpty(json))
                {
                    FSLogger.Debug("The JSON is empty. return!");
                    return ret;
                }
                JObject jsonObj = JObject.Parse(json);
                if (jsonObj["rsp"] == null || jsonObj["rsp"]["accelerator"] == null)
                {
                    FSLogger.Debug("The JSON is different. return!");
                    return ret;
                }

                // The accelerator value is reparsed as an array. If it is not an array,
                // JArray.Parse throws JsonReaderException, which is caught below before the list
                // is cleared.
                JArray esArray = JArray.Parse(jsonObj["rsp"]["accelerator"].ToString());
                lock (this)
                {
                    // The list is emptied only after the JSON has been checked, so a malformed or
                    // unexpected response leaves the existing list in place.
                    this.appsAcceleratorList.Clear();
                }
                recommend_max = esArray.Count * 3;	// HACK: icons are now 3
                Task.Run(() =>
                {
                    try
                    {
                        List<AppsData> list = Process(esArray);
                        // The callback swaps in the new list under the lock. It then reports each
                        // store ID with OnUpdateAppInfo, saves the cache file and calls OnUpdate
                        // once, in that order.
                        FSEventManager.Send<FSEventManager.Object>(o => { lock (this){ appsAcceleratorList = list; } foreach (var item in list) listner?.OnUpdateAppInfo(item.storeId); SaveAppsRecommendInfo(); listner?.OnUpdate(); }, null, FSEventManager.Priority.NORMAL);
                    }
                    catch (Exception e)
                    {
                        FSLogger.Exception(e);
                    }
                });
            }
            catch (JsonReaderException e)
            {
                FSLogger.Debug("JsonReaderException : " + e.Message);
            }
            catch (Exception e)
            {
                FSLogger.Exception(e);
            }
            return ret;
        }

        /// <summary>
        /// Refreshes the three icon paths of one list entry from the app's current info, then
        /// notifies the listener and saves the cache. The icon lookups run outside the lock, so the
        /// entry is searched again afterwards, because ParseJson can replace the list in between.
        /// Nothing is reported if the entry is gone by then, and unknown store IDs or entries not
        /// in the list are ignored.
        /// </summary>
        public void UpdateWasAppIconPath(string storeId)
        {
            FSLogger.Debug("storeId:" + storeId);

            var app = FSWebApp.GetAppInfoByStoreIdOrAppId(storeId);
            if (app == null)
            {
                FSLogger.Error("wasAppInfo is not null");
                return;
            }

            bool found = false;
            lock (this)
            {
                if (appsAcceleratorList.Find(x => x.storeId == storeId) != null)
                {
                    found = true;
                }
            }

            if (found)
            {
                string normal = FSWebApp.GetWasIcon(app, FSWebApp.WasIconType.NAV_ICON);
                string focused = FSWebApp.GetWasIcon(app, FSWebApp.WasIconType.NAV_FOCUSED_ICON);
                string accelerator = FSWebApp.GetWasIcon(app, FSWebApp.WasIconType.YELLOW_PUSH_ICON);

                found = false;
                lock (this)
                {
                    AppsData appsData = appsAcceleratorList.Find(x => x.storeId == storeId);
                    if (appsData != null)
                    {
                        appsData.normalIcon = normal;
                        appsData.focusedIcon = focused;
                        appsData.acceleratorIcon = accelerator;
                        found = true;
                    }
                }
                if (found)
                {
                    listner?.OnUpdateAppInfo(storeId);
                    SaveAppsRecommendInfo();
                }
            }
        }

        /// <summary>
        /// The list is copied under the lock, so the snapshot handed to SaveCache cannot change
        /// while it is written.
        /// </summary>
        private void SaveAppsRecommendInfo()
        {
            FSLogger.Debug("");
            lock (this)
            {
                appsCache.SaveCache(RECOMMEND_HTTP_CACHE_PATH, new List<AppsData>(appsAcceleratorList), true);//save cache by multi thread
            }
        }
    }
}
