/*
 * Gates every SourceList operation on a platform privilege. The constructor initializes Cynara and
 * captures the process's security label and user id. Each PrivilegeChecker call then asks Cynara
 * whether that identity holds the privilege, and throws MethodAccessException when it does not.
 */
using System;
using Tizen.TV.Security.Privilege;
using tlog = Tizen.Log;

namespace Tizen.TV.Service.SourceList
{
	internal class PrivilegeUtil
	{
		private string clientSession = "";
		private string smackLabel;
		private string uid;
		private const string logTag = "dotnet-sourcelist";

		internal PrivilegeUtil()
		{
			if (Cynara.CynaraInitialize(false) != 0)
			{
				tlog.Info(logTag, "Cynara Initialization Fail");
				throw new Exception("Cynara Initialization Fail");
			}
			smackLabel = System.IO.File.ReadAllText("/proc/self/attr/current");
			uid = Cynara.GetUid();
		}

		~PrivilegeUtil()
		{
			Cynara.CynaraFinish();
		}

		internal void PrivilegeChecker()
		{
			try
			{
				tlog.Info(logTag, "PrivilegeChecker");
				// Only a result of 2 counts as granted; any other value is treated as denial.
				if (2 == Cynara.CynaraCheck(smackLabel, clientSession, uid, @"http://tizen.org/privilege/internal/default/platform"))
				{
					tlog.Info(logTag, "Cynara check success");
				}
				else
				{
					throw new MethodAccessException(@"http://tizen.org/privilege/internal/default/platform");
				}
			}
			catch (ObjectDisposedException e)
			{
				throw new Exception("Cynara Initialization Fail", e);
			}
		}
	}
}
