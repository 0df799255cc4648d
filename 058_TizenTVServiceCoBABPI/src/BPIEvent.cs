namespace Tizen.TV.Service.CoBA.BPI
{
    /**
	@brief BPI event type
	*/
    public enum BPIEvent
    {
        /*!< The unknown event */
        Unknown = 0,

        /*!< The back key event */
        KeyBack = 1,

        /*!< The home key event */
        KeyHome = 2,

        /*!< The source key event */
        KeySource = 3,

        /*!< The exit key event */
        KeyExit = 4,

        /*!< The show event */
        Show = 5,

        /*!< The show finished event */
        ShowFinished = 6,

        /*!< The hide event */
        Hide = 7,

        /*!< The hide time out event */
        HideTimeOut = 8,

        /*!< The show popup event */
        ShowPopup = 9,

        /*!< The hide popup event */
        HidePopup = 10,
    }

    /**
	@brief BPI event delegate
	@param[in] e event type
	*/
    public delegate void BPIEventDelegate(BPIEvent e);
}
