/*
 * Exposes the caption on/off quick setting as two elements, Off at index 0 and On at index 1, and
 * keeps the current one matched to the SETTING_CAPTION_ON_OFF config value. Selecting toggles that
 * value and swaps the element. Config changes, cached-program signals and layer-show events
 * re-read the value through UpdateCurrentElement. Run registers the listeners and OnExit removes
 * them, while the ON_OFF config listener exists only while the item is unfocused. Visibility is
 * recomputed once per shown layer, guarded by updateVisibleByShowDone, and enable state comes from
 * CompSettingEnableChecker.
 */
using System;
using Tizen.TV.Service.CoBA.Common;
using Tizen.TV.Service.CoBA.Core;
using Tizen.TV.Service.CoBA.Core.Manager;
using Tizen.TV.Service.CoBA.BPI;
using Tizen.TV.Broadcast.TVService.Types;

namespace Tizen.Tv.App.CoBA.Components.Setting
{
    public sealed class CompSettingCaption : CompSettingAcceleratorBase, IConfigIntListener, OnBPIListener, IEnableListener, ITvsSignalListener
    {
        public static readonly string CLASS_ID = "s/setting.layer.caption";
        /// <summary>
        /// The values double as indexes into Elements, matching the order in which the constructor
        /// builds them.
        /// </summary>
        enum CaptionOnOff { Off = 0, On = 1 };
        /// <summary>
        /// Set by the first visibility check after LAYER_SHOW_DONE or focus and cleared on
        /// LAYER_CLOSED, so visibility is recomputed once per showing of the layer.
        /// </summary>
        private bool updateVisibleByShowDone = false;

        public CompSettingCaption(Component parent, string instanceId):
            base(parent, CLASS_ID, instanceId)
        {
            // Visibility is set before the elements are built, and both elements get the same
            // settingEnable value, so their dim state starts out alike.
            SetVisible();
            Elements = new Element[]{ new CaptionElement(this, ResourceCaption.UIType.Off, settingEnable),
                new CaptionElement(this, ResourceCaption.UIType.On, settingEnable)};
            CaptionOnOff captionOnOff = CurrentCaptionStatus();
            // Convert.ToInt32 yields the enum's value, so a stored 0 picks the Off element and
            // anything else picks the On element.
            CurrentElement = Elements[Convert.ToInt32(captionOnOff)];
        }

        ~CompSettingCaption()
        {
        }

        public override void Run(int syncCount = 0)
        {
            base.Run(syncCount);
            BPIFactory.GetInstance().RegisterEvent(this);
            RegisterUpdateHandler();
        }

        public override void OnExit()
        {
            base.OnExit();
            BPIFactory.GetInstance().UnregisterEvent(this);
            UnregisterUpdateHandler();
            // OnUnfocused may have added the ON_OFF listener, so it is removed here along with the
            // ones from RegisterUpdateHandler.
            FSConfigAdapter.GetInstance().UnregisterConfigIntChanged(FSConfigAdapter.IntKey.SETTING_CAPTION_ON_OFF, this);
        }

        public void OnBPIEvent(BPIEvent e)
        {
            FSLogger.Debug(string.Format("CompSettingCaption Event: {0}", e));
            if (e == BPIEvent.LAYER_CLOSED)
            {
                updateVisibleByShowDone = false;
            }
            else if (e == BPIEvent.LAYER_SHOW_DONE)
            {
                UpdateVisbie();
            }
        }

        private void UpdateVisbie()
        {
            FSLogger.Debug(string.Format("CompSettingCaption updateVisibleByShowDone: {0}", updateVisibleByShowDone));
            // Example: after LAYER_SHOW_DONE sets the flag, a later focus skips the check until
            // LAYER_CLOSED clears it.
            if (updateVisibleByShowDone == true)
            {
                return;
            }

            updateVisibleByShowDone = true;
            bool previousVisible = Visible;
            SetVisible();
            FSLogger.Debug(string.Format("CompSettingCaption previousVisible: {0}, Visible: {1}", previousVisible, Visible));

            // A visible item re-syncs its current element and enable state. An item that has just
            // turned invisible refreshes once, and one that stays invisible is left alone.
            if (Visible == true)
            {
                UpdateCurrentElement();
            }
            else if (previousVisible != Visible)
            {
                UpdateItem();
            }
        }

        public override void OnFocused(Element element)
        {
            base.OnFocused(element);
            // While the item is focused, changes to the ON_OFF key do not reach OnChange.
            // OnSelected sets CurrentElement itself after toggling, and OnUnfocused adds the
            // listener back.
            FSConfigAdapter.GetInstance().UnregisterConfigIntChanged(FSConfigAdapter.IntKey.SETTING_CAPTION_ON_OFF, this);
            UpdateVisbie();
        }

        public override void OnUnfocused(Element element)
        {
            base.OnUnfocused(element);
            FSConfigAdapter.GetInstance().RegisterConfigIntChanged(FSConfigAdapter.IntKey.SETTING_CAPTION_ON_OFF, this);
        }

        public override bool WantToMaintainLastFocus()
        {
            return CheckMenuReturnType("accessibility-shortcuts");
        }

        public override void OnSelected(Element element)
        {
            base.OnSelected(element);

            // When CaptionCommon.ShowDisableInfomation reports true, the toggle is skipped and the
            // stored value stays unchanged.
            if (CaptionCommon.ShowDisableInfomation() == true)
            {
                return;
            }

            // The toggled value just written to config picks the element directly; for example,
            // Off becomes On and selects Elements[1].
            CaptionOnOff captionOnOff = ToggleCaptionOnOff();
            CurrentElement = Elements[Convert.ToInt32(captionOnOff)];
            UpdateItem();
            KPIManager.SendSelect(this);
        }

        public override string AcceleratorInfo()
        {
            return "CC_" + CurrentCaptionStatus();
        }

        public static Component Alloc(Component parent, string instanceId)
        {
            return new CompSettingCaption(parent, instanceId);
        }

        private void SetVisible()
        {
            // Outside quick-setting mode the item is hidden; otherwise it shows only when the
            // subtitle/caption check returns Caption or All.
            if(CompSettingCommon.IsQuickSetting() == false)
            {
                Visible = false;

                FSLogger.Debug("Caption Visible false because of IsQuickSetting is false");
                return;
            }
            else
            {
                CompSettingVisibleChecker.SubtitleCaption eSubtiltleCaption = CompSettingVisibleChecker.GetInstance().VisibilitySubtitleCaption();
                FSLogger.Debug(string.Format("ESubtitleCaption: {0}", eSubtiltleCaption));

                if (eSubtiltleCaption == CompSettingVisibleChecker.SubtitleCaption.Caption ||
                    eSubtiltleCaption == CompSettingVisibleChecker.SubtitleCaption.All)
                {
                    Visible = true;
                }
                else
                {
                    Visible = false;
                }
            }
        }

        private void RegisterUpdateHandler()
        {
            // Both SETTING_CAPTION_STATUS changes and cached-program signals lead to
            // UpdateCurrentElement. The final UpdateEnable syncs enable state without waiting for
            // a change event.
            FSConfigAdapter.GetInstance().RegisterConfigIntChanged(FSConfigAdapter.IntKey.SETTING_CAPTION_STATUS, this);
            Singleton<TVSSignalSubscriber>.GetInstance().Subscribe(SignalType.CACHED_PROGRAM_CHANGED, this);
            Singleton<CompSettingEnableChecker>.GetInstance().RegisterEnableChanged(CompSettingEnableChecker.CAPTION_MENU_ID, this);
            UpdateEnable();
        }

        private void UnregisterUpdateHandler()
        {
            FSConfigAdapter.GetInstance().UnregisterConfigIntChanged(FSConfigAdapter.IntKey.SETTING_CAPTION_STATUS, this);
            Singleton<TVSSignalSubscriber>.GetInstance().Unsubscribe(SignalType.CACHED_PROGRAM_CHANGED, this);
            Singleton<CompSettingEnableChecker>.GetInstance().UnregisterEnableChanged(CompSettingEnableChecker.CAPTION_MENU_ID, this);
        }

        public void OnChange(FSConfigAdapter.IntKey key, int changedValue)
        {
            FSLogger.Debug("OnCommonConfigChanged key : " + key + " /changedValue: " + changedValue);
            UpdateCurrentElement();
        }

        public void OnTvsSignalReceived(SignalType signal)
        {
            FSLogger.Debug(string.Format("OnTvsSignalReceived signal: {0}", signal));
            if (signal != SignalType.CACHED_PROGRAM_CHANGED)
            {
                return;
            }

            UpdateCurrentElement();
        }

        private void UpdateCurrentElement()
        {
            // In standby, both the element choice and the enable refresh are skipped, which keeps
            // the previous state.
            if(IsStandByMode() == true)
            {
                FSLogger.Debug("Skip update stand by powerstate");
                return;
            }
            CaptionOnOff captionOnOff = CurrentCaptionStatus();
            CurrentElement = Elements[Convert.ToInt32(captionOnOff)];
            UpdateEnable();
        }

        private CaptionOnOff CurrentCaptionStatus()
        {
            Int32 captionOnOff;
            FSConfigAdapter.GetInstance().GetConfigInt(FSConfigAdapter.IntKey.SETTING_CAPTION_ON_OFF, out captionOnOff);

            FSLogger.Debug("captionOnOff: " + captionOnOff);

            // Any nonzero value counts as On, so 2 maps to On; only 0 is Off.
            if (captionOnOff == 0)
            {
                return CaptionOnOff.Off;
            }
            else
            {
                return CaptionOnOff.On;
            }
        }

        public override string VoiceSelectCommandSid()
        {
            return "SID_CAPTION";
        }

        /// <summary>
        /// Reads the current value, flips it, writes 0 or 1 back to SETTING_CAPTION_ON_OFF and
        /// returns the new state.
        /// </summary>
        private CaptionOnOff ToggleCaptionOnOff()
        {
            CaptionOnOff captionOnOff = CurrentCaptionStatus();
            if (captionOnOff == CaptionOnOff.Off)
            {
                captionOnOff = CaptionOnOff.On;
            }
            else
            {
                captionOnOff = CaptionOnOff.Off;
            }
            FSLogger.Debug("Set captionOnOff: " + captionOnOff);
            FSConfigAdapter.GetInstance().SetConfigInt(FSConfigAdapter.IntKey.SETTING_CAPTION_ON_OFF, Convert.ToInt32(captionOnOff));
            return captionOnOff;
        }

        public override void UpdateEnable()
        {
            // The checker recomputes first, so the cached flag read next is current.
            Singleton<CompSettingEnableChecker>.GetInstance().UpdateMenuEnable(CompSettingEnableChecker.CAPTION_MENU_ID);

            bool enable;
            Singleton<CompSettingEnableChecker>.GetInstance().FlagMenuEnableCache(CompSettingEnableChecker.CAPTION_MENU_ID, out enable);

            SetEnableStatus(enable);
        }

        public void OnChange(string key, bool changedValue)
        {
            FSLogger.Debug(string.Format("key: {0}, changedValue: {1}", key, changedValue));
            // Enable-change callbacks apply the pushed value directly without asking the checker
            // again.
            SetEnableStatus(changedValue);
        }
    }
}
