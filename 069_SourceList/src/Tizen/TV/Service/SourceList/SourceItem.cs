/*
 * Holds one entry of the source list, deserialized from the native JSON by Newtonsoft.Json. Only
 * editName and detectedName have setters, which lets SourceList replace them with their unescaped
 * text after deserialization. Every other value is fixed at construction.
 */
using Newtonsoft.Json;

namespace Tizen.TV.Service.SourceList
{
	public class SourceItem
	{
		/// <summary>
		/// Marks the eleven-parameter constructor as the one Newtonsoft.Json calls, matching JSON
		/// property names to parameter names; fields absent from the JSON arrive as null, false or
		/// 0.
		/// </summary>
		[JsonConstructor]
		internal SourceItem(int sourceType, string editName, string detectedName, string iconPath, string uniqueKey, bool connectionState, int powerState, int mbrActivityIndex,
			int settingMethod, string launcherFocusedIconPath, string launcherUnfocusedIconPath)
		{
			this.sourceType = sourceType;
			this.editName = editName;
			this.detectedName = detectedName;
			this.iconPath = iconPath;
			this.uniqueKey = uniqueKey;
			this.connectionState = connectionState;
			this.powerState = powerState;
			this.mbrActivityIndex = mbrActivityIndex;
			this.launcherFocusedIconPath = launcherFocusedIconPath;
			this.launcherUnfocusedIconPath = launcherUnfocusedIconPath;
			this.settingMethod = settingMethod;
		}

		/// <summary>
		/// Leaves settingMethod at its default of 0.
		/// </summary>
		internal SourceItem(int sourceType, string editName, string detectedName, string iconPath, string uniqueKey, bool connectionState, int powerState, int mbrActivityIndex,
			string launcherFocusedIconPath, string launcherUnfocusedIconPath)
		{
			this.sourceType = sourceType;
			this.editName = editName;
			this.detectedName = detectedName;
			this.iconPath = iconPath;
			this.uniqueKey = uniqueKey;
			this.connectionState = connectionState;
			this.powerState = powerState;
			this.mbrActivityIndex = mbrActivityIndex;
			this.launcherFocusedIconPath = launcherFocusedIconPath;
			this.launcherUnfocusedIconPath = launcherUnfocusedIconPath;
		}

		/// <summary>
		/// The only public constructor; settingMethod stays 0 and both launcher icon paths stay
		/// null.
		/// </summary>
		public SourceItem(int sourceType, string editName, string detectedName, string iconPath, string uniqueKey, bool connectionState, int powerState, int mbrActivityIndex)
		{
			this.sourceType = sourceType;
			this.editName = editName;
			this.detectedName = detectedName;
			this.iconPath = iconPath;
			this.uniqueKey = uniqueKey;
			this.connectionState = connectionState;
			this.powerState = powerState;
			this.mbrActivityIndex = mbrActivityIndex;
		}

		public int sourceType { get; }

		/// <summary>
		/// Settable so DecodeSourceList can write back the percent-decoded name.
		/// </summary>
		public string editName { get; set; }

		public string detectedName { get; set; }

		public string iconPath { get; }

		public string uniqueKey { get; }

		public bool connectionState { get; }

		public int powerState { get; }

		public int mbrActivityIndex { get; }

		public string launcherFocusedIconPath { get; }

		public string launcherUnfocusedIconPath { get; }

		public int settingMethod { get; }
	}
}
