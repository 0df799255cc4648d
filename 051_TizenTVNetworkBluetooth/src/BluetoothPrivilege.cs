/*
 * Checks through Cynara whether the calling process holds a named privilege, using its label from
 * /proc/self/attr/current and its user id; the Cynara session is opened and finished within each
 * call.
 */
using System;

namespace Tizen.TV.Network.Bluetooth
{
    internal class BluetoothPrivilege
    {
        private const string LogTag = "Tizen.TV.Network.Bluetooth";

        internal static bool IsAllowed(string privilegeName)
        {
            if (global::Tizen.TV.Security.Privilege.Cynara.CynaraInitialize(false) != 0)
            {
                throw new Exception("Cynara Initialization Fail");
            }
            string pid = System.IO.File.ReadAllText("/proc/self/attr/current");
            string uid = global::Tizen.TV.Security.Privilege.Cynara.GetUid();
            string test = "";
            int ret = global::Tizen.TV.Security.Privilege.Cynara.CynaraCheck(pid, test, uid, privilegeName);
            global::Tizen.TV.Security.Privilege.Cynara.CynaraFinish();

            // Only a check result of 2 counts as allowed; every other value is logged and yields
            // false.
            if (ret != 2)
            {
                Log.Error(LogTag, $"CynaraCheck denied (return value:{ret} /smakeLabel:{pid} /privilege name:{privilegeName})");
                return false;
            }

            return true;
        }
    }
}
