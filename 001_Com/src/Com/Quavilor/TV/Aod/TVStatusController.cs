/*
 * Keeps the portrait display's window and ambient mode in step with screen rotation and TV power
 * state. One shared instance subscribes to RotateManager's rotation event in Initialize and
 * removes the handler in DeInitiallize. At the start of a rotation, the handler announces hiding
 * when the target is landscape and records the orientation for KPI logging. At the end of a
 * rotation, it turns ambient mode on for portrait only when the TV is not in standby and the app
 * is focused, and turns it off for landscape.
 */
using System;
using Tizen.Applications;
using Tizen.TV.Service.CoBA.Common;
using Tizen.Tv.App.Aod.Manager;
using Tizen.TV.System;
using Tizen.TV.System.Manager;
using Tizen.Tv.App.Aod.Util;
using Tizen.NUI;
using Tizen.TV.System.Framework;
using Tizen.TV.Service.IoT.Server;

namespace Com.Quavilor.TV.Aod
{
    class TVStatusController : Singleton<TVStatusController>
    {
        private const string PORTLAND = "com.quavilor.tv.aod";
        public bool firstBooting { get; set; } = true;
        /// <summary>
        /// Read by the rotation handler. While it is false, finishing a rotation to portrait leaves
        /// ambient mode unchanged.
        /// </summary>
        public bool focused { get; set; } = false;
        public bool paused { get; set; } = false;
        public bool notificationLaunchBLE { get; set; } = false;
        public bool autoPowerBLE { get; set; } = false;
        /// <summary>
        /// Created on the first IsPowerStandby call and reused on later calls.
        /// </summary>
        private FSPowerManager powerManager = null;

        /// <summary>
        /// Calling this twice without DeInitiallize attaches the handler twice, so each rotation
        /// event would run it twice.
        /// </summary>
        public void Initialize()
        {
            Singleton<RotateManager>.GetInstance().OnRotationEvent += m_OnRotateEvent;
        }

        public void DeInitiallize()
        {
            Singleton<RotateManager>.GetInstance().OnRotationEvent -= m_OnRotateEvent;
        }

        /// <summary>
        /// Broadcasts BeforeShow before the window is shown and activated, then asks for a single
        /// render.
        /// </summary>
        public void ShowAodBrowser()
        {
            FSLogger.Error(string.Format("{0} / CurState:{1}", Vconf.GetString("memory/appfw/current_fullscreen_appid"), Singleton<RotateManager>.GetInstance().GetRotationState()));
            AodUtil.AodStatusBroadcast(AodUtil.AOD_STATUS.BeforeShow);
            Window.Instance.Show();
            Window.Instance.Activate();
            Window.Instance.RenderOnce();
        }

        /// <summary>
        /// Returns true only when two sources agree: the power manager reports DISPLAY_OFF and
        /// Deviced reports S1. DISPLAY_OFF with any other device state, or any other power state,
        /// returns false.
        /// </summary>
        public bool IsPowerStandby()
        {
            if (powerManager == null)
            {
                powerManager = new FSPowerManager();
            }

            FSLogger.Info(string.Format("Power State: {0}", powerManager?.PowerState()));
            if (powerManager?.PowerState() == FSPowerManager.State.DISPLAY_OFF)
            {
                // Asked only after DISPLAY_OFF is seen, as a second check against a separate
                // source.
                Tizen.TV.System.Manager.PowerState state = Deviced.DevicePowerGetState();
                FSLogger.Info(string.Format("Double Check Devided state: {0}", state));
                if (state == Tizen.TV.System.Manager.PowerState.S1)
                {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Reads the rotation status and state again from RotateManager at each check, rather than
        /// from the event arguments.
        /// </summary>
        private void m_OnRotateEvent(object sender, EventArgs e)
        {
            if (Singleton<RotateManager>.GetInstance().GetRotationStatus() == RotateManager.Status.Begin)
            {
                if (Singleton<RotateManager>.GetInstance().GetRotationState() == RotateManager.State.Landscape)
                {
                    AodUtil.AodStatusBroadcast(AodUtil.AOD_STATUS.BeforeHide);
                }
                // Runs at the start of every rotation, in either direction, so the KPI logger
                // learns the new orientation before the rotation completes.
                Singleton<AodKPILogger>.GetInstance().SetCurrentOrientationMode(Singleton<RotateManager>.GetInstance().GetRotationState());
            }
            if (Singleton<RotateManager>.GetInstance().GetRotationStatus() == RotateManager.Status.End)
            {
                if (Singleton<RotateManager>.GetInstance().GetRotationState() == RotateManager.State.Portrait)
                {
                    FSLogger.Info(string.Format("focused: {0}", Singleton<TVStatusController>.GetInstance().focused));
                    FSLogger.Info(string.Format("powerStandby: {0}", Singleton<TVStatusController>.GetInstance().IsPowerStandby()));

                    // IsPowerStandby is queried again here, so the value logged above and the
                    // value tested come from separate power queries.
                    if (Singleton<TVStatusController>.GetInstance().IsPowerStandby())
                    {
                        FSLogger.Error(string.Format("Rotate finished portrait, powerStandby case do not set SetAmbientMode"));
                        return;
                    }
                    if (!Singleton<TVStatusController>.GetInstance().focused)
                    {
                        FSLogger.Error(string.Format("Rotate finished portrait, focused false do not set SetAmbientMode"));
                        return;
                    }

                    FSLogger.Error(string.Format("[SetAmbientMode] Portrait need to set true SetAmbientMode"));
                    // Reached only when the TV is not in standby and the app is focused. The
                    // landscape branch below runs without either check.
                    Singleton<AmbientSettingManager>.GetInstance().SetAmbientMode(true, false);
                }
                else if (Singleton<RotateManager>.GetInstance().GetRotationState() == RotateManager.State.Landscape)
                {
                    FSLogger.Error(string.Format("[SetAmbientMode] Landscape, SetAmbientMode force off"));
                    Singleton<AmbientSettingManager>.GetInstance().SetAmbientMode(false, true);
                }
            }
        }
    }
}
