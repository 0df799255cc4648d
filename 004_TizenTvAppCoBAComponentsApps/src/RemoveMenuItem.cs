/*
 * Confirmation dialog shared by the remove and uninstall menu entries, plus the remove entry
 * itself. RemoveCommon builds a two-button message box: the first button runs the caller's handler
 * and the second has none. The message is filled with the app's title, taken from the recent list.
 * On confirmation, RemoveMenuItem drops the app from the recent list and shows it again in the
 * recommended row.
 */
using System;
using System.Collections.Generic;
using Tizen.TV.Service.CoBA.BPI;
using Tizen.TV.Service.CoBA.Common;
using Tizen.TV.Service.CoBA.Core;
using Tizen.TV.Service.CoBA.Core.Util;

namespace Tizen.Tv.App.CoBA.Components.Apps
{
    public class RemoveCommon
    {
        public static void ShowConfirmMessageBox(string instanceId,
            MessageBox.Button.ButtonSelectHandler handler)
        {
            try
            {
                string okMessage = ResourceApps.Text(ResourceApps.TextType.PopupRemove);
                string cancelMessage = ResourceApps.Text(ResourceApps.TextType.Cancel);
                var buttons = new List<MessageBox.Button>
                {
                    new MessageBox.Button(okMessage, handler),
                    new MessageBox.Button(cancelMessage, null)
                };

                string title = ResourceApps.Text(ResourceApps.TextType.PopupRemove);
                // The body text comes from the recent manager only, even when the dialog is opened
                // for an app that is not in the recent list.
                string contents = ContentsText(instanceId);

                MessageBox messageBox = new MessageBox(title, contents, buttons, 1);
                messageBox.Show();
            }
            catch (Exception e)
            {
                FSLogger.Exception(e);
            }
        }

        private static string ContentsText(string instanceId)
        {
            // The localized message acts as a format string with the title as argument {0}; an app
            // unknown to the recent manager fills in an empty title.
            string contents = ResourceApps.Text(ResourceApps.TextType.RemoveMessage);
            AppsData targetData = Singleton<AppsRecentManager>.GetInstance().AppsDataById(instanceId);
            string title = "";
            if (targetData != null)
            {
                title = targetData.title;
            }

            contents = string.Format(contents, title);
            return contents;
        }
    }

    public class RemoveMenuItem : CommonMenuItem
    {
        /// <summary>
        /// Instance id of the tile, passed to both managers as a store id.
        /// </summary>
        private string instanceId;
        public RemoveMenuItem(string id)
        {
            VoiceType = MenuItem.VoiceMenuType.REMOVE;
            instanceId = id;
        }

        public override void Update()
        {
            Title = ResourceApps.Text(ResourceApps.TextType.Remove);
        }

        public override void OnSelected()
        {
            base.OnSelected();
            RemoveCommon.ShowConfirmMessageBox(instanceId, OnConfirmButtonSelected);
        }

        private void OnConfirmButtonSelected()
        {
           // Removes the app from the recent list first, then makes the same id visible in the
           // recommended row.
           Singleton<AppsRecentManager>.GetInstance().RecentRemoveItemByStoreId(instanceId, false);
           Singleton<AppsRecommendManager>.GetInstance().ShowItem(instanceId);
        }
    }
}
