/*
 * Keeps an on-disk cache of downloaded images keyed by source URL. It persists a JSON list of
 * entries and a small index file holding the counters that name new files and rank them by
 * recency. RequestDownloadImage reuses a cached or magic-key-matched file, merges repeat requests
 * for a URL already in flight, caps concurrent downloads at MAX_DOWNLOADABLE and parks extra
 * requests in listBuffer. FileDownloader reports through ResultCallback.OnResult, which records
 * the entry; CbResult then runs on FSEventManager, frees the slot, restarts parked requests and
 * notifies every listener. Index and list saves are coalesced through FSEventManager and a
 * background worker thread, which also evicts the oldest unreferenced images once the size budget
 * is exceeded. tsLock guards the entry map, counters, activityCount and listBuffer, while the
 * downloading map uses its own lock.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Threading;

using Newtonsoft.Json;

using Tizen.TV.Service.CoBA.Common;

namespace Tizen.TV.Service.CoBA.Core
{
    /// <summary>
    /// Registers itself with FSLogger as an exception log in the constructor and unregisters in the
    /// finalizer.
    /// </summary>
    class DownloadManagerST : FSLogger.IExceptionLog
    {
        /// <summary>
        /// There is no duplicate check, so a handler added twice is notified twice;
        /// UnsubscribeHandler removes one occurrence per call.
        /// </summary>
        internal void SubscribeHandler(IGlobalHandler handler)
        {
            listGlobalHandler.Add(handler);
        }

        internal void UnsubscribeHandler(IGlobalHandler handler)
        {
            listGlobalHandler.Remove(handler);
        }

        /// <summary>
        /// Null entries in the handler list are skipped here; every remaining handler gets OnRemove
        /// with the source URL, not the file path.
        /// </summary>
        protected void NotifyRemove(string url)
        {
            foreach (IGlobalHandler handler in listGlobalHandler)
            {
                if (handler == null) continue;
                handler.OnRemove(url);
            }
        }

        /// <summary>
        /// Called from CbResult once per finished download, before the requesting listener and any
        /// merged listeners are told.
        /// </summary>
        protected void NotifyDownloadComplete(DownloadManager.Url url, bool success)
        {
            foreach (IGlobalHandler handler in listGlobalHandler)
            {
                handler.OnDownloadComponet(url, success);
            }
        }


        private List<IGlobalHandler> listGlobalHandler = 
            new List<IGlobalHandler>();
        private FileDownloader fileDownloader = null;

        /// <summary>
        /// Limit on downloads counted in activityCount; requests beyond it are parked in listBuffer
        /// until CbResult frees a slot.
        /// </summary>
        internal static int MAX_DOWNLOADABLE = 16;
        /// <summary>
        /// Byte budget of 52,428,800 shared by cached images and the essential folders;
        /// RealSaveList evicts images when their total goes above MAX_SIZE minus the essential
        /// folders' size.
        /// </summary>
        internal static int MAX_SIZE = 50 * 1024 * 1024;   // 50MB
        /// <summary>
        /// Per-file limit of 368,640 bytes handed to FileDownloader at construction; SetMaxFileSize
        /// can change it later.
        /// </summary>
        internal static int MAX_FILE_SIZE = 360 * 1024;   // 360KB
        internal static string INDEX_PATH = DB.PATH_DATA;
        /// <summary>
        /// Primary image store; new files are named "&lt;index&gt;.png" from AllocIndex, and
        /// RemoveUnnecessaryImage deletes any file here that no kept entry points to.
        /// </summary>
        internal static string IMAGE_PATH = "/opt/usr/home/owner/share/" + DB.PACKAGE_NAME + "/data/image/";
        /// <summary>
        /// Fallback store used when free space is under 5%; the constructor deletes it, so files
        /// written here do not outlive a restart.
        /// </summary>
        internal static string IMAGE_SUB_PATH = "/run/user/5001/" + DB.PACKAGE_NAME + "/data/image/";
        /// <summary>
        /// Text file of three lines: the format version "1", index_index and index_timeindex.
        /// </summary>
        static string FILE_INDEX { get { return INDEX_PATH + "downloadmanagerindex.txt"; } }
        /// <summary>
        /// JSON serialization of hashImageObject, written by RealSaveList and read by LoadList.
        /// </summary>
        static string FILE_FILES { get { return INDEX_PATH + "downloadmanagerlist.txt"; } }

        /// <summary>
        /// index_index numbers new image files; index_timeindex is a recency counter copied into
        /// ImageObject.sequence, and lower sequences are evicted first.
        /// </summary>
        private int index_index = 0;
        private int index_timeindex = 0;

        /// <summary>
        /// Cleared by RemoveUnnecessaryImage when an entry it kept has no file on disk; LoadList
        /// wipes the whole cache while it is false.
        /// </summary>
        private bool FilesValidation = true;

        /// <summary>
        /// Maps source URL to its cache entry; read and written only under tsLock in the shown
        /// code.
        /// </summary>
        private Dictionary<string, ImageObject> hashImageObject =
            new Dictionary<string, ImageObject>();

        /// <summary>
        /// A URL is present while its download is in flight. The value stays null for a single
        /// request and becomes a list of extra listeners once a second request for the same URL
        /// arrives.
        /// </summary>
        private Dictionary<string, List<IDownloadManagerListener>> downloading =
            new Dictionary<string, List<IDownloadManagerListener>>();

        private PowerManager pm = new PowerManager();

        /// <summary>
        /// Downloads started by RequestDownloadImage and not yet finished in CbResult.
        /// </summary>
        protected int activityCount = 0;
        protected readonly object tsLock = new object();

        /// <summary>
        /// Does no locking itself; every shown caller already holds tsLock. Each call yields the
        /// next number, so the entry touched last always carries the highest sequence.
        /// </summary>
        private int AllocSequence()
        {
            return ++index_timeindex;
        }

        bool flagIndexDirty = false;
        /// <summary>
        /// Coalesces requests: only the first call since the last CbSaveIndex posts an event, so
        /// ten AllocIndex calls made before the event runs produce one save request.
        /// </summary>
        void SaveIndex()
        {
            if (!flagIndexDirty)
            {
                flagIndexDirty = true;
                FSEventManager.Send(CbSaveIndex, new FSEventManager.Object(this));
            }
        }

        /// <summary>
        /// The flag is cleared before the request so that later changes post a new event; the
        /// worker writes whatever the counters hold when it runs.
        /// </summary>
        void CbSaveIndex(FSEventManager.Object o)
        {
            flagIndexDirty = false;
            worker.RequestSaveIndex();
        }

        /// <summary>
        /// Runs on the worker thread and makes up to five attempts with a 10 ms pause; earlier
        /// failures are logged as errors and only the last as an exception.
        /// </summary>
        void RealSaveIndex()
        {
            FSLogger.Debug(string.Format("   index:{0} / {1}", index_index, index_timeindex));
            int retry = 0;
            while (retry < 5)
            {
                try 
                {
                    using (FSStreamWriter stream = new FSStreamWriter(FILE_INDEX))
                    {
                        stream.WriteLine("1");
                        stream.WriteLine(index_index.ToString());
                        stream.WriteLine(index_timeindex.ToString());
                    }
                    break;
                }
                catch (Exception e)
                {
                    // retry equals 4 on the fifth and final attempt.
                    if (retry == 5 - 1)
                    {
                        FSLogger.Exception(e);
                    }
                    else
                    {
                        FSLogger.Error(e);
                        Thread.Sleep(10);
                    }
                }
                retry++;
            }
        }

        /// <summary>
        /// Increments and schedules a save under tsLock; the returned number becomes the file name
        /// in RequestDownloadImage.
        /// </summary>
        int AllocIndex()
        {
            lock (tsLock)
            {
                index_index++;
                SaveIndex();
                return index_index;
            }
        }

        /// <summary>
        /// Only format version 1 loads the counters; another version leaves them at zero but still
        /// applies the 1000 offset below.
        /// </summary>
        protected void LoadIndex()
        {
            FSLogger.Debug("LoadIndex");
            try
            {
                lock (tsLock)
                {
                    using (FSStreamReader reader = new FSStreamReader(FILE_INDEX))
                    {
                        int version = int.Parse(reader.ReadLine());
                        switch (version)
                        {
                            case 1:
                                index_index = int.Parse(reader.ReadLine());
                                index_timeindex = int.Parse(reader.ReadLine());
                                FSLogger.Debug(".");
                                break;
                            default:
                                break;
                        }
                    }
                    // Saves are deferred, so the stored value can lag behind numbers already used
                    // for files. Skipping 1000 ahead avoids reuse: a stored 500 makes the next
                    // file 1501.png.
                    index_index += 1000;
                }
                // Past 2,000,000,000 both counters restart at zero and all cached files are
                // removed, keeping increments clear of int.MaxValue (2,147,483,647).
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
                // A missing or unreadable index wipes the cached files; counters keep whatever was
                // parsed before the failure, zero if nothing was.
                FSLogger.Debug("File is not found : " + e.Message);
                ClearFiles();
            }
        }

        private static List<string>listFolders = null;
        /// <summary>
        /// Static and shared by all instances; the total size of these folders, searched
        /// recursively, is deducted from MAX_SIZE in RealSaveList, and null or empty means no
        /// deduction.
        /// </summary>
        public static void SetEssentialStorageSpace(List<string>list)
        {
            listFolders = list;
        }

        public bool CheckFileValidation()
        {
            return FilesValidation;
        }

        /// <summary>
        /// Replaces the map with the saved JSON and zeroes every referenceCount, since references
        /// are counted only at run time. A null result keeps the current map; any exception wipes
        /// the index, files, counters and map.
        /// </summary>
        protected void LoadList()
        {
            FSLogger.Debug("LoadList");
            try
            {
                if(FSFile.Exists(FILE_FILES))
                {
                    using(CheckTime c = new CheckTime("LoadList"))
                    {
                        using(FSStreamReader reader = new FSStreamReader(FILE_FILES))
                        {
                            string data = reader.ReadToEnd();
                            lock(tsLock)
                            {
                                Dictionary<string, ImageObject> temp = JsonConvert.DeserializeObject<Dictionary<string, ImageObject>>(data);
                                if (temp != null)
                                {
                                    hashImageObject = temp;
                                    foreach (KeyValuePair<string, ImageObject> t in hashImageObject)
                                    {
                                        t.Value.dirty = false;
                                        t.Value.referenceCount = 0;
                                    }
                                }
                            }
                        }
                    }
                }

                //세이프 여부 검사
                if (!FilesValidation)
                {
                    // A failed validation leads to the same full reset as a load error.
                    ClearIndex();
                    ClearFiles();
                    index_index = 0;
                    index_timeindex = 0;
                    hashImageObject.Clear();
                }
            }
            catch (Exception)
            {
                ClearIndex();
                ClearFiles();
                index_index = 0;
                index_timeindex = 0;
                hashImageObject.Clear();
            }
        }

        /// <summary>
        /// Serialized by Newtonsoft.Json through its public fields. uri is the local file path, key
        /// is filled only during eviction, and size stays -1 until RealSaveList measures the file.
        /// </summary>
        public class ImageObject
        {
            public ImageObject(string _uri, string _magicKey, int refCnt = 0)
            {
                uri = _uri;
                magicKey = _magicKey;
                referenceCount = refCnt;
            }

            public string uri;
            public string magicKey;
            public int sequence;
            public string key;
            public bool dirty = true;
            public int referenceCount = 0;
            public long size = -1;
            public override string ToString()
            {
                return string.Format("ImageObject {0} SEQ:{1}, REFCNT:{2}", uri?.ToString(), sequence, referenceCount);
            }
        }

        /// <summary>
        /// Each directory is created in its own try block, so a failure on one still lets the
        /// others be created.
        /// </summary>
        private static void CreateFolder()
        {
            {
                try
                {
                    DirectoryInfo info = new DirectoryInfo(INDEX_PATH);
                    if (!info.Exists)
                        info.Create();
                }
                catch (Exception e)
                {
                    FSLogger.Exception(e);
                }
            }

            {
                try
                {
                    DirectoryInfo info = new DirectoryInfo(IMAGE_PATH);
                    if (!info.Exists)
                        info.Create();
                }
                catch (Exception e)
                {
                    FSLogger.Exception(e);
                }
            }

            {
                try
                {
                    DirectoryInfo info = new DirectoryInfo(IMAGE_SUB_PATH);
                    if (!info.Exists)
                        info.Create();
                }
                catch (Exception e)
                {
                    FSLogger.Exception(e);
                }
            }
        }

        /// <summary>
        /// Order matters: folders must exist before the index and list are loaded, and ClearFiles
        /// calls in those loads recreate them. The static worker is started last, after the data it
        /// saves is in place.
        /// </summary>
        public DownloadManagerST()
        {
            using (new CheckTime("DownloadManagerST:Constructor"))
            {
                fileDownloader = new FileDownloader(MAX_FILE_SIZE);

                try
                {
                    // The fallback folder is emptied on every start; an error, such as the folder
                    // being absent, is only logged.
                    Directory.Delete(IMAGE_SUB_PATH, true);
                }
                catch (Exception e)
                {
                    FSLogger.Debug("Can't file path: " + e.Message);
                }

                CreateFolder();
                LoadIndex();
                LoadList();

                FSLogger.RegisterException(this);

                worker = new WorkerThreadSave();
                worker.Start(this);
            }
        }
        /// <summary>
        /// Stops the static worker through Finish, which joins its thread, then drops references to
        /// the map and helpers.
        /// </summary>
        ~DownloadManagerST()
        {
            Finish();
            FSLogger.UnregisterException(this);
            FSLogger.Debug("Destructor");
            hashImageObject = null;
            pm = null;
            downloading = null;
        }

        /// <summary>
        /// Static: stops whichever worker is current, waiting for any save in progress, and clears
        /// the reference so a repeat call does nothing.
        /// </summary>
        public static void Finish()
        {
            if (worker != null)
                worker.Stop();
            worker = null;
        }

        public void SetMaxFileSize(int max)
        {
            FSLogger.Debug(string.Format("SetMaxFileSize {0}", max));
            // Affects downloads issued after this call; fileDownloader is created in the
            // constructor, so this is valid on any constructed instance.
            fileDownloader.MaxFileSize = max;
        }

        /// <summary>
        /// Marks an existing entry as just used; an unknown URL is ignored.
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
        /// Replaces the entry with a new ImageObject for url.fullfilename and url.magicKey but
        /// carries over referenceCount. Counts taken before the download finished, including by
        /// IncReferenceCount's placeholder, therefore survive the replacement.
        /// </summary>
        protected void Save(DownloadManager.Url url)
        {
            lock (tsLock)
            {
                int referenceCount = 0;
                if (hashImageObject.ContainsKey(url.srcUrl))
                {
                    FSLogger.Debug("Remove url: " + url.srcUrl);
                    referenceCount = hashImageObject[url.srcUrl].referenceCount;
                    hashImageObject.Remove(url.srcUrl);
                }
                hashImageObject.Add(url.srcUrl, new ImageObject(url.fullfilename, url.magicKey, referenceCount));
                hashImageObject[url.srcUrl].sequence = AllocSequence();

                // flagDirty coalesces list saves the same way flagIndexDirty does for the index.
                if (!flagDirty)
                {
                    FSEventManager.Send(CbSaveList, new FSEventManager.Object(this));
                    flagDirty = true;
                }
            }
        }

        bool flagDirty = false;
        /// <summary>
        /// Static so it can be posted as a plain callback; userdata carries the instance whose flag
        /// is cleared.
        /// </summary>
        private static void CbSaveList(FSEventManager.Object o)
        {
            DownloadManagerST st = (DownloadManagerST)o.userdata;
            st.flagDirty = false;
            worker.RequestSaveList();
        }

        /// <summary>
        /// Copies the map under tsLock and works on the copy, so file writes and directory scans
        /// run without holding the lock. The copy shares its ImageObject instances with the live
        /// map, so size and key set here also appear on live entries.
        /// </summary>
        private void RealSaveList()
        {
            Dictionary<string, ImageObject>
                cloned = null;

            using (new CheckTime("SaveFile"))
            {
                lock (tsLock)
                {
                    cloned = new Dictionary<string, ImageObject>(hashImageObject);
                }

                // Same five-attempt retry scheme as RealSaveIndex.
                int retry = 0;
                while (retry < 5)
                {
                    try 
                    {
                        using (FSStreamWriter writer = new FSStreamWriter(FILE_FILES))
                        {
                            string data = JsonConvert.SerializeObject(cloned, Formatting.Indented);
                            writer.WriteLine(data);
                        }
                        break;
                    }
                    catch (Exception e)
                    {
                        if (retry == 5 - 1)
                        {
                            FSLogger.Exception(e);
                        }
                        else
                        {
                            FSLogger.Error(e);
                            Thread.Sleep(10);
                        }
                    }
                    retry++;
                }
            }

            // 총 용량이 50 줄지를 확인해야 합니다.
            using (new CheckTime("Calculate Size"))
            {
                // Entries with an empty uri, such as IncReferenceCount placeholders, and entries
                // whose file is missing add nothing and keep their earlier size.
                long totalSize = 0;
                foreach (KeyValuePair<string, ImageObject> v in cloned)
                {
                    try
                    {
                        if (string.IsNullOrEmpty(v.Value.uri)) continue;
                        FileInfo info = new FileInfo(v.Value.uri);
                        if (info.Exists)
                        {
                            totalSize += info.Length;

                            v.Value.size = info.Length;
                        }
                    }
                    catch (Exception e)
                    {
                        FSLogger.Exception(e);
                    }
                }

                long essentials = 0;
                try
                {
                    // Walks each essential folder breadth-first, summing file sizes; listTemp is
                    // the queue of subfolders still to scan.
                    if (listFolders != null && listFolders.Count > 0)
                    {
                        long curTime = FSLogger.CurrentTime();
                        List<string> listTemp = new List<string>();
                        foreach (string folder in listFolders)
                        {
                            foreach (string f in Directory.GetFiles(folder, "*"))
                            {
                                essentials += new FileInfo(f).Length;
                            }
                            string[] strFolders = Directory.GetDirectories(folder);

                            foreach (string s in strFolders)
                            {
                                listTemp.Add(s);
                            }

                            while (listTemp.Count > 0)
                            {
                                string str = listTemp[0];
                                string[] files = Directory.GetFiles(str, "*");
                                foreach (string f in files)
                                {
                                    FileInfo info2 = new FileInfo(f);
                                    essentials += info2.Length;
                                }

                                listTemp.RemoveAt(0);

                                string[] subFolders = Directory.GetDirectories(str);

                                if (subFolders.Length > 0)
                                {
                                    foreach (string s in subFolders)
                                    {
                                        listTemp.Add(s);
                                    }
                                }

                                // The walk stops early after more than 10000 on
                                // FSLogger.CurrentTime's clock, or once essentials alone exceed
                                // MAX_SIZE, since any larger value already triggers eviction.
                                if(FSLogger.CurrentTime() - curTime > 10000 || essentials > MAX_SIZE)
                                {
                                    break;
                                }
                            }
                        }
                    }
                }
                catch (Exception e)
                {
                    FSLogger.Exception(e);
                }

                FSLogger.Debug(string.Format("TotalSize : {0} / {1}, {2}", totalSize, MAX_SIZE, essentials));

                // Example: with essentials at 20 MB, images may use 30 MB. At 35 MB of images, the
                // oldest unreferenced images are deleted until the total drops below 30 MB.
                if (totalSize > MAX_SIZE - essentials)
                {
                    List<ImageObject> temp = new List<ImageObject>();
                    foreach (KeyValuePair<string, ImageObject> v in cloned)
                    {
                        v.Value.key = v.Key;
                        temp.Add(v.Value);
                    }
                    // Ascending sequence puts the least recently used entries first.
                    temp.Sort((ImageObject a, ImageObject b) =>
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
                    foreach (ImageObject obj in temp)
                    {
                        FSLogger.Debug(string.Format(" sequence {0} / {1} / {2}", obj.sequence, obj.uri, obj.referenceCount));
                        // Images with a positive reference count are never evicted here.
                        if (obj.referenceCount > 0)
                        {
                            FSLogger.Debug("  sequence " + obj.key);
                            continue;
                        }

                        try
                        {
                            if (!string.IsNullOrEmpty(obj.uri))
                            {
                                FileInfo info = new FileInfo(obj.uri);
                                info.Delete();
                            }
                            FSLogger.Debug(string.Format(" Remove file:{0} {1} -> {2} {3}", obj.uri, totalSize, totalSize - obj.size, obj.key));

                            // The entry is removed from the live map by its key; the key may
                            // already be gone if another thread removed it after the snapshot.
                            lock (tsLock)
                            {
                                if (hashImageObject.ContainsKey(obj.key))
                                {
                                    hashImageObject.Remove(obj.key);
                                }
                            }
                            // Subtracts the size measured above; the loop stops as soon as the
                            // total is under the budget.
                            totalSize -= obj.size;
                            if (totalSize < MAX_SIZE - essentials)
                                break;
                        }
                        catch (Exception e)
                        {
                            FSLogger.Error("MESSAGE:" + e.Message + " / " + obj.uri);
                        }
                    }
                }
            }
        }

        private static void ClearIndex()
        {
            try
            {
                // Removes only the index file; counters in memory are untouched.
                FSFile.Remove(FILE_INDEX);
            }
            catch (Exception e)
            {
                FSLogger.Exception(e);
            }
        }

        /// <summary>
        /// Deletes the list file and the primary image tree in one try, so if the first removal
        /// throws the tree is kept. The fallback tree is deleted separately, then CreateFolder
        /// recreates the empty directories.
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
        /// Static: wipes the on-disk index, list and images without touching any instance's
        /// in-memory map or counters.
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
        /// Returns the cached file path for a URL, or an empty string. Any URL not starting with
        /// "http" is refused, while both http and https pass.
        /// </summary>
        public string GetPath(WebFile file, bool requestNotify)
        {
            if (!file.url.StartsWith("http"))
            {
                FSLogger.Debug("This is not HTTP URL : " + file.url);
                return "";
            }

            lock (tsLock)
            {
                // For a URL not in the map, an entry with the same non-empty magic key is moved
                // under the new URL and reused.
                if (!hashImageObject.ContainsKey(file.url))
                {
                    foreach (KeyValuePair<string, ImageObject> v in hashImageObject)
                    {
                        if (file.magickey != "" && v.Value.magicKey == file.magickey)
                        {
                            // The method returns right after re-keying, so enumeration does not
                            // continue over the modified map.
                            hashImageObject.Remove(v.Key);
                            hashImageObject[file.url] = v.Value;
                            hashImageObject[file.url].sequence = AllocSequence();
                            return hashImageObject[file.url].uri;
                        }
                    }

                    FSLogger.Debug("GetPath    " + file.url + " Managed Image Count:" + hashImageObject.Count.ToString());

                    return "";
                }
                FSLogger.Debug(
                    "GetPath    ," + hashImageObject[file.url].uri +
                    ",   URL:" + file.url);

                // Each successful lookup refreshes recency, which pushes the image back in the
                // eviction order.
                hashImageObject[file.url].sequence = AllocSequence();

                return hashImageObject[file.url].uri;
            }
        }

        /// <summary>
        /// Download를 요청하고 다운로드할 image가 저장될 경로를 url.fullfilename에 채웁니다.
        /// 결과는 Result.OnResult로 전달됩니다.
        /// </summary>
        public bool RequestDownloadImage(DownloadManager.Url url, IDownloadManagerListener listener, string autofilename = null)
        {
            // 서비스 앱에서 다운로드 완료 후 바로 삭제되는 현상으로 인해 필요없는 이미지가 남게 되는 것을 방지하기 위해 필요없는 이미지를 캐싱 하지 않도록 변경합니다.
            bool willRemove = false;
            // Steps: check free space, park the request if the slot limit is reached, look for a
            // reusable file, merge into a download already in flight, choose a file name, then
            // start the download.
            FSLogger.Debug("   RequestDownloadImage " + url.srcUrl + " /" + url.magicKey);
            FSLogger.Debug("   RequestDownloadImage packageName: " + url.packageName);
            try
            {
                DriveInfo drive = new DriveInfo(IMAGE_PATH);
                // Example: 2 GB free of 50 GB gives 0.04, which is below 0.05, so a new file goes
                // to IMAGE_SUB_PATH. If the drive query throws, the method returns false and
                // nothing is queued.
                double availableFree = (double)(drive.AvailableFreeSpace) / drive.TotalSize;

                FSLogger.Debug(string.Format("Total:{0}, Free:{1}, availableFree:{2} / per:{3}",
                                drive.TotalSize, drive.TotalFreeSpace,
                                    drive.AvailableFreeSpace, availableFree));
                if (availableFree < 0.05)
                {
                    FSLogger.Error(string.Format("The storage capacity is not enough. Total:{0}, Free:{1}, availableFree:{2}",
                                drive.TotalSize, drive.TotalFreeSpace, drive.AvailableFreeSpace));
                    willRemove = true;
                }
            }
            catch(Exception e)
            {
                FSLogger.Error(e);
                return false;
            }

            lock(tsLock)
            {
                // At the limit the request is parked at the front of listBuffer and true is
                // returned; url.fullfilename is not set until CbResult restarts it.
                if(activityCount >= MAX_DOWNLOADABLE)
                {
                    listBuffer.Insert(0, new DownloadBuffer(url, listener, autofilename));
                    return true;
                }
            }

            FSLogger.Debug("RequestDownloadImage srcUrl:" + url.srcUrl + ", packageName:" + url.packageName);
            bool flagFindImage = false;
            string output = null;
            lock (tsLock)
            {
                // A known URL reuses its path only if the file still exists; otherwise
                // flagFindImage stays false and a fresh name is chosen below.
                if (hashImageObject.ContainsKey(url.srcUrl))
                {
                    FSLogger.Debug("Rechecking image");
                    output = hashImageObject[url.srcUrl].uri;
                    try
                    {
                        if(new FileInfo(output).Exists)
                        {
                            flagFindImage = true;
                        }
                    }
                    catch(Exception)
                    {
                        FSLogger.Debug("file '" + output + "' is not exist.");
                    }
                }
                else if (url.magicKey != "")
                {
                    // As in GetPath, a matching magic key moves that entry under this URL. The
                    // loop breaks right after the change, and the download is still started.
                    foreach (KeyValuePair<string, ImageObject> v in hashImageObject)
                    {
                        if (v.Value.magicKey == url.magicKey)
                        {
                            FSLogger.Debug("magic key is equal. Therefore will be removed.");
                            hashImageObject.Remove(v.Key);
                            hashImageObject[url.srcUrl] = v.Value;
                            output = hashImageObject[url.srcUrl].uri;
                            flagFindImage = true;
                            break;
                        }
                    }
                }
            }

            lock (downloading)
            {
                // A second request for a URL in flight only registers its listener and gets true;
                // CbResult notifies it when the first download ends.
                if (downloading.ContainsKey(url.srcUrl))
                {
                    FSLogger.Debug("STEP1");
                    // The first merged request creates the list. The original requester is not in
                    // it, since its listener lives in that download's ResultCallback.
                    if (downloading[url.srcUrl] == null)
                    {
                        downloading[url.srcUrl] = new List<IDownloadManagerListener>();
                        downloading[url.srcUrl].Add(listener);

                        FSLogger.Debug("RequestDownloadImage same image");
                    }
                    else
                        downloading[url.srcUrl].Add(listener);

                    return true;
                }
                // Marks the URL as in flight with no extra listeners yet.
                downloading.Add(url.srcUrl, null);
            }

            if (!flagFindImage)
            {
                // An explicit autofilename overrides the generated name and the free-space choice
                // of folder.
                if (autofilename == null)
                {
                    int index = AllocIndex();
                    if(!willRemove)
                    {
                        output = IMAGE_PATH + index.ToString() + ".png";
                    }
                    else
                    {
                        output = IMAGE_SUB_PATH + index.ToString() + ".png";
                    }
                }
                else
                {
                    output = autofilename;
                }
            }

            lock (tsLock)
            {
                // The slot is taken before the download starts and is released in CbResult. A
                // reused file still goes through a download, with its existing path as the target.
                activityCount++;
            }
            FSLogger.Debug("RequestDownloadImage srcUrl : " + url.srcUrl + " / " + output);
            url.fullfilename = output;
            fileDownloader.DownloadInBackground(
                url, new ResultCallback(this, listener));
                    
            return true;
        }

        /// <summary>
        /// Deletes the file and entry regardless of referenceCount; a failed file delete is logged
        /// and the entry is still removed.
        /// </summary>
        public void RemoveImage(string srcUrl)
        {
            FSLogger.Debug("RemoveImage   srcUrl: " + srcUrl);
            bool defRet = false;
            lock (tsLock)
            {
                defRet = hashImageObject.ContainsKey(srcUrl);
                if (defRet)
                {
                    ImageObject value = hashImageObject[srcUrl];
                    FSLogger.Debug("File remove :" + value.uri);

                    try
                    {
                        FileInfo info = new FileInfo(value.uri);
                        if (info.Exists)
                        {
                            info.Delete();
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

            // 삭제가 성공했을 때
            if (defRet)
            {
                // Handlers are told and a list save is scheduled only when an entry was actually
                // removed.
                NotifyRemove(srcUrl);

                if (!flagDirty)
                {
                    FSEventManager.Send(CbSaveList, new FSEventManager.Object(this));
                    flagDirty = true;
                }
            }
        }

        /// <summary>
        /// srcURL에 해당하는 이미지의 참조 횟수를 1 증가시킵니다.
        /// </summary>
        public bool IncReferenceCount(string srcUrl)
        {
            lock (tsLock)
            {
                if (!hashImageObject.ContainsKey(srcUrl))
                {
                    hashImageObject.Add(srcUrl, new ImageObject("", "", 0));
                    FSLogger.Error("There is no image in DownloadManager:" + srcUrl);
                }
                ImageObject obj = hashImageObject[srcUrl];
                obj.sequence = AllocSequence();

                obj.referenceCount++;

                FSLogger.Debug(string.Format("REFERENCE++ {0} => {1}  --> EXP", srcUrl, obj.referenceCount));
            }

            return true;
        }

        /// <summary>
        /// srcURL에 해당하는 이미지의 참조 횟수를 1 감소시킵니다.
        /// DownloadManager가 이미지를 모두 들고 있기 때문에 참조가 0이 되어도 캐싱을 해버립니다.
        /// 캐싱을 사용 중단하고 싶으면 cache를 false로 지정하면 됩니다.
        /// </summary>
        public bool DecReferenceCount(string srcUrl, bool cache)
        {
            // Returns false for an empty URL or an unknown entry and true otherwise, whether or
            // not anything was deleted.
            if (string.IsNullOrEmpty(srcUrl))
            {
                FSLogger.Error("srcUrl is null");
                return false;
            }

            lock (tsLock)
            {
                if (!hashImageObject.ContainsKey(srcUrl))
                {
                    FSLogger.Error("Can't find " + srcUrl);
                    return false;
                }

                ImageObject obj = hashImageObject[srcUrl];

                obj.referenceCount--;

                FSLogger.Debug(string.Format("----> EXP {0}  {1}", obj.referenceCount, srcUrl));
                // The count is not clamped, so it can go negative; RemoveUnnecessaryImage treats
                // only exactly zero as removable.
                if (obj.referenceCount < 0)
                {
                    FSLogger.Debug("----> EXP !!! " + srcUrl);
                }

                FSLogger.Debug("REFERENCE-- " + srcUrl + " => " + obj.referenceCount.ToString());

                // With cache false and no references left, the file and entry are deleted only
                // while power is On; in any other state both stay. Handlers are notified either
                // way, while tsLock is held.
                if (obj.referenceCount <= 0 && !cache)
                {
                    if (pm.PowerState() == PowerManager.State.On)
                    {
                        FSLogger.Debug("obj.uri:" + obj.uri);
                        try
                        {
                            FileInfo info = new FileInfo(obj.uri);
                            if (info.Exists)
                            {
                                info.Delete();
                            }
                            hashImageObject.Remove(srcUrl);
                        }
                        catch (ArgumentException e)
                        {
                            FSLogger.Error("MESSAGE:" + e.Message);
                        }
                    }
                    NotifyRemove(srcUrl);
                }
            }
            return true;
        }
        
        /// <summary>
        /// Writes file names and sizes for the cache, index and several share folders, then the raw
        /// list file, to the given writer; it returns null.
        /// </summary>
        public string DebugInfo(ref StreamWriter writer)
        {
            writer.WriteLine("# DownloadManager");
            writer.WriteLine("--" + IMAGE_PATH);
            long size = 0;
            string[] files = Directory.GetFiles(IMAGE_PATH, "*");
            foreach (string f in files)
            {
                FileInfo info = new FileInfo(f);
                writer.WriteLine(string.Format("{0}:{1}", info.Name, info.Length));
                size += info.Length;
            }
            writer.WriteLine(string.Format("SIZE:{0}", size));
            writer.WriteLine("--" + INDEX_PATH);
            size = 0;
            files = Directory.GetFiles(INDEX_PATH, "*");
            foreach (string f in files)
            {
                FileInfo info = new FileInfo(f);
                writer.WriteLine(string.Format("{0}:{1}", info.Name, info.Length));
                size += info.Length;
            }
            writer.WriteLine(string.Format("SIZE:{0}", size));
            writer.WriteLine("--/home/owner/share-----");
            files = Directory.GetFiles("/home/owner/share/", "*");
            size = 0;
            foreach (string f in files)
            {
                FileInfo info = new FileInfo(f);
                writer.WriteLine(string.Format("{0}:{1}", info.Name, info.Length));
                size += info.Length;
            }
            writer.WriteLine(string.Format("SIZE:{0}", size));
            writer.WriteLine("--/opt/usr/home/owner/share/voltapps/firstscreen_data/edenRecommendedAssist-----");
            files = Directory.GetFiles("/opt/usr/home/owner/share/voltapps/firstscreen_data/edenRecommendedAssist/", "*");
            size = 0;
            foreach (string f in files)
            {
                FileInfo info = new FileInfo(f);
                writer.WriteLine(string.Format("{0}:{1}", info.Name, info.Length));
                size += info.Length;
            }
            writer.WriteLine(string.Format("SIZE:{0}", size));
            try
            {
                writer.WriteLine("--DIR_RECUR------");
                List<string> tempList = new List<string>();
                {
                    // Breadth-first walk over every subfolder of the share directory, listing full
                    // paths and a combined size; any error ends this section silently.
                    string[] temp = Directory.GetDirectories("/home/owner/share/");
                    foreach (string t in temp)
                    {
                        tempList.Add(t);
                    }

                    size = 0;

                    while (tempList.Count > 0)
                    {
                        string str = tempList[0];
                        writer.WriteLine(str + "\n");
                        files = Directory.GetFiles(str, "*");
                        foreach (string f in files)
                        {
                            FileInfo info = new FileInfo(f);
                            writer.WriteLine(string.Format("{0}:{1}", f, info.Length));
                            size += info.Length;
                        }
                        tempList.RemoveAt(0);

                        string[] strings = Directory.GetDirectories(str);

                        if (strings.Length > 0)
                        {
                            foreach (string s in strings)
                            {
                                tempList.Add(s);
                            }
                        }
                    }

                    writer.WriteLine(string.Format("SIZE:{0}", size));
                }
                writer.WriteLine("-----------------");
            }
            catch(Exception)
            {
            }
            try
            {
                // Appends the raw JSON list; a read failure is ignored.
                using (FSStreamReader reader = new FSStreamReader(FILE_FILES))
                {
                    writer.WriteLine(reader.ReadToEnd());
                }
            }
            catch (Exception)
            {

            }
            writer.WriteLine("-----------------");
            return null;
        }

        /// <summary>
        /// One instance per started download; it carries the requester's listener and the owning
        /// manager.
        /// </summary>
        protected class ResultCallback : FileDownloader.Result
        {
            private DownloadManagerST parent = null;
            private IDownloadManagerListener listener = null;
            public ResultCallback(DownloadManagerST p, IDownloadManagerListener l)
            {
                parent = p;
                listener = l;
            }

            private class DownloadingNoti
            {
                public IDownloadManagerListener listener;
                public bool success;
                public DownloadManager.Url url;
                public DownloadingNoti(IDownloadManagerListener listener, bool success, DownloadManager.Url url)
                {
                    this.listener = listener;
                    this.success = success;
                    this.url = url;
                }
            }

            /// <summary>
            /// Runs on FSEventManager after OnResult. context.param holds the result code at index
            /// 0 and the Url at index 1.
            /// </summary>
            public static void CbResult(FSEventManager.Object context)
            {
                ResultCallback parent = (ResultCallback)context.userdata;
                FileDownloader.Result.Ret ret = (FileDownloader.Result.Ret)((object[])context.param)[0];
                DownloadManager.Url url = (DownloadManager.Url)((object[])context.param)[1];
                using(new CheckTime("CbResult:"+url.srcUrl))
                {
                    FSLogger.Debug(string.Format("ResultCallback::CbResult : {0}, {1}, ret:{2}", url.srcUrl, url.fullfilename, ret));
                    try
                    {
                        lock (parent.parent.tsLock)
                        {
                            // Frees the slot taken in RequestDownloadImage before parked requests
                            // are restarted.
                            parent.parent.activityCount--;

                            // listBuffer is filled at the front by Insert(0) and drained from the
                            // front here, so the request queued most recently is served first.
                            // Requests are started until one takes the slot or none remain; a
                            // request merged into a download already running takes no slot.
                            while (parent.parent.listBuffer.Count > 0 && parent.parent.activityCount < MAX_DOWNLOADABLE)
                            {
                                FSLogger.Debug(string.Format("COUNT:{0}", parent.parent.listBuffer.Count));
                                DownloadBuffer buffer = parent.parent.listBuffer[0];
                                parent.parent.listBuffer.RemoveAt(0);
                                // RequestDownloadImage is re-entered under tsLock; activityCount
                                // is below the limit, so it does not park the request again.
                                parent.parent.RequestDownloadImage(buffer.url, buffer.listener, buffer.autofilename);
                            }
                        }

                        // A downloaded file and a file equal to the existing one both count as
                        // success.
                        bool success = false;
                        switch (ret)
                        {
                            case FileDownloader.Result.Ret.DownloadComplete:
                            case FileDownloader.Result.Ret.EqualFile:
                                success = true;
                                break;
                            default:
                                success = false;
                                break;
                        }

                        parent.parent.NotifyDownloadComplete(url, success);

                        // download 호출한 listener .. 이 아닌 다른 곳에서 download 호출할 경우 처리를 위해 추가
                        parent.listener?.OnDownloadComplete(success, url);

                        // 동시에 download 호출했을 경우 이벤트 처리를 위해 추가
                        List<DownloadingNoti> cacheNotification = new List<DownloadingNoti>();

                        // Merged listeners are collected under the lock and the entry removed, so
                        // a new request for this URL starts a fresh download. The listeners are
                        // then called without the lock held.
                        lock (parent.parent.downloading)
                        {
                            if (parent.parent.downloading.ContainsKey(url.srcUrl))
                            {
                                if (parent.parent.downloading[url.srcUrl] != null)
                                {
                                    foreach (IDownloadManagerListener dul in parent.parent.downloading[url.srcUrl])
                                    {
                                        if (dul != null)
                                        {
                                            cacheNotification.Add(new DownloadingNoti(dul, success, url));
                                        }
                                    }
                                    parent.parent.downloading[url.srcUrl] = null;
                                }
                                parent.parent.downloading.Remove(url.srcUrl);
                            }
                        }

                        foreach (DownloadingNoti n in cacheNotification)
                        {
                            n.listener.OnDownloadComplete(n.success, n.url);
                        }
                    }
                    catch (Exception e)
                    {
                        FSLogger.Exception(e);
                    }
                }
            }
            
            /// <summary>
            /// Updates the cache before CbResult is posted, so listeners find the new entry.
            /// DownloadComplete replaces the entry, EqualFile only refreshes recency, and
            /// DownloadFail changes nothing.
            /// </summary>
            public override void OnResult(FileDownloader.Result.Ret ret, DownloadManager.Url url)
            {
                {
                    switch (ret)
                    {
                        case Ret.DownloadComplete:
                            parent.SaveSequence(url);
                            lock (parent.tsLock)
                            {
                                parent.Save(url);
                            }
                            break;
                        case Ret.DownloadFail:
                            break;
                        case Ret.EqualFile:
                            parent.SaveSequence(url);
                            break;
                        default:
                            throw new Exception(string.Format("don't know {0} type", ret));
                    }
                }
                FSLogger.Debug(string.Format("ResultCallback::OnResult ret:{0} srcurl:{1} desturl{2}", ret, url.srcUrl, url.fullfilename));
                // Hands the result to FSEventManager, where CbResult does the notification and
                // slot bookkeeping.
                FSEventManager.Send(CbResult, new FSEventManager.Object(this, ret, url));
            }
        }

        /// <summary>
        /// Static, so one worker serves the instance that started it; Finish stops it.
        /// </summary>
        private static WorkerThreadSave worker = null;
        /// <summary>
        /// A single thread that performs deferred saves. The semaphore counts queued requests and
        /// listEvent holds them in arrival order.
        /// </summary>
        private class WorkerThreadSave
        {
            bool escape = false;
            Thread task = null;
            Semaphore sem = null;
            List<Event> listEvent = null;
            DownloadManagerST parent = null;
            public void Start(DownloadManagerST st)
            {   
                parent = st;
                listEvent = new List<Event>();
                // Requests are deduplicated by type, so at most one event per type is pending and
                // the count stays far below the maximum of 50.
                sem = new Semaphore(0, 50);
                task = new Thread(
                    new ParameterizedThreadStart(x => m_Main()));
                task.Start();
            }

            enum Type { Terminate = -1, SaveIndex = 1, SaveList = 2, }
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

            /// <summary>
            /// Setting escape and then releasing wakes a waiting loop; Join blocks until the
            /// current save, if any, has finished.
            /// </summary>
            public void Stop()
            {
                escape = true;
                sem.Release();
                task.Join();
            }

            /// <summary>
            /// Skipped when a SaveIndex is already queued, since that save reads the counters at
            /// run time and so covers this change too.
            /// </summary>
            public void RequestSaveIndex()
            {
                Event evt = new Event(Type.SaveIndex, null);
                lock (listEvent)
                {
                    if (listEvent.Find(match => match.type == Type.SaveIndex) != null)
                    {
                        FSLogger.Debug("The same event is in the buffer");
                        return;
                    }
                    listEvent.Add(evt);
                    FSLogger.Debug("SaveIndex event is added.");
                }
                sem.Release();
            }

            /// <summary>
            /// Same deduplication as RequestSaveIndex, for the list.
            /// </summary>
            public void RequestSaveList()
            {
                Event evt = new Event(Type.SaveList, null);
                lock(listEvent)
                {
                    if (listEvent.Find(match => match.type == Type.SaveList) != null)
                    {
                        FSLogger.Debug("The same event is in the buffer");
                        return;
                    }
                    FSLogger.Debug("SaveList event is added.");
                    listEvent.Add(evt);
                }
                sem.Release();
            }

            /// <summary>
            /// Each wake takes the front event and waits 200 ms before writing, so changes made in
            /// that pause are included. A request queued during the pause leads to one more write.
            /// </summary>
            void m_Main()
            {
                FSThread.SetName("FSDownMgrEvt");
                while(!escape)
                {
                    sem.WaitOne();
                    Event evt = null;
                    lock (listEvent)
                    {
                        if (listEvent.Count > 0)
                        {
                            evt = listEvent[0];
                            listEvent.RemoveAt(0);
                            FSLogger.Debug(
                                string.Format(" Remained Cache Count:{0}, ev type:{1}", 
                                    listEvent.Count,
                                    evt.type));
                            // Drops this event when another of the same type is still queued,
                            // since that one will write the later state.
                            Event same = listEvent.Find(match => match.type == evt.type);
                            if (same != null)
                            {
                                FSLogger.Debug(string.Format(" There is more {0}", evt.type));
                                continue;
                            }
                        }
                    }

                    // An empty queue, as after Stop, returns to the loop test, which exits once
                    // escape is set.
                    if (evt == null)
                    {
                        continue;
                    }

                    Thread.Sleep(200);

                    switch (evt.type)
                    {
                        // Terminate is never queued by the shown methods; Stop ends the loop
                        // through escape instead.
                        case Type.Terminate:
                            break;
                        case Type.SaveIndex:
                            parent.RealSaveIndex();
                            break;
                        case Type.SaveList:
                            parent.RealSaveList();
                            break;
                    }
                }
            }
        }

        /// <summary>
        /// A request parked by RequestDownloadImage, replayed unchanged by CbResult.
        /// </summary>
        public class DownloadBuffer
        {
            public DownloadManager.Url url;
            public IDownloadManagerListener listener;
            public string autofilename;

            public DownloadBuffer(DownloadManager.Url url, IDownloadManagerListener listener, string autofilename)
            {
                this.url = url;
                this.listener = listener;
                this.autofilename = autofilename;
            }
        }
        /// <summary>
        /// Accessed under tsLock by RequestDownloadImage and CbResult.
        /// </summary>
        public List<DownloadBuffer> listBuffer = new List<DownloadBuffer>();




        /// <summary>
        /// Handlers that can veto removal of unreferenced images in RemoveUnnecessaryImage.
        /// </summary>
        private List<ICheckRemoveHandler> listCheckRemove =
            new List<ICheckRemoveHandler>();
        /// <summary>
        /// Removes images with a zero reference count unless a handler objects, deletes files in
        /// IMAGE_PATH that no kept entry points to, and then checks that the files of vetoed
        /// entries still exist.
        /// </summary>
        internal void RemoveUnnecessaryImage()
        {
            FSLogger.Debug("");
            List<string> list = new List<string>();
            Dictionary<string, string> hashCmp = new Dictionary<string, string>();
            try
            {
                lock (tsLock)
                {
                    foreach (KeyValuePair<string, ImageObject> v in hashImageObject)
                    {
                        FSLogger.Debug(string.Format(" {0} / {1}", v.Key, v.Value.referenceCount));
                        if (v.Value.referenceCount == 0)
                        {
                            list.Add(v.Key);
                        }
                        else
                        {
                            // hashCmp collects the paths of images still referenced, and below
                            // those of entries kept because a handler objected. Any file in
                            // IMAGE_PATH not in this set is deleted.
                            if (!hashCmp.ContainsKey(v.Value.uri))
                                hashCmp.Add(v.Value.uri, "");
                        }
                    }
                }

                // Begin and End are called only when there is at least one candidate, and always
                // as a pair around all the CheckRemove calls.
                if (list.Count > 0)
                {
                    foreach (ICheckRemoveHandler handler in listCheckRemove)
                    {
                        handler.Begin();
                    }
                    foreach (string str in list)
                    {
                        bool remove = true;
                        // Every handler is asked for every candidate, even after one has objected.
                        foreach (ICheckRemoveHandler handler in listCheckRemove)
                        {
                            if (!handler.CheckRemove(str))
                            {
                                remove = false;
                            }
                        }
                        if (remove)
                        {
                            // RemoveImage takes tsLock itself, notifies handlers and schedules a
                            // list save.
                            RemoveImage(str);
                        }
                        else
                        {
                            lock (tsLock)
                            {
                                ImageObject kept;
                                if (hashImageObject.TryGetValue(str, out kept) && !hashCmp.ContainsKey(kept.uri))
                                    hashCmp.Add(kept.uri, "");
                            }
                        }
                    }
                    foreach (ICheckRemoveHandler handler in listCheckRemove)
                    {
                        handler.End();
                    }
                }

                // Matching uses exact path strings: GetFiles returns IMAGE_PATH joined with the
                // name, which equals a generated uri. The fallback folder is not scanned.
                string[] files = Directory.GetFiles(IMAGE_PATH, "*");
                foreach (string f in files)
                {
                    if (!hashCmp.ContainsKey(f))
                    {
                        FileInfo info = new FileInfo(f);
                        if (info.Exists)
                        {
                            FSLogger.Debug("Remove file : " + f);
                            info.Delete();
                        }
                    }
                }

                // 저장된 Image 파일이 유효 한지 확인
                foreach (string str in list)
                {
                    // Entries removed above are gone from the map, so only vetoed entries are
                    // checked; an empty path is skipped.
                    string path = null;
                    lock (tsLock)
                    {
                        if (hashImageObject.ContainsKey(str))
                            path = hashImageObject[str].uri;
                    }
                    if (!string.IsNullOrEmpty(path) && !File.Exists(path))
                    {
                        FilesValidation = false;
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
        /// Same list behavior as the global handler methods: no duplicate check, and one occurrence
        /// removed per unsubscribe.
        /// </summary>
        internal void SubscribeHandler(ICheckRemoveHandler handler)
        {
            listCheckRemove.Add(handler);
        }

        internal void UnsubscribeHandler(ICheckRemoveHandler handler)
        {
            listCheckRemove.Remove(handler);
        }
    }
}
