/*
 * Bridge that reads per-service auxiliary data, audio entries and HybridSBT entries, from a remote
 * interface, scoped by a profile and sub-id fixed at construction. Every call pushes a result
 * slot, then the profile pair from _AddInterfaceProfiling, then the method's own arguments, and
 * then calls Run. A failed Run returns -1 and leaves ref outputs untouched. The Size methods
 * return a uint count through an output slot. The Get methods take a uint index plus an object
 * that is pushed as an output.
 */
using Tizen.TV.Broadcast.TVService.API.Interface;
using Tizen.TV.Broadcast.TVService.Core;
using Tizen.TV.Broadcast.TVService.Types;

namespace Tizen.TV.Broadcast.TVService.API.Bridges
{
    internal class ServiceDataAux : TVSDisposable, IServiceDataAux
    {
        private TVServiceAPIConnection tvsConnection = null;
        internal enum FunctionCode
        {
            SizeOfAudio,
            GetAudio,
            SizeOfAudioDescription,
            GetAudioDescription,
            SizeOfTTX,
            GetTTX,
            SizeOfHybridSBT,
            GetHybridSBT,
            GetComponentByPID,
            GetComponentByTag,
            GetAllComponents,
            CheckHardOfHearingSBT,
            GetPreferredAudio,
            SizeOfISDBText,
            GetISDBText,
            GetPreferredHybridSBT,
            ReturnChannelAccessAllowed,
            InteractiveServiceAllowed,
            CheckAudioDescription,
            SizeOfCaption,
            GetPreferredCaption,
            GetCaption,
            CheckSpokenSubtitles,
            SizeOfSpokenSubtitles,
            GetSpokenSubtitles,
        };
        private string interfaceName = "com.quavilor.IServiceDataAux";
        /// <summary>
        /// Holds the profile and sub-id set in the constructor; nothing here changes them
        /// afterwards, and both are sent with every call.
        /// </summary>
        private TVSHandle tvsHandle = new TVSHandle();

        internal ServiceDataAux(TVServiceAPIConnection pTVSConnection, Profile profileId, ushort subId)
        {

            tvsConnection = pTVSConnection;
            tvsHandle.profileId = profileId;
            tvsHandle.subId = subId;
            tvsConnection.WaitForCreateInterface(interfaceName);
        }
        /// <summary>
        /// Every method calls this right after pushing the result slot, so each remote call is
        /// prefixed by the profile and the sub-id. subId is widened from ushort to int, so 7 is
        /// sent as the int 7.
        /// </summary>
        private void _AddInterfaceProfiling(MarshalHelperProxy helper)
        {
            helper.PushIn(tvsHandle.profileId);
            helper.PushIn((int)tvsHandle.subId);
        }

        public unsafe int SizeOfAudio(ulong serviceId, ref uint size)
        {
            int rtn = -1;
            MarshalHelperProxy helper = new MarshalHelperProxy();

            helper.PushOut(new ValueWrapper(&rtn, rtn.GetType()));
            _AddInterfaceProfiling(helper);
            helper.PushIn(serviceId);
            uint _size = 0;
            // _size is a local because a ref parameter's address needs fixed; size is assigned
            // only after Run succeeds.
            helper.PushOut(new ValueWrapper(&_size, _size.GetType()));
            if (!helper.Run(tvsConnection, interfaceName, FunctionCode.SizeOfAudio.ToString(), 0))
            {
                Logger.Error(string.Format("Fail: Run(serviceId={0}) rtn={1}", serviceId, rtn));
                return -1;
            }
            size = _size;

            Logger.Debug(string.Format("Run(serviceId={0}) returned: size={1}, rtn={2}", serviceId, size, rtn));
            return rtn;
        }


        public unsafe int GetAudio(ulong serviceId, uint index, AudioInformation audio)
        {
            int rtn = -1;
            MarshalHelperProxy helper = new MarshalHelperProxy();

            helper.PushOut(new ValueWrapper(&rtn, rtn.GetType()));
            _AddInterfaceProfiling(helper);
            helper.PushIn(serviceId);
            helper.PushIn(index);
            // audio is pushed as an output object after the index. It is not reset on failure, so
            // its contents only mean something when the method does not return -1.
            helper.PushOut(audio);
            if (!helper.Run(tvsConnection, interfaceName, FunctionCode.GetAudio.ToString(), 1))
            {
                Logger.Error(string.Format("Fail: Run(serviceId={0}, index={1}) rtn={2}", serviceId, index, rtn));
                return -1;
            }
            Logger.Debug(string.Format("Run(serviceId={0} index={1}) returned: audio={2}, rtn={3}", serviceId, index, audio, rtn));
            return rtn;
        }

        public unsafe int SizeOfHybridSBT(ulong serviceId, ref uint size)
        {
            int rtn = -1;
            MarshalHelperProxy helper = new MarshalHelperProxy();

            helper.PushOut(new ValueWrapper(&rtn, rtn.GetType()));
            _AddInterfaceProfiling(helper);
            helper.PushIn(serviceId);
            uint _size = 0;
            helper.PushOut(new ValueWrapper(&_size, _size.GetType()));
            // Same sequence as SizeOfAudio; the literal 6 is this member's position in
            // FunctionCode.
            if (!helper.Run(tvsConnection, interfaceName, FunctionCode.SizeOfHybridSBT.ToString(), 6))
            {
                Logger.Error(string.Format("Fail: Run(serviceId={0}) rtn={1}", serviceId, rtn));
                return -1;
            }
            size = _size;

            Logger.Debug(string.Format("Run(serviceId={0}) returned: size={1}, rtn={2}", serviceId, size, rtn));
            return rtn;
        }

        public unsafe int GetHybridSBT(ulong serviceId, uint index, ref LanguageCode language, HybridSBT hybridSbt)
        {
            int rtn = -1;
            MarshalHelperProxy helper = new MarshalHelperProxy();

            helper.PushOut(new ValueWrapper(&rtn, rtn.GetType()));
            _AddInterfaceProfiling(helper);
            helper.PushIn(serviceId);
            helper.PushIn(index);
            // _language starts as LanguageCode.Undefined and is copied to language only on
            // success. Two outputs follow in a row, language and then hybridSbt.
            LanguageCode _language = LanguageCode.Undefined;
            helper.PushOut(new ValueWrapper(&_language, _language.GetType()));
            helper.PushOut(hybridSbt);
            if (!helper.Run(tvsConnection, interfaceName, FunctionCode.GetHybridSBT.ToString(), 7))
            {
                Logger.Error(string.Format("Fail: Run(serviceId={0}, index={1}) rtn={2}", serviceId, index, rtn));
                return -1;
            }
            language = _language;

            Logger.Debug(string.Format("Run(serviceId={0}, index={1}) returned: language={2}, rtn={3}", serviceId, index, language, rtn));
            return rtn;
        }
    }
}
