/*
 * Bridge to the remote program-guide interface: the constructor waits for that interface, and
 * GetPresentProgram fills a ProgramData for a service, returning the remote integer result or -1.
 */
using Tizen.TV.Broadcast.TVService.API.Interface;
using Tizen.TV.Broadcast.TVService.Core;
using Tizen.TV.Broadcast.TVService.Types;
using Tizen.TV.Security;

namespace Tizen.TV.Broadcast.TVService.API.Bridges
{
    internal class ServiceGuide : TVSDisposable, IServiceGuide
    {
        private TVServiceAPIConnection tvsConnection = null;
        /// <summary>
        /// GetPresentProgram passes its name and 6, its position in this list, to Run.
        /// </summary>
        internal enum FunctionCode
        {
            GetSplitProgramList,
            GetProgramList,
            GetProgramList2,
            GetProgram,
            GetProgram4,
            GetProgram5,
            GetPresentProgram,
            GetGenreList,
            SwapPrograms,
            CheckProgramExists,
            GetBarkerChannel,
            GetSimulcastInfo,
            GetProgramListByGenre,
            CheckServiceInGroup,
            SetEPGDynamicUpdateEventFocusRange,
            GetProgramList4,
            SaveProgramData,
            AddProgramData,
            GetgenreForCurrentService,
            GetServicesInGroups,
        };

        private string interfaceName = "com.quavilor.IServiceGuide";

        internal ServiceGuide(TVServiceAPIConnection pTVSConnection)
        {
            tvsConnection = pTVSConnection;
            tvsConnection.WaitForCreateInterface(interfaceName);
        }

        public unsafe int GetPresentProgram(ulong serviceId, ProgramData program)
        {
            int rtn = -1;
            MarshalHelperProxy helper = new MarshalHelperProxy();

            // As in the other bridges, the result slot is pushed before serviceId and the program
            // output object.
            helper.PushOut(new ValueWrapper(&rtn, rtn.GetType()));
            helper.PushIn(serviceId);
            helper.PushOut(program);
            // On failure rtn is forced to -1 and execution continues instead of returning, so
            // helper.Destroy() runs on both paths and the debug log also records the failing case.
            if (!helper.Run(tvsConnection, interfaceName, FunctionCode.GetPresentProgram.ToString(), 6))
            {
                Logger.Error(string.Format("Fail: Run(serviceId={0}) rtn={1}", serviceId, rtn));
                rtn = -1;
            }

            helper.Destroy();
            Logger.Debug(string.Format("Run(serviceId={0}) returned: rtn={1}", serviceId, rtn));
            return rtn;
        }
    }
}
