/*
 * Turns raw source items from the SourceList service into SourceInfo records and reconciles them
 * with the previous snapshot. GetLatestSourceList fetches the items under a timeout.
 * GetSecondDepthHdmi counts items per HDMI port, and that count feeds BuildMbrChangedCondition.
 * BuildSourceInfo, UpdateUSBInfo and BuildSourceCondition fill and flag each record;
 * UpdateEditedSourceInfo reads the Edited flag that BuildSourceCondition sets. A shared, locked
 * cache of mounted USB source IDs is filled by BuildCachedMountedList and read by
 * CheckRemovedUSBList, which decides which removed USB sources are kept.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Tizen.TV.Service.SourceList;
using Tizen.TV.Service.CoBA.Common;

namespace Tizen.TV.Service.CoBA.Core.Manager
{
    /// <summary>
    /// Stateless apart from cachedMountedList, which every cache method guards with the same lock.
    /// </summary>
    internal static class SourceListHelper
    {
        /// <summary>
        /// Rebuilds the cache from scratch, keeping only keys whose entry is USB with mounted set.
        /// If enumeration throws, the cache is cleared again, so it is left empty rather than
        /// partly filled.
        /// </summary>
        public static void BuildCachedMountedList(Dictionary<string, SourceInfo> sourceInfoList)
        {
            lock (cachedMountedList)
            {
                try
                {
                    cachedMountedList.Clear();
                    foreach (KeyValuePair<string, SourceInfo> kvp in sourceInfoList)
                    {
                        if (kvp.Value.SourceType == SourceType.USB && kvp.Value.mounted)
                        {
                            cachedMountedList.Add(kvp.Key);
                            FSLogger.Info($"Cached USB List: {kvp.Key}");
                        }
                    }
                }
                catch (Exception ex)
                {
                    FSLogger.Error($"Exception: {ex}");
                    cachedMountedList.Clear();
                }
            }
        }

        /// <summary>
        /// Logs an empty message, then empties the cache under the lock.
        /// </summary>
        public static void ClearCachedMountedList()
        {
            FSLogger.Info($"");
            lock (cachedMountedList)
            {
                cachedMountedList.Clear();
            }
        }

        /// <summary>
        /// Removes the ID only when the given SourceInfo is itself a mounted USB entry. Otherwise
        /// the cached ID stays even if present. Removing an absent ID does nothing.
        /// </summary>
        public static void RemoveCachedMountedItem(string sourceID, SourceInfo sourceInfo)
        {
            lock (cachedMountedList)
            {
                if (sourceInfo.SourceType == SourceType.USB && sourceInfo.mounted)
                {
                    cachedMountedList.Remove(sourceID);
                    FSLogger.Info($"Remove Cached USB: {sourceID}");
                }
            }
        }

        /// <summary>
        /// Exact, case-sensitive string match against the cached IDs.
        /// </summary>
        public static bool HasCachedMountedItem(string sourceID)
        {
            lock (cachedMountedList)
            {
                return cachedMountedList.Contains(sourceID);
            }
        }

        /// <summary>
        /// Returns true with a non-null list only when the service reports ready and the fetch
        /// yields a list within the timeout. Every failure path throws inside the try, is logged,
        /// and ends with a null out value and false.
        /// </summary>
        public static bool GetLatestSourceList(out List<SourceItem> latestSourceList)
        {
            List<SourceItem> sourceList = null;
            try
            {
                if (SourceManager.GetInstance().IsSourceServiceReady() == false)
                {
                    throw new Exception("Source Serivce is not ready yet!!! ===> ABNORMAL OPERATION!!!");
                }
                // The lambda writes the captured sourceList. If the call does not complete in
                // time, sourceList stays null and the null check below turns that into a failure.
                bool ret = FSTimeoutCall.Run((object o) =>
                    {
                        SourceList.SourceList.GetSourceList(out sourceList);
                    }, null, 5000, true);
                if (sourceList == null)
                {
                    throw new InvalidOperationException("SourceList.GetSourceList returns NULL");
                }
                FSLogger.Error($"SourceList: [{sourceList.Count}]");

                latestSourceList = sourceList;
                return true;
            }
            catch (Exception ex)
            {
                FSLogger.Error($"Exception: {ex}");
            }
            latestSourceList = null;
            return false;
        }

        /// <summary>
        /// The result always holds exactly the six HDMI keys, starting at zero. Other source types
        /// are ignored. A count above one means several items share one port. Example: items HDMI2,
        /// HDMI2, HDMI3 give HDMI2=2 and HDMI3=1, and only HDMI2 is logged as second depth.
        /// </summary>
        public static void GetSecondDepthHdmi(List<SourceItem> sourceList, out Dictionary<SourceType, int> secondDepthHdmi)
        {
            secondDepthHdmi = new Dictionary<SourceType, int>()
            {
                { SourceType.HDMI1, 0 },
                { SourceType.HDMI2, 0 },
                { SourceType.HDMI3, 0 },
                { SourceType.HDMI4, 0 },
                { SourceType.HDMI5, 0 },
                { SourceType.HDMI6, 0 }
            };

            foreach (SourceItem item in sourceList)
            {
                string logStr = GetSourceItemPrintLog(item);
                FSLogger.Error($"SLI  [{logStr}]");
                // The raw numeric sourceType is cast to the enum with no range check.
                switch ((SourceType)item.sourceType)
                {
                    case SourceType.HDMI1:
                    case SourceType.HDMI2:
                    case SourceType.HDMI3:
                    case SourceType.HDMI4:
                    case SourceType.HDMI5:
                    case SourceType.HDMI6:
                        secondDepthHdmi[(SourceType)item.sourceType]++;
                        break;
                    default:
                        break;
                }
            }

            foreach (KeyValuePair<SourceType, int> kvp in secondDepthHdmi)
            {
                if (kvp.Value > 1)
                {
                    FSLogger.Error($"{kvp.Key} is 2nd depth device");
                }
            }
        }

        /// <summary>
        /// Concatenates the decimal hash codes of each item's log string, so item order matters and
        /// an empty list yields "". string.GetHashCode is not guaranteed stable across processes,
        /// so compare these strings only within one run.
        /// </summary>
        public static string BuildHashString(List<SourceItem> sourceList)
        {
            string hashString = "";
            foreach (SourceItem item in sourceList)
            {
                string logStr = GetSourceItemPrintLog(item);
                hashString += logStr.GetHashCode().ToString();
            }
            return hashString;
        }

        /// <summary>
        /// Includes every SourceItem field, so a change to any field changes the log text and,
        /// barring collisions, the hash in BuildHashString.
        /// </summary>
        private static string GetSourceItemPrintLog(SourceItem item)
        {
            return $"CS:{item.connectionState}|DN:{item.detectedName}|EN:{item.editName}|IP:{item.iconPath}|LIP:{item.launcherFocusedIconPath}|LUIP:{item.launcherUnfocusedIconPath}|MAI:{item.mbrActivityIndex}|SM:{item.settingMethod}|PS:{item.powerState}|ST:{item.sourceType}|UK:{item.uniqueKey}";
        }

        /// <summary>
        /// Source IDs of USB sources seen as mounted. The list object also serves as the lock.
        /// </summary>
        private static List<string> cachedMountedList = new List<string>();
        /// <summary>
        /// Marker searched for in a mount path by GetUSBNodeInfo; the character right after it
        /// names the device node.
        /// </summary>
        private static readonly string USB_PREFIX = "USBDrive";
        
        /// <summary>
        /// Null fields concatenate as empty text.
        /// </summary>
        private static string GetUSBInfoPrintLog(SourceInfo sourceInfo)
        {
            return $"DN:" + sourceInfo.UsbDeviceName + "|VN:" + sourceInfo.UsbVendorName + "|DP:" + sourceInfo.UsbDevicePath;
        }
        
        /// <summary>
        /// Hash covers only device name, vendor name and device path, so other USB fields do not
        /// affect it.
        /// </summary>
        public static string BuildHashStringForUSB(SourceInfo sourceInfo)
        {
            string logStr = GetUSBInfoPrintLog(sourceInfo);
            return logStr.GetHashCode().ToString();
        }

        /// <summary>
        /// Empty and null strings both become null, so later checks such as EditName?.Length treat
        /// them the same. Numeric fields are cast to enums without validation.
        /// </summary>
        public static SourceInfo BuildSourceInfo(SourceItem item)
        {
            return new SourceInfo
            {
                SourceType = (SourceType)item.sourceType,
                EditName = item.editName?.Length > 0 ? item.editName : null,
                DetectedName = item.detectedName?.Length > 0 ? item.detectedName : null,
                IconPath = item.iconPath?.Length > 0 ? item.iconPath : null,
                LauncherFocusedIconPath = item.launcherFocusedIconPath?.Length > 0 ? item.launcherFocusedIconPath : null,
                LauncherUnfocusedIconPath = item.launcherUnfocusedIconPath?.Length > 0 ? item.launcherUnfocusedIconPath : null,
                UniqueKey = item.uniqueKey?.Length > 0 ? item.uniqueKey : null,
                ConnectionState = item.connectionState,
                PowerState = (SourcePowerState)item.powerState,
                MbrActivityIndex = (SourceMbrActivityIndex)item.mbrActivityIndex,
                SettingMethod = (SourceSettingMethod)item.settingMethod,
            };
        }

        /// <summary>
        /// Fills the USB fields of the caller's record from data looked up by unique key. On
        /// timeout, null data or any exception, only a message is logged and the record's USB
        /// fields keep their earlier values.
        /// </summary>
        public static void UpdateUSBInfo(ref SourceInfo sourceInfo, string usbUniqueKey)
        {
            USBData usbData = null;
            try
            {
                bool ret = FSTimeoutCall.Run((object o) =>
                    {
                        SourceList.SourceList.GetUsbData(usbUniqueKey, out usbData);
                    }, null, 5000);
                if (usbData == null)
                {
                    throw new InvalidOperationException("GetUsbData returns NULL");
                }
                sourceInfo.UsbCalledApp = usbData.calledApp?.Length > 0 ? usbData.calledApp : null;
                sourceInfo.UsbDeviceType = usbData.deviceType?.Length > 0 ? usbData.deviceType : null;
                sourceInfo.UsbDeviceName = usbData.deviceName?.Length > 0 ? usbData.deviceName : null;
                sourceInfo.UsbVendorName = usbData.vendorName?.Length > 0 ? usbData.vendorName : null;
                sourceInfo.UsbDevicePath = usbData.devicePath?.Length > 0 ? usbData.devicePath : null;
                // mounted is recomputed from the path each time; an empty device path is passed
                // here as null.
                sourceInfo.mounted = USBInfo.IsValidMountPath(sourceInfo.UsbDevicePath);

                string logUSBStr = GetUSBInfoPrintLog(sourceInfo);
                FSLogger.Error($"SLI    [{logUSBStr}]");
            }
            catch (Exception ex)
            {
                FSLogger.Error("Error: SourceList.GetUsbData [" + ex.Message + "]");
            }
        }

        /// <summary>
        /// Only ORs flags in and never clears any. Edited needs a non-empty EditName that differs
        /// from DetectedName. BrandLogo needs a DetectedName that either equals EditName or comes
        /// with both launcher icon paths. Example: detected "X", edit null, both icons set gives
        /// BrandLogo but not Edited.
        /// </summary>
        public static void BuildSourceCondition(ref SourceInfo sourceInfo)
        {
            if (sourceInfo.DetectedName == Globals.ULTRA_HD_BD_WITH_FUNCTIONS)
            {
                sourceInfo.Conditions |= SourceCondition.UltraHD;
            }
            if (sourceInfo.MbrActivityIndex != SourceMbrActivityIndex.Invalid)
            {
                sourceInfo.Conditions |= SourceCondition.Mbr;
            }
            if (sourceInfo.EditName?.Length > 0 && sourceInfo.EditName != sourceInfo.DetectedName)
            {
                sourceInfo.Conditions |= SourceCondition.Edited;
            }
            if (sourceInfo.DetectedName != null &&
                (sourceInfo.DetectedName == sourceInfo.EditName || 
                    (!string.IsNullOrEmpty(sourceInfo.LauncherFocusedIconPath) &&
                    !string.IsNullOrEmpty(sourceInfo.LauncherUnfocusedIconPath))))
            {
                sourceInfo.Conditions |= SourceCondition.BrandLogo;
            }
            int deviceType;
            // The numeric source type is sent to the service; HDBT is set only when the reported
            // device type is the bridge-box value.
            SourceList.SourceList.GetSourceDeviceType(Convert.ToInt32(sourceInfo.SourceType), out deviceType);
            if (deviceType == Convert.ToInt32(DeviceType.DT_SOURCEBRIDGEBOX))
            {
                sourceInfo.Conditions |= SourceCondition.HDBT;
            }
        }

        /// <summary>
        /// Looks for a previous HDMI entry (key containing "HDMI") that is absent from the new list
        /// and not yet claimed, and treats it as this source's former identity. The loop stops at
        /// the first match or same-MBR hit. mbrChangedSourceIDs is shared across calls, so each
        /// previous ID is claimed at most once. Which entry matches depends on dictionary
        /// enumeration order.
        /// </summary>
        public static void BuildMbrChangedCondition(ref SourceInfo sourceInfo, ref List<string> mbrChangedSourceIDs, Dictionary<string, SourceInfo> previousSourceInfoList, Dictionary<string, SourceInfo> newSourceInfoList, Dictionary<SourceType, int> secondDepthHdmi)
        {
            foreach (KeyValuePair<string, SourceInfo> kvp in previousSourceInfoList.Where(kvp => kvp.Key.Contains("HDMI")))
            {
                if (mbrChangedSourceIDs.Contains(kvp.Key))
                {
                    FSLogger.Info($"[{kvp.Key}] exists in mbrChangedSourceIDs");
                    continue;
                }
                if (newSourceInfoList.ContainsKey(kvp.Key))
                {
                    FSLogger.Info($"[{kvp.Key}] exists in newSourceInfoList");
                    continue;
                }
                // The test reads only the current source, so when it holds it ends the scan at the
                // first unclaimed candidate. It indexes secondDepthHdmi by this source's type.
                if (secondDepthHdmi[sourceInfo.SourceType] > 1 &&
                    sourceInfo.MbrActivityIndex == SourceMbrActivityIndex.Invalid)
                {
                    FSLogger.Info($"Second Depth Device : [{sourceInfo.SourceType}|{sourceInfo.MbrActivityIndex}] ==> SKIP");
                    break;
                }
                if (Globals.IsMbrChanged(kvp.Value, sourceInfo))
                {
                    // Records the previous ID so the caller can relate the new source to the one
                    // it replaces.
                    sourceInfo.ExtraPreSourceID = kvp.Key;
                    sourceInfo.Conditions |= SourceCondition.MbrChanged;
                    FSLogger.Info($"FOUND - [{sourceInfo.SourceType}|{Convert.ToInt32(kvp.Value.MbrActivityIndex)}|{sourceInfo.EditName}|{sourceInfo.DetectedName}] ==>> [-|{Convert.ToInt32(sourceInfo.MbrActivityIndex)}|-|-]");
                    mbrChangedSourceIDs.Add(kvp.Key);
                    break;
                }

                // A previous entry with the same MBR ends the search without setting MbrChanged.
                if (Globals.IsSameMbr(kvp.Value, sourceInfo))
                {
                    FSLogger.Info($"[{kvp.Key}] is same");
                    break;
                }
            }
        }
        
        /// <summary>
        /// Expects BuildSourceCondition to have run so the Edited flag is set. For an edited source
        /// with history, OrgIconPath is carried over and the icon for the current edit name is
        /// reused if known, otherwise the current IconPath is used. Example: previous map
        /// {"Game":"/a.png"} and EditName "Game" gives "/a.png"; EditName "Movie" gives IconPath.
        /// </summary>
        public static void UpdateEditedSourceInfo(ref SourceInfo sourceInfo, string sourceID, Dictionary<string, SourceInfo> previousSourceInfoList)
        {
            bool containsPre = previousSourceInfoList.ContainsKey(sourceID);
            if ((sourceInfo.Conditions & SourceCondition.Edited) == SourceCondition.Edited && containsPre)
            {
                // update OrgIconPath
                sourceInfo.OrgIconPath = previousSourceInfoList[sourceID].OrgIconPath;
                // add EditIconPath
                if (previousSourceInfoList[sourceID].EditIconPath.ContainsKey(sourceInfo.EditName))
                {
                    // Dictionary.Add throws if EditIconPath already holds this edit name.
                    sourceInfo.EditIconPath.Add(sourceInfo.EditName, previousSourceInfoList[sourceID].EditIconPath[sourceInfo.EditName]);
                }
                else
                {
                    sourceInfo.EditIconPath.Add(sourceInfo.EditName, sourceInfo.IconPath);
                }
            }
            else
            {
                // Unedited or new sources reset the original icon to the current one and drop any
                // per-name icons.
                sourceInfo.OrgIconPath = sourceInfo.IconPath;
                sourceInfo.EditIconPath.Clear();
            }
            if (containsPre)
            {
                // Carried over whenever history exists, whether or not the name was edited.
                sourceInfo.EditDeviceType = previousSourceInfoList[sourceID].EditDeviceType;
            }

            // print EditIconPath
            foreach (KeyValuePair<string, string> kvp in sourceInfo.EditIconPath)
            {
                FSLogger.Debug("EDT NEW----- [" + kvp.Key + "|" + kvp.Value + "]");
            }
            if (containsPre)
            {
                foreach (KeyValuePair<string, string> kvp in previousSourceInfoList[sourceID].EditIconPath)
                {
                    FSLogger.Debug("EDT OLD----- [" + kvp.Key + "|" + kvp.Value + "]");
                }
            }
        }

        /// <summary>
        /// Every ID in removedList must be a key of previousSourceInfoList, or the indexer throws.
        /// A removed USB source is kept only if its node is not already released, its path is not
        /// currently mounted, and it is cached as mounted. Kept sources are re-added to
        /// latestSourceInfoList, where Add throws on an existing ID.
        /// </summary>
        public static void CheckRemovedUSBList(ref List<string> removedList, ref Dictionary<string, SourceInfo> latestSourceInfoList, Dictionary<string, SourceInfo> previousSourceInfoList)
        {
            // To KEEP, tmp list
            List<string> keepTmpList = new List<string>();
            // To RELEASE, tmp list
            List<string> releaseTmpList = new List<string>();

            foreach (string sourceID in removedList)
            {
                if (previousSourceInfoList[sourceID].SourceType != SourceType.USB)
                {
                    FSLogger.Debug("NOT USB : " + sourceID);
                    continue;
                }

                string devicePath = previousSourceInfoList[sourceID].UsbDevicePath;
                string nodeInfo = GetUSBNodeInfo(devicePath);

                bool hasCached = HasCachedMountedItem(sourceID);
                bool previousMounted = previousSourceInfoList[sourceID].mounted;
                bool curMounted = USBInfo.IsValidMountPath(devicePath);
                FSLogger.Info($"Node Exists: [{nodeInfo}|cm:{hasCached}|pm:{previousMounted}|vm:{curMounted}]");
                // Once one ID on a node is released, later IDs on the same node are released too.
                // Example: U1 and U2 both on /dev/sdb, U1 mounted: U1 releases /dev/sdb, so U2 is
                // not kept even if cached.
                if ((!releaseTmpList.Any(info => info == nodeInfo) && !curMounted) && hasCached)
                {
                    FSLogger.Error("Keep USB Node: [" + nodeInfo + "|" + devicePath + "|" + sourceID + "]");
                    latestSourceInfoList.Add(sourceID, previousSourceInfoList[sourceID]);
                    keepTmpList.Add(sourceID);
                }
                else
                {
                    FSLogger.Error("DO NOT KEEP USB Node for [" + nodeInfo + "|" + devicePath + "|" + sourceID + "]");
                    if (!releaseTmpList.Contains(nodeInfo))
                    {
                        releaseTmpList.Add(nodeInfo);
                    }
                }
            }

            // Removal runs after the loop because changing removedList while enumerating it would
            // throw.
            foreach (string nodePath in keepTmpList)
            {
                removedList.Remove(nodePath);
            }
        }

        /// <summary>
        /// For each key→value pair whose value is in both removedList and modifiedList, drops the
        /// pair and puts the key in place of the value in removedList. Example: {"B":"A"}, removed
        /// ["A"], modified ["A"] becomes {} and removed ["B"]. modifiedList is left unchanged.
        /// </summary>
        public static void CoordinateList(ref Dictionary<string, string> mbrChangedList, ref List<string> removedList, ref List<string> modifiedList)
        {
            // coordinate for USB device which has same mbrActivityIndex but has different sourceID (originally it should not have)
            Dictionary<string, string> coordinateList = new Dictionary<string, string>();
            foreach (KeyValuePair<string, string> kvp in mbrChangedList)
            {
                if (removedList.Any(item => item == kvp.Value) && modifiedList.Any(item => item == kvp.Value))
                {
                    coordinateList.Add(kvp.Key, kvp.Value);
                    FSLogger.Debug("Found - coordinated source [" + kvp.Key + "|" + kvp.Value + "]");
                }
            }
            // A separate pass is needed because mbrChangedList cannot be modified while it is
            // enumerated.
            foreach (KeyValuePair<string, string> kvp in coordinateList)
            {
                mbrChangedList.Remove(kvp.Key);
                removedList[removedList.IndexOf(kvp.Value)] = kvp.Key;
            }
        }

        /// <summary>
        /// Takes the one character after the last USB_PREFIX and builds a lower-case /dev/sd node
        /// name. Example: ".../USBDriveB1" gives "/dev/sdb". A null path, or a path ending right at
        /// the prefix, throws, is logged, and returns null.
        /// </summary>
        private static string GetUSBNodeInfo(string mountPath)
        {
            try
            {
                int pos = mountPath.LastIndexOf(USB_PREFIX);
                string nodeFullPath = "/dev/sd" + mountPath[pos + USB_PREFIX.Length] + "";
                nodeFullPath = nodeFullPath.ToLowerInvariant();
                FSLogger.Info($"{mountPath} Node Info: [{nodeFullPath}]");
                return nodeFullPath;
            }
            catch (Exception ex)
            {
                FSLogger.Error($"Exception: {ex}");
            }
            return null;
        }
    }
}
