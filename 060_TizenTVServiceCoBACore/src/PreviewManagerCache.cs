/*
 * Keeps an in-memory cache of preview entries keyed by id, each holding a JSON string and a list
 * of child ids, and persists it to a line-based file under DB.PATH_DATA. The constructor starts a
 * loader thread (m_Create) that reads the file, queues an image download for each loaded entry,
 * and posts OnLoadDone, which starts a timer whose OnTimer sends the queued downloads to
 * FSDownloadManager. Saving is deferred: Save only sets a flag and releases a semaphore, and
 * SaveLater, running on its own thread, writes a snapshot once the load has signalled loaded.
 * CheckDownloadFile counts outstanding image downloads per root parent so the request handler gets
 * that parent id when all its images finish, and an empty string when no accepted download
 * remains. Most members lock autolock, which guards listItem, m_parent, the download queue and the
 * download bookkeeping.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Threading;
using System.Linq;

using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

using Tizen.TV.Service.CoBA.BPI;
using Tizen.TV.Service.CoBA.BPI.Library;
using ITimer = Tizen.TV.Service.CoBA.BPI.Library.ITimer;
using Tizen.TV.Service.CoBA.Common;

namespace Tizen.TV.Service.CoBA.Core
{
    class PreviewManagerCache : ITimer, FSLogger.IExceptionLog
    {
        /// <summary>
        /// Name of the cache file under DB.PATH_DATA; m_Create reads it, SaveLater rewrites it and
        /// Clear deletes it.
        /// </summary>
        private static readonly string FILENAME = ".previewCache2";
        /// <summary>
        /// Interval passed to GetTimer in OnLoadDone for the timer that drains listDownloadImage.
        /// </summary>
        private static readonly uint TIMER_UPDATE = 10000;
        private static readonly uint TIMER_GAP = 500;
        /// <summary>
        /// Interval of the save timer, used only on the KANTSU2E chipset path.
        /// </summary>
        private static readonly uint SAVE_TIMER = 60000;
        
        /// <summary>
        /// Lock shared by nearly every member; it guards listItem, m_parent, needToSave, the
        /// CheckDownloadFile dictionaries and the updates to cntRequestDownload.
        /// </summary>
        public readonly object autolock = new object();

        /// <summary>
        /// Created by m_Create under the lock. RequestImageDownload and OnDownloadComplete
        /// dereference it, so they depend on the loader thread having reached that point.
        /// </summary>
        private CheckDownloadFile checkDownload = null;

        /// <summary>
        /// The handler receives a root parent id when every image requested for it has finished, or
        /// "" when the count of accepted downloads drops to zero.
        /// </summary>
        public delegate void RequestImageHandler(string url);
        RequestImageHandler handlerRequestImage = null;

        /// <summary>
        /// Number of downloads accepted by the download manager and not yet completed.
        /// </summary>
        int cntRequestDownload = 0;

        /// <summary>
        /// Created lazily on the first RequestImageDownload that gets past the null and local-file
        /// checks.
        /// </summary>
        private FSDownloadManager downloadManager = null;

        /// <summary>
        /// Shared fallback returned by Item for unknown ids, so Data yields null and Childs yields
        /// this one shared list.
        /// </summary>
        protected Entry dummy = new Entry();

        /// <summary>
        /// Maps id to Entry; replaced with an empty dictionary if loading the file fails.
        /// </summary>
        protected Dictionary<string, Entry> listItem = null;

        /// <summary>
        /// A download waiting for OnTimer; packageName carries the root parent id computed by
        /// Parent(key), not a package name.
        /// </summary>
        private class DownloadImage
        {
            public string packageName;
            public string key;
            public string url;

            public DownloadImage(string _packageName, string _key, string _url)
            {
                packageName = _packageName;
                key = _key;
                url = _url;
            }
        }



        /// <summary>
        /// FIFO queue filled by CheckImagedownload and drained by the task started in OnTimer.
        /// </summary>
        private List<DownloadImage> listDownloadImage = new List<DownloadImage>();

        /// <summary>
        /// Created in OnLoadDone with this instance as its handler.
        /// </summary>
        private CSTimer timer = null;

        /// <summary>
        /// Returns before loading finishes. The save mechanism is started first and the loader
        /// thread second; the saver blocks on loaded, so it cannot write until m_Create has
        /// finished reading.
        /// </summary>
        public PreviewManagerCache(RequestImageHandler handler)
        {
            using (CheckTime c = new CheckTime("PreviewManagerCache:Constructor", ".ctor"))
            {
                handlerRequestImage = handler;
                listItem = new Dictionary<string, Entry>();
                // Initial count 0, maximum 10: the saver blocks until Save releases it. Save
                // releases only on a false-to-true change of needToSave, which keeps the count
                // low.
                sem = new Semaphore(0, 10);

                // On every chipset except KANTSU2E, one long-lived thread runs SaveLater. On
                // KANTSU2E, SaveTimerHandler starts a SaveLater thread when SAVE_TIMER fires.
                if (FSSystemProperty.Chipset != "KANTSU2E")
                {
                    saveTask = new Thread((unused) => SaveLater());
                    saveTask.Start();
                }
                else
                {
                    saveTimerHandler = new SaveTimerHandler(this);
                    if (saveTimer == null)
                    {
                        saveTimer = BPIFactory.GetInstance().GetLibrary().GetTimer(SAVE_TIMER);
                        saveTimer.SetHandler(saveTimerHandler);
                        saveTimer.Start();
                    }
                    else
                    {
                        saveTimer.Stop(true);
                        saveTimer.Start();
                    }
                }

                // Loading runs off the caller's thread. Methods that get autolock before the
                // loader see an empty cache; those called while it holds the lock wait.
                Thread task = new Thread(((unused) => m_Create()));
                task.Start();
            }
        }

        /// <summary>
        /// Returns false for a null url, for a url naming an existing local file, or when the
        /// download manager rejects the request. Otherwise it registers the url with checkDownload
        /// under packageName and returns true; checksize is passed through on the FSUrl.
        /// </summary>
        public bool RequestImageDownload(string packageName, string key, string url, bool checksize = true)
        {
            if (url == null)
            {
                return false;
            }

            // A path that already exists on disk is treated as an image that is already local, so
            // no download starts.
            if (File.Exists(url))
            {
                FSLogger.Debug("This is file. URL:" + url);
                return false;
            }

            if (downloadManager == null)
            {
                downloadManager = new FSDownloadManager();
            }

            lock (autolock)
            {
                // The counter is raised before the request and lowered again on rejection, so it
                // counts only accepted downloads.
                cntRequestDownload++;
                FSDownloadManager.FSUrl request = new FSDownloadManager.FSUrl(packageName, key, url);
                request.checksize = checksize;
                if (!downloadManager.RequestDownloadImage(request, new FSListener(new FSListener.OnFSDownloadComplete(OnDownloadComplete)), null))
                {
                    cntRequestDownload--;
                    return false;
                }
                // This runs inside the same lock as the request, so a completion arriving on
                // another thread waits on autolock until the url is registered.
                checkDownload.RequestDownload(packageName, key, url);
            }
            return true;
        }

        /// <summary>
        /// Completion callback for each download. It updates the per-parent counts, then notifies
        /// the handler with "" once no accepted download is outstanding. result is only logged;
        /// success and failure are handled alike.
        /// </summary>
        public void OnDownloadComplete(FSDLResult result, FSDownloadManager.FSUrl url)
        {
            lock (autolock)
            {
                checkDownload.FinishDownload(url);
                cntRequestDownload--;
            }
            FSLogger.Debug("OnDownloadComplete success: " + result.ToString() + " CNT(" + cntRequestDownload + "), URI:" + url.fullfilename);
            // Example: three accepted requests raise the counter to 3. The third completion brings
            // it to 0, and the handler is called with "".
            if (cntRequestDownload == 0)
            {
                if (handlerRequestImage != null)
                {
                    handlerRequestImage("");
                }
            }
        }


        /// <summary>
        /// Static callback posted by m_Create through FSEventManager; obj.userdata is the cache
        /// instance. It starts the update timer so OnTimer can drain the downloads that the load
        /// queued.
        /// </summary>
        static void OnLoadDone(FSEventManager.Object obj)
        {
            PreviewManagerCache _this = (PreviewManagerCache)obj.userdata;

            _this.timer = BPIFactory.GetInstance().GetLibrary().GetTimer(TIMER_UPDATE);
            _this.timer.SetHandler(_this);
            _this.timer.Start("OnLoadDone");
        }

        /// <summary>
        /// Hands the queue to a parallel task. The task requests each queued image in order, with
        /// checksize true.
        /// </summary>
        public bool OnTimer()
        {
            FSLogger.Debug("OnTimer : " + listDownloadImage.Count);
            FSParallelThread.Task((p) =>
            {
                // Element 0 is requested first and removed only afterwards, so the loop ends when
                // the queue is empty.
                while (listDownloadImage.Count > 0)
                {
                    DownloadImage a = listDownloadImage[0];
                    RequestImageDownload(a.packageName, a.key, a.url, true);
                    listDownloadImage.RemoveAt(0);
                }
                return null;
            }, null, false, 5000);
            return false;
        }

        /// <summary>
        /// Chooses which URL of an entry to download. Entries whose type is ContentPreview,
        /// DefaultContent or BookmarkContent are skipped. Otherwise "image" wins over
        /// "focused_icon", and the URL is queued under the entry's root parent.
        /// </summary>
        private void CheckImagedownload(string key, Dictionary<string, string> values)
        {
            lock (autolock)
            {
                if (values.ContainsKey("type"))
                {
                    if (values["type"].Equals("ContentPreview") || values["type"].Equals("DefaultContent") || values["type"].Equals("BookmarkContent"))
                    {
                        return;
                    }
                }

                string targetName = null;
                if (values.ContainsKey("image")) targetName = "image";
                else if (values.ContainsKey("focused_icon")) targetName = "focused_icon";

                if (targetName != null)
                {
                    string where = values[targetName]; // http://~~~~~~~/ooo.png

                    // Example: if m_parent holds c→b and b→a, key "c" is queued with packageName
                    // "a" and key "c".
                    listDownloadImage.Add(new DownloadImage(Parent(key), key, where));
                }
                else
                {
                    FSLogger.Info("Image : not found");
                }
            }
        }

        /// <summary>
        /// Drops the child's link to its parent; an id with no link is ignored.
        /// </summary>
        protected void RemoveParent(string child)
        {
            if (m_parent.ContainsKey(child))
            {
                m_parent.Remove(child);
            }
        }

        /// <summary>
        /// Keeps the first parent recorded for a child. Later calls naming another parent are
        /// ignored.
        /// </summary>
        protected void AddParent(string child, string parent)
        {
            if (!m_parent.ContainsKey(child))
            {
                m_parent.Add(child, parent);
            }
        }

        /// <summary>
        /// Maps child id to parent id. It is filled from the loaded file and from SetChilds, and
        /// Parent walks it to find roots.
        /// </summary>
        Dictionary<string, string> m_parent = new Dictionary<string, string>();

        /// <summary>
        /// Follows parent links until it reaches an id that has none. An id without a parent
        /// returns itself, e.g. m_parent {c→b, b→a} gives Parent("c") = "a" and Parent("a") = "a".
        /// </summary>
        public string Parent(string key)
        {
            lock (autolock)
            {
                string parent = key;
                for (; m_parent.ContainsKey(parent); parent = m_parent[parent])
                    ;
                return parent;
            }
        }

        /// <summary>
        /// Parses the entry's JSON object and keeps only its top-level string properties; nested
        /// objects, numbers and arrays are dropped. It passes them to CheckImagedownload. Parse
        /// errors, such as text that is not an object, are logged and the entry gets no download.
        /// </summary>
        private void m_RequestImageDownload(string key, string json)
        {
            try
            {
                JObject keyvalues = JObject.Parse(json);
                Dictionary<string, string> values = new Dictionary<string, string>();
                foreach (KeyValuePair<string, JToken> aa in keyvalues)
                {
                    if (aa.Value.Type == JTokenType.String)
                    {
                        values.Add(aa.Key, aa.Value.Value<string>());
                    }
                }
                if (values != null)
                {
                    CheckImagedownload(key, values);
                }
            }
            catch (Exception e)
            {
                FSLogger.Error(e);
            }
        }

        /// <summary>
        /// Loader thread body. The file format is a count line, then for each entry: its id, its
        /// JSON on one line, a child count, and that many child ids. For example,
        /// "1","a","{}","2","b","c" gives entry a with children b and c and links b→a, c→a. Any
        /// failure resets the maps and deletes the file. In either case loaded is set, downloads
        /// are queued from a snapshot, and OnLoadDone is posted.
        /// </summary>
        private void m_Create()
        {
            FSThread.SetName("PreviewManagerCachecThread");
            FSLogger.RegisterException(this);

            Dictionary<string, Entry> downReqList = null;
            using (CheckTime c = new CheckTime("m_Create", "m_Create"))
            {
                lock (autolock)
                {
                    try
                    {
                        // Created before reading, so it exists even when parsing fails.
                        checkDownload = new CheckDownloadFile(this);

                        // On first run, a file holding only the count 0 is written, so the reader
                        // below always finds a count line.
                        if (!FSFile.Exists(DB.PATH_DATA + FILENAME))
                        {
                            using (FSStreamWriter writer = new FSStreamWriter(DB.PATH_DATA + FILENAME))
                            {
                                writer.WriteLine("0");
                            }
                        }

                        using (FSStreamReader reader = new FSStreamReader(DB.PATH_DATA + FILENAME))
                        {
                            // A truncated file makes ReadLine return null and int.Parse throw,
                            // which sends control to the reset in the catch block.
                            int count = int.Parse(reader.ReadLine());
                            FSLogger.Debug("PreviewManagerCache count:" + count);

                            while (count-- != 0)
                            {
                                Entry entry = new Entry();
                                string id = reader.ReadLine();
                                entry.json = reader.ReadLine();
                                int childCount = int.Parse(reader.ReadLine());
                                for (int i = 0; i < childCount; i++)
                                {
                                    string child = reader.ReadLine();
                                    entry.childs.Add(child);
                                    AddParent(child, id);
                                }
                                // If an id appears twice in the file, the later entry replaces the
                                // earlier one.
                                listItem[id] = entry;
                            }

                            // Snapshot, so the download pass below can iterate without holding
                            // autolock while other threads change listItem.
                            downReqList = new Dictionary<string, Entry>(listItem);
                        }
                    }
                    catch (Exception e)
                    {
                        // Everything read so far is discarded, so a partly parsed file never
                        // leaves half-linked parents.
                        m_parent = new Dictionary<string, string>();
                        listItem = new Dictionary<string, Entry>();
                        downReqList = new Dictionary<string, Entry>();
                        FSLogger.Exception(e);
                        // The unreadable file is deleted, so the next start begins from an empty
                        // cache.
                        FSFile.Remove(DB.PATH_DATA + FILENAME);
                    }
                    // Released on both paths. SaveLater waits for this, so it never writes the
                    // file while it could still hold only part of the loaded entries.
                    loaded.Set();
                }
            }

            // This only fills listDownloadImage through CheckImagedownload; the actual requests
            // are made later by OnTimer.
            FSParallelThread.Task((p) =>
            {
                try
                {
                    foreach (KeyValuePair<string, Entry> item in downReqList)
                    {
                        m_RequestImageDownload(item.Key, item.Value.json);
                    }
                }
                catch (Exception e)
                {
                    FSLogger.Error(e);
                }
                return null;
            }, null, false, 5000);

            // Posting OnLoadDone starts the timer that drains the queue filled above.
            FSEventManager.Send<FSEventManager.Object>(OnLoadDone, new FSEventManager.Object(this), FSEventManager.Priority.Normal);
        }



        /// <summary>
        /// Thread running SaveLater; the finalizer joins it.
        /// </summary>
        Thread saveTask = null;
        /// <summary>
        /// Set by the finalizer; SaveLater checks it before each wait.
        /// </summary>
        bool escape = false;
        /// <summary>
        /// Wakes SaveLater; released by Save and by the finalizer.
        /// </summary>
        Semaphore sem = null;
        /// <summary>
        /// Set by m_Create once loading ends, successfully or not.
        /// </summary>
        ManualResetEvent loaded = new ManualResetEvent(false);

        private CSTimer saveTimer = null;
        private SaveTimerHandler saveTimerHandler = null;

        /// <summary>
        /// Timer handler used on the KANTSU2E path; each firing starts a new SaveLater thread on
        /// the cache.
        /// </summary>
        class SaveTimerHandler : ITimer
        {
            private PreviewManagerCache cache = null;

            public SaveTimerHandler(PreviewManagerCache cache)
            {
                this.cache = cache;
            }

            public bool OnTimer()
            {
                cache.saveTask = new Thread((unused) => cache.SaveLater());
                cache.saveTask.Start();
                return false;
            }
        }

        /// <summary>
        /// Order of shutdown: escape is set first. The semaphore is then released so a SaveLater
        /// blocked in WaitOne can return, and that thread is joined. The save timer is stopped
        /// last.
        /// </summary>
        ~PreviewManagerCache()
        {
            FSLogger.UnregisterException(this);

            escape = true;

            lock (autolock)
            {
                listItem = null;
            }
            sem.Release();

            if (saveTask != null)
            {
                saveTask.Join();
                saveTask = null;
            }

            if (saveTimer != null)
            {
                saveTimer.Stop(true);
                saveTimer = null;
            }
            saveTimerHandler = null;
        }

        /// <summary>
        /// Deletes the cache file only; entries held in memory by any instance are untouched.
        /// Errors are logged.
        /// </summary>
        public static void Clear()
        {
            try
            {
                FSFile.Remove(DB.PATH_DATA + FILENAME);
            }
            catch (Exception e)
            {
                FSLogger.Exception(e);
            }
        }

        /// <summary>
        /// Returns dummy for a null id, an unknown id or a null entry, so callers never get null.
        /// It does not lock; Data and Childs call it while holding autolock.
        /// </summary>
        protected Entry Item(string id)
        {
            if (id == null)
            {
                FSLogger.Debug("id is null");
                return dummy;
            }

            if (!listItem.ContainsKey(id))
            {
                FSLogger.Debug("Can't find the item : " + id);
                return dummy;
            }

            Entry p = listItem[id];
            if (p == null)
            {
                FSLogger.Debug("Can't find the key entry class ");
                return dummy;
            }
            return p;
        }

        /// <summary>
        /// Replaces the entry's whole JSON, creating the entry if the id is new. With save set, it
        /// schedules a write through Save.
        /// </summary>
        public void Set(string id, string values, bool save)
        {
            Entry values_entry = null;
            lock (autolock)
            {
                if (!listItem.ContainsKey(id))
                {
                    values_entry = new Entry();
                    listItem.Add(id, values_entry);

                    FSLogger.Debug("Set New:" + id);
                }
                else
                {
                    values_entry = listItem[id];
                }

                values_entry.json = values;

                FSLogger.Debug("old entry.json : " + (values_entry.json == null ? " NULL" : " NOT NULL = " + values_entry.json));

                if (save)
                {
                    Save();
                }
            }
        }


        /// <summary>
        /// Reads one top-level property from the entry's JSON. It returns true and sets value only
        /// for a non-empty result; otherwise value is left unchanged. Null or empty JSON counts as
        /// an empty object. Example: json {"title":"x"} with key "title" gives true and "x"; key
        /// "img" gives false.
        /// </summary>
        public bool Get(string id, string key, ref string value)
        {
            FSLogger.Debug("GET id:" + id + ", key:" + key);
            lock (autolock)
            {
                if (!listItem.ContainsKey(id))
                {
                    return false;
                }

                Entry e = listItem[id];
                JObject obj = string.IsNullOrEmpty(e.json) ? new JObject() : JObject.Parse(e.json);
                string[] keys = new string[] { key };

                foreach (string k in keys)
                {
                    string data = obj.Value<string>(k);
                    FSLogger.Debug("PARSING: " + k + "  by id:" + id + ", key:" + key + ", data:" + data);
                    if (data != null && data != "")
                    {
                        value = data;
                        return true;
                    }
                }
            }
            return false;
        }

        /*
         * 필요시 해당 객체가 없다면 만든다
         */
        public void Set(string id, string key, string value, bool save)
        {
            FSLogger.Debug("API Set  ID:" + id + ", KEY:" + key + ", VALUE:" + value);

            Entry values_entry = null;

            lock (autolock)
            {
                if (!listItem.ContainsKey(id))
                {
                    values_entry = new Entry();
                    listItem.Add(id, values_entry);

                    FSLogger.Debug("Set New:" + id);
                }
                else
                {
                    values_entry = listItem[id];
                }

                FSLogger.Debug("old entry.json : " + (values_entry.json == null ? " NULL" : " NOT NULL = " + values_entry.json));

                // Null or empty JSON starts a new object. Any other text must parse as a JSON
                // object, or the exception leaves this method.
                JObject obj = string.IsNullOrEmpty(values_entry.json) ? new JObject() : JObject.Parse(values_entry.json);
                if (obj != null)
                {
                    // The JSON is rewritten in compact form only when the key is missing or its
                    // string form differs. A save is still scheduled when requested.
                    if (obj[key] == null || obj[key].ToString() != value)
                    {
                        obj[key] = value;
                        values_entry.json = obj.ToString(Formatting.None);
                    }
                }

                FSLogger.Debug("new entry.json : " + (values_entry.json == null ? " NULL" : " NOT NULL = " + values_entry.json));

                if (save)
                {
                    Save();
                }
            }
        }

        /// <summary>
        /// Reports whether the id has an entry; child ids known only through m_parent do not count.
        /// </summary>
        public bool Check(string id)
        {
            lock (autolock)
            {
                return listItem.ContainsKey(id);
            }
        }

        /// <summary>
        /// Returns the entry's JSON, or null for unknown ids via dummy.
        /// </summary>
        public string Data(string id)
        {
            lock (autolock)
            {
                Entry p = Item(id);
                return p.json;
            }
        }

        /// <summary>
        /// Returns the entry's live list, not a copy. For unknown ids it returns the shared dummy
        /// list, so changes made by the caller land in the cache.
        /// </summary>
        public List<string> Childs(string id)
        {
            lock (autolock)
            {
                Entry p = Item(id);
                return p.childs;
            }
        }

        /// <summary>
        /// Removes the entry and all its descendants depth-first, and drops each removed id's
        /// parent link. The id is not removed from its parent's childs list. Repeated Save calls
        /// collapse into one pending write.
        /// </summary>
        private void RemoveItem(string id, bool save)
        {
            FSLogger.Debug("API RemoveItem id:" + id);

            lock (autolock)
            {
                if (!listItem.ContainsKey(id))
                {
                    return;
                }

                Entry e = listItem[id];
                List<string> childs = e.childs;
                foreach (string child in childs)
                {
                    RemoveItem(child, save);
                }

                e.childs.Clear();
                listItem.Remove(id);
                RemoveParent(id);

                if (save)
                {
                    Save();
                }
            }
        }

        /// <summary>
        /// Removes every descendant of the id but keeps the entry itself, with its JSON and an
        /// empty child list. Example: a with children b and c, and b with child d; after
        /// Remove("a") only a remains.
        /// </summary>
        public void Remove(string id, bool save)
        {
            FSLogger.Debug("API Remove ID:" + id);
            lock (autolock)
            {
                if (!listItem.ContainsKey(id))
                {
                    return;
                }

                Entry e = listItem[id];
                List<string> childs = e.childs;
                foreach (string child in childs)
                {
                    RemoveItem(child, save);
                }
                e.childs.Clear();

                if (save)
                {
                    Save();
                }
            }
        }



        /// <summary>
        /// True from a Save call until SaveLater takes its snapshot.
        /// </summary>
        private bool needToSave = false;

        /// <summary>
        /// Releases the saver only when needToSave changes from false to true, so several calls
        /// before the next snapshot produce one write. Example: three Set(..., true) calls in a row
        /// release once, and that write holds all three changes.
        /// </summary>
        public void Save()
        {
            lock (autolock)
            {
                if (!needToSave)
                {
                    needToSave = true;
                    sem.Release();
                }
            }
        }

        /// <summary>
        /// Saver loop. It waits for the load to finish, then repeatedly waits on sem, snapshots
        /// listItem under the lock, clears needToSave, and writes the file outside the lock. A Save
        /// that arrives after the snapshot triggers a further write.
        /// </summary>
        private void SaveLater()
        {
            FSThread.SetName("PMSave");

            loaded.WaitOne();
            while (!escape)
            {
                sem.WaitOne();

                Dictionary<string, Entry> copyItem = null;
                lock (autolock)
                {
                    // The copy is shallow: the Entry objects are shared, so JSON or child changes
                    // made during the write may appear in it.
                    copyItem = new Dictionary<string, Entry>(listItem);

                    needToSave = false;
                }

                try
                {
                    using (FSStreamWriter writer = new FSStreamWriter(DB.PATH_DATA + FILENAME))
                    {
                        FSLogger.Debug("API Save  COUNT:" + copyItem.Count);

                        writer.WriteLine(copyItem.Count.ToString());
                        foreach (KeyValuePair<string, Entry> k in copyItem)
                        {
                            writer.WriteLine(k.Key);
                            // A null JSON is written as an empty line, so each entry keeps its
                            // fixed line layout. The reader expects the JSON on one line.
                            writer.WriteLine(k.Value.json == null ? "" : k.Value.json);
                            if (k.Value.childs == null)
                            {
                                writer.WriteLine("0");
                            }
                            else
                            {
                                List<string> childs = k.Value.childs;
                                writer.WriteLine(childs.Count.ToString());
                                foreach (string c in childs)
                                {
                                    writer.WriteLine(c);
                                }
                            }
                        }
                    }
                }
                catch (Exception e)
                {
                    FSLogger.Error(e);
                }

                // Brief pause between writes so bursts of Save calls are spaced out.
                Thread.Sleep(100);
            }
        }

        /// <summary>
        /// Stores the caller's list object as the entry's children, creating the entry if needed,
        /// and links each child to id. Children that already have a parent keep it, and children
        /// missing from the new list keep their old links. It always returns true.
        /// </summary>
        public bool SetChilds(string id, List<string> childs, bool save)
        {
            FSLogger.Debug("API SetChilds id:" + id);
            Entry p = null;
            lock (autolock)
            {
                if (!listItem.ContainsKey(id))
                {
                    p = new Entry();
                    listItem.Add(id, p);
                }
                else
                {
                    p = listItem[id];
                }
                p.childs = childs;
                foreach (string child in childs)
                {
                    AddParent(child, id);
                }

                if (save)
                {
                    Save();
                }
            }
            return true;
        }

        /// <summary>
        /// Same effect as Set(id, values, save): replaces the JSON, creating the entry if needed,
        /// and always returns true.
        /// </summary>
        public bool SetData(string id, string data, bool save)
        {
            FSLogger.Debug("API SetData ID:" + id + ", DATA:" + data);
            Entry p = null;
            lock (autolock)
            {
                if (!listItem.ContainsKey(id))
                {
                    FSLogger.Debug("  Can't find " + id);

                    p = new Entry();
                    listItem.Add(id, p);
                }
                else
                {
                    p = listItem[id];
                }
                p.json = data;

                if (save)
                {
                    Save();
                }
            }

            return true;
        }

        /// <summary>
        /// Returns the ids whose Parent is themselves, i.e. those with no link in m_parent.
        /// Example: a with child b gives ["a"]. Parent takes autolock again, which is allowed
        /// because C# locks are reentrant for the same thread.
        /// </summary>
        public List<string> Keys()
        {
            List<string> list = new List<string>();
            lock (autolock)
            {
                foreach (var item in listItem)
                {
                    if (Parent(item.Key) == item.Key)
                    {
                        list.Add(item.Key);
                    }
                }
            }
            return list;
        }

        /// <summary>
        /// Builds a text dump. Each entry appears as " key : json", followed by its children on an
        /// indented, comma-separated line. Then each file in the previewdb folder is listed with
        /// its size. The dictionary is copied under the lock, but the child lists are read after it
        /// is released.
        /// </summary>
        public string DebugInfo(ref global::System.IO.StreamWriter writer)
        {
            Dictionary<string, Entry> copyItem = null;
            string debuginfo = "# PreviewManagerCache BEGIN \n";
            lock (autolock)
            {
                copyItem = new Dictionary<string, Entry>(listItem);
            }

            foreach (KeyValuePair<string, Entry> k in copyItem)
            {
                debuginfo += " " + k.Key + " : " + k.Value.json + "\n";
                bool firstparent = false;
                foreach (String p in k.Value.childs)
                {
                    if (firstparent == false)
                    {
                        debuginfo += "     ";
                        firstparent = true;
                    }
                    debuginfo += p + ",";
                }
                if (firstparent)
                {
                    debuginfo += "\n";
                }
            }

            // Directory.GetFiles throws if the folder does not exist, and the exception leaves
            // this method.
            string[] files = Directory.GetFiles(DB.PATH_DATA + "previewdb", "*");
            foreach (string fff in files)
            {
                FileInfo fi = new FileInfo(fff);
                debuginfo += String.Format("{0}:{1}\n", fff, fi.Length);
            }

            debuginfo += "-----------------\n";
            debuginfo += "# PreviewManagerCache END\n";

            return debuginfo;
        }

        /// <summary>
        /// Download bookkeeping, always called under autolock. whoIsParent maps a source URL to the
        /// parent ids that requested it, one item per request. cntChild maps a parent id to its
        /// number of unfinished downloads.
        /// </summary>
        public class CheckDownloadFile
        {
            PreviewManagerCache parent = null;
            Dictionary<string, List<string>> whoIsParent = new Dictionary<string, List<string>>();
            Dictionary<string, int> cntChild = new Dictionary<string, int>();

            public CheckDownloadFile(PreviewManagerCache p)
            {
                parent = p;
            }
            /// <summary>
            /// Counts the request against packageName, which callers set to a root parent id; id is
            /// only logged. Example: two URLs requested for parent "a" give cntChild["a"] = 2. A
            /// null parent or URL is ignored.
            /// </summary>
            public void RequestDownload(string packageName, string id, string httpImage)
            {

                string parent = packageName;
                FSLogger.Debug("RequestDownload whoParent  url:" + httpImage + ",  PARENT_ID:" + parent + ", ME:" + id);

                if (parent == null || httpImage == null)
                {
                    return;
                }
                if (whoIsParent.ContainsKey(httpImage))
                {
                    whoIsParent[httpImage].Add(parent);
                    FSLogger.Debug("       whoIsParent 2 : " + parent);
                }
                else
                {
                    whoIsParent[httpImage] = new List<string>();
                    whoIsParent[httpImage].Add(parent);
                    FSLogger.Debug("       whoIsParent 1 : " + parent);
                }

                if (!cntChild.ContainsKey(parent))
                {
                    cntChild[parent] = 0;
                    cntChild[parent] = 1;

                    FSLogger.Debug("Parent id:" + parent + "(" + cntChild[parent] + ")");
                }
                else
                {
                    cntChild[parent] += 1;
                }
            }

            /// <summary>
            /// Matches the finished download by srcUrl and decrements the count of each parent
            /// recorded for that URL. A parent whose count reaches zero is passed to the handler.
            /// The URL is then forgotten, so later completions for it find nothing.
            /// </summary>
            public void FinishDownload(FSDownloadManager.FSUrl url)
            {
                FSLogger.Debug("FinishDownload URL: " + url.srcUrl + " / " + url.fullfilename);

                string orgurl = url.srcUrl;
                if (!whoIsParent.ContainsKey(orgurl))
                {
                    FSLogger.Debug("");
                    return;
                }

                foreach (string parentId in whoIsParent[orgurl])
                {
                    if (parentId == null || !cntChild.ContainsKey(parentId))
                    {
                        FSLogger.Debug("");
                        continue;
                    }


                    cntChild[parentId]--;
                    FSLogger.Debug("FinishDownload ParentID:" + parentId + " (" + cntChild[parentId] + ")");

                    if (cntChild[parentId] == 0)
                    {
                        FSLogger.Debug("FinishDownload Complete");
                        parent.handlerRequestImage(parentId);
                    }
                }
                whoIsParent.Remove(orgurl);
            }
        }

        /// <summary>
        /// JSON text, which may be null, and the ids of child entries; a new entry starts with an
        /// empty child list.
        /// </summary>
        public class Entry
        {
            public string json = null;
            public List<string> childs = new List<string>();

            public Entry() { }
        }

        /// <summary>
        /// If the id already exists with identical JSON, nothing happens; string.Compare treats two
        /// nulls as equal. Otherwise a new Entry replaces it, dropping its children, and the id is
        /// removed from the parent's list and then appended, so it appears there once. m_parent is
        /// not touched here.
        /// </summary>
        public void AddEntry(string parent, string id, string json, bool save)
        {
            FSLogger.Debug("parent:" + parent + ", id:" + id + ", json:" + json);

            lock (autolock)
            {
                if (listItem.ContainsKey(id))
                {
                    FSLogger.Debug("This id already exist in listItem!!!");
                    if (string.Compare(listItem[id].json, json) == 0)
                    {
                        FSLogger.Debug("CompareTo is zero");
                        return;
                    }
                    listItem.Remove(id);

                    if (parent != null)
                    {
                        if (listItem.ContainsKey(parent))
                        {
                            listItem[parent].childs.Remove(id);
                        }
                    }
                }

                Entry e = new Entry();
                e.json = json;
                listItem.Add(id, e);

                if (save)
                {
                    Save();
                }

                if (parent != null)
                {
                    if (listItem.ContainsKey(parent))
                    {
                        listItem[parent].childs.Add(id);
                    }
                }
            }
        }
    }
}
