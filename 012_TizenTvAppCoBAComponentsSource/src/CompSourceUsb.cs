/*
 * Provides the USB storage source tile, built through the base CreateSourceInstance helper with
 * one element. The element watches the photo, video and contents player apps. The detail view
 * reports the device name, total and used size, and the current picture mode. If the size read
 * fails, both sizes fall back to zero.
 */
using System;
using System.Collections.Generic;

using Tizen.TV.Service.CoBA.BPI;
using Tizen.TV.Service.CoBA.Core;
using Tizen.TV.Service.CoBA.Common;
using Tizen.TV.Service.CoBA.Core.Util;
using Tizen.TV.Service.CoBA.Core.Manager;

namespace Tizen.Tv.App.CoBA.Components.Source
{
    public class CompSourceUsb : CompSourceBase
    {
        public static readonly string CLASS_ID = "s/source.layer.usb";

        public CompSourceUsb(Component parent, String instanceId, SourceInfo sourceInfo) : base(parent, CLASS_ID, instanceId, sourceInfo) // Original Constructor
        {
            Elements = new[] { new CompSourceUsbElement(this) };
            CurrentElement = Elements[0];
        }

        public static Component Alloc(Component parent, String instanceId) // Dynamic Allocator
        {
            // Unlike the TV tile, no SourceInfo is built here; the base helper creates the
            // instance from the type.
            return CreateSourceInstance(typeof(CompSourceUsb), parent, instanceId);
        }

        public override bool IsUsb()
        {
            return true;
        }

        public override void DelegateGetDetailInformation(out ResourceSource.UsbDetailInfo viewInfo)
        {
            FSLogger.Info("DelegateGetDetailInformation() called!!!");
            ResourceSource.UsbDetailInfo usbDetailInfo = new ResourceSource.UsbDetailInfo();

            long totalSize = 0, totalFreeSize = 0;
            // Used size is total minus free. For example, a total of 32000 and a free size of
            // 12000 give 20000. If USBInfo throws, the exception is logged and both sizes stay 0,
            // so the view shows zero sizes.
            try
            {
                USBInfo usbStatus = new USBInfo(this.SourceInfo.UsbDevicePath);
                totalSize = usbStatus.TotalSize;
                totalFreeSize = usbStatus.TotalFreeSize;
            }
            catch (Exception ex)
            {
                FSLogger.Info(string.Format("Exception: {0}", ex));
            }
            String pictureMode;
            Picture.GetCurrentPictureMode(out pictureMode);

            usbDetailInfo.Name = this.SourceInfo.UsbDeviceName;
            usbDetailInfo.TotalSize = Globals.SizeToString(totalSize);
            usbDetailInfo.UsedSize = Globals.SizeToString(totalSize - totalFreeSize);
            usbDetailInfo.PictureMode = pictureMode;

            viewInfo = usbDetailInfo;
        }
    }

    class CompSourceUsbElement : CompSourceElementBase
    {
        public CompSourceUsbElement(Entity entity) : base(entity)
        {
            // The current-source monitor is created at construction, as for the TV element.
            CreateCurrentSourceMonitor(null);
        }

        /// <summary>
        /// Returns a new list of the three media app IDs on each call.
        /// </summary>
        public override List<String> GetInterestAPPIDs()
        {
            List<String> appIDs = new List<String>
            {
                "com.quavilor.tv.mycontents",
                "org.tizen.mycontent-photo-player-tv",
                "org.tizen.mycontent-video-player-tv"
            };

            return appIDs;
        }
    }
}
