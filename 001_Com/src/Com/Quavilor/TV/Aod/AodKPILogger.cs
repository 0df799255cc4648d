/*
 * Gathers AOD (Always On Display) usage data and forwards it to AodKPIManager as KPI events. BPI
 * events arrive through OnBPIEvent and are handled in OnBPIEventOnMainThread: ONTimerEvent starts
 * the content play timer, ShowFinished sends a content-in record, and Hide sends play time and a
 * content-out record. The content-in record is built one of three ways, chosen by the launch flags
 * that callers set beforehand. Category, content and photo flags come from SetAodContent, either
 * set directly or read back from stored config. Setting changes go to OnChangeAodSettingData,
 * which maps each key to its own KPI call.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Tizen.TV.Logger;
using Tizen.Applications;
using Tizen.TV.System.Manager;
using System.Text;
using Tizen.TV.System;
using Newtonsoft.Json.Linq;
using Tizen.TV.Service.CoBA.Common;
using Tizen.TV.Service.CoBA.BPI;
using Tizen.TV.Service.CoBA.Core.Manager;
using Tizen.Tv.App.Aod.Manager;
using Tizen.Tv.App.Aod.Util;

namespace Com.Quavilor.TV.Aod
{
    /// <summary>
    /// Singleton that listens for BPI events and holds the state of the AOD session between the
    /// show and hide events.
    /// </summary>
    public sealed class AodKPILogger : Singleton<AodKPILogger>, OnBPIListener
    {
        #region variable
        /// <summary>
        /// The 1970 value marks "timer never started"; OnChangeAodContent checks for a year before
        /// 2020 and logs an error.
        /// </summary>
        private DateTime startAodContentTime = new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc);
        /// <summary>
        /// Tick count taken by StartAodContentTimer; OnChangeAodContent subtracts it from the
        /// current tick count to get play time.
        /// </summary>
        private int startAodContentTick = 0;
        /// <summary>
        /// Stays null until a content-in path or SetCurrentOrientationMode sets it, and
        /// SendContentOut sends nothing while it is null.
        /// </summary>
        private string currentOrientationMode = null;
        private string categoryId = null;
        private string contentId = null;
        /// <summary>
        /// currentApp and currentSource go into the content-in record; "none" is the value used
        /// when no app or source applies.
        /// </summary>
        private string currentApp = "none";
        private string currentSource = "none";
        private string nextPower = null;
        private string accessPoint = null;
        /// <summary>
        /// Holds the last full id passed to SetAodContent, in its raw category@content form.
        /// </summary>
        private string lastFocusContentId = null;
        /// <summary>
        /// These four values are "n"/"y" style flags; SetAodContent resets them to "n" each time it
        /// parses a content id, then sets them.
        /// </summary>
        private string photofrom = "n";
        private string filter = "n";
        private string auto_layout = "n";
        private string slide_show = "n";
        /// <summary>
        /// The fullscreen app id read on Hide, used by the next SendContentInBy to spot a
        /// screen-mirroring launch.
        /// </summary>
        private string prevFullScreenApp = null;
        /// <summary>
        /// Running total for this instance, so each send carries the count so far, not a delta.
        /// </summary>
        private long rotationCount = 0;
        /// <summary>
        /// Setting key fragments matched with Contains in OnChangeAodSettingData; AUTO_BRIGHTNESS
        /// also contains BRIGHTNESS, so the order of checks matters.
        /// </summary>
        private const string AUTO_BRIGHTNESS = "auto_brightness";
        private const string BRIGHTNESS = "brightness";
        private const string AUTO_AMBIENT = "auto_ambient";
        private const string OVERLAID_INFO = "overlaid_info";
        private const string OFF_TIMER = "off_timer";
        private const string AUTO_BT_CONNECTION_LIST = "auto_bt_connection_list";
        private const string PORTRAIT = "Portrait";
        private const string PORTLANMD_PHOTO = "photo";
        private const string USER_PHOTO_CATEGORIES = "_userPhotoMono";
        private const string USER_PHOTO_AUTOLAYOUT = "_userPhotoAutoLayout";
        private const string USER_PHOTO_SLIDESHOW = "_userPhotoSlideShow";
        private const string USER_PHOTO_FILTER = "_userPhotoFilter";
        /// <summary>
        /// Launch flags picked up by the next ShowFinished and cleared on Hide, so each flag covers
        /// one show.
        /// </summary>
        private bool launchedByMobile = false;
        private bool launchedByPowerOn = false;
        #endregion

        #region Constructor
        private AodKPILogger()
        {
            using (new CheckTime(nameof(AodKPILogger)))
            {
                FSLogger.Debug();
                // Registers this instance with the BPI factory so that OnBPIEvent receives events
                // from this point on.
                BPIFactory.GetInstance().RegisterEvent(this);
            }
        }
        #endregion

        #region public fuction
        void OnBPIListener.OnBPIEvent(BPIEvent e)
        {
            FSLogger.Debug("AodKPILogger OnBPIListener");
            // Does no work here: it passes FSEventManager.Send a delegate that calls
            // OnBPIEventOnMainThread with the event.
            FSEventManager.Send(o => { OnBPIEventOnMainThread(e); });
        }
        private void OnBPIEventOnMainThread(BPIEvent e)
        {
            FSLogger.Debug($"[Event Received] {e}");
            switch (e)
            {
                case BPIEvent.ONTimerEvent:
                    // Records the start time and tick count of the content now shown;
                    // OnChangeAodContent measures play time from these.
                    StartAodContentTimer();
                    break;
                case BPIEvent.ShowFinished:
                    FSLogger.Debug("ShowFinished");
                    // Power-on is checked before mobile, so if both flags are set the power-on
                    // record wins.
                    if (IsLaunchedByPowerOn())
                    {
                        SendContentInByPowerOn();
                    }
                    else if (IsLaunchedByMobile())
                    {
                        SendContentInByMobile();
                    }
                    else
                    {
                        SendContentInBy();
                    }
                    break;
                case BPIEvent.Hide:
                    FSLogger.Debug("Hide");
                    // Order matters: the flags are cleared for the next show, play time is flushed
                    // for the current content, content-out is sent, and only then is the
                    // fullscreen app id read for the next SendContentInBy.
                    SetLaunchedByMobile(false);
                    SetLaunchedByPowerOn(false);
                    OnChangeAodContent();
                    SendContentOut();
                    SetPrevFullscreenAppId();
                    break;
                // These events are received but cause no KPI records.
                case BPIEvent.OrientationChanged:
                    break;
                case BPIEvent.CloseRequest:
                    break;
                case BPIEvent.ONSourceChanged:
                    break;
                case BPIEvent.ONLanguageChanged:
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// Logs the flag on every read and every write.
        /// </summary>
        public bool IsLaunchedByMobile()
        {
            FSLogger.Info($"result : {launchedByMobile}");
            return launchedByMobile;
        }

        public void SetLaunchedByMobile(bool bymobile)
        {
            FSLogger.Info($"result : {bymobile}");
            launchedByMobile = bymobile;
        }

        public bool IsLaunchedByPowerOn()
        {
            FSLogger.Info($"result : {launchedByPowerOn}");
            return launchedByPowerOn;
        }

        public void SetLaunchedByPowerOn(bool bypoweron)
        {
            FSLogger.Info($"result : {bypoweron}");
            launchedByPowerOn = bypoweron;
        }

        public void SendContentInByMobile()
        {
            FSLogger.Debug();
            try
            {
                // "mo" marks a mobile launch; the app and source are read live instead of being
                // set to "none".
                accessPoint = "mo";
                SetCurrentApp();
                SetCurrentSource();
                // Orientation comes from the rotation manager's pre-rotation state and is sent as
                // its string; currentOrientationMode is left unchanged.
                RotateManager.State state = RotateManager.GetInstance().GetPreRotationState();
                FSLogger.Debug("accessPoint : " + accessPoint + ", currentSource : " + currentSource + ", currentApp : " + currentApp + ", currentOrientationMode : " + state.ToString() + ", categoryId : " + categoryId + ", contentId : " + contentId);
                AodKPIManager.SendContentIn(accessPoint, currentSource, currentApp, state.ToString(), categoryId, contentId, photofrom, filter, auto_layout, slide_show);
            }
            catch (Exception e)
            {
                FSLogger.Debug("Exception : " + e.Message);
            }
        }

        public void SendContentInByPowerOn()
        {
            FSLogger.Debug();
            try
            {
                // Category and content are reloaded from stored config only when either is
                // missing, so a value set earlier by SetAodContent is kept.
                if (string.IsNullOrEmpty(categoryId) || string.IsNullOrEmpty(contentId))
                {
                    SetAodContent();
                }

                // A voice wake-up is recorded as "bt"; any other wake reason is recorded as "rc".
                if (Tizen.TV.System.Manager.Deviced.DevicePowerGetWakeupReason() == PowerWakeupReason.VOICE)
                {
                    accessPoint = "bt";
                }
                else
                {
                    accessPoint = "rc";
                }
                currentApp = "none";
                currentSource = "none";
                // Setting the field here also lets the later SendContentOut go ahead, since it
                // skips while the field is null.
                currentOrientationMode = PORTRAIT;
                FSLogger.Debug("accessPoint : " + accessPoint + ", currentSource : " + currentSource + ", currentApp : " + currentApp + ", currentOrientationMode : " + currentOrientationMode + ", categoryId : " + categoryId + ", contentId : " + contentId);
                AodKPIManager.SendContentIn(accessPoint, currentSource, currentApp, currentOrientationMode, categoryId, contentId, photofrom, filter, auto_layout, slide_show);
            }
            catch (Exception e)
            {
                FSLogger.Debug("Exception : " + e.Message);
            }
        }

        public void SendContentInBy()
        {
            FSLogger.Debug();
            try
            {
                if (string.IsNullOrEmpty(categoryId) || string.IsNullOrEmpty(contentId))
                {
                    SetAodContent();
                }
                FSLogger.Debug("prevFullScreenApp : " + prevFullScreenApp);
                // If the fullscreen app saved on the last Hide has "ScreenMirroring" in its id,
                // that id is reported as the current app with access point "unknown"; otherwise
                // the launch is recorded as "rc" with no app.
                if (!string.IsNullOrEmpty(prevFullScreenApp) && prevFullScreenApp.Contains("ScreenMirroring"))
                {
                    accessPoint = "unknown";
                    currentApp = prevFullScreenApp;
                }
                else
                {
                    accessPoint = "rc";
                    currentApp = "none";
                }
                currentSource = "none";
                currentOrientationMode = PORTRAIT;
                FSLogger.Debug("accessPoint : " + accessPoint + ", currentSource : " + currentSource + ", currentApp : " + currentApp + ", currentOrientationMode : " + currentOrientationMode + ", categoryId : " + categoryId + ", contentId : " + contentId);
                AodKPIManager.SendContentIn(accessPoint, currentSource, currentApp, currentOrientationMode, categoryId, contentId, photofrom, filter, auto_layout, slide_show);
            }
            catch (Exception e)
            {
                FSLogger.Debug("Exception : " + e.Message);
            }
        }

        private void SetPrevFullscreenAppId()
        {
            try
            {
                // Reads the system's current fullscreen app id from vconf; on failure the
                // exception is logged and the previous value stays.
                prevFullScreenApp = Vconf.GetString("memory/appfw/current_fullscreen_appid");
                FSLogger.Debug("prevFullScreenApp : " + prevFullScreenApp);
            }
            catch (Exception e)
            {
                FSLogger.Debug("Exception : " + e.Message);
            }
        }

        public void SendContentOut()
        {
            PowerState.State currentPower = PowerState.GetInstance().CurrentState();
            FSLogger.Debug($"SendContentOut : {currentPower}");
            // Only PowerOff maps to "n"; every other power state reports "y".
            if (currentPower == PowerState.State.PowerOff)
            {
                nextPower = "n";
            }
            else
            {
                nextPower = "y";
            }
            // No content-out is sent until a content-in path has set the orientation.
            if (currentOrientationMode != null)
            {
                AodKPIManager.SendContentOut(nextPower, currentOrientationMode);
            }
        }

        public void SetCurrentOrientationMode(RotateManager.State state)
        {
            currentOrientationMode = state.ToString();
            FSLogger.Debug("CurrentOrientationMode : " + currentOrientationMode);
        }

        public void SendMobileInfo(JObject data)
        {
            FSLogger.Debug($"SendMobileInfo : {data}");
            // An empty errorCode means the mobile data is valid, and its five device fields are
            // forwarded; any other value sends an app error record instead.
            string errorCode = data["errorCode"].ToString();
            if (errorCode == string.Empty)
            {
                FSLogger.Debug("SendMobileInfo : " + data["duid"].ToString() + ", " + data["osType"].ToString() + ", " + data["osVersion"].ToString() + ", " + data["manufacturer"].ToString() + ", " + data["modelName"].ToString());
                AodKPIManager.SendMobileInfo(data["duid"].ToString(), data["osType"].ToString(), data["osVersion"].ToString(), data["manufacturer"].ToString(), data["modelName"].ToString());
            }
            else
            {
                FSLogger.Debug("SendAppError");
                AodKPIManager.SendAppError("y");
            }
        }

        private void SendRotationCount()
        {
            try
            {
                // Increments before sending, so the first send reports 1.
                rotationCount++;
                AodKPIManager.SendRotationCount(rotationCount);
            }
            catch (Exception e)
            {
                FSLogger.Debug("Exception : " + e.Message);
            }
        }
        #endregion

        #region private function
        /// <summary>
        /// Called on ONTimerEvent and again at the end of OnChangeAodContent, so each content
        /// segment is timed from the end of the previous one.
        /// </summary>
        public void StartAodContentTimer()
        {
            startAodContentTime = DateTime.Now;
            startAodContentTick = AodUtil.GetTickCount();
            FSLogger.Debug($"startAodContentTime : {startAodContentTime}, startAodContentTick : {startAodContentTick}");
        }

        private void SetAodContent()
        {
            FSLogger.Debug("selectedId is null");
            try
            {
                string aodStatus;
                // Reads a JSON config string and takes its "lastPreviewFocus" id; an empty string
                // or a missing key returns without changing any field.
                FSConfigAdapter.GetInstance().GetConfigStr(FSConfigAdapter.StrKey.AOD_CONTENT_LAST_PREVIEW_FOCUS, out aodStatus);
                if (string.IsNullOrEmpty(aodStatus))
                {
                    return;
                }
                var jsonParseObj = JObject.Parse(aodStatus);
                if (jsonParseObj == null || jsonParseObj["lastPreviewFocus"] == null)
                {
                    return;
                }

                FSLogger.Debug("lastPreviewFocus : " + jsonParseObj["lastPreviewFocus"]);
                SetAodContent(jsonParseObj["lastPreviewFocus"].ToString());
            }
            catch (Exception e)
            {
                FSLogger.Debug("Exception : " + e.Message);
            }
        }
        /// <summary>
        /// Parses an id of the form prefix@content, where the category is the prefix from index 2
        /// up to its first '.'. For example "c_photo.x@a_userPhotoMono" gives category "photo" and
        /// content "a_userPhotoMono". If '@' is missing, Substring throws before any field is
        /// assigned and the outer catch logs it.
        /// </summary>
        public void SetAodContent(string selectedId)
        {
            try
            {
                FSLogger.Debug("selectedId:" + selectedId);
                int index = selectedId.IndexOf('@');
                categoryId = selectedId.Substring(0, index);
                contentId = selectedId.Substring(index + 1);
                int indexDot = categoryId.IndexOf('.');
                categoryId = categoryId.Substring(2, indexDot - 2);
                try
                {
                    photofrom = "n";
                    // For the photo category, photofrom is "l" when the content id has the
                    // user-mono marker and "d" otherwise; other categories keep "n".
                    if (categoryId.Equals(PORTLANMD_PHOTO))
                    {
                        if (contentId.Contains(USER_PHOTO_CATEGORIES))
                        {
                            photofrom = "l";
                        }
                        else
                        {
                            photofrom = "d";
                        }
                    }
                    auto_layout = "n";
                    // The auto-layout, slideshow and filter checks run after the category check,
                    // and each match forces photofrom to "l" whatever was chosen before.
                    if (contentId.Contains(USER_PHOTO_AUTOLAYOUT))
                    {
                        photofrom = "l";
                        auto_layout = "y";
                    }
                    slide_show = "n";
                    if (contentId.Contains(USER_PHOTO_SLIDESHOW))
                    {
                        photofrom = "l";
                        slide_show = "y";
                    }
                    filter = "n";
                    if (contentId.Contains(USER_PHOTO_FILTER))
                    {
                        photofrom = "l";
                        filter = "y";
                    }
                }
                catch (Exception e)
                {
                    FSLogger.Debug("Exception : " + e.Message);
                }

                FSLogger.Debug("categoryID : " + categoryId + ", contentId:" + contentId);
                lastFocusContentId = selectedId;
            }
            catch (Exception e)
            {
                FSLogger.Debug("Exception : " + e.Message);
            }
        }

        public void OnChangeAodContent()
        {
            // Nothing is sent and the timer is not restarted until both category and content are
            // known.
            if (string.IsNullOrEmpty(categoryId) || string.IsNullOrEmpty(contentId))
            {
                return;
            }
            if (startAodContentTime.Year < 2020)
            {
                FSLogger.Error("Not yet set aod content start time");
            }
            // Integer division of the tick difference by 1000: start 5000 and now 12500 give 7500
            // / 1000 = 7, while any difference under 1000 gives 0 and skips the send.
            int playTime = (AodUtil.GetTickCount() - startAodContentTick) / 1000;
            string startTime = startAodContentTime.ToString("yyyy-MM-ddTHH:mm:ss");
            FSLogger.Debug("OnChangeAodContent : categoryID:" + categoryId + ", contentID:" + contentId);

            if (playTime != 0)
            {
                AodKPIManager.SendAodContent(categoryId, photofrom, contentId, playTime, IsSSOLogin(), startTime, filter, auto_layout, slide_show);
            }
            // Restarts timing even when nothing was sent, so the next segment starts now.
            StartAodContentTimer();
        }

        private string IsSSOLogin()
        {
            FSConfigAdapter.GetInstance().GetConfigInt(FSConfigAdapter.IntKey.AOD_ACCOUNT_LOGIN, out int res);
            // A stored login value of 1 gives "y"; any other value gives "n".
            return (res == 1 ? 'y' : 'n').ToString();
        }
        private void SetCurrentSource()
        {
            try
            {
                SourceManager manager = SourceManager.GetInstance();
                manager.GetCurrentList(out List<string> sourceList);
                // The null checks on the list, id and info only log; a later null use throws and
                // is caught by the Error log below.
                if (sourceList == null)
                {
                    FSLogger.Debug("sourceList is null");
                }
                if (!manager.GetCurrentSourceID(out string currentSourceId))
                {
                    FSLogger.Debug("GetCurrentSourceID is failed");
                }
                if (currentSourceId != null) FSLogger.Debug("currentSourceId: " + currentSourceId);
                manager.GetSourceInfo(currentSourceId, out SourceInfo sourceInfo);
                if (sourceInfo == null)
                {
                    FSLogger.Debug("sourceInfo is null");
                }
                // A source id containing "TV" is reported as it is; any other source is reported
                // by its detected name, and currentSource keeps its old value when that name is
                // null.
                if (currentSourceId.Contains("TV"))
                {
                    currentSource = currentSourceId;
                }
                else
                {
                    if (sourceInfo.DetectedName != null)
                    {
                        currentSource = sourceInfo.DetectedName;
                        FSLogger.Debug("sourceInfo.DetectedName : " + currentSource);
                    }
                }
            }
            catch (Exception e)
            {
                FSLogger.Error(e);
            }
        }

        private void SetCurrentApp()
        {
            try
            {
                IEnumerable<RecentApplicationInfo> recentApplicationInfos = ApplicationManager.GetRecentApplications();
                if (recentApplicationInfos == null)
                {
                    FSLogger.Debug("GetRecentApplications is null");
                }
                // Takes the second entry of the recent applications as the app used before AOD;
                // with fewer than two entries, or a null list, an exception is logged and
                // currentApp is left unchanged.
                RecentApplicationInfo[] array = recentApplicationInfos.ToArray();
                currentApp = array[1].ApplicationId.ToString();
                FSLogger.Debug("SetPrevious Prev App : " + currentApp);
            }
            catch (Exception e)
            {
                FSLogger.Error(e);
            }
        }

        public void OnChangeAodSettingData(string updateKey, string updateValue)
        {
            FSLogger.Debug("OnChangeAodSetting(" + updateKey + ", " + updateValue + ")");
            // A null value sends nothing; an empty value still reaches the matching branch.
            if (updateValue == null)
                return;

            else if (updateKey.Contains(AUTO_BRIGHTNESS))
            {
                FSLogger.Debug("Auto Brightness : " + updateValue);
                AodKPIManager.SendAodAutoBrightness(updateValue);
            }
            else if (updateKey.Contains(BRIGHTNESS))
            {
                FSLogger.Debug("Brightness : " + updateValue);
                AodKPIManager.SendAodBrightness(updateValue);
            }
            else if (updateKey.Contains(AUTO_AMBIENT))
            {
                FSLogger.Debug("Auto Ambient ON/OFF : " + updateValue);
                AodKPIManager.SendAodAutoOnOff(updateValue);
            }
            else if (updateKey.Contains(OVERLAID_INFO))
            {
                FSLogger.Debug("Overlaid Info : " + updateValue);
                AodKPIManager.SendAodOverlaidInfo(updateValue);
            }
            else if (updateKey.Contains(AUTO_BT_CONNECTION_LIST))
            {
                FSLogger.Debug("Aod BT Auto Connection : " + updateValue);
                // Only an empty or missing connection list counts as "N"; any non-empty list is
                // reported as "Y".
                if (string.IsNullOrEmpty(updateValue))
                {
                    AodKPIManager.SendAodBTAutoConnection("N");
                }
                else
                {
                    AodKPIManager.SendAodBTAutoConnection("Y");
                }
            }
            else if (updateKey.Contains(OFF_TIMER))
            {
                FSLogger.Debug("Aod OFF Timer : " + updateValue);
                AodKPIManager.SendAodOffTimer(updateValue);
            }
        }
        #endregion
    }
}
