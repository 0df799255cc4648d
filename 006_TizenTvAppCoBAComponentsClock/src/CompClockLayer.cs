/*
 * Defines the clock layer component that CompClockList places under CompClock. It holds one
 * ClockLayerElement, whose UI JSON is taken from the layer resource each time the element updates.
 * Its own children come from CompClockLayerList, and Alloc creates it for the component framework.
 */
using Tizen.TV.Service.CoBA.BPI;
using Tizen.TV.Service.CoBA.Common;
using Tizen.TV.Service.CoBA.Core;

namespace Tizen.Tv.App.CoBA.Components.Clock
{
    public sealed class CompClockLayer : Component
    {
        public static readonly string CLASS_ID = "s/clock.layer";

        public CompClockLayer(Component parent, string instanceId) : base(parent, CLASS_ID, instanceId)
        {
            // Elements are set before the control is built, so the current element already exists
            // when the control is created.
            GenerateElements();
            m_control = new ComponentControl(this, new CompClockLayerList(this));
        }

        ~CompClockLayer()
        {
            FSLogger.Debug("Destructor");
        }

        public override void OnExit()
        {
            FSLogger.Debug("OnExit");
            base.OnExit();
        }

        public static Component Alloc(Component parent, string instanceId)
        {
            return new CompClockLayer(parent, instanceId);
        }

        private void GenerateElements()
        {
            this.Elements = new Element[]
            {
                new ClockLayerElement(this)
            };
            this.CurrentElement = this.Elements[0];
        }
    }

    internal sealed class ClockLayerElement : Element
    {

        public ClockLayerElement(Entity parent) : base(parent, null)
        {
        }

        public override void Update()
        {
            // Each update replaces UIJson with the layer resource data.
            this.UIJson = ResourceClock.Data(ResourceClock.UIType.Layer);
        }
    }
}
