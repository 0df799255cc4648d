/*
 * Checks one privilege through Cynara. The constructor initializes Cynara and throws if that
 * fails, Check tests the process's own security label for the current user, and CynaraFinish
 * releases Cynara, so the order is constructor, then Check as needed, then CynaraFinish.
 */
using System;
using System.IO;
using Tizen.TV.Security.Privilege;

namespace Tizen.TV.Broadcast.TVService.Core
{
    /// <summary>The check that the calling package may use the TV's tuner service.</summary>
    internal class Privilege
    {
        private const string TunerServicePrivilege = "http://tizen.org/privilege/tv.tunerservice";

        internal Privilege()
        {
            if (Cynara.CynaraInitialize(false) != 0)
            {
                throw new InvalidOperationException("Cynara initialization failed");
            }
        }

        /// <summary>Throws UnauthorizedAccessException unless the package holds the privilege.</summary>
        internal void Check()
        {
            // The label is read again on every call, so a failed read surfaces as an exception
            // from File.ReadAllText.
            string smackLabel = File.ReadAllText("/proc/self/attr/current");
            int result = Cynara.CynaraCheck(smackLabel, "", Cynara.GetUid(), TunerServicePrivilege);
            // Any result other than allowed, error codes included, throws.
            if (result != Cynara.CYNARA_API_ACCESS_ALLOWED)
            {
                throw new UnauthorizedAccessException("Privilege is needed: " + TunerServicePrivilege);
            }
        }

        internal void CynaraFinish()
        {
            Cynara.CynaraFinish();
        }
    }
}
