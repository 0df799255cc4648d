/*
 * Checks through Cynara whether the current process holds a given privilege. The constructor
 * initializes Cynara and caches this process's SMACK label and uid, and the finalizer ends the
 * Cynara session. PrivilegeChecker passes those cached values, with an empty client session, to
 * CynaraCheck for each request.
 */
using System;
using System.IO;
using Tizen.TV.Security.Privilege;

namespace Tizen.TV.Service.ContentService.Privileage
{
    // utility to check Privilege
    public class PrivileageUtil
    {
        string smackLabel = null;
        string uid = null;
        string clientSession = null;

        public PrivileageUtil()
        {
            if (Cynara.CynaraInitialize(false) != (int)CynaraErrorCode.Success)
            {
                Log.Info(ContentDBAPI.LOGTAG, "Cynara Initialization Fail");
                throw new Exception("Cynara Initialization Fail");
            }

            smackLabel = File.ReadAllText("/proc/self/attr/current");
            uid = Cynara.GetUid();
            clientSession = "";
        }

        ~PrivileageUtil()
        {
            Cynara.CynaraFinish();
        }

        public void PrivilegeChecker(string privilege)
        {
            try
            {
                // Any result other than Allow, error codes included, counts as a denial;
                // ContentDBAPI turns the MethodAccessException into an "Access Deneied" exception.
                if (Cynara.CynaraCheck(smackLabel, clientSession, uid, privilege) == (int)(CynaraResultCode.Allow))
                {
                    Log.Info(ContentDBAPI.LOGTAG, "CynaraCheck success");
                }
                else
                {
                    throw new MethodAccessException(privilege);
                }
            }
            catch (ObjectDisposedException e)
            {
                // A disposed Cynara object is reported the same way as an initialization failure.
                throw new Exception("Cynara Initialization Fail", e);
            }
        }
    }
}
