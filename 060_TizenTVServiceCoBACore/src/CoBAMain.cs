/*
 * Drives the home-screen service through its application lifecycle. OnCreate builds the app list,
 * power, BPI and image managers, then starts BPI. On a worker thread it also starts context-aware
 * services and registers for contrast changes. OnAppControlReceived turns launch requests into
 * actions and Vdb entries, OnHide, OnShow and OnResume react to visibility, and OnTerminate
 * releases what OnCreate built. Instance fields carry state between callbacks: flagStart blocks a
 * second OnCreate, cntOnResume decides whether a resume restores focus, and prevContrast links
 * OnHide, OnChange and OnShow so that a contrast change refreshes the app list.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Newtonsoft.Json;
using Tizen.TV.Service.CoBA.Common;
using Tizen.TV.Service.CoBA.BPI;
using Tizen.TV.Service.CoBA.Core;
using Tizen.TV.Service.CoBA.Core.Util;
using Tizen.TV.ContextAware;

namespace Tizen.TV.Service.CoBA.Core
{
    class CoBAMain : BPIMain, IConfigIntListener
    {
        private static readonly uint TIMER_UPDATE = 30000; // 30sec
        /// <summary>
        /// Set by StartBPI and again at the end of OnCreate, even if setup threw, because both try
        /// blocks swallow exceptions; once set, any later OnCreate returns at once. StopBPI clears
        /// it.
        /// </summary>
        private bool flagStart = false;
        private AppListManager alm = null;
        private FSPowerManager powerManager = null;
        private BPIImageManager imageManagerBPI = null;
        /// <summary>
        /// -1 means there is no snapshot yet. OnHide stores the live contrast here, OnChange fills
        /// it while it is still -1, and OnShow compares it against the live value.
        /// </summary>
        private int prevContrast = -1;
        /// <summary>
        /// Counts resumes plus the one CheckPerformance event queued in OnCreate. If that event has
        /// not yet run at the first OnResume, the count is 0, focus is not restored, and the count
        /// becomes 1. If the event already ran, the count is 1 and focus is restored on that first
        /// resume.
        /// </summary>
        private int cntOnResume = 0;

        public string Title
        {
            get
            {
                return "CoreMain";
            }
        }

        /// <summary>
        /// Runs when the event queue reaches the MEDIUM-priority event posted at the start of
        /// OnCreate, not inline. It bumps the resume counter and sets Vdb's Idle key to 1.
        /// </summary>
        void CheckPerformance(FSEventManager.Object obj)
        {
            ++cntOnResume;
            FSLogger.CheckTime("CheckPerformance");
            Singleton<Vdb>.GetInstance().Set(Vdb.IntegerKey.Idle, 1);
        }

        /// <summary>
        /// Setup runs in two independent try blocks. An exception anywhere in the first, for
        /// example in LoadApp, is logged, and StartBPI in the second block still runs.
        /// AppListManager gets initialFocusID before LoadApp, and BPIFactory gets its resource root
        /// before Create.
        /// </summary>
        public void OnCreate()
        {
            FSLogger.Debug("OnCreate");
            using (var c = new CheckTime("OnCreate"))
            {
                FSLogger.Debug("A");
                if (flagStart)
                {
                    FSLogger.Debug("A");
                    return;
                }

                try
                {
                    string reousrePackage = Singleton<ResourceManager>.GetInstance().Path();
                    FSLogger.CheckTime("------------------ OnCreate Start --------------------- BEGIN : resource package: " + reousrePackage);

                    FSEventManager.Send(CheckPerformance, new FSEventManager.Object(0), FSEventManager.Priority.MEDIUM);

                    alm = new AppListManager(null);
                    alm.SetInitialFocusID(initialFocusID);

                    powerManager = new FSPowerManager();

                    BPIFactory.GetInstance().SetResourceRootDir(reousrePackage);
                    BPIFactory.GetInstance().Create();

                    // Worker Thread for time-consuming steps
                    FSParallelThread.Task(o =>
                    {
                        using (new CheckTime("ContextAwareManager.InitService"))
                        {
                            bool ret = ContextAwareManager.InitService();
                            FSLogger.Debug($"ContextAwareManager.InitService {ret}");
                        }

                        // Runs on the worker thread after InitService returns. Until then,
                        // OnChange receives no contrast notifications, and this may happen after
                        // OnCreate has returned.
                        FSConfigAdapter.GetInstance().RegisterConfigIntChanged(FSConfigAdapter.IntKey.BRIGHTNESS_CONTRAST, this);
                        return null;
                    }, null, false, 5000);

                    imageManagerBPI = new BPIImageManager();
                    imageManagerBPI.Create();

                    using (new CheckTime("OnCreate:LoadApp"))
                    {
                        alm.LoadApp();
                    }
                }
                catch (Exception e)
                {
                    FSLogger.Exception(e);
                }

                try
                {
                    FSLogger.Debug("OnCreate End");

                    StartBPI();

                    FSLogger.Debug("OnCreate Done");

                    Singleton<VoiceManager>.GetInstance(); // For client registration
                }
                catch (Exception e)
                {
                    FSLogger.Exception(e);
                }

                flagStart = true;
            }
        }

        /// <summary>
        /// Acts only on BRIGHTNESS_CONTRAST and only while prevContrast is -1. It stores the
        /// opposite of the new value so the next OnShow sees a mismatch: a change to 1 stores 0,
        /// then OnShow reads 1 and calls UpdateAll. A value other than 0 or 1 leaves the field at
        /// -1. Once the field is set, further changes are ignored here.
        /// </summary>
        public void OnChange(FSConfigAdapter.IntKey key, int changedValue)
        {
            switch (key)
            {
                case FSConfigAdapter.IntKey.BRIGHTNESS_CONTRAST:
                    {
                        if (prevContrast == -1)
                        {
                            if (0 == changedValue)
                                prevContrast = 1;
                            else if (1 == changedValue)
                                prevContrast = 0;
                        }
                    }
                    break;
            }

        }

        /// <summary>
        /// Reads every control pair into local flags first, then acts on them in a fixed order:
        /// store-ID add, icon refresh, network and disclaimer messages, then either a perfmon log
        /// save or a JSON save. Early returns skip the later Vdb writes, including CallerAppId.
        /// With a null control, only CallerAppId is stored.
        /// </summary>
        public void OnAppControlReceived(AppControlEventArgs e)
        {
            FSLogger.Debug("OnAppControlReceive: " + e.CallerAppId + "," + e);

            bool iconUpdated = false;
            bool started = false;
            bool networkDisable = false;
            string appId = "";
            string twmId = "";
            int logLinNum = 0;

            // For Bixby Core Tool
            if (e.receivedApp.CallerApplicationId == GetCurrentDefaultAssistantAppID())
                Singleton<Manager.BixbyManager>.GetInstance().Initialize();

            if (null != e.control)
            {
                foreach (KeyValuePair<string, string> kvp in e.control)
                {
                    FSLogger.Debug("OnShow   " + kvp.Key + " = " + kvp.Value);

                    if (kvp.Key == "entry_point")
                    {
                        switch (kvp.Value)
                        {
                            case "no_sign_popup":
                                Singleton<KPILogger>.GetInstance().SetInReference("no_sign_popup");
                                break;

                            case "smarthub_key":
                                Singleton<KPILogger>.GetInstance().SetInReference("smarthub_key");
                                break;

                            case "source_key":
                                Singleton<KPILogger>.GetInstance().SetInReference("source_key");
                                break;

                            case "cold_booting":
                            case "booting":
                                Singleton<KPILogger>.GetInstance().SetInReference("booting");
                                break;
                        }
                    }
                    else if (kvp.Key == "icon_updated")
                    {
                        if (kvp.Value == "1")
                            iconUpdated = true;
                    }
                    else if (kvp.Key.Contains("appId"))
                    {
                        // Matches any key that contains "appId", not just an exact key. If several
                        // keys match, the last one's value wins.
                        appId = kvp.Value;
                        started = true;
                    }
                    else if (kvp.Key == "tnc_show")
                    {
                        if (kvp.Value == "1")
                            networkDisable = true;
                    }
                    else if (kvp.Key == "PERFMON_PATH")
                    {
                        twmId = kvp.Value;
                    }
                    else if (kvp.Key == "PERFMON_LINE_NUM")
                    {
                        // int.Parse throws on a non-numeric value, and nothing here catches it, so
                        // the rest of the request is not processed.
                        logLinNum = int.Parse(kvp.Value);
                    }
                    else if (kvp.Key == "disable_comp")
                    {
                        ControlComponent(e.CallerAppId, kvp.Value, false);
                        // This break ends the whole scan, so pairs after a component request are
                        // never read. Flags set by earlier pairs still take effect below.
                        break;
                    }
                    else if (kvp.Key == "enable_comp")
                    {
                        ControlComponent(e.CallerAppId, kvp.Value, true);
                        break;
                    }
                    else if (kvp.Key == "__COBA_REQUEST_FOCUS_GROUPTAG__")
                    {
                        // Focus is restored later through the event queue. alm may be null by
                        // then, which the null-conditional call tolerates.
                        FSEventManager.Send((FSEventManager.Object o) =>
                        {
                            alm?.SetFocusOnShow();
                        }, null, FSEventManager.Priority.MEDIUM);
                    }
                }

                if (started)
                {
                    Singleton<WebAppCommon>.GetInstance().AddToHomeByStoreId(appId);
                }

                if (iconUpdated)
                {
                    FSEventManager.Send(OnWASIconUpdated, new FSEventManager.Object(null), FSEventManager.Priority.MEDIUM);
                }

                if (networkDisable)
                {
                    // When Show returns true the method stops here. Only otherwise is the
                    // disclaimer tried, and a true result from that also returns.
                    if (Message.Show(Message.Type.NetworkDisable, e.CallerAppId, true))
                    {
                        FSLogger.Debug("NetworkDisable return");
                        return;
                    }

                    if (Message.Show(Message.Type.DisclaimerWarning, e.CallerAppId, true))
                    {
                        FSLogger.Debug("DisclaimerWarning return");
                        return;
                    }
                }

                // Needs both a non-empty path and a positive line count. A request carrying only
                // one of them falls through to the JSON save.
                if (!String.IsNullOrEmpty(twmId) && logLinNum > 0)
                {
                    FSLogger.Debug($"Save Perfmon Log : {twmId}, Line :{logLinNum}");
                    FSLogger.SaveLatestLog(twmId, logLinNum);
                    return;
                }
                else
                {
                    string appControlDataToString = JsonConvert.SerializeObject(e.control);

                    Singleton<Vdb>.GetInstance().Set(Vdb.StringKey.AppControlData, appControlDataToString); // save control data to vdb

                    FSLogger.Debug("OnAppControlReceive    ========= END");
                }
            }

            Singleton<Vdb>.GetInstance().Set(Vdb.StringKey.CallerAppId, e.CallerAppId); // save Caller app id to vdb
        }

        /// <summary>
        /// Returns the voice-client ID when the configured value is empty or the legacy voice-app
        /// ID, and also when reading the config throws. OnAppControlReceived compares the caller
        /// against this result to decide whether to initialize BixbyManager.
        /// </summary>
        private static string GetCurrentDefaultAssistantAppID()
        {
            string currentAppId = "org.tizen.voice-client";

            try
            {
                String vconfAppID;
                FSConfigAdapter.GetInstance().GetConfigStr(FSConfigAdapter.StrKey.VOICE_ASSIST_DEFAULT_APPID, out vconfAppID);
                FSLogger.Debug("vconfAppID: " + vconfAppID);

                // Check legacy appid becuase of vconf key update is delayed in booting time
                if (vconfAppID == "org.tizen.voice-app" || String.IsNullOrEmpty(vconfAppID))
                    vconfAppID = "org.tizen.voice-client"; //default

                currentAppId = vconfAppID;
            }
            catch (global::System.Exception e)
            {
                FSLogger.Exception(e);
            }

            return currentAppId;
        }

        public void OnWASIconUpdated(FSEventManager.Object obj)
        {
            using (new CheckTime("OnWASIconUpdated -> FSWebApp"))
            {
                Singleton<WebAppCommon>.GetInstance().OnWASIconUpdated();
            }
        }

        /// <summary>
        /// Starts the BPI factory before audio feedback; StopBPI stops them in reverse order.
        /// AudioFeedback is touched only when the constructor's audioFeedback flag is true.
        /// </summary>
        private void StartBPI()
        {
            FSLogger.Debug("StartBPI");
            flagStart = true;
            BPIFactory.GetInstance().Start();
            if (audioFeedback)
            {
                Singleton<AudioFeedback>.GetInstance().Start();
            }
        }

        private void StopBPI()
        {
            FSLogger.Debug("StopBPI");
            flagStart = false;
            if (audioFeedback)
            {
                Singleton<AudioFeedback>.GetInstance().Stop();
            }
            BPIFactory.GetInstance().Stop();
        }

        /// <summary>
        /// If the component ID or the caller ID is null or empty, it only logs and returns.
        /// Otherwise it forwards both IDs to ComponentControlManager.
        /// </summary>
        void ControlComponent(string callerId, string compId, bool enable)
        {
            using (var checkTime = new CheckTime($"ControlComponent {compId}, {callerId}, enable :{enable}"))
            {
                if (String.IsNullOrEmpty(compId))
                {
                    FSLogger.Debug("CompID is empty");
                    return;
                }

                if (String.IsNullOrEmpty(callerId))
                {
                    FSLogger.Debug("callerId is empty");
                    return;
                }

                if (enable)
                    Singleton<ComponentControlManager>.GetInstance().MakeComponentEnable(compId, callerId);
                else
                    Singleton<ComponentControlManager>.GetInstance().MakeComponentDisable(compId, callerId);
            }
        }

        /// <summary>
        /// Snapshots the live contrast into prevContrast so that OnShow can detect a change made
        /// while the screen was hidden.
        /// </summary>
        public void OnHide()
        {
            FSLogger.Debug("OnHide");

            FSConfigAdapter.GetInstance().GetConfigInt(FSConfigAdapter.IntKey.BRIGHTNESS_CONTRAST, out prevContrast);

            Singleton<Vdb>.GetInstance().ResetOnHide();
        }

        /// <summary>
        /// alm is null before OnCreate and after OnTerminate, so the app list refresh is skipped
        /// then.
        /// </summary>
        public void OnLocaleChanged(string changedLocale)
        {
            FSLogger.Debug("OnLocaleChanged");

            Singleton<MenuLanguageUtil>.GetInstance().UpdateMenuLanguage();
            alm?.UpdateAll();
        }

        public void OnLowMemory()
        {
            FSLogger.Debug("OnLowMemory");
        }

        public void OnPause()
        {
            FSLogger.Debug("OnPause");
        }

        string initialFocusID;
        bool audioFeedback;

        /// <summary>
        /// initialFocusID is handed to AppListManager in OnCreate. audioFeedback gates every
        /// AudioFeedback call.
        /// </summary>
        public CoBAMain(string initialFocusID, bool audioFeedback)
        {
            FSLogger.Debug($"initialFocusID={initialFocusID}, audioFeedback={audioFeedback}");
            this.initialFocusID = initialFocusID;
            this.audioFeedback = audioFeedback;
        }

        public void OnResume()
        {
            FSLogger.Debug($"OnResume : {cntOnResume}");
            FSLogger.CheckTime("alm:" + alm);
            Singleton<KPILogger>.GetInstance().SetInReference("resume");
            if (0 != cntOnResume)
                alm?.SetFocusOnShow();
            ++cntOnResume;
        }

        /// <summary>
        /// Refreshes the app list only when a snapshot exists and differs from the live contrast;
        /// while prevContrast is -1, nothing is refreshed. It then plays the home-open sound if
        /// audio feedback is enabled and resets FocusMove to 0.
        /// </summary>
        public void OnShow()
        {
            FSLogger.Debug($"OnShow");

            int tempContrast;
            FSConfigAdapter.GetInstance().GetConfigInt(FSConfigAdapter.IntKey.BRIGHTNESS_CONTRAST, out tempContrast);

            if (-1 != prevContrast && prevContrast != tempContrast)
                alm?.UpdateAll();

            if (audioFeedback)
            {
                Singleton<AudioFeedback>.GetInstance().Play(AudioFeedback.Pattern.Home_Open);
            }

            Singleton<Vdb>.GetInstance().Set(Vdb.IntegerKey.FocusMove, 0);

        }

        /// <summary>
        /// Shuts down in this order: context-aware services, the contrast listener, the power state
        /// back to DEFAULT (only if a power manager exists), the image manager, the app list, and
        /// the KPI logger. alm is then null, so callbacks using alm?. do nothing afterwards.
        /// </summary>
        public void OnTerminate()
        {
            FSLogger.Debug("OnTerminate");
            ContextAwareManager.FiniService(); // To kill context aware services

            FSConfigAdapter.GetInstance().UnregisterConfigIntChanged(FSConfigAdapter.IntKey.BRIGHTNESS_CONTRAST, this);

            if (powerManager != null)
                powerManager.SetPowerState(FSPowerManager.State.DEFAULT);
            imageManagerBPI.Destroy();
            imageManagerBPI = null;
            alm.Finish();
            alm = null;

            KPILogger.ReleaseInstance(); // For KPI Log
        }
    }
}
