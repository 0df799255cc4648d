/*
 * A mutable record of source attributes with defaults: names, icon paths, USB details, and power
 * and activity state. Newtonsoft writes it to JSON, and it is compared through a custom Equals.
 */
using System;
using System.Collections.Generic;
using Newtonsoft.Json;

namespace Tizen.TV.Service.CoBA.Core.Manager
{
    public sealed class SourceInfo : IEquatable<SourceInfo>
    {
        /// <summary>
        /// Most properties are compared with ==, so strings match by value and two nulls are equal.
        /// EditIconPath, MbrActivityMode and ExtraPreSourceID are not compared, so entries that
        /// differ only there count as equal.
        /// </summary>
        public bool Equals(SourceInfo other)
        {
            // SettingMethod counts only when both DetectedName values are "PC"; otherwise the
            // ternary yields true. Conditions are compared with the USBCAM_RECREATED flag masked
            // out, so a value with that flag equals the same value without it.
            bool res_val = this.SourceType == other.SourceType &&
                    this.EditName == other.EditName &&
                    this.DetectedName == other.DetectedName &&
                    this.IconPath == other.IconPath &&
                    this.LauncherFocusedIconPath == other.LauncherFocusedIconPath &&
                    this.LauncherUnfocusedIconPath== other.LauncherUnfocusedIconPath && 
                    this.OrgIconPath == other.OrgIconPath && 
                    this.UniqueKey == other.UniqueKey &&
                    this.ConnectionState == other.ConnectionState &&
                    this.PowerState == other.PowerState &&
                    this.MbrActivityIndex == other.MbrActivityIndex &&
                    this.UsbCalledApp == other.UsbCalledApp &&
                    this.UsbDeviceType == other.UsbDeviceType &&
                    this.UsbDeviceName == other.UsbDeviceName &&
                    this.UsbVendorName == other.UsbVendorName &&
                    this.UsbDevicePath == other.UsbDevicePath &&
                    this.SourceCategory == other.SourceCategory &&
                    this.EditDeviceType == other.EditDeviceType &&
                    (this.DetectedName == "PC" &&
                    other.DetectedName == "PC" ? this.SettingMethod == other.SettingMethod : true) &&
                    (this.Conditions & ~SourceCondition.USBCAM_RECREATED) == (other.Conditions & ~SourceCondition.USBCAM_RECREATED);

            return (res_val);
        }

        public SourceType SourceType { get; set; } = SourceType.Undefined;
        public string EditName { get; set; } = null;
        public string DetectedName { get; set; } = null;
        public string IconPath { get; set; } = null;
        public string LauncherFocusedIconPath { get; set; } = null;
        public string LauncherUnfocusedIconPath { get; set; } = null;
        public string OrgIconPath { get; set; } = null;
        /// <summary>
        /// Starts as an empty dictionary rather than null, unlike the string properties.
        /// </summary>
        public Dictionary<string, string> EditIconPath { get; set; } = new Dictionary<string, string>();
        public string UniqueKey { get; set; } = null;
        public bool ConnectionState { get; set; } = false;
        public SourcePowerState PowerState { get; set; } = SourcePowerState.Unknown;
        public SourceMbrActivityIndex MbrActivityIndex { get; set; } = SourceMbrActivityIndex.Invalid;
        public string UsbCalledApp { get; set; } = null;
        public string UsbDeviceType { get; set; } = null;
        public string UsbDeviceName { get; set; } = null;
        public string UsbVendorName { get; set; } = null;
        public string UsbDevicePath { get; set; } = null;
        public SourceCategory SourceCategory { get; set; } = SourceCategory.None;
        public string EditDeviceType { get; set; } = null;
        public SourceMbrActivityMode MbrActivityMode { get; set; } = SourceMbrActivityMode.None;
        public SourceSettingMethod SettingMethod { get; set; } = SourceSettingMethod.None;
        public SourceCondition Conditions { get; set; } = SourceCondition.None;
        /// <summary>
        /// This is a public field, not a property, but Newtonsoft serializes public fields by
        /// default, so it is still written to the cache file.
        /// </summary>
        public string ExtraPreSourceID = null;

        /// <summary>
        /// Excluded from JSON, so it is not saved in the cache file and reads back as false after a
        /// load.
        /// </summary>
        [JsonIgnore]
        internal bool mounted = false;
    }
}
