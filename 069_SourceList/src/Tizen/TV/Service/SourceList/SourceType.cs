namespace Tizen.TV.Service.SourceList
{
	/// <summary>
	/// Values line up with SourceItem.settingMethod.
	/// </summary>
	public enum SourceSettingMethod
	{
		None = 0,
		Manual = 1,
		AutoDetection = 2,
	}
	/// <summary>
	/// Values line up with SourceItem.powerState.
	/// </summary>
	public enum SourcePowerState
	{
		Unknown = 0,
		On = 1,
		Off = 2
	}

	/// <summary>
	/// The native library reports a list update as 0 and an invalid event as -1.
	/// </summary>
	public enum SourceChangedEventType
	{
		changed = 0,
		invalid = -1,
		/// <summary>An update of the list was asked for and has not yet come (the home screen ignores it).</summary>
		SourceListUpdateTriggered = 1
	}

	/// <summary>
	/// Values start at 50. They are all non-negative, so they pass the sourceType &lt; 0 checks.
	/// </summary>
	public enum SourceType
	{
		Invalid = 50,   ///< Input source is invalid.
		OIPF = 51,      ///< OIPF.
		ISP = 52,       ///< ISP.
		USB = 53,       ///< USB.
		PVR = 54,       ///< PVR.
		PTP = 55,       ///< PTP.
		DLNA = 56,      ///< DLNA.
		RVU = 57,       ///< RVU.
		RUI = 58,       ///< RUI.
		WIDI = 59,      ///< WIDI.
		MBRRES = 60,    ///< MBRRES.
		MagicInfoS = 61,///< MAGICINFO-S.
		WebBrowser = 62,///< Tizen.WebBrowser.
		URLLauncher = 63,///< URLLauncher.
		BTMusicPlayer = 64,///< Bluetooth Music Player.
		RemoteWS = 65,  ///< Browser based OITS application.
		Sample = 66,
		USBCam = 67 ///< USBCam.
	}

	/// <summary>
	/// There is a gap after 22, and the next group starts again at 50.
	/// </summary>
	public enum DeviceType
	{
		Undefined = 0,
		VCR = 1,
		DVD = 2,
		CableSTB = 3,
		SatiSTB = 4,
		PVRSTB = 5,
		AVRCV = 6,
		Game = 7,
		Cam = 8,
		PC = 9,
		DVI = 10,
		DVIPC = 11,
		DVIDevices = 12,
		TV = 13,
		IPTV = 14,
		BluRay = 15,
		HDDVD = 16,
		DigitalMediaAdapter = 17,
		MagicInfo = 18,
		DisplayPort = 19,
		OPS = 20,
		HDBT = 21,
		DiscPlayer = 22,
		STB = 50,
		BDDVR = 51,
		HTS = 52,
		OTT = 53,
		Other = 54
	}
}
