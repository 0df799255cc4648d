/*
 * Immutable description of a USB device, filled by Newtonsoft.Json in GetUsbData through its only
 * constructor, whose parameter names must match the JSON property names.
 */
namespace Tizen.TV.Service.SourceList
{
	public class USBData
	{
		public USBData(string calledApp, string deviceType, string deviceName, string vendorName, string devicePath)
		{
			this.calledApp = calledApp;
			this.deviceType = deviceType;
			this.deviceName = deviceName;
			this.vendorName = vendorName;
			this.devicePath = devicePath;
		}

		public string calledApp { get; }

		public string deviceType { get; }

		public string deviceName { get; }

		public string vendorName { get; }

		public string devicePath { get; }
	}
}
