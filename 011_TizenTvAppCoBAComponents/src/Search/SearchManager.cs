/*
 * Central point for recent search entries: a single instance owns the SearchCache, listens on the
 * "firstscreenPort" message port and tells registered handlers when the list changes. An incoming
 * message is turned into a SearchData, checked for a keyword and an encoded bundle, and passed to
 * UpdateSearchData, which adds it to the cache and raises Update. Removal and clearing go through
 * the cache and then raise Remove or ClearAll. Each finished poster download raises Update again,
 * so views can redraw with the image.
 */
using System;
using System.Collections.Generic;
using Tizen.Applications.Messages;
using Tizen.TV.Service.CoBA.Common;

namespace Tizen.Tv.App.CoBA.Components.Search
{
    public sealed class SearchManager
    {
        public static readonly string NAME_FIRSTSCREEN = "firstscreenPort";
        /// <summary>
        /// Created during type initialization, which also builds the cache from disk and registers
        /// the port callback.
        /// </summary>
        private static readonly SearchManager instance = new SearchManager();
        private FSMessagePort messagePort = new FSMessagePort(NAME_FIRSTSCREEN);

        public enum EventType
        {
            Update,
            Remove,
            ClearAll
        }

        public delegate void ChangeSearchDataHandler(EventType eventType);

        private SearchCache cacheInstance;
        /// <summary>
        /// A multicast delegate, so adding the same handler twice makes it run twice per event.
        /// </summary>
        private ChangeSearchDataHandler notifier = null;
        /// <summary>
        /// One shared listener serves all new downloads; it does not know which entry finished and
        /// simply raises a general Update.
        /// </summary>
        private DownloadDone downLoadListener = new DownloadDone();

        public SearchManager()
        {
            cacheInstance = new SearchCache();
            messagePort.RegisterOnMessageReceived(MessageReceivedCallback);
        }

        ~SearchManager()
        {
            messagePort.UnregisterOnMessageReceived(MessageReceivedCallback);
        }

        public static SearchManager GetInstance()
        {
            return instance;
        }

        public void RegisterEventHandler(ChangeSearchDataHandler eventHandler)
        {
            notifier += eventHandler;
        }

        public void UnregisterEventHandler( ChangeSearchDataHandler eventHandler)
        {
            notifier -= eventHandler;
        }

        public List<SearchData> SearchDataList()
        {
            return cacheInstance?.SearchDataList();
        }

        public SearchData SearchDataById(string instanceId)
        {
            return cacheInstance?.SearchDataById(instanceId);
        }

        public void RemoveAllSearchData()
        {
            FSLogger.Debug("RemoveAllSearchData");
            cacheInstance?.RemoveAllSearchData();

            notifier?.Invoke(EventType.ClearAll);
        }

        public void RemoveSearchData(string instanceId)
        {
            FSLogger.Debug("Remove search item id: " + instanceId);
            cacheInstance?.RemoveSearchData(instanceId);

            // Remove is raised even when no entry matched the id.
            notifier?.Invoke(EventType.Remove);
        }

        public void UpdateSearchData(SearchData searchData)
        {
            // A null cache makes this comparison false as well, so Update is still raised; only a
            // rejected duplicate returns early.
            if (cacheInstance?.AddSearchData(searchData, downLoadListener) == false)
            {
                FSLogger.Debug("duplicated item do not add. Id: " + searchData.instanceId);
                return;
            }

            FSLogger.Debug("Add search item id: " + searchData.instanceId);
            notifier?.Invoke(EventType.Update);
        }

        public void NotifyUpdate()
        {
            notifier?.Invoke(EventType.Update);
        }

        static void MessageReceivedCallback(object sender, MessageReceivedEventArgs e)
        {
            var data = new SearchData();

            // Encode keeps the full message bundle, so SearchLauncher can pass it unchanged to the
            // search application.
            data.bundleEncode = e.Message.Encode();
            e.Message.TryGetItem("type_new", out data.type);
            e.Message.TryGetItem("poster", out data.poster);
            e.Message.TryGetItem("name", out data.name);
            e.Message.TryGetItem("url", out data.url);
            e.Message.TryGetItem("title", out data.title);
            e.Message.TryGetItem("keyword", out data.keyword);
            e.Message.TryGetItem("content", out data.content);
            e.Message.TryGetItem("adult_flag", out data.adultFlag);
            e.Message.TryGetItem("contentRating", out data.contentRating);
            e.Message.TryGetItem("appname", out data.appname);
            e.Message.TryGetItem("from", out data.from);
            e.Message.TryGetItem("post_body", out data.post_body);
            // An absent originalContentRating is logged and stored as null.
            if (!e.Message.TryGetItem("originalContentRating", out data.orgContentRating))
            {
                FSLogger.Debug("No rating");
                data.orgContentRating = null;
            }

            // Null parts concatenate as empty text. For example, type "web", no poster, url "u",
            // name "n" and title "t" give "webunt". Entries that match on all five fields share an
            // id, and the cache rejects the later one.
            data.instanceId = data.type + data.poster + data.url + data.name + data.title;

            FSLogger.Debug("bundleEncode: " + data.bundleEncode);
            FSLogger.Debug("type: " + data.type);
            FSLogger.Debug("poster: " + data.poster);
            FSLogger.Debug("name: " + data.name);
            FSLogger.Debug("url: " + data.url);
            FSLogger.Debug("title: " + data.title);
            FSLogger.Debug("keyword: " + data.keyword);
            FSLogger.Debug("content: " + data.content);
            FSLogger.Debug("adult_flag: " + data.adultFlag);
            FSLogger.Debug("contentRating: " + data.contentRating);
            FSLogger.Debug("appname: " + data.appname);
            FSLogger.Debug("from: " + data.from);
            FSLogger.Debug("post_body: " + data.post_body);
            FSLogger.Debug("originalContentRating: " + data.orgContentRating);
            FSLogger.Debug("instanceId: " + data.instanceId);
            // Entries without a keyword or an encoded bundle are logged and dropped, since
            // LaunchSearch passes both to the search application.
            if (string.IsNullOrEmpty(data.keyword) || string.IsNullOrEmpty(data.bundleEncode))
            {
                FSLogger.Exception(new Exception("Invalid search data"));
                return;
            }
            GetInstance().UpdateSearchData(data);
        }

        public class DownloadDone : IFSDownloadManagerListener
        {
            public void OnDownloadComplete(bool success, FSDownloadManager.FSUrl url)
            {
                FSLogger.Debug("OnDownloadComplete " +
                    "Result:" + (success ? "SUCCESS" : "FAIL") + "  URI:" + url.srcUrl);
                SearchManager.GetInstance().NotifyUpdate();
            }
        }
    }
}
