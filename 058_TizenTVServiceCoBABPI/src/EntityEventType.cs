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
    }
}
