/*
 * Auto motion accelerator that cycles the picture setting through Off, Auto and Custom. The
 * constructor fills the mode-to-UI-type table, builds one AutoMotionElement per mode and selects
 * the element matching CurrentAutoMotion(). Run subscribes to the picture-standard signal, the
 * picture-mode event, the AVOC_PICTURE_APC_SET config and the enable checker, and OnExit removes
 * the same four; each notification rebuilds the elements and recomputes the enabled state.
 * Selecting the component steps to the next mode, writes it through Avocd and re-reads the current
 * mode to choose the element shown.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using Tizen.TV.Service.CoBA.Core;
using Tizen.TV.Service.CoBA.BPI;
using Tizen.TV.Service.CoBA.Common;
using Tizen.TV.System.Avoc;
using Tizen.TV.System.Avoc.LibavocEnum;
using Tizen.TV.Service.CoBA.Core.Manager;
using Tizen.TV.Broadcast.TVService.Types;

namespace Tizen.Tv.App.CoBA.Components.Setting
{
    public sealed partial class CompSettingAutoMotion : CompSettingAcceleratorBase, IConfigIntListener, IEnableListener, ITvsSignalListener
    {
        public static readonly string CLASS_ID = "s/setting.layer.automotion";

        /// <summary>
        /// These numeric values are what ToggleAutoMotionMode passes to AvocSetAutoMotionPlus, so
        /// Auto sends 2 and Custom sends 4.
        /// </summary>
        private enum AutoMotionMode
        {
            Off = 0,
            Auto = (1 << 1),
            Custom = (1 << 2)
        }

        private const int INVALID_INDEX = -1;
        /// <summary>
        /// Position in autoMotionData, and in Elements, of the mode currently shown.
        /// </summary>
        private int currentIndex = 0;
        private Dictionary<AutoMotionMode, ResourceAutoMotion.UIType> autoMotionUiTypeData = new Dictionary<AutoMotionMode, ResourceAutoMotion.UIType>();
        /// <summary>
        /// Maps element index to mode; GenerateElements rebuilds it in the enumeration order of
        /// autoMotionUiTypeData.
        /// </summary>
        private Dictionary<int, AutoMotionMode> autoMotionData = new Dictionary<int, AutoMotionMode>();

        public CompSettingAutoMotion(Component parent, string instanceId) : base(parent, CLASS_ID, instanceId)
        {
            // The UI table must be filled before GenerateElements enumerates it, and Elements must
            // exist before SetCurrentElement indexes into them.
            InitializeAutoMotionUiData();
            GenerateElements();
            SetCurrentElement();
        }

        public override void Run(int syncCount = 0)
        {
            base.Run(syncCount);
            RegisterUpdateHandler();
        }

        private void InitializeAutoMotionUiData()
        {
            autoMotionUiTypeData.Add(AutoMotionMode.Off, ResourceAutoMotion.UIType.Off);
            autoMotionUiTypeData.Add(AutoMotionMode.Auto, ResourceAutoMotion.UIType.Auto);
            autoMotionUiTypeData.Add(AutoMotionMode.Custom, ResourceAutoMotion.UIType.Custom);
        }

        /// <summary>
        /// Any failure, including an invalid index, is logged and leaves CurrentElement unchanged.
        /// </summary>
        private void SetCurrentElement()
        {
            try
            {
                currentIndex = GetCurrentAutoMotionIndex();
                FSLogger.Debug($"currentIndex: {currentIndex}, Elements.Length: {Elements.Length}");

                if (currentIndex == INVALID_INDEX) throw new Exception("currentIndex is invalid");
                CurrentElement = Elements[currentIndex];
            }
            catch (Exception e)
            {
                FSLogger.Exception(e);
            }
        }

        /// <summary>
        /// Looks up the entry whose mode equals CurrentAutoMotion() and returns its key as the
        /// index.
        /// </summary>
        private int GetCurrentAutoMotionIndex()
        {
            var currentAutoMotionMode = CurrentAutoMotion();
            var autoMotionElement = autoMotionData.Where(p => p.Value == currentAutoMotionMode)?.FirstOrDefault();

            if (autoMotionElement == null)
            {
                FSLogger.Debug($"findData == null");
                return INVALID_INDEX;
            }

            FSLogger.Debug($"index: {autoMotionElement.Value.Key}");
            return autoMotionElement.Value.Key;
        }

        /// <summary>
        /// The index and mode values are only logged. The state is then rebuilt from scratch so
        /// that the element shown and the enable state reflect the current picture settings.
        /// </summary>
        override public void UpdateByOnShow()
        {
            FSLogger.Debug($"UpdateByOnShow");
            base.UpdateByOnShow();

            var index = GetCurrentAutoMotionIndex();
            FSLogger.Debug($"index: {index}, currentIndex: {currentIndex}");

            var currentAutoMotionMode = CurrentAutoMotion();
            FSLogger.Debug($"currentAutoMotionMode: {currentAutoMotionMode}, currentIndexMode: {autoMotionData[currentIndex]}");

            GenerateElements();
            SetCurrentElement();
            UpdateEnable();
        }

        /// <summary>
        /// Resets currentIndex to 0 and recreates every element, so each element picks up the
        /// current settingEnable value. Callers follow it with SetCurrentElement to restore the
        /// real index.
        /// </summary>
        private void GenerateElements()
        {
            currentIndex = 0;
            autoMotionData.Clear();

            var index = 0;
            foreach (var data in autoMotionUiTypeData)
            {
                autoMotionData.Add(index++, data.Key);
            }

            Elements = new Element[autoMotionData.Count];
            for (int i = 0; i < autoMotionData.Count; i++)
            {
                FSLogger.Debug($"Index: {i}, Mode: {autoMotionData[i]}, UIType: {autoMotionUiTypeData[autoMotionData[i]]}");
                Elements[i] = new AutoMotionElement(this, autoMotionUiTypeData[autoMotionData[i]], settingEnable);
            }
        }

        ~CompSettingAutoMotion()
        {
        }

        /// override OnExit event handler
        public override void OnExit()
        {
            base.OnExit();
            UnregisterUpdateHandler();
        }

        public static Component Alloc(Component parent, string instanceId)
        {
            return new CompSettingAutoMotion(parent, instanceId);
        }

        public override string VoiceSelectCommandSid()
        {
            return "SID_AUTO_MOTION_PLUS_KR_17";
        }

        /// override OnSelected event handler
        public override void OnSelected(Element element)
        {
            base.OnSelected(element);

            // When the option is blocked, the message has been shown and the mode is left
            // unchanged.
            if (AutoMotionCommon.ShowDisableInfomation())
            {
                return;
            }

            ToggleAutoMotionMode();
            // The element shown is taken from the mode read back after the write, not from the
            // toggled index.
            SetCurrentElement();

            UpdateItem();

            KPIManager.SendSelect(this);
        }

        override public string AcceleratorInfo()
        {
            // Yields, for example, AM_Auto when the current mode is Auto.
            return "AM_" + CurrentAutoMotion().ToString();
        }

        private void RegisterUpdateHandler()
        {
            Singleton<TVSSignalSubscriber>.GetInstance().Subscribe(SignalType.PictureStandardSet, this);

            Avocd.PictureModeChanged += OnAvocPictureModeChanged;
            FSConfigAdapter.GetInstance().RegisterConfigIntChanged(FSConfigAdapter.IntKey.AVOC_PICTURE_APC_SET, this);
            Singleton<CompSettingEnableChecker>.GetInstance().RegisterEnableChanged(CompSettingEnableChecker.AUTO_MOTION, this);
            // Brings the enabled state up to date at subscription time, before any change
            // notification arrives.
            UpdateEnable();
        }

        private void UnregisterUpdateHandler()
        {
            Singleton<TVSSignalSubscriber>.GetInstance().Unsubscribe(SignalType.PictureStandardSet, this);

            Avocd.PictureModeChanged -= OnAvocPictureModeChanged;
            FSConfigAdapter.GetInstance().UnregisterConfigIntChanged(FSConfigAdapter.IntKey.AVOC_PICTURE_APC_SET, this);
            Singleton<CompSettingEnableChecker>.GetInstance().UnregisterEnableChanged(CompSettingEnableChecker.AUTO_MOTION, this);
        }

        public void OnChange(FSConfigAdapter.IntKey key, int changedValue)
        {
            FSLogger.Debug($"OnCommonConfigChanged key : {key} /changedValue: {changedValue}");
            UpdateCurrentElement();
        }

        private void OnAvocPictureModeChanged(object sender, AvocPictureModeChangedEventArgs e)
        {
            FSLogger.Debug($"OnAvocPictureModeChanged changedValue: {e?.Option}");
            UpdateCurrentElement();
        }

        public void OnTvsSignalReceived(SignalType signal)
        {
            FSLogger.Debug($"OnTvsSignalReceived signal: {signal}");

            if (signal != SignalType.PictureStandardSet) return;
            UpdateCurrentElement();
        }

        private void UpdateCurrentElement()
        {
            GenerateElements();
            SetCurrentElement();
            UpdateEnable();
        }

        /// <summary>
        /// Advances cyclically: with three modes, index 2 becomes (2 + 1) % 3 = 0. A non-zero
        /// return or an exception from the Avocd call is only logged; the caller's
        /// SetCurrentElement then re-derives currentIndex from the mode actually in effect.
        /// </summary>
        private void ToggleAutoMotionMode()
        {
            FSLogger.Debug($"Previous Index: {currentIndex}, autoMotionData.Count(): {autoMotionData.Count()}");
            currentIndex = (currentIndex + 1) % autoMotionData.Count();
            FSLogger.Debug($"Set Index: {currentIndex}, Set Mode: {autoMotionData[currentIndex]}");
            // The write runs inside a CheckDeadlock scope labelled with this call, which is
            // disposed when the block ends.
            using (var dog = new CheckDeadlock("ToggleAutoMotionMode AvocSetAutoMotionPlus"))
            {
                try
                {
                    if (Avocd.AvocSetAutoMotionPlus((int)autoMotionData[currentIndex], AvocSaveTypee.NonVolatile) != 0)
                    {
                        FSLogger.Error("AvocSetAutoMotionPlus is failed");
                    }
                }
                catch (Exception e)
                {
                    FSLogger.Exception(e);
                }
            }
        }

        /// <summary>
        /// Refreshes the checker's cached flag first. It then disables the component when
        /// AVOC_PICTURE_APC_SET reads 1 or the cached flag is false, and enables it in any other
        /// case.
        /// </summary>
        public override void UpdateEnable()
        {
            Singleton<CompSettingEnableChecker>.GetInstance().UpdateMenuEnable(CompSettingEnableChecker.AUTO_MOTION);
            bool checkEnable;

            Singleton<CompSettingEnableChecker>.GetInstance().FlagMenuEnableCache(CompSettingEnableChecker.AUTO_MOTION, out checkEnable);

            int clarityMode;
            FSConfigAdapter.GetInstance().GetConfigInt(FSConfigAdapter.IntKey.AVOC_PICTURE_APC_SET, out clarityMode);
            if (clarityMode == 1 || !checkEnable)
            {
                SetEnableStatus(false);
            }
            else
            {
                SetEnableStatus(true);
            }
        }

        /// <summary>
        /// Enable-checker callback that applies the same rule as UpdateEnable but uses the notified
        /// value in place of the cached flag.
        /// </summary>
        public void OnChange(string key, bool changedValue)
        {
            FSLogger.Debug($"key: {key}, changedValue: {changedValue}");
            int clarityMode;
            FSConfigAdapter.GetInstance().GetConfigInt(FSConfigAdapter.IntKey.AVOC_PICTURE_APC_SET, out clarityMode);
            if (clarityMode == 1 || !changedValue)
            {
                SetEnableStatus(false);
            }
            else
            {
                SetEnableStatus(true);
            }
        }
    }
}
