/*
 * Defines the PTP source tile. It passes its class id and source info to CompSourceBase and shows
 * one CompSourcePtpElement, which passes true to CompSourceElementBase. Alloc goes through
 * CreateSourceInstance with this type instead of calling the constructor.
 */
using Tizen.TV.Service.CoBA.BPI;
using Tizen.TV.Service.CoBA.Core;
using Tizen.TV.Service.CoBA.Core.Manager;

namespace Tizen.Tv.App.CoBA.Components.Source
{
    /// <summary>
    /// PTP (camera) source tile.
    /// </summary>
    public class CompSourcePtp : CompSourceBase
    {
        public static readonly string CLASS_ID = "s/source.layer.ptp";

        public CompSourcePtp(Component parent, string instanceId, SourceInfo sourceInfo) :
                base(parent, CLASS_ID, instanceId, sourceInfo)
        {
            Elements = new Element[] { new CompSourcePtpElement(this) };
            CurrentElement = Elements[0];
        }

        public static Component Alloc(Component parent, string instanceId)
        {
            // Alloc's signature carries no SourceInfo, which the constructor needs, so creation is
            // left to CreateSourceInstance with this type.
            return CreateSourceInstance(typeof(CompSourcePtp), parent, instanceId);
        }
    }

    internal class CompSourcePtpElement : CompSourceElementBase
    {
        public CompSourcePtpElement(Entity entity) : base(entity, true)
        {
        }
    }
}
