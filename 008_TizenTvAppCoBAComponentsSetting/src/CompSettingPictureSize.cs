/*
 * A quick-setting component that shows the active picture size as one of up to three elements and,
 * when selected, switches to the next allowed size. Allowed sizes and the current size come from
 * config keys while a video player app is in the foreground, and from a TV service video control
 * otherwise. Run registers config, enable-checker and TV-signal listeners, and OnExit removes
 * them. Each change notification rebuilds the element list through GenerateElements and then
 * refreshes the enable state. The TV picture-size signal is dropped while an element has focus and
 * taken back when focus leaves, guarded by a flag.
 */
using System;
using System.Collections.Generic;
using Tizen.TV.Broadcast.TVService;
using Tizen.TV.Broadcast.TVService.API.Interface;
using Tizen.TV.Broadcast.TVService.Types;
using Tizen.TV.Service.CoBA.BPI;
using Tizen.TV.Service.CoBA.Common;
using Tizen.TV.Service.CoBA.Core;
using Tizen.TV.Service.CoBA.Core.Manager;

namespace Tizen.Tv.App.CoBA.Components.Setting
{
    /// <summary>
    /// The config, signal and enable listener interfaces are served by the OnChange overloads and
    /// OnTvsSignalReceived below, and each of them ends in a rebuild or an enable update.
    /// </summary>
    public sealed class CompSettingPictureSize : CompSettingAcceleratorBase,
        IConfigIntListener, IConfigStrListener, ITvsSignalListener, IEnableListener
    {
        public static readonly string CLASS_ID = "s/setting.layer.picturesize";

        /// <summary>
        /// Keys run 0..Count-1 in enum order over the enabled sizes only, so the dictionary works
        /// as a list whose positions match Elements and currentIndex.
        /// </summary>
        private Dictionary<int, PictureSizeData> pictureSizeData = new Dictionary<int, PictureSizeData>();
        /// <summary>
        /// The three maps below always hold all three PictureSize values, so indexer reads on them
        /// never miss a key.
        /// </summary>
        private Dictionary<PictureSize, ResourcePictureSize.UIType> pictureSizeUiData = new Dictionary<PictureSize, ResourcePictureSize.UIType>();
        /// <summary>
        /// Reset to all-true at the start of every rebuild, then narrowed by the player's JSON list
        /// or by the TV service checks.
        /// </summary>
        private Dictionary<PictureSize, bool> pictureSizeEnableData = new Dictionary<PictureSize, bool>();
        private Dictionary<PictureSize, string> pictureSizePayloadData = new Dictionary<PictureSize, string>();
        /// <summary>
        /// Position in Elements and pictureSizeData of the size in effect; it falls back to 0 when
        /// the current size is not among the enabled ones.
        /// </summary>
        private int currentIndex = 0;
        /// <summary>
        /// Keeps Subscribe and Unsubscribe paired, so repeated focus changes never subscribe twice
        /// or unsubscribe when not subscribed.
        /// </summary>
        private bool flagRegisterPictureSizeChanged = false;

        public CompSettingPictureSize(Component parent, string instanceId)
            : base(parent, CLASS_ID, instanceId)
        {
            // The maps must be filled before GenerateElements, which reads the enable map with its
            // indexer and builds elements from the UI map.
            InitializePictureSizeUiData();
            InitializePictureSizePayloadData();
            InitializePictureSizeEnableData();
            GenerateElements();
        }

        public override void Run(int syncCount = 0)
        {
            base.Run(syncCount);
            // Listeners are attached only after the base run, and they fire only on later changes.
            RegisterUpdateHandler();
        }

        public override void OnExit()
        {
            base.OnExit();
            UnregisterUpdateHandler();
        }

        private void RegisterUpdateHandler()
        {
            FSLogger.Debug();
            FSConfigAdapter.GetInstance().RegisterConfigIntChanged(FSConfigAdapter.IntKey.PICTURE_SIZE, this);
            FSConfigAdapter.GetInstance().RegisterConfigIntChanged(FSConfigAdapter.IntKey.PLAYER_PICTURE_SIZE, this);
            FSConfigAdapter.GetInstance().RegisterConfigStrChanged(FSConfigAdapter.StrKey.PLAYER_SIZE_CONTROLL_LIST, this);
            FSConfigAdapter.GetInstance().RegisterConfigStrChanged(FSConfigAdapter.StrKey.PLAYER_PICTURE_SIZE_GET, this);
            Singleton<CompSettingEnableChecker>.GetInstance().RegisterEnableChanged(CompSettingEnableChecker.PICTURE_SIZE_MENU_ID, this);
            // Guarded by the flag, so a Run while already subscribed adds nothing; UpdateEnable
            // then pulls the current enable state at once.
            RegisterPicutreSizeChanged();
            UpdateEnable();
        }

        private void UnregisterUpdateHandler()
        {
            FSLogger.Debug();
            FSConfigAdapter.GetInstance().UnregisterConfigIntChanged(FSConfigAdapter.IntKey.PICTURE_SIZE, this);
            FSConfigAdapter.GetInstance().UnregisterConfigIntChanged(FSConfigAdapter.IntKey.PLAYER_PICTURE_SIZE, this);
            FSConfigAdapter.GetInstance().UnregisterConfigStrChanged(FSConfigAdapter.StrKey.PLAYER_SIZE_CONTROLL_LIST, this);
            FSConfigAdapter.GetInstance().UnregisterConfigStrChanged(FSConfigAdapter.StrKey.PLAYER_PICTURE_SIZE_GET, this);
            Singleton<CompSettingEnableChecker>.GetInstance().UnregisterEnableChanged(CompSettingEnableChecker.PICTURE_SIZE_MENU_ID, this);

            // Does nothing if focus had already dropped the signal subscription.
            UnRegisterPictureSizeChanged();
        }

        private void RegisterPicutreSizeChanged()
        {
            if (!flagRegisterPictureSizeChanged)
            {
                Singleton<TVSSignalSubscriber>.GetInstance().Subscribe(SignalType.PICTURE_SIZE_CHANGED, this);
                flagRegisterPictureSizeChanged = true;
            }
        }

        private void UnRegisterPictureSizeChanged()
        {
            if (flagRegisterPictureSizeChanged)
            {
                Singleton<TVSSignalSubscriber>.GetInstance().Unsubscribe(SignalType.PICTURE_SIZE_CHANGED, this);
                flagRegisterPictureSizeChanged = false;
            }
        }

        public override void OnFocused(Element element)
        {
            FSLogger.Debug("OnFocused flagRegisterPictureSizeChanged: " + flagRegisterPictureSizeChanged);

            base.OnFocused(element);
            // While an element is focused, TV picture-size signals do not rebuild the elements;
            // config-key changes still do.
            UnRegisterPictureSizeChanged();
        }

        public override void OnUnfocused(Element element)
        {
            FSLogger.Debug("OnUnfocused flagRegisterPictureSizeChanged: " + flagRegisterPictureSizeChanged);

            base.OnUnfocused(element);
            // Resubscribes only if focus had unsubscribed.
            RegisterPicutreSizeChanged();
        }

        public override void UpdateByOnShow()
        {
            FSLogger.Debug();
            base.UpdateByOnShow();
            // Each show rebuilds the list, so allowed sizes and the current size are read fresh.
            UpdateCurrentElement();
        }

        public void OnTvsSignalReceived(SignalType signal)
        {
            switch (signal)
            {
                case SignalType.PICTURE_SIZE_CHANGED:
                    // Any other signal type is ignored.
                    UpdateCurrentElement();
                    break;
            }
        }

        public void OnChange(FSConfigAdapter.IntKey key, int changedValue)
        {
            FSLogger.Debug(string.Format("key: {0} /changedValue: {1}", key, changedValue));
            // Whatever the key or value, the whole list is rebuilt; changedValue is only logged.
            UpdateCurrentElement();
        }

        public void OnChange(FSConfigAdapter.StrKey key, string changedValue)
        {
            FSLogger.Debug(string.Format("key: {0} /changedValue: {1}", key, changedValue));
            UpdateCurrentElement();
        }

        private void ToggleCurrentElement()
        {
            TogglePictureSize();
            // TogglePictureSize has already moved currentIndex and applied the size, so only the
            // focus target changes here, with no rebuild; with three elements, index 2 wraps to 0.
            CurrentElement = Elements[currentIndex];
            UpdateItem();
        }

        private void UpdateCurrentElement()
        {
            // New elements take the base settingEnable flag, and UpdateEnable then sets the real
            // status from the enable checker.
            GenerateElements();
            UpdateEnable();
        }

        public static Component Alloc(Component parent, string instanceId)
        {
            return new CompSettingPictureSize(parent, instanceId);
        }

        public override string VoiceSelectCommandSid()
        {
            return "COM_SID_PICTURE_SIZE";
        }

        public override void OnSelected(Element element)
        {
            base.OnSelected(element);

            // When the disable notice is shown, the size is not changed and no KPI event is sent.
            if (PictureSizeCommon.ShowDisableInfomation())
            {
                return;
            }

            ToggleCurrentElement();
            KPIManager.SendSelect(this);
        }
        /// <summary>
        /// Queries the current size on every call; a value outside the three enum members logs an
        /// error and returns "n".
        /// </summary>
        public override string AcceleratorInfo()
        {
            PictureSize pictureSize = CurrentPictureSize();
            switch (pictureSize)
            {
                case PictureSize.Custom:
                    return "PS_Custom";
                case PictureSize.Ratio16x9:
                    return "PS_16:9";
                case PictureSize.Ratio4x3:
                    return "PS_4:3";
                default:
                    FSLogger.Error("Wrong Type: " + pictureSize);
                    return "n";
            }
        }

        private void InitializePictureSizeUiData()
        {
            pictureSizeUiData.Add(PictureSize.Ratio16x9, ResourcePictureSize.UIType.Ratio16to9);
            pictureSizeUiData.Add(PictureSize.Custom, ResourcePictureSize.UIType.Custom);
            pictureSizeUiData.Add(PictureSize.Ratio4x3, ResourcePictureSize.UIType.Ratio4to3);
        }

        private void InitializePictureSizePayloadData()
        {
            pictureSizePayloadData.Add(PictureSize.Ratio16x9, "set_16_9");
            pictureSizePayloadData.Add(PictureSize.Custom, "set_custom");
            pictureSizePayloadData.Add(PictureSize.Ratio4x3, "set_4_3");
        }

        private void InitializePictureSizeEnableData()
        {
            pictureSizeEnableData[PictureSize.Ratio16x9] = true;
            pictureSizeEnableData[PictureSize.Custom] = true;
            pictureSizeEnableData[PictureSize.Ratio4x3] = true;
        }

        /// <summary>
        /// Rebuilds Elements from scratch: it resets the flags, narrows them by source, lists the
        /// enabled sizes in enum order, adds a fallback when none is left, then points currentIndex
        /// at the active size.
        /// </summary>
        private void GenerateElements()
        {
            currentIndex = 0;
            pictureSizeData.Clear();
            int cycle = 0;
            // Starting from all-enabled means a size disabled in an earlier rebuild comes back if
            // the source no longer disables it.
            InitializePictureSizeEnableData();

            try
            {
                // Only the exact value "disable" turns a size off; missing keys or other values
                // leave it on, so {"4:3":"disable"} keeps 16:9 and custom.
                if (IsVideoPlayerForeground())
                {
                    string videoPictureSizeList = null;
                    FSConfigAdapter.GetInstance().GetConfigStr(FSConfigAdapter.StrKey.PLAYER_SIZE_CONTROLL_LIST, out videoPictureSizeList);
                    FSLogger.Debug("videoPictureSizeList: " + videoPictureSizeList);
                    if (!string.IsNullOrEmpty(videoPictureSizeList))
                    {
                        Newtonsoft.Json.Linq.JObject obj = Newtonsoft.Json.Linq.JObject.Parse(videoPictureSizeList);
                        if (obj["16:9"]?.ToString() == "disable")
                        {
                            pictureSizeEnableData[PictureSize.Ratio16x9] = false;
                        }
                        if (obj["4:3"]?.ToString() == "disable")
                        {
                            pictureSizeEnableData[PictureSize.Ratio4x3] = false;
                        }
                        if (obj["custom"]?.ToString() == "disable")
                        {
                            pictureSizeEnableData[PictureSize.Custom] = false;
                        }
                    }
                }
                else
                {
                    // Each enum value is cast by number to PictureSizeType and checked; enable
                    // starts true and the service may clear it through the ref.
                    using (var videoControl = TVServiceAPI.Instance().CreateVideoControl(Profile.CHANNEL_CTRL))
                    {
                        foreach (PictureSize pictureSize in Enum.GetValues(typeof(PictureSize)))
                        {
                            bool enable = true;
                            videoControl.CheckPictureSize((PictureSizeType)pictureSize, ref enable);
                            FSLogger.Debug(string.Format("TVS picturesize: {0}, enable: {1} ", pictureSize, enable));
                            pictureSizeEnableData[pictureSize] = enable;
                        }
                    }
                }
            }
            catch (Exception e)
            {
                // A parse or service failure leaves flags set before the throw, and all others
                // stay true from the reset.
                FSLogger.Exception(e);
            }

            // Enum.GetValues yields Ratio16x9, Custom, Ratio4x3 (values 0, 2, 3); with Custom
            // disabled the result is {0: 16x9, 1: 4x3}.
            foreach (PictureSize pictureSize in Enum.GetValues(typeof(PictureSize)))
            {
                if (!pictureSizeEnableData[pictureSize])
                {
                    FSLogger.Debug(string.Format("{0} is disabled", pictureSize));
                    continue;
                }

                PictureSizeData data;
                data.pictureSize = pictureSize;
                data.element = ElementByPictureSize(pictureSize);
                pictureSizeData.Add(cycle++, data);
            }

            // Guarantees at least one entry, so Elements[currentIndex] and the modulo in
            // TogglePictureSize never meet an empty list.
            if (pictureSizeData.Count == 0)
            {
                FSLogger.Error("pictureSizeData can not be empty! check TVS or MMPlayer");
                PictureSizeData data;
                data.pictureSize = PictureSize.Ratio16x9;
                data.element = ElementByPictureSize(PictureSize.Ratio16x9);
                pictureSizeData.Add(cycle++, data);
            }

            // If the active size matches no entry, currentIndex keeps the 0 set at the top.
            PictureSize localPictureSize = CurrentPictureSize();
            Elements = new Element[pictureSizeData.Count];
            for (int cycle1 = 0; cycle1 < pictureSizeData.Count; ++cycle1)
            {
                Elements[cycle1] = pictureSizeData[cycle1].element;
                if (localPictureSize == pictureSizeData[cycle1].pictureSize)
                {
                    currentIndex = cycle1;
                }
            }
            CurrentElement = Elements[currentIndex];
        }

        private Element ElementByPictureSize(PictureSize pictureSize)
        {
            if (pictureSizeUiData.ContainsKey(pictureSize))
            {
                // Elements are created with the base settingEnable flag, not the per-size enable
                // data.
                return new PictureSizeElement(this, pictureSizeUiData[pictureSize], settingEnable);
            }

            FSLogger.Debug("Wrong Picture Size: " + pictureSize);
            // Any size without a UI mapping is shown with the 16:9 visuals.
            return new PictureSizeElement(this, ResourcePictureSize.UIType.Ratio16to9, settingEnable);
        }

        /// <summary>
        /// Returns Ratio16x9 unless a read succeeds; the player branch casts the config int
        /// directly, so an unlisted number passes through unchanged.
        /// </summary>
        private PictureSize CurrentPictureSize()
        {
            PictureSize pictureSize = PictureSize.Ratio16x9;
            using (new CheckDeadlock("TVServiceAPI: GetPictureSize"))
            {
                try
                {
                    if (IsVideoPlayerForeground())
                    {
                        int pictureSizeType;
                        FSConfigAdapter.GetInstance().GetConfigInt(FSConfigAdapter.IntKey.PLAYER_PICTURE_SIZE_TYPE, out pictureSizeType);
                        pictureSize = (PictureSize)pictureSizeType;
                        FSLogger.Debug(string.Format("MM pictureSizeType: {0} /pictureSize: {1}", pictureSizeType, pictureSize));
                    }
                    else
                    {
                        FSLogger.Debug("Get Information Start");
                        // The TV read runs under FSTimeoutCall with a limit of 5000; a false
                        // result only logs, and pictureSize keeps whatever the callback had
                        // written by then.
                        if (!FSTimeoutCall.Run<object>(state =>
                        {
                            using (var videoControl = TVServiceAPI.Instance().CreateVideoControl(Profile.CHANNEL_CTRL))
                            {
                                // The ref starts at PICTURE_SIZE_NUM_CONTENTS, so if the service
                                // leaves it unchanged, that number is cast into pictureSize.
                                var pictureSizeType = PictureSizeType.PICTURE_SIZE_NUM_CONTENTS;
                                videoControl.GetPictureSize(ref pictureSizeType);
                                pictureSize = (PictureSize)pictureSizeType;
                                FSLogger.Debug(string.Format("TVS pictureSizeType: {0} /pictureSize: {1}", pictureSizeType, pictureSize));
                            }
                        }, null, 5000))
                        {
                            FSLogger.Error("Cannot get picture size from GetPictureSize!!");
                        }
                    }
                }
                catch (Exception e)
                {
                    FSLogger.Exception(e);
                }
            }

            FSLogger.Debug(string.Format("Marlo TVS pictureSizeType: pictureSize: {0}", pictureSize));
            return pictureSize;
        }

        private void TogglePictureSize()
        {
            // Wraps through the enabled list: with Count 3, index 2 becomes 0; with Count 1 it
            // stays 0 and the same size is set again.
            currentIndex = (currentIndex + 1) % pictureSizeData.Count;
            SetPictureSize(pictureSizeData[currentIndex].pictureSize);
        }

        private bool IsVideoPlayerForeground()
        {
            // Either of the two player apps counts as the video-player case, which switches both
            // reading and writing of the size to config keys.
            bool isVideoPlayerForeground = CommonApp.IsForeground("org.tizen.video-player-tv");
            bool isMyContentVideoPlayerForeground = CommonApp.IsForeground("org.tizen.mycontent-video-player-tv");
            FSLogger.Debug(string.Format("isVideoPlayerForeground: {0} /isMyContentVideoPlayerForeground: {1}", isVideoPlayerForeground, isMyContentVideoPlayerForeground));
            if (isVideoPlayerForeground || isMyContentVideoPlayerForeground)
            {
                return true;
            }

            return false;
        }

        private void SetPictureSize(PictureSize pictureSize)
        {
            FSLogger.Debug("Set pictureSize: " + pictureSize);

            bool isVideoPlayerForeground = IsVideoPlayerForeground();

            if (isVideoPlayerForeground)
            {
                // Every enum value has a payload, so this lookup cannot miss; the value goes to
                // the PLAYER_SIZE_CONTROLL key, not to the key read back.
                string sizeControlValue = pictureSizePayloadData[pictureSize];

                FSLogger.Debug("Set sizeControlValue: " + sizeControlValue);
                FSConfigAdapter.GetInstance().SetConfigStr(FSConfigAdapter.StrKey.PLAYER_SIZE_CONTROLL, sizeControlValue);
            }
            else
            {
                try
                {
                    // Depends on PictureSize values matching PictureSizeType numbers, as the reads
                    // in this class do too.
                    PictureSizeType pictureSizeType = (PictureSizeType)pictureSize;
                    FSLogger.Debug(string.Format("TVS pictureSizeType: {0}", pictureSizeType));
                    using (var videoControl = TVServiceAPI.Instance().CreateVideoControl(Profile.CHANNEL_CTRL))
                    {
                        videoControl.SetPictureSize(pictureSizeType, true);
                    }
                }
                catch (Exception e)
                {
                    FSLogger.Exception(e);
                }
            }
        }

        public override void UpdateEnable()
        {
            // The cache is refreshed first, so the flag read next reflects the current state.
            Singleton<CompSettingEnableChecker>.GetInstance().UpdateMenuEnable(CompSettingEnableChecker.PICTURE_SIZE_MENU_ID);
            bool enable;
            Singleton<CompSettingEnableChecker>.GetInstance().FlagMenuEnableCache(CompSettingEnableChecker.PICTURE_SIZE_MENU_ID, out enable);
            SetEnableStatus(enable);
        }

        /// <summary>
        /// The enable checker's value is applied as given, with no recompute and no rebuild.
        /// </summary>
        public void OnChange(String key, bool changedValue)
        {
            FSLogger.Debug(string.Format("key: {0}, changedValue: {1}", key, changedValue));
            SetEnableStatus(changedValue);
        }

        /// <summary>
        /// Values mirror PictureSizeType numbers, since casts use them both ways; 1 has no member,
        /// so it gets no element.
        /// </summary>
        private enum PictureSize
        {
            Ratio16x9 = 0, /**< 16x9*/
            Custom = 2, /**< custom: When its value is set as PICTURE_SIZE_CUSTOM, it uses values that were set by users. */
            Ratio4x3 = 3, /**< 4x3*/
        }

        /// <summary>
        /// Pairs a size with the element built for it, so a list position maps back to the size to
        /// apply.
        /// </summary>
        private struct PictureSizeData
        {
            public PictureSize pictureSize;
            public Element element;
        }
    }


    /*
     * PictureSize Element
     */
    internal sealed class PictureSizeElement : SettingAcceleratorElementBase
    {
        private ResourcePictureSize.UIType uiType;
        private bool flagDim = false;


        public PictureSizeElement(Component parent, ResourcePictureSize.UIType type, bool enable) : base(parent)
        {
            FSLogger.Debug(string.Format("UIType: {0}, enable: {1}", type, enable));
            // The single menu item starts with the same enable state as the element.
            Menu = new List<MenuItem>() { new PictureSizeMenuItem(this, enable) };
            uiType = type;
            // Dimmed exactly when disabled; the look follows only at the next Update.
            flagDim = !enable;
        }

        public override void Update()
        {
            // UIJson is rebuilt from uiType and flagDim, so enable changes show only after Update
            // runs.
            UIJson = ResourcePictureSize.Data(uiType, flagDim);
            FSLogger.Debug("UIJson: " + UIJson);
        }

        public override void UpdateEnable(bool enable)
        {
            UpdateMenu(enable);
            // The menu and the dim flag change together so the item and the element's look agree.
            flagDim = !enable;
        }
    }

    /*
     * PictureSize MenuItem
     */
    public sealed class PictureSizeMenuItem : CompSettingMenuBase
    {
        /// <summary>
        /// The owning element, reported together with this item in the KPI select event.
        /// </summary>
        Element parent;

        public PictureSizeMenuItem(Element parent, bool enable)
        {
            this.parent = parent;
            ID = "PictureSizeSetting";
            Enable = enable;
        }

        public override void Update()
        {
            // Update title
            Title = ResourcePictureSize.Text(ResourcePictureSize.TextType.GotoPictureSetup);
        }

        public override string VoiceMenuCommandSid()
        {
            return "TV_SID_GO_TO_PICTURE_SETUP";
        }

        public override void OnSelected()
        {
            base.OnSelected();
            KPIManager.SendMenuSelect(this, parent);

            // When enabled, it opens the setting app in "picturesize-mode"; otherwise it only
            // shows the disable notice.
            if (Enable)
            {
                CompSettingCommon.LaunchSettingApp("picturesize-mode", CompSettingCommon.RelocateType.None);
            }
            else
            {
                PictureSizeCommon.ShowDisableInfomation();
            }
        }
    }
}
