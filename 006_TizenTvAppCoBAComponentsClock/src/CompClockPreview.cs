/*
 * Defines the preview component that the layer list creates for each child id. It registers under
 * CLASS_ID with the given instance id and owns exactly one ClockPreviewElement, which it also
 * makes its current element.
 */
using Tizen.TV.Service.CoBA.BPI;
using Tizen.TV.Service.CoBA.Common;
using Tizen.TV.Service.CoBA.Core;

namespace Tizen.Tv.App.CoBA.Components.Clock
{
    public sealed class CompClockPreview : Component
    {
        // component class id
        public static readonly string CLASS_ID = "s/clock.layer.preview";

        private string instanceId = null;

        public CompClockPreview(Component parent, string instanceId) : base(parent, CLASS_ID, instanceId)
        {
            this.instanceId = instanceId;

            Elements = new Element[]
            {
                new ClockPreviewElement(this, instanceId)
            };
            // CurrentElement points into Elements, and index 0 is the only element created above.
            CurrentElement = Elements[0];
        }

        /// <summary>
        /// Factory with the (parent, instanceId) signature; each call returns a new preview
        /// component.
        /// </summary>
        public static Component Alloc(Component parent, string instanceId)
        {
            return new CompClockPreview(parent, instanceId);
        }

        public override void Run(int syncCount = 0)
        {
            base.Run(syncCount);
        }

        public override void OnExit()
        {
            base.OnExit();
        }

        public override void OnShow()
        {
            FSLogger.Debug("GUI Show");
            base.OnShow();
        }

        public override void OnSelected(Element element)
        {
            FSLogger.Debug("Select CompClock");
            base.OnSelected(element);
        }
    }
}
