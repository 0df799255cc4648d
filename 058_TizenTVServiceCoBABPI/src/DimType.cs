namespace Tizen.TV.Service.CoBA.BPI
{
    /**
	@brief Dim type
	*/
    public enum DimType
    {
        /*!< The transparenct type */
        Transparent,

        /*!< The Gray type */
        Gray,

        /*!< The Dim type */
        Dim,

        /*!< No dim at all: the backgrounds behind the popup are hidden */
        NONE,

        /* The names the presentation layers and components use for the types above. */
        TRANSPERENT = Transparent,
        InDependence = Transparent,
        COLOR_1 = Transparent,
        BG_SOLID = Transparent,
        ORIGIN_COLOR = Gray,
        MessageBox = Gray,
        PartialTwoButton = Gray,
        MultiView = Gray,
        DIM = Dim,
        DIMMED = Dim,
        DIM_DIM = Dim,
        DIM_BG = Dim,
        DIM_SCREEN = Dim,
        Screen = Dim,
        FULLSCREEN = Dim,
        FullScreen = Dim,
        Entire = Dim,
        Window = Dim,
        ENABLE = Dim,
        PERSIST_DIM = Dim,
        LAUNCHER_DIM = Dim,
        BlockEvent = Dim,
        InIndependence = Dim,
        COLOR_0 = Dim,
        MID = Dim,
        SHOW_TRANSIENT = Dim,
        Fadein = Dim,
        Black = Dim,
        BLACK = Dim,
    }
}
