using System.Dynamic;
using Tizen.Applications;
using Tizen.NUI;
using Tizen.TV.NUI.Component;

namespace Tizen.TV.Service.SAF
{
	/// <summary>
	/// Defines the <see cref="ViewType" />
	/// </summary>
	public enum ViewType
	{
		/// <summary>
		/// Defines the DEFAULT
		/// </summary>
		DEFAULT,

		/// <summary>
		/// Defines the SUBVIEW
		/// </summary>
		SUBVIEW,

		/// <summary>
		/// Defines the POPUPVIEW
		/// </summary>
		POPUPVIEW,

		/// <summary>
		/// Defines the MAX
		/// </summary>
		MAX,
	}

	/// <summary>
	/// Defines the <see cref="AppConfigType" />
	/// </summary>
	public enum AppConfigType
	{
		/// <summary>
		/// Defines the NONE
		/// </summary>
		NONE = 0x00,

		/// <summary>
		/// Defines the DISABLE_MENU
		/// </summary>
		DISABLE_MENU = 0xa0,

		/// <summary>
		/// Defines the WINDOW_EVT
		/// </summary>
		WINDOW_EVT = 0xa1,
	}

	/// <summary>
	/// Defines the <see cref="FocusType" />
	/// </summary>
	public enum FocusType
	{
		/// <summary>
		/// Defines the NoFocus
		/// </summary>
		NoFocus,

		/// <summary>
		/// Defines the ShowAll
		/// </summary>
		ShowAll,

		/// <summary>
		/// Defines the ClearAll
		/// </summary>
		ClearAll,

		/// <summary>
		/// Defines the Content
		/// </summary>
		Content
	}

	/// <summary>
	/// Defines the <see cref="PopupType" />
	/// </summary>
	public enum PopupType
	{
		/// <summary>
		/// Defines the NONE
		/// </summary>
		NONE = 0x00,

		/// <summary>
		/// Defines the MSGBOX
		/// </summary>
		MSGBOX = 0xa1, // Include TextItemList & NavigatorBar and some buttons, etc;

		/// <summary>
		/// Defines the PINPOPUP
		/// </summary>
		PINPOPUP = 0xa2, //special

		/// <summary>
		/// Defines the TOAST
		/// </summary>
		TOAST = 0xa3,
	}
	
	/// <summary>
	/// Defines the <see cref="PopupConfType" />
	/// </summary>
	public enum PopupConfType
	{
		/// <summary>
		/// Defines the BTN_TTSTEXT
		/// </summary>
		BTN_TTSTEXT = 0xa1, //button tts text;
	}

    /// <summary>
    /// Defines the <see cref="ButtonStyle" />
    /// </summary>
    enum ButtonStyle
    {
        /// <summary>
        /// Defines the LeftShowAll
        /// </summary>
        LeftShowAll,
        /// <summary>
        /// Defines the RightShowAll
        /// </summary>
        RightShowAll,
        /// <summary>
        /// Defines the LeftClearAll
        /// </summary>
        LeftClearAll,
        /// <summary>
        /// Defines the RightClearAll
        /// </summary>
        RightClearAll,
        /// <summary>
        /// Defines the LeftBoth
        /// </summary>
        LeftBoth,
        /// <summary>
        /// Defines the RightBoth
        /// </summary>
        RightBoth
    }

	/// <summary>
	/// Defines the <see cref="DivideLineType" />
	/// </summary>
	public enum DivideLineType
	{
		/// <summary>
		/// MIN (-1) and MAX (2) bound the range; only TEXT_LINE (0) and IMAGE_ARROW (1) are real
		/// line types.
		/// </summary>
		MIN = -1,

		/// <summary>
		/// Defines the TEXT_LINE
		/// </summary>
		TEXT_LINE,

		/// <summary>
		/// Defines the IMAGE_ARROW
		/// </summary>
		IMAGE_ARROW,

		/// <summary>
		/// Defines the MAX
		/// </summary>
		MAX = 2,
	}

	/// <summary>
	/// Defines the <see cref="ActionType" />
	/// </summary>
	public enum ActionType
	{
		/// <summary>
		/// Defines the NONE
		/// </summary>
		NONE = 0xB0,

		/// <summary>
		/// Defines the TIMEOUT
		/// </summary>
		TIMEOUT = 0xb1,

		/// <summary>
		/// Defines the RETURN
		/// </summary>
		RETURN = 0xb2,

		/// <summary>
		/// Defines the WINFOCUSOUT
		/// </summary>
		WINFOCUSOUT = 0xb3,

		/// <summary>
		/// Defines the NEWPOPUP
		/// </summary>
		NEWPOPUP = 0xb4,

		/// <summary>
		/// Defines the BTNCLICK
		/// </summary>
		BTNCLICK = 0xb5,

		/// <summary>
		/// Defines the PSWDACCPT
		/// </summary>
		PSWDACCPT = 0xb7,

		/// <summary>
		/// Defines the PSWDFAILED
		/// </summary>
		PSWDFAILED = 0xb8,
	}
    
    /// <summary>
    /// Values run from 1 to 22 after MIN = 0, so adding or moving a member shifts every later
    /// value.
    /// </summary>
    public enum FontStyleName
	{
		// Don't change the order. see FontStyleDefine
		MIN = 0,
		/// <summary>
		/// The black-text styles take values 1 to 11.
		/// </summary>
		R_BLACKTEXT_DISPLAY,
		R_BLACKTEXT_HEADLINE1,
		R_BLACKTEXT_HEADLINE2,
		R_BLACKTEXT_TITLE1,
		R_BLACKTEXT_TITLE2,
		R_BLACKTEXT_BODY1,
		R_BLACKTEXT_BODY2,
		R_BLACKTEXT_BODY3,
		R_BLACKTEXT_CALLOUT1,
		R_BLACKTEXT_CALLOUT2,
		R_BLACKTEXT_CAPTION,
		/// <summary>
		/// The white-text styles take values 12 to 22, keeping the same size order as the
		/// black-text group, so each is its black twin plus 11.
		/// </summary>
		R_WHITETEXT_DISPLAY,
		R_WHITETEXT_HEADLINE1,
		R_WHITETEXT_HEADLINE2,
		R_WHITETEXT_TITLE1,
		R_WHITETEXT_TITLE2,
		R_WHITETEXT_BODY1,
		R_WHITETEXT_BODY2,
		R_WHITETEXT_BODY3,
		R_WHITETEXT_CALLOUT1,
		R_WHITETEXT_CALLOUT2,
		R_WHITETEXT_CAPTION,
		/// <summary>
		/// MAX (23) marks the end; valid styles lie strictly between MIN and MAX.
		/// </summary>
		MAX 		
	}   
}
