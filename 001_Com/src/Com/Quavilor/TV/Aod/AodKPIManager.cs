/*
 * Builds one telemetry record per user action or device state change and passes it to the platform
 * event logger through a parallel task. Each public Send* method fills a new AodKPIData with its
 * TcName type and only the fields that belong to that event, then calls Send. Send drops the
 * record when the network is down, asks the record to turn its type into name, category and
 * description strings, and hands them to SendEvent. SendEvent skips any event named "NONE".
 * Failures at each stage are logged and swallowed, so no exception reaches callers of the public
 * methods.
 */
using Tizen.TV.Service.CoBA.Common;
using Tizen.TV.Logger;

namespace Com.Quavilor.TV.Aod
{
    public sealed class AodKPIManager
    {
        /// <summary>
        /// Evaluated once, when the type is first used, so every event this process sends carries
        /// the same service name: the platform year followed by "_portrait". If TizenYear were
        /// "23", the name would be "23_portrait".
        /// </summary>
        internal static readonly string SERVICE_NAME = FSSystemProperty.TizenYear + "_portrait";

        /// <summary>
        /// Records entry into the content view. Fields not set here keep the values AodKPIData
        /// starts with. Any exception is caught below and logged at debug level only. That includes
        /// exceptions from the network check or event formatting in Send, which Send does not catch
        /// itself.
        /// </summary>
        public static void SendContentIn(string AccessPoint, string PrevSource, string PrevApp, string PrevScreenOrientation, string SelectedCategory, string SelectedContentId, string PhotoFrom, string Filter, string AutoLayout, string SlideShow)
        {
            try
            {
                AodKPIData kpiData = new AodKPIData();
                // TcName must be set, because Send passes it to GetEventInformation, which chooses
                // the event name, category and description. The other assignments only supply
                // values for that description.
                kpiData.TcName = AodKPIData.TcNameType.CONTENT_IN;
                kpiData.AccessPoint = AccessPoint;
                kpiData.PrevSource = PrevSource;
                kpiData.PrevApp = PrevApp;
                kpiData.PrevScreenOrientation = PrevScreenOrientation;
                kpiData.SelectedCategory = SelectedCategory;
                kpiData.SelectedContentId = SelectedContentId;
                kpiData.PhotoFrom = PhotoFrom;
                kpiData.Filter = Filter;
                kpiData.AutoLayout = AutoLayout;
                kpiData.SlideShow = SlideShow;
                Send(kpiData);
            }
            catch (System.Exception e)
            {
                FSLogger.Debug("Exception : " + e.Message);
            }
        }

        /// <summary>
        /// Records leaving the content view with the next power and orientation values. No other
        /// field is filled.
        /// </summary>
        public static void SendContentOut(string NextPower, string NextScreenOrientation)
        {
            try
            {
                AodKPIData kpiData = new AodKPIData();
                kpiData.TcName = AodKPIData.TcNameType.CONTENT_OUT;
                kpiData.NextPower = NextPower;
                kpiData.NextScreenOrientation = NextScreenOrientation;
                Send(kpiData);
            }
            catch (System.Exception e)
            {
                FSLogger.Debug("Exception : " + e.Message);
            }
        }

        public static void SendAodAutoBrightness(string AutoBrightness)
        {
            try
            {
                AodKPIData kpiData = new AodKPIData();
                kpiData.TcName = AodKPIData.TcNameType.AOD_AUTO_BRIGHTNESS;
                kpiData.AutoBrightness = AutoBrightness;
                Send(kpiData);
            }
            catch (System.Exception e)
            {
                FSLogger.Debug("Exception : " + e.Message);
            }
        }

        public static void SendAodAutoOnOff(string BLEAutoOnOff)
        {
            try
            {
                AodKPIData kpiData = new AodKPIData();
                kpiData.TcName = AodKPIData.TcNameType.AOD_AUTO_ON_OFF;
                kpiData.BLEAutoOnOff = BLEAutoOnOff;
                Send(kpiData);
            }
            catch (System.Exception e)
            {
                FSLogger.Debug("Exception : " + e.Message);
            }
        }

        public static void SendAodOverlaidInfo(string OverlaidInfo)
        {
            try
            {
                AodKPIData kpiData = new AodKPIData();
                kpiData.TcName = AodKPIData.TcNameType.AOD_OVERLAID_INFO;
                kpiData.OverlaidInfo = OverlaidInfo;
                Send(kpiData);
            }
            catch (System.Exception e)
            {
                FSLogger.Debug("Exception : " + e.Message);
            }
        }

        public static void SendAodOffTimer(string OffTimer)
        {
            try
            {
                AodKPIData kpiData = new AodKPIData();
                kpiData.TcName = AodKPIData.TcNameType.AOD_OFF_TIMER;
                kpiData.OffTimer = OffTimer;
                Send(kpiData);
            }
            catch (System.Exception e)
            {
                FSLogger.Debug("Exception : " + e.Message);
            }
        }

        public static void SendMobileInfo(string MobileDuid, string MobileOS, string MobileOSVersion, string MobileManufacturer, string MobileModel)
        {
            try
            {
                AodKPIData kpiData = new AodKPIData();
                kpiData.TcName = AodKPIData.TcNameType.MOBILE_INFO;
                kpiData.MobileDuid = MobileDuid;
                kpiData.MobileOS = MobileOS;
                kpiData.MobileOSVersion = MobileOSVersion;
                kpiData.MobileManufacturer = MobileManufacturer;
                kpiData.MobileModel = MobileModel;
                Send(kpiData);
            }
            catch (System.Exception e)
            {
                FSLogger.Debug("Exception : " + e.Message);
            }
        }

        public static void SendAppError(string AppErrorOccur)
        {
            try
            {
                AodKPIData kpiData = new AodKPIData();
                kpiData.TcName = AodKPIData.TcNameType.APP_ERROR;
                kpiData.AppErrorOccur = AppErrorOccur;
                Send(kpiData);
            }
            catch (System.Exception e)
            {
                FSLogger.Debug("Exception : " + e.Message);
            }
        }

        /// <summary>
        /// Pairs an orientation state with a duration. The duration is stored as given, with no
        /// conversion or range check here.
        /// </summary>
        public static void SendScreenOrientation(string ScreenOrientationState, long DurationTime)
        {
            try
            {
                AodKPIData kpiData = new AodKPIData();
                kpiData.TcName = AodKPIData.TcNameType.SCREEN_ORIENTATION;
                kpiData.ScreenOrientationState = ScreenOrientationState;
                kpiData.DurationTime = DurationTime;
                Send(kpiData);
            }
            catch (System.Exception e)
            {
                FSLogger.Debug("Exception : " + e.Message);
            }
        }

        /// <summary>
        /// Sends ROTATION_ERROR1 with the target orientation. SendRotationError2 below sends no
        /// fields beyond the type.
        /// </summary>
        public static void SendRotationError1(string OrientationTo)
        {
            try
            {
                AodKPIData kpiData = new AodKPIData();
                kpiData.TcName = AodKPIData.TcNameType.ROTATION_ERROR1;
                kpiData.OrientationTo = OrientationTo;
                Send(kpiData);
            }
            catch (System.Exception e)
            {
                FSLogger.Debug("Exception : " + e.Message);
            }
        }

        public static void SendAodBrightness(string Brightness)
        {
            try
            {
                AodKPIData kpiData = new AodKPIData();
                kpiData.TcName = AodKPIData.TcNameType.AOD_BRIGHTNESS;
                kpiData.Brightness = Brightness;
                Send(kpiData);
            }
            catch (System.Exception e)
            {
                FSLogger.Debug("Exception : " + e.Message);
            }
        }

        public static void SendAodBTAutoConnection(string BTAutoConnection)
        {
            try
            {
                AodKPIData kpiData = new AodKPIData();
                kpiData.TcName = AodKPIData.TcNameType.AOD_BT_AUTO_CONNECTION;
                kpiData.BTAutoConnection = BTAutoConnection;
                Send(kpiData);
            }
            catch (System.Exception e)
            {
                FSLogger.Debug("Exception : " + e.Message);
            }
        }

        /// <summary>
        /// The only method that sets nothing but TcName, so the record carries just its type.
        /// </summary>
        public static void SendRotationError2()
        {
            try
            {
                AodKPIData kpiData = new AodKPIData();
                kpiData.TcName = AodKPIData.TcNameType.ROTATION_ERROR2;
                Send(kpiData);
            }
            catch (System.Exception e)
            {
                FSLogger.Debug("Exception : " + e.Message);
            }
        }

        /// <summary>
        /// Stores the count as given. Zero or negative values are not filtered here.
        /// </summary>
        public static void SendRotationCount(long RotationCnt)
        {
            try
            {
                AodKPIData kpiData = new AodKPIData();
                kpiData.TcName = AodKPIData.TcNameType.ROTATION_COUNT;
                kpiData.RotationCnt = RotationCnt;
                Send(kpiData);
            }
            catch (System.Exception e)
            {
                FSLogger.Debug("Exception : " + e.Message);
            }
        }

        /// <summary>
        /// Unlike SendContentIn, this adds duration, account login state and entry time. It omits
        /// the access point and the previous source, app and orientation.
        /// </summary>
        public static void SendAodContent(string SelectedCategory, string PhotoFrom, string SelectedContentId, long DurationTime, string QuavilorAccountLogin, string EntryTime, string Filter, string AutoLayout, string SlideShow)
        {
            try
            {
                AodKPIData kpiData = new AodKPIData();
                kpiData.TcName = AodKPIData.TcNameType.AOD_CONTENT;
                kpiData.SelectedCategory = SelectedCategory;
                kpiData.PhotoFrom = PhotoFrom;
                kpiData.SelectedContentId = SelectedContentId;
                kpiData.DurationTime = DurationTime;
                kpiData.QuavilorAccountLogin = QuavilorAccountLogin;
                kpiData.EntryTime = EntryTime;
                kpiData.Filter = Filter;
                kpiData.AutoLayout = AutoLayout;
                kpiData.SlideShow = SlideShow;
                Send(kpiData);
            }
            catch (System.Exception e)
            {
                FSLogger.Debug("Exception : " + e.Message);
            }
        }

        /// <summary>
        /// Shared by every public method. It checks connectivity, turns the record into strings,
        /// then hands them to SendEvent.
        /// </summary>
        private static void Send(AodKPIData kpiData)
        {
            // When offline the record is discarded, not queued or retried, and the caller gets no
            // signal beyond the debug log.
            if (!FSNetworkUtil.FlagNetworkConnected())
            {
                FSLogger.Debug("AodKPILogger Network connect fail");
                return;
            }

            FSLogger.Debug("AodKPILogger Send");

            string name;
            string category;
            string desc;
            // Converts the record into the three strings the logger takes. This step sits outside
            // the try below, so an exception from it goes to the caller's catch.
            kpiData.GetEventInformation(kpiData.TcName, out name, out category, out desc);

            // This try covers only SendEvent. In practice it catches failures while the task is
            // queued, because errors raised during the logger call are caught inside the delegate.
            try
            {
                SendEvent(name, category, desc);
            }
            catch (System.Exception e)
            {
                FSLogger.Exception(e);
            }
        }

        /// <summary>
        /// Wraps the logger call in a delegate for FSParallelThread.Task. The delegate captures the
        /// three strings and SERVICE_NAME.
        /// </summary>
        private static void SendEvent(string eventName, string category, string desc)
        {
            FSParallelThread.Task((o) =>
            {
                FSLogger.Debug("SendEvent Run");
                try
                {
                    // Logs every event, including those then skipped as "NONE", so the debug log
                    // shows suppressed events as well.
                    FSLogger.Debug("SERVICE_NAME:" + SERVICE_NAME + " / eventName:" + eventName + " / category:" + category + " / desc:" + desc);
                    // Uses "NONE" as the event name meaning nothing should be recorded. The
                    // delegate returns before the logger is called.
                    if (eventName == "NONE")
                        return null;
                    Logger.AddEventLogSync(SERVICE_NAME, eventName, category, desc);
                }
                catch (LoggerException e)
                {
                    // Logger failures are logged at debug level through ToString. Any other
                    // exception goes to FSLogger.Exception below.
                    FSLogger.Debug("MESSAGE " + e?.ToString());
                }
                catch (System.Exception e)
                {
                    FSLogger.Exception(e);
                }
                // Returns null on every path. The delegate produces no result.
                return null;
            }, null, false, 5000);
        }
    }
}
