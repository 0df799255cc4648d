/*
 * Wraps source-control calls to the TV service for one profile and sub ID, turning each C# call
 * into a marshalled IPC request. Every method builds a fresh MarshalHelperProxy and pushes a
 * pointer to its int result as the first output. It then adds the profile and sub ID from
 * AddInterfaceProfiling, followed by its own inputs and outputs, and sends the request with Run
 * under a method name and a numeric function code. A false from Run yields -1. Otherwise the
 * service's result is returned and any ref argument is updated from a local.
 */
using System;
using System.Runtime.CompilerServices;
using System.Collections.Generic;
using Tizen.TV.Broadcast.TVService.API.Interface;
using Tizen.TV.Broadcast.TVService.Core;
using Tizen.TV.Broadcast.TVService.Types;
using static Tizen.TV.Broadcast.TVService.Types.TVSLogger;
using Source = Tizen.TV.Broadcast.TVService.Types.Source;

namespace Tizen.TV.Broadcast.TVService.API.Bridges
{
    internal class SourceControl : TVSDisposable, ISourceControl
    {
        TVServiceAPIConnection tvsConnection = null;
        /// <summary>
        /// Carries the profile and sub ID that AddInterfaceProfiling prepends to every request.
        /// </summary>
        TVSHandle tvsHandle = new TVSHandle();

        /// <summary>
        /// Values are positions, so SetSource=0, DeactivateSource=3, GetCurrentSourceInfo=4,
        /// GetSourceState=7, CheckSourceStatus=15 and SetPBPLayout=26 match the literal and cast
        /// codes passed to Run. Inserting or reordering members shifts every code after the change,
        /// while the literal codes in the methods stay fixed.
        /// </summary>
        internal enum FunctionCode
        {
            SetSource,
            SetSource2,
            SetSHMSingAttribute,
            DeactivateSource,
            GetCurrentSourceInfo,
            GetPreviousSourceInfo,
            TVServiceStop,
            GetSourceState,
            CheckEXTSourcePlugged,
            SourceLockStatus,
            ResetCurrentSourceInfo,
            LiveTVShowReady,
            LiveTVShowClose,
            IsActive,
            GetAvailablSources,
            CheckSourceStatus,
            StartSourceMonitoring,
            StopSourceMonitoring,
            StartHDMIAnalysis,
            StopHDMIAnalysis,
            PrepareLFDSoundOnVideoCall,
            SetAVMode,
            EnableSignLanguageZoom,
            DisableSignLanguageZoom,
            GetWeakSignalHistory,
            GetHDMIInfoPacket,
            SetPBPLayout,
            GetPBPLayout,
            SetPBPSourceCount,
            GetPBPSourceCount,
            SetPBPSourceOrder,
            GetPBPSourceOrder,
            SetPBPFocus,
            GetPBPFocus,
        }

        string interfaceName = "com.quavilor.ISourceControl";

        /// <summary>
        /// Stores the connection and the profile and sub ID used in every request, then blocks
        /// until the service interface exists, so a constructed instance is ready for calls.
        /// </summary>
        internal SourceControl(TVServiceAPIConnection pTVSConnection, Profile profileId, UInt16 subId)
        {
            tvsConnection = pTVSConnection;
            tvsHandle.profileId = profileId;
            tvsHandle.subId = subId;
            tvsConnection.WaitForCreateInterface(interfaceName);
        }

        /// <summary>
        /// Pushes the profile ID and then the sub ID widened to int. Each method calls this right
        /// after pushing its result output, so every request starts with the same header.
        /// </summary>
        private void AddInterfaceProfiling(MarshalHelperProxy helper)
        {
            helper.PushIn(tvsHandle.profileId);
            helper.PushIn((int)tvsHandle.subId);
        }

        /// <summary>
        /// Requests a switch to sourcetype on behalf of appID. Returns the service result, or -1
        /// when Run fails; unlike the overload, this failure is not logged.
        /// </summary>
        public int SetSource(Source sourcetype, string appID)
        {
            Logger.Info("SetSource(Source sourcetype, string appID)", "SetSource");

            int result = -1;
            MarshalHelperProxy helper = new MarshalHelperProxy();
            // Gives the helper the address of the local result so that Run can write the service's
            // return code into it. If nothing is written, result stays -1.
            unsafe { helper.PushOut(new ValueWrapper((void*)&result, result.GetType())); }

            AddInterfaceProfiling(helper);
            helper.PushIn(sourcetype);

            // Both branches push a UTF-8 string with the same text as appID.
            if (appID == "NoAppId")
            {
                MarshalableStringUTF8 src_appID = new MarshalableStringUTF8("NoAppId");
                helper.PushIn(src_appID);
            }
            else
            {
                MarshalableStringUTF8 src_appID = new MarshalableStringUTF8(appID);
                helper.PushIn(src_appID);
            }

            // Code 0 is FunctionCode.SetSource. The three-argument overload uses code 1 under the
            // same method name, so the code is what tells the two apart.
            if (false == helper.Run(tvsConnection, interfaceName, "SetSource", 0, false))
            {
                return -1;
            }
            else
            {
                return result;
            }
        }

        /// <summary>
        /// Works like the two-argument form but also sends the 64-bit service ID, placed between
        /// the source and the app ID.
        /// </summary>
        public int SetSource(Source sourcetype, ulong serviceid, string appID)
        {
            Logger.Info("SetSource(Source sourcetype, ulong serviceid, string appID)", "SetSource");

            int result = -1;
            MarshalHelperProxy helper = new MarshalHelperProxy();
            unsafe { helper.PushOut(new ValueWrapper((void*)&result, result.GetType())); }

            AddInterfaceProfiling(helper);
            helper.PushIn(sourcetype);
            helper.PushIn(serviceid);

            if (appID == "NoAppId")
            {
                MarshalableStringUTF8 src_appID = new MarshalableStringUTF8("NoAppId");
                helper.PushIn(src_appID);
            }
            else
            {
                MarshalableStringUTF8 src_appID = new MarshalableStringUTF8(appID);
                helper.PushIn(src_appID);
            }
            if (false == helper.Run(tvsConnection, interfaceName, "SetSource", 1, false))
            {
                Logger.Error($"Fail: Run(sourcetype={sourcetype}, serviceid={serviceid}, appID={appID}) rtn={result}", "SetSource");
                return -1;
            }
            else
            {
                Logger.Debug($"Run(sourcetype={sourcetype}, serviceid={serviceid}, appID={appID}) returned: rtn={result}", "SetSource");
                return result;
            }
        }

        public int GetCurrentSourceInfo(ref Source source)
        {
            int result = -1;
            MarshalHelperProxy helper = new MarshalHelperProxy();
            unsafe { helper.PushOut(new ValueWrapper((void*)&result, result.GetType())); }
            AddInterfaceProfiling(helper);

            // Starts as Undefined until the call fills it. source is assigned only on success, so
            // when -1 is returned the caller's value is left unchanged.
            Source src = Source.Undefined;
            unsafe { helper.PushOut(new ValueWrapper((void*)&src, src.GetType())); }

            // Code 4 matches FunctionCode.GetCurrentSourceInfo.
            if (false == helper.Run(tvsConnection, interfaceName, "GetCurrentSourceInfo", 4, false))
            {
                Logger.Error($"Fail: Run() rtn={result}", "GetCurrentSourceInfo");
                return -1;
            }
            else
            {
                source = src;
                Logger.Debug($"Run() returned: source={source}, rtn={result}", "GetCurrentSourceInfo");
                return result;
            }
        }

        public int GetSourceState(ref SourceState sourceState)
        {
            int result = -1;
            MarshalHelperProxy helper = new MarshalHelperProxy();
            unsafe { helper.PushOut(new ValueWrapper((void*)&result, result.GetType())); }
            AddInterfaceProfiling(helper);

            // Follows the same pattern: state is copied to sourceState only when Run succeeds.
            // Code 7 is FunctionCode.GetSourceState.
            SourceState state = SourceState.None;
            unsafe { helper.PushOut(new ValueWrapper((void*)&state, state.GetType())); }

            if (false == helper.Run(tvsConnection, interfaceName, "GetSourceState", 7, false))
            {
                Logger.Error($"Fail: Run() rtn={result}", "GetSourceState");
                return -1;
            }
            else
            {
                sourceState = state;
                Logger.Debug($"Run() returned: sourceState={sourceState}, rtn={result}", "GetSourceState");
                return result;
            }
        }

        /// <summary>
        /// Throws NullReferenceException before any IPC if sources is null, because the log call
        /// reads sources.Count.
        /// </summary>
        public int CheckSourceStatus(List<Source> sources, ref SortedDictionary<Source, SourceStatus> status)
        {
            Logger.Info($"sources.Count={sources.Count}", "CheckSourceStatus");

            int result = -1;
            MarshalHelperProxy helper = new MarshalHelperProxy();
            unsafe { helper.PushOut(new ValueWrapper((void*)&result, result.GetType())); }

            AddInterfaceProfiling(helper);
            helper.PushIn(sources);

            // The dictionary is pushed as an output object and the ref is never reassigned here.
            // Any results must therefore appear in the same dictionary instance the caller passed.
            helper.PushOut(status);

            // Code 15 is FunctionCode.CheckSourceStatus.
            if (false == helper.Run(tvsConnection, interfaceName, "CheckSourceStatus", 15, false))
            {
                Logger.Error($"Fail: Run() rtn={result}", "CheckSourceStatus");
                return -1;
            }
            else
            {
                Logger.Debug($"Run() returned: rtn={result}", "CheckSourceStatus");
                return result;
            }
        }

        /// <summary>
        /// Sends only the profile header, with code 3 (FunctionCode.DeactivateSource).
        /// </summary>
        public int DeactivateSource()
        {
            Logger.Info("SetSource(Source sourcetype, string appID)", "DeactivateSource");

            int result = -1;
            MarshalHelperProxy helper = new MarshalHelperProxy();
            unsafe { helper.PushOut(new ValueWrapper((void*)&result, result.GetType())); }
            AddInterfaceProfiling(helper);

            if (false == helper.Run(tvsConnection, interfaceName, "DeactivateSource", 3, false))
            {
                Logger.Error($"Fail: Run() rtn={result}", "DeactivateSource");
                return -1;
            }
            else
            {
                Logger.Debug($"Run() returned: rtn={result}", "DeactivateSource");
                return result;
            }
        }

        /// <summary>
        /// The layout text is sent as UTF-8 after the header. A failure returns -1 without logging;
        /// a success logs the layout and the result.
        /// </summary>
        public int SetPBPLayout(string layout)
        {
            Logger.Info("SetPBPLayout(string layout)", "SetPBPLayout");

            int result = -1;
            MarshalHelperProxy helper = new MarshalHelperProxy();
            unsafe { helper.PushOut(new ValueWrapper((void*)&result, result.GetType())); }

            AddInterfaceProfiling(helper);
            MarshalableStringUTF8 pbp_layout = new MarshalableStringUTF8(layout);
            helper.PushIn(pbp_layout);

            // Cast gives 26, FunctionCode.SetPBPLayout.
            if (false == helper.Run(tvsConnection, interfaceName, "SetPBPLayout", (int)FunctionCode.SetPBPLayout, false))
            {
                return -1;
            }
            else
            {
                Logger.Debug($"Run(layout={layout}) returned: rtn={result}", "SetPBPLayout");
                return result;
            }
        }

        /// <summary>
        /// layout is overwritten only when Run succeeds. On -1 the caller's string is unchanged.
        /// </summary>
        public int GetPBPLayout(ref string layout)
        {
            Logger.Info("GetPBPLayout(string layout)", "GetPBPLayout");

            int result = -1;
            MarshalHelperProxy helper = new MarshalHelperProxy();
            unsafe { helper.PushOut(new ValueWrapper((void*)&result, result.GetType())); }

            AddInterfaceProfiling(helper);

            // Empty holder that the call fills. Its Str is read only after a successful Run.
            MarshalableStringUTF8 pbp_layout = new MarshalableStringUTF8();
            helper.PushOut(pbp_layout);

            if (false == helper.Run(tvsConnection, interfaceName, "GetPBPLayout", (int)FunctionCode.GetPBPLayout, false))
            {
                return -1;
            }
            else
            {
                layout = pbp_layout.Str;
                Logger.Debug($"Run() returned: layout={layout}, rtn={result}", "GetPBPLayout");
                return result;
            }
        }

        /// <summary>
        /// Sends the count as a uint after the header, using code 28.
        /// </summary>
        public int SetPBPSourceCount(uint sourceCount)
        {
            Logger.Info("SetPBPSourceCount(uint sourceCount)", "SetPBPSourceCount");

            int result = -1;
            MarshalHelperProxy helper = new MarshalHelperProxy();
            unsafe { helper.PushOut(new ValueWrapper((void*)&result, result.GetType())); }
            AddInterfaceProfiling(helper);
            helper.PushIn(sourceCount);

            if (false == helper.Run(tvsConnection, interfaceName, "SetPBPSourceCount", (int)FunctionCode.SetPBPSourceCount, false))
            {
                return -1;
            }
            else
            {
                Logger.Debug($"Run(sourceCount={sourceCount}) returned: rtn={result}", "SetPBPSourceCount");
                return result;
            }
        }

        public int GetPBPSourceCount(ref uint sourceCount)
        {
            Logger.Info("GetPBPSourceCount(ref uint sourceCount)", "GetPBPSourceCount");

            int result = -1;
            MarshalHelperProxy helper = new MarshalHelperProxy();
            unsafe { helper.PushOut(new ValueWrapper((void*)&result, result.GetType())); }
            AddInterfaceProfiling(helper);

            uint count = 0;
            // count starts at 0 and is copied into sourceCount only on success.
            unsafe { helper.PushOut(new ValueWrapper((void*)&count, count.GetType())); }

            if (false == helper.Run(tvsConnection, interfaceName, "GetPBPSourceCount", (int)FunctionCode.GetPBPSourceCount, false))
            {
                return -1;
            }
            else
            {
                sourceCount = count;
                Logger.Debug($"Run() returned: sourceCount={sourceCount}, rtn={result}", "GetPBPSourceCount");
                return result;
            }
        }

        /// <summary>
        /// Sends the order value as a uint after the header, using code 30.
        /// </summary>
        public int SetPBPSourceOrder(uint sourceOrder)
        {
            Logger.Info("SetPBPSourceOrder(uint  sourceOrder)", "SetPBPSourceOrder");

            int result = -1;
            MarshalHelperProxy helper = new MarshalHelperProxy();
            unsafe { helper.PushOut(new ValueWrapper((void*)&result, result.GetType())); }

            AddInterfaceProfiling(helper);
            helper.PushIn(sourceOrder);

            if (false == helper.Run(tvsConnection, interfaceName, "SetPBPSourceOrder", (int)FunctionCode.SetPBPSourceOrder, false))
            {
                return -1;
            }
            else
            {
                Logger.Debug($"Run(sourceOrder={sourceOrder}) returned: rtn={result}", "SetPBPSourceOrder");
                return result;
            }
        }

        public int GetPBPSourceOrder(ref uint sourceOrder)
        {
            Logger.Info("GetPBPSourceOrder(ref uint sourceOrder)", "GetPBPSourceOrder");

            int result = -1;
            MarshalHelperProxy helper = new MarshalHelperProxy();
            unsafe { helper.PushOut(new ValueWrapper((void*)&result, result.GetType())); }

            AddInterfaceProfiling(helper);

            uint order = 0;
            // order starts at 0 and is copied into sourceOrder only on success.
            unsafe { helper.PushOut(new ValueWrapper((void*)&order, order.GetType())); }

            if (false == helper.Run(tvsConnection, interfaceName, "GetPBPSourceOrder", (int)FunctionCode.GetPBPSourceOrder, false))
            {
                return -1;
            }
            else
            {
                sourceOrder = order;
                Logger.Debug($"Run() returned: sourceOrder={sourceOrder}, rtn={result}", "GetPBPSourceOrder");
                return result;
            }
        }

        /// <summary>
        /// Pushes focus and then focusType after the header. Run uses FunctionCode.SetPBPFocus,
        /// which is 32.
        /// </summary>
        public int SetPBPFocus(uint focus, FocusType focusType)
        {
            Logger.Info("SetPBPFocus(uint focus)", "SetPBPFocus");

            int result = -1;
            MarshalHelperProxy helper = new MarshalHelperProxy();
            unsafe { helper.PushOut(new ValueWrapper((void*)&result, result.GetType())); }

            AddInterfaceProfiling(helper);
            helper.PushIn(focus);
            helper.PushIn(focusType);

            if (false == helper.Run(tvsConnection, interfaceName, "SetPBPFocus", (int)FunctionCode.SetPBPFocus, false))
            {
                return -1;
            }
            else
            {
                Logger.Debug($"Run(focus={focus}, focusType={focusType}) returned: rtn={result}", "SetPBPFocus");
                return result;
            }
        }

        /// <summary>
        /// focusType is an input, not a ref, so only focus comes back. It is copied from tmpfocus
        /// on success and left unchanged on -1.
        /// </summary>
        public int GetPBPFocus(ref uint focus, FocusType focusType)
        {
            Logger.Info("GetPBPFocus(ref uint focus)", "GetPBPFocus");

            int result = -1;
            MarshalHelperProxy helper = new MarshalHelperProxy();
            unsafe { helper.PushOut(new ValueWrapper((void*)&result, result.GetType())); }

            AddInterfaceProfiling(helper);

            uint tmpfocus = 0;
            // The focus output slot is pushed before the focusType input, so outputs and inputs
            // are interleaved here in this order. Changing the push order changes the sequence the
            // helper receives.
            unsafe { helper.PushOut(new ValueWrapper((void*)&tmpfocus, tmpfocus.GetType())); }
            helper.PushIn(focusType);


            // Cast gives 33, FunctionCode.GetPBPFocus.
            if (false == helper.Run(tvsConnection, interfaceName, "GetPBPFocus", (int)FunctionCode.GetPBPFocus, false))
            {
                return -1;
            }
            else
            {
                focus = tmpfocus;
                Logger.Debug($"Run(focusType={focusType}) returned: focus={focus}, rtn={result}", "GetPBPFocus");
                return result;
            }
        }
    }
}
