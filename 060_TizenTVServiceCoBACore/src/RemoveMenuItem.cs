/*
 * A menu item that removes a single entry after the user confirms. Update sets the title.
 * OnSelected runs the base handling, then builds a dimmed two-button popup whose message includes
 * the name passed to the constructor. Choosing the first button sends a "Remove" command through a
 * WebAppTileLauncher built from the parent tile's launch data. Apart from the command, the texts
 * and the named message, the flow matches ClearAllMenuItem.
 */
using System;
using System.Collections.Generic;
using static Tizen.TV.Service.CoBA.BPI.MenuItem;
using Tizen.TV.Service.CoBA.Common;

namespace Tizen.TV.Service.CoBA.Core
{
    internal class RemoveMenuItem : CommonMenuItem
    {
        private string text;
        private Component parentComponent;

        /// <summary>
        /// text is the name inserted into the confirmation message; parentComponent must not be
        /// null, because its ids are logged straight away.
        /// </summary>
        public RemoveMenuItem(Component parentComponent, string text)
        {
            VoiceType = VoiceMenuType.REMOVE;
            this.parentComponent = parentComponent;
            this.text = text;
            FSLogger.Debug("parentComponent : " + parentComponent.InstanceID);
            FSLogger.Debug("parentComponent : " + parentComponent.ID);
        }

        public override void Update()
        {
            Title = ResourceCommon.Text(ResourceCommon.TextType.Remove);
        }

        public override void OnSelected()
        {
            base.OnSelected();
            ShowConfirmMessageBox();
        }

        private void ShowConfirmMessageBox()
        {
            // Any failure while building or showing the popup is logged and swallowed, so this
            // step does not throw out of OnSelected.
            try
            {
                string okButtonText = ResourceCommon.Text(ResourceCommon.TextType.PopupRemove);
                string cancelButtonText = ResourceCommon.Text(ResourceCommon.TextType.Cancel);
                List<BPI.MessageBox.Button> buttons = new List<BPI.MessageBox.Button>()
                        {
                            new BPI.MessageBox.Button(okButtonText, OnConfirmButtonSelected),
                            new BPI.MessageBox.Button(cancelButtonText, null)
                        };

                string title = ResourceCommon.Text(ResourceCommon.TextType.PopupRemove);
                BPI.MessageBox confirmPopup = new BPI.MessageBox(title, ContentsText(), buttons, 1, BPI.DimType.ENABLE);
                confirmPopup.Show();
            }
            catch (Exception e)
            {
                FSLogger.Exception(e);
            }
        }

        /// <summary>
        /// The resource text is used as a format string, with the name filled in as argument {0}.
        /// </summary>
        private string ContentsText()
        {
            // 1. Set Text
            // "Will you delete App Name?"
            string contents = ResourceCommon.Text(ResourceCommon.TextType.RemoveMessage);

            // 2. Append a left-to-right mark to the name
            string wrapText = "\u200E";
            // The mark is appended to the field itself, so every call adds one more: after two
            // popups, text ends with two marks.
            text += wrapText;
            contents = string.Format(contents, text);
            FSLogger.Debug("contents:" + contents);
            return contents;
        }

        private void OnConfirmButtonSelected()
        {
            // Only a CompWebAppTile has launchData; any other parent is logged as an error and the
            // command is skipped.
            CompWebAppTile compTile = this.parentComponent as CompWebAppTile;
            if (compTile == null)
            {
                FSLogger.Error(new Exception("tile should not be null."));
                return;
            }
            if (String.IsNullOrEmpty(compTile.launchData.stored_id))
            {
                FSLogger.Debug("launchData.stored_id is empty");
                // The fallback writes the grandparent's InstanceID into the tile's own launch
                // data, so it persists for later launches.
                compTile.launchData.stored_id = compTile.Parent.Parent.InstanceID;
            }
            WebAppTileLauncher launcher = new WebAppTileLauncher(compTile.launchData, null);
            // A false result is only logged; nothing is shown to the user.
            if (!launcher.LaunchCommand("Remove"))
            {
                FSLogger.Debug("LaunchCommand Failed!!!");
            }
        }
    }
}
