/*
 * Represents a selectable LiveTV function entry whose instance ID, in the form source.function, is
 * parsed into a LiveTVParameter. That parameter drives both its single FunctionElement and its KPI
 * reporting. The constructor calls SetID, which parses the ID, logs the result and rebuilds the
 * element list around the fresh Param. On selection, ExceptionCase can veto the action; otherwise
 * the virtual LaunchFunction runs, BPI is paused and a select KPI is sent.
 */
using System;
using Tizen.TV.Service.CoBA.BPI;
using Tizen.TV.Service.CoBA.Common;
using Tizen.TV.Service.CoBA.Core;

namespace Tizen.Tv.App.CoBA.Components.LiveTV
{
    public class CompFunctionBase : Component
    {
        /// <summary>
        /// Replaced with a new instance on every ParseInstanceID call; the KPI string methods read
        /// it, so they rely on SetID having run.
        /// </summary>
        public LiveTVParameter Param = null;

        public CompFunctionBase(Component parent, string classId, string instanceId) : base(parent, classId, instanceId)
        {
            SetID(InstanceID);
        }

        public override void OnExit()
        {
            base.OnExit();
        }

        public override void SetID(string instanceID)
        {
            base.SetID(instanceID);
            // Parsing must come first because the FunctionElement below captures Param; SetID
            // leaves exactly one element, which is also made current.
            ParseInstanceID();
            Elements = new Element[] { new FunctionElement(this, Param) };
            CurrentElement = Elements[0];
        }

        protected virtual void ParseInstanceID()
        {
            /*
             * InstanceID: <Source>.<Function>
             */
            Param = new LiveTVParameter();

            // Only an ID with exactly two dot-separated parts is resolved; an ID with three parts,
            // or no dot, leaves Param at its defaults, which are still logged.
            string[] szTemp = InstanceID.Split('.');
            if (szTemp != null && szTemp.Length == 2)
            {
                LiveTVParameter.ResolveSourceValue(szTemp[0], ref Param);
                Param.Function = LiveTVParameter.ResolveFunctionValue(szTemp[1]);
            }

            DumpLiveTVParameter();
        }

        protected virtual void DumpLiveTVParameter()
        {
            FSLogger.Debug($"[LiveTV Parameter: {ID}]");
            FSLogger.Debug($"    - Source   ({Param.Source}), HdmiPort ({Param.HdmiPort}/{Param.MbrIndex})");
            FSLogger.Debug($"    - Function => {Param.Function}");
        }

        public override void OnSelected(Element element)
        {
            base.OnSelected(element);

            if (ExceptionCase.CheckSelectedAction(ClassID, Param) == false)
            {
                ; // Do nothing.
            }
            else
            {
                LaunchFunction(Param.Source, Param.HdmiPort, Param.MbrIndex, Param.Function);

                BPIFactory.GetInstance().Pause();
                    
                KPIManager.SendSelect(this);            
            }
        }

        /// <summary>
        /// Empty here, so selecting an instance without an override only pauses BPI and sends the
        /// KPI.
        /// </summary>
        protected virtual void LaunchFunction(ParamSource source, int hdmiPort, int mbrIndex, ParamFunction function)
        {
        }

        public override string ContentType()
        {
            return LiveTVKPI.ContentType(Param.Source);
        }

        public override string ContentInfo()
        {
            return LiveTVKPI.ContentInfo(Param.Source, Param.HdmiPort, Param.MbrIndex);
        }

        public override string AcceleratorSectionInfo()
        {
            return "";
        }

        public override string AcceleratorType()
        {
            return "function";
        }

        public override string AcceleratorInfo()
        {
            return LiveTVKPI.FunctionName(Param.Function);
        }
    }
}
