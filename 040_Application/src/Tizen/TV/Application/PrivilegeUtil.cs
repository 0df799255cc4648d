/*
 * Answers whether the current process holds a named privilege by asking Cynara with the process's
 * SMACK label, user ID and an empty client session. One shared instance, created at type
 * initialization, does the setup once. CheckPrivilege turns a denial into MethodAccessException,
 * and the other classes' static constructors and methods call it.
 */
using System;
using Tizen.TV.Security.Privilege;

namespace Tizen.TV.Application
{
    internal class PrivilegeUtil
    {
        internal const string PLATFORM_PRIVILEGE = "http://tizen.org/privilege/internal/default/platform";
        internal const string SYSTEMSETTING_PRIVILEGE = "http://tizen.org/privilege/systemsettings.admin";
        internal const string APP_LAUNCH_PRIVILEGE = "http://tizen.org/privilege/appmanager.launch";
        private string smackLabel;
        private string uid;
        private string clientSession;

        /// <summary>
        /// Throws if Cynara cannot be initialized. Because privUtil is created in a static
        /// initializer, that failure makes the whole class unusable through
        /// TypeInitializationException.
        /// </summary>
        internal PrivilegeUtil()
        {
            if (Cynara.CynaraInitialize(false) != 0)
            {
                throw new Exception("Cynara Initialization Fail");
            }

            smackLabel = System.IO.File.ReadAllText("/proc/self/attr/current");
            uid = Cynara.GetUid();
            clientSession = "";
        }

        ~PrivilegeUtil()
        {
            Cynara.CynaraFinish();
        }
        public bool IsAllowed(string privilegeName)
        {
            int result = Cynara.CynaraCheck(smackLabel, clientSession, uid, privilegeName);
            if (result != Cynara.CYNARA_API_ACCESS_ALLOWED)
                return false;
            return true;
        }
        private static PrivilegeUtil privUtil = new PrivilegeUtil();

        public static bool IsAllowedStatic(string privilegeName)
        {
            return privUtil.IsAllowed(privilegeName);
        }

        public static void CheckPrivilege(string privilegeName)
        {
            if(!IsAllowedStatic(privilegeName))
                throw new MethodAccessException($"Privilege is needed : {privilegeName}");
        }
    }
}
