/*
 * Context menu entry that clears the recent-apps list once the user confirms it in a message box.
 * Selecting the entry only opens the box. The work runs in OnConfirmButtonSelected, which is bound
 * to the first button; the cancel button gets a null handler.
 */
using System.Collections.Generic;
using Tizen.TV.Service.CoBA.BPI;
using Tizen.TV.Service.CoBA.Common;
using Tizen.TV.Service.CoBA.Core;

namespace Tizen.Tv.App.CoBA.Components.Apps
{
    public class ClearAllMenuItem : CommonMenuItem
    {
        public ClearAllMenuItem()
        {
            VoiceType = MenuItem.VoiceMenuType.CLEAR_ALL;
        }

        public override void Update()
        {
            Title = ResourceApps.Text(ResourceApps.TextType.RemoveAllTitle);
        }

        public override void OnSelected()
        {
            base.OnSelected();
            ShowConfirmMessageBox();
        }

        private void ShowConfirmMessageBox()
        {
            // The confirm button and the dialog title reuse the same RemoveAllTitle text.
            string okMessage = ResourceApps.Text(ResourceApps.TextType.RemoveAllTitle);
            string cancelMessage = ResourceApps.Text(ResourceApps.TextType.Cancel);
            var buttons = new List<MessageBox.Button>
            {
                new MessageBox.Button(okMessage, OnConfirmButtonSelected),
                new MessageBox.Button(cancelMessage, null)
            };

            string title = ResourceApps.Text(ResourceApps.TextType.RemoveAllTitle);
            string contents = ResourceApps.Text(ResourceApps.TextType.RemoveAllMessage);

            MessageBox messageBox = new MessageBox(title, contents, buttons, 1);
            messageBox.Show();
        }

        private void OnConfirmButtonSelected()
        {
            // Empties the recent cache, then makes every recommended item visible again, so the
            // two managers are changed in one step after confirmation.
            Singleton<AppsRecentManager>.GetInstance().ClearAllCache(true);
            Singleton<AppsRecommendManager>.GetInstance().ShowItemAll();
        }
    }
}
