/*
 * Turns a requested input source into a concrete switch action by choosing one strategy class per
 * source type and calling its ChangeSource once. TV and most HDMI requests launch the TV viewer.
 * An HDMI device that has not been identified yet can instead start the hotplug setup wizard,
 * which then sets the source through the TV service API. USB requests launch the contents app, and
 * network and camera types go through a SourceList unique-key change. Apart from input validation,
 * the strategies log their failures rather than rethrowing them.
 */
using System;
using System.Collections.Generic;
using System.IO;
using Tizen.TV.Broadcast.TVService.API.Interface;
using Tizen.TV.Broadcast.TVService;
using Tizen.TV.Broadcast.TVService.Types;
using Tizen.TV.Broadcast.TVService.Types.Exceptions;
using Tizen.TV.Service.CoBA.Common;
using Tizen.TV.Service.CoBA.Core.Manager;
using Tizen.TV.Service.SourceList;
using Tizen.TV.System;
using Tizen.TV.System.Framework;
using Tizen.TV.System.Mbr;
using static Tizen.TV.Service.CoBA.Common.FSConfigAdapter;
using SourceType = Tizen.TV.Service.CoBA.Core.Manager.SourceType;

namespace Tizen.Tv.App.CoBA.Components.Source
{
    /// <summary>
    /// Holds the dispatch logic plus the two checks that decide whether an HDMI request goes to the
    /// wizard instead of the TV viewer.
    /// </summary>
    internal static class SourceChangeContext
    {
        /// <summary>
        /// Vconf key read by IsAdaptiveEDID; its integer value is compared against a
        /// one-bit-per-port mask built from the HDMI port index.
        /// </summary>
        static private readonly string HDMI_ADAPTIVE_EDID = "db/cec/hdmi-cable/replace_notification";

        /// <summary>
        /// Every case except default assigns changer before breaking, so the call after the switch
        /// never sees null. Unknown source types throw before any strategy runs. resourceInfo is
        /// passed through unchanged, but the TV viewer, wizard and TV service strategies throw when
        /// it is null.
        /// </summary>
        public static void ChangeSource(SourceInfo sourceInfo, Tuple<string, string> resourceInfo = null)
        {
            SourceChangeStrategy changer = null;

            switch (sourceInfo.SourceType)
            {
                case SourceType.TV:
                {
                    changer = new SourceChangeViaTVViewer();
                }
                break;

                case SourceType.HDMI1:
                case SourceType.HDMI5:
                case SourceType.HDMI2:
                case SourceType.HDMI6:
                case SourceType.HDMI4:
                case SourceType.HDMI3:
                {
                    // CAUTION : Must be latest updated source information explicitly
                    if (false == IsAdaptiveEDID(sourceInfo.SourceType)
                        && SourceManager.GetInstance().IsMbrSupported()
                        && SourceManager.GetInstance().IsHdmiConnected(sourceInfo.SourceType))
                    {
                        // The wizard is considered only when the port is not the adaptive EDID
                        // port, MBR is supported and a cable is reported connected, because the
                        // detection state must be fresh for this decision.
                        string hdmiState;

                        SourceManager.GetInstance().GetHdmiDetectionState(sourceInfo.SourceType, out hdmiState);

                        // Only the "unknown" and "not_detected" states lead to the wizard, and
                        // only while multi view is off and IsAutoDetectSupport agrees. Any other
                        // state falls through to the TV viewer.
                        if ((hdmiState == "unknown" || hdmiState == "not_detected") &&
                            CompSourceCommon.IsMultiViewOn == false &&
                            IsAutoDetectSupport())
                        {
                            changer = new SourceChangeViaWizard();
                            // This break leaves the whole switch, so the TV viewer assignment
                            // below is skipped for the wizard case.
                            break;
                        }
                    }

                    changer = new SourceChangeViaTVViewer();
                }
                break;

                case SourceType.USB:
                {
                    changer = new SourceChangeViaAppControl();
                }
                break;

                case SourceType.PTP:
                case SourceType.DLNA:
                case SourceType.RVU:
                case SourceType.WIDI:
                case SourceType.USBCAM:
                {
                    changer = new SourceChangeViaSourcelist();
                }
                break;

                default:
                {
                    throw new Exception("Invalid Source Type");
                }
            }

            changer.ChangeSource(sourceInfo, resourceInfo);
            changer = null;

            // Reached only when the chosen strategy returns normally; validation exceptions from a
            // strategy propagate to the caller and skip this log.
            FSLogger.Info("ChangeSource - DONE");
        }

        /// <summary>
        /// Returns true only when the stored value equals this port's single bit exactly. A failed
        /// vconf read or any exception is logged and yields false, which leaves the wizard path
        /// open.
        /// </summary>
        static private bool IsAdaptiveEDID(SourceType sourceType)
        {
            bool ret = false;

            try
            {
                int hdmiIdx = SourceTypeConverter.GetHdmiPortIndex(sourceType);
                // Example: port index 3 gives 1 << 2 = 4; port index 1 gives 1.
                int currEdid = 1 << (hdmiIdx - 1); // Converting cec hdmi port index(starts from 1) to cec edid format.

                int adaptiveOnPort;
                if (0 == Vconf.GetInt(HDMI_ADAPTIVE_EDID, out adaptiveOnPort))
                {
                    // Example: for port 3 (mask 4), a stored value of 4 matches; a stored value of
                    // 6 does not, because the comparison is equality, not a bit test.
                    ret = (currEdid == adaptiveOnPort);
                    FSLogger.Info(String.Format("Current|EDID:[{0}|{1}] => Adaptive EDID Port:[{2}]", currEdid, adaptiveOnPort, ret));
                }
                else
                {
                    // Thrown only to reach the catch below, so a missing key ends as false rather
                    // than escaping to ChangeSource.
                    throw new Exception("Cannot get " + HDMI_ADAPTIVE_EDID);
                }
            }
            catch (Exception e)
            {
                FSLogger.Info(String.Format("Exception: {0}", e));
                ret = false;
            }

            return ret;
        }

        /// <summary>
        /// Combines config flags, a marker file and an IPC event check into one yes/no answer. Each
        /// input is logged, and the summary line records them all in a fixed order.
        /// </summary>
        static private bool IsAutoDetectSupport()
        {
            bool result = true;

            // 1 - General condition (Configuration Menu / Smart Control / Cx Core)
            //  - Support Auto Detect Menu
            string isAutoSourceDetect;
            FSConfigAdapter.GetInstance().GetConfigStr(FSConfigAdapter.StrKey.IS_AUTO_SOURCE_DETECT, out isAutoSourceDetect);
            // A null config string leaves result true, because the null-conditional comparison
            // with true is false. Only values starting with "OFF" disable detection.
            if (true == isAutoSourceDetect?.StartsWith("OFF"))
            {
                result = false;
            }
            FSLogger.Info("  HDMI Auto Detection Menu : " + result);

            //  - Supported Quavilor Smart Control
            bool isQuavilorSmartRCU = false;
            FSConfigAdapter.GetInstance().GetConfigBool(FSConfigAdapter.BoolKey.TW_BLE_REMOTE_CONTROL, out isQuavilorSmartRCU);
            FSLogger.Info("  Quavilor Smart Control : " + isQuavilorSmartRCU);

            bool isIrRemoteControl = true;
            FSConfigAdapter.GetInstance().GetConfigBool(FSConfigAdapter.BoolKey.IR_REMOTE_CONTROL, out isIrRemoteControl);
            FSLogger.Info("  IR Blaster : " + isIrRemoteControl);

            bool isIrBlastingCore = false;
            bool isOnePlatform = false;
            FSConfigAdapter.GetInstance().GetConfigBool(FSConfigAdapter.BoolKey.SUPPORT_IRBLASTING_CORE, out isIrBlastingCore);
            FSConfigAdapter.GetInstance().GetConfigBool(FSConfigAdapter.BoolKey.SUPPORT_ONE_REMOTE_CONTROL, out isOnePlatform);
            bool isSupportCustomerCxCore = isIrBlastingCore | isOnePlatform;
            FSLogger.Info($"  Support Cx Core : [{isSupportCustomerCxCore}] <= [IrBlasting:{isIrBlastingCore}|IrOneRemote:{isOnePlatform}]");

            //  - Supported HDMI Auto Detection Menu
            bool isSupportHdmiAutoDetectMenu = false;
            FSConfigAdapter.GetInstance().GetConfigBool(FSConfigAdapter.BoolKey.SUPPORT_HDMI_AUTO_DETECT, out isSupportHdmiAutoDetectMenu);
            FSLogger.Info("  Support Hotplug Auto Detect : " + isSupportHdmiAutoDetectMenu);

            int isAutoDetectionWizardSupport = 0;
            FSConfigAdapter.GetInstance().GetConfigInt(FSConfigAdapter.IntKey.IS_AUTO_DETECTION_WIZARD_SUPPORT, out isAutoDetectionWizardSupport);
            FSLogger.Info("  Auto Detection Wizard Support : " + isAutoDetectionWizardSupport);

            // 2 - Not Production Mode
            bool isProductionMode = false;
            // Production mode is inferred solely from whether this file exists, and any production
            // mode blocks the wizard.
            FileInfo productionmodeFile = new FileInfo("/tmp/FACTORY_PRODCUTION");
            isProductionMode = productionmodeFile.Exists;
            FSLogger.Info("  Production Mode : " + isProductionMode);

            // 3 - Currently not used as device for output.
            int isCurrCxCore = 0;
            FSConfigAdapter.GetInstance().GetConfigInt(FSConfigAdapter.IntKey.IS_TV_TO_MOBILE, out isCurrCxCore);
            FSLogger.Info("  TV to Mobile : " + isCurrCxCore);

            // 4 - Cx Core isn't updating
            bool isCxUpdating = Tizen.TV.System.Framework.Lwipc.Lwipc.WaitEvent("/tmp/check_irb_updating", 0) == 0;
            FSLogger.Info("  Cx Core updating : " + isCxUpdating);

            // The Cx update check treats a zero return from the zero-timeout wait on the update
            // event as an update in progress, and that also blocks the wizard.
            bool ret = false;

            if (result)
            {
                // All five conditions must hold together: detect menu supported, wizard support
                // equal to exactly 1, not production mode, TV-to-mobile equal to 0, and no Cx
                // update. A wizard support value of 2, for example, fails.
                if (isSupportHdmiAutoDetectMenu && isAutoDetectionWizardSupport == 1 && false == isProductionMode && isCurrCxCore == 0 && false == isCxUpdating)
                {
                    ret = true;
                }
            }

            // This veto runs even when the checks above passed. Example: BLE remote flag false, IR
            // flag true and both Cx core flags false gives false. If either core flag is true, the
            // remote flags are ignored.
            if ((false == isQuavilorSmartRCU || false == isIrRemoteControl) && false == isSupportCustomerCxCore)
            {
                ret = false;
            }

            FSLogger.Error(String.Format("Result : {0} <= [SAD:{1}|SSC:{2}|CSC:{3}|SCx:{4}|SHAD:{5}|SADW:{6}|PM:{7}|T2M:{8}|UCx:{9}]", ret, result, isQuavilorSmartRCU, isIrRemoteControl, isSupportCustomerCxCore, isSupportHdmiAutoDetectMenu, isAutoDetectionWizardSupport, isProductionMode, isCurrCxCore, isCxUpdating));

            return ret;
        }
    }

    /**
     * Strategy for changing Source.
     */
    internal abstract class SourceChangeStrategy
    {
        /// <summary>
        /// Implementations get the same sourceInfo and optional resourceInfo tuple. Item1 supplies
        /// a fallback display name and Item2 a fallback icon path, as used by the TV viewer
        /// strategy.
        /// </summary>
        public abstract void ChangeSource(SourceInfo sourceInfo, Tuple<string, string> resourceInfo);
    }

    /**
     * Change user's source within SourceList.
     */
    internal class SourceChangeViaSourcelist : SourceChangeStrategy
    {
        /// <summary>
        /// A null or empty UniqueKey throws "Invalid Request" to the caller. A timeout or a failure
        /// inside the call is only logged.
        /// </summary>
        public override void ChangeSource(SourceInfo sourceInfo, Tuple<string, string> resourceInfo)
        {
            FSLogger.Info("ChangeSource - SourceChangeViaSourcelist");
            FSLogger.Info(String.Format("  Source Type:[{0}], UniqueKey:[{1}]", sourceInfo.SourceType, sourceInfo.UniqueKey));

            // Validation
            if (sourceInfo.UniqueKey?.Length > 0)
            {
                try
                {
                    // The whole change runs under a limit of 5000. A false return is treated as a
                    // timeout and turned into an exception that the catch below logs.
                    bool timeout = FSTimeoutCall.Run<object>((o) =>
                    {
                        switch (sourceInfo.SourceType)
                        {
                            case SourceType.PTP:
                            case SourceType.DLNA:
                                // Only the PTP and DLNA types first move focus
                                // to the contents app. The other content types go straight to the
                                // unique-key change.
                                CompSourceCommon.RequestToSetFocusedVSID("com.quavilor.tv.mycontents");
                                break;
                        }

                        // The source type enum is passed by its integer value together with the
                        // key identifying the specific device or content source.
                        SourceList.ChangeSourceWithUniqueKey(Convert.ToInt32(sourceInfo.SourceType), sourceInfo.UniqueKey);
                    }, null, 5000);

                    if (timeout == false)
                    {
                        throw new InvalidOperationException("Timeout - SourceList.ChangeSourceWithUniqueKey");
                    }
                }
                catch (Exception e)
                {
                    FSLogger.Error(String.Format("Cannot change to [{0}][{1}] : {2}", sourceInfo.SourceType, sourceInfo.UniqueKey, e.Message));
                }
            }
            else
            {
                throw new Exception("Invalid Request");
            }
        }
    }

    /**
     * Change user's source within TVViewer.
     */
    internal class SourceChangeViaTVViewer : SourceChangeStrategy
    {
        /// <summary>
        /// Throws only when resourceInfo is null. Later failures are logged, and the viewer launch
        /// is skipped only if an exception occurs before it.
        /// </summary>
        public override void ChangeSource(SourceInfo sourceInfo, Tuple<string, string> resourceInfo)
        {
            FSLogger.Info("ChangeSource - SourceChangeViaTVViewer");

            // 1. Validation
            if (resourceInfo == null)
            {
                throw new Exception("resourceInfo is null!!!");
            }

            // 2. Workaround logic for SourceType is "TV" only.
            if (sourceInfo.SourceType == SourceType.TV)
            {
                try
                {
                    // The current main-profile service data is disposed by the using block. If it
                    // cannot be read, the config write is skipped and the source change continues.
                    using (ServiceData serviceData = Singleton<TVServiceManager>.GetInstance().GetCurrentServiceData(Profile.Main))
                    {
                        ChannelType channelType = serviceData.GetChannelType();
                        FSLogger.Info(String.Format("Channel Type : {0}", channelType));

                        // Only a TVPlus channel marks SOURCE_CHANGED_BY as "source"; other channel
                        // types leave the setting untouched.
                        if (channelType == ChannelType.TVPlus)
                        {
                            FSConfigAdapter.GetInstance().SetConfigStr(FSConfigAdapter.StrKey.SOURCE_CHANGED_BY, "source");
                        }
                    }
                }
                catch (Exception e)
                {
                    FSLogger.Error("Can't determine current source is TVPlus / RF. " + e.Message);
                }
            }

            try
            {
                Dictionary<String, String> paramMap = new Dictionary<String, String>();
                // change_source and sourceType carry the same integer value of the source type
                // enum.
                paramMap.Add("change_source", Convert.ToInt32(sourceInfo.SourceType).ToString());
                paramMap.Add("sourceType", Convert.ToInt32(sourceInfo.SourceType).ToString());
                // Name falls back from the user-edited name, to the detected name, to
                // resourceInfo.Item1, taking the first that is not null.
                paramMap.Add("sourceName", sourceInfo.EditName ?? sourceInfo.DetectedName ?? resourceInfo?.Item1);
                // Icon uses the source's own path when set, otherwise resourceInfo.Item2.
                paramMap.Add("sourceIcon", sourceInfo.IconPath ?? resourceInfo.Item2);
                paramMap.Add("mbrIndex", Convert.ToInt32(sourceInfo.MbrActivityIndex).ToString());

                paramMap.Add("__K_RELOCATE_BELOW", DB.PACKAGE_NAME);

                bool timeout = FSTimeoutCall.Run<object>((o) =>
                {
                    // 3. To avoid freeze for response from launcher side
                    Mbr.SetActivityIndex((MbrActivityIndex)sourceInfo.MbrActivityIndex);
                }, null, 5000);

                // A timeout is only logged, so the viewer is still launched even if the activity
                // index may not have been applied.
                if (timeout == false)
                {
                    FSLogger.Error("Timeout - Mbr.SetActivityIndex");
                }

                // 4. Launch org.tizen.tv-viewer
                CompSourceCommon.LaunchApp("org.tizen.tv-viewer", paramMap, false);
            }
            catch (Exception e)
            {
                FSLogger.Exception(e);
            }
        }
    }

    /**
     * Change user's source via Wizard.
     */
    internal class SourceChangeViaWizard : SourceChangeStrategy
    {
        /// <summary>
        /// Validation happens before the launch. After that, a failed wizard launch does not stop
        /// the source switch below, because each step has its own try block.
        /// </summary>
        public override void ChangeSource(SourceInfo sourceInfo, Tuple<string, string> resourceInfo)
        {
            FSLogger.Info("ChangeSource - SourceChangeViaWizard");

            // 1. Validation
            if (resourceInfo == null)
            {
                throw new Exception("resourceInfo is null!!!");
            }

            // 2. Launch org.tizen.wizard
            try
            {
                Dictionary<String, String> paramMap = new Dictionary<String, String>();
                paramMap.Add("type", "HOTPLUG_SETUP");
                CompSourceCommon.LaunchApp("org.tizen.wizard", paramMap, false);
            }
            catch (Exception e)
            {
                FSLogger.Exception(e);
            }

            // 3. Restart Phase 3
            try
            {
                // After the wizard is launched, the input source is still switched directly
                // through the TV service API with the same arguments.
                SourceChangeStrategy strategy = new SourceChangeViaTVService();
                strategy.ChangeSource(sourceInfo, resourceInfo);
            }
            catch (Exception e)
            {
                FSLogger.Exception(e);
            }
        }
    }

    /**
     * Change user's source via TVService API.
     */
    internal class SourceChangeViaTVService : SourceChangeStrategy
    {
        /// <summary>
        /// Throws only when resourceInfo is null. A timeout, an error code or an exception from the
        /// API is logged and not reported to the caller.
        /// </summary>
        public override void ChangeSource(SourceInfo sourceInfo, Tuple<string, string> resourceInfo)
        {
            FSLogger.Info("ChangeSource - SourceChangeViaTVService");

            // 1. Validation
            if (resourceInfo == null)
            {
                throw new Exception("resourceInfo is null!!!");
            }

            // 2.
            try
            {
                bool timeout = FSTimeoutCall.Run<object>((o) =>
                {
                    using (ISourceControl api = TVServiceAPI.Instance().CreateSourceControl(Profile.Main, (ushort)0))
                    {
                        // The cast keeps the numeric value of SourceType, so both enums must use
                        // the same number for the same source. Any result other than NO_ERROR is
                        // logged and ignored.
                        int result = api.SetSource((Tizen.TV.Broadcast.TVService.Types.Source)sourceInfo.SourceType, "NoAppId");

                        if (result != (int)SourceError.NO_ERROR)
                        {
                            FSLogger.Error(String.Format("Cannot get SetSource!!! result : {0}", result));
                        }
                    }
                }, null, 5000);

                if (timeout == false)
                {
                    FSLogger.Error("Timeout - TVServiceAPI.CreateSourceControl, ISourceControl.SetSource");
                }
            }
            catch (Exception e)
            {
                FSLogger.Exception(e);
            }
        }
    }

    /// <summary>
    /// Handles USB only. Other types log "Invalid Source Type" and return without launching
    /// anything, unlike the dispatcher, which throws for unknown types.
    /// </summary>
    internal class SourceChangeViaAppControl : SourceChangeStrategy
    {
        public override void ChangeSource(SourceInfo sourceInfo, Tuple<string, string> resourceInfo)
        {
            FSLogger.Info("ChangeSource - SourceChangeViaAppControl");

            // 1. Request Adaptor make AppControl.
            try
            {
                String appid;
                Dictionary<String, String> paramMap = new Dictionary<String, String>();

                switch (sourceInfo.SourceType)
                {
                    case SourceType.USB:
                    {
                        appid = "com.quavilor.tv.mycontents";

                        paramMap.Add("device_name", sourceInfo.UsbDeviceName);
                        // Uses the USB device path when set, otherwise the unique key.
                        paramMap.Add("device_path", sourceInfo.UsbDevicePath ?? sourceInfo.UniqueKey);
                        paramMap.Add("device_type", SourceType.USB.ToString());
                        paramMap.Add("called_app", DB.PACKAGE_NAME);

                        paramMap.Add("__K_SPLASH_SCREEN", "LA_UI_DEFAULT");
                        paramMap.Add("__K_RELOCATE_BELOW", DB.PACKAGE_NAME);
                    }
                    break;

                    default:
                    {
                        FSLogger.Info("Invalid Source Type");
                        return;
                    }
                }

                // appid is always assigned here, because the only other branch returns first.
                CompSourceCommon.LaunchApp(appid, paramMap, false);
            }
            catch (Exception e)
            {
                FSLogger.Exception(e);
            }
        }
    }
}
