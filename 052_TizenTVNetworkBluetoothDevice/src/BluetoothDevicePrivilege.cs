/*
 * Checks a privilege through Cynara for the current process, identified by its SMACK label read
 * from procfs and the user ID. A Cynara initialization failure throws instead of returning false.
 */
using System;
using System.IO;
using Tizen.TV.Security.Privilege;

namespace Tizen.TV.Network.BluetoothDevice
{
    internal class BluetoothDevicePrivilege
    {
        internal static bool IsAllowed(string privilegeName)
        {
            Int32 ret = Cynara.CynaraInitialize(false);
            if (ret != (Int32)CynaraErrorCode.CYNARA_API_SUCCESS)
            {
                throw new Exception("Cynara Initialization Fail");
            }
            string smackLabel = File.ReadAllText("/proc/self/attr/current");
            string UID = Cynara.GetUid();
            string PID = "";
            // Finish is called right after the check, before the result is inspected.
            ret = Cynara.CynaraCheck(smackLabel, PID, UID, privilegeName);
            Cynara.CynaraFinish();

            // Only ACCESS_ALLOWED grants access; denials and error codes alike return false.
            if (ret != (Int32)CynaraErrorCode.CYNARA_API_ACCESS_ALLOWED)
            {
                Log.Error("BluetoothDeviceApi",
                    "CynaraCheck denied (return value:" + ret + " /smakeLabel:" + smackLabel + " /privilege name:" + privilegeName + ")");
                return false;
            }
            return true;
        }
    }
}
