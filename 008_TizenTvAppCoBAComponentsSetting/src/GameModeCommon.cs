/*
 * Decides whether game mode settings may open and whether auto mode applies to the current input.
 * ShowDisableInfomation returns false when any of three game-mode menu flags is enabled; otherwise
 * it shows a message and returns true, so callers stop there. FlagSupportAutoMode combines an
 * integer config value, the current HDMI source and two system-info features. Those features and
 * an energy-regulation flag are read lazily into nullable static fields. A field that fails to
 * load stays null, so the lookup is tried again on the next access.
 */
using System;
using System.Collections.Generic;
using Tizen.TV.Broadcast.TVService;
using Tizen.TV.Broadcast.TVService.API.Interface;
using Tizen.TV.Broadcast.TVService.Types;
using Tizen.TV.Service.CoBA.BPI;
using Tizen.TV.Service.CoBA.Core;
using Tizen.TV.Service.CoBA.Core.Util;
using Tizen.TV.Service.CoBA.Common;
using Tizen.TV.Service.Settings;
using Tizen.TV.System.Config;

namespace Tizen.Tv.App.CoBA.Components.Setting
{
    public sealed class GameModeCommon
    {
        public static bool ShowDisableInfomation()
        {
            // If the settings service is not ready, the flags are never checked and the disable
            // message is shown. Otherwise the flags are tried in this order: GAME_MODE,
            // GAME_MODE_AUTO, GAME_MODE_SETTING. A query that fails counts as disabled.
            if (Settings.FlagServiceReady())
            {
                if (Singleton<CompSettingEnableChecker>.GetInstance().FlagMenuEnable(CompSettingEnableChecker.GAME_MODE, out bool gameModeEnable)
                && gameModeEnable)
                {
                    return false;
                }
                else if (Singleton<CompSettingEnableChecker>.GetInstance().FlagMenuEnable(CompSettingEnableChecker.GAME_MODE_AUTO, out bool gameModeAutoEnable)
                && gameModeAutoEnable)
                {
                    return false;
                }
                else if (Singleton<CompSettingEnableChecker>.GetInstance().FlagMenuEnable(CompSettingEnableChecker.GAME_MODE_SETTING, out bool gameModeSettingEnable)
                && gameModeSettingEnable)
                {
                    return false;
                }
            }
            else
            {
                CompSettingCommon.ShowDisableMessage();
                return true;
            }

            // check whether the current input source is TV or Others.
            try
            {
                using (var checkDeadlock = new CheckDeadlock("Check See Color"))
                {
                    // If TVS is terminated, the source control is never created and the source
                    // stays NONE. NONE counts as non-TV, so the picture mode is still checked.
                    Source currentSource = Source.NONE;
                    IServiceUtility serviceUtility = TVServiceAPI.Instance().CreateServiceUtility();
                    bool isTvsTerminated = false;
                    serviceUtility.IsTvsTerminated(ref isTvsTerminated);
                    if (!isTvsTerminated)
                    {
                        using (ISourceControl sourceControl = TVServiceAPI.Instance().CreateSourceControl(Profile.MAIN, 0))
                        {
                            sourceControl.GetCurrentSourceInfo(ref currentSource);
                        }
                    }
                    FSLogger.Debug($"currentSource: {currentSource}");

                    // For example, an HDMI source in Game picture mode shows the disable message.
                    // A TV source skips the picture check and falls through to the generic dialog.
                    if (currentSource != Source.TV)
                    {
                        Picture.GetCurrentPictureMode(out Tizen.TV.System.Avoc.LibavocEnum.AvocPictureModee avocPictureMode);
                        FSLogger.Debug($"avocPictureMode: {avocPictureMode}");
                        if (avocPictureMode == Tizen.TV.System.Avoc.LibavocEnum.AvocPictureModee.Game)
                        {
                            CompSettingCommon.ShowDisableMessage();
                            return true;
                        }
                    }
                }
            }
            catch (Exception e)
            {
                // A failure is only logged; control falls through to the "not available" dialog,
                // so the method still returns true.
                FSLogger.Exception(e);
            }

            string message = ResourceGameMode.Text(ResourceGameMode.TextType.NotAvailable);
            // The dialog has a single OK button with a null action and is shown with PERSIST_DIM.
            List<MessageBox.Button> buttons = new List<MessageBox.Button>() { new MessageBox.Button(ResourceGameMode.Text(ResourceGameMode.TextType.Ok), null) };
            string title = ResourceGameMode.Text(ResourceGameMode.TextType.Information);
            MessageBox messageBox = new MessageBox(title, message, buttons, 0
                , DimType.PERSIST_DIM);
            messageBox.Show();
            return true;
        }

        public static bool FlagSupportAutoMode()
        {
            // A failed config read or a value of 0 means no auto mode. Any nonzero value
            // continues, not only the 1–3 named in the log.
            if (!FSConfigAdapter.GetInstance().GetConfigInt(FSConfigAdapter.IntKey.GameMode, out int gameMode))
            {
                FSLogger.Debug("Get IntKey.GameMode is failed");
                return false;
            }

            FSLogger.Debug($"gameMode, 0 do not support Auto, 1,2,3 support Auto: {gameMode}");

            if (gameMode == 0)
            {
                return false;
            }

            try
            {
                Source currentSource = CompSettingCommon.CurrentSource();
                // Only HDMI1–HDMI6 can yield true; every other source returns false below. Each
                // case rejects its port when the feature is on and the configured port matches.
                // Example: with port 2, HDMI2 gives false and HDMI3 gives true. Short-circuit
                // evaluation means the port number is read only when the feature is on.
                switch (currentSource)
                {
                    case Source.HDMI1:
                        if (IsSupportHdbtSource && HdbtPortNumber == 1)
                        {
                            FSLogger.Info("IsSupportHdbtSource && HdbtPortNumber == 1");
                            return false;
                        }
                        return true;
                    case Source.HDMI2:
                        if (IsSupportHdbtSource && HdbtPortNumber == 2)
                        {
                            FSLogger.Info("IsSupportHdbtSource && HdbtPortNumber == 2");
                            return false;
                        }
                        return true;
                    case Source.HDMI3:
                        if (IsSupportHdbtSource && HdbtPortNumber == 3)
                        {
                            FSLogger.Info("IsSupportHdbtSource && HdbtPortNumber == 3");
                            return false;
                        }
                        return true;
                    case Source.HDMI4:
                        if (IsSupportHdbtSource && HdbtPortNumber == 4)
                        {
                            FSLogger.Info("IsSupportHdbtSource && HdbtPortNumber == 4");
                            return false;
                        }
                        return true;
                    case Source.HDMI5:
                        if (IsSupportHdbtSource && HdbtPortNumber == 5)
                        {
                            FSLogger.Info("IsSupportHdbtSource && HdbtPortNumber == 5");
                            return false;
                        }
                        return true;
                    case Source.HDMI6:
                        if (IsSupportHdbtSource && HdbtPortNumber == 6)
                        {
                            FSLogger.Info("IsSupportHdbtSource && HdbtPortNumber == 6");
                            return false;
                        }
                        return true;
                }
            }
            catch (Exception e)
            {
                // An exception while reading the source is logged and yields false.
                FSLogger.Exception(e);
            }

            return false;
        }

        public static bool IsSupportHdbtSource
        {
            get
            {
                try
                {
                    // Loaded once on success; if the lookup throws, the field stays null, false is
                    // returned, and the next access tries again.
                    if (isSupportHdbtSource == null)
                    {
                        isSupportHdbtSource = system_info.GetCustomBoolean("com.quavilor/featureconf/hdbt_source_support");
                    }
                    FSLogger.Error($"isSupportHdbtSource: {isSupportHdbtSource}");
                    return (bool)isSupportHdbtSource;
                }
                catch (Exception e)
                {
                    FSLogger.Error(e);
                }
                return false;
            }
        }

        public static int HdbtPortNumber
        {
            get
            {
                try
                {
                    // The same lazy pattern. On failure it returns -1, which matches no HDMI case,
                    // so HDMI sources keep auto mode.
                    if (hdbtPortNumber == null)
                    {
                        hdbtPortNumber = system_info.GetCustomInt("com.quavilor/featureconf/hdmi_port_for_hdbt");
                    }
                    FSLogger.Error($"hdbtPortNumber: {hdbtPortNumber}");
                    return (int)hdbtPortNumber;
                }
                catch (Exception e)
                {
                    FSLogger.Error(e);
                }
                return -1;
            }
        }

        /// <summary>
        /// Is this Model Energy regulation Country? : determination based on 'Energy EU' Tv feature
        /// </summary>
        public static bool FlagEnergyRegulation
        {
            get
            {
                try
                {
                    // This flag is cached the same way and logged only when first loaded; an
                    // exception yields false without caching.
                    if (isEnergyRegulation == null)
                    {
                        isEnergyRegulation = system_info.GetCustomBoolean("com.quavilor/featureconf/setting.eu_energy_regulation");
                        FSLogger.Debug($"EnergyRegulation? : {isEnergyRegulation}");
                    }
                    return (bool)isEnergyRegulation;
                }
                catch (Exception e)
                {
                    FSLogger.Exception(e);
                }
                return false;
            }
        }

        /// <summary>
        /// Null means the value has not been loaded successfully yet.
        /// </summary>
        static bool? isSupportHdbtSource = null;
        static int? hdbtPortNumber = null;
        static bool? isEnergyRegulation = null;
    }
}
