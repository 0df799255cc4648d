using System;

namespace Tizen.TV.System.Mbr
{
	/// <summary>
	/// This class includes the information of the activity.
	/// </summary>
	public class ActivityInfoUnit
	{
		/// <summary>
		/// An index of this activity.
		/// The initial value is MBRActivityIndex.ACTIVITY_0 and the last index is MBRActivityIndex.ACTIVITY_4.
		/// Settable
		/// </summary>
		/// <value>
		/// MbrActivityIndex
		/// </value>
		public MbrActivityIndex activityIndex { get; set;}

		/// <summary>
		/// An op erating mode of this activity.
		/// Settable
		/// </summary>
		/// <value>
		/// MbrActivityMode
		/// </value>
		public MbrActivityMode activityMode { get; set;}

		/// <summary>
		/// An input type of TV, which is selected by this activity.
		/// Settable
		/// </summary>
		/// <value>
		/// Value of MBR_SYSTEMCODE_TV_INPUT_`*`
		/// </value>
		public int videoSource {  get; set;}

		/// <summary>
		/// A name of this activity.
		/// Settable
		/// </summary>
		/// <value>
		/// String
		/// </value>
		public string activityName { get; set;}

		/// <summary>
		/// A device type to control, associated with this activity.
		/// Settable
		/// </summary>
		/// <value>
		/// MbrDeviceType
		/// </value>
		public MbrDeviceType firstDeviceType { get; set;}

		/// <summary>
		/// A brand name of firstDeviceType set to this activity.
		/// Settable
		/// </summary>
		/// <value>
		/// String
		/// </value>
		public string firstBrand { get; set;}


		/// <summary>
		/// Another device type to control, associated with this activity.
		/// Settable
		/// </summary>
		/// <value>
		/// MbrDeviceType
		/// </value>
		public MbrDeviceType secondDeviceType { get; set;}

		/// <summary>
		/// A brand name of secondDeviceType set to this activity.
		/// Settable
		/// </summary>
		/// <value>
		/// String
		/// </value>
		public string secondBrand { get; set;}

		/// <summary>
		/// An infrared code set, corresponding to firstDeviceType and firstBrand
		/// </summary>
		public string codesetForFirst { get; set;}

		/// <summary>
		/// An infrared code set, corresponding to secondDeviceType and secondBrand
		/// </summary>
		public string codesetForSecond { get; set;}

		/// <summary>
		/// A setting mode of firstDeviceType.
		/// - Setting Method
		///    0: Default (Codeset Number or Automatic Channel Activity Search)
		///    1: Codeset Number Search
		///    2: Automatic Channel Activity Search
		/// </summary>
		public int firstMBRSettingMethod { get; set;}

		/// <summary>
		/// A setting mode of secondDeviceType.
		/// - Setting Method
		///    0: Default (Codeset Number or Automatic Channel Activity Search)
		///    1: Codeset Number Search
		///    2: Automatic Channel Activity Search
		/// </summary>
		public int secondMBRSettingMethod { get; set;}

		/// <summary>
		/// Whether Some Keys of this activity can be mapped to other functions.
		/// true indicates that the corresponding key can be mapped, false otherwise.
		/// The default value of all keys are set to true. (In CS Native, the default value is adjusted to XML file)
		/// In order to change the default value, change the value of supportedKeyForFirst.
		/// supportedKeyForFirst index is corresponding to `MBR_SSAPI_KEY_*`
		/// Settable
		/// </summary>
		/// <value>
		/// Bool
		/// </value>
		public bool[] supportedKeyMapForFirst = new bool[80];

		/// <summary>
		/// Whether Some Keys of this activity can be mapped to other functions.
		/// true indicates that the corresponding key can be mapped, false otherwise.
		/// The default value of all keys are set to true. (In CS Native, the default value is adjusted to XML file)
		/// In order to change the default value, change the value of supportedKeyForSecond.
		/// supportedKeyForSecond index is corresponding to `MBR_SSAPI_KEY_*`
		/// Settable
		/// </summary>
		/// <value>
		/// Bool
		/// </value>
		public bool[] supportedKeyMapForSecond = new bool[80];
	}

	/// <summary>
	/// This class includes a number of valid activities and ActivityInfoUnit list.
	/// </summary>
	public class ActivityInfo
	{
		/// <summary>
		/// The number of valid activities
		/// </summary>
		public int activityNumber { get; set;}

		/// <summary>
		/// A list of activities in units
		/// </summary>
		public ActivityInfoUnit[] activityInfoUnit = new ActivityInfoUnit[5];
	}
}
