/*
 * Implements the menu entry that opens the equalizer setup for the TV or the external speaker.
 * UpdateEnable recomputes Enable from the external speaker handshaking config and the equalizer
 * enable flags. For the internal speaker it also checks the current Avoc sound mode, and it
 * reports whether Enable changed. OnSelected records the selection, then either shows an
 * explanatory popup through SoundModeCommon or launches the matching setup app. It reads Enable as
 * last set by UpdateEnable, starting from true.
 */
using Tizen.TV.Service.CoBA.BPI;
using Tizen.TV.Service.CoBA.Core;
using Tizen.TV.Service.CoBA.Core.Util;
using System.Collections.Generic;
using Tizen.TV.Service.CoBA.Common;
using Tizen.TV.System.Avoc;
using Tizen.TV.System.Avoc.LibavocEnum;

namespace Tizen.Tv.App.CoBA.Components.Setting
{
    public sealed class SoundModeMenuItem : CompSettingMenuBase
    {
        /// <summary>
        /// AI sound status captured when the parent element builds this item; it is never refreshed
        /// here.
        /// </summary>
        private bool aiStatus;
        Element parent;

        public SoundModeMenuItem(Element parent, bool aiStatus)
        {
            FSLogger.Debug(string.Format("aiStatus: {0}", aiStatus));
            ID = "SoundModeSetting";
            this.parent = parent;
            this.aiStatus = aiStatus;
            Enable = true;
        }

        public bool UpdateEnable()
        {
            bool previousEnable = Enable;
            int extSpeakerHandshaking;

            FSConfigAdapter.GetInstance().GetConfigInt(FSConfigAdapter.IntKey.EXT_SPEAKER_HANDSHAKING, out extSpeakerHandshaking);
            FSLogger.Debug(string.Format("extSpeakerHandshaking: {0}", extSpeakerHandshaking));
            // A nonzero handshaking value is treated as external-only output, and zero as
            // internal-only.
            if (extSpeakerHandshaking != 0) // SpeakerMode == eExternalOnly
            {
                bool flagExtEquBoast;

                // If the flag query fails, Enable keeps its previous value.
                if (Singleton<CompSettingEnableChecker>.GetInstance().FlagMenuEnable(CompSettingEnableChecker.EXTENAL_EQUALIZER, out flagExtEquBoast)) //Get ExtSpeaker EquBoast Info
                {
                    if (flagExtEquBoast == false) //if Not support ExtEquBoast
                    {
                        Enable = false;
                    }
                    else
                    {
                        Enable = true;
                    }
                }
            }
            else // SpeakerMode == eInternalOnly
            {
                bool flagEquBoast;

                if (Singleton<CompSettingEnableChecker>.GetInstance().FlagMenuEnable(CompSettingEnableChecker.TV_EQUALIZER, out flagEquBoast)) //EquBoast Enable flag Get
                {
                    if (flagEquBoast == false)
                    {
                        Enable = false;
                    }
                    else
                    {
                        Enable = true;
                    }
                }
            }

            // Runs after the flag checks because it can only turn Enable off.
            UpdateEnableBySoundMode();

            FSLogger.Debug(string.Format("previousEnable: {0}, currentEnable: {1}", previousEnable, Enable));
            // Returns true only on a change. For example, an item that was enabled, on the
            // internal speaker with the equalizer flag true but a sound mode other than Standard,
            // ends with Enable false and returns true.
            if (Enable == previousEnable)
            {
                return false;
            }
            return true;
        }

        void UpdateEnableBySoundMode()
        {
            // Never re-enables; an item already disabled stays disabled.
            if (Enable == false)
                return;

            int extSpeakerHandshaking;
            FSConfigAdapter.GetInstance().GetConfigInt(FSConfigAdapter.IntKey.EXT_SPEAKER_HANDSHAKING, out extSpeakerHandshaking);
            // SpeakerMode == eInternalOnly
            if (extSpeakerHandshaking == 0) 
            {
                using (new CheckDeadlock("AvocGetSoundMode"))
                {
                    AvocAudioSoundModee currentSoundMode;
                    // A failed sound mode query leaves Enable unchanged; only a successfully read
                    // non-Standard mode disables the item.
                    if (Avocd.AvocGetSoundMode(out currentSoundMode, AvocSaveTypee.AvocSaveType_User) == 0 &&
                        currentSoundMode != AvocAudioSoundModee.AvocAudioSoundMode_Standard)
                    {
                        Enable = false;
                    }
                }
            }
        }

        public override void Update()
        {
            Title = ResourceSoundMode.Text(ResourceSoundMode.TextType.SetupSoundMode);
        }

        public override string VoiceMenuCommandSid()
        {
            return "TV_SID_EQUALIZER_SETUP";
        }

        public override void OnSelected()
        {
            base.OnSelected();
            // The selection is reported before any check, so blocked selections are reported too.
            KPIManager.SendMenuSelect(this, parent);

            // Called without the game flag; when it has shown a popup, nothing else happens.
            if (SoundModeCommon.ShowDisableInfomation())
                return;

            int extSpeakerHandshaking;
            FSConfigAdapter.GetInstance().GetConfigInt(FSConfigAdapter.IntKey.EXT_SPEAKER_HANDSHAKING, out extSpeakerHandshaking);
            if (extSpeakerHandshaking != 0) // SpeakerMode == eExternalOnly
            {
                if (!Enable)
                {
                    SoundModeCommon.ShowErrorInfomation(SoundModeCommon.MessageType.FunctionUnavailable);
                    return;
                }

                Dictionary<string, string> bundle = new Dictionary<string, string>();
                bundle.Add("__K_RELOCATE_BELOW", DB.PACKAGE_NAME);
                // External output opens the ug-load app with the relocate key set to
                // DB.PACKAGE_NAME.
                AppLauncher.LaunchApp("org.tizen.ug-load", bundle, false);
            }
            else // SpeakerMode == eInternalOnly
            {
                // With AI sound on, a disabled item gives the function message whatever the sound
                // mode. With AI sound off, a disabled item falls through, and in a non-Standard
                // mode it gets the sound mode message instead.
                if (aiStatus && !Enable)
                {
                    SoundModeCommon.ShowErrorInfomation(SoundModeCommon.MessageType.FunctionUnavailable);
                    return;
                }

                using (new CheckDeadlock("AvocGetSoundMode"))
                {
                    AvocAudioSoundModee currentSoundMode;
                    // A failed query is handled like a non-Standard mode and ends in the
                    // SoundModeUnavailable popup.
                    if (Avocd.AvocGetSoundMode(out currentSoundMode, AvocSaveTypee.AvocSaveType_User) == 0 &&
                        currentSoundMode == AvocAudioSoundModee.AvocAudioSoundMode_Standard)
                    {
                        if (Enable)
                        {
                            CompSettingCommon.LaunchSettingApp("equalizer", CompSettingCommon.RelocateType.Below);
                        }
                        else
                        {
                            SoundModeCommon.ShowErrorInfomation(SoundModeCommon.MessageType.FunctionUnavailable);
                        }
                    }
                    else
                    {
                        SoundModeCommon.ShowErrorInfomation(SoundModeCommon.MessageType.SoundModeUnavailable);
                    }
                }
            }
        }
    }
}
