/*
 * Forwards session open/close and debug-trace open/close requests from C# to native
 * session-control functions. Each wrapper makes one native call, logs the integer it got back and
 * returns it unchanged, leaving its meaning to the caller. Only OpenDebugTrace builds input data:
 * it packs the caller's stack trace into a debug-info struct passed by reference.
 */
using System;
using System.Diagnostics;
using System.Runtime.InteropServices;

namespace Tizen.TV.Broadcast.TVService
{
    internal class SessionControlBridge
    {
        /// <summary>
        /// These numbers travel to native code inside SessionControlDebugInfo, so renumbering a
        /// member changes what the native side receives; this class only ever sends the CS value,
        /// 2.
        /// </summary>
        internal enum ESessionControl_ProgLang
        {
            SESSION_CONTROL_PROG_LANG_INVALID = 0, /**< Invalid program language */
            SESSION_CONTROL_PROG_LANG_C       = 1, /**< C program language */
            SESSION_CONTROL_PROG_LANG_CS      = 2, /**< C# program language */
        }

        /// <summary>
        /// Passed by reference to the native debug-trace call, so field order and types set the
        /// layout native code reads.
        /// </summary>
        internal struct SessionControlDebugInfo
        {
            internal int mySize;
            internal string stackTraceStr;
            internal ESessionControl_ProgLang progLang;
        }

        [DllImport("/usr/lib/libtvs-api-lite.so", EntryPoint = "SessionControl__Open")]
        private static extern int SessionControl__Open();

        [DllImport("/usr/lib/libtvs-api-lite.so", EntryPoint = "SessionControl__Close")]
        private static extern int SessionControl__Close();

        [DllImport("/usr/lib/libtvs-api-lite.so", EntryPoint = "SessionControl__OpenDebugTrace")]
        private static extern int SessionControl__OpenDebugTrace(long traceId, ref SessionControlDebugInfo f);

        [DllImport("/usr/lib/libtvs-api-lite.so", EntryPoint = "SessionControl__CloseDebugTrace")]
        private static extern int SessionControl__CloseDebugTrace(long traceId);

        internal SessionControlBridge() {}

        internal int Open()
        {
            int rtn = SessionControl__Open();
            Logger.Debug(String.Format("SessionControl__Open() returned: rtn={0}", rtn));

            return rtn;
        }

        internal int Close()
        {
            int rtn = SessionControl__Close();
            Logger.Debug(String.Format("SessionControl__Close() returned: rtn={0}", rtn));

            return rtn;
        }

        internal int OpenDebugTrace(long traceId, string processName, string processId, string stackTrace)
        {
            // A struct local must have every field assigned before it can be passed by ref, so a
            // field added to the struct needs an assignment here or this will not compile.
            SessionControlDebugInfo sessionInfo;
            // mySize carries the unmanaged size as the marshaller computes it, not the managed
            // size, and it follows any change to the struct's fields automatically.
            sessionInfo.mySize= Marshal.SizeOf(typeof(SessionControlDebugInfo));
            sessionInfo.stackTraceStr = stackTrace;
            sessionInfo.progLang = ESessionControl_ProgLang.SESSION_CONTROL_PROG_LANG_CS;

            // Pairs with CloseDebugTrace, which is given the same traceId.
            int rtn = SessionControl__OpenDebugTrace(traceId, ref sessionInfo);

            Logger.Debug(String.Format("SessionControl__OpenDebugTrace() returned: rtn={0}", rtn));

            return rtn;
        }

        internal int CloseDebugTrace(long traceId)
        {
            int rtn = SessionControl__CloseDebugTrace(traceId);

            Logger.Debug(String.Format("SessionControl__CloseDebugTrace() returned: rtn={0}", rtn));

            return rtn;
        }
    }
}
