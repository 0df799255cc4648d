/*
 * Launches the TV setup wizard when the screen finishes rotating to landscape while initial setup
 * is still incomplete. The constructor subscribes to RotateManager's rotation event, and the
 * finalizer unsubscribes.
 */
using System;
using System.Collections.Generic;
using Tizen.TV.Service.CoBA.Common;
using Tizen.TV.Service.CoBA.Core.Util;
using Tizen.TV.System;

namespace Tizen.Tv.App.Aod.Manager
{
    public class ExtWorker : Singleton<ExtWorker>
    {
        public ExtWorker()
        {
            RotateManager.GetInstance().OnRotationEvent += m_OnRotateEvent;
        }

        ~ExtWorker()
        {
            RotateManager.GetInstance().OnRotationEvent -= m_OnRotateEvent;
        }

        // Ref: VCONFKEY_OOBE_ENDING_STATUS
        private const string VCONF_OOBE_ENDING_STATUS = "db/wizard/oobe_ending_status";
        private const int VALUE_OOBE_ENDING_STATUS_COMPLETED = 2;

        /// <summary>
        /// Acts only when a rotation ends in landscape. If the OOBE ending status read from vconf
        /// is not the completed value, org.tizen.wizard is launched in TV_SETUP mode with
        /// popup_continue. The check runs again on every such rotation.
        /// </summary>
        private void m_OnRotateEvent(object sender, EventArgs e)
        {
            if (RotateManager.GetInstance().GetRotationStatus() == RotateManager.Status.End)
            {
                if (RotateManager.GetInstance().GetRotationState() ==
                    RotateManager.State.Landscape)
                {
                    int ending_status = 0;
                    Vconf.GetInt(VCONF_OOBE_ENDING_STATUS, out ending_status);

                    // Start TV Setup
                    if (ending_status != VALUE_OOBE_ENDING_STATUS_COMPLETED)
                    {
                        FSLogger.Error("Start TV Setup");
                        Dictionary<string, string> bundle = new Dictionary<string, string>();
                        bundle.Add("type", "TV_SETUP");
                        bundle.Add("mode", "popup_continue");
                        AppLauncher.LaunchApp("org.tizen.wizard", bundle, false);
                    }
                }
            }
        }
    }
}
