/*
 * Configures a LiveTV function-layer component from its instance ID. Construction calls SetID,
 * which parses the ID into a LiveTVParameter and then builds the single FuncLayerElement that
 * displays it. The component is also flagged to load with priority.
 */
using Tizen.TV.Service.CoBA.Core;
using Tizen.TV.Service.CoBA.BPI;
using Tizen.TV.Service.CoBA.Common;

namespace Tizen.Tv.App.CoBA.Components.LiveTV
{
    public class CompFuncLayerBase : Component
    {
        public LiveTVParameter Param = null;

        public CompFuncLayerBase(Component parent, string classId, string instanceId)
            : base(parent, classId, instanceId)
        {
            SetID(InstanceID);
            this.PriorityLoad = true;
        }
        
        public override void OnExit()
        {
            base.OnExit();
        }

        public override void SetID(string instanceID)
        {
            base.SetID(instanceID);
            m_control = null;
            // Param must be parsed before the element array is built, because the new
            // FuncLayerElement is handed the Param object when it is constructed. Calling SetID
            // again replaces both.
            ParseInstanceID();
            Elements = new Element[]
            {
                new FuncLayerElement(this, Param)
            };

            CurrentElement = Elements[0];
        }


        protected virtual void ParseInstanceID()
        {
            Param = new LiveTVParameter();
            LiveTVParameter.ResolveSourceValue(this.InstanceID, ref Param);
            DumpLiveTVParameter();
        }

        protected virtual void DumpLiveTVParameter()
        {            
            FSLogger.Debug("[LiveTV Parameter: " + ID + "]");
            FSLogger.Debug(string.Format("    - Source ({0}), HdmiPort ({1}/{2})", Param.Source, Param.HdmiPort, Param.MbrIndex));
        }
    }
}
