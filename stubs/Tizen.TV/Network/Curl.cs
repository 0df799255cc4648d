// Stand-in for Tizen.TV.Network.Curl, the TV's server-request library: the header name and value pairs
// that the TV adds to a request to its servers, built from the device's identity in vconf (the same
// keys the config adapters read: db/comss/...).
using System.Runtime.InteropServices;
using System.Text;

namespace Tizen.TV.Network.Curl
{
    public static class CurlManager
    {
        [DllImport("libvconf.so.0")]
        private static extern global::System.IntPtr vconf_get_str(string key);

        [DllImport("libc", EntryPoint = "free")]
        private static extern void Free(global::System.IntPtr ptr);

        [DllImport("/usr/lib/libcapi-system-info.so.0")]
        private static extern int system_info_get_value_string(int key, out global::System.IntPtr value);

        /// <summary>The model's software version (system-info SW_VERSION_KEY, number 3), or "".</summary>
        private static string SoftwareVersion()
        {
            if (system_info_get_value_string(3, out global::System.IntPtr value) != 0 || value == global::System.IntPtr.Zero)
            {
                return "";
            }
            string result = Marshal.PtrToStringAnsi(value);
            Free(value);
            return result;
        }

        private static string Vconf(string key)
        {
            global::System.IntPtr value = vconf_get_str(key);
            if (value == global::System.IntPtr.Zero)
            {
                return "";
            }
            string result = Marshal.PtrToStringAnsi(value);
            Free(value);
            return result;
        }

        /// <summary>The client header: the model and its firmware, as the servers identify a TV.</summary>
        public static void GetSmartTVClient(out StringBuilder header, out StringBuilder value)
        {
            header = new StringBuilder("X-Smart-TV-Client");
            value = new StringBuilder(Vconf("db/comss/modelid") + "/" + Vconf("db/comss/infolinkversion"));
        }

        /// <summary>The user token header: the terms the viewer agreed to.</summary>
        public static void GetUserTokenValue(out StringBuilder header, out StringBuilder value)
        {
            header = new StringBuilder("X-User-Token");
            value = new StringBuilder(Vconf("db/homedatacontrol/disclaimeragrees"));
        }

        /// <summary>The infolink (server software) version and the firmware code the servers know the TV by.</summary>
        public static void GetInfoLinkFirmcodeout(out StringBuilder infolink, out StringBuilder firmcode)
        {
            infolink = new StringBuilder(Vconf("db/comss/infolinkversion"));
            firmcode = new StringBuilder(SoftwareVersion());
        }

        /// <summary>The country header: the country the TV is set up for.</summary>
        public static void GetCountyCode(out StringBuilder header, out StringBuilder value)
        {
            header = new StringBuilder("X-Country-Code");
            value = new StringBuilder(Vconf("db/comss/countrycode"));
        }

        /// <summary>The device unique id header.</summary>
        public static void GetDUIDValue(out StringBuilder header, out StringBuilder value)
        {
            header = new StringBuilder("X-DUID");
            value = new StringBuilder(Vconf("db/comss/duid"));
        }

        [DllImport("/usr/lib/libcomss-api.so", EntryPoint = "comss_get_gpmurl")]
        private static extern int comss_get_gpmurl(string serviceKey, out global::System.IntPtr url);

        /// <summary>The full URL of a server API: the GPM server of its service (the path's first segment,
        /// from ComSS), the path, then the parameters; "" when ComSS knows no server for it.</summary>
        public static void GetUri(string api, string parameters, out StringBuilder uri)
        {
            uri = new StringBuilder();
            if (comss_get_gpmurl(api.TrimStart('/').Split('/')[0], out global::System.IntPtr url) != 1 || url == global::System.IntPtr.Zero)
            {
                return;
            }
            uri.Append(Marshal.PtrToStringAnsi(url)).Append(api).Append(parameters);
            Free(url);
        }

        /// <summary>The device's access token header.</summary>
        public static void GetATokenValue(out StringBuilder header, out StringBuilder value)
        {
            header = new StringBuilder("X-AToken");
            value = new StringBuilder(Vconf("db/comss/atoken"));
        }
    }
}
