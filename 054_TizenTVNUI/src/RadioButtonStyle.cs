/*
 * Produces radio button attributes from a style name and the enlarge and high-contrast flags. For
 * every style it first sets up four state images and two 20-frame check animations. Each path
 * first points at the white resource and is replaced by the high-contrast one when that flag is
 * set. The switch then either keeps that base unchanged or adds focus backgrounds, per-state text,
 * padding and spacing for the text variant. Access goes through one lazily created instance, which
 * also exposes the text style key.
 */
using Tizen.NUI;
using Tizen.TV.NUI;
using Tizen.TV.UIFW.UIConfig;

namespace Tizen.TV.NUI
{
    internal class RadioButtonStyle : Style
    {
		/// <summary>
		/// This is the font style key passed to FontStyle.GetAttribute for all four text states,
		/// and it is also returned by RadioTextStyle.
		/// </summary>
		private static readonly string radioTextStyle = "R_BLACKTEXT_TITLE2";
		/// <summary>
		/// The frame counts size the check-in and check-out path arrays. Each array holds exactly
		/// this many entries, indexed from 0 to count - 1.
		/// </summary>
		private static readonly int checkInFrameCount = 20;
		private static readonly int checkOutFrameCount = 20;
		/// <summary>
		/// Spacing between box and text; only the text variant applies it.
		/// </summary>
		private static readonly int spacing = 12;

		/// <summary>
		/// The box is fixed at 38 by 38 and every state image is sized to it. enlargeState reaches
		/// only the text settings, through FontStyle and the auto-scroll rule.
		/// </summary>
		internal override Control.Attributes GetAttr( string style, Size newSize, bool enlargeState, EnlargeType enlargeType, bool highContrastState ){	
			RadioButton.Attributes attribute = new RadioButton.Attributes();

		    attribute.BoxSize = new Size( 38, 38, 0 );

		    attribute.CheckImageAttributes = new ImageAttributes();
		    attribute.CheckImageAttributes.ResourceURL = ResourceUtility.GetCommonResourcePath("component/c_radiobutton/c_radiobutton_white_check.png");
		    if(highContrastState){
		        attribute.CheckImageAttributes.ResourceURL = ResourceUtility.GetCommonResourcePath("component/c_radiobutton/c_radiobutton_highcontrast_check.png");
		    }
		    // Size is assigned after the resource is chosen, so all four state images match
		    // BoxSize whichever set is used.
		    attribute.CheckImageAttributes.Size = attribute.BoxSize;

		    attribute.UnCheckImageAttributes = new ImageAttributes();
		    attribute.UnCheckImageAttributes.ResourceURL = ResourceUtility.GetCommonResourcePath("component/c_radiobutton/c_radiobutton_white_uncheck.png");
		    if(highContrastState){
		        attribute.UnCheckImageAttributes.ResourceURL = ResourceUtility.GetCommonResourcePath("component/c_radiobutton/c_radiobutton_highcontrast_uncheck.png");
		    }
		    attribute.UnCheckImageAttributes.Size = attribute.BoxSize;

		    attribute.DisabledCheckImageAttributes = new ImageAttributes();
		    attribute.DisabledCheckImageAttributes.ResourceURL = ResourceUtility.GetCommonResourcePath("component/c_radiobutton/c_radiobutton_white_disable_check.png");
		    if(highContrastState){
		        attribute.DisabledCheckImageAttributes.ResourceURL = ResourceUtility.GetCommonResourcePath("component/c_radiobutton/c_radiobutton_highcontrast_disable_check.png");
		    }
		    attribute.DisabledCheckImageAttributes.Size = attribute.BoxSize;

		    attribute.DisabledUnCheckImageAttributes = new ImageAttributes();
		    attribute.DisabledUnCheckImageAttributes.ResourceURL = ResourceUtility.GetCommonResourcePath("component/c_radiobutton/c_radiobutton_white_disable_uncheck.png");
		    if(highContrastState){
		        attribute.DisabledUnCheckImageAttributes.ResourceURL = ResourceUtility.GetCommonResourcePath("component/c_radiobutton/c_radiobutton_highcontrast_disable_uncheck.png");
		    }
		    attribute.DisabledUnCheckImageAttributes.Size = attribute.BoxSize;

		    attribute.CheckInImageArray = new string[ checkInFrameCount ];
		    // D2 pads the frame index to two digits, so the frames run _00 through _19. The white
		    // path is built first and replaced when high contrast is on.
		    for(int i = 0; i < checkInFrameCount; i++){
		   	 	attribute.CheckInImageArray[i] = ResourceUtility.GetCommonResourcePath("component/c_radiobutton/check/c_radiobutton_white_check_" + string.Format("{0:D2}", i) + ".png");
		    	if(highContrastState){
		        	attribute.CheckInImageArray[i] = ResourceUtility.GetCommonResourcePath("component/c_radiobutton/highcontrast_check/c_radiobutton_highcontrast_check_" + string.Format("{0:D2}", i) + ".png");
		    	}    	
		    }

		    attribute.CheckOutImageArray = new string[ checkOutFrameCount ];
		    for(int i = 0; i < checkOutFrameCount; i++){
		        // The check-out frames use the same two-digit naming, taken from the uncheck
		        // folders.
		        attribute.CheckOutImageArray[i] = ResourceUtility.GetCommonResourcePath("component/c_radiobutton/uncheck/c_radiobutton_white_uncheck_" + string.Format("{0:D2}", i) + ".png"); 
		    	if(highContrastState){
		        	attribute.CheckOutImageArray[i] = ResourceUtility.GetCommonResourcePath("component/c_radiobutton/highcontrast_uncheck/c_radiobutton_highcontrast_uncheck_" + string.Format("{0:D2}", i) + ".png");
		    	}    	
		    }

			switch( style )
			{
				case "C_RadioButton_White":
					// The plain style keeps only the box, the state images and the animation
					// frames built above.
					TNLog.I("Set C_Checkbox_White");

                    break;
                case "C_RadioButton_WhiteText":
					TNLog.I("Set C_Checkbox_WhiteText");

                    // The four slots follow the state order used for the text attributes below: 0
                    // normal, 1 focused, 2 disabled, 3 disabled and focused.
                    attribute.BackgroundImageAttributes = new ImageAttributes[4];
                    attribute.BackgroundImageSpritSize = new float[4][];

                    attribute.BackgroundImageAttributes[0] = new ImageAttributes();
                    attribute.BackgroundImageAttributes[0].ResourceURL = ResourceUtility.GetCommonResourcePath("component/c_textitem/c_textitem_normal_transparentbg.png");
                    attribute.BackgroundImageAttributes[2] = new ImageAttributes();
                    attribute.BackgroundImageAttributes[2].ResourceURL = ResourceUtility.GetCommonResourcePath("component/c_textitem/c_textitem_normal_transparentbg.png");

                    attribute.BackgroundImageAttributes[1] = new ImageAttributes();
                    attribute.BackgroundImageAttributes[1].ResourceURL = ResourceUtility.GetCommonResourcePath("highlight/r_highlight_bg_focus.9.png");
                    // Only the focused slots 1 and 3 get the nine-patch focus highlight with
                    // sprite sizes {7, 7, 12, 12}. Slots 0 and 2 use a transparent image and leave
                    // their sprite size null.
                    attribute.BackgroundImageSpritSize[1] = new float[]{7, 7, 12, 12};
                    attribute.BackgroundImageAttributes[3] = new ImageAttributes();
                    attribute.BackgroundImageAttributes[3].ResourceURL = ResourceUtility.GetCommonResourcePath("highlight/r_highlight_bg_focus.9.png");
                    attribute.BackgroundImageSpritSize[3] = new float[]{7, 7, 12, 12};

                    attribute.TextAttributes = new TextAttributes[4];
                    attribute.TextAttributes[0] = FontStyle.GetAttribute(radioTextStyle, "Normal", enlargeState, enlargeType, highContrastState);
                    attribute.TextAttributes[1] = FontStyle.GetAttribute(radioTextStyle, "Focused", enlargeState, enlargeType, highContrastState);
                    attribute.TextAttributes[2] = FontStyle.GetAttribute(radioTextStyle, "Disable", enlargeState, enlargeType, highContrastState);
                    attribute.TextAttributes[3] = FontStyle.GetAttribute(radioTextStyle, "DisableFocused", enlargeState, enlargeType, highContrastState);

                    // Auto-scroll is on only when both enlarge and high contrast are off. For
                    // example, enlarge on with high contrast off gives false for all four states.
                    // The loop needs a non-null result from FontStyle for each state.
                    for(int i = 0; i < 4; i++)
                    {
                        attribute.TextAttributes[i].EnableAutoScroll = false;
                        if( !(enlargeState) && !(highContrastState) )
                        {
                            attribute.TextAttributes[i].EnableAutoScroll = true;
                        }
                    }

                    // Padding is indexed directly, so the attributes object must already provide
                    // at least four entries.
                    attribute.Padding[0] = 12f;
                    attribute.Padding[1] = 20f;
                    attribute.Padding[2] = 0f;
                    attribute.Padding[3] = 0f;

                    attribute.Spacing = spacing;

					break;

				default:
					// An unknown or null name returns null, and the images and frame arrays
					// already built are discarded.
					return null;
			}

			return attribute;
		}

		

		/// <summary>
		/// The instance is created on first read and reused afterwards. The private constructor
		/// keeps every caller on this one instance.
		/// </summary>
		public static RadioButtonStyle Instance{
			get{
				if(RadioButtonStyle.instance == null){
					RadioButtonStyle.instance = new RadioButtonStyle();
				}
				return RadioButtonStyle.instance;
			}
		}

        /// <summary>
        /// Lets other code use the same font style key that the text variant passes to FontStyle.
        /// </summary>
        public static string RadioTextStyle{
            get{
                return radioTextStyle;
            }
        }

		private static RadioButtonStyle instance = null;
		private RadioButtonStyle(){}
    }
}
