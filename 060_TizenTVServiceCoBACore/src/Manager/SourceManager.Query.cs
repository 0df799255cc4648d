/*
 * Query half of SourceManager: it subscribes to source-list and STB brand-command config changes,
 * and answers lookups from cached source data. The cache is previousSourceInfoList, keyed by
 * source ID, plus the latest added, removed, modified and MBR-changed lists. Every cache read
 * first calls WaitForReady with Phase1. Category and MBR activity lookups call into SourceList and
 * Mbr through FSTimeoutCall with a 5000 ms limit. If the manager has not reached the needed phase,
 * or a call fails, they fall back to the values stored on the SourceInfo, None or Invalid. HDMI
 * connection and detection come from per-port config keys.
 */
using System;
using System.Diagnostics;
using System.Collections.Generic;

using Tizen.TV.Service.CoBA.Common;
using static Tizen.TV.Service.CoBA.Common.FSConfigAdapter;

using Tizen.TV.Service.SourceList;

using Tizen.TV.System.Mbr;

using Tizen.TV.Logger;

namespace Tizen.TV.Service.CoBA.Core.Manager
{
    public sealed partial class SourceManager : IConfigStrListener, FSPowerManager.IListener
    {
        private void InitSourceList()
        {
            using (new CheckTime("CT::SourceManager::InitSourceList", nameof(InitSourceList)))
            {
                // The delegate is kept in a field so that DeinitSourceList can pass the same
                // instance to IgnoreSourceListChanged.
                sourceListEventCallback = new SourceListChanged(DelegateSourceListChanged);
                SourceList.SourceList.NotifySourceListChanged(sourceListEventCallback);
            }
        }

        private void InitVconf()
        {
            // Registers this object as the string listener for both STB brand command keys.
            // DeinitVconf unregisters exactly these two keys, so any key added here must be added
            // there too.
            FSConfigAdapter.GetInstance().RegisterConfigStrChanged(FSConfigAdapter.StrKey.FS_KEY_BRAND_STB2_COMMAND_STR, this);
            FSConfigAdapter.GetInstance().RegisterConfigStrChanged(FSConfigAdapter.StrKey.FS_KEY_BRAND_STB_COMMAND_STR, this);
        }

        private void DeinitSourceList()
        {
            SourceList.SourceList.IgnoreSourceListChanged(sourceListEventCallback);
            // Clearing the field means a later InitSourceList creates and registers a fresh
            // delegate.
            sourceListEventCallback = null;
        }

        private void DeinitVconf()
        {
            FSConfigAdapter.GetInstance().UnregisterConfigStrChanged(FSConfigAdapter.StrKey.FS_KEY_BRAND_STB2_COMMAND_STR, this);
            FSConfigAdapter.GetInstance().UnregisterConfigStrChanged(FSConfigAdapter.StrKey.FS_KEY_BRAND_STB_COMMAND_STR, this);
        }

        /// <summary>
        /// Result is the cached SourceInfo object itself, or null for an ID not in the cache. A
        /// null ID throws instead of returning null.
        /// </summary>
        private void _GetSourceInfo(string sourceID, out SourceInfo sourceInfo)
        {
            if (sourceID == null)
            {
                throw new NullReferenceException("sourceID is null");
            }

            WaitForReady(ReadyForUse.Phase1);

            // An ID absent from the cache is not an error here; the caller gets null and must
            // check for it.
            if (previousSourceInfoList.ContainsKey(sourceID))
            {
                sourceInfo = previousSourceInfoList[sourceID];
            }
            else
            {
                sourceInfo = null;
            }
        }

        private SourceType _SourceType(string sourceID)
        {
            if (sourceID == null)
            {
                throw new NullReferenceException("sourceID is null");
            }

            WaitForReady(ReadyForUse.Phase1);

            // Unknown IDs give SourceType.Undefined rather than throwing, so callers can test the
            // type without a separate existence check.
            if (previousSourceInfoList.ContainsKey(sourceID))
            {
                return previousSourceInfoList[sourceID].SourceType;
            }
            else
            {
                return Manager.SourceType.Undefined;
            }
        }

        private void _GetCurrentList(out List<string> currentList)
        {
            using (new CheckTime("SourceManager.GetCurrentList", nameof(_GetCurrentList)))
            {
                WaitForReady(ReadyForUse.Phase1);

                // The key list is copied, so callers may change it freely and later cache updates
                // do not show up in it.
                currentList = new List<string>(previousSourceInfoList.Keys);
            }
        }

        private void _GetCurrenstSourceInfoList(out Dictionary<string, SourceInfo> currentSourceInfoList)
        {
            WaitForReady(ReadyForUse.Phase1);

            // The copy is shallow: the dictionary is new, but its SourceInfo objects are the same
            // instances held in the cache.
            currentSourceInfoList = new Dictionary<string, SourceInfo>(previousSourceInfoList);
        }

        private void _GetAddedList(out List<string> addedList)
        {
            WaitForReady(ReadyForUse.Phase1);

            // This hands out the field's list object itself, not a copy. Changes the caller makes
            // land in the manager's list. If the field is later replaced, the caller keeps the old
            // list.
            addedList = latestAddedList;
        }

        private void _GetRemovedList(out List<string> removedList)
        {
            WaitForReady(ReadyForUse.Phase1);

            removedList = latestRemovedList;
        }

        private void _GetModifiedList(out List<string> modifiedList)
        {
            WaitForReady(ReadyForUse.Phase1);

            modifiedList = latestModifiedList;
        }

        private void _GetMbrChangedList(out Dictionary<string, string> mbrChangedList)
        {
            WaitForReady(ReadyForUse.Phase1);

            mbrChangedList = latestMbrChangedList;
        }

        private bool _IsSourceServiceReady()
        {
            // A zero timeout makes the readiness check a single poll; a service that is not up yet
            // gives false at once.
            const int TIMEOUT = 0; // non-blocking

            if (ServiceReadyChecker.WaitServiceReady("/run/user/5001/source_service_ready", TIMEOUT))
            {
                FSLogger.Debug("Ready to use SourceList");

                // The flag is only ever set to true here; a failed poll leaves any earlier true
                // value in place.
                sourceServiceReady = true;
                return true;
            }
            else
            {
                FSLogger.Debug("SourceList is not ready yet!!!");

                return false;
            }
        }

        private bool _IsMbrReady()
        {
            const int TIMEOUT = 0; // non-blocking

            if (ServiceReadyChecker.WaitServiceReady("/run/user/5001/mbr_service_ready", TIMEOUT))
            {
                FSLogger.Debug("Ready to use Mbr");
                // Same one-way latch as sourceServiceReady: this method never resets mbrReady.
                mbrReady = true;
                return true;
            }
            else
            {
                FSLogger.Debug("Mbr is not ready yet!!!");

                return false;
            }
        }

        private SourceCategory _SourceCategory(SourceInfo sourceInfo)
        {
            if (sourceInfo == null)
            {
                throw new NullReferenceException("sourceInfo is null");
            }

            // Before Phase1 the live device type is not queried; the category already stored on
            // the SourceInfo is returned unchanged.
            if (readyForUse < ReadyForUse.Phase1)
            {
                FSLogger.Error($"{readyForUse} ===> use previous data [{sourceInfo.SourceCategory}]");
                return sourceInfo.SourceCategory;
            }

            // deviceType starts at 0 and is the value the lambda below writes through its captured
            // variable.
            int deviceType = 0;

            try
            {
                var ret = FSTimeoutCall.Run((object o) => {
                    SourceList.SourceList.GetSourceDeviceType(Convert.ToInt32(sourceInfo.SourceType), out deviceType, Convert.ToInt32(sourceInfo.MbrActivityIndex));
                    }, null, 5000);

                // A false result from FSTimeoutCall.Run is handled as a timeout. Resetting to 0
                // discards anything the call may have written, so the switch sees the same value
                // as when nothing came back.
                if (!ret)
                {
                    FSLogger.Error("Timeout - SourceList.GetSourceDeviceType");
                    deviceType = 0;
                }
            }
            catch (Exception e)
            {
                FSLogger.Exception(e);
                // Only a thrown exception from the device-type call yields Invalid; a timeout
                // continues into the switch with 0.
                return Manager.SourceCategory.Invalid;
            }

            FSLogger.Info($"{sourceInfo.SourceType} - SourceDeviceType : {deviceType}");
            FSLogger.Info($"{sourceInfo.SourceType} - SourceDeviceType : {(DeviceType)Enum.Parse(typeof(DeviceType), deviceType.ToString())}");

            // None is the result for any device type without a category case, including the
            // explicitly listed AVRCV, Cam, DVI, DVIDevices, TV and IPTV.
            SourceCategory ret2 = Manager.SourceCategory.None;

            try
            {
                switch ((DeviceType)deviceType)
                {
                    // Each STB variant collapses into CABLE_BOX, so callers cannot tell cable,
                    // satellite or PVR boxes apart from the category alone.
                    case DeviceType.CableSTB:
                    case DeviceType.SatiSTB:
                    case DeviceType.PVRSTB:
                    case DeviceType.STB:
                        ret2 = Manager.SourceCategory.CABLE_BOX;
                        break;

                    case DeviceType.Game:
                        ret2 = Manager.SourceCategory.GAME_CONSOLE;
                        break;

                    case DeviceType.PC:
                    case DeviceType.DVIPC:
                        ret2 = Manager.SourceCategory.PC;
                        break;

                    case DeviceType.VCR:
                    case DeviceType.DVD:
                    case DeviceType.BluRay:
                    case DeviceType.HDDVD:
                    case DeviceType.BDDVR:
                        ret2 = Manager.SourceCategory.DISC_PLAYER;
                        break;

                    case DeviceType.HTS:
                        ret2 = Manager.SourceCategory.HOME_THEATER;
                        break;

                    case DeviceType.OTT:
                        ret2 = Manager.SourceCategory.OTT;
                        break;

                    case DeviceType.AVRCV:
                    case DeviceType.Cam:
                    case DeviceType.DVI:
                    case DeviceType.DVIDevices:
                    case DeviceType.TV:
                    case DeviceType.IPTV:
                        break;
                }
            }
            catch (Exception e)
            {
                FSLogger.Error($"Exception : {e}");
                // Invalid here means the mapping itself threw, which is distinct from None, an
                // unmapped but valid type.
                ret2 = Manager.SourceCategory.Invalid;
            }

            return ret2;
        }

        private bool _IsMbrSupported()
        {
            // The returned value comes straight from the config read, with no caching, so each
            // call reflects the current setting.
            FSConfigAdapter.GetInstance().GetConfigBool(FSConfigAdapter.BoolKey.FS_KEY_SYSTEM_MBR_SUPPORT_MODE_BOOL, out bool isMbrSupportMode);

            FSLogger.Debug("MBR Support : " + isMbrSupportMode.ToString());

            return isMbrSupportMode;
        }

        private SourceMbrActivityMode _MbrActivityMode(SourceInfo sourceInfo)
        {
            if (sourceInfo == null)
            {
                throw new NullReferenceException("sourceInfo is null");
            }

            // MBR activity data is only trusted from Phase3, a later phase than the Phase1 used
            // for category; before that the stored MbrActivityMode is returned.
            if (readyForUse < ReadyForUse.Phase3)
            {
                FSLogger.Error($"[{sourceInfo.SourceType}] {readyForUse} ===> use previous data [{sourceInfo.MbrActivityMode}]");
                return sourceInfo.MbrActivityMode;
            }

            // Without a valid activity index there is nothing to match in the activity table, so
            // the lookup is skipped.
            if (sourceInfo.MbrActivityIndex == SourceMbrActivityIndex.Invalid)
            {
                FSLogger.Error($"[{sourceInfo.SourceType}] Invalid Activity Index");
                return SourceMbrActivityMode.None;
            }

            try
            {
                ActivityInfo activityInfoList = null;

                // The whole activity table is fetched and searched, rather than querying a single
                // index.
                var ret = FSTimeoutCall.Run((object o) => {
                    Mbr.GetActivityInfo(out activityInfoList);
                    }, null, 5000);

                if (!ret)
                {
                    FSLogger.Error($"[{sourceInfo.SourceType}] Timeout - Mbr.GetActivityInfo");
                    return SourceMbrActivityMode.None;
                }

                if (activityInfoList == null)
                {
                    FSLogger.Error($"[{sourceInfo.SourceType}] activityInfoList is null");
                    return SourceMbrActivityMode.None;
                }

                // The loop matches the table entry whose activityIndex equals the source's
                // MbrActivityIndex, for example entry 2 for a source stored with index 2. That
                // entry's activityMode number is cast straight to SourceMbrActivityMode. With no
                // match, the loop ends and None is returned.
                for (var i = 0; i < activityInfoList.activityNumber; i++)
                {
                    var curIndex = Convert.ToInt32(activityInfoList.activityInfoUnit[i].activityIndex);
                    var prevIndex = Convert.ToInt32(sourceInfo.MbrActivityIndex);

                    if (curIndex == prevIndex)
                    {
                        var retMode = (SourceMbrActivityMode)(Convert.ToInt32(activityInfoList.activityInfoUnit[i].activityMode));
                        FSLogger.Info($"[{sourceInfo.SourceType}] MbrActivityMode : { retMode.ToString() } { Convert.ToInt32(retMode)}");

                        // This second device-type query only logs. Neither its value nor a timeout
                        // changes the mode returned below.
                        var ret2 = FSTimeoutCall.Run((object o) => {
                            int deviceType;

                            SourceList.SourceList.GetSourceDeviceType(Convert.ToInt32(sourceInfo.SourceType), out deviceType, Convert.ToInt32(sourceInfo.MbrActivityIndex));

                            FSLogger.Info($"[{sourceInfo.SourceType}]  SourceDeviceType : {deviceType.ToString()}");

                            }, null, 5000);

                        if (!ret2)
                        {
                            FSLogger.Error($"[{sourceInfo.SourceType}] Timeout - SourceList.GetSourceDeviceType");
                        }

                        return retMode;
                    }
                }
            }
            catch (NullReferenceException e)
            {
                FSLogger.Error($"[{sourceInfo.SourceType}] GetActivityInfo does not exist: {e.Message}");
            }
            catch (Exception e)
            {
                FSLogger.Exception(e);
            }

            return SourceMbrActivityMode.None;
        }

        private void _GetBrandNameForSTB(SourceType sourceType, out List<string> brandName)
        {
            // info stays null on timeout or any exception, and a null info yields a null brand
            // list rather than an empty one.
            ActivityInfoUnit info = null;
            try
            {
                var ret = FSTimeoutCall.Run((object o) => {
                    Mbr.GetActivityInfoBySourceForStb(Convert.ToInt32(sourceType), out info);
                    }, null, 5000);

                if (!ret)
                {
                    FSLogger.Error("Timeout - Mbr.GetActivityInfoBySourceForStb");
                    info = null;
                }
            }
            catch(NullReferenceException e)
            {
                FSLogger.Debug("Mbr return null: " + e);
                info = null;
            }
            catch (Exception e)
            {
                FSLogger.Exception(e);
                info = null;
            }

            if (info == null)
            {
                FSLogger.Info($"{sourceType} : No Brand Name");
                brandName = null;
            }
            else
            {
                // When info exists, the list always has two slots: [0] for the first device and
                // [1] for the second. A slot stays null unless that device is STB or STB2.
                brandName = new List<string>(new string[] {null, null}); // [0] 1st, [1] 2nd

                // Brand enums are turned into names with ToString, so the strings are the
                // MbrDevice brand member names, not display text.
                if ((info?.firstDeviceType == MbrDeviceType.STB) || (info?.firstDeviceType == MbrDeviceType.STB2))
                {
                    brandName[0] = info.firstBrand.ToString();
                    FSLogger.Info("1st Brand: " + brandName[0]);
                }

                if ((info?.secondDeviceType == MbrDeviceType.STB) || (info?.secondDeviceType == MbrDeviceType.STB2))
                {
                    brandName[1] = info.secondBrand.ToString();
                    FSLogger.Info("2nd Brand: " + brandName[1]);
                }
            }
        }

        private bool _IsHdmiConnected(SourceType sourceType)
        {
            // Ports HDMI1 through HDMI6 each read their own int key, and only the value 1 counts
            // as connected. Any other source type returns false without reading config.
            switch (sourceType)
            {
                case Manager.SourceType.HDMI1:
                    FSConfigAdapter.GetInstance().GetConfigInt(IntKey.FS_KEY_SYSTEM_SENSEHDMI1_INT, out int isHDMI1Connected);
                    return (isHDMI1Connected == 1);

                case Manager.SourceType.HDMI2:
                    FSConfigAdapter.GetInstance().GetConfigInt(IntKey.FS_KEY_SYSTEM_SENSEHDMI2_INT, out int isHDMI2Connected);
                    return (isHDMI2Connected == 1);

                case Manager.SourceType.HDMI3:
                    FSConfigAdapter.GetInstance().GetConfigInt(IntKey.FS_KEY_SYSTEM_SENSEHDMI3_INT, out int isHDMI3Connected);
                    return (isHDMI3Connected == 1);

                case Manager.SourceType.HDMI4:
                    FSConfigAdapter.GetInstance().GetConfigInt(IntKey.FS_KEY_SYSTEM_SENSEHDMI4_INT, out int isHDMI4Connected);
                    return (isHDMI4Connected == 1);

                case Manager.SourceType.HDMI5:
                    FSConfigAdapter.GetInstance().GetConfigInt(IntKey.FS_KEY_SYSTEM_SENSEHDMI5_INT, out int isHDMI5Connected);
                    return (isHDMI5Connected == 1);

                case Manager.SourceType.HDMI6:
                    FSConfigAdapter.GetInstance().GetConfigInt(IntKey.FS_KEY_SYSTEM_SENSEHDMI6_INT, out int isHDMI6Connected);
                    return (isHDMI6Connected == 1);
            }

            return false;
        }

        private bool _GetHdmiDetectionState(SourceType sourceType, out string detectionState)
        {
            // detectionState is set to null up front so every false return leaves it null.
            detectionState = null;

            FSConfigAdapter.StrKey stateKey;

            switch (sourceType)
            {
                case Manager.SourceType.HDMI1:
                    stateKey = StrKey.FS_KEY_SYSTEM_SENSEHDMI1_STATE_STR;
                    break;

                case Manager.SourceType.HDMI2:
                    stateKey = StrKey.FS_KEY_SYSTEM_SENSEHDMI2_STATE_STR;
                    break;

                case Manager.SourceType.HDMI3:
                    stateKey = StrKey.FS_KEY_SYSTEM_SENSEHDMI3_STATE_STR;
                    break;

                case Manager.SourceType.HDMI4:
                    stateKey = StrKey.FS_KEY_SYSTEM_SENSEHDMI4_STATE_STR;
                    break;

                case Manager.SourceType.HDMI5:
                    stateKey = StrKey.FS_KEY_SYSTEM_SENSEHDMI5_STATE_STR;
                    break;

                case Manager.SourceType.HDMI6:
                    stateKey = StrKey.FS_KEY_SYSTEM_SENSEHDMI6_STATE_STR;
                    break;

                // Non-HDMI source types return false without reading any config key.
                default:
                    return false;
            }

            // A failed config read is logged and reported as false, not thrown.
            if (!FSConfigAdapter.GetInstance().GetConfigStr(stateKey, out string hdmiState))
            {
                FSLogger.Error($"GetConfigStr error - key: {stateKey}");
                return false;
            }

            try
            {
                // Only the first comma-separated field is used, so "detected,extra" gives
                // "detected". A string without commas is returned whole. Split always yields at
                // least one element, so index 0 exists whenever hdmiState is non-null.
                var stateList = hdmiState?.Split(new char[] { ',' });
                detectionState = stateList?[0];

                FSLogger.Debug("HDMI Detection State : " + detectionState);

                // A null config string leaves detectionState null and the method returns false.
                return (detectionState != null);
            }
            catch (Exception e)
            {
                FSLogger.Exception(e);
            }

            return false;
        }

        private bool _IsHdmiDetected(SourceType sourceType)
        {
            // This goes through GetHdmiDetectionState, not _GetHdmiDetectionState directly, so any
            // extra handling in that wrapper applies here too.
            if (! GetHdmiDetectionState(sourceType, out var detectionState))
            {
                return false;
            }

            // The comparison is exact and case-sensitive: only "detected" counts, and every other
            // state, or no state, gives false.
            return (detectionState == "detected");
        }
    }
}
