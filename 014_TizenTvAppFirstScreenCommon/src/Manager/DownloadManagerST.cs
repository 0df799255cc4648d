/*
 * Keeps a disk cache of images downloaded by source URL, with metadata in hashs persisted as JSON
 * and two counters in a separate index file. The constructor creates the image folder, then loads
 * the counters and the list. RequestDownloadImage checks free space, queues requests past
 * MAX_DOWNLOADABLE, merges duplicate requests through downloading, picks a file name and starts
 * FileDownloader with a ResultCallback. OnResult records the result in hashs and posts CbResult,
 * which frees the slot, replays queued requests and notifies global handlers and listeners. Writes
 * are coalesced into low-priority EventManager events, and SaveFile evicts the oldest unreferenced
 * images when the cache exceeds its budget.
 */
using Tizen.TV.Service.CoBA.Common;
using System;
using System.IO;
using System.Collections.Generic;
using Tizen.Tv.App.FirstScreen.Common.Util;
using Tizen.Tv.App.FirstScreen.Common.Manager;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace Tizen.Tv.App.FirstScreen.Common.Manager
{
    public partial class DownloadManagerST : IExceptionLog
    {
        /// <summary>
        /// Ceiling for activityCount; a request arriving when it is reached waits in listBuffer
        /// until CbResult frees a slot.
        /// </summary>
        internal static int MAX_DOWNLOADABLE = 16;
        /// <summary>
        /// 50 * 1024 * 1024 = 52,428,800 bytes, shared in SaveFile between cached images and the
        /// essential folders.
        /// </summary>
        internal static int MAX_SIZE = 50 * 1024 * 1024;
        internal static string INDEX_PATH = DB.PATH_DATA;
        /// <summary>
        /// Ends with a slash so IMAGE_PATH + "7.png" is a full path, the same form
        /// Directory.GetFiles returns for this folder.
        /// </summary>
        internal static string IMAGE_PATH = "/opt/usr/home/owner/share/" + DB.PACKAGE_NAME + "/data/image/";
        /// <summary>
        /// JSON shape of the index file; the public field names become the JSON keys.
        /// </summary>
        private class Index
        {
            public void Clear()
            {
                index = 0;
                timeIndex = 0;
            }

            public int index = 0;
            public int timeIndex = 0;
        }

        /// <summary>
        /// Value stored in hashs per source URL and serialized by its public fields. uri is the
        /// local file ("" for placeholders made by IncReferenceCount), sequence a recency stamp
        /// where larger means used later, size stays -1 until SaveFile measures the file, and key
        /// is filled only while SaveFile evicts.
        /// </summary>
        public class ImageObject
        {
            public string uri;
            public string magicKey;
            public int sequence;

            public string key;
            public bool dirty = true;
            public int referenceCount = 0;
            public long size = -1;

            public ImageObject(string _uri, string _magicKey, int refCnt = 0)
            {
                this.uri = _uri;
                this.magicKey = _magicKey;
                this.referenceCount = refCnt;
            }
        }

        /// <summary>
        /// A request deferred while all slots are busy, replayed by CbResult with the same
        /// arguments.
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
        /// One instance per started download, tying the result back to this manager and the
        /// listener that started it.
        /// </summary>
        protected class ResultCallback : FileDownloader.Result
        {
            private DownloadManagerST parent = null;
            private IDownloadManagerListener listener = null;

            public ResultCallback(DownloadManagerST p, IDownloadManagerListener l)
            {
                this.parent = p;
                this.listener = l;
            }

            class DownloadingNoti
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
            /// userdata is the ResultCallback and param holds the Ret and Url in the order OnResult
            /// packed them.
            /// </summary>
            public static void CbResult(EventManager.Object context)
            {
                ResultCallback param = (ResultCallback)context.userdata;
                Ret ret = (Ret)context.param[0];
                DownloadManager.Url url = (DownloadManager.Url)context.param[1];
                using (new CheckTime("CbResult:" + url.srcUrl))
                {
                    Logger.Debug("ResultCallback::CbResult : " + url.srcUrl + ", " + url.fullfilename + ", ret:" + ret);
                    try
                    {
                        // The slot is freed and the buffer popped under tsLock. Queued requests
                        // are started until one takes the slot or none remain; a request merged
                        // into a download already running takes no slot.
                        lock (param.parent.tsLock)
                        {
                            param.parent.activityCount--;
                            while (param.parent.listBuffer.Count > 0 && param.parent.activityCount < MAX_DOWNLOADABLE)
                            {
                                Logger.Debug("COUNT:" + param.parent.listBuffer.Count);
                                DownloadBuffer buffer = param.parent.listBuffer[0];
                                param.parent.listBuffer.RemoveAt(0);
                                param.parent.RequestDownloadImage(buffer.url, buffer.listener, buffer.autofilename);
                            }
                        }

                        // Only DownloadComplete and EqualFile count as success.
                        bool success = false;
                        switch (ret)
                        {
                            case Ret.DownloadComplete:
                            case Ret.EqualFile:
                                success = true;
                                break;
                            default:
                                success = false;
                                break;
                        }
                        // Order of notification: global handlers, then the starting listener, then
                        // listeners merged into this download.
                        param.parent.NotifyDownloadComplete(url, success);
                        if (param.listener != null)
                            param.listener.OnDownloadComplete(success, url);

                        // Merged listeners are copied and the entry removed under the lock, then
                        // called after it, so a request made from inside one of them starts a new
                        // download instead of joining this finished one.
                        List<DownloadingNoti> list = new List<DownloadingNoti>();
                        lock (param.parent.downloading)
                        {
                            if (param.parent.downloading.ContainsKey(url.srcUrl))
                            {
                                if (param.parent.downloading[url.srcUrl] != null)
                                {
                                    foreach (IDownloadManagerListener listener in param.parent.downloading[url.srcUrl])
                                    {
                                        if (listener != null)
                                        {
                                            list.Add(new DownloadingNoti(listener, success, url));
                                        }
                                    }
                                    param.parent.downloading[url.srcUrl] = null;
                                }
                                param.parent.downloading.Remove(url.srcUrl);
                            }
                        }
                        foreach (DownloadingNoti item in list)
                        {
                            item.listener.OnDownloadComplete(item.success, item.url);
                        }
                    }
                    catch (Exception e)
                    {
                        Logger.Exception(e);
                    }
                }
            }

            /// <summary>
            /// DownloadComplete refreshes the old entry's sequence, then Save replaces it with the
            /// new path; EqualFile only refreshes the sequence; DownloadFail changes nothing. hashs
            /// is updated before CbResult is posted, so listeners can already find the file through
            /// GetPath.
            /// </summary>
            public override void OnResult(Ret ret, DownloadManager.Url url)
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
                        // Any other Ret throws here, before CbResult is posted.
                        throw new Exception(string.Format("don't know {0} type", ret));
                }
                Logger.Debug(string.Format("ResultCallback::OnResult ret:{0} srcurl:{1} desturl{2}", ret, url.srcUrl, url.fullfilename));
                EventManager.Send(new EventManager.FunctionCallback<EventManager.Object>(CbResult), new EventManager.Object(this, ret, url), EventManager.Priority.Low);
            }

        }

        /// <summary>
        /// Global handlers are told of every completion and every removal, whoever asked for the
        /// image.
        /// </summary>
        public void SubscribeHandler(IGlobalHandler handler)
        {
            listGlobalHandler.Add(handler);
        }

        public void UnsubscribeHandler(IGlobalHandler handler)
        {
            listGlobalHandler.Remove(handler);
        }

        protected void NotifyRemove(string url)
        {
            foreach (IGlobalHandler handler in listGlobalHandler)
            {
                if (handler != null)
                    handler.OnRemove(url);
            }
        }

        protected void NotifyDownloadComplete(DownloadManager.Url url, bool success)
        {
            foreach (IGlobalHandler handler in listGlobalHandler)
            {
                handler.OnDownloadComponet(url, success);
            }
        }

        /// <summary>
        /// Folders whose total size is subtracted from MAX_SIZE in SaveFile; null or empty leaves
        /// the whole budget to images.
        /// </summary>
        static List<string> listFolders = null;
        public static void SetEssentialStorageSpace(List<string> list)
        {
            listFolders = list;
        }

        public bool CheckFileValidation()
        {
            return FilesValidation;
        }

        private List<IGlobalHandler> listGlobalHandler = new List<IGlobalHandler>();
        private FileDownloader fileDownloader = new FileDownloader();

        private static string FILE_INDEX
        {
            get { return INDEX_PATH + "downloadmanagerindex.txt"; }
        }

        /// <summary>
        /// index_index numbers new image files and index_timeindex issues sequence stamps; both are
        /// persisted in FILE_INDEX.
        /// </summary>
        private int index_index = 0;
        private int index_timeindex = 0;

        /// <summary>
        /// Takes no lock; every caller shown holds tsLock. It does not schedule SaveIndex, so a new
        /// value reaches disk only with the next AllocIndex save.
        /// </summary>
        private int AllocSequence()
        {
            index_timeindex++;
            return index_timeindex;
        }

        /// <summary>
        /// Coalesces writes: the first call posts CbSaveIndex, and later calls before it runs are
        /// covered because it writes the current values.
        /// </summary>
        private void SaveIndex()
        {
            if (flagIndexDirty == false)
            {
                flagIndexDirty = true;
                EventManager.Send(new EventManager.FunctionCallback<EventManager.Object>(CbSaveIndex), new EventManager.Object(this), EventManager.Priority.Low);
            }

        }

        /// <summary>
        /// The flag is cleared before writing so an AllocIndex during the write schedules another
        /// save.
        /// </summary>
        private void CbSaveIndex(EventManager.Object o)
        {
            flagIndexDirty = false;
            using (CSStreamWriter sw = new CSStreamWriter(FILE_INDEX))
            {
                Index tempIndex = new Index();
                tempIndex.index = index_index;
                tempIndex.timeIndex = index_timeindex;
                string strJson = JsonConvert.SerializeObject(tempIndex, Newtonsoft.Json.Formatting.Indented);
                sw.WriteLine(strJson);
            }
        }

        /// <summary>
        /// Pre-increments, so after a fresh start the first file is "1.png".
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
        /// A missing or unreadable index file leaves both counters at 0 and wipes the list file and
        /// image folder through ClearFiles, so numbering from 1 again cannot reuse a file an old
        /// entry points to.
        /// </summary>
        protected void LoadIndex()
        {
            Logger.Debug("LoadIndex");
            try
            {
                lock (tsLock)
                {
                    using (CSStreamReader sr = new CSStreamReader(FILE_INDEX))
                    {
                        string strContent = sr.ReadToEnd();
                        Index tempIndex = JsonConvert.DeserializeObject<Index>(strContent);
                        index_index = tempIndex.index;
                        index_timeindex = tempIndex.timeIndex;
                    }
                }
            }
            catch (Exception ie)
            {
                Logger.Debug("File is not found : " + ie.Message);
                ClearFiles();
            }
        }

        private bool FilesValidation = true;
        private Dictionary<string, ImageObject> hashs = new Dictionary<string, ImageObject>();
        /// <summary>
        /// Source URL to listeners merged into a download in flight; a null value means in flight
        /// with no merged listeners. Guarded by locking this dictionary, not tsLock.
        /// </summary>
        private Dictionary<string, List<IDownloadManagerListener>> downloading = new Dictionary<string, List<IDownloadManagerListener>>();
        private PowerManager pm = new PowerManager();
        /// <summary>
        /// Downloads started and not yet finished by CbResult; incremented only when a download is
        /// actually handed to FileDownloader.
        /// </summary>
        protected int activityCount = 0;

        protected readonly object tsLock = new object();
        /// <summary>
        /// flagIndexDirty and flagDirty each mean a save event is already queued and not yet run.
        /// </summary>
        private bool flagIndexDirty = false;
        private bool flagDirty = false;
        /// <summary>
        /// Deferred requests; new ones go to index 0 and CbResult takes index 0, so the latest
        /// deferred request starts first.
        /// </summary>
        public List<DownloadBuffer> listBuffer = new List<DownloadBuffer>();
        private List<ICheckRemoveHandler> listCheckRemove = new List<ICheckRemoveHandler>();
        private static string FILE_FILES
        {
            get { return INDEX_PATH + "downloadmanagerlist.txt"; }
        }

        /// <summary>
        /// Replaces hashs with the saved list. Reference counts are reset to 0 since no consumer
        /// holds a reference at load. A null result, e.g. from a file holding "null", keeps the
        /// current dictionary; any exception discards the list, index and image folder.
        /// </summary>
        protected void LoadList()
        {
            Logger.Debug("LoadList");
            try
            {
                if (CSFile.Exists(FILE_FILES))
                {
                    using (CheckTime ct = new CheckTime("LoadList"))
                    {
                        Dictionary<string, string> dic = new Dictionary<string, string>();
                        using (CSStreamReader sr = new CSStreamReader(FILE_FILES))
                        {
                            string strContent = sr.ReadToEnd();
                            lock (tsLock)
                            {
                                Dictionary<string, ImageObject> temp = JsonConvert.DeserializeObject<Dictionary<string, ImageObject>>(strContent);
                                if (temp != null)
                                {
                                    hashs = temp;
                                    foreach (KeyValuePair<string, ImageObject> keyValue in hashs)
                                    {
                                        keyValue.Value.dirty = false;
                                        keyValue.Value.referenceCount = 0;
                                        if (!dic.ContainsKey(keyValue.Value.uri))
                                        {
                                            dic.Add(keyValue.Value.uri, "");
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
                if (FilesValidation == false)
                {
                    ClearIndex();
                    ClearFiles();
                    index_index = 0;
                    index_timeindex = 0;
                    hashs.Clear();
                }

            }
            catch (Exception)
            {
                ClearIndex();
                ClearFiles();
                index_index = 0;
                index_timeindex = 0;
                hashs.Clear();
            }

        }

        /// <summary>
        /// LoadIndex runs before LoadList because a failed index load removes the list file,
        /// leaving LoadList nothing to load.
        /// </summary>
        public DownloadManagerST()
        {
            using (new CheckTime("DownloadManagerST:Constructor"))
            {
                DirectoryInfo folder = new DirectoryInfo(IMAGE_PATH);
                if (folder.Exists == false)
                {
                    folder.Create();
                }
                LoadIndex();
                LoadList();

                Logger.RegisterException(this);
            }
        }

        ~DownloadManagerST()
        {
            Logger.UnregisterException(this);
            Logger.Debug("Destructor");
            hashs = null;
            pm = null;
            downloading = null;
        }

        /// <summary>
        /// Only refreshes recency for a known URL and schedules no save.
        /// </summary>
        protected void SaveSequence(DownloadManager.Url url)
        {
            lock (tsLock)
            {
                if (hashs.ContainsKey(url.srcUrl))
                {
                    ImageObject temp = hashs[url.srcUrl];
                    temp.sequence = AllocSequence();
                }
            }
        }

        /// <summary>
        /// Rebuilds the entry with the new path and magic key but carries over referenceCount, so
        /// references taken before the download finished, even on an IncReferenceCount placeholder,
        /// survive. OnResult calls this with tsLock held; Monitor locks are reentrant on the same
        /// thread.
        /// </summary>
        protected void Save(DownloadManager.Url url)
        {
            lock (tsLock)
            {
                int refCount = 0;
                if (hashs.ContainsKey(url.srcUrl))
                {
                    Logger.Debug("Remove url: " + url.srcUrl);
                    refCount = hashs[url.srcUrl].referenceCount;
                    hashs.Remove(url.srcUrl);
                }
                hashs.Add(url.srcUrl, new ImageObject(url.fullfilename, url.magicKey, refCount));
                hashs[url.srcUrl].sequence = AllocSequence();
                if (flagDirty == false)
                {
                    // Queued once until SaveFile clears flagDirty, so many completions in a row
                    // cost one write.
                    EventManager.Send(new EventManager.FunctionCallback<EventManager.Object>(CbSaveFile), new EventManager.Object(this), EventManager.Priority.Low);
                    flagDirty = true;
                }
            }
        }

        static private void CbSaveFile(EventManager.Object o)
        {
            DownloadManagerST thisObject = (DownloadManagerST)o.userdata;
            thisObject.SaveFile();
        }

        /// <summary>
        /// Writes the list as JSON, sums the sizes of listed files, measures the essential folders,
        /// and evicts if images exceed what is left of MAX_SIZE.
        /// </summary>
        private void SaveFile()
        {
            using (CheckTime ct = new CheckTime("SaveFile"))
            {
                lock (tsLock)
                {
                    using (CSStreamWriter sw = new CSStreamWriter(FILE_FILES))
                    {
                        string strJson = JsonConvert.SerializeObject(hashs, Newtonsoft.Json.Formatting.Indented);
                        sw.WriteLine(strJson);
                    }
                    flagDirty = false;
                }
            }

            using (CheckTime ct = new CheckTime("Calculate Size"))
            {
                long currentSize = 0;
                lock (tsLock)
                {
                    foreach (KeyValuePair<string, ImageObject> keyValue in hashs)
                    {
                        try
                        {
                            // Entries with an empty path or a missing file add nothing and keep
                            // their previous size.
                            if (string.IsNullOrEmpty(keyValue.Value.uri))
                                continue;

                            FileInfo info = new FileInfo(keyValue.Value.uri);
                            if (info.Exists)
                            {
                                currentSize += info.Length;
                                keyValue.Value.size = info.Length;
                            }
                        }
                        catch (Exception ie)
                        {
                            Logger.Exception(ie);
                        }
                    }
                }

                using (CheckTime ct1 = new CheckTime("Get DirSize"))
                {
                    long essentialFileSize = 0;
                    try
                    {
                        if ((listFolders != null) && listFolders.Count > 0)
                        {
                            long startTick = Logger.CurrentTime();
                            List<string> recursiveList = new List<string>();

                            foreach (string folder in listFolders)
                            {
                                foreach (string topFile in Directory.GetFiles(folder, "*"))
                                {
                                    FileInfo topInfo = new FileInfo(topFile);
                                    essentialFileSize += topInfo.Length;
                                }
                                string[] files = Directory.GetDirectories(folder);
                                foreach (string file in files)
                                {
                                    recursiveList.Add(file);
                                }
                                // Breadth-first walk. recursiveList is shared across folders, so
                                // directories left over after a break are still walked under the
                                // next folder.
                                while (recursiveList.Count > 0)
                                {
                                    string dir = recursiveList[0];

                                    string[] tempFiles = Directory.GetFiles(dir, "*");
                                    foreach (string tempFile in tempFiles)
                                    {
                                        FileInfo info = new FileInfo(tempFile);
                                        essentialFileSize += info.Length;
                                    }
                                    recursiveList.RemoveAt(0);
                                    string[] tempFolder = Directory.GetDirectories(dir);
                                    if (tempFolder.Length > 0)
                                    {
                                        foreach (string temp in tempFolder)
                                        {
                                            recursiveList.Add(temp);
                                        }
                                    }
                                    // Stops once the essential total alone exceeds MAX_SIZE or the
                                    // walk has run more than 10000 Logger.CurrentTime units.
                                    if ((essentialFileSize > MAX_SIZE) || Logger.CurrentTime() - startTick > 10000)
                                    {
                                        break;
                                    }
                                }
                            }
                        }
                    }
                    catch (Exception ie)
                    {
                        Logger.Exception(ie);
                    }

                    Logger.Debug(string.Format("TotalSize : {0} / {1}, {2}", currentSize, MAX_SIZE, essentialFileSize));
                    // Example: essential folders 20,000,000 bytes leave 32,428,800 for images;
                    // with 40,000,000 cached, eviction runs until the total falls below
                    // 32,428,800.
                    if (currentSize > (MAX_SIZE - essentialFileSize))
                    {
                        List<ImageObject> listSort = new List<ImageObject>();
                        lock (tsLock)
                        {
                            foreach (KeyValuePair<string, ImageObject> keyValue in hashs)
                            {
                                keyValue.Value.key = keyValue.Key;
                                listSort.Add(keyValue.Value);
                            }
                        }
                        // Ascending sequence puts the least recently used entries first.
                        listSort.Sort(delegate (ImageObject a, ImageObject b)
                        {
                            if (a.sequence < b.sequence)
                                return -1;
                            else if (a.sequence > b.sequence)
                                return 1;
                            return 0;
                        });

                        foreach (ImageObject value in listSort)
                        {
                            Logger.Debug(string.Format(" sequence {0} / {1} / {2}", value.sequence, value.uri, value.referenceCount));

                            // Referenced entries are never evicted, so the loop can end with the
                            // cache still over budget.
                            if (value.referenceCount > 0)
                            {
                                Logger.Debug("  sequence " + value.key);
                                continue; //pass
                            }

                            try
                            {
                                // Entries with an empty path are still dropped from hashs.
                                if (string.IsNullOrEmpty(value.uri) == false)
                                {
                                    FileInfo info = new FileInfo(value.uri);
                                    info.Delete();
                                }
                                Logger.Debug(string.Format(" Remove file:{0} {1} -> {2} {3}", value.uri, currentSize, currentSize - value.size, value.key));
                                // This runs under tsLock since other threads may be changing
                                // hashs.
                                lock (tsLock)
                                {
                                    hashs.Remove(value.key);
                                }
                                currentSize -= value.size;
                                if (currentSize < (MAX_SIZE - essentialFileSize))
                                    break;
                            }
                            catch (Exception ie)
                            {
                                Logger.Error("MESSAGE:" + ie.Message + " / " + value.uri);
                                continue;
                            }
                        }
                    }
                }
            }
        }


        /// <summary>
        /// Deletes only the index file; errors are logged.
        /// </summary>
        private static void ClearIndex()
        {
            try
            {
                CSFile.Remove(FILE_INDEX);
            }
            catch (Exception e)
            {
                Logger.Exception(e);
            }
        }

        /// <summary>
        /// Deletes the list file and the whole image folder, then recreates the folder in a
        /// separate try so it exists even if deletion failed partway.
        /// </summary>
        private static void ClearFiles()
        {
            try
            {
                CSFile.Remove(FILE_FILES);
                Directory.Delete(IMAGE_PATH, true);
            }
            catch (Exception e)
            {
                Logger.Debug("Can't file path: " + e.Message);
            }

            try
            {
                DirectoryInfo folder = new DirectoryInfo(IMAGE_PATH);
                if (folder.Exists == false)
                {
                    folder.Create();
                }
            }
            catch (Exception e)
            {
                Logger.Exception(e);
            }

        }

        /// <summary>
        /// Static, so it clears only the files on disk; the hashs of an existing instance are left
        /// as they are.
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
                Logger.Exception(e);
            }
        }

        /// <summary>
        /// Returns "" for a URL not starting with "http" (https passes) or when nothing matches. An
        /// entry with the same non-empty magic key is moved under the new URL. Every hit stamps a
        /// new sequence, moving the image to the back of the eviction order.
        /// </summary>
        public string GetPath(WebFile file, bool requestNotify)
        {
            if (!file.url.StartsWith("http"))
            {
                Logger.Debug("This is not HTTP URL : " + file.url);
                return "";
            }

            lock (tsLock)
            {
                if (hashs.ContainsKey(file.url) == false)
                {
                    foreach (KeyValuePair<string, ImageObject> row in hashs)
                    {
                        if ((file.magickey != "") && (row.Value.magicKey == file.magickey))
                        {
                            // Returns right after changing hashs, so enumeration never continues
                            // over the modified dictionary.
                            hashs.Remove(row.Key);
                            hashs[file.url] = row.Value;
                            hashs[file.url].sequence = AllocSequence();
                            return hashs[file.url].uri;
                        }
                    }

                    Logger.Debug("GetPath    " + file.url + " Managed Image Count:" + hashs.Count.ToString());
                    return "";
                }
                else
                {
                    Logger.Debug("GetPath    ," + hashs[file.url].uri + ",   URL:" + file.url);
                    hashs[file.url].sequence = AllocSequence();
                    return hashs[file.url].uri;
                }
            }
        }

        /// <summary>
        /// Returns false only when the free-space check fails or throws; a queued, merged or
        /// started request returns true.
        /// </summary>
        public bool RequestDownloadImage(DownloadManager.Url url, IDownloadManagerListener listener, string autofilename = null)
        {
            Logger.Debug("   RequestDownloadImage " + url.srcUrl + " /" + url.magicKey);
            try
            {
                DriveInfo info = new DriveInfo(IMAGE_PATH);
                double per = ((double)info.AvailableFreeSpace / (double)info.TotalSize);
                Logger.Debug(string.Format("Total:{0}, Free:{1}, availableFree:{2} / per:{3}", info.TotalSize, info.TotalFreeSpace, info.AvailableFreeSpace, per));
                // Example: 16,000,000,000 bytes total and 700,000,000 available gives 0.04375,
                // below 0.05, so nothing is queued or started.
                if (per < 0.05)
                {
                    Logger.Error(string.Format("The storage capacity is not enough. Total:{0}, Free:{1}, availableFree:{2}", info.TotalSize, info.TotalFreeSpace, info.AvailableFreeSpace));
                    return false;
                }
            }
            catch (Exception e)
            {
                Logger.Error(e);
                return false;
            }

            lock (tsLock)
            {
                if (activityCount >= MAX_DOWNLOADABLE)
                {
                    listBuffer.Insert(0, new DownloadBuffer(url, listener, autofilename));
                    return true;
                }
            }

            Logger.Debug("RequestDownloadImage srcUrl:" + url.srcUrl + ", packageName:" + url.packageName);
            bool flagExist = false;
            string path = null;

            // A known URL reuses its path, so the download writes over the same file; flagExist is
            // set only if that file exists, otherwise a new path is chosen below. An entry with a
            // matching magic key is moved under this URL and its file reused.
            lock (tsLock)
            {
                if (hashs.ContainsKey(url.srcUrl))
                {
                    Logger.Debug("Rechecking image");
                    path = hashs[url.srcUrl].uri;
                    try
                    {
                        FileInfo info = new FileInfo(path);
                        if (info.Exists)
                            flagExist = true;
                    }
                    catch (Exception)
                    {
                        Logger.Debug("file '" + path + "' is not exist.");
                    }
                }
                else
                {
                    if (url.magicKey != "")
                    {
                        foreach (KeyValuePair<string, ImageObject> keyValue in hashs)
                        {
                            if (keyValue.Value.magicKey == url.magicKey)
                            {
                                Logger.Debug("magic key is equal. Therefore will be removed.");
                                hashs.Remove(keyValue.Key);
                                hashs[url.srcUrl] = keyValue.Value;
                                path = hashs[url.srcUrl].uri;
                                flagExist = true;
                                break;
                            }
                        }
                    }
                }
            }

            // The first request for a URL adds it with a null list; later ones append their
            // listener and return, and CbResult notifies them.
            lock (downloading)
            {
                if (downloading.ContainsKey(url.srcUrl))
                {
                    Logger.Debug("STEP1");
                    if (downloading[url.srcUrl] == null)
                    {
                        downloading[url.srcUrl] = new List<IDownloadManagerListener>();
                        downloading[url.srcUrl].Add(listener);
                        Logger.Debug("RequestDownloadImage same image");
                    }
                    else
                    {
                        downloading[url.srcUrl].Add(listener);
                    }
                    return true;
                }
                else
                {
                    downloading.Add(url.srcUrl, null);
                }
            }

            // Example: AllocIndex returns 12, giving IMAGE_PATH + "12.png"; an autofilename is
            // used exactly as given.
            if (flagExist == false)
            {
                if (autofilename == null)
                {
                    int nextIndex = AllocIndex();
                    path = IMAGE_PATH + nextIndex.ToString() + ".png";
                }
                else
                {
                    path = autofilename;
                }
            }

            lock (tsLock)
            {
                activityCount++;
            }
            Logger.Debug("RequestDownloadImage srcUrl : " + url.srcUrl + " / " + path);
            // Stored in the caller's Url object; Save later records it as the entry's uri.
            url.fullfilename = path;
            fileDownloader.DownloadInBackground(url, new ResultCallback(this, listener));
            return true;
        }

        /// <summary>
        /// Deletes the file and entry under tsLock, then notifies global handlers and schedules a
        /// list save after releasing it. An unknown URL is only logged.
        /// </summary>
        public void RemoveImage(string srcUrl)
        {
            Logger.Debug("RemoveImage   srcUrl: " + srcUrl);
            bool flagExist = false;
            lock (tsLock)
            {
                flagExist = hashs.ContainsKey(srcUrl);
                if (flagExist)
                {
                    ImageObject obj = hashs[srcUrl];
                    Logger.Debug("File remove :" + obj.uri);
                    try
                    {
                        FileInfo fi = new FileInfo(obj.uri);
                        if (fi.Exists)
                        {
                            fi.Delete();
                        }
                    }
                    catch (Exception e)
                    {
                        Logger.Error("MESSAGE:" + e.Message);
                    }
                    hashs.Remove(srcUrl);
                }
                else
                {
                    Logger.Debug("File not found:" + srcUrl);
                }
            }
            if (flagExist)
            {
                NotifyRemove(srcUrl);
                if (flagDirty == false)
                {
                    EventManager.Send(new EventManager.FunctionCallback<EventManager.Object>(CbSaveFile), new EventManager.Object(this), EventManager.Priority.Low);
                    flagDirty = true;
                }
            }
        }

        /// <summary>
        /// An unknown URL gets a placeholder with an empty path so the count is kept until Save
        /// fills in the file. Always returns true.
        /// </summary>
        public bool IncReferenceCount(string srcUrl)
        {
            lock (tsLock)
            {
                if (hashs.ContainsKey(srcUrl) == false)
                {
                    hashs.Add(srcUrl, new ImageObject("", "", 0));
                    Logger.Error("There is no image in DownloadManager:" + srcUrl);
                }
                ImageObject objImage = hashs[srcUrl];
                objImage.sequence = AllocSequence();
                objImage.referenceCount++;
                Logger.Debug(string.Format("REFERENCE++ {0} => {1}  --> EXP", srcUrl, objImage.referenceCount));
            }
            return true;
        }

        /// <summary>
        /// Returns false for a null or empty URL or one not in hashs, true otherwise. At a count of
        /// 0 or less with cache false, the file and entry are removed only while the power state is
        /// On, but global handlers are notified either way; with cache true the entry stays for
        /// reuse or eviction.
        /// </summary>
        public bool DecReferenceCount(string srcUrl, bool cache)
        {
            if (String.IsNullOrEmpty(srcUrl))
            {
                Logger.Error("srcUrl is null");
                return false;
            }
            lock (tsLock)
            {
                if (hashs.ContainsKey(srcUrl) == false)
                {
                    Logger.Error("Can't find " + srcUrl);
                    return false;
                }
                ImageObject objImage = hashs[srcUrl];
                objImage.referenceCount--;
                Logger.Debug(string.Format("----> EXP {0}  {1}", objImage.referenceCount, srcUrl));
                if (objImage.referenceCount < 0)
                {
                    Logger.Debug("----> EXP !!! " + srcUrl);
                }
                Logger.Debug("REFERENCE-- " + srcUrl + " => " + objImage.referenceCount.ToString());
                if (objImage.referenceCount <= 0 && cache == false)
                {
                    if (pm.PowerState() == PowerManager.State.On)
                    {
                        Logger.Debug("obj.uri:" + objImage.uri);
                        try
                        {
                            FileInfo info = new FileInfo(objImage.uri);
                            if (info.Exists)
                            {
                                info.Delete();
                            }
                            hashs.Remove(srcUrl);
                        }
                        catch (ArgumentException ae)
                        {
                            Logger.Error("MESSAGE:" + ae.Message);
                        }
                    }
                    NotifyRemove(srcUrl);
                }
            }
            return true;
        }

        /// <summary>
        /// Builds a text report of every entry with its image size from SizeManager and reference
        /// count, the files and totals of the image, index and share folders, and the raw list
        /// file. The recursive share walk and list read ignore errors; the three top-level folder
        /// listings do not.
        /// </summary>
        public string DebugInfo()
        {
            string strRetVal = "# DownloadManager\n";

            SizeManager sm = SizeManager.GetInstance();
            lock (tsLock)
            {
                foreach (KeyValuePair<string, ImageObject> temp in hashs)
                {
                    int w, h;
                    sm.GetSize(temp.Value.uri, out w, out h);
                    strRetVal += string.Format("DM {0}:{1}:{2}X{3} REFCNT:{4}", temp.Key, temp.Value.uri, w, h, temp.Value.referenceCount) + "\n";
                }
            }

            strRetVal += "--" + IMAGE_PATH + "\n";
            long folderSize;

            folderSize = 0;
            string[] files = Directory.GetFiles(IMAGE_PATH, "*");
            foreach (string file in files)
            {
                FileInfo fi = new FileInfo(file);

                strRetVal += string.Format("{0}:{1}", file, fi.Length) + "\n";
                folderSize += fi.Length;
            }
            strRetVal += string.Format("SIZE:{0}", folderSize) + "\n";

            strRetVal += "--" + INDEX_PATH + "\n";
            folderSize = 0;
            files = Directory.GetFiles(INDEX_PATH, "*");
            foreach (string file in files)
            {
                FileInfo fi = new FileInfo(file);

                strRetVal += string.Format("{0}:{1}", file, fi.Length) + "\n";
                folderSize += fi.Length;
            }
            strRetVal += string.Format("SIZE:{0}", folderSize) + "\n";


            strRetVal += "--/home/owner/share-----\n";
            files = Directory.GetFiles("/home/owner/share/", "*");
            folderSize = 0;
            foreach (string file in files)
            {
                FileInfo fi = new FileInfo(file);

                strRetVal += string.Format("{0}:{1}", file, fi.Length) + "\n";
                folderSize += fi.Length;
            }
            strRetVal += string.Format("SIZE:{0}", folderSize) + "\n";


            try
            {
                strRetVal += "--DIR_RECUR------\n";
                List<string> fileList = new List<string>();
                string[] files1 = Directory.GetDirectories("/home/owner/share/");
                foreach (string file in files1)
                {
                    fileList.Add(file);
                }
                folderSize = 0;
                while (fileList.Count > 0)
                {
                    string dir = fileList[0];
                    strRetVal += dir + "\n";

                    string[] tempFiles = Directory.GetFiles(dir, "*");
                    foreach (string tempFile in tempFiles)
                    {
                        FileInfo fi = new FileInfo(tempFile);
                        strRetVal += string.Format("{0}:{1}", tempFile, fi.Length) + "\n";
                        folderSize += fi.Length;
                    }

                    fileList.RemoveAt(0);
                    string[] tempFolder = Directory.GetDirectories(dir);
                    if (tempFolder.Length > 0)
                    {
                        foreach (string temp in tempFolder)
                        {
                            fileList.Add(temp);
                        }
                    }
                }
                strRetVal += string.Format("SIZE:{0}", folderSize) + "\n";
                strRetVal += "-----------------\n";
            }
            catch (Exception)
            {
            }


            try
            {
                using (CSStreamReader sr = new CSStreamReader(FILE_FILES))
                {
                    string strContent = sr.ReadToEnd();
                    strRetVal += strContent;
                }
            }
            catch (Exception)
            {
            }
            strRetVal += "-----------------\n";
            return strRetVal;
        }

    }
}
