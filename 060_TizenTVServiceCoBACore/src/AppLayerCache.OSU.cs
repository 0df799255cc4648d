/*
 * Reacts to disclaimer setting changes after an OS upgrade. Once the user agrees, each app in the
 * list that has a run title is mapped to a store ID, one request per item, and each answer
 * renames, replaces or removes that component. numOfCall counts the work still outstanding, with
 * one extra count held while the requests are being sent, so FinishRestore and the icon download
 * run when it reaches zero. runTitles is shared between the request method and its callback. If
 * the default-accept UI setting drops to 0, both listeners are removed and, unless the disclaimer
 * is agreed by default, the two backup list files are deleted and the children are reloaded.
 */
using System;
using System.IO;
using Tizen.TV.Service.CoBA.Common;
using Tizen.TV.Service.CoBA.Core.Util;
using static Tizen.TV.Service.CoBA.Common.FSConfigAdapter;

using static Tizen.TV.Service.CoBA.Common.FSEventManager;
using System.Collections.Generic;

namespace Tizen.TV.Service.CoBA.Core
{
    partial class AppLayerCache
    {
        /// <summary>
        /// Receives changes for the two keys the constructor registers during an OS upgrade, and
        /// any other key throws. A value of 1 on the agreement key starts the restore; other values
        /// on that key are ignored.
        /// </summary>
        public void OnChange(IntKey key, int changedValue)
        {
            FSLogger.Error($"key: {key}, changedValue : {changedValue}");
            switch (key)
            {
                case IntKey.KEY_AGREED_DISCLAIMER:
                    if (changedValue == 1)
                    {
                        RestoreWebAppforOSU();
                    }
                    break;
                case IntKey.DISCLAIMER_ACCEPT_UI_DEFAULT:
                    if (changedValue == 0)
                    {
                        // No need listen any more
                        FSConfigAdapter.GetInstance().UnregisterConfigIntChanged(IntKey.KEY_AGREED_DISCLAIMER, this);
                        FSConfigAdapter.GetInstance().UnregisterConfigIntChanged(IntKey.DISCLAIMER_ACCEPT_UI_DEFAULT, this);
                        // When the disclaimer is not agreed by default, the list files with .1 and
                        // .2 appended are discarded, and CheckFile writes a starting list only if
                        // the main list file is missing.
                        if (!Singleton<Disclaimer>.GetInstance().IsDisclaimerAgreeDefault())
                        {
                            // Not defaultagree
                            File.Delete(DB.PATH_DATA + FILENAME + ".1");
                            File.Delete(DB.PATH_DATA + FILENAME + ".2");
                            CheckFile();

                            // Reloading childs with resetting the applist
                            parent.ReloadChild();
                        }
                    }
                    break;
                default:
                    throw new Exception($"Unknown key:{key}");
            }
        }

        private void RestoreWebAppforOSU()
        {
            FSLogger.Error("");
            Singleton<OSUpgradeUtil>.GetInstance().StartRestore();

            try
            {
                runTitles = Singleton<RunTitleCache>.GetInstance().GetRunTitles();
                List<string> copiedAppList = new List<string>(applist);
                // The extra count taken here keeps the total above zero while requests are still
                // being issued, so an early callback cannot finish the restore; EndRestoreCall
                // below removes it. With no run titles, icons are downloaded straight away and
                // FinishRestore is not called.
                if (runTitles != null && runTitles.Count != 0)
                {
                    numOfCall++;
                    foreach (string itemid in copiedAppList)
                    {
                        FSLogger.Error("ITEM " + itemid);
                        if (runTitles.ContainsKey(itemid))
                        {
                            // Counted before each request, so the last RestoreComponent call sees
                            // zero. With no network, GetStoreIdByRunTitle returns before sending
                            // and takes its count back down.
                            numOfCall++;
                            FSLogger.Debug($"numOfCall: {numOfCall}");
                            GetStoreIdByRunTitle(itemid);
                        }
                    }

                    EndRestoreCall();
                }
                else
                {
                    DownloadRestoredIcon downloader = new DownloadRestoredIcon();
                    downloader.RequestDownloadRestoredIcon(applist);
                }
            }
            catch (Exception e)
            {
                FSLogger.Debug($"Exception: {e}");
            }
        }

        private void GetStoreIdByRunTitle(string oldId)
        {
            FSLogger.Debug(@"Call API: " + oldId + ", " + runTitles[oldId]);

            if (Common.FSNetworkUtil.FlagNetworkConnected() == false)
            {
                EndRestoreCall();
                return;
            }

            global::Tizen.TV.DownloadableApplications.AppManager am = new global::Tizen.TV.DownloadableApplications.AppManager();

            global::Tizen.TV.DownloadableApplications.AppManager.RequestStoreidHandler cb = RequestStoreIdNotify;
            // The old ID is copied into unmanaged memory and passed as user data, so
            // RequestStoreIdNotify can tell which item each answer belongs to.
            IntPtr pt = global::System.Runtime.InteropServices.Marshal.StringToHGlobalAnsi(oldId);
            am.RequestStoreidByRuntitle(runTitles[oldId], "", cb, pt);
        }

        /// <summary>
        /// Example: two matching items raise the count to 3. The final call in RestoreWebAppforOSU
        /// drops it to 2, and each RestoreComponent takes one more, so the second answer reaches 0
        /// and finishes the restore.
        /// </summary>
        private void EndRestoreCall()
        {
            numOfCall--;
            if (numOfCall == 0)
            {
                Singleton<OSUpgradeUtil>.GetInstance().FinishRestore();

                DownloadRestoredIcon downloader = new DownloadRestoredIcon();
                downloader.RequestDownloadRestoredIcon(applist);
            }
        }

        private void RequestStoreIdNotify(string storeId, Tizen.TV.DownloadableApplications.AppManager.AppStatus appStatus, string eTag, IntPtr userData)
        {
            string oldId = global::System.Runtime.InteropServices.Marshal.PtrToStringAnsi(userData);
            FSLogger.Error($"oldId: {oldId}, newId: {storeId}, {appStatus}");

            // A Ready status sends the same request again without changing the count. Any other
            // status moves the list change onto the event queue.
            if (appStatus == Tizen.TV.DownloadableApplications.AppManager.AppStatus.Ready)
            {
                GetStoreIdByRunTitle(oldId);
            }
            else
            {
                FSEventManager.Send<FSEventManager.Object>(delegate (FSEventManager.Object obj)
                {
                    RestoreComponent(oldId, storeId);
                }, null, Priority.Normal);
            }
        }

        /// <summary>
        /// The browser entry is replaced by a web app component placed after the item that preceded
        /// it, with an empty string when it is first or not found. Other items are renamed only
        /// when the ID changes, and an empty store ID removes the item.
        /// </summary>
        private void RestoreComponent(string oldId, string storeId)
        {
            AppListManager applistManager = new AppListManager();
            if (!string.IsNullOrEmpty(storeId))
            {
                string newId = Component.ComponentID("d/webapp", storeId);
                if (oldId.Equals("org.tizen.browser"))
                {
                    int idx = applist.FindIndex(n => n == oldId);
                    string prevComponent = string.Empty;
                    if (idx > 0)
                    {
                        prevComponent = applist[idx - 1];
                    }

                    applistManager.InsertComponent(prevComponent, newId);
                    applistManager.RemoveComponent(oldId);
                }
                else
                {
                    if (newId.Equals(oldId) == false)
                    {
                        applistManager.RenameComponent(oldId, newId);
                    }
                }
            }
            else
            {
                applistManager.RemoveComponent(oldId);
            }

            // This is the same countdown as in EndRestoreCall: whichever answer arrives last
            // finishes the restore and downloads icons for the current list.
            numOfCall--;
            if (numOfCall == 0)
            {
                Singleton<OSUpgradeUtil>.GetInstance().FinishRestore();

                DownloadRestoredIcon downloader = new DownloadRestoredIcon();
                downloader.RequestDownloadRestoredIcon(applist);
            }
        }
    }
}
