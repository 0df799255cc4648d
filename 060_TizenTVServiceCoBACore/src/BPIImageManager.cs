/*
 * Connects BPI's image URL requests to an FSDownloadManager. Create builds the manager, subscribes
 * for its callbacks and installs GetPath as BPI's URL handler; Destroy undoes these steps in
 * reverse order. When GetPath finds no usable local file and a notification was requested, it
 * starts a download and records the URL in reqDownloadNotify. A later successful
 * OnDownloadComponet for that URL removes the entry and tells BPI the download is done. Begin
 * walks the preview tree level by level, collecting focused_icon URLs into hashUrl, and End drops
 * that map.
 */
using System;
using System.Collections.Generic;
using System.IO;
using Newtonsoft.Json;
using Tizen.TV.Service.CoBA.BPI;
using Tizen.TV.Service.CoBA.Common;

namespace Tizen.TV.Service.CoBA.Core
{
    internal class BPIImageManager : IFSGlobalHandler
    {
        private class GetPathCallInfo
        {
            public string srcUrl;

            public long timeStamp;

            public int refCount;

            public int callTimes;

            public int callbackTimes;

            public bool flag;

            public GetPathCallInfo(string srcUrl, long timeStamp)
            {
                this.srcUrl = srcUrl;
                this.timeStamp = timeStamp;
                refCount = 1;
                callTimes = 1;
                callbackTimes = 0;
                flag = false;
            }
        }

        /// <summary>
        /// Deserialization target for preview data; only focused_icon is read.
        /// </summary>
        private class JsonData
        {
            public string focused_icon = null;

            public JsonData()
            {
            }
        }

        public void Create()
        {
            dm = new FSDownloadManager();
            dm.SubscribeHandler(this);

            // The handler is set last, after dm exists, since GetPath dereferences dm.
            BPIFactory.GetInstance().SetGetURLHandler(GetPath);
        }

        public void Destroy()
        {
            // Cleared before dm is nulled, since GetPath dereferences dm.
            BPIFactory.GetInstance().SetGetURLHandler(null);

            dm.UnsubscribeHandler(this);
            dm = null;
        }

        private string GetPath(string srcUrl, bool requestNotify)
        {
            string path = dm.GetPath(srcUrl, requestNotify);

            FSLogger.Debug(string.Format(
                               "GetPath: srcUrl:{0}, localUrl:{1}, " +
                               "requestNotify:{2}", srcUrl, path,
                               requestNotify));

            // A path that is empty, or that names a file no longer on disk, triggers a new
            // download, but only when requestNotify is true; otherwise the path is returned as is.
            if ((string.IsNullOrEmpty(path) || !File.Exists(path))
                && requestNotify) {
                FSLogger.Debug("Request Again");
                dm.RequestDownloadImage(
                    new FSDownloadManager.FSUrl(DB.PACKAGE_NAME, "",
                                                srcUrl), (FSListener)null, null);
                // A URL requested twice before its download finishes is listed twice, and
                // List.Remove drops only one occurrence per completed download.
                reqDownloadNotify.Add(srcUrl);
            }

            return path;
        }

        public void OnDownloadComponet(FSDownloadManager.FSUrl url,
                                       FSDLResult result)
        {
            // Failed downloads leave the URL pending in reqDownloadNotify.
            if (result != FSDLResult.OK) {
                return;
            }

            if (reqDownloadNotify.Contains(url.srcUrl)) {
                reqDownloadNotify.Remove(url.srcUrl);
                BPIFactory.GetInstance().NotifyDownloadDone(url.srcUrl);
            }
        }

        public void OnRemove(string url)
        {
            if (reqDownloadNotify.Contains(url)) {
                reqDownloadNotify.Remove(url);
            }
        }

        private FSDownloadManager dm = null;
        private List<string> reqDownloadNotify = new List<string>();
        private static readonly int CHECK_REFCOUNT_THREAD_SLEEP = 1000;
        private static readonly int MAX_WAITING_TIME = 10000;
        /// <summary>
        /// Keys are focused_icon URLs from the preview tree; values stay null.
        /// </summary>
        private Dictionary<string, string> hashUrl = null;

        public void Begin()
        {
            hashUrl = new Dictionary<string, string>();

            PreviewManager previewManager = new PreviewManager();
            List<string> keys =
                previewManager.Keys();

            using (var c = new CheckTime("Check Preview")) {
                // Each pass handles one level of the tree and gathers the children for the next;
                // the walk ends when Keys returns null or a level has no children.
                while (keys != null) {
                    if (keys.Count == 0) {
                        break;
                    }

                    var keysNext = new List<string>();
                    foreach (string key in keys) {
                        string data = previewManager.Data(key);

                        try {
                            JsonData json =
                                JsonConvert.
                                    DeserializeObject<JsonData>(data);
                            // Malformed JSON, a null deserialization result, or an icon URL
                            // already present (Dictionary.Add throws on duplicates) are swallowed
                            // by the empty catch, and the key's children are still walked.
                            if (!string.IsNullOrEmpty(json.focused_icon)) {
                                hashUrl.Add(json.focused_icon, null);
                            }
                        } catch (Exception) {
                        }

                        string[] childItems = previewManager.Childs(key);
                        if (childItems != null && childItems.Length > 0) {
                            foreach (string childPreviewID in childItems) {
                                keysNext.Add(childPreviewID);
                            }
                        }
                    }

                    keys = keysNext;
                }
            }
        }

        public void End()
        {
            hashUrl = null;
        }
    }
}
