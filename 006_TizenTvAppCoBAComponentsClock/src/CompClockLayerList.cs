/*
 * Builds and maintains the list of clock preview children in the clock layer. The constructor
 * sends the first placement subitems request, and its reply arrives in OnCompleteItemJsonDic. An
 * empty reply is retried through a timer while retries remain. Any other reply is stored, starts
 * image downloads, rewrites the show queue from its installed entries and makes the parent reload
 * and redraw. GetItems builds the child ids from the LCC file list and the shared show queue,
 * falls back to a default clock and moves the last focused preview to the front. A change to the
 * notification queue or the preinstalled apps list either repeats the request or adds to the show
 * queue.
 */
using System.Collections.Generic;
using System;
using Newtonsoft.Json.Linq;
using Tizen.TV.Service.CoBA.BPI;
using Tizen.TV.Service.CoBA.BPI.Library;
using Tizen.TV.Service.CoBA.Common;
using Tizen.TV.Service.CoBA.Core;

namespace Tizen.Tv.App.CoBA.Components.Clock
{
    /// <summary>
    /// Callback contract for a finished placement subitems request; each key is handled as an app
    /// id and each value as that subitem's JSON.
    /// </summary>
    public interface ISubItemsRequestListener
    {
        void OnCompleteItemJsonDic(Dictionary<string, string> result);
    }

    /// <summary>
    /// The class implements each listener interface that it hands to the request manager, the
    /// config adapter and the timer, so every reply comes back into this one instance.
    /// </summary>
    public sealed class CompClockLayerList : ComponentCache, ISubItemsRequestListener, IConfigStrListener, ITimer,
        FSCielDataManager.ICielDataChangedListener
    {
        private Component parent = null;
        private static readonly uint TIMER_DELAY = 3000;
        /// <summary>
        /// Sets the starting value of requestRetry: at most this many repeated requests follow an
        /// empty reply.
        /// </summary>
        private static readonly int RETRY_COUNT = 3;
        /// <summary>
        /// Decreases by one for each empty reply that starts the timer; a request restarted from
        /// OnChange does not lower it.
        /// </summary>
        private int requestRetry = 0;
        /// <summary>
        /// Child component ids, rebuilt from scratch on each GetItems call; ComponentList hands out
        /// this same list object.
        /// </summary>
        private List<string> checkChildAppList = null;
        private ClockHttpRequestManager httpRequest = ClockHttpRequestManager.Instance;

        private CSTimer requestTimer = null;
        private FSPackageInstaller packageInstaller = null;

        public CompClockLayerList(Component parent)
        {
            FSLogger.Debug();

            checkChildAppList = new List<string>();
            packageInstaller = new FSPackageInstaller();
            // Sends the first placement request and passes this instance for both listener
            // arguments; the result is handled in OnCompleteItemJsonDic.
            httpRequest.GetPlacementSubitems(this, this);
            this.parent = parent;
            requestTimer = BPIFactory.GetInstance().GetLibrary().GetTimer(TIMER_DELAY);
            requestTimer.SetHandler(this);

            requestRetry = RETRY_COUNT;

            // Registers for the two config keys that OnChange handles; the finalizer unregisters
            // both of them.
            FSConfigAdapter.GetInstance().RegisterConfigStrChanged(FSConfigAdapter.StrKey.NSP_NOTI_ITEM_QUEUE, this);
            FSConfigAdapter.GetInstance().RegisterConfigStrChanged(FSConfigAdapter.StrKey.PREINSTALLED_APPS_LIST, this);
        }

        ~CompClockLayerList()
        {
            FSLogger.Info("CompClockLayerList Destructor");
            FSConfigAdapter.GetInstance().UnregisterConfigStrChanged(FSConfigAdapter.StrKey.PREINSTALLED_APPS_LIST, this);
            FSConfigAdapter.GetInstance().UnregisterConfigStrChanged(FSConfigAdapter.StrKey.NSP_NOTI_ITEM_QUEUE, this);
        }

        public override bool GetItems(out string[] items)
        {
            // Refine scan childAppList + add lccList
            checkChildAppList.Clear();
            List<string> lccList;
            Singleton<DataManager>.GetInstance().ReadFileLCCList(out lccList);

            // Each LCC entry and, after it, each show-queue entry becomes a preview component id;
            // duplicates are not filtered, so an id found in both sources appears twice.
            foreach (var lcc in lccList)
            {
                FSLogger.Error("LCCList item: " + lcc);
                checkChildAppList.Add(Component.ComponentID(CompClockPreview.CLASS_ID, lcc));
            }

            // Add child from ShowQueue
            foreach (var showItem in Singleton<DataManager>.GetInstance().GetClockShowQueue())
            {
                FSLogger.Info("GetClockShowQueue item: " + showItem);
                checkChildAppList.Add(Component.ComponentID(CompClockPreview.CLASS_ID, showItem));
            }

            // Example: an empty LCC list and an empty show queue leave exactly one child, the
            // preview id for instance "clock".
            if (checkChildAppList.Count == 0)
            {
                FSLogger.Info("no child app, add default clock");
                checkChildAppList.Add(Component.ComponentID(CompClockPreview.CLASS_ID, "clock"));
            }

            FSLogger.Info($"ComponentList checkChildAppList.Count : {checkChildAppList.Count}");

            // The last focus values come from the AoD state config. Example: with children [A, B,
            // C], a clock content focus and B as the last preview focus, the list becomes [B, A,
            // C].
            LastFocusId(out var lastCotnentFocus, out var lastPreviewFocus);
            if (IsExistedPreviewFocusId(lastCotnentFocus, lastPreviewFocus))
            {
                checkChildAppList.Remove(lastPreviewFocus);
                checkChildAppList.Insert(0, lastPreviewFocus);
                FSLogger.Info("Refine for last preview focusing done.");
            }

            // On an exception items is set to null, and the method still returns true.
            try
            {
                var componentList = ComponentList();
                items = componentList.ToArray();
                FSLogger.Debug($"GetItems componentList count : {componentList.Count}");
            }
            catch (Exception e)
            {
                items = null;
                FSLogger.Exception(e);
            }

            return true;
        }

        /// <summary>
        /// Returns true only when the content focus is non-empty, contains the clock class id, and
        /// the preview id exactly equals one of the rebuilt child ids.
        /// </summary>
        private bool IsExistedPreviewFocusId(string lastCotnentFocus, string lastPreviewFocus)
        {
            if (!string.IsNullOrEmpty(lastCotnentFocus))
            {
                if (lastCotnentFocus.Contains(CompClock.CLASS_ID))
                {
                    FSLogger.Info("lastCotnentFocus is clock.");
                    var lastId = lastPreviewFocus;

                    foreach (var checkChild in checkChildAppList)
                    {
                        if (checkChild == lastId)
                        {
                            FSLogger.Info("lastPreviewFocus founded: " + lastId);
                            return true;
                        }
                    }
                }
            }

            return false;
        }

        public void OnCompleteItemJsonDic(Dictionary<string, string> result)
        {
            FSLogger.Debug($"ComponentList result.Count : {result.Count}");
            // Only an empty result with retries left restarts the timer, which makes OnTimer
            // repeat the request. Once the retries are used up, an empty result takes the else
            // branch like any other result.
            if (result.Count == 0 && requestRetry > 0)
            {
                FSLogger.Error($"requestTimer start requestRetry: {requestRetry}");
                requestRetry--;
                requestTimer.Stop(true);
                requestTimer.Start();
            }
            else
            {
                // The subitems must be stored before the event is posted, because
                // ProcessDownloadSubitemImages reads them back from DataManager rather than from
                // result.
                Singleton<DataManager>.GetInstance().SetSubitemsJsonDic(result);
                FSEventManager.Send((o) =>
                {
                    // Download images
                    ProcessDownloadSubitemImages();

                }, null);

                UpdateChildAppList(result);

                // The parent is redrawn here, and again by the event that UpdateChildAppList
                // posts.
                parent.UpdateAll();
            }
        }

        /// <summary>
        /// Keeps only the keys whose package is installed, in the dictionary's order. If at least
        /// one is installed, those keys replace the show queue and the installed-list file. If none
        /// are, both stay as they were. In either case a reload of the parent's children is posted.
        /// </summary>
        private void UpdateChildAppList(Dictionary<string, string> dic)
        {
            FSLogger.Info($"UpdateChildAppList dic.Count : {dic.Count}");
            List<string> installedItems = new List<string>();

            // refine
            foreach (var item in dic)
            {
                FSLogger.Info("UpdateChildAppList app id: " + item.Key);

                if (packageInstaller.IsInstalled(item.Key))
                {
                    installedItems.Add(item.Key);
                }
            }

            if (installedItems.Count > 0)
            {
                FSLogger.Info($"installedItems.Count {installedItems.Count}");

                // clock 프리뷰는 웹에서 내려온 리스트를 기준으로만 출력을 해야 함(기존처럼 PackageInfo로 검색한 결과로 출력하면 안됨)
                // OnCompleteItemJsonDic 에서만 동작하되 자체 조건이 더 까다로우니 건너 뛰지 않도록 해야 한다.
                // 아래 처럼 강제로 설치된 리스트로 웹패치 혹은 사전설치 리스트를 보정하는 코드가 반드시 OnCompleteItemJsonDic에서 진행되야 한다.
                Singleton<DataManager>.GetInstance().SetClockShowQueue(installedItems);
                FSLogger.Info("Refine SetClockShowQueue for installedItems from placement info");
                Singleton<DataManager>.GetInstance().WriteFileInstalledList(installedItems);
            }

            // Reloading and redrawing the children run later in a posted event, timed under the
            // name "ReloadChild".
            FSEventManager.Send((o) =>
            {
                using (new CheckTime("ReloadChild"))
                {
                    parent.ReloadChild();
                    parent.UpdateAll();
                }

            }, null);
        }

        /// <summary>
        /// Returns the field itself, not a copy, so any change a caller makes to the result also
        /// changes checkChildAppList.
        /// </summary>
        private List<string> ComponentList()
        {
            FSLogger.Debug($"ComponentList checkChildAppList.Count : {checkChildAppList.Count}");
            return checkChildAppList;
        }

        /// <summary>
        /// A non-empty notification-queue value restarts the timer, so the subitems are fetched
        /// again. A non-empty preinstalled-list value that exactly equals one of the listed ids is
        /// added to the show queue, and the parent reloads and redraws right away. Any other key or
        /// an empty value is only logged.
        /// </summary>
        public void OnChange(FSConfigAdapter.StrKey key, string changedValue)
        {
            FSLogger.Info($"OnChange key:{key}, changedValue:{changedValue}");
            if (FSConfigAdapter.StrKey.NSP_NOTI_ITEM_QUEUE == key && !string.IsNullOrEmpty(changedValue))
            {
                FSLogger.Info("requestTimer start");
                requestTimer.Stop(true);
                requestTimer.Start();
            }

            FSLogger.Info($"current GetClockShowQueue count : {Singleton<DataManager>.GetInstance().GetClockShowQueue().Count}");
            if (FSConfigAdapter.StrKey.PREINSTALLED_APPS_LIST == key && !string.IsNullOrEmpty(changedValue))
            {
                if (changedValue == "3201904018125" ||
                  changedValue == "3201901017769" ||
                  changedValue == "3201903017934" ||
                  changedValue == "3201903017935" ||
                  changedValue == "3201903018083" ||
                  changedValue == "3201904018184" ||
                  changedValue == "3201912019830" ||
                  changedValue == "3201912019833")
                {
                    Singleton<DataManager>.GetInstance().AddClockShowQueueForPreinstall(changedValue);
                    FSLogger.Info("AddClockShowQueueForPreinstall for " + changedValue);
                    parent.ReloadChild();
                    FSLogger.Info("ReloadChild for " + changedValue);
                    parent.UpdateAll();
                    FSLogger.Info("UpdateAll for " + changedValue);
                }
            }
        }

        /// <summary>
        /// Repeats the placement request. Its reply goes back to OnCompleteItemJsonDic, which may
        /// start the timer again while retries remain.
        /// </summary>
        public bool OnTimer()
        {
            FSLogger.Info("OnTimer request GetPlacementSubitems again");
            httpRequest.GetPlacementSubitems(this, this);
            return false;
        }

        /// <summary>
        /// Only logs the change; no state is updated.
        /// </summary>
        public void OnDataUpdate(FSCielDataManager.APIType e, string data)
        {
            FSLogger.Info($"OnDataUpdate APIType: {e}, data: {data}");
        }

        /// <summary>
        /// For each stored subitem with non-empty JSON, reads item_detail.item_url.icon, fills the
        /// size placeholders and asks the request manager to download the image under the subitem
        /// id. Example: "x/{w}x{h}.png" becomes "x/1080x1920.png". If any key on that path is
        /// missing, an exception is thrown out of this method, and entries after it are not
        /// processed.
        /// </summary>
        private void ProcessDownloadSubitemImages()
        {
            Dictionary<string, string> subitemsDict = Singleton<DataManager>.GetInstance().GetSubitemsJsonDic();
            foreach (KeyValuePair<string, string> element in subitemsDict)
            {
                var id = element.Key;
                var subitemJson = element.Value;
                FSLogger.Debug("ProcessDownloadSubitemImages id(key) : " + id + " subitemJson : " + subitemJson);

                string previewImageUrl = null;

                if (!string.IsNullOrEmpty(subitemJson))
                {
                    JObject jObject = JObject.Parse(subitemJson);
                    previewImageUrl = jObject["item_detail"]["item_url"]["icon"].ToString();
                    previewImageUrl = previewImageUrl.Replace("{w}", "1080");
                    previewImageUrl = previewImageUrl.Replace("{h}", "1920");

                    httpRequest.RequestDownloadImage(id, previewImageUrl);

                    FSLogger.Debug("ProcessDownloadSubitems id(key) : " + id + " previewImageUrl : " + previewImageUrl);
                }
            }
        }

        /// <summary>
        /// Both outputs default to empty strings when the AoD status is empty or lacks the
        /// keys; malformed JSON throws to the caller.
        /// </summary>
        private static void LastFocusId(out string lastFocus, out string lastPreviewFocus)
        {
            lastFocus = "";
            lastPreviewFocus = "";
            FSConfigAdapter.GetInstance().GetConfigStr(FSConfigAdapter.StrKey.AodState, out var aodStatus);
            FSLogger.Info("aodStatus: " + aodStatus);
            if (!string.IsNullOrEmpty(aodStatus))
            {
                // The two keys are read independently, so one output may be set while the other
                // stays empty.
                JObject jObject = JObject.Parse(aodStatus);
                if (jObject != null && jObject["lastFocus"] != null)
                {
                    lastFocus = jObject["lastFocus"].ToString();
                }

                if (jObject != null && jObject["lastPreviewFocus"] != null)
                {
                    lastPreviewFocus = jObject["lastPreviewFocus"].ToString();
                }
            }
            FSLogger.Info("lastFocus: " + lastFocus + ", lastPreviewFocus:" + lastPreviewFocus);
        }
    }
}
