/*
 * Defines the USB camera source component, which holds a single element that monitors the current
 * source and reports one app ID of interest.
 */
using System.Collections.Generic;
using Tizen.TV.Service.CoBA.BPI;
using Tizen.TV.Service.CoBA.Core;
using Tizen.TV.Service.CoBA.Core.Manager;

namespace Tizen.Tv.App.CoBA.Components.Source
{
    public class CompSourceUsbCam : CompSourceBase
    {
        public static readonly string CLASS_ID = "s/source.layer.usbcam";

        public CompSourceUsbCam(Component parent, string instanceId, SourceInfo sourceInfo) :
                base(parent, CLASS_ID, instanceId, sourceInfo)
        {
            // The component holds exactly one element, and the constructor makes it current at
            // once, so Elements[0] starts as the active element.
            Elements = new Element[] { new CompSourceUsbCamElement(this) };
            CurrentElement = Elements[0];
        }

        /// <summary>
        /// Hides the base Alloc and passes this type to CreateSourceInstance so that a
        /// CompSourceUsbCam is built.
        /// </summary>
        public static new Component Alloc(Component parent, string instanceId)
        {
            return CreateSourceInstance(typeof(CompSourceUsbCam), parent, instanceId);
        }
    }

    internal class CompSourceUsbCamElement : CompSourceElementBase
    {
        public CompSourceUsbCamElement(Entity entity) : base(entity, true)
        {
            // Unlike the WIDI element, this element creates its current-source monitor as soon as
            // it is constructed.
            CreateCurrentSourceMonitor();
        }

        public override List<string> GetInterestAPPIDs()
        {
            // Builds a new one-item list on each call.
            return new List<string>() { "XPkceUl3N4.UsbCamApp" };
        }
    }
}
