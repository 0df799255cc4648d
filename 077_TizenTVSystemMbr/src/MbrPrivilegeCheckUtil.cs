/*
 * Checks whether the current process holds one fixed platform privilege through Cynara. A single
 * static instance initializes Cynara, reads the process's own security label and user id, and
 * serves every IsAllowedStatic call; Cynara is finished in the finalizer.
 */
using System;
using Tizen;
using Tizen.TV.Security.Privilege;

namespace Tizen.TV.System.Mbr
{
	internal class MbrPrivilegeCheckUtil
	{
		private string smackLabel;
		private string uid;
		private string clientSession;
		private string privilege;

		// Constructor for initializingCynara API
		internal MbrPrivilegeCheckUtil()
		{
			if(Cynara.CynaraInitialize(false) != 0)
			{
				Log.Info("cs_mbr", "Cynara Initialiaze Fail") ;
				throw new Exception("Cynara Initialization Fail");
			}
			Log.Info("cs_mbr", "Initialiaze Success");

			// Default setting about Cynara
			smackLabel = global::System.IO.File.ReadAllText("/proc/self/attr/current");
			uid = Cynara.GetUid();
			clientSession = "";
			privilege = "http://tizen.org/privilege/internal/default/platform";
		}

		// Destructor to finish Cynara API
		~MbrPrivilegeCheckUtil()
		{
			Cynara.CynaraFinish();
		}

		/// <summary>
		/// Only a CynaraCheck result of 2 counts as allowed; any other value gives false.
		/// </summary>
		public bool IsAllowed()
		{
			// Check Privilege by using CynaraCheck()
			if(Cynara.CynaraCheck(smackLabel, clientSession, uid, privilege) == 2)
			{
				Log.Info("cs_mbr", "Cynara Check Success");
				return true;
			}
			else
			{
				Log.Info("cs_mbr", "Cynara Check Fail");
				return false;
			}
		}

		// Static function to check privilege
		public static bool IsAllowedStatic()
		{
			return privUtil.IsAllowed();
		}

		/// <summary>
		/// If the constructor throws here, type initialization fails and every later
		/// IsAllowedStatic call throws.
		/// </summary>
		static MbrPrivilegeCheckUtil privUtil = new MbrPrivilegeCheckUtil();
	}
}
