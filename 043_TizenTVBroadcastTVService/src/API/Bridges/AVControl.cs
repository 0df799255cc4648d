/*
 * Forwards audio and video control requests from the calling process to a remote service interface
 * and hands the results back. The constructor records the connection and a profile/sub-id pair,
 * then waits for the remote interface before any call is made. Each public method builds a fresh
 * MarshalHelperProxy and pushes an out slot for the service's result code, then the profile id and
 * sub id, then its own inputs and output slots. It then calls Run with the method name and a
 * FunctionCode number. A false from Run becomes TVS_API_ERROR; otherwise the output slots are
 * copied to the caller and the service's code is returned.
 */
using Tizen.TV.Security;
using Tizen.TV.Broadcast.TVService.API.Interface;
using Tizen.TV.Broadcast.TVService.Types;
using Tizen.TV.Broadcast.TVService.Core;

namespace Tizen.TV.Broadcast.TVService.API.Bridges
{
	class AVControl :  TVSDisposable , IAVControl
	{
		/// <summary>
		/// Run receives these members as int codes. Only implicit values are used, so each code is
		/// the member's position counting from zero: GetCurrentAudioInfo is 0, GetResolution 7,
		/// MuteVideo 10 and MuteVideo2 12. Inserting or reordering a member shifts every later
		/// code.
		/// </summary>
		internal enum FunctionCode
		{
			GetCurrentAudioInfo,
			SetCurrentAudioByIndex,
			SetAudioFormat,
			GetAudioFormat,
			GetPreferredAudio,
			GetAVStatus,
			FlagAudioLock,
			GetResolution,
			SetResolution,
			SetServiceLock,
			MuteVideo,
			MuteAudio,
			MuteVideo2,
			MuteAudio2,
			SetColorSystem,
			GetColorSystem,
			SetSoundSystem,
			GetSoundSystem,
			CheckAnalogmts,
			ChangeAudio,
			ChangeVideo,
			ReleaseComponent,
			ReserveComponent,
			SetAudioDescriptionOnOff,
			SetAnalogMTS,
			GetAnalogMTS,
			UnmuteByRatingPIN,
			SetAudiodescriptionVolume,
			GetRatingLockState,	
			GetDigitalDualSound,
			GetDigitalDualSound2,
			GetDigitalDualSound3,			
			SetDigitalDualSound,
			SetDigitalDualSound2,
			GetAnalogDualSound,
			SetAnalogDualSound,
			ControlDualview,
			GetDualTVProperty,
			SetDualTVProperty,
			SetDualViewType,
			GetAnalogMTSBySignal,
			ReapplyResolution,
			SetAnalogCleanView,
			GetDirect2TVProperty,
			SetStandByVideoMute,
			GetTVStreamProperty,
			IsPipelineTypedTV,
			IsPipelineInPlayingState,
			GetRecommendedResolution,
			MuteVideoForCI,
			MuteAudioForCI,
			CheckAudioLanguageChangeAvailable,
			GetAudioDecoderMetadataFormPEGH,
			SetAudioDecoderMetadataFormPEGH,
			RestartVideoDecoder,
			SetSpokenSubtitlesOff,			
			SetDialogueEnhancementOff,
			GetSpokenSubtitlesOnOff
		}

		/// <summary>
		/// Read once in the constructor and sent with the single-argument MuteVideo and MuteAudio
		/// requests.
		/// </summary>
		private string processName;
		private int processId;

		private TVServiceAPIConnection tvsConnection = null;
		private string interfaceName = "com.quavilor.IAVControl";
		/// <summary>
		/// Holds the profile id and sub id given to the constructor; _AddInterfaceProfiling sends
		/// them at the start of every request.
		/// </summary>
		private TVSHandle tvsHandle = new TVSHandle();

		internal AVControl(TVServiceAPIConnection pTVSConnection, Profile profileId, ushort subId)
		{
			tvsConnection = pTVSConnection;

			tvsHandle.profileId = profileId;
			tvsHandle.subId = subId;

			// Waits on the connection for the named interface before the object can be used; the
			// public methods do not wait again.
			tvsConnection.WaitForCreateInterface(interfaceName);

			processId = global::System.Diagnostics.Process.GetCurrentProcess().Id;
			processName = global::System.Diagnostics.Process.GetCurrentProcess().ProcessName;
		}

		/// <summary>
		/// Pushes the profile id as an input, then the sub id widened from ushort to int. Every
		/// method calls this right after pushing the result slot, so these two values always lead
		/// the inputs.
		/// </summary>
		private void _AddInterfaceProfiling(MarshalHelperProxy helper)
		{
			helper.PushIn(tvsHandle.profileId);
			helper.PushIn((int)tvsHandle.subId);
		}

		/// <summary>
		/// The service fills two stack locals through raw pointers held by the helper. They are
		/// copied into the ref parameters only after Run returns true, so on failure langCode and
		/// index keep the caller's values.
		/// </summary>
		public unsafe int GetCurrentAudioInfo(ref LanguageCode langCode, ref int index)
		{
			int		RpcRet = TVSRpcResult.TVS_API_ERROR;
			MarshalHelperProxy helper = new MarshalHelperProxy();

			// The result slot is pushed first in every method. It points at the local RpcRet, so
			// the pointer is valid only while this method runs and Run must finish before the
			// method returns.
			helper.PushOut(new ValueWrapper((void*)&RpcRet, RpcRet.GetType()));
			_AddInterfaceProfiling(helper);
			LanguageCode	_langCode = LanguageCode.Unknown;
			int			_index = 0;
			helper.PushOut(new ValueWrapper((void*)&_langCode, _langCode.GetType()));
			helper.PushOut(new ValueWrapper((void*)&_index, _index.GetType()));

			if (false == helper.Run(tvsConnection, interfaceName, "GetCurrentAudioInfo", (int)FunctionCode.GetCurrentAudioInfo))
			{
				Logger.Error($"Fail: Run() rtn={RpcRet}");
				return TVSRpcResult.TVS_API_ERROR;
			}

			langCode = _langCode;
			index = _index;
			Logger.Debug($"Run() returned: langCode={langCode}, index={index}, rtn={RpcRet}");

			return RpcRet;
		}

		/// <summary>
		/// The audio object is pushed as an output itself, so whatever Run writes lands in the
		/// caller's instance. The index goes through a local that is copied out only on success.
		/// </summary>
		public unsafe int GetPreferredAudio(ref uint index, AudioInformation audio)
		{
			int		RpcRet = TVSRpcResult.TVS_API_ERROR;
			MarshalHelperProxy helper = new MarshalHelperProxy();

			helper.PushOut(new ValueWrapper((void*)&RpcRet, RpcRet.GetType()));
			_AddInterfaceProfiling(helper);
			uint			_index = 0;
			helper.PushOut(new ValueWrapper((void*)&_index, _index.GetType()));
			helper.PushOut(audio);

			if (false == helper.Run(tvsConnection, interfaceName, "GetPreferredAudio", (int)FunctionCode.GetPreferredAudio))
			{
				Logger.Error($"Fail: Run() rtn={RpcRet}");
				return TVSRpcResult.TVS_API_ERROR;
			}

			index = _index;
			Logger.Debug($"Run() returned: index={index}, rtn={RpcRet}");

			return RpcRet;
		}

		/// <summary>
		/// Follows the same pattern as GetCurrentAudioInfo: the resolution local starts at
		/// Resolution.NoSignal, and resolutionInformation is pushed as an output slot itself.
		/// </summary>
		public unsafe int GetResolution(ref Resolution resolution, ResolutionInformation resolutionInformation)
		{
			int		RpcRet = TVSRpcResult.TVS_SUCCESS;
			MarshalHelperProxy helper = new MarshalHelperProxy();

			helper.PushOut(new ValueWrapper((void*)&RpcRet, RpcRet.GetType()));
			_AddInterfaceProfiling(helper);
			Resolution			_resolution = Resolution.NoSignal;
			helper.PushOut(new ValueWrapper((void*)&_resolution, _resolution.GetType()));
			helper.PushOut(resolutionInformation);

			if (false == helper.Run(tvsConnection, interfaceName, "GetResolution", (int)FunctionCode.GetResolution))
			{
				Logger.Error($"Fail: Run() rtn={RpcRet}");
				return TVSRpcResult.TVS_API_ERROR;
			}

			resolution = _resolution;
			Logger.Debug($"Run() returned: resolution={resolution}, rtn={RpcRet}");

			return RpcRet;
		}

		/// <summary>
		/// Sends the on/off value plus the process id and name captured at construction, so the
		/// request carries the identity of the calling process.
		/// </summary>
		public unsafe int MuteVideo(int onoff)
		{
			int		RpcRet = TVSRpcResult.TVS_API_ERROR;
			MarshalHelperProxy helper = new MarshalHelperProxy();

			helper.PushOut(new ValueWrapper((void*)&RpcRet, RpcRet.GetType()));
			_AddInterfaceProfiling(helper);
			helper.PushIn(onoff);
			helper.PushIn(processId);
			MarshalableStringUTF8 pName = new MarshalableStringUTF8(processName);
			helper.PushIn(pName);

			if (false == helper.Run(tvsConnection, interfaceName, "MuteVideo", (int)FunctionCode.MuteVideo))
			{
				Logger.Error($"Fail: Run(onoff={onoff}, pid={processId}, pname={processName}) rtn={RpcRet}");
				return TVSRpcResult.TVS_API_ERROR;
			}

			Logger.Debug($"Run(onoff={onoff}, pid={processId}, pname={processName}) returned: rtn={RpcRet}");

			return RpcRet;
		}

		public unsafe int MuteAudio(int onoff)
		{
			int		RpcRet = TVSRpcResult.TVS_API_ERROR;
			MarshalHelperProxy helper = new MarshalHelperProxy();

			helper.PushOut(new ValueWrapper((void*)&RpcRet, RpcRet.GetType()));
			_AddInterfaceProfiling(helper);
			helper.PushIn(onoff);
			helper.PushIn(processId);
			MarshalableStringUTF8 pName = new MarshalableStringUTF8(processName);
			helper.PushIn(pName);

			if (false == helper.Run(tvsConnection, interfaceName, "MuteAudio", (int)FunctionCode.MuteAudio))
			{
				Logger.Error($"Fail: Run(onoff={onoff}, pid={processId}) rtn={RpcRet}");
				return TVSRpcResult.TVS_API_ERROR;
			}

			Logger.Debug($"Run(onoff={onoff}, pid={processId}) returned: rtn={RpcRet}");

			return RpcRet;
		}

		/// <summary>
		/// This overload takes a MuteMode instead of the process identity. It sends the same method
		/// name as MuteVideo(int), but with FunctionCode.MuteVideo2 (12 rather than 10), so only
		/// the code differs between the two requests.
		/// </summary>
		public unsafe int MuteVideo(int onoff, MuteMode muteMode)
		{
			int		RpcRet = TVSRpcResult.TVS_API_ERROR;
			MarshalHelperProxy helper = new MarshalHelperProxy();

			helper.PushOut(new ValueWrapper((void*)&RpcRet, RpcRet.GetType()));
			_AddInterfaceProfiling(helper);
			helper.PushIn(onoff);
			helper.PushIn(muteMode);

			if (false == helper.Run(tvsConnection, interfaceName, "MuteVideo", (int)FunctionCode.MuteVideo2))
			{
				Logger.Error($"Fail: Run(onoff={onoff}, muteMode={muteMode}) rtn={RpcRet}");
				return TVSRpcResult.TVS_API_ERROR;
			}

			Logger.Debug($"Run(onoff={onoff}, muteMode={muteMode}) returned: rtn={RpcRet}");
			return RpcRet;
		}

		/// <summary>
		/// Works like the MuteVideo overload: it sends the name MuteAudio with code MuteAudio2,
		/// which is 13, against 11 for MuteAudio(int).
		/// </summary>
		public unsafe int MuteAudio(int onoff, MuteMode muteMode)
		{
			int		RpcRet = TVSRpcResult.TVS_API_ERROR;
			MarshalHelperProxy helper = new MarshalHelperProxy();

			helper.PushOut(new ValueWrapper((void*)&RpcRet, RpcRet.GetType()));
			_AddInterfaceProfiling(helper);
			helper.PushIn(onoff);
			helper.PushIn(muteMode);

			if (false == helper.Run(tvsConnection, interfaceName, "MuteAudio", (int)FunctionCode.MuteAudio2))
			{
				Logger.Error($"Fail: Run(onoff={onoff}, muteMode={muteMode}) rtn={RpcRet}");
				return TVSRpcResult.TVS_API_ERROR;
			}

			Logger.Debug($"Run(onoff={onoff}, muteMode={muteMode}) returned: rtn={RpcRet}");
			return RpcRet;
		}

		/// <summary>
		/// Pushes only the index after the profile pair; nothing is read back except the service's
		/// result code.
		/// </summary>
		public unsafe int SetCurrentAudioByIndex(int index)
		{
			int		RpcRet = TVSRpcResult.TVS_API_ERROR;
			MarshalHelperProxy helper = new MarshalHelperProxy();

			helper.PushOut(new ValueWrapper((void*)&RpcRet, RpcRet.GetType()));
			_AddInterfaceProfiling(helper);
			helper.PushIn(index);

			if (false == helper.Run(tvsConnection, interfaceName, "SetCurrentAudioByIndex", (int)FunctionCode.SetCurrentAudioByIndex))
			{
				Logger.Error($"Fail: Run(index={index}) rtn={RpcRet}");
				return TVSRpcResult.TVS_API_ERROR;
			}

			Logger.Debug($"Run(index={index}) returned: rtn={RpcRet}");
			return RpcRet;
		}
	}
}
