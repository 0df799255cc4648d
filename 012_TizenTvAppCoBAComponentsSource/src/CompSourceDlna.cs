/*
 * Source component for DLNA, registered under CLASS_ID, holding a single CompSourceDlnaElement
 * that is also its current element. Alloc does not call the constructor directly; it passes the
 * type, parent and instance ID to CreateSourceInstance.
 */
using Tizen.TV.Service.CoBA.BPI;
using Tizen.TV.Service.CoBA.Core;
using Tizen.TV.Service.CoBA.Core.Manager;

namespace Tizen.Tv.App.CoBA.Components.Source
{
    public class CompSourceDlna : CompSourceBase
    {
        public static readonly string CLASS_ID = "s/source.layer.dlna";

        public CompSourceDlna(Component parent, string instanceId, SourceInfo sourceInfo) : base(parent, CLASS_ID, instanceId, sourceInfo)
        {
            Elements = new Element[] { new CompSourceDlnaElement(this) };
            CurrentElement = Elements[0];
        }

        public static Component Alloc(Component parent, string instanceId)
        {
            return CreateSourceInstance(typeof(CompSourceDlna), parent, instanceId);
        }
    }
}
