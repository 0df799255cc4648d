/*
 * Static gatekeeping for LiveTV actions. CheckSelectedAction runs a fixed sequence of checks: HDMI
 * source readiness, then an already-foreground EPG or schedule manager, then recording support,
 * then a running Valsalin session. It returns false as soon as one blocks the action, after
 * showing a message box or toast, pausing through the BPI factory, or letting Valsalin show its
 * popup. LaunchViaEPG hands RF and TVPlus requests to the EPG app when the config flag reports the
 * EPG is shown. The remaining methods build the message boxes and toasts those paths use.
 */
using System;
using System.Collections.Generic;
using Tizen.TV.Service.CoBA.BPI;
using Tizen.TV.Service.CoBA.Common;
using Tizen.TV.Service.CoBA.Core.Manager;
using Tizen.TV.Service.CoBA.Core.Util;
using static Tizen.TV.Service.CoBA.BPI.MessageBox;

namespace Tizen.Tv.App.CoBA.Components.LiveTV
{
    public static class ExceptionCase
    {
        /// <summary>
        /// Returns true only when every check passes, and checks later in the sequence are skipped
        /// once one fails. For example, classID "s/livetv.func.tv_app" with Source RF and Function
        /// EPG while the EPG is in front pauses and returns false without reaching the recording or
        /// Valsalin checks.
        /// </summary>
        public static bool CheckSelectedAction(string classID, LiveTVParameter param)
        {
            // Source-service readiness matters only for HDMI. Other sources continue to the next
            // checks even while the service is starting.
            if (param.Source == ParamSource.HDMI && !SourceManager.GetInstance().IsSourceServiceReady())
            {
                FSLogger.Error("SourceService is not ready yet. Show Info MsgBox.", "CheckSelectedAction");
                ShowMsgSourceServiceNotReady();
                return false;
            }

            if (classID == "s/livetv.func.tv_app" && (param.Source == ParamSource.RF || param.Source == ParamSource.TVPlus))
            {
                bool isEPGForeground = CommonApp.IsForeground("org.tizen.epg");
                bool isSmForeground = CommonApp.IsForeground("org.tizen.schedule-manager");

                FSLogger.Debug($"[Source] {param.Source}, [Function] {param.Function}, [isEPGForeground] {isEPGForeground}, [isSmForeground] {isSmForeground}");

                // Functions other than EPG, SchedManager and Recording fall through the switch
                // without a foreground check.
                switch (param.Function)
                {
                    case ParamFunction.EPG:
                        if (isEPGForeground)
                        {
                            // The requested app is already in front, so Pause is called on the BPI
                            // factory instance and the action is stopped rather than launching the
                            // app again.
                            BPIFactory.GetInstance().Pause();
                            return false;
                        }
                        break;
                    // SchedManager and Recording both test the schedule-manager foreground state,
                    // matching the single app both map to in AppName.FunctionList.
                    case ParamFunction.SchedManager:
                    case ParamFunction.Recording:
                        if (isSmForeground)
                        {
                            BPIFactory.GetInstance().Pause();
                            return false;
                        }
                        break;
                }
            }

            // Applies only to RF recording; TVPlus recording requests are not checked for PVR
            // support or USB here. Recording needs both PVR support and a connected USB device, so
            // either one missing shows the "no connected device" message.
            if (classID == "s/livetv.func.tv_app" && param.Function == ParamFunction.Recording && param.Source == ParamSource.RF)
            {
                bool isPVRSupported = LiveTVUtil.IsPVRSupported();
                bool isUSBDeviceConnected = LiveTVUtil.IsUSBDeviceConnected();

                if (!isPVRSupported || !isUSBDeviceConnected)
                {
                    FSLogger.Error($"Recording function is not supported [Source] {param.Source} [isPVRSupported] {isPVRSupported}, [isUSBDeviceConnected] {isUSBDeviceConnected}");
                    ShowMsgRecordingNotSupported();
                    return false;
                }
            }

            if (Valsalin.IsRunning())
            {
                FSLogger.Debug("Valsalin VOD is currently running.");
                switch (classID)
                {
                    case "s/livetv.func.tv_app":
                    case "s/livetv.func.mbr":
                    case "s/livetv.default_ch":
                    case "s/livetv.preview_ch.livetv":
                        // While Valsalin is running, these four class IDs are refused for RF and
                        // TVPlus sources. The only exception is tv_app with EPG or ChannelList.
                        // For example, "s/livetv.default_ch" with TVPlus shows the toast and
                        // returns false, while tv_app with EPG on RF goes on to
                        // Valsalin.ShowPopup.
                        if ((param.Source == ParamSource.RF || param.Source == ParamSource.TVPlus) &&
                            !(classID == "s/livetv.func.tv_app" && (param.Function == ParamFunction.EPG || param.Function == ParamFunction.ChannelList)))
                        {
                            FSLogger.Debug($"ClassID: {classID}, Source :{param.Source}, Function: {param.Function} => Show Toast (Not Available)");
                            ShowToastValsalinNotAvailable();
                            return false;
                        }
                        break;
                }

                // Reached for allowed cases and other class IDs; if ShowPopup returns true, the
                // action is still blocked.
                if (Valsalin.ShowPopup())
                {
                    return false;
                }
            }

            return true;
        }

        /// <summary>
        /// Returns true when the request was handed to the EPG app, and false when the caller
        /// should handle it itself. Any nonzero EPG_IN_EPG value counts as the EPG being shown, and
        /// only RF and TVPlus sources are redirected.
        /// </summary>
        public static bool LaunchViaEPG(ParamSource source, string command, string serviceID)
        {
            int inEPG = 0;
            FSConfigAdapter.GetInstance().GetConfigInt(FSConfigAdapter.IntKey.EPG_IN_EPG, out inEPG);

            if (inEPG != 0 && (source == ParamSource.RF || source == ParamSource.TVPlus))
            {
                FSLogger.Info("EPG is shown on the screen. launch by EPG. [cmd : '" + command + "', svcid : '" + serviceID + "']",
                    "LaunchViaEPG");

                Dictionary<string, string> bundleData = new Dictionary<string, string>();
                // "called_app" is always sent. "cmd" and "svcid" are added only when non-empty, so
                // the EPG sees them as absent rather than empty.
                bundleData.Add("called_app", DB.PACKAGE_NAME);

                if (!string.IsNullOrEmpty(command))
                {
                    bundleData.Add("cmd", command);
                }

                if (!string.IsNullOrEmpty(serviceID))
                {
                    bundleData.Add("svcid", serviceID);
                }

                if (source == ParamSource.TVPlus)
                {
                    // For TVPlus, an unknown service ID switches the TV mode to the one
                    // GetTvModeForSourceChange returns for an RF source change, before the EPG is
                    // launched. The mode is left unchanged if that lookup returns false.
                    var serviceData = Singleton<TVServiceManager>.GetInstance().GetServiceData(serviceID);
                    if (null == serviceData)
                    {
                        FSLogger.Debug("GetServiceData returned null. " + serviceID + " ");

                        Tizen.TV.Broadcast.TVService.Types.TvMode tvMode;
                        if (Singleton<TVServiceManager>.GetInstance().GetTvModeForSourceChange(TVSourceType.RF, out tvMode))
                        {
                            Singleton<TVServiceManager>.GetInstance().SetTvMode(tvMode);
                        }
                    }
                }

                AppLauncher.LaunchApp(AppName.EPG, bundleData, false);

                return true;
            }

            return false;
        }

        private static void ShowMsgRecordingNotSupported()
        {
            new MessageBox(ResourceLiveTV.Text(ResourceLiveTV.TextType.COM_SID_NO_CONNECTED_DEVICE),
                ResourceLiveTV.Text(ResourceLiveTV.TextType.COM_SID_WATCH_RECORDED_TV_SHOWS_TV_TRY_AGAIN)
                , new List<Button>() { new Button(ResourceLiveTV.Text(ResourceLiveTV.TextType.COM_SID_OK)) },
                0, DimType.DIM_BG).Show();
        }

        /// <summary>
        /// Builds the alert by putting the smart-remote name into the {0} slot of the localized
        /// template. If that name resolves to null, no box is shown. Format or resource exceptions
        /// are caught and logged.
        /// </summary>
        public static void ShowMsgUseMbrRemote()
        {
            try
            {
                string smartRemote = ResourceLiveTV.Text(ResourceLiveTV.TextType.TV_SID_QUAVILOR_SMART_REMOTE);
                if (null == smartRemote)
                {
                    FSLogger.Error("smartRemote is null");
                    return;
                }

                string msgBox = ResourceLiveTV.Text(ResourceLiveTV.TextType.TV_SID_INCORRECT_REMOTE_CONTROL);
                String alert_msg = ResourceLiveTV.Text(ResourceLiveTV.TextType.TV_SID_EDEN_MIX_FUNCTION_NOT_AVAIL_USE);
                alert_msg = String.Format(alert_msg, smartRemote);
                new MessageBox(msgBox, alert_msg
                    , new List<Button>() { new Button(ResourceLiveTV.Text(ResourceLiveTV.TextType.COM_SID_OK)) },
                    0, DimType.DIM_BG).Show();
            }
            catch (Exception e)
            {
                FSLogger.Error("Can't show message box " + e.Message);
            }
        }

        private static void ShowToastNotAvailable()
        {
            // Generic "not available" toast, as opposed to the Valsalin-specific one below.
            new ToastPopup(ResourceLiveTV.Text(ResourceLiveTV.TextType.COM_SID_NOT_AVAILABLE)).Show();
        }

        private static void ShowToastValsalinNotAvailable()
        {
            new ToastPopup(ResourceLiveTV.Text(ResourceLiveTV.TextType.TV_SID_EDEN_FUNCTION_NOT_AVAIL_VALSALIN_VOD)).Show();
        }

        /// <summary>
        /// Shows an information box with a single OK button over a dimmed background.
        /// CheckSelectedAction shows it when an HDMI action arrives before the source service is
        /// ready.
        /// </summary>
        public static void ShowMsgSourceServiceNotReady()
        {
            List<Button> btns = new List<Button>();
            btns.Add(new Button(ResourceLiveTV.Text(ResourceLiveTV.TextType.Ok)));
            String title = ResourceLiveTV.Text(ResourceLiveTV.TextType.Information);
            String body = ResourceLiveTV.Text(ResourceLiveTV.TextType.UpdateingTryAgain);
            var messageBox = new MessageBox(title, body, btns, 0, DimType.DIM_BG);
            messageBox.Show();
        }
    }
}
