/*
 * Adds a menu entry that asks the user to confirm, then asks the "favorite" service to add the
 * owning component by its ID. Selecting the entry opens a full-screen message box. Only the Add
 * button has a handler, and it calls the service only when the service reports ready.
 */
using System.Collections.Generic;
using Tizen.TV.Service.CoBA.BPI;
using static Tizen.TV.Service.CoBA.BPI.MessageBox;
using Tizen.TV.Service.CoBA.Common;
using Tizen.TV.Service.CoBA.Core;

namespace Tizen.Tv.App.CoBA.Components.Favorite
{
    public class AddToFavoriteMenuItem : CommonMenuItem
    {
        private Component parentComponent;

        /// <summary>
        /// The parent is used for logging here, so a null parent throws at construction. Its ID is
        /// read again when Add is confirmed.
        /// </summary>
        public AddToFavoriteMenuItem(Component parentComponent)
        {
            VoiceType = Tizen.TV.Service.CoBA.BPI.MenuItem.VoiceMenuType.AddToFavorite;
            this.parentComponent = parentComponent;
            ID = "Menu_AddFavorite";
            Title = "Add To Favorite";

            FSLogger.Debug("parentComponent : " + parentComponent.InstanceID);
            FSLogger.Debug("parentComponent : " + parentComponent.ID);
        }

        public override void Update()
        {
            Title = "Add To Favorite";
            FSLogger.Debug("Title:"+Title);
        }

        /// <summary>
        /// Base handling runs first. The dialog opens afterwards, and nothing else happens until a
        /// button is pressed.
        /// </summary>
        public override void OnSelected()
        {
            base.OnSelected();
            ShowConfirmMessageBox();
        }

        private void ShowConfirmMessageBox()
        {
            string stringAdd = "Add";
            string stringCancel = "Cancel";

            List<Button> buttons = new List<Button>()
            {
                new Button(stringAdd, OnConfirmButtonSelected),
                new Button(stringCancel, null),
            };
            string title = "Add To Favorite";
            string description = "해당 아이템을 Favorite에 추가하시겠습니까?";
            MessageBox messageBox = new MessageBox(title, description, buttons, 1, DimType.FULLSCREEN);
            messageBox.Show();
        }

        /// <summary>
        /// If the service is not ready, the request is dropped without any message. A null
        /// component ID is sent as an empty string, e.g. {"key":"add","id":""}.
        /// </summary>
        private void OnConfirmButtonSelected()
        {
            if (Singleton<ServiceManager>.GetInstance().IsServiceReady("favorite"))
            {
                Dictionary<string, string> args = new Dictionary<string, string> { { "key", "add" }, { "id", parentComponent.ID ?? "" } };
                Singleton<ServiceManager>.GetInstance().InvokeService("favorite", args);
            }
        }
    }
}
