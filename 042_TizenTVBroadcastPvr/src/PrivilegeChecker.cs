/*
 * Asks Cynara whether the current process holds a named privilege, using its security label from
 * procfs and its user id; the API classes' constructors throw when this returns false.
 */
using System;
using System.IO;
using Tizen.TV.Security;
using static Interop.Logger;
using static Tizen.TV.Security.Privilege.Cynara;
namespace Tizen.TV.Broadcast.Pvr
{
    internal class PrivilegeChecker
    {
        /// <exception cref="System.Exception"> Thrown when cynara initialization is failed. </exception>
        internal static bool IsAllowed(string privilegeName)
        {
            // Initialization failure throws instead of returning false.
            if (CynaraInitialize(false) != 0)
            {
                Fatal("Cynara Initialization Fail");
                throw new Exception("Cynara Initialization Fail");
            }

            string smackLabel;
            string privilege = "";
            string user;
            smackLabel = System.IO.File.ReadAllText("/proc/self/attr/current");
            user = GetUid();
            Fatal("Cynara initialized");

            try
            {
                int ret = CynaraCheck(smackLabel, privilege, user, privilegeName);
                CynaraFinish();
                // Only a check result of exactly 2 grants the privilege; any other value is logged
                // and denied.
                if (ret == 2)
                {
                    return true;
                }

                Fatal("CynaraCheck denied (return value:" + ret + " /smakeLabel:" + smackLabel + " /privilege name:" + privilegeName + ")");
                return false;
            }
            catch (ObjectDisposedException e)
            {
                // A disposed-object error is logged and treated as denial.
                Fatal(" error case : " + e.ToString());
                return false;
            }
        }

    }
}
