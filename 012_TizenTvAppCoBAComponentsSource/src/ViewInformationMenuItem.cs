/*
 * A menu item that, when chosen, asks its handler for the USB device's detail info, turns it into
 * UI JSON and invokes the detail-info service with it under the key uiJson. If the service is not
 * ready, it logs an error instead.
 */
using System.Collections.Generic;
using Tizen.TV.Service.CoBA.Common;
using Tizen.TV.Service.CoBA.Core;

namespace Tizen.Tv.App.CoBA.Components.Source
{
    /// <summary>
    /// Menu entry of a USB tile that shows the device's detail popup (the source widget's
    /// launch_usb_detail_info command).
    /// </summary>
    public sealed class ViewInformationMenuItem : SourceMenuItemBase
    {
        private static readonly string USB_DETAIL_INFO_CMD = "launch_usb_detail_info";

        public DelegateGetDetailInformation Handler { get; set; }

        public ViewInformationMenuItem(DelegateGetDetailInformation handler) : base()
        {
            ID = "ViewInformation";
            VoiceType = VoiceMenuType.Information;
            Handler = handler;
            SourceMenuType = SourceMenuCreator.MenuItemType.ViewInformation;
            // Update is called here so that Title is set from the start.
            Update();
        }

        public override void OnSelected()
        {
            base.OnSelected();

            // The handler fills viewInfo through its out parameter before the resource is built,
            // and it is called without a null check, so Handler must be set.
            Handler(out ResourceSource.UsbDetailInfo viewInfo);
            var args = new Dictionary<string, string> { { "uiJson", ResourceSource.UsbDetailInfoResource(viewInfo) } };

            if (ServiceManager.GetInstance().IsServiceReady(USB_DETAIL_INFO_CMD))
            {
                ServiceManager.GetInstance().InvokeService(USB_DETAIL_INFO_CMD, args, null);
            }
            else
            {
                // When the service is not ready, the request is dropped, not retried.
                FSLogger.Error(USB_DETAIL_INFO_CMD + " service is not ready");
            }
        }

        public override void Update()
        {
            Title = ResourceSource.MenuTitle(ResourceSource.MenuItem.ViewInformation);
        }
    }
}
