/*
 * Returns the display count only to callers whose process passes a Cynara privilege check. One
 * shared PrivilegeUtil initializes Cynara, records the process label and uid, and answers each
 * check.
 */
using System;
using System.IO;
using Tizen.TV.Security.Privilege;

namespace Tizen.TV.System.Manager
{
    /// <summary>
    /// Class to provide display information functions
    /// </summary>
    public class DDDisplay
    {
        internal class PrivilegeUtil
        {
            private string smackLabel;
            private string uid;
            private string clientSession;

            /// <summary>
            /// Built when the nested class is first used; if its constructor throws, the type
            /// becomes unusable and every later check fails.
            /// </summary>
            private static PrivilegeUtil privUtil = new PrivilegeUtil();

            internal PrivilegeUtil()
            {
                if (Cynara.CynaraInitialize(false) != 0)
                {
                    throw new IOException("Cynara initialization failed");
                }

                // The current process's label, read from procfs, is sent as the client in every
                // check.
                smackLabel = File.ReadAllText("/proc/self/attr/current");
                uid = Cynara.GetUid();
                clientSession = "";
            }

            ~PrivilegeUtil()
            {
                Cynara.CynaraFinish();
            }

            public bool IsAllowed(string privilegeName)
            {
                // Any result other than allow, including error codes, counts as denied.
                if (Cynara.CynaraCheck(smackLabel, clientSession, uid, privilegeName) != (int)Cynara.CynaraResult.CynaraAllow)
                {
                    return false;
                }
                return true;
            }

            public static bool IsAllowedStatic(string privilegeName)
            {
                return privUtil.IsAllowed(privilegeName);
            }
        }

        private static string PlatformPrivilege = "http://tizen.org/privilege/internal/default/platform";

        /// <summary>
        /// A method to get a count of current displays
        /// </summary>
        /// <returns>Returns count of current displays.</returns>
        public static int DisplayGetCount()
        {
            // Always 1; the privilege check only decides between returning it and throwing
            // MethodAccessException.
            int count = 1;
            if (!PrivilegeUtil.IsAllowedStatic(PlatformPrivilege))
            {
                throw new MethodAccessException(PlatformPrivilege);
            }
            return count;
        }
    }
}
