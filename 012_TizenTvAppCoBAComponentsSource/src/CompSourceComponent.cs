/*
 * A source entity that holds one element and, when told to switch, resolves a name and an icon for
 * its source type and passes them with its instance ID to CompSourceCommon.ChangeSource. The
 * constructor creates the element and stores it as CurrentElement. The element monitors the
 * current source and refreshes its icon path on each update, and DoSourceChange reads that path
 * back. A nested cache reports one setup-layer child, and only when the owning entity's layer type
 * is AppLayerForSetupTV.
 */
using System;
using System.Collections.Generic;
namespace Tizen.Tv.App.CoBA.Components.Source
{
    using Tizen.TV.Service.CoBA.Common;
    using Tizen.TV.Service.CoBA.Core;
    using Tizen.TV.Service.CoBA.Core.Manager;

    public class CompSourceComponent : CompSourceBase
    {
        public static readonly string CLASS_ID = "s/source.layer.comp";

        /// <summary>
        /// Child list for the owning entity. GetItems yields the ID built from SETUP_LAYER_CLASS_ID
        /// and "SetupTV" when GetLayerType returns AppLayerForSetupTV, and an empty array
        /// otherwise. It returns true in both cases.
        /// </summary>
        private class CompSourceComponentList : ComponentCache
        {
            private CompSourceComponent componentComponent;

            public CompSourceComponentList(CompSourceComponent component) : base()
            {
                this.componentComponent = component;
            }

            public override bool GetItems(out string[] items)
            {
                bool returnValue = false;

                List<string> tempList = new List<string>();
                if (Globals.SourceLocation.AppLayerForSetupTV == this.componentComponent.GetLayerType())
                {
                    FSLogger.Info("[" + this.componentComponent.ID + "] has SetupTV Layer.");
                    tempList.Add(Component.ComponentID(Globals.SETUP_LAYER_CLASS_ID, "SetupTV"));
                    returnValue = true;
                }
                else
                {
                    returnValue = true;
                }

                items = tempList.ToArray();

                foreach (var item in items)
                {
                    FSLogger.Debug("[" + this.componentComponent.ID + "] : " + item);
                }

                return returnValue;
            }
        }

        public CompSourceComponent(Component parent, string instanceId, SourceInfo sourceInfo) : base(parent, CLASS_ID, instanceId, sourceInfo)
        {
            // DoSourceChange casts CurrentElement back to CompSourceComponentElement, so the
            // element stored here must be of that type for its icon path to be used.
            this.Elements = new Tizen.TV.Service.CoBA.BPI.Element[] { new CompSourceComponentElement(this) };
            this.CurrentElement = this.Elements[0];
        }

        public static Component Alloc(Component parent, string instanceId)
        {
            return CreateSourceInstance(typeof(CompSourceComponent), parent, instanceId);
        }

        public override void DoSourceChange()
        {
            if (this.SourceInfo == null)
            {
                throw new Exception("Invalid Source Info : [" + this.ID + "]");
            }

            CompSourceComponentElement element = this.CurrentElement as CompSourceComponentElement;
            // Item1 of the looked-up tuple becomes the name when DetectedName is null; with a
            // detected name, the source type's own name is passed instead. Item2 becomes the icon
            // when the cast element is null or has no sourceIconPath.
            ResourceSource.GetResourceInfoWithFullPath(ResourceSource.ComponentType.SourcePreview, this.SourceInfo.SourceType.ToString(), out Tuple<string, string, string, string, string> resourceInfo);

            CompSourceCommon.ChangeSource(this.InstanceID, new Tuple<string, string>(this.SourceInfo.DetectedName == null ? resourceInfo.Item1 : this.SourceInfo.SourceType.ToString(), element?.sourceIconPath ?? resourceInfo.Item2), this.IsSupportMSLayer);
        }

        public override bool IsEditable()
        {
            return true;
        }
    }

    internal class CompSourceComponentElement : CompSourceElementBase
    {
        public CompSourceComponentElement(Tizen.TV.Service.CoBA.BPI.Entity entity) : base(entity, true)
        {
            this.CreateCurrentSourceMonitor(null);
        }

        public override bool Update(CurrentSourceState currentSourceState)
        {
            // The icon path is refreshed before the base update runs, so the path DoSourceChange
            // reads reflects the latest state.
            this.UpdateIconPath();

            return base.Update(currentSourceState);
        }

        public override List<string> GetInterestAPPIDs()
        {
            return new List<string>() { "org.tizen.tv-viewer" };
        }
    }
}
