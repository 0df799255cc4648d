/*
 * Holds one service row in fields named after the service_info columns; strings start empty, the
 * default and on/off flags start true, and the popup flag starts false.
 */
namespace Com.Quavilor.TV.NotificationServiceApp
{
    public class ServiceInfo
    {
        public string service_name = string.Empty;
        public string service_name_sid = string.Empty;
        public string service_id = string.Empty;
        public string service_icon = string.Empty;
        public bool service_default_option = true; //default : on
        public bool service_onoff_option = true; //default : on
        public bool service_show_popup = false; //default : off
        public string service_popup_name = string.Empty;

    }
}
