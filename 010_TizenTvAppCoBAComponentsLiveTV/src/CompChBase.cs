/*
 * Models a selectable channel tile. Its instance ID is split on dots into a LiveTVParameter, which
 * later drives tuning and KPI reporting. The constructor runs SetID, which resets m_control and
 * re-parses the ID, so Param is filled before any other member reads it. On selection the
 * component checks ExceptionCase, then calls the overridable TuneChannel, pauses the BPI instance
 * and sends the KPI select event. Subclasses supply the tuning and may replace the parsing.
 */
using Tizen.TV.Service.CoBA.Common;
using Tizen.TV.Service.CoBA.Core;
using Tizen.TV.Service.CoBA.BPI;

namespace Tizen.Tv.App.CoBA.Components.LiveTV
{
    public class CompChBase : Component
    {
        public LiveTVParameter Param = null;

        public CompChBase(Component parent, string classId, string instanceId)
            : base(parent, classId, instanceId)
        {
            // SetID is virtual, so a subclass override runs here, before the subclass constructor
            // body.
            SetID(base.InstanceID);
            PriorityLoad = true;
        }

        public override void OnExit()
        {
            base.OnExit();
        }

        public override void SetID(string instanceID)
        {
            base.SetID(instanceID);
            m_control = null;

            ParseInstanceID();
        }

        protected virtual void ParseInstanceID()
        {
            Param = new LiveTVParameter();
            string[] arr = base.InstanceID.Split('.');
            if (arr != null)
            {
                LiveTVParameter.ParseParameter(arr, ref Param);
            }

            DumpLiveTVParameter();
        }

        protected virtual void DumpLiveTVParameter()
        {
            FSLogger.Debug("[LiveTV Parameter: " + ID + "]");
            FSLogger.Debug(string.Format("    - Source ({0}), HdmiPort ({1}/{2})", Param.Source, Param.HdmiPort, Param.MbrIndex));
            FSLogger.Debug("    - TileID (" + Param.TileID + ")");
        }

        public override void OnSelected(Element element)
        {
            base.OnSelected(element);

            // A false result ends selection here, so no tuning, pause or KPI send happens.
            if ( !ExceptionCase.CheckSelectedAction(ClassID, Param))
            {
                // EXCEPTION case
                return;
            }

            TuneChannel();

            BPIFactory.GetInstance().Pause();

            KPIManager.SendSelect(this);
        }

        protected virtual void TuneChannel()
        {
            // empty
        }

        // KPI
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
            // The section name is the title of the parent's current element only when that element
            // is a ChLayerElement; in any other case the result is an empty string.
            if ( Parent != null && Parent.CurrentElement != null && Parent.CurrentElement is ChLayerElement)
            {
                ChLayerElement layerElement = Parent.CurrentElement as ChLayerElement;
                return layerElement.TitleText;
            } else
            {
                return "";
            }
        }

        public override string AcceleratorType()
        {
            return "channel";
        }

        public override string AcceleratorInfo()
        {
            return "";
        }
    }
}
