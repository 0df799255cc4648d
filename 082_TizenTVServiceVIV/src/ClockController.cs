/*
 * Creates one of two clock views and drives it, tying the weather variant to the
 * WeatherServerLinker singleton. The weather path builds the partial view, registers an update
 * callback, initializes the linker, then fills and positions the view. The simple path only builds
 * and shows its view. The option, overlay and TTS methods null-check the weather view, so in
 * simple mode they leave the view alone, but SetClockOption and SetClockAvailableByFocused still
 * reach the linker. Terminate disposes the linker and deactivates whichever views were created.
 */
using System;
using Newtonsoft.Json.Linq;
using Tizen.NUI.BaseComponents;
using Tizen.TV.Service.CoBA.Common;

namespace Tizen.TV.Service.VIV
{
/// <summary>
/// ClockController
/// </summary>
    internal class ClockController
    {
        /// <summary>
        /// Assigned only by StartWeatherController and null in simple mode, which is why the other
        /// members check it before use.
        /// </summary>
        private ClockWeatherPartialView clockWeatherPartialView = null;
        private ClockSimpleView clockSimpleView = null;

        /// <summary>
        /// ClockController
        /// </summary>
        public ClockController()
        {
        }

        /// <summary>
        /// StartWeatherController
        /// </summary>
        /// <param name="parent">parent</param>
        /// <param name="mode">mode</param>
        /// <returns>Tizen.NUI.BaseComponents.View</returns>
        public View StartWeatherController(View parent, String mode)
        {
            clockWeatherPartialView = new ClockWeatherPartialView(parent, mode);
            // The callback is registered before Init, so it is in place once the linker starts.
            RegisterWeatherServer();
            WeatherServerLinker.Instance.Init();
            // The view is created first and only then filled with clock and weather data and laid
            // out.
            View clock = clockWeatherPartialView.CreateView();
            clockWeatherPartialView.UpdateClockInfo();
            clockWeatherPartialView.UpdateWeatherInfo();
            clockWeatherPartialView.SetTextPosition();

            return clock;
        }

        /// <summary>
        /// StartClockSimpleController
        /// </summary>
        /// <param name="parent">parent</param>
        /// <returns>Tizen.NUI.BaseComponents.View</returns>
        public View StartClockSimpleController(View parent)
        {
            clockSimpleView = new ClockSimpleView(parent);
            View clock = clockSimpleView.CreateView();
            clockSimpleView.Show();
            return clock;
        }

        private void RegisterWeatherServer()
        {
            FSLogger.Debug("Register start");
            WeatherServerLinker.Instance.RegisterUpdateDoneCallback(UpdateDoneCallback);

            FSLogger.Debug("Register done");
        }

        private void UnregisterWeatherServer()
        {
            FSLogger.Debug("Unregister start");
            WeatherServerLinker.Instance.UnregisterUpdateDoneCallback(UpdateDoneCallback);
            FSLogger.Debug("Unregister done");
        }

        private void UpdateDoneCallback()
        {
            FSLogger.Debug("UpdateDoneCallback()");
            // No null check is needed here, because the callback is registered only after this
            // field has been assigned.
            clockWeatherPartialView.UpdateWeatherInfo();
        }

        private void HandleServerException(string message)
        {
            FSLogger.Error("server exception!!" + message);
        }

        public void Terminate()
        {
            FSLogger.Error("Terminate start");
            // The shared linker is disposed in both modes, even if only the simple view was
            // started.
            WeatherServerLinker.Instance.Dispose();
            if (clockWeatherPartialView != null)
            {
                UnregisterWeatherServer();
                clockWeatherPartialView.Deactivate();
            }

            if (clockSimpleView != null)
            {
                clockSimpleView.Deactivate();
            }

            FSLogger.Error("Terminate done");
        }

        public void SetClockOption(string mode, string jsonOption)
        {
            FSLogger.Info("mode : " + mode + ", jsonOption : " + jsonOption);
            // In the second partial mode the options are ignored entirely: the JSON is not parsed,
            // and neither the overlay nor the linker's user option changes.
            if ("clock_wheather_partial2" == mode)
            {
                // Do nothing
            }
            else
            {
                // A null or empty option leaves the current overlay and linker state as they were.
                if (string.IsNullOrEmpty(jsonOption))
                {
                    return;
                }

                string overlaid_info = "";
                // JObject.Parse throws on malformed JSON, and nothing here catches it, so the
                // exception goes to the caller.
                JObject jsetVideoInfo = JObject.Parse(jsonOption);
                if (jsetVideoInfo != null)
                {
                    // A missing key yields null, which is not "Y", so the off branch runs. For
                    // example, {"overlaid_info":"Y"} turns the overlay on, sets the user option
                    // and requests an Update, while any other value turns it off without an
                    // Update.
                    overlaid_info = jsetVideoInfo["overlaid_info"]?.ToString();
                }

                FSLogger.Info("overlaid " + overlaid_info);
                if ("Y" == overlaid_info)
                {
                    if (clockWeatherPartialView != null)
                    {
                        clockWeatherPartialView.setOverlaid(true);
                    }
                    WeatherServerLinker.Instance.SetConnectingUserOption(true);
                    WeatherServerLinker.Instance.Update();
                }
                else
                {
                    if (clockWeatherPartialView != null)
                    {
                        clockWeatherPartialView.setOverlaid(false);
                    }
                    WeatherServerLinker.Instance.SetConnectingUserOption(false);
                }
            }
        }

        /// <summary>
        /// Changes only the view's overlay state and leaves the linker's user option untouched.
        /// </summary>
        public void SetClockOptionForOverlaid(bool on)
        {
            FSLogger.Info($"on : {on}");
            if (clockWeatherPartialView != null)
            {
                clockWeatherPartialView.setOverlaid(on);
                FSLogger.Info($"setOverlaid on : {on} done");
            }
        }

        /// <summary>
        /// Any exception from TTS playback is logged and swallowed, so the lifecycle callers are
        /// not interrupted.
        /// </summary>
        internal void PlayTts()
        {
            try
            {
                if (clockWeatherPartialView != null)
                {
                    clockWeatherPartialView.PlayTts();
                }
            }
            catch (Exception e)
            {
                FSLogger.Exception(e);
            }
        }

        /// <summary>
        /// Passed to the linker whatever the mode, including simple mode.
        /// </summary>
        public void SetClockAvailableByFocused(bool on)
        {
            FSLogger.Info($"on : {on}");
            WeatherServerLinker.Instance.SetConnectingAvailableByFocused(on);
        }
    }
}
