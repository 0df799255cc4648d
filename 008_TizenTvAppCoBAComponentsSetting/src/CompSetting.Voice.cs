/*
 * Manages the voice commands of the settings launcher component in three groups. The first is one
 * command on the first visible child of this component, toggled as the launcher GUI is shown and
 * hidden. The second is a set of focus-scoped commands: one for each visible accelerator under the
 * setting layer, plus a fixed list of toast commands, added on focus and removed on unfocus. The
 * third is enable-state refreshes, queued once per accelerator. Two flags keep the first two
 * groups from being registered or removed twice in a row. Registering on focus also restarts the
 * delay timer whose OnTimer collects the accelerators for staggered UpdateByOnShow calls.
 */
using System;
using System.Collections.Generic;
using Tizen.TV.Service.CoBA.BPI;
using Tizen.TV.Service.CoBA.Common;
using Tizen.TV.Service.CoBA.Core;

namespace Tizen.Tv.App.CoBA.Components.Setting
{
    public partial class CompSetting 
    {
        /// <summary>
        /// Registers or removes the OpenSettings command, with the CompSelect action, on the first
        /// visible child only. The early return on an unchanged state keeps the command from being
        /// registered twice. OnBPIEvent calls it with true on HIDE_AFTER and with false on
        /// SHOW_BEFORE.
        /// </summary>
        void VoiceShowCommand(bool register) {
            FSLogger.Debug(String.Format("{0}, flagShowVocieCommandRegister: {1}", register, flagShowVocieCommandRegister));
            if (register == flagShowVocieCommandRegister) {
                return;
            }

            List<Component> childs = ChildAll();
            if (childs == null || childs.Count == 0) {
                FSLogger.Info("Child does not exist");
                return;
            }

            foreach (Component comp in childs) {
                if (comp.Visible is false) {
                    continue;
                }

                FSLogger.Debug("comp ID: " + comp.ID);
                // The flag is set only once a visible child is found. When no child is visible the
                // state stays unchanged, so a later call with the same value tries again.
                flagShowVocieCommandRegister = register;

                string vid = ResourceSettingLayer.GetVoiceId(ResourceSettingLayer.VoiceId.OpenSettings);
                if (register) {
                    Singleton<VoiceManager>.GetInstance().RegisterVoiceCommand(vid, VCAction.CompSelect, comp, true);
                } else {
                    Singleton<VoiceManager>.GetInstance().UnregisterVoiceCommand(vid, VCAction.CompSelect, comp, true);
                }
                // Stops after the first visible child, so later children never get this command.
                break;

            }
        }


        /// <summary>
        /// The flag check means repeated focus events register only once. The delay timer is
        /// created lazily with this object as its handler and then reused. Stopping it, clearing
        /// updateByShowList and restarting it makes each focus start a fresh collection in OnTimer
        /// after TIMER_DELAY, with no items left over from an earlier focus.
        /// </summary>
        void RegisterFocusVoiceCommand() {
            if (flagFocusVocieCommandRegister) {
                return;
            }
            FSLogger.Debug("RegisterFocusVoiceCommand");

            if (updateTimer is null) {
                updateTimer = BPIFactory.GetInstance().GetLibrary().GetTimer(TIMER_DELAY);
                updateTimer.SetHandler(this);
            }
            updateTimer.Stop(true);
            updateByShowList.Clear();
            updateTimer.Start();

            flagFocusVocieCommandRegister = true;
            SetCompVoiceCommand(true);
            SetToastVoiceCommand(true);
        }

        /// <summary>
        /// Removes the same two command groups that RegisterFocusVoiceCommand adds. The delay timer
        /// and updateByShowList are left as they are; UpdateByTimer clears the list once focus
        /// leaves setting entities.
        /// </summary>
        void UnregisterFocusVoiceCommand() {
            if (flagFocusVocieCommandRegister is false) {
                return;
            }

            FSLogger.Debug("UnregisterFocusVoiceCommand");
            flagFocusVocieCommandRegister = false;
            SetCompVoiceCommand(false);
            SetToastVoiceCommand(false);
        }

        /// <summary>
        /// Runs when CompSettingEnableChecker reports the settings service ready, since
        /// SetEventHandlers subscribes it. It queues UpdateEnableStatus through FSEventManager with
        /// ready=false instead of calling it directly.
        /// </summary>
        void OnSettingsServiceReadyDoneEvent() {
            FSEventManager.Send<FSEventManager.Object>(UpdateEnableStatus, new FSEventManager.Object(false));
        }

        void UpdateEnableStatus(FSEventManager.Object obj) {
            Component settingLayer = Child(CompSettingLayer.CLASS_ID);
            if (settingLayer == null) {
                FSLogger.Error("settingLayer is null");
                return;
            }

            List<Component> childs = settingLayer.ChildAll();
            if (childs == null) {
                FSLogger.Error("settingLayer child is null");
                return;
            }

            bool ready = (bool)obj.userdata;
            // Each child gets its own queued event, so the UpdateEnable calls run as separate
            // event-manager steps. A child that is not a CompSettingAcceleratorBase still produces
            // an event, but the null-conditional calls make it do nothing.
            foreach (Component comp in childs) {
                var settingAcceleratorBase = comp as CompSettingAcceleratorBase;
                FSEventManager.Send<FSEventManager.Object>(o => {
                    FSLogger.Debug("  --> " + settingAcceleratorBase?.ID);
                    settingAcceleratorBase?.UpdateEnable();
                });
            }
        }

        /// <summary>
        /// Focus on this component turns on the focus-scoped commands and OnUnfocused removes them,
        /// so that set exists only while this component holds focus.
        /// </summary>
        public override void OnFocused(Element element) {
            base.OnFocused(element);
            using (new CheckDeadlock(nameof(CompSetting) + "::" + nameof(OnFocused)))
            {
                RegisterFocusVoiceCommand();
            }
        }

        public override void OnUnfocused(Element element) {
            base.OnUnfocused(element);
            using (new CheckDeadlock(nameof(CompSetting) + "::" + nameof(OnUnfocused)))
            {
                UnregisterFocusVoiceCommand();
            }
        }

        /// <summary>
        /// Fills voiceCommandList with the 14 command ids that SetToastVoiceCommand registers. The
        /// bool is passed through as the last argument of the register call and is true only for
        /// VoiceGuide. Dictionary.Add throws ArgumentException on a repeated key, so this must run
        /// once per instance; SetEventHandlers calls it.
        /// </summary>
        void InitializeVoiceCommand()
        {
            voiceCommandList.Add(ResourceSettingLayer.GetVoiceId(ResourceSettingLayer.VoiceId.ChangePictureMode), false);
            voiceCommandList.Add(ResourceSettingLayer.GetVoiceId(ResourceSettingLayer.VoiceId.ChangeSoundMode), false);
            voiceCommandList.Add(ResourceSettingLayer.GetVoiceId(ResourceSettingLayer.VoiceId.ChangeSource), false);
            voiceCommandList.Add(ResourceSettingLayer.GetVoiceId(ResourceSettingLayer.VoiceId.ComparePictureMode), false);
            voiceCommandList.Add(ResourceSettingLayer.GetVoiceId(ResourceSettingLayer.VoiceId.SmartHub), false);
            voiceCommandList.Add(ResourceSettingLayer.GetVoiceId(ResourceSettingLayer.VoiceId.SleepTimer), false);
            voiceCommandList.Add(ResourceSettingLayer.GetVoiceId(ResourceSettingLayer.VoiceId.ConnectMobileDevice), false);
            voiceCommandList.Add(ResourceSettingLayer.GetVoiceId(ResourceSettingLayer.VoiceId.EditSource), false);
            voiceCommandList.Add(ResourceSettingLayer.GetVoiceId(ResourceSettingLayer.VoiceId.GameModeSettings), false);
            voiceCommandList.Add(ResourceSettingLayer.GetVoiceId(ResourceSettingLayer.VoiceId.StartApps), false);
            voiceCommandList.Add(ResourceSettingLayer.GetVoiceId(ResourceSettingLayer.VoiceId.ConnectDevice), false);
            voiceCommandList.Add(ResourceSettingLayer.GetVoiceId(ResourceSettingLayer.VoiceId.AllSettings), false);
            voiceCommandList.Add(ResourceSettingLayer.GetVoiceId(ResourceSettingLayer.VoiceId.QuickSetting), false);
            voiceCommandList.Add(ResourceSettingLayer.GetVoiceId(ResourceSettingLayer.VoiceId.VoiceGuide), true);
        }

        /// <summary>
        /// For each visible child of the setting layer, registers its select sid with CompSetFocus
        /// and each of its menu sids with CompCustom, or removes them when flagRegister is false. A
        /// child that is not a CompSettingAcceleratorBase gives a null select sid, which still
        /// reaches the VoiceManager call. It also gives a null menu list, which is skipped.
        /// VoiceMenuCommandSid is passed flagRegister.
        /// </summary>
        void SetCompVoiceCommand(bool flagRegister)
        {
            Component settingLayer = Child(CompSettingLayer.CLASS_ID);
            if (settingLayer == null)
            {
                FSLogger.Error("settingLayer is null");
                return;
            }

            List<Component> childs = settingLayer.ChildAll();
            if (childs == null)
            {
                FSLogger.Error("settingLayer child is null");
                return;
            }

            foreach (Component comp in childs)
            {
                if (comp.Visible is false)
                {
                    continue;
                }

                var settingAcceleratorBase = comp as CompSettingAcceleratorBase;
                var selectCommandSid = settingAcceleratorBase?.VoiceSelectCommandSid();
                var menuCommandSid = settingAcceleratorBase?.VoiceMenuCommandSid(flagRegister);

                if (flagRegister)
                {
                    Singleton<VoiceManager>.GetInstance().RegisterVoiceCommand(selectCommandSid, VCAction.CompSetFocus, comp);
                    if (menuCommandSid != null)
                    {
                        foreach (var command in menuCommandSid)
                        {
                            Singleton<VoiceManager>.GetInstance().RegisterVoiceCommand(command, VCAction.CompCustom, comp);
                        }
                    }
                }
                else
                {
                    Singleton<VoiceManager>.GetInstance().UnregisterVoiceCommand(selectCommandSid, VCAction.CompSetFocus, comp);
                    if (menuCommandSid != null)
                    {
                        foreach (var command in menuCommandSid)
                        {
                            Singleton<VoiceManager>.GetInstance().UnregisterVoiceCommand(command, VCAction.CompCustom, comp);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Registers or removes every voiceCommandList entry with the ToastException action. All
        /// entries point at the same ToastMessage voice id and carry their own bool. The list stays
        /// empty until InitializeVoiceCommand has run.
        /// </summary>
        void SetToastVoiceCommand(bool flagRegister)
        {
            string vid = ResourceSettingLayer.GetVoiceId(ResourceSettingLayer.VoiceId.ToastMessage);
            foreach (KeyValuePair<string, bool> item in voiceCommandList)
            {
                if (flagRegister)
                {
                    Singleton<VoiceManager>.GetInstance().RegisterVoiceCommand(item.Key, VCAction.ToastException, vid, item.Value);
                }
                else
                {
                    Singleton<VoiceManager>.GetInstance().UnregisterVoiceCommand(item.Key, VCAction.ToastException, vid, item.Value);
                }
            }
        }
    }
}
