/*
 * Singleton that connects this app to ScreenController and reacts to dim window changes.
 * Construction initializes the controller and registers callbacks for PIG and dim state, and the
 * finalizer removes both and disposes the controller. The PIG callback only logs. The dim callback
 * turns ambient mode off when the dim window becomes visible. It turns it on when the window
 * becomes invisible, unless the TV is in power standby or OOBE is running. It then reports the new
 * state as the "app_event_dimstate" service event. IsDimState and IsPigState query the controller
 * directly on each call.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using Com.Quavilor.TV.Aod;
using Tizen.TV.Application.Window;
using Tizen.TV.Service.CoBA.Common;
using Tizen.TV.Service.CoBA.Core;


namespace Tizen.Tv.App.Aod.Manager
{
    public class ScreenStatusManager : Singleton<ScreenStatusManager>
    {
        /// <summary>
        /// Passed to both the ADD and REMOVE calls, so the removal matches the registration.
        /// </summary>
        IntPtr cookiePigStatus;
        IntPtr cookieDimStatus;

        public ScreenStatusManager()
        {
            cookiePigStatus = new IntPtr();
            cookieDimStatus = new IntPtr();
            FSLogger.Info("cookie done");
            InitScreenController();
            FSLogger.Info("InitScreenController done");
        }

        ~ScreenStatusManager()
        {
            FinScreenController();
        }

        private void InitScreenController()
        {
            // Must run before registering, since both registrations go through this controller.
            ScreenController.Instance().Intialize_Ecore();
            FSLogger.Info("InitScreenController done");
            RegisterScreenStateChange();
            FSLogger.Info("RegisterScreenStateChange done");
        }

        private void FinScreenController()
        {
            // Callbacks are removed before Dispose so the controller is not disposed while they
            // are still registered.
            UnregisterScreenStateChange();
            FSLogger.Info("UnregisterScreenStateChange done");
            ScreenController.Instance().Dispose();
            FSLogger.Info("Dispose done");
        }


        public void RegisterScreenStateChange()
        {
            try
            {
                // Each registration has its own try, so if the PIG registration fails, the dim
                // registration is still attempted.
                ScreenController.Instance().RegisterPigStateChange(OnPigStateChange, cookiePigStatus, RegistrationInfo.ADD);
                FSLogger.Info("RegisterPigStateChange");
            }
            catch (Exception ex)
            {
                FSLogger.Info("Failed to call RegisterPigStateChange: " + ex.Message);
            }
            try
            {
                ScreenController.Instance().RegisterDimStateChange(OnDimStateChange, cookieDimStatus, RegistrationInfo.ADD);
                FSLogger.Info("RegisterDimStateChange done");
            }
            catch (Exception ex)
            {
                FSLogger.Info("Failed to call RegisterPigStateChange: " + ex.Message);
            }
        }
        public bool IsDimState()
        {
            bool current = ScreenController.Instance().GetCurrentDimStatus();
            FSLogger.Info(string.Format("isDimState: {0}", current));
            return current;
        }

        public bool IsPigState()
        {
            bool current = ScreenController.Instance().GetCurrentPigStatus();
            FSLogger.Info(string.Format("isPigState: {0}", current));
            return current;
        }

        
        private void UnregisterScreenStateChange()
        {
            try
            {
                // Removal reuses the register call with REMOVE and the same callback and cookie
                // passed at registration.
                ScreenController.Instance().RegisterPigStateChange(OnPigStateChange, cookiePigStatus, RegistrationInfo.REMOVE);
            }
            catch (Exception e)
            {
                FSLogger.Info("Failed to call UnregisterPigStateChange: " + e.Message);
            }
            try
            {
                ScreenController.Instance().RegisterDimStateChange(OnDimStateChange, cookieDimStatus, RegistrationInfo.REMOVE);
            }
            catch (Exception e)
            {
                FSLogger.Info("Failed to call UnregisterPigStateChange: " + e.Message);
            }
        }

        /// <summary>
        /// Returns 0 after logging; the PIG state does not change any setting here.
        /// </summary>
        private static int OnPigStateChange(IntPtr data, PigClientStatus state)
        {
            FSLogger.Info(string.Format("OnPigStateChange callback data: {0} state: {1}", data, state));
            return 0;
        }

        private static int OnDimStateChange(IntPtr data, DimWindowStatus state)
        {
            FSLogger.Error(string.Format("OnDimStateChange callback data: {0} state: {1}", data, state));
            // If the current orientation is None, the callback returns at once, with no ambient
            // change and no event sent.
            if (Singleton<RotateManager>.GetInstance().CurrentOrientation() == RotateManager.State.None)
            {
                FSLogger.Error("rotate proceeding");
                return 0;
            }

            // For any state other than VISIBLE or INVISIBLE, ambient mode is left alone but the
            // event is still sent.
            if (state == DimWindowStatus.VISIBLE)
            {
                FSLogger.Error("[SetAmbientMode] DimWindowStatus is Visible so SetAmbientMode false");
                Singleton<AmbientSettingManager>.GetInstance().SetAmbientMode(false);
            }
            else if (state == DimWindowStatus.INVISIBLE)
            {
                var tvStatus = Singleton<TVStatusController>.GetInstance();
                // Standby and OOBE cases return before SendEventDimWindowStatus, so no dim event
                // goes out for them.
                if (tvStatus.IsPowerStandby())
                {
                    FSLogger.Error("power standby status ignored ambient mode on");
                    return 0;
                }
                if (Util.AodUtil.IsOOBERunning())
                {
                    FSLogger.Error("oobe running case ignored ambient mode on");
                    return 0;
                }

                FSLogger.Error("[SetAmbientMode] DimWindowStatus is Invisible so SetAmbientMode true");
                Singleton<AmbientSettingManager>.GetInstance().SetAmbientMode(true);
            }

            SendEventDimWindowStatus(state);
            return 0;
        }

        static void SendEventDimWindowStatus(DimWindowStatus state)
        {
            Dictionary<string, string> values = new Dictionary<string, string>();
            if (values.Count > 0)
            {
                FSLogger.Debug("[TEST] values.Count >0!!!!!!!");
                values.Clear();
            }

            // Only VISIBLE and INVISIBLE add a "dim" entry; any other state sends an empty
            // dictionary.
            if (state == DimWindowStatus.VISIBLE)
            {
                values.Add("dim", "visible");
            }
            else if (state == DimWindowStatus.INVISIBLE)
            {
                values.Add("dim", "invisible");
            }
            FSLogger.Info("send dim event");
            Singleton<ServiceManager>.GetInstance().InvokeService("app_event_dimstate", values, null);
        }
    }
}
