/*
 * Holds the fields of one KPI log record and turns them into an event name, a category code and a
 * description string. GetEventInformation picks the name and code for a TcNameType and calls the
 * matching builder. Each builder joins selected fields through Combine into "key=value;" pairs and
 * wraps the result in braces. The builders read the public fields as they stand, so those fields
 * must be set before the call.
 */
using Tizen.Applications;
using Tizen.TV.Service.CoBA.Common;

namespace Com.Quavilor.TV.Aod
{
    class AodKPIData
    {
        public enum TcNameType
        {
            CONTENT_IN, CONTENT_OUT,POWER_OFF, AOD_AUTO_BRIGHTNESS, AOD_AUTO_ON_OFF, AOD_OVERLAID_INFO, 
            AOD_OFF_TIMER, MOBILE_INFO, APP_ERROR, SCREEN_ORIENTATION, ROTATION_ERROR1, AOD_BRIGHTNESS,
            AOD_BT_AUTO_CONNECTION, ROTATION_ERROR2, ROTATION_COUNT, AOD_CONTENT, NONE
        };

        /// <summary>
        /// GetEventInformation takes the type as a parameter and does not read this field.
        /// </summary>
        public TcNameType TcName = TcNameType.NONE;
        public string AccessPoint = null;
        public string PrevSource = null;
        public string PrevApp = null;
        public string PrevScreenOrientation = null;
        public string SelectedCategory = null;
        public string SelectedContentId = null;
        public string NextPower = null;
        public string NextScreenOrientation = null;
        public string OrientationBeforePowerOff = null;
        public string PowerOffWay = null;
        public string AutoBrightness = null;
        public string BLEAutoOnOff = null;
        public string OverlaidInfo = null;
        /// <summary>
        /// OffTimer, Filter, AutoLayout and SlideShow start as "n", so unless they are reset they
        /// never print as blank.
        /// </summary>
        public string OffTimer = "n";
        public string MobileDuid = null;
        public string MobileOS = null;
        public string MobileOSVersion = null;
        public string MobileManufacturer = null;
        public string MobileModel = null;
        public string AppErrorOccur = null;
        public string ScreenOrientationState = null;
        /// <summary>
        /// Printed through ToString, so the "du" pair always has a number; the default 0 gives
        /// "du=0;".
        /// </summary>
        public long DurationTime = 0;
        public string Brightness = null;
        public string PhotoFrom = null;
        public string Filter = "n";
        public string AutoLayout = "n";
        public string SlideShow = "n";
        public string QuavilorAccountLogin = null;
        public string EntryTime = null;
        public string BTAutoConnection = null;
        public long RotationCnt = 0;
        public string OrientationTo = null;

        /// <summary>
        /// Types without a case, such as CONTENT_OUT, APP_ERROR, ROTATION_ERROR1, ROTATION_ERROR2
        /// and ROTATION_COUNT, fall to default and give "NONE", "NONE" and an empty description.
        /// desc is set first, and every case assigns eventName and category, so every out parameter
        /// is assigned on every path.
        /// </summary>
        public void GetEventInformation(TcNameType tcName, out string eventName, out string category, out string desc)
        {
            desc = "";
            switch (tcName)
            {
                case TcNameType.CONTENT_IN:
                    eventName = "CONTENT_IN";
                    category = "EV001";
                    ContentIn(out desc);
                    break;
                case TcNameType.POWER_OFF:
                    eventName = "POWER_OFF";
                    category = "EV003";
                    PowerOff(out desc);
                    break;
                case TcNameType.AOD_AUTO_BRIGHTNESS:
                    eventName = "AUTO_BRIGHTNESS";
                    category = "EV004";
                    AodAutoBrightness(out desc);
                    break;
                case TcNameType.AOD_AUTO_ON_OFF:
                    eventName = "AUTO_ON_OFF";
                    category = "EV005";
                    AodAutoOnOff(out desc);
                    break;
                case TcNameType.AOD_OVERLAID_INFO:
                    eventName = "OVERLAID_INFO";
                    category = "EV006";
                    AodOverlaidInfo(out desc);
                    break;
                case TcNameType.AOD_OFF_TIMER:
                    eventName = "OFF_TIMER";
                    category = "EV007";
                    AodOffTimer(out desc);
                    break;
                case TcNameType.MOBILE_INFO:
                    eventName = "MOBILE_INFO";
                    category = "EV008";
                    MobileInfo(out desc);
                    break;
                case TcNameType.SCREEN_ORIENTATION:
                    eventName = "SCREEN_ORIENTATION";
                    category = "EV010";
                    ScreenOrientation(out desc);
                    break;
                case TcNameType.AOD_BRIGHTNESS:
                    eventName = "BRIGHTNESS";
                    category = "EV012";
                    AodBrightness(out desc);
                    break;
                case TcNameType.AOD_BT_AUTO_CONNECTION:
                    eventName = "BLUETOOTH_AUTO_CONNECTION";
                    category = "EV013";
                    AodBTAutoConnection(out desc);
                    break;
                case TcNameType.AOD_CONTENT:
                    eventName = "PORTRAIT_CONTENT";
                    category = "PG001";
                    AodContent(out desc);
                    break;
                default:
                    eventName = "NONE";
                    category = "NONE";
                    desc = "";
                    break;
            }
        }

        /// <summary>
        /// Turns a key and a value into one pair: for example, ("br", "50") gives "br=50;", while a
        /// null or empty value gives "br= ;" and logs a debug line, so the key always appears.
        /// </summary>
        private string Combine(string key, string value)
        {
            if (!string.IsNullOrEmpty(value))
                return key + "=" + value + ";";
            else
            {
                FSLogger.Debug($"{key} is null or empty");
                return key + "= ;";
            }
        }

        /// <summary>
        /// GetEventInformation does not call this; its default case sets desc to empty itself.
        /// </summary>
        public void DefaultDescription(out string desc)
        {
            desc = "";
        }

        public void ContentIn(out string desc)
        {
            // Joins ten pairs in a fixed order; with every field at its default, the result ends
            // "filter=n;auto_layout=n;slide_show=n;}" and the earlier keys are blank.
            desc = Combine("en_by", AccessPoint) + Combine("p_src", PrevSource) + Combine("p_app", PrevApp) +
                Combine("p_ori", PrevScreenOrientation) + Combine("ca", SelectedCategory) + Combine("id", SelectedContentId) +
                Combine("photo", PhotoFrom) + Combine("filter", Filter) + Combine("auto_layout", AutoLayout)
                + Combine("slide_show", SlideShow);
            desc = "{" + desc + "}";
        }

        /// <summary>
        /// For example, OrientationBeforePowerOff "portrait" and a null PowerOffWay give
        /// "{ori=portrait;off_by= ;}".
        /// </summary>
        public void PowerOff(out string desc)
        {
            desc = Combine("ori", OrientationBeforePowerOff) + Combine("off_by", PowerOffWay);
            desc = "{" + desc + "}";
        }

        public void AodAutoBrightness(out string desc)
        {
            desc = Combine("a_br", AutoBrightness);
            desc = "{" + desc + "}";
        }

        public void AodAutoOnOff(out string desc)
        {
            desc = Combine("auto_on_off", BLEAutoOnOff);
            desc = "{" + desc + "}";
        }

        public void AodOverlaidInfo(out string desc)
        {
            desc = Combine("inf", OverlaidInfo);
            desc = "{" + desc + "}";
        }

        public void AodOffTimer(out string desc)
        {
            desc = Combine("off_tim", OffTimer);
            desc = "{" + desc + "}";
        }

        public void MobileInfo(out string desc)
        {
            desc = Combine("m_duid", MobileDuid) + Combine("m_os", MobileOS) +
                Combine("m_ver", MobileOSVersion) + Combine("m_brand", MobileManufacturer) + Combine("m_mod", MobileModel);
            desc = "{" + desc + "}";
        }

        public void ScreenOrientation(out string desc)
        {
            // The "ori" pair may be blank, but "du" always holds a number.
            desc = Combine("ori", ScreenOrientationState)+ Combine("du", DurationTime.ToString());
            desc = "{" + desc + "}";
        }

        public void AodBrightness(out string desc)
        {
            desc = Combine("br", Brightness);
            desc = "{" + desc + "}";
        }

        public void AodBTAutoConnection(out string desc)
        {
            desc = Combine("auto_con", BTAutoConnection);
            desc = "{" + desc + "}";
        }

        public void AodContent(out string desc)
        {
            // Shares the ca, photo, id, filter, auto_layout and slide_show keys with ContentIn,
            // but puts photo before id, and adds duration, account login and entry time.
            desc = Combine("ca", SelectedCategory) + Combine("photo", PhotoFrom) + Combine("id", SelectedContentId)
                + Combine("filter", Filter) + Combine("auto_layout", AutoLayout) + Combine("slide_show", SlideShow)
                + Combine("du", DurationTime.ToString()) + Combine("sa", QuavilorAccountLogin) + Combine("st", EntryTime);
            desc = "{" + desc + "}";
        }
    }
}
