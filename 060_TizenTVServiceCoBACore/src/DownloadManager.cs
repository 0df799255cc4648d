using System;
using System.Collections.Generic;
using System.Linq;
using Tizen.TV.Service.CoBA.Common;

namespace Tizen.TV.Service.CoBA.Core
{
    /// <summary>
    /// @brief An API class for image downloader management \n
    /// \n
    /// This class provides the function of image download, the deletion according to its situation, and management of it.
	
	/// @since_tizen 5.0
    /// </summary>
    public sealed class DownloadManager
    {
        /// <summary>
        /// Shared backend behind every DownloadManager wrapper; null until the first wrapper is
        /// constructed and again after the last is finalized or Clear runs with no wrapper.
        /// </summary>
        private static DownloadManagerST singleton = null;
        /// <summary>
        /// Number of live DownloadManager wrappers; guarded by singletonLock in the constructor and
        /// finalizer.
        /// </summary>
        private static int referenceCount = 0;
        static readonly object singletonLock = new object();

        /// <summary>
        /// @brief Url class that stores the URL of the file.
        /// @since_tizen 5.0
        /// </summary>
        public class Url
        {
            public string packageName;
            public string key;
            public string srcUrl;
            /// <summary>
            /// Kept empty unless set; the note says it must not contain a URL.
            /// </summary>
            public string magicKey = "";     //for frame downloader. (URL must not be contained)
            /// <summary>
            /// Captured when the Url is created, so a later Initialize call with a new downloadPath
            /// does not change Urls that already exist.
            /// </summary>
            public string filepath = DownloadManagerST.IMAGE_PATH;
            public string filename = null;
            public string fullfilename = "";
            public long filesize = 0;
            public bool checksize = true;
            public ProgressCallback callback = null;
            /// <summary>
            /// Zero selects the default limit; the third constructor is the only one that sets it.
            /// </summary>
            public int maxSize = 0;  //0:default, web:max. ;
            /// <summary>
            /// @brief Constructor. Sets the url and its related information.
            /// </summary>
            /// <param name="packageName">Caller application package name</param>
            /// <param name="key">Key to access file</param>
            /// <param name="url">Source URL</param>
            /// <param name="filename">Optional filename. If this value is null, system will generate name using hash value of URL. ex) 54b53072540eeeb8f8e9343e71f28176.img</param>
            /// <param name="filepath">Optional filepath. If this value is null, filepath will be system's default path.</param>
            /// <since_tizen 5.0 </since_tizen>
            public Url(string packageName, string key, string url, string filename = null, string filepath = null)
            {
                this.packageName = packageName;
                this.key = key;
                this.srcUrl = url;
                if (filepath != null) { this.filepath = filepath; }
                if (filename != null) { this.filename = filename; }
            }

            /// <summary>
            /// @brief Constructor. Sets the url and its related information with progress callback.
            /// </summary>
            /// <param name="packageName">Caller application package name</param>
            /// <param name="key">Key to access file</param>
            /// <param name="url">Source URL</param>
            /// <param name="callback">Progress callback function</param>
            /// <param name="filename">Optional filename. If this value is null, system will generate name using hash value of URL. ex) 54b53072540eeeb8f8e9343e71f28176.img</param>
            /// <param name="filepath">Optional filepath. If this value is null, filepath will be system's default path.</param>
            /// <since_tizen 5.0 </since_tizen>
            public Url(string packageName, string key, string url, ProgressCallback callback, string filename = null, string filepath = null)
            {
                this.packageName = packageName;
                this.key = key;
                this.srcUrl = url;
                if (filepath != null) { this.filepath = filepath; }
                if (filename != null) { this.filename = filename; }
                if (callback != null) { this.callback = callback; }
            }

            /// <summary>
            /// @brief Constructor. Sets the url and its related information with progress callback.
            /// </summary>
            /// <param name="packageName">Caller application package name</param>
            /// <param name="key">Key to access file</param>
            /// <param name="url">Source URL</param>
            /// <param name="maxSize">Maximum download size limit data percentage of remaining space</param>
            /// <param name="callback">Progress callback function</param>
            /// <param name="filename">Optional filename. If this value is null, system will generate name using hash value of URL. ex) 54b53072540eeeb8f8e9343e71f28176.img</param>
            /// <param name="filepath">Optional filepath. If this value is null, filepath will be system's default path.</param>
            /// <since_tizen 5.0 </since_tizen>
            public Url(string packageName, string key, string url, int maxSize, ProgressCallback callback = null, string filename = null, string filepath = null)
            {
                this.packageName = packageName;
                this.key = key;
                this.srcUrl = url;
                this.maxSize = maxSize;
                if (filepath != null) { this.filepath = filepath; }
                if (filename != null) { this.filename = filename; }
                if (callback != null) { this.callback = callback; }
            }
        }

        /// <summary>
        /// @brief create DownloadManager Thread.
		/// @since_tizen 5.0
        /// </summary>
        public DownloadManager()
        {
            // Every DownloadManager instance shares one DownloadManagerST; the first constructed
            // instance creates it and later ones only bump referenceCount under the same lock.
            lock (singletonLock)
            {
                if (referenceCount == 0){
                    singleton = new DownloadManagerST();
                }
                referenceCount++;
            }
        }

        /// <summary>
        /// @brief destroy DownloadManager Thread.
		/// @since_tizen 5.0
        /// </summary>
        ~DownloadManager()
        {
            // Runs on the finalizer thread at a time the GC picks, so the shared instance is
            // dropped only after the last wrapper is collected, not when callers stop using it.
            lock (singletonLock)
            {
                referenceCount--;
                // When the count reaches zero the static is cleared; a DownloadManager constructed
                // afterwards creates a fresh DownloadManagerST because the count starts again from
                // zero.
                if (referenceCount == 0)
                {
                    singleton = null;
                }
            }
        }

        /// <summary>
        /// @brief
        /// The callback prototype function.
		/// @since_tizen 5.0
        /// </summary>
        /// <param name="totalSize">Total size of file</param>
        /// <param name="currentSize">Downloaded file size</param>
        public delegate void ProgressCallback(long totalSize, long currentSize);

        /// <summary>
        /// @brief
        /// This function is an initialize function of DownloadManager. \n
        /// using Tizen.TV.UIFW.UIConfig API is recommended.
        /// \n
        /// @param[in]  indexPath		the directory path of the local storage for CoBA
        /// @param[in]  downloadPath		the directory path of the local storage for CoBA
        /// @param[in]  downloadableMax		the  number of maximum limited downloadable images
        /// @param[in]  maxSize		maximum downloadable size
		/// @since_tizen 5.0
        /// </summary>
        public static void Initialize(string indexPath, string downloadPath, int downloadableMax = 50, int maxSize = 31457280, int maxFileSize = 368640)
        {
            lock (singletonLock)
            {
                FSLogger.Debug(string.Format("maxFileSize : {0}", maxFileSize));

				// A null or empty path keeps the current directory, so callers can change only the
				// limits.
				if (string.IsNullOrEmpty(indexPath) == false)
				{
					DownloadManagerST.INDEX_PATH = indexPath;
				}

				if (string.IsNullOrEmpty(downloadPath) == false)
				{
					DownloadManagerST.IMAGE_PATH = downloadPath;
				}
                
                // The limits are written to statics without range checks, so zero or negative
                // values go through as given.
                DownloadManagerST.MAX_DOWNLOADABLE = downloadableMax;
                DownloadManagerST.MAX_SIZE = maxSize;
                DownloadManagerST.MAX_FILE_SIZE = maxFileSize;

                // Only the per-file limit is pushed to a live instance; when no instance exists
                // yet the static value set just above is used by whichever instance is created
                // later.
                singleton?.SetMaxFileSize(maxFileSize);
            }
        }

        /// <summary>
        /// @brief call at FbService termination by AppRemote...
        /// </summary>
        internal static void Finish()
        {
            DownloadManagerST.Finish();
        }

        /// <summary>
        /// @brief
        /// Get the image file path
        /// 
        /// @param[in]  file		image file path
        /// @return		file path
        ///
		/// @since_tizen 5.0
        /// </summary>
        public string GetPath(string file, bool requestNotify)
        {
            // Dereferences singleton without a null check, so every instance method here needs the
            // shared backend to exist; this holds while this wrapper is alive, since its own
            // constructor created or counted it.
            return singleton.GetPath(new WebFile(file), requestNotify);
        }

        /// <summary>
        /// @brief
        /// Request to download image from URL. \n
        /// Image will be downloaded asynchronously. If download is successfull, listener will call NotifyDownloadDone() method that is previously registered as a listener. \n
        /// If broadcasting is working, image is downloaded from broadcasting. If download is failed, CoBA will try to download from the URL.\n\n
        /// 3rd party can perform operation in the customized bpi if you want to download image from persistant layer except the case that we download from the broadcasting.
        /// @param[in]  Url 		
        /// @param[in]  listener 		Listener object ust implement IDownloadManagerListener
        /// @param[in]  autofilename 	Ignored, and deprecated since 2.4
        /// @return		bool return
        ///
		/// @since_tizen 5.0
        /// </summary>
        public bool RequestDownloadImage(Url url, IDownloadManagerListener listener, string autofilename=null)
        {
            // autofilename is passed on unchanged even though it is documented as ignored.
            return singleton.RequestDownloadImage(url, listener, autofilename);
        }

        /// <summary>
        /// @brief  Increase reference count if the image is use by the application
        /// 
        /// @param[in]  srcUrl 		Source URL
        /// @return bool return
        ///
		/// @since_tizen 5.0
        /// </summary>
        public bool IncReferenceCount(string srcUrl)
        {   
            return singleton.IncReferenceCount(srcUrl);
        }

        /// <summary>
        /// @brief  Decrease reference count if the image is not use by the application
        ///
        /// @param[in]	srcUrl 		Source URL
        /// @return bool return
        ///
        /// @since_tizen 5.0
        /// </summary>
        public bool DecReferenceCount(string srcUrl, bool cache = false)
        {
            return singleton.DecReferenceCount(srcUrl, cache);
        }

        /// <summary>
        /// @brief
        /// Set the folders that are kept as essential storage space.
        /// </summary>
        internal static void SetEssentialStorageSpace(List<string> listFolders)
        {
            DownloadManagerST.SetEssentialStorageSpace(listFolders);
        }

        /// <summary>
        /// @brief
        /// Clear all components, which are cached from image downloader service.
        /// </summary>
        internal static void Clear()
        {
            // Guarded by singletonLock, so it cannot interleave with the constructor, finalizer
            // and Initialize.
            FSLogger.Debug("API Clear");
            lock (singletonLock)
            {
                if (singleton != null)
                {
                    // The reference is dropped and a collection is forced before
                    // DownloadManagerST.Clear, so the old instance is unreachable from here while the
                    // shared state is wiped.
                    singleton = null;
                    System.GC.Collect();
                    DownloadManagerST.Clear();
                    // A fresh instance is created after the wipe so existing wrappers keep a usable
                    // backend; referenceCount is left as is, since the same wrappers still hold it.
                    singleton = new DownloadManagerST();
                }
                else
                {
                    // With no live instance only the static state is cleared and singleton stays null.
                    DownloadManagerST.Clear();
                }
            }
        }

        /// <summary>
        /// @brief
        /// Get the image file path
        /// </summary>
        internal string GetPath(WebFile file, bool requestNotify)
        {
            return singleton.GetPath(file, requestNotify);
        }

        /// <summary>
        /// @brief
        /// Delete the image file path
        /// </summary>
        internal void RemoveImage(string srcUrl)
        {
            singleton.RemoveImage(srcUrl);
        }

        /// <summary>
        /// Forwards to the shared instance; which images count as unnecessary is decided there.
        /// </summary>
        internal void RemoveUnnecessaryImage()
        {
            singleton.RemoveUnnecessaryImage();
        }

        /// <summary>
        /// Handlers are registered on the current shared instance, so a Clear that replaces it
        /// leaves them attached to the dropped one.
        /// </summary>
        internal void SubscribeHandler(IGlobalHandler handler)
        {
            singleton.SubscribeHandler(handler);
        }

        internal void UnsubscribeHandler(IGlobalHandler handler)
        {
            singleton.UnsubscribeHandler(handler);
        }

        internal void SubscribeHandler(ICheckRemoveHandler handler)
        {
            singleton.SubscribeHandler(handler);
        }

        internal void UnsubscribeHandler(ICheckRemoveHandler handler)
        {
            singleton.UnsubscribeHandler(handler);
        }

        internal bool CheckFileValidation()
        {
            return singleton.CheckFileValidation();
        }
    }
}
