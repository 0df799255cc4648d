/*
 * Queries a remote reference-count interface for the profile and sub id given at construction. It
 * marshals the request the same way as the other bridges and returns the service's result code.
 */
using Tizen.TV.Security;
using Tizen.TV.Broadcast.TVService.API.Interface;
using Tizen.TV.Broadcast.TVService.Types;
using Tizen.TV.Broadcast.TVService.Core;

namespace Tizen.TV.Broadcast.TVService.API.Bridges
{
	class ReferenceCount : TVSDisposable, IReferenceCount
	{
		/// <summary>
		/// Codes run from 0 to 9 up to GetReferenceCountHelp. AddReferenceCountReady2 is pinned to
		/// 16 and ReleaseReferenceCountReady2 follows at 17, so 10 to 15 are not used by this enum.
		/// </summary>
		internal enum FunctionCode
		{
			IncreaseCount,
			DecreaseCount,
			ClearReferenceCount,
			AddReferenceCount,
			ReleaseReferenceCount,
			AddReferenceCountReady,
			ReleaseReferenceCountReady,
			GetReferenceCount,
			GetReferenceCountReady,
			GetReferenceCountHelp,
			AddReferenceCountReady2 = 16,
			ReleaseReferenceCountReady2
		}

		private int processId;
		private TVServiceAPIConnection tvsConnection = null;
		private string interfaceName = "com.quavilor.IReferenceCount";
		private TVSHandle tvsHandle = new TVSHandle();

		internal ReferenceCount(TVServiceAPIConnection pTVSConnection, Profile profileId, ushort subId)
		{
			tvsHandle.profileId = profileId;
			tvsHandle.subId = subId;

			tvsConnection = pTVSConnection;
			tvsConnection.WaitForCreateInterface(interfaceName);

			processId = global::System.Diagnostics.Process.GetCurrentProcess().Id;
		}

		private void _AddInterfaceProfiling(MarshalHelperProxy helper)
		{
			helper.PushIn(tvsHandle.profileId);
			helper.PushIn((int)tvsHandle.subId);
		}

		/// <summary>
		/// Reads the count into a zeroed local through the helper. value is assigned only after Run
		/// returns true; otherwise the method returns TVS_API_ERROR and value is left as it was.
		/// </summary>
		public unsafe int GetReferenceCount(ref int value)
		{
			int		RpcRet = TVSRpcResult.TVS_API_ERROR;
			MarshalHelperProxy helper = new MarshalHelperProxy();

			helper.PushOut(new ValueWrapper((void*)&RpcRet, RpcRet.GetType()));
			_AddInterfaceProfiling(helper);
			int			_value = 0;
			helper.PushOut(new ValueWrapper((void*)&_value, _value.GetType()));

			if (false == helper.Run(tvsConnection, interfaceName, "GetReferenceCount", (int)FunctionCode.GetReferenceCount))
			{
				Logger.Error($"Fail: Run() rtn={RpcRet}");
				return TVSRpcResult.TVS_API_ERROR;
			}

			value = _value;
			Logger.Debug($"Run() returned: value={value}, rtn={RpcRet}");

			return RpcRet;
		}
	}
}
