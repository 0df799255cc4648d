/*
 * Loads service plugins for the web apps listed in the launcher list and guards against plugins
 * that crash the service at startup. The constructor starts a thread that bumps a load counter
 * file, reads the launcher list and loads each web app's plugin into a shared dictionary. A 180 s
 * timer deletes the counter; if three starts in a row never reach it, the next start runs
 * emergency mode. Emergency mode blacklists and loads plugins one at a time. Later launcher-list
 * changes and completed package installs feed the same add path, so the dictionary is guarded by a
 * lock.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using Newtonsoft.Json.Linq;
using Tizen.Applications;
using Tizen.TV.DownloadableApplications;
using Tizen.TV.Service.CoBA.BPI;
using Tizen.TV.Service.CoBA.BPI.Library;
using ITimer = Tizen.TV.Service.CoBA.BPI.Library.ITimer;
using Tizen.TV.Service.CoBA.Common;

namespace Tizen.TV.Service.CoBA.Core
{
   public class ServicePluginManager : Singleton<ServicePluginManager>, IConfigStrListener, ITimer
   {
      /// <summary>
      /// Keyed by store id; written from the init thread, config callbacks and package-event tasks,
      /// so every access goes through lock (pluginDic).
      /// </summary>
      private Dictionary<string, ServicePluginHelper> pluginDic = new Dictionary<string, ServicePluginHelper>();
      /// <summary>
      /// Store ids from the last parsed launcher list; it stays null until InitializeThread fills
      /// it, and OnChange ignores changes until then.
      /// </summary>
      private List<string> appsInLauncher = null;

      /// <summary>
      /// Holds the start counter as one decimal line; deleting the file resets the count to zero.
      /// </summary>
      private static readonly string FN_SERVICE_LOAD_COUNT = "/tmp/daldatra_service_load";
      /// <summary>
      /// 180000 ms (180 s) is both the healthy-run timer period and the per-plugin wait in
      /// emergency mode.
      /// </summary>
      private static readonly UInt32 TIMER_SERVICE_LOAD_CHECK = 180 * 1000;

      /// <summary>
      /// Set only by CheckServiceLoadCount and cleared when the emergency load ends; OnChange reads
      /// it on another thread to drop launcher updates meanwhile.
      /// </summary>
      private bool EmergencyMode = false;

      private CSTimer timer = null;

      private EventHandler<PackageManagerEventArgs> packageEventHandler = null;

      /// <summary>
      /// The timer is created here but started only by a normal-mode InitializeThread, so an
      /// emergency start never arms it.
      /// </summary>
      private ServicePluginManager()
      {
         /* get the launcher list via 31 key */
         FSConfigAdapter.GetInstance().RegisterConfigStrChanged(FSConfigAdapter.StrKey.KEY_LAUNCHER_LIST, this);

         /* Create Service Load Check Timer */
         timer = BPIFactory.GetInstance().GetLibrary().GetTimer(TIMER_SERVICE_LOAD_CHECK);
         timer.SetHandler(this);

         /* register handler for receiving updated packages' info */
         packageEventHandler = new EventHandler<PackageManagerEventArgs>(PackageUpdateEvent);
         PackageManager.UpdateProgressChanged += packageEventHandler;
         PackageManager.InstallProgressChanged += packageEventHandler;

         /* Thread for initial loading service plugin */
         Thread t = new Thread(new ParameterizedThreadStart((unused) => InitializeThread()));
         t.Start();
      }

      /// <summary>
      /// Undoes the config and package-event registrations the constructor made, using the same
      /// stored delegate instance so the removal matches.
      /// </summary>
      ~ServicePluginManager()
      {
         FSConfigAdapter.GetInstance().UnregisterConfigStrChanged(FSConfigAdapter.StrKey.KEY_LAUNCHER_LIST, this);

         PackageManager.UpdateProgressChanged -= packageEventHandler;
         PackageManager.InstallProgressChanged -= packageEventHandler;
         packageEventHandler = null;
      }

      /// <summary>
      /// CheckServiceLoadCount must run before the mode branch because it is what sets
      /// EmergencyMode.
      /// </summary>
      private void InitializeThread()
      {
         using (new CheckTime("ServicePluginManager InitializeThread"))
         {
            /* Check if Service Load has been failed for 3 consecutive times */
            CheckServiceLoadCount();

            /* Launcher List Key for getting web app status */
            string launcherList;
            FSConfigAdapter.GetInstance().GetConfigStr(FSConfigAdapter.StrKey.KEY_LAUNCHER_LIST, out launcherList);
            FSLogger.Debug("launcherList : " + launcherList);

            /* parse store ids from launcher list */
            appsInLauncher = AppListFromLauncherList(launcherList);
            FSLogger.Error(String.Format("appsInLauncher Count : {0}", appsInLauncher.Count));

            /* Normal Mode */
            if (!EmergencyMode)
            {
               // Loads every listed plugin back to back; the counter file stays bumped until
               // OnTimer clears it 180 s later.
               foreach (string appId in appsInLauncher)
               {
                  AddServicePlugin(appId);
               }

               timer.Start();
            }
            /* Emergency Mode */
            else
            {
               FSLogger.Error("Loading Service Plugins in Emergency Mode !!!");
               // Each call blocks for 180 s, so with n plugins this loop takes about n × 3
               // minutes.
               foreach (string appId in appsInLauncher)
               {
                  AddServicePlugin(appId, true);
               }

               /* reset Service Load Counter status */
               ClearServiceLoadCount();
               // Cleared before UpdateServicePlugins so launcher changes that OnChange skipped
               // during the emergency run are now picked up.
               EmergencyMode = false;

               UpdateServicePlugins();

               FSLogger.Error("Emergency Mode Finished !!!");
            }

            // Runs in both modes so blacklisted plugins whose files have since changed get a fresh
            // load attempt.
            CheckBlacklistPlugins();
         }
      }

      /// <summary>
      /// Only additions are handled: UpdateServicePlugins re-reads the list itself, so changedValue
      /// is not used.
      /// </summary>
      public void OnChange(FSConfigAdapter.StrKey key, string changedValue)
      {
         try
         {
            if (EmergencyMode)
            {
               FSLogger.Error("Ignore in Emergency Mode");
               return;
            }

            using (new CheckTime($"OnChange {key}"))
            {
               if (appsInLauncher == null)
               {
                  FSLogger.Error("appsInLauncher is null");
                  return;
               }

               UpdateServicePlugins();
            }
         }
         catch (Exception e)
         {
            FSLogger.Exception(e);
         }
      }

      /// <summary>
      /// Subscribed to both the update and install progress events; only a completed TPK package
      /// leads to any action.
      /// </summary>
      private void PackageUpdateEvent(object sender, PackageManagerEventArgs e)
      {
         try
         {
            /* check if the updated package is tpk type */
            if (e.PackageType != PackageType.Tpk)
            {
               FSLogger.Debug(string.Format("Non-TPK package : [{0}|{1}|{2}]", e.PackageType, e.PackageId, e.Progress));
               return;
            }

            /* if install complete, check service plugin */
            if (e.State == PackageEventState.Completed)
            {
               FSLogger.Error(e.PackageId + " install completed");

               /* wait until AppMgr updates the info of installed app */
               FSParallelThread.Task((o) =>
               {
                  DownloadableApp appInfo = null;
                  // Polls up to 10 times at 500 ms (about 5 s) because the app info may not yet be
                  // registered when the package event fires.
                  for (int i = 10; i > 0; i--)
                  {
                     appInfo = FSWebApp.GetAppInfoByStoreIdOrAppId(e.PackageId);
                     if (appInfo != null) break;
                     Thread.Sleep(500);
                  }

                  if (appInfo != null)
                  {
                     var storeId = appInfo.StoreId; /* to give up ownership of C# object */
                     FSLogger.Debug("Store ID of " + e.PackageId + " is " + appInfo.StoreId);

                     /* check whether plugin is updated; an updated one leaves the Blacklist */
                     LoadUpdatedServicePlugin(storeId);
                  }

                  return null;
               }, null, false, 5000);
            }
         }
         catch (Exception ex)
         {
            FSLogger.Error(string.Format("Exception: {0}", ex));
         }
      }

      private void CheckBlacklistPlugins()
      {
         FSLogger.Error("CheckBlacklistPlugins");

         List<string> blackList = Singleton<ServicePluginBlacklist>.GetInstance().BlackList();
         foreach (string storeId in blackList)
         {
            LoadUpdatedServicePlugin(storeId);
         }
      }

      /// <summary>
      /// Reloads a plugin only if its file time is newer than the time the blacklist recorded, e.g.
      /// file time 200 against recorded 100 drops the entry and loads it. An equal or older time
      /// changes nothing. AddServicePlugin skips store ids already in pluginDic.
      /// </summary>
      private void LoadUpdatedServicePlugin(string storeId)
      {
         FSLogger.Error(storeId ?? "");

         if (ServicePluginHelper.GetPluginFileTime(storeId, out long updateFileTime))
         {
            long previousFileTime = Singleton<ServicePluginBlacklist>.GetInstance().PluginFileTime(storeId);

            if (updateFileTime > previousFileTime)
            {
               FSLogger.Error(storeId + " plugin updated");

               /* add updated service plugin, which a blacklist entry would keep out */
               Singleton<ServicePluginBlacklist>.GetInstance().RemoveBlacklist(storeId);
               AddServicePlugin(storeId);
            }
         }
      }

      /// <summary>
      /// Diffs the fresh launcher list against appsInLauncher and adds only new store ids. Apps
      /// that left the list keep their entries in pluginDic.
      /// </summary>
      private void UpdateServicePlugins()
      {
         try
         {
            FSLogger.Debug("UpdateServicePlugins");

            string launcherList;
            FSConfigAdapter.GetInstance().GetConfigStr(FSConfigAdapter.StrKey.KEY_LAUNCHER_LIST, out launcherList);

            List<string> appsInLauncher_new = AppListFromLauncherList(launcherList);

            /* Added */
            List<string> addedApps = appsInLauncher_new.Except(appsInLauncher).ToList();
            foreach (string app in addedApps)
            {
               FSLogger.Error(app + " added");
               AddServicePlugin(app);
            }

            appsInLauncher = appsInLauncher_new;
         }
         catch (Exception e)
         {
            FSLogger.Exception(e);
         }
      }

      /// <summary>
      /// Without a service plugin the helper is dropped and nothing is recorded. A blacklisted
      /// store id returns before any load. In emergency mode the blacklist entry stores the
      /// plugin's file time, which LoadUpdatedServicePlugin later compares against.
      /// </summary>
      private void AddServicePlugin(string storeId, bool emergencyMode = false)
      {
         try
         {
            FSLogger.Error("AddServicePlugin " + storeId);

            ServicePluginHelper plugin = new ServicePluginHelper(storeId);

            if (plugin.HasServicePlugin)
            {
               if (Singleton<ServicePluginBlacklist>.GetInstance().InBlacklist(storeId))
               {
                  FSLogger.Error(storeId + " in black list");
                  return;
               }

               /* Add Service Plugin to Blacklist for a given time in Emergency Mode */
               if (emergencyMode)
               {
                  Singleton<ServicePluginBlacklist>.GetInstance().AddBlacklist(storeId, plugin.PluginFileTime.ToFileTime());
               }

               // The ContainsKey check and Add sit under one lock so two threads adding the same
               // store id load it only once.
               lock (pluginDic)
               {
                  if (!pluginDic.ContainsKey(storeId))
                  {
                     plugin.Load();
                     pluginDic.Add(storeId, plugin);
                  }
                  else
                  {
                     FSLogger.Error("service plugin for " + storeId + " is already loaded");
                  }
               }

               if (emergencyMode)
               {
                  // In emergency mode each plugin is blacklisted before it loads and stays so while
                  // it runs alone for the full check period (180 s), so if its loading or running
                  // crashes the service, the next start skips it. The removal runs only if the
                  // service survives that wait.
                  Thread.Sleep((int)TIMER_SERVICE_LOAD_CHECK);
                  Singleton<ServicePluginBlacklist>.GetInstance().RemoveBlacklist(storeId);
               }
            }
            else
            {
               plugin = null;
            }
         }
         catch (Exception e)
         {
            FSLogger.Exception(e);
         }
      }

      /// <summary>
      /// Expects {"app_layer":{"list":[{"id":...,"component_id":...}]}}. For example, an entry with
      /// component_id "d/webapp@X" adds its id, while one without the "d/webapp@" prefix is
      /// skipped. A parse error is logged and whatever was collected so far is returned, so a bad
      /// string gives an empty list.
      /// </summary>
      private List<string> AppListFromLauncherList(string launcherList)
      {
         List<string> appList = new List<string>();

         FSLogger.Debug("launcherList:" + launcherList);
         try
         {
            JObject jobj = JObject.Parse(launcherList);
            if (jobj == null)
            {
               FSLogger.Error("Failed to parse launcherList (null returned)");
               return appList;
            }

            // A missing "app_layer" throws rather than yielding null; the catch below then returns
            // the empty list.
            JArray appArray = (JArray)jobj["app_layer"]["list"];
            if (appArray == null)
            {
               FSLogger.Error("app_layer - list is null");
               return appList;
            }

            foreach (JToken info in appArray)
            {
               /* "id" : store id for DUI */
               string storeId = info["id"]?.ToString();
               /* "component_id" : application id + "@" + web app id for VSI */
               string componentId = info["component_id"]?.ToString();

               FSLogger.Debug("Store ID :[" + storeId + "] / Component ID : [" + componentId + "]");

               if (componentId == null || !componentId.StartsWith("d/webapp@"))
               {
                  FSLogger.Debug("Not WebApp:[" + storeId + "]");
                  continue;
               }
               appList.Add(storeId);
            }
         }
         catch (Exception e)
         {
            FSLogger.Error(e.ToString());
         }

         return appList;
      }

      /// <summary>
      /// Reaching this means the service ran 180 s after a normal start. The counter file is
      /// deleted so the next start counts from zero. The timer is stopped, deleted and set to null,
      /// and false is returned.
      /// </summary>
      public bool OnTimer()
      {
         FSLogger.Debug("Service Load Check Timer expired !!!");

         /* Reset Service Load Counter status */
         ClearServiceLoadCount();

         timer.Stop(true);
         timer.Delete();
         timer = null;

         return false;
      }

      /// <summary>
      /// Trace: starts 1 to 3 write 1, 2 and 3. If none of them reaches OnTimer, start 4 reads 3
      /// and sets EmergencyMode without writing. A missing or unreadable file counts as 0.
      /// </summary>
      private void CheckServiceLoadCount()
      {
         int serviceLoadCount = 0;

         FileInfo file = new FileInfo(FN_SERVICE_LOAD_COUNT);
         if (file.Exists)
         {
            try
            {
               using (FileStream stream = file.Open(FileMode.Open))
               {
                  using (StreamReader streamReader = new StreamReader(stream))
                  {
                     // Convert.ToInt32 of a null line (empty file) gives 0; non-numeric text
                     // throws and is logged, leaving the count at 0.
                     serviceLoadCount = Convert.ToInt32(streamReader.ReadLine());
                  }
               }
            }
            catch (Exception e)
            {
               FSLogger.Error("ERROR:" + e.Message);
            }
         }

         FSLogger.Debug(String.Format("Service Load Count : {0}", serviceLoadCount));

         /* if the number of failure to load service plugin is less then 3 */
         if (serviceLoadCount < 3)
         {
            try
            {
               // FileMode.Create truncates any existing content, so the file always holds just the
               // new count.
               using (FileStream stream = file.Open(FileMode.Create))
               {
                  using (StreamWriter streamWriter = new StreamWriter(stream))
                  {
                     streamWriter.Write(++serviceLoadCount);
                  }
               }
            }
            catch (Exception e)
            {
               FSLogger.Error("ERROR:" + e.Message);
            }
         }
         else
         {
            EmergencyMode = true;
         }
      }

      /// <summary>
      /// Called from OnTimer and at the end of emergency mode; a missing file is not an error.
      /// </summary>
      private void ClearServiceLoadCount()
      {
         try
         {
            FSLogger.Debug("");

            FileInfo file = new FileInfo(FN_SERVICE_LOAD_COUNT);
            if (file.Exists)
            {
               file.Delete();
            }
         }
         catch (Exception e)
         {
            FSLogger.Exception(e);
         }
      }
   }
}
