/*
 * Base component for channel layers: setting the instance ID parses it into a LiveTVParameter,
 * logs it, and installs a single ChLayerElement built from that parameter. OnReloadLayers re-arms
 * ReloadTimer when one is assigned, and OnTimer reloads the child layers and then refreshes the
 * elements and the item.
 */
using System;
using System.Timers;
using Tizen.TV.Service.CoBA.BPI;
using Tizen.TV.Service.CoBA.BPI.Library;
using Tizen.TV.Service.CoBA.Common;
using Tizen.TV.Service.CoBA.Core;
using BPI = Tizen.TV.Service.CoBA.BPI;

namespace Tizen.Tv.App.CoBA.Components.LiveTV
{
    public class CompChLayerBase : Component, ITimer
    {
        public LiveTVParameter Param = null;

        protected CSTimer ReloadTimer = null;

        public CompChLayerBase(Component parent, string classId, string instanceId) : base(parent, classId, instanceId)
        {
            SetID(instanceId);
        }

        public override void OnExit()
        {
            base.OnExit();
        }

        public override void SetID(string instanceID)
        {
            base.SetID(instanceID);
            // Param is parsed before the element is built, because the new ChLayerElement is
            // handed the Param object that exists at that moment.
            ParseInstanceID();

            m_control = null;

            Elements = new BPI.Element[] { new ChLayerElement(this, Param), };
            CurrentElement = Elements[0];
        }

        protected virtual void ParseInstanceID()
        {
            Param = new LiveTVParameter();
            // The instance ID is split on dots, so an ID of the form "a.b.c" gives three values,
            // which ParseParameter writes into the freshly created Param.
            var values = InstanceID.Split('.');
            if (values != null)
            {
                LiveTVParameter.ParseParameter(values, ref Param);
            }
            DumpLiveTVParameter();
        }

        protected virtual void DumpLiveTVParameter()
        {
            FSLogger.Debug("[LiveTV Parameter: " + ID + "]");
            FSLogger.Debug(string.Format("    - Source ({0}), HdmiPort ({1}/{2})" ,
                Param.Source, Param.HdmiPort, Param.MbrIndex ));
        }

        protected virtual void OnReloadLayers(FSEventManager.Object obj)
        {
            // This method only re-arms the timer: stop before start, and only when a timer has
            // been assigned; the reload work itself is done in OnTimer.
            if (ReloadTimer != null)
            {
                ReloadTimer.Stop(true);
                ReloadTimer.Start();
            }
        }

        public bool OnTimer()
        {
            // Children are reloaded before the elements and the item are updated, so the refreshed
            // item reflects the new children; the whole sequence is timed under a label containing
            // the ID.
            using (new CheckTime("Reload child layers:" + ID))
            {
                ReloadChild();
                UpdateElements();
                UpdateItem();
            }
            return false;
        }
    }
}
