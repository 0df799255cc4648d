/*
 * Drives TV Plus features (channel logos, preview data, deep links, on/off switches and the home
 * screen) by sending JSON commands to a remote service through Interop.FIIPCConnection_Bridge.
 * Methods build a JObject with FCMarshal helpers, or from caller text for deep links, call
 * RemoteCall and read the reply back through FCMarshal. Two success rules coexist: lookups return
 * true as soon as the call succeeds, while the setters and LaunchTVPlusHomeScreen return what the
 * reply itself reports.
 */
using Newtonsoft.Json.Linq;
using Tizen.TV.Broadcast.Hybridcast.Privileage;
using Tizen.TV.Broadcast.Hybridcast.Utility;

namespace Tizen.TV.Broadcast.Hybridcast.TVPlus
{
    internal class FCTVPlus : ITVPlus
    {

        private static FCTVPlus _instance;

        public FCTVPlus()
        {
            PrivileageUtil.IsAllowed();
        }

        public static FCTVPlus Instance()
        {
            if (_instance == null)
            {
                _instance = new FCTVPlus();
            }
            return _instance;
        }

        public bool GetChannelLogo(ulong serviceId, ChannelLogoSize logoSize, out string channelLogoPath)
        {
            JObject input = new JObject();
            FCMarshal.VCServiceIdToJson(serviceId, ref input);
            FCMarshal.LogoSizeToJson(logoSize, ref input);

            JObject returnValue;
            if (!Interop.FIIPCConnection_Bridge.RemoteCall("GetChannelLogo", input, out returnValue))
            {
                // A failed call leaves an empty path rather than null.
                channelLogoPath = "";
                return false;
            }
            FCMarshal.JsonToChannelLogo(returnValue, out channelLogoPath);
            return true;

        }

        public bool SetMyTvplus(bool condition)
        {
            JObject input = new JObject();
            FCMarshal.BoolToJson(condition, ref input);

            JObject returnValue;
            // The result is the bool read from the reply, so false covers both a failed remote
            // call and a reply that reports false.
            if (!Interop.FIIPCConnection_Bridge.RemoteCall("SetMyTvplus", input, out returnValue))
            {
                return false;
            }

            bool outBool = false;
            FCMarshal.JsonToBool(returnValue, out outBool);
            return outBool;
        }


        public bool GetTvplusPreviewData(out string outData)
        {
            JObject input = new JObject();
            JObject returnValue;
            if (!Interop.FIIPCConnection_Bridge.RemoteCall("GetTvplusPreviewData", input, out returnValue))
            {
                outData = "";
                return false;
            }
            // No FCMarshal step runs here: the whole reply is handed back as JSON text from
            // JObject.ToString, which Newtonsoft formats with indentation.
            outData = returnValue.ToString();
            return true;
        }

        public bool SetDeepLink(string deepLinkInfo)
        {
            JObject input = new JObject();
            // The empty JObject above is replaced by the parsed caller text; JObject.Parse throws
            // on text that is not a JSON object, and nothing here catches it.
            input = JObject.Parse(deepLinkInfo);

            JObject returnValue;
            if (!Interop.FIIPCConnection_Bridge.RemoteCall("SetDeepLink", input, out returnValue))
            {
                return false;
            }

            bool outBool = false;
            FCMarshal.JsonToBool(returnValue, out outBool);

            return outBool;
        }

        public bool SetTVPlusOnOff(bool onoff)
        {
            JObject input = new JObject();
            FCMarshal.BoolToJson(onoff, ref input);

            JObject returnValue;
            if (!Interop.FIIPCConnection_Bridge.RemoteCall("SetTVPlusOnOff", input, out returnValue))
            {
                return false;
            }

            bool outBool = false;
            FCMarshal.JsonToBool(returnValue, out outBool);
            return outBool;
        }

        public bool GetServiceIdFromOnTVProviderAndService(string onTvProviderId, string onTvServiceId, out ulong serviceId)
        {
            JObject input = new JObject();
            FCMarshal.ProviderIdAndServiceIdToJson(onTvProviderId, onTvServiceId, ref input);

            JObject returnValue;
            if (!Interop.FIIPCConnection_Bridge.RemoteCall("GetServiceIdFromOnTVProviderAndService", input, out returnValue))
            {
                // Zero stands in only on failure; check the returned bool.
                serviceId = 0;
                return false;
            }
            FCMarshal.VCJsonToServiceId(returnValue, out serviceId);
            return true;
        }

        public bool LaunchTVPlusHomeScreen()
        {
            JObject input = new JObject();

            JObject returnValue;
            if (!Interop.FIIPCConnection_Bridge.RemoteCall("LaunchTVPlusHomeScreen", input, out returnValue))
            {
                return false;
            }

            int retVal;
            FCMarshal.JsonToInteger(returnValue, out retVal);

            // The reply carries an integer status where only 0 means success; any other value, say
            // 1 or -1, gives false.
            if (retVal == 0)
                return true;

            return false;
        }
    }
}
