/*
 * Supplies the UI data for one clock preview. Each Update call replaces UIJson with whatever
 * ResourceClock.PreviewData returns for the instance id given at construction, so the display
 * follows that call's latest result.
 */
using Tizen.TV.Service.CoBA.BPI;
using Tizen.TV.Service.CoBA.Common;
using Tizen.TV.Service.CoBA.Core;

namespace Tizen.Tv.App.CoBA.Components.Clock
{
    internal sealed class ClockPreviewElement : Element
    {
        private Component parent = null;
        private string instanceId = null;

        public ClockPreviewElement(Component parent, string instanceId) : base(parent, null)
        {
            this.parent = parent;
            this.instanceId = instanceId;
        }

        ~ClockPreviewElement()
        {
            FSLogger.Debug();
        }

        public override void Update()
        {
            FSLogger.Debug("ClockPreviewElement Update instanceId: " + instanceId);
            UIJson = ResourceClock.PreviewData(instanceId);
            FSLogger.Debug("UIJson: " + UIJson);
        }
    }
}
