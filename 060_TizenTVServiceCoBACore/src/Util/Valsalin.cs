/*
 * Handles the Back key on the Smart Hub home while the Valsalin scenario is on: it sends an
 * ask-release request through the CA library and hides the window. IsRunning reads the on/off flag
 * from config, ShowPopup gates on it, and ValsalinAskRelease does the send.
 */
using System;
using Tizen.TV.Application;
using Tizen.TV.Security.CA;
using Tizen.TV.Service.CoBA.BPI;
using Tizen.TV.Service.CoBA.Common;
using Tizen.TV.System.Config;

using CA = Tizen.TV.Security.CA;

namespace Tizen.TV.Service.CoBA.Core.Util
{

    // Deafult action on smart hub home is Show Popup Back Key -> Exit App if not Called SendAskRelease
    // SendAskRelease is Valsalin's policy, so if is not running Valsalin Scenario SendAskRelease is not sent
    public sealed class Valsalin
    {
        /// <summary>
        /// Returns false when the scenario is off, so the caller keeps its own default. Otherwise
        /// it returns the result of the send, or true after hiding the window if anything here
        /// throws.
        /// </summary>
        public static bool ShowPopup()
        {
            try
            {
                if (IsRunning() == false)
                {
                    return false;
                }

                FSConfigAdapter.GetInstance().GetConfigInt(FSConfigAdapter.IntKey.KEY_COUNTRY, out int info);
                SystemInfoCountryE systemInfoCountry = (SystemInfoCountryE)info;

                FSLogger.Debug($"KEY_COUNTRY: {info} /systemInfoCountry: {systemInfoCountry}");

                if (systemInfoCountry != SystemInfoCountryE.NETHERLANDS)
                {
                    FSLogger.Error($"Country {systemInfoCountry} is NOT Support Valsalin");
                }

                FSLogger.Info("Valsalin AskRelease");
                return ValsalinAskRelease();
            }
            catch (Exception e)
            {
                FSLogger.Error("Failed to Valsalin AskRelease " + e.Message);
                BPIFactory.GetInstance().SetWindowVisible(false);
            }

            return true;
        }

        // Define IntKey.KEY_VALSALIN_ISRUNNING to operating system properly
        public static bool IsRunning()
        {
            // The integer key takes precedence, and any nonzero value counts as running, since
            // Convert.ToBoolean treats only 0 as false.
            if(FSConfigAdapter.GetInstance().GetConfigInt(FSConfigAdapter.IntKey.KEY_VALSALIN_ISRUNNING, out int isValsalinRunningI))
            {
                FSLogger.Info($"Valsalin IntKey {Convert.ToBoolean(isValsalinRunningI)}");
                return Convert.ToBoolean(isValsalinRunningI);
            }

            // provisoned by file, Use this code when provisoned by file
            if(FSConfigAdapter.GetInstance().GetConfigBool(FSConfigAdapter.BoolKey.KEY_VALSALIN_ISRUNNING, out bool isValsalinRunning))
            {
                FSLogger.Info($"Valsalin BoolKey {isValsalinRunning}");
                return isValsalinRunning;
            }

            // With neither key readable, the scenario is treated as off.
            FSLogger.Info("No Valsalin Key");
            return false;
        }

        private static bool ValsalinAskRelease()
        {
            try
            {
                General caGeneral = API.GetGeneral();
                // A null General object means no request can be sent, so false is returned and the
                // window stays visible.
                if (caGeneral == null)
                {
                    FSLogger.Error("caGeneral is NULL");
                    return false;
                }

                caGeneral.SendAskRelease();
                // The window is hidden only after the request call returns without throwing.
                BPIFactory.GetInstance().SetWindowVisible(false);
                FSLogger.Error("SendAskRelease OK");
                return true;
            }
            catch (Exception e)
            {
                FSLogger.Error("Failed to CA API AskRelease " + e.Message);
            }

            return false;
        }
    }
}
