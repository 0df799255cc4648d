/*
 * A reference-counted front end over one shared DownloadManagerST instance. Each DownloadManager
 * constructor creates the shared instance when the count is zero and then increments the count.
 * The finalizer decrements the count and drops the instance when it reaches zero. Every instance
 * method forwards straight to that shared instance. The static Initialize writes paths and limits
 * into DownloadManagerST's static fields, and Clear discards and rebuilds the shared instance
 * around DownloadManagerST.Clear. Url carries the data for a single download request.
 */
using System;
using System.Collections.Generic;

namespace Tizen.Tv.App.FirstScreen.Common.Manager
{
    /// <summary>
    /// Pairs a URL with a magickey. The constructor defaults magickey to "", but the string
    /// overload of GetPath passes null instead.
    /// </summary>
    public class WebFile
    {
        public string url;
        public string magickey;

        public WebFile(string _url, string _magickey = "")
        {
            url = _url;
            magickey = _magickey;
        }
    }

    public class DownloadManager
    {
        public class Url
        {
            public string packageName;
            public string key;
            public string srcUrl;
            public string magicKey = "";
            /// <summary>
            /// This initializer reads IMAGE_PATH each time a Url is constructed, so a Url built
            /// before Initialize keeps the earlier path.
            /// </summary>
            public string filepath = DownloadManagerST.IMAGE_PATH;
            public string filename = null;
            public string fullfilename = "";
            public long filesize = 0;
            public bool checksize = true;

            /// <summary>
            /// A null filename or filepath leaves the field default in place: null for filename,
            /// IMAGE_PATH for filepath.
            /// </summary>
            public Url(string packageName, string key, string url, string filename = null, string filepath = null)
            {
                this.packageName = packageName;
                this.key = key;
                this.srcUrl = url;
                if (filepath != null)
                    this.filepath = filepath;
                if (filename != null)
                    this.filename = filename;
            }
        }

        /// <summary>
        /// Shared by all DownloadManager objects. It is non-null only while referenceCount is above
        /// zero, or after Clear rebuilds it.
        /// </summary>
        private static DownloadManagerST singleton = null;
        /// <summary>
        /// Counts live DownloadManager objects. The constructor and finalizer change it only under
        /// singletonLock.
        /// </summary>
        private static int referenceCount = 0;
        private static readonly object singletonLock = new object();

        public DownloadManager() {
            lock (singletonLock) {
                if (referenceCount == 0) {
                    singleton = new DownloadManagerST();
                }
                ++referenceCount;
            }
        }

        /// <summary>
        /// Finalizers run on the garbage collector's schedule, so the shared instance outlives the
        /// last wrapper until that wrapper is collected. For example, two wrappers bring the count
        /// to 2, and only the second finalizer takes it to 0 and nulls the instance.
        /// </summary>
        ~DownloadManager()
        {
            lock (singletonLock)
            {
                --referenceCount;
                if (referenceCount == 0)
                {
                    singleton = null;
                }
            }
        }

        /// <summary>
        /// Only assigns static fields, so instances already created are not reset. The default
        /// maxSize 31457280 equals 30 × 1024 × 1024.
        /// </summary>
        public static void Initialize(string indexPath, string downloadPath, 
                int downloadableMax = 50, int maxSize = 31457280)
        {
            DownloadManagerST.INDEX_PATH = indexPath;
            DownloadManagerST.IMAGE_PATH = downloadPath;
            DownloadManagerST.MAX_DOWNLOADABLE = downloadableMax;
            DownloadManagerST.MAX_SIZE = maxSize;
        }

        public static void SetEssentialStorageSpace(List<string> listFolders)
        {
            DownloadManagerST.SetEssentialStorageSpace(listFolders);
        }

        /// <summary>
        /// When an instance exists, it is dropped and a collection is forced before
        /// DownloadManagerST.Clear runs, and then a fresh instance replaces it. referenceCount is
        /// left unchanged, so existing wrappers keep working against the new instance.
        /// </summary>
        public static void Clear()
        {
            Logger.Debug("API Clear");
            if (singleton != null)
            {
                singleton = null;
                GC.Collect();   // release files
                DownloadManagerST.Clear();
                singleton = new DownloadManagerST();
            }
            else
            {
                DownloadManagerST.Clear();
            }
        }

        public string GetPath(string file, bool requestNotify)
        {
            // Wraps the string with a null magickey, not the constructor's "" default.
            return singleton.GetPath(new WebFile(file, null), requestNotify);
        }

        public string GetPath(WebFile file, bool requestNotify)
        {
            return singleton.GetPath(file, requestNotify);
        }

        public bool RequestDownloadImage(Url url, IDownloadManagerListener listener, string autofilename = null)
        {
            return singleton.RequestDownloadImage(url, listener, autofilename);
        }

        public void RemoveImage(string srcUrl)
        {
            singleton.RemoveImage(srcUrl);
        }

        public bool IncReferenceCount(string srcUrl)
        {
            return singleton.IncReferenceCount(srcUrl);
        }

        public bool DecReferenceCount(string srcUrl, bool cache = false)
        {
            return singleton.DecReferenceCount(srcUrl, cache);
        }

        public void RemoveUnnecessaryImage()
        {
            singleton.RemoveUnnecessaryImage();
        }

        public void SubscribeHandler(IGlobalHandler handler)
        {
            singleton.SubscribeHandler(handler);
        }

        public void UnsubscribeHandler(IGlobalHandler handler)
        {
            singleton.UnsubscribeHandler(handler);
        }

        public void SubscribeHandler(ICheckRemoveHandler handler)
        {
            singleton.SubscribeHandler(handler);
        }

        public void UnsubscribeHandler(ICheckRemoveHandler handler)
        {
            singleton.UnsubscribeHandler(handler);
        }

        public bool CheckFileValidation()
        {
            return singleton.CheckFileValidation();
        }
    }
}
