/*
 * Forwards utility requests over a TVServiceAPIConnection: dual-TV AV off, and setting and
 * querying the master audio. Each method builds a fresh MarshalHelperProxy and pushes a pointer to
 * its int result first. It then pushes its inputs, or pointers to locals for outputs, and calls
 * Run with the interface name, the method name and a FunctionCode ordinal. When Run fails the
 * method returns SYSTEM_ERROR; otherwise it returns whatever result code ended up in the result
 * slot.
 */
using Tizen.TV.Broadcast.TVService;
using Tizen.TV.Broadcast.TVService.API;
using Tizen.TV.Broadcast.TVService.Types;
using Tizen.TV.Broadcast.TVService.Core;
using Tizen.TV.Broadcast.TVService.API.Interface;

namespace Tizen.TV.Broadcast.TVService.API.Bridges
{
    internal class Util : TVSDisposable, IUtil
    {
        private TVServiceAPIConnection tvsConnection = null;
        private string interfaceName = "com.quavilor.IUtil";

        /// <summary>
        /// Specify Function code of IUtil
        /// </summary>
        internal enum FunctionCode
        {
            /// <summary>
            /// Each member's ordinal is the function id sent to the service, so SetDualTVAVOff is
            /// 0, SelectMasterAudio is 1 and GetMasterAudio is 2. Inserting or reordering members
            /// shifts the id of every member after the change.
            /// </summary>
            SetDualTVAVOff,
            SelectMasterAudio,
            GetMasterAudio,
            SetTVSystemTime,
            GetTimeZoneOffSet,
            GetAutoClockType,
            CheckRCNEditable,
            SetRCNEditable,
            GetPreferredLanguage,
            GetServiceDB,
            ReplaceServiceDB,
            Backup,
            Restore,
            SaveHistoryTrace,
            ClearHistoryTrace,
            CheckServiceDeleteSupport,
            BackupISSDB,
            RestoreISSDB,
            GetSOVersion,
            ResetSOVersion,
            SetSOMode,
            GetSOMode,
            GetSOServiceList,
            GetSOUserTransponders,
            SetSOUserTransponders,
            IsServiceOperatorInCertificationMode,
            UpdateTVSConfigurationFile,
        };

        internal Util(TVServiceAPIConnection pTVSConnection)
        {
            tvsConnection = pTVSConnection;
            // Done in the constructor, so it always precedes any Run on this object, using the
            // same interface name every call sends.
            tvsConnection.WaitForCreateInterface(interfaceName);
        }

        /// <summary>
        /// Set dual on/off for background screen
        /// </summary>
        /// <param name="onOff"></param>
        /// <returns></returns>
        public unsafe int SetDualTvAvOff(bool onOff)
        {
            // Starts as SYSTEM_ERROR, so if the service writes nothing through the pointer pushed
            // below, the caller still gets an error code.
            int rtn = (int)ErrorCode.SYSTEM_ERROR;
            MarshalHelperProxy helper = new MarshalHelperProxy();

            // The result slot is pushed before any argument in every method here.
            helper.PushOut(new ValueWrapper(&rtn, rtn.GetType()));
            helper.PushIn(onOff);

            if (false == helper.Run(tvsConnection, interfaceName, nameof(SetDualTvAvOff), (int)FunctionCode.SetDualTVAVOff))
            {
                Logger.Error($"Fail: Run(onOff={onOff}) rtn={rtn}");
                return (int)ErrorCode.SYSTEM_ERROR;
            }

            Logger.Debug($"Run(onOff={onOff}) returned: rtn={rtn}");
            return rtn;
        }

        /// <summary>
        /// Select master audio among playing channels
        /// </summary>
        /// <param name="profileId"></param>
        /// <param name="screenId"></param>
        /// <returns></returns>
        public unsafe int SelectMasterAudio(Profile profileId, int screenId)
        {
            int rtn = (int)ErrorCode.SYSTEM_ERROR;
            MarshalHelperProxy helper = new MarshalHelperProxy();

            helper.PushOut(new ValueWrapper(&rtn, rtn.GetType()));
            helper.PushIn(profileId);
            helper.PushIn(screenId);

            // Sends ordinal 1, with profileId pushed ahead of screenId.
            if (false == helper.Run(tvsConnection, interfaceName, nameof(SelectMasterAudio), (int)FunctionCode.SelectMasterAudio))
            {
                Logger.Error($"Fail: Run(profileId={profileId}, screenId={screenId}) rtn={rtn}");
                return (int)ErrorCode.SYSTEM_ERROR;
            }

            Logger.Debug($"Run(profileId={profileId}, screenId={screenId}) returned: rtn={rtn}");
            return rtn;
        }

        /// <summary>
        /// Get current master audio among playing channels
        /// </summary>
        /// <param name="profileId"></param>
        /// <param name="screenId"></param>
        /// <returns></returns>
        public unsafe int GetMasterAudio(ref Profile profileId, ref int screenId)
        {
            int rtn = (int)ErrorCode.SYSTEM_ERROR;
            MarshalHelperProxy helper = new MarshalHelperProxy();

            helper.PushOut(new ValueWrapper(&rtn, rtn.GetType()));

            // These are placeholders only. On a failed Run they are discarded, and the caller's
            // ref arguments keep their previous values.
            Profile outProfileId = Profile.Main;
            int outScreenId = 0;

            helper.PushOut(new ValueWrapper(&outProfileId, outProfileId.GetType()));
            helper.PushOut(new ValueWrapper(&outScreenId, outScreenId.GetType()));

            if (false == helper.Run(tvsConnection, interfaceName, nameof(GetMasterAudio), (int)FunctionCode.GetMasterAudio))
            {
                Logger.Error($"Fail: Run() rtn={rtn}");
                return (int)ErrorCode.SYSTEM_ERROR;
            }

            // Copied back only after a successful Run. A ref parameter's address can't be taken
            // without pinning, so the outputs go through these locals instead.
            profileId = outProfileId;
            screenId = outScreenId;

            Logger.Debug($"Run() returned: profileId={profileId}, screenId={screenId}, ret={rtn}");
            return rtn;
        }
    }
}
