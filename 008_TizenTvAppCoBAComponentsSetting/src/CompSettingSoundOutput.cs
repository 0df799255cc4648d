/*
 * Builds the list of sound output choices this setting cycles through (TV speaker, receiver and
 * center modes, HDMI, Wi-Fi and optical dual modes, Bluetooth, multiroom and external speakers)
 * and applies the one the user lands on. GenerateElements fills the index-keyed dictionary
 * soundOutputData and mirrors it into Elements, and UpdateCurrentElement then points
 * CurrentElement at the output that is active now. Each select moves one step forward with
 * wrap-around, stores the target in toSelectIndexByTimer and restarts a timer, so quick presses
 * only move the highlight and OnTimer applies the last target through ToggleSoundOutput. Config,
 * vconf, speaker-route and MBR events rebuild or refresh the list, synchronously while focused and
 * otherwise with generation on a worker thread. Shared state is guarded by autoLock, handlers are
 * registered in Run and removed in OnExit, and center-mode targets first ask for confirmation in a
 * popup.
 */
using Tizen.TV.Service.CoBA.BPI;
using Tizen.TV.Service.CoBA.BPI.Library;
using Tizen.TV.Service.CoBA.Common;
using Tizen.TV.Service.CoBA.Core;
using Tizen.TV.Service.CoBA.Core.Manager;
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using Tizen.TV.Multimedia;
using Tizen.TV.Network.Speaker;
using System.Threading.Tasks;
using Element = Tizen.TV.Service.CoBA.BPI.Element;
using Tizen.TV.System;
using Tizen.TV.Connectivity.ExternalSpeaker;

namespace Tizen.Tv.App.CoBA.Components.Setting
{
    /// <summary>
    /// Acts as listener for int and string config keys, for MBR state changes and for its own timer
    /// (OnTimer), on top of the accelerator setting base.
    /// </summary>
    public sealed class CompSettingSoundOutput : CompSettingAcceleratorBase, IConfigIntListener, IConfigStrListener, IMbrStateChangedListener, ITimer
    {
        #region constant
        /// <summary>
        /// Passed to the base constructor as this component's class id.
        /// </summary>
        public static readonly string CLASS_ID = "s/setting.layer.soundoutput";
        /// <summary>
        /// Delay handed to the library timer that defers applying a selection until presses stop.
        /// </summary>
        private static readonly uint TIMER_DELAY = 1000;
        /// <summary>
        /// Sentinel meaning no selection is waiting for the timer; while any other index is stored,
        /// UpdataAllInformation skips UpdateItem unless forced.
        /// </summary>
        private static readonly int TO_SELECT_TIMER_NONE = -1;
        /// <summary>
        /// Added to the multiroom speaker id before it is written to TOAST_MESSAGE, e.g. id 3 is
        /// written as 1003.
        /// </summary>
        private readonly int MULTI_ROOM_EXCEPT_LOADING_MAGIC_NUMBER = 1000;
        /// <summary>
        /// Compared with the result of GetSpksConnectionTypeByID; an equal value shows the
        /// push-direct popup instead of setting the toast config.
        /// </summary>
        private readonly int CONNECTION_SUPPORT_PUSH_DIRECT = 1;
        #endregion
        private CSTimer timer = null;
        /// <summary>
        /// Ignore windows in milliseconds, compared with the elapsed time in OnSelected;
        /// ToggleSoundOutput picks 1000 for a multiroom link, 2000 for Bluetooth, 800 for HDMI and
        /// 300 for any other route.
        /// </summary>
        private readonly double IGNORE_SELECT_NORMAL_DELAY = 300;
        private readonly double IGNORE_SELECT_RECEIVER_DELAY = 800;
        private readonly double IGNORE_SELECT_BT_DELAY = 2000;
        private readonly double IGNORE_SELECT_MULTIROOM_DELAY = 1000;
        /// <summary>
        /// Set only when a switch is actually applied; with selectDelay it defines the window in
        /// which further selects are dropped. selectDelay starts at 0, so the first press is never
        /// dropped.
        /// </summary>
        private DateTime lastSelectTime = DateTime.Now;
        private double selectDelay = 0.0;
        /// <summary>
        /// Pairs each list element with the data it was built from, so an index gives both the UI
        /// element and its output type.
        /// </summary>
        private class SoundOutputData
        {
            public Element element;
            public SoundOutputElementCommon.SoundOutputElementData soundOutputData = new SoundOutputElementCommon.SoundOutputElementData();
        }

        /// <summary>
        /// Keys are always 0..Count-1 because each entry is added with the current Count as its
        /// key, so soundOutputData[i] matches Elements[i]; the whole map is cleared and refilled by
        /// GenerateElements.
        /// </summary>
        private Dictionary<int, SoundOutputData> soundOutputData = new Dictionary<int, SoundOutputData>();
        /// <summary>
        /// Index before the last step; ToggleSoundOutput uses it to detect a no-op, to clear the
        /// old multiroom flag and as the rollback target when a multiroom switch is refused.
        /// </summary>
        private int previousIndex = 0;
        private int currentIndex = 0;
        /// <summary>
        /// Index waiting to be applied by OnTimer, or TO_SELECT_TIMER_NONE.
        /// </summary>
        private int toSelectIndexByTimer = TO_SELECT_TIMER_NONE;
        /// <summary>
        /// Set while an element of this component has focus; it decides between synchronous and
        /// background rebuilds and makes a route change only refresh, not rebuild.
        /// </summary>
        private bool flagFocus = false;

        /// <summary>
        /// Builds the list and selects the active entry before the timer exists; the timer gets
        /// this object as handler so that OnTimer runs when it fires.
        /// </summary>
        public CompSettingSoundOutput(Component parent, string instanceId) : base(parent, CLASS_ID, instanceId)
        {
            GenerateElements();
            UpdateCurrentElement();
            timer = BPIFactory.GetInstance().GetLibrary().GetTimer(TIMER_DELAY);
            timer.SetHandler(this);
        }
        /// <summary>
        /// Refreshes under autoLock before subscribing to change events; OnExit removes the same
        /// subscriptions.
        /// </summary>
        public override void Run(int syncCount = 0)
        {
            base.Run(syncCount);
            lock (autoLock)
            {
                UpdataAllInformation();
            }
            RegisterUpdateHandler();
        }

        public override void OnExit()
        {
            base.OnExit();
            UnregisterUpdateHandler();
        }

        /// <summary>
        /// Showing the component always rebuilds the list, so entries added or removed while hidden
        /// appear.
        /// </summary>
        public override void UpdateByOnShow()
        {
            FSLogger.Debug("UpdateByOnShow");
            base.UpdateByOnShow();
            UpdateAllElements();
        }
        ~CompSettingSoundOutput()
        {
        }

        /// <summary>
        /// Whether the last focus is kept is decided entirely by
        /// SoundOutputCommon.CheckReturnFromSpeakerList.
        /// </summary>
        public override bool WantToMaintainLastFocus()
        {
            return SoundOutputCommon.CheckReturnFromSpeakerList();
        }


        public override string VoiceSelectCommandSid()
        {
            return "COM_BDP_SID_SOUND_MODE_TEXT";
        }

        #region Listener
        /// <summary>
        /// The focus flag set here and cleared in OnUnfocused is read by the update paths under
        /// autoLock.
        /// </summary>
        public override void OnFocused(Element element)
        {
            base.OnFocused(element);
            flagFocus = true;
        }

        public override void OnUnfocused(Element element)
        {
            base.OnUnfocused(element);
            flagFocus = false;
        }
        #endregion

        #region UpdateEventHandler/IgnoringVconfValueHandler
        /// <summary>
        /// Subscribes to five config keys, the dual-type vconf key, audio route changes and MBR
        /// events; every one of them ends in UpdateAllElements or, for a route change while
        /// focused, a refresh. UnregisterUpdateHandler must mirror this list.
        /// </summary>
        private void RegisterUpdateHandler()
        {

            FSConfigAdapter.GetInstance().RegisterConfigStrChanged(FSConfigAdapter.StrKey.CONNECTED_STB_DEVICE_NAME, this);
            FSConfigAdapter.GetInstance().RegisterConfigIntChanged(FSConfigAdapter.IntKey.IS_3D_COLLOBATION_SUPPORTED, this);
            FSConfigAdapter.GetInstance().RegisterConfigIntChanged(FSConfigAdapter.IntKey.AUDIO_OUT_MODE, this);
            FSConfigAdapter.GetInstance().RegisterConfigIntChanged(FSConfigAdapter.IntKey.AUDIO_CENTER_SPK, this);
            FSConfigAdapter.GetInstance().RegisterConfigStrChanged(FSConfigAdapter.StrKey.EXTERNAL_SPEAKER_NAME, this);
            Vconf.NotifyKeyChanged("memory/ssc/is_3dcollobation_supported", new Vconf.VconfCallBack(OnVconfCallBack), IntPtr.Zero);
            Audio.speakerChanged += OnSpeakerChanged;
            (Singleton<MbrManager>.GetInstance() as MbrManager).RegisterEventHandler(this);
        }

        private void UnregisterUpdateHandler()
        {
            FSConfigAdapter.GetInstance().UnregisterConfigIntChanged(FSConfigAdapter.IntKey.AUDIO_OUT_MODE, this);
            FSConfigAdapter.GetInstance().UnregisterConfigIntChanged(FSConfigAdapter.IntKey.AUDIO_CENTER_SPK, this);
            FSConfigAdapter.GetInstance().UnregisterConfigIntChanged(FSConfigAdapter.IntKey.IS_3D_COLLOBATION_SUPPORTED, this);
            FSConfigAdapter.GetInstance().UnregisterConfigStrChanged(FSConfigAdapter.StrKey.EXTERNAL_SPEAKER_NAME, this);
            FSConfigAdapter.GetInstance().UnregisterConfigStrChanged(FSConfigAdapter.StrKey.CONNECTED_STB_DEVICE_NAME, this);
            Vconf.IgnoreKeyChanged("memory/ssc/is_3dcollobation_supported", new Vconf.VconfCallBack(OnVconfCallBack));
            Audio.speakerChanged -= OnSpeakerChanged;
            (Singleton<MbrManager>.GetInstance() as MbrManager).UnregisterEventHandler(this);
        }


        /// <summary>
        /// Only ADD and DELETE events rebuild the list; other MBR events are just logged.
        /// </summary>
        public void OnMbrStateChanged(MbrStateChangedEventArgs eventArgs)
        {
            FSLogger.Debug($"[{InstanceID}] {eventArgs.EventType}); {eventArgs.Source} {eventArgs.OldSource}");
            if (eventArgs.EventType == MbrStateEvent.ADD ||
                eventArgs.EventType == MbrStateEvent.DELETE)
            {
                UpdateAllElements();
            }
        }

        /// <summary>
        /// The native key node is read only to log its name; any change of the watched key rebuilds
        /// the list.
        /// </summary>
        private void OnVconfCallBack(IntPtr node, IntPtr userData)
        {
            VconfKeyNode n = Marshal.PtrToStructure<VconfKeyNode>(node);
            string keyName = Marshal.PtrToStringAnsi(n.keyname);
            FSLogger.Info("keyNode name: " + keyName);
            UpdateAllElements();
        }

        /// <summary>
        /// While focused only element data and the current element are refreshed, without forcing
        /// UpdateItem, so a selection waiting on the timer keeps its highlight; unfocused, the list
        /// is fully rebuilt.
        /// </summary>
        private void OnSpeakerChanged(object sender, SpeakerSelectionChangeEvent e)
        {
            SoundTvOutputRoute changedSpeaker = e.Route;
            FSLogger.Debug($"OnSpeakerChanged flagFocus: {flagFocus}, changedSpeaker: {changedSpeaker}");
            if (flagFocus == true)
            {
                lock (autoLock)
                {
                    UpdataAllInformation(false);
                }
            }
            else
                UpdateAllElements();
        }
        #endregion

        #region update
        /// <summary>
        /// Scans every entry for the output type that is active now; a multiroom entry counts only
        /// if its multiRoomSelected flag is set. The loop never breaks, so the last match wins, and
        /// with no match currentIndex keeps its value, which is 0 (the TV speaker) right after
        /// GenerateElements. Example: entries [TvSpeaker, Receiver, BtDevice] with Bluetooth active
        /// give index 2. Errors are logged and return false.
        /// </summary>
        private bool UpdateCurrentElement()
        {

            try
            {
                SoundOutputElementCommon.SoundOutput currentSoundOutput = SoundOutputCommon.SoundOutput();
                FSLogger.Debug($"currentSoundOutput: {currentSoundOutput}, count: {soundOutputData.Count}");
                int i = 0;
                for (; i < soundOutputData.Count; i++)
                {
                    if (currentSoundOutput != soundOutputData[i].soundOutputData.soundOutputType)
                    {
                        FSLogger.Debug($"index:{i},  soundOutputType: {soundOutputData[i].soundOutputData.soundOutputType}");
                        continue;
                    }

                    if (currentSoundOutput == SoundOutputElementCommon.SoundOutput.MultiroomLink)
                    {
                        FSLogger.Debug($"index:{i},  multiRoomSelected: {soundOutputData[i].soundOutputData.multiRoomSelected}");
                        if (soundOutputData[i].soundOutputData.multiRoomSelected)
                        {
                            currentIndex = i;
                        }
                    }
                    else
                    {
                        currentIndex = i;
                    }

                }
                FSLogger.Debug($"currentIndex: {currentIndex}");
                CurrentElement = Elements[currentIndex];
            }
            catch (Exception e)
            {
                FSLogger.Error("UpdateCurrentElement failed: " + e.Message);
                return false;
            }
            return true;
        }

        /// <summary>
        /// Every watched int key triggers a rebuild, whatever the new value.
        /// </summary>
        public void OnChange(FSConfigAdapter.IntKey key, int changedValue)
        {
            FSLogger.Debug("OnCommonConfigChanged key : " + key.ToString() + " /changedValue: " + changedValue.ToString());
            UpdateAllElements();
        }

        /// <summary>
        /// Every watched string key triggers a rebuild, whatever the new value.
        /// </summary>
        public void OnChange(FSConfigAdapter.StrKey key, string changedValue)
        {
            FSLogger.Debug("OnCommonConfigChanged key : " + key.ToString() + " /changedValue: " + changedValue.ToString());
            UpdateAllElements();
        }

        /// <summary>
        /// Nothing is rebuilt in standby. Otherwise a focused component rebuilds on the calling
        /// thread so the list under the cursor is settled at once, and an unfocused one rebuilds in
        /// the background.
        /// </summary>
        private void UpdateAllElements()
        {
            FSLogger.Debug("UpdateAllElements");
            if (IsStandByMode())
            {
                FSLogger.Debug("Skip update stand by powerstate");
                return;
            }
            lock (autoLock)
            {
                if (flagFocus == true)
                {
                    UpdateAllElementsSync();
                }
                else
                {
                    UpdateAllElementsAsync();
                }
            }
        }

        private void UpdateAllElementsSync()
        {
            GenerateElements();
            UpdataAllInformation(false);
        }

        /// <summary>
        /// The method returns to its caller at the await, so UpdateAllElements releases autoLock,
        /// and only then can GenerateElements on the worker thread take the lock itself. The
        /// refresh afterwards takes the lock again.
        /// </summary>
        private async void UpdateAllElementsAsync()
        {
            await Task.Run(() => {
                GenerateElements();
            });

            lock (autoLock)
            {
                UpdataAllInformation(false);
            }
        }

        /// <summary>
        /// Refreshes element data, re-syncs the current entry, and redraws items only if no
        /// selection is pending or forceUpdate is set, so a refresh cannot overwrite a highlight
        /// the timer has not applied yet.
        /// </summary>
        private void UpdataAllInformation(bool forceUpdate = false)
        {
            using (new CheckTime())
            {
                UpdateElements();
                UpdateCurrentElement();
                FSLogger.Debug($"toSelectIndexByTimer: {toSelectIndexByTimer}, forceUpdate: {forceUpdate}");
                if (toSelectIndexByTimer == TO_SELECT_TIMER_NONE || forceUpdate == true)
                {
                    UpdateItem();
                }
            }
        }
        #endregion

        public static Component Alloc(Component parent, string instanceId)
        {
            return new CompSettingSoundOutput(parent, instanceId);
        }

        /// <summary>
        /// Presses within selectDelay ms of the last applied switch are dropped. Otherwise the
        /// index moves one step with wrap-around (count 4, index 3 gives 0) and the timer is
        /// restarted, so repeated presses keep delaying the switch and only the last target is
        /// applied. Count is never zero here because GenerateElements always adds the TV speaker.
        /// </summary>
        public override void OnSelected(Element element)
        {
            double durationSelect = DateTime.Now.Subtract(lastSelectTime).TotalMilliseconds;
            FSLogger.Error($"selectDelay: {selectDelay}, durationSelect: {durationSelect}");
            if (durationSelect < selectDelay)
            {
                FSLogger.Debug("Ignore OnSelected by select dealy");
                return;
            }

            lock (autoLock)
            {
                base.OnSelected(element);
                previousIndex = currentIndex;
                currentIndex++;
                currentIndex %= soundOutputData.Count;
                if (SoundOutputCommon.FlagCenterSpeaker)
                {
                    // The element's output type is cast to a route by numeric value; a center-mode
                    // target stops the timer and waits for the popup, with currentIndex already
                    // advanced and no pending target.
                    SoundTvOutputRoute soundOutput = (SoundTvOutputRoute)soundOutputData[currentIndex].soundOutputData.soundOutputType;
                    if ((soundOutput == SoundTvOutputRoute.WallCenterModeMtA) || (soundOutput == SoundTvOutputRoute.WallCenterModeTvSpeakers))
                    {
                        timer.Stop(true);
                        ShowCenterModePopup();
                        return;
                    }
                }
                toSelectIndexByTimer = currentIndex;
                CurrentElement = Elements[currentIndex];

                FSLogger.Error($"previousIndex: {previousIndex}, toSelectIndexByTimer: {currentIndex}, Count: {soundOutputData.Count}");
                UpdateAll();
                timer.Stop(true);
                timer.Start();
            }
        }

        /// <summary>
        /// Confirmed center mode: the index chosen in OnSelected becomes the pending target and the
        /// timer is started.
        /// </summary>
        private void OnOk()
        {
            lock (autoLock)
            {
                toSelectIndexByTimer = currentIndex;
                CurrentElement = Elements[currentIndex];
                FSLogger.Error($"previousIndex: {previousIndex}, toSelectIndexByTimer: {currentIndex}, Count: {soundOutputData.Count}");
                UpdateAll();
                timer.Start();
            }
        }

        /// <summary>
        /// Declined center mode: moves one more step and, if that entry is also a center mode, one
        /// step further, e.g. 1 to 2 to 3 when entries 1 and 2 are both center modes. Only one
        /// extra step is taken, and the result is armed on the timer.
        /// </summary>
        private void OnCancel()
        {
            lock (autoLock)
            {
                currentIndex++;
                currentIndex %= soundOutputData.Count;
                SoundTvOutputRoute soundOutput = (SoundTvOutputRoute)soundOutputData[currentIndex].soundOutputData.soundOutputType;
                if ((soundOutput == SoundTvOutputRoute.WallCenterModeMtA) || (soundOutput == SoundTvOutputRoute.WallCenterModeTvSpeakers))
                {
                    FSLogger.Error("Selected mode is Center mode, Move to next mode");
                    currentIndex++;
                    currentIndex %= soundOutputData.Count;
                }
                toSelectIndexByTimer = currentIndex;
                CurrentElement = Elements[currentIndex];
                FSLogger.Error($"previousIndex: {previousIndex}, toSelectIndexByTimer: {currentIndex}, Count: {soundOutputData.Count}");
                UpdateAll();
                timer.Start();
            }
        }

        /// <summary>
        /// The OK button continues through OnOk and Cancel through OnCancel, so the popup is the
        /// only way a center-mode target gets armed from OnSelected.
        /// </summary>
        private void ShowCenterModePopup()
        {
            List<MessageBox.Button> buttons = null;

            buttons = new List<MessageBox.Button>{
                new MessageBox.Button(ResourceSettingHelper.Text("COM_SID_OK"), OnOk),
                new MessageBox.Button(ResourceSettingHelper.Text("COM_SID_CANCEL"), OnCancel)
            };
            var popup = new MessageBox(ResourceSettingHelper.Text("COM_SID_INFORMATION_KR_AENNAE"),
                                                    ResourceSettingHelper.Text("TV_SID_MLED_CADEC_FUNCTION_CENTER_CH_CONTINUE"), buttons,
                                                    1, DimType.DIM);
            string iconPath = ResourceSettingHelper.GetResourcePath("i_mled_center_speaker_ris.svg");
            popup.SetImage(iconPath);
            popup.Show();
        }

        #region ITimer

        /// <summary>
        /// Applies the pending target and reports the selection only when a switch really happened;
        /// the pending index is cleared in every case, so the next refresh redraws items again.
        /// </summary>
        public bool OnTimer()
        {
            lock (autoLock)
            {
                if (ToggleSoundOutput())
                {
                    KPIManager.SendSelect(this);
                }
                toSelectIndexByTimer = TO_SELECT_TIMER_NONE;
            }
            return false;
        }
        #endregion
        #region Voice Automation
        /// <summary>
        /// Reports the active output for voice automation as "SO_" followed by its enum name.
        /// </summary>
        public override string AcceleratorInfo()
        {
            return "SO_" + SoundOutputCommon.SoundOutput().ToString();
        }

        #endregion

        #region SoundOutputElement
        /// <summary>
        /// Rebuilds the whole list in fixed order: TV speaker first, then the center receiver
        /// (center flag only) and receiver, HDMI dual, Bluetooth, multiroom speakers with any Wi-Fi
        /// dual entry, external speaker, optical dual and center-mode external speaker (center flag
        /// only). A failed dual-type read is only logged and generation goes on. currentIndex is
        /// reset to 0, so UpdateCurrentElement must follow to point at the active entry.
        /// </summary>
        private void GenerateElements()
        {
            lock (autoLock)
            {
                if (Vconf.GetInt("memory/ssc/is_3dcollobation_supported", out int currentDualType) != 0)
                {
                    FSLogger.Error("Get Vconf memory/ssc/is_3dcollobation_supported failed");
                }

                currentIndex = 0;
                soundOutputData.Clear();
                GenerateTvSpeakerData();
                if (SoundOutputCommon.FlagCenterSpeaker)
                {
                    GenerateCenterSpeakerData(currentDualType);
                    GenerateReceiverData();
                }
                else
                {
                    GenerateReceiverData();
                }
                GenerateDualSpeakerData(currentDualType, SoundOutputElementCommon.DualType.HDMI);
                GenerateBtDeviceData();
                GenerateMultiRoomData(currentDualType);
                GenerateExternalSpeakerData();
                GenerateDualSpeakerData(currentDualType, SoundOutputElementCommon.DualType.Optical);
                if (SoundOutputCommon.FlagCenterSpeaker)
                {
                    GenerateCenterModeExternalSpeakerData();
                }
                // Elements is rebuilt from the dictionary in key order, keeping Elements[i] and
                // soundOutputData[i] aligned.
                Elements = new Element[soundOutputData.Count];
                for (int i = 0; i < soundOutputData.Count; i++)
                {
                    Elements[i] = soundOutputData[i].element;
                }
            }
        }

        /// <summary>
        /// Added without any check, so the list always holds at least one entry.
        /// </summary>
        private void GenerateTvSpeakerData()
        {

            SoundOutputData data = new SoundOutputData();
            data.soundOutputData.soundOutputType = SoundOutputElementCommon.SoundOutput.TvSpeaker;
            data.element = new SoundOutputElement(this, data.soundOutputData);
            soundOutputData.Add(soundOutputData.Count, data);
        }

        /// <summary>
        /// Adds an entry only when the requested dual type equals the current one. HDMI reuses the
        /// receiver data under the TvDualReceiver type and adds nothing if that lookup fails; Wi-Fi
        /// needs at least one network speaker and takes its name from vconf, falling back to a
        /// fixed label when empty; Optical is added without further checks.
        /// </summary>
        private void GenerateDualSpeakerData(int currentDualType, SoundOutputElementCommon.DualType generalDualType)
        {
            FSLogger.Debug($"is_3dcollobation_supported: {currentDualType}, generalDualType: {generalDualType}");
            if ((int)generalDualType != currentDualType)
            {
                return;
            }
            SoundOutputData data = new SoundOutputData();
            switch (generalDualType)
            {
                case SoundOutputElementCommon.DualType.HDMI:
                    if (!SoundOutputCommon.GetReceiverData(ref data.soundOutputData))
                    {
                        FSLogger.Error("GetReceiverData failed");
                        break;
                    }
                    data.soundOutputData.soundOutputType = SoundOutputElementCommon.SoundOutput.TvDualReceiver;
                    data.element = new SoundOutputElement(this, data.soundOutputData);
                    soundOutputData.Add(soundOutputData.Count, data);
                    break;
                case SoundOutputElementCommon.DualType.Wifi:
                    AcmApi.NetSpkListInfo[] speakerInfos = AcmApi.GetNetSpkListInfo(out int count);
                    FSLogger.Debug($"CompSettingSoundOutput Network Count: {count}");
                    if (count < 1)
                    {
                        break;
                    }
                    data.soundOutputData.deviceName = Vconf.GetString("db/acm/ext_last_symphony_name");
                    data.soundOutputData.soundOutputType = SoundOutputElementCommon.SoundOutput.TvDualMultiRoom;
                    FSLogger.Debug("ext_last_symphony_name: " + data.soundOutputData.deviceName);
                    if (string.IsNullOrEmpty(data.soundOutputData.deviceName))
                    {
                        FSLogger.Error("string.IsNullOrEmpty(data.soundOutputData.deviceName)");
                        data.soundOutputData.deviceName = "Multiroom Link(Wi-Fi)";
                    }
                    data.element = new SoundOutputElement(this, data.soundOutputData);
                    soundOutputData.Add(soundOutputData.Count, data);
                    break;
                case SoundOutputElementCommon.DualType.Optical:
                    data.soundOutputData.soundOutputType = SoundOutputElementCommon.SoundOutput.TvDualExternal;
                    data.element = new SoundOutputElement(this, data.soundOutputData);
                    soundOutputData.Add(soundOutputData.Count, data);
                    break;
            }

        }

        private void GenerateReceiverData()
        {
            SoundOutputData data = new SoundOutputData();
            if (!SoundOutputCommon.GetReceiverData(ref data.soundOutputData))
            {
                return;
            }
            data.element = new SoundOutputElement(this, data.soundOutputData);
            soundOutputData.Add(soundOutputData.Count, data);
        }

        private void GenerateBtDeviceData()
        {
            SoundOutputData data = new SoundOutputData();
            if (!SoundOutputCommon.GetBtDeviceData(ref data.soundOutputData))
            {
                return;
            }
            data.element = new SoundOutputElement(this, data.soundOutputData);
            soundOutputData.Add(soundOutputData.Count, data);
        }

        /// <summary>
        /// Adds one entry per network speaker, only when network speakers are enabled and at least
        /// one exists. In Wi-Fi dual mode the dual entry is inserted right after the speaker whose
        /// id equals the last connected index, otherwise appended after all speakers: ids 2, 5, 7
        /// with last 5 give speaker 2, speaker 5, dual, speaker 7.
        /// </summary>
        private void GenerateMultiRoomData(int currentDualType)
        {
            if (!AcmApi.FlagEnableNetworkSpeaker())
            {
                FSLogger.Debug("NetworkSpeaker Disable");
                return;
            }
            AcmApi.NetSpkListInfo[] speakerInfos = AcmApi.GetNetSpkListInfo(out int count);
            FSLogger.Debug("CompSettingSoundOutput Network Count: " + count.ToString());
            if (count < 1)
            {
                return;
            }

            int lastIndex = AcmApi.GetLastConnectSatIdx();
            FSLogger.Error($"lastIndex: {lastIndex}");
            bool addWifiSymphony = false;
            foreach (var speakerInfo in speakerInfos)
            {
                SoundOutputData data = new SoundOutputData();
                SoundOutputCommon.GetMultiRoomSpeakerData(speakerInfo, ref data.soundOutputData);
                data.element = new SoundOutputElement(this, data.soundOutputData);
                soundOutputData.Add(soundOutputData.Count, data);
                FSLogger.Error($"is_3dcollobation_supported: {currentDualType}, speakerInfo.m_nID: {speakerInfo.m_nID}");
                if ((currentDualType == (int)SoundOutputElementCommon.DualType.Wifi) && (speakerInfo.m_nID == lastIndex))
                {
                    GenerateDualSpeakerData(
                        (int)SoundOutputElementCommon.DualType.Wifi,
                        SoundOutputElementCommon.DualType.Wifi);
                    addWifiSymphony = true;
                }
            }
            if ((addWifiSymphony == false) &&
                (currentDualType == (int)SoundOutputElementCommon.DualType.Wifi))
            {
                FSLogger.Error("addWifiSymphony is false but should be added");
                GenerateDualSpeakerData(
                    (int)SoundOutputElementCommon.DualType.Wifi,
                    SoundOutputElementCommon.DualType.Wifi);
            }
        }
        private void GenerateExternalSpeakerData()
        {
            SoundOutputData data = new SoundOutputData();
            if (!SoundOutputCommon.GetExternalSpeakerData(ref data.soundOutputData))
            {
                return;
            }
            data.element = new SoundOutputElement(this, data.soundOutputData);
            soundOutputData.Add(soundOutputData.Count, data);
        }

        /// <summary>
        /// Center speaker entry is added only when no dual mode is active, and it reuses receiver
        /// data under the WallCenterModeReceiver type.
        /// </summary>
        private void GenerateCenterSpeakerData(int dualType)
        {
            if (dualType != (int)SoundOutputElementCommon.DualType.None)
            {
                FSLogger.Info($"dualType: {dualType} symphony mode do not add Center Speaker");
                return;
            }

            SoundOutputData data = new SoundOutputData();
            if (!SoundOutputCommon.GetReceiverData(ref data.soundOutputData))
            {
                FSLogger.Error("GetReceiverData failed");
                return;
            }
            data.soundOutputData.soundOutputType = SoundOutputElementCommon.SoundOutput.WallCenterModeReceiver;
            data.element = new SoundOutputElement(this, data.soundOutputData);
            soundOutputData.Add(soundOutputData.Count, data);
        }

        /// <summary>
        /// Added only when SoundOutputCommon provides center-mode external speaker data.
        /// </summary>
        private void GenerateCenterModeExternalSpeakerData()
        {
            SoundOutputData data = new SoundOutputData();
            if (!SoundOutputCommon.GetCenterModeExternalSpeakerData(ref data.soundOutputData))
            {
                return;
            }
            data.element = new SoundOutputElement(this, data.soundOutputData);
            soundOutputData.Add(soundOutputData.Count, data);
        }

        /// <summary>
        /// Nothing is switched only when the pending entry has the active output type and is the
        /// same index as before the step, so choosing another multiroom speaker of the same type
        /// still proceeds. The ignore window is set before applying; a refused multiroom switch
        /// restores currentIndex and forces a redraw, because the pending index is still set at
        /// that point. Any exception gives false.
        /// </summary>
        private bool ToggleSoundOutput()
        {
            try
            {
                SoundOutputElementCommon.SoundOutput currentSoundOutput = SoundOutputCommon.SoundOutput();
                FSLogger.Debug($"currentSoundOutput: {currentSoundOutput}");
                FSLogger.Error($"currentIndex: {currentIndex}, previousIndex: {previousIndex}, toSelectIndexByTimer: {toSelectIndexByTimer}");
                SoundTvOutputRoute speakerSelection = (SoundTvOutputRoute)soundOutputData[toSelectIndexByTimer].soundOutputData.soundOutputType;
                FSLogger.Error($"soundOutput: {soundOutputData[toSelectIndexByTimer].soundOutputData.soundOutputType}, speakerSelection: {speakerSelection}");
                if (((int)currentSoundOutput == (int)speakerSelection) &&
                    (toSelectIndexByTimer == previousIndex))
                {
                    FSLogger.Debug("same speaker do not toggle");
                    return false;
                }
                lastSelectTime = DateTime.Now;
                switch (speakerSelection)
                {
                    case SoundTvOutputRoute.MultiroomLink:
                        selectDelay = IGNORE_SELECT_MULTIROOM_DELAY;
                        break;
                    case SoundTvOutputRoute.BtDevice:
                        selectDelay = IGNORE_SELECT_BT_DELAY;
                        break;
                    case SoundTvOutputRoute.Hdmi:
                        selectDelay = IGNORE_SELECT_RECEIVER_DELAY;
                        break;
                    default:
                        selectDelay = IGNORE_SELECT_NORMAL_DELAY;
                        break;
                }
                FSLogger.Debug($"lastSelectTime: {lastSelectTime}, selectDelay: {selectDelay}");
                if (speakerSelection == SoundTvOutputRoute.MultiroomLink)
                {
                    if (!SelectMultiRoomSpeaker(previousIndex))
                    {
                        currentIndex = previousIndex;
                        UpdataAllInformation(forceUpdate: true);
                        return false;
                    }
                }
                else
                {
                    SoundOutputCommon.ChangeSpeaker(speakerSelection);
                }

                return true;
            }
            catch (Exception e)
            {
                FSLogger.Error(e);
                return false;
            }
        }

        /// <summary>
        /// Refuses if the entry being left holds the selected multiroom link and that link cannot
        /// be cancelled. Otherwise the selected flag moves from the previous entry to the current
        /// one, then the speaker's connection type chooses the push-direct popup or the toast
        /// config with the offset id. The parameter hides the field of the same name, and the
        /// caller passes that field.
        /// </summary>
        private bool SelectMultiRoomSpeaker(int previousIndex)
        {
            if (soundOutputData[previousIndex].soundOutputData.multiRoomSelected == true)
            {
                if (!AcmApi.CanCancelMultiroomLink())
                {
                    FSLogger.Debug("Can not cancle multiroom link ignore select key");
                    return false;
                }
            }
            soundOutputData[previousIndex].soundOutputData.multiRoomSelected = false;
            soundOutputData[currentIndex].soundOutputData.multiRoomSelected = true;
            int connectionType = AcmApi.GetSpksConnectionTypeByID(soundOutputData[currentIndex].soundOutputData.multiRoomId);
            FSLogger.Debug($"GetSpksConnectionTypeByID: {connectionType}");
            if (connectionType == CONNECTION_SUPPORT_PUSH_DIRECT)
            {
                SoundOutputCommon.ShowPushDirectPopup(soundOutputData[currentIndex].soundOutputData.multiRoomId);
            }
            else
            {
                FSConfigAdapter.GetInstance().SetConfigInt(FSConfigAdapter.IntKey.TOAST_MESSAGE, soundOutputData[currentIndex].soundOutputData.multiRoomId + MULTI_ROOM_EXCEPT_LOADING_MAGIC_NUMBER);
            }

            return true;
        }
        #endregion
    }
}
