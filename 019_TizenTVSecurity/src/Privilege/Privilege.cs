/*
 * Answers Cynara privilege checks and remembers the granted ones for the whole process.
 * CynaraCheck does all native work under one lock. It opens a handle through
 * CynaraInitializeinternal, asks cynara_check, and closes the handle through CynaraFinishinternal,
 * so the handle kept in the shared CynaraInfo lives for one check only. The public
 * CynaraInitialize and CynaraFinish just return 0. DeactivateCynaraCheck and ActivateCynaraCheck
 * bracket a span on one thread in which that thread's checks are granted and other threads' checks
 * wait.
 */
namespace Tizen.TV.Security.Privilege
{
    using System;
    using System.Collections.Generic;
    using System.Threading;

    /// @cond DOXYGEN_SUPPRESS
    internal class CynaraInfo
    {
        /// <summary>
        /// Native Cynara handle, set after a successful cynara_initialize and reset to IntPtr.Zero
        /// once cynara_finish has run.
        /// </summary>
        private IntPtr cynaraPtr = new IntPtr();

        public IntPtr CynaraPtr
        {
            set
            {
                cynaraPtr = value;
            }
            get
            {
                return cynaraPtr;
            }
        }

        internal CynaraInfo()
        {

        }
    }
    /// @endcond

    /// <include file="../Tizen.TV.Security.Privilege/API.xml" path="Tizen.TV.Security/API/Cynara" />
    public static partial class Cynara
    {
        /// <include file="../Tizen.TV.Security.Privilege/API.xml" path="Tizen.TV.Security/API/CynaraAPIAccessAllowed" />
        public const int CYNARA_API_ACCESS_ALLOWED = 2;
        /// <summary>
        /// Remembers allowed answers keyed by label, uid and privilege. clientSession is not in the
        /// key, so two sessions with the same triple share one entry, and entries are only added
        /// here.
        /// </summary>
        static private Dictionary<PolicyKey, int> policy_cache = new Dictionary<PolicyKey, int>();

        /// <include file="../Tizen.TV.Security.Privilege/API.xml" path="Tizen.TV.Security/API/GetUid" />
        public static string GetUid()
        {
            return Interop.Internal.getuid().ToString();
        }

        /// <include file="../Tizen.TV.Security.Privilege/API.xml" path="Tizen.TV.Security/API/CynaraInitialize" />
        public static int CynaraInitialize(bool Cache)
        {
            return 0;
        }

        static private unsafe int CynaraInitializeinternal()
        {
            int ret = 0;
            IntPtr pCynara;

            // The native call writes the new handle through the address of pCynara, which is why
            // the method is unsafe. A nonzero return leaves cynaraInfo untouched.
            ret = Interop.Internal.cynara_initialize(&pCynara, IntPtr.Zero);
            if (ret == 0)
            {
                if (cynaraInfo == null)
                {
                    cynaraInfo = new CynaraInfo();
                }

                if (cynaraInfo == null)
                {
                    ret = -3; //Generic error.
                    InternalLog.Error("PRIVILEGE", "CynaraInfo creation fail");
                    Interop.Internal.cynara_finish(pCynara);
                }
                else
                {
                    cynaraInfo.CynaraPtr = pCynara;
                }
            }

            if (ret != 0)
            {
                InternalLog.Error("PRIVILEGE", "cynara_initialize fail (return value:" + ret.ToString() + ")");
            }
            return ret;
        }

        /// <include file="../Tizen.TV.Security.Privilege/API.xml" path="Tizen.TV.Security/API/CynaraFinish" />
        public static int CynaraFinish()
        {
            return 0;
        }

        static private int CynaraFinishinternal()
        {
            int ret = Interop.Internal.cynara_finish(cynaraInfo.CynaraPtr);
            cynaraInfo.CynaraPtr = System.IntPtr.Zero; //set null
            return ret;
        }

        /// <include file="../Tizen.TV.Security.Privilege/API.xml" path="Tizen.TV.Security/API/CynaraCheck" />
        public static int CynaraCheck(string smackLabel, string clientSession, string uid, string privilege)
        {
            int ret = 0;
            lock (locker)
            {
                // While DeactivateCynaraCheck is in effect, this thread already holds the lock and
                // Monitor is reentrant, so the check is skipped and reported as allowed.
                if (!activated)
                    return CYNARA_API_ACCESS_ALLOWED;
                PolicyKey policy_key;
                policy_key.policy_key_smacklabel = smackLabel;
                policy_key.policy_key_uid = uid;
                policy_key.policy_key_privilege = privilege;
                // A cache hit skips the native round trip. Only allowed answers are stored, so a
                // denial is asked again on every call.
                if (policy_cache.ContainsKey(policy_key))
                    return CYNARA_API_ACCESS_ALLOWED;
                ret = CynaraInitializeinternal();
                if (ret != 0)
                {
                    InternalLog.Error("PRIVILEGE", "Cynara wasn't Initialized /smakeLabel:" + smackLabel
                                                    + " /privilege name:" + privilege);
                    throw new ObjectDisposedException("Cynara wasn't Initialized");
                }
                ret = Interop.Internal.cynara_check(cynaraInfo.CynaraPtr, smackLabel, clientSession, uid, privilege);
                if (ret == CYNARA_API_ACCESS_ALLOWED)
                    policy_cache.Add(policy_key, CYNARA_API_ACCESS_ALLOWED);
                else
                    InternalLog.Error("PRIVILEGE", "cynara_check denied (return value:" + ret.ToString() + " /smakeLabel:" + smackLabel
                                                    + " /privilege name:" + privilege);
                // Closing runs for allowed and denied answers alike. Its return value is discarded
                // and the stored handle becomes Zero.
                CynaraFinishinternal();
            }
            return ret;
        }

        internal static void DeactivateCynaraCheck()
        {
            // The lock taken here is still held after return and is released only by
            // ActivateCynaraCheck, which must run on the same thread because Monitor.Exit needs
            // ownership.
            Monitor.Enter(locker);
            // A second call while already deactivated releases the extra lock count it just took
            // and then throws.
            if (!activated)
            {
                Monitor.Exit(locker);
                throw new Exception("Recursive calling");
            }
            activated = false;
        }

        internal static void ActivateCynaraCheck()
        {
            if (activated)
                throw new Exception("Wrong calling without DeactivateCynaraCheck");
            activated = true;
            Monitor.Exit(locker);
        }

        /// @cond DOXYGEN_SUPPRESS
        static private readonly object locker = new object();
        static private CynaraInfo cynaraInfo = null;
        static private bool activated = true;
        /// @endcond
    }

}
