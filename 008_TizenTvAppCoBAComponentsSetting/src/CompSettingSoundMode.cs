/*
 * Builds and runs a setting item that shows the current sound mode and moves to the next mode each
 * time it is selected. The list of modes comes from one of two places: from the external soundbar
 * when output is routed away from the TV speaker and handshaking is on, or otherwise from the
 * feature-configured TV modes that the audio daemon accepts. GenerateData fills soundModeData with
 * keys 0, 1, 2 and so on, and it falls back to Standard if nothing qualifies. GenerateElements
 * then copies that list into copySoundModeData and Elements and points currentIndex at the active
 * mode. Speaker, config, picture-mode, scene, vconf and enable events all rebuild the list off the
 * UI thread and recompute the enabled state under autoLock.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.InteropServices;
using Tizen.TV.Broadcast.TVService.Types;
using Tizen.TV.Connectivity.ExternalSpeaker;
using Tizen.TV.Multimedia;
using Tizen.TV.Service.CoBA.BPI;
using Tizen.TV.Service.CoBA.Common;
using Tizen.TV.Service.CoBA.Core;
using Tizen.TV.Service.CoBA.Core.Manager;
using Tizen.TV.System;
using Tizen.TV.System.Avoc;
using LibavocEnum = Tizen.TV.System.Avoc.LibavocEnum;
using Tizen.TV.System.Config;

namespace Tizen.Tv.App.CoBA.Components.Setting
{
    public class CompSettingSoundMode : CompSettingAcceleratorBase, IConfigStrListener, IConfigIntListener, IEnableListener, ITvsSignalListener
    {
        /// <summary>
        /// Component class identifier passed to the base constructor.
        /// </summary>
        public static readonly string CLASS_ID = "s/setting.layer.soundmode";

        /// <summary>
        /// Values are cast directly to and from the audio daemon and soundbar bridge mode numbers,
        /// so each number must match what those APIs use.
        /// </summary>
        private enum SoundMode
        {
            Standard = 1,
            Music    = 2,
            Movie    = 3,
            ClearVoice = 4,
            Optimize = 16,
            Adative = 18,
            Amplify  = 5,
            Game     = 13,

            SoundbarStandard = 100,
            SoundbarDtsVirtualX = 110,
            SoundbarMusic = 101,
            SoundbarSpeech = 102,
            SoundbarSport = 103,
            SoundbarMovie = 104,
            SoundbarNight = 105,
            SoundbarSurround = 106,
            SoundbarSmart = 107,
            SoundbarGame = 108,
            SoundbarAdaptive = 109,
            SoundbarBassBoost = 111,
            SoundbarAdaptivePlus = 112,
        }

        /// <summary>
        /// Normal marks TV-speaker modes and Soundbar marks modes offered through the external
        /// soundbar; InitializeSoundTypeData assigns them.
        /// </summary>
        private enum SoundType {
            Normal,
            Soundbar
        }

        /// <summary>
        /// One entry in the mode list: the mode, its UI element, and whether the list was built for
        /// soundbar output.
        /// </summary>
        private struct SoundModeData
        {
            public SoundMode soundMode;
            public Element element;
            public bool flagSoundBarMode;
        }

        /// <summary>
        /// Tracks whether the SoundModeChanged handlers are attached, so that Run, OnFocused,
        /// OnUnfocused and OnExit never attach or detach them twice.
        /// </summary>
        private bool flagRegisterSoundModeChanged = false;

        /// <summary>
        /// Keys are contiguous from 0 in insertion order, and GenerateElements and ToggleSoundMode
        /// rely on this when they look entries up by index.
        /// </summary>
        private Dictionary<int, SoundModeData> soundModeData = new Dictionary<int, SoundModeData>();
        // UI Sound Mode index changes after execute recall command, so copyModeData and currentIndex are added.
        private Dictionary<int, SoundModeData> copySoundModeData = new Dictionary<int, SoundModeData>();
        /// <summary>
        /// Position in copySoundModeData and Elements of the mode that is active or was last
        /// chosen. GenerateData resets it to 0, and GenerateElements sets it to the position of the
        /// current mode.
        /// </summary>
        private int currentIndex = 0;
        /// <summary>
        /// Filled once by InitializeSoundTypeData; the generators select modes from it by
        /// SoundType.
        /// </summary>
        private Dictionary<SoundMode, SoundType> soundTypeData = new Dictionary<SoundMode, SoundType>();
        /// <summary>
        /// Maps each mode to the resource UI type used to build its element; unmapped modes fall
        /// back in ElementBySoundMode.
        /// </summary>
        private Dictionary<SoundMode, ResourceSoundMode.UIType> soundUiData = new Dictionary<SoundMode, ResourceSoundMode.UIType>();

        public CompSettingSoundMode(Component parent, string instanceId)
            : base(parent, CLASS_ID, instanceId)
        {
            // The order matters: GenerateData needs both lookup tables, and GenerateElements needs
            // the data that GenerateData produced.
            using (new CheckTime("CompSettingSoundMode Constructor"))
            {
                InitializeSoundTypeData();
                InitializeSoundUiData();
                GenerateData();
                GenerateElements();
            }
        }

        public override void UpdateByOnShow()
        {
            FSLogger.Debug("UpdateByOnShow");
            base.UpdateByOnShow();
            // Rebuilds the mode list each time the item is shown, because the mode may have
            // changed while it was hidden.
            UpdateAllElements();
        }

        ~CompSettingSoundMode()
        {
            FSLogger.Debug("Destructor");
        }

        public new static Component Alloc(Component parent, string instanceId)
        {
            return new CompSettingSoundMode(parent, instanceId);
        }

        public override void Run(int syncCount = 0)
        {
            base.Run(syncCount);
            // Handlers are attached before the first UpdateElements, so changes that arrive after
            // this point trigger a rebuild.
            RegisterUpdateHandler();
            lock (autoLock)
            {
                base.UpdateElements();
            }
        }

        public override void OnExit()
        {
            base.OnExit();
            FSLogger.Debug("OnExit");
            UnregisterUpdateHandler();
        }

        public override bool WantToMaintainLastFocus()
        {
            string callerAppId = Singleton<Vdb>.GetInstance().Data(Vdb.StringKey.CallerAppId);
            FSLogger.Debug("CallerAppId: " + callerAppId);
            // Returns true for this caller at once; any other caller keeps focus only when
            // CheckMenuReturnType("equalizer") says so.
            if (callerAppId == "org.tizen.ug-load")
            {
                // launched from NaviSettingMenu, need to restore focus from saved focus path
                return true;
            }
            return CheckMenuReturnType("equalizer");
        }

        public override string VoiceSelectCommandSid()
        {
            return "SID_SOUND_MODE";
        }

        public override void OnFocused(Element element)
        {
            base.OnFocused(element);
            // UpdateItem is redrawn only if some menu item actually changed its enabled state.
            if (UpdateMenuEnable())
            {
                base.UpdateItem();
            }

            // While the item has focus, outside sound-mode change events are detached and do not
            // rebuild the list. The index then stays under the control of the user's toggling in
            // OnSelected. OnUnfocused attaches the events again.
            if(flagRegisterSoundModeChanged)
            {
                Avocd.SoundModeChanged -= OnAvocSoundModeChanged;
                SSCBridgeAPI.SoundmodeChanged -= OnExternalSoundModeChanged;
                flagRegisterSoundModeChanged = false;
            }
        }

        public override void OnUnfocused(Element element)
        {
            base.OnUnfocused(element);

            if(!flagRegisterSoundModeChanged)
            {
                Avocd.SoundModeChanged += OnAvocSoundModeChanged;
                SSCBridgeAPI.SoundmodeChanged += OnExternalSoundModeChanged;
                flagRegisterSoundModeChanged = true;
            }
        }

        public override void OnSelected(Element element)
        {
            lock (autoLock)
            {
                base.OnSelected(element);
                SoundMode soundMode = CurrentSoundMode();
                // In Game mode ShowDisableInfomation decides the outcome: if it returns true, the
                // selection stops with no mode change.
                bool flagGame = (soundMode == SoundMode.Game);
                if (SoundModeCommon.ShowDisableInfomation(flagGame))
                {
                    return;
                }

                // A false result means the soundbar state no longer matches the list. A rebuild
                // has already been queued, so nothing else is updated.
                if (!ToggleSoundMode())
                {
                    return;
                }

                //This is required to update the element index to be consistent with voice selection.
                CurrentElement = Elements[currentIndex];
                // The menu enable state and redraw follow the new CurrentElement, and the KPI
                // select event is sent only after a successful toggle.
                UpdateMenuEnable();
                base.UpdateItem();
                KPIManager.SendSelect(this);
            }
        }

        /// <summary>
        /// Asks every SoundModeMenuItem in the current element's menu to refresh its enabled state.
        /// The |= operator does not short-circuit, so every item is updated, and the result is true
        /// if any of them reported a change.
        /// </summary>
        private bool UpdateMenuEnable()
        {
            bool ret = false;
            if (CurrentElement?.Menu != null)
            {
                foreach (MenuItem item in CurrentElement.Menu)
                {
                    if (item is SoundModeMenuItem settingItem)
                    {
                        ret |= settingItem.UpdateEnable();
                    }
                }
            }
            return ret;
        }

        public override string AcceleratorInfo()
        {
            // For example, a current mode of Movie gives "SM_Movie"; an undefined number gives
            // "SM_" followed by that number.
            return "SM_" + CurrentSoundMode().ToString();
        }

        /// <summary>
        /// Subscribes to every source that can change which modes exist or whether the item is
        /// enabled. Each handler funnels into UpdateAllElements or UpdateEnableStatus.
        /// UnregisterUpdateHandler must detach the same set in OnExit.
        /// </summary>
        private void RegisterUpdateHandler()
        {
            FSLogger.Debug("RegisterUpdateHandler");
            Singleton<TVSSignalSubscriber>.GetInstance().Subscribe(SignalType.SIGNAL_SOURCE_INFO_UPDATED, this);
            Singleton<TVSSignalSubscriber>.GetInstance().Subscribe(SignalType.SIGNAL_LAUNCH_AV, this);
            Tizen.TV.Multimedia.Audio.speakerChanged += OnSpeakerChanged;
            Avocd.PictureModeChanged += OnAvocPictureModeChanged;
            Avocd.AiAudioSceneBased += OnAvocAudioSceneChanged;

            FSConfigAdapter.GetInstance().RegisterConfigIntChanged(FSConfigAdapter.IntKey.CURRENT_INPUT_SOURCE, this);
            FSConfigAdapter.GetInstance().RegisterConfigIntChanged(FSConfigAdapter.IntKey.CONTENT_INFO, this);
            FSConfigAdapter.GetInstance().RegisterConfigStrChanged(FSConfigAdapter.StrKey.HDMI_ENHANCED_FORMAT, this);
            FSConfigAdapter.GetInstance().RegisterConfigStrChanged(FSConfigAdapter.StrKey.SETTING_ALL_MENU_SOURCE_HDMI, this);
            FSConfigAdapter.GetInstance().RegisterConfigIntChanged(FSConfigAdapter.IntKey.CEC_EXT_SPEAKER_HANDSHAKING, this);

            Singleton<CompSettingEnableChecker>.GetInstance().RegisterEnableChanged(CompSettingEnableChecker.SOUND_MODE_MENU_ID, this);
            Singleton<CompSettingEnableChecker>.GetInstance().RegisterEnableChanged(CompSettingEnableChecker.EXTERNAL_SOUND_MODE_MENU_ID, this);
            // IntPtr.Zero is passed as user data because OnVconfCallBack does not use it.
            Vconf.NotifyKeyChanged("db/aisound-app/ava_onoff_flag", OnVconfCallBack, IntPtr.Zero);

            if(!flagRegisterSoundModeChanged)
            {
                Avocd.SoundModeChanged += OnAvocSoundModeChanged;
                SSCBridgeAPI.SoundmodeChanged += OnExternalSoundModeChanged;
                flagRegisterSoundModeChanged = true;
            }

            // Sets the initial enabled state once all subscriptions are in place.
            UpdateEnable();
        }

        /// <summary>
        /// Mirrors RegisterUpdateHandler. The flag check keeps the sound-mode events from being
        /// removed twice if focus handling already detached them.
        /// </summary>
        private void UnregisterUpdateHandler()
        {
            FSLogger.Debug("UnregisterUpdateHandler");

            Singleton<TVSSignalSubscriber>.GetInstance().Unsubscribe(SignalType.SIGNAL_SOURCE_INFO_UPDATED, this);
            Singleton<TVSSignalSubscriber>.GetInstance().Unsubscribe(SignalType.SIGNAL_LAUNCH_AV, this);
            Tizen.TV.Multimedia.Audio.speakerChanged -= OnSpeakerChanged;
            Avocd.PictureModeChanged -= OnAvocPictureModeChanged;
            Avocd.AiAudioSceneBased -= OnAvocAudioSceneChanged;

            FSConfigAdapter.GetInstance().UnregisterConfigIntChanged(FSConfigAdapter.IntKey.CURRENT_INPUT_SOURCE, this);
            FSConfigAdapter.GetInstance().UnregisterConfigIntChanged(FSConfigAdapter.IntKey.CONTENT_INFO, this);
            FSConfigAdapter.GetInstance().UnregisterConfigIntChanged(FSConfigAdapter.IntKey.CEC_EXT_SPEAKER_HANDSHAKING, this);
            FSConfigAdapter.GetInstance().UnregisterConfigStrChanged(FSConfigAdapter.StrKey.HDMI_ENHANCED_FORMAT, this);
            FSConfigAdapter.GetInstance().UnregisterConfigStrChanged(FSConfigAdapter.StrKey.SETTING_ALL_MENU_SOURCE_HDMI, this);

            Singleton<CompSettingEnableChecker>.GetInstance().UnregisterEnableChanged(CompSettingEnableChecker.SOUND_MODE_MENU_ID, this);
            Singleton<CompSettingEnableChecker>.GetInstance().UnregisterEnableChanged(CompSettingEnableChecker.EXTERNAL_SOUND_MODE_MENU_ID, this);
            Vconf.IgnoreKeyChanged("db/aisound-app/ava_onoff_flag", OnVconfCallBack);

            if(flagRegisterSoundModeChanged)
            {
                Avocd.SoundModeChanged -= OnAvocSoundModeChanged;
                SSCBridgeAPI.SoundmodeChanged -= OnExternalSoundModeChanged;
                flagRegisterSoundModeChanged = false;
            }
        }

        /// <summary>
        /// Called from native vconf with a pointer to a key node. The key name is read only for
        /// logging, and any marshaling exception is logged rather than thrown back into the caller.
        /// </summary>
        private void OnVconfCallBack(IntPtr node, IntPtr userData)
        {
            try
            {
                VconfKeyNode keyNode = Marshal.PtrToStructure<VconfKeyNode>(node);
                string name = Marshal.PtrToStringAnsi(keyNode.keyname);
                FSLogger.Info("keyNode name: " + name);
                UpdateAllElements();
            }
            catch (Exception ex)
            {
                FSLogger.Exception(ex);
            }
        }

        /// <summary>
        /// Speaker changes can switch between soundbar and TV lists, so the whole list is rebuilt.
        /// </summary>
        private void OnSpeakerChanged(object sender, SpeakerSelectionChangeEvent e)
        {
            FSLogger.Debug("CompSettingSoundMode OnSpeakerChanged");
            UpdateAllElements();
        }

        private void OnAvocAudioSceneChanged(object sender, AvocAiAudioSceneBasedEventArgs e)
        {
            FSLogger.Debug($"CompSettingSoundMode OnAvocAudioSceneChanged: {e?.Option}");
            UpdateAllElements();
        }

        /// <summary>
        /// Handles every registered integer config key, including the input source, content info
        /// and external speaker handshaking, by doing a full rebuild.
        /// </summary>
        public void OnChange(FSConfigAdapter.IntKey key, int changedValue)
        {
            FSLogger.Debug($"CompSettingSoundMode OnCommonConfigChanged key : {key} /changedValue: {changedValue}");
            UpdateAllElements();
        }

        public void OnChange(FSConfigAdapter.StrKey key, string changedValue)
        {
            FSLogger.Debug($"CompSettingSoundMode OnCommonConfigChanged key : {key} /changedValue: {changedValue}");
            UpdateAllElements();
        }

        private void OnCurrentSourceChanged(object sender, CurrentSourceEventArgs e)
        {
            FSLogger.Debug("CompSettingSoundMode OnCurrentSourceChanged sourceID: " + e?.sourceID);
            UpdateAllElements();
        }

        private void OnAvocSoundModeChanged(object sender, AvocSoundModeChangedEventArgs e)
        {
            FSLogger.Debug("CompSettingSoundMode OnAvocSoundModeChanged");
            UpdateAllElements();
        }

        private void OnExternalSoundModeChanged(object sender, SoundmodeEventArgs e)
        {
            FSLogger.Debug("CompSettingSoundMode OnExternalSoundModeChanged");
            UpdateAllElements();
        }

        private void OnAvocPictureModeChanged(object sender, AvocPictureModeChangedEventArgs e)
        {
            FSLogger.Debug("CompSettingSoundMode OnAvocPictureModeChanged");
            UpdateAllElements();
        }

        /// <summary>
        /// Skips the work while the device is in standby. Otherwise it starts the async rebuild.
        /// The lock is held only until UpdateAllElementsAsync first yields at its await.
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
                UpdateAllElementsAsync();
            }
        }

        /// <summary>
        /// GenerateData queries the daemon or soundbar on a thread-pool thread, which keeps those
        /// calls off the caller's thread. After the await, elements and the enabled state are
        /// rebuilt under autoLock. Exceptions from this async void method are not returned to any
        /// caller.
        /// </summary>
        private async void UpdateAllElementsAsync()
        {
            await global::System.Threading.Tasks.Task.Run(() =>
            {
                GenerateData();
            });
            lock (autoLock)
            {
                GenerateElements();
                UpdateEnable();
            }
        }

        /// <summary>
        /// Rebuilds soundModeData from scratch. The list is never left empty, because an empty
        /// result from either generator adds Standard at key 0. For example, if every TV mode fails
        /// the daemon check, the index is 0 and Standard becomes the single entry.
        /// </summary>
        private void GenerateData()
        {
            FSLogger.Debug("GenerateData entered");
            lock (autoLock)
            {
                currentIndex = 0;
                soundModeData.Clear();
                int index = 0;
                if (FlagSoundBarMode())
                {
                    index = GenerateSoundBarElements();
                }
                else
                {
                    index = GenerateSoundNormalElements();
                }

                if(soundModeData.Count == 0)
                {
                    SoundModeData data = new SoundModeData();
                    data.soundMode = SoundMode.Standard;
                    data.element = ElementBySoundMode(SoundMode.Standard);
                    data.flagSoundBarMode = false;
                    soundModeData.Add(index++, data);
                }
            }
        }

        /// <summary>
        /// Takes a snapshot of soundModeData so that later toggles keep indexing a stable copy even
        /// if GenerateData clears the source. The snapshot has at least one entry, so
        /// Elements[currentIndex] is valid. If the current mode is not in the list, currentIndex
        /// keeps its earlier value, which is 0 after GenerateData.
        /// </summary>
        private void GenerateElements()
        {
            lock (autoLock)
            {
                FSLogger.Debug($"GenerateElements soundModeData count: {soundModeData?.Count}");
                copySoundModeData.Clear();
                copySoundModeData = new Dictionary<int, SoundModeData>(soundModeData);
                SoundMode currentMode = CurrentSoundMode();
                Elements = new Element[copySoundModeData.Count];
                for (int i = 0; i < copySoundModeData.Count; i++)
                {
                    Elements[i] = copySoundModeData[i].element;
                    if (currentMode == copySoundModeData[i].soundMode)
                    {
                        currentIndex = i;
                    }
                }
                FSLogger.Debug($"currentIndex: {currentIndex}");
                CurrentElement = Elements[currentIndex];
            }
        }

        /// <summary>
        /// Soundbar mode requires both conditions. For example, with the output route not
        /// TV_SPK_OUT but handshaking at 0, the result is false and the TV mode list is used.
        /// </summary>
        private bool FlagSoundBarMode()
        {
            FSConfigAdapter.GetInstance().GetConfigInt(FSConfigAdapter.IntKey.CEC_EXT_SPEAKER_HANDSHAKING, out int speakerHandshaking);
            FSLogger.Debug("extSpeakerHandshaking: " + speakerHandshaking);
            // MAX is the starting value, so if the query leaves the route unset it still counts as
            // not TV_SPK_OUT.
            SoundTvOutputRoute speakerSelection = SoundTvOutputRoute.MAX;
            Audio.SoundManagerGetSpeakerSelection(ref speakerSelection);
            FSLogger.Debug("speakerSelection: " + speakerSelection);
            if (speakerSelection != SoundTvOutputRoute.TV_SPK_OUT && speakerHandshaking != 0)
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Keeps only the bridge's mode numbers that soundTypeData marks as Soundbar, in the order
        /// the bridge returns them. For example, a returned 101 becomes SoundbarMusic, while a
        /// returned 3 (Movie, a Normal mode) is skipped. Returns the number of entries added.
        /// </summary>
        private int GenerateSoundBarElements()
        {
            int[] soundBarModes = SSCBridgeAPI.GetModeList();
            List<int> soundModeList = soundBarModes.ToList();
            int index = 0;
            var bassboostOnFlags = soundTypeData.Where(p => p.Value == SoundType.Soundbar).Select(p => p.Key);
            foreach (var mode in soundModeList)
            {
                SoundMode soundMode = (SoundMode)mode;
                FSLogger.Debug($"mode: {mode}, ESoundMode: {soundMode}");
                if (!bassboostOnFlags.Contains(soundMode))
                {
                    FSLogger.Debug($"soundModeList do not contain {soundMode}");
                    continue;
                }

                SoundModeData data = new SoundModeData();
                data.soundMode = soundMode;
                data.element = ElementBySoundMode(soundMode);
                data.flagSoundBarMode = true;
                soundModeData.Add(index++, data);
            }
            return index;
        }

        /// <summary>
        /// Offers each configured Normal mode only if AvocCheckSoundModeByMode returns AVOC_OK. An
        /// exception stops the loop and keeps the entries added so far; if none were added,
        /// GenerateData adds the Standard fallback.
        /// </summary>
        private int GenerateSoundNormalElements()
        {
            int index = 0;
            try
            {
                SoundMode curSoundMode = CurrentSoundMode();
                List<SoundMode> soundModeList = soundTypeData
                    .Where(p => p.Value == SoundType.Normal).Select(p => p.Key).ToList();
                using (new CheckDeadlock("AvocCheckSoundModeByMode"))
                {
                    foreach (var soundMode in soundModeList)
                    {
                        // When Game is already active, it is listed without the daemon check, so
                        // the current mode always has an entry to select.
                        bool flagGameMode = ((curSoundMode == SoundMode.Game) && (soundMode == SoundMode.Game));
                        if (flagGameMode)
                        {
                            FSLogger.Debug("curret sound mode is Gaem do not check AvocCheckSoundModeByMode");
                        }
                        else if (Avocd.AvocCheckSoundModeByMode(soundMode) != LibavocEnum.AvocErrore.AVOC_OK)
                        {
                            FSLogger.Debug($"soundMode disalbe: {soundMode}");
                            continue;
                        }
                        SoundModeData data = new SoundModeData();
                        data.soundMode = soundMode;
                        data.element = ElementBySoundMode(soundMode);
                        data.flagSoundBarMode = false;
                        soundModeData.Add(index++, data);
                    }
                }
            }
            catch (Exception ex)
            {
                FSLogger.Exception(ex);
            }

            return index;
        }

        /// <summary>
        /// Each call creates a new element with the current settingEnable. A mode with no UI
        /// mapping is shown with the SoundbarStandard UI type, even in TV-speaker mode.
        /// </summary>
        private Element ElementBySoundMode(SoundMode soundMode)
        {
            if(soundUiData.ContainsKey(soundMode))
            {
                return new SoundModeElement(this, soundUiData[soundMode], settingEnable);
            }
            else
            {
                FSLogger.Debug("Wrong Sound Mode: " + soundMode);
                return new SoundModeElement(this, ResourceSoundMode.UIType.SoundbarStandard, settingEnable);
            }
        }

        /// <summary>
        /// Returns Standard whenever the daemon call fails or any exception is thrown, so callers
        /// always get a value. The bridge or daemon value is cast by number and may not be a named
        /// SoundMode member.
        /// </summary>
        private SoundMode CurrentSoundMode()
        {
            SoundMode uiSoundMode = SoundMode.Standard;
            try
            {
                if (FlagSoundBarMode())
                {
                    SoundmodeType currentMode = SSCBridgeAPI.GetMode();
                    uiSoundMode = (SoundMode)currentMode;
                    FSLogger.Debug($"currentMode: {currentMode} /soundMode: {uiSoundMode}");
                }
                else
                {
                    using (new CheckDeadlock("AvocGetSoundMode"))
                    {
                        LibavocEnum.AvocAudioSoundModee soundMode = LibavocEnum.AvocAudioSoundModee.AVOC_AUDIO_SOUNDMODE_NUM;
                        if (Avocd.AvocGetSoundMode(out soundMode, LibavocEnum.AvocSaveTypee.AVOC_SAVETYPE_TOTAL) != LibavocEnum.AvocErrore.AVOC_OK)
                        {
                            FSLogger.Error("AvocGetSoundMode is failed");
                        }
                        else
                        {
                            uiSoundMode = (SoundMode)soundMode;
                            FSLogger.Debug($"currentMode: {soundMode.ToString()} /soundMode: {uiSoundMode.ToString()}");
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                FSLogger.Exception(ex);
            }

            return uiSoundMode;
        }

        /// <summary>
        /// Moves currentIndex to the next entry and wraps around: with three entries, index 2 goes
        /// to (2+1)%3 = 0. The count is at least 1 because GenerateData always leaves an entry. It
        /// returns true even when the set call fails, because failures are only logged.
        /// </summary>
        private bool ToggleSoundMode()
        {
            lock (autoLock)
            {
                currentIndex = (currentIndex + 1)% copySoundModeData.Count;
                // If bar configs is off, flagSoundBarMode should be false
                bool currentSoundBarMode = FlagSoundBarMode();
                FSLogger.Debug($"Set soundMode: {copySoundModeData[currentIndex].soundMode}, soundbar: {copySoundModeData[currentIndex].flagSoundBarMode}, currentSoundBarMode: {currentSoundBarMode}");
                // If output switched between soundbar and TV speaker since the list was built, the
                // target mode belongs to the wrong API. The rebuild is queued, and nothing is set.
                if (currentSoundBarMode != copySoundModeData[currentIndex].flagSoundBarMode)
                {
                    FSLogger.Error($"Current SoundBar: {currentSoundBarMode} is different from Current UI: {copySoundModeData[currentIndex].flagSoundBarMode}");
                    UpdateAllElements(); // #Update before return.
                    return false; // #Do not switch SoundMode
                }

                try
                {
                    // The soundbar flag is read again here; the branch chooses the bridge or the
                    // daemon to apply the mode.
                    if (FlagSoundBarMode())
                    {
                        if (SSCBridgeAPI.SetMode((SoundmodeType)copySoundModeData[currentIndex].soundMode) != 0)
                        {
                            FSLogger.Debug("SSCBridgeAPI.SetMode is failed");
                        }
                    }
                    else
                    {
                        using (new CheckDeadlock("AvocSetSoundMode"))
                        {
                            if (Avocd.AvocSetSoundMode((LibavocEnum.AvocAudioSoundModee)copySoundModeData[currentIndex].soundMode, LibavocEnum.AvocSaveTypee.AVOC_SAVETYPE_TOTAL) != LibavocEnum.AvocErrore.AVOC_OK)
                            {
                                FSLogger.Error("AvocSetSoundMode is failed");
                            }
                        }
                    }
                }
                catch (Exception ex)
                {
                    FSLogger.Exception(ex);
                }
                return true; // #Update after return.
            }
        }

        private void OnExtSpeakerHandshakingChanged(FSConfigAdapter.IntKey key, int changedValue)
        {
            FSLogger.Debug("key: " + key + " /changedValue: " + changedValue);
            UpdateAllElements();
        }

        /// <summary>
        /// Refreshes the cached enable state for both menu ids before UpdateEnableStatus reads
        /// those caches.
        /// </summary>
        public override void UpdateEnable()
        {
            Singleton<CompSettingEnableChecker>.GetInstance().UpdateMenuEnable(CompSettingEnableChecker.SOUND_MODE_MENU_ID);
            Singleton<CompSettingEnableChecker>.GetInstance().UpdateMenuEnable(CompSettingEnableChecker.EXTERNAL_SOUND_MODE_MENU_ID);
            UpdateEnableStatus();
        }

        /// <summary>
        /// Enable-checker changes affect only the enabled state, so the mode list is not rebuilt.
        /// </summary>
        public void OnChange(string key, bool changedValue)
        {
            FSLogger.Debug($"key: {key}, changedValue: {changedValue}");
            UpdateEnableStatus();
        }

        /// <summary>
        /// Game mode always disables the item. Otherwise the item is enabled if either the TV
        /// sound-mode menu or the external sound-mode menu is enabled in the checker's cache.
        /// </summary>
        private void UpdateEnableStatus()
        {
            bool tempEnabled = true;
            SoundMode soundMode = CurrentSoundMode();
            if(soundMode == SoundMode.Game)
            {
                tempEnabled = false;
            }

            if (tempEnabled)
            {
                Singleton<CompSettingEnableChecker>.GetInstance().FlagMenuEnableCache(CompSettingEnableChecker.SOUND_MODE_MENU_ID, out bool checkSoundMenu);
                Singleton<CompSettingEnableChecker>.GetInstance().FlagMenuEnableCache(CompSettingEnableChecker.EXTERNAL_SOUND_MODE_MENU_ID, out bool checkExtSoundMenu);
                tempEnabled = checkSoundMenu || checkExtSoundMenu;
            }
            SetEnableStatus(tempEnabled);
        }

        /// <summary>
        /// Both subscribed signals only re-evaluate the enabled state; other signal types are
        /// ignored.
        /// </summary>
        public void OnTvsSignalReceived(SignalType signal)
        {
            switch (signal)
            {
                case SignalType.SIGNAL_SOURCE_INFO_UPDATED:
                case SignalType.SIGNAL_LAUNCH_AV:
                    UpdateEnableStatus();
                    break;
            }
        }

        /// <summary>
        /// The custom feature value chooses which Normal modes can ever appear. For example, 3
        /// gives six modes (Standard, Music, Movie, ClearVoice, Amplify, Game), while any value
        /// other than 1, 2 or 3 gives Standard, Amplify and Game. The thirteen Soundbar modes are
        /// always added.
        /// </summary>
        private void InitializeSoundTypeData()
        {
            int speakerConfig = system_info.GetCustomInt("com.quavilor/featureconf/sound.sound_mode_support_type_tv_spk_out");
            FSLogger.Info($"speakerConfig: {speakerConfig}");
            switch (speakerConfig)
            {
                case 1:
                    soundTypeData.Add(SoundMode.Standard, SoundType.Normal);
                    soundTypeData.Add(SoundMode.Adative, SoundType.Normal);
                    soundTypeData.Add(SoundMode.Amplify, SoundType.Normal);
                    soundTypeData.Add(SoundMode.Game, SoundType.Normal);

                    break;
                case 2:
                    soundTypeData.Add(SoundMode.Standard, SoundType.Normal);
                    soundTypeData.Add(SoundMode.Optimize, SoundType.Normal);
                    soundTypeData.Add(SoundMode.Amplify, SoundType.Normal);
                    soundTypeData.Add(SoundMode.Game, SoundType.Normal);

                    break;
                case 3:
                    soundTypeData.Add(SoundMode.Standard, SoundType.Normal);
                    soundTypeData.Add(SoundMode.Music, SoundType.Normal);
                    soundTypeData.Add(SoundMode.Movie, SoundType.Normal);
                    soundTypeData.Add(SoundMode.ClearVoice, SoundType.Normal);
                    soundTypeData.Add(SoundMode.Amplify, SoundType.Normal);
                    soundTypeData.Add(SoundMode.Game, SoundType.Normal);

                    break;
                default:
                    soundTypeData.Add(SoundMode.Standard, SoundType.Normal);
                    soundTypeData.Add(SoundMode.Amplify, SoundType.Normal);
                    soundTypeData.Add(SoundMode.Game, SoundType.Normal);

                    break;
            }

            soundTypeData.Add(SoundMode.SoundbarStandard, SoundType.Soundbar);
            soundTypeData.Add(SoundMode.SoundbarDtsVirtualX, SoundType.Soundbar);
            soundTypeData.Add(SoundMode.SoundbarMusic, SoundType.Soundbar);
            soundTypeData.Add(SoundMode.SoundbarSpeech, SoundType.Soundbar);
            soundTypeData.Add(SoundMode.SoundbarSport, SoundType.Soundbar);
            soundTypeData.Add(SoundMode.SoundbarMovie, SoundType.Soundbar);
            soundTypeData.Add(SoundMode.SoundbarNight, SoundType.Soundbar);
            soundTypeData.Add(SoundMode.SoundbarSurround, SoundType.Soundbar);
            soundTypeData.Add(SoundMode.SoundbarSmart, SoundType.Soundbar);
            soundTypeData.Add(SoundMode.SoundbarGame, SoundType.Soundbar);
            soundTypeData.Add(SoundMode.SoundbarAdaptive, SoundType.Soundbar);
            soundTypeData.Add(SoundMode.SoundbarBassBoost, SoundType.Soundbar);
            soundTypeData.Add(SoundMode.SoundbarAdaptivePlus, SoundType.Soundbar);
        }

        /// <summary>
        /// Maps each of the 21 SoundMode members to the resource UI type of the same name.
        /// </summary>
        private void InitializeSoundUiData()
        {
            soundUiData.Add(SoundMode.Standard, ResourceSoundMode.UIType.Standard);
            soundUiData.Add(SoundMode.Music, ResourceSoundMode.UIType.Music);
            soundUiData.Add(SoundMode.Movie, ResourceSoundMode.UIType.Movie);
            soundUiData.Add(SoundMode.ClearVoice, ResourceSoundMode.UIType.ClearVoice);
            soundUiData.Add(SoundMode.Optimize, ResourceSoundMode.UIType.Optimize);
            soundUiData.Add(SoundMode.Adative, ResourceSoundMode.UIType.Adative);
            soundUiData.Add(SoundMode.Amplify, ResourceSoundMode.UIType.Amplify);
            soundUiData.Add(SoundMode.Game, ResourceSoundMode.UIType.Game);

            soundUiData.Add(SoundMode.SoundbarStandard, ResourceSoundMode.UIType.SoundbarStandard);
            soundUiData.Add(SoundMode.SoundbarDtsVirtualX, ResourceSoundMode.UIType.SoundbarDtsVirtualX);
            soundUiData.Add(SoundMode.SoundbarMusic, ResourceSoundMode.UIType.SoundbarMusic);
            soundUiData.Add(SoundMode.SoundbarSpeech, ResourceSoundMode.UIType.SoundbarSpeech);
            soundUiData.Add(SoundMode.SoundbarSport, ResourceSoundMode.UIType.SoundbarSport);
            soundUiData.Add(SoundMode.SoundbarMovie, ResourceSoundMode.UIType.SoundbarMovie);
            soundUiData.Add(SoundMode.SoundbarNight, ResourceSoundMode.UIType.SoundbarNight);
            soundUiData.Add(SoundMode.SoundbarSurround, ResourceSoundMode.UIType.SoundbarSurround);
            soundUiData.Add(SoundMode.SoundbarSmart, ResourceSoundMode.UIType.SoundbarSmart);
            soundUiData.Add(SoundMode.SoundbarGame, ResourceSoundMode.UIType.SoundbarGame);
            soundUiData.Add(SoundMode.SoundbarAdaptive, ResourceSoundMode.UIType.SoundbarAdaptive);
            soundUiData.Add(SoundMode.SoundbarBassBoost, ResourceSoundMode.UIType.SoundbarBassBoost);
            soundUiData.Add(SoundMode.SoundbarAdaptivePlus, ResourceSoundMode.UIType.SoundbarAdaptivePlus);
        }
    }
}
