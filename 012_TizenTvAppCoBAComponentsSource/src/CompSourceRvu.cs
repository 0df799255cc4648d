/*
 * Implements the RVU source component on top of CompSourceBase, with a single element and an
 * editable edit menu. Adding to home happens only for the original component, under the fixed live
 * TV RVU ID. The edit menu payload combines the instance ID, numeric fields from the SourceInfo
 * property, and preview resource strings looked up by source type. Entries whose value is empty
 * are dropped before the payload is returned.
 */
using System;
using System.Collections.Generic;
using Tizen.TV.Service.CoBA.BPI;
using Tizen.TV.Service.CoBA.Common;
using Tizen.TV.Service.CoBA.Core;
using Tizen.TV.Service.CoBA.Core.Manager;
using System.Linq;

namespace Tizen.Tv.App.CoBA.Components.Source
{
    /// <summary>
    /// Rvu Source Component.
    /// </summary>
    public class CompSourceRvu : CompSourceBase
    {
        /// <summary>
        /// Rvu Component Class ID
        /// </summary>
        public static readonly string CLASS_ID = "s/source.layer.rvu";

        /// <summary>
        /// Live TV Res ID.
        /// it is used to set component to homelayer
        /// </summary>
        public static readonly string LIVETV_RVU_ID = Component.ComponentID(Globals.LIVETV_CLASSID, "RVU");

        public CompSourceRvu(Component parent, string instanceId, SourceInfo sourceInfo)
            : base(parent, CLASS_ID, instanceId, sourceInfo)
        {
            Elements = new Element[] {
                new CompSourceRvuElement(this)
            };
            CurrentElement = Elements[0];
        }

        public static Component Alloc(Component parent, string instanceId)
        {
            // Construction goes through CreateSourceInstance with the type, unlike CompSource,
            // which calls its constructor directly.
            return CreateSourceInstance(typeof(CompSourceRvu), parent, instanceId);
        }

        /// <summary>
        /// Specifies whether component can launch edit menu.
        /// </summary>
        /// <returns>True if component can launch edit menu, false otherwise</returns>
        public override bool IsEditable()
        {
            return true;
        }


        public override void DelegateAddToHome()
        {
            FSLogger.Debug("DelegateAddToHome() called!!!");
            // When IsOriginalComponent is false nothing is added. Every original instance uses the
            // same fixed LIVETV_RVU_ID.
            if (IsOriginalComponent())
            {
                AddToHome(LIVETV_RVU_ID);

            }
        }

        public override void DelegateGetPayloadForEditMenu(out Dictionary<string, string> payload)
        {
            FSLogger.Debug("DelegateGetPayloadForEditMenu() called!!!");

            // The info fetched here only selects the preview resources; sourceNumber and mbrIndex
            // below come from the SourceInfo property.
            SourceManager.GetInstance().GetSourceInfo(InstanceID, out SourceInfo sourceInfo);

            Tuple<string, string, string, string, string> resourceInfo;

            // Item1 supplies both sourceTypeName and sourceName, and Item2 supplies the icon.
            ResourceSource.GetResourceInfoWithFullPath(ResourceSource.ComponentType.SourcePreview, sourceInfo.SourceType.ToString(), out resourceInfo);

            Dictionary<string, string> payloadForMenu = new Dictionary<string, string>
            {
                { "sourceId", InstanceID },
                { "sourceNumber", Convert.ToInt32(SourceInfo.SourceType).ToString()},
                { "sourceTypeName", resourceInfo.Item1 },
                { "sourceIcon", resourceInfo.Item2 },
                { "mbrIndex", Convert.ToInt32(SourceInfo.MbrActivityIndex).ToString()},
                { "deviceType", "none" },
                { "sourceName",  resourceInfo.Item1 }
            };


            // Keys are copied to a list first because removing entries while enumerating the
            // dictionary would throw. For example, an empty icon path drops "sourceIcon".
            List<string> removeList = payloadForMenu.Keys.Where(k => payloadForMenu[k].Length == 0).ToList();
            foreach (string k in removeList)
            {
                payloadForMenu.Remove(k);
            }
            payload = payloadForMenu;
        }

    }

    internal class CompSourceRvuElement : CompSourceElementBase
    {
        public CompSourceRvuElement(Entity entity) : base(entity, true)
        {
        }
    }
}
