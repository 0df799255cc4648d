/*
 * Forwards caption and subtitle requests to a remote data-control interface. It uses the same
 * marshaling pattern as the audio/video bridge: result slot first, then profile id and sub id,
 * then per-method inputs or output slots, with Run given the method name and a FunctionCode
 * number. When Run returns false, the method returns TVS_API_ERROR and leaves its ref parameters
 * untouched.
 */
using Tizen.TV.Security;
using Tizen.TV.Broadcast.TVService.API.Interface;
using Tizen.TV.Broadcast.TVService.Types;
using Tizen.TV.Broadcast.TVService.Core;

namespace Tizen.TV.Broadcast.TVService.API.Bridges
{
	class DataControl : TVSDisposable,  IDataControl
	{
		/// <summary>
		/// Codes are implicit positions counting from zero, so GetCaptionDataMode is 0,
		/// SetCurrentHybridSBT 5 and GetCurrentHybridSBT 6. Reordering the members changes what Run
		/// receives.
		/// </summary>
		internal enum FunctionCode
		{
			GetCaptionDataMode,
			GetDefaultCaptionService,
			GetCaptionLanguage,
			SetCurrentTTX,
			GetCurrentTTX,
			SetCurrentHybridSBT,
			GetCurrentHybridSBT,
			GetPreferredTTXSubtitle,
			GetPreferredHybridSBT,
			SetCurrentISDBText,
			SetCurrentISDBTextService,
			GetSTCCount,
			GetCurrentISDBText,
			SetCurrentCaption,
			GetCurrentCaption,
			GetPreferredCaption,
			SetSubtitleSystem,
			CheckCaptionExists
		}

		private TVServiceAPIConnection tvsConnection = null;
		private string interfaceName = "com.quavilor.IDataControl";
		private TVSHandle tvsHandle = new TVSHandle();

		internal DataControl(TVServiceAPIConnection pTVSConnection, Profile profileId, ushort subId)
		{
			tvsConnection = pTVSConnection;

			tvsHandle.profileId = profileId;
			tvsHandle.subId = subId;

			// Waits for the remote interface once, here, before any method can be called.
			tvsConnection.WaitForCreateInterface(interfaceName);
		}

		/// <summary>
		/// Leads the inputs of every request with the profile id and the sub id as int.
		/// </summary>
		private void _AddInterfaceProfiling(MarshalHelperProxy helper)
		{
			helper.PushIn(tvsHandle.profileId);
			helper.PushIn((int)tvsHandle.subId);
		}

		public unsafe int GetCaptionDataMode(ref CaptionDataMode mode)
		{
			int		RpcRet = TVSRpcResult.TVS_API_ERROR;
			MarshalHelperProxy helper = new MarshalHelperProxy();

			helper.PushOut(new ValueWrapper((void*)&RpcRet, RpcRet.GetType()));
			_AddInterfaceProfiling(helper);
			// Starts at CaptionDataMode.Invalid; the value is copied to mode only when Run
			// succeeds.
			CaptionDataMode _CaptionDataMode = CaptionDataMode.Invalid;
			helper.PushOut(new ValueWrapper((void*)&_CaptionDataMode, _CaptionDataMode.GetType()));

			if (false == helper.Run(tvsConnection, interfaceName, "GetCaptionDataMode", (int)FunctionCode.GetCaptionDataMode))
			{
				Logger.Error($"Fail: Run() rtn={RpcRet}");
				return TVSRpcResult.TVS_API_ERROR;
			}

			mode = _CaptionDataMode;
			Logger.Debug($"Run() returned: mode={mode}, rtn={RpcRet}");

			return RpcRet;
		}

		/// <summary>
		/// The index is pushed as uint, matching the uint that GetCurrentHybridSBT reads back.
		/// </summary>
		public unsafe int SetCurrentHybridSBT(uint index)
		{
			int		RpcRet = TVSRpcResult.TVS_API_ERROR;
			MarshalHelperProxy helper = new MarshalHelperProxy();

			helper.PushOut(new ValueWrapper((void*)&RpcRet, RpcRet.GetType()));
			_AddInterfaceProfiling(helper);
			helper.PushIn(index);

			if (false == helper.Run(tvsConnection, interfaceName, "SetCurrentHybridSBT", (int)FunctionCode.SetCurrentHybridSBT))
			{
				Logger.Error($"Fail: Run(index={index}) rtn={RpcRet}");
				return TVSRpcResult.TVS_API_ERROR;
			}

			Logger.Debug($"Run(index={index}) returned: rtn={RpcRet}");
			return RpcRet;
		}

		/// <summary>
		/// Language and index are filled through pointers to stack locals and copied to the caller
		/// only on success. After that, the service's own result code is returned unchanged.
		/// </summary>
		public unsafe int GetCurrentHybridSBT(ref LanguageCode language, ref uint index)
		{
			int		RpcRet = TVSRpcResult.TVS_API_ERROR;
			MarshalHelperProxy helper = new MarshalHelperProxy();

			helper.PushOut(new ValueWrapper((void*)&RpcRet, RpcRet.GetType()));
			_AddInterfaceProfiling(helper);
			LanguageCode	_language = LanguageCode.Unknown;
			uint			_index = 0;
			helper.PushOut(new ValueWrapper((void*)&_language, _language.GetType()));
			helper.PushOut(new ValueWrapper((void*)&_index, _index.GetType()));

			if (false == helper.Run(tvsConnection, interfaceName, "GetCurrentHybridSBT", (int)FunctionCode.GetCurrentHybridSBT))
			{
				Logger.Error($"Fail: Run() rtn={RpcRet}");
				return TVSRpcResult.TVS_API_ERROR;
			}

			language = _language;
			index = _index;
			Logger.Debug($"Run() returned: language={language}, index={index}, rtn={RpcRet}");

			return RpcRet;
		}

	}
}
