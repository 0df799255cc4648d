/*
 * Restores launcher tile icons for the web apps named in a list of component ids, but only under
 * one package name. When the app sync state check passes, icons come from locally known app info.
 * Otherwise the store ids go to the restore service in one GET request, and the JSON reply is
 * split into an icon string per app. Components whose ids the reply lacked are removed, and three
 * icon downloads start for each returned app. Each app's downloads report to one shared result
 * object, which calls UpdateIcon after the third callback; UpdateIcon writes preview fields and
 * refreshes the matching components inside an FSEventManager callback.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Text;
using System.Threading.Tasks;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Tizen.TV.DownloadableApplications;
using Tizen.TV.Network.Curl;
using Tizen.TV.Service.CoBA.Common;
using Tizen.TV.Service.CoBA.Common.HttpRequest;
using Tizen.TV.Service.CoBA.Core;
using static Tizen.TV.Service.CoBA.Common.FSConfigAdapter;

namespace Tizen.TV.Service.CoBA.Core {
    /// <summary>
    /// Receives the final icon paths for one store id; DownloadRestoredIcon implements it and
    /// passes itself to each RestoreIconResult.
    /// </summary>
    public interface IUpdateIcon {
        /// <summary>
        /// focused and normal are the paths to store as the focused and unfocused icons.
        /// </summary>
        void UpdateIcon(string storeId, string focused, string normal);
    }

    class DownloadRestoredIcon : IUpdateIcon {
        /// <summary>
        /// Counts download callbacks for one store id and passes the icon paths to the updater when
        /// the count reaches three and every download succeeded.
        /// </summary>
        private class RestoreIconResult : FSFileDownloader.FSResult {
            /// <summary>
            /// Number of download callbacks received so far; compared against 3, the count of Icon
            /// objects built per app in DownloadIcon.
            /// </summary>
            private int flag = 0;
            /// <summary>
            /// Set once any callback reports neither Success nor Equal, and never reset, so one
            /// failure blocks the update for this store id.
            /// </summary>
            private bool failed = false;
            private string storeId = "";
            private IUpdateIcon updater = null;
            public RestoreIconResult(string storeId, IUpdateIcon updater) {
                this.storeId = storeId;
                this.updater = updater;
            }

            public override void OnFSResult(FSDLResult result, FSDownloadManager.FSUrl url) {
                flag++;
                // Equal is treated like Success, so a file that is already up to date still counts
                // toward the update.
                if (result != FSDLResult.Success && result != FSDLResult.Equal) {
                    failed = true;
                }
                FSLogger.Debug(string.Format("OnFSResult {0}, {1}, {2}, {3}", url.srcUrl, url.fullfilename, result, flag));
                // Three icon downloads share this one result object, so the tile is updated only
                // once the third callback arrives, and only when none of the three failed.
                if (flag == 3 && !failed) {
                    // The paths are read back from IconDic, which DownloadIcon fills for this
                    // store id.
                    updater.UpdateIcon(storeId, IconDic[storeId].focused.icon, IconDic[storeId].normal.icon);
                }
                base.OnFSResult(result, url);
            }
        }

        public DownloadRestoredIcon() {

        }

        /// <summary>
        /// This is static and is never cleared, so a store id seen in an earlier restore has its
        /// entry replaced in DownloadIcon.
        /// </summary>
        internal static Dictionary<string, FSWebApp.Icons> IconDic = new Dictionary<string, FSWebApp.Icons>();
        /// <summary>
        /// Maps each requested store id to whether the server reply listed it; RequestIconPath adds
        /// ids as false and ProcessApps flips them to true.
        /// </summary>
        private Dictionary<string, bool> validIds = new Dictionary<string, bool>();
        /// <summary>
        /// Maps appId to the icon value from the reply, filled by ProcessApps and walked by
        /// DownloadIcon.
        /// </summary>
        private Dictionary<string, string> Icons = new Dictionary<string, string>();

        /// <summary>
        /// All work is wrapped in a callback passed to FSEventManager.Send, so the preview and
        /// component changes happen inside that callback rather than directly in the caller.
        /// </summary>
        public void UpdateIcon(string storeId, string focused, string normal) {
            FSEventManager.Send(new FSEventManager.FunctionCallback<FSEventManager.Object>((obj) => {
                PreviewManager previewManager = new PreviewManager();
                previewManager.Set(storeId, "focused_icon", focused);
                previewManager.Set(storeId, "unfocused_icon", normal);
                previewManager.Set(storeId, "stored_id", storeId);
                previewManager.Set(storeId, "type", "WebAppLauncher", true);
                List<Component> components = new List<Component>() ;
                AppListManager appListManager = new AppListManager();
                var itemId = Component.ComponentID("d/webapp", storeId);
                appListManager.GetComponents(itemId, ref components);
                FSLogger.Debug("Update " + itemId);
                foreach (var component in components) {
                    FSLogger.Debug("" + component.ID);
                    // A component is made visible only when a focused path exists, but UpdateAll
                    // runs for every component either way.
                    if (!string.IsNullOrEmpty(focused)) {
                        component.Visible = true;
                    }
                    component.UpdateAll();
                }
            }));
        }

        public void RequestDownloadRestoredIcon(List<string> applist) {
            // Only the daldatra package restores icons; every other package returns without doing
            // anything.
            if (DB.PACKAGE_NAME != "com.quavilor.tv.daldatra") {
                FSLogger.Debug("It is not Eden profile, ignore it");
                return;
            }
            else if (AppSyncManager.CheckAppsSyncState()) {
                // With apps in sync, icons are taken from local app info and no server request is
                // made.
                SetWASIcon(applist);
            }
            else
                RequestIconPath(applist);
        }

        private void SetWASIcon(List<string> applist) {
            foreach (var item in applist) {
                // The id is split before the filter below, so only the log line sees non-webapp
                // items.
                Component.SeperateComponentID(item, out string classID, out string storeId);

                FSLogger.Debug("item: " + item + ", classID: " + classID + ", storeId: " + storeId);
                if (!item.Contains("d/webapp")) {
                    continue;
                }
                // Errors are caught per item, so one failing app is logged and the loop moves on
                // to the next.
                try {
                    DownloadableApp downloadableApp = FSWebApp.GetAppInfoByStoreIdOrAppId(storeId);
                    if (downloadableApp == null) {
                        FSLogger.Debug("downloadableApp is null! return");

                        continue;
                    }

                    var normal = FSWebApp.GetWasIcon(downloadableApp, FSWebApp.WasIconType.Normal);
                    var focused = FSWebApp.GetWasIcon(downloadableApp, FSWebApp.WasIconType.Focused);
                    FSLogger.Debug(normal + ", " + focused);
                    UpdateIcon(storeId, focused, normal);
                }
                catch (Exception e) {
                    FSLogger.Debug("MESSAGE:" + e.Message);
                }
            }
        }

        private void RequestIconPath(List<string> applist) {
            try {
                FSLogger.Debug("");
                var reqData = new RequestDataPackage();
                reqData.API = "/store/firstscreen/v1/restore";
                GetInstance().GetConfigStr(StrKey.MODEL_ID, out string modeId);
                GetInstance().GetConfigStr(StrKey.COUNTRY_CODE, out string countryCode);

                CurlManager.GetInfoLinkFirmcodeout(out StringBuilder link, out StringBuilder firmcode);
                // Unix time in milliseconds, sent as the timestamp parameter.
                string timestamp = DateTimeOffset.Now.ToUnixTimeMilliseconds().ToString();
                // If the resolution key cannot be read, 1080 is used, so the parameter is always
                // set.
                bool ret = GetInstance().GetConfigInt(IntKey.RESTORED_ICON_RESOLUTION, out int prefixResoulution);
                if (!ret) {
                    prefixResoulution = 1080;
                }
                string resolution = prefixResoulution.ToString();

                string appids = "";
                foreach (var item in applist) {
                    Component.SeperateComponentID(item, out string classID, out string storeId);

                    FSLogger.Debug("item: " + item + ", classID: " + classID + ", storeId: " + storeId);
                    if (!item.Contains("d/webapp")) {
                        continue;
                    }


                    // Add throws on a store id already present, including one left from an earlier
                    // call on this instance; the catch at the end then abandons the whole request.
                    validIds.Add(storeId, false);

                    // Joins store ids with commas and no leading comma; for ids x and y the
                    // parameter becomes "x,y".
                    if (appids == "") {
                        appids += storeId;
                    }
                    else {
                        appids = appids + "," + storeId;
                    }
                }
                reqData.Parameter = new SortedDictionary<string, string> {
                    { "modelid", modeId },
                    { "countrycode", countryCode },
                    { "firmcode", firmcode.ToString() },
                    { "timestamp", timestamp },
                    { "resolution", resolution },
                    { "appids", appids }

                };
                // DoHttpAsync is async void, so this method returns before the response arrives
                // and its catch never sees errors from the request.
                DoHttpAsync(reqData);
            }
            catch (Exception e) {
                FSLogger.Debug("Exception occur: " + e);
            }
        }

        /// <summary>
        /// Each request failure is logged and leaves jsonData empty, which ends the method before
        /// parsing.
        /// </summary>
        private async void DoHttpAsync(RequestDataPackage inputData) {
            bool ret = false;
            var jsonData = "";
            FSLogger.Debug("DoHttpAsync");
            try {
                HttpRequest http = new HttpRequest();
                jsonData = await http.RequestData(inputData, RequestMethodType.RequestGet);
            }
            catch (WebException webException) {
                FSLogger.Error("Status: " + webException.Status.ToString());
                FSLogger.Error("Message: " + webException.Message);
            }
            catch (UriFormatException e) {
                FSLogger.Error(string.Format("UriFormatException MESSAGE : {0}", e));
            }
            catch (TaskCanceledException e) {
                FSLogger.Error(string.Format("TaskCanceledException MESSAGE : {0}", e));
            }
            catch (OperationCanceledException e) {
                FSLogger.Error(string.Format("OperationCanceledException MESSAGE : {0}", e));
            }
            catch (InvalidOperationException e) {
                FSLogger.Error(string.Format("InvalidOperationException MESSAGE : {0}", e));
            }
            catch (Exception e) {
                FSLogger.Exception(e);
            }

            if (string.IsNullOrEmpty(jsonData))
                return;
            FSLogger.Debug("JSON DATA // : " + jsonData);
            try {
                // Only IOException escapes ParseJson, because it is rethrown there; other parse
                // errors are logged inside it.
                ret = ParseJson(jsonData);
            }
            catch (IOException e) {
                if (e != null)
                    FSLogger.Error(e);
            }
        }

        /// <summary>
        /// Expects a body shaped like rsp.apps as an array of objects with appId and icon, and
        /// returns true only after downloads have been started.
        /// </summary>
        private bool ParseJson(string json) {
            try {
                FSLogger.Debug("json:" + json);

                if (string.IsNullOrEmpty(json)) {

                    return false;
                }
                JObject restoreApps = JObject.Parse(json);

                if (restoreApps["rsp"] == null || restoreApps["rsp"]["apps"] == null) {
                    // error obj
                    FSLogger.Debug("The JSON is different.");
                    // Reply without rsp.apps: rsp.err.code is logged when present, and the method
                    // returns false with no removals or downloads.
                    if (restoreApps["rsp"] != null && restoreApps["rsp"]["err"] != null && restoreApps["rsp"]["err"]["code"] != null) {
                        string error_code = restoreApps["rsp"]["err"]["code"].ToString();
                        FSLogger.Error("Failed to request. errorcode[" + error_code + "]");
                    }
                    return false;
                }

                JArray apps = JArray.Parse(restoreApps["rsp"]["apps"].ToString());
                foreach (JObject item in apps) {
                    // A duplicate appId makes Icons.Add in ProcessApps throw, which lands in the
                    // general catch below, so neither removal nor download runs.
                    ProcessApps(item.ToString());
                }
                // Removal runs after every app has been processed, so validIds holds the final
                // answer for each requested id.
                RemoveInvalidComponent();
                DownloadIcon();
                return true;
            }
            catch (JsonReaderException e) {
                FSLogger.Debug("JsonReaderException : " + e);
            }
            catch (Exception e) {
                if (e is IOException) {
                    throw e;
                }
                FSLogger.Exception(e);
            }
            return false;

        }

        private void ProcessApps(string json) {
            // convert string to json
            FSLogger.Debug("json:" + json);

            JObject item = JObject.Parse(json);
            // An entry missing icon or appId is logged and skipped, leaving its id false in
            // validIds so that RemoveInvalidComponent removes it.
            if (item["icon"] == null) {
                FSLogger.Exception(new ArgumentNullException("No icon info"));
                return;
            }

            if (item["appId"] == null) {
                FSLogger.Exception(new ArgumentNullException("No id info"));
                return;
            }
            string appid = item["appId"].ToString();
            string icon = item["icon"].ToString();
            FSLogger.Debug("appid : " + appid + ", icon: " + icon);

            if (validIds.ContainsKey(appid)) {
                validIds[appid] = true;
            }

            // Entries are added even when appId was not requested, so such apps are still
            // downloaded.
            Icons.Add(appid, icon);
        }

        private void DownloadIcon() {
            foreach (KeyValuePair<string, string> iconInfo in Icons) {

                FSLogger.Debug(iconInfo.Key + ", " + iconInfo.Value);

                // One result object is shared by all three Icon slots, so its callback count
                // reaches 3 only after every download for this app has reported.
                var restoreIconResult = new RestoreIconResult(iconInfo.Key, this);
                FSWebApp.Icons icons = new FSWebApp.Icons(
                    new FSWebApp.Icons.Icon(restoreIconResult),
                    new FSWebApp.Icons.Icon(restoreIconResult),
                    new FSWebApp.Icons.Icon(restoreIconResult)
                );
                FSWebApp.RequestIcon(iconInfo.Key, iconInfo.Value, ref icons);
                // Indexer assignment replaces an entry from an earlier restore instead of throwing
                // as Add would.
                IconDic[iconInfo.Key] = icons;
            }
        }

        private void RemoveInvalidComponent() {
            foreach (KeyValuePair<string, bool> item in validIds) {
                // Ids still false were requested but not returned with usable data, and their
                // webapp components are removed through an FSEventManager callback.
                if (item.Value == false) {
                    FSLogger.Debug(string.Format("{0}, {1}", item.Key, item.Value));
                    FSEventManager.Send(new FSEventManager.FunctionCallback<FSEventManager.Object>((obj) => {
                        AppListManager appListManager = new AppListManager();
                        var itemId = Component.ComponentID("d/webapp", item.Key);
                        appListManager.RemoveComponent(itemId);
                    }));
                }
            }
        }
    }
}
