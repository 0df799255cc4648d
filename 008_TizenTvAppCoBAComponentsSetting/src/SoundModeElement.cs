/*
 * Provides the sound mode accelerator element. It holds one SoundModeMenuItem and produces the
 * element's UI data from its UI type, a dim flag and whether AI sound is active.
 */
using System.Collections.Generic;
using Tizen.TV.Service.CoBA.BPI;
using Tizen.TV.Service.CoBA.Core;
using Tizen.TV.Service.CoBA.Common;
using Tizen.TV.System;
using Tizen.TV.System.Avoc;
using Tizen.TV.System.Avoc.LibavocEnum;

namespace Tizen.Tv.App.CoBA.Components.Setting
{
    internal sealed class SoundModeElement : SettingAcceleratorElementBase
    {
        ResourceSoundMode.UIType uiType;
        bool flagDim = false;

        public SoundModeElement(Component parent, ResourceSoundMode.UIType type, bool enable) : base(parent)
        {
            FSLogger.Debug(string.Format("enable: {0}", enable));

            Menu = new List<MenuItem>();
            // The AI status is read once here and handed to the menu item, which keeps that value;
            // only Update reads it again.
            Menu.Add(new SoundModeMenuItem(this, AiSoundtatus()));
            ChangeMenuVisibility();

            uiType = type;
            flagDim = !enable;
        }

        public override void Update()
        {
            bool aiStatus = AiSoundtatus();

            // The AI status is re-read on each Update, so UIJson follows changes made after
            // construction.
            UIJson = ResourceSoundMode.Data(uiType, flagDim, aiStatus);
        }

        /// <summary>
        /// Returns true when either source reports AI sound on. A vconf value of 1 returns at once.
        /// A failed read or any other value falls through to the Avoc query. There, a failed call
        /// is only logged and Get is still tested, and an exception ends in false.
        /// </summary>
        private bool AiSoundtatus()
        {
            int avaOnOffFlag = 0;

            if (Vconf.GetInt("db/aisound-app/ava_onoff_flag", out avaOnOffFlag) != 0)
            {
                FSLogger.Info("Get db/aisound-app/ava_onoff_flag falied");
            }
            else
            {
                if (avaOnOffFlag == 1)
                {
                    FSLogger.Info("AVA On");
                    return true;
                }
            }

            using (new CheckDeadlock("AvocGetAiAudioSceneBased"))
            {
                try
                {
                    int Get = 0;
                    if (Avocd.AvocGetAiAudioSceneBased(out Get) != 0)
                    {
                        FSLogger.Error("AvocGetAiAudioSceneBased failed");
                    }
                    FSLogger.Debug(string.Format("AvocGetAiAudioSceneBased: {0}", Get));
                    if (Get == 1)
                    {
                        return true;
                    }
                }
                catch (global::System.Exception e)
                {
                    FSLogger.Exception(e);
                }
            }

            return false;
        }

        public override void UpdateEnable(bool enable)
        {
            FSLogger.Debug(string.Format("enable: {0}, flagDim: {1}", enable, flagDim));
            // Dim is the inverse of enable, and it only reaches UIJson at the next Update.
            flagDim = !enable;
        }
    }
}
