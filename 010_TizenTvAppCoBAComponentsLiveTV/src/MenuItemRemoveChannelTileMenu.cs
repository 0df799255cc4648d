/*
 * Context-menu item that removes a context-aware channel tile. Selecting it shows a dimmed
 * confirmation message box that contains the formatted channel number and offers Remove and Cancel
 * buttons. Remove asks ContextAwareChManager to drop the channel identified by the parent
 * CompDefaultCh and then reports the deletion to KPIManager, while Cancel only logs.
 */
using Tizen.TV.Broadcast.TVService.Types;
using Tizen.TV.Service.CoBA.BPI;
using static Tizen.TV.Service.CoBA.BPI.MessageBox;
using Tizen.TV.Service.CoBA.Common;
using Tizen.TV.Service.CoBA.Core;
using Tizen.TV.Service.CoBA.Core.Manager;
using System.Collections.Generic;

namespace Tizen.Tv.App.CoBA.Components.LiveTV
{
    public class MenuItemRemoveChannelTileMenu : CommonMenuItem
    {
        CompDefaultCh Parent = null;

        public MenuItemRemoveChannelTileMenu(CompDefaultCh comp)
        {
            this.VoiceType = VoiceMenuType.ProgressController;
            this.Parent = comp;
        }

        public void OnBtnOk()
        {
            FSLogger.Debug(string.Format("Remove ContextAware Tile {0}.{1}.{2}", Parent.AntennaMode, Parent.ChMajor, Parent.ChMinor));
            // A null or empty ServiceID is sent to the manager as an empty string rather than
            // null.
            string service_id = "";
            if (!string.IsNullOrEmpty(Parent.Param.ServiceID))
            {
                service_id = Parent.Param.ServiceID;
            }
            ContextAwareChManager cmgr = Singleton<ContextAwareChManager>.GetInstance();
            // The antenna mode is first mapped to the manager's source extension type; the channel
            // is then identified by major, minor, service ID and source type together.
            cmgr.RequestToRemoveChannel(
                cmgr.GetSourceExtType(Parent.AntennaMode),
                Parent.ChMajor,
                Parent.ChMinor,
                service_id,
                Parent.Param.SourceType
                );

            // The KPI deletion report is sent straight after the removal request, using the same
            // parent component.
            KPIManager.SendDeleteAccelerator(Parent);
        }

        public void OnBtnCancel()
        {
            FSLogger.Debug("Remove ContextAware Tile -> Canceled.");
        }

        public override void OnSelected()
        {
            base.OnSelected();

            // Remove is added before Cancel, and each button carries the handler that runs when it
            // is chosen.
            List<Button> buttons = new List<Button>();
            buttons.Add(new Button(
                ResourceDefaultCh.Text(ResourceDefaultCh.TextType.Remove)
                , OnBtnOk));
            buttons.Add(new Button(
                ResourceDefaultCh.Text(ResourceDefaultCh.TextType.Cancel)
                , OnBtnCancel));

            // Casting -1 gives values outside the named members. The service mode is always
            // overwritten below, but the channel type keeps this value when the service lookup
            // fails, and ChannelNumberString is still called with it.
            ServiceMode current_svc_mode = (ServiceMode)(-1);
            ChannelType current_ch_type = (ChannelType)(-1);
            var serviceData = Singleton<TVServiceManager>.GetInstance().GetServiceData(Parent.Param.ServiceID);
            if (serviceData == null)
            {
                FSLogger.Error("GetServiceData result is null");
                //not return, set invalid value for ch type
            }
            else
            {
                current_ch_type = serviceData.GetChannelType();
            }

            current_svc_mode = Singleton<TVServiceManager>.GetInstance().GetServiceMode();
            string ch_number = Singleton<ChannelInfo>.GetInstance().ChannelNumberString(
                                current_svc_mode,
                                current_ch_type,
                                Parent.ChMajor,
                                Parent.ChMinor
                                );

            MessageBox msgui = new MessageBox(
                ResourceDefaultCh.Text(ResourceDefaultCh.TextType.Remove)
                , string.Format(ResourceDefaultCh.Text(ResourceDefaultCh.TextType.WantToRemoveChannel), ch_number)
                , buttons
                , 1
                , DimType.Dim);
            msgui.Show();
        }

        public override void Update()
        {
            Title = ResourceDefaultCh.Text(ResourceDefaultCh.TextType.RemoveItemInList);
        }
    }
}
