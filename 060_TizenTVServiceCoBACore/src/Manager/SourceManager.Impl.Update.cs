/*
 * Builds source IDs and sends source-list and current-source updates to worker tasks or to
 * FSEventManager, and writes source data to the debug log. Source-list updates from the service
 * callback, _TryToUpdateSourceList and UsbListChanged all end in OnSourceChangeEvent on a parallel
 * task. Each passes the event type first, then an optional payload or force flag. Current-source
 * updates are gated by retryOnCurrentSourceEventQueue, so only one is pending at a time.
 * _ChangeSource asks for one when the requested ID differs from lastSentCurrentSourceID.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Tizen.Applications;
using Tizen.TV.Service.CoBA.Common;
using Tizen.TV.Service.SourceList;

namespace Tizen.TV.Service.CoBA.Core.Manager
{
    public sealed partial class SourceManager
    {
        /// <summary>
        /// Builds an ID string from the enum name of SourceType. Device-like types add "/" and
        /// UniqueKey. AV, component and HDMI inputs add "/" and the activity index when it is not
        /// negative. Other types get the bare name. For example, a USB source with UniqueKey
        /// "/opt/media/USBDriveAMass Storage Device" yields "USB//opt/media/USBDriveAMass Storage
        /// Device", and HDMI2 with index 1 yields "HDMI2/1".
        /// </summary>
        private string _GenerateSourceID(SourceInfo sourceInfo)
        {
            if (sourceInfo == null)
            {
                // Thrown before the try, so a null argument reaches the caller instead of becoming
                // the null return below.
                throw new NullReferenceException("sourceInfo is null");
            }

            try
            {
                string srcID = sourceInfo.SourceType.ToString();

                switch (sourceInfo.SourceType)
                {
                    case Manager.SourceType.USB:
                    case Manager.SourceType.PTP:
                    case Manager.SourceType.DLNA:
                    case Manager.SourceType.RVU:
                    case Manager.SourceType.WIDI:
                    case Manager.SourceType.USBCAM:
                        srcID += "/" + sourceInfo.UniqueKey;
                        break;

                    case Manager.SourceType.AV1:
                    case Manager.SourceType.AV2:
                    case Manager.SourceType.AV3:
                    case Manager.SourceType.COMP1:
                    case Manager.SourceType.COMP2:
                    case Manager.SourceType.COMP3:
                    case Manager.SourceType.HDMI1:
                    case Manager.SourceType.HDMI2:
                    case Manager.SourceType.HDMI3:
                    case Manager.SourceType.HDMI4:
                    case Manager.SourceType.HDMI5:
                    case Manager.SourceType.HDMI6:
                        // A negative index leaves the ID as the bare type name, such as "HDMI3".
                        if (sourceInfo.MbrActivityIndex >= 0)
                            srcID += "/" + Convert.ToInt32(sourceInfo.MbrActivityIndex).ToString();
                        break;
                }

                FSLogger.Debug("SourceID : " + srcID);

                return srcID;
            }
            catch (Exception e)
            {
                FSLogger.Error(string.Format("Error : {0}", e));
                // Any failure while building is logged and turned into null, so callers must
                // handle a null ID.
                return null;
            }
        }

        /// <summary>
        /// Requests a current-source update unless one is already pending. The first caller
        /// enqueues its timestamp and sends the event. Later callers see a non-empty queue and skip
        /// until the posted callback dequeues that entry.
        /// </summary>
        private void _TryToUpdateCurrentSource()
        {
            FSLogger.Debug("_TryToUpdateCurrentSource");

            long currentTime = FSLogger.CurrentTime();
            bool sendEvent = false;

            // Only the check and the enqueue are locked; both sends happen after the lock is
            // released.
            lock (retryOnCurrentSourceEventQueue)
            {
                if (retryOnCurrentSourceEventQueue.Count < 1)
                {
                    retryOnCurrentSourceEventQueue.Enqueue(currentTime);
                    sendEvent = true;

                    FSLogger.Error(string.Format("DO _TryToUpdateCurrentSource:{0}", currentTime));
                }
                else
                {
                    FSLogger.Error("SKIP _TryToUpdateCurrentSource");
                }
            }

            if (sendEvent)
            {
                // The timestamp queued above travels with the event, which is tagged as a User
                // change.
                FSEventManager.Send(OnCurrentSourceEventForMainThreadSwitching, new FSEventManager.Object(GetInstance(), CurrentSourceEventType.User, null, currentTime));
                // Posted after the update event, so the gate reopens only when this callback runs;
                // until then, later calls take the SKIP branch.
                FSEventManager.Send(new FSEventManager.FunctionCallback<FSEventManager.Object>(delegate { retryOnCurrentSourceEventQueue.Dequeue(); }), new FSEventManager.Object(null));
            }
        }

        /// <summary>
        /// Schedules a source-list rebuild on a worker task. The event carries the type, no payload
        /// and the force flag, which OnSourceChangeEvent reads as the third element and passes to
        /// GetLatestSourceInfoList.
        /// </summary>
        private void _TryToUpdateSourceList(bool force = false)
        {
            FSLogger.Debug("_TryToUpdateSourceList");

            FSParallelThread.Task((object o) =>
            {
                OnSourceChangeEvent(new FSEventManager.Object(this, SourceChangeEventType.SourceList, null, force));
                return null;
            });
        }

        /// <summary>
        /// Blocks in WaitForReady until the manager reaches ReadyForUse.Done. It then asks for a
        /// current-source update when the requested ID differs from lastSentCurrentSourceID and
        /// contains the type name of its entry in previousSourceInfoList. For example, "HDMI2/0"
        /// stored as HDMI2, with "HDMI1/0" last sent, triggers the update; an ID equal to the last
        /// sent one does nothing.
        /// </summary>
        private void _ChangeSource(string sourceID, Tuple<String, String> resourceInfo = null)
        {
            FSLogger.Debug("ChangeSource called!!!");

            if (sourceID == null)
            {
                throw new NullReferenceException("sourceID is null");
            }

            WaitForReady(ReadyForUse.Done);

            try
            {
                string tempCurSrcID = lastSentCurrentSourceID;
                // An ID missing from previousSourceInfoList throws KeyNotFoundException here; the
                // catch only logs it, so no update is requested.
                string tempChangeSrcType = previousSourceInfoList[sourceID].SourceType.ToString();

                if (lastSentCurrentSourceID != sourceID && sourceID.Contains(tempChangeSrcType) == true)
                {
                    FSLogger.Error("SourceID changed (" + lastSentCurrentSourceID + " -> " + sourceID + ") but Source Type is same ---> _TryToUpdateCurrentSource");
                    this._TryToUpdateCurrentSource();
                }
            }
            catch (Exception e)
            {
                FSLogger.Error("[" + sourceID + "] - Source Change Error : " + e.Message + " ");
            }
        }

        /// <summary>
        /// Maps a source category to a device type; None and any unlisted category become
        /// DeviceType.Undefined.
        /// </summary>
        private DeviceType ConvertSourceCategoryToDeviceType(SourceCategory sourceCategory)
        {
            DeviceType deviceType;

            switch (sourceCategory)
            {
                case Manager.SourceCategory.CABLE_BOX:
                    deviceType = DeviceType.CableSTB;
                    break;
                case Manager.SourceCategory.GAME_CONSOLE:
                    deviceType = DeviceType.Game;
                    break;
                case Manager.SourceCategory.PC:
                    deviceType = DeviceType.PC;
                    break;
                case Manager.SourceCategory.DISC_PLAYER:
                    deviceType = DeviceType.DVD;
                    break;
                case Manager.SourceCategory.HOME_THEATER:
                    deviceType = DeviceType.HTS;
                    break;
                case Manager.SourceCategory.None:
                default:
                    deviceType = DeviceType.Undefined;
                    break;
            }

            FSLogger.Debug(string.Format("SourceCategory:[{0}] ----> DeviceType:[{1}]", sourceCategory, deviceType));

            return deviceType;
        }

        /// <summary>
        /// Turns each reported mount path into its own one-entry change set and sends it to
        /// OnSourceChangeEvent as a USBTest event on a separate task. Every entry uses the same
        /// fixed UniqueKey and ID; only UsbDevicePath differs between them.
        /// </summary>
        private void UsbListChanged(bool connected, List<string> usbList)
        {
            FSLogger.Debug("UsbListChanged called!!!");

            foreach (string mountPath in usbList)
            {
                // IndexOf returns the first match, so repeated paths log the same index; the index
                // is shown only for disconnects.
                FSLogger.Debug(  (connected==true ? "Connected" : "Disconnected[" + usbList.IndexOf(mountPath).ToString() +"]")
                               + " mount path: " + mountPath);


                SourceListChangedEventArgs args = new SourceListChangedEventArgs();
                SourceInfo sourceInfo = new SourceInfo
                {
                    SourceType = Manager.SourceType.USB,
                    EditName = "Mass Storage Device",
                    DetectedName = "",
                    IconPath = "",
                    LauncherFocusedIconPath = "",
                    LauncherUnfocusedIconPath = "",
                    UniqueKey = "/opt/media/USBDriveAMass Storage Device",
                    ConnectionState = false,
                    PowerState = SourcePowerState.Unknown,
                    MbrActivityIndex = SourceMbrActivityIndex.Invalid,

                    UsbCalledApp = "Source",
                    UsbDeviceType = "USB",
                    UsbDeviceName = "Mass Storage Device",
                    UsbVendorName = "USB",
                    UsbDevicePath = mountPath,
                };

                // Matches the ID _GenerateSourceID builds for this entry: "USB", "/", then the
                // UniqueKey.
                args.sourceInfoList.Add("USB//opt/media/USBDriveAMass Storage Device", sourceInfo);
                // A connect goes into addedList and a disconnect into removedList; either one
                // makes OnSourceChangeEvent count the set as changed and send it.
                if (connected == true)
                    args.addedList.Add("USB//opt/media/USBDriveAMass Storage Device");
                else
                    args.removedList.Add("USB//opt/media/USBDriveAMass Storage Device");

                // Each path gets its own task. If OnSourceChangeEvent stays busy longer than 500
                // ms, this set is dropped, and only a general source-list update is retried.
                FSParallelThread.Task((object o) =>
                {
                    OnSourceChangeEvent(new FSEventManager.Object(this, SourceChangeEventType.USBTest, args));
                    return null;
                });
            }
        }

        /// <summary>
        /// Writes one source's fields to the debug log as a fixed block of "PSI" lines;
        /// internalCall is only printed.
        /// </summary>
        private static void _PrintSourceInfo(SourceInfo sourceInfo, bool internalCall = false)
        {
            if (sourceInfo == null)
            {
                throw new NullReferenceException("sourceInfo is null");
            }

            List<string> lines = new List<string>();

            // Looks up the edit icon by the current EditName in EditIconPath; an empty name or a
            // missing key prints "-".
            string editIconPath = string.IsNullOrEmpty(sourceInfo.EditName) == false && sourceInfo.EditIconPath.ContainsKey(sourceInfo.EditName) == true ? sourceInfo.EditIconPath[sourceInfo.EditName] : "-";
            // USB fields appear only for USB sources; other types log an empty trailing line.
            string usbLog = sourceInfo.SourceType == Manager.SourceType.USB ? ("usb => [" + sourceInfo.UsbCalledApp
                + " | D:" + sourceInfo.UsbDeviceType
                + " | D:" + sourceInfo.UsbDeviceName
                + " | V:" + sourceInfo.UsbVendorName
                + " | M:" + sourceInfo.UsbDevicePath + "]") : "";

            lines.Add("PSI - Internal:[" + internalCall.ToString() + "]");
            lines.Add("PSI  [S:" + sourceInfo.SourceType.ToString() + " | I:" + sourceInfo.MbrActivityIndex.ToString() + "], [E:" + sourceInfo.EditName
                + " | D:" + sourceInfo.DetectedName + "]");
            lines.Add("PSI      [CI:" + sourceInfo.IconPath + " | OI:" + sourceInfo.OrgIconPath + "]");
            lines.Add("PSI        [EI:" + editIconPath + "]");
            lines.Add("PSI      [LFI:" + sourceInfo.LauncherFocusedIconPath + " | LUFI:" + sourceInfo.LauncherUnfocusedIconPath + "]");
            lines.Add("PSI      [U:" + sourceInfo.UniqueKey + "], [C:" + sourceInfo.ConnectionState.ToString() + " | P:" + sourceInfo.PowerState.ToString()
                + "], [" + sourceInfo.Conditions.ToString() + "], [SC:" + sourceInfo.SourceCategory + "], [EDT:" + sourceInfo.EditDeviceType + "], [AM:" + sourceInfo.MbrActivityMode
                + "], [SM:" + sourceInfo.SettingMethod + "]");
            lines.Add("PSI      " + usbLog);

            foreach (string line in lines)
            {
                FSLogger.Debug(line);
            }
        }

        /// <summary>
        /// Logs the count, then each ID followed by its entry's fields.
        /// </summary>
        private static void _PrintSourceInfoList(Dictionary<string, SourceInfo> sourceInfoList, bool internalCall = false)
        {
            if (sourceInfoList == null)
            {
                throw new NullReferenceException("sourceInfoList is null");
            }

            FSLogger.Debug("SourceInfoList Count : " + sourceInfoList.Count.ToString());

            // Any exception, including the null check in _PrintSourceInfo for a null value, ends
            // the loop, so later entries are not printed.
            try
            {
                foreach (KeyValuePair<string, SourceInfo> sourceInfoPair in sourceInfoList)
                {
                    FSLogger.Debug("SourceID : " + sourceInfoPair.Key);
                    _PrintSourceInfo(sourceInfoPair.Value, internalCall);
                }
            }
            catch (Exception ex)
            {
                FSLogger.Debug("Exception: " + ex.Message);
            }
        }

        /// <summary>
        /// Dumps an event's entries and the IDs in its added, removed and modified lists.
        /// mbrChangedList is not printed, although OnSourceChangeEvent counts it as a change.
        /// </summary>
        private void PrintSourceListChangedEventArgs(SourceListChangedEventArgs args)
        {
            FSLogger.Debug("PrintSourceListChangedEventArgs");

            // Called outside the try, so a failure here reaches the caller.
            _PrintSourceInfoList(args.sourceInfoList, true);

            try
            {
                FSLogger.Debug("  AddedList : " + args.addedList.Count.ToString());
                foreach (string sourceID in args.addedList)
                {
                    FSLogger.Debug("    SourceID : " + sourceID);
                }

                FSLogger.Debug("  RemovedList : " + args.removedList.Count.ToString());
                foreach (string sourceID in args.removedList)
                {
                    FSLogger.Debug("    SourceID : " + sourceID);
                }

                FSLogger.Debug("  ModifiedList : " + args.modifiedList.Count.ToString());
                foreach (string sourceID in args.modifiedList)
                {
                    FSLogger.Debug("    SourceID : " + sourceID);
                }
            }
            catch (Exception ex)
            {
                FSLogger.Debug("Exception: " + ex.Message);
            }
        }

        /// <summary>
        /// Receives source-list notifications. SourceListUpdateTriggered is ignored, notifications
        /// while powered off are dropped, and any other type schedules a non-forced SourceList
        /// rebuild on a worker task. userData is not read.
        /// </summary>
        private static void DelegateSourceListChanged(Tizen.TV.Service.SourceList.SourceChangedEventType eventType, nint userData)
        {
            FSLogger.Debug("SourceChangedEventType : " + eventType.ToString());

            if (eventType == SourceChangedEventType.SourceListUpdateTriggered) // Ignore
            {
            }
            else if (GetInstance().IsPowerOn() == false)
            {
                FSLogger.Error("POWER OFF ==> Cannot update SourceList!!!");
            }
            else
            {
                // The event carries only its type, so OnSourceChangeEvent sees one element and
                // uses force false.
                FSParallelThread.Task((object o) =>
                {
                    OnSourceChangeEvent(new FSEventManager.Object(GetInstance(), SourceChangeEventType.SourceList));
                    return null;
                });
            }
        }
    }
}
