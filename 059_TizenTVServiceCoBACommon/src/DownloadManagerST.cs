/*
 * Keeps a disk cache of downloaded images keyed by source URL, with a second key (the magic key)
 * that lets a changed URL reuse an existing file. hashImageObject maps each URL to its local file,
 * a recency stamp and a size. RequestDownloadImage limits how many downloads run at once and parks
 * the rest in listBuffer. It merges repeat requests for a URL already in flight through the
 * downloading map, then hands the work to FileDownloader with a ResultCallback. OnResult updates
 * the map and posts CbResult through FSEventManager; CbResult frees the slot, starts parked
 * requests and notifies every listener. The counters and map are written to disk by one static
 * background worker, and once the total size reaches MAX_SIZE the oldest entries are evicted.
 */
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.IO;
using System.Threading;

namespace Tizen.TV.Service.CoBA.Common
{
    /// <summary>
    /// Registers itself with FSLogger in the constructor and unregisters in the finalizer. State
    /// shared between threads is guarded by two locks: tsLock for the map, counters, activityCount
    /// and listBuffer, and downloadingLock for the in-flight map. Where both are held, tsLock is
    /// always taken first.
    /// </summary>
    class DownloadManagerST : FSLogger.IExceptionLog
    {
        /// <summary>
        /// Upper bound for activityCount. A request made while this many downloads are running is
        /// parked in listBuffer instead of being started.
        /// </summary>
        internal static int MAX_DOWNLOADABLE = 16;
        /// <summary>
        /// Byte limit compared against the cached image files plus the listFolders trees after
        /// every list save. When it equals DownloadManager.UNLIMITED, the size check and eviction
        /// are skipped entirely.
        /// </summary>
        internal static int MAX_SIZE = 10485760; // set default size 10485760 : 10Mb
        /// <summary>
        /// Handed to FileDownloader as its MaxFileSize when Init runs, so a change takes effect
        /// only on the next Init.
        /// </summary>
        internal static int MAX_FILE_SIZE = 368640; //360 Kb
        /// <summary>
        /// FILE_INDEX and FILE_FILES append a bare file name to this value with no separator of
        /// their own.
        /// </summary>
        internal static String INDEX_PATH = DB.PATH_DATA;
        /// <summary>
        /// Created by CreateFolder and deleted recursively by ClearFiles.
        /// </summary>
        internal static String IMAGE_PATH = DB.PATH_SHARED_TRUSTED + "/data/image/";
        /// <summary>
        /// Deleted recursively and recreated on every Init, so nothing in it survives a restart of
        /// the manager.
        /// </summary>
        internal static String IMAGE_SUB_PATH = "/run/user/5001/" + DB.PACKAGE_NAME + "/data/image/";

        /// <summary>
        /// Static list of directory trees whose total size counts against MAX_SIZE, set through
        /// SetEssentialStorageSpace. While it is null, that share counts as zero.
        /// </summary>
        private static List<String> listFolders = null;

        /// <summary>
        /// One cache record. These are the values that SaveInStorage serializes to JSON and
        /// LoadList reads back.
        /// </summary>
        public class ImageObject
        {
            /// <summary>
            /// Local file path, taken from url.fullfilename when Save runs; it is not the remote
            /// URL.
            /// </summary>
            public String uri;
            /// <summary>
            /// Second lookup key. GetPath and RequestDownloadImage move a record to a new URL when
            /// the magic keys match; an empty key never matches.
            /// </summary>
            public String magicKey;
            /// <summary>
            /// Recency stamp from AllocSequence; eviction removes the lowest first. LoadList resets
            /// every loaded record to 0, so entries never touched since loading are evicted before
            /// any stamped one.
            /// </summary>
            public int sequence;
            /// <summary>
            /// Filled in only by RemoveUnnecessaryImage, so the sorted list can pass each record's
            /// dictionary key to RemoveImage.
            /// </summary>
            public String key;
            public bool dirty = true;
            /// <summary>
            /// Stays -1 until CalculateTotalSumOfImages finds the file on disk. Save creates a new
            /// record, so each re-download starts again at -1.
            /// </summary>
            public long size = -1;

            public ImageObject(string _uri, string _magicKey)
            {
                uri = _uri;
                magicKey = _magicKey;
            }

            public override string ToString()
            {
                return string.Format("ImageObject {0} SEQ:{1}", uri?.ToString(), sequence);
            }
        }

        /// <summary>
        /// Observers told about removals and finished downloads. The list is changed and iterated
        /// without a lock.
        /// </summary>
        private List<IGlobalHandler> listGlobalHandler = new List<IGlobalHandler>();

        private FileDownloader fileDownloader = null;

        /// <summary>
        /// Counter behind generated file names: AllocIndex turns 41 into 42 and the file becomes
        /// "42.png". Stored in the index file.
        /// </summary>
        private int index_index = 0;
        /// <summary>
        /// Counter behind AllocSequence's recency stamps. Stored in the index file next to
        /// index_index.
        /// </summary>
        private int index_timeindex = 0;
        /// <summary>
        /// LoadList wipes all cached state when this is false. Only its initializer assigns it in
        /// this class.
        /// </summary>
        private bool FilesValidation = true;

        /// List of images that remain in the storage
        private Dictionary<string, ImageObject> hashImageObject = new Dictionary<string, ImageObject>();


        // download in progress

        private Dictionary<String, List<Listener>> downloading = new Dictionary<String, List<Listener>>();

        private FSPowerManager pm = new FSPowerManager();
        /// <summary>
        /// Number of downloads handed to fileDownloader whose CbResult has not run yet. It is
        /// incremented in RequestDownloadImage and decremented in CbResult, both under tsLock.
        /// </summary>
        protected int activityCount = 0;
        protected readonly object tsLock = new object();
        protected readonly object downloadingLock = new object();

        /// <summary>
        /// Static, so every instance shares one save thread: Start creates it only when none
        /// exists, and Finish stops it for all instances.
        /// </summary>
        private static WorkerThreadSave worker = null;

        /// <summary>
        /// Each flag is set when a save callback is posted to FSEventManager and cleared when that
        /// callback runs. Any number of changes before then cause a single post.
        /// </summary>
        private bool flagIndexDirty = false;
        private bool flagDirty = false;

        /// <summary>
        /// Requests parked because MAX_DOWNLOADABLE was reached. They are inserted at index 0 and
        /// taken from index 0, so the most recently parked request starts first.
        /// </summary>
        public List<DownloadBuffer> listBuffer = new List<DownloadBuffer>();

        internal void SubscribeHandler(IGlobalHandler handler)
        {
            listGlobalHandler.Add(handler);
        }

        internal void UnsubscribeHandler(IGlobalHandler handler)
        {
            listGlobalHandler.Remove(handler);
        }

        /// <summary>
        /// Null entries are skipped here. NotifyDownloadComplete below has no such check.
        /// </summary>
        protected void NotifyRemove(String url)
        {
            foreach (IGlobalHandler handler in listGlobalHandler)
            {
                if (handler == null)
                {
                    continue;
                }
                handler.OnRemove(url);
            }
        }

        protected void NotifyDownloadComplete(DownloadManager.Url url, DLResult success)
        {
            foreach (IGlobalHandler handler in listGlobalHandler)
            {
                handler.OnDownloadComponet(url, success);
            }
        }

        /// <summary>
        /// Start comes before Init so that the shared worker exists by the time save callbacks
        /// posted during Init (for example by LoadIndex) run and call into it.
        /// </summary>
        public DownloadManagerST()
        {
            using (CheckTime ck = new CheckTime("DownloadManagerST:Constructor"))
            {
                Start();
                Init();
                FSLogger.RegisterException(this);
            }
        }

        /// <summary>
        /// Finish is static, so finalizing any one instance stops and clears the worker that all
        /// instances share.
        /// </summary>
        ~DownloadManagerST()
        {
            Finish();
            FSLogger.UnregisterException(this);
            FSLogger.Debug("Destructor");
            lock (tsLock)
            {
                hashImageObject = null;
            }
            pm = null;
            lock (downloadingLock)
            {
                downloading = null;
            }
        }

        /// <summary>
        /// Order matters: LoadIndex restores the counters before LoadList. On failure, LoadList
        /// resets those counters together with the files. Any exception is logged and not rethrown,
        /// so construction still completes.
        /// </summary>
        public void Init()
        {
            try
            {
                FSLogger.Error(String.Format("DownloadManagerST Init : MAX_FILE_SIZE:{0}, IMAGE_PATH:{1}, IMAGE_SUB_PATH:{2}", MAX_FILE_SIZE, IMAGE_PATH, IMAGE_SUB_PATH));
                // A repeated Init keeps the existing downloader and only applies the current
                // MAX_FILE_SIZE.
                if (fileDownloader == null)
                {
                    fileDownloader = new FileDownloader(MAX_FILE_SIZE);
                }
                else
                {
                    fileDownloader.MaxFileSize = MAX_FILE_SIZE;
                }

                try
                {
                    // A recursive delete of a directory that does not exist throws. That case is
                    // expected on a first run and is only logged at debug level.
                    Directory.Delete(IMAGE_SUB_PATH, true);
                }
                catch (Exception e)
                {
                    FSLogger.Debug("Can't file path: " + e.Message);
                }
                CreateFolder();
                LoadIndex();
                LoadList();
            }
            catch (Exception e)
            {
                FSLogger.Exception(e);
            }
        }

        /// <summary>
        /// Stop wakes the worker and joins it. Clearing the field lets a later Start create a new
        /// thread, and makes a second Finish do nothing.
        /// </summary>
        public static void Finish()
        {
            FSLogger.Debug("");

            worker?.Stop();
            worker = null;
        }

        internal void Start()
        {
            if (worker == null)
            {
                FSLogger.Debug("Create worker");
                worker = new WorkerThreadSave();
                worker.Start(this);
            }
        }

        /// <summary>
        /// Not locked itself. Every caller in this class (SaveSequence, Save, GetPath) already
        /// holds tsLock.
        /// </summary>
        private int AllocSequence()
        {
            index_timeindex++;
            return index_timeindex;
        }

        /// <summary>
        /// Only stamps a record that already exists; an unknown URL is ignored.
        /// </summary>
        protected void SaveSequence(DownloadManager.Url url)
        {
            lock (tsLock)
            {
                if (hashImageObject.ContainsKey(url.srcUrl))
                {
                    hashImageObject[url.srcUrl].sequence = AllocSequence();
                }
            }
        }

        /// <summary>
        /// Replaces any record for the URL with a new one built from url.fullfilename and
        /// url.magicKey. The new record has a fresh stamp and size -1, then a list save is
        /// scheduled once until its callback runs.
        /// </summary>
        protected void Save(DownloadManager.Url url)
        {
            lock (tsLock)
            {

                if (hashImageObject.ContainsKey(url.srcUrl))
                {
                    FSLogger.Debug("Remove url: " + url.srcUrl);
                    hashImageObject.Remove(url.srcUrl);
                }

                hashImageObject.Add(url.srcUrl, new ImageObject(url.fullfilename, url.magicKey));
                hashImageObject[url.srcUrl].sequence = AllocSequence();

                if (!flagDirty)
                {
                    flagDirty = true;
                    FSEventManager.Send<FSEventManager.Object>(CbSaveList, new FSEventManager.Object(this), FSEventManager.Priority.Low);
                }
            }
        }

        /// <summary>
        /// Runs later from the FSEventManager queue. Clearing the flag first means a Save that
        /// happens after this point posts again rather than being lost.
        /// </summary>
        private static void CbSaveList(FSEventManager.Object o)
        {
            DownloadManagerST st = (DownloadManagerST)o.userdata;
            st.flagDirty = false;
            worker.RequestSaveList();
        }

        /// <summary>
        /// Writes the whole snapshot as indented JSON, with up to five attempts 10 ms apart. The
        /// first four failures are logged as errors; the fifth is logged as an exception and the
        /// file is left as the failed write left it.
        /// </summary>
        private void SaveInStorage(Dictionary<String, ImageObject> dic)
        {
            for (int attempt = 0; attempt < 5; attempt++)
            {
                try
                {
                    using (FSStreamWriter fssw = new FSStreamWriter(FILE_FILES))
                    {
                        var json = JsonConvert.SerializeObject(dic, Formatting.Indented);
                        fssw.WriteLine(json);
                    }
                }
                catch (Exception e)
                {
                    if (attempt == 4)
                    {
                        FSLogger.Exception(e);
                    }
                    else
                    {
                        FSLogger.Error(e);
                        Thread.Sleep(10);
                    }
                    continue;
                }
                break;
            }
        }

        /// <summary>
        /// Sums the lengths of the files that exist and stores each length in its record. The
        /// dictionary copy shares ImageObject instances with hashImageObject, so the live records
        /// get the sizes too. Empty paths and missing files add nothing.
        /// </summary>
        private long CalculateTotalSumOfImages(Dictionary<String, ImageObject> dic)
        {

            long size = 0;

            foreach (var inPair in dic)
            {
                try
                {
                    if (string.IsNullOrEmpty(inPair.Value.uri))
                    {
                        continue;
                    }
                    FileInfo fi = new FileInfo(inPair.Value.uri);
                    if (fi.Exists)
                    {
                        size += fi.Length;
                        inPair.Value.size = fi.Length;
                    }
                }
                catch (Exception e)
                {
                    FSLogger.Exception(e);
                }
            }
            return size;
        }

        /// <summary>
        /// Walks each tree in listFolders breadth first and sums every file's length. For example,
        /// a folder with files of 100 and 200 bytes and a subfolder with one 50-byte file gives
        /// 350. Any exception ends the whole walk and returns the partial sum.
        /// </summary>
        private long CalculateNecessarySize()
        {
            if (listFolders == null)
            {
                return 0;
            }

            long size = 0;
            try
            {
                long start = FSLogger.CurrentTime();

                List<string> buffer = new List<string>();

                foreach (string folder in listFolders)
                {
                    buffer.Add(folder);
                    FSLogger.Debug("folderlist - " + folder);

                    while (buffer.Count > 0)
                    {
                        string dir = buffer[0];

                        string[] files = Directory.GetFiles(dir, "*");
                        foreach (string file in files)
                        {
                            FileInfo fi = new FileInfo(file);
                            size += fi.Length;
                        }
                        buffer.RemoveAt(0);

                        string[] dirs = Directory.GetDirectories(dir);
                        foreach (string subdir in dirs)
                        {
                            FSLogger.Debug("subdir - " + subdir);
                            buffer.Add(subdir);
                        }

                        // This break leaves only the loop for the current folder. Directories
                        // still queued are walked with the next folder. Because size only grows
                        // and start is not reset, each later folder then stops after one
                        // directory.
                        if (size > MAX_SIZE || FSLogger.CurrentTime() - start > 10 * 1000)
                        {
                            break;
                        }
                    }
                }
            }
            catch (Exception e)
            {
                FSLogger.Exception(e);
            }
            return size;
        }

        /// <summary>
        /// Posts at most one index-save callback until CbSaveIndex clears the flag. The actual
        /// write happens on the worker thread.
        /// </summary>
        private void SaveIndex()
        {
            if (flagIndexDirty == true)
            {
                return;
            }
            flagIndexDirty = true;
            FSEventManager.Send<FSEventManager.Object>(CbSaveIndex, new FSEventManager.Object(this), FSEventManager.Priority.Low);
        }

        private void CbSaveIndex(FSEventManager.Object o)
        {
            flagIndexDirty = false;
            worker.RequestSaveIndex();
        }

        /// <summary>
        /// The file holds three lines: format version "1", index_index, then index_timeindex.
        /// LoadIndex reads them in the same order. The counters are read here without tsLock, and
        /// retries work as in SaveInStorage.
        /// </summary>
        private void SaveIndexOnWorkerThread()
        {
            FSLogger.Debug(String.Format("   index:{0} / {1}", index_index, index_timeindex));
            for (int attempt = 0; attempt < 5; attempt++)
            {
                try
                {
                    using (FSStreamWriter fssw = new FSStreamWriter(FILE_INDEX))
                    {
                        fssw.WriteLine("1");
                        fssw.WriteLine(index_index.ToString());
                        fssw.WriteLine(index_timeindex.ToString());
                    }
                }
                catch (Exception e)
                {
                    if (attempt == 4)
                    {
                        FSLogger.Exception(e);
                    }
                    else
                    {
                        FSLogger.Error(e);
                        Thread.Sleep(10);
                    }
                    continue;
                }
                break;
            }
        }

        /// <summary>
        /// The map is copied under tsLock and written outside it, so disk I/O does not block
        /// callers on the lock. Eviction then runs on this same worker thread.
        /// </summary>
        private void SaveListOnWorkerThread()
        {

            using (CheckTime ck1 = new CheckTime("SaveFile"))
            {
                Dictionary<String, ImageObject> dic = null;
                lock (tsLock)
                {
                    dic = new Dictionary<String, ImageObject>(hashImageObject);
                }
                SaveInStorage(dic);
            }

            if (MAX_SIZE == DownloadManager.UNLIMITED)
            {
                return;
            }

            using (CheckTime ck2 = new CheckTime("Calculate Size"))
            {
                RemoveUnnecessaryImage();
            }
        }

        private static void ClearIndex()
        {
            try
            {
                FSFile.Remove(FILE_INDEX);
            }
            catch (Exception e)
            {
                FSLogger.Exception(e);
            }
        }

        /// <summary>
        /// Evicts records in rising sequence order until the total drops below MAX_SIZE. Example:
        /// limit 1000, images 900 plus folders 200 gives 1100. Removing the record with the lowest
        /// stamp and size 150 leaves 950, which stops the loop. The folder share is never reduced,
        /// so it can empty the whole cache.
        /// </summary>
        private void RemoveUnnecessaryImage()
        {
            Dictionary<String, ImageObject> dic = null;
            lock (tsLock)
            {
                dic = new Dictionary<string, ImageObject>(hashImageObject);
            }
            var current = CalculateTotalSumOfImages(dic);
            var nesSize = CalculateNecessarySize();
            var size = current + nesSize;
            FSLogger.Debug(string.Format("TotalSize : {0}, {1} / {2}", current, nesSize, MAX_SIZE));
            if (size < MAX_SIZE)
            {
                return;
            }

            List<ImageObject> list = new List<ImageObject>();
            foreach (KeyValuePair<String, ImageObject> it in dic)
            {
                it.Value.key = it.Key;
                list.Add(it.Value);
            }
            // List.Sort is not stable, so records with equal stamps, such as those freshly loaded
            // with 0, are removed in no fixed order.
            list.Sort(delegate (ImageObject a, ImageObject b)
            {
                if (a.sequence < b.sequence)
                {
                    return -1;
                }
                else if (a.sequence > b.sequence)
                {
                    return 1;
                }
                return 0;
            });

            Dictionary<String, String> limitcheck = new Dictionary<String, String>();

            try
            {
                foreach (var it in list)
                {
                    FSLogger.Debug(string.Format("Second Status - {0} / {1} / current size :{2} ", it.sequence, it.key, size));
                    // Each RemoveImage takes tsLock again, deletes the file, notifies observers
                    // and may schedule another list save. An exception ends eviction for this
                    // round.
                    RemoveImage(it.key);
                    size -= it.size;
                    if (size < MAX_SIZE)
                    {
                        break;
                    }
                }
            }
            catch (Exception e)
            {
                FSLogger.Error(e);
            }
        }

        /// <summary>
        /// If removing the list file throws, the image directory delete in the same try is skipped.
        /// CreateFolder at the end makes sure both directories exist again.
        /// </summary>
        private static void ClearFiles()
        {
            try
            {
                FSFile.Remove(FILE_FILES);
                Directory.Delete(IMAGE_PATH, true);
            }
            catch (Exception e)
            {
                FSLogger.Debug("Can't delete file. path: " + e.Message);
            }
            try
            {
                Directory.Delete(IMAGE_SUB_PATH, true);
            }
            catch (Exception e)
            {
                FSLogger.Debug("Can't delete file. path: " + e.Message);
            }
            CreateFolder();
        }

        /// <summary>
        /// Touches only files on disk. The in-memory map and counters of any live instance are left
        /// as they are, so a later save writes them back.
        /// </summary>
        public static void Clear()
        {
            try
            {
                ClearIndex();
                ClearFiles();
            }
            catch (Exception e)
            {
                FSLogger.Exception(e);
            }
        }

        /// <summary>
        /// Returns the local path cached for file.url, or an empty string. It never starts a
        /// download. The prefix test also admits https URLs. A hit refreshes the record's stamp, so
        /// it becomes the last to be evicted.
        /// </summary>
        public string GetPath(WebFile file, bool requestNotify)
        {
            if (false == file.url.StartsWith("http"))
            {
                FSLogger.Debug("This is not HTTP URL : " + file.url);
                return "";
            }

            FSLogger.Debug("GetPath:: " + file.url);
            lock (tsLock)
            {
                bool checkReCheck = true;
                if (false == hashImageObject.ContainsKey(file.url))
                {
                    checkReCheck = false;
                    // Falls back to the magic key and moves a matching record under the new URL.
                    // Changing the dictionary inside the foreach works only because the loop
                    // breaks before the enumerator moves again.
                    foreach (var kvp in hashImageObject)
                    {
                        if (file.magickey != "" && kvp.Value.magicKey == file.magickey)
                        {
                            hashImageObject.Remove(kvp.Key);
                            hashImageObject[file.url] = kvp.Value;
                            checkReCheck = true;
                            break;
                        }
                    }
                }

                if (checkReCheck == false)
                {
                    FSLogger.Debug("GetPath Fail");
                    return "";
                }

                // A record whose file has gone is dropped from the map, and the caller gets an
                // empty string.
                if (new FileInfo(hashImageObject[file.url].uri).Exists)
                {
                    FSLogger.Debug("GetPath    ," + hashImageObject[file.url].uri + ",   URL:" + file.url);
                    hashImageObject[file.url].sequence = AllocSequence();
                    return hashImageObject[file.url].uri;
                }
                else
                {
                    FSLogger.Debug("GetPath Fail: " + hashImageObject[file.url].uri + " not exists");
                    hashImageObject.Remove(file.url);
                    return "";
                }
            }
        }

        /// <summary>
        /// Flow: park the request if the limit is reached; find a local file by URL or magic key;
        /// merge into a download already in flight for this URL; otherwise choose a file name,
        /// count the slot and start the download. It returns true on every path, including parked
        /// and merged ones.
        /// </summary>
        public bool RequestDownloadImage(DownloadManager.Url url, Listener listener, String autofilename = null)
        {
            bool ret = false;
            FSLogger.Debug("RequestDownloadImage       " + url.srcUrl + " /" + url.magicKey);
            FSLogger.Debug("RequestDownloadImage       packageName: " + url.packageName);

            lock (tsLock)
            {
                if (activityCount >= MAX_DOWNLOADABLE)
                {
                    // Returns without touching downloading or activityCount. CbResult replays the
                    // request later through this method.
                    listBuffer.Insert(0, new DownloadBuffer(url, listener, autofilename));
                    return true;
                }
            }

            FSLogger.Debug("RequestDownloadImage url : " + url.srcUrl + ", packageName:" + url.packageName);

            bool hasFile = false;
            String alreadyFileName = null;
            lock (tsLock)
            {
                if (hashImageObject.ContainsKey(url.srcUrl))
                {
                    FSLogger.Debug("Rechecking image");
                    // If this file is missing, hasFile stays false and a new name is chosen below.
                    // The old record stays until Save replaces it.
                    alreadyFileName = hashImageObject[url.srcUrl].uri;
                    try
                    {
                        if (new FileInfo(alreadyFileName).Exists)
                        {
                            hasFile = true;
                        }
                    }
                    catch (Exception)
                    {
                        FSLogger.Debug("file '" + alreadyFileName + "' is not exist.");
                    }
                }
                else
                {
                    if (url.magicKey != "")
                    {
                        // Moves the matching record under the new URL and reuses its file. As in
                        // GetPath, the loop breaks right after changing the dictionary.
                        foreach (var kv in hashImageObject)
                        {
                            if (kv.Value.magicKey == url.magicKey)
                            {
                                FSLogger.Debug("magic key is equal. Therefore will be removed.");
                                hashImageObject.Remove(kv.Key);
                                hashImageObject[url.srcUrl] = kv.Value;
                                alreadyFileName = hashImageObject[url.srcUrl].uri;
                                hasFile = true;
                                break;
                            }
                        }
                    }
                }
            }

            // download thread has never run in progress, yet
            lock (downloadingLock)
            {
                // A present key means a download for this URL is already running. The first
                // caller's entry holds null, so the list is created on the first merge. Merged
                // listeners are invoked by CbResult after the first caller's listener, and the
                // merged request takes no slot.
                if (downloading.ContainsKey(url.srcUrl))
                {
                    FSLogger.Debug("STEP1");
                    if (downloading[url.srcUrl] == null)
                    {
                        downloading[url.srcUrl] = new List<Listener>();
                        downloading[url.srcUrl].Add(listener);
                        FSLogger.Debug("RequestDownloadImage same image");
                    }
                    else
                    {
                        downloading[url.srcUrl].Add(listener);
                    }
                    return true;
                }
                // The null value marks the URL as in flight until CbResult removes it.
                downloading.Add(url.srcUrl, null);
            }

            if (!hasFile)
            {
                // Now nobody stores an image on local

                if (null == autofilename)
                {
                    // A generated name sets only url.filename; url.fullfilename is not set here. A
                    // caller-supplied name fills in both.
                    int index = AllocIndex();
                    url.filename = index.ToString() + ".png";
                }
                else
                {
                    url.filename = autofilename;
                    url.fullfilename = autofilename;
                }
            }
            else
            {
                // Points the download at the existing file instead of allocating a new index.
                url.fullfilename = alreadyFileName;
            }

            lock (tsLock)
            {
                activityCount++;
            }

            FSLogger.Debug("RequestDownloadImage src : " + url.srcUrl + " / " + alreadyFileName);
            fileDownloader.DownloadInBackground(url, new ResultCallback(this, listener));
            return true;
        }

        /// <summary>
        /// Each new name schedules an index save, which SaveIndex coalesces. LoadIndex adds its
        /// reserve to the stored value, so names stay ahead of the stored value even if a save is
        /// lost.
        /// </summary>
        private int AllocIndex()
        {
            lock (tsLock)
            {
                index_index++;
                SaveIndex();
                return index_index;
            }
        }

        /// <summary>
        /// Deletes the file and the record under tsLock. Notification and scheduling the list save
        /// happen after the lock is released. A URL without a record is only logged: there is no
        /// notification and no save.
        /// </summary>
        public void RemoveImage(String srcUrl)
        {
            FSLogger.Debug("RemoveImage   srcUrl: " + srcUrl);

            bool bRemoved = false;

            lock (tsLock)
            {
                bRemoved = hashImageObject.ContainsKey(srcUrl);
                if (bRemoved)
                {

                    ImageObject value = hashImageObject[srcUrl];
                    FSLogger.Debug("File remove :" + value.uri);
                    try
                    {
                        FileInfo fi = new FileInfo(value.uri);
                        if (fi.Exists)
                        {
                            fi.Delete();
                        }
                    }
                    catch (Exception e)
                    {
                        FSLogger.Error("MESSAGE:" + e.Message);
                    }
                    hashImageObject.Remove(srcUrl);
                }
                else
                {
                    FSLogger.Debug("File not found:" + srcUrl);
                }
            }

            if (bRemoved)
            {
                NotifyRemove(srcUrl);
                if (flagDirty == false)
                {
                    FSEventManager.Send<FSEventManager.Object>(CbSaveList, new FSEventManager.Object(this), FSEventManager.Priority.Low);
                    flagDirty = true;
                }
            }
        }

        /// <summary>
        /// Affects only parked requests whose magic key matches. Downloads already handed to
        /// fileDownloader, and listeners merged into them, still finish normally. Listeners are
        /// invoked with DLResult.Cancel after the lock is released, and the method returns true
        /// even when nothing matched.
        /// </summary>
        public bool Cancel(String magickey)
        {
            List<DownloadBuffer> listRemoveBuffer = new List<DownloadBuffer>();
            lock (tsLock)
            {
                foreach (var item in listBuffer)
                {
                    if (item.url.magicKey == magickey)
                    {
                        listRemoveBuffer.Add(item);
                    }
                }

                listBuffer.RemoveAll(item => item.url.magicKey == magickey);
            }

            foreach (var item in listRemoveBuffer)
            {
                FSLogger.Debug("Cancel " + item.url.magicKey);

                item.listener?.Invoke(DLResult.Cancel, item.url);
            }


            return true;
        }

        #region debug
        /// <summary>
        /// Dumps directory listings and the stored list file for diagnostics. The four flat
        /// listings are outside any try, so a missing directory throws to the caller. The recursive
        /// walk and the list-file dump swallow their own exceptions. The method always returns
        /// null.
        /// </summary>
        public String DebugInfo(ref StreamWriter writer)
        {

            writer.WriteLine("# DownloadManager");
            writer.WriteLine("--" + IMAGE_PATH);
            long size = 0;
            string[] files = Directory.GetFiles(IMAGE_PATH, "*");
            foreach (string file in files)
            {
                FileInfo fi = new FileInfo(file);
                writer.WriteLine(String.Format("{0}:{1}", fi.Name, fi.Length));
                size += fi.Length;
            }
            writer.WriteLine(String.Format("SIZE:{0}", size));

            // 2
            writer.WriteLine("--" + INDEX_PATH);
            size = 0;
            files = Directory.GetFiles(INDEX_PATH, "*");
            foreach (string file in files)
            {
                FileInfo fi = new FileInfo(file);
                writer.WriteLine(String.Format("{0}:{1}", fi.Name, fi.Length));
                size += fi.Length;
            }
            writer.WriteLine(String.Format("SIZE:{0}", size));

            // 3
            writer.WriteLine("--/home/owner/share-----");
            files = Directory.GetFiles("/home/owner/share/", "*");
            size = 0;
            foreach (string file in files)
            {
                FileInfo fi = new FileInfo(file);
                writer.WriteLine(String.Format("{0}:{1}", fi.Name, fi.Length));
                size += fi.Length;
            }
            writer.WriteLine(String.Format("SIZE:{0}", size));

            // 3
            writer.WriteLine("--/opt/usr/home/owner/share/voltapps/firstscreen_data/edenRecommendedAssist-----");
            files = Directory.GetFiles("/opt/usr/home/owner/share/voltapps/firstscreen_data/edenRecommendedAssist/", "*");
            size = 0;
            foreach (string file in files)
            {
                FileInfo fi = new FileInfo(file);
                writer.WriteLine(String.Format("{0}:{1}", fi.Name, fi.Length));
                size += fi.Length;
            }
            writer.WriteLine(String.Format("SIZE:{0}", size));

            try
            {
                // 4
                writer.WriteLine("--DIR_RECUR------");
                // Queue for a breadth-first walk below the share directory. Each directory's files
                // are written with their full paths.
                List<String> q = new List<String>();
                string[] dirs = Directory.GetDirectories("/home/owner/share/");
                foreach (string dir in dirs)
                {
                    q.Add(dir);
                }
                size = 0;
                while (q.Count > 0)
                {
                    String path = q[0];
                    writer.WriteLine(path + "\n");
                    files = Directory.GetFiles(path, "*");
                    foreach (string file in files)
                    {
                        FileInfo fi = new FileInfo(file);
                        writer.WriteLine(String.Format("{0}:{1}", file, fi.Length));
                        size += fi.Length;
                    }
                    q.RemoveAt(0);

                    String[] dirs2 = Directory.GetDirectories(path);
                    if (dirs2.Length != 0)
                    {
                        foreach (string dir in dirs2)
                        {
                            q.Add(dir);
                        }
                    }
                }
                writer.WriteLine(String.Format("SIZE:{0}", size));
                writer.WriteLine("-----------------");
            }
            catch (Exception)
            {
                /* nothing */
            }

            // 4
            try
            {
                using (FSStreamReader r = new FSStreamReader(FILE_FILES))
                {
                    writer.WriteLine(r.ReadToEnd());
                }
            }
            catch (Exception)
            {
                /* nothing */
            }
            writer.WriteLine("-----------------");

            return null;
        }
        #endregion

        public bool CheckFileValidation()
        {
            return FilesValidation;
        }

        /// <summary>
        /// Example: a file holding "1", "500", "42" gives index_index 1500 and index_timeindex 42.
        /// The version line must parse, but both branches do the same thing.
        /// </summary>
        protected void LoadIndex()
        {
            FSLogger.Debug("LoadIndex");
            try
            {
                lock (tsLock)
                {
                    using (FSStreamReader r = new FSStreamReader(FILE_INDEX))
                    {
                        int version = int.Parse(r.ReadLine());
                        switch (version)
                        {
                            case 1:
                                break;
                            default:
                                break;
                        }

                        index_index = int.Parse(r.ReadLine());
                        index_timeindex = int.Parse(r.ReadLine());
                        FSLogger.Debug(".");
                    }

                    index_index += 1000; // When it occurs an error, reservation 1000 cases for the index num.
                }

                // Past this bound the counters restart at 0 and the cached files are wiped, so old
                // file names cannot collide with new ones.
                if (index_index > 2000000000)
                {
                    index_index = 0;
                    index_timeindex = 0;
                    FSLogger.Debug("index_index overflow");
                    ClearFiles();
                }
            }
            catch (Exception e)
            {
                FSLogger.Debug("File is not found : " + e.Message);
                ClearFiles();
                SaveIndex();
            }
        }

        /// <summary>
        /// Stores the caller's list itself, so later changes to that list are seen by the next
        /// eviction walk.
        /// </summary>
        public static void SetEssentialStorageSpace(List<String> list)
        {
            DownloadManagerST.listFolders = list;
        }

        /// <summary>
        /// Replaces the map with the stored JSON and sets every loaded stamp to 0. Stamps handed
        /// out later come from the restored counter, so they are all higher. JSON that deserializes
        /// to null keeps the current map. Any exception wipes the files, counters and map together.
        /// </summary>
        protected void LoadList()
        {
            FSLogger.Debug("LoadList");
            try
            {
                if (FSFile.Exists(FILE_FILES))
                {
                    using (CheckTime ck1 = new CheckTime("LoadList"))
                    {
                        using (FSStreamReader frs = new FSStreamReader(FILE_FILES))
                        {
                            var content = frs.ReadToEnd();
                            lock (tsLock)
                            {
                                var obj = JsonConvert.DeserializeObject<Dictionary<String, ImageObject>>(content);
                                if (obj != null)
                                {
                                    hashImageObject = obj;
                                    foreach (var inPair in hashImageObject)
                                    {
                                        inPair.Value.dirty = false;
                                        inPair.Value.sequence = 0;
                                    }
                                }
                            }
                        }
                    }
                }
                if (!FilesValidation)
                {
                    ClearIndex();
                    ClearFiles();
                    index_index = 0;
                    index_timeindex = 0;
                    lock (tsLock)
                    {
                        hashImageObject.Clear();
                    }
                }
            }
            catch (Exception)
            {
                ClearIndex();
                ClearFiles();
                index_index = 0;
                index_timeindex = 0;
                lock (tsLock)
                {
                    hashImageObject.Clear();
                }
            }
        }

        /// <summary>
        /// The two directories are created independently, so a failure on one does not stop the
        /// other.
        /// </summary>
        private static void CreateFolder()
        {

            try
            {
                DirectoryInfo di = new DirectoryInfo(IMAGE_PATH);
                if (!di.Exists)
                {
                    di.Create();
                }
            }
            catch (Exception e)
            {
                FSLogger.Exception(e);
            }

            try
            {
                DirectoryInfo di = new DirectoryInfo(IMAGE_SUB_PATH);
                if (!di.Exists)
                {
                    di.Create();
                }
            }
            catch (Exception e)
            {
                FSLogger.Exception(e);
            }
        }

        /* -----------------------------------------------------------------*/

        /** image index file name **/
        private static String FILE_INDEX
        {
            // Plain concatenation, so INDEX_PATH decides both the directory and whether a
            // separator is present.
            get
            {
                return INDEX_PATH + "downloadmanagerindex.txt";
            }
        }

        /** list file name **/
        private static String FILE_FILES
        {
            get
            {
                return INDEX_PATH + "downloadmanagerlist.txt";
            }
        }
        #region [WorkerThreadSave]
        /// <summary>
        /// A single thread that runs index and list saves one at a time. Request methods add at
        /// most one pending event of each type and release one semaphore permit per added event.
        /// </summary>
        private class WorkerThreadSave
        {
            private enum Type
            {
                Terminate = -1,
                SaveIndex = 1,
                SaveList = 2,
            }

            private bool escape = false;
            private Thread task = null;
            private Semaphore sem = null;
            private List<Event> listEvent = null;
            private DownloadManagerST parent = null;

            private class Event
            {
                public Type type;
                public object obj;

                public Event(Type type, object obj)
                {
                    this.type = type;
                    this.obj = obj;
                }
            }

            public void Start(DownloadManagerST st)
            {
                parent = st;
                listEvent = new List<Event>();
                // Starts with no permits. Because a request whose type is already queued returns
                // before Release, the pending permits match the queued events and stay far below
                // the maximum of 50.
                sem = new Semaphore(0, 50);
                // A new Thread is a foreground thread by default, so it keeps the process alive
                // until Stop ends it.
                task = new Thread((unused) => m_Main());
                task.Start();
            }

            /// <summary>
            /// Release wakes the loop even with an empty queue. A save that is already queued may
            /// still run once before the loop sees escape and the thread exits.
            /// </summary>
            public void Stop()
            {
                // ask thread to exit
                escape = true;
                // release running 
                sem.Release();
                // wait to thread exit
                task.Join();
            }

            /// <summary>
            /// Returns without releasing a permit when a SaveIndex event is already queued, because
            /// that pending write will read the latest counters anyway.
            /// </summary>
            public void RequestSaveIndex()
            {
                Event ev = new Event(Type.SaveIndex, null);
                lock (listEvent)
                {
                    Event find = listEvent.Find(match => match.type == Type.SaveIndex);
                    if (find != null)
                    {
                        FSLogger.Debug("The same event is in the buffer");
                        return;
                    }
                    listEvent.Add(ev);
                    FSLogger.Debug("SaveIndex event is added.");
                }
                sem.Release();
            }

            public void RequestSaveList()
            {
                Event ev = new Event(Type.SaveList, null);
                lock (listEvent)
                {
                    Event find = listEvent.Find(match => match.type == Type.SaveList);
                    if (find != null)
                    {
                        FSLogger.Debug("The same event is in the buffer");
                        return;
                    }
                    FSLogger.Debug("SaveList event is added.");
                    listEvent.Add(ev);
                }
                sem.Release();
            }

            /// <summary>
            /// Each pass consumes one permit and takes the oldest event. If another event of the
            /// same type is still queued, this one is dropped and the later one does the work.
            /// </summary>
            private void m_Main()
            {
                while (!escape)
                {
                    sem.WaitOne();
                    Event ev = null;
                    lock (listEvent)
                    {
                        if (listEvent.Count > 0)
                        {
                            ev = listEvent[0];
                            listEvent.RemoveAt(0);
                            FSLogger.Debug(string.Format(" Remained Cache Count:{0}, ev type:{1}", listEvent.Count, ev.type));
                            // remove same command from the cache
                            Event same = listEvent.Find(match => match.type == ev.type);
                            if (same != null)
                            {
                                FSLogger.Debug(string.Format(" There is more {0}", ev.type));
                                continue;
                            }
                        }
                    }
                    // A permit with an empty queue, as when Stop releases one, leads straight back
                    // to the escape check.
                    if (ev == null)
                    {
                        // skip
                        continue;
                    }

                    // The save reads the live state after this 200 ms pause, so changes made
                    // during the pause are included in this same write.
                    Thread.Sleep(200);

                    switch (ev.type)
                    {
                        case Type.Terminate:
                            break;

                        case Type.SaveIndex:
                            parent.SaveIndexOnWorkerThread();
                            break;

                        case Type.SaveList:
                            parent.SaveListOnWorkerThread();
                            break;
                    }
                }
            }
        }
        #endregion

        #region [Result]
        /// <summary>
        /// One instance per started download. It carries the manager and the requester's listener
        /// from the FileDownloader result to the FSEventManager queue.
        /// </summary>
        protected class ResultCallback : FileDownloader.Result
        {
            private DownloadManagerST parent = null;
            private Listener listener = null;

            public ResultCallback(DownloadManagerST p, Listener l)
            {
                parent = p;
                listener = l;
            }

            /// <summary>
            /// Runs from the FSEventManager queue. It frees the slot and starts parked requests,
            /// notifies global handlers and then the requester's listener. Last it invokes
            /// listeners merged for the same URL, collecting them under downloadingLock but
            /// invoking them after the lock is released.
            /// </summary>
            public static void CbResult(FSEventManager.Object context)
            {
                ResultCallback p = (ResultCallback)context.userdata;
                DLResult ret = (DLResult)context.param[0];
                DownloadManager.Url url = (DownloadManager.Url)context.param[1];
                using (CheckTime ck = new CheckTime("CbResult: " + url.srcUrl))
                {
                    FSLogger.Debug(string.Format("ResultCallback::CbResult : {0}, {1}, ret:{2}", url.srcUrl, url.fullfilename, ret));

                    try
                    {
                        lock (p.parent.tsLock)
                        {
                            p.parent.activityCount--;

                            // RequestDownloadImage re-enters tsLock on this thread, which Monitor
                            // allows, and then takes downloadingLock, keeping the tsLock-first
                            // order.
                            while (p.parent.listBuffer.Count > 0 && p.parent.activityCount < MAX_DOWNLOADABLE)
                            {
                                FSLogger.Debug(String.Format("COUNT:{0}", p.parent.listBuffer.Count));
                                DownloadBuffer buffer = p.parent.listBuffer[0];
                                p.parent.listBuffer.RemoveAt(0);
                                // Each finished download frees one slot and starts parked requests
                                // from the head under the same lock until one of them takes the
                                // slot or none remain; a request merged into a download already
                                // running takes no slot. Because activityCount is below the limit,
                                // RequestDownloadImage sees room and does not park the request
                                // again.
                                p.parent.RequestDownloadImage(buffer.url, buffer.listener, buffer.autofilename);
                            }
                        }

                        // global
                        p.parent.NotifyDownloadComplete(url, ret);

                        if (p.listener != null)
                        {
                            p.listener.Invoke(ret, url);
                        }

                        List<DownloadingNoti> listNoti = new List<DownloadingNoti>();
                        lock (p.parent.downloadingLock)
                        {
                            // The in-flight key is removed only after the requester's listener has
                            // run. A request for the same URL made from inside that listener is
                            // merged here and gets this same result.
                            if (p.parent.downloading.ContainsKey(url.srcUrl))
                            {
                                if (p.parent.downloading[url.srcUrl] != null)
                                {
                                    foreach (Listener item in p.parent.downloading[url.srcUrl])
                                    {
                                        if (item != null)
                                        {
                                            listNoti.Add(new DownloadingNoti(item, ret, url));
                                        }
                                    }
                                    p.parent.downloading[url.srcUrl] = null;
                                }
                                p.parent.downloading.Remove(url.srcUrl);
                            }
                        }

                        foreach (var item in listNoti)
                        {
                            item.listener.Invoke(item.result, item.url);
                        }
                    }
                    catch (Exception e)
                    {
                        FSLogger.Exception(e);
                    }
                }
            }

            /// <summary>
            /// Success stamps the record and then replaces it through Save, which assigns a newer
            /// stamp. Equal only refreshes the stamp; Fail and Cancel leave the map alone. An
            /// unrecognized result throws before CbResult is posted.
            /// </summary>
            public override void OnResult(DLResult ret, DownloadManager.Url url)
            {
                switch (ret)
                {
                    case DLResult.Success:
                        parent.SaveSequence(url);
                        // Save takes tsLock again itself; this outer lock is re-entered on the
                        // same thread.
                        lock (parent.tsLock)
                        {
                            parent.Save(url);
                        }
                        break;
                    case DLResult.Fail:
                    case DLResult.Cancel:
                        break;
                    case DLResult.Equal:
                        parent.SaveSequence(url);
                        break;
                    default:
                        throw new Exception(String.Format("don't know {0} type", ret));
                }
                FSLogger.Debug(String.Format("ResultCallback::OnResult ret:{0} srcurl:{1} desturl{2}", ret, url.srcUrl, url.fullfilename));
                // The event object carries this callback as userdata and ret and url as params 0
                // and 1, which is the order in which CbResult casts them.
                FSEventManager.Send<FSEventManager.Object>(CbResult, new FSEventManager.Object(this, ret, url), FSEventManager.Priority.Low);
            }

            /// <summary>
            /// Snapshot of one merged listener with its result, so it can be invoked after
            /// downloadingLock is released.
            /// </summary>
            private class DownloadingNoti
            {
                public Listener listener;
                public DLResult result;
                public DownloadManager.Url url;

                public DownloadingNoti(Listener listener, DLResult result, DownloadManager.Url url)
                {
                    this.listener = listener;
                    this.result = result;
                    this.url = url;
                }
            }
        }
        #endregion
        /// <summary>
        /// A parked request's arguments, replayed unchanged to RequestDownloadImage when a slot
        /// frees up, or dropped by Cancel.
        /// </summary>
        internal class DownloadBuffer
        {
            public DownloadManager.Url url;
            public Listener listener;
            public String autofilename;

            public DownloadBuffer(DownloadManager.Url url, Listener listener, String autofilename)
            {
                this.url = url;
                this.listener = listener;
                this.autofilename = autofilename;
            }
        }
    }
}
