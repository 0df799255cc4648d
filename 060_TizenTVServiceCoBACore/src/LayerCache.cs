/*
 * Keeps an ordered list of component ids for one layer and mirrors it to a file under
 * DB.PATH_DATA, one entry per line. The subclass chooses the file through filename. LoadApps
 * replaces the list from the file, and SetAppList writes a given list to the file at once and then
 * swaps it in. Save defers writing through FSEventManager and uses the dirty flag to merge
 * repeated calls: the first call queues events, and later calls do nothing until SaveLater clears
 * the flag.
 */
using Tizen.TV.Service.CoBA.Common;
using System;
using System.Collections.Generic;

namespace Tizen.TV.Service.CoBA.Core
{
    internal class LayerCache : Cache
    {
        /// <summary>
        /// Null until a subclass sets it, and appended to DB.PATH_DATA for every read and write.
        /// </summary>
        protected string filename = null;
        protected List<string> applist = new List<string>();

        /// <summary>
        /// Fixed at 1, so Save always takes the deferred, flag-guarded path.
        /// </summary>
        private static readonly int CONFIG_IMPROVE_SAVE_PERFORMANCE = 1;
        /// <summary>
        /// True from the moment Save queues its events until one of them runs SaveLater.
        /// </summary>
        private bool dirty = false;

        public LayerCache()
        {
        }

        ~LayerCache()
        {
            applist = null;
        }

        public void LoadApps()
        {
            FSLogger.Debug("LoadApps");
            // The list is cleared first, so afterwards it holds exactly the lines read from the
            // file, in file order.
            applist.Clear();
            using (FSStreamReader sr = new FSStreamReader(DB.PATH_DATA + filename))
            {
                while (!sr.EndOfStream())
                {
                    string line = sr.ReadLine();
                    applist.Add(line);
                }
            }

            FSLogger.Debug("COUNT: " + applist.Count);
        }

        /**********************/
        // GETTERS
        /**********************/
        public List<string> Components()
        {
            // Returns a copy, so callers cannot change the cached list through the result.
            return new List<string>(applist);
        }

        /**********************/
        // SETTERS
        /**********************/

        public void SetAppList(string[] apps)
        {
            FSLogger.Debug("SetAppList");
            // The new list is built apart and assigned only after the writer is disposed, with one
            // entry per written line.
            List<string> list = new List<string>();
            using (FSStreamWriter sw = new FSStreamWriter(DB.PATH_DATA + filename))
            {
                applist.Clear();
                foreach (string app in apps)
                {
                    sw.WriteLine(app);
                    list.Add(app);
                }
            }

            applist = list;
            FSLogger.Debug("SetAppList Size:" + applist.Count);
        }

        private static void OnSaveOnMainThread(FSEventManager.Object obj)
        {
            // userdata carries the instance that Save passed in, so this static handler works for
            // any LayerCache.
            LayerCache cache = (LayerCache)obj.userdata;
            cache.SaveLater();
        }

        public void Save()
        {
            if (CONFIG_IMPROVE_SAVE_PERFORMANCE == 1)
            {
                FSLogger.Debug("Dirty flag:" + dirty);
                if (!dirty)
                {
                    dirty = true;
                    // Two events are queued, one HIGH and one LOW. Whichever runs first calls
                    // SaveLater and clears dirty, and the other one writes the file again from the
                    // current list.
                    FSEventManager.Send(OnSaveOnMainThread, new FSEventManager.Object(this), FSEventManager.Priority.HIGH);
                    FSEventManager.Send(OnSaveOnMainThread, new FSEventManager.Object(this), FSEventManager.Priority.LOW);
                }
            }
            else
            {
                SaveLater();
            }
        }

        private void SaveLater()
        {
            // The flag is cleared before writing, so a Save arriving during or after this write
            // queues a fresh pair of events.
            dirty = false;
            FSLogger.Debug("Save");
            try
            {
                using (FSStreamWriter sw = new FSStreamWriter(DB.PATH_DATA + filename))
                {
                    FSLogger.Debug("UpdateAppList --- BEGIN");
                    foreach (string component in applist)
                    {
                        FSLogger.Debug("APP       : " + component);
                        sw.WriteLine(component);
                    }
                    FSLogger.Debug("UpdateAppList --- END");
                }
            }
            catch (Exception e)
            {
                // Write errors are only logged. The in-memory list is unchanged, and the next Save
                // writes it again.
                FSLogger.Error(e);
            }
        }
    }
}
