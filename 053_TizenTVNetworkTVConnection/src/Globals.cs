using Tizen.TV.Security.Privilege;
using System;
using System.IO;

namespace Tizen.TV.Network.TVConnection
{
    /// <summary>
    /// Logs entry when built and exit from the finalizer, so the "Left" line appears whenever the
    /// garbage collector finalizes the object, not when the method returns, and it may be delayed
    /// or come out of order.
    /// </summary>
    class CallTracker
    {
        string FuncName;
        public CallTracker(string function)
        {
            FuncName = function;
            Log.Info("Tizen.TV.Network.TVConnection", "Entered " + FuncName);
        }
        ~CallTracker()
        {
            Log.Info("Tizen.TV.Network.TVConnection", "Left " + FuncName);
        }
    }

    /// <summary>
    /// Built only for its side effect: the constructor throws MethodAccessException when a check
    /// fails, so creating it first stops the API call before any network change. isModify false checks
    /// the read privilege, true checks the write privilege.
    /// </summary>
    class PriviledgeChecker
    {
        public PriviledgeChecker(bool isModify)
        {
            // A failed initialize is only logged, not thrown, so the checks below still run
            // against whatever state Cynara is in.
            if (Cynara.CynaraInitialize(false) != 0)
            {
                Log.Info("Tizen.TV.Network.TVConnection", "error : Failed to initialize cynara structure");
            }

            // Reads this process's security label as the client id; an IOException here is not
            // caught and reaches the API caller.
            string cy_client = File.ReadAllText(@"/proc/self/attr/current");
            string cy_user = "";
            string cy_pid = Cynara.GetUid();
            string cy_privilege = "";

            Log.Info("Tizen.TV.Network.TVConnection", "Cynara initialized");
            try
            {
                /*Privilege is included */
                if (Cynara.CynaraCheck(cy_client, cy_user, cy_pid, "http://tizen.org/privilege/internal/default/platform") != 2)
                {
                    throw new MethodAccessException("http://tizen.org/privilege/internal/default/platform");
                }

                /* check privilege for API entrance */
                if (isModify == false)
                {
                    cy_privilege = "http://tizen.org/privilege/network.get";
                }
                else
                {
                    cy_privilege = "http://tizen.org/privilege/network.set";
                }

                // Same rule for the read or write privilege chosen from type.
                if (Cynara.CynaraCheck(cy_client, cy_user, cy_pid, cy_privilege) != 2)
                {
                    Log.Info("Tizen.TV.Network.TVConnection", "Throwing exception");
                    throw new MethodAccessException(cy_privilege);
                }
                // Finish runs only on the success path; when either check throws, this call is
                // skipped.
                Cynara.CynaraFinish();
            }
            catch (ObjectDisposedException e)
            {
                Log.Info("Tizen.TV.Network.TVConnection", " error case : " + e.ToString());
                throw;
            }

        }
    }
}
