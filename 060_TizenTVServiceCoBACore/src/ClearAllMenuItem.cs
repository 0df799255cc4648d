/*
 * A menu item that asks the user to confirm removing everything and, if they confirm, sends a
 * "ClearAll" command for the owning tile. Update sets the title from resources. OnSelected runs
 * the base handling, then opens a dimmed two-button popup whose first button leads to
 * OnConfirmButtonSelected. The parent component given to the constructor is stored and read again
 * only when the user confirms.
 */
using System;
using System.Collections.Generic;
using static Tizen.TV.Service.CoBA.BPI.MenuItem;
using Tizen.TV.Service.CoBA.Common;

namespace Tizen.TV.Service.CoBA.Core
{
    internal class ClearAllMenuItem : CommonMenuItem
    {
        private Component parentComponent;

        /// <summary>
        /// parentComponent must not be null, because its InstanceID is read for logging straight
        /// away.
        /// </summary>
        public ClearAllMenuItem(Component parentComponent)
        {
            VoiceType = VoiceMenuType.REMOVE_ALL;
            this.parentComponent = parentComponent;
            FSLogger.Debug("parentComponent : " + parentComponent.InstanceID);
            FSLogger.Debug("parentComponent : " + parentComponent.ID);
        }

        public override void Update()
        {
            Title = ResourceCommon.Text(ResourceCommon.TextType.RemoveAllTitle);
            FSLogger.Debug("Title:" + Title);
        }

        public override void OnSelected()
        {
            base.OnSelected();
            ShowConfirmMessageBox();
        }

        private void ShowConfirmMessageBox()
        {
            string okButtonText = ResourceCommon.Text(ResourceCommon.TextType.RemoveAllTitle);
            string cancelButtonText = ResourceCommon.Text(ResourceCommon.TextType.Cancel);
            List<BPI.MessageBox.Button> buttons = new List<BPI.MessageBox.Button>()
                    {
                        new BPI.MessageBox.Button(okButtonText, OnConfirmButtonSelected),
                        new BPI.MessageBox.Button(cancelButtonText, null)
                    };

            string title = ResourceCommon.Text(ResourceCommon.TextType.RemoveAllTitle);
            string contents = ResourceCommon.Text(ResourceCommon.TextType.RemoveAllMessage);
            // The cancel button carries a null handler, so nothing in this class runs when it is
            // chosen; only the first button reaches OnConfirmButtonSelected.
            BPI.MessageBox confirmPopup = new BPI.MessageBox(title, contents, buttons, 1, BPI.DimType.ENABLE);
            confirmPopup.Show();
        }

        private void OnConfirmButtonSelected()
        {
            // Only a CompWebAppTile carries launchData; any other parent type is logged as an
            // error and no command is sent.
            CompWebAppTile compTile = this.parentComponent as CompWebAppTile;
            if (compTile == null)
            {
                FSLogger.Error(new Exception("tile should not be null."));
                return;
            }

            // When the tile has no stored id, the grandparent's InstanceID is written into the
            // tile's own launchData, so later launches from the same tile also see that value.
            if (String.IsNullOrEmpty(compTile.launchData.stored_id))
            {
                FSLogger.Debug("launchData.stored_id is empty");
                compTile.launchData.stored_id = compTile.Parent.Parent.InstanceID;
            }
            WebAppTileLauncher launcher = new WebAppTileLauncher(compTile.launchData, null);
            // A failed launch is only logged at debug level, and the user gets no feedback from
            // here.
            if (!launcher.LaunchCommand("ClearAll"))
            {
                FSLogger.Debug("LaunchCommand Failed!!!");
            }
        }
    }
}
