/*
 * Provides the Clear All entry of a recent-search context menu. Selecting it opens a confirmation
 * dialog. Only the dialog's confirm button acts: it reports a clear accelerator event for the
 * owning component and then removes every stored search entry through SearchManager.
 */
using System.Collections.Generic;
using Tizen.TV.Service.CoBA.BPI;
using Tizen.TV.Service.CoBA.Core;

namespace Tizen.Tv.App.CoBA.Components.Search
{
    public sealed class ClearAllMenuItem : CommonMenuItem
    {
        /// <summary>
        /// Component passed to KPIManager when the clear is confirmed; it is not otherwise used
        /// here.
        /// </summary>
        private Component parentComponent;

        public ClearAllMenuItem(Component parentComponent)
        {
            VoiceType = MenuItem.VoiceMenuType.ClearAll;
            this.parentComponent = parentComponent;
        }

        public override void Update()
        {
            Title = ResourceSearch.Text(ResourceSearch.TextType.ClearAll);
        }

        public override void OnSelected()
        {
            base.OnSelected();

            ShowConfirmMessageBox();
        }

        void ShowConfirmMessageBox()
        {
            string textConfirmButton = ResourceSearch.Text(ResourceSearch.TextType.ClearAll);
            string textCancelButton = ResourceSearch.Text(ResourceSearch.TextType.Cancel);
            List<MessageBox.Button> btnList = new List<MessageBox.Button>
            {
                new MessageBox.Button(textConfirmButton, OnConfirmButtonSelected),
                new MessageBox.Button(textCancelButton, null)
            };

            string textTitle = ResourceSearch.Text(ResourceSearch.TextType.ClearAll);
            string textMessage = ResourceSearch.Text(ResourceSearch.TextType.ClearAllMessage);
            // Confirm is listed first and Cancel second; Cancel has no callback, so choosing it
            // removes nothing.
            MessageBox messageBox = new MessageBox(textTitle, textMessage, btnList, 1, DimType.MessageBox);
            messageBox.Show();
        }

        void OnConfirmButtonSelected()
        {
            KPIManager.SendClearAccelerator(parentComponent);
            // Removes all entries, not just the one the menu was opened on; RemoveMenuItem handles
            // a single entry.
            SearchManager.GetInstance().RemoveAllSearchData();
        }
    }
}
