namespace Tizen.TV.Service.CoBA.BPI
{
    /**
	@brief Entity event type
	*/
    public enum EntityEventType
    {
        /*!< The focused type */
        Focused,

        /*!< The unfocused type */
        Unfocused,

        /*!< The selected type */
        Selected,

        /*!< The menu type */
        MenuSet,

        /*!< The show type */
        Show,

        /*!< The hide type */
        Hide,

        /* The names the views and listeners use for the types above. */
        Begin = Focused,
        FOCUS = Focused,
        OnFocused = Focused,
        OnUnfocused = Unfocused,
        OnSelected = Selected,
    }
}
