/*
 * String keys that both IPC sides use in bundles, for function IDs, first and second parameters,
 * return and out values, listener names and IDs, and event data.
 */
namespace Tizen.TV.Service.CoBA.Common.CustomIPC
{
    public class CommonKey
    {
        public static readonly string KEY_FUNCTION_ID = "function_id";
        public static readonly string KEY_FIRST_PARAM = "1st_param";
        public static readonly string KEY_SECOND_PARAM = "2nd_param";
        /// <summary>
        /// ParcelUtil adds this key to stand for a call with no parameters, and on receipt turns
        /// any bundle holding it with a non-empty value back into null.
        /// </summary>
        public static readonly string KEY_NO_PARAM = "no_param";
        public static readonly string KEY_RETURN_VALUE = "return_value";
        public static readonly string KEY_FIRST_OUT_PARAM = "1st_out_param";
        public static readonly string KEY_SECOND_OUT_PARAM = "2nd_out_param";
        public static readonly string KEY_Listener_NAME = "name";
        public static readonly string KEY_EVENT_DATA = "event_data";
        public static readonly string KEY_LISTENER_ID = "listener_id";
    }
}
