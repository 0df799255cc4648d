/*
 * Builds launch requests that switch the TV's input source or channel, and it starts the viewer,
 * multiview, RVU and other apps with key/value payloads. Tuner sources (RF, TVPlus) resolve a
 * service ID and launch the viewer app with a parameter dictionary. External inputs either go
 * straight to SourceManager or take their name, icon and MBR index from its SourceInfo. MBR and
 * HTTP requests first make sure the target source is current, then send a set-top-box key or a GET
 * request, and then pause the BPI factory instance. LaunchAppAfterSourceChange polls the current
 * source on a worker thread and runs a callback once it matches.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using System.Threading.Tasks;
using Tizen.TV.Service.CoBA.Common;
using Tizen.TV.Service.CoBA.Core.Manager;
using Tizen.TV.Service.CoBA.Core.Util;
using Tizen.Applications;
using Tizen.TV.System.Manager;
using Tizen.TV.System.Mbr;
using BPI = Tizen.TV.Service.CoBA.BPI;

namespace Tizen.Tv.App.CoBA.Components.LiveTV
{
    public static class LaunchHelper
    {
        /// <summary>
        /// Callback run by LaunchAppAfterSourceChange once the target source is current; it
        /// receives that method's actionParam unchanged.
        /// </summary>
        public delegate void LaunchAction(object obj);

        /// <summary>
        /// Fills a parameter dictionary for the viewer app and launches it, with change_source
        /// carrying the integer SourceType. Tuner sources take name and icon from the resource
        /// tables plus an invalid MBR index, while external sources take them from SourceManager. A
        /// null serviceID changes only the source. Every key is added with Add, so each may appear
        /// once. The RVU case adds no change_source, yet the app is still launched.
        /// </summary>
        public static void ChangeSourceAndServiceID(ParamSource source, int hdmiPort, int mbrIndex, string serviceID, bool noChannelBannerOption = false, string action = null)
        {
            FSLogger.Error("Changing Source / Channel >>>>> " + source.ToString() + "." + hdmiPort.ToString() + " (serviceID " + serviceID + ")");

            Dictionary<string, string> pageParam = new Dictionary<string, string>();

            Tuple<string, string> srcResouce = null;     // Item1: Launcher Text (currentsource name), Item2: Launcher Icon Path (currentsource icon)

            // Set only for AV, COMP and HDMI, so that the SourceManager lookup below fills in
            // their name, icon and MBR index.
            bool isExternalSource = false;
            switch (source)
            {
                case ParamSource.RF:
                    srcResouce = ResourceLiveTV.GetLiveTVSourceResource();
                    
                    pageParam.Add("change_source", ((int)SourceType.TV).ToString());
                    pageParam.Add("sourceName", srcResouce.Item1);
                    pageParam.Add("sourceIcon", srcResouce.Item2);
                    pageParam.Add("mbrIndex", Convert.ToInt32(SourceMbrActivityIndex.Invalid).ToString(global::System.Globalization.CultureInfo.InvariantCulture));
                    if (noChannelBannerOption == true) pageParam.Add("noChannelBanner", "1");
                    break;
                case ParamSource.TVPlus:
                    var svcData = Singleton<TVServiceManager>.GetInstance().GetServiceData(serviceID);
                    // When TVServiceManager has no data for this service ID, the TV mode is
                    // switched to one suited to TVPlus if one is offered. The launch goes ahead
                    // either way.
                    if (svcData == null)
                    {
                        FSLogger.Debug("GetServiceData returned null. " + serviceID + " ");
                        // try to change tv mode
                        if (Singleton<TVServiceManager>.GetInstance().GetTvModeForSourceChange(TVSourceType.TVPlus, out var mode))
                        {
                            Singleton<TVServiceManager>.GetInstance().SetTvMode(mode);
                        }
                    }
                    srcResouce = ResourceLiveTV.GetTVPlusSourceResource();

                    pageParam.Add("change_source", ((int)SourceType.TV).ToString());
                    pageParam.Add("sourceName", srcResouce.Item1);
                    pageParam.Add("sourceIcon", srcResouce.Item2);
                    pageParam.Add("mbrIndex", Convert.ToInt32(SourceMbrActivityIndex.Invalid).ToString(global::System.Globalization.CultureInfo.InvariantCulture));
                    if (noChannelBannerOption == true) pageParam.Add("noChannelBanner", "1");
                    break;
                case ParamSource.AV:
                    isExternalSource = true;
                    pageParam.Add("change_source", ((int)SourceType.AV1).ToString());
                    break;
                case ParamSource.COMP:
                    isExternalSource = true;
                    pageParam.Add("change_source", ((int)SourceType.COMP1).ToString());
                    break;
                case ParamSource.HDMI:
                    isExternalSource = true;

                    // The port number picks the concrete HDMI SourceType, whose integer value is
                    // sent as change_source.
                    var hdmiSourceType = SourceTypeConverter.GetHdmiSourceType(hdmiPort);
                    pageParam.Add("change_source", ((int)hdmiSourceType).ToString());
                    break;
                case ParamSource.RVU:
                    FSLogger.Error("Changing RVU source isn't currently supported. (Not Implemented yet)");
                    break;
            }

            if (isExternalSource)
            {
                SourceManager sourceMgr = SourceManager.GetInstance();
                // The source ID string is built from source, port and MBR index; a null ID is
                // replaced by an empty string rather than passed on.
                sourceMgr.GetSourceInfo(LiveTVUtil.GetSourceIDForSourceManager(source, hdmiPort, mbrIndex) ?? "", out var srcInfo);
                if (srcInfo != null)
                {
                    bool issyncByButton = false;
                    // Name and icon are added only when present, so the viewer may receive neither
                    // key for an external source.
                    if (srcInfo.EditName != null)
                    {
                        pageParam.Add("sourceName", srcInfo.EditName);
                    }
                    if (srcInfo.IconPath != null)
                    {
                        pageParam.Add("sourceIcon", srcInfo.IconPath);
                    }

                    // Power sync is considered only for HDMI sources with an MBR activity index of
                    // zero or more.
                    if (source == ParamSource.HDMI && srcInfo.MbrActivityIndex >= 0)
                    {
                        // Sync is skipped in just one case: action is "Power" and the device is
                        // already off. For example, "Power" with PowerState On syncs, and a null
                        // action with PowerState Off also syncs.
                        issyncByButton = action != "Power" || srcInfo.PowerState != SourcePowerState.Off;

                        if (issyncByButton)
                        {
                            MbrManager.Powersync((int)srcInfo.SourceType);
                        }
                    }

                    FSLogger.Info(string.Format("Set mbrIndex:{0} SourceType:{1} PowerSync:{2}",
                        srcInfo.MbrActivityIndex, srcInfo.SourceType, issyncByButton));

                    // Reached only when SourceInfo was found; if the lookup fails, an
                    // external-source launch carries no mbrIndex key.
                    pageParam.Add("mbrIndex", Convert.ToInt32(srcInfo.MbrActivityIndex).ToString(global::System.Globalization.CultureInfo.InvariantCulture));
                }
                else
                {
                    FSLogger.Error("Can't find out SourceInfo for '" + LiveTVUtil.GetSourceIDForSourceManager(source, hdmiPort, mbrIndex) + "'");
                }
            }

            if (serviceID != null)
            {
                pageParam.Add("change_source_with_svcid", serviceID);
            }

            pageParam.Add("__K_RELOCATE_BELOW", DB.PACKAGE_NAME);

            AppLauncher.LaunchApp("org.tizen.tv-viewer", pageParam, false);
        }

        /// <summary>
        /// Parses the ParamSource name case-insensitively into TVSourceType to ask for the service
        /// ID to restore. If no TVSourceType member has that name, Enum.Parse throws, the error is
        /// logged and serviceId stays null, so the source is changed without a service ID.
        /// </summary>
        public static void ChangeSourceWithLastServiceID(ParamSource source, int hdmiPort, int mbrIndex, bool noChannelBannerOption, string action)
        {
            string serviceId = null;
            try
            {
                var sourceType = (TVSourceType) Enum.Parse(typeof(TVSourceType), source.ToString(), true);
                Singleton<TVServiceManager>.GetInstance().GetTVServiceIDForSourceChange(sourceType, out serviceId);
            }
            catch (Exception)
            {
                FSLogger.Error(string.Format("Invalid Source Type: [{0}]", source));
            }

            ChangeSourceAndServiceID(source, hdmiPort, mbrIndex, serviceId, noChannelBannerOption, action);
        }

        // Use API of the Source Manager just in case there is no of service ID.
        public static void ChangeSource(ParamSource source, int hdmiPort, int mbrIndex, bool noChannelBannerOption = false, string action = null)
        {
            try
            {
                // Tuner sources go through the viewer app with the last service ID. External and
                // RVU sources ask SourceManager directly with the built source ID and a null
                // second argument. Exceptions from either path are caught and logged, so the
                // caller never sees them.
                switch (source)
                {
                    case ParamSource.RF:
                    case ParamSource.TVPlus:
                        ChangeSourceWithLastServiceID(source, hdmiPort, mbrIndex, noChannelBannerOption, action);
                        break;
                    case ParamSource.AV:
                    case ParamSource.COMP:
                    case ParamSource.HDMI:
                    case ParamSource.RVU:
                        var sourceString = LiveTVUtil.GetSourceIDForSourceManager(source, hdmiPort, mbrIndex);
                        SourceManager.GetInstance().ChangeSource(sourceString, null);
                        break;
                }
            }
            catch (Exception ex)
            {
                FSLogger.Error(string.Format("Can't change source {0}.{1}", source, hdmiPort));
                FSLogger.Exception(ex);
            }
        }

        /// <summary>
        /// Returns false if the target source did not become current before the timeout, and true
        /// after the callback has run. The polling runs in a Task.Run task, so the awaiting caller
        /// is not blocked while the loop sleeps.
        /// </summary>
        public static async Task<bool> LaunchAppAfterSourceChange(ParamSource targetSource, int hdmiPort, int mbrIndex,
            LaunchAction action, object actionParam)
        {
            FSLogger.Info("Start to wait for Changing Source.");
            long enter = FSLogger.CurrentTime();
            bool ret = await Task<bool>.Run(() =>
            {
				// Check the current state about every second until Changing Source is completed.
				while (true)
                {
                    long checkStart = FSLogger.CurrentTime();

					if (LiveTVUtil.IsCurrentSource(targetSource, hdmiPort, mbrIndex))
					{
						break;
					}

					long now = FSLogger.CurrentTime();

                    // The timeout is measured from method entry rather than per check, so the
                    // total wait stays bounded whatever each check costs.
                    if (now - enter >= 5000000) // Time Out : 5s
					{
                        FSLogger.Error("[Timeout] Failed to change source");
                        return false;
					}

                    long calculatingTime = now - checkStart;
					// Pads each round to about one second. A check taking 200000 time units (0.2
					// s) sleeps (1000000 - 200000) / 1000 = 800 ms, while a check taking a second
					// or more sleeps only 50 ms.
					global::System.Threading.Thread.Sleep(calculatingTime >= 1000000 ? 50 : (int)(1000000-calculatingTime)/1000);
				}

                global::System.Threading.Thread.Sleep(500); // Still long. OSD layer will update asynchronously

				FSLogger.Info("Changing Source is completed.");

				// A null action means only the wait and delay happen. The callback runs on the
				// worker thread, not the caller's.
				action?.Invoke(actionParam);

                return true;

            });
            return ret;

        }

        /// <summary>
        /// Launches only while the device power state is NORMAL or LOW and ambient mode is not
        /// activated; otherwise it logs and returns. A null package name passes these checks and
        /// then launches nothing.
        /// </summary>
        public static void LaunchApp(string appPkgName, Dictionary<string, string> payLoad = null)
        {
            FSLogger.Error("Launching App >>>>> " + appPkgName);
            PowerState deviceState = Deviced.DevicePowerGetState();
            if (deviceState != PowerState.NORMAL && deviceState != PowerState.LOW)
            {
                FSLogger.Error(string.Format("devicedPowerState is not Normal. current devicedPowerState:{0}", deviceState));
                return;
            }

            AmbientMode ambientMode;
            using (new CheckTime("Deviced.GetAmbientMode"))
                ambientMode = Deviced.GetAmbientMode();

            // STB Getting should not be launched as LiveTV on ambient mode.
            if (ambientMode == AmbientMode.Activated)
            {
                FSLogger.Error(string.Format("Don't launch {0} because of AmbientMode = {1}", appPkgName, ambientMode));
                return;
            }

            if (appPkgName != null)
            {
                // For every app except the channel-list operation, the relocate key is added to
                // the payload. A caller's dictionary is modified in place, and Add throws if it
                // already holds that key.
                if (appPkgName != "http://quavilor.com/tv/appcontrol/operation/channel-list")
                {
                    if (payLoad == null)
                    {
                        payLoad = new Dictionary<string, string>();
                    }

                    payLoad.Add("__K_RELOCATE_BELOW", DB.PACKAGE_NAME);
                }

                AppLauncher.LaunchApp(appPkgName, payLoad, false);
            }
        }

        public static void LaunchRvu(string type, string value)
        {
            var payload = new Dictionary<string, string>();
            // Sends the caller's package ID with the type/value pair. It goes through LaunchApp,
            // so the power, ambient-mode and relocate-key rules apply.
            payload.Add("callerid", Application.Current.ApplicationInfo.PackageId);
            payload.Add("shef_type", type);
            payload.Add("shef_value", value);
            LaunchApp("org.tizen.RVUCApp", payload);
        }

        /// <summary>
        /// Unsupported remotes get only a message box. Otherwise the source is changed if it is not
        /// current, or the viewer is brought up if it is. Then a channel or function key is sent to
        /// the set-top box for that source type, and BPI is paused. Nothing waits for the source
        /// change to finish before the key is sent.
        /// </summary>
        public static void LaunchMbrRequest(ParamSource source, int hdmiPort, int mbrIndex, bool isChannelKey, string action)
        {
            bool isSupported = CheckMbrSupportedCase();
            if (!isSupported)
            {
                FSLogger.Debug(string.Format("{0}/{1} => Show Messagebox (MBR function is only working on smart remote.)"
                    , source, mbrIndex));
                ExceptionCase.ShowMsgUseMbrRemote();
                return;
            }

            SourceType sourceType = LiveTVUtil.GetSourceType(source, hdmiPort);

            if (!Singleton<MbrManager>.GetInstance().CheckCurrentSource(sourceType))
            {
                ChangeSource(source, hdmiPort, mbrIndex, false, action);
            }
            else
            {
                AppLauncher.LaunchApp("org.tizen.tv-viewer", null, false);
            }

            if (isChannelKey == true)
            {
                int majorNumber, minorNumber;
                // Here action holds a channel string, split into major and minor numbers for the
                // channel key.
                LiveTVUtil.DecodeChToMajorMinor(action, out majorNumber, out minorNumber);

                Singleton<MbrManager>.GetInstance().SendSTBChannelKey(sourceType, majorNumber, minorNumber);
            }
            else
            {
                // The reverse lookup takes the first key whose value equals action. Unknown names
                // are logged and no key is sent, but BPI is still paused.
                if (LiveTVFunctions.MbrFunctionKeyList.ContainsValue(action))
                {
                    MbrKeyIndex mbrKey = LiveTVFunctions.MbrFunctionKeyList.FirstOrDefault(x => x.Value == action).Key;
                    FSLogger.Debug(string.Format("{0}'s Mbr Key index is {1}", action, mbrKey));
                    Singleton<MbrManager>.GetInstance().SendSTBFunctionKey(sourceType,
                        mbrKey);
                }
                else
                {
                    FSLogger.Error(action + " is invalid not Mbr function name");
                }
            }

            BPI.BPIFactory.GetInstance().Pause();
        }

        /// <summary>
        /// Every remote type other than NOT_SUPPORT passes. For NOT_SUPPORT, at least one of the IR
        /// blasting and IR one-remote settings must be true: false/true passes, while false/false
        /// fails.
        /// </summary>
        private static bool CheckMbrSupportedCase()
        {
            var remoteType = BPI.BPIFactory.GetInstance().RemoteType();
            if (remoteType == BPI.RemoteType.NOT_SUPPORT)
            {
                bool IRBlastingSupport;
                FSConfigAdapter.GetInstance().GetConfigBool(FSConfigAdapter.BoolKey.MPS_IR_BLASTERING_SUPPORT_SETTING,
                    out IRBlastingSupport);
                bool IROneRemoteSupport;
                FSConfigAdapter.GetInstance().GetConfigBool(FSConfigAdapter.BoolKey.MPS_IR_ONE_REMOTE_SUPPORT_SETTING,
                    out IROneRemoteSupport);

                FSLogger.Debug(string.Format("IR Blasting Support: {0}, IR One Remote Support: {1}", IRBlastingSupport,
                    IROneRemoteSupport));

                if (!(IRBlastingSupport || IROneRemoteSupport))
                {
                    return false;
                }
            }

            return true;
        }

        public static void LaunchHttpRequest(int hdmiPort, int mbrIndex, string action)
        {
            // Switches to the HDMI port first if needed, then starts the GET request without
            // awaiting it, so BPI is paused before any response arrives.
            if (!Singleton<MbrManager>.GetInstance().CheckCurrentSource(LiveTVUtil.GetSourceType(ParamSource.HDMI, hdmiPort)))
            {
                ChangeSource(ParamSource.HDMI, hdmiPort, mbrIndex);
            }

            DoHttpRequestAsync(action);

            BPI.BPIFactory.GetInstance().Pause();
        }

        /// <summary>
        /// As async void, the caller can neither await nor observe the outcome. Exceptions from
        /// building or sending the request are caught and their message logged, and from the
        /// response only the status code is logged.
        /// </summary>
        private static async void DoHttpRequestAsync(string url)
        {
            FSLogger.Error("[HTTP RequestAsync] " + url);
            try
            {
                var httpClient = new HttpClient();
				// Set the timeout to 10000 ms (10 seconds)
                httpClient.Timeout = TimeSpan.FromMilliseconds(Property.HTTP_REQUEST_TIMEOUT_MS);
                // Set the http request method to GET.
                using (httpClient)
                using (var request = new HttpRequestMessage(HttpMethod.Get, url))
                {
                    var response = await httpClient.SendAsync(request);

                    FSLogger.Error($"[HTTP RESPONSE] StatusCode: {response.StatusCode}");
                }
            }
            catch (Exception e)
            {
                FSLogger.Error(e.Message ?? "");
            }
        }

        /// <summary>
        /// Builds a change-source description, serializes it to JSON and passes it to the multiview
        /// app under LaunchData. For RF and TVPlus, action is the service ID. For HDMI, action is a
        /// channel string decoded into major and minor, and mbrIndex comes from the argument, not
        /// from SourceInfo. AV, COMP and RVU add no keys, so their LaunchData is an empty JSON
        /// object.
        /// </summary>
        public static void LaunchMultiviewRequest(ParamSource source, int hdmiPort, int mbrIndex, string action)
        {
            FSLogger.Error("[MVP] Request To Multiview >>>>> " + source.ToString() + "." + hdmiPort.ToString() + " (actionData" + action + ")");

            Dictionary<string, string> dt = new Dictionary<string, string>();

            switch (source)
            {
                case ParamSource.RF:
                case ParamSource.TVPlus:
                    Tuple<string, string> srcResource = source == ParamSource.RF ? ResourceLiveTV.GetLiveTVSourceResource() : ResourceLiveTV.GetTVPlusSourceResource();
                    dt.Add("change_source", ((int)SourceType.TV).ToString());
                    dt.Add("sourceName", srcResource.Item1);
                    dt.Add("sourceIcon", srcResource.Item2);
					dt.Add("mbrIndex", Convert.ToInt32(SourceMbrActivityIndex.Invalid).ToString(global::System.Globalization.CultureInfo.InvariantCulture));
                    dt.Add("change_source_with_svcid", action);
                    break;
                case ParamSource.HDMI:
                    var hdmiSourceType = SourceTypeConverter.GetHdmiSourceType(hdmiPort);
                    dt.Add("change_source", ((int)hdmiSourceType).ToString());

                    SourceManager srcMgr = SourceManager.GetInstance();
                    srcMgr.GetSourceInfo(LiveTVUtil.GetSourceIDForSourceManager(source, hdmiPort, mbrIndex) ?? "", out var srcInfo);
                    if (srcInfo != null)
                    {
                        if (srcInfo.EditName != null)
                        {
                            dt.Add("sourceName", srcInfo.EditName);
                        }
                        if (srcInfo.IconPath != null)
                        {
                            dt.Add("sourceIcon", srcInfo.IconPath);
                        }
                    }

                    dt.Add("mbrIndex", Convert.ToInt32(mbrIndex).ToString(global::System.Globalization.CultureInfo.InvariantCulture));

                    LiveTVUtil.DecodeChToMajorMinor(action, out int majorNumber, out int minorNumber);

                    dt.Add("major", Convert.ToInt32(majorNumber).ToString(global::System.Globalization.CultureInfo.InvariantCulture));
					dt.Add("minor", Convert.ToInt32(minorNumber).ToString(global::System.Globalization.CultureInfo.InvariantCulture));

					break;
            }

            // Only serialization and launch are inside the try, so exceptions thrown while filling
            // dt above propagate to the caller.
            try
            {
                var DT_json = Newtonsoft.Json.JsonConvert.SerializeObject(dt);
                var appPayload = new Dictionary<string, string>() 
                { { "LaunchBy", " LiveTVPreview" }, { "LaunchData", DT_json } };

                foreach (KeyValuePair<string, string> nv in appPayload)
                {
                    FSLogger.Debug("[MVP] payload Data key: " + nv.Key + " data: " + nv.Value);
                }

                AppLauncher.LaunchApp("com.quavilor.tv.multiscreen", appPayload, false);
            }
            catch (Exception ex)
            {
                    FSLogger.Error("[MVP]" + ex);
            }
        }
    }
}
