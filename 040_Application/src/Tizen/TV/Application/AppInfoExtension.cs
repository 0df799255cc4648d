/*
 * Looks up an application ID from a run title, but only after the static constructor confirms that
 * the process holds the platform privilege. It does this through a direct Cynara check of the
 * process's SMACK label and user ID, repeating PrivilegeUtil's logic with its own Cynara session.
 * GetAppidByRunTitle reports native failure as false instead of throwing.
 */
using System;
using Tizen.TV.Security.Privilege;

namespace Tizen.TV.Application
{
    public class AppInfoExtension
    {
        private static string LogTag;
        private static string privilegeName;
        private static string smackLabel;
        private static string uid;
        private static string clientSession;

        static AppInfoExtension()
        {
            LogTag = "Tizen.TV.Application.Extension";
            Tizen.Log.Info(LogTag, "Cynara Init");

            if (Cynara.CynaraInitialize(false) != 0)
            {
                throw new Exception("Cynara Initialization Fail");
            }

            // The kernel exposes the calling process's current security label in this file, and
            // the Cynara check uses it as the client identity.
            smackLabel = System.IO.File.ReadAllText("/proc/self/attr/current");
            privilegeName = PrivilegeUtil.PLATFORM_PRIVILEGE;
            clientSession = "";
            uid = Cynara.GetUid();
            int result = Cynara.CynaraCheck(smackLabel, clientSession, uid, privilegeName);
            Tizen.Log.Info(LogTag, "CynaraCheck return value:" + result.ToString());

            if (result != Cynara.CYNARA_API_ACCESS_ALLOWED)
            {
                Tizen.Log.Error(LogTag, "CynaraCheck denied (return value:" + result.ToString()
                    + " /smakeLabel:" + smackLabel
                    + " /privilege name:" + privilegeName + ")");

                throw new MethodAccessException("Only allowed for platform level privileged app");
            }

        }

        ~AppInfoExtension()
        {
            Tizen.Log.Info(LogTag, "Cynara Finish");
            Cynara.CynaraFinish();
        }

        /// <summary>
        /// applicationId holds whatever the native call wrote, even when false is returned, and
        /// only a negative result counts as failure.
        /// </summary>
        public static bool GetAppidByRunTitle(string runTitle, out string applicationId)
        {
            int ret = Interop.AppInfoExtension.AppInfoExtensionGetAppidByRunTitle(runTitle, out applicationId);
            if (ret < 0)
            {
                return false;
            }
            else
            {
                return true;
            }
        }
    }
}
