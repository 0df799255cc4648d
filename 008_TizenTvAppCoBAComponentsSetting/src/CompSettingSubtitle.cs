/*
 * Implements a quick-settings accelerator that lets the user cycle subtitles between Off and each
 * subtitle track the current content offers. The element list always puts the Off element at
 * position 0, followed by one element per track. Tracks come from the TV service's hybrid subtitle
 * list or from the core app's service element data, depending on ConfigIntCoreAppStatus. Run
 * registers for menu-language changes, subtitle-list signals and enable changes. While the item is
 * unfocused it also listens to the subtitle index, mode and on/off keys, and OnFocused drops those
 * listeners again. Selecting the item moves to the next entry with wrap-around and writes the
 * choice back to config.
 */
using System;
using System.Collections.Generic;
using Tizen.TV.Service.CoBA.BPI;
using Tizen.TV.Service.CoBA.Core.Manager;
using Tizen.TV.Service.CoBA.Common;
using Tizen.TV.Service.ServiceElementData;
using Tizen.TV.Broadcast.TVService;
using Tizen.TV.Broadcast.TVService.Utils;
using TVTypes = Tizen.TV.Broadcast.TVService.Types;
using Tizen.TV.Service.CoBA.Core;

namespace Tizen.Tv.App.CoBA.Components.Setting
{
    public sealed class CompSettingSubtitle : CompSettingAcceleratorBase, IConfigIntListener, OnBPIListener, IEnableListener, Tizen.TV.Service.CoBA.Core.Manager.ITvsSignalListener
    {
        public static readonly string CLASS_ID = "s/setting.layer.subtitle";
        /// <summary>
        /// Position in Elements of the selected entry: 0 is always the Off element, and position n
        /// holds track n-1 of the generated list.
        /// </summary>
        private int currentIndex = 0;
        /// <summary>
        /// Keys are consecutive positions starting at 0, so GenerateElements can copy them into
        /// Elements by key.
        /// </summary>
        private Dictionary<int, Element> subtitleData = new Dictionary<int, Element>();
        /// <summary>
        /// Lets UpdateVisbie run only once until a ToListDone event clears the flag again.
        /// </summary>
        private bool updateVisibleByShowDone = false;

        public CompSettingSubtitle(Tizen.TV.Service.CoBA.Core.Component parent, string instanceId) : base(parent, CLASS_ID, instanceId)
        {
            // Building the list here gives Elements and CurrentElement values before Run is
            // called.
            SetVisible();
            GenerateElements();
        }

        ~CompSettingSubtitle()
        {
        }

        public override void OnExit()
        {
            base.OnExit();
            // Both handler groups are removed, which also covers exiting while unfocused, when the
            // subtitle config listeners are still registered.
            BPIFactory.GetInstance().UnregisterEvent(this);
            UnregisterUpdateHandler();
            UnregisterUpdateHandler(true);
        }

        public new static Tizen.TV.Service.CoBA.Core.Component Alloc(Tizen.TV.Service.CoBA.Core.Component parent, string instanceId)
        {
            return new CompSettingSubtitle(parent, instanceId);
        }

        public void OnBPIEvent(BPIEvent e)
        {
            FSLogger.Debug(string.Format("CompSettingSubtitle Event: {0}", e));
            // ToListDone re-arms the guard, so the next ShowDone or focus recomputes visibility.
            if (e == BPIEvent.ToListDone)
            {
                this.updateVisibleByShowDone = false;
            }
            else if (e == BPIEvent.ShowDone)
            {
                UpdateVisbie();
            }
        }

        /// <summary>
        /// Recomputes visibility at most once per arming. If the item is visible, the whole list is
        /// rebuilt. If it has just turned hidden, only UpdateItem runs and the tracks are not
        /// regenerated.
        /// </summary>
        private void UpdateVisbie()
        {
            FSLogger.Debug(string.Format("CompSettingSubtitle updateVisibleByShowDone: {0}", this.updateVisibleByShowDone));
            if (this.updateVisibleByShowDone == true)
            {
                return;
            }

            this.updateVisibleByShowDone = true;
            bool currentVisible = this.Visible;
            SetVisible();
            FSLogger.Debug(string.Format("CompSettingSubtitle previousVisible: {0}, Visible: {1}", currentVisible, Visible));
            if (this.Visible)
            {
                UpdateAllElements();
            }
            else if (currentVisible != this.Visible)
            {
                UpdateItem();
            }
        }

        public override void Run(int syncCount = 0)
        {
            base.Run(syncCount);
            // Registers the always-on handler group, which also syncs the enable state right away.
            RegisterUpdateHandler();
            BPIFactory.GetInstance().RegisterEvent(this);
        }

        public override bool WantToMaintainLastFocus()
        {
            return CheckMenuReturnType("accessibility-shortcuts");
        }

        public override string VoiceSelectCommandSid()
        {
            return "COM_SID_SUBTITLE";
        }

        public override void OnUnfocused(Element element)
        {
            base.OnUnfocused(element);
            // While unfocused, subtitle changes made elsewhere must rebuild the list, so the
            // subtitle index, mode and on/off keys are watched only in this state.
            RegisterUpdateHandler(true);
        }

        public override void OnFocused(Element element)
        {
            base.OnFocused(element);
            // Dropping these listeners on focus keeps those keys from reaching OnChange and
            // rebuilding the list while the user is cycling through it.
            UnregisterUpdateHandler(true);
            UpdateVisbie();
        }

        public override void OnSelected(Element element)
        {
            base.OnSelected(element);

            // When the subtitle menu is disabled, a message is shown and the selection changes
            // nothing.
            if (SubtitleCommon.ShowDisableInfomation())
            {
                return;
            }

            ToggleSubtitle();
            UpdateItem();

            KPIManager.SendSelect(this);
        }

        public override string AcceleratorInfo()
        {
            int subtitleMode;
            FSConfigAdapter.GetInstance().GetConfigInt(FSConfigAdapter.IntKey.ConfigIntSettingSubtitleOnOff, out subtitleMode);

            // Only 0 reads as Off; any other stored value reports On.
            if (subtitleMode == 0)
            {
                return "SB_Off";
            }
            else
            {
                return "SB_On";
            }
        }

        private void SetVisible()
        {
            // Outside quick setting the item is always hidden. Otherwise it is visible only when
            // the checker reports Subtitle or All.
            if (CompSettingCommon.IsQuickSetting() == false)
            {
                this.Visible = false;
                FSLogger.Debug("Subtitle Visible false because of IsQuickSetting is false");
            }
            else
            {
                CompSettingVisibleChecker.SubtitleCaption caption = CompSettingVisibleChecker.GetInstance().VisibilitySubtitleCaption();
                FSLogger.Debug(string.Format("ESubtitleCaption: {0}", caption));
                if (caption == CompSettingVisibleChecker.SubtitleCaption.Subtitle || caption == CompSettingVisibleChecker.SubtitleCaption.All)
                {
                    this.Visible = true;
                }
                else
                {
                    this.Visible = false;
                }
            }
        }

        /// <summary>
        /// With true, registers the three subtitle config keys used while unfocused. With false,
        /// registers the menu-language key, the SBTListUpdated signal and enable changes, then
        /// applies the current enable state.
        /// </summary>
        private void RegisterUpdateHandler(bool unfoucsUpdate = false)
        {
            if (unfoucsUpdate)
            {
                FSConfigAdapter.GetInstance().RegisterConfigIntChanged(FSConfigAdapter.IntKey.ConfigIntSettingSubtitleIndex, this);
                FSConfigAdapter.GetInstance().RegisterConfigIntChanged(FSConfigAdapter.IntKey.ConfigIntSettingSubtitleMode, this);
                FSConfigAdapter.GetInstance().RegisterConfigIntChanged(FSConfigAdapter.IntKey.ConfigIntSettingSubtitleOnOff, this);
            }
            else
            {
                FSConfigAdapter.GetInstance().RegisterConfigIntChanged(FSConfigAdapter.IntKey.SettingMenuLanguage, this);
                TVSSignalSubscriber.GetInstance().Subscribe(TVTypes.SignalType.SBTListUpdated, this);
                CompSettingEnableChecker.GetInstance().RegisterEnableChanged(CompSettingEnableChecker.SUBTITLE_MENU_ID, this);
                UpdateEnable();
            }
        }

        private void UnregisterUpdateHandler(bool unfoucsUpdate = false)
        {
            if (unfoucsUpdate)
            {
                FSConfigAdapter.GetInstance().UnregisterConfigIntChanged(FSConfigAdapter.IntKey.ConfigIntSettingSubtitleIndex, this);
                FSConfigAdapter.GetInstance().UnregisterConfigIntChanged(FSConfigAdapter.IntKey.ConfigIntSettingSubtitleMode, this);
                FSConfigAdapter.GetInstance().UnregisterConfigIntChanged(FSConfigAdapter.IntKey.ConfigIntSettingSubtitleOnOff, this);
            }
            else
            {
                FSConfigAdapter.GetInstance().UnregisterConfigIntChanged(FSConfigAdapter.IntKey.SettingMenuLanguage, this);
                TVSSignalSubscriber.GetInstance().Unsubscribe(TVTypes.SignalType.SBTListUpdated, this);
                CompSettingEnableChecker.GetInstance().UnregisterEnableChanged(CompSettingEnableChecker.SUBTITLE_MENU_ID, this);
            }
        }

        public void OnTvsSignalReceived(TVTypes.SignalType signal)
        {
            FSLogger.Debug(string.Format("OnTvsSignalReceived signal: {0}", signal));
            if (signal != TVTypes.SignalType.SBTListUpdated)
            {
                return;
            }

            UpdateAllElements();
        }

        /// <summary>
        /// Every registered int key triggers a full rebuild, whatever the new value is.
        /// </summary>
        public void OnChange(FSConfigAdapter.IntKey key, int changedValue)
        {
            FSLogger.Debug(string.Format("CompSettingSubtitle key: {0} /changedValue: {1}", key, changedValue));
            UpdateAllElements();
        }

        private void UpdateAllElements()
        {
            FSLogger.Debug("CompSettingSubtitle UpdateAllElements");

            // In standby the list is left as it was and enable is not refreshed.
            if (IsStandByMode())
            {
                FSLogger.Debug("CompSettingSubtitle Skip update stand by powerstate");
                return;
            }

            GenerateElements();
            UpdateEnable();
        }

        /// <summary>
        /// Example: three tracks, stored index 1 and on/off 1 give Elements [Off, t0, t1, t2] with
        /// currentIndex 2. If on/off is 0, currentIndex becomes 0 regardless of the stored index.
        /// </summary>
        private void GenerateElements()
        {
            InitilaizeSubtitleData();

            int index = 0;
            SubtitleOffElement element = new SubtitleOffElement(this, settingEnable);
            subtitleData.Add(index++, element);

            GenerateSubtitleData(index);

            // Copies entries by position; this relies on the keys being exactly 0 to Count-1.
            Elements = new Element[subtitleData.Count];
            for (int i = 0; i < subtitleData.Count; i++)
            {
                Elements[i] = subtitleData[i];
            }

            int subtitleOnOff;
            FSConfigAdapter.GetInstance().GetConfigInt(FSConfigAdapter.IntKey.ConfigIntSettingSubtitleOnOff, out subtitleOnOff);
            // Off overrides any matching track. If no track matched, currentIndex is still 0 from
            // InitilaizeSubtitleData, so Off is selected as well.
            if (subtitleOnOff == 0)
            {
                currentIndex = 0;
            }

            FSLogger.Debug(string.Format("Set Current Index as: {0}, Elements Size is: {1}", currentIndex, subtitleData.Count));
            CurrentElement = Elements[currentIndex];
        }

        private void InitilaizeSubtitleData()
        {
            currentIndex = 0;
            subtitleData.Clear();
        }

        private void GenerateSubtitleData(int startIndex)
        {
            int coreAppStatus;
            FSConfigAdapter.GetInstance().GetConfigInt(FSConfigAdapter.IntKey.ConfigIntCoreAppStatus, out coreAppStatus);
            FSLogger.Debug("coreAppStatus: " + coreAppStatus);

            // A status of 0 selects the TV service list, and any other value selects the core app
            // list.
            if (coreAppStatus == 0)
            {
                GenerateTvServiceSubtitleData(startIndex);
            }
            else
            {
                GenerateCoreAppSubtitleData(startIndex);
            }
        }

        /// <summary>
        /// Adds one element per hybrid subtitle track of the current service, at consecutive keys
        /// from startIndex. The track whose position equals ConfigIntSettingSubtitleIndex becomes
        /// current. An exception is only logged, so elements added before the failure stay and the
        /// list may hold just Off plus part of the tracks.
        /// </summary>
        private void GenerateTvServiceSubtitleData(int startIndex)
        {
            int index = startIndex;

            int currentSubtitleIndex;
            FSConfigAdapter.GetInstance().GetConfigInt(FSConfigAdapter.IntKey.ConfigIntSettingSubtitleIndex, out currentSubtitleIndex);
            FSLogger.Debug(string.Format("currentSubtitleIndex: {0}, startIndex: {1}", currentSubtitleIndex, startIndex));

            int currentMode;
            FSConfigAdapter.GetInstance().GetConfigInt(FSConfigAdapter.IntKey.ConfigIntSettingSubtitleMode, out currentMode);
            FSLogger.Debug("currentMode: " + currentMode);

            try
            {
                using (var aux = TVServiceAPI.Instance().CreateServiceDataAux())
                {
                    ulong currentServiceId = CurrentServiceId();

                    uint subtilteSize = 0;
                    aux.SizeOfHybridSBT(currentServiceId, ref subtilteSize);
                    FSLogger.Debug("subtilteSize: " + subtilteSize);

                    for (uint i = 0; i < subtilteSize; i++)
                    {
                        // The code starts at -1 and is overwritten by reference in GetHybridSBT.
                        TVTypes.LanguageCode languageCode = (TVTypes.LanguageCode)(-1);
                        TVTypes.HybridSBT hybridSBT = new TVTypes.HybridSBT();
                        aux.GetHybridSBT(currentServiceId, i, ref languageCode, hybridSBT);
                        FSLogger.Debug("hybridSBT.index: " + i);
                        FSLogger.Debug("hybridSBT.language: " + hybridSBT.language);
                        FSLogger.Debug("hybridSBT.sbtMode: " + hybridSBT.sbtMode);
                        FSLogger.Debug("languageCode: " + languageCode);

                        // The uint and int operands are compared as long, so a negative stored
                        // index never matches any track.
                        if (i == currentSubtitleIndex)
                        {
                            // Example: startIndex 1 and i 2 give currentIndex 3, which skips past
                            // the Off element.
                            currentIndex = startIndex + (int)i;
                            FSLogger.Debug(string.Format("currentIndex: {0}, startIndex: {1}, i: {2}", currentIndex, startIndex, i));
                        }

                        var data = new SubtitleMultiLanguageElement.SubtitleElementData();
                        data.index = (int)i;
                        data.languageCode = (int)languageCode;
                        data.subtitleName = CompSettingCommon.LanguageCodeText(languageCode);
                        data.subtitleMode = (int)hybridSBT.sbtMode;
                        SubtitleMultiLanguageElement element = new SubtitleMultiLanguageElement(this, data, settingEnable);
                        subtitleData.Add(index++, element);
                    }
                }
            }
            catch (Exception e)
            {
                FSLogger.Exception(e);
            }
        }

        /// <summary>
        /// Returns 0 when the current service cannot be read, and callers still use that 0 in the
        /// track queries.
        /// </summary>
        private ulong CurrentServiceId()
        {
            ulong currentServiceId = 0;
            try
            {
                using (TVTypes.ServiceData service = TVServiceManager.GetInstance().GetCurrentServiceData())
                {
                    currentServiceId = service.GetServiceId();
                }
            }
            catch(Exception e)
            {
                FSLogger.Error("Can't get service ID from TVService " + e.Message);
            }

            FSLogger.Debug(string.Format("currentServiceId: {0}", currentServiceId));
            return currentServiceId;
        }

        /// <summary>
        /// Builds track elements from ServiceElementData, taking the current track from
        /// ConfigIntCurrentSbtLanguage. Unlike the TV service path, this method has no exception
        /// handling, so errors propagate to the caller.
        /// </summary>
        private void GenerateCoreAppSubtitleData(int startIndex)
        {
            int index = startIndex;
            int sizeOfSubtilte = ServiceElementData.GetSizeOfSubtitleLanguageList();
            FSLogger.Debug("sizeOfSubtilte: " + sizeOfSubtilte);

            int currentSubtitleIndex;
            FSConfigAdapter.GetInstance().GetConfigInt(FSConfigAdapter.IntKey.ConfigIntCurrentSbtLanguage, out currentSubtitleIndex);
            FSLogger.Debug("currentSubtitleIndex: " + currentSubtitleIndex);

            for (int i = 0; i < sizeOfSubtilte; i++)
            {
                if (currentSubtitleIndex == i)
                {
                    currentIndex = startIndex + i;
                }

                int subtitleLanguageCode = ServiceElementData.GetSubtitleLanguageCode(i);
                // The raw code is cast to uint and mapped through MultipleString.MultipleSound
                // before being turned into display text.
                TVTypes.LanguageCode languageCode = MultipleString.MultipleSound((uint)subtitleLanguageCode);
                FSLogger.Debug(string.Format("subtitleLanguageCode: {0} /languageCode: {1}", subtitleLanguageCode, languageCode));

                var data = new SubtitleMultiLanguageElement.SubtitleElementData();
                data.index = i;
                data.languageCode = (int)languageCode;
                data.subtitleName = CompSettingCommon.LanguageCodeText(languageCode);
                data.subtitleMode = (int)ServiceElementData.GetSubtitleModeType(i);
                SubtitleMultiLanguageElement element = new SubtitleMultiLanguageElement(this, data, settingEnable);
                subtitleData.Add(index++, element);
            }
        }

        /// <summary>
        /// Advances with wrap-around. With Count 4, index 3 goes to 0, writes on/off 0 and returns,
        /// while index 0 goes to 1 and writes on/off 1 before storing the track. With only the Off
        /// element, the index stays 0 and on/off 0 is written.
        /// </summary>
        private void ToggleSubtitle()
        {
            int preIndex = currentIndex;
            currentIndex = (currentIndex + 1) % subtitleData.Count;
            CurrentElement = Elements[currentIndex];

            if (currentIndex == 0)
            {
                FSConfigAdapter.GetInstance().SetConfigInt(FSConfigAdapter.IntKey.ConfigIntSettingSubtitleOnOff, 0);
                return;
            }

            // On/off 1 is written only on the step from Off to the first track. Later
            // track-to-track steps leave it unchanged.
            if (preIndex == 0 && currentIndex != 0)
            {
                FSConfigAdapter.GetInstance().SetConfigInt(FSConfigAdapter.IntKey.ConfigIntSettingSubtitleOnOff, 1);
            }

            int coreAppStatus;
            FSConfigAdapter.GetInstance().GetConfigInt(FSConfigAdapter.IntKey.ConfigIntCoreAppStatus, out coreAppStatus);
            FSLogger.Debug("coreAppStatus: coreAppStatus");

            // Status 1 stores the list position minus one, and other statuses store the track's
            // own elementData.index. Given how both lists are built, these are the same track
            // position.
            if (coreAppStatus == 1)
            {
                FSLogger.Debug(string.Format("CurrentSbtLanguage: {0}", currentIndex - 1));
                FSConfigAdapter.GetInstance().SetConfigInt(FSConfigAdapter.IntKey.ConfigIntCurrentSbtLanguage, currentIndex - 1);
            }
            else
            {
                // currentIndex is nonzero here, so CurrentElement is one of the language elements
                // added after Off.
                FSLogger.Debug(string.Format("SubtitleLanguage: {0}", ((SubtitleMultiLanguageElement)CurrentElement).elementData.index));
                FSConfigAdapter.GetInstance().SetConfigInt(FSConfigAdapter.IntKey.ConfigIntSettingSubtitleIndex, ((SubtitleMultiLanguageElement)CurrentElement).elementData.index);
            }

            FSLogger.Debug(string.Format("SubtitleMode: {0}", ((SubtitleMultiLanguageElement)CurrentElement).elementData.subtitleMode));
            FSConfigAdapter.GetInstance().SetConfigInt(FSConfigAdapter.IntKey.ConfigIntSettingSubtitleMode, ((SubtitleMultiLanguageElement)CurrentElement).elementData.subtitleMode);
        }

        /// <summary>
        /// Asks the checker to recompute the subtitle menu state first, then reads the cached flag
        /// and applies it to the elements.
        /// </summary>
        public override void UpdateEnable()
        {
            CompSettingEnableChecker.GetInstance().UpdateMenuEnable(CompSettingEnableChecker.SUBTITLE_MENU_ID);
            bool flagSubtitleMenuEnable;
            CompSettingEnableChecker.GetInstance().FlagMenuEnableCache(CompSettingEnableChecker.SUBTITLE_MENU_ID, out flagSubtitleMenuEnable);
            SetEnableStatus(flagSubtitleMenuEnable);
        }

        /// <summary>
        /// Enable notifications apply the pushed value directly, without re-querying the checker.
        /// </summary>
        public void OnChange(string key, bool changedValue)
        {
            FSLogger.Debug(string.Format("key: {0}, changedValue: {1}", key, changedValue));
            SetEnableStatus(changedValue);
        }
    }

    /// <summary>
    /// Gives every subtitle element a single SubtitleMenuItem, which opens the
    /// accessibility-shortcuts settings.
    /// </summary>
    abstract class SubtitleBaseElement : SettingAcceleratorElementBase
    {
        public SubtitleBaseElement(Entity parent, bool enable) : base(parent)
        {
            Menu = new List<MenuItem>();
            Menu.Add(new SubtitleMenuItem(this, enable));

            ChangeMenuVisibility();
        }
    }

    sealed class SubtitleMultiLanguageElement : SubtitleBaseElement
    {
        /// <summary>
        /// Inverse of the enable state; it is passed to ResourceSubtitle so that disabled entries
        /// render dimmed.
        /// </summary>
        private bool flagDim = false;

        public struct SubtitleElementData
        {
            public int index;
            public int languageCode;
            public string subtitleName;
            public int subtitleMode;
        }

        public SubtitleElementData elementData;

        public SubtitleMultiLanguageElement(Tizen.TV.Service.CoBA.Core.Component parent, SubtitleElementData subtitleElementData, bool enable) : base(parent, enable)
        {
            this.elementData = subtitleElementData;
            this.flagDim = !enable;
        }

        public override void Update()
        {
            UIJson = UIData(elementData);
        }

        private string UIData(SubtitleElementData subtitleElementData)
        {
            ResourceSubtitle.InputData multiUiInputData = new ResourceSubtitle.InputData();
            multiUiInputData.subtitleName = elementData.subtitleName;
            // Only mode value 1 sets subtitleHohMode; every other mode leaves it false.
            multiUiInputData.subtitleHohMode = elementData.subtitleMode == 1;
            return ResourceSubtitle.Data(ResourceSubtitle.UIType.MultiLanguage, multiUiInputData, flagDim);
        }

        public override void UpdateEnable(bool enable)
        {
            this.flagDim = !enable;
        }
    }

    sealed class SubtitleOffElement : SubtitleBaseElement
    {
        private bool flagDim = false;

        public SubtitleOffElement(Tizen.TV.Service.CoBA.Core.Component parent, bool enable) : base(parent, enable)
        {
            this.flagDim = !enable;
        }

        public override void Update()
        {
            UIJson = ResourceSubtitle.Data(ResourceSubtitle.UIType.Off, flagDim);
        }

        public override void UpdateEnable(bool enable)
        {
            this.flagDim = !enable;
        }
    }

    public sealed class SubtitleMenuItem : CompSettingMenuBase
    {
        private Element parent;

        public SubtitleMenuItem(Element parent, bool enable)
        {
            this.parent = parent;
            ID = "SubtitleSetting";
            Enable = true;
        }

        public override void Update()
        {
            Title = ResourceSubtitle.Text(ResourceSubtitle.TextType.SubtitleSetup);
        }

        public override string VoiceMenuCommandSid()
        {
            return "UID_ACCESSIBILITY_SHORTCUTS";
        }

        /// <summary>
        /// Records the menu selection together with the owning element, then opens the
        /// accessibility-shortcuts settings positioned below.
        /// </summary>
        public override void OnSelected()
        {
            base.OnSelected();

            KPIManager.SendMenuSelect(this, parent);
            CompSettingCommon.LaunchSettingApp("accessibility-shortcuts", CompSettingCommon.RelocateType.Below);
        }
    }
}
