/*
 * Builds ToastPopup attributes. The size comes from newSize, with 326 by 130 as the default for a
 * null or zero dimension and also as the minimum. For the one known style it adds a nine-patch
 * background picked by high contrast, side margins of 44 and multi-line body text. Any other style
 * returns null.
 */
using Tizen.NUI.Components;
using Tizen.NUI;
using Tizen.TV.UIFW.UIConfig;

namespace Tizen.TV.NUI
{
	/// <summary>
	/// [Draft] The Style class prvides the toastpopup default style.
	/// </summary>
	internal class ToastPopupStyle : Style
	{
		/// <summary>
		/// Both background paths are resolved once, when the instance is built. Instance keeps one
		/// object, so each path is resolved once in all.
		/// </summary>
		private readonly string BackgroundImageURL = ResourceUtility.GetCommonResourcePath("component/c_popupbasic/c_popup_bg_9patch.png");
		private readonly string HighcontrastBackgroundImageURL = ResourceUtility.GetCommonResourcePath("component/c_popupbasic/c_popup_highcontrast_bg_9patch.png");
		private static ToastPopupStyle instance = null;

		public static ToastPopupStyle Instance
		{
			get 
			{
				if (instance == null)
				{
					instance = new ToastPopupStyle();
				}
				return instance;
			}
		}

		private ToastPopupStyle(){}

		internal override Control.Attributes GetAttr(string style, Size newSize, bool enlargeState, EnlargeType enlargeType, bool highContrastState)
		{
			// Each dimension falls back on its own: newSize (500, 0) gives 500 by 130, and a null
			// newSize gives 326 by 130.
			float width = (newSize == null || newSize.Width == 0) ? 326 : newSize.Width;
			float height = (newSize == null || newSize.Height == 0) ? 130 : newSize.Height;
			ToastPopup.Attributes attribute = new ToastPopup.Attributes
														{
															Size = new Size(width, height, 0.0f),
															MinSize2D = new Tizen.NUI.Size2D(326, 130)
														};

			switch (style)
			{
				case "C_PopupToast_White":
					// The nine-patch border keeps the image edges unscaled as the popup stretches,
					// and the same border is used for both images.
					attribute.BackgroundAttrs = new ImageAttributes
													{
														Border = new Tizen.NUI.Rectangle(162, 162, 64, 64)
													};

					if(highContrastState)
					{
						attribute.BackgroundAttrs.ResourceURL = HighcontrastBackgroundImageURL;
					}
					else
					{
						attribute.BackgroundAttrs.ResourceURL = BackgroundImageURL;
					}

					attribute.LeftMargin = 44;
					attribute.RightMargin = 44;

					attribute.TextAttrs = FontStyle.GetAttribute("R_BLACKTEXT_BODY1", "Normal", enlargeState, enlargeType, highContrastState);
					// The style name is known to FontStyle, so TextAttrs is not null here.
					// MultiLine is set on a new object that no other popup shares.
					attribute.TextAttrs.MultiLine = true;
					break;
				default:
					return null;
			}
			return attribute;
		}
	}
}
