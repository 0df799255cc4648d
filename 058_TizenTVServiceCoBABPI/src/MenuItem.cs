namespace Tizen.TV.Service.CoBA.BPI
{
    /**
	@brief CoBA Menu item.
	@warn deprecated
	*/
    public abstract class MenuItem
    {
        /**
		@brief type of menu item
		*/
        public enum MenuTitleType
        {
            /// <summary>
            /// TitleType defaults to Text, so TitleImage is ignored unless a subclass changes it.
            /// </summary>
            Text, /**<Title is shown in text */
            Image, /**<Title is shown in image */
            ImageAndText, /**<Title is shown in both text and image */
        }

        /**
		@brief type of voice menu
		*/
        public enum VoiceMenuType
        {
            /// <summary>
            /// None is the default voice type.
            /// </summary>
            None, /**<Do not show voice menu */
            Move, /**<Show move voice menu */
            Remove, /**<Show remove voice menu */
            AddToHome, /**<Show add to home voice menu */
            ClearAll, /**<Show clear all voice menu */
            Information, /**<Show information voice menu */
            AddToFavorite, /**<Show add to favorite voice menu */
            ProgressController, /**<Show progress controller voice menu */
            Show_Setting_Menu_CloseOnExec, /**<Show the setting menu, closed when it runs */

            /* The names the components use for the types above. */
            REMOVE = Remove,
            REMOVE_ALL = ClearAll,
            CLEAR_ALL = ClearAll,
            ADD_TO_HOME = AddToHome,
            AddHome = AddToHome,
        }

        /**
		@brief Update the menu item.
		*/
        public abstract void Update();

        /**
		@brief Get the id of the menu item
		@return identification of the menu item
		*/
        public string ID { get; protected set; }

        /**
		@brief Get the title of the menu item
		@return title of the menu item
		*/
        public string Title { get; protected set; }

        /**
		@brief Get the/set title image of the menu item
		@return image path of the menu item
		*/
        public string TitleImage { get; protected set; }

        /**
		@brief Whether the menuitem shows "Title" only or "Title" and "TitleImage".
		*/
        public MenuTitleType TitleType { get; protected set; } = MenuTitleType.Text;

        /**
		@brief Whether the menuitem is enabled or not.
		*/
        public bool Enable { get; set; } = true;

        /**
		@brief Whether the menuitem is visible or not.
		*/
        public bool Visible { get; set; } = true;

        /**
		@brief Voice menu type
		*/
        public VoiceMenuType VoiceType { get; protected set; } = VoiceMenuType.None;

        /**
		@brief The method called when the menu item is selected.
		*/
        public virtual void OnSelected()
        {
        }

        /**
		@brief The method called when the menu item is focused.
		@warn deprecated
		*/
        public virtual void OnFocused()
        {
        }

        /**
		@brief The method called when the menu item is unfocused.
		@warn deprecated
		*/
        public virtual void OnUnfocused()
        {
        }

        /**
		@brief The method called when the menu item is being shown.
		@warn deprecated
		*/
        public virtual void OnShow()
        {
        }

        /**
		@brief The method called when the menu item is hidden.
		@warn deprecated
		*/
        public virtual void OnHide()
        {
        }
    }
}
