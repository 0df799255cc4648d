/*
 * Menu entry that opens an edit popup service. On selection it reports a KPI event, asks the
 * handler for a payload, turns it into UI JSON and invokes the service with OnOk as callback. The
 * payload stays in a field between UpdateEditInfomation and OnOk, which applies the popup result
 * to it and then clears it.
 */
using System.Collections.Generic;

using Tizen.TV.Service.CoBA.Common;
using Tizen.TV.Service.CoBA.Core;

namespace Tizen.Tv.App.CoBA.Components.Source
{
    public sealed class EditMenuItem : SourceMenuItemBase
    {
        public DelegateGetPayloadForEditMenu Handler { get; set; }
        private Component parent = null;
        private Dictionary<string, string> payload = null;

        public EditMenuItem(Component component, DelegateGetPayloadForEditMenu handler) : base()
        {
            ID = "Edit";
            parent = component;
            Handler = handler;
            SourceMenuType = SourceMenuCreator.MenuItemType.Edit;
            Update();
        }

        public override void OnSelected()
        {
            base.OnSelected();
            KPIManager.SendEditAccelerator(parent);

            // This call also refills the payload field that OnOk later reads.
            string editInformaionJson = UpdateEditInfomation();

            Dictionary<string, string> searchArgs = new Dictionary<string, string>();
            searchArgs.Add("uiJson", editInformaionJson);

            if (ServiceManager.GetInstance().IsServiceReady("launch_edit_source_popup"))
            {
                ServiceManager.GetInstance().InvokeService("launch_edit_source_popup", searchArgs, OnOk);
            }
            else
            {
                // No service is invoked here, so the payload filled above stays set until the next
                // selection.
                FSLogger.Error("launch_edit_source_popup service is not ready");
            }
        }

        public override void Update()
        {
            Title = ResourceSource.MenuTitle(ResourceSource.MenuItem.Edit);
        }

        public string UpdateEditInfomation()
        {
            Handler(out payload);
            return ResourceSource.EditMenu(payload);
        }

        public void OnOk(object result)
        {
            CompSourceCommon.SetEditInfo(payload, result.ToString());
            payload = null;
        }
    }
}
