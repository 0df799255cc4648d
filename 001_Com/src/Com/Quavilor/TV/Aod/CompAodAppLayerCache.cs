/*
 * Keeps a fixed list of category items and a map from app ids to component ids, and refreshes that
 * map as package installs begin. When the installer reports a START event, the store id is added
 * to the installed list, the map is rebuilt from rawList by keeping only installed ids, written to
 * a JSON file under DB.PATH_DATA, and a 1500 ms timer is started. When the timer fires it calls
 * the parent layer's ReloadChild. A new START event before it fires stops and starts the timer
 * again.
 */
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using Tizen.Applications;
using Tizen.TV.Service.CoBA.BPI;
using Tizen.TV.Service.CoBA.BPI.Library;
using Tizen.TV.Service.CoBA.Common;
using Tizen.TV.Service.CoBA.Core;
using Tizen.TV.Service.VIV;
using Tizen.TV.NUI;
using DB = Tizen.TV.Service.CoBA.Common.DB;

namespace Com.Quavilor.TV.Aod
{
    /// <summary>
    /// Acts as the category source for its parent layer, as an install listener and as the handler
    /// of its own timer.
    /// </summary>
    public class CompAodAppLayerCache : ComponentCache, ITimer, FSPackageInstaller.IListener
    {
        /// <summary>
        /// Holds the filtered result of SaveAppListToCachce; the whole dictionary is swapped on
        /// each save.
        /// </summary>
        protected Dictionary<string, string> appList = new Dictionary<string, string>();

        private AodAppLayer parent = null;
        private Dictionary<string, string> rawList = new Dictionary<string, string>();
        private List<string> installedAppIdList = new List<string>();

        private string filename = ".AodAppLayerCache";
        private string[] categoryItems = {
            "s/specialedition", "s/clock", "s/cinemagraph", "s/decor", "s/poster", "s/photo"
        };
        private CSTimer timer = null;

        public CompAodAppLayerCache(AodAppLayer parent)
        {
            this.parent = parent;
        }
        public override bool GetItems(out string[] items)
        {
            FSLogger.Info("GetItems");
            // Under a right-to-left layout the items are returned in reverse so they read from the
            // right; the field array itself is left as it is.
            if (Tizen.TV.NUI.SystemProperty.Instance.UIDirection == UIDirection.RTL)
            {
                FSLogger.Info("UIDirection RTL");
                string[] reverseCategoryItems = new string[categoryItems.Length];
                // p starts at the last index (5 for six items), so "s/specialedition" lands at
                // index 5 and "s/photo" at index 0.
                int p = categoryItems.Length - 1;
                foreach (var value in categoryItems)
                {
                    reverseCategoryItems[p--] = value;
                }
                items = reverseCategoryItems;
            }
            else
            {
                FSLogger.Info("UIDirection normal");
                // Here the field array itself is handed out, not a copy.
                items = categoryItems;
            }

            foreach (var item in items)
            {
                FSLogger.Info("[GetItems] order " + item);
            }

            return true;
        }

        public List<string> GetComponentIdList()
        {
            // Returns a new list on each call, so a caller cannot change appList through it.
            return new List<string>(appList.Values);
        }
        public List<string> GetAppIdList()
        {
            return new List<string>(appList.Keys);
        }

        public void SaveAppListToCachce()
        {
            Dictionary<string, string> toSave = new Dictionary<string, string>();
            foreach (KeyValuePair<string, string> kvp in rawList)
            {
                // Keeps only entries whose key is in installedAppIdList; with rawList {A:x, B:y}
                // and only A installed, the saved map is {A:x}.
                if (installedAppIdList.Contains(kvp.Key))
                {
                    FSLogger.Debug("Add applist key[" + kvp.Key + "] value[" + kvp.Value + "]");
                    toSave.Add(kvp.Key, kvp.Value);
                }
            }

            appList = toSave;
            // Overwrites the cache file with one line holding the map as a JSON object.
            using (var writer = new FSStreamWriter(DB.PATH_DATA + filename))
            {
                writer.WriteLine(JsonConvert.SerializeObject(appList));
            }
            FSLogger.Debug("SaveAppListToCachce COUNT: " + appList.Count);
        }

        public void OnInstallEvent(FSPackageInstaller.EventType e, int progress, string storeId)
        {
            FSLogger.Debug($"OnInstallEvent: {e}, storeId {storeId}");

            switch (e)
            {
                case FSPackageInstaller.EventType.START:
                    lock (installedAppIdList)
                    {
                        installedAppIdList.Add(storeId);
                    }
                    // The id is added before saving so the new app is already counted in the
                    // filter.
                    SaveAppListToCachce();
                    StartTimer();
                    break;
                case FSPackageInstaller.EventType.PROGRESS:
                    FSLogger.Debug($"{storeId}: {progress}%");
                    break;
                case FSPackageInstaller.EventType.FAIL:
                    FSLogger.Debug($"{storeId} is failed");
                    break;
                default:
                    FSLogger.Debug($"Invalid EventType: {e}");
                    break;
            }
        }

        private void StartTimer()
        {
            // The timer is created once and reused afterwards.
            if (timer == null)
            {
                timer = BPIFactory.GetInstance().GetLibrary().GetTimer(1500);
                timer.SetHandler(this);
            }
            else
            {
                // Stopping before Start restarts the countdown, so several quick START events can
                // end in one reload.
                timer.Stop();
            }
            timer.Start();
        }

        public bool OnTimer()
        {
            FSLogger.Error($"---- Real ReloadChild -----");
            parent.ReloadChild();
            return false;
        }

    }

}
