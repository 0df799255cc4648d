/*
 * Drives a two-state picture-in-picture setting tile: the PipMode integer config value decides
 * which of two elements, Off or On, is current, and selecting the tile flips that value. The
 * constructor builds the elements and subscribes to several notifications: picture-mode changes,
 * ScreenMode config, available-window signals and enable changes. These all lead into
 * UpdateCurrentElement or SetEnableStatus, and OnExit removes the subscriptions. The PipMode
 * config listener is added when the tile loses focus and removed when it gains focus or exits.
 * While the tile is focused, OnSelected therefore refreshes the element itself after writing the
 * new value.
 */
using System;

using Tizen.TV.Service.CoBA.Core;
using Tizen.TV.Service.CoBA.Core.Manager;
using Tizen.TV.Service.CoBA.BPI;
using Tizen.TV.Service.CoBA.Common;

using Tizen.TV.Service.Settings;
using Tizen.TV.System.Avoc;

using Tizen.TV.Broadcast.TVService.Types;



namespace Tizen.Tv.App.CoBA.Components.Setting
{
    public sealed class CompSettingPip : CompSettingAcceleratorBase, IConfigIntListener, IEnableListener, ITvsSignalListener
    {
        public static readonly string CLASS_ID = "s/setting.layer.pip";
        /// <summary>
        /// The numeric values double as indexes into Elements, so Off must stay 0 and On must stay
        /// 1 to match the element order built in the constructor.
        /// </summary>
        private enum PipOnOff { Off = 0, On = 1 }

        public CompSettingPip(Component parent, string instanceId) : base(parent, CLASS_ID, instanceId)
        {
            // Order matters: index 0 is the Off element and index 1 the On element, and both are
            // looked up by converting a PipOnOff value to int.
            Elements = new Element[]
            {
                new PipElement(this, ResourcePip.UIType.Off, settingEnable),
                new PipElement(this, ResourcePip.UIType.On, settingEnable)
            };

            // Example: a PipMode config of 0 gives Off and Elements[0]; a PipMode of 1, or any
            // other non-zero value, gives On and Elements[1].
            PipOnOff pipStatus = CurrentPipStatus();
            CurrentElement = Elements[global::System.Convert.ToInt32(pipStatus)];

            RegisterUpdateHandler();
        }

        public override void UpdateByOnShow()
        {
            FSLogger.Debug("UpdateByOnShow");
            base.UpdateByOnShow();

            // Re-derives the element each time the tile is shown, so it reflects the stored
            // PipMode value rather than the value seen at construction.
            UpdateCurrentElement();
        }

        ~CompSettingPip()
        {

        }

        public override void OnExit()
        {
            base.OnExit();

            UnregisterUpdateHandler();
            // PipMode is not part of RegisterUpdateHandler; its listener is managed by the focus
            // handlers, so it has to be removed here separately.
            FSConfigAdapter.GetInstance().UnregisterConfigIntChanged(FSConfigAdapter.IntKey.PipMode, this);
        }

        public override void OnFocused(Element element)
        {
            base.OnFocused(element);
            // While the tile is focused, PipMode changes are not listened for, and OnSelected
            // updates the element directly after toggling.
            FSConfigAdapter.GetInstance().UnregisterConfigIntChanged(FSConfigAdapter.IntKey.PipMode, this);
        }

        public override void OnUnfocused(Element element)
        {
            base.OnUnfocused(element);
            // Listening to PipMode resumes once focus leaves, so changes made elsewhere update the
            // tile through OnChange.
            FSConfigAdapter.GetInstance().RegisterConfigIntChanged(FSConfigAdapter.IntKey.PipMode, this);
        }

        public static Component Alloc(Component parent, string instanceId)
        {
            return new CompSettingPip(parent, instanceId);
        }

        public override bool WantToMaintainLastFocus()
        {
            return CheckMenuReturnType("pip-shortcuts");
        }

        public override string VoiceSelectCommandSid()
        {
            return "COM_SID_PIP";
        }

        public override void OnSelected(Element element)
        {
            base.OnSelected(element);

            // When the PIP menu is reported disabled, the helper shows the disable message and the
            // stored value is left untouched.
            if (PipCommon.ShowDisableInfomation())
            {
                return;
            }

            TogglePipOnOff();

            // The status is read back from config rather than assumed, so the chosen element
            // matches the value that was actually stored.
            CurrentElement = Elements[global::System.Convert.ToInt32(CurrentPipStatus())];
            UpdateItem();

            KPIManager.SendSelect(this);
        }

        public override string AcceleratorInfo()
        {
            // Enum names make this either "PP_Off" or "PP_On".
            return "PP_" + CurrentPipStatus().ToString();
        }

        private void RegisterUpdateHandler()
        {
            Avocd.PictureModeChanged += OnAvocPictureModeChanged;

            FSConfigAdapter.GetInstance().RegisterConfigIntChanged(FSConfigAdapter.IntKey.ScreenMode, this);

            Singleton<TVSSignalSubscriber>.GetInstance().Subscribe(
                SignalType.NotifyAvailableWindowChangedAll,
                this);

            Singleton<CompSettingEnableChecker>.GetInstance().RegisterEnableChanged(CompSettingEnableChecker.PIP_MENU_ID, this);
        }

        private void UnregisterUpdateHandler()
        {
            Avocd.PictureModeChanged -= OnAvocPictureModeChanged;
            FSConfigAdapter.GetInstance().UnregisterConfigIntChanged(FSConfigAdapter.IntKey.ScreenMode, this);

            Singleton<TVSSignalSubscriber>.GetInstance().Unsubscribe(
                SignalType.NotifyAvailableWindowChangedAll,
                this);

            Singleton<CompSettingEnableChecker>.GetInstance().UnregisterEnableChanged(CompSettingEnableChecker.PIP_MENU_ID, this);
        }

        /// <summary>
        /// Every registered int key is handled the same way: ScreenMode always, and PipMode while
        /// unfocused. The key is only logged, and the tile is re-derived from the current config.
        /// </summary>
        public void OnChange(FSConfigAdapter.IntKey key, int changedValue)
        {
            FSLogger.Debug(string.Format("CompSettingPip OnCommonConfigChanged key : {0} /changedValue: {1}", key, changedValue));

            UpdateCurrentElement();
        }

        public void OnTvsSignalReceived(SignalType signal)
        {
            FSLogger.Debug(string.Format("OnTvsSignalReceived signal: {0}", signal));
            if (signal != SignalType.NotifyAvailableWindowChangedAll)
            {
                return;
            }

            UpdateCurrentElement();
        }

        private void OnAvocPictureModeChanged(object sender, AvocPictureModeChangedEventArgs e)
        {

            FSLogger.Debug("CompSettingPip OnAvocPictureModeChanged");
            UpdateCurrentElement();
        }

        private void UpdateCurrentElement()
        {
            // In stand-by, both the element and the enable state are left as they were.
            if (IsStandByMode())
            {
                FSLogger.Debug("CompSettingPip Skip update stand by powerstate");
                return;
            }

            // Enable state is also re-evaluated here, so picture-mode, screen-mode and window
            // changes can dim or undim the tile as well as switch its element.
            CurrentElement = Elements[global::System.Convert.ToInt32(CurrentPipStatus())];
            UpdateItem();

            UpdateEnable();
        }

        private PipOnOff CurrentPipStatus()
        {
            int pipMode;
            FSConfigAdapter.GetInstance().GetConfigInt(FSConfigAdapter.IntKey.PipMode, out pipMode);
            FSLogger.Debug("pipOnOff: " + pipMode);
            // Only exactly 0 counts as Off; any other value, negatives included, is On.
            if (pipMode == 0)
            {
                return PipOnOff.Off;
            }
            else
            {
                return PipOnOff.On;
            }

        }

        private void TogglePipOnOff()
        {
            PipOnOff toggle = CurrentPipStatus();

            // Writes 1 when the status is Off and 0 otherwise, so a stored non-zero value such as
            // 2 is also turned into 0.
            if (toggle == PipOnOff.Off)
                toggle = PipOnOff.On;
            else
                toggle = PipOnOff.Off;

            FSLogger.Debug("Set pipOnOff: " + toggle);
            FSConfigAdapter.GetInstance().SetConfigInt(FSConfigAdapter.IntKey.PipMode, global::System.Convert.ToInt32(toggle));
        }

        public override void UpdateEnable()
        {
            // The PIP menu's enable flag is recomputed first so that the cached value read next is
            // current.
            Singleton<CompSettingEnableChecker>.GetInstance().UpdateMenuEnable(CompSettingEnableChecker.PIP_MENU_ID);
            bool enable;
            Singleton<CompSettingEnableChecker>.GetInstance().FlagMenuEnableCache(CompSettingEnableChecker.PIP_MENU_ID, out enable);
            SetEnableStatus(enable);
        }

        /// Update Enable/Disable of the compoment according to the (Dim/Undim)
        public void OnChange(string key, bool changedValue)
        {
            // Applies the pushed flag directly, without the recompute and cache read that
            // UpdateEnable performs.
            FSLogger.Debug(String.Format("key: {0}, changedValue: {1}", key, changedValue));
            SetEnableStatus(changedValue);
        }
    }
}
