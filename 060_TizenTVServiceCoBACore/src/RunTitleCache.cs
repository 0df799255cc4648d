/*
 * Keeps a JSON file that maps component ids to run titles for a tracked set of apps, and rewrites
 * the file only when its content changes. UpdateRuntitle sets the tracked set, after which
 * AppListManager add and remove callbacks adjust it. Those callbacks, along with install-change
 * notices for tracked webapps, call StartTimer, which stops and restarts a 60-second timer. When
 * the timer fires, with privacy agreed and app sync done, a new thread builds the map and saves
 * it. autolock guards applist and oldRuntitles, which GetRunTitles reads and fills lazily from the
 * file.
 */
using System;
using System.Collections.Generic;
using Tizen.TV.Service.CoBA.BPI;
using Tizen.TV.Service.CoBA.BPI.Library;
using ITimer = Tizen.TV.Service.CoBA.BPI.Library.ITimer;
using Tizen.TV.Service.CoBA.Common;
using Tizen.TV.DownloadableApplications;
using Tizen.TV.Service.CoBA.Core.Util;
using System.Threading;
using Newtonsoft.Json;

namespace Tizen.TV.Service.CoBA.Core
{
    internal class RunTitleCache : Singleton<RunTitleCache>, ITimer, IChangeApp, IConfigStrListener
    {
        private readonly string runTitleCacheFile = DB.PATH_DATA + "/.runTitleCache";
        /// <summary>
        /// Null until the first UpdateRuntitle call.
        /// </summary>
        private List<string> applist = null;
        private object autolock = new object();
        CSTimer timer = null;
        /// <summary>
        /// Null means the file has not been read yet. After a failed read it holds "", so the next
        /// save sees a difference and writes.
        /// </summary>
        string oldRuntitles = null;
        AppListManager alm = null;

        private RunTitleCache()
        {
            FSLogger.Debug("Constructor RuntitleCache");

            // Registered in the private constructor, so APP_INSTALL_CHANGED notices reach OnChange
            // for the lifetime of the singleton.
            FSConfigAdapter.GetInstance().RegisterConfigStrChanged(FSConfigAdapter.StrKey.APP_INSTALL_CHANGED, this);
        }

        ~RunTitleCache()
        {
            FSLogger.Debug("Destructor RuntitleCache");

            FSConfigAdapter.GetInstance().UnregisterConfigStrChanged(FSConfigAdapter.StrKey.APP_INSTALL_CHANGED, this);
            if(timer != null)
            {
                timer.Stop();
                timer = null;
            }
            alm = null;
        }

        public void OnChange(FSConfigAdapter.StrKey key, string changedValue)
        {
            switch (key)
            {
                case FSConfigAdapter.StrKey.APP_INSTALL_CHANGED:
                    OnAppInstallChange(key, changedValue);
                    break;
            }
        }

        //********** RunTitleCache
        /// <summary>
        /// Do update runtitle with app info list
        /// </summary>
        public void UpdateRuntitle(List<string> list)
        {
            FSLogger.Debug("");

            lock (autolock)
            {
                if (applist != null)
                {
                    applist.Clear();
                    applist = null;
                }
                // A copy is stored, so later changes to the caller's list do not affect the
                // tracked set.
                applist = new List<string>(list);
            }

            // The manager is created and given this listener only on the first update; later
            // updates reuse it.
            if (alm == null)
            {
                alm = new AppListManager(null);
                alm.SetAppChangeListener(this);
            }
            StartTimer();
        }

        ////IAppChange
        public void OnAddApp(string id)
        {
            FSLogger.Debug(id);
            lock (autolock)
            {
                // Prevents duplicate ids, so the saved map cannot get two entries from repeated
                // add notices.
                if (!applist.Contains(id))
                {
                    applist.Add(id);
                }
            }
            StartTimer();
        }

        public void OnMoveApp(string id)
        {
            // do nothing
        }

        public void OnRemoveApp(string id)
        {
            FSLogger.Debug(id);
            lock (autolock)
            {
                applist.Remove(id);
            }
            StartTimer();
        }

        private void OnAppInstallChange(FSConfigAdapter.StrKey key, string storeId)
        {
            bool isAppSyncDone = AppSyncManager.CheckAppsSyncState();
            FSLogger.Debug(String.Format("isAppSyncDone:{0}", isAppSyncDone));
            // Install changes that arrive before app sync completes are ignored.
            if (isAppSyncDone == false)
                return;

            // The store id is turned into the "d/webapp" component id form, so it can be matched
            // against entries in applist.
            string id = Component.ComponentID("d/webapp", storeId);
            lock (autolock)
            {
                // Only tracked apps restart the timer. The title itself is fetched again from the
                // app database when the save runs.
                if (applist == null || !applist.Contains(id))
                {
                    return;
                }
            }

            StartTimer();
        }

        private void LoadRunTitles()
        {
            oldRuntitles = "";
            try
            {
                string jsonData = "";

                using (FSStreamReader sr = new FSStreamReader(runTitleCacheFile))
                {
                    jsonData = sr.ReadToEnd();
                }
                // Newline characters are trimmed from both ends, because the save writes the JSON
                // with WriteLine. Trimming keeps the stored text equal to freshly serialized JSON
                // of the same map.
                oldRuntitles = jsonData.Trim(new char[] { '\n' });
            }
            catch (Exception e)
            {
                // A missing or unreadable file leaves oldRuntitles as "", and the error is only
                // logged.
                FSLogger.Debug(String.Format("{0}", e));
            }
        }

        internal Dictionary<string, string> GetRunTitles()
        {
            Dictionary<string, string> dic = null;
            lock (autolock)
            {
                try
                {
                    // Once the text is cached it is parsed again on every call, so each caller
                    // gets its own dictionary.
                    if (oldRuntitles != null)
                    {
                        return dic = JsonConvert.DeserializeObject<Dictionary<string, string>>(oldRuntitles);
                    }

                    LoadRunTitles();

                    dic = JsonConvert.DeserializeObject<Dictionary<string, string>>(oldRuntitles);
                    FSLogger.Debug(oldRuntitles);
                    return dic;
                }
                catch (Exception e)
                {
                    FSLogger.Debug(String.Format("{0}", e));
                    // Any read or parse failure gives null rather than an empty map.
                    return null;
                }
            }
        }

        private void StartTimer()
        {
            if (timer == null)
            {
                // The timer is created once, with a 60 * 1000 = 60,000 ms (60-second) interval,
                // and this instance handles its callbacks.
                timer = BPIFactory.GetInstance().GetLibrary().GetTimer(60 * 1000);
                timer.SetHandler(this);
            }

            // Every change calls Stop and then Start, so a burst of add and remove notices leads
            // to one save rather than one per change.
            timer.Stop();
            timer.Start();

        }

        public bool OnTimer()
        {
            // Returns true only while app sync is still pending. It returns false when the
            // disclaimer is not agreed or once a save thread has been started.
            if (!Singleton<Disclaimer>.GetInstance().IsDisclaimerAgreeDefault()) //privacy not agreed
            {
                return false;
            }

            if (AppSyncManager.CheckAppsSyncState()) // sync done
            {
                // Database lookups and file writing run on their own thread, not in the timer
                // callback.
                new Thread((unused) => m_SaveRunTitleToFile()).Start();
            }
            else // sync not done
            {
                FSLogger.Debug("AppSync is not done");
                return true;
            }
            return false;
        }

        void m_SaveRunTitleToFile()
        {
            FSLogger.Debug("");
            Dictionary<string, string> dic = new Dictionary<string, string>();
            List<string> applistCopy = null;
            lock(autolock)
            {
                // The ids are copied under the lock and the slow lookups run without it, so add
                // and remove callbacks are not blocked meanwhile.
                applistCopy = new List<string>(applist);
            }
            foreach (string id in applistCopy)
            {
                string runTitle = "";
                string service_name = "";
                string storeId = "";
                Component.SeperateComponentID(id, out service_name, out storeId);
                // Only the whole id "org.tizen.browser" gets the fixed title "WebBrowser". Ids
                // that are neither this browser nor "d/webapp" are left out of the map.
                if (id.Equals("org.tizen.browser"))
                {
                    runTitle = "WebBrowser";
                    dic.Add(id, runTitle);
                }
                else if (service_name.Equals("d/webapp"))
                {
                    try
                    {
                        AppDB sqlDB = new AppDB();
                        DownloadableApp app = sqlDB.GetDownloadableApp(storeId);
                        runTitle = app.Runtitle;
                        FSLogger.Debug("storeId : " + id  + ", title: "+runTitle);
                        // Null or empty run titles are skipped, and the ContainsKey check keeps
                        // one entry per id.
                        if (runTitle != null && !runTitle.Equals("") && !dic.ContainsKey(id))
                        {
                            dic.Add(id, runTitle);
                        }
                    }
                    catch (DownLoadableAppException e)
                    {
                        // A failed lookup for one app only drops that app; the remaining ids are
                        // still processed.
                        FSLogger.Debug("MESSAGE:" + e.Message);
                    }
                    catch (Exception e)
                    {
                        FSLogger.Exception(e);
                    }
                }
            }

            try
            {
                // The map is serialized as indented JSON, and this text is what gets compared with
                // oldRuntitles and written to the file.
                string jsonData = JsonConvert.SerializeObject(dic, Newtonsoft.Json.Formatting.Indented);

                lock (autolock)
                {
                    if (oldRuntitles == null)
                    {
                        // If GetRunTitles has never run, the file is read here first, so the
                        // comparison uses what is on disk.
                        LoadRunTitles();
                    }

                    FSLogger.Debug(oldRuntitles + ", " + jsonData);
                    // The file is written only when the text differs. For example, a file holding
                    // the same JSON plus a trailing newline is trimmed on load, compares equal,
                    // and is not rewritten.
                    if (!oldRuntitles.Equals(jsonData))
                    {
                        using (FSStreamWriter sw = new FSStreamWriter(runTitleCacheFile))
                        {
                            sw.WriteLine(jsonData);
                        }
                        // The cache is updated after the write, so GetRunTitles returns the new
                        // map without reading the file again.
                        oldRuntitles = jsonData;
                    }
                }
            }
            catch (Exception e)
            {
                FSLogger.Error(String.Format("{0}", e));
            }
        }
    }
}
