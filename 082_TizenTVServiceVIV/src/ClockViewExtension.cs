/*
 * A view plugin with class id "VIVClock" that hosts the clock through ClockController and reacts
 * to lifecycle calls and changes to the CLOCK_OPTION config. Create reads the mode, starts the
 * matching controller, applies the current option string and registers itself as a listener.
 * Destroy undoes the registration and terminates the controller. Update reacts to the focus
 * status: unfocused disables linker availability and the overlay, while focused re-enables
 * availability, re-applies the stored option and replays TTS. Both clockControl and mode are set
 * in Create, so the other calls rely on Create having run first.
 */
using System;
using Newtonsoft.Json.Linq;
using Tizen.NUI.BaseComponents;
using Tizen.TV.Service.CoBA.Common;

namespace Tizen.TV.Service.VIV
{
/// <summary>
/// ClockViewExtension
/// </summary>
    internal class ClockViewExtension : ViewPlugin, IConfigStrListener
    {
        private ClockController clockControl = null;

        /// <summary>
        /// Alloc
        /// </summary>
        /// <param name="parent">ViewPlugin</param>
        /// <returns>ViewPlugin</returns>
        public static ViewPlugin Alloc(ViewPlugin parent, string instanceId)
        {
            // Factory that returns a new instance tied to the given parent and instance id.
            return new ClockViewExtension(parent, instanceId);
        }

        /// <summary>
        /// CLASS_ID
        /// </summary>
        public static readonly string CLASS_ID = "VIVClock";
        /// <summary>
        /// Kept so that every later SetClockOption call passes the same mode that Create chose.
        /// </summary>
        private string mode = "";

        /// <summary>
        /// ClockViewExtension
        /// </summary>
        /// <param name="parent">ViewPlugin</param>
        public ClockViewExtension(ViewPlugin parent, string instanceId)
            : base(parent, CLASS_ID, instanceId)
        {
        }

        /// <summary>
        /// Create
        /// </summary>
        /// <param name="myview">myview</param>
        /// <param name="json">json</param>
        public override void Create(View myview, JObject json)
        {
            FSLogger.Debug("extension create");

            // A "mode" entry is required: the indexer returns null for a missing key, and the
            // ToString call then throws.
            mode = json["mode"].ToString();

            FSLogger.Debug("clock mode : " + mode);

            clockControl = new ClockController();
            // Only "clock_simple" selects the simple view. Both partial modes and any unknown mode
            // start the weather controller.
            switch (mode)
            {
                case "clock_wheather_partial":
                case "clock_wheather_partial2":
                    clockControl.StartWeatherController(myview, mode);
                    break;

                case "clock_simple":
                    clockControl.StartClockSimpleController(myview);
                    break;

                default:
                    clockControl.StartWeatherController(myview, mode);
                    break;
            }

            string overlaid_info;
            // The stored option is applied once before listening begins, so the view starts in the
            // configured overlay state.
            FSConfigAdapter.GetInstance().GetConfigStr(FSConfigAdapter.StrKey.CLOCK_OPTION, out overlaid_info);
            clockControl.SetClockOption(mode, overlaid_info);
            FSConfigAdapter.GetInstance().RegisterConfigStrChanged(FSConfigAdapter.StrKey.CLOCK_OPTION, this);
        }

        /// <summary>
        /// Destroy
        /// </summary>
        public override void Destroy()
        {
            FSLogger.Debug("extension destroy");
            // Stops listening for option changes before the controller is terminated.
            FSConfigAdapter.GetInstance().UnregisterConfigStrChanged(FSConfigAdapter.StrKey.CLOCK_OPTION, this);
            clockControl.Terminate();
        }

        /// <summary>
        /// Show
        /// </summary>
        public override void Show()
        {
            FSLogger.Debug("extension show");
            clockControl.PlayTts();
        }

        /// <summary>
        /// Hide
        /// </summary>
        public override void Hide()
        {
            FSLogger.Debug("extension hide");
        }

        /// <summary>
        /// Update
        /// </summary>
        /// <param name="obj">obj</param>
        public override void Update(JObject obj)
        {
            FSLogger.Info("Update");
            try
            {
                string status = "";
                // A missing status leaves the string empty, which matches neither branch below.
                if (obj["status"] != null)
                {
                    status = obj["status"]?.ToString();
                }
                FSLogger.Info("status:" + status);

                // show_state is read and logged only and does not affect behavior.
                string showState = obj["show_state"]?.ToString();
                FSLogger.Info("showState:" + showState);

                // Any status other than "focused" or "unfocused" is ignored.
                if (status == "unfocused")
                {
                    UnfocusedControl();
                }
                else if (status == "focused")
                {
                    FocusedControl();
                }
            }
            catch (Exception e)
            {
                FSLogger.Exception(e);
            }
        }

        /// <summary>
        /// Doxygen
        /// </summary>
        /// <returns>string</returns>
        public override string Doxygen()
        {
            return "ClockViewExtention";
        }

        /// <summary>
        /// OnChange
        /// </summary>
        /// <param name="key">key</param>
        /// <param name="changedValue">changedValue</param>
        public void OnChange(FSConfigAdapter.StrKey key, string changedValue)
        {
            FSLogger.Info($"OnChange key:{key}, changedValue:{changedValue}");

            // Only non-empty CLOCK_OPTION changes are passed on. Other keys and empty values are
            // dropped here.
            if (FSConfigAdapter.StrKey.CLOCK_OPTION == key && !string.IsNullOrEmpty(changedValue))
            {
                clockControl.SetClockOption(mode, changedValue);
            }
        }

        private void UnfocusedControl()
        {
            FSLogger.Info("UnfocusedControl");
            clockControl.SetClockAvailableByFocused(false);
            // Losing focus turns the overlay off on the view only, and leaves the linker's user
            // option as it was.
            clockControl.SetClockOptionForOverlaid(false);
        }

        private void FocusedControl()
        {
            FSLogger.Info("FocusedControl");
            clockControl.SetClockAvailableByFocused(true);
            string overlaid_info;
            // Focus re-reads the stored option instead of restoring an earlier state, so an option
            // of "Y" makes the linker Update again on each focus.
            FSConfigAdapter.GetInstance().GetConfigStr(FSConfigAdapter.StrKey.CLOCK_OPTION, out overlaid_info);
            clockControl.SetClockOption(mode, overlaid_info);
            clockControl.PlayTts();
        }
    }
}
