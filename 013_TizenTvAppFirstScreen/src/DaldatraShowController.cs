/*
 * Decides whether the first-screen window is shown or hidden. It reacts to app-control launches, a
 * polling timer, power-state changes, two configuration keys and platform events. CheckShowStatus
 * makes the decision from the launch request's extras, whether the ready marker in /tmp exists,
 * and config and device state. OnAppControlReceived and OnTimer act on that result through
 * SetWindowVisible, which can still turn a show into a hide while the ambient mode is Idle.
 * TriggerFirstScreenReady writes the ready and done marker files. Flags such as isStanbyMode,
 * isFirstAppControl, isContentBrowser and isLaunchAodByReturn carry state from one callback to the
 * next.
 */
using System;
using System.IO;
using System.Threading;
using Newtonsoft.Json.Linq;
using Tizen.TV.Service.CoBA.BPI;
using Tizen.TV.Service.CoBA.BPI.Library;
using Tizen.TV.Service.CoBA.Common;
using Tizen.TV.System.Manager;
using Tizen.TV.Service.CoBA.Core.Util;
using Tizen.Applications;
using Tizen.TV.UIFW.UIConfig;
using ITimer = Tizen.TV.Service.CoBA.BPI.Library.ITimer;

namespace Tizen.Tv.App.FirstScreen
{
    /// <summary>
    /// Single shared instance through the Singleton base. The private constructor registers it for
    /// platform events, the two string config keys and power changes, so callbacks can reach it as
    /// soon as it is created.
    /// </summary>
    public class DaldatraShowController : Singleton<DaldatraShowController>, ITimer, FSPowerManager.IListener, IConfigStrListener, OnBPIListener
    {
        private static readonly int DALDATRA_DONE_DELAY = 4000;
        private static readonly int DALDATRA_DONE_DELAY_EXTRA = 3000;
        /// <summary>
        /// Interval in ms given to the library timer in RegisterDelayedShow; OnTimer runs
        /// CheckShowStatus at this period.
        /// </summary>
        private static readonly uint TIMER_DELAY = 200;
        /// <summary>
        /// Window in ms after the last recorded app control within which a wizard mode change to
        /// OFF still starts the delayed show (see OnPnpModeChanged).
        /// </summary>
        private static readonly uint APPCONTROL_DELAY = 3000;
        /// <summary>
        /// Sleep in ms before a standby-triggered show is dispatched; it travels to
        /// ShowAfterInterval as the event object's userdata.
        /// </summary>
        private static readonly int STANDBY_SHOW_DELAY = 1000;

        /// <summary>
        /// Outcome returned by CheckShowStatus and handled by OnAppControlReceived and OnTimer.
        /// </summary>
        public enum ShowStatus
        {
            Hide,
            Show,
            DelayedShow,
        }

        /// <summary>How the screen was last launched from an external entry point (Vdb FIRSTSCREEN_EXTLAUNCHED).</summary>
        public enum ExtEntryState
        {
            ENTRYPOINT_NOT,
        }

        /// <summary>
        /// Platform bridge taken in the constructor; used for event registration, timer creation
        /// and window visibility.
        /// </summary>
        private BPIBase bpi;
        /// <summary>
        /// Created lazily by the first RegisterDelayedShow and reused after that.
        /// </summary>
        private CSTimer timer = null;
        /// <summary>
        /// True until the first app control is handled. While it is true and the ready marker is
        /// missing, CheckShowStatus treats the call as a cold boot.
        /// </summary>
        private bool isFirstAppControl = true;
        /// <summary>
        /// Set when power becomes Active with a non-idle ambient mode. Cleared on Standby and after
        /// every app control, so a standby show still sleeping is dropped in ForceToShow.
        /// </summary>
        private bool isStanbyMode = false;
        private bool isPortland = false;
        /// <summary>
        /// Armed by the launch_daldatra_with_portrait_pig extra and read by LaunchPortraitMode when
        /// the network negotiated event arrives.
        /// </summary>
        private bool isLaunchAodByReturn = false;
        private bool isContentBrowser = false;
        /// <summary>
        /// Keeps repeated Active transitions from queueing a second standby show while one is still
        /// sleeping.
        /// </summary>
        private bool waitingStandByShow = false;
        /// <summary>
        /// Stamped in CheckShowStatus while the wizard mode is not OFF and compared with
        /// APPCONTROL_DELAY in OnPnpModeChanged. Its initial value also lets a wizard change within
        /// 3000 ms of construction count.
        /// </summary>
        private DateTime lastAppControlTime = DateTime.Now;
        private FSPowerManager powerManager = null;

        /// <summary>
        /// Registers for BPI events first, then the two config keys, then power changes. isPortland
        /// is read once here and is not assigned anywhere else.
        /// </summary>
        private DaldatraShowController()
        {
            bpi = BPIFactory.GetInstance();
            bpi.RegisterEvent(this);
            FSConfigAdapter.GetInstance().RegisterConfigStrChanged(FSConfigAdapter.StrKey.WIZARD_MODE, this);
            FSConfigAdapter.GetInstance().RegisterConfigStrChanged(FSConfigAdapter.StrKey.WALL_SCREEN_STATE, this);

            powerManager = new FSPowerManager();
            powerManager.SetListener(this);
            isPortland = FSSystemProperty.IsPortland;
        }

        /// <summary>
        /// Reverses the constructor's registrations when the instance is collected.
        /// </summary>
        ~DaldatraShowController()
        {
            powerManager.RemoveListener(this);
            powerManager = null;
            FSConfigAdapter.GetInstance().UnregisterConfigStrChanged(FSConfigAdapter.StrKey.WIZARD_MODE, this);
            FSConfigAdapter.GetInstance().UnregisterConfigStrChanged(FSConfigAdapter.StrKey.WALL_SCREEN_STATE, this);
            timer = null;
            bpi.UnregisterEvent(this);
            bpi = null;
        }

        /// <summary>
        /// Routes changes for the two keys registered in the constructor. Any other key throws, so
        /// registering a new key also needs a case here.
        /// </summary>
        public void OnChange(FSConfigAdapter.StrKey key, string changedValue)
        {
            switch(key)
            {
                case FSConfigAdapter.StrKey.WIZARD_MODE:
                    OnPnpModeChanged(key, changedValue);
                    break;
                case FSConfigAdapter.StrKey.WALL_SCREEN_STATE:
                    OnWallScreenStateChanged(key, changedValue);
                    break;
                default:
                    throw new Exception(String.Format("Unknown key:{0}", key));
            }
        }

        public void OnPowerChange(FSPowerManager.State curState, FSPowerManager.State prevState)
        {
            switch(curState)
            {
                case FSPowerManager.State.Active:
                    var ambientMode = Deviced.GetAmbientMode();
                    FSLogger.Error(String.Format("CurState : {0} / AambientMode : {1}", curState, ambientMode));
                    // Any ambient mode other than Idle enters standby mode here.
                    // ShowDALDATRAByStandbyMode then also requires the mode to be exactly Active.
                    if(ambientMode != AmbientMode.Idle)
                    {
                        isStanbyMode = true;
                        ShowDALDATRAByStandbyMode();
                    }
                    break;
                case FSPowerManager.State.Standby:
                    // With isStanbyMode false, a ForceToShow that is still pending returns without
                    // showing.
                    isStanbyMode = false;
                    var reason = Deviced.DevicePowerGetWakeupReason();
                    FSLogger.Error(String.Format("CurState : {0} / WakeupReason : {1}", curState, reason));
                    // A wake caused by the KeyBTAmbient reason hides the window at once.
                    if(reason == PowerWakeupReason.KeyBTAmbient)
                    {
                        SetWindowVisible(false);
                    }
                    break;
            }
        }

        /// <summary>
        /// Expects JSON with a status string and begin and end objects, each holding state, style
        /// and mode. Parse throws on invalid JSON, and a missing key yields a null token whose
        /// ToString throws; nothing here catches either.
        /// </summary>
        private void OnWallScreenStateChanged(FSConfigAdapter.StrKey key, string changedValue)
        {
            FSLogger.Debug("value = " + changedValue);
            var json = Newtonsoft.Json.Linq.JObject.Parse(changedValue);
            var status = json["status"].ToString();
            if(status == "Ready")
            {
                JToken begin = json.GetValue("begin");
                // Hides only on a transition away from Eden/PIG/Tv. A begin of Eden/PIG/Tv with an
                // end whose mode is anything other than Tv hides; an end equal to the begin leaves
                // the window alone.
                if(begin["state"].ToString() == "Eden" &&
                    begin["style"].ToString() == "PIG" &&
                    begin["mode"].ToString() == "Tv")
                {
                    JToken end = json.GetValue("end");
                    if((end["state"].ToString() != "Eden") ||
                        (end["style"].ToString() != "PIG") ||
                        end["mode"].ToString() != "Tv")
                    {
                        FSLogger.Debug("hide edenview!!!!");
                        SetWindowVisible(false);
                    }
                }
            }
        }

        /// <summary>
        /// Re-reads settings at the moment of the power change instead of relying on cached values,
        /// because any of them may have changed while the device was off.
        /// </summary>
        private void ShowDALDATRAByStandbyMode()
        {
            if(!isStanbyMode)
            {
                // do nothing
                return;
            }

            FSConfigAdapter.GetInstance().GetConfigInt(FSConfigAdapter.IntKey.SmartHub_AutoStart, out int smartHubAutoStart);
            FSConfigAdapter.GetInstance().GetConfigInt(FSConfigAdapter.IntKey.STORE_MODE, out int storeMode);
            var ambientMode = Deviced.GetAmbientMode();
            FSConfigAdapter.GetInstance().GetConfigInt(FSConfigAdapter.IntKey.IS_TVTOMOBILE, out int isTVToMobile);
            FSConfigAdapter.GetInstance().GetConfigStr(FSConfigAdapter.StrKey.WIZARD_MODE, out string wizardMode);
            FSConfigAdapter.GetInstance().GetConfigInt(FSConfigAdapter.IntKey.ROTATION_STATE, out int rotationState);

            FSLogger.Error(String.Format("Try to show DALDATRA when power is stanby. SmartHubAutoStart = {0}, AmbientMode = {1}, storeMode = {2}, isTVToMobile = {3}, wizardMode = {4}, isPortland = {5}",
                smartHubAutoStart, ambientMode, storeMode, isTVToMobile, wizardMode, isPortland));
            // All six conditions must hold: auto-start 1, ambient mode Active, store mode 0,
            // TV-to-mobile 0, wizard mode OFF, and not Portland.
            if(smartHubAutoStart == 1 &&
                ambientMode == AmbientMode.Active &&
                storeMode == 0 &&
                isTVToMobile == 0 &&
                wizardMode == "OFF" &&
                !isPortland)
            {
                FSLogger.Error("Show DALDATRA by StandbyMode");
                if(!waitingStandByShow)
                {
                    waitingStandByShow = true;
                    // Runs on a parallel worker so the 1000 ms sleep does not block the power
                    // callback. ShowAfterInterval reads the delay from userdata, and ForceToShow
                    // reads the visible and keepVisible flags, both true, from param.
                    FSParallelThread.Task(new WorkerTask((object o) =>
                    {
                        ShowAfterInterval(new FSEventManager.Object(STANDBY_SHOW_DELAY, true, true));
                        return null;
                    }), null, false, 5000);
                }
            }
            else
            {
                FSLogger.Error("Don't Show DALDATRA by StandbyMode");
            }
        }

        /// <summary>
        /// Blocks its worker thread for the interval, then passes the object to FSEventManager.Send
        /// with ForceToShow as the handler. Only after that is a new standby show allowed.
        /// </summary>
        private void ShowAfterInterval(object param)
        {
            FSLogger.Error("ShowAfterInterval");
            var obj = (FSEventManager.Object)param;
            int interval = (int)obj.userdata;
            Thread.Sleep(interval);
            FSEventManager.Send(ForceToShow, obj);
            waitingStandByShow = false;
        }

        /// <summary>
        /// Checks isStanbyMode again because an app control or a Standby transition may have
        /// arrived during the sleep. param must be an object array with two bools at index 0 and 1,
        /// or the casts throw.
        /// </summary>
        private void ForceToShow(FSEventManager.Object obj)
        {
            if(!isStanbyMode)
            {
                //do nothing
                return;
            }

            bool visible = (bool)((object[])obj.param)[0];
            bool keepVisible = (bool)((object[])obj.param)[1];
            FSLogger.Error(String.Format("ForceToShow {0}, {1}", visible, keepVisible));
            SetWindowVisible(visible, keepVisible);
        }

        /// <summary>
        /// REND_READY writes the marker files, and Network_Negotiated may launch the portrait app.
        /// The content-browser events toggle the flag read by the done-marker thread; all other
        /// events are only logged.
        /// </summary>
        public void OnBPIEvent(BPIEvent e)
        {
            FSLogger.Debug(String.Format("[Event Received] {0}", e));
            switch(e)
            {
                case BPIEvent.REND_READY:
                    TriggerFirstScreenReady();
                    break;
                case BPIEvent.Network_Negotiated:
                    LaunchPortraitMode();
                    break;
                case BPIEvent.CONTENTBROWSER_SHOW:
                    isContentBrowser = true;
                    break;
                case BPIEvent.CONTENTBROWSER_HIDE:
                    isContentBrowser = false;
                    break;
            }
        }

        /// <summary>
        /// Creates an empty marker file once and leaves an existing file untouched. I/O errors are
        /// logged instead of thrown, so the caller cannot tell whether the file now exists.
        /// </summary>
        public void CreateFirstscreenFile(string filename)
        {
            try
            {
                if(File.Exists(filename))
                {
                    return;
                }
                FSLogger.CheckTime(filename);
                Stream stream = File.Open(filename, FileMode.Create);
                // The empty using block disposes the writer, which closes the stream and leaves a
                // zero-length file.
                using (BinaryWriter writer = new BinaryWriter(stream))
                {
                }
                FSLogger.Info(filename + " is generated");
            }
            catch (Exception e)
            {
                FSLogger.Error(e);
            }
        }

        /// <summary>
        /// Creates the ready marker at once, then the done marker after DALDATRA_DONE_DELAY (4000 ms),
        /// or 7000 ms when the content browser is shown when the first sleep ends.
        /// </summary>
        private void TriggerFirstScreenReady()
        {
            // Create done file too early might cause framework is jumped to Smarthub.
            // Although first screen provider sleep for a few second, but for some reason first screen provider has not been showed.
            CreateFirstscreenFile("/tmp/firstscreen_ready");

            // Once the done marker exists, later calls start no new thread. Repeated Hide
            // decisions therefore do not spawn extra threads after that point.
            if(File.Exists("/tmp/firstscreen_done"))
            {
                return;
            }

            // A dedicated thread keeps the delay off the caller, which may be CheckShowStatus in
            // the middle of an app control.
            Thread thread = new Thread(
                new ParameterizedThreadStart((unused) =>
                {
                    FSThread.SetName("TriggerFSDone");
                    FSLogger.Info(String.Format("Wait for DALDATRA Done {0}", DALDATRA_DONE_DELAY));
                    global::System.Threading.Thread.Sleep(DALDATRA_DONE_DELAY);
                    // isContentBrowser is read once, after the first sleep. A browser shown during
                    // the extra wait does not extend the wait again.
                    if (isContentBrowser)
                    {
                        global::System.Threading.Thread.Sleep(DALDATRA_DONE_DELAY_EXTRA);
                    }
                    CreateFirstscreenFile("/tmp/firstscreen_done");
                })
            );
            thread.Start();
        }

        /// <summary>
        /// Launches the portrait app only when the device is Portland, the last app control armed
        /// the flag, the eden show state is not "full" and the rotation state is 0.
        /// </summary>
        private void LaunchPortraitMode()
        {
            FSLogger.Info(String.Format("isPortland={0}, isLaunchAodByReturn={1}", isPortland, isLaunchAodByReturn));
            if (isPortland && isLaunchAodByReturn)
            {
                FSConfigAdapter.GetInstance().GetConfigStr(FSConfigAdapter.StrKey.EDEN_SHOW_STATE, out string edenShowStatus);
                // if eden view state switch to full, then do not launch app
                if(edenShowStatus == "full")
                {
                    FSLogger.Info("skip : edenShowStatus is full");
                }
                else
                {
                    FSConfigAdapter.GetInstance().GetConfigInt(FSConfigAdapter.IntKey.ROTATION_STATE, out int rotationState);
                    FSLogger.Info(String.Format("edenShowStatus={0}, rotationState={1}", edenShowStatus, rotationState));
                    if(rotationState == 0)
                    {
                        FSLogger.Info("Launch Portrait App............");
                        AppLauncher.LaunchApp("com.quavilor.tv.aod");
                    }
                }
            }
        }

        /// <summary>
        /// Acts on CheckShowStatus for a launch request. Returns true only on Show; Hide and
        /// DelayedShow both return false.
        /// </summary>
        public bool OnAppControlReceived(AppControlEventArgs e)
        {
            var ret = CheckShowStatus(e);
            bool isMaster = false;
            switch(ret)
            {
                case ShowStatus.Show:
                    SetWindowVisible(true);
                    isMaster = true;
                    break;
                case ShowStatus.Hide:
                    // A Hide disarms the portrait launch so that a later network event does not
                    // start the portrait app.
                    isLaunchAodByReturn = false;
                    SetWindowVisible(false);
                    break;
                case ShowStatus.DelayedShow:
                    RegisterDelayedShow();
                    break;
            }
            // Both flags are cleared after every app control. Later calls no longer count as the
            // first, and a standby show still sleeping is cancelled in ForceToShow.
            isFirstAppControl = false;
            isStanbyMode = false;
            FSLogger.Error(String.Format("DALDATRA Show Status {0}, ret {1}", ret, isMaster));
            return isMaster;                // Master/Slave client sessions
        }

        /// <summary>
        /// Starts the 200 ms polling timer, creating it on first use. An existing timer is stopped
        /// and restarted, so only one polling cycle runs. A creation failure is logged, and then no
        /// polling happens.
        /// </summary>
        public void RegisterDelayedShow()
        {
            FSLogger.Info(String.Format("Register timer: interval [{0} ms]", DaldatraShowController.TIMER_DELAY));
            try
            {
                if (timer == null)
                {
                    timer = bpi.GetLibrary().GetTimer(DaldatraShowController.TIMER_DELAY);
                    timer.SetHandler(this);
                }
                else
                {
                    timer.Stop(true);
                }
                timer.Start();
            }
            catch (Exception e)
            {
                FSLogger.Error("Can't create timer " + e.Message);
            }
        }

        /// <summary>
        /// Called with no app control, so only the marker, config and device checks apply. Returns
        /// false once it has shown the window and true for Hide or DelayedShow, for example while a
        /// wizard app is still fullscreen.
        /// </summary>
        public bool OnTimer()
        {
            var ret = CheckShowStatus();
            FSLogger.Error(String.Format("DALDATRA Show Status {0}", ret));

            switch(ret)
            {
                case ShowStatus.Show:
                    SetWindowVisible(true);
                    return false;
                case ShowStatus.Hide:
                    // fall-through
                case ShowStatus.DelayedShow:
                    // fall-through
                    break;
            }
            return true;
        }

        /// <summary>
        /// The idle guard applies only on non-Wall devices that are either not Portland, or
        /// Portland with a rotation state other than 0. There, a show request while ambient mode is
        /// Idle becomes a hide with keepVisible false. Hide requests always pass through unchanged.
        /// </summary>
        private void SetWindowVisible(bool visible, bool keepVisible = false)
        {
            FSConfigAdapter.GetInstance().GetConfigInt(FSConfigAdapter.IntKey.ROTATION_STATE, out int rotationState);
            if(!FSSystemProperty.IsTheWall &&
                (!isPortland ||
                (isPortland && rotationState != 0)))
            {
                var ambientMode = Deviced.GetAmbientMode();
                FSLogger.Debug("After Deviced.GetAmbientMode");
                if(ambientMode == AmbientMode.Idle && visible == true)
                {
                    FSLogger.Error(String.Format("Force to set window visible to false, because of ambientMode == {0}", ambientMode));
                    visible = false;
                    keepVisible = false;
                }
            }
            bpi.SetWindowVisible(visible, keepVisible);
            FSLogger.Error(String.Format("SetWindowVisible {0}, {1}", visible, keepVisible));
        }

        /// <summary>
        /// Checks run in a fixed order and the first one that matches returns. The order is:
        /// reset_cache; entry point, RPC port or icon/component extras; background app on cold
        /// boot; wizard setting; auto-start; wake reason; ambient mode; fullscreen wizard apps. If
        /// none matches, the result is Show.
        /// </summary>
        public ShowStatus CheckShowStatus(AppControlEventArgs appControl = null)
        {
            using (new CheckTime("CheckShowStatus"))
            {
                string entryPoint = null;

                if (appControl != null)
                {
                    // The ?? false treats a null control dictionary as if the key were absent.
                    if (appControl.control?.ContainsKey("reset_cache") ?? false)
                    {
                        FSLogger.Debug("reset_cache do not show first screen value: " + appControl.control["reset_cache"]);
                        return ShowStatus.Hide;
                    }

                    if (appControl.control?.ContainsKey("entry_point") ?? false)
                    {
                        entryPoint = appControl.control["entry_point"];
                        FSLogger.Debug("entry_point : " + entryPoint);

                        // On The Wall, a launch through this key entry point hides unless the end
                        // mode in the wall screen state is Tv. A parse or lookup failure is
                        // logged, and the later checks still run.
                        if(FSSystemProperty.IsTheWall&&
                            entryPoint == "smarthub_key")
                        {
                            try
                            {
                                // block smarthub show after time launch on eden
                                FSConfigAdapter.GetInstance().GetConfigStr(FSConfigAdapter.StrKey.WALL_SCREEN_STATE, out string mwsValue);
                                var json = Newtonsoft.Json.Linq.JObject.Parse(mwsValue);
                                JToken end = json.GetValue("end");
                                FSLogger.Debug("end = " + end);
                                if(end["mode"].ToString() != "Tv")
                                {
                                    FSLogger.Debug("current mode is " + end["mode"].ToString() + " -> do not show view!!!!");
                                    return ShowStatus.Hide;
                                }
                            }
                            catch (Exception ex)
                            {
                                FSLogger.Error(ex);
                            }
                        }
                    }
                    else if (appControl.control?.ContainsKey("__K_RPC_PORT") ?? false)
                    {
                        FSLogger.Debug("Connecting requested by :" + appControl.control["__K_RPC_PORT"]);
                        FSConfigAdapter.GetInstance().GetConfigInt(FSConfigAdapter.IntKey.FIRST_SCREEN_STATE, out int state);
                        if (state == 1)
                        {
                            return ShowStatus.Show;
                        }
                        else
                        {
                            return ShowStatus.Hide;
                        }
                    }
                    else if (appControl.control?.ContainsKey("icon_updated") == true && appControl.control["icon_updated"] == "1" ||
                            appControl.control?.ContainsKey("disable_comp") == true ||
                            appControl.control?.ContainsKey("enable_comp") == true)
                    {
                        FSConfigAdapter.GetInstance().GetConfigInt(FSConfigAdapter.IntKey.FIRST_SCREEN_STATE, out int state);
                        FSLogger.Error(String.Format("Show/Hide DALDATRA window by current status because of icon_updated and FirstScreenState {0}", state));
                        if (state == 1)
                        {
                            return ShowStatus.Show;
                        }
                        else
                        {
                            return ShowStatus.Hide;
                        }
                    }

                    // Reset on every app control that gets this far. Only a request whose extra
                    // equals "true" keeps the portrait launch armed.
                    isLaunchAodByReturn = false;
                    if (appControl.control?.ContainsKey("launch_daldatra_with_portrait_pig") ?? false)
                    {
                        if (appControl.control["launch_daldatra_with_portrait_pig"] == "true")
                        {
                            FSLogger.Info("launch_daldatra_with_portrait_pig is true");
                            isLaunchAodByReturn = true;
                        }
                    }
                }

                bool isFirstExecution = !File.Exists("/tmp/firstscreen_ready");
                FSLogger.Debug(
                    String.Format("entryPoint : {0}, isFirstExcution : {1}, isFirstAppControl : {2}",
                        entryPoint, isFirstExecution, isFirstAppControl));
                bool isLaunchByBootManager = entryPoint != null && entryPoint == "booting";
                // Example: the first call with no ready marker and isFirstAppControl still true
                // counts as a cold boot even when entryPoint is null. An entry point of
                // cold_booting counts as a cold boot at any time, and booting counts as instant
                // on.
                bool isColdboot = (isFirstExecution && isFirstAppControl) || (entryPoint != null && entryPoint == "cold_booting");
                bool isInstantOn = isLaunchByBootManager;

                if (isColdboot == true)
                {
                    // SmartHub is keep alive during instant on due to instant off
                    try
                    {
                        var details = ApplicationManager.GetRecentApplications();
                        if(details != null)
                        {
                            foreach (RecentApplicationInfo appInfo in details)
                            {
                                // On cold boot, a recent application whose id contains this text
                                // and is in the Background state makes the result Hide. Failing to
                                // read its running context is logged, and the scan goes on.
                                if (appInfo.ApplicationId.Contains("org.tizen.webappservice-commui"))
                                {
                                    ApplicationRunningContext context = null;
                                    try
                                    {
                                        context = new ApplicationRunningContext(appInfo.ApplicationId);
                                        if(context.State == ApplicationRunningContext.AppState.Background)
                                        {
                                            return ShowStatus.Hide;
                                        }
                                    }
                                    catch (Exception e)
                                    {
                                        FSLogger.Error(e);
                                    }
                                    FSLogger.Debug(String.Format("==> {0} / {1}", appInfo.ApplicationId, context?.State));
                                }
                            }
                        }
                    }
                    catch (Exception e)
                    {
                        FSLogger.Error(e);
                    }
                }


                FSLogger.Error(
                    String.Format("isLaunchByBootManager {0}, isColdboot {1}, isInstantOn {2}",
                    isLaunchByBootManager, isColdboot, isInstantOn));

                FSConfigAdapter.GetInstance().GetConfigInt(FSConfigAdapter.IntKey.NO_NEED_WIZARD, out int noNeedToWiazrd);
                // A nonzero NO_NEED_WIZARD hides on cold boot. This hide and the ones that follow
                // also call TriggerFirstScreenReady, so the marker files are still written when
                // nothing is shown.
                if (isColdboot && noNeedToWiazrd != 0)       // do not use vconf for checking pnp, set by GoSetting through libcsfs script
                {
                    FSLogger.Error("Don't show DALDATRA window because of needWizard");
                    TriggerFirstScreenReady();
                    return ShowStatus.Hide;
                }

                FSConfigAdapter.GetInstance().GetConfigInt(FSConfigAdapter.IntKey.SmartHub_AutoStart, out int smartHubAutoStart);
                FSConfigAdapter.GetInstance().GetConfigInt(FSConfigAdapter.IntKey.ROTATION_STATE, out int rotationState);
                FSLogger.Error(String.Format("auto_start = {0}, rotation_state(0:vertical, 1:horizental) = {1}", smartHubAutoStart, rotationState));
                // On cold boot or instant on, hides when auto-start is 0 on a non-Wall device, or
                // on Portland with rotation state 1.
                if (isColdboot || isInstantOn)
                {
                    if ((!FSSystemProperty.IsTheWall &&
                        smartHubAutoStart == 0) ||
                        (isPortland && rotationState == 1))
                    {
                        FSLogger.Error("Don't show DALDATRA window because of disabled autoStart");
                        TriggerFirstScreenReady();
                        return ShowStatus.Hide;
                    }
                }

                if (isColdboot && Deviced.DevicePowerGetWakeupReason() == PowerWakeupReason.KeyBTAmbient)
                {
                    FSLogger.Error("Don't show DALDATRA window because of WakeupReason(KeyBTAmbient)");
                    TriggerFirstScreenReady();
                    return ShowStatus.Hide;
                }

                FSLogger.Error(String.Format("portland = {0}, rotationState = {1}", isPortland, rotationState));
                // The ambient check covers non-Wall devices, except Portland with a rotation state
                // other than 0. Any mode other than Active hides.
                if (!FSSystemProperty.IsTheWall &&
                    (!isPortland || (isPortland && rotationState == 0)))
                {
                    AmbientMode ambientMode;
                    using (new CheckTime("Deviced.GetAmbientMode"))
                    {
                        ambientMode = Deviced.GetAmbientMode();
                    }
                    if (ambientMode != AmbientMode.Active)
                    {
                        FSLogger.Error(String.Format("Don't show DALDATRA window because of AmbientMode = {0}", ambientMode));
                        TriggerFirstScreenReady();
                        return ShowStatus.Hide;
                    }
                }

                // Instant on skips the wizard check entirely. Otherwise a wizard mode other than
                // OFF looks at which app is fullscreen.
                if(!isInstantOn)
                {
                    FSConfigAdapter.GetInstance().GetConfigStr(FSConfigAdapter.StrKey.WIZARD_MODE, out string wizardMode);
                    if(wizardMode != "OFF")
                    {
                        FSLogger.Error("Wizard mode = " + wizardMode);

                        //Note: In case of smarthub key, do not update lastAppControlTime
                        if(entryPoint == null || !entryPoint.Equals("smarthub_key"))
                            lastAppControlTime = DateTime.Now;

                        // Reads the current fullscreen app id from vconf. A null or empty value
                        // skips the list, and the result is Show.
                        string fullscreenApp = Tizen.TV.System.Vconf.GetString("memory/appfw/current_fullscreen_appid");
                        FSLogger.Info("Current fullscreen app = " + fullscreenApp);
                        if(!String.IsNullOrEmpty(fullscreenApp))
                        {
                            // A fullscreen app matching any id in this list hides the window. With
                            // the wizard still on, OnPnpModeChanged can later start the delayed
                            // show.
                            if( fullscreenApp.Equals("org.tizen.wizard") ||
                                fullscreenApp.Equals("org.tizen.mbr-app") ||
                                fullscreenApp.Equals("org.tizen.sso") ||
                                fullscreenApp.Equals("org.tizen.voice-onboarding") ||
                                fullscreenApp.Equals("com.quavilor.tv.hdmi-troubleshooting") ||
                                fullscreenApp.Equals("org.tizen.easysetup-UI") ||
                                fullscreenApp.Equals("com.quavilor.tv.aispeaker-oobe-app") ||
                                fullscreenApp.Equals("com.quavilor.ep-plateau-agent") ||
                                fullscreenApp.Equals("org.tizne.NetworkSetting-Tizen") ||
                                fullscreenApp.Equals("com.quavilor.ep-plateau-agent"))
                            {
                                FSLogger.Error("Don't show DALDATRA window during wizard");
                                return ShowStatus.Hide;
                            }
                        }
                    }
                }

                return ShowStatus.Show;
            }
        }

        /// <summary>
        /// Starts polling when the wizard mode turns OFF within 3000 ms of lastAppControlTime.
        /// Example: an app control at t followed by OFF at t+2500 ms gives 2500 &lt; 3000, so the
        /// timer starts; OFF at t+3500 ms does nothing.
        /// </summary>
        private void OnPnpModeChanged(FSConfigAdapter.StrKey key, string changedValue)
        {
            FSLogger.Error(String.Format("changedValue: {0}, lastAppControlTime {1}", changedValue, lastAppControlTime));
            if(changedValue == "OFF" &&
                DateTime.Now - lastAppControlTime < TimeSpan.FromMilliseconds(APPCONTROL_DELAY))
            {
                FSLogger.Error(String.Format("Set Delayed Show. (wizardMode == OFF && lastAppcontrol received within {0} mili sec.)", APPCONTROL_DELAY));
                RegisterDelayedShow();
            }
        }
    }
}
