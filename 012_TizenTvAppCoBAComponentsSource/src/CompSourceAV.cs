/*
 * Defines an AV input source component that owns one element and, on a source change, picks a
 * display name and icon to pass to CompSourceCommon.ChangeSource. The name and fallback icon come
 * from ResourceSource, looked up by the source type. The element's own icon path is used first
 * when one is set. The element keeps that icon path current by calling UpdateIconPath before each
 * base Update. A nested cache lists child items: one SetupTV layer ID for the AppLayerForSetupTV
 * layer type, and nothing otherwise.
 */
using System;
using System.Collections.Generic;
using Tizen.TV.Service.CoBA.BPI;
using Tizen.TV.Service.CoBA.Common;
using Tizen.TV.Service.CoBA.Core;
using Tizen.TV.Service.CoBA.Core.Manager;

namespace Tizen.Tv.App.CoBA.Components.Source
{
    public class CompSourceAV : CompSourceBase
    {
        /// <summary>
        /// Class ID
        /// </summary>
        public static readonly string CLASS_ID = "s/source.layer.av";

        /// <summary>
        /// Elements holds exactly one entry, and it becomes CurrentElement; DoSourceChange later
        /// reads the icon path through that reference.
        /// </summary>
        public CompSourceAV(Component parent, string instanceId, SourceInfo sourceInfo) : base(parent, CLASS_ID, instanceId, sourceInfo)
        {
            Elements = new Element[]
            {
                new CompSourceAVElement(this),
            };
            CurrentElement = Elements[0];
        }


        /// <summary>
        /// Factory.GetComponents registers this as the allocation delegate; the instance is built
        /// by type through CreateSourceInstance.
        /// </summary>
        public static Component Alloc(Component parent, string instanceId)
        {
            return CreateSourceInstance(typeof(CompSourceAV), parent, instanceId);
        }

        class CompSourceAVList : ComponentCache
        {
            CompSourceAV avComponent;

            public CompSourceAVList(CompSourceAV component)
            {
                this.avComponent = component;
            }

            /// <summary>
            /// Returns true for every layer type; items is empty unless the layer type is
            /// AppLayerForSetupTV, where it holds one ID built from SETUP_LAYER_CLASS_ID and
            /// "SetupTV".
            /// </summary>
            public override bool GetItems(out string[] items)
            {
                bool ret = false;

                List<string> result = new List<string>();
                switch (avComponent.GetLayerType())
                {
                    case Globals.SourceLocation.AppLayerForSetupTV:
                        {
                            FSLogger.Info("[" + avComponent.ID + "] has SetupTV Layer.");

                            result.Add(Component.ComponentID(Globals.SETUP_LAYER_CLASS_ID, "SetupTV"));

                            ret = true;

                            break;
                        }
                    default:
                        {
                            ret = true;
                            break;
                        }
                }

                items = result.ToArray();

                foreach (var _item in items)
                {
                    FSLogger.Debug("[" + avComponent.ID + "] : " + _item);
                }

                return ret;
            }
        }

        /// <summary>
        /// Component에 대한 변경 처리
        /// </summary>
        public override void DoSourceChange()
        {
            // Every step below dereferences SourceInfo, so a missing one stops the change with an
            // exception.
            if (SourceInfo == null)
            {
                throw new Exception("Invalid Source Info : [" + ID + "]");
            }

            CompSourceAVElement myElement = CurrentElement as CompSourceAVElement;

            Tuple<string, string, string, string, string> resourceinfo;

            // Item1 and Item2 of the result act as the fallback name and icon for this source
            // type.
            ResourceSource.GetResourceInfoWithFullPath(ResourceSource.ComponentType.SourcePreview, SourceInfo.SourceType.ToString(), out resourceinfo);

            var srcID = InstanceID;

            // With no detected name the resource name is used; otherwise the name is the
            // SourceType enum text.
            var sourceName = (SourceInfo.DetectedName == null) ? resourceinfo.Item1 : SourceInfo.SourceType.ToString();

            // The icon falls back to resource Item2 when the current element is not a
            // CompSourceAVElement or its icon path is null.
            var srcIcon = myElement != null ? myElement.sourceIconPath : null;
            if (null == srcIcon)
            {
                srcIcon = resourceinfo.Item2;
            }
            CompSourceCommon.ChangeSource(srcID, new Tuple<string, string>(sourceName, srcIcon), IsSupportMSLayer);
        }

        public override bool IsEditable()
        {
            return true;
        }
    }

    class CompSourceAVElement : CompSourceElementBase
    {
        /// <summary>
        /// Starts a current-source monitor at construction, passing null.
        /// </summary>
        public CompSourceAVElement(Entity entity) : base(entity, true)
        {
            CreateCurrentSourceMonitor(null);
        }

        /// <summary>
        /// Source 정보 Update
        /// 현재 Source 정보를 Update한다 (Source icon, Source name 등)
        /// </summary>
        public override bool Update(CurrentSourceState currentSourceState)
        {
            // Refreshes the icon path before the base update runs; the result is whatever the base
            // Update returns.
            UpdateIconPath();
            return base.Update(currentSourceState);
        }

        public override List<string> GetInterestAPPIDs()
        {
            // This element reports only this one app ID.
            return new List<string>() { "org.tizen.tv-viewer" };
        }
    }
}
