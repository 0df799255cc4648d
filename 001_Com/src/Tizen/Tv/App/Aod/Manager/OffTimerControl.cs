/*
 * When ambient mode is on, reads an off-timer flag and an hour count from the DICTIONARY config
 * JSON. It keeps at most one NUI timer, and when that timer fires it launches the welcome-mode app
 * to request power off. CheckSettingOffTimer chooses between StartOffTimer and StopOffTimer, and
 * StartOffTimer stops any existing timer first, so the single field is replaced rather than
 * duplicated.
 */
using System;
using Tizen.TV.Service.CoBA.Common;
using Tizen.TV.Service.CoBA.Core;
using Tizen.TV.Service.CoBA.Core.Util;
using Tizen.NUI;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace Tizen.Tv.App.Aod.Manager
{
    class OffTimerControl : Singleton<OffTimerControl>
    {
        /// <summary>
        /// The one active timer, or null when none is running, which lets StopOffTimer be called
        /// repeatedly.
        /// </summary>
        private Timer offTimer = null;

        public OffTimerControl()
        {

        }

        ~OffTimerControl()
        {

        }

        public void CheckSettingOffTimer(bool ambientOn)
        {
            FSLogger.Info("CheckSettingOffTimer");

            if (ambientOn)
            {
                var tempData = string.Empty;
                FSConfigAdapter.GetInstance().GetConfigStr(FSConfigAdapter.StrKey.DICTIONARY, out tempData);

                JObject jObj = null;

                if (!string.IsNullOrEmpty(tempData))
                {
                    jObj = JObject.Parse(tempData);
                }

                // Empty config text ends the check here without stopping a timer that is already
                // running.
                if (jObj == null)
                {
                    return;
                }

                var offTimer = (string)null;
                var offTimerTime = (string)null;

                if (jObj["off_timer"] != null)
                {
                    offTimer = jObj["off_timer"].ToString();
                }
                if (jObj["off_timer_time"] != null)
                {
                    offTimerTime = jObj["off_timer_time"].ToString();
                }
                FSLogger.Info($"offTimer {offTimer}, offTimerTime {offTimerTime}");

                // The timer starts only when the flag is exactly "Y" and a time is present;
                // anything else stops it.
                if (!string.IsNullOrEmpty(offTimer) && !string.IsNullOrEmpty(offTimerTime) && offTimer == "Y")
                {
                    int offTimerValue;
                    // If the time text is not a number, offTimerValue stays 0 and StartOffTimer
                    // only stops the timer.
                    int.TryParse(offTimerTime, out offTimerValue);

                    StartOffTimer(offTimerValue);
                }
                else
                {
                    StopOffTimer();
                }
            }
            else
            {
                StopOffTimer();
            }
        }

        public void StartOffTimer(int value)
        {
            StopOffTimer();

            FSLogger.Info($"StartOffTimer value:{value}");

            if (value <= 0)
            {
                return;
            }

            // The value is in hours and the timer counts milliseconds, so 2 becomes 2*1000*60*60 =
            // 7,200,000.
            var delay = value * 1000 * 60 * 60;
            offTimer = new Timer(Convert.ToUInt32(delay));
            offTimer.Tick -= OnOffTimerCallback;
            offTimer.Tick += OnOffTimerCallback;
            offTimer.Start();

            FSLogger.Info("offTimer.Start");
        }

        public void StopOffTimer()
        {
            FSLogger.Info("StopOffTimer");

            if (offTimer != null)
            {
                offTimer.Stop();
                offTimer.Tick -= OnOffTimerCallback;
                offTimer.Dispose();
                offTimer = null;
            }
        }

        private bool OnOffTimerCallback(object source, Timer.TickEventArgs e)
        {
            FSLogger.Info($"OnOffTimerCallback, request power off by launch welcome-mode");

            AppLauncher.LaunchApp("org.tizen.welcome-mode");

            // Returning false stops the timer after this tick, so it fires only once.
            return false;
        }

    }
}
