using Newtonsoft.Json;

namespace Tizen.Tv.App.CoBA.Widget.Source
{
    /*
     * {"title": "USB detail info",
     * "usb_icon": "/usr/share/coba-plugin-edit-source/res/image/test/btn_light_next.png",
     * "ok": "ok",
     * "device_type": {"label": "Device type", "value": "Quavilor SSD 840 EVO 1TB"},
     * "name"        : {"label": "Name", "value": "My Movie"},
     * "picture_mode": {"label": "Picture mode", "value": "Ultrahd content (HDR10)"},
     * "space": {"label": "Space", "used_size": "179.41GB", "total_size": "465.66GB"}}
     */
    class Info
    {
        /// <summary>
        /// Shape of the "uiJson" payload, filled by Newtonsoft.Json matching on field names.
        /// </summary>
        public string label;   // Mandatory
        public string value;   // Mandatory
    }

    class Space
    {
        public string label;   // Mandatory
        /// <summary>
        /// Strings such as "465.66GB"; StringToSize reads the last two characters as the unit.
        /// </summary>
        public string total_size;   // Mandatory
        public string used_size;    // Mandatory
    }

    /// <summary>
    /// PlayTts and CreateContents read the optional name and picture_mode through null checks, so a
    /// payload without them leaves their labels and values out.
    /// </summary>
    class USBDetailInfo
    {
        public string title;    // Mandatory
        public Info device_type;    // Mandatory
        public Info name;   // Optional
        public Info picture_mode;   // Optional
        public Space space; // Mandatory
        public string usb_icon; // Mandatory
        public string ok;   // Mandatory
    }
}
