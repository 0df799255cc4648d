/*
 * Turns launcher and content-browser lifecycle events into KPI log records, sent only when the
 * disclaimer is agreed and the network is up. BPI events are queued to the event manager and
 * handled by a switch that stamps show times, collects quick-setting values, and sends hide or
 * content-browser KPIs through KPIManager. Hide reports need both a hide reason and the hiding
 * flag, which arrive as separate events, so whichever comes second triggers the send. Two marker
 * files under DB.PATH_DATA keep first-use timing across restarts: one holds the first start time
 * in ticks, the other shows that the first content-browser entry was already reported. Start time
 * is written at construction, when ME_STATUS turns OFF and when the disclaimer is agreed.
 */
using System;
using System.Collections.Generic;
using Tizen.TV.Service.CoBA.BPI;
using Tizen.TV.Service.CoBA.Core.Util;
using Tizen.TV.Service.CoBA.Common;
using Tizen.TV.Logger;
using System.Web;

namespace Tizen.TV.Service.CoBA.Core
{
    public sealed class KPILogger : Common.Singleton<KPILogger>, OnBPIListener, IConfigStrListener, Util.IDisclaimerChangedListener
    {
        private static readonly string SERVICE_NAME = FSSystemProperty.TizenYear + "_smarthub";
        /// <summary>
        /// Arithmetic only: a TizenYear of "23" gives 2000 + 23 - 1 = 2022; WriteStartTime compares
        /// the clock year against this.
        /// </summary>
        private static readonly int productYear = 2000 + int.Parse(FSSystemProperty.TizenYear) - 1;

        /// <summary>
        /// Raw value from the previous SetInReference call, kept to detect two "resume" values in a
        /// row.
        /// </summary>
        private string beforeInref = "";
        /// <summary>
        /// Mapped short code copied into every KPIData by Send; stays null until a recognised value
        /// arrives.
        /// </summary>
        private string inReference = null;

        private static readonly string FILE_FIRST_TIME_NAME = ".saveFirstTime";
        private static readonly string FILE_ENTER_CB_NAME = ".firstEnterCB";

        //for LauncherShow
        private DateTime lastShowTime = DateTime.Now;

        //for PreviewShow
        private DateTime lastFocusedTime = DateTime.Now;

        //for ContentBrowser
        private DateTime lastCBShowTime = DateTime.Now;

        //for PreviewFirst
        private Component lastFocusedLauncherComp = null;
        /// <summary>
        /// In-memory shortcut so the marker file for the first content-browser entry is not checked
        /// again once handled in this process.
        /// </summary>
        private bool isEnterCB = false;

        /// <summary>
        /// Set by LAUNCHER_HIDING and cleared only after a hide KPI is sent; works together with
        /// hideReason as a two-part trigger.
        /// </summary>
        private bool isHiding = false;
        private string hideReason = null;

        private Component selectedComp = null;

        /// <summary>
        /// Quick-setting values taken at launcher show, reported beside the values at hide time.
        /// </summary>
        private string settingValuesOnShow = null;

        private KPILogger()
        {
            // Registration in the constructor ties this instance to BPI events, disclaimer changes
            // and ME_STATUS changes for its whole lifetime; the finalizer removes the same three
            // registrations.
            using (new CheckTime("KPILogger", ".ctor"))
            {
                BPIFactory.GetInstance().RegisterEvent(this);
                Disclaimer.GetInstance().RegisterEventHandler(this);
                FSConfigAdapter.GetInstance().RegisterConfigStrChanged(FSConfigAdapter.StrKey.ME_STATUS, this);
                WriteStartTime();
            }
        }

        ~KPILogger()
        {
            BPIFactory.GetInstance().UnregisterEvent(this);
            Disclaimer.GetInstance().UnregisterEventHandler(this);
            FSConfigAdapter.GetInstance().UnregisterConfigStrChanged(FSConfigAdapter.StrKey.ME_STATUS, this);
        }

        internal static void ReleaseInstance()
        {
            KPILogger instance = GetInstance();
            if (instance != null)
            {
                instance = null;
            }
        }

        /// <summary>
        /// Records a component as the launcher focus only when its parent is the app layer or
        /// system layer; other components leave the focus and preview timer unchanged.
        /// </summary>
        internal void SetCurFocusedComp(Component comp)
        {
            if (comp.Parent == null)
            {
                FSLogger.Error("Parent == null");
                return;
            }

            if (comp.Parent.ClassID == ComponentAppLayerBase.CLASS_ID || comp.Parent.ClassID == ComponentSystemLayerBase.CLASS_ID)
            {
                FSLogger.Debug("Set Current Launcher Component: " + comp.ID);
                lastFocusedLauncherComp = comp;
                lastFocusedTime = DateTime.Now;
            }
        }

        /// <summary>
        /// A non-null clickedComp is passed on only to the live TV accelerator KPI as the selected
        /// component.
        /// </summary>
        internal void SetHideReason(string reason, Component clickedComp)
        {
            hideReason = reason;
            selectedComp = clickedComp;
        }

        void IConfigStrListener.OnChange(FSConfigAdapter.StrKey key, string changedValue)
        {
            // Only an "OFF" ME_STATUS value triggers the start-time write; other keys and values
            // are ignored.
            if (key == FSConfigAdapter.StrKey.ME_STATUS && changedValue != null && changedValue == "OFF")
            {
                WriteStartTime();
            }
        }

        void IDisclaimerChangedListener.OnDisclaimerChanged(object arg)
        {
            bool disclaimerAgree = Disclaimer.GetInstance().IsDisclaimerAgreeDefault();
            if (disclaimerAgree == false)
            {
                return;
            }
            WriteStartTime();
        }

        private void WriteStartTime()
        {
            // The first-time file is written at most once; after it exists, later calls do
            // nothing.
            if (!FSFile.Exists(DB.PATH_DATA + FILE_FIRST_TIME_NAME))
            {
                try
                {
                    FSLogger.Debug("Start Time : " + DateTime.Now.ToString());

                    // While the clock reads a year before productYear, nothing is written and no
                    // error is raised, so a later trigger can still create the file.
                    if (DateTime.Now.Year >= productYear)
                    {
                        using (FSStreamWriter writer = new FSStreamWriter(DB.PATH_DATA + FILE_FIRST_TIME_NAME))
                        {
                            writer.WriteLine(DateTime.Now.Ticks.ToString());
                        }
                    }
                }
                catch (Exception e)
                {
                    FSLogger.Exception(e);
                }
            }
        }

        /**
         * BPI interface
         */
        void OnBPIListener.OnBPIEvent(BPIEvent e)
        {
            // Handling is queued with normal priority rather than run on the caller's thread, so
            // all field updates happen in OnBPIEventOnMainThread.
            FSEventManager.Send((FSEventManager.Object o) =>
            {
                OnBPIEventOnMainThread(e);
            }, null, FSEventManager.Priority.NOR);
        }

        private void OnBPIEventOnMainThread(BPIEvent e)
        {
            FSLogger.Debug(string.Format("[Event Received] {0}", e));

            switch (e)
            {
                case BPIEvent.LAUNCHER_SHOW:
                    // A new show clears any hide state left from earlier, and re-setting the
                    // remembered focus restarts the preview timer from this show.
                    hideReason = null;
                    selectedComp = null;
                    lastShowTime = DateTime.Now;
                    if (lastFocusedLauncherComp != null)
                    {
                        SetCurFocusedComp(lastFocusedLauncherComp);
                    }
                    GetQuickSettingValues(out settingValuesOnShow); 
                    break;
                // A hide is split into two events: LAUNCHER_HIDING sets the flag and a *_HIDE or
                // EXIT event sets the reason. Each calls SendHideKPIEvent, and only the call that
                // finds both set sends anything.
                case BPIEvent.LAUNCHER_HIDING:
                    isHiding = true;
                    SendHideKPIEvent();
                    break;
                case BPIEvent.LAUNCHER_TIMEOUT_HIDE:
                    SetHideReason("timeout", null);
                    SendHideKPIEvent();
                    break;
                case BPIEvent.LAUNCHER_HUB_KEY_HIDE:
                    SetHideReason("smarthub", null);
                    SendHideKPIEvent();
                    break;
                case BPIEvent.LAUNCHER_RETURN_KEY_HIDE:
                    SetHideReason("return", null);
                    SendHideKPIEvent();
                    break;
                case BPIEvent.LAUNCHER_EXIT:
                    SetHideReason("exit", null);
                    SendHideKPIEvent();
                    break;
                case BPIEvent.CB_SHOW:
                    // The content-browser show KPI reads hideReason before it is cleared here.
                    SendShowCBKPIEvent();
                    hideReason = null;
                    break;
                case BPIEvent.CB_HIDE:
                    SendHideCBKPIEvent();
                    hideReason = null;
                    break;
                default:
                    break;
            }
        }

        public void SetInReference(string str)
        {
            // Null or empty input changes nothing, not even beforeInref.
            if (!string.IsNullOrEmpty(str))
            {
                FSLogger.Debug("before:" + beforeInref + " / now:" + str);

                // Unlisted values leave inReference at its previous code. Example: "smarthub_key"
                // gives "shkey"; a following "resume" keeps "shkey"; a second "resume" in a row
                // gives "rtkey".
                switch (str)
                {
                    case "booting":
                    case "cold_booting":
                        inReference = "astart";
                        break;
                    case "smarthub_key":
                        inReference = "shkey";
                        break;
                    case "source_key":
                        inReference = "srckey";
                        break;
                    case "no_sign_popup":
                        inReference = "srcui";
                        break;
                }

                if (beforeInref == "resume" && str == "resume")
                {
                    inReference = "rtkey";
                }

                beforeInref = str;

                FSLogger.Debug("KPI inReference:" + inReference);
            }
        }

        internal void Send(KPIData data)
        {
            // The disclaimer and network checks run on every call, so events that occur while
            // either fails are dropped, not queued.
            bool disclaimerAgree = Disclaimer.GetInstance().IsDisclaimerAgreeDefault();
            FSLogger.Debug($"agreed : {disclaimerAgree}");
            if (disclaimerAgree == false)
            {
                FSLogger.Debug("KPI block duo to not agreed.");
                return;
            }
            if (!FSNetworkUtil.FlagNetworkConnected())
            {
                FSLogger.Debug("KPILogger Network connect fail");
                return;
            }
            FSLogger.Debug("KPILogger Send");
            data.InReference = inReference;
            // The event name, category and description come from the KPIData itself, keyed by its
            // TcName.
            data.GetEventInformation(data.TcName, out string eventName, out string category, out string desc);

            try
            {
                SendEvent(eventName, category, desc);
            }
            catch (Exception e)
            {
                FSLogger.Exception(e);
            }
        }
        private void SendEvent(string eventName, string category, string desc)
        {
            // The logger call runs on a parallel task; exceptions inside it are caught and logged
            // there, so they never reach Send.
            FSParallelThread.Task(o =>
            {
                FSLogger.Debug("SendEvent Run");
                try
                {
                    FSLogger.Debug("SERVICE_NAME:" + SERVICE_NAME + " / eventName:" + eventName + " / category:" + category + " / desc:" + desc);
                    Tizen.TV.Logger.Logger.AddEventLogSync(SERVICE_NAME, eventName, category, desc);
                }
                catch (LoggerException e)
                {
                    FSLogger.Debug("MESSAGE " + e);
                }
                catch (Exception e)
                {
                    FSLogger.Exception(e);
                }

                return null;
            }, null, false, 5000);
        }

        private void SendHideKPIEvent()
        {
            // Returns quietly until both parts of the hide are present; see the LAUNCHER_HIDING
            // case.
            if (hideReason == null || isHiding == false)
            {
                return;
            }

            // Without a focused launcher component nothing is sent, and isHiding and hideReason
            // stay set.
            if (lastFocusedLauncherComp == null)
            {
                return;
            }

            //Launcher KPI
            double durationLauncher = DateTime.Now.Subtract(lastShowTime).TotalSeconds;
            // Durations are truncated when cast to int below: 12.9 seconds is reported as 12.
            double durationPreview = DateTime.Now.Subtract(lastFocusedTime).TotalSeconds;
            FSLogger.Debug(string.Format("F/S is HIDE (reason {0}, duration launcher {1}, duration preview {2}).", hideReason, durationLauncher, durationPreview));

            GetLauncherInfo(out string cInfoList, out string cTypeList);
            GetPreviewInfo(lastFocusedLauncherComp, out string aInfoList, out string aTypeList);
            KPIManager.SendSmartHubLauncher((int)durationLauncher, hideReason, lastFocusedLauncherComp, cInfoList, cTypeList);

            // Focus on a live TV tile whose ID starts with the RF or HDMI prefix sends the live TV
            // accelerator KPI; any other focus sends the general accelerator KPI with
            // quick-setting values from show and hide.
            if (lastFocusedLauncherComp != null && (lastFocusedLauncherComp.ID.StartsWith("s/livetv@RF") == true ||
                lastFocusedLauncherComp.ID.StartsWith("s/livetv@HDMI") == true))
            {
                KPIManager.SendHubLiveTvAccelerator((int)durationPreview, hideReason, lastFocusedLauncherComp, aInfoList, aTypeList, selectedComp);
            }
            else
            {
                GetQuickSettingValues(out string settingValuesOnHide);
                KPIManager.SendHubAccelerator((int)durationPreview, hideReason, lastFocusedLauncherComp, aInfoList, aTypeList,
                    settingValuesOnShow, settingValuesOnHide);
            }

            // Clearing both parts ensures one hide report per launcher hide, even though several
            // hide events can arrive.
            isHiding = false;
            hideReason = null;
        }

        private void SendShowCBKPIEvent()
        {
            lastCBShowTime = DateTime.Now;
            KPIManager.SendShowContentBrowser(lastFocusedLauncherComp, hideReason);

            // The first-entry KPI is sent at most once per device: the marker file persists across
            // restarts, and isEnterCB spares the file check within this process.
            if (isEnterCB == false)
            {
                if (FSFile.Exists(DB.PATH_DATA + FILE_ENTER_CB_NAME) == false) //First enter content browser after launching
                {
                    long firstTime = 0L;
                    if (FSFile.Exists(DB.PATH_DATA + FILE_FIRST_TIME_NAME) == true)
                    {
                        try
                        {
                            using (FSStreamReader reader = new FSStreamReader(DB.PATH_DATA + FILE_FIRST_TIME_NAME))
                            {
                                firstTime = long.Parse(reader.ReadLine());
                            }
                        }
                        catch (Exception e)
                        {
                            FSLogger.Exception(e);
                        }
                    }
                    else
                    {
                        // Returning here writes no marker and leaves isEnterCB false, so the next
                        // content-browser show tries again.
                        FSLogger.Error("start time file is not created!!!");
                        return;
                    }

                    // If parsing failed, firstTime stays 0 and no first-entry KPI is sent, but the
                    // marker is still written below. Example: start ticks from 90 seconds ago give
                    // a duration of 90.
                    if (firstTime > 0L)
                    {
                        DateTime firstDateTime = new DateTime(firstTime);
                        double duration = DateTime.Now.Subtract(firstDateTime).TotalSeconds;
                        KPIManager.SendFirstEnterContentBrowser((int)duration);
                    }

                    try
                    {
                        using (FSStreamWriter writer = new FSStreamWriter(DB.PATH_DATA + FILE_ENTER_CB_NAME))
                        {
                            writer.WriteLine("Done");
                        }
                    }
                    catch (Exception e)
                    {
                        FSLogger.Exception(e);
                    }

                    isEnterCB = true;
                }
            }
        }

        private void SendHideCBKPIEvent()
        {
            // Measured from the most recent CB_SHOW; before any show, lastCBShowTime is the
            // construction time.
            double duration = DateTime.Now.Subtract(lastCBShowTime).TotalSeconds;
            KPIManager.SendHideContentBrowser(lastFocusedLauncherComp, hideReason, (int)duration);
            KPIManager.SendContentBrowserLanding(lastCBShowTime.ToString(), DateTime.Now.ToString(), (int)duration);
        }

        private void GetLauncherInfo(out string cTypeList, out string cInfoList)
        {
            cTypeList = "";
            cInfoList = "";

            // Walks the system layer, then the app layer, taking every child of each component
            // found; entries are joined with "|".
            string[] layers = new string[] { "s/system.layer", "s/app.layer" };
            AppListManager appListMgr = new AppListManager(null);
            foreach (string id in layers)
            {
                List<Component> foundComps = new List<Component>();
                appListMgr.GetComponents(id, ref foundComps);
                foreach (Component comp in foundComps)
                {
                    foreach (Component child in comp.ChildAll())
                    {
                        if (cTypeList.Length > 0)
                        {
                            cTypeList += "|";
                            cInfoList += "|";
                        }
                        cTypeList += child.ContentType();
                        // URL-encoding turns any "|" inside the info text into an escape, so the
                        // separator stays unambiguous. The type text is not encoded.
                        cInfoList += HttpUtility.UrlEncode(child.ContentInfo());
                    }
                }
            }
            
            FSLogger.Debug("ContentTypeList " + cTypeList);
            FSLogger.Debug("ContentInfoList " + cInfoList);
        }

        private void GetPreviewInfo(Component parent, out string aTypeList, out string aInfoList)
        {
            aTypeList = "";
            aInfoList = "";
            // Two levels deep: the parent's layers, then each layer's children. Only visible
            // components are listed, and a null child list is skipped.
            List<Component> layers = parent.ChildAll();
            if (layers == null)
            {
                return;
            }

            foreach (Component layer in layers)
            {
                List<Component> comps = layer.ChildAll();
                if (comps == null)
                {
                    continue;
                }

                foreach (Component comp in comps)
                {
                    if (comp.Visible)
                    {
                        if (aTypeList.Length > 0)
                        {
                            aTypeList += "|";
                            aInfoList += "|";
                        }
                        aTypeList += comp.AcceleratorType();
                        aInfoList += HttpUtility.UrlEncode(comp.AcceleratorInfo());
                    }
                }
            }

            FSLogger.Debug("AcceleratorTypeList " + aTypeList);
            FSLogger.Debug("AcceleratorInfoList " + aInfoList);
        }

        private void GetQuickSettingValues(out string values)
        {
            values = "";

            AppListManager appListMgr = new AppListManager(null);
            List<Component> foundCompsSetting = new List<Component>();
            appListMgr.GetComponents("s/setting", ref foundCompsSetting);
            // Only the first "s/setting" component is read; its children's visible tiles make up
            // the "|"-joined, URL-encoded value list.
            if (foundCompsSetting?.Count == 0)
            {
                return;
            }

            List<Component> comps = foundCompsSetting[0].ChildAll();
            foreach(Component comp in comps)
            {
                List<Component> compsTiles = comp.ChildAll();
                foreach (Component compTile in compsTiles)
                {
                    if (compTile.Visible)
                    {
                        if (values.Length > 0)
                        {
                            values += "|";
                        }
                        values += HttpUtility.UrlEncode(compTile.AcceleratorInfo());
                    }
                }
            }

            FSLogger.Debug($"QuickSettingValues '{values}'");
        }
    }
}
