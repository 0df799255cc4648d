/*
 * Provides the Remove entry of a recent-search context menu for one saved search. Selecting it
 * opens a confirmation dialog whose message names the entry. Only the confirm button acts: it
 * reports a delete accelerator event for the owning component and removes that entry by ID through
 * SearchManager.
 */
using System.Collections.Generic;
using Tizen.TV.Service.CoBA.BPI;
using Tizen.TV.Service.CoBA.Common;
using Tizen.TV.Service.CoBA.Core;

namespace Tizen.Tv.App.CoBA.Components.Search
{
    public sealed class RemoveMenuItem : CommonMenuItem
    {
        /// <summary>
        /// Instance ID of the entry this item removes; the entry itself is looked up again when the
        /// dialog is built.
        /// </summary>
        private string id;
        private Component parentComponent;

        public RemoveMenuItem(string instanceId, Component parentComponent)
        {
            VoiceType = MenuItem.VoiceMenuType.Remove;
            id = instanceId;
            this.parentComponent = parentComponent;
        }

        public override void Update()
        {
            Title = ResourceSearch.Text(ResourceSearch.TextType.Remove);
        }

        public override void OnSelected()
        {
            base.OnSelected();
            ShowConfirmMessageBox();
        }

        void ShowConfirmMessageBox()
        {
            string textConfirmButton = ResourceSearch.Text(ResourceSearch.TextType.PopupRemove);
            string textCancelButton = ResourceSearch.Text(ResourceSearch.TextType.Cancel);
            List<MessageBox.Button> btnList = new List<MessageBox.Button>
            {
                new MessageBox.Button(textConfirmButton, OnConfirmButtonSelected),
                new MessageBox.Button(textCancelButton, null)
            };

            string textTitle = ResourceSearch.Text(ResourceSearch.TextType.PopupRemove);
            // Confirm is listed first and Cancel second; Cancel has no callback, so nothing is
            // removed.
            MessageBox messageBox = new MessageBox(textTitle, ContentsText(), btnList, 1, DimType.MessageBox);
            messageBox.Show();
        }

        private string ContentsText()
        {
            string text = ResourceSearch.Text(ResourceSearch.TextType.RemoveMessage);
            SearchData searchData = SearchManager.GetInstance().SearchDataById(id);
            FSLogger.Debug($"Name: {searchData?.name} /Title: {searchData?.title}");
            string name = searchData?.name;
            // Uses the same name-then-title fallback as the component's accelerator info. If
            // neither exists, or the entry is not found, an empty string is inserted so the
            // message still formats.
            if (name == null || name == "")
            {
                name = searchData?.title;
            }
            if (name == null)
            {
                name = "";
            }

            return string.Format(text, name);
        }

        private void OnConfirmButtonSelected()
        {
            KPIManager.SendDeleteAccelerator(parentComponent);
            SearchManager.GetInstance().RemoveSearchData(id);
        }
    }
}
