using System;
using System.Collections.Generic;
using Tizen.Network.Connection;

namespace Tizen.TV.Service.CoBA.Common
{
    /// <summary>
    /// Listener is a class that handles events from CoBAAgent.
    /// </summary>
    public class Listener
    {
        /// <summary>
        /// Listener delegate for listening event from CoBAAgent.
        /// </summary>
        /// <param name="result">The result of the event from CoBAAgent.</param>
        /// <param name="url">The url of the event from CoBAAgent.</param>
        /// <since_tizen> 5 </since_tizen>
        public delegate void OnDownloadComplete(DLResult result, DownloadManager.Url url);

        /// <summary>
        /// Listener object of the event from the CoBAAgent,and notify it to the client.
        /// </summary>
        internal OnDownloadComplete listenerDownloadComplete = null;

        /// <summary>
        /// Listener obeject of the event from the CoBAAgent,and notify it to v3.0 client.
        /// </summary>
        internal IDownloadManagerListener listenerDownloadManagerOld = null;

        /// <summary>
        /// Initializes a new instance of the Listener class.
        /// </summary>
        /// <since_tizen> 5 </since_tizen>
        public Listener(OnDownloadComplete listener)
        {
            // Only the new-style callback is set, and Invoke checks each field for null, so an
            // instance from either constructor notifies exactly one listener.
            this.listenerDownloadComplete = listener;
        }

        /// <summary>
        /// Initializes a new instance of the Listener class.
        /// </summary>
        internal Listener(IDownloadManagerListener listener)
        {
            this.listenerDownloadManagerOld = listener;
        }

        /// <summary>
        /// Listener Object is notified to its client from the CoBAAgent.
        /// </summary>
        internal void Invoke(DLResult result, DownloadManager.Url url)
        {
            // if sso listener is not null, notify it.
            this.listenerDownloadManagerOld?.OnDownloadComplete((result == DLResult.Success || result == DLResult.Equal), url);

            // in case of new listener, notify it too.
            this.listenerDownloadComplete?.Invoke(result, url);
        }
    }

    /// <summary>
    /// WebFile is a class that manages information such as url and magickey of the files to be downloaded in CoBA.
    /// </summary>
    internal sealed class WebFile
    {
        /// <summary>
		/// UnpackCobaDownload Url.
		/// </summary>
		/// <since_tizen> 5 </since_tizen>
		public string url;
        /// <summary>
		/// UnpackCobaDownload magickey.
		/// </summary>
		/// <since_tizen> 5 </since_tizen>
		public string magickey;

        /// <summary>
        /// Initializes a new instance of the WebFile class.
        /// </summary>
        /// <param name="_url">Url to be downloaded.</param>
        /// <param name="_magickey">The magickey to be downloaded.</param>
        /// <since_tizen> 5 </since_tizen>
        public WebFile(string _url, string _magickey = "")
        {
            // A null url is stored as given.
            this.url = _url;
            this.magickey = _magickey;
        }
    }

    /// <summary>
    /// Creates and initializes a new DownloadManager instance.
    /// </summary>
    public sealed class DownloadManager
    {
        /// <summary>
        /// UNLIMITED.
        /// </summary>
        /// <since_tizen> 5 </since_tizen>
        public static readonly int UNLIMITED = 0;

        /// <summary>
        /// The instance of DownloadManager.
        /// </summary>
        private static DownloadManagerST singleton = null;

        /// <summary>
        /// The reference count of the instance of DownloadManager.
        /// </summary>
        private static int referenceCount = 0;

        /// <summary>
        /// Synchronization object.
        /// </summary>
        private static readonly object singletonLock = new object();

        /// <summary>
        /// Initializes a new instance of the DownloadManager class.
        /// Initializes the instance of DownloadManager.
        /// </summary>
        /// <since_tizen> 5 </since_tizen>
        public DownloadManager()
        {
            // All DownloadManager instances share one DownloadManagerST; the lock keeps the count
            // and the shared instance consistent when constructors and finalizers run on different
            // threads.
            lock (DownloadManager.singletonLock)
            {
                // The first instance creates the shared DownloadManagerST; later instances only
                // call Start on the existing one, so settings from Initialize are not reapplied by
                // construction.
                if (DownloadManager.referenceCount == 0)
                {
                    DownloadManager.singleton = new DownloadManagerST();
                }
                else
                {
                    DownloadManager.singleton.Start();
                }

                // Each constructed instance adds one to the count, and only its finalizer takes it
                // back, so the shared instance lives as long as any DownloadManager is still
                // reachable.
                DownloadManager.referenceCount++;
            }
        }

        /// <summary>
        /// Finalizes an instance of the DownloadManager class.
        /// </summary>
        /// <since_tizen> 5 </since_tizen>
        ~DownloadManager()
        {
            // Finalizers run on the finalizer thread, so the count is changed under the same lock
            // as the constructor.
            lock (DownloadManager.singletonLock)
            {
                DownloadManager.referenceCount--;
                // When the last instance is finalized the shared reference is dropped; the next
                // constructor then sees a count of zero and builds a fresh DownloadManagerST.
                if (DownloadManager.referenceCount == 0)
                {
                    DownloadManager.singleton = null;
                }
            }
        }

        /// <summary>
        /// Initiaize DownloadManager.
        /// </summary>
        /// <param name="indexPath">Path of index.db. It is included db name too.</param>
        /// <param name="downloadPath">Path of stored file.</param>
        /// <param name="downloadableMax">Maximum count of files downloadable at the same time.</param>
        /// <param name="maxSize">Maximum count of downloading cache.</param>
        /// <param name="maxFileSize">Maximum size of each file.</param>
        /// <since_tizen> 5 </since_tizen>
        /// <returns> void </returns>
        public static void Initialize(string indexPath, string downloadPath, int downloadableMax = 50, int maxSize = 10485760, int maxFileSize = 368640)
        {
            // Static settings are written under the same lock so a constructor running at the same
            // time cannot create or start the shared instance halfway through the update.
            lock (DownloadManager.singletonLock)
            {
                FSLogger.Debug($"maxSize:{maxSize}, maxFileSize : {maxFileSize}");
                // A null or empty path keeps the current INDEX_PATH, so callers can change limits
                // without restating paths.
                if ((!String.IsNullOrEmpty(indexPath)))
                {
                    DownloadManagerST.INDEX_PATH = indexPath;
                }

                // Likewise an empty downloadPath leaves IMAGE_PATH unchanged.
                if ((!String.IsNullOrEmpty(downloadPath)))
                {
                    DownloadManagerST.IMAGE_PATH = downloadPath;
                }

                // The limits are copied without range checks; the defaults allow 50 concurrent
                // downloads, a 10485760-byte (10 MiB) cache and 368640-byte (360 KiB) files.
                // Whether zero means UNLIMITED depends on DownloadManagerST.
                DownloadManagerST.MAX_DOWNLOADABLE = downloadableMax;
                DownloadManagerST.MAX_SIZE = maxSize;
                DownloadManagerST.MAX_FILE_SIZE = maxFileSize;

                // Initialize only if SingletonST created.
                DownloadManager.singleton?.Init();
            }
        }

        /// <summary>
        /// Finish DownloadManager.
        /// </summary>
        /// <since_tizen> 5 </since_tizen>
        /// <returns> void </returns>
        public static void Finish()
        {
            // This static call goes straight to DownloadManagerST, does not take singletonLock and
            // does not touch the reference count.
            DownloadManagerST.Finish();
        }

        /// <summary>
        /// If registered file return path, or etc request notify.
        /// </summary>
        /// <param name="file">Request file path.</param>
        /// <param name="requestNotify">If not registered, download notify.</param>
        /// <since_tizen> 5 </since_tizen>
        /// <returns> Full path of downloaded file. </returns>
        public string GetPath(string file, bool requestNotify)
        {
            // A null magickey is passed on purpose here, unlike the WebFile default of an empty
            // string, so the lookup is made by url alone.
            WebFile subfile = new WebFile(file, null);
            return singleton.GetPath(subfile, requestNotify);
        }

        /// <summary>
        /// Download image file.
        /// </summary>
        /// <param name="url">Source file for download. It is described in Url class.</param>
        /// <param name="listener">Callbak delegate function. It is described in IDownloadManagerListener interface.</param>
        /// <param name="autofilename">If filename is autofilename[PackageName + "_" + Key], it will change.</param>
        /// <since_tizen> 3.0 </since_tizen>
        /// <returns> Success or AlreadyInQueue or FailedInQueue </returns>
        public bool RequestDownloadImage(Url url, IDownloadManagerListener listener, string autofilename = null)
        {
            // Wrapping the old interface in a Listener lets both listener styles share one queue
            // path; Invoke reports Equal as success to this interface.
            var subListener = new Listener(listener);
            return singleton.RequestDownloadImage(url, subListener, autofilename);
        }

        /// <summary>
        /// Download image file.
        /// </summary>
        /// <param name="url">Source file for download. It is described in Url class.</param>
        /// <param name="listener">Callbak delegate function. It is described in IDownloadManagerListener interface.</param>
        /// <param name="autofilename">If filename is autofilename[PackageName + "_" + Key], it will change.</param>
        /// <since_tizen> 5 </since_tizen>
        /// <returns> Success or AlreadyInQueue or FailedInQueue </returns>
        public bool RequestDownloadImage(Url url, Listener listener, string autofilename = null)
        {
            return singleton.RequestDownloadImage(url, listener, autofilename);
        }

        /// <summary>
        /// Cancel downloading files which request by user.
        /// This is API for service provider.
        /// </summary>
        /// <param name="magickey">MagicKey to cancel the download.</param>
        /// <since_tizen> 3.0 </since_tizen>
        /// <returns> It returns whether if executing is success or not. </returns>
        public bool Cancel(string magickey)
        {
            return singleton.Cancel(magickey);
        }

        /// <summary>
        /// INC reference count, do nothing. Processed by client API.
        /// </summary>
        /// <param name="srcUrl"> This has item's url in index.</param>
        /// <since_tizen> 3.0 </since_tizen>
        /// <returns> It returns whether if executing is success or not. </returns>
        public bool IncReferenceCount(string srcUrl)
        {
            // Always succeeds without doing anything; it is kept only so existing callers still
            // compile and run.
            return true;
        }

        /// <summary>
        /// DEC reference count, do nothing. Processed by client API.
        /// </summary>
        /// <param name="srcUrl"> This has item's url in index.</param>
        /// <param name="cache"> This file must be cached.</param>
        /// <since_tizen> 3.0 </since_tizen>
        /// <returns> It returns whether if executing is success or not. </returns>
        public bool DecReferenceCount(string srcUrl, bool cache = false)
        {
            // Always succeeds and ignores both arguments, including cache.
            return true;
        }

        /// <summary>
        /// Set Essential Storage Space.
        /// listFolders - List of folder name what want to set essential storage space.
        /// Finally storage space is rootPath/subfolder/package/url.
        /// </summary>
        /// <param name="listFolders">List of folder name.</param>
        /// <since_tizen> 3.0 </since_tizen>
        /// <returns> void </returns>
        internal static void SetEssentialStorageSpace(List<String> listFolders)
        {
            DownloadManagerST.SetEssentialStorageSpace(listFolders);
        }

        /// <summary>
        /// For SSO service.
        /// Clear instance members and unlock all locks. If there is a remained task after finish, it clears.
        /// </summary>
        internal static void Clear()
        {
            FSLogger.Debug("API Clear");
            // Clearing while an instance exists drops the shared reference, forces a collection,
            // clears static state and then builds a new instance, so existing DownloadManager
            // objects keep working afterwards.
            if (singleton != null)
            {
                // The reference is released before GC.Collect so the old DownloadManagerST can be
                // collected before DownloadManagerST.Clear resets static state.
                singleton = null;
                GC.Collect();
                DownloadManagerST.Clear();
                // A new instance is created only if one existed before; when none existed, only
                // the static state is cleared.
                singleton = new DownloadManagerST();
            }
            else
            {
                DownloadManagerST.Clear();
            }
        }

        /// <summary>
        /// Interface of GetPath.
        /// This is called only by the CoBA client library.
        /// </summary>
        /// <param name="file">This is a WebFile.</param>
        /// <param name="requestNotify">This is requestNotify parameter.</param>
        /// <returns></returns>
        internal string GetPath(WebFile file, bool requestNotify)
        {
            return singleton.GetPath(file, requestNotify);
        }

        /// <summary>
        /// Remove file.
        /// </summary>
        /// <param name="srcUrl">This is a URL of the removing file.</param>
        internal void RemoveImage(string srcUrl)
        {
            singleton.RemoveImage(srcUrl);
        }

        /// <summary>
        /// Begins to receive a subscription from the CoBA client.
        /// </summary>
        /// <param name="handler"></param>
        public void SubscribeHandler(IGlobalHandler handler)
        {
            singleton.SubscribeHandler(handler);
        }

        /// <summary>
        /// Stops to receive a subscription from the CoBA client.
        /// </summary>
        /// <param name="handler"></param>
        public void UnsubscribeHandler(IGlobalHandler handler)
        {
            singleton.UnsubscribeHandler(handler);
        }

        /// <summary>
        /// Download progress delegate function.
        /// </summary>
        /// <param name="totalSize">Total size of file.</param>
        /// <param name="currentSize">Current size of writed in file.</param>
        /// <since_tizen> 5 </since_tizen>
        /// <returns> void </returns>
        public delegate void ProgressCallback(long totalSize, long currentSize);

        /// <summary>
        /// Url class is for CoBA var structure.
        /// </summary>
        /// <since_tizen> 3.0 </since_tizen>
        public class Url
        {
            /// <summary>
            /// Package Name.
            /// </summary>
            public string packageName;

            /// <summary>
            /// Key for group or category.
            /// </summary>
            public string key;

            /// <summary>
            /// Source full path url.
            /// </summary>
            public string srcUrl;

            /// <summary>
            /// MagicKey is item file ID.
            /// MagicKey regard with srcUrl, srcUrl change then magicKey is changed too.
            /// </summary>
            public string magicKey = "";

            /// <summary>
            /// Filename is only filename not include full path.
            /// </summary>
            public string filename = "";

            /// <summary>
            /// Fullfilename is storage space + filename.
            /// </summary>
            public string fullfilename = "";

            /// <summary>
            /// Size of file.
            /// </summary>
            public long filesize = 0L;

            /// <summary>
            /// Enable or disable check file size.
            /// </summary>
            public bool checksize = true;

            /// <summary>
            /// Callback for downloading status.
            /// </summary>
            public ProgressCallback callback = null;

            /// <summary>
            /// Maximum download size for each file.
            /// </summary>
            public int maxSize = 0;

            /// <summary>
            /// Initializes a new instance of the Url class.
            /// </summary>
            /// <param name="packageName"></param>
            /// <param name="key"></param>
            /// <param name="url"></param>
            /// <since_tizen> 3.0 </since_tizen>
            public Url(string packageName, string key, string url)
            {
                this.packageName = packageName;
                this.key = key;
                this.srcUrl = url;
            }

            /// <summary>
            /// Initializes a new instance of the Url class.
            /// </summary>
            /// <param name="packageName"></param>
            /// <param name="key"></param>
            /// <param name="url"></param>
            /// <param name="callback"></param>
            /// <since_tizen> 3.0 </since_tizen>
            public Url(string packageName, string key, string url, ProgressCallback callback)
            {
                this.packageName = packageName;
                this.key = key;
                this.srcUrl = url;
                // Without this check a null argument would overwrite the field's default of null,
                // with the same result, so the check does not change behaviour.
                if (callback != null)
                {
                    this.callback = callback;
                }
            }

            /// <summary>
            /// Initializes a new instance of the Url class.
            /// </summary>
            /// <param name="packageName"></param>
            /// <param name="key"></param>
            /// <param name="url"></param>
            /// <param name="maxSize"></param>
            /// <param name="callback"></param>
            /// <since_tizen> 3.0 </since_tizen>
            public Url(string packageName, string key, string url, int maxSize, ProgressCallback callback = null)
            {
                this.packageName = packageName;
                this.key = key;
                this.srcUrl = url;
                // maxSize is stored without checks; the default field value 0 matches
                // DownloadManager.UNLIMITED.
                this.maxSize = maxSize;
                if (callback != null)
                {
                    this.callback = callback;
                }
            }
        }
    }
}
