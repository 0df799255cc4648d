/*
 * Handles the notification raised on mobile detection: Show asks the service manager to display a
 * "ble" notification, and SetNotiResult reports the user's answer to the screen manager.
 */
using System.Collections.Generic;
using Tizen.TV.System.Screen;
using Tizen.TV.Service.CoBA.Common;
using Tizen.TV.Service.CoBA.Core;

namespace Tizen.Tv.App.Aod.Manager
{
    static class NotiControl
    {
        public static void Show()
        {
            FSLogger.Debug("show notification for ble");

            Dictionary<string, string> para = new Dictionary<string, string>();
            para.Add("type", "ble");

            Singleton<ServiceManager>.GetInstance().InvokeService(Util.AodUtil.COMMAND_SHOW_NOTIFICATION, para);
        }

        public static void SetNotiResult(string operation)
        {
            FSLogger.Debug("operation " + operation);

            // "close" reports true and "cancel" reports false; any other string, null included, is
            // ignored.
            if (operation == "close")
            {
                ScreenAPI.ScreenManagerSetAmbientNotificationResult(true);
            }
            else if (operation == "cancel")
            {
                ScreenAPI.ScreenManagerSetAmbientNotificationResult(false);
            }
        }
    }
}
