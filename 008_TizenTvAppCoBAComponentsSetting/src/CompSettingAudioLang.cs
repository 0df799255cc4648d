/*
 * Presents the audio-language setting as an accelerator item that cycles through the audio tracks
 * of the current service. Its element list is built from one of two sources, chosen by the
 * core-app status config value: the TV service API, or ServiceElementData with the selected index
 * kept in config. Run registers config, enable-checker and TV-signal listeners and OnExit removes
 * them. Config and signal notifications rebuild the list and refresh enablement, while enable
 * notifications only recompute enablement. Selecting an item advances the index, writes it back to
 * the same source and redraws.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;

using Tizen.TV.Broadcast.TVService;
using Tizen.TV.Broadcast.TVService.API;
using Tizen.TV.Broadcast.TVService.API.Interface;
using Tizen.TV.Broadcast.TVService.Types;
using Tizen.TV.Broadcast.TVService.Utils;
using Tizen.TV.Service.ServiceElementData;
using Tizen.TV.Service.CoBA.Common;
using Tizen.TV.Service.CoBA.BPI;
using Tizen.TV.Service.CoBA.Core.Manager;
using Tizen.TV.Service.CoBA.Core;
using Tizen.TV.System;

namespace Tizen.Tv.App.CoBA.Components.Setting
{
    /// <summary>
    /// Setting component that acts as a listener for integer config changes, menu-enable changes
    /// and TV service signals, and routes all of them into a list rebuild or an enable refresh.
    /// </summary>
    public sealed class CompSettingAudioLang : CompSettingAcceleratorBase, IConfigIntListener, IEnableListener, ITvsSignalListener
    {
        public static readonly string CLASS_ID = "s/setting.layer.audiolang";

        /// <summary>
        /// Position of the active track within Elements. Each rebuild resets it to 0, and it
        /// changes only when the source's current index lies inside the generated range, so it
        /// always indexes a valid element.
        /// </summary>
        int currentIndex = 0;
        /// <summary>
        /// Keys run from 0 to Count-1 without gaps, because both generators add one entry per track
        /// with an incrementing key. GenerateElements relies on this to copy the entries into
        /// Elements by key.
        /// </summary>
        Dictionary<int, Tizen.TV.Service.CoBA.BPI.Element> audioLangData
            = new Dictionary<int, Tizen.TV.Service.CoBA.BPI.Element>();

        /// <summary>
        /// Tracks whether the two TV signals are subscribed, so repeated register or unregister
        /// calls from Run, OnExit and focus changes never subscribe or unsubscribe twice.
        /// </summary>
        bool flagRegisterAudioChanged = false;

        public CompSettingAudioLang(Component parent, string instanceId)
            : base(parent, CLASS_ID, instanceId)
        {
            // Builds the list immediately, so Elements and CurrentElement exist before the first
            // show. Listeners are only attached later, in Run.
            GenerateElements();
        }

        ~CompSettingAudioLang()
        {
        }

        public override void UpdateByOnShow()
        {
            FSLogger.Debug("UpdateByOnShow");
            base.UpdateByOnShow();
            // Rebuilds from the live source every time the layer is shown, because the tracks may
            // have changed while it was hidden.
            UpdateAllElements();
        }

        public override void Run(int syncCount = 0)
        {
            base.Run(syncCount);
            // Listeners are attached only after the base Run, so notifications start once the
            // component is running.
            RegisterUpdateHandler();
        }

        public override void OnExit()
        {
            base.OnExit();
            // Mirrors Run. Without this call the singletons would keep references to this
            // component after exit.
            UnregisterUpdateHandler();
        }

        public static Component Alloc(Component parent, string instanceId)
        {
            return new CompSettingAudioLang(parent, instanceId);
        }

        public override string VoiceSelectCommandSid()
        {
            return "COM_SID_AUDIO_LANGUAGE";
        }

        public override void OnSelected(Tizen.TV.Service.CoBA.BPI.Element element)
        {
            base.OnSelected(element);

            //Check Enable
            try
            {
                // The cast or ElementData can throw. In that case the error is only logged and the
                // toggle still runs. When ShowDisableInfomation returns true for a dimmed element,
                // selection stops there and the track is not changed.
                bool flagDim = ((AudioLanguageElement)element).ElementData().flagDim;
                if(AudioLangCommon.ShowDisableInfomation(flagDim))
                {
                    return;
                }
            }
            catch(Exception ex)
            {
                FSLogger.Debug("ElementData have error. " + ex.Message);
            }

            // The toggle must run before CurrentElement is reassigned, so that UpdateItem redraws
            // the newly chosen track.
            ToggleAudioLang();
            base.CurrentElement = base.Elements[currentIndex];
            base.UpdateItem();

            KPIManager.SendSelect(this);
        }

        public override string AcceleratorInfo()
        {
            // Reports the first track as the primary one and every other index as a non-primary
            // choice.
            if(currentIndex == 0)
            {
                return "AL_Primary";
            }
            else
            {
                return "AL_Other";
            }
        }

        private void RegisterUpdateHandler()
        {
            // Either the signal info or the audio language list changing triggers a full rebuild
            // through OnChange(IntKey, int).
            FSConfigAdapter.GetInstance().RegisterConfigIntChanged(FSConfigAdapter.IntKey.KEY_SIGNAL_INFO_INT, this);
            FSConfigAdapter.GetInstance().RegisterConfigIntChanged(FSConfigAdapter.IntKey.KEY_AUDIO_LANGUAGE_LIST_INT, this);
            // Both the DVB and the ISDB menu IDs are watched, because UpdateEnableStatus combines
            // the two.
            Singleton<CompSettingEnableChecker>.GetInstance().RegisterEnableChanged(CompSettingEnableChecker.AUDIO_LANGUAGE_DVB_MENU_ID, this);
            Singleton<CompSettingEnableChecker>.GetInstance().RegisterEnableChanged(CompSettingEnableChecker.AUDIO_LANGUAGE_ISDB_MENU_ID, this);
            RegisterAudioChanged();
            // Syncs the enable state once at start, since the listeners only report later changes.
            UpdateEnable();
        }

        private void UnregisterUpdateHandler()
        {
            FSConfigAdapter.GetInstance().UnregisterConfigIntChanged(FSConfigAdapter.IntKey.KEY_SIGNAL_INFO_INT, this);
            FSConfigAdapter.GetInstance().UnregisterConfigIntChanged(FSConfigAdapter.IntKey.KEY_AUDIO_LANGUAGE_LIST_INT, this);
            Singleton<CompSettingEnableChecker>.GetInstance().UnregisterEnableChanged(CompSettingEnableChecker.AUDIO_LANGUAGE_DVB_MENU_ID, this);
            Singleton<CompSettingEnableChecker>.GetInstance().UnregisterEnableChanged(CompSettingEnableChecker.AUDIO_LANGUAGE_ISDB_MENU_ID, this);
            // Clears the signal subscription through the guarded helper, so an exit after
            // OnFocused (already unsubscribed) does nothing extra.
            UnRegisterAudioChanged();
        }

        private void RegisterAudioChanged()
        {
            // Subscribes only when not already subscribed, which keeps Run and OnUnfocused from
            // stacking duplicate subscriptions.
            if(!flagRegisterAudioChanged)
            {
                Singleton<TVSSignalSubscriber>.GetInstance().Subscribe(SignalType.SIG_SI_NO_AUDIO_START, this);
                Singleton<TVSSignalSubscriber>.GetInstance().Subscribe(SignalType.SIG_MAP_SEL_SERVICE_END, this);
                flagRegisterAudioChanged = true;
            }
        }

        private void UnRegisterAudioChanged()
        {
            // Unsubscribes only when a subscription exists, so calls from OnFocused and OnExit in
            // any order stay balanced.
            if(flagRegisterAudioChanged)
            {
                Singleton<TVSSignalSubscriber>.GetInstance().Unsubscribe(SignalType.SIG_SI_NO_AUDIO_START, this);
                Singleton<TVSSignalSubscriber>.GetInstance().Unsubscribe(SignalType.SIG_MAP_SEL_SERVICE_END, this);
                flagRegisterAudioChanged = false;
            }
        }

        public void OnTvsSignalReceived(SignalType signal)
        {
            FSLogger.Info(string.Format("signal: {0}", signal));
            // Only these two signals cause a rebuild. Any other subscribed signal is just logged.
            switch (signal)
            {
                case SignalType.SIG_MAP_SEL_SERVICE_END:
                case SignalType.SIG_SI_NO_AUDIO_START:
                    FSLogger.Error(string.Format("{0} Update All", signal));
                    UpdateAllElements();
                    break;
            }
        }

        public override void OnFocused(Tizen.TV.Service.CoBA.BPI.Element element)
        {
            FSLogger.Debug(string.Format("OnFocused flagRegisterAudioChanged: {0}", this.flagRegisterAudioChanged));
            base.OnFocused(element);
            // While the item has focus, the TV signals no longer rebuild the list. Config and
            // enable notifications still arrive.
            UnRegisterAudioChanged();
        }

        public override void OnUnfocused(Tizen.TV.Service.CoBA.BPI.Element element)
        {
            FSLogger.Debug(string.Format("OnUnfocused flagRegisterAudioChanged: {0}", this.flagRegisterAudioChanged));
            base.OnUnfocused(element);
            // Restores the signal subscription when focus leaves, so track changes are picked up
            // again.
            RegisterAudioChanged();
        }

        public void OnChange(FSConfigAdapter.IntKey key, int changedValue)
        {
            FSLogger.Debug(string.Format("CompSettingAudioLang key: {0} /changedValue: {1}", key, changedValue));
            // The changed value is only logged. Any change to either registered key causes a full
            // rebuild from the source.
            UpdateAllElements();
        }

        private void UpdateAllElements()
        {
            FSLogger.Debug("CompSettingAudioLang UpdateAllElements");

            // In standby nothing is rebuilt and enablement is left as it was.
            if(IsStandByMode())
            {
                FSLogger.Debug("CompSettingAudioLang Skip update stand by powerstate");
                return;
            }

            // The elements are regenerated first, so UpdateEnable applies its status to the new
            // list.
            GenerateElements();
            UpdateEnable();
        }

        private void GenerateElements()
        {
            // Resetting first clears stale entries and sets currentIndex to 0 before the
            // generators run, because they only overwrite it on a match.
            InitilaizeAudioLanguageData();
            GenerateAudioLanguageData();

            // When the source yields no tracks, a single dimmed element labelled with the Unknown
            // language is added. This keeps Elements non-empty, so index 0, the modulo in
            // ToggleAudioLang and the dim check in OnSelected all stay valid.
            if (this.audioLangData.Count == 0)
            {
                AudioLanguageElement.AudioLanguageElementData defalutData = new AudioLanguageElement.AudioLanguageElementData();
                defalutData.index = 0;
                defalutData.languageName = CompSettingCommon.LanguageCodeText(Tizen.TV.Broadcast.TVService.Types.LanguageCode.Unknown);
                defalutData.flagDim = true;

                Element defalutElement = new AudioLanguageElement(this, defalutData, this.settingEnable);
                audioLangData.Add(0, defalutElement);
            }

            // Replaces the base array with a copy of the dictionary values in key order. For
            // example, 3 tracks produce Elements[0..2].
            base.Elements = new Element[this.audioLangData.Count];
            for (int i = 0; i < audioLangData.Count; ++i)
            {
                base.Elements[i] = audioLangData[i];
            }

            FSLogger.Debug(string.Format("audioLangData count: {0}, /current Index: {1}", audioLangData.Count, this.currentIndex));
            // currentIndex is either 0 or a matched index below Count, so this lookup stays in
            // range.
            base.CurrentElement = base.Elements[currentIndex];
        }

        private void InitilaizeAudioLanguageData()
        {
            currentIndex = 0;
            audioLangData.Clear();
        }

        private void GenerateAudioLanguageData()
        {
            int coreAppStatus;
            // A core-app status of 0 selects the TV service API path. Any other value selects the
            // core-app path.
            FSConfigAdapter.GetInstance().GetConfigInt(FSConfigAdapter.IntKey.KEY_CORE_APP_STATUS_INT, out coreAppStatus);
            FSLogger.Debug("coreAppStatus: " + coreAppStatus);
            if (coreAppStatus == 0/*Disable*/)
            {
                GenerateTvServiceAudioLanguageData();
            }
            else
            {
                GenerateCoreAppAudioLanguageData();
            }
        }

        private void GenerateTvServiceAudioLanguageData()
        {
            // The sound profile chosen here is used both for the service lookup and for the AV
            // control, so the track count and the current track come from the same profile.
            Profile profile = CompSettingCommon.CurrentSoundProfie();
            ulong serviceId = CompSettingCommon.CurrentServiceId(profile);
            uint audioLanguageSize = 0;

            using (IServiceDataAux serviceAux = TVServiceAPI.Instance().CreateServiceDataAux(profile))
            {
                serviceAux.SizeOfAudio(serviceId, ref audioLanguageSize);
                FSLogger.Debug(string.Format("audioLanguageSize: {0}", audioLanguageSize));
                // A zero track count leaves the dictionary empty, which triggers the dimmed
                // fallback element in GenerateElements.
                if(audioLanguageSize == 0)
                {
                    return;
                }

                using (IAVControl avControl = TVServiceAPI.Instance().CreateAVControl(profile))
                {
                    LanguageCode currentLanguageCode = LanguageCode.Unknown;
                    int currentLanguageIndex = 0;
                    // Reads the index of the track currently playing. The loop below adopts it
                    // only if it matches one of the generated positions.
                    avControl.GetCurrentAudioInfo(ref currentLanguageCode, ref currentLanguageIndex);
                    FSLogger.Debug(string.Format("languageCode: {0}, /languageIndex: {1}", currentLanguageCode, currentLanguageIndex));

                    // Exactly one entry is added per iteration, so this key always equals i, and
                    // the element index matches the track index passed to SetCurrentAudioByIndex.
                    int audioLangDataIndex = 0;
                    for (uint i = 0; i < audioLanguageSize; ++i)
                    {
                        // The int and the uint are compared as long values, so a negative or
                        // too-large current index never matches and currentIndex stays 0. For
                        // example, an index of 1 with 3 tracks sets currentIndex to 1.
                        if(currentLanguageIndex == i)
                        {
                            currentIndex = currentLanguageIndex;
                        }

                        AudioInformation audioInformation = new AudioInformation();
                        serviceAux.GetAudio(serviceId, i, audioInformation);
                        FSLogger.Info(string.Format("languageCode: {0}", audioInformation.multiSound));
                        FSLogger.Info("audioName: " + audioInformation.audioName);
                        FSLogger.Info("descriptor: " + audioInformation.apdPresentationName); //APD Name
                        FSLogger.Info(string.Format("decodeType: {0}", audioInformation.decodeType));

                        AudioLanguageElement.AudioLanguageElementData data = new AudioLanguageElement.AudioLanguageElementData();
                        data.index = audioLangDataIndex;
                        data.languageCode = (int)audioInformation.multiSound;
                        // The stream's own audio name is preferred. When it is null or empty, the
                        // name is derived from the language code.
                        if(!String.IsNullOrEmpty(audioInformation.audioName))
                        {
                            data.languageName = audioInformation.audioName;
                        }
                        else
                        {
                            data.languageName = CompSettingCommon.LanguageCodeText(audioInformation.multiSound);
                        }
                        data.descriptor = audioInformation.apdPresentationName;
                        // The base format text comes from the decode type. Outside ATSC,
                        // service-feature tags are appended to it below.
                        data.formatName = TvServiceEncodeText(audioInformation.decodeType);

                        // Tags are appended in the fixed order AD, SpS, DE, one for each flag that
                        // is set. For example, a track with audio description and dialogue
                        // enhancement but no spoken subtitles gets "(AD)(DE)" after its format
                        // text.
                        if(!CompSettingCommon.FlagATSC())
                        {
                            if(audioInformation.IsAudioDescription())
                            {
                                if(audioInformation.IsSpokenSubtitles())
                                {
                                    if(audioInformation.IsDialogueEnhancement())
                                    {
                                        data.formatName += "(" + "AD" + ")" + "(" + "SpS" + ")" + "(" + "DE" + ")";
                                    }
                                    else
                                    {
                                        data.formatName += "(" + "AD" + ")" + "(" + "SpS" + ")";
                                    }
                                }
                                else
                                {
                                    if(audioInformation.IsDialogueEnhancement())
                                    {
                                        data.formatName += "(" + "AD" + ")" + "(" + "DE" + ")";
                                    }
                                    else
                                    {
                                        data.formatName += "(" + "AD" + ")";
                                    }
                                }
                            }
                            else if(audioInformation.IsSpokenSubtitles())
                            {
                                if(audioInformation.IsDialogueEnhancement())
                                {
                                    data.formatName += "(" + "SpS" + ")" + "(" + "DE" + ")";
                                }
                                else
                                {
                                    data.formatName += "(" + "SpS" + ")";
                                }
                            }
                            else if(audioInformation.IsDialogueEnhancement())
                            {
                                data.formatName += "(" + "DE" + ")";
                            }
                        }

                        // Every element is created with the component's current settingEnable
                        // value.
                        Element elem = new AudioLanguageElement(this, data, this.settingEnable);
                        audioLangData.Add(audioLangDataIndex++, elem);
                    }
                }
            }
        }

        private void GenerateCoreAppAudioLanguageData()
        {
            int audioLangDataIndex = 0;
            // Core-app path: the track count, codes and encodings all come from
            // ServiceElementData, and the current selection comes from config.
            int sizeOfAudioLanguage = ServiceElementData.GetSizeOfAudioLanguageList();
            FSLogger.Debug("sizeOfAudioLanguage: " + sizeOfAudioLanguage);
            int currentAudioLanguageIndex;
            FSConfigAdapter.GetInstance().GetConfigInt(FSConfigAdapter.IntKey.KEY_AUDIO_LANGUAGE_INDEX_INT, out currentAudioLanguageIndex);
            FSLogger.Debug("currentAudioLanguageIndex: " + currentAudioLanguageIndex);
            // As in the TV service path, currentIndex changes only if the stored index falls
            // within 0..size-1. Otherwise it stays 0.
            for (int i = 0; i < sizeOfAudioLanguage; ++i)
            {
                if(currentAudioLanguageIndex == i)
                {
                    currentIndex = i;
                }

                int audioLanguage = ServiceElementData.GetAudioLanguageCode(i);
                // The raw integer code is stored as the element's languageCode. The LanguageCode
                // conversion is used only to produce the display name.
                LanguageCode languageCode = MultipleString.MultipleSound((uint)audioLanguage);
                FSLogger.Debug("audioLanguageCode: " + audioLanguage + " /languageCode: " + languageCode);

                AudioLanguageElement.AudioLanguageElementData data = new AudioLanguageElement.AudioLanguageElementData();
                data.index = audioLangDataIndex;
                data.languageCode = audioLanguage;
                data.languageName = CompSettingCommon.LanguageCodeText(languageCode);
                // Only the format name is set here. No descriptor is filled in and no AD/SpS/DE
                // tags are added on this path.
                data.formatName = CoreAppServiceEncodeText(ServiceElementData.GetAudioEncodingType(i));

                Element elem = new AudioLanguageElement(this, data, this.settingEnable);
                audioLangData.Add(audioLangDataIndex++, elem);
            }
        }

        private void ToggleAudioLang()
        {
            // Pre-increments, then wraps with the modulo. With 3 tracks, index 2 becomes 3 % 3 =
            // 0. With the single fallback element, the index stays 0. The count is never zero
            // here, because GenerateElements always leaves at least one entry.
            currentIndex = ++currentIndex % audioLangData.Count;
            FSLogger.Debug("currentIndex: " + currentIndex);
            int coreAppStatus;
            FSConfigAdapter.GetInstance().GetConfigInt(FSConfigAdapter.IntKey.KEY_CORE_APP_STATUS_INT, out coreAppStatus);
            FSLogger.Debug("coreAppStatus: " + coreAppStatus);
            // The new index is written back to the same source that built the list: the AV control
            // on the TV service path, or the audio language index config key otherwise.
            if (coreAppStatus == 0/*Disable*/)
            {
                using (IAVControl avControl = TVServiceAPI.Instance().CreateAVControl(CompSettingCommon.CurrentSoundProfie()))
                {
                    avControl.SetCurrentAudioByIndex(currentIndex);
                }
            }
            else
            {
                FSConfigAdapter.GetInstance().SetConfigInt(FSConfigAdapter.IntKey.KEY_AUDIO_LANGUAGE_INDEX_INT, currentIndex);
            }
        }

        private string TvServiceEncodeText(Tizen.TV.Broadcast.TVService.Types.AudioEncodeType code)
        {
            // Maps each TV service encode type to a display label, and several types share a
            // label. Unsupported and any unlisted type both show Unknown, with unlisted types also
            // logged as errors.
            switch (code)
            {
                case Tizen.TV.Broadcast.TVService.Types.AudioEncodeType.Mpeg:
                    return ResourceAudioLang.Text(ResourceAudioLang.TextType.MPEG2);
                case Tizen.TV.Broadcast.TVService.Types.AudioEncodeType.Ac3:
                    return ResourceAudioLang.Text(ResourceAudioLang.TextType.AC3);
                case Tizen.TV.Broadcast.TVService.Types.AudioEncodeType.Ac3Plus:
                    return ResourceAudioLang.Text(ResourceAudioLang.TextType.EnhancedAC3);
                case Tizen.TV.Broadcast.TVService.Types.AudioEncodeType.Ac3pMaa:
                    return ResourceAudioLang.Text(ResourceAudioLang.TextType.EnhancedAC3);
                case Tizen.TV.Broadcast.TVService.Types.AudioEncodeType.PcmS16Le:
                    return ResourceAudioLang.Text(ResourceAudioLang.TextType.PCM);
                case Tizen.TV.Broadcast.TVService.Types.AudioEncodeType.Ac3P51:
                    return ResourceAudioLang.Text(ResourceAudioLang.TextType.EnhancedAC3_5_1);
                case Tizen.TV.Broadcast.TVService.Types.AudioEncodeType.AacP51:
                    return ResourceAudioLang.Text(ResourceAudioLang.TextType.HE_AAC5_1);
                case Tizen.TV.Broadcast.TVService.Types.AudioEncodeType.Dts:
                    return ResourceAudioLang.Text(ResourceAudioLang.TextType.DTS);
                case Tizen.TV.Broadcast.TVService.Types.AudioEncodeType.DtsLbr:
                    return ResourceAudioLang.Text(ResourceAudioLang.TextType.DTSHD_LBR);
                case Tizen.TV.Broadcast.TVService.Types.AudioEncodeType.DtsHdHr:
                    return ResourceAudioLang.Text(ResourceAudioLang.TextType.DTSHD);
                case Tizen.TV.Broadcast.TVService.Types.AudioEncodeType.DtsHdMa:
                    return ResourceAudioLang.Text(ResourceAudioLang.TextType.DTSHD);
                case Tizen.TV.Broadcast.TVService.Types.AudioEncodeType.DtsMonoM6:
                    return ResourceAudioLang.Text(ResourceAudioLang.TextType.DTS);
                case Tizen.TV.Broadcast.TVService.Types.AudioEncodeType.DtsP51:
                    return ResourceAudioLang.Text(ResourceAudioLang.TextType.DTS);
                case Tizen.TV.Broadcast.TVService.Types.AudioEncodeType.DtsExDtsEs:
                    return ResourceAudioLang.Text(ResourceAudioLang.TextType.DTS);
                case Tizen.TV.Broadcast.TVService.Types.AudioEncodeType.DtsHdMaT2:
                    return ResourceAudioLang.Text(ResourceAudioLang.TextType.DTSHD);
                case Tizen.TV.Broadcast.TVService.Types.AudioEncodeType.DtsM8:
                    return ResourceAudioLang.Text(ResourceAudioLang.TextType.DTS);
                case Tizen.TV.Broadcast.TVService.Types.AudioEncodeType.DtsXP2:
                    return ResourceAudioLang.Text(ResourceAudioLang.TextType.DTS);
                case Tizen.TV.Broadcast.TVService.Types.AudioEncodeType.Flac:
                    return ResourceAudioLang.Text(ResourceAudioLang.TextType.FLAC);
                case Tizen.TV.Broadcast.TVService.Types.AudioEncodeType.Aac:
                    return ResourceAudioLang.Text(ResourceAudioLang.TextType.AAC);
                case Tizen.TV.Broadcast.TVService.Types.AudioEncodeType.AacP:
                    return ResourceAudioLang.Text(ResourceAudioLang.TextType.HE_AAC);
                case Tizen.TV.Broadcast.TVService.Types.AudioEncodeType.AacMainLevel:
                    return ResourceAudioLang.Text(ResourceAudioLang.TextType.AAC);
                case Tizen.TV.Broadcast.TVService.Types.AudioEncodeType.AacLcLevel:
                    return ResourceAudioLang.Text(ResourceAudioLang.TextType.AAC);
                case Tizen.TV.Broadcast.TVService.Types.AudioEncodeType.Dra:
                    return ResourceAudioLang.Text(ResourceAudioLang.TextType.DRA);
                case Tizen.TV.Broadcast.TVService.Types.AudioEncodeType.Ac4:
                    return ResourceAudioLang.Text(ResourceAudioLang.TextType.AC4);
                case Tizen.TV.Broadcast.TVService.Types.AudioEncodeType.MpegH:
                    return ResourceAudioLang.Text(ResourceAudioLang.TextType.MPEGH);
                case Tizen.TV.Broadcast.TVService.Types.AudioEncodeType.Opus:
                    return ResourceAudioLang.Text(ResourceAudioLang.TextType.OPUS);
                case Tizen.TV.Broadcast.TVService.Types.AudioEncodeType.Vorbis:
                    return ResourceAudioLang.Text(ResourceAudioLang.TextType.VORBIS);
                case Tizen.TV.Broadcast.TVService.Types.AudioEncodeType.Unsupported:
                    return ResourceAudioLang.Text(ResourceAudioLang.TextType.Unknown);
                default:
                    FSLogger.Error("Wrong encode type: " + code);
                    return ResourceAudioLang.Text(ResourceAudioLang.TextType.Unknown);
            }
        }

        private string CoreAppServiceEncodeText(AudioEncodingType type)
        {
            FSLogger.Error("type: " + type);
            // Only AC3 and MPEG have their own labels. Any other encoding type is logged and shown
            // with the AC3 label.
            switch (type)
            {
                case AudioEncodingType.AC3:
                    return ResourceAudioLang.Text(ResourceAudioLang.TextType.AC3);
                case AudioEncodingType.MPEG:
                    return ResourceAudioLang.Text(ResourceAudioLang.TextType.MPEG2);
                default:
                    FSLogger.Error("Wrong index: " + type);
                    return ResourceAudioLang.Text(ResourceAudioLang.TextType.AC3);
            }
        }

        public override void UpdateEnable()
        {
            // Asks the checker to recompute both menu IDs before UpdateEnableStatus reads their
            // cached flags, so it sees fresh values.
            Singleton<CompSettingEnableChecker>.GetInstance().UpdateMenuEnable(CompSettingEnableChecker.AUDIO_LANGUAGE_DVB_MENU_ID);
            Singleton<CompSettingEnableChecker>.GetInstance().UpdateMenuEnable(CompSettingEnableChecker.AUDIO_LANGUAGE_ISDB_MENU_ID);
            UpdateEnableStatus();
        }

        /// <summary>
        /// Enable listener callback. It only recomputes enablement from the cached flags and does
        /// not rebuild the track list.
        /// </summary>
        public void OnChange(String key, bool changedValue)
        {
            FSLogger.Debug(string.Format("key: {0}, changedValue: {1}", key, changedValue));
            UpdateEnableStatus();
        }

        private void UpdateEnableStatus()
        {
            bool flagdvbMenuEnable;
            Singleton<CompSettingEnableChecker>.GetInstance().FlagMenuEnableCache(CompSettingEnableChecker.AUDIO_LANGUAGE_DVB_MENU_ID, out flagdvbMenuEnable);

            bool flagisdbMenuEnable;
            Singleton<CompSettingEnableChecker>.GetInstance().FlagMenuEnableCache(CompSettingEnableChecker.AUDIO_LANGUAGE_ISDB_MENU_ID, out flagisdbMenuEnable);

            // The setting is enabled only when both the DVB and the ISDB menu flags are true. If
            // either one is false, it is disabled.
            var flagEnable = flagdvbMenuEnable && flagisdbMenuEnable;
            FSLogger.Debug(string.Format("flagEnable: {0}, dvbMenuEnable: {1}, isdbMenuEnable: {2}", flagEnable, flagdvbMenuEnable, flagisdbMenuEnable));

            SetEnableStatus(flagEnable);
        }
    }
}
