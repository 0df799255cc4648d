namespace Tizen.TV.Service.CoBA.BPI
{
    /**
	@brief Visible type
	@note Window, View
	*/
    public enum VisibleType
    {
        /*!< The window type */
        Window,

        /*!< The view type */
        View,

        /*!< The All type */
        All,

        /* The names the presentation layers use for the types above. */
        Gui = View,
        RASTER = Window,
        ANIMATION = View,
        RASTER_ANIMATION = All,
    }
}
