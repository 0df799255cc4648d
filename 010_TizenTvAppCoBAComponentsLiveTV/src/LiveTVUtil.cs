/*
 * Static helpers for the live TV component. They turn a source kind, an HDMI port and an MBR index
 * into source-ID strings, preview app IDs, source types and display or voice names. They also read
 * config values through FSConfigAdapter and query TVService and SourceManager for the current
 * source, channel counts and USB presence, and they offer JSON and channel-number parsing. The
 * antenna count for Korea follows a cache-then-refresh path: the caller gets the count cached in a
 * file at once. A background thread then recounts from TVService and, if the count changed, an
 * event saves the cache and calls the caller's callback. That path shares the static
 * lastAntennaCnt and AntennaCountChangedCallback.
 */
using Tizen.Applications;
using Tizen.TV.Application.Window;
using Tizen.TV.Broadcast.TVService;
using Tizen.TV.Broadcast.TVService.API.Interface;
using Tizen.TV.Broadcast.TVService.Types;
using Tizen.TV.ContextAware;
using Tizen.TV.Service.CoBA.Common;
using Tizen.TV.Service.CoBA.Core.Manager;
using Tizen.TV.System;
using Tizen.TV.System.Mbr;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Globalization;

namespace Tizen.Tv.App.CoBA.Components.LiveTV
{
    public static class LiveTVUtil
    {
        /// <summary>
        /// Builds the ID from the enum and SourceType names, adding "/" plus mbrIndex unless
        /// mbrIndex is -1. For example, HDMI with port 2 and index 3 gives "HDMI2/3", and AV with
        /// index -1 gives "AV1". AV and COMP ignore hdmiPort. Any other source returns just its
        /// enum name, with no port or index.
        /// </summary>
        public static string GetLiveTVSourceID(ParamSource source, int hdmiPort, int mbrIndex)
        {
            switch (source)
            {
                case ParamSource.AV:
                    if (mbrIndex == -1)
                    {
                        return SourceType.AV1.ToString();
                    }
                    else
                    {
                        return SourceType.AV1.ToString() + "/" + mbrIndex;
                    }
                case ParamSource.COMP:
                    if (mbrIndex == -1)
                    {
                        return SourceType.COMP1.ToString();
                    }
                    else
                    {
                        return SourceType.COMP1.ToString() + "/" + mbrIndex;
                    }
                case ParamSource.HDMI:
                    if (mbrIndex == -1)
                    {
                        return source.ToString() + hdmiPort;
                    }
                    else
                    {
                        return source.ToString() + hdmiPort + "/" + mbrIndex;
                    }
                default:
                    return source.ToString();
            }
        }

        /// <summary>
        /// Only RF and HDMI have a preview app ID; HDMI port 1 gives "livetv_mbr_1". Every other
        /// source returns null, so callers must handle null.
        /// </summary>
        public static string GetPreviewDBAppId(ParamSource source, int hdmiPort)
        {
            switch (source)
            {
                case ParamSource.RF:
                    return "livetv_antenna";
                case ParamSource.HDMI:
                    return "livetv_mbr_" + hdmiPort;
                default:
                    return null;
            }
        }

        public static int GetCurrentTimeStamp()
        {
            // Whole seconds since the Unix epoch in UTC, narrowed from long to int.
            long timeStamp = DateTimeOffset.UtcNow.ToUnixTimeSeconds();
            return (int)timeStamp;
        }

        /*When it returns a custom string "XXX", "XXX" is the country code designated by the user.*/
        public static string GetCountryCode()
        {
            string countryCode = null;
            // Returns whatever the config adapter writes to the out parameter for the country-code
            // key.
            FSConfigAdapter.GetInstance().GetConfigStr(FSConfigAdapter.StrKey.COBA_STR_COUNTRY_CODE, out countryCode);
            return countryCode;
        }

        public static int GetDigitalCountryCode()
        {
            int digitalCountryCode;
            // Reads the DTV country code as an int from the config adapter; it is a separate key
            // from the string country code above.
            FSConfigAdapter.GetInstance().GetConfigInt(FSConfigAdapter.IntKey.COBA_INT_DTV_COUNTRY_CODE, out digitalCountryCode);
            return digitalCountryCode;
        }

        public static string GetSelectedMVPD() {
          string strRetVal = null;
          FSConfigAdapter.GetInstance().GetConfigStr(FSConfigAdapter.StrKey.COBA_SEL_MVPD, out strRetVal);
          return strRetVal;
        }

        public static int GetTVPlusChannelCount()
        {
            int tvPlusChannelCount;
            FSConfigAdapter.GetInstance().GetConfigInt(FSConfigAdapter.IntKey.COBA_INT_SLIVE_CHANNEL_COUNT, out tvPlusChannelCount);
            return tvPlusChannelCount;
        }

        /*
         * @brief Get number of rf channel
         * @return int: number of rf channel
         */
        public static int GetRFChannelCount()
        {
            // Delegates to the TVServiceManager singleton.
            return Singleton<TVServiceManager>.GetInstance().GetRFChannelCount();
        }

        /*
        * @brief return count of connected STB
        * @return number of connected STB except MBR Sw 
        */
        public static int GetMbrSTBCount()
        {
            // Counts current sources whose MBR activity mode is None or STB; any other mode is not
            // counted. For example, sources in modes None, STB and some third mode give 2. An
            // empty list gives 0.
            int IndependentActivityCnt = 0;

            List<string> currSourceList;
            SourceManager.GetInstance().GetCurrentList(out currSourceList);

            foreach (string sourceID in currSourceList)
            {
                SourceInfo srcInfo;
                SourceManager.GetInstance().GetSourceInfo(sourceID, out srcInfo);
                if (srcInfo.MbrActivityMode == SourceMbrActivityMode.None || srcInfo.MbrActivityMode == SourceMbrActivityMode.STB)
                {
                    IndependentActivityCnt++;
                }
            }
            return IndependentActivityCnt;
        }

        public delegate void DelegateAntenaCountChanged(int antennaCount);

        /// <summary>
        /// Holds the callback from the most recent GetAntennaCountForKOR call. Each call replaces
        /// it, so only the latest caller hears about a change.
        /// </summary>
        private static DelegateAntenaCountChanged AntennaCountChangedCallback = null;
        /// <summary>
        /// Last known antenna count (0, 1 or 2). It is loaded from the cache file, overwritten by
        /// the worker thread when the count changes, and returned straight away by
        /// GetAntennaCountForKOR.
        /// </summary>
        private static int lastAntennaCnt = 0;

        /// <summary>
        /// GetAntennaCount
        /// </summary>
        /// <returns> 0 : no preset Antenna (Air/Cable) 
        ///  1 :  Air or Cable
        ///  2 :  Air and Cable both    </returns>
        public static int GetAntennaCountForKOR(DelegateAntenaCountChanged callback)
        {
            // Returns the cached count at once; a fresh count comes later only through the
            // callback, and only if it differs from the cache.
            FSLogger.Debug();

            /* load from cache */
            LoadAntennaCountCache();

            // The callback is stored before the event is sent, so a change found by the worker
            // reaches this caller.
            AntennaCountChangedCallback = callback;
            // The event handler only starts a new thread, so the TVService count queries run on
            // that thread and not on the event handler.
            FSEventManager.Send(new FSEventManager.FunctionCallback<FSEventManager.Object>(
                (FSEventManager.Object obj) =>
                {
                   new global::System.Threading.Thread(AntennaCountThreadFunc).Start();
                }),
                new FSEventManager.Object(), FSEventManager.Priority.NORMAL);

            // return cache
            return lastAntennaCnt;
        }

        /// <summary>
        /// File name appended to DB.PATH_DATA for the persisted antenna count.
        /// </summary>
        private static readonly string ANTENNA_COUNT_CACHE = ".antennaCount";

        private static void AntennaCountThreadFunc()
        {
            FSLogger.Debug();

            // Air and Cable each add at most 1, so the result is 0, 1 or 2.
            int AntennaCnt = 0, service_count = 0;

            /* In the case of Air Antenna mode and Service mode, DTV/ADTV/DATA channel are included. */
            service_count = Singleton<TVServiceManager>.GetInstance().GetServiceCount(AntennaMode.Air, ServiceMode.DTV);
            FSLogger.Debug($"serviceCnt = {service_count}");
            // Any nonzero service count marks the mode as present. For example, Air with 40
            // services and Cable with 0 gives 1.
            AntennaCnt += (service_count == 0) ? 0 : 1;

            /* In the case of Cable Antenna mode and Service mode, DTV/ADTV/DATA channel are included. */
            service_count = Singleton<TVServiceManager>.GetInstance().GetServiceCount(AntennaMode.Cable, ServiceMode.DTV);
            FSLogger.Debug($"serviceCnt = {service_count}");
            AntennaCnt += (service_count == 0) ? 0 : 1;

            // Nothing is saved or reported when the count matches the cached value. lastAntennaCnt
            // is updated here on the worker thread, while saving and the callback run later inside
            // the event handler.
            if (AntennaCnt != lastAntennaCnt)
            {
                lastAntennaCnt = AntennaCnt;
                FSEventManager.Send(new FSEventManager.FunctionCallback<FSEventManager.Object>(
                (FSEventManager.Object obj) =>
                {
                    SaveAntennaCountCache();

                    // The count comes from the array built when the event was sent, not from
                    // re-reading lastAntennaCnt. SaveAntennaCountCache, called just above, writes
                    // whatever lastAntennaCnt holds when the handler runs.
                    int cnt = (int)((object[])obj.param)[0];
                    AntennaCountChangedCallback?.Invoke(cnt);
                }),
                new FSEventManager.Object(null, new object[] { lastAntennaCnt }), FSEventManager.Priority.NORMAL);
            }
            FSLogger.Debug($"{AntennaCnt} vs {lastAntennaCnt}");
        }

        /// <summary>
        /// Resets the cache to 0 when the file is missing, when its first line doesn't parse as an
        /// int, or when reading throws. An empty file makes ReadLine return null, TryParse fail,
        /// and the count 0.
        /// </summary>
        private static void LoadAntennaCountCache()
        {
            FSLogger.Debug("LoadAntennaCountCache");
            string path = DB.PATH_DATA + ANTENNA_COUNT_CACHE;
            if (!FSFile.Exists(path))
            {
                lastAntennaCnt = 0;
                return;
            }

            try
            {
                using (FSStreamReader fsSrReader = new FSStreamReader(path))
                {
                    string dataCount = fsSrReader.ReadLine();
                    int tempInt;
                    if (global::System.Int32.TryParse(dataCount, out tempInt) == false)
                    {
                        FSLogger.Debug("Cannot parse DATA Count ---> return!!!");
                        lastAntennaCnt = 0;
                        return;
                    }
                    lastAntennaCnt = tempInt;
                }
            }
            catch (Exception e)
            {
                FSLogger.Error(e);
                lastAntennaCnt = 0;
            }
        }

        /// <summary>
        /// Overwrites the cache file with one line holding lastAntennaCnt. Unlike loading, write
        /// errors are not caught here.
        /// </summary>
        private static void SaveAntennaCountCache()
        {
            FSLogger.Debug("SaveAntennaCountCache");
            using (FSStreamWriter fsSrWriter = new FSStreamWriter(DB.PATH_DATA + ANTENNA_COUNT_CACHE))
            {
                fsSrWriter.WriteLine(lastAntennaCnt.ToString());
            }
        }

        /// <summary>
        /// Builds the ID format used to query SourceManager. Unlike GetLiveTVSourceID, AV and COMP
        /// always get "/" plus mbrIndex, so the default -1 gives "AV1/-1". HDMI drops the suffix
        /// only for -1; for example, port 0 with the defaults gives "HDMI0". RF, TVPlus and RVU
        /// have fixed IDs, and any other source gives null.
        /// </summary>
        public static string GetSourceIDForSourceManager(ParamSource source, int hdmiPort = 0, int mbrIndex = -1)
        {
            switch (source)
            {
                case ParamSource.RF:
                    return "RF";
                case ParamSource.TVPlus:
                    return "TVPLUS";
                case ParamSource.AV:
                    return "AV1/" + mbrIndex;
                case ParamSource.COMP:
                    return "COMP1/" + mbrIndex;
                case ParamSource.HDMI:
                    if (mbrIndex == -1)
                        return "HDMI" + hdmiPort;
                    else
                        return "HDMI" + hdmiPort + "/" + mbrIndex;
                case ParamSource.RVU:
                    return "RVU";
                default:
                    return null;
            }
        }

        /// <summary>
        /// Returns true only when the Main profile's current source is Source.TV and its reference
        /// count is above 0. A non-None error code from either query is logged and returns false,
        /// and the second query is skipped if the first fails.
        /// </summary>
        public static bool IsTVSource()
        {
            Source LiveTvSource = Source.NONE;
            int LiveTvSourceReferenceCount = 0;

            using (new CheckDeadlock("TVS: CreateReferenceCount"))
            {
                using (IReferenceCount mRefCnt = TVServiceAPI.Instance().CreateReferenceCount(Profile.Main))
                {
                    int ret = mRefCnt.GetReferenceCount(ref LiveTvSourceReferenceCount);
                    if (ret != (int)ErrorCode.None)
                    {
                        FSLogger.Error($"Cannot get current source type from CreateReferenceCount!!! result : {ret}");
                        return false;
                    }
                }
            }

            using (new CheckDeadlock("TVS: GetCurrentSourceInfo"))
            {
                using (ISourceControl mSourceControl = TVServiceAPI.Instance().CreateSourceControl(Profile.Main))
                {
                    int ret = mSourceControl.GetCurrentSourceInfo(ref LiveTvSource);
                    if (ret != (int)ErrorCode.None)
                    {
                        FSLogger.Error($"Cannot get current source type from GetCurrentSourceInfo!!! result : {ret}");
                        return false;
                    }
                }
            }

            FSLogger.Debug($"Current Source : {LiveTvSource}, Refernce Count : {LiveTvSourceReferenceCount}");
            if (LiveTvSource == Source.TV && LiveTvSourceReferenceCount > 0)
            {
                return true;
            }

            return false;
        }


        /// <summary>
        /// For RF and TVPlus, the check needs the TV source to be active. It then reads the current
        /// service's channel type: Tuner means RF, anything else, including null service data,
        /// means TVPlus. Exceptions from that lookup are logged and give false. Other sources
        /// compare SourceManager's current ID with the one built by GetSourceIDForSourceManager;
        /// for example, HDMI port 2 with index -1 must equal "HDMI2".
        /// </summary>
        public static bool IsCurrentSource(ParamSource targetSource, int hdmiPort, int mbrIndex)
        {
            using (new CheckTime())
            {
                string targetSourceID = GetSourceIDForSourceManager(targetSource, hdmiPort, mbrIndex);

                if (targetSource == ParamSource.RF || targetSource == ParamSource.TVPlus)
                {
                    if (IsTVSource())
                    {
                        try
                        {
                            using (ServiceData currSvcData = TVServiceManager.GetInstance().GetCurrentServiceData(Profile.Main))
                            {
                                Boolean isRFSource = currSvcData != null && currSvcData.GetChannelType() == ChannelType.Tuner;
                                FSLogger.Info($"targetSource {targetSource} / isRFSource {isRFSource}");
                                if ((isRFSource && targetSource == ParamSource.RF) ||
                                    (!isRFSource && targetSource == ParamSource.TVPlus))
                                {
                                    return true;
                                }
                            }
                        }
                        catch (Exception e)
                        {
                            FSLogger.Error("Can't Check RF / TVPlus channel by TVService " + e.Message);
                        }
                    }
                }
                else
                {
                    string curSourceID;
                    SourceManager.GetInstance().GetCurrentSourceID(out curSourceID);

                    FSLogger.Info($"CUR {curSourceID} == TARGET {targetSourceID}");
                    if (curSourceID == targetSourceID)
                    {
                        return true;
                    }
                }
                return false;
            }
        }

        public static bool IsPVRSupported()
        {
            int isPvrSupport;
            FSConfigAdapter.GetInstance().GetConfigInt(FSConfigAdapter.IntKey.COBA_INT_PVR_SUPPORTED, out isPvrSupport);
            // Any nonzero config value counts as supported.
            return isPvrSupport != 0;
        }

        /*
        * @brief Check the current source list to determine if an USB device is connected.
        * @return bool  : usb device connected(true), no usb device(false)
        */
        public static bool IsUSBDeviceConnected()
        {
            // Scans the current source IDs and stops at the first that starts with "USB". An empty
            // list gives false.
            bool findUSBDevice = false;
            List<string> currSourceList = null;
            SourceManager.GetInstance().GetCurrentList(out currSourceList);
            FSLogger.Debug($"[Cur Source Count] {currSourceList.Count}");

            foreach (string stringSource in currSourceList)
            {
                if (stringSource.StartsWith("USB"))
                {
                    findUSBDevice = true;
                    break;
                }
            }

            return findUSBDevice;
        }

        /// <summary>
        /// For HDMI, AV and COMP the name falls back in order: the user-edited name, then the
        /// detected name, then the MBR activity name (only when the source info exists), then
        /// "Unknown STB". RVU has a fixed name, and any source not listed gives an empty string.
        /// </summary>
        public static string GetLauncherText(ParamSource source, int hdmiPort, int mbrIndex)
        {
            switch (source)
            {
                case ParamSource.RF:
                    return ResourceLiveTV.Text(ResourceLiveTV.TextType.TV_SID_EDEN_LIVE_TV);
                case ParamSource.TVPlus:
                    return ResourceLiveTV.Text(ResourceLiveTV.TextType.TV_SID_QUAVILOR_TV_PLUS);
                case ParamSource.HDMI:
                case ParamSource.AV:
                case ParamSource.COMP:
                    {
                        SourceInfo sourceInfo = null;
                        SourceManager.GetInstance().GetSourceInfo(GetSourceIDForSourceManager(source, hdmiPort, mbrIndex), out sourceInfo);
                        string result = sourceInfo?.EditName ?? sourceInfo?.DetectedName;
                        if (result == null && sourceInfo != null)
                        {
                            result = MbrManager.GetInstance().GetActivityName(sourceInfo.SourceType, mbrIndex);
                        }
                        if (result == null)
                        {
                            result = "Unknown STB";
                        }
                        FSLogger.Error($"[STB Name] {source} {hdmiPort} / {mbrIndex} => '{result}'");
                        return result;
                    }
                case ParamSource.RVU:
                    return "DirecTV";
                default:
                    return "";
            }
        }

        /// <summary>
        /// RF and TVPlus return resource key strings, not resolved text. HDMI, RVU, AV and COMP
        /// reuse the launcher text, so RVU gives "DirecTV". Any other source gives null.
        /// </summary>
        public static string GetVoiceName(ParamSource source, int hdmiPort, int mbrIndex)
        {
            switch (source)
            {
                case ParamSource.RF:
                    return "TV_SID_CATEGORY_LIVE_TV";
                case ParamSource.TVPlus:
                    return "TV_SID_QUAVILOR_TV_PLUS";
                case ParamSource.HDMI:
                case ParamSource.RVU: // FALL THROUGH
                case ParamSource.AV:
                case ParamSource.COMP:
                    return GetLauncherText(source, hdmiPort, mbrIndex);
                default:
                    return null;
            }
        }

        public static string GetChannelNameByTVService(string serviceID)
        {
            // Returns the color-remote caption with NUL characters trimmed from both ends, or null
            // when no service data is found for the ID.
            ServiceData data = Singleton<TVServiceManager>.GetInstance().GetServiceData(serviceID);
            if (data != null)
                return ((string)data.Get(ServiceDataTag.ColorRemoteChannelCaption)).Trim('\0');
            return null;
        }

        public static string GetChannelNameBySLive(SourceType source, int major, int minor)
        {
            // Looks up the SLive MSO channel by a "major-minor" key; for example, 7 and 1 give
            // "7-1". Returns null when there is no entry.
            SLiveChannelInfo name = Singleton<SLiveManager>.GetInstance().GetMsoChannelInfo(source, $"{major}-{minor}");
            return name?.ChannelName;
        }

        /// <summary>
        /// Returns default(ClassType) for null input or when a JsonException is thrown and logged.
        /// That default is null for reference types and zero values for value types. Exception
        /// types other than JsonException are not caught.
        /// </summary>
        public static ClassType DeserializeJson<ClassType>(string json)
        {
            if (json != null)
            {
                try
                {
                    return JsonConvert.DeserializeObject<ClassType>(json);
                }
                catch (JsonException e)
                {
                    FSLogger.Error(e.Message ?? "");
                    FSLogger.Error("Failed to deserialize '" + json + "'");
                }
            }
            return default(ClassType);
        }

        /// <summary>
        /// Parses the whole input as a string-to-string dictionary and returns the value for key.
        /// It returns null for null input, a missing key, or a JsonException, which is logged at
        /// debug level.
        /// </summary>
        public static string GetJsonValue(string json, string key)
        {
            if (json != null)
            {
                try
                {
                    var dict= JsonConvert.DeserializeObject<Dictionary<string, string>>(json);
                    if (dict?.ContainsKey(key) ?? false)
                    {
                        return dict[key];
                    }
                }
                catch (JsonException e)
                {
                    FSLogger.Debug("Json could not be deserialized: " + json);
                    FSLogger.Debug(e.Message);
                }
            }
            return null;
        }

        /// <summary>
        /// Maps a source kind to SourceType, with HDMI ports converted by SourceTypeConverter.
        /// TVPlus and any other unlisted source give Undefined.
        /// </summary>
        public static SourceType GetSourceType(ParamSource source, int hdmiPort = 0)
        {
            switch (source)
            {
                case ParamSource.RF:
                    return SourceType.TV;
                case ParamSource.AV:
                    return SourceType.AV1;
                case ParamSource.COMP:
                    return SourceType.COMP1;
                case ParamSource.HDMI:
                    return SourceTypeConverter.GetHdmiSourceType(hdmiPort);
                case ParamSource.RVU:
                    return SourceType.RVU;
                default:
                    return SourceType.Undefined;
            }
        }

        /// <summary>
        /// "-" takes precedence over "."; a separator at index 0 is not treated as one. For
        /// example, "11-3" gives 11 and 3, "7.2" gives 7 and 2, and "15" gives 15 and 0. "-5" falls
        /// through to the plain parse and gives -5 and 0. A null or unparsable string is caught,
        /// logged, and gives 0 and 0. Only the plain branch parses with the default number style
        /// and current culture.
        /// </summary>
        public static void DecodeChToMajorMinor(string chNumber, out int major, out int minor)
        {
            try
            {
                int divChIndex = chNumber.IndexOf("-", global::System.StringComparison.InvariantCulture);
                int divChIndex2 = chNumber.IndexOf(".", global::System.StringComparison.InvariantCulture);

                if (divChIndex > 0)
                {
                    major = int.Parse(chNumber.Substring(0, divChIndex), NumberStyles.Any, CultureInfo.InvariantCulture);
                    minor = int.Parse(chNumber.Substring(divChIndex + 1), NumberStyles.Any, CultureInfo.InvariantCulture);
                }
                else if (divChIndex2 > 0)
                {
                    major = int.Parse(chNumber.Substring(0, divChIndex2), NumberStyles.Any, CultureInfo.InvariantCulture);
                    minor = int.Parse(chNumber.Substring(divChIndex2 + 1), NumberStyles.Any, CultureInfo.InvariantCulture);
                }
                else
                {
                    major = int.Parse(chNumber);
                    minor = 0;
                }
            }
            catch (Exception e)
            {
                FSLogger.Error(e);
                major = 0;
                minor = 0;
            }

            FSLogger.Debug($"chNumber[{chNumber}] --> major[{major}], minor[{minor}]");
        }

    }

    /// <summary>
    /// Field-only data holders with null or zero defaults. Newtonsoft-based DeserializeJson can
    /// fill public fields by name, and fields missing from the input keep these defaults.
    /// </summary>
    public class ContextAwareResult
    {
        public string Model = null;
        public string Status = null;
        public List<ContextAwareChannel> ChList = null;
    }

    public class ContextAwareChannel
    {
        public int ChMajor = 0;
        public int ChMinor = 0;
        public string ChName = null;
        public int IsDigital = 0;
        public string ServiceID = null;
        public string Source = null;
        public string SrcType = null;
    }
}
