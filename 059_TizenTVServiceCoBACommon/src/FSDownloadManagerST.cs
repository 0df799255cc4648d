/*
 * Caches downloaded images on local storage, keyed by source URL, with two files on disk: an index
 * file holding two counters and a JSON list of entries. A request either waits in listBuffer when
 * MAX_DOWNLOADABLE downloads are active, joins a download already in flight through the
 * downloading map, or is handed to FSFileDownloader. ResultCallback.OnFSResult records the
 * outcome, starts the next buffered request and sends CbResult through FSEventManager to notify
 * listeners. Saves are batched: dirty flags let only one FSEventManager callback be pending, which
 * queues an event on the single static WorkerThreadSave; that thread writes the files, then evicts
 * least recently used images while totalSum plus the essential folders' size is at or above
 * MAX_SIZE. The map, totalSum, activityCount and listBuffer are guarded by tsLock and downloading
 * by downloadingLock, and a timer removes unreferenced image files once, five minutes after
 * construction.
 */
using System;
using System.Threading;
using System.Collections.Generic;
using System.Timers;
using System.IO;
using Timer = System.Timers.Timer;

namespace Tizen.TV.Service.CoBA.Common
{
    /// <summary>
    /// Implements ISave so that WorkerThreadSave can call back into SaveIndexOnWorkerThread and
    /// SaveListOnWorkerThread, and passes itself to FSLogger.RegisterException in the constructor
    /// as an IExceptionLog.
    /// </summary>
    internal class FSDownloadManagerST : FSLogger.IExceptionLog, ISave
    {
        #region [Callback from a worker thread]
        /// <summary>
        /// Handlers added here are called by NotifyRemove and NotifyDownloadComplete in list order;
        /// duplicates are kept, so a handler added twice is called twice for each event.
        /// </summary>
        internal void SubscribeHandler(IFSGlobalHandler handler)
        {
            listGlobalHandler.Add(handler);
        }

        /// <summary>
        /// List.Remove drops only the first matching entry, so a handler that was added twice stays
        /// subscribed once.
        /// </summary>
        internal void UnsubscribeHandler(IFSGlobalHandler handler)
        {
            listGlobalHandler.Remove(handler);
        }

        /// <summary>
        /// Runs from the callback RemoveImage sends through FSEventManager, so handlers learn of a
        /// removal after the entry and its file are already gone.
        /// </summary>
        protected void NotifyRemove(string url)
        {
            foreach (IFSGlobalHandler handler in listGlobalHandler)
            {
                if (handler == null)
                    continue;
                handler.OnRemove(url);
            }
        }
 
        /// <summary>
        /// Called first in ResultCallback.CbResult, before the listener that started the download
        /// and before any listeners that joined the same in-flight download.
        /// </summary>
        protected void NotifyDownloadComplete(FSDownloadManager.FSUrl url, FSDLResult success)
        {
            foreach (IFSGlobalHandler handler in listGlobalHandler)
            {
                handler.OnDownloadComponet(url, success);
            }
        }

        // private property
        private static string FILE_INDEX { get { return INDEX_PATH + "downloadmanagerindex.txt"; } }
        /// <summary>
        /// Path of the JSON file that stores hashImageObject. FILE_INDEX above holds a version line
        /// and the two counters; both paths are rebuilt from INDEX_PATH on every access.
        /// </summary>
        private static string FILE_FILES { get { return INDEX_PATH + "downloadmanagerlist.txt"; } }

        // private maindata
        private int AllocSequence()
        {
            // Sequence numbers mark recency for LRU eviction, so a larger value means saved or
            // served more recently. All callers hold tsLock, and unlike AllocIndex this does not
            // schedule SaveIndex, so index_timeindex is written only when some other change
            // triggers an index save.
            index_timeindex++;
            return index_timeindex;
        }

        // note: index must be saved to prevent duplication.
        private void SaveIndex()
        {
            // flagIndexDirty lets only one CbSaveIndex be pending at a time; it is cleared inside
            // that callback, so an allocation made after the clear schedules another save instead
            // of being folded into the one already on its way.
            if (flagIndexDirty == false)
            {
                flagIndexDirty = true;
                FSEventManager.Send<FSEventManager.Object>(new FSEventManager.FunctionCallback<FSEventManager.Object>(CbSaveIndex), new FSEventManager.Object(this), FSEventManager.Priority.Low);
            }
        }

        // callback from the eventmanager thread
        private void CbSaveIndex(FSEventManager.Object o)
        {
            // The flag is cleared before the worker is asked, so an allocation that races with
            // this callback still leads to a save. While worker is null (before Start's callback
            // has run, or after Finish) no save is queued.
            flagIndexDirty = false;
            worker?.RequestSaveIndex();
        }

        // callback from the worker thread
        public void SaveIndexOnWorkerThread()
        {
            // Runs on WorkerThreadSave after its one-second delay and reads the counters without
            // tsLock. It writes three lines in the order LoadIndex parses them: format version,
            // index_index, index_timeindex.
            FSLogger.Debug("   index:" + index_index + " / " + index_timeindex);

            try
            {
                using (FSStreamWriter sw = new FSStreamWriter(FILE_INDEX))
                {
                    // Version marker; LoadIndex reads it to step past the line but does not act on
                    // its value.
                    sw.WriteLine("1");
                    sw.WriteLine(index_index.ToString());
                    sw.WriteLine(index_timeindex.ToString());
                }
            }
            catch (IOException e)
            {
                FSLogger.Error(e);
            }
            catch (Exception e)
            {
                FSLogger.Exception(e);
            }
        }

        /// <summary>
        /// Hands out the number that names a new downloaded file. For example, 42 gives 42.png, or
        /// 42.jpg with USE_ENHANCE. It schedules an index save so that a later start does not hand
        /// the same number out again.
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
        /// Restores both counters from FILE_INDEX. Any read or parse failure, and any counter past
        /// the overflow limit, wipes the cached images, because new file names could then coincide
        /// with files already on disk.
        /// </summary>
        protected void LoadIndex()
        {
            FSLogger.Debug("LoadIndex");

            try
            {
                lock (tsLock)
                {
                    using (FSStreamReader sr = new FSStreamReader(FILE_INDEX))
                    {
                        // ver is parsed only to move past the first line; an unreadable line or a
                        // non-number anywhere in the file throws into the catch below.
                        int ver = Int32.Parse(sr.ReadLine());
                        index_index = Int32.Parse(sr.ReadLine());
                        index_timeindex = Int32.Parse(sr.ReadLine());
                        FSLogger.Debug(".");
                    }
                    // Index saves are delayed and coalesced, so numbers allocated shortly before a
                    // shutdown may be missing from the file; starting 1000 higher covers up to
                    // 1000 such allocations. Example: if the file says 500, the next AllocIndex
                    // returns 1501.
                    index_index += 1000;
                }

                // Past 2000000000 both counters restart at 0 and ClearFiles deletes the list file
                // and all images, so restarted numbers cannot reuse a name still in use; the
                // in-memory map is left for LoadList to reload, which finds no list file.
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
        /// Sets the folders whose combined size CalculateNecessarySize counts toward the storage
        /// budget. The list is kept by reference in a static field shared by all instances; null,
        /// the initial value, counts as 0 bytes.
        /// </summary>
        public static void SetEssentialStorageSpace( List<string> list )
        {
            listFolders = list;
        }

        /// <summary>
        /// Reports FilesValidation, the flag LoadList checks after loading to decide whether to
        /// discard the list together with every cached file.
        /// </summary>
        public bool CheckFileValidation()
        {
            return FilesValidation;
        }

        /// <summary>
        /// Replaces hashImageObject with the contents of FILE_FILES when that file exists, then
        /// resets the counters and wipes everything if validation fails or any step throws. Init
        /// calls it after LoadIndex, so the counters it zeroes are not overwritten by the index
        /// file.
        /// </summary>
        protected void LoadList()
        {
            FSLogger.Debug("LoadList");

            try
            {
                if (FSFile.Exists(FILE_FILES))
                {
                    using (new CheckTime("LoadList"))
                    {
                        using (FSStreamReader file = new FSStreamReader(FILE_FILES))
                        {
                            // The whole file is read before tsLock is taken, so disk I/O does not
                            // block other threads; only deserialization and the swap of the map
                            // happen under the lock.
                            string json = file.ReadToEnd();
                            lock (tsLock)
                            {
                                var temp = Newtonsoft.Json.JsonConvert.DeserializeObject<Dictionary<string, ImageObject>>(json);
                                // A null result from deserialization leaves the current map in
                                // place instead of replacing it with nothing.
                                if (temp != null)
                                {
                                    hashImageObject = temp;
                                    foreach (KeyValuePair<string, ImageObject> entry in hashImageObject)
                                    {
                                        // Loaded entries all start at sequence 0, so until they
                                        // are served or saved again they sort ahead of anything
                                        // touched in this run and are the first evicted by
                                        // RemoveOldImage.
                                        entry.Value.dirty = false;
                                        entry.Value.sequence = 0;
                                    }
                                }
                            }
                        }
                    }
                }
                // When validation fails, the freshly loaded list is thrown away along with both
                // files and every cached image.
                if (FilesValidation == false)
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
                // Any failure while reading or parsing the list wipes the index, the list, the
                // images and the counters, so a damaged list is dropped rather than partly used.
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
        /// Creates the index folder and both image folders. Each one is tried on its own, so a
        /// failure is logged and does not stop the others. ClearFiles calls this again to restore
        /// the folders it has just deleted.
        /// </summary>
        internal static void CreateFolder()
        {
            try
            {
                DirectoryInfo dirInfo = new DirectoryInfo(INDEX_PATH);
                if (!dirInfo.Exists)
                {
                    dirInfo.Create();
                }
            }
            catch (Exception e)
            {
                FSLogger.Exception(e);
            }

            try
            {
                DirectoryInfo dirInfo = new DirectoryInfo(IMAGE_PATH);
                if (!dirInfo.Exists)
                {
                    dirInfo.Create();
                }
            }
            catch (Exception e)
            {
                FSLogger.Exception(e );
            }

            try
            {
                DirectoryInfo dirInfo = new DirectoryInfo(IMAGE_SUB_PATH);
                if (!dirInfo.Exists)
                {
                    dirInfo.Create();
                }
            }
            catch (Exception e)
            {
                FSLogger.Exception(e);
            }
        }

        // MAX DOWNLOADABLE IMAGE FILES
        internal static int MAX_DOWNLOADABLE = 16;

        // MAX Storage
        internal static int MAX_SIZE = 10 * 1024 * 1024; // 10M

        // MAX file size
        internal static int MAX_FILE_SIZE = 360 * 1024; // 360K

        // INDEX_PATH
        internal static string INDEX_PATH = DB.PATH_DATA + "/fsdm/";

        // USE ENHANCE
        internal static bool USE_ENHANCE = false; // 1년 주기인 imagemagick 바이너리를 갱신하지 않으면 image enhance기능이 비정상 작동하므로 기본값은 false를 선언한다.

        /// <summary>
        /// Copied into fileDownloader.UpdateCheck each time Init runs.
        /// </summary>
        internal static bool UPDATE_CHECK = true;

        /// <summary>
        /// Folder RemoveUnnecessaryImage scans for files that no entry refers to; ClearFiles
        /// deletes it with everything in it and then recreates it.
        /// </summary>
        internal static string IMAGE_PATH = DB.PATH_SHARED_TRUSTED + "/data/image/fsdm/";
        /// <summary>
        /// Emptied and recreated on every Init, so nothing stored here outlives an Init call.
        /// </summary>
        internal static string IMAGE_SUB_PATH = "/run/user/5001/" + DB.PACKAGE_NAME + "/data/image/fsdm/";

        private List<IFSGlobalHandler> listGlobalHandler = new List<IFSGlobalHandler>();
        /// <summary>
        /// Created by the first Init and reused afterwards; later Init calls only update its size
        /// limit and update-check flag.
        /// </summary>
        private FSFileDownloader fileDownloader = null;
        /// <summary>
        /// Last file-name number handed out by AllocIndex; written to disk by
        /// SaveIndexOnWorkerThread and raised by 1000 on load.
        /// </summary>
        private int index_index = 0;
        /// <summary>
        /// Last LRU sequence handed out by AllocSequence.
        /// </summary>
        private int index_timeindex = 0;
        private bool FilesValidation = true;
        /// <summary>
        /// OnTimer stops this timer on its first tick, so the cleanup it triggers runs once per
        /// construction.
        /// </summary>
        private Timer timer = null;
        /// <summary>
        /// Static, so the folder list set through SetEssentialStorageSpace applies to every
        /// instance.
        /// </summary>
        private static List<string> listFolders = null;
        /// <summary>
        /// Tracked byte total of cached images. Save and RemoveImage adjust it, and
        /// CalculateTotalSumOfImages replaces it with a fresh measurement after Init.
        /// RemoveOldImage adds CalculateNecessarySize to it and compares the sum against MAX_SIZE.
        /// </summary>
        private long totalSum = 0;

        // private json class
        public class ImageObject
        {
            /// <summary>
            /// Local path of the cached file; GetPath returns it and RemoveImage deletes the file
            /// it names.
            /// </summary>
            public string uri;
            /// <summary>
            /// Second identity for the entry: a request under a different URL with the same
            /// non-empty key takes this entry over instead of downloading again.
            /// </summary>
            public string magicKey;
            /// <summary>
            /// Copied from url.filesize by Save and handed back as url.filesize when DownloadImage
            /// reuses an existing file.
            /// </summary>
            public long orgSize;
            /// <summary>
            /// LRU order; lower values are evicted first by RemoveOldImage.
            /// </summary>
            public int sequence;
            /// <summary>
            /// Filled in by RemoveOldImage with the map key, so entries in its sorted list can be
            /// removed by URL.
            /// </summary>
            public string key;
            public bool dirty = true;
            /// <summary>
            /// Stays -1 until measured; Save and CalculateTotalSumOfImages set it to the bytes on
            /// disk, and RemoveOldImage subtracts it from its running total.
            /// </summary>
            public long size = -1;

            public ImageObject(string _uri, string _magicKey, long _orgSize)
            {
                uri = _uri;
                magicKey = _magicKey;
                orgSize = _orgSize;
            }

            public override string ToString()
            {
                return "ImageObject " + uri + " SEQ:" + sequence;
            }
        };

        /// <summary>
        /// Maps each source URL to its cached entry. Guarded by tsLock and replaced wholesale by
        /// LoadList; methods that do slow file work copy it under the lock first.
        /// </summary>
        private Dictionary<string, ImageObject> hashImageObject = new Dictionary<string, ImageObject>();
        /// <summary>
        /// Source URLs with a download in flight. The value starts as null and becomes a list when
        /// other listeners ask for the same URL meanwhile; CbResult notifies them and removes the
        /// key.
        /// </summary>
        private Dictionary<string, List<FSListener>> downloading = new Dictionary<string, List<FSListener>>();

        /// <summary>
        /// One saver thread shared by all instances. Start creates it and Finish stops it, each
        /// from an FSEventManager callback.
        /// </summary>
        private static WorkerThreadSave worker = null;
        private FSPowerManager pm = new FSPowerManager();

        /// <summary>
        /// Downloads handed to fileDownloader that have not reported back yet; raised in
        /// DownloadImage and lowered in RequestDownloadFromBuffer, both under tsLock.
        /// </summary>
        protected int activityCount = 0;
        protected readonly object tsLock = new object();
        protected readonly object downloadingLock = new object();
        protected readonly object flagDirtyLock = new object();

        // callback from the worker thread
        private bool flagIndexDirty = false;
        // flag to prevent worker thread overloading.
        private bool flagDirty = false;
        #endregion

        // PUBLIC API
        public FSDownloadManagerST()
        {
            // The folders must exist before Init deletes and loads files. Start sends the worker's
            // creation through FSEventManager before Init runs LoadIndex, which may request an
            // index save.
            using (new CheckTime("FSDownloadManagerST:Constructor"))
            {
                CreateFolder();
                Start();
                Init();

                if (timer != null)
                {
                    timer.Stop();
                    timer = null;
                }
                // Creating 5 min timer
                timer = new Timer(5 * 60 * 1000);
                // OnTimer stops the timer on its first tick, so unreferenced files are cleaned up
                // once, about five minutes after construction.
                timer.Elapsed += OnTimer;
                timer.Start();

                // Paired with UnregisterException in the finalizer.
                FSLogger.RegisterException(this);
            }
        }

        /// <summary>
        /// Unregisters from FSLogger, drops the maps and stops the timer. The static worker is
        /// stopped only by Finish.
        /// </summary>
        ~FSDownloadManagerST()
        {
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
            if (timer != null)
            {
                timer.Stop();
                timer = null;
            }
        }

        /// <summary>
        /// Applies the static limits to the downloader, empties IMAGE_SUB_PATH, reloads the index
        /// and the list, and schedules a measurement of totalSum unless storage is unlimited.
        /// Exceptions are logged, not thrown.
        /// </summary>
        public void Init()
        {
            try
            {
                FSLogger.Error("FSDownloadManagerST Init : MAX_FILE_SIZE:" + MAX_FILE_SIZE + ", IMAGE_PATH:" + IMAGE_PATH + ", IMAGE_SUB_PATH:" + IMAGE_SUB_PATH);

                // Reuses the existing downloader and only updates its size limit, so a second Init
                // does not replace a downloader that may be busy.
                if (fileDownloader == null)
                {
                    fileDownloader = new FSFileDownloader(MAX_FILE_SIZE);
                }
                else
                {
                    fileDownloader.MaxFileSize = MAX_FILE_SIZE;
                }
                fileDownloader.UpdateCheck = UPDATE_CHECK;

                try
                {
                    // A missing folder makes Delete throw; that is only logged, and CreateFolder
                    // below recreates the folder either way.
                    Directory.Delete(IMAGE_SUB_PATH, true);
                }
                catch (Exception e)
                {
                    FSLogger.Debug("Can't file path: " + e.Message);
                }
                // Recreates the folder that was just deleted before LoadIndex and LoadList run;
                // those may wipe and recreate folders again through ClearFiles.
                CreateFolder();
                // Must run before LoadList, because LoadList's reset of the counters on failure
                // would otherwise be overwritten by the values read from the index file.
                LoadIndex();
                LoadList();

                // With UNLIMITED storage there is no eviction, so totalSum is not needed and the
                // disk scan is skipped.
                if (MAX_SIZE == FSDownloadManager.UNLIMITED)
                {
                    return;
                }

                // 5초 후, 처리
                FSParallelThread.Task(new WorkerTask((object o) =>
                {
                    // Runs on a parallel task so the scan of every cached file does not hold up
                    // construction; the result replaces totalSum.
                    using (new CheckTime("FSDownloadManager::CalculateTotalSumOfImages"))
                    {
                        // 1. CalculateTotalSumOfImages() && assign total size
                        CalculateTotalSumOfImages();
                    }
                    return null;
                }), null, false, 5000);

            }
            catch (Exception e)
            {
                FSLogger.Exception(e);
            }
        }
        
        /// <summary>
        /// Stops and drops the shared worker from an FSEventManager callback. The thread processes
        /// at most the one event it wakes to or is already handling before it exits, and any later
        /// queued saves are discarded.
        /// </summary>
        public static void Finish()
        {
            FSEventManager.Send<FSEventManager.Object>(new FSEventManager.FunctionCallback<FSEventManager.Object>((FSEventManager.Object o) =>
            {
                FSLogger.Debug("");
                worker?.Stop();
                worker = null;
            }), null, FSEventManager.Priority.Low);
        }

        /// <summary>
        /// Creates the static worker only if none exists and binds it to this instance as its save
        /// handler; any later instance reuses that worker, and with it the first instance's
        /// handler.
        /// </summary>
        internal void Start()
        {
            FSEventManager.Send<FSEventManager.Object>(new FSEventManager.FunctionCallback<FSEventManager.Object>((FSEventManager.Object o) =>
            {
                if (worker == null)
                {
                    FSLogger.Debug("Create worker");
                    worker = new WorkerThreadSave();
                    worker.Start(this);
                }
            }), null, FSEventManager.Priority.Low);
        }

        /// <summary>
        /// Marks an existing entry as just used; a URL with no entry is ignored.
        /// </summary>
        protected void SaveSequence(FSDownloadManager.FSUrl url)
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
        /// Records a finished download: the entry is rebuilt from url, its size is measured,
        /// totalSum is adjusted, and a list save is scheduled through CbSaveList.
        /// </summary>
        protected void Save(FSDownloadManager.FSUrl url)
        {
            lock (tsLock)
            {
                // A previous entry for the same url is dropped so the new file, size and sequence
                // replace it. totalSum is reduced by the old entry's recorded size.
                if (hashImageObject.ContainsKey(url.srcUrl))
                {
                    FSLogger.Debug("Remove url: " + url.srcUrl);
                    if (hashImageObject[url.srcUrl] != null && hashImageObject[url.srcUrl].size > 0)
                    {
                        totalSum -= hashImageObject[url.srcUrl].size;
                    }
                    hashImageObject.Remove(url.srcUrl);
                }

                // Example: if the old entry recorded 100 KB and the new file is 120 KB, totalSum
                // drops by 100 KB and rises by 120 KB, a net gain of 20 KB. A missing file still
                // gets an entry, with size 0 and no change to totalSum.
                long size = 0;
                FileInfo fi = new FileInfo(url.fullfilename);
                if (fi.Exists)
                {
                    size = fi.Length;
                    totalSum += size;
                }

                hashImageObject.Add(url.srcUrl, new ImageObject(url.fullfilename, url.magicKey, url.filesize));
                hashImageObject[url.srcUrl].size = size;
                // let's update seq no to update list
                hashImageObject[url.srcUrl].sequence = AllocSequence();
            }

            // As with SaveIndex, flagDirty allows only one CbSaveList to be pending; changes made
            // before it runs are covered by that one list write, because the worker copies the map
            // when it writes.
            lock (flagDirtyLock)    // Uptodate hashtable -> save
            {
                if (flagDirty == false)
                {
                    flagDirty = true;
                    FSEventManager.Send<FSEventManager.Object>(new FSEventManager.FunctionCallback<FSEventManager.Object>(CbSaveList), new FSEventManager.Object(this), FSEventManager.Priority.Low);
                }
            }
        }

        // callback from the eventmanager
        private static void CbSaveList(FSEventManager.Object o)
        {
            // Static so that one delegate can serve every instance; the instance arrives as
            // userdata. The flag is cleared before the worker is asked, so changes made after this
            // point schedule another save.
            FSDownloadManagerST dm = (FSDownloadManagerST)o.userdata;

            lock (dm.flagDirtyLock)
            {
                dm.flagDirty = false;
            }

            worker?.RequestSaveList();
        }

        /// <summary>
        /// Writes the snapshot as indented JSON. I/O and permission errors are logged at error
        /// level and anything else through FSLogger.Exception; none of them reach the worker
        /// thread.
        /// </summary>
        private void SaveInStorage(Dictionary<string, ImageObject> dic)
        {
            try
            {
                using (FSStreamWriter file = new FSStreamWriter(FILE_FILES))
                {
                    string serializeJson = Newtonsoft.Json.JsonConvert.SerializeObject(dic, Newtonsoft.Json.Formatting.Indented );
                    file.WriteLine(serializeJson);
                }
            }
            catch (IOException e)
            {
                FSLogger.Error(e);
            }
            catch (UnauthorizedAccessException e)
            {
                FSLogger.Error(e);
            }
            catch (Exception e)
            {
                FSLogger.Exception(e);
            }
        }

        /// <summary>
        /// Measures every cached file on disk and replaces totalSum with the total. Example:
        /// entries of 100 and 200 bytes plus one whose file is missing give totalSum 300.
        /// </summary>
        private void CalculateTotalSumOfImages()
        {
            long sum = 0;

            Dictionary<string, ImageObject> copyHash = null;

            lock (tsLock)
            {
                copyHash = new Dictionary<string, ImageObject>(hashImageObject);
            }

            // Iterates a copy so the file-system calls run without tsLock; each entry's size is
            // written back into the shared ImageObject, and a failure on one entry is logged and
            // skipped.
            foreach (KeyValuePair<string, ImageObject> entry in copyHash)
            {
                try
                {
                    if (String.IsNullOrEmpty(entry.Value.uri))
                    {
                        continue;
                    }

                    FileInfo fi = new FileInfo(entry.Value.uri);
                    if (fi.Exists)
                    {
                        sum += fi.Length;
                        entry.Value.size = fi.Length;
                    }
                }
                catch (Exception e)
                {
                    FSLogger.Exception(e);
                }
            }

            lock (tsLock)
            {
                totalSum = sum;
            }
        }

        /// <summary>
        /// Adds up the bytes of all files under each folder in listFolders, walking subfolders
        /// breadth-first with dirs as a queue, and stops early once the total exceeds MAX_SIZE or
        /// about ten seconds have passed.
        /// </summary>
        private long CalculateNecessarySize()
        {
            if (listFolders == null)
            {
                // default
                return 0;
            }

            long retSize = 0;
            try
            {
                long start = FSLogger.CurrentTime();
                List<string> dirs = new List<string>();
                foreach (string folder in listFolders)
                {
                    dirs.Add(folder);
                    FSLogger.Debug("folderlist - " + folder);

                    // After a break, unvisited subfolders stay in dirs, so the next folder's walk
                    // first continues with those leftovers.
                    while (dirs.Count > 0)
                    {
                        string currDir = dirs[0];
                        string[] files = Directory.GetFiles(currDir, "*");
                        foreach (string f in files)
                        {
                            FileInfo fi = new FileInfo(f);
                            retSize += fi.Length;
                        }

                        dirs.RemoveAt(0);

                        string[] subdir = Directory.GetDirectories(currDir);
                        foreach (string d in subdir)
                        {
                            FSLogger.Debug("subdir - " + d);
                            dirs.Add(d);
                        }

                        // Once the sum exceeds MAX_SIZE, RemoveOldImage will evict no matter what
                        // else is counted, so the walk can stop; the time limit runs from the
                        // start of the whole call, not per folder.
                        if ((retSize > MAX_SIZE) || ((FSLogger.CurrentTime() - start) > 10 * 1000))      // 10초가 지나면 skip
                        {
                            break;
                        }
                    }
                }
            }
            catch (Exception e)
            {
                // Any error, such as a missing folder or denied access, ends the whole walk, and
                // the sum counted so far is returned.
                FSLogger.Exception(e);
            }

            return retSize;
        }

        // SAVE LIST 
        public void SaveListOnWorkerThread()
        {
            // Runs on WorkerThreadSave. The map is copied under tsLock so that serialization
            // happens outside the lock, and eviction then runs on the same thread.
            using (new CheckTime("SaveFile"))
            {
                Dictionary<string, ImageObject> copyHash = null;
                lock (tsLock)
                {
                    copyHash = new Dictionary<string, ImageObject>(hashImageObject);
                }
                SaveInStorage(copyHash);
            }

            // RemoveOldImage
            if (MAX_SIZE == FSDownloadManager.UNLIMITED)
            {
                return;
            }

            // Eviction follows every list save. The RemoveImage calls made during eviction
            // schedule another list save, and that save's own eviction pass then finds the total
            // below MAX_SIZE and returns.
            using (new CheckTime("Calculate Size"))
            {
                RemoveOldImage();
            }
        }

        /// <summary>
        /// Deletes the index file; the next LoadIndex then takes its catch branch and wipes the
        /// cache.
        /// </summary>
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
        /// The list file and IMAGE_PATH share one try, so if removing the list throws, the image
        /// folder is kept; IMAGE_SUB_PATH is tried separately. The in-memory map is untouched, and
        /// callers such as LoadList clear it themselves.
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
        /// Returns the local file cached for file.url, or "" for a non-http URL, an unknown URL, or
        /// a file that no longer exists.
        /// </summary>
        public string GetPath(FSWebFile file, bool requestNotify)
        {
            // StartsWith("http") also accepts https URLs; anything else is not looked up at all.
            if (file.url.StartsWith("http") == false)
            {
                FSLogger.Debug("This is not HTTP URL : " + file.url);
                return "";
            }

            FSLogger.Debug("GetPath:: " + file.url);

            lock (tsLock)
            {
                // magic key check
                bool check = true;
                // On a URL miss, an entry with the same non-empty magic key is moved under the new
                // URL, so content whose address changed is found without downloading again. The
                // break right after Remove stops the enumeration of the modified dictionary.
                if (hashImageObject.ContainsKey(file.url) == false)
                {
                    check = false;

                    foreach (KeyValuePair<string, ImageObject> entry in hashImageObject)
                    {
                        // check my magic key
                        if (file.magickey != "")
                        {
                            if (entry.Value.magicKey == file.magickey)
                            {
                                hashImageObject.Remove(entry.Key);
                                hashImageObject[file.url] = entry.Value;
                                check = true;
                                break;
                            }
                        }
                    }
                }

                if (check == false)
                {
                    FSLogger.Debug("GetPath Fail");
                    return "";
                }

                // A hit refreshes the entry's LRU sequence; an entry whose file has vanished is
                // dropped so the next request downloads it again.
                if (new FileInfo(hashImageObject[file.url].uri).Exists)
                {
                    FSLogger.Debug("GetPath    ," + hashImageObject[file.url].uri + ",   URL:" + file.url);

                    // let's update seq no to update list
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

        // downloading 중인지 확인
        // downloading 중이면 callback을 리스트에 등록했다가 한꺼번에 처리해서 event는 1개
        public bool RequestDownloadImage(FSDownloadManager.FSUrl url, FSListener listener, string autofilename = null)
        {
            // At MAX_DOWNLOADABLE active downloads the request goes to the front of listBuffer,
            // and RequestDownloadFromBuffer also takes from the front, so the newest waiting
            // request starts first. Example: with 16 active, A then B are buffered as [B, A], and
            // B starts when a slot frees.
            lock (tsLock)
            {
                if (activityCount >= MAX_DOWNLOADABLE)
                {
                    FSLogger.Debug("Add buffer");
                    listBuffer.Insert(0, new DownloadBuffer(url, listener, autofilename));
                    return true;
                }
            }
            // Buffered requests skip this check until they are dequeued. Both paths return true,
            // so the return value carries no information.
            if (CheckDownloading(url, listener) == false)
            {
                DownloadImage(url, listener, autofilename);
            }
            return true;
        }

        /// <summary>
        /// Chooses between offering an existing cached file and assigning a new file name, then
        /// always starts fileDownloader, counting the download in activityCount. The outcome
        /// arrives in ResultCallback.OnFSResult.
        /// </summary>
        private bool DownloadImage(FSDownloadManager.FSUrl url, FSListener listener, string autofilename)
        {
            FSLogger.Debug("RequestDownloadImage       " + url.srcUrl + " /" + url.magicKey);
            FSLogger.Debug("RequestDownloadImage       packageName: " + url.packageName);
            FSLogger.Debug("RequestDownloadImage url : " + url.srcUrl + ", packageName:" + url.packageName);

            // image downloading
            bool checkImage = false;
            string checkImageUri = null;
            lock (tsLock)
            {
                // A URL hit counts only if its file still exists; otherwise a new file name is
                // allocated, and Save later replaces the stale entry.
                if (hashImageObject.ContainsKey(url.srcUrl))
                {
                    FSLogger.Debug("Rechecking image");
                    checkImageUri = hashImageObject[url.srcUrl].uri;
                    try
                    {
                        if (new FileInfo(checkImageUri).Exists)
                        {
                            checkImage = true;
                        }
                    }
                    catch (Exception)
                    {
                        FSLogger.Debug("file '" + checkImageUri + "' is not exist.");
                    }
                }
                else if (url.magicKey != "")
                {
                    // magic key check
                    foreach (KeyValuePair<string, ImageObject> entry in hashImageObject)
                    {
                        // check my magic key
                        if (entry.Value.magicKey == url.magicKey)
                        {
                            FSLogger.Debug("magic key is equal. Therefore will be removed.");

                            // if same and removed
                            hashImageObject.Remove(entry.Key);
                            // Re-keyed to this URL as in GetPath, and its file is offered to the
                            // downloader as the current copy.
                            hashImageObject[url.srcUrl] = entry.Value;
                            checkImageUri = (hashImageObject[url.srcUrl]).uri;
                            checkImage = true;
                            break;
                        }
                    }
                }
            }

            if (checkImage == false)
            {
                // 다운로드
                if (autofilename == null)
                {
                    // New names come from AllocIndex: index 1501 gives 1501.png, or 1501.jpg with
                    // USE_ENHANCE. Only url.filename is set in this branch.
                    int t = AllocIndex();
                    if (USE_ENHANCE)
                    {
                        // enhance 사용할 경우 
                        url.filename = t + ".jpg";
                    }
                    else
                    {
                        // enhance 사용하지 않을 경우
                        url.filename = t + ".png";
                    }
                }
                else
                {
                    // A caller-supplied name is used as both filename and fullfilename, and no
                    // index is allocated.
                    url.filename = autofilename;
                    url.fullfilename = autofilename;
                }
            }
            else
            {
                // 기존 파일있을 경우
                url.fullfilename = checkImageUri;
                // orgSize is handed back so the downloader sees the size recorded at the last
                // Save.
                url.filesize = (hashImageObject[url.srcUrl]).orgSize;
            }

            // Download 요청
            lock (tsLock)
            {
                // Raised for every started download, including reuse of a cached file, and lowered
                // once per OnFSResult in RequestDownloadFromBuffer.
                activityCount++;
            }

            FSLogger.Debug("RequestDownloadImage src : " + url.srcUrl + " / " + checkImageUri);
            // The result comes back through ResultCallback.OnFSResult, which OnFSResult's own
            // comment marks as a background-thread callback.
            fileDownloader.DownloadInBackground(url, new ResultCallback(this, listener), USE_ENHANCE);
            return true;
        }

        /// <summary>
        /// Deletes the file and the entry for a URL and lowers totalSum by the file's length on
        /// disk. A removal notification and a list save are sent through FSEventManager only when
        /// an entry existed.
        /// </summary>
        public void RemoveImage(string srcUrl)
        {
            FSLogger.Debug("RemoveImage   srcUrl: " + srcUrl);
            bool check = false;
            lock (tsLock)
            {
                check = hashImageObject.ContainsKey(srcUrl);
                if (check)
                {
                    // remove the image (sync)
                    ImageObject t = hashImageObject[srcUrl];
                    FSLogger.Debug("File remove :" + t.uri);
                    try
                    {
                        FileInfo f = new FileInfo(t.uri);
                        if (f.Exists)
                        {
                            // Uses the length on disk, not entry.size; RemoveOldImage separately
                            // subtracts entry.size from its own running total.
                            totalSum -= f.Length;
                            f.Delete();
                        }
                    }
                    catch (Exception e)
                    {
                        FSLogger.Error("MESSAGE:" + e.Message);
                    }
                    hashImageObject[srcUrl] = null;
                    hashImageObject.Remove(srcUrl);

                }
                else
                {
                    FSLogger.Debug("File not found:" + srcUrl);
                }
            }

            // Both steps run outside tsLock. Handlers are told through FSEventManager, and the
            // list save uses the same flagDirty coalescing as Save.
            if (check)
            {
                // notify to global handler
                FSEventManager.Send<FSEventManager.Object>(new FSEventManager.FunctionCallback<FSEventManager.Object>((FSEventManager.Object o) =>
                {
                    NotifyRemove(srcUrl);
                }), null, FSEventManager.Priority.Low);

                lock (flagDirtyLock)    // Uptodate hashtable -> save
                {
                    if (flagDirty == false)
                    {
                        flagDirty = true;
                        FSEventManager.Send<FSEventManager.Object>(new FSEventManager.FunctionCallback<FSEventManager.Object>(CbSaveList), new FSEventManager.Object(this), FSEventManager.Priority.Low);
                    }
                }
            }
        }

        /// <summary>
        /// A RequestDownloadImage call held back because MAX_DOWNLOADABLE downloads were active; it
        /// stays in listBuffer until a download finishes or Cancel removes it.
        /// </summary>
        internal class DownloadBuffer
        {
            public FSDownloadManager.FSUrl url;
            public FSListener listener;
            public string autofilename;

            public DownloadBuffer(FSDownloadManager.FSUrl url, FSListener listener, string autofilename)
            {
                this.url = url;
                this.listener = listener;
                this.autofilename = autofilename;
            }
        };

        /// <summary>
        /// Waiting requests, newest first; guarded by tsLock.
        /// </summary>
        public List<DownloadBuffer> listBuffer = new List<DownloadBuffer>();
        /// <summary>
        /// Removes only the buffered requests with this magic key and calls their listeners with
        /// Cancel after the lock is released; downloads already started are unaffected. It returns
        /// true even when nothing matched.
        /// </summary>
        public bool Cancel(string magickey)
        {
            List<DownloadBuffer> lst = new List<DownloadBuffer>();

            lock (tsLock)
            {
                foreach (DownloadBuffer item in listBuffer)
                {
                    if (item.url.magicKey == magickey)
                    {
                        lst.Add(item);
                    }
                }
                listBuffer.RemoveAll(item => item.url.magicKey == magickey);
            }

            foreach (DownloadBuffer item in lst)
            {
                FSLogger.Debug("Cancel " + item.url.magicKey);
                item.listener?.Invoke(FSDLResult.Cancel, item.url);
            }
            return true;
        }

        /// <summary>
        /// Writes file names and sizes for the image folder, the index folder and two fixed shared
        /// folders, then a recursive listing and the raw list file. Errors in the first four
        /// listings reach the caller, while the last two swallow them; the method always returns
        /// null.
        /// </summary>
        public string DebugInfo(ref StreamWriter writer)
        {
            writer.WriteLine("# DownloadManager");
            writer.WriteLine("--" + IMAGE_PATH);

            long sum = 0;
            string[] files = Directory.GetFiles(IMAGE_PATH, "*");
            foreach (string f in files)
            {
                FileInfo fileinfo = new FileInfo(f);
                writer.WriteLine(String.Format("{0}:{1}", fileinfo.Name, fileinfo.Length));
                sum += fileinfo.Length;
            }
            writer.WriteLine(String.Format("SIZE:{0}", sum));

            writer.WriteLine("--" + INDEX_PATH);

            sum = 0;
            files = Directory.GetFiles(INDEX_PATH, "*");
            foreach (string f in files)
            {
                FileInfo fileinfo = new FileInfo(f);
                writer.WriteLine(String.Format("{0}:{1}", fileinfo.Name, fileinfo.Length));
                sum += fileinfo.Length;
            }
            writer.WriteLine(String.Format("SIZE:{0}", sum));

            writer.WriteLine("--/home/owner/share-----");
            files = Directory.GetFiles("/home/owner/share/", "*");
            sum = 0;
            foreach (string f in files)
            {
                FileInfo fileinfo = new FileInfo(f);
                writer.WriteLine(String.Format("{0}:{1}", fileinfo.Name, fileinfo.Length));
                sum += fileinfo.Length;
            }
            writer.WriteLine(String.Format("SIZE:{0}", sum));

            writer.WriteLine("--/opt/usr/home/owner/share/voltapps/firstscreen_data/edenRecommendedAssist-----");
            files = Directory.GetFiles("/opt/usr/home/owner/share/voltapps/firstscreen_data/edenRecommendedAssist/", "*");
            sum = 0;
            foreach (string f in files)
            {
                FileInfo fileinfo = new FileInfo(f);
                writer.WriteLine(String.Format("{0}:{1}", fileinfo.Name, fileinfo.Length));
                sum += fileinfo.Length;
            }
            writer.WriteLine(String.Format("SIZE:{0}", sum));

            try
            {
                writer.WriteLine("--DIR_RECUR------");
                // Breadth-first walk with dirs as a queue; unlike the listings above it prints
                // full paths.
                List<string> dirs = new List<string>();
                string[] dirnames = Directory.GetDirectories("/home/owner/share/");
                foreach (string d in dirnames)
                {
                    dirs.Add(d);
                }

                sum = 0;
                while (dirs.Count > 0)
                {
                    string current_dir = dirs[0];
                    writer.WriteLine(current_dir + "\n");
                    files = Directory.GetFiles(current_dir, "*");
                    foreach (string f in files)
                    {
                        FileInfo fileinfo = new FileInfo(f);
                        writer.WriteLine(String.Format("{0}:{1}", f, fileinfo.Length));
                        sum += fileinfo.Length;
                    }
                    dirs.RemoveAt(0);

                    string[] subDirNames = Directory.GetDirectories(current_dir);
                    if (subDirNames.Length != 0)
                    {
                        foreach (string d_subdir in subDirNames)
                        {
                            dirs.Add(d_subdir);
                        }
                    }
                }
                writer.WriteLine(String.Format("SIZE:{0}", sum));
                writer.WriteLine("-----------------");
            }
            catch (Exception)
            {
            }

            // Dumps the saved JSON list as stored, not the in-memory map.
            try
            {
                using (FSStreamReader file = new FSStreamReader(FILE_FILES))
                {
                    writer.WriteLine(file.ReadToEnd());
                }
            }
            catch (Exception)
            {
            }

            writer.WriteLine("-----------------");
            return null;
        }

        /// <summary>
        /// LRU eviction: when totalSum plus the essential folders' size reaches MAX_SIZE, entries
        /// are removed from the lowest sequence up until the estimate falls below MAX_SIZE.
        /// Example: 10 MB limit and 10.5 MB in use; removing 300 KB still leaves it over, and
        /// another 250 KB brings it to about 9.96 MB, where it stops.
        /// </summary>
        private void RemoveOldImage()
        {
            Dictionary<string, ImageObject> copyHash = null;
            long nSize = CalculateNecessarySize(); // 기존 서비스에서 앱으로 전환되면서 공간이 이동함에 따라 발생하는 문제를 해결을 위한 보정값
            long currentSize = 0;
            // Check
            lock (tsLock)
            {
                FSLogger.Debug("TotalSize : " + totalSum + ", " + nSize + " / " + MAX_SIZE);
                currentSize = totalSum + nSize;
                if (currentSize < MAX_SIZE)
                {
                    return;
                }

                // Copy
                copyHash = new Dictionary<string, ImageObject>(hashImageObject);
            }

            // LRU, No-Lock
            List<ImageObject> sorting = new List<ImageObject>();

            // key is written into the shared ImageObject so that the sorted list can be mapped
            // back to each entry's URL.
            foreach (KeyValuePair<string, ImageObject> entry in copyHash)
            {
                entry.Value.key = entry.Key;
                sorting.Add(entry.Value);
            }

            // please sort ImageObject (it contents sequence order) (fewer sequence order item will be removed)
            sorting.Sort((ImageObject a, ImageObject b) =>
            {
                // Ascending by sequence, so entries loaded at start (sequence 0) and the least
                // recently used come first.
                if (a.sequence < b.sequence)
                    return -1;
                else if (a.sequence > b.sequence)
                    return 1;
                else
                    return 0;
            });

            // Remove
            try
            {
                foreach (ImageObject entry in sorting)
                {
                    FSLogger.Debug("Second Status - " + entry.sequence + " / " + entry.key + " / " + entry.size + "/ current size :" + currentSize + " ");
                    // RemoveImage takes tsLock itself and ignores keys already removed elsewhere;
                    // the estimate below drops by the entry's recorded size either way.
                    RemoveImage(entry.key);

                    currentSize -= entry.size;
                    if (currentSize < MAX_SIZE)
                    {
                        // 용량이 확보되면 끝낸다.
                        return;
                    }
                }
            }
            catch (Exception e)
            {
                FSLogger.Error(e);
            }
        }

        // Timer
        private void OnTimer(Object sender, ElapsedEventArgs e)
        {
            // Runs the cleanup on a parallel task with the same 5000 delay used in Init, then
            // stops the timer so it does not fire again.
            FSParallelThread.Task(new WorkerTask((object o) =>
            {
                using (new CheckTime("FSDownloadManager::RemoveUnnecessaryImage"))
                {
                    RemoveUnnecessaryImage();
                }
                return null;
            }), null, false, 5000);
            timer.Stop();
        }

        /// <summary>
        /// Deletes files in IMAGE_PATH that no cached entry refers to, working from a copy of the
        /// map so the file operations run without tsLock.
        /// </summary>
        private void RemoveUnnecessaryImage()
        {
            // hash를 미리 복사
            Dictionary<string, ImageObject> copyHash = null;
            lock (tsLock)
            {
                copyHash = new Dictionary<string, ImageObject>(hashImageObject);
            }

            // Contains on a List is a linear scan, so n entries and m files cost about n times m
            // string comparisons.
            List<string> strOrg = new List<string>();
            foreach (KeyValuePair<string, ImageObject> entry in copyHash)
            {
                strOrg.Add(entry.Value.uri);
            }

            try
            {
                // Directory.GetFiles returns IMAGE_PATH joined with each name, so an entry's uri
                // must match that exact string for its file to be kept.
                string[] files = Directory.GetFiles(IMAGE_PATH, "*");

                foreach (string file in files)
                {
                    if (strOrg.Contains(file) == false)
                    {
                        FileInfo f = new FileInfo(file);
                        if (f.Exists)
                        {
                            f.Delete();
                            FSLogger.Debug("Delete Image : " + file);
                        }
                    }
                }
            }
            catch (Exception e)
            {
                FSLogger.Error(String.Format("Exception: {0}", e));
            }
        }

        // 리소스가 downloading 중인지 확인한다.
        private bool CheckDownloading(FSDownloadManager.FSUrl url, FSListener listener)
        {
            // Returns true after adding the listener to a download already in flight for
            // url.srcUrl. Otherwise it claims the URL and returns false, and the caller must then
            // start the download.
            FSLogger.Debug("");
            lock (downloadingLock)
            {
                // for downloading
                if (downloading.ContainsKey(url.srcUrl))
                {
                    FSLogger.Debug("STEP1");

                    if (downloading[url.srcUrl] == null)
                    {
                        downloading[url.srcUrl] = new List<FSListener>();
                        downloading[url.srcUrl].Add(listener);
                    }
                    else
                    {
                        downloading[url.srcUrl].Add(listener);
                    }
                    FSLogger.Debug("RequestDownloadImage same image:" + url.srcUrl);
                    return true;
                }
                else
                {
                    // The null value means in flight with no extra listeners; the first
                    // requester's listener travels with ResultCallback instead.
                    downloading.Add(url.srcUrl, null);
                }
            }

            FSLogger.Debug("CheckDownloading return false :" + url.srcUrl);
            return false;
        }

        // callback ()
        protected class ResultCallback : FSFileDownloader.FSResult
        {
            /// <summary>
            /// One ResultCallback per started download, carrying the first requester's listener;
            /// later requesters for the same URL wait in parent.downloading.
            /// </summary>
            private FSDownloadManagerST parent = null;
            private FSListener listener = null;

            public ResultCallback(FSDownloadManagerST p, FSListener l)
            {
                this.parent = p;
                this.listener = l;
            }

            // callback from eventmanager thread
            public static void CbResult(FSEventManager.Object context)
            {
                // param holds the result and the URL in the order OnFSResult packs them.
                ResultCallback me = (ResultCallback)context.userdata;
                FSDLResult ret = (FSDLResult)context.param[0];
                FSDownloadManager.FSUrl url = (FSDownloadManager.FSUrl)context.param[1];

                using (new CheckTime("CbResult: " + url.srcUrl))
                {
                    FSLogger.Debug("ResultCallback::CbResult : " + url.srcUrl + ", " + url.fullfilename + ", ret:" + ret);
                    try
                    {
                        // callback for global event handler
                        me.parent.NotifyDownloadComplete(url, ret);
                        // Notification order: global handlers first, then this download's own
                        // listener, then the listeners that joined while it was in flight.
                        me.listener?.Invoke(ret, url);


                        // Joined listeners are collected under downloadingLock and called after it
                        // is released, so listener code does not run while the lock is held.
                        List<DownloadingNoti> arrayNoti = new List<DownloadingNoti>();
                        lock (me.parent.downloadingLock)
                        {
                            // If the URL was never claimed, there are no joined listeners to call;
                            // the using block still ends the CheckTime measurement.
                            if (me.parent.downloading.ContainsKey(url.srcUrl) == false)
                            {
                                return;
                            }

                            if (me.parent.downloading[url.srcUrl] != null)
                            {
                                foreach (FSListener l in me.parent.downloading[url.srcUrl])
                                {
                                    if (l != null)
                                    {
                                        arrayNoti.Add(new DownloadingNoti(l, ret, url));
                                    }
                                }

                                me.parent.downloading[url.srcUrl] = null;
                            }

                            // Removing the key lets the next request for this URL start a fresh
                            // download instead of joining this finished one.
                            me.parent.downloading.Remove(url.srcUrl);
                        }

                        foreach (var q in arrayNoti)
                        {
                            // notify
                            q.listener.Invoke(q.result, q.url);
                        }
                    }
                    catch (Exception e)
                    {
                        FSLogger.Exception(e);
                    }
                }
            }

            /// <summary>
            /// Frees this download's slot and starts at most one buffered request. The whole step
            /// runs under tsLock, which DownloadImage takes again on the same thread; C# locks
            /// allow that.
            /// </summary>
            private void RequestDownloadFromBuffer()
            {
                using (new CheckTime("RequestDownloadFromBuffer"))
                {
                    try
                    {
                        lock (parent.tsLock) // critical section
                        {
                            parent.activityCount--;
                            // OnResult <- critical -> command 
                            while (parent.listBuffer.Count > 0)
                            {
                                FSLogger.Debug("COUNT:" + parent.listBuffer.Count);
                                DownloadBuffer item = parent.listBuffer[0];
                                parent.listBuffer.RemoveAt(0);

                                // A buffered request whose URL is already downloading joins that
                                // download and the loop moves on, so a freed slot goes to the
                                // first request that truly needs a new download.
                                if (parent.CheckDownloading(item.url, item.listener) == false)
                                {
                                    parent.DownloadImage(item.url, item.listener, item.autofilename);
                                    break;
                                }
                            }
                        }
                    }
                    catch (Exception e)
                    {
                        FSLogger.Exception(e);
                    }
                }
            }

            // callback from background thread
            public override void OnFSResult(FSDLResult ret, FSDownloadManager.FSUrl url)
            {
                // Success refreshes the sequence and then rebuilds the entry through Save. Equal
                // only refreshes the sequence of the existing entry. Fail and Cancel record
                // nothing, and any other value throws before the slot is freed or listeners are
                // told.
                switch (ret)
                {
                    case FSDLResult.Success:
                        parent.SaveSequence(url);
                        lock (parent.tsLock)
                        {
                            parent.Save(url);
                        }

                        break;
                    case FSDLResult.Fail:
                    case FSDLResult.Cancel:
                        break;
                    case FSDLResult.Equal:
                        parent.SaveSequence(url);
                        break;
                    default:
                        throw new Exception(String.Format("don't know {0} type", ret));
                }

                FSLogger.Debug("ResultCallback::OnResult ret:" + ret + " srcurl:" + url.srcUrl + " desturl" + url.fullfilename + " orgSize " + url.filesize);

                // The slot is freed and the next buffered download started before listeners are
                // notified, so queued work does not wait on the FSEventManager callback.
                RequestDownloadFromBuffer();
                FSEventManager.Send<FSEventManager.Object>(new FSEventManager.FunctionCallback<FSEventManager.Object>(CbResult), new FSEventManager.Object(this, new object[] { ret, url }), FSEventManager.Priority.Low);
            }

            /// <summary>
            /// One pending notification, copied out so listeners can be called outside
            /// downloadingLock.
            /// </summary>
            private class DownloadingNoti
            {
                public FSListener listener;
                public FSDLResult result;
                public FSDownloadManager.FSUrl url;

                public DownloadingNoti(FSListener listener, FSDLResult result, FSDownloadManager.FSUrl url)
                {
                    this.listener = listener;
                    this.result = result;
                    this.url = url;
                }
            }
        }

        // background thread for Save (Owner thread)
        private class WorkerThreadSave
        {
            /// <summary>
            /// Set by Stop and checked only at the top of m_Main's loop, so the thread finishes its
            /// current event before exiting.
            /// </summary>
            private bool escape = false;
            private Thread task = null;
            /// <summary>
            /// Released once per queued event and once by Stop, and each WaitOne in m_Main consumes
            /// one release; Semaphore.Release throws SemaphoreFullException if the count would pass
            /// 50.
            /// </summary>
            private Semaphore sem = null;
            /// <summary>
            /// Queue of pending events that also serves as their lock; the Request methods add an
            /// event only when none of that type is waiting, so it holds at most one SaveIndex and
            /// one SaveList.
            /// </summary>
            private List<Event> listEvent = null;
            private ISave saveHandler = null;

            private enum Type
            {
                Terminate = -1,
                SaveIndex = 1,
                SaveList = 2,
            };

            private class Event
            {
                public Type type;
                public object obj;

                public Event(Type type, object obj)
                {
                    this.type = type;
                    this.obj = obj;
                }
            };

            /// <summary>
            /// Must run before any Request call, because it creates listEvent and sem. The new
            /// Thread is a foreground thread by default, so it keeps the process alive until Stop.
            /// </summary>
            public void Start(ISave saveHandler)
            {
                this.saveHandler = saveHandler;

                // init object
                listEvent = new List<Event>();
                sem = new Semaphore(0, 50);

                // start thread
                task = new Thread(new ParameterizedThreadStart((object unused) => m_Main()));
                task.Start();
            }

            /// <summary>
            /// Release wakes a thread blocked in WaitOne so that it sees escape, and Join blocks
            /// the caller until the loop exits, including any one-second delay and save already
            /// under way.
            /// </summary>
            public void Stop()
            {
                escape = true;
                sem.Release();

                task.Join();

                saveHandler = null;
            }

            // Top layer can trigger the event of index.txt dirty
            public void RequestSaveIndex()
            {
                // A SaveIndex already waiting will write the counters as they are when it runs, so
                // no second one is queued and no release is added.
                Event e = new Event(Type.SaveIndex, null);

                lock (listEvent)
                {
                    if ((listEvent.Find(match => match.type == Type.SaveIndex) != null))
                    {
                        FSLogger.Debug("The same event is in the buffer");
                        return;
                    }
                    else
                    {
                        listEvent.Add(e);
                        FSLogger.Debug("SaveIndex event is added.");
                    }
                }

                sem.Release();
            }

            // Top layer can trigger the event of download.txt dirty
            public void RequestSaveList()
            {
                // Same coalescing as RequestSaveIndex: one pending SaveList covers every change
                // made before it runs, because SaveListOnWorkerThread copies the map at write
                // time.
                Event e = new Event(Type.SaveList, null);

                lock (listEvent)
                {
                    if ((listEvent.Find(match => match.type == Type.SaveList) != null))
                    {
                        FSLogger.Debug("The same event is in the buffer");
                        return;
                    }
                    else
                    {
                        FSLogger.Debug("SaveList event is added.");
                        listEvent.Add(e);
                    }
                }

                sem.Release();
            }

            /// <summary>
            /// Event loop of the saver thread: it waits for a release, takes the oldest event,
            /// sleeps one second, and then calls the save handler for that event type.
            /// </summary>
            private void m_Main()
            {
                FSThread.SetName("FSDownMgrEvt");
                while (escape == false)
                {
                    sem.WaitOne();

                    Event t = null;

                    lock (listEvent)
                    {
                        if (listEvent.Count > 0)
                        {
                            t = listEvent[0];
                            listEvent.RemoveAt(0);

                            FSLogger.Debug(" Remained Cache Count:" + listEvent.Count + ", ev type:" + t.type);

                            // priority : previous request will be ignored
                            // please remove all of the same requests to update as latest status
                            Event find = listEvent.Find(match => match.type == t.type);
                            if (find != null)
                            {
                                FSLogger.Debug(" There is more " + t.type);
                                // Skipping drops this event in favour of a later one of the same
                                // type; the later event's own release wakes the loop again.
                                continue;
                            }
                        }
                    }

                    // A wake-up with no event, such as the one from Stop, goes straight back to
                    // the escape check.
                    if (t == null)
                    {
                        continue;
                    }

                    if (t.type != Type.Terminate)
                    {
                        // The event has already left listEvent, so a request that arrives during
                        // this second queues another save rather than joining this one.
                        Thread.Sleep(1000);
                    }

                    switch (t.type)
                    {
                        case Type.Terminate:
                            break;
                        case Type.SaveIndex:
                            // Both handlers run on this one thread, so index and list writes
                            // queued here never overlap.
                            saveHandler.SaveIndexOnWorkerThread();
                            break;
                        case Type.SaveList:
                            saveHandler.SaveListOnWorkerThread();
                            break;
                    }
                }
            }
        }
    }
}
