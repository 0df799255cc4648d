/*
 * Controls the TV's ambient screen state for the AOD lifestyle app type through ScreenAPI and
 * relays related events through the service manager. SetAmbientMode is the main path. It refuses
 * while TVStatusController reports paused, unless forced. It also refuses to turn on when the
 * fast-USB-booting system value is 1. Otherwise it allocates the main scaler before requesting
 * FULL_POWER, then broadcasts the new state and lets OffTimerControl react. The constructor
 * subscribes to mobile detection changes, and a reported value of 0 raises the notification
 * through NotiControl; brightness, notification results and the off timer are thin forwards.
 */
using System;
using System.Collections.Generic;
using Tizen.TV.System.Config;
using Tizen.TV.System.Screen;
using Tizen.TV.Service.CoBA.Common;

using Tizen.TV.Service.CoBA.Core;

using Tizen.Applications;
using Tizen.Tv.App.Aod.Util;
using Com.Quavilor.TV.Aod;

namespace Tizen.Tv.App.Aod.Manager
{
    /// <summary>
    /// Reached through Singleton&lt;AmbientSettingManager&gt;; as an IHandleService it receives
    /// commands in OnCommand, which only logs them.
    /// </summary>
    class AmbientSettingManager : Singleton<AmbientSettingManager>, IHandleService
    {

        public static readonly string PORTLAND_STATE = "memory/portland/state";

        public AmbientSettingManager()
        {
            FSLogger.Info("AmbientSettingManager Constructor");

            // Subscribing in the constructor means detection events reach this instance from the
            // moment the singleton is first created.
            ScreenAPI.MobileDetectionStateChanged += OnAmbientDeviceDetectedStateChanged;
        }

        ~AmbientSettingManager()
        {
            // The finalizer stops any running off timer when the instance is collected.
            Singleton<OffTimerControl>.GetInstance().StopOffTimer();
        }

        private void OnAmbientDeviceDetectedStateChanged(object sender, MobileDetectionStateChangedEventArgs e)
        {
            FSLogger.Info(string.Format("e.intVal:{0}", e.intVal));

            // Only the value 0 acts, and the notificationLaunchBLE flag is set before
            // NotiControl.Show invokes the service; any other value is just logged.
            if (e.intVal == 0)
            {
                Singleton<TVStatusController>.GetInstance().notificationLaunchBLE = true;
                NotiControl.Show();
            }
        }

        public void OnCommand(string command, Dictionary<string, string> values, ServiceManager.ReplyCallback callback)
        {
            FSLogger.Info("Command : " + command);
        }

        public void SetAmbientMode(bool on, bool forceSet = false)
        {
            FSLogger.Info(string.Format("on: {0}, forceSet: {1}", on, forceSet));

            FSLogger.Error(string.Format("paused : {0}", Singleton<TVStatusController>.GetInstance().paused));
            // forceSet bypasses only this paused check, so the fast-USB-booting check still
            // applies when turning on. Returning here also skips the event and the off-timer
            // update.
            if (Singleton<TVStatusController>.GetInstance().paused && forceSet == false)
            {
                FSLogger.Error("paused with normal case, do not set ambient mode");
                return;
            }

            if (on)
            {
                int res = system_info.GetInt(SystemInfoKeye.FILENAME_FASTUSBBOOTING);
                FSLogger.Info(string.Format("FastUsbBootingOnoff: {0}", res));
                // A value of 1 aborts turning on before any screen state change, event or
                // off-timer call; turning off is never blocked by this check.
                if (res == 1)
                {
                    FSLogger.Error("MGA(Multi Point Grayscale Adjust) do not set ambient mode");
                    return;
                }

                FSLogger.Info("SetAmbientMode: ScreenManagerSetAmbientScreenState FULL POWER");
                // Scaler allocation is requested before FULL_POWER, and MainScalerResourceAllocate
                // catches its own exceptions, so a failure there does not stop the state change.
                MainScalerResourceAllocate();
                ScreenAPI.ScreenManagerSetAmbientScreenState(ScreenManagerAmbientScreenState.FULL_POWER,  ScreenManagerLifestyleAppType.AOD);
            }
            else
            {
                FSLogger.Info("SetAmbientMode: ScreenManagerSetAmbientScreenState NONE");
                ScreenAPI.ScreenManagerSetAmbientScreenState(ScreenManagerAmbientScreenState.NONE, ScreenManagerLifestyleAppType.AOD);
            }

            FSLogger.Info("SetAmbientMode setting done");

            // The event and the off-timer check run for both on and off, after the screen state
            // call.
            SendEventAmbientModeChange(on);

            Singleton<OffTimerControl>.GetInstance().CheckSettingOffTimer(on);
        }

        public bool IsAmbientFullPowerMode()
        {
            // Starts at NONE so the result is false if the getter leaves the ref value unchanged.
            ScreenManagerAmbientScreenState enCurrState = ScreenManagerAmbientScreenState.NONE;
            ScreenAPI.ScreenManagerGetAmbientScreenState(ref enCurrState);

            FSLogger.Info("state: "+enCurrState);
            return (enCurrState == ScreenManagerAmbientScreenState.FULL_POWER);
        }

        public void SetAutoBrightness(bool on)
        {
            FSLogger.Info(string.Format("ScreenManagerSetAutoBrightnessSettingValue on: {0}", on));

            ScreenAPI.ScreenManagerSetAutoBrightnessSettingValue(on, ScreenManagerLifestyleAppType.AOD);
        }

        public void SetBrightness(int value)
        {
            FSLogger.Info(string.Format("SetBrightness value: {0}", value));

            ScreenAPI.ScreenManagerSetAmbientPictureSettingValue(ScreenManagerLifestyleAppType.AOD, ScreenManagerAmbientPictureSetting.BACKLIGHT, value);
        }

        public void SetNotiResult(string operation)
        {
            FSLogger.Info("SetNotiResult: " + operation);

            NotiControl.SetNotiResult(operation);
        }

        /// <summary>
        /// value reaches StartOffTimer only when on is true; stopping ignores it.
        /// </summary>
        public void SetOffTimer(bool on, int value = 0)
        {
            FSLogger.Info(string.Format("SetOffTimer: {0} value: {1}", on, value));

            if (on)
            {
                Singleton<OffTimerControl>.GetInstance().StartOffTimer(value);
            }
            else
            {
                Singleton<OffTimerControl>.GetInstance().StopOffTimer();
            }
        }

        /// <summary>
        /// Skips the request when the last focused id contains "cinemagraph", otherwise enables
        /// auto power control. LastFocusId parses stored JSON, so malformed config throws; the
        /// catch logs it and returns without allocating.
        /// </summary>
        internal void MainScalerResourceAllocate()
        {

            try
            {
                string id = Util.AodUtil.LastFocusId();
                FSLogger.Info("lastFocusID:" + id);

                // bypass if cinemagraph 
                if (id.Contains("cinemagraph"))
                {
                    return;
                }

                FSLogger.Error("request to allocate main scaler.");
                Tizen.TV.System.Screen.ScreenAPI.ScreenManagerSetAutoPowerControl(true);
            }
            catch (Exception ex)
            {
                FSLogger.Error(" Fail MainScalerResourceAllocate");
                FSLogger.Exception(ex);
            }
        }

        /// <summary>
        /// Sends {"ambient": "on"} or {"ambient": "off"} as the ambient screen state app event.
        /// </summary>
        private static void SendEventAmbientModeChange(bool bAmbient)
        {
            Dictionary<string, string> val = new Dictionary<string, string>();

            if (val.Count > 0)
            {
                val.Clear();
            }

            if (bAmbient)
            {
                val.Add("ambient", "on");
            }
            else
            {
                val.Add("ambient", "off");
            }

            FSLogger.Info(string.Format("send ambient change event - bAmbient: {0}", bAmbient));
            Singleton<ServiceManager>.GetInstance().InvokeService(Util.AodUtil.COMMAND_APP_EVENT_AMBIENT_SCREEN_STATE, val);
        }
    }
}
