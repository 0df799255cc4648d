/*
 * Sends search requests over the shared websocket connection and routes their asynchronous replies
 * back to callbacks keyed by request URL. Callers stage optional headers, params, body and user
 * data in static fields, then call Send. Send registers the callback under the URL, fires the
 * command and returns a time-based request id that Cancel takes. Replies reach
 * SearchHelperCallback through the "SearchHelperResponse" handler that Init registers once, and
 * each is matched by its reqUrl. GetReqSetup is a separate blocking query that uses the version
 * string set by Init, and all state is static, so every caller shares one staged request and one
 * callback table.
 */
using System;
using LitJson;
using System.Collections.Generic;

namespace Tizen.TV.Service.Seal
{
    public class SealSearchHelper
    {
        #region ENUM
        /// <summary>
        /// Numbering starts at 6 and each later member is one higher, so REST_DATA_V5_APPS is 16
        /// and REST_DATA_V5_UMDEPGS is 28; the blank line does not break the sequence.
        /// </summary>
        public enum reqType_e {
            REST_DATA_V5_PROGRAMS = 6,
            REST_DATA_V5_KEYWORDS,
            REST_DATA_V5_SENTENCES,
            REST_DATA_V5_DOMAINS,
            REST_DATA_V5_CHANNELS,
            REST_DATA_V5_EPGS,
            REST_DATA_V5_UMDCHANNELS,
            REST_DATA_V5_UMDSHOWS,
            REST_DATA_V5_UMDMOVIES,
            REST_DATA_V5_UMDSPORTS,

            REST_DATA_V5_APPS,
            REST_DATA_V5_VCS,
            REST_DATA_V5_VCTVODS,
            REST_DATA_V5_POOQS,
            REST_DATA_V5_CNTVS,
            REST_DATA_V5_IMGOS,
            REST_DATA_V5_PPTVS,
            REST_DATA_V5_INTERTVS,
            REST_DATA_V5_YOUKUS,
            REST_DATA_V5_VEVOS,
            REST_DATA_V5_YOUTUBES,
            REST_DATA_V5_WEBS,
            REST_DATA_V5_UMDEPGS
        };

        /// <summary>
        /// Mirrors reqType_e member for member with the same values, e.g. REST_DATA_APPS is also
        /// 16, so both GetReqSetup overloads send the same reqType number for matching names.
        /// </summary>
        public enum reqType_onemain_e {
            REST_DATA_PROGRAMS = 6,
            REST_DATA_KEYWORDS,
            REST_DATA_SENTENCES,
            REST_DATA_DOMAINS,
            REST_DATA_CHANNELS,
            REST_DATA_EPGS,
            REST_DATA_UMDCHANNELS,
            REST_DATA_UMDSHOWS,
            REST_DATA_UMDMOVIES,
            REST_DATA_UMDSPORTS,

            REST_DATA_APPS,
            REST_DATA_VCS,
            REST_DATA_VCTVODS,
            REST_DATA_POOQS,
            REST_DATA_CNTVS,
            REST_DATA_IMGOS,
            REST_DATA_PPTVS,
            REST_DATA_INTERTVS,
            REST_DATA_YOUKUS,
            REST_DATA_VEVOS,
            REST_DATA_YOUTUBES,
            REST_DATA_WEBS,
            REST_DATA_UMDEPGS
        };
        #endregion ENUM

        #region DELEGATE
        /// <summary>
        /// Receives the reply's rsp object serialized as a JSON string, not the whole reply.
        /// </summary>
        public delegate void CallbackDelegate(string response);
        #endregion DELEGATE

        #region VARIABLE
        /// <summary>
        /// Guards Init so the websocket handler is registered only once per process.
        /// </summary>
        private static bool bRegistered = false;
        /// <summary>
        /// Once set, asynchronous search replies are dropped until the next Send clears it.
        /// </summary>
        private static bool bStopSearchAll = false;

        /// <summary>
        /// Sent as reqVersion by GetReqSetup only; Send does not include it.
        /// </summary>
        private static string version = "v6";
        /// <summary>
        /// Staged body for the next Send; the empty string means no strBody field is sent.
        /// </summary>
        private static string strBody = "";

        /// <summary>
        /// Holds one callback per URL: a later Send to the same URL replaces the earlier callback,
        /// and entries are not removed after a reply, so repeated replies for that URL all reach
        /// the latest callback.
        /// </summary>
        private static Dictionary<string, CallbackDelegate> SearchHelperCBList = new Dictionary<string, CallbackDelegate>();
        #endregion VARIABLE

        #region PUBLIC METHOD
        /// <summary>
        /// Can be called repeatedly; Send and Cancel call it themselves, so an explicit call is
        /// only needed to register the handler before any request.
        /// </summary>
        public static void Init()
        {
            if (!bRegistered)
            {
                SealLogger.D("[SealSearchHelper] - register callback!");
                WebsocketConnection.SetCallback("SearchHelperResponse", SearchHelperCallback);
                bRegistered = true;
            }
        }
        /// <summary>
        /// Stores the version before registering, so the new value applies to later GetReqSetup
        /// calls whether or not the handler was already registered.
        /// </summary>
        public static void Init(string version)
        {
            SealSearchHelper.version = version;
            Init();
        }
        /// <summary>
        /// Only sets the flag; nothing is sent to the service and pending requests are not
        /// cancelled, their replies are just ignored when they arrive.
        /// </summary>
        public static void StopSearchall() {
            bStopSearchAll = true;
        }
        #endregion PUBLIC METHOD

        #region PRIVATE METHOD
        /// <summary>
        /// Returns an empty string on every path; reply data reaches the caller only through the
        /// matched callback.
        /// </summary>
        private static string SearchHelperCallback(JsonData RetValue)
        {
            if (RetValue["rsp"] == null)
            {
                SealLogger.D("[SealSearchHelper] response error");
                return "";
            }
            string reqUrl = "";
            
            SealLogger.D("[SealSearchHelper] bStopSearchAll = " + bStopSearchAll);
            // Checked before any lookup, so a stopped search drops replies for every URL until
            // the next Send.
            if (bStopSearchAll) {
                SealLogger.D("[SealSearchHelper] searchall already stop!!!");
                return "";
            }

            // Accepts the URL under either reqUrl or requrl, preferring reqUrl; if neither exists
            // reqUrl stays empty and the reply matches only a callback registered for an empty
            // URL.
            if (RetValue["rsp"]["reqUrl"] != null){
                reqUrl = RetValue["rsp"]["reqUrl"].ToString();
            }
            else if (RetValue["rsp"]["requrl"] != null){
                reqUrl = RetValue["rsp"]["requrl"].ToString();
            }
            SealLogger.D("[SealSearchHelper] - RestCallback reqUrl = " + reqUrl);
            SealLogger.D("[SealSearchHelper] - RestCallback RetValue = " + RetValue.ToString());

            // Replies whose URL has no registered callback are dropped without an error log.
            if (SearchHelperCBList.ContainsKey(reqUrl)) {
                SealLogger.D("[SealSearchHelper] -SearchHelperCallback 000 ");
                // Decodes percent-escapes in uri in place before serializing, so the callback sees
                // e.g. a%20b as "a b".
                if (RetValue["rsp"]["uri"] != null)
                {
                    RetValue["rsp"]["uri"] = System.Uri.UnescapeDataString(RetValue["rsp"]["uri"].ToString());
                }
            // Only the rsp subtree is serialized and handed on.
            String tmp = RetValue["rsp"].ToString();
            SearchHelperCBList[reqUrl](tmp);

            SealLogger.D("[SealSearchHelper] -SearchHelperCallback 111 ");
            }
            return "";
        }
        #endregion PRIVATE METHOD

        #region API
        //SpecifyReq
        #region API GetReqSetup
        public static JsonData GetReqSetup(reqType_onemain_e reqType)
        {
            // Blocks until the service answers; reqType goes out as its numeric value and
            // reqVersion as the current version. A null, empty or "error" reply yields null,
            // anything else is parsed into JsonData.
            SealLogger.D("[searchHelper] - reqType: " + reqType);
            SealLogger.D("[searchHelper] - reqVersion : " + version);
            JsonData cmd = new JsonData();
            cmd["module"] = "SearchHelper";
            cmd["func"] = "GetReqSetup";
            JsonData parms = new JsonData();
            parms["reqType"] = System.Convert.ToUInt32(reqType);
            parms["reqVersion"] = version;
            cmd["params"] = parms;
            string ret = WebsocketConnection.SendSync(cmd.ToString());
            SealLogger.D("[searchHelper] - GetReqSetup ret: " + ret);
            if (ret != null && ret != "" && ret != "error")
            {
                return JsonHelper.ConvertJsonObject(ret);
            }
            else
            {
                SealLogger.E("[searchHelper] - error");
                return null;
            }
        }

        /// <summary>
        /// Same request as the reqType_onemain_e overload; since the enums share values,
        /// REST_DATA_V5_EPGS and REST_DATA_EPGS both send 11.
        /// </summary>
        public static JsonData GetReqSetup(reqType_e reqType)
        {
            SealLogger.D("[searchHelper] - reqType: " + reqType);
            SealLogger.D("[searchHelper] - reqVersion : " + version);
            JsonData cmd = new JsonData();
            cmd["module"] = "SearchHelper";
            cmd["func"] = "GetReqSetup";
            JsonData parms = new JsonData();
            parms["reqType"] = System.Convert.ToUInt32(reqType);
            parms["reqVersion"] = version;
            cmd["params"] = parms;
            string ret = WebsocketConnection.SendSync(cmd.ToString());
            SealLogger.D("[searchHelper] - GetReqSetup ret: " + ret);
            if (ret != null && ret != "" && ret != "error")
            {
                return JsonHelper.ConvertJsonObject(ret);
            }
            else
            {
                SealLogger.E("[searchHelper] - error");
                return null;
            }
        }
        #endregion API GetReqSetup
        //GenericReq
        #region API ClearPreReq
        static JsonData headerList = null;
        /// <summary>
        /// Together with headerList, these staged parts are shared by every caller and persist
        /// across Sends until ClearPreReq, so a header set for one request is also attached to
        /// later ones.
        /// </summary>
        static JsonData paramList = null;
        static JsonData userData = null;

        /// <summary>
        /// Resets all four staged parts; call it before the Set* calls for a new request so nothing
        /// carries over from the last one.
        /// </summary>
        public static void ClearPreReq() {
            strBody = "";
            headerList = null;
            paramList = null;
            userData = null;
        }
        #endregion API ClearPreReq

        #region API SetHeader
        /// <summary>
        /// Stores the reference, so changes the caller makes to the object before Send show up in
        /// the request.
        /// </summary>
        public static void SetHeader(JsonData headerList)
        {
            SealSearchHelper.headerList = headerList;
        }
        #endregion API SetHeader

        #region API SetParam
        public static void SetParam(JsonData paramList)
        {
            SealSearchHelper.paramList = paramList;
        }
        #endregion API SetParam

        #region API SetBody
        public static void SetBody(string strBody)
        {
            SealSearchHelper.strBody = strBody;
        }
        #endregion API SetBody

        #region API SetUserData
        public static void SetUserData(JsonData userData)
        {
            SealSearchHelper.userData = userData;
        }
        #endregion API SetUserData

        #region API Send
        /// <summary>
        /// Expected order is ClearPreReq, the Set* calls, then Send; strUrl also serves as the
        /// routing key for the reply.
        /// </summary>
        public static string Send(string strUrl, string method, CallbackDelegate CbFunc)
        {
            SealLogger.D("[searchHelper] - Send");
            // Makes sure replies have a registered handler before the request goes out.
            Init();
            // Clearing the stop flag here re-enables reply delivery for this and every other
            // pending URL.
            bStopSearchAll = false;
            if (SearchHelperCBList.ContainsKey(strUrl))
            {
                SearchHelperCBList.Remove(strUrl);
            }
            SearchHelperCBList[strUrl] = CbFunc;
         
            JsonData cmd = new JsonData();
            cmd["module"] = "SearchHelper";
            cmd["func"] = "Send";
            JsonData parms = new JsonData();
            // Ticks count 100-nanosecond units; subtracting the fixed offset and dividing by 10000
            // gives a millisecond count, so two Sends 5 ms apart get ids 5 apart.
            long requestId = (DateTime.Now.ToUniversalTime().Ticks - 621355968000000000) / 10000;
            parms["reqId"] = requestId.ToString();
            parms["method"] = method;
            parms["strUrl"] = strUrl;

            // Each staged part is added only when set, so the service sees an absent field rather
            // than a null one.
            if (headerList != null)
            {
                parms["headerList"] = headerList;
            }

            if (paramList != null)
            {
                parms["paramList"] = paramList;
            }

            if (userData != null)
            {
                parms["userData"] = userData;
            }

            if (strBody != "") {
                parms["strBody"] = strBody;
            }
            cmd["params"] = parms;
            // No per-request completion callback is passed; the reply comes back through
            // SearchHelperCallback and is matched by strUrl.
            WebsocketConnection.SendAsync(cmd.ToString(), null);
            SealLogger.E("[searchHelper] - request id: " + requestId);
            // The id is returned as a string for use with Cancel.
            return requestId.ToString();
        }
        #endregion API Send

        #region API Cancel
        /// <summary>
        /// Sends the id under the key reqid; the callback table is left untouched, so the URL's
        /// callback stays registered.
        /// </summary>
        public static void Cancel(string reqId) {
            SealLogger.E("[searchHelper] - cancel id: " + reqId);
            Init();
            JsonData cmd = new JsonData();
            cmd["module"] = "SearchHelper";
            cmd["func"] = "Cancel";
            JsonData parms = new JsonData();
            parms["reqid"] = reqId;
            cmd["params"] = parms;
            WebsocketConnection.SendAsync(cmd.ToString(), null);
        }
        #endregion API Cancel
        #endregion API
    }
}
