/*
 * Offers the color space setting as one element per supported mode: Auto and Native, plus Custom
 * when SETTING_COLOR_SPACE_SUPPORT is true. colorSpaceUiTypeData maps each supported mode to its
 * UI type. GenerateElements numbers those modes 0..n-1 in colorSpaceData and builds Elements in
 * the same order, so one index names both an element and a mode. Selecting steps currentIndex to
 * the next mode and sends that mode to Avocd, then SetCurrentElement re-derives the index from
 * CurrentColorSpace. Picture-mode changes, cached-program signals and showing the layer rebuild
 * the elements and re-select the current one.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using Tizen.TV.Service.CoBA.Core;
using Tizen.TV.Service.CoBA.Common;
using Tizen.TV.Service.CoBA.Core.Manager;
using Tizen.TV.Service.CoBA.BPI;
using Tizen.TV.Broadcast.TVService.Types;
using Tizen.TV.System.Avoc;
using LibavocEnum = Tizen.TV.System.Avoc.LibavocEnum;

namespace Tizen.Tv.App.CoBA.Components.Setting
{
    public sealed partial class CompSettingColorSpace : CompSettingAcceleratorBase, IEnableListener, ITvsSignalListener
    {
        public static readonly string CLASS_ID = "s/setting.layer.colorspace";
        /// <summary>
        /// ToggleColorSpaceMode passes these numeric values to Avocd.AvocSetColorSpace, so they are
        /// not contiguous indexes; colorSpaceData supplies the index-to-mode mapping.
        /// </summary>
        enum ColorSpaceMode { Auto = 0, Native = 1, Custom = 4 }
        private const int INVALID_INDEX = -1;
        /// <summary>
        /// Serves as the index into Elements and the key into colorSpaceData. GenerateElements
        /// resets it to 0, and SetCurrentElement sets it from the current mode.
        /// </summary>
        private int currentIndex = 0;
        private Dictionary<ColorSpaceMode, ResourceColorSpace.UIType> colorSpaceUiTypeData = new Dictionary<ColorSpaceMode, ResourceColorSpace.UIType>();
        private Dictionary<int, ColorSpaceMode> colorSpaceData = new Dictionary<int, ColorSpaceMode>();

        public CompSettingColorSpace(Component parent, string instanceId) :
            base(parent, CLASS_ID, instanceId)
        {
            // Order matters: the supported modes must be known before the elements are built, and
            // the elements must exist before one can be made current.
            InitializeColorSpaceUiData();
            GenerateElements();
            SetCurrentElement();
        }

        public override void Run(int syncCount = 0)
        {
            base.Run(syncCount);
            RegisterUpdateHandler();
        }

        private void InitializeColorSpaceUiData()
        {
            colorSpaceUiTypeData.Add(ColorSpaceMode.Auto, ResourceColorSpace.UIType.Auto);
            colorSpaceUiTypeData.Add(ColorSpaceMode.Native, ResourceColorSpace.UIType.Native);

            // get additional information to determine the specific menu
            bool colorSpaceSupport;
            FSConfigAdapter.GetInstance().GetConfigBool(FSConfigAdapter.BoolKey.SETTING_COLOR_SPACE_SUPPORT, out colorSpaceSupport);
            FSLogger.Debug($"colorSpaceSupport: {colorSpaceSupport}");

            // Custom is added only when supported, so the list holds either two or three modes.
            if (colorSpaceSupport == true)
            {
                colorSpaceUiTypeData.Add(ColorSpaceMode.Custom, ResourceColorSpace.UIType.Custom);
            }
        }

        private void SetCurrentElement()
        {
            // Any failure here is logged and swallowed, and CurrentElement keeps its old value;
            // currentIndex still keeps whatever GetCurrentColorSpaceIndex returned.
            try
            {
                currentIndex = GetCurrentColorSpaceIndex();
                FSLogger.Debug($"currentIndex: {currentIndex}, Elements.Length: {Elements.Length}");
                if (currentIndex == INVALID_INDEX)
                {
                    throw new Exception("currentIndex is invalid");
                }
                CurrentElement = Elements[currentIndex];
            }
            catch (Exception e)
            {
                FSLogger.Exception(e);
            }
        }

        private int GetCurrentColorSpaceIndex()
        {
            ColorSpaceMode currentColorSpaceMode = CurrentColorSpace();
            // Finds the index whose mode equals the current mode; for example, Native gives 1 when
            // the modes are numbered Auto 0, Native 1.
            var findData = colorSpaceData.Where(p => p.Value == currentColorSpaceMode)?.FirstOrDefault();

            if (findData == null)
            {
                FSLogger.Debug("findData == null");
                return INVALID_INDEX;
            }

            FSLogger.Debug($"index: {findData.Value.Key}");
            return findData.Value.Key;
        }

        public override void UpdateByOnShow()
        {
            FSLogger.Debug("UpdateByOnShow");
            base.UpdateByOnShow();

            // The index and mode are read here only for logging; the rebuild below sets
            // currentIndex again.
            int index = GetCurrentColorSpaceIndex();
            FSLogger.Debug($"index: {index}, currentIndex: {currentIndex}");

            ColorSpaceMode currentColorSpaceMode = CurrentColorSpace();
            FSLogger.Debug($"currentColorSpaceMode: {currentColorSpaceMode}, currentIndexMode: {colorSpaceData[currentIndex]}");

            // Elements are rebuilt from colorSpaceUiTypeData, which the constructor filled once,
            // so each show creates fresh elements carrying the current settingEnable.
            GenerateElements();
            SetCurrentElement();
            UpdateEnable();
        }

        private void GenerateElements()
        {
            // currentIndex stays 0 until SetCurrentElement resolves the real mode, and each caller
            // follows this method with SetCurrentElement.
            currentIndex = 0;
            colorSpaceData.Clear();
            int index = 0;
            foreach (var item in colorSpaceUiTypeData)
            {
                // Indexes follow the dictionary's enumeration order; for example, Auto, Native,
                // Custom become 0, 1, 2.
                colorSpaceData.Add(index++, item.Key);
            }

            Elements = new Element[colorSpaceData.Count];
            for (int i = 0; i < colorSpaceData.Count; ++i)
            {
                FSLogger.Debug($"Index: {i}, Mode: {colorSpaceData[i]}, UIType: {colorSpaceUiTypeData[colorSpaceData[i]]}");
                Elements[i] = new ColorSpaceElement(this, colorSpaceUiTypeData[colorSpaceData[i]], settingEnable);
            }
        }

        public override void OnExit()
        {
            base.OnExit();
            UnregisterUpdateHandler();
        }

        public static Component Alloc(Component parent, string instanceId)
        {
            return new CompSettingColorSpace(parent, instanceId);
        }

        public override string VoiceSelectCommandSid()
        {
            return "SID_COLOR_SPACE";
        }

        public override void OnSelected(Element element)
        {
            base.OnSelected(element);

            // When the checker reports the menu disabled, the message is shown and the mode stays
            // unchanged.
            if (ColorSpaceCommon.ShowDisableInfomation() == true)
            {
                return;
            }

            ToggleColorSpaceMode();
            // The element is re-derived from the mode read back through CurrentColorSpace rather
            // than taken from the incremented index.
            SetCurrentElement();

            UpdateItem();
            KPIManager.SendSelect(this);
        }

        public override string AcceleratorInfo()
        {
            // Gives CS_ followed by the mode name, for example CS_Native.
            return "CS_" + CurrentColorSpace();
        }

        private void RegisterUpdateHandler()
        {
            // Picture-mode changes and cached-program signals both rebuild the elements through
            // UpdateCurrentElement.
            Avocd.PictureModeChanged += OnAvocPictureModeChanged;
            Singleton<TVSSignalSubscriber>.GetInstance().Subscribe(SignalType.CACHED_PROGRAM_CHANGED, this);
            Singleton<CompSettingEnableChecker>.GetInstance().RegisterEnableChanged(CompSettingEnableChecker.COLOR_SPACE, this);
            UpdateEnable();
        }

        public void OnTvsSignalReceived(SignalType signal)
        {
            FSLogger.Debug($"OnTvsSignalReceived signal: {signal}");
            if (signal != SignalType.CACHED_PROGRAM_CHANGED)
            {
                return;
            }

            UpdateCurrentElement();
        }

        private void OnAvocPictureModeChanged(object sender, AvocPictureModeChangedEventArgs e)
        {
            FSLogger.Debug("CompSettingColorSpace OnAvocPictureModeChanged");
            UpdateCurrentElement();
        }

        private void UpdateCurrentElement()
        {
            FSLogger.Debug("CompSettingColorSpace UpdateCurrentElement");
            GenerateElements();
            SetCurrentElement();
            UpdateEnable();
        }

        private void UnregisterUpdateHandler()
        {
            Singleton<CompSettingEnableChecker>.GetInstance().UnregisterEnableChanged(CompSettingEnableChecker.COLOR_SPACE, this);
            Avocd.PictureModeChanged -= OnAvocPictureModeChanged;
            Singleton<TVSSignalSubscriber>.GetInstance().Unsubscribe(SignalType.CACHED_PROGRAM_CHANGED, this);
        }

        private void ToggleColorSpaceMode()
        {
            FSLogger.Debug($"Previous Index: {currentIndex}, colorSpaceData.Count(): {colorSpaceData.Count()}");
            // The index wraps around: with three modes, index 2 goes to 0, and with two modes, 1
            // goes to 0.
            currentIndex = (currentIndex + 1) % colorSpaceData.Count();
            FSLogger.Debug($"Set Index: {currentIndex}, Set Mode: {colorSpaceData[currentIndex]}");

            // The Avocd call runs inside a CheckDeadlock scope. Failures, whether an error code or
            // an exception, are only logged, and by then currentIndex has already advanced.
            using (new CheckDeadlock("ToggleColorSpaceMode AvocSetColorSpaceMode", "ToggleColorSpaceMode"))
            {
                try
                {
                    if (Avocd.AvocSetColorSpace((int)colorSpaceData[currentIndex],
                        LibavocEnum.AvocSaveTypee.AvocSaveTypeInput) != LibavocEnum.AvocErrTypee.AvocErr_Ok)
                    {
                        FSLogger.Error("AvocSetColorSpace is failed");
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
            // Recomputes the COLOR_SPACE enable flag before reading its cached value.
            Singleton<CompSettingEnableChecker>.GetInstance().UpdateMenuEnable(CompSettingEnableChecker.COLOR_SPACE);

            bool enable;
            Singleton<CompSettingEnableChecker>.GetInstance().FlagMenuEnableCache(CompSettingEnableChecker.COLOR_SPACE, out enable);

            SetEnableStatus(enable);
        }

        public void OnChange(string key, bool changedValue)
        {
            FSLogger.Debug($"key: {key}, changedValue: {changedValue}");
            // Applies the value pushed by CompSettingEnableChecker without querying it again.
            SetEnableStatus(changedValue);
        }
    }
}
