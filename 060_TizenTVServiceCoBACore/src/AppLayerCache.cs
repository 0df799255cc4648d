/*
 * Keeps the ordered list of app component IDs for the app layer and fills it on first start from
 * the Smart Hub data files. QUAVILOR_SERVICE1 items are grouped at the front, and their icons,
 * titles and IDs are stored through a PreviewManager. The constructor makes sure a list file
 * exists, loads the Smart Hub data unless an OS upgrade is in progress, loads the list, and on the
 * first reset strips web apps, the browser and TV Plus live entries. When the files give nothing,
 * a make-your-Smart-Hub request is queued, and OnComplete either records success or retries after
 * a second. A background task later refills preview data for list items that have no focused icon.
 */
using System;
using System.IO;
using System.Collections.Generic;
using System.Threading.Tasks;

using Tizen.TV.Service.CoBA.Common;
using Newtonsoft.Json;

using System.Linq;
using static Tizen.TV.Service.CoBA.Common.FSEventManager;
using static Tizen.TV.Service.CoBA.Common.FSConfigAdapter;

namespace Tizen.TV.Service.CoBA.Core
{
	partial class AppLayerCache : LayerCache, MakeYourSmarthub.ISmartHubListener, IConfigIntListener
    {
        /// <summary>
        /// Preview data keyed by app ID. Set calls pass false as their last argument and are
        /// followed by one Save per batch.
        /// </summary>
        private PreviewManager pm = new PreviewManager();
        private MakeYourSmarthub syncMYSH = new MakeYourSmarthub();

        /// <summary>
        /// Shape of one entry in the Smart Hub JSON files. Fields are matched by name during
        /// deserialization and stay null when an entry lacks them.
        /// </summary>
        protected class SmartHub
        {
            public string acceleratorIcon;
            public string appId;
            public string appType;
            public string focusedIcon;
            public string icon;
            public string icon_r;
            public string launcherApp;
            public string contentId;
            public string normalIcon;
            public string order;
            public string title;
            public string titleLang;
            public string url;
        }

        /// <summary>
        /// First source of Smart Hub entries. FN_SMARTHUB2 is read only when this one loads as an
        /// empty string.
        /// </summary>
        private static readonly string FN_SMARTHUB = "/home/owner/share/voltapps/firstscreen_data/FromSmarthubToFS.txt";
        private static readonly string FN_SMARTHUB2 = "/home/owner/share/voltapps/firstscreen_data/makeYourSmartDataAssist.txt";
        /// <summary>
        /// Name of the list file under DB.PATH_DATA. The names with .1 and .2 appended are handed
        /// to the no_delete_on_smarthub_reset service and deleted in OnChange.
        /// </summary>
        private static readonly string FILENAME = ".appLayerCache";
        private ComponentAppLayer parent = null;
        /// <summary>
        /// Outstanding store-ID work during an OS upgrade restore, shared with the methods in the
        /// OSU part of this class.
        /// </summary>
        private int numOfCall = 0;
        private Dictionary<string, string> runTitles = null;

        /// <summary>
        /// CheckFile runs first so that a list file exists before any data is loaded. LoadSmartHub
        /// is skipped during an OS upgrade; that case waits for the disclaimer listeners registered
        /// below.
        /// </summary>
        public AppLayerCache(ComponentAppLayer parent)
        {
            this.parent = parent;

            filename = FILENAME;
            CheckFile();
            bool isOSUpgrade = Singleton<OSUpgradeUtil>.GetInstance().IsOSUpgrade();
            if (isOSUpgrade == false)
            {
                LoadSmartHub();
            }
            LoadApps();

            bool isBrowserComponentNotExists = true;

            if (isOSUpgrade)
            {
                // OSU Settings
                FSConfigAdapter.GetInstance().RegisterConfigIntChanged(FSConfigAdapter.IntKey.KEY_AGREED_DISCLAIMER, this);
                FSConfigAdapter.GetInstance().RegisterConfigIntChanged(FSConfigAdapter.IntKey.DISCLAIMER_ACCEPT_UI_DEFAULT, this);
            }

            if (isBrowserComponentNotExists)
            {
                // The flag above is always true, so run titles are rebuilt from the loaded list on
                // every construction.
                Singleton<RunTitleCache>.GetInstance().UpdateRuntitle(applist);
            }

            int reset = 0;
            FSConfigAdapter.GetInstance().GetConfigInt(FSConfigAdapter.IntKey.SMARTHUB_RESET_COUNT, out reset);
            // This block runs once: the reset count is set to 1 here, so later starts skip it, and
            // an OS upgrade skips it too. TriggerSmartHubReset is raised to 1 and lowered back to
            // 0 around the count update.
            if (reset == 0 && isOSUpgrade == false)
            {
                Singleton<Vdb>.GetInstance().Set(Vdb.IntegerKey.TriggerSmartHubReset, 1);
                FSConfigAdapter.GetInstance().SetConfigInt(FSConfigAdapter.IntKey.SMARTHUB_RESET_COUNT, 1);
                Singleton<Vdb>.GetInstance().Set(Vdb.IntegerKey.TriggerSmartHubReset, 0);

                FSLogger.Debug("Delete all webapps.");
                // Matches are collected first and removed afterwards, because removing from
                // applist inside a foreach over it would throw.
                List<string> deleteList = new List<string>();
                foreach (var el in applist)
                {
                    string type = null;
                    string target = null;
                    Component.SeperateComponentID(el, out type, out target);
                    if (type == "d/webapp" || type == "org.tizen.browser" || el == "s/livetv@TVPLUS")
                    {
                        deleteList.Add(el);
                    }
                }

                foreach (var el in deleteList)
                {
                    FSLogger.Debug($"RemoveComponent [{el}]");
                    applist.Remove(el);

                    if (el == "org.tizen.browser")
                    {
                        FSLogger.Debug("Change for empty value");
                        FSConfigAdapter.GetInstance().SetConfigStr(FSConfigAdapter.StrKey.DEFAULT_BROWSER_COMPONENT_ID, "");
                    }
                }


                // If no live TV entry is left and the set has a tuner, s/livetv@RF goes to the
                // front unless the user removed it earlier. This is the same rule CheckFile uses.
                if (applist.Find(x => x.StartsWith("s/livetv")) == null && FSSystemProperty.NumberOfTuner != 0)
                {
                    if (Singleton<RemovedByUserCache>.GetInstance().CheckRemovedByUser("s/livetv@RF") == false)
                    {
                        string defaultComponent = "s/livetv@RF";
                        FSLogger.Debug($"[No LiveTV Component] Add {defaultComponent} to show Setup TV.");
                        applist.Insert(0, defaultComponent);
                    }
                }
            }

            if (Singleton<ServiceManager>.GetInstance().IsServiceReady("no_delete_on_smarthub_reset"))
            {
                // Both list file names are passed, under keys 0 and 1.
                Singleton<ServiceManager>.GetInstance().InvokeService("no_delete_on_smarthub_reset", new global::System.Collections.Generic.Dictionary<string, string>() { { "0", FILENAME + ".1" }, { "1", FILENAME + ".2" } }, null);
            }

            RestorePreviewDB();
        }

        /// <summary>
        /// Looks up each key with FSWebApp.AddToHome and stores the title, both icons and the key
        /// as stored_id; keys it fails on are skipped. Preview data is saved once after the loop,
        /// and the result is always true.
        /// </summary>
        bool RestoreWebAppData(List<string> lists)
        {
            using (new CheckTime($"RestoreWebAppData:count:{lists.Count}"))
            {
                foreach (var appkey in lists)
                {
                    string title;
                    string focused, unfocused;
                    string type;
                    if (FSWebApp.AddToHome(appkey, out title, out focused, out unfocused, out type))
                    {
                        FSLogger.Debug($"id:{appkey} title:{title}, focus:{focused}, unfocus:{unfocused}");
                        pm.Set(appkey, "focused_icon", focused, false);
                        pm.Set(appkey, "unfocused_icon", unfocused, false);
                        pm.Set(appkey, "title", title, false);
                        pm.Set(appkey, "stored_id", appkey, false);
                    }
                }
                pm.Save();
                return true;
            }
        }

        /// <summary>
        /// applist is copied first because the scan runs on a worker thread while the list may
        /// change. Every ID with no focused_icon in a fresh PreviewManager is collected. The
        /// browser uses its whole key as the ID, while entries with no ID part or of type s/livetv
        /// are skipped.
        /// </summary>
        void RestorePreviewDB()
        {
            List<string> copiedAppList = new List<string>(applist);
            FSParallelThread.Task(new WorkerTask(delegate (object o)
            {
                using (new CheckTime($"RestorePreviewDB"))
                {
                    List<string> missMatchList = new List<string>();

                    PreviewManager tmp = new PreviewManager();

                    foreach (var key in copiedAppList)
                    {
                        FSLogger.Debug("APPKEY:" + key);

                        string type;
                        string id;
                        Component.SeperateComponentID(key, out type, out id);
                        if (key != "org.tizen.browser")
                        {
                            if (string.IsNullOrEmpty(id))
                            {
                                continue;
                            }
                            if (type == "s/livetv")
                            {
                                continue;
                            }
                        }
                        else
                        {
                            id = key;
                        }
                        string val = "";
                        if (tmp.Get(id, "focused_icon", ref val))
                        {
                        }
                        else
                        {
                            missMatchList.Add(id);
                            FSLogger.Debug($"Restored ID: <{id}>");
                        }
                    }

                    // Web app data is restored and the list saved only when something was missing.
                    if (missMatchList.Count > 0)
                    {
                        RestoreWebAppData(missMatchList);
                        Save();
                    }
                }
                return null;
            }), null, false, 5000);
        }

		/// <summary>
		/// Static, so the list file can be deleted without an instance. Failures are logged, not
		/// thrown.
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
		/// Event callback. This instance receives the answer in OnComplete.
		/// </summary>
		void CheckMakeYourSmartHub(FSEventManager.Object obj)
		{
			syncMYSH.RequestMakeYourSmartHub(this);
		}

		/// <summary>
		/// Success stores done, which makes later LoadSmartHub calls skip unless forced. On failure
		/// a retry is queued only while ChangeAppLayer is 0, so failures keep retrying about once a
		/// second until one succeeds or that value changes.
		/// </summary>
		public void OnComplete(bool success)
        {
			FSLogger.Error($"OnComplete:{success}");
			if (success)
			{
				FSConfigAdapter.GetInstance().SetConfigStr(FSConfigAdapter.StrKey.KEY_MAKE_YOUR_SMARTHUB, "done");
			}
			else
			{
                FSLogger.Error($"ChangeAppLayer:{Singleton<Vdb>.GetInstance().Data(Vdb.IntegerKey.ChangeAppLayer)}");
                if (Singleton<Vdb>.GetInstance().Data(Vdb.IntegerKey.ChangeAppLayer) == 0)
				{
                    FSEventManager.Send<FSEventManager.Object>(CbRetryMakeYourSmartHub, new FSEventManager.Object(this), Priority.Normal);
				}
			}
		}

		public void CbRetryMakeYourSmartHub(FSEventManager.Object obj)
		{
			RetryMakeYourSmartHub();
		}

		/// <summary>
		/// The caller returns at once, and the request goes out after a one-second delay.
		/// </summary>
		public async void RetryMakeYourSmartHub()
		{
			await Task.Delay(1000);
			syncMYSH.RequestMakeYourSmartHub(this);
		}

		protected void LoadSmartHub(bool force = false)
        {
			// Smart Hub data is imported only on the Eden profile.
			if (FSSystemProperty.IsEdenProfile == false)
			{
				FSLogger.Debug("It is not Eden profile, ignore it");
				return;
			}

			using (new CheckTime("LoadSmartHub"))
			{
                string mysh;
                bool ret = FSConfigAdapter.GetInstance().GetConfigStr(StrKey.KEY_MAKE_YOUR_SMARTHUB, out mysh);
                FSLogger.Debug("RET: " + ret + " KEY_MAKE_YOUR_SMARTHUB:" + mysh.Length + "->" + mysh);

                FileInfo file = new FileInfo(DB.PATH_DATA + filename);

                FSLogger.Debug("file Path: " + DB.PATH_DATA + filename);
                FSLogger.Debug("file.Exists: " + file.Exists);
                FSLogger.Debug("force:  " + force);

                List<string> listAdd = new List<string>();
				List<string> listLst = new List<string>();
				List<string> listTVP = new List<string>();

                // && binds tighter than ||, so this reads (not reset and not done) or force, and
                // force loads even after done. Example: mysh done with force false gives false;
                // with force true it gives true.
                if (mysh != "reset" && mysh != "done" || force)
                {
                    int ia;
                    FSConfigAdapter.GetInstance().GetConfigInt(FSConfigAdapter.IntKey.KEY_AGREED_DISCLAIMER, out ia);
                    FSLogger.Debug($"isAgree:{ia}");
                    // Only an agreed disclaimer (1) imports entries. The state is set to finish
                    // before the files are read.
                    if (ia == 1)
                    {
                        FSConfigAdapter.GetInstance().SetConfigStr(StrKey.KEY_MAKE_YOUR_SMARTHUB, "finish");
                        FSLogger.Debug("LoadSmartHub START");

                        String text = Load(FN_SMARTHUB);
                        // Only an empty string falls back to the second file. A null result counts
                        // as no data.
                        if (text == "") 
                        {
                            text = Load(FN_SMARTHUB2);
                        }
                        FSLogger.Debug("DEBUG");

                        if (text != null && text != "")
                        {
                            FSLogger.Debug("DEBUG prev JsonConvert.DeserializeObject<List<SmartHub>>(text);");
                            try
                            {
                                FSLogger.Debug("TEXT:" + text);

                                List<SmartHub> smarthubs = JsonConvert.DeserializeObject<List<SmartHub>>(text);
                                FSLogger.Debug("DEBUG next JsonConvert.DeserializeObject<List<SmartHub>>(text);");

                                int i = 0;

                                if (smarthubs != null)
                                {
                                    foreach (SmartHub smartHub in smarthubs)
                                    {
                                        i++;
                                        FSLogger.Debug("----------------- " + i);

                                        FSLogger.Debug("acceleratorIcon : " + smartHub.acceleratorIcon);
                                        FSLogger.Debug("appId           : " + smartHub.appId);
                                        FSLogger.Debug("appType         : " + smartHub.appType);
                                        FSLogger.Debug("focusedIcon     : " + smartHub.focusedIcon);
                                        FSLogger.Debug("icon_r          : " + smartHub.icon_r);
                                        FSLogger.Debug("icon            : " + smartHub.icon);
                                        FSLogger.Debug("launcherApp     : " + smartHub.launcherApp);
                                        FSLogger.Debug("contentId       : " + smartHub.contentId);
                                        FSLogger.Debug("normalIcon      : " + smartHub.normalIcon);
                                        FSLogger.Debug("order           : " + smartHub.order);
                                        FSLogger.Debug("title           : " + smartHub.title);
                                        FSLogger.Debug("titleLang       : " + smartHub.titleLang);
                                        FSLogger.Debug("url             : " + smartHub.url);

                                        // Entries whose launcherApp contains false, or whose appId
                                        // contains TV_PLUS, are left out of both the list and the
                                        // preview data.
                                        if (smartHub.launcherApp.Contains("false") || smartHub.appId.Contains("TV_PLUS"))
                                        {
                                            continue;
                                        }

                                        string appkey = smartHub.appId;
                                        string item = appkey;

                                        // The browser keeps its raw ID, and all other apps are
                                        // wrapped as web app component IDs. Preview data stays
                                        // keyed by the raw appId.
                                        if (appkey != "org.tizen.browser")
                                        {
                                            item = Component.ComponentID(CompWebApp.CLASS_ID, appkey);
                                        }
                                        // "SS1" is treated as the same as "QUAVILOR_SERVICE1", so
                                        // both go to the front group.
                                        if(smartHub.contentId == "SS1")
                                        {
                                           smartHub.contentId = "QUAVILOR_SERVICE1";
                                        }
                                        // Each group holds an item only once, in file order.
                                        if(smartHub.contentId == "QUAVILOR_SERVICE1")
                                        {
                                           if(listTVP.Contains(item) == false)
                                           {
                                               listTVP.Add(item);
                                           }
                                        }
                                        else
                                        {
                                           if (listLst.Contains(item) == false)
                                           {
                                               listLst.Add(item);
                                           }
                                        }

                                        // Local icon files are used only when both exist;
                                        // otherwise both icon URLs come from FSWebApp.RequestIcon.
                                        if (File.Exists(smartHub.focusedIcon) && File.Exists(smartHub.normalIcon))
                                        {
                                            pm.Set(appkey, "focused_icon", smartHub.focusedIcon, false);
                                            pm.Set(appkey, "unfocused_icon", smartHub.normalIcon, false);
                                        }
                                        else
                                        {
                                            FSWebApp.Icons icons = new FSWebApp.Icons(new FSWebApp.Icons.Icon(), new FSWebApp.Icons.Icon(), new FSWebApp.Icons.Icon());
                                            FSWebApp.RequestIcon(smartHub.appId, smartHub.icon, ref icons);
                                            pm.Set(appkey, "focused_icon", icons.focusedUrl, false);
                                            pm.Set(appkey, "unfocused_icon", icons.normalUrl, false);
                                        }
                                        pm.Set(appkey, "title", smartHub.title, false);
                                        pm.Set(appkey, "stored_id", smartHub.appId, false);
                                        pm.Set(appkey, "contentId", smartHub.contentId, false);

                                        // Temporary Type only WebApp
                                        pm.Set(appkey, "type", "WebAppLauncher", true);
                                    }
                                }
                                FSLogger.Debug("AppLayerCache STEP3");
                            }
                            catch (Exception e)
                            {
                                // A parse or field error ends the loop. Entries grouped before it
                                // are still written below.
                                FSLogger.Exception(e);
                            }
                        }
                        else
                        {
                            // With no data in either file, a make-your-Smart-Hub request is
                            // queued. The list below is still written, holding only what the reset
                            // listeners add.
                            FSEventManager.Send<FSEventManager.Object>(CheckMakeYourSmartHub, new FSEventManager.Object(this), Priority.Normal);
                        }

                        // listAdd starts empty, so this is just the regular picks. The reset
                        // listeners then edit them, and the QUAVILOR items are put in front of the
                        // result. Example: regular [A,B] and TVP [T] give [T,A,B] if no listener
                        // changes them.
                        listAdd = listAdd.Concat(listLst).ToList();
                        HandlerManager.GetInstance().InvokeResetListener(ref listAdd);
                        listAdd.InsertRange(0, listTVP);

                        foreach (var lst in listAdd)
                        {
                            FSLogger.Debug("name:" + lst);
                        }

                        SetAppList(listAdd.ToArray());
                        pm.Save();
                    }
                    else
                    {
                        FSConfigAdapter.GetInstance().SetConfigStr(StrKey.KEY_MAKE_YOUR_SMARTHUB, "NotAgree");

                        // Add Smarthub webapps to applist only when no preloaded apps are deleted
                        int preInitCount = listAdd.Count();
                        HandlerManager.GetInstance().InvokeResetListener(ref listAdd);
                        if (preInitCount != listAdd.Count())
                        {
                            listAdd.InsertRange(0, listTVP);

                            foreach (var lst in listAdd)
                            {
                                FSLogger.Debug("name:" + lst);
                            }

                            SetAppList(listAdd.ToArray());
                            pm.Save();
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Appends to the end and saves at once.
        /// </summary>
        public void AddComponent(string id)
        {
            FSLogger.Debug("AddComponent : " + id);
            applist.Add(id);
            Save();
        }

		/// <summary>
		/// FindIndex gives -1 when previous is absent, for example an empty string, so the item
		/// goes to the front. With [A,B], InsertComponent("X","C") gives [C,A,B] and
		/// InsertComponent("A","C") gives [A,C,B].
		/// </summary>
		public void InsertComponent(string previous, string id)
		{
			FSLogger.Debug("InsertComponent : " + previous + " / " + id);
			var previousIdx = applist.FindIndex(p => p == previous);
			applist.Insert(previousIdx + 1, id);
			Save();
		}

		/// <summary>
		/// Removes only the first match. The list is saved even when nothing was removed.
		/// </summary>
		public void RemoveComponent(string id)
        {
            FSLogger.Debug("RemoveComponent " + id);
            applist.Remove(id);
            Save();
        }

        /// <summary>
        /// The item keeps its position. An unknown old name is only logged, and nothing is saved.
        /// </summary>
        public void RenameComponent(string oldname, string newname)
        {
            int index = applist.FindIndex(n => n == oldname);

            if (index >= 0)
            {
                applist[index] = newname;
                Save();
            }
            else
            {
                FSLogger.Debug("Can't find " + oldname);
            }
        }

        /// <summary>
        /// to is an index into the list after the removal. Example: [A,B,C,D] with from 0 and to 2
        /// gives [B,C,A,D]. Indexes out of range throw from List.
        /// </summary>
        public void MoveComponent(int from, int to)
        {
            FSLogger.Debug("MoveComponent from:" + from + ", to:" + to);
            string value = applist[from];
            applist.RemoveAt(from);
            applist.Insert(to, value);
            Save();
        }

		public void Print()
		{
			foreach (string id in applist)
			{
				FSLogger.Debug("Print applist id:" + id);
			}
		}

		/// <summary>
		/// Reads the Smart Hub data again, then reloads the list and rebuilds run titles from it,
		/// in the same order the constructor uses.
		/// </summary>
		public void ReloadSmartHub(bool force = false)
		{
			LoadSmartHub(force);
			LoadApps();
			Singleton<RunTitleCache>.GetInstance().UpdateRuntitle(applist);
		}

        /// <summary>
        /// Writes a starting list only when the list file is missing: s/livetv@RF if the set has a
        /// tuner and the user has not removed it, otherwise an empty list. An existing file is left
        /// untouched.
        /// </summary>
        private void CheckFile()
        {
            if (!FSFile.Exists(DB.PATH_DATA + filename))
            {
                List<string> initial = new List<string>();
                if(FSSystemProperty.NumberOfTuner != 0)
                {
                    if (Singleton<RemovedByUserCache>.GetInstance().CheckRemovedByUser("s/livetv@RF") == false)
                    {
                        initial.Add("s/livetv@RF");
                    }
                }

                SetAppList(initial.ToArray());
            }
        }
    }
}
