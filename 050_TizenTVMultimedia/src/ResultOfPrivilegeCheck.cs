using System;
using System.IO;
using Tizen.TV.Security.Privilege;

namespace Tizen.TV.Multimedia
{
    /// <summary>The outcome of a privilege check of this process, decided on first use and kept.</summary>
    internal enum ResultOfPrivilegeCheck
    {
        NotDecidedYet,
        Allowed,
        Denied,
    }

    internal static class ResultOfPrivilegeCheckExtensions
    {
        /// <summary>
        /// Decides the check once (result is the caller's cached outcome, written back) and throws
        /// UnauthorizedAccessException while the privilege is denied.
        /// </summary>
        internal static void DoAction(this ResultOfPrivilegeCheck current, ref ResultOfPrivilegeCheck result, string privilege)
        {
            if (current == ResultOfPrivilegeCheck.NotDecidedYet)
            {
                string smackLabel = File.ReadAllText("/proc/self/attr/current");
                bool allowed = Cynara.CynaraCheck(smackLabel, "", Cynara.GetUid(), privilege) == Cynara.CynaraResult.CynaraAllow;
                current = result = allowed ? ResultOfPrivilegeCheck.Allowed : ResultOfPrivilegeCheck.Denied;
            }
            if (current == ResultOfPrivilegeCheck.Denied)
            {
                throw new UnauthorizedAccessException("The privilege is required: " + privilege);
            }
        }
    }
}
