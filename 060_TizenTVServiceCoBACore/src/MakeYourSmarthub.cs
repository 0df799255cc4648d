/*
 * Fetches a launcher app list from a store server, turns each app entry into a Data record with
 * local icon paths, and keeps the result both in a JSON file and in memory.
 * RequestMakeYourSmartHub builds the request and hands it to DoHttpAsync, which downloads the
 * response, screens out client error codes and passes the body to ParseJson. ParseJson first
 * reloads the file cache so ParseAppData can reuse icon paths whose files still exist and download
 * icons for the rest. SaveCache then rewrites the file and swaps the in-memory list.
 */
using System;
using System.IO;
using System.Text;
using System.Collections.Generic;
using System.Threading.Tasks;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Tizen.TV.Service.CoBA.Common;
using Tizen.TV.Service.CoBA.Common.HttpRequest;
using Tizen.TV.Network.Curl;
using static Tizen.TV.Service.CoBA.Common.FSFileDownloader;
using static Tizen.TV.Service.CoBA.Common.FSWebApp;
using static Tizen.TV.Service.CoBA.Common.FSConfigAdapter;

namespace Tizen.TV.Service.CoBA.Core
{
    internal class MakeYourSmarthub
    {
        /// <summary>
        /// Holds the latest app list, either read from the file by LoadCache or set by SaveCache.
        /// It stays null until one of them succeeds, and it is read and written only under
        /// autolock.
        /// </summary>
        List<Data> makeYourSmartHubDataCache = null;
        private FSFileDownloader downloader = new FSFileDownloader();
        private IconResult iconResult = new IconResult();

        public static readonly string FROM_SMARTHUB_TO_FS_PATH = "/home/owner/share/voltapps/firstscreen_data/";
        public static readonly string FROM_SMARTHUB_TO_FS_File = FROM_SMARTHUB_TO_FS_PATH
            + "FromSmarthubToFS.txt";

        /// <summary>
        /// The lock is static, so every instance shares it, although each instance has its own
        /// cache field.
        /// </summary>
        private static readonly object autolock = new object();



        /// <summary>
        /// Newtonsoft.Json serializes this as-is into the cache file, so the public field names are
        /// the JSON keys. Renaming a field leaves it null when an older file is loaded, which makes
        /// GetIconPathFromCache miss and the icons be fetched again.
        /// </summary>
        internal class Data
        {
            public string acceleratorIcon;
            public string appId;
            public string contentId;
            public string focusedIcon;
            public string icon_r;
            public string icon;
            public string launcherApp;
            public string launcherAppType;
            public string normalIcon;
            public string order;
            public string title;
            public string titleLang;
            public string url;
        }
        /// <summary>
        /// Every icon download started by ParseAppData reports here. It logs the source URL, the
        /// target file and the result, then defers to the base handler.
        /// </summary>
        private class IconResult : FSResult
        {
            public override void OnFSResult(FSDLResult result, FSDownloadManager.FSUrl url)
            {
                FSLogger.Debug(string.Format(
                    "OnFSResult {0}, {1}, {2}",
                    url.srcUrl, url.fullfilename, result),"OnFSResult");

                base.OnFSResult(result, url);
            }
        }
        /// <summary>
        /// Returns a new list holding the same Data objects. Callers can add or remove entries
        /// without touching the cache, but edits to an entry are shared. Returns null while no
        /// cache has been loaded or saved.
        /// </summary>
        public List<Data> GetMakeYourSmartHubCache()
        {
            lock (autolock)
            {
                if (makeYourSmartHubDataCache != null)
                {
                    return new List<Data>(makeYourSmartHubDataCache);
                }
            }
            return null;
        }

        public void RequestMakeYourSmartHub(ISmartHubListener listener)
        {
            //ignore daldatra for quavilor-tvehub-service-eden in case of incompatible server
            if (DB.PACKAGE_NAME != "com.quavilor.tv.daldatra")
            {
                FSLogger.Debug("It is not Eden profile, ignore it");
                return;
            }

            // Model and country codes come from configuration and the firm code from the curl
            // helper. If the resolution lookup fails, 1080 is sent instead.
            try
            {
                FSLogger.Debug("");
                var inputData = new RequestDataPackage();
                inputData.API = "/store/firstscreen/v2/home";

                string modelId;
                FSConfigAdapter.GetInstance().GetConfigStr(StrKey.MA_TM_MODELCODE, out modelId);
                string countryCode;
                FSConfigAdapter.GetInstance().GetConfigStr(StrKey.MA_TM_COUNTRYCODE, out countryCode);
                StringBuilder linkInfo;
                StringBuilder firmCode;
                CurlManager.GetInfoLinkFirmcodeout(out linkInfo, out firmCode);
                String timestamp = DateTimeOffset.Now.ToUnixTimeMilliseconds().ToString();
                bool bSuccess = FSConfigAdapter.GetInstance().GetConfigInt(IntKey.TM_RESOLUTION, out int resolution);
                if (!bSuccess)
                {
                    resolution = 1080;
                }
                // SortedDictionary keeps the parameters in key order: countrycode, firmcode,
                // modelid, resolution, timestamp.
                inputData.Parameter = new SortedDictionary<string, string> {
                        {"modelid", modelId},
                        {"countrycode", countryCode},
                        {"firmcode", firmCode.ToString()},
                        {"timestamp", timestamp},
                        {"resolution" , resolution.ToString()}
                };

                // DoHttpAsync is async void, so this call returns at its first await. Its later
                // failures are logged there and never reach the catch below.
                DoHttpAsync(inputData, listener);
            }
            catch (Exception e)
            {
                FSLogger.Debug("Exception occur: " + e);
            }
        }

        /// <summary>
        /// The listener is not called when the body is empty, when CheckToRequestAgain returns
        /// false, or when an IOException escapes ParseJson. Otherwise the listener gets ParseJson's
        /// result.
        /// </summary>
        private async void DoHttpAsync(RequestDataPackage inputData, ISmartHubListener listener)
        {
            bool ret = false;
            string jsonData = "";
            FSLogger.Debug("DoHttpAsync");

            try
            {
                Common.HttpRequest.HttpRequest httpRequest = new Common.HttpRequest.HttpRequest();
                jsonData = await httpRequest.RequestData(inputData, RequestMethodType.METHOD_GET, inputData.API + "/firstscreen/cachekey");
                // If the body is not JSON, or its error code cannot be parsed, CheckToRequestAgain
                // throws. The generic catch logs that, and the body still goes on to ParseJson.
                if (!CheckToRequestAgain(jsonData))
                {
                    return;
                }
            }
            catch (global::System.Net.WebException webException)
            {
                FSLogger.Error("Status: " + webException.Status.ToString());
                FSLogger.Error("Message: " + webException.Message);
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
            catch (InvalidOperationException e)
            {
                FSLogger.Error(string.Format("InvalidOperationException MESSAGE : {0}", e));
            }
            catch (Exception e)
            {
                FSLogger.Exception(e);
            }

            // Control also reaches this check after any caught failure; an empty body ends the
            // request without notifying anyone.
            if (string.IsNullOrEmpty(jsonData))
            {
                return;
            }

            FSLogger.Debug("JSON DATA // : " + jsonData);

            try
            {
                ret = ParseJson(jsonData);
                listener?.OnComplete(ret);
            }
            catch (IOException e)
            {
                if (e != null)
                    FSLogger.Error(e);
            }
        }

        /// <summary>
        /// Returns false only when rsp.err.code, after its first three characters are dropped,
        /// parses to a number from 4001 to 4999. For example, "4014001" gives 4001 and stops
        /// processing, while "401007" gives 7 and processing continues. A code shorter than three
        /// characters, or with non-digits after them, throws.
        /// </summary>
        private bool CheckToRequestAgain(string jsonData)
        {
            if (string.IsNullOrEmpty(jsonData))
            {
                return true;
            }
            //Json Sample:{"rsp":{"stat":"nok","err":{"code":"401007","message":"This id is unauthenticated member."}}}
            JObject json = JObject.Parse(jsonData);
            if (json["rsp"] != null && json["rsp"]["err"] != null && json["rsp"]["err"]["code"] != null)
            {
                string errCode = json["rsp"]["err"]["code"].ToString();
                int subCode = Int32.Parse(errCode.Substring(3));
                if (subCode >= 4001 && subCode <= 4999)
                {
                    FSLogger.Debug(string.Format("Don't request again because of client error. error code[{0}]", subCode));
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// Returns true once the launcher array is parsed and saved, and false for an empty body, a
        /// missing rsp.launcher, malformed JSON or any other failure. An IOException is rethrown so
        /// DoHttpAsync logs it without notifying the listener.
        /// </summary>
        private bool ParseJson(string rawData)
        {
            try
            {
                JObject json;
                FSLogger.Debug("json:" + rawData);
                if (string.IsNullOrEmpty(rawData))
                {
                    return false;
                }
                json = JObject.Parse(rawData);
                if (json["rsp"] == null || json["rsp"]["launcher"] == null)
                {
                    FSLogger.Debug("The JSON is different.");
                    return false;
                }

                // This must run before ParseAppData so that GetIconPathFromCache compares against
                // what was last written to disk.
                LoadCache();

                var newLoaderApps = new List<Data>();

                // Each launcher entry is a content group; its apps are flattened into one list in
                // array order.
                JArray array = JArray.Parse(json["rsp"]["launcher"].ToString());
                foreach (JObject obj in array)
                {
                    ParseAppData(newLoaderApps, obj.ToString());
                }

                // This replaces the whole file and the in-memory list, so apps missing from this
                // response are dropped.
                SaveCache(newLoaderApps);

                return true;
            }
            catch (JsonReaderException e)
            {
                FSLogger.Debug("JsonReaderException : " + e);
            }
            catch (Exception e)
            {
                if (e is IOException)
                {
                    throw e;
                }
                FSLogger.Exception(e);
            }
            return false;
        }
        /// <summary>
        /// Appends one Data per element of the entry's apps array, each tagged with the entry's
        /// contentId and marked as a launcher app. An entry without apps adds nothing.
        /// </summary>
        private void ParseAppData(List<Data> list, string json)
        {
            FSLogger.Debug("json:" + json);
            JObject contentJson = JObject.Parse(json);

            if (contentJson["apps"] == null)
            {
                FSLogger.Debug("null");
                return;
            }
            JArray array = JArray.Parse(contentJson["apps"].ToString());
            string contentId = contentJson["contentId"].ToString();
            foreach (JObject obj in array)
            {
                var appInfo = new Data();

                if (obj["icon"] == null)
                {
                    FSLogger.Exception(new ArgumentNullException("No icon info"));
                }

                appInfo.icon = obj["icon"].ToString();
                appInfo.appId = obj["appId"]?.ToString();
                appInfo.contentId = contentId;
                appInfo.icon_r = obj["icon_r"]?.ToString();
                appInfo.launcherApp = "true";
                appInfo.launcherAppType = "LAUNCHER";
                appInfo.order = obj["order"]?.ToString();
                appInfo.title = obj["title"]?.ToString();
                appInfo.titleLang = obj["titleLang"]?.ToString();

                // Icon paths are reused only when the cached record for the same appId has all
                // three files on disk. Otherwise RequestIcon fills the three slots passed by ref,
                // and their paths are copied.
                bool bFoundCache = GetIconPathFromCache(appInfo);

                if (!bFoundCache)
                {
                    var iconDataSet = new Icons(new Icons.Icon(iconResult),
                                            new Icons.Icon(iconResult),
                                            new Icons.Icon(iconResult));
                    RequestIcon(appInfo.appId, appInfo.icon, ref iconDataSet);
                    appInfo.normalIcon = iconDataSet.normal.icon;
                    appInfo.focusedIcon = iconDataSet.focused.icon;
                    appInfo.acceleratorIcon = iconDataSet.accelerator.icon;
                }

                list.Add(appInfo);
            }
        }
        /// <summary>
        /// A failure to create the directory is only logged. If the directory is still missing,
        /// opening the file throws DirectoryNotFoundException, which is an IOException. It
        /// propagates out of ParseJson and leaves the in-memory cache unchanged.
        /// </summary>
        private void SaveCache(List<Data> newCache)
        {
            //create 
            try
            {
                DirectoryInfo d = new DirectoryInfo(FROM_SMARTHUB_TO_FS_PATH);
                if (!d.Exists)
                {
                    d.Create();
                }
            }
            catch (Exception e)
            {
                FSLogger.Exception(e);
            }

            var cacheInfo = new FileInfo(FROM_SMARTHUB_TO_FS_File);
            // FileMode.Create truncates an existing file, so the file holds only the newest list.
            using (var stream = cacheInfo.Open(FileMode.Create))
            {
                using (var sw = new StreamWriter(stream))
                {
                    var cacheString = JsonConvert.SerializeObject(newCache, Formatting.Indented);
                    sw.Write(cacheString);
                }
            }

            // The list is swapped in only after the file write completes, so memory never holds a
            // list that failed to reach disk.
            lock (autolock)
            {
                makeYourSmartHubDataCache = newCache;
            }
        }
        /// <summary>
        /// Overwrites the in-memory cache with the file's list when the file deserializes to
        /// non-null. A missing file, a JSON null or a JsonException leaves the current cache as it
        /// is. Read errors are not caught here and surface as IOException.
        /// </summary>
        private void LoadCache()
        {
            var bExist = File.Exists(FROM_SMARTHUB_TO_FS_File);
            if (bExist)
            {
                using (var sr = new StreamReader(FROM_SMARTHUB_TO_FS_File))
                {
                    try
                    {
                        var cache = sr.ReadToEnd();
                        var restoreCache = JsonConvert.DeserializeObject<List<Data>>(cache);
                        if (restoreCache != null)
                        {
                            lock (autolock)
                            {
                                makeYourSmartHubDataCache = restoreCache;
                            }
                        }
                    }
                    catch (JsonException e)
                    {
                        FSLogger.Debug("JsonException: " + e);
                    }
                }
            }
        }
        /// <summary>
        /// Only the first record with a matching appId is examined. If any of its three icon files
        /// is absent (File.Exists is also false for null paths), the search stops and false is
        /// returned, so the icons are downloaded again.
        /// </summary>
        private bool GetIconPathFromCache(Data appInfo)
        {
            lock (autolock)
            {
                if (makeYourSmartHubDataCache != null)
                {
                    foreach (var oldAppInfo in makeYourSmartHubDataCache)
                    {
                        if (appInfo.appId == oldAppInfo.appId)
                        {
                            FSLogger.Debug(appInfo.appId + " is exist in makeYourSmartHubDataCache");
                            if (File.Exists(oldAppInfo.normalIcon) &&
                                File.Exists(oldAppInfo.focusedIcon) &&
                                File.Exists(oldAppInfo.acceleratorIcon))
                            {
                                FSLogger.Info("Icon files of " + appInfo.appId + " are exist.");
                                appInfo.normalIcon = oldAppInfo.normalIcon;
                                appInfo.focusedIcon = oldAppInfo.focusedIcon;
                                appInfo.acceleratorIcon = oldAppInfo.acceleratorIcon;
                                return true;
                            }
                            break;
                        }
                    }
                }
            }


            return false;
        }

        /// <summary>
        /// Notified at most once per request, with true when the list was parsed and saved.
        /// </summary>
        public interface ISmartHubListener
        {
            void OnComplete(bool success);
        }
    }
}
