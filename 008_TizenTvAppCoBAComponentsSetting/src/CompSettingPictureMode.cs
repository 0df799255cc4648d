/*
 * Backs the picture-mode entry of the TV settings menu: it keeps an indexed list of selectable
 * picture modes, each paired with a display element, and each selection steps the display to the
 * next mode through Avoc. GenerateData fills the list and GenerateElements turns it into Elements
 * and picks the index of the live mode. The two lookup maps built in the constructor must be
 * filled before either runs. Vconf keys, Avoc events, config keys, a TV service signal and an
 * enable checker all lead to UpdateAllElements. That method either rebuilds at once or waits for a
 * single pending timer, guarded by timerInProgress.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Tizen.TV.Service.CoBA.Core;
using Tizen.TV.Service.CoBA.Common;
using Tizen.TV.Service.CoBA.BPI;
using Tizen.TV.Service.CoBA.BPI.Library;
using MessageBox = Tizen.TV.Service.CoBA.BPI.MessageBox;
using Tizen.TV.Service.CoBA.Core.Manager;
using Tizen.TV.Broadcast.TVService.Types;
using InteropModule = Tizen.TV.System.Avoc;
using LibavocModule = Tizen.TV.System.Avoc.LibavocEnum;
using VconfModule = Tizen.TV.System.Vconf;
using AvocPictureModeData = Tizen.TV.System.Avoc.AvocPictureModeChangedEventArgs;
using AvocIlluminationData = Tizen.TV.System.Avoc.AvocAiTechIlluminationStatusEventArgs;
using AvocHdrModeData = Tizen.TV.System.Avoc.AvocHdrModeChangedEventArgs;
using AvocFmmData = Tizen.TV.System.Avoc.AvocFmmSignalStatusEventArgs;
using VconfCallbackData = Tizen.TV.System.VconfKeyNode;
using Tizen.TV.System;

namespace Tizen.Tv.App.CoBA.Components.Setting
{
    public partial class CompSettingPictureMode : CompSettingAcceleratorBase, IConfigIntListener, ITimer, IEnableListener, ITvsSignalListener
    {
        public static readonly string CLASS_ID = "s/setting.layer.picturemode";
        /// <summary>
        /// Passed to GetTimer in Run as the delay before a deferred rebuild; OnTimer fires once it
        /// elapses.
        /// </summary>
        private static readonly uint TIMER_UPDATE_DELAY = 2000;

        /// <summary>
        /// Sorts modes into two kinds: when the live mode is a Dim mode, the list holds only that
        /// mode; otherwise the list is built from the NormalType modes.
        /// </summary>
        private enum PictureType
        {
            NormalType,
            Dim
        }
        /// <summary>
        /// One list entry: the Avoc mode to apply and the element that shows it.
        /// </summary>
        private struct PictureModeData
        {
            public PictureModeCommon.PictureMode pictureMode;
            public Element element;
        }

        /// <summary>
        /// Keyed by list position 0..Count-1; GenerateElements, PictureModeSet and the index
        /// arithmetic in the toggle paths all read keys as contiguous positions.
        /// </summary>
        private Dictionary<int, PictureModeData> pictureModeData = new Dictionary<int, PictureModeData>();
        /// <summary>
        /// Snapshot of pictureModeData taken in GenerateElements, so Elements is built from one
        /// fixed copy.
        /// </summary>
        private Dictionary<int, PictureModeData> copyPictureModeData = new Dictionary<int, PictureModeData>();
        /// <summary>
        /// Position in pictureModeData of the mode shown as current; reset to 0 by GenerateData and
        /// re-synced from the live mode before each toggle.
        /// </summary>
        private int currentIndex = 0;
        private CSTimer updateTimer = null;
        /// <summary>
        /// True while a deferred rebuild is queued on updateTimer; UpdateAllElements drops further
        /// requests until OnTimer or the screen-off handler clears it.
        /// </summary>
        private bool timerInProgress = false;
        private Dictionary<PictureModeCommon.PictureMode, PictureType> pictureTypeData = new Dictionary<PictureModeCommon.PictureMode, PictureType>();
        private Dictionary<PictureModeCommon.PictureMode, ResourcePictureMode.UIType> pictureUiData = new Dictionary<PictureModeCommon.PictureMode, ResourcePictureMode.UIType>();

        public CompSettingPictureMode(Component parent, string instanceId)
            : base(parent, CLASS_ID, instanceId)
        {
            // Both maps must exist before GenerateData, because UpdateDimData reads
            // pictureTypeData and ElementByPictureMode reads pictureUiData.
            InitializePictureTypeData();
            InitializePictureUiData();
            GenerateData();
            GenerateElements();
        }

        ~CompSettingPictureMode()
        {
        }

        public override void Run(int syncCount = 0)
        {
            base.Run(syncCount);

            try
            {
                // If creation throws, the error is logged and updateTimer keeps its previous
                // value.
                updateTimer = BPIFactory.GetInstance().GetLibrary().GetTimer(TIMER_UPDATE_DELAY);
                updateTimer.SetHandler(this);
            }
            catch (Exception ex)
            {
                FSLogger.Error($"Can't create timer {ex.Message}");
            }

            // Subscriptions start only once the component runs and are removed again in OnExit
            // through UnregisterUpdateHandler.
            RegisterUpdateHandler();

            lock (base.autoLock)
            {
                UpdateElements();
            }
        }

        public override void OnExit()
        {
            base.OnExit();

            UnregisterUpdateHandler();
        }

        public override void UpdateByOnShow()
        {
            FSLogger.Debug("UpdateByOnShow");
            base.UpdateByOnShow();
            UpdateAllElements();
        }

        public override string VoiceSelectCommandSid()
        {
            return "UID_P_MODE";
        }

        public override bool WantToMaintainLastFocus()
        {
            return CheckMenuReturnType("eden-picture-setup");
        }

        public static Component Alloc(Component parent, string instanceId)
        {
            return new CompSettingPictureMode(parent, instanceId);
        }

        public override void OnSelected(Element element)
        {
            lock (base.autoLock)
            {
                try
                {
                    base.OnSelected(element);

                    // When the helper reports the menu as disabled it handles the feedback itself,
                    // and the mode is left unchanged.
                    if(PictureModeCommon.ShowDisableInfomation())
                    {
                        return;
                    }

                    TogglePictureMode();
                }
                catch (Exception ex)
                {
                    FSLogger.Exception(ex);
                }
            }
        }

        /// <summary>
        /// Applies the entry at currentIndex, then points CurrentElement at it and refreshes menu
        /// enable states and the item before reporting the selection to KPIManager.
        /// </summary>
        private void UpdatePictureMode()
        {
            PictureModeSet();
            CurrentElement = Elements[currentIndex];
            UpdateMenuEnable();
            UpdateItem();

            KPIManager.SendSelect(this);
        }

        public override void OnFocused(Element element)
        {
            base.OnFocused(element);

            if (UpdateMenuEnable())
            {
                UpdateItem();
            }
        }

        /// <summary>
        /// Asks every PictureModeMenuItem under the current element to refresh its enable state and
        /// ORs the results, so the return is true if any item returned true; it is false when there
        /// is no menu.
        /// </summary>
        private bool UpdateMenuEnable()
        {
            bool isUpdate = false;

            if (CurrentElement?.Menu != null)
            {
                foreach (MenuItem item in CurrentElement.Menu)
                {
                    if (item is PictureModeMenuItem)
                    {
                        isUpdate |= ((PictureModeMenuItem)item).UpdateEnable();
                    }
                }
            }

            return isUpdate;
        }

        public override string AcceleratorInfo()
        {
            // Gives e.g. "PM_Standard" when the live mode is Standard, since the enum's ToString
            // yields its name.
            return "PM_" + PictureModeCommon.CurrentPictureMode().ToString();
        }

        /// <summary>
        /// Each subscription here has a matching removal in UnregisterUpdateHandler, and this
        /// instance is the listener for the config, signal and enable callbacks. The closing
        /// UpdateEnable syncs the enable state once, because the enable listener only reports later
        /// changes.
        /// </summary>
        private void RegisterUpdateHandler()
        {
            FSLogger.Debug("Step 1");
            VconfModule.NotifyKeyChanged("db/menu/tool/retail_reset", OnVconfCallBack, IntPtr.Zero);
            VconfModule.NotifyKeyChanged("memory/detection/game", OnVconfCallBack, IntPtr.Zero);
            FSLogger.Debug("Step 2");
            InteropModule.Avocd.PictureModeChanged += OnAvocPictureModeChanged;
            InteropModule.Avocd.AiTechIlluminationStatus += OnAvocIlluminationChanged;
            InteropModule.Avocd.HdrModeChanged += OnAvocHdrModeChanged;
            InteropModule.Avocd.FmmSignalStatus += OnAvocFmmChanged;
            FSLogger.Debug("Step 3");
            FSConfigAdapter.GetInstance().RegisterConfigIntChanged(FSConfigAdapter.IntKey.USAGE_PICTURE_MODE_ECO_SETTING, this);
            FSConfigAdapter.GetInstance().RegisterConfigIntChanged(FSConfigAdapter.IntKey.USAGE_SCREEN_OFF, this);
            Singleton<TVSSignalSubscriber>.GetInstance().Subscribe(SignalType.USER_SETTING_CHANGED, this);
            Singleton<CompSettingEnableChecker>.GetInstance().RegisterEnableChanged(CompSettingEnableChecker.PICTURE_MODE_MENU_ID, this);
            UpdateEnable();
        }

        private void UnregisterUpdateHandler()
        {
            VconfModule.IgnoreKeyChanged("db/menu/tool/retail_reset", OnVconfCallBack);
            VconfModule.IgnoreKeyChanged("memory/detection/game", OnVconfCallBack);
            InteropModule.Avocd.PictureModeChanged -= OnAvocPictureModeChanged;
            InteropModule.Avocd.AiTechIlluminationStatus -= OnAvocIlluminationChanged;
            InteropModule.Avocd.HdrModeChanged -= OnAvocHdrModeChanged;
            InteropModule.Avocd.FmmSignalStatus -= OnAvocFmmChanged;
            FSConfigAdapter.GetInstance().UnregisterConfigIntChanged(FSConfigAdapter.IntKey.USAGE_PICTURE_MODE_ECO_SETTING, this);
            FSConfigAdapter.GetInstance().UnregisterConfigIntChanged(FSConfigAdapter.IntKey.USAGE_SCREEN_OFF, this);
            Singleton<TVSSignalSubscriber>.GetInstance().Unsubscribe(SignalType.USER_SETTING_CHANGED, this);
            Singleton<CompSettingEnableChecker>.GetInstance().UnregisterEnableChanged(CompSettingEnableChecker.PICTURE_MODE_MENU_ID, this);
        }

        private void OnVconfCallBack(IntPtr node, IntPtr userData)
        {
            try
            {
                // Vconf hands a pointer to a native key node; it is copied into the managed struct
                // so the key name pointer can be read as an ANSI string.
                VconfCallbackData keyNode = global::System.Runtime.InteropServices.Marshal.PtrToStructure<VconfCallbackData>(node);
                string changedKey = global::System.Runtime.InteropServices.Marshal.PtrToStringAnsi(keyNode.keyname);
                FSLogger.Info("keyNode name: " + changedKey);
                // A retail reset changes only which menu items are enabled, so the element list is
                // not rebuilt.
                if (changedKey == "db/menu/tool/retail_reset")
                {
                    if(UpdateMenuEnable())
                    {
                        FSLogger.Info("Update Item Menu Enable is changed");
                        UpdateItem();
                    }
                    return;
                }
                var pictureMode = PictureModeCommon.CurrentPictureMode();
                FSLogger.Info($"Current Picture Mode: {pictureMode}");
                // Modes missing from pictureUiData, such as Natural on a projector, are ignored
                // here.
                if (!pictureUiData.ContainsKey(pictureMode))
                {
                    FSLogger.Debug($"pictureUiData do not contain: {pictureMode}");
                    return;
                }
                FSLogger.Info($"Current Picture UI type: {pictureUiData[pictureMode]}");
                // Only modes whose UI type is Game or GameHdr (Game, PcGame, GameBoost and their
                // HDR forms) rebuild their elements when the game-detection key changes.
                if (pictureUiData[pictureMode] == ResourcePictureMode.UIType.Game || pictureUiData[pictureMode] == ResourcePictureMode.UIType.GameHdr)
                {
                    UpdateElements();
                    UpdateItem();
                }
            }
            catch (Exception e)
            {
                FSLogger.Exception(e);
            }
        }

        public void OnChange(FSConfigAdapter.IntKey key, int changedValue)
        {
            FSLogger.Debug($"OnCommonConfigChanged key : {key} /changedValue: {changedValue}");
            switch (key)
            {
                // Eco setting changes go through the normal deferred or immediate rebuild.
                case FSConfigAdapter.IntKey.USAGE_PICTURE_MODE_ECO_SETTING:
                    UpdateAllElements();
                    break;
                case FSConfigAdapter.IntKey.USAGE_SCREEN_OFF:
                    // When the screen turns off with a rebuild still queued, the timer is stopped
                    // and the flag cleared first, because UpdateAllElements returns early while
                    // timerInProgress is set; with the stored value at 1 it then takes the
                    // immediate path.
                    if (changedValue == 1 && timerInProgress)
                    {
                        updateTimer.Stop(true);
                        timerInProgress = false;
                        UpdateAllElements();
                    }
                    break;
                default:
                    break;
            }
        }

        public void OnTvsSignalReceived(SignalType signal)
        {
            FSLogger.Debug($"OnTvsSignalReceived signal: {signal}");
            if (signal == SignalType.USER_SETTING_CHANGED)
            {
                UpdateAllElements();
            }
        }

        private void OnAvocPictureModeChanged(object sender, AvocPictureModeData e)
        {
            FSLogger.Debug("OnAvocPictureModeChanged ");

            lock (base.autoLock)
            {
                // The count check keeps the dictionary lookup within the keys that exist.
                if (pictureModeData != null && pictureModeData.Count > currentIndex)
                {
                    var pictureMode = PictureModeCommon.CurrentPictureMode();
                    FSLogger.Debug($"currentPictureMode: {pictureMode}, pictureModeData[currentIndex].pictureMode: {pictureModeData[currentIndex].pictureMode}");
                    // If the list already shows the mode Avoc reports, such as after this
                    // component's own PictureModeSet, nothing is rebuilt.
                    if (pictureModeData[currentIndex].pictureMode == pictureMode)
                    {
                        FSLogger.Debug("Same Mode do not update");
                        return;
                    }
                }
            }

            UpdateAllElements();
        }

        private void OnAvocIlluminationChanged(object sender, AvocIlluminationData e)
        {
            FSLogger.Debug($"OnAvoicIlluminationChanged: {e?.Option}");
            UpdateAllElements();
        }

        private void OnAvocHdrModeChanged(object sender, AvocHdrModeData e)
        {
            FSLogger.Debug($"OnAvocHdrModeChanged: {e?.Option}");
            UpdateAllElements();
        }

        private void OnAvocFmmChanged(object sender, AvocFmmData e)
        {
            FSLogger.Debug($"OnAvocFmmChanged: {e?.Option}");
            UpdateAllElements();
        }

        /// <summary>
        /// Central refresh path. It does nothing in standby and nothing while a rebuild is already
        /// queued. If USAGE_SCREEN_OFF cannot be read or is 0, it queues one rebuild on the timer,
        /// so a burst of events within the delay yields a single rebuild. Otherwise it rebuilds
        /// straight away.
        /// </summary>
        private void UpdateAllElements()
        {
            FSLogger.Debug("UpdateAllElements");
            if (IsStandByMode())
            {
                FSLogger.Debug("Skip update stand by powerstate");
                return;
            }

            FSLogger.Debug($"timerInProgress:{timerInProgress}");
            if (timerInProgress)
            {
                return;
            }

            if (FSConfigAdapter.GetInstance().GetConfigInt(FSConfigAdapter.IntKey.USAGE_SCREEN_OFF, out int state) == false
                || state == 0)
            {
                updateTimer.Start();
                timerInProgress = true;
            }
            else
            {
                lock (base.autoLock)
                {
                    // The call returns at its first await, so the lock covers only its synchronous
                    // start; the async method takes the lock again itself.
                    UpdateAllElementsAsync();
                }
            }
        }

        /// <summary>
        /// GenerateData runs on a worker thread and takes autoLock there; only after it finishes
        /// are the elements rebuilt and the enable state refreshed, again under the lock.
        /// </summary>
        private async void UpdateAllElementsAsync()
        {
            FSLogger.Debug("UpdateAllElementsAsync");
            await Task.Run(() =>
            {
                GenerateData();
            });

            lock (base.autoLock)
            {
                GenerateElements();
                UpdateEnable();
            }
        }

        /// <summary>
        /// Rebuilds the list from scratch: a live Dim mode gives a one-entry list, and otherwise
        /// UpdateNormalData fills it.
        /// </summary>
        private void GenerateData()
        {
            FSLogger.Debug();
            lock (base.autoLock)
            {
                currentIndex = 0;
                pictureModeData.Clear();

                if (!UpdateDimData())
                {
                    UpdateNormalData();
                }
            }
        }

        /// <summary>
        /// Builds Elements from a copy of the list and sets currentIndex to the entry whose mode
        /// matches the live mode; if several match, the last wins, and if none match, currentIndex
        /// keeps its value, which is 0 right after GenerateData.
        /// </summary>
        private void GenerateElements()
        {
            FSLogger.Debug();
            lock (base.autoLock)
            {
                FSLogger.Debug($"GenerateElements pictureModeData count: {pictureModeData?.Count}");
                copyPictureModeData.Clear();
                copyPictureModeData = new Dictionary<int, PictureModeData>(pictureModeData);
                var mode = PictureModeCommon.CurrentPictureMode();
                Elements = new Element[copyPictureModeData.Count];
                for (var i = 0; i < copyPictureModeData.Count; i++)
                {
                    // Reading copyPictureModeData[i] relies on keys running 0..Count-1.
                    Elements[i] = copyPictureModeData[i].element;
                    if (mode == copyPictureModeData[i].pictureMode)
                    {
                        currentIndex = i;
                    }
                }
                FSLogger.Debug($"currentIndex: {currentIndex}");
                CurrentElement = Elements[currentIndex];
            }
        }

        /// <summary>
        /// Returns true and stores the live mode at key 0 when it is classed Dim. For example, with
        /// GameHdr live the list becomes {0: GameHdr} with a GameHdr UI element, so toggling
        /// computes (0+1)%1 = 0 and re-applies the same mode.
        /// </summary>
        private bool UpdateDimData()
        {
            var pictureMode = PictureModeCommon.CurrentPictureMode();
            var dimModes = from p in pictureTypeData
                            where p.Value == PictureType.Dim
                            select p.Key;
            foreach (var mode in dimModes)
            {
                if (mode == pictureMode)
                {
                    var data = new PictureModeData
                    {
                        pictureMode = mode,
                        element = ElementByPictureMode(mode)
                    };
                    pictureModeData.Add(0, data);
                    FSLogger.Debug("Dim Picture mode: " + mode.ToString());
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// A mode missing from pictureUiData still gets an element, using the Dynamic UI type;
        /// settingEnable comes from the base class.
        /// </summary>
        private Element ElementByPictureMode(PictureModeCommon.PictureMode pictureMode)
        {
            if (pictureUiData.ContainsKey(pictureMode))
            {
                return new PictureModeElement(this, pictureUiData[pictureMode], settingEnable);
            }
            FSLogger.Debug("Wrong Picture Mode: " + pictureMode.ToString());
            return new PictureModeElement(this, ResourcePictureMode.UIType.Dynamic, settingEnable);
        }

        private void TogglePictureMode()
        {
            using (new CheckDeadlock("TogglePictureMode"))
            {
                try
                {
                    var currentPictureMode = PictureModeCommon.CurrentPictureMode();

                    FSLogger.Debug($"Previous currentIndex: {currentIndex}");

                    // Re-syncs with the live mode in case it was changed elsewhere; if no entry
                    // matches, FirstOrDefault yields a default pair whose Key is 0.
                    currentIndex = pictureModeData.FirstOrDefault(obj => obj.Value.pictureMode == currentPictureMode).Key;
                    FSLogger.Debug($"Adjust currentIndex: {currentIndex}");
                    // Wraps around the list: with 5 entries, index 4 gives 0. An empty list makes
                    // the modulo throw DivideByZeroException, which the catch below logs.
                    var nextIndex = (currentIndex + 1) % pictureModeData.Count;
                    // If the next mode needs energy-regulation consent, a message box is shown and
                    // the mode is applied only from its button handlers; currentIndex stays on the
                    // live mode so those handlers can step from it.
                    if (EnergyRegulationCheck(nextIndex))
                    {
                        return;
                    }
                    currentIndex = nextIndex;
                    UpdatePictureMode();
                }
                catch (Exception e)
                {
                    FSLogger.Exception(e);
                }
            }
        }

        /// <summary>
        /// Only when energy regulation is flagged does it check the candidate mode. Dynamic,
        /// Entertain, DynamicPcHdr, Natural, FilmMaker, Movie and their HDR forms show a
        /// confirmation box and return true; every other mode returns false.
        /// </summary>
        private bool EnergyRegulationCheck(int nextIndex)
        {
            if(PictureModeCommon.FlagEnergyRegulation)
            {
                FSLogger.Info($"EnergyRegulationCheck: {nextIndex}");
                if (pictureModeData[nextIndex].pictureMode == PictureModeCommon.PictureMode.Dynamic)
                {
                    ShowEnergyRegulationMessageBox(ResourceSettingHelper.Text("COM_SID_DYNAMIC"));
                    return true;
                }
                else if (pictureModeData[nextIndex].pictureMode == PictureModeCommon.PictureMode.Entertain || pictureModeData[nextIndex].pictureMode == PictureModeCommon.PictureMode.DynamicPcHdr)
                {
                    // Entertain and DynamicPcHdr share this branch; the box names Entertain for a
                    // PC source and Dynamic otherwise.
                    if (ResourcePictureMode.IsPCSource())
                    {
                        ShowEnergyRegulationMessageBox(ResourceSettingHelper.Text("SID_ENTERTAIN"));
                    }
                    else
                    {
                        ShowEnergyRegulationMessageBox(ResourceSettingHelper.Text("COM_SID_DYNAMIC"));
                    }
                    return true;
                }
                else if (pictureModeData[nextIndex].pictureMode == PictureModeCommon.PictureMode.Natural)
                {
                    ShowEnergyRegulationMessageBox(ResourceSettingHelper.Text("COM_SID_NATURAL"));
                    return true;
                }
                else if (pictureModeData[nextIndex].pictureMode == PictureModeCommon.PictureMode.FilmMaker || pictureModeData[nextIndex].pictureMode == PictureModeCommon.PictureMode.FilmMakerHdr)
                {
                    ShowEnergyRegulationMessageBox(ResourceSettingHelper.Text("TV_SID_PICTURE_FLIMMAKER_MODE"));
                    return true;
                }
                else if (pictureModeData[nextIndex].pictureMode == PictureModeCommon.PictureMode.Movie || pictureModeData[nextIndex].pictureMode == PictureModeCommon.PictureMode.MovieHdr)
                {
                    ShowEnergyRegulationMessageBox(ResourceSettingHelper.Text("COM_SID_MOVIE"));
                    return true;
                }
                return false;
            }
            return false;
        }

        private void PictureModeSet()
        {
            FSLogger.Debug($"Set currentIndex: {currentIndex}, pictureMode: {pictureModeData[currentIndex].pictureMode}");
            // The mode is applied with a full save; the result is only logged and does not stop
            // the steps that follow.
            var result = InteropModule.Avocd.AvocSetPictureMode(pictureModeData[currentIndex].pictureMode, LibavocModule.AvocSaveTypee.AVOC_SAVE_TYPEE_FULL_SAVE);
            FSLogger.Debug("AvocSetPictureMode return: " + result.ToString());
            // Rebuilds Elements from pictureModeData when it is missing or its length no longer
            // matches the list, so that Elements[currentIndex] in UpdatePictureMode stays within
            // range.
            if (Elements == null || !(Elements.Length == pictureModeData.Count))
            {
                FSLogger.Debug($"Elements.Length:  {Elements?.Length}, make Elements");
                Elements = new Element[pictureModeData.Count];
                for (var i = 0; i < pictureModeData.Count; i++)
                {
                    Elements[i] = pictureModeData[i].element;
                }
                UpdateElements();
            }
        }

        private void ShowEnergyRegulationMessageBox(string option)
        {
            List<MessageBox.Button> listButtons = new List<MessageBox.Button>
            {
                new MessageBox.Button(ResourcePictureMode.Text(ResourcePictureMode.TextType.Ok), OnOkButtonSelected),
                new MessageBox.Button(ResourcePictureMode.Text(ResourcePictureMode.TextType.Cancel), OnCancelButtonSelected)
            };

            var title = ResourcePictureMode.Text(ResourcePictureMode.TextType.Information);
            // The mode label is substituted into the energy-regulation text template.
            var contents = string.Format(ResourcePictureMode.Text(ResourcePictureMode.TextType.EnergyRegulation), option);
            // The box is built and shown inside the callback passed to FSEventManager.Send, not
            // inside this method.
            FSEventManager.Send<FSEventManager.Object>((o) =>
            {
                var box = new MessageBox(title, contents, listButtons, 0, DimType.PartialTwoButton);
                box.Show();
            });
        }

        /// <summary>
        /// Moves from the live mode's index to the candidate that raised the box and applies it;
        /// e.g. currentIndex 2 with the box raised for entry 3 applies entry 3.
        /// </summary>
        private void OnOkButtonSelected()
        {
            currentIndex = (currentIndex + 1) % pictureModeData.Count;
            UpdatePictureMode();
        }

        /// <summary>
        /// Skips the refused mode and tries the one after it. With current 2 and refused 3,
        /// currentIndex becomes 3 without applying it, and then entry 4 is checked. If entry 4 is
        /// free it is applied. If it too needs consent, a new box opens whose OK applies 4 and
        /// whose Cancel moves on to 5.
        /// </summary>
        private void OnCancelButtonSelected()
        {
            currentIndex = (currentIndex + 1) % pictureModeData.Count;
            var nextIndex = (currentIndex + 1) % pictureModeData.Count;
            if (EnergyRegulationCheck(nextIndex))
            {
                return;
            }
            currentIndex = nextIndex;
            UpdatePictureMode();
        }

        /// <summary>
        /// Has the checker recompute this menu's enable state, then applies the cached result.
        /// </summary>
        public override void UpdateEnable()
        {
            Singleton<CompSettingEnableChecker>.GetInstance().UpdateMenuEnable(CompSettingEnableChecker.PICTURE_MODE_MENU_ID);
            Singleton<CompSettingEnableChecker>.GetInstance().FlagMenuEnableCache(CompSettingEnableChecker.PICTURE_MODE_MENU_ID, out bool isEnable);
            SetEnableStatus(isEnable);
        }

        /// <summary>
        /// Enable-listener callback; the value pushed by the checker is applied directly, with no
        /// recompute.
        /// </summary>
        public void OnChange(string key, bool changedValue)
        {
            FSLogger.Debug($"key: {key}, changedValue: {changedValue}");
            SetEnableStatus(changedValue);
        }

        /// <summary>
        /// Runs the deferred rebuild and clears the pending flag, so later events can queue another
        /// one.
        /// </summary>
        public bool OnTimer()
        {
            FSLogger.Debug("OnTimer");
            lock (base.autoLock)
            {
                UpdateAllElementsAsync();
                timerInProgress = false;
            }
            return false;
        }

        private void InitializePictureTypeData()
        {
            pictureTypeData.Add(PictureModeCommon.PictureMode.Dynamic, PictureType.NormalType);
            pictureTypeData.Add(PictureModeCommon.PictureMode.Entertain, PictureType.NormalType);
            pictureTypeData.Add(PictureModeCommon.PictureMode.DynamicPcHdr, PictureType.NormalType);
            pictureTypeData.Add(PictureModeCommon.PictureMode.Standard, PictureType.NormalType);
            pictureTypeData.Add(PictureModeCommon.PictureMode.StandardHdr, PictureType.NormalType);
            pictureTypeData.Add(PictureModeCommon.PictureMode.PcStandard, PictureType.NormalType);
            pictureTypeData.Add(PictureModeCommon.PictureMode.PcStandardHdr, PictureType.NormalType);
            // On projectors Natural, RetailBright and RetailDark are left out; the same check
            // guards pictureUiData, so the two maps list the same modes.
            if(!FSSystemProperty.IsProjector)
            {
                pictureTypeData.Add(PictureModeCommon.PictureMode.Natural, PictureType.NormalType);
            }
            pictureTypeData.Add(PictureModeCommon.PictureMode.Movie, PictureType.NormalType);
            pictureTypeData.Add(PictureModeCommon.PictureMode.MovieHdr, PictureType.NormalType);
            pictureTypeData.Add(PictureModeCommon.PictureMode.CalNight, PictureType.NormalType);
            pictureTypeData.Add(PictureModeCommon.PictureMode.CalDay, PictureType.NormalType);
            pictureTypeData.Add(PictureModeCommon.PictureMode.CalNightHdr, PictureType.NormalType);
            pictureTypeData.Add(PictureModeCommon.PictureMode.CalDayHdr, PictureType.NormalType);
            if(!FSSystemProperty.IsProjector)
            {
                pictureTypeData.Add(PictureModeCommon.PictureMode.RetailBright, PictureType.NormalType);
                pictureTypeData.Add(PictureModeCommon.PictureMode.RetailDark, PictureType.NormalType);
            }
            pictureTypeData.Add(PictureModeCommon.PictureMode.FilmMaker, PictureType.NormalType);
            pictureTypeData.Add(PictureModeCommon.PictureMode.FilmMakerHdr, PictureType.NormalType);
            // Game, PC game, game boost, See Colors and adaptive modes are Dim, so while one of
            // them is live the list holds only that mode.
            pictureTypeData.Add(PictureModeCommon.PictureMode.Game, PictureType.Dim);
            pictureTypeData.Add(PictureModeCommon.PictureMode.GameHdr, PictureType.Dim);
            pictureTypeData.Add(PictureModeCommon.PictureMode.PcGame, PictureType.Dim);
            pictureTypeData.Add(PictureModeCommon.PictureMode.PcGameHdr, PictureType.Dim);
            pictureTypeData.Add(PictureModeCommon.PictureMode.GameBoost, PictureType.Dim);
            pictureTypeData.Add(PictureModeCommon.PictureMode.GameBoostHdr, PictureType.Dim);
            pictureTypeData.Add(PictureModeCommon.PictureMode.SeeColors, PictureType.Dim);
            pictureTypeData.Add(PictureModeCommon.PictureMode.AdativePicture, PictureType.Dim);
            pictureTypeData.Add(PictureModeCommon.PictureMode.AdativePictureHdr, PictureType.Dim);
        }

        /// <summary>
        /// Several modes share one UI type; for example Game, PcGame and GameBoost all use Game,
        /// which is also the type the game-detection callback checks.
        /// </summary>
        private void InitializePictureUiData()
        {
            pictureUiData.Add(PictureModeCommon.PictureMode.Dynamic, ResourcePictureMode.UIType.Dynamic);
            pictureUiData.Add(PictureModeCommon.PictureMode.Entertain, ResourcePictureMode.UIType.DynamicPC);
            pictureUiData.Add(PictureModeCommon.PictureMode.DynamicPcHdr, ResourcePictureMode.UIType.DynamicPC);
            pictureUiData.Add(PictureModeCommon.PictureMode.Standard, ResourcePictureMode.UIType.Standard);
            pictureUiData.Add(PictureModeCommon.PictureMode.StandardHdr, ResourcePictureMode.UIType.Standard);
            pictureUiData.Add(PictureModeCommon.PictureMode.PcStandard, ResourcePictureMode.UIType.StandardPC);
            pictureUiData.Add(PictureModeCommon.PictureMode.PcStandardHdr, ResourcePictureMode.UIType.StandardPC);
            if(!FSSystemProperty.IsProjector)
            {
                pictureUiData.Add(PictureModeCommon.PictureMode.Natural, ResourcePictureMode.UIType.Natural);
            }
            pictureUiData.Add(PictureModeCommon.PictureMode.Movie, ResourcePictureMode.UIType.Movie);
            pictureUiData.Add(PictureModeCommon.PictureMode.MovieHdr, ResourcePictureMode.UIType.Movie);
            pictureUiData.Add(PictureModeCommon.PictureMode.CalNight, ResourcePictureMode.UIType.CalNight);
            pictureUiData.Add(PictureModeCommon.PictureMode.CalDay, ResourcePictureMode.UIType.CalDay);
            pictureUiData.Add(PictureModeCommon.PictureMode.CalNightHdr, ResourcePictureMode.UIType.CalNightHdr);
            pictureUiData.Add(PictureModeCommon.PictureMode.CalDayHdr, ResourcePictureMode.UIType.CalDayHdr);
            if(!FSSystemProperty.IsProjector)
            {
                pictureUiData.Add(PictureModeCommon.PictureMode.RetailBright, ResourcePictureMode.UIType.RetailBright);
                pictureUiData.Add(PictureModeCommon.PictureMode.RetailDark, ResourcePictureMode.UIType.RetailDark);
            }
            pictureUiData.Add(PictureModeCommon.PictureMode.Game, ResourcePictureMode.UIType.Game);
            pictureUiData.Add(PictureModeCommon.PictureMode.PcGame, ResourcePictureMode.UIType.Game);
            pictureUiData.Add(PictureModeCommon.PictureMode.GameBoost, ResourcePictureMode.UIType.Game);
            pictureUiData.Add(PictureModeCommon.PictureMode.GameHdr, ResourcePictureMode.UIType.GameHdr);
            pictureUiData.Add(PictureModeCommon.PictureMode.PcGameHdr, ResourcePictureMode.UIType.GameHdr);
            pictureUiData.Add(PictureModeCommon.PictureMode.GameBoostHdr, ResourcePictureMode.UIType.GameHdr);
            pictureUiData.Add(PictureModeCommon.PictureMode.SeeColors, ResourcePictureMode.UIType.SeeColors);
            // The PictureMode enum spells these members "Adative"; the matching UI types are named
            // AdaptivePicture and AdaptivePictureHdr.
            pictureUiData.Add(PictureModeCommon.PictureMode.AdativePicture, ResourcePictureMode.UIType.AdaptivePicture);
            pictureUiData.Add(PictureModeCommon.PictureMode.AdativePictureHdr, ResourcePictureMode.UIType.AdaptivePictureHdr);
            pictureUiData.Add(PictureModeCommon.PictureMode.FilmMaker, ResourcePictureMode.UIType.FilmMaker);
            pictureUiData.Add(PictureModeCommon.PictureMode.FilmMakerHdr, ResourcePictureMode.UIType.FilmMaker);
        }
    }
}
