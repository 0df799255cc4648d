/*
 * Checks that the current process holds the platform privilege and throws if it does not;
 * EventSubscriber's constructor calls it, so a failed check stops that construction. IsAllowed
 * initializes Cynara, reads the process security label from /proc/self/attr/current and the user
 * id, runs one check, and releases Cynara in the finally block whether the check passed or threw.
 */
using System;
using Tizen.TV.Security.Privilege;
using System.IO;
using Tizen.TV.Broadcast.Hybridcast.Utility;

namespace Tizen.TV.Broadcast.Hybridcast.Privileage
{
    class PrivileageUtil
    {
        internal static void IsAllowed()
        {
            if (Cynara.CynaraInitialize(false) != 0)
            {
                Logger.Debug("Cynara Initialization Fail");
                throw new Exception($"Cynara Initialization Fail");
            }
            string line = File.ReadAllText("/proc/self/attr/current");
            string user = Cynara.GetUid();
            String session = "";
            try
            {
                int result = Cynara.CynaraCheck(line, session, user, "http://tizen.org/privilege/internal/default/platform");
                // Only a result of 2 counts as allowed; any other value throws
                // MethodAccessException, which is not caught here and reaches the caller.
                if (result == 2)
                {
                    Logger.Debug("CynaraCheck success");
                }
                else
                {
                    throw new MethodAccessException("http://tizen.org/privilege/internal/default/platform");
                }

            }
            catch (ObjectDisposedException e)
            {
                throw new Exception($"Cynara Initialization Fail", e);
            }
            finally
            {
                Cynara.CynaraFinish();

            }
            return;

        }
    }
}
