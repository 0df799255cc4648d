/*
 * Defines the settings launcher component with class id "s/setting". Selecting it launches the
 * settings app, Bixby open and close actions focus it and show or pause the launcher window, and
 * BPI show and hide events toggle its voice command and refresh accelerator enable states. The
 * constructor queues SetEventHandlers, which registers the Bixby handlers, voice commands, BPI
 * events and the ready subscription, and OnExit removes these. A focus request made while
 * IsDALDATRAOnScreen is false is parked in Vdb and applied on the next HIDE_AFTER. After focus,
 * two timers in sequence collect the setting layer's accelerators and update one of them on each
 * 100 ms tick.
 */
using System;
using System.Collections.Generic;
using Tizen.TV.Service.CoBA.BPI;
using Tizen.TV.Service.CoBA.BPI.Library;
using Tizen.TV.Service.CoBA.Common;
using Tizen.TV.Service.CoBA.Core;
using Tizen.TV.Service.CoBA.Core.Manager;
using Tizen.TV.System.Framework.Lwipc;

namespace Tizen.Tv.App.CoBA.Components.Setting {
    public partial class CompSetting : Component, IBixbyHandler, ITimer, OnBPIListener, IUpdateByTimer {
        public static readonly string CLASS_ID = "s/setting";
        /// <summary>
        /// Delay passed to GetTimer for the timer started in RegisterFocusVoiceCommand; its OnTimer
        /// begins the accelerator update pass.
        /// </summary>
        private static readonly uint TIMER_DELAY = 500;

        private string bixbyActionIdOpen = "tvLauncher.Open";
        private string bixbyActionIdClose = "tvLauncher.Close";
        private string bixbyItemName = "QuickSettings";
        /// <summary>
        /// True while the focus-scoped voice commands are registered.
        /// </summary>
        private bool flagFocusVocieCommandRegister = false;
        /// <summary>
        /// Last state applied by VoiceShowCommand to the OpenSettings command.
        /// </summary>
        private bool flagShowVocieCommandRegister = false;

        private CSTimer updateTimer = null;
        /// <summary>
        /// Repeating timer that drains updateByShowList. OnTimer replaces it, and UpdateByTimer
        /// destroys it when the list runs out.
        /// </summary>
        private UpdateByShowTimer updateByShowTimer = null;
        /// <summary>
        /// Accelerators still waiting for UpdateByOnShow, processed from the front, one per tick.
        /// </summary>
        private List<CompSettingAcceleratorBase> updateByShowList = new List<CompSettingAcceleratorBase>();

        /// <summary>
        /// Maps each voice id to the flag that SetToastVoiceCommand hands to VoiceManager.
        /// </summary>
        protected Dictionary<string, bool> voiceCommandList = new Dictionary<string, bool>();

        public CompSetting(Component parent, string instanceId) : base(parent, CLASS_ID, instanceId) {
            Elements = new Element[1]
            {
                new SettingLauncherElement(this)
            };
            CurrentElement = Elements[0];

            m_control = new ComponentControl(this, new CompSettingList(instanceId));
            // Registration is queued rather than run inline, so it happens when the event manager
            // processes it after construction.
            FSEventManager.Send<FSEventManager.Object>((o) =>
            {
                SetEventHandlers();
            });
        }

        ~CompSetting()
        {
        }

        public override void OnExit()
        {
            base.OnExit();
            Singleton<BixbyManager>.GetInstance().UnregisterHandler(bixbyActionIdOpen, bixbyItemName);
            Singleton<BixbyManager>.GetInstance().UnregisterHandler(bixbyActionIdClose, bixbyItemName);
            BPIFactory.GetInstance().UnregisterEvent(this);
            Singleton<CompSettingEnableChecker>.GetInstance().SettingsServiceReadyDoneEvent -= OnSettingsServiceReadyDoneEvent;
        }

        public static Component Alloc(Component parent, string instanceId) {
            return new CompSetting(parent, instanceId);
        }

        public override void Run(int syncCount = 0) {
            base.Run(syncCount);
        }

        /// <summary>
        /// Records a KPI select, then checks the context manager ready event with a zero wait. A
        /// non-zero result pauses BPI, and the settings app is launched in both cases. Any
        /// exception from the check or the launch is only logged.
        /// </summary>
        public override void OnSelected(Element element) {
            base.OnSelected(element);

            KPIManager.SendSelect(this);

            try
            {
                if (Lwipc.WaitEvent("/tmp/context-mgr_ready", 0) != 0)
                {
                    FSLogger.Error("/tmp/context-mgr_ready is not ready");
                    // hide component
                    BPIFactory.GetInstance().Pause();
                } else
                {
                    FSLogger.Debug("/tmp/context-mgr_ready is ready");
                }
                CompSettingCommon.LaunchSettingApp();

            }
            catch (Exception ex)
            {
                FSLogger.Exception(ex);
            }

        }

        public override string ContentInfo()
        {
            return "org.tizen.menu";
        }

        public override string ContentType()
        {
            return "settings";
        }

        public override string VoiceName()
        {
            return ResourceSettingLauncher.VoiceName();
        }

        public void OnBPIEvent(BPIEvent e) {
            FSLogger.Info($"[Event Received] {e}");
            switch (e) {
                // Re-registers the show command and queues an enable refresh with ready=true. It
                // then applies any focus target that CompSetFocus parked in Vdb and clears the
                // key, even if no component was found, so a target is used at most once.
                case BPIEvent.HIDE_AFTER:
                {
                    VoiceShowCommand(true);
                    FSEventManager.Send<FSEventManager.Object>(UpdateEnableStatus, new FSEventManager.Object(true));
                    string ret = Singleton<Vdb>.GetInstance().Data(Vdb.StringKey.BixbySetFocusCompID);
                    if (!string.IsNullOrEmpty(ret)) {
                        SetFocusOnLauncher(ret);
                        Singleton<Vdb>.GetInstance().Set(Vdb.StringKey.BixbySetFocusCompID, "");
                    }
                    break;
                }
                case BPIEvent.SHOW_BEFORE:
                {
                    FSLogger.Debug("GUI Hide");
                    VoiceShowCommand(false);
                    break;
                }
            }
        }

        /// <summary>
        /// Handles only the item "QuickSettings". The "open" action focuses this component, now or
        /// deferred through Vdb, and then shows the window; "close" pauses it. Anything else is
        /// logged and ignored.
        /// </summary>
        public void OnBixbyAction(BixbyActionRequestEventArgs param) {
            string item = param.Parameters.GetItem<string>("item");
            string action = param.Parameters.GetItem<string>("action");
            FSLogger.Debug("item:" + item + " action:" + action);

            switch (item) {
                case "QuickSettings":
                {
                    switch (action) {
                        case "open":
                        {
                            CompSetFocus("s/setting");
                            Open();
                            break;
                        }
                        case "close":
                        {
                            Hide();
                            break;
                        }
                        default:
                        {
                            FSLogger.Debug("invalid bixby parameters action:" + action);
                            break;
                        }
                    }
                    break;
                }
                default:
                {
                    FSLogger.Debug("invalid bixby parameters item:" + item);
                    break;
                }
            }
        }

        /// <summary>
        /// An empty id is logged but not rejected. When IsDALDATRAOnScreen is true, focus is set at
        /// once. Otherwise the id is stored under BixbySetFocusCompID for OnBPIEvent to apply on
        /// HIDE_AFTER.
        /// </summary>
        private void CompSetFocus(string id) {
            using (new CheckTime("CompSetFocus " + id)) {
                if (string.IsNullOrEmpty(id)) {
                    FSLogger.Error("ID is NullOrEmpty.");
                }

                if (IsDALDATRAOnScreen()) {
                    SetFocusOnLauncher(id);
                } else {
                    Singleton<Vdb>.GetInstance().Set(Vdb.StringKey.BixbySetFocusCompID, id);
                }
            }
        }
        /// <summary>
        /// Returns whether a matching component was found and focused; the callers here ignore the
        /// result.
        /// </summary>
        private bool SetFocusOnLauncher(string id) {
            Component component = FindLauncherComponent(id);
            if (component != null) {
                FSLogger.Debug(component.ID + " => SetFocus");
                component.SetFocus();
                return true;
            } else {
                FSLogger.Error("Component '" + id + "' was NOT found.");
                return false;
            }
        }

        /// <summary>
        /// Asks a new AppListManager for every component with this id and returns the first whose
        /// parent has class id "s/app.layer" or "s/system.layer". Matches under any other parent
        /// are passed over, and null means none qualified.
        /// </summary>
        private Component FindLauncherComponent(string id) {
            var components = new List<Component>();
            var manager = new AppListManager(null);
            manager.GetComponents(id, ref components);
            foreach (var component in components) {
                if (component.Parent?.ClassID == "s/app.layer" || component.Parent?.ClassID == "s/system.layer") {
                    return component;
                }
            }
            return null;
        }

        /// <summary>
        /// Runs once from the constructor's queued event. The focused-entity check registers the
        /// focus commands when a component whose ID contains "s/setting" already holds focus at
        /// setup. The ready event is subscribed only while the checker is not ready, so no refresh
        /// is queued from here when it already is.
        /// </summary>
        private void SetEventHandlers() {
            Singleton<BixbyManager>.GetInstance().RegisterHandler(bixbyActionIdOpen, bixbyItemName, this);
            Singleton<BixbyManager>.GetInstance().RegisterHandler(bixbyActionIdClose, bixbyItemName, this);

            InitializeVoiceCommand();

            var c = BPIFactory.GetInstance().FocusedEntity() as Component;
            if (c != null && c.ID.Contains("s/setting")) {
                FSLogger.Debug("Current focused compent is setting register voice command: " + c.ID);
                RegisterFocusVoiceCommand();
            }
            BPIFactory.GetInstance().RegisterEvent(this);

            if (!Singleton<CompSettingEnableChecker>.GetInstance().IsReady()) {
                Singleton<CompSettingEnableChecker>.GetInstance().WaitSettingServiceReady();
                Singleton<CompSettingEnableChecker>.GetInstance().SettingsServiceReadyDoneEvent += OnSettingsServiceReadyDoneEvent;
            }
        }

        /// <summary>
        /// Does nothing when the GUI is already shown; otherwise asks BPI to make the window
        /// visible.
        /// </summary>
        private void Open() {
            using (new CheckTime("Open")) {
                if (IsDALDATRAOnScreen()) {
                    FSLogger.Error("DALDATRA is aleady shown.");
                    return;
                }
                FSLogger.Info("Open");
                BPIFactory.GetInstance().SetWindowVisible(true);
            }
        }

        /// <summary>
        /// Does nothing when the GUI is not shown; Pause is the hide path here, as in OnSelected.
        /// </summary>
        private void Hide() {
            using (new CheckTime("Hide")) {
                if (!IsDALDATRAOnScreen()) {
                    FSLogger.Error("DALDATRA is NOT shown.");
                    return;
                }
                FSLogger.Info("Hide");
                BPIFactory.GetInstance().Pause();
            }
        }

        /// <summary>
        /// Reads the DALDATRA_GUI_SHOW config integer, where any non-zero value counts as shown: 1
        /// gives true and 0 gives false.
        /// </summary>
        private static bool IsDALDATRAOnScreen() {
            FSConfigAdapter.GetInstance().GetConfigInt(FSConfigAdapter.IntKey.DALDATRA_GUI_SHOW, out int ret);
            return ret == 0 ? false : true;
        }

        /// <summary>
        /// Handler for the TIMER_DELAY timer started on focus. It appends every
        /// CompSettingAcceleratorBase child of the setting layer to updateByShowList and skips
        /// other children. It then replaces any running UpdateByShowTimer with a new one that
        /// starts ticking at once. Errors are logged, and false is returned on every path.
        /// </summary>
        public bool OnTimer() {
            FSLogger.Debug("OnTimer");
            try {
                Component settingLayer = Child(CompSettingLayer.CLASS_ID);
                if (settingLayer == null) {
                    FSLogger.Error("settingLayer is null");
                    return false;
                }

                if (settingLayer.ChildAll() == null) {
                    FSLogger.Error("settingLayer child is null");
                    return false;
                }

                foreach (Component comp in settingLayer.ChildAll()) {
                    FSLogger.Debug("ID: " + comp.ID);
                    CompSettingAcceleratorBase settingAccelerator = comp as CompSettingAcceleratorBase;
                    if (settingAccelerator == null) {
                        FSLogger.Error("settingAccelerator is null");
                        continue;
                    }

                    FSLogger.Debug("Setting Accelerator ID: " + settingAccelerator.ID);
                    updateByShowList.Add(settingAccelerator);
                }

                // Valiation Check
                if (updateByShowTimer != null) {
                    updateByShowTimer.Destroy();
                    updateByShowTimer = null;
                }
                updateByShowTimer = new UpdateByShowTimer(this);
            } catch (Exception e) {
                FSLogger.Error(e);
            }

            return false;
        }

        /// <summary>
        /// Called on each 100 ms tick. The focused ID is read at tick time, while the list work is
        /// queued through FSEventManager. If focus is not on a "s/setting" entity, the list is
        /// cleared, so the same step destroys the drain timer. Otherwise one accelerator is updated
        /// and removed per tick: with three queued, ticks one to three update them in order and
        /// tick four destroys the timer.
        /// </summary>
        public void UpdateByTimer()
        {
            string lastFocusedComponentID = Component.FocusedEntity()?.ID;

            FSLogger.Debug("UpdateByTimer focused ID: " + lastFocusedComponentID);
            FSEventManager.Send<FSEventManager.Object>((o) =>
            {
                if (string.IsNullOrEmpty(lastFocusedComponentID) || !lastFocusedComponentID.Contains("s/setting"))
                {
                    FSLogger.Debug("Current Focused Entity is not setting related entity stop update");
                    updateByShowList?.Clear();
                }

                if (updateByShowList == null || updateByShowList.Count < 1)
                {
                    if (updateByShowTimer != null)
                    {
                        updateByShowTimer.Destroy();
                        updateByShowTimer = null;
                    }
                }
                else
                {
                    FSLogger.Debug("updateByShowList[0].ID = " + updateByShowList[0].ID);
                    updateByShowList[0].UpdateByOnShow();
                    updateByShowList.RemoveAt(0);
                }
            });
        }

        /// <summary>
        /// Wraps a CSTimer that starts in the constructor at UPDATE_INTERVAL and forwards each tick
        /// to IUpdateByTimer.UpdateByTimer. Destroy stops the timer and drops the reference, and
        /// the finalizer only logs.
        /// </summary>
        class UpdateByShowTimer : ITimer
        {
            public const int UPDATE_INTERVAL = 100;// ms

            IUpdateByTimer updateByTimer = null;
            CSTimer updateTimer = null;
            public UpdateByShowTimer(IUpdateByTimer updateByTimer)
            {
                this.updateByTimer = updateByTimer;
                FSLogger.Info($"Starting channel update timer Inverval: {UPDATE_INTERVAL}");
                updateTimer = BPIFactory.GetInstance().GetLibrary().GetTimer(UPDATE_INTERVAL);
                updateTimer.SetHandler(this);
                updateTimer.Start();
            }

            ~UpdateByShowTimer()
            {
                FSLogger.Info("Stop channel update timer");
            }

            public void Destroy()
            {
                updateTimer?.Stop(true);
                updateTimer = null;
            }

            /// <summary>
            /// Returns true on every tick, so ticking ends only through Destroy.
            /// </summary>
            public bool OnTimer()
            {
                updateByTimer.UpdateByTimer();
                
                return true;
            }
        }
    }
}
