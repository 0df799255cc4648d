/*
 * Forwards live-channel queries to a remote service over Interop.FIIPCConnection_Bridge and turns
 * the JSON replies into channel, genre, config, program and activity objects. Each query method
 * follows one path: FCMarshal helpers add the arguments as keys on a fresh JObject, RemoteCall
 * sends it under a command name, and on success an FCMarshal helper fills the out parameter. Apart
 * from the lazily created shared instance the class keeps no state, so its methods can be called
 * in any order.
 */
using System.Collections.Generic;
using Newtonsoft.Json.Linq;
using Tizen.TV.Broadcast.Hybridcast.Privileage;
using Tizen.TV.Broadcast.Hybridcast.Types;
using Tizen.TV.Broadcast.Hybridcast.Utility;

namespace Tizen.TV.Broadcast.Hybridcast.Live
{
    internal class FCLive : ILive
    {
        /// <summary>
        /// Shared object handed out by Instance; it stays null until Instance is first called.
        /// </summary>
        private static FCLive _instance;

        /// <summary>
        /// Calls PrivileageUtil.IsAllowed whenever an instance is built, including the one Instance
        /// creates.
        /// </summary>
        public FCLive()
        {
            PrivileageUtil.IsAllowed();
        }

        /// <summary>
        /// Creates the instance on the first call and returns that same object afterward; the
        /// constructor stays public, so this is not the only way to get an FCLive.
        /// </summary>
        public static FCLive Instance()
        {
            if (_instance == null)
            {
                _instance = new FCLive();
            }
            return _instance;
        }

        public bool GetTunableChannelList(LiveContentActivity activityID, out List<LiveChannelAttribute> channels)
        {
            JObject input = new JObject();
            FCMarshal.activityIDToJson(activityID, ref input);

            JObject returnValue;
            // On a failed remote call the out list is empty rather than null, so callers can
            // iterate it without a null check; true is returned whenever the call succeeds,
            // whatever the unmarshal step makes of the reply.
            if (!Interop.FIIPCConnection_Bridge.RemoteCall("GetTunableChannelList", input, out returnValue))
            {
                channels = new List<LiveChannelAttribute>();
                return false;
            }
            FCMarshal.JsonToChannelList(returnValue, out channels);
            return true;
        }

        public bool GetFeaturedChannels(LiveContentActivity activityID, out List<LiveChannelAttribute> channels)
        {
            JObject input = new JObject();
            FCMarshal.activityIDToJson(activityID, ref input);

            JObject returnValue;
            if (!Interop.FIIPCConnection_Bridge.RemoteCall("GetFeaturedChannels", input, out returnValue))
            {
                channels = new List<LiveChannelAttribute>();
                return false;
            }

            FCMarshal.JsonToChannelList(returnValue, out channels);
            return true;
        }

        public bool GetLiveContentConfig(LiveContentActivity activityID, out LiveMSOConfigAttribute config)
        {
            JObject input = new JObject();
            FCMarshal.activityIDToJson(activityID, ref input);

            JObject returnValue;
            // The command name sent differs from the method name; this string is what the remote
            // side receives, so renaming the method leaves it unchanged.
            if (!Interop.FIIPCConnection_Bridge.RemoteCall("GetRemoteContentConfig", input, out returnValue))
            {
                config = new LiveMSOConfigAttribute();
                return false;
            }
            FCMarshal.JsonToFCRemoteMSOConfig(returnValue, out config);
            return true;
        }

        public bool NotifyPreviewDownloaderFinish(string appID)
        {
            string returnValue;
            // Unlike the other methods this passes the app id as a plain string and gets a string
            // reply, and the result comes from ParseReturnValue, so a successful call can still
            // return false.
            if (!Interop.FIIPCConnection_Bridge.RemoteCall("NotifyPreviewDownloaderFinish", appID, out returnValue))
            {
                return false;
            }
            return Interop.FIIPCConnection_Bridge.ParseReturnValue(returnValue);
        }

        public bool GetGenreList(LiveContentActivity activityID, out List<GenreAttribute> genres)
        {
            JObject input = new JObject();
            FCMarshal.activityIDToJson(activityID, ref input);

            JObject returnValue;
            if (!Interop.FIIPCConnection_Bridge.RemoteCall("GetGenreList", input, out returnValue))
            {
                genres = new List<GenreAttribute>();
                return false;
            }

            FCMarshal.JsonToGenreList(returnValue, out genres);
            return true;
        }

        public bool GetLiveProgramByProgramSourceID(LiveContentActivity activityID, string ProgramSourceId, ulong UtcCurrentTime, out LiveProgramAttribute program)
        {
            JObject input = new JObject();
            // All three helpers write keys into the same input object, so one request carries the
            // activity, the program source id and the UTC time together.
            FCMarshal.activityIDToJson(activityID, ref input);
            FCMarshal.ProgramSourceIDToJson(ProgramSourceId, ref input);
            FCMarshal.UtcCurrentTimeToJson(UtcCurrentTime, ref input);

            JObject returnValue;
            if (!Interop.FIIPCConnection_Bridge.RemoteCall("GetFCRemoteProgramByProgramSourceID", input, out returnValue))
            {
                program = new LiveProgramAttribute();
                return false;
            }

            FCMarshal.JsonToProgram(returnValue, out program);
            return true;
        }

        public bool GetLiveContentActivityByTVSourceAndTVMode(Source source, int antennaMode, int serviceMode, out LiveContentActivity activityID)
        {
            JObject input = new JObject();
            FCMarshal.TVSourceAndTVModeToJson(source, antennaMode, serviceMode, ref input);

            JObject returnValue;
            if (!Interop.FIIPCConnection_Bridge.RemoteCall("GetRemoteContentActivityByTVSourceAndTSTVMode", input, out returnValue))
            {
                // SlotUnknown is only the failure placeholder; check the returned bool, not just
                // activityID.
                activityID = LiveContentActivity.SlotUnknown;
                return false;
            }

            FCMarshal.JsonToActivityID(returnValue, out activityID);
            return true;
        }


    }
}
