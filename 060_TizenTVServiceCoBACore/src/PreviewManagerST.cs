/*
 * Keeps a per-package tree of preview sections and tiles in PreviewManagerCache in step with the
 * content database's preview metadata, and tells registered listeners when an id changes. Requests
 * enter through Update, which throttles repeats per id and queues ids for the FSPMUpdate thread.
 * That thread fetches metadata, filters it by Home placement, a 40-tile cap and a string
 * comparison against the cached tree, and hands changed entries to the main thread through
 * FSEventManager, where SaveEntry rewrites the tree under the cache's lock. Each metadata fetch
 * through PreviewMetadata is also queued to a second thread that writes the raw string to a file.
 * Content-database events delete, reload or re-queue packages through the static singleton that
 * Create assigns.
 */
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Threading;
using System.IO;
using Newtonsoft.Json.Linq;
using Tizen.TV.Service.CoBA.BPI;
using Tizen.TV.Service.CoBA.BPI.Library;
using ITimer = Tizen.TV.Service.CoBA.BPI.Library.ITimer;
using Tizen.TV.Service.CoBA.Common;
using Tizen.TV.Service.ContentService;
using Tizen.TV.System.Framework;

namespace Tizen.TV.Service.CoBA.Core
{
    /// <summary>
    /// Most members dereference cache, which only Create assigns, so Create must run first; the
    /// static callback for content-database events reaches this object only through singleton.
    /// </summary>
    internal class PreviewManagerST
    {
        /// <summary>
        /// Holds the preview tree; null until Create, which refuses to run a second time while it
        /// is set, and set back to null by Destroy.
        /// </summary>
        private PreviewManagerCache cache = null;
        /// <summary>
        /// Delay in milliseconds between the up to three attempts m_ThUpdate makes to start
        /// listening for content-database events.
        /// </summary>
        private static readonly int TIMER_TRY_LISTEN = 1000;

        // Content service api class
        private ContentDBEvent contentDBEvent = null;

        /// <summary>
        /// Assigned at the end of Create, even when a setup step threw, and read by the static
        /// EventReceiveCallback for LoadPreviewDB and PrintTree.
        /// </summary>
        private static PreviewManagerST singleton = null;

        // For content service api event handling
        public static bool ContentDBSync = false;

        /// <summary>
        /// Set to the cache's own autolock in Create, so OnSaveEventForMainThreadSwitching
        /// serialises its rewrite with other code that locks the same object.
        /// </summary>
        public object singletonLock = null;

        // for PreviewDB key
        private static readonly object autolock = new object();

        // Essential key list : not to be deleted
        private List<string> essentialList = new List<string>();

        // Semaphore for the log running thread
        private Semaphore semLog = new Semaphore(0, 50);

        /// <summary>
        /// Queue of fetched metadata strings awaiting m_WriteLog; guarded by autolock, filled by
        /// PreviewMetadata and drained from the front, one item per semLog signal.
        /// </summary>
        private List<PackageData> listLog = new List<PackageData>();
        /// <summary>
        /// Per-id throttle, consulted only by Update and only under autolock.
        /// </summary>
        private UpdateHandler updateHandler = new UpdateHandler();
        /// <summary>
        /// Set once by Finish; both worker loops check it after each semaphore wake-up and leave
        /// when it is true.
        /// </summary>
        private bool escape = false;
        /// <summary>
        /// Wakes the update thread when listUpdateId goes from empty to one item, and once more
        /// from Finish; it allows at most 500 unconsumed releases.
        /// </summary>
        private Semaphore semUpdate = new Semaphore(0, 500);
        /// <summary>
        /// First-in, first-out list of ids waiting for ThUpdate, guarded by autolock; Update never
        /// adds an id that is already present.
        /// </summary>
        private List<string> listUpdateId = new List<string>();
        /// <summary>
        /// Listeners per monitored id, held through weak references so a registration alone does
        /// not keep a listener alive; references whose targets are gone are pruned on unregister
        /// and on notify.
        /// </summary>
        private Dictionary<string, List<WeakReference<IContentStatusListener>>> listNotify = new Dictionary<string, List<WeakReference<IContentStatusListener>>>();
        /// <summary>
        /// Guards listNotify only; being separate from autolock, registrations and notifications
        /// never wait on the update or log queues.
        /// </summary>
        private object listNotifyLock = new object();

        /// <summary>
        /// Shape of one tile in the preview metadata JSON; Newtonsoft fills these fields from
        /// matching keys when ThUpdate or LoadPreviewDB deserialises a PreviewEntry.
        /// </summary>
        public class Tiles
        {
            public long _id;
            public string action_play_url;
            public string action_type;
            public string height;
            public string image_path;
            public string image_url;
            public string is_playable;
            public long section_id;
            public string subtitle;
            public string title;
            public long width;
            public string source_icon_path;
            public string source_icon_url;
            public string extra_app_id;
            public long is_progress;
            public long display_from;
            public long display_until;
            public string extra;
            public string public_extra;
            public string on_hover;

            // Make json
            public string MakeJson(string storedId, Sections section)
            {
                // Builds the per-tile JSON stored in the cache and compared by CompareCache. It
                // merges the tile with its section's title and display modes, so a change to the
                // section alters the string of every tile in it. CompareCache checks these strings
                // verbatim, so any change in what is copied here makes the cached data differ and
                // forces a resave.
                JsonData d = new JsonData();
                d.stored_id = storedId;
                d.action_play_url = this.action_play_url;
                d.action_type = this.action_type;
                d.title = this.title;
                d.subtitle = this.subtitle;
                d.focused_icon = this.image_url;
                d.tile_id = this._id;
                d.section_title = section.title;
                d.extra_app_id = this.extra_app_id;
                d.extra_data = this.extra;
                // A tile with a source icon URL becomes ImageSourcePreview; a null or empty one
                // gives ImageTextPreview. Example: source_icon_url "" yields ImageTextPreview.
                d.type = string.IsNullOrEmpty(this.source_icon_url) ? "ImageTextPreview" : "ImageSourcePreview";

                d.extension = new JsonData.Extension();
                d.extension.is_playable = this.is_playable;
                d.extension.is_progress = this.is_progress;
                d.extension.display_from = this.display_from;
                d.extension.display_until = this.display_until;
                d.extension.source_icon_url = this.source_icon_url;
                d.extension.title_display_mode = section.title_display_mode;
                d.extension.subtitle_display_mode = section.subtitle_display_mode;
                d.extension.on_hover = this.on_hover;

                // public_extra is itself a JSON object string, and both video_url and is_resumable
                // must be present: a missing key makes the JObject indexer return null and
                // ToString throw, which lands in the catch and drops public_extra. Because
                // videoUrl is copied only after both reads, it stays null too. Example:
                // {"video_url":"v"} alone yields neither public_extra nor videoUrl.
                if (!string.IsNullOrEmpty(this.public_extra))
                {
                    try
                    {
                        var parseJson = JObject.Parse(this.public_extra);
                        d.public_extra = new JsonData.PublicExtra();
                        d.public_extra.video_url = parseJson["video_url"].ToString();
                        d.public_extra.is_resumable = parseJson["is_resumable"].ToString();
                        d.extension.videoUrl = d.public_extra.video_url;
                    }
                    catch
                    {
                        FSLogger.Error("public_extra is wrong ! : [" + this.public_extra + "]");
                        d.public_extra = null;
                    }
                }
                return JsonConvert.SerializeObject(d);
            }


            // Print all values
            public void Print()
            {
                FSLogger.Debug("         Tile._id             :" + this._id.ToString());
                FSLogger.Debug("         Tile.image_url       :" + this.image_url);
                FSLogger.Debug("         Tile.title           :" + this.title);
                FSLogger.Debug("         Tile.subtitle        :" + this.subtitle);
                FSLogger.Debug("         Tile.is_playable     :" + this.is_playable);
                FSLogger.Debug("         Tile.action_play_url :" + this.action_play_url);
                FSLogger.Debug("         Tile.action_type     :" + this.action_type);
                FSLogger.Debug("         Tile.source_icon_url :" + this.source_icon_url);
                FSLogger.Debug("         Tile.extra_app_id    :" + this.extra_app_id);
                FSLogger.Debug("         Tile.extra           :" + this.extra);
                FSLogger.Debug("         Tile.public_extra    :" + this.public_extra);
            }

            /// <summary>
            /// Serialised shape of a tile; no null-value setting is passed to SerializeObject, so
            /// unset fields are written as null rather than left out.
            /// </summary>
            private class JsonData
            {
                public class Extension
                {
                    public string is_playable = null;
                    public long is_progress = 0;
                    public long display_from = 0;
                    public long display_until = 0;
                    public string source_icon_url = null;
                    public string title_display_mode = null;
                    public string subtitle_display_mode = null;
                    public string videoUrl = null;
                    public string on_hover = null;
                }

                public class PublicExtra
                {
                    public string video_url = null;
                    public string is_resumable = null;
                }
                public string stored_id = null;
                public string action_play_url = null;
                public string action_type = null;
                public string title = null;
                public string subtitle = null;
                public string focused_icon = null;
                public long tile_id = 0;
                public string section_title = null;
                public string extra_app_id = null;
                public string type = null;
                public string extra_data = null;
                public Extension extension = null;
                public PublicExtra public_extra = null;
            }
        }

        /// <summary>
        /// One section of a package's preview metadata with its tiles; _id becomes the cache key
        /// section@&lt;_id&gt;.
        /// </summary>
        public class Sections
        {
            public long _id;
            public string accelerator_id;
            public long position;
            public string title;
            public string title_display_mode;
            public string subtitle_display_mode;
            public Tiles[] tiles;
            public string extra;

            // Make json
            public string MakeJson()
            {
                // The serialised section holds title, position and display modes; extra is an
                // optional JSON string whose additional_section_id, item_separator and
                // section_property keys are lifted out. SaveEntry and CompareCache search the
                // result for the text additional_section_id, which the Extra object carries as its
                // field name, so it appears once d.extra is filled.
                JsonData d = new JsonData()
                {
                    title = this.title,
                    position = this.position,
                    title_display_mode = this.title_display_mode,
                    subtitle_display_mode = this.subtitle_display_mode
                };
                // Keys are read in this order. If item_separator cannot convert to bool, ToObject
                // throws and the catch clears extra and item_separator, while section_property,
                // read after it, stays unset. Example:
                // {"additional_section_id":"7","item_separator":"x"} serialises with extra null
                // and item_separator false.
                if (!string.IsNullOrEmpty(extra))
                {
                    try
                    {
                        var parseJson = JObject.Parse(extra);
                        if (parseJson["additional_section_id"] != null)
                        {
                            d.extra = new JsonData.Extra();
                            d.extra.additional_section_id = parseJson["additional_section_id"].ToString();
                        }

                        if (parseJson["item_separator"] != null)
                        {
                            d.item_separator = parseJson["item_separator"].ToObject<bool>();
                        }

                        if (parseJson["section_property"] != null)
                        {
                            d.section_property = parseJson["section_property"].ToString();
                        }
                    }
                    catch
                    {
                        FSLogger.Error("section->extra is wrong ! : [" + extra + "]");
                        d.extra = null;
                        d.item_separator = false;
                    }
                }
                return JsonConvert.SerializeObject(d);
            }

            /// <summary>
            /// Serialised section shape; item_separator stays false and extra stays null when their
            /// keys are absent.
            /// </summary>
            private class JsonData
            {
                public class Extra
                {
                    public string additional_section_id = null;
                }

                public string title = null;
                public long position = 0;
                public string title_display_mode = null;
                public string subtitle_display_mode = null;
                public bool item_separator = false;
                public string section_property = null;
                public Extra extra = null;
            }
        }

        /// <summary>
        /// Root of the preview metadata JSON for one package. sections may be null, which
        /// CompareCache treats as an empty view and SaveEntry stores as just app_pkg_name.
        /// </summary>
        protected class PreviewEntry
        {
            public long _id;
            public string app_pkg_name;
            public long enabled;
            public Sections[] sections;
        }

        #region Database 로그기록 하기
        /// <summary>
        /// One fetched metadata string bound for a file named after its package; PreviewMetadata
        /// queues it and m_WriteLog writes it, so the fetch path never waits on disk.
        /// </summary>
        private class PackageData
        {
            public string packageName;
            public string data;

            public PackageData(string packageName, string data)
            {
                this.packageName = packageName;
                this.data = data;
            }

            public void Write()
            {
                // PreviewMetadata queues null fetch results too, so they are skipped here and no
                // file is touched.
                if (this.data == null)
                {
                    return;
                }
                try
                {
                    using (new CheckTime(string.Format("WriteLog:{0}, {1}, {2}", packageName, DB.PATH_DATA, data.Length)))
                    {

                        FSLogger.Debug("PackageName:" + DB.PATH_DATA + packageName);
                        // The previewdb folder is created on demand. FileMode.Create truncates an
                        // existing file, so each file holds only the latest fetch for its package.
                        DirectoryInfo dir = new DirectoryInfo(DB.PATH_DATA + "previewdb/");
                        if (!dir.Exists)
                            dir.Create();

                        Stream filestream = File.Open(DB.PATH_DATA + "previewdb/" + packageName, FileMode.Create);
                        // BinaryWriter.Write(string) puts a length prefix before the UTF-8 text,
                        // so the file is meant for BinaryReader.ReadString rather than plain-text
                        // reading; disposing the writer also closes filestream.
                        using (BinaryWriter binarywriter = new BinaryWriter(filestream))
                        {
                            binarywriter.Write(data);
                        }
                    }
                }
                catch (Exception ex)
                {
                    // IO failures are only logged; the item has already left listLog, so the write
                    // is not retried.
                    FSLogger.Debug("Can't write file : " + ex.Message);
                }
            }
        }
        #endregion

        // Event : PreviewManager returned the signal
        private static void OnSaveEventForMainThreadSwitching(FSEventManager.Object context)
        {
            // Runs on the main thread after FSEventManager.Send in ThUpdate. userdata is the
            // sending PreviewManagerST, and param is the array {packageName, entry, storedId} in
            // exactly that order, so any change on either side must keep the indexes and casts
            // aligned.
            var thiz = (PreviewManagerST)context.userdata;
            string packageName = (string)((object[])context.param)[0];
            PreviewEntry entry = (PreviewEntry)((object[])context.param)[1];
            string storeId = (string)((object[])context.param)[2];

            FSLogger.Debug("OnSaveEventForMainThreadSwitching BEGIN packageName:" + packageName);

            // singletonLock is the cache's lock, so no other holder of it sees the package tree
            // between SaveEntry's removal and its re-adds. The bulk operation object from
            // BPIFactory is disposed when its block ends, after Save.
            lock (thiz.singletonLock)
            {
                // Bulk operation start
                using (BPIFactory.GetInstance().NewBulkOperation())
                {
                    {
                        FSLogger.Debug("app_pkg_name:" + entry.app_pkg_name + ", entry.sections:" + entry.sections);
                        if (entry.sections != null)
                        {
                            FSLogger.Debug("entry.sections count:" + entry.sections.Length.ToString());
                        }

                        // SaveEntry passes save=false on each of its cache calls, so the Save that
                        // follows is the single save request for the whole rewrite.
                        thiz.SaveEntry(packageName, entry, storeId);
                        thiz.Save();
                    }
                }
            }

            // Main thread switching
            FSParallelThread.Task((o) =>
            {
                // Queued after the save to measure managed memory on another thread. While the
                // first-screen status reads NOT_FINISHED the size is read without forcing a
                // collection; in any other state GetTotalMemory(true) forces a collection before
                // measuring.
                long size = 0;
                int state = (int)FSConfigAdapter.State.NOT_READY;
                FSConfigAdapter.GetInstance().GetConfigInt(FSConfigAdapter.IntKey.FIRST_SCREEN_STATUS, out state);
                if (state == (int)FSConfigAdapter.State.NOT_FINISHED)
                {
                    size = GC.GetTotalMemory(false);
                }
                else
                {
                    size = GC.GetTotalMemory(true);
                }
                FSLogger.Debug($"GC Done. MEMORY:{size}, FirstScreenState:{state}");
                return null;
            }, null, false, 5000);

            FSLogger.Debug("OnSaveEventForMainThreadSwitching END");
        }

        #region Preview data check 
        /// <summary>
        /// Processes one queued id on the update thread. A package not in Home is dropped unless it
        /// is on the essential list. Its metadata is then fetched, parsed, limited to 40 tiles in
        /// total and compared with the cached tree, and only a changed entry is sent to the main
        /// thread for saving.
        /// </summary>
        private void ThUpdate(string packageName)
        {
            using (new CheckTime("ThUpdate:" + packageName))
            {
                // GetStoredId fills storedId by ref. An empty value sends CheckHome to its
                // package-name switch and makes every tile carry an empty stored_id.
                string storedId = "";
                Singleton<WebAppCommon>.GetInstance().GetStoredId(packageName, ref storedId);
                FSLogger.Debug("storeid : " + storedId);

                // Check home condition
                if (!CheckHome(packageName, storedId))
                {
                    // essentialList is read under autolock here; a package added through
                    // SetEssentialList passes even when it is not placed in Home.
                    lock (autolock)
                    {
                        if (!essentialList.Contains(packageName))
                        {
                            FSLogger.Debug("DO NOT ADD " + packageName);
                            return;
                        }
                    }
                }

                // Get Metadata
                string strPreviewData = PreviewMetadata(packageName);
                if (strPreviewData == null)
                {
                    FSLogger.Error("GetPreviewMetadata() is null");
                    return;
                }

                FSLogger.Debug("Data: [" + strPreviewData + "]");

                // Entry check
                PreviewEntry p = null;
                try
                {
                    p = JsonConvert.DeserializeObject<PreviewEntry>(strPreviewData);
                }
                catch (Exception ex)
                {
                    FSLogger.Error(ex);
                    FSLogger.Error("DATA:" + strPreviewData);
                    return;
                }

                if (p == null)
                {
                    FSLogger.Debug("entry is null. data=" + strPreviewData);
                    return;
                }

                // Tiles count check
                if (null != p.sections)
                {
                    int tiles_num = 0;

                    foreach (var s in p.sections)
                    {
                        if (s.tiles != null)
                        {
                            tiles_num = tiles_num + s.tiles.Length;
                        }
                    }

                    // The cap counts tiles over all sections of the entry, not per section.
                    // Example: sections of 25 and 16 tiles give 41, so the whole update is dropped
                    // and the cached tree keeps its old data; exactly 40 passes.
                    if (tiles_num > 40)
                    {
                        FSLogger.Error(string.Format("The number of t iles is over 40.({0})", tiles_num));
                        return;
                    }
                }


                // Check cache
                if (CompareCache(packageName, storedId, p) == true)
                {
                    // Identical data skips the main-thread switch, the save and the memory task
                    // entirely.
                    FSLogger.Debug("The data in " + packageName + " is the same as  the data in PreviewManagerCache");
                    return;
                }

                // The parsed entry travels by reference to the main thread inside the parameter
                // array; nothing here touches it after Send.
                FSLogger.Debug("app_pkg_name:" + p.app_pkg_name + ", entry.sections:" + p.sections);

                // Event : send the save event to PreviewManager
                // Main thread switching
                FSEventManager.Send(OnSaveEventForMainThreadSwitching,
                                    new FSEventManager.Object(this, new object[] { packageName, p, storedId }),
                                    FSEventManager.Priority.Normal, "ThUpdate");
            }
        }

        // Check whether the package is placed in Home
        private bool CheckHome(string packageName, string storedId)
        {
            // Decides whether a package's preview belongs in the tree. With a stored id it checks
            // the web-app component built from that id. With none, tvplus and the two RF names map
            // to fixed component ids, the listed livetv names pass when any component contains
            // livetv@HDMI, and any other name leaves componentId empty and returns true. Example:
            // empty storedId, livetv_dish, no livetv@HDMI component gives false.
            AppListManager appList = new AppListManager(null);
            string componentId = "";
            if (string.IsNullOrEmpty(storedId))
            {
                FSLogger.Debug("data.storedId : null or empty");
                switch (packageName)
                {
                    case "tvplus":
                        componentId = "s/livetv@TVPLUS";
                        break;
                    case "livetv_antenna":
                    case "livetv_tvkey":
                        componentId = "s/livetv@RF";
                        break;
                    case "livetv_directv":
                    case "livetv_dish":
                    case "livetv_twc":
                    case "livetv_rvu":
                    case "livetv_mbr_1":
                    case "livetv_mbr_2":
                    case "livetv_mbr_3":
                    case "livetv_mbr_4":
                    case "livetv_mbr_5":
                    case "livetv_mbr_6":
                        List<string> components = appList.Components();
                        foreach (var c in components)
                        {
                            if (c.Contains("livetv@HDMI"))
                            {
                                FSLogger.Debug("MBR(" + packageName + ") is in home");
                                return true;
                            }
                        }
                        return false;
                }
            }
            else
            {
                componentId = Component.ComponentID("d/webapp", storedId);
            }

            FSLogger.Debug("componentID : " + componentId);
            // Only a non-empty component id can fail the check, so an unlisted package name with
            // no stored id is kept.
            if (!string.IsNullOrEmpty(componentId))
            {
                if (appList.CheckComponent(componentId))
                {
                    FSLogger.Debug(packageName + " is in Home");
                }
                else
                {
                    FSLogger.Debug(packageName + " is not in Home");
                    return false;
                }
            }
            return true;
        }
        #endregion


        /// <summary>
        /// Sets up once: returns false without changes when cache already exists. The lock, the
        /// event subscription and both worker threads are created in that order; if a step throws,
        /// the later ones are skipped, but singleton is still assigned and true is returned.
        /// </summary>
        public bool Create()
        {
            using (var check = new CheckTime("PreviewManagerST:Create"))
            {
                if (cache != null)
                    return false;
                try
                {
                    check.Check();

                    cache = new PreviewManagerCache(OnRequestImageHandler);
                    // Must follow the cache construction: OnSaveEventForMainThreadSwitching locks
                    // on this object, and lock on a null reference throws ArgumentNullException.
                    this.singletonLock = cache.autolock;

                    check.Check();

                    contentDBEvent = new ContentDBEvent();
                    contentDBEvent.EventReceived += EventReceiveCallback;

                    check.Check();
                    // Both threads keep IsBackground false, so they are foreground threads; their
                    // loops exit when Finish sets escape and wakes them.
                    Thread th = new Thread((unused) => m_ThUpdate());
                    th.Start();

                    th = new Thread((unused) => m_WriteLog());
                    th.Start();
                }
                catch (Exception ex)
                {
                    FSLogger.Exception(ex);
                }

                singleton = this;
            }
            return true;
        }

        /// <summary>
        /// Stops listening only when ContentDBSync let m_ThUpdate start listening, then disposes
        /// the event source and drops the cache. Finish, not this method, ends the worker threads.
        /// </summary>
        public void Destroy()
        {
            FSLogger.Debug("Destroy");
            if (ContentDBSync)
            {
                contentDBEvent.StopListening();
            }
            contentDBEvent.Dispose();
            contentDBEvent = null;
            cache = null;
        }

        #region Log thread

        /// <summary>
        /// Log thread body: each semLog signal moves at most one queued PackageData out under
        /// autolock and writes it outside the lock, so PreviewMetadata never waits for disk IO. A
        /// wake-up with an empty queue simply loops back to wait.
        /// </summary>
        private void m_WriteLog()
        {
            FSThread.SetName("WriteLog");

            PackageData data = null;

            while (!escape)
            {
                semLog.WaitOne();

                // Finish's single release lands here; checking escape right after the wait lets
                // the thread leave without touching the queue, so items still queued then are not
                // written.
                if (escape)
                {
                    FSLogger.Debug("WriteLogThread escape");
                    break;
                }

                lock (autolock)
                {
                    if (listLog.Count == 0)
                        continue;

                    data = listLog[0];
                    listLog.RemoveAt(0);
                }
                data.Write();
            }
            FSLogger.Debug("WriteLogThread Termiated");
        }
        /// <summary>
        /// Fetches a package's preview JSON from FSContentDBUtil and queues the result, null
        /// included, for the log thread. Each call releases semLog once to match its one queued
        /// item; semLog allows at most 50 unconsumed releases, beyond which Release throws
        /// SemaphoreFullException.
        /// </summary>
        protected string PreviewMetadata(string packageName)
        {
            string strPreviewData = null;
            using (new CheckTime("CT:PreviewMetadata:" + packageName))
            {
                strPreviewData = Singleton<FSContentDBUtil>.GetInstance().GetPreviewMetadata(packageName);

                lock (autolock)
                {
                    listLog.Add(new PackageData(packageName, strPreviewData));
                }

                semLog.Release();
            }

            return strPreviewData;
        }
        #endregion

        /// <summary>
        /// Save Entry
        /// </summary>
        /// <param name="packageName"></param>
        /// <param name="entry"></param>
        protected void SaveEntry(string packageName, PreviewEntry entry, string storeId)
        {
            // Rebuilds a package's subtree: the package node is removed, app_pkg_name set, each
            // section stored as section@<_id> under the package and its tiles as tile@<_id> under
            // the section, all with save=false so the caller decides when to save. CompareCache
            // walks an entry in this same section-then-tiles order.
            int downloadReq = 0;

            cache.Remove(packageName, false);
            cache.Set(packageName, "app_pkg_name", entry.app_pkg_name, false);

            if (entry.sections == null)
            {
                FSLogger.Debug("entry.sections is null");
            }
            else
            {
                // Section -> Tiles 
                foreach (Sections s in entry.sections)
                {
                    string section_json = s.MakeJson();
                    // Section choice, traced: additional_section_id present stores the section and
                    // none of its tiles; absent with tiles stores the section and its tiles;
                    // absent with no tiles stores nothing, though the tiles-null error is still
                    // logged.
                    bool useSection = section_json.Contains("additional_section_id") || s.tiles != null;
                    bool useTiles = !section_json.Contains("additional_section_id") && s.tiles != null;

                    if (null == s.tiles)
                    {
                        FSLogger.Error("tiles is NULL");
                    }
                    var section_id = "section@" + s._id.ToString();

                    if (useSection)
                    {
                        FSLogger.Debug("     section_id: " + section_id);
                        cache.AddEntry(packageName, section_id, section_json, false);
                    }

                    if (useTiles)
                    {
                        foreach (Tiles t in s.tiles)
                        {
                            string tile_id = "tile@" + t._id.ToString();
                            string tile_json = t.MakeJson(storeId, s);

                            FSLogger.Debug("         Tile.Json     :" + tile_json);

                            cache.AddEntry(section_id, tile_id, tile_json, false);

                            // Each URL that RequestImageDownload accepts counts one download, so a
                            // tile adds at most two.
                            if (cache.RequestImageDownload(packageName, tile_id, t.image_url, true)) downloadReq++;
                            if (cache.RequestImageDownload(packageName, tile_id, t.source_icon_url, true)) downloadReq++;
                        }
                    }
                }
            }

            FSLogger.Debug("LoadPreviewDB END : " + downloadReq.ToString());
            // With no download accepted, the package's listeners are notified now; otherwise this
            // method sends no package notification.
            if (downloadReq == 0)
            {
                Notify(packageName);
            }

        }

        /// <summary>
        /// Reloads a package straight into the cache for content-database insert and update events.
        /// Unlike ThUpdate it skips the Home check, the 40-tile cap, the cache comparison and the
        /// main-thread switch, and it calls SaveEntry without taking singletonLock; save=true adds
        /// a cache save.
        /// </summary>
        protected void LoadPreviewDB(string packageName, bool save)
        {
            using (new CheckTime("LoadpreviewDB:" + packageName))
            {
                string strPreviewData = PreviewMetadata(packageName);
                if (strPreviewData == null)
                {
                    FSLogger.Error("GetPreviewMetadata() is null");
                    return;
                }

                PreviewEntry entry = null;
                try
                {
                    entry = JsonConvert.DeserializeObject<PreviewEntry>(strPreviewData);
                }
                catch (Exception ex)
                {
                    FSLogger.Error(ex);
                    FSLogger.Error("DATA:" + strPreviewData);
                    return;
                }
                if (entry == null)
                {
                    FSLogger.Error("DeserializeObject or entry.section are NULL. packageName:" + (entry != null ? (entry.app_pkg_name != null ? entry.app_pkg_name : "null") : "(entry==null)"));
                    return;
                }
                FSLogger.Debug("app_pkg_name:" + entry.app_pkg_name + ", entry.sections:" + entry.sections);

                // Save to Metadata Tree
                string storedId = "";
                Singleton<WebAppCommon>.GetInstance().GetStoredId(packageName, ref storedId);
                SaveEntry(packageName, entry, storedId);

                if (save)
                    Save();
            }
        }
        #region cache API
        /// <summary>
        /// Needs no instance and does not touch the cache field; it goes through
        /// PreviewManagerCache's static Clear.
        /// </summary>
        public static void Clear()
        {
            PreviewManagerCache.Clear();
        }
        public void Set(string id, string values, bool save)
        {
            cache.Set(id, values, save);
        }
        public bool Get(string id, string key, ref string value) => cache.Get(id, key, ref value);

        /// <summary>
        /// Setting a key on an id the cache lacks first queues that id through Update, so a later
        /// fetch on the update thread may rebuild the node; the value itself is written to the
        /// cache right away either way.
        /// </summary>
        public void Set(string id, string key, string value, bool save)
        {
            FSLogger.Debug("id:" + id + ", key:" + key + ", value:" + value);
            // Add Id if it doesn't exists
            if (!cache.Check(id))
            {
                Update(id);
            }

            cache.Set(id, key, value, save);
        }

        public void Save() => cache.Save();

        public string Data(string id) => cache.Data(id);
        public bool SetChilds(string id, List<string> childs, bool save) => cache.SetChilds(id, childs, save);

        /// <summary>
        /// Yields null when the cache returns no child list for id, through the null-conditional.
        /// </summary>
        public string[] Childs(string id) => cache.Childs(id)?.ToArray();

        /// <summary>
        /// Essential ids are protected unless check is false, which RemoveEssentialList passes
        /// after taking the id off the list. Listeners of id are notified only when save is true.
        /// Example: Remove("tvplus", true) with tvplus essential does nothing.
        /// </summary>
        public void Remove(string id, bool save, bool check = true)
        {
            if (check && essentialList.Contains(id))
            {
                FSLogger.Debug("This is essential");
                return;
            }
            cache.Remove(id, save);
            if (save) Notify(id);
        }

        #endregion

        #region compare check
        // For previewdb check
        private class Storage
        {
            /// <summary>
            /// Storage snapshots a package's cached tree into a flat list of key and JSON pairs,
            /// each section followed by its tiles, in the order the Childs calls return them;
            /// Compare then consumes that list from the front.
            /// </summary>
            private class Object
            {
                public string key;
                public string json;
                public Object(string _key, string _json)
                {
                    key = _key;
                    json = _json;
                }
            }

            private PreviewManager pm = new PreviewManager();
            private List<Object> list = new List<Object>();

            public string[] Sections { get; private set; }

            public Storage(string packageName)
            {
                Sections = pm.Childs(packageName);
                if (Sections == null) return;

                foreach (var s in Sections)
                {
                    this.list.Add(new Object(s, pm.Data(s)));
                    var tiles = pm.Childs(s);
                    if (tiles == null)
                        continue;
                    foreach (var t in tiles)
                    {
                        this.list.Add(new Object(t, pm.Data(t)));
                    }
                }
            }

            /// <summary>
            /// Matches only the head of the list: when both key and JSON equal the arguments it
            /// drops the head and returns true, otherwise it returns false without consuming
            /// anything, so callers must present ids in snapshot order. Example: with [section@1,
            /// tile@10, section@2], Compare(section@1) then Compare(tile@10) succeed, while
            /// starting with tile@10 fails at once. A null key or JSON in the head throws and is
            /// caught as false, with step logged.
            /// </summary>
            public bool Compare(string id, string json)
            {
                int step = 0;
                /* STEP 0 : Invalid */
                /* STEP 1 : Storage does not have any data */
                /* STEP 2 : list is empty */
                /* STEP 3 : Not the same key */
                /* STEP 4 : the same key and the same value */
                /* STEP 5 : the same key and the same value -> removed the key from the list */
                try
                {
                    step = 1;
                    if (list == null)
                        return false;

                    step = 2;
                    if (list.Count == 0)
                        return false;

                    step = 3;
                    if (list[0].key.CompareTo(id) == 0 && list[0].json.CompareTo(json) == 0)
                    {
                        step = 4;
                        list.RemoveAt(0);
                        step = 5;
                        return true;
                    }
                }
                catch (Exception ex)
                {
                    FSLogger.Error(string.Format("ERROR: STEP:{0} : {1}", step, ex.Message));
                    return false;
                }
                return false;
            }

        }

        /// <summary>
        /// Returns true when the entry matches the cached tree, which lets ThUpdate skip saving. A
        /// null sections list matches only a package with no children. Otherwise the section counts
        /// must agree, then sections and tiles are compared in SaveEntry's order, with each
        /// section's stored tile count checked before its tiles.
        /// </summary>
        protected bool CompareCache(string packageName, string storedId, PreviewEntry entry)
        {
            var pm = new PreviewManager();
            if (entry.sections == null)
            {

                // the part for the "emptyview" of livetv (entry.sections is null)
                bool ret = false;
                var childs = pm.Childs(packageName);
                if (childs == null || childs.Length == 0)
                {
                    ret = true; ;
                }
                FSLogger.Debug(string.Format("PID:{0},SID:{1},CHILDS:{2},ret:{3}", packageName, storedId, childs?.Length, ret));
                return ret;
            }
            else
            {
                var storage = new Storage(packageName);
                // A missing package node gives null Sections and counts as changed. Example: 3
                // cached sections against 4 incoming gives false, so the entry is saved.
                if (storage.Sections == null || storage.Sections.Length != entry.sections.Length)
                {
                    FSLogger.Debug(string.Format("Package {0} Section num changed {1} -> {2}", packageName, storage.Sections?.Length, entry.sections.Length));
                    return false;
                }

                foreach (Sections s in entry.sections)
                {
                    string section_json = s.MakeJson();
                    bool useSection = section_json.Contains("additional_section_id") || s.tiles != null;
                    bool useTiles = !section_json.Contains("additional_section_id") && s.tiles != null;
                    if (null == s.tiles)
                    {
                        FSLogger.Error("tiles is NULL");
                    }
                    var section_id = "section@" + s._id.ToString();
                    if (useSection)
                    {
                        if (!storage.Compare(section_id, section_json))
                        {
                            FSLogger.Debug("COMPARE : SECTION " + section_id + " => FALSE");
                            return false;
                        }
                    }
                    if (useTiles)
                    {
                        var childs = pm.Childs(section_id);
                        // childs?.Length is null when the section has no child list, and null
                        // never equals a tile count, so that counts as changed even for an empty
                        // tiles array.
                        if (childs?.Length != s.tiles.Length)
                        {
                            FSLogger.Debug(string.Format("Section {0} Tile num changed {1} -> {2}", section_id, childs?.Length, s.tiles.Length));
                            return false;
                        }
                        foreach (Tiles t in s.tiles)
                        {
                            var tile_id = "tile@" + t._id.ToString();
                            if (!storage.Compare(tile_id, t.MakeJson(storedId, s)))
                            {
                                FSLogger.Debug("COMPARE : TILE   " + tile_id + " => FALSE");
                                return false;
                            }
                        }
                    }
                }
                return true;
            }
        }
        #endregion

        #region update thread
        /// <summary>
        /// Entry point for refreshing an id. Under autolock, an id outside its throttle window is
        /// stamped and queued once, and one inside it gets its retry timer restarted instead.
        /// semUpdate is released only when the queue goes from empty to one, since the update
        /// thread drains the whole queue per wake-up. Example: Update(a) then Update(b) before the
        /// thread runs queue [a, b] with one release.
        /// </summary>
        public void Update(string id)
        {
            lock (autolock)
            {
                if (this.updateHandler.IsPossible(id))
                {
                    // An id already queued is not added again, and its throttle stamp stays
                    // unchanged here.
                    if (listUpdateId.Contains(id))
                    {
                        FSLogger.Debug("ignore Update for " + id + " : same request in the listUpdateId");
                    }
                    else
                    {
                        this.updateHandler.Update(id);
                        this.listUpdateId.Add(id);
                        if (listUpdateId.Count <= 1)
                        {
                            this.semUpdate.Release();
                        }
                        FSLogger.Debug("SEMUPDATE RELEASE : " + id);
                    }
                }
                else
                {
                    this.updateHandler.Request(id);
                }
            }
        }

        /// <summary>
        /// Keeps one History per id, created on first sight; nothing here removes entries. It has
        /// no lock of its own and relies on Update calling it under autolock.
        /// </summary>
        private class UpdateHandler
        {
            /// <summary>
            /// Tracks the last stamp for one id and owns its retry timer. IsPossible allows an
            /// update once FSLogger.CurrentTime has moved at least 1000000 past the stamp. Request
            /// restarts a timer created with 1000 and re-stamps, so repeated throttled requests
            /// keep pushing the retry back; when it fires, OnTimer calls Update on a new
            /// PreviewManager for the id.
            /// </summary>
            private class History : ITimer
            {
                public long time;
                string id;
                private CSTimer timer = null;
                public History(string id)
                {
                    this.id = id;
                    time = FSLogger.CurrentTime();
                }

                public bool IsPossible()
                {
                    // Example: stamped at 5000000, a check at 5600000 gives a difference of
                    // 600000, below 1000000, so false; at 6000000 the difference equals 1000000
                    // and the update is allowed.
                    if (FSLogger.CurrentTime() - this.time < 1000000)
                        return false;
                    return true;
                }

                public void Request()
                {
                    if (timer == null)
                    {
                        timer = BPIFactory.GetInstance().GetLibrary().GetTimer(1000);
                        timer.SetHandler(this);
                    }
                    timer.Stop(true);
                    timer.Start();
                    time = FSLogger.CurrentTime();
                }

                public bool OnTimer()
                {
                    var pm = new PreviewManager();
                    pm.Update(id);
                    return false;
                }

            }
            Dictionary<string, History> dicHistory = new Dictionary<string, History>();
            /// <summary>
            /// A never-seen id is added with a fresh stamp and allowed at once; Update then
            /// re-stamps it.
            /// </summary>
            public bool IsPossible(string id)
            {
                if (!dicHistory.ContainsKey(id))
                {
                    dicHistory.Add(id, new History(id));
                    FSLogger.Debug("IsPossible:" + id + ", true");
                    return true;
                }
                else if (dicHistory[id].IsPossible())
                {
                    FSLogger.Debug("IsPossible:" + id + ", true");
                    return true;
                }
                else
                {
                    FSLogger.Debug("IsPossible:" + id + ", false");
                    return false;
                }
            }
            public void Request(string id)
            {
                FSLogger.Debug("Request:" + id);
                if (!dicHistory.ContainsKey(id))
                {
                    dicHistory.Add(id, new History(id));
                }
                dicHistory[id].Request();
            }
            public void Update(string id)
            {
                if (!dicHistory.ContainsKey(id))
                {
                    dicHistory.Add(id, new History(id));
                }
                dicHistory[id].time = FSLogger.CurrentTime();
                FSLogger.Debug(string.Format("Update:{0}/{1}", id, dicHistory[id].time));
            }
        }

        #endregion

        /// <summary>
        /// Stops both worker loops: sets escape and releases each semaphore once, so a thread
        /// blocked in WaitOne wakes, sees escape and exits. A second call does nothing, and ids or
        /// log items still queued are not processed.
        /// </summary>
        public void Finish()
        {
            FSLogger.Debug(string.Format("Finish {0}", escape));
            if (!escape)
            {
                escape = true;
                semUpdate.Release();
                semLog.Release();
            }
            FSLogger.Debug("Finish");
        }

        /// <summary>
        /// Marks a package to be kept regardless of Home placement and queues it for an update,
        /// which still passes through Update's throttle.
        /// </summary>
        public void SetEssentialList(string packageName)
        {
            FSLogger.Debug(packageName ?? "");

            if (!essentialList.Contains(packageName))
                essentialList.Add(packageName);

            Update(packageName);
        }

        /// <summary>
        /// Takes a package off the essential list and, when it is not in Home, removes its node and
        /// notifies its listeners; check=false bypasses the essential guard.
        /// </summary>
        public void RemoveEssentialList(string packageName)
        {
            FSLogger.Debug(packageName ?? "");
            if (essentialList.Contains(packageName))
                essentialList.Remove(packageName);

            // Check Home?
            string storedId = "";
            Singleton<WebAppCommon>.GetInstance().GetStoredId(packageName, ref storedId);
            if (!CheckHome(packageName, storedId))
                this.Remove(packageName, true, false);
        }

        // Update thread
        private void m_ThUpdate()
        {
            // Update thread body. It first waits for the content-service ready file, for
            // BPIFactory and, on Tizen Lite, a further 60 seconds; then it tries to listen for
            // content-database events when ContentDBSync is set, and finally serves semUpdate
            // wake-ups by draining listUpdateId into ThUpdate.
            FSThread.SetName("FSPMUpdate");

            // Waiting for contentservice_ready
            int timeout = 0;
            int tick = 1000;
            while (true)
            {
                FSLogger.Debug(".");
                FileInfo file = new FileInfo("/run/user/5001/" + WM_CONTENTSERVICE_READY);
                // The ready-file wait gives up once timeout * tick exceeds 30000; with tick 1000
                // that first happens at timeout 31, after 31 one-second sleeps, and the thread
                // carries on either way.
                if (file.Exists || (timeout * tick) > 30000)
                    break;
                else
                {
                    timeout++;
                    Thread.Sleep(tick);
                }
            }

            FSLogger.Debug(".");

            // Waiting for bpi to be initialized
            while (true)
            {
                // Polled every 50 ms with no limit, so the thread stays here until BPIFactory
                // returns an instance.
                if (BPIFactory.GetInstance() != null)
                    break;
                else
                    Thread.Sleep(50);
            }

            // TLT can be heavy during booting
            if (FSSystemProperty.IsTizenLite)
            {
                int sec = 60;
                FSLogger.Info(string.Format("Waiting {0} to be stable", sec));
                Thread.Sleep(sec * 1000);
            }

            FSLogger.Debug(string.Format("ContentDBSync is {0}", ContentDBSync));
            int count = 3;
            // Up to three Listen attempts with TIMER_TRY_LISTEN between failures; after the third
            // failure the thread continues without events, and with ContentDBSync false no attempt
            // is made.
            while (ContentDBSync && count != 0)
            {
                try
                {
                    contentDBEvent.Listen();
                }
                catch (Exception ex)
                {
                    FSLogger.Debug(string.Format("Can't listen : {0} / {1}", ex.Message, count));
                    Thread.Sleep(TIMER_TRY_LISTEN); // Try it after n seconds
                    --count;
                    continue;
                }
                FSLogger.Debug("Success Listen function");
                break;
            }

            while (escape == false)
            {
                semUpdate.WaitOne();
                FSLogger.Debug("SEMUPDATE WAITONE");

                if (escape == true)
                {
                    FSLogger.Debug("PreviewManagerUpdaterThread Escape");
                    break;
                }

                string id = null;
                // Ids are taken one at a time under autolock and processed outside it, so Update
                // can keep adding while ThUpdate runs; ids added during the drain are picked up in
                // the same pass, and the 50 ms pause spaces out the fetches. An empty queue breaks
                // straight back to waiting.
                while (true)
                {
                    lock (autolock)
                    {
                        if (listUpdateId.Count > 0)
                        {
                            id = listUpdateId[0];
                            listUpdateId.RemoveAt(0);
                        }
                        else
                        {
                            break;
                        }
                    }
                    if (string.IsNullOrEmpty(id) == false)
                    {
                        FSLogger.Debug(" PreviewManager::Update ID:" + id);
                        ThUpdate(id);
                    }
                    else
                    {
                        FSLogger.Debug("ID is null");
                    }

                    Thread.Sleep(50);
                }
            }

            FSLogger.Debug("PreviewManagerUpdaterThread Terminated");

        }

        #region registered handlers : IContentStatusListener
        /// <summary>
        /// Adds a weak reference to handler under monitor, creating the list on first use.
        /// Registering the same live handler twice for one monitor throws, while one handler may
        /// sit under several monitors. An empty monitor is only logged and registration continues.
        /// </summary>
        public void RegisterContentStatusListener(IContentStatusListener handler, string monitor)
        {
            if (string.IsNullOrEmpty(monitor))
            {
                FSLogger.Exception(new Exception("monitor is null"));
            }
            FSLogger.Debug("API RegisterContentStatusListener " + handler + ", ID:" + monitor);

            lock (this.listNotifyLock)
            {
                if (listNotify.ContainsKey(monitor) == false)
                {
                    this.listNotify[monitor] = new List<WeakReference<IContentStatusListener>>();
                }

                if (this.listNotify[monitor].Find(item => item.Get() == handler) != null)
                {
                    throw new Exception("Double Register");
                }

                this.listNotify[monitor].Add(new WeakReference<IContentStatusListener>(handler));

                FSLogger.Debug(string.Format("Listener {0} : Count: {1}", monitor, this.listNotify[monitor].Count));
            }

            FSLogger.Debug("RegisterContentStatusListener: " + monitor);
        }

        /// <summary>
        /// Removes every reference to handler under monitor and prunes references whose targets are
        /// gone; an unknown monitor is logged and ignored, and a list left empty stays in the
        /// dictionary.
        /// </summary>
        public void UnregisterContentStatusListener(IContentStatusListener handler, string monitor)
        {
            if (string.IsNullOrEmpty(monitor))
            {
                FSLogger.Error("monitor is null");
            }
            else
            {
                FSLogger.Debug("API UnregisterContentStatusListener " + handler + ", ID:" + monitor);

                lock (this.listNotifyLock)
                {
                    if (!listNotify.ContainsKey(monitor))
                    {
                        FSLogger.Error("Can't find the " + monitor);
                        return;
                    }

                    this.listNotify[monitor].RemoveAll(item => item.Get() == handler);
                    this.listNotify[monitor].RemoveAll(item => item.Get() == null);
                    FSLogger.Debug(string.Format("Listener {0} : Count: {1}", monitor, this.listNotify[monitor].Count));
                }

                FSLogger.Debug("UnregisterContentStatusListener: " + monitor);
            }
        }


        /// <summary>
        /// Copies the live handlers for id under listNotifyLock and calls OnUpdate outside it, so a
        /// handler may register or unregister from inside OnUpdate without waiting on the lock. The
        /// first handler that throws stops the rest for this call, and the exception is logged, not
        /// rethrown. An id nobody monitors notifies no one.
        /// </summary>
        public void Notify(string id)
        {
            try
            {
                FSLogger.Debug("Notify : " + id);

                List<IContentStatusListener> lists = new List<IContentStatusListener>();

                // Only Copy valid handler
                lock (this.listNotifyLock)
                {
                    if (this.listNotify.ContainsKey(id))
                    {
                        foreach (var wr in this.listNotify[id])
                        {
                            IContentStatusListener handler;
                            wr.TryGetTarget(out handler);
                            if (handler != null)
                            {
                                lists.Add(handler);
                            }
                        }

                        this.listNotify[id].RemoveAll(item => item.Get() == null);
                    }
                }

                FSLogger.Debug("##### " + lists.Count.ToString());
                if (lists.Count > 0)
                {
                    using (new CheckDeadlock("Notify " + id))
                    {
                        foreach (IContentStatusListener handler in lists)
                        {
                            handler.OnUpdate(id);
                        }
                    }
                }

            }
            catch (Exception ex)
            {
                FSLogger.Exception(ex);
            }
        }

        /// <summary>
        /// Passed to PreviewManagerCache in Create; it notifies listeners registered under the URL
        /// string itself, not under a package name.
        /// </summary>
        public void OnRequestImageHandler(string url)
        {
            FSLogger.Debug("OnRequestImageHandler URL:" + url);
            Notify(url);
        }

        #endregion

        #region Debug Print
        /// <summary>
        /// Name of the ready file m_ThUpdate looks for under /run/user/5001/; as a static
        /// initializer it is set before any instance code reads it.
        /// </summary>
        private static readonly string WM_CONTENTSERVICE_READY = ".contentservice_ready";
        /// <summary>
        /// Logs id and the hash code of its data, then recurses into its children, indented four
        /// more spaces per level. An id with no data ends that branch, so its children are not
        /// printed; an exception is logged and ends only the branch where it occurred.
        /// </summary>
        private void PrintEntry(int depth, int index, string id)
        {
            try
            {
                string indent = new string(' ', depth * 4);

                string data = cache.Data(id);
                if (data == null)
                    return;
                FSLogger.Debug("DB       " + indent + " <" + index.ToString() + "> " + id + "   HASHCODE:" + data.GetHashCode().ToString());

                List<string> child = cache.Childs(id);
                if (child == null)
                    return;

                int i = 0;
                foreach (var c in child)
                {
                    PrintEntry(depth + 1, i, c);
                    i++;
                }
            }
            catch (Exception ex)
            {
                FSLogger.Exception(ex);
            }
        }

        /// <summary>
        /// Walks each Home component and prints the cache tree rooted at the text between its first
        /// and any second @. Example: s/livetv@TVPLUS yields root TVPLUS; a component without @ is
        /// skipped and does not advance the index.
        /// </summary>
        public void PrintTree()
        {
            FSLogger.Debug("DB  ---------------------------------------------------- BEGIN");
            List<string> childs = AppListManager.GetInstance().Components();

            if (childs == null)
            {
                FSLogger.Debug("AppsLayer Components() is null");
            }
            else
            {
                int depth = 0;
                FSLogger.Debug("DB          CNT:" + childs.Count.ToString());
                foreach (var packageName in childs)
                {
                    string[] parse = packageName.Split('@');
                    if (parse.Length > 1)
                    {
                        PrintEntry(0, depth, parse[1]);
                        depth++;
                    }
                }
            }
            FSLogger.Debug("DB  ---------------------------------------------------- END");
        }
        #endregion

        // Content service event -> Preview data save or DB remove
        private static void EventReceiveCallback(object sender, ContentDBEventArgs e)
        {
            // Static handler for content-database events. Delete removes the package and notifies
            // its listeners; Insert and Update reload it through singleton.LoadPreviewDB with a
            // save; Set and any other operation go through Update's throttle. Each event ends by
            // logging the whole tree.
            using (new CheckDeadlock("EventReceiveCallback:" + e.Operation))
            {
                FSLogger.Debug("Event Received");
                FSLogger.Debug("from : " + e.PackageName);
                FSLogger.Debug("  ID:" + e.ID);
                FSLogger.Debug("  Operation:" + e.Operation.ToString());

                PreviewManager pm = new PreviewManager();

                // Remove node
                switch (e.Operation)
                {
                    case ContentDBOperationType.Delete: // So called "Uninstall"
                        pm.Remove(e.PackageName, true);
                        break;

                    case ContentDBOperationType.Insert:
                    case ContentDBOperationType.Update: // So called "install or update"
                        singleton.LoadPreviewDB(e.PackageName, true);
                        break;

                    default:
                    case ContentDBOperationType.Set:    // So called "Enalbe or Disable"
                        pm.Update(e.PackageName);
                        break;
                }
                singleton.PrintTree();
            }
        }




        // Get data
        public List<string> Keys() => cache.Keys();
    }
}
