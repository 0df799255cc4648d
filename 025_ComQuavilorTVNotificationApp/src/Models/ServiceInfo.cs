/*
 * Describes one notification service; the public field names match the JSON keys that JsonMapper
 * fills in NotificationSetting.RegisterService. The on/off option logs only real changes, and for
 * the service named SmartThings it mirrors its state into a vconf integer.
 */
using System;
using Tizen.Applications;
using Tizen.TV.System;


namespace Com.Quavilor.TV.NotificationApp.Models
{
    public class ServiceInfo
    {
        public string service_name = String.Empty;
        public string service_name_sid = String.Empty;
        public string service_id = String.Empty;
        public string service_icon = String.Empty;
        public bool service_default_option = true;
        public bool service_show_popup = false;
        public string service_popup_name = String.Empty;

        /// <summary>
        /// Assigning the same value does nothing, so logging and the SmartThings sync happen only
        /// on an actual change.
        /// </summary>
        public bool service_onoff_option
        {
            get => onoff_option;
            set {
                if (onoff_option != value)
                {
                    NotiLogger.Info($"service_name:{service_name}, service_id:{service_id}, service_onoff:{onoff_option}->{value}");
                    onoff_option = value;
                    NotifySmartThingsServiceOptionChanged();
                }
            }
        }

        const string dbSmartThingsStatus = "memory/digitalbutler/noticenter/st_status";
        bool onoff_option = true;
        readonly string SmartThings = "SmartThings";

        void NotifySmartThingsServiceOptionChanged()
        {
            // The name must match exactly, including case; the key gets 1 when the service is on
            // and 0 when it is off.
            if (service_name.Equals(SmartThings))
            {
                if (onoff_option)
                {
                    Vconf.SetInt(dbSmartThingsStatus, 1);
                }
                else
                {
                    Vconf.SetInt(dbSmartThingsStatus, 0);
                }
                NotiLogger.Info($"{SmartThings} update onoff_option to {onoff_option}");
            }
        }
        
    }
}
