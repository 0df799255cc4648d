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

        /*!< The voice assistant key event */
        ACTION_KEY_ASIST_VOICE = 11,

        /*!< The content browser show event */
        CONTENTBROWSER_SHOW = 12,

        /*!< The content browser hide event */
        CONTENTBROWSER_HIDE = 13,

        /*!< The content browser popup closed event */
        HideCb = 14,

        /*!< The content browser toast hide event */
        HideCbToast = 15,

        /*!< The voice content browser tile show event */
        ShowVCBTile = 16,

        /*!< The default font change event */
        ChangeDefaultFont = 17,

        /*!< The app icon position change event */
        AppIconPositionChange = 18,

        /*!< The list done event */
        ToListDone = 19,

        /*!< The channel search event */
        ChannelSearch = 20,

        /*!< The language changing event */
        LanguageChanging = 21,

        /*!< The language changed event */
        LanguageChanged = 22,

        /*!< The timer event */
        ONTimerEvent = 23,

        /*!< The orientation changed event */
        OrientationChanged = 24,

        /*!< The close request event */
        CloseRequest = 25,

        /*!< The source changed event */
        ONSourceChanged = 26,

        /*!< The network negotiated event */
        Network_Negotiated = 28,

        /* The names the listeners and presentation layers use for the events above. */
        ACTION_KEY_NONE = Unknown,
        ACTION_KEY_BACK = KeyBack,
        LAUNCHER_RETURN_KEY_HIDE = KeyBack,
        ACTION_KEY_HOME = KeyHome,
        LAUNCHER_HUB_KEY_HIDE = KeyHome,
        SOURCE_BUTTON_PRESSED = KeySource,
        ACTION_KEY_EXIT = KeyExit,
        LAUNCHER_EXIT = KeyExit,
        Display = Show,
        LAUNCHER_SHOW = Show,
        SHOW_BEFORE = Show,
        ENTERING = Show,
        ACTION_SHOW_FINISHED = ShowFinished,
        GUI_SHOW_FINISHED = ShowFinished,
        ShowDone = ShowFinished,
        LAYER_SHOW_DONE = ShowFinished,
        REND_READY = ShowFinished,
        End = Hide,
        LAUNCHER_HIDING = Hide,
        HIDE_AFTER = Hide,
        LAYER_CLOSED = Hide,
        BPI_EVT_AUTO_HIDE_TIMEOUT = HideTimeOut,
        LAUNCHER_TIMEOUT_HIDE = HideTimeOut,
        ACTION_POPUP_SHOW = ShowPopup,
        SetCbPopupShow = ShowPopup,
        ACTION_POPUP_HIDE = HidePopup,
        SetCbPopupHide = HidePopup,
        CB_SHOW = CONTENTBROWSER_SHOW,
        LaunchVCB = CONTENTBROWSER_SHOW,
        CB_HIDE = CONTENTBROWSER_HIDE,
        HideVCB = CONTENTBROWSER_HIDE,
        ONLanguageChanged = LanguageChanged,
    }

    /**
	@brief BPI event delegate
	@param[in] e event type
	*/
    public delegate void BPIEventDelegate(BPIEvent e);
}
