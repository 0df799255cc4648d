/*
 * Builds Switch attributes for a single style name, at 60 FPS, with two 26-frame image sequences,
 * one for on and one for off, taken from common resource paths. Any other style name gives null.
 * Size, enlarge and high-contrast inputs do not change the result.
 */
using Tizen.NUI.Components;
using Tizen.NUI;
using Tizen.TV.UIFW.UIConfig;

namespace Tizen.TV.NUI
{
	/// <summary>
	/// [Draft] The Style class prvides the switch default style.
	/// </summary>
	internal class SwitchStyle : Style
	{
		/// <summary>
		/// Created on the first read of Instance and reused on every later read.
		/// </summary>
		private static SwitchStyle instance = null;
	
		/// <summary>
		/// [Draft] Retrieve the SwitchStyle instance.
		/// </summary>
		public static SwitchStyle Instance
		{
			get 
			{
				if (instance == null) 
				{
					instance = new SwitchStyle();
				}
				return instance;
			}
		}

		private SwitchStyle(){}

		internal override Control.Attributes GetAttr(string style, Size newSize, bool enlargeState, EnlargeType enlargeType, bool highContrastState)
		{
			Switch.Attributes attribute = new Switch.Attributes
											{
												FPS = 60
											};

			switch (style)
			{
				case "C_Switch_Whiteh":
					attribute.OnImageArray = new string[26];
					for (int i = 0; i < 26; i++)
					{
						// Frames below 10 get a leading zero, so file names always have two
						// digits: i=3 gives c_switch_check_03.png and i=12 gives
						// c_switch_check_12.png.
						if (i < 10)
						{
							attribute.OnImageArray[i] = ResourceUtility.GetCommonResourcePath("component/c_switch/check/c_switch_check_0" + i + ".png");
						}
						else
						{
							attribute.OnImageArray[i] = ResourceUtility.GetCommonResourcePath("component/c_switch/check/c_switch_check_" + i + ".png");
						}
					}
					attribute.OffImageArray = new string[26];
					for (int i = 0; i < 26; i++)
					{
						if (i < 10)
						{
							attribute.OffImageArray[i] = ResourceUtility.GetCommonResourcePath("component/c_switch/uncheck/c_switch_uncheck_0" + i + ".png");
						}
						else
						{
							attribute.OffImageArray[i] = ResourceUtility.GetCommonResourcePath("component/c_switch/uncheck/c_switch_uncheck_" + i + ".png");
						}
					}
					break;
				default:
					// Unknown styles give null, and the caller must check for it.
					return null;
			}

			return attribute;
		}
	}
}
