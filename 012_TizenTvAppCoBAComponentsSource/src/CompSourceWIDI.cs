/*
 * Defines the WIDI source component, which holds one element that is current from construction.
 */
using Tizen.TV.Service.CoBA.BPI;
using Tizen.TV.Service.CoBA.Core;
using Tizen.TV.Service.CoBA.Core.Manager;

namespace Tizen.Tv.App.CoBA.Components.Source
{
    public class CompSourceWIDI : CompSourceBase
    {
        public static readonly string CLASS_ID = "s/source.layer.widi";

        public CompSourceWIDI(Component parent, string instanceId, SourceInfo sourceInfo) :
                base(parent, CLASS_ID, instanceId, sourceInfo)
        {
            Elements = new Element[] { new CompSourceWIDIElement(this) };
            CurrentElement = Elements[0];
        }

        /// <summary>
        /// Hides the base Alloc and passes this type to CreateSourceInstance so that a
        /// CompSourceWIDI is built.
        /// </summary>
        public static new Component Alloc(Component parent, string instanceId)
        {
            return CreateSourceInstance(typeof(CompSourceWIDI), parent, instanceId);
        }
    }

    internal class CompSourceWIDIElement : CompSourceElementBase
    {
        /// <summary>
        /// Passes true to the base, like the USB camera element, but creates no current-source
        /// monitor and keeps the base app-ID list.
        /// </summary>
        public CompSourceWIDIElement(Entity entity) : base(entity, true)
        {
        }
    }
}
