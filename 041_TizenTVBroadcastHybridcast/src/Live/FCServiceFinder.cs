/*
 * Converts between live channels, service ids and program source ids by asking a remote service
 * over Interop.FIIPCConnection_Bridge. Each method packs the activity id plus its lookup key into
 * one JObject, sends it with RemoteCall and unmarshals the reply through FCMarshal. Instance hands
 * out a lazily created shared object.
 */
using Newtonsoft.Json.Linq;
using Tizen.TV.Broadcast.Hybridcast.Privileage;
using Tizen.TV.Broadcast.Hybridcast.Types;
using Tizen.TV.Broadcast.Hybridcast.Utility;

namespace Tizen.TV.Broadcast.Hybridcast.Live
{
    internal class FCServiceFinder : IServiceFinder
    {
        private static FCServiceFinder _instance;

        public FCServiceFinder()
        {
            PrivileageUtil.IsAllowed();
        }

        public static FCServiceFinder Instance()
        {
            if (_instance == null)
            {
                _instance = new FCServiceFinder();
            }
            return _instance;
        }

        public bool GetLiveChannelByServiceID(LiveContentActivity activityID, ulong serviceID, out LiveChannelAttribute liveChannel)
        {
            JObject input = new JObject();
            FCMarshal.activityIDToJson(activityID, ref input);
            FCMarshal.VCServiceIdToJson(serviceID, ref input);

            JObject returnValue;
            // A failed call yields a default-constructed LiveChannelAttribute, not null.
            if (!Interop.FIIPCConnection_Bridge.RemoteCall("GetFCRemoteChannelByTCServiceId", input, out returnValue))
            {
                liveChannel = new LiveChannelAttribute();
                return false;
            }
            FCMarshal.JsonToFCRemoteChannel(returnValue, out liveChannel);
            return true;
        }

        public bool GetServiceIDByLiveChannel(LiveContentActivity activityID, LiveChannelAttribute liveChannel, out ulong serviceID)
        {
            JObject input = new JObject();
            FCMarshal.activityIDToJson(activityID, ref input);
            FCMarshal.FCRemoteChannelToJson(liveChannel, ref input);

            JObject returnValue;
            if (!Interop.FIIPCConnection_Bridge.RemoteCall("GetTCServiceIdByFCRemoteChannel", input, out returnValue))
            {
                // Zero is only a placeholder here; the returned bool, not the id, tells a failure
                // apart.
                serviceID = 0;
                return false;
            }
            // True is returned once RemoteCall succeeds; how VCJsonToServiceId handles the reply
            // does not change that.
            FCMarshal.VCJsonToServiceId(returnValue, out serviceID);
            return true;
        }

        public bool GetServiceIDByProgramSourceID(LiveContentActivity activityID, string in_program_source_id, out ulong serviceID)
        {
            JObject input = new JObject();
            FCMarshal.activityIDToJson(activityID, ref input);
            FCMarshal.ProgramSourceIDToJson(in_program_source_id, ref input);

            JObject returnValue;
            if (!Interop.FIIPCConnection_Bridge.RemoteCall("GetTCServiceIdByProgramSourceID", input, out returnValue))
            {
                // This is the only lookup in the class that logs its failure, at Fatal level,
                // before returning.
                Logger.Fatal("GetTCServiceIdByProgramSourceID fail");
                serviceID = 0;
                return false;
            }
            FCMarshal.VCJsonToServiceId(returnValue, out serviceID);
            return true;
        }
    }
}
