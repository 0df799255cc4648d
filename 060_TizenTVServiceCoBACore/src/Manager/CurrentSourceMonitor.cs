/*
 * Tracks whether one configured input source, parsed from a source ID such as "HDMI1/2", is the
 * one currently shown on screen. The constructor subscribes to three config string keys and a Vdb
 * key, and each relevant change starts a new thread running CurrentSourceCheckThread. That thread
 * takes lockForCurrentSource, runs Process and posts the result to the listener through
 * FSEventManager. Process first compares the fullscreen app ID with the interest and additional
 * app IDs, and reads current_source only when the app ID alone does not settle it. The result goes
 * to IsCurrent and to the shared CurrentSourceInfo status, whose per-type counts also drive HDMI
 * matching and the Vdb refresh. Dispose undoes the subscriptions and removes the source from
 * CurrentSourceInfo.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using Newtonsoft.Json.Linq;
using System.Runtime.CompilerServices;
using Tizen.TV.Service.CoBA.Common;

namespace Tizen.TV.Service.CoBA.Core.Manager
{
    /// <summary>
    /// Current source status monitoring class
    /// </summary>
    internal sealed class CurrentSourceMonitor : CurrentSourceInfo, IAdditionalConfigStrListener, IDisposable, IChangeValue
    {
        #region Variable

        private const string VCONF_FULLSCREEN_APPID = "memory/appfw/current_fullscreen_appid";
        private const string VCONF_LAST_SERVICE = "memory/volt/last_service";
        private const string VCONF_CURRENT_SOURCE = "memory/eden/source/current_source";
        /// <summary>
        /// Pseudo-key passed to OnChange by Refresh, so that a manual refresh takes the same
        /// unconditional check path as the last_service and current_source changes.
        /// </summary>
        private const string REQUEST_TO_REFRESH = "refresh";
        /// <summary>
        /// How long a check thread waits for the lock before it gives up and is dropped.
        /// </summary>
        private const int TIME_1SEC_TO_MSEC = 1000;
        /// <summary>
        /// Limit given to FSTimeoutCall for the TV service and Mbr queries.
        /// </summary>
        private const int TIMEOUT_MSEC = 5000;
        private const string VDB_CUSTOM_REFRESH = "refresh_CurrentSourceMonitor";

        /// <summary>
        /// Keeps only the final path segment of the caller's file path, split on either slash, so
        /// "src/Manager/Foo.cs" becomes "Foo.cs". A null or empty value leaves the previous name in
        /// place. The value is used only in log text.
        /// </summary>
        public string Caller
        {
            get { return caller; }
            private set
            {
                if (!string.IsNullOrEmpty(value))
                {
                    caller = value.Split(new char[] { '\\', '/' }).Last();
                }
            }
        }
        /// <summary>
        /// Stays null until SetInterestInformation accepts a valid source ID and app list; most
        /// methods dereference it.
        /// </summary>
        private Source interestSource = null;
        private List<string> interestAppIDs = new List<string>();
        /// <summary>
        /// Extra app IDs that make CheckInterestAPPIDs go on to the current_source comparison; null
        /// means none.
        /// </summary>
        private List<string> additionalAppIDs = null;
        /// <summary>
        /// A fullscreen change to one of these app IDs does not start a check, because
        /// current_source may still show the previous value at that moment.
        /// </summary>
        private static readonly List<string> currentSourceMonitorBlackList = new List<string>()
        {
            "com.quavilor.tv.daldatra"
        };

        /// <summary>
        /// Serializes check threads and guards listener, so Dispose clearing it cannot overlap a
        /// notification.
        /// </summary>
        private object lockForCurrentSource = new object();
        private ICurrentSource listener = null;
        private string caller = null;
        public bool IsCurrent { get; private set; } = false;
        /// <summary>
        /// Set only by CheckCurrentSource for TV-SERVICE with last_service "vc-service". It is
        /// reset at the start of each Process and selects Status.VC over Status.CURRENT.
        /// </summary>
        private bool isVCService = false;

        #endregion

        /// <summary>
        /// Order matters: the interest source must be set before CurrentSourceInfo.Add reads its
        /// SourceID, and subscriptions come last because OnChange dereferences interestSource.
        /// </summary>
        public CurrentSourceMonitor(string sourceID, List<string> appIDs, ICurrentSource listener, [CallerFilePath] string filepath = null)
        {
            Caller = filepath;
            // A null listener is only logged; construction continues, and notifications are then
            // skipped through the null-conditional call.
            if (listener == null)
            {
                FSLogger.Exception(new Exception($"[{interestSource?.Type}] listener cannot be NULL (from:{Caller}|{sourceID})"));
            }
            this.listener = listener;
            SetInterestInformation(sourceID, appIDs);
            
            CurrentSourceInfo.Add(interestSource.SourceID);

            FSConfigAdapter.GetInstance().RegisterConfigStrChanged(VCONF_FULLSCREEN_APPID, this);
            FSConfigAdapter.GetInstance().RegisterConfigStrChanged(VCONF_LAST_SERVICE, this);
            FSConfigAdapter.GetInstance().RegisterConfigStrChanged(VCONF_CURRENT_SOURCE, this);
            Vdb.GetInstance().RegisterListener(VDB_CUSTOM_REFRESH, this);
        }

        ~CurrentSourceMonitor()
        {
        }
        /// <summary>
        /// Subscriptions are removed before the listener is cleared under the lock. A notification
        /// already queued then either runs before the clear or sees null.
        /// </summary>
        public void Dispose()
        {
            FSLogger.Debug($"[{interestSource.SourceID}]");
            Vdb.GetInstance().UnregisterListener(VDB_CUSTOM_REFRESH, this);
            FSConfigAdapter.GetInstance().UnregisterConfigStrChanged(VCONF_FULLSCREEN_APPID, this);
            FSConfigAdapter.GetInstance().UnregisterConfigStrChanged(VCONF_LAST_SERVICE, this);
            FSConfigAdapter.GetInstance().UnregisterConfigStrChanged(VCONF_CURRENT_SOURCE, this);

            lock (lockForCurrentSource)
            {
                listener = null;
            }
            CurrentSourceInfo.Remove(interestSource.SourceID);
        }

        #region Public method

        /// <summary>
        /// Set the information to be monitored
        /// </summary>
        /// <param name="sourceID">source ID what you want to monitor</param>
        /// <param name="appIDs">AppID list corresponding to source</param>
        public void SetInterestInformation(string sourceID, List<string> appIDs)
        {
            // Invalid input is logged and ignored, so any earlier interest source and app list
            // stay in effect.
            if (string.IsNullOrEmpty(sourceID) || appIDs == null || appIDs.Count <= 0)
            {
                FSLogger.Exception(new Exception($"Invalid type or appIDs!!!"));
                return;
            }
            FSLogger.Debug($"[{sourceID}] Interest Source");
            foreach (string appID in appIDs)
            {
                FSLogger.Debug($"[{sourceID}]  APP ID: {appID}");
            }

            this.interestSource = new Source(sourceID);
            // The caller's list is stored by reference, so later changes to it affect matching.
            this.interestAppIDs = appIDs;
        }

        /// <summary>
        /// Update SourceID
        /// </summary>
        /// <param name="sourceID"></param>
        public void UpdateInterestSourceID(string sourceID)
        {
            if (!string.IsNullOrEmpty(sourceID) && interestSource != null)
            {
                FSLogger.Info($"Update InterestSourceID - Old : [{interestSource.SourceID}] -> New : [{sourceID}]");

                CurrentSourceInfo.Remove(interestSource.SourceID);
                this.interestSource.UpdateSourceID(sourceID);
                CurrentSourceInfo.Add(interestSource.SourceID);
            }
        }

        /// <summary>
        /// Set an additional AppID as necessary.
        /// This additional AppID will be considered as the current source.
        /// </summary>
        /// <param name="appIDs">application ID except main source application ID</param>
        public void SetAdditionalAppIDs(List<string> appIDs)
        {
            // Null or empty input is logged and leaves the previous additional list unchanged.
            if (appIDs == null || appIDs.Count <= 0)
            {
                FSLogger.Exception(new Exception($"[{interestSource.SourceID}] Wrong Addition appIDs!!!"));
                return;
            }
            FSLogger.Debug($"[{interestSource.SourceID}] Interest Source");
            foreach (string appID in appIDs)
            {
                FSLogger.Debug($"[{interestSource.SourceID}]  Addition APP ID: {appID}");
            }

            this.additionalAppIDs = appIDs;
        }

        /// <summary>
        /// Reconfirmation if it is current source
        /// It is used when monitoring on and off.
        /// </summary>
        public void Refresh()
        {
            OnChange(REQUEST_TO_REFRESH, "");
        }

        /// <summary>
        /// Every trigger starts its own thread, so the caller returns at once. Overlapping threads
        /// are settled by the timed lock in CurrentSourceCheckThread.
        /// </summary>
        public void OnChange(string key, string changedValue)
        {
            FSLogger.Debug($"[{interestSource.Type}] Changed: {key}|{changedValue}");
            switch (key)
            {
                case REQUEST_TO_REFRESH:
                case VCONF_LAST_SERVICE:
                case VCONF_CURRENT_SOURCE:
                    // Process without criteria
                    new Thread(() => CurrentSourceCheckThread()).Start();
                    break;

                // An empty value or a blacklisted app ID starts no check.
                case VCONF_FULLSCREEN_APPID:
                    // blacklist application may not change current_source in vconf yet, so to emargency.
                    if (!string.IsNullOrEmpty(changedValue) &&
                        !currentSourceMonitorBlackList.Contains(changedValue))
                    {
                        new Thread(() => CurrentSourceCheckThread()).Start();
                    }
                    break;
            }
        }

        #endregion

        #region Private method

        private void CurrentSourceCheckThread()
        {
            // A check that cannot get the lock within one second is dropped with a log entry, not
            // queued. A run already holding the lock will publish a fresh result anyway.
            if (Monitor.TryEnter(lockForCurrentSource, TimeSpan.FromMilliseconds(TIME_1SEC_TO_MSEC)))
            {
                try
                {
                    using (new CheckTime($"[{interestSource.Type}] Caller: {Caller}|{interestSource.SourceID}"))
                    {
                        Process();
                        // The callback takes the same lock before calling the listener, so it
                        // cannot interleave with Dispose setting listener to null.
                        FSEventManager.Send((FSEventManager.Object o) =>
                        {
                            lock (lockForCurrentSource)
                            {
                                listener?.OnCurrentSourceChanged(IsCurrent);
                            }
                        }, new FSEventManager.Object(null));

                        FSLogger.Info($"Caller: [{Caller}|{interestSource.SourceID}] isCurrent : {IsCurrent}");
                    }
                }
                catch (Exception ex)
                {
                    FSLogger.Error($"[{interestSource.Type}] Exception: {ex}");
                }
                finally
                {
                    Monitor.Exit(lockForCurrentSource);
                }
            }
            else
            {
                FSLogger.Error($"[{interestSource.Type}] Already processing...");
            }
        }

        /// <summary>
        /// The result defaults to false, so an exception or an unrecognised state reports
        /// not-current. Example: the fullscreen app is in the interest list and the type is
        /// HDMIPBP, so the out value is true, the return is false, current_source is never read,
        /// and the status becomes CURRENT.
        /// </summary>
        private void Process()
        {
            var isCurrent = false;
            isVCService = false;

            try
            {
                // The out value is a direct answer from the app ID check. The return value says
                // whether current_source must be compared as well.
                var isFound = CheckInterestAPPIDs(out isCurrent);
                FSLogger.Debug($"[{interestSource.Type}] {isCurrent}");

                if (isFound)
                {
                    isCurrent = CheckCurrentSource();
                }
            }
            catch (Exception ex)
            {
                FSLogger.Error($"[{interestSource.Type}] Exception: {ex}");
            }

            //Save the value of monitoring current source.
            IsCurrent = isCurrent;

            //Save the status of source.
            CurrentSourceInfo.Update(interestSource.SourceID, isCurrent ? isVCService ? CurrentSourceInfo.Status.VC : CurrentSourceInfo.Status.CURRENT : CurrentSourceInfo.Status.UNCURRENT);
        }

        /// <summary>
        /// There are four outcomes. Fullscreen app in the interest list with no further check
        /// needed: out true, return false. In the interest list with a further check needed: out
        /// false, return true. Only in the additional list: out false, return true. In neither
        /// list: both false. The interest list is checked first.
        /// </summary>
        private bool CheckInterestAPPIDs(out bool found)
        {
            string fullscreenAppID;
            found = false;

            FSConfigAdapter.GetInstance().GetConfigStr(VCONF_FULLSCREEN_APPID, out fullscreenAppID);
            if (interestAppIDs.Any(id => id == fullscreenAppID))
            {
                if (!NeedToCheckMore())
                {
                    // no units that require additional confirmation of APP ID (i.e. hdmi)
                    found = true;
                    return false; // no need to compare
                }
            }
            else
            {
                if (additionalAppIDs != null && additionalAppIDs.Any(id => id == fullscreenAppID))
                {
                    return true;
                }
                FSLogger.Debug($"[{interestSource.Type}] NONE --- {fullscreenAppID}");
                return false;
            }
            return true;
        }
    
        /// <summary>
        /// Undefined, HDMIPBP and REMOTEWORKSPACE sources are decided from the fullscreen app ID
        /// alone; every other type also compares current_source.
        /// </summary>
        private bool NeedToCheckMore()
        {
            switch (interestSource.Type)
            {
                case SourceType.Undefined:
                case SourceType.HDMIPBP:
                case SourceType.REMOTEWORKSPACE:
                    return false;
            }
            return true;
        }

        /// <summary>
        /// True only when last_service is exactly "vc-service" and the interest source type is TV.
        /// </summary>
        private bool CheckLastService()
        {
            FSLogger.Debug($"[{interestSource.Type}] check last_service");
            string last_service;

            FSConfigAdapter.GetInstance().GetConfigStr(VCONF_LAST_SERVICE, out last_service);
            return last_service == "vc-service" && interestSource.Type == SourceType.TV;
        }

        /// <summary>
        /// current_source is either a JSON object, which gives source_type, uuid, mount_path for
        /// USB and address_number for PTP, or a bare name such as "hdmi1", which is uppercased. Any
        /// exception, including a JSON parse failure, yields false.
        /// </summary>
        private bool CheckCurrentSource()
        {
            FSLogger.Debug($"[{interestSource.Type}] check current_source");
            var isCurrentSource = false;
            try
            {
                string currentSource;
                FSConfigAdapter.GetInstance().GetConfigStr(VCONF_CURRENT_SOURCE, out currentSource);

                string sourceString = null;
                string uuid = null;
                string mountPath = null;
                string portNumber = null;
                SourceType sourceType = SourceType.Undefined;

                // A null config value throws here and is caught below, giving false.
                if (currentSource.StartsWith("{"))
                {
                    var json = JObject.Parse(currentSource);
                    sourceString = json["source_type"]?.ToString().ToUpperInvariant();
                    uuid = json["uuid"]?.ToString();

                    if (sourceString == "USB")
                        mountPath = json["mount_path"]?.ToString();

                    if (sourceString == "PTP")
                        portNumber = json["address_number"]?.ToString();
                }
                else // if external app uses only "hdmi1"/"tv-dvb" format.
                {
                    sourceString = currentSource.ToUpperInvariant();
                }

                FSLogger.Debug($"" +
                    $"[{interestSource.Type}]" +
                    $" Current:{sourceString}|{uuid}|{mountPath}|{portNumber}" +
                    $" Interest:{interestSource.Type}|{interestSource.UID}");
                    
                switch (sourceString)
                {
                    // A vc-service last_service takes priority. Otherwise the type comes from the
                    // uuid, or from the TV service when the uuid is empty, and is then matched by
                    // type.
                    case "TV-SERVICE":
                        if (CheckLastService())
                        {
                            isCurrentSource = true;
                            isVCService = true;
                        }
                        else if (GetSourceTypeFromUUID(uuid, out sourceType))
                            isCurrentSource = CheckCurrentSourceWithSourceType(sourceType);
                        else
                            isCurrentSource = false;
                        break;

                    // Both type and uuid must equal the interest type and UID.
                    case "DLNA":
                    case "USBCAM":
                        sourceType = (SourceType)Enum.Parse(typeof(SourceType), sourceString, true);
                        isCurrentSource = 
                            interestSource.Type == sourceType ?
                            interestSource.UID == uuid 
                            : false;
                        break;

                    // For PTP the interest UID is compared with address_number instead of uuid.
                    case "PTP":
                        sourceType = (SourceType)Enum.Parse(typeof(SourceType), sourceString, true);
                        isCurrentSource =
                            interestSource.Type == sourceType ?
                            interestSource.UID == portNumber
                            : false;
                        break;

                    // The uuid is preferred and mount_path is used only when uuid is absent.
                    // Example: interest "USB/abc" has UID "abc" and matches uuid "abc", or a
                    // missing uuid with mount_path "abc".
                    case "USB":
                        sourceType = (SourceType)Enum.Parse(typeof(SourceType), sourceString, true);
                        isCurrentSource =
                            interestSource.Type == sourceType && interestSource.UID == (uuid ?? mountPath) ;
                        break;

                    // Matches on type alone; no UID is compared.
                    case "REMOTEWORKSPACE":
                        sourceType = (SourceType)Enum.Parse(typeof(SourceType), sourceString, true);
                        isCurrentSource = interestSource.Type == sourceType;
                        break;

                    // Covers bare names such as "HDMI2", which parse case-insensitively to a
                    // SourceType and go to the type rules. A name that does not parse stays
                    // not-current.
                    default:
                        if (Enum.TryParse(sourceString, true, out sourceType))
                            isCurrentSource = CheckCurrentSourceWithSourceType(sourceType);
                        break;
                }
            }
            catch (Exception ex)
            {
                FSLogger.Error($"[{interestSource.Type}] Exception: {ex}");
            }

            return isCurrentSource;
        }

        /// <summary>
        /// An empty uuid means asking the TV service for the main profile's current source.
        /// Otherwise the "SOURCE_TYPE_" prefix is stripped before parsing, so "SOURCE_TYPE_HDMI1"
        /// gives HDMI1. Returns true unless the type is still Undefined.
        /// </summary>
        private bool GetSourceTypeFromUUID(string uuid, out SourceType sourceType)
        {
            sourceType = SourceType.Undefined;
            try
            {
                if (string.IsNullOrEmpty(uuid))
                {
                    // read from TVS
                    int result = 0;
                    // Starts at -1 and result at 0, so a delegate that never assigns them leads to
                    // the error branch.
                    Tizen.TV.Broadcast.TVService.Types.Source source = (Tizen.TV.Broadcast.TVService.Types.Source)(-1);
                    FSTimeoutCall.Run(((object o) =>
                    {
                        using(var sourceControl = Tizen.TV.Broadcast.TVService.TVServiceAPI.Instance().CreateSourceControl(Tizen.TV.Broadcast.TVService.Types.Profile.MAIN, 0))
                        {
                            result = sourceControl.GetCurrentSourceInfo(ref source);
                        }
                    }), null, TIMEOUT_MSEC);
                    // Only a result of 1 is accepted. The returned numeric source value is then
                    // cast straight to SourceType.
                    if (result != 1)
                    {
                        FSLogger.Error($"[{interestSource.Type}] Cannot get current source type from GetCurrentSourceInfo!!! result : {result}");
                    }
                    else
                    {
                        sourceType = (SourceType)source;
                        FSLogger.Debug($"[{interestSource.Type}] SourceType from TVS: {sourceType}");
                    }
                }
                else
                {
                    var pureUUID = uuid.Replace("SOURCE_TYPE_", "");
                    sourceType = (SourceType)Enum.Parse(typeof(SourceType), pureUUID, true);
                    FSLogger.Debug($"[{interestSource.Type}] SourceType from UUID: {sourceType}");
                }
            }
            catch (Exception ex)
            {
                FSLogger.Error($"[{interestSource.Type}] Exception: {ex}");
            }

            return (sourceType != SourceType.Undefined);
        }

        /// <summary>
        /// The TV, AV and component types match on type alone. HDMI types also need the connection
        /// count or the Mbr activity index. Any other type returns false.
        /// </summary>
        private bool CheckCurrentSourceWithSourceType(SourceType sourceType)
        {
            FSLogger.Debug($"" +
                $"[{interestSource.Type}]" +
                $" Current:{sourceType}" +
                $" Interest:{interestSource.Type}|{interestSource.UID}");
            switch (sourceType)
            {
                case SourceType.TV:
                case SourceType.AV1:
                case SourceType.AV2:
                case SourceType.AV3:
                case SourceType.COMP1:
                case SourceType.COMP2:
                case SourceType.COMP3:
                    if (interestSource.Type == sourceType)
                        return true;
                    break;

                case SourceType.HDMI1:
                case SourceType.HDMI2:
                case SourceType.HDMI3:
                case SourceType.HDMI4:
                case SourceType.HDMI5:
                case SourceType.HDMI6:
                    // The reason for dividing is to distinguish whether only one HDMI is connected or multiple HDMIs are connected.
                    // If only one HDMI is connected, uuid is not required for interest source. In other case, uuid is required.

                    if (interestSource.Type != sourceType)
                    {
                        return false;
                    }
                    // With no UID and a CurrentSourceInfo count of exactly one for this HDMI type,
                    // the type match is enough. Otherwise the Mbr activity index decides.
                    int hdmiCount = CurrentSourceInfo.GetCount(sourceType);
                    FSLogger.Debug($"[{sourceType}] count:{hdmiCount}");
                    if (string.IsNullOrEmpty(interestSource.UID))
                    {
                        if (hdmiCount == 1)
                        {
                            return true;
                        }
                    }
                    // Get Current Activity index
                    int curActivityIdx = GetMbrCurrentActivityIndex();

                    // -2 is the default GetMbrCurrentActivityIndex returns when its delegate does
                    // not assign a value; a monitor without a UID accepts that case.
                    if (string.IsNullOrEmpty(interestSource.UID) && curActivityIdx == -2)
                    {
                        return true;
                    }

                    // The UID is read as an activity index, so "HDMI1/0" matches when Mbr reports
                    // index 0. A non-numeric UID never matches here.
                    if (curActivityIdx >= 0)
                    {
                        if (int.TryParse(interestSource.UID, out int activityIndex))
                        {
                            if (activityIndex == curActivityIdx)
                            {
                                return true;
                            }
                        }
                    }
                    break;
            }
            return false;
        }

        /// <summary>
        /// Returns -2 unless the Mbr call assigns a value within the timeout call.
        /// </summary>
        private int GetMbrCurrentActivityIndex()
        {
            int activityIndex = -2;
            FSTimeoutCall.Run(((object o) =>
            {
                activityIndex = (int)Tizen.TV.System.Mbr.Mbr.GetActivityIndex();
            }), null, TIMEOUT_MSEC);
            FSLogger.Debug($"[{interestSource.SourceID}] CurrentActivityIndex:{activityIndex}");
            return activityIndex;
        }
        
        /// <summary>
        /// Vdb string and integer key changes are not used by this monitor.
        /// </summary>
        public void OnChangeValue(Vdb.StringKey key, string value)
        {
        }

        public void OnChangeValue(Vdb.IntegerKey key, int value)
        {
        }

        /// <summary>
        /// The Vdb refresh key re-checks only when CurrentSourceInfo reports at least two sources
        /// of this type, such as two HDMI1 monitors told apart by activity index.
        /// </summary>
        public void OnChangeValue(string key, object value)
        {
            if (key == VDB_CUSTOM_REFRESH)
            {
                int sameSourceCount = CurrentSourceInfo.GetCount(interestSource.Type);
                FSLogger.Debug($"[{interestSource.SourceID}] same:{sameSourceCount}");
                if (sameSourceCount >= 2)
                {
                    Refresh();
                }
            }
        }

        #endregion

        #region Nested class

        /// <summary>
        /// Source information class
        /// </summary>
        private class Source
        {
            public SourceType Type { get; private set; } = SourceType.Undefined;
            public string UID { get; private set; } = null;
            public string SourceID { get; private set; } = null;

            public Source(string sourceID)
            {
                UpdateSourceID(sourceID);
            }

            /// <summary>
            /// Splits at the first '/': "HDMI1/2" gives type HDMI1 and UID "2", and with no '/' the
            /// UID is null. "TVPLUS" is treated as TV. Parsing ignores case, and an unknown name
            /// gives Undefined with a logged exception.
            /// </summary>
            public void UpdateSourceID(string sourceID)
            {
                this.SourceID = sourceID;
                var delimeterIndex = sourceID.IndexOf('/');

                string sourceIDPart = sourceID;
                if (delimeterIndex != -1)
                {
                    sourceIDPart = sourceID.Substring(0, delimeterIndex);
                    this.UID = sourceID.Substring(delimeterIndex + 1);
                }
                else
                {
                    this.UID = null;
                }

                if (sourceIDPart.Equals("TVPLUS"))
                {
                    sourceIDPart = "TV";
                }

                if (Enum.TryParse(sourceIDPart, true, out SourceType type))
                {
                    this.Type = type;
                }
                else
                {
                    Type = SourceType.Undefined;
                    FSLogger.Exception(new Exception($"Unsupported SourceType: " + sourceIDPart));
                }

                FSLogger.Debug($"[{Type}] Source Info : {SourceID}|{Type}|{UID}");
            }

            /// <summary>
            /// Gives "HDMI1" when there is no UID and "HDMI1/2" when there is one.
            /// </summary>
            public override string ToString()
            {
                if (string.IsNullOrEmpty(UID))
                {
                    return $"{Type}";
                }
                return $"{Type}/{UID}";
            }
        }
        #endregion
    }
}
