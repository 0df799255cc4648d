/*
 * Wraps a "CSF" module reached over a websocket. Each public static method builds a CommandObject
 * with module "CSF", a function name and, for most, the caller's string under "input", then sends
 * it through WebsocketConnection. Synchronous calls return the reply string converted by
 * ParseToJson, ParseToInt, ParseToBool or JsonHelper.ConvertJsonObject; asynchronous calls return
 * nothing or 0. Events pushed later arrive at CsfCallback, which looks up the message's "req"
 * value in the shared CsfCBList and hands the "rsp" part to the delegate stored there. Every
 * public method except init and Destroy runs init or initForApps before sending, and both are
 * guarded by the shared bRegistered flag, which Destroy clears.
 */
using System;
using System.Collections.Generic;

using Log = Tizen.Log;
using static Tizen.TV.Service.Seal.CommonFunc;

namespace Tizen.TV.Service.Seal
{
    public class SealCsf
    {
        /// <summary>
        /// Signature for caller callbacks; CsfCallback passes only the "rsp" member of a pushed
        /// message, not the whole message.
        /// </summary>
        public delegate void CallbackDelegate(LitJson.JsonData InValue);
        /// <summary>
        /// Shared by init and initForApps, so whichever of them runs first sets it and the other
        /// then does nothing. Only Destroy sets it back to false.
        /// </summary>
        static private bool bRegistered = false;
        /// <summary>
        /// Maps a "req" string to the one delegate that handles it. Each key holds at most one
        /// delegate, so registering again under the same key replaces the earlier one.
        /// </summary>
        static private Dictionary<string, CallbackDelegate> CsfCBList = new Dictionary<string, CallbackDelegate>();

        /// <summary>
        /// Service ids run from 100 through 118 in steps of one. CSF_EX_MAX_ID, 119, is one past
        /// the last id, and CSF_EX_NONE_ID, 0, lies outside that range.
        /// </summary>
        public const int CSF_EX_NONE_ID = 0;                           //!< Service id unknown
        public const int CSF_EX_PVRUSB_ID = 100;                       //!< PVR USB service id
        public const int CSF_EX_HDD_ID = 101;                          //!< PVR HDD service id
        public const int CSF_EX_USB_ID = 102;                          //!< USB service id
        public const int CSF_EX_PTP_ID = 103;                          //!< PTP service id
        public const int CSF_EX_DLNA_ID = 104;                         //!< DLNA service id
        public const int CSF_EX_SCONNECT_ID = 105;                     //!< Screen Connect service id
        public const int CSF_EX_ODD_ID = 106;                          //!< ODD service id
        public const int CSF_EX_ODD_CDDA_ID = 107;                     //!< ODD CDDA service id
        public const int CSF_EX_ODD_VCD_ID = 108;                      //!< ODD VCD service id
        public const int CSF_EX_ODD_DVD_VIDEO_ID = 109;                //!< ODD DVD video service id
        public const int CSF_EX_ODD_BDROM_ID = 110;                    //!< ODD bdrom service id
        public const int CSF_EX_ODD_BDRE_ID = 111;                     //!< ODD bdre service id
        public const int CSF_EX_ODD_DATA_ID = 112;                     //!< ODD data storage service id
        public const int CSF_EX_IPOD_ID = 113;                         //!< iPod service id
        public const int CSF_EX_PICASA_ID = 114;                       //!< Picasa service id
        public const int CSF_EX_FACEBOOK_ID = 115;                     //!< Facebook service id
        public const int CSF_EX_FAMILYSTORY_ID = 116;                  //!< Familystory service id
        public const int CSF_EX_CLOUDSTORAGE_ID = 117;                 //!< Cloud storage service id
        public const int CSF_EX_NDRIVE_ID = 118;                       //!< Nhn ndrive service id
        public const int CSF_EX_MAX_ID = 119;

        /// <summary>
        /// Event codes numbered 0 through 29 without gaps. The thumbnail codes further down start
        /// at 100, so the two ranges never overlap.
        /// </summary>
        public const int CSF_EVENT_REQUEST_LIST_SUCCESS = 0;
        public const int CSF_EVENT_REQUEST_LIST_FAIL = 1;
        public const int CSF_EVENT_REQUEST_DETAIL_SUCCESS = 2;
        public const int CSF_EVENT_REQUEST_DETAIL_FAIL = 3;
        public const int CSF_EVENT_ACT_SUCCESS = 4;
        public const int CSF_EVENT_ACT_FAIL = 5;
        public const int CSF_EVENT_DISCONNECT_SUCCESS = 6;
        public const int CSF_EVENT_DISCONNECT_FAIL = 7;
        public const int CSF_EVENT_REQUEST_LIST_EMPTY = 8;
        public const int CSF_EVENT_REQUEST_DETAIL_EMPTY = 9;
        public const int CSF_EVENT_ACT_PROGRESS_UPDATE = 10;
        public const int CSF_EVENT_SHARE_DONE = 11;
        public const int CSF_EVENT_SHARE_COMPLETE = 12;
        public const int CSF_EVENT_SHARE_FAIL = 13;
        public const int CSF_EVENT_SHARE_SOURCE_DEVICE_DISCONNECT = 14;
        public const int CSF_EVENT_SHARE_DEST_DEVICE_DISCONNECT = 15;
        public const int CSF_EVENT_SHARE_PVR_IS_RECORDING = 16;
        public const int CSF_EVENT_SHARE_ONE_FILE_FINISHED = 17;
        public const int CSF_EVENT_SHARE_ALL_FILE_FINISHED = 18;
        /**
        * Progress event for single file
        */
        public const int CSF_EVENT_SHARE_FILE_UPDATE = 19;

        /**
        * Remote application device connected
        */
        public const int CSF_EVENT_RA_DEVICE_CONNECTED = 20;

        /**
        * Remote application device disconnected
        */
        public const int CSF_EVENT_RA_DEVICE_DISCONNECTED = 21;

        /**
        * DLNA device stream provider connected
        */
        public const int CSF_EVENT_DLNA_DEVICE_CONNECTED = 22;

        /**
        * DLNA device disconnected
        */
        public const int CSF_EVENT_DLNA_DEVICE_DISCONNECTED = 23;

        /**
        * DLNA device get device finished
        */
        public const int CSF_EVENT_DLNA_GET_DEVICE_FINISHED = 24;

        /**
        * if device has been removed then csf request this event
        */
        public const int CSF_EVENT_RA_DEVICE_DISCONNECTED_ALL = 25;

        /**
        * request metadata result event
        */
        public const int CSF_EVENT_REQUEST_META_SUCCESS = 26;

        /**
        * request metadata result event
        */
        public const int CSF_EVENT_REQUEST_META_FAILED = 27;

        /**
        * request metadata is latest version. No update.
        */
        public const int CSF_EVENT_REQUEST_META_LATEST = 28;

        /// <summary>
        /// Last code of the contiguous 0 to 29 range.
        /// </summary>
        public const int CSF_EVENT_REQUEST_ITEM_NOT_EXIST = 29;

        /**
        * callback result event for thumbnail finished
        * @since_tizen 2.4
        */
        public const int CSF_EVENT_THUMBNAIL_FINISHED = 100;

        /**
        * callback result event for thumbnail fail
        * @since_tizen 2.4
        */
        public const int CSF_EVENT_THUMBNAIL_FAIL = 101;

        /**
        * callback result event for flash cache unknow
        * @since_tizen 2.4
        */
        public const int CSF_EVENT_THUMBNAIL_UNKNOW = 102;

        /// <summary>
        /// Page style codes run from 0 through 13; PAGE_STYLE_MAX, 14, is one past the last.
        /// </summary>
        public const int PAGE_STYLE_NONE = 0; /**< Page style none*/
        public const int PAGE_STYLE_ALL_GROUPS = 1; /**< ALL Group style*/
        public const int PAGE_STYLE_ALL_ITEMS = 2;  /**< ALL Item style*/
        public const int PAGE_STYLE_ALL_ITEMS_NOUPFOLDER = 3; /**< ALL Item style no up folder*/
        public const int PAGE_STYLE_ITEMS_IN_GROUP = 4;  /**< Item style in group*/
        public const int PAGE_STYLE_ALL = 5;             /**< Group and Item style no upfolder*/
        public const int PAGE_STYLE_ONE_GROUP_ITS_ITEMS = 6; /**< One Group's Items*/
        public const int PAGE_STYLE_SEARCH_ITEMS = 7; /**< Search style */
        public const int PAGE_STYLE_ALL_ITEMS_WITH_PLAYLIST = 8;  /**< ALL Item style with playlist*/
        public const int PAGE_STYLE_ALL_ITEMS_NOUPFOLDER_WITH_PLAYLIST = 9; /**< ALL Item style no up folder with playlist*/
        public const int PAGE_STYLE_ITEMS_IN_GROUP_WITH_PLAYLIST = 10;  /**< Item style in group with playlist*/
        public const int PAGE_STYLE_ALL_GROUPS_WITH_PLAYLIST = 11; /**< ALL Group style with playlist*/
        public const int PAGE_STYLE_ALL_PLAYLISTS = 12;  /**< ALL Playlist style*/
        public const int PAGE_STYLE_ALL_GROUPS_AND_ITEMS = 13; /**< ALL Group Item*/
        public const int PAGE_STYLE_MAX = 14; /**<  Page style max */

        /// <summary>
        /// Registers CsfCallback with the connection and sends a synchronous CSF Init, but only
        /// while bRegistered is false. If initForApps or GetStorages ran first, the flag is already
        /// true, so Init is not sent until Destroy resets the flag.
        /// </summary>
        public static void init()
        {
			if (bRegistered == false) {
                SealLogger.E("SealCsf - register callback!\n");
                //Register callback
                WebsocketConnection.SetCallback("CsfCallback", CsfCallback);
                // The flag is set before Init is sent, so a later call skips Init even if this
                // Init failed.
                bRegistered = true;

                //Initialize
                CommandObject command = new CommandObject();
                command.SetModule("CSF");
                command.SetFunction("Init");
                // The Init reply is only logged; nothing here inspects it or changes behaviour
                // because of it.
                var RetStr = WebsocketConnection.SendSync(command.GetCommand());
                SealLogger.D("SealCsf init result =" + RetStr);
            }
        }

        /// <summary>
        /// Registers CsfCallback without sending Init. Because it sets the same flag, a later
        /// init() will not send Init either.
        /// </summary>
        private static void initForApps()
        {
            if (bRegistered == false) {
                SealLogger.D("SealCsf - register callback!\n");
                //Register callback
                WebsocketConnection.SetCallback("CsfCallback", CsfCallback);
                bRegistered = true;
            }
        }

        /// <summary>
        /// Entry point for every pushed CSF message. The "req" value picks the delegate and the
        /// "rsp" value is passed to it; for example, {"req":"connect","rsp":{...}} reaches the
        /// delegate stored by Connect. It always returns an empty string.
        /// </summary>
        private static string CsfCallback(LitJson.JsonData RetValue)
        {
            string strReq = RetValue["req"].ToString();
            SealLogger.E("SealCsf - CsfCallback req = " + strReq);

            // A message whose req has no entry, or whose entry is null because a caller passed a
            // null delegate, is dropped without error.
            if (CsfCBList.ContainsKey(strReq) && CsfCBList[strReq] != null) {
                LitJson.JsonData RspReq = RetValue["rsp"];
                CsfCBList[strReq](RspReq);

                SealLogger.D("SealCsf - CsfCBList[req] END");
            }

            return "";
        }

        /// <summary>
        /// Applies the same replace-by-key rule that the public registration methods use inline:
        /// the newest delegate for eventType wins.
        /// </summary>
        private static void AddEventListener(string eventType, CallbackDelegate cb)
        {
            SealLogger.D("SealCsf - AddEventListener eventType = " + eventType);
            if (CsfCBList.ContainsKey(eventType))
            {
                CsfCBList.Remove(eventType);
            }
            CsfCBList[eventType] = cb;
        }

        /// <summary>
        /// Clears every stored delegate first, so nothing is dispatched to callers after this
        /// point. It then sends Destroy and resets bRegistered whatever the reply, so the next init
        /// registers CsfCallback again and resends Init. The result is the reply converted by
        /// ParseToBool.
        /// </summary>
        public static bool Destroy()
        {
            SealLogger.D("SealCsf - Destroy,remove all the callback event£¡");
            CsfCBList.Clear();

            CommandObject command = new CommandObject();
            command.SetModule("CSF");
            command.SetFunction("Destroy");
            var RetStr = WebsocketConnection.SendSync(command.GetCommand());
            SealLogger.E("SealCsf Destroy result =" + RetStr);

            bRegistered = false;

            return ParseToBool(RetStr);
        }

        /// <summary>
        /// Uses the lighter initForApps, so calling this before any init() means CSF Init is never
        /// sent until Destroy.
        /// </summary>
        public static LitJson.JsonData GetStorages()
        {
            initForApps();

            CommandObject command = new CommandObject();
            command.SetModule("CSF");
            command.SetFunction("getStorages");
            var RetStr = WebsocketConnection.SendSync(command.GetCommand());
            SealLogger.D("SealCsf GetStorages result =" + RetStr);

            // Converted with ParseToJson from CommonFunc rather than JsonHelper.ConvertJsonObject.
            return ParseToJson(RetStr);
        }

        /// <summary>
        /// Stores cb under "csfSetUsbCallback" before any init, so an event for that key that
        /// arrives right after the send can already be dispatched. The bApps flag picks which init
        /// runs and whether the call waits for a reply.
        /// </summary>
        public static int CsfSetUsbCallback(CallbackDelegate cb, bool bApps)
        {
            if (CsfCBList.ContainsKey("csfSetUsbCallback"))
            {
                CsfCBList.Remove("csfSetUsbCallback");
            }
            CsfCBList["csfSetUsbCallback"] = cb;

            // App path: no Init command, a fire-and-forget send, and a fixed return of 0 that says
            // nothing about the CSF side's result.
            if (bApps) {
                initForApps();

                CommandObject command = new CommandObject();
                command.SetModule("CSF");
                command.SetFunction("csfSetUsbCallback");
                WebsocketConnection.SendAsync(command.GetCommand(), null);
                SealLogger.D("SealCsf CsfSetUsbCallback end");
                return 0;
            } else {
                // Non-app path: full init, then a blocking send whose reply ParseToInt turns into
                // the return value.
                init();

                CommandObject command = new CommandObject();
                command.SetModule("CSF");
                command.SetFunction("csfSetUsbCallback");
                var RetStr = WebsocketConnection.SendSync(command.GetCommand());
                SealLogger.D("SealCsf CsfSetUsbCallback result =" + RetStr);

                return ParseToInt(RetStr);
            }
        }

        /// <summary>
        /// Always runs the full init and passes AsyncCallback to SendAsync in place of null. Pushed
        /// events under "csfSetUsbCallback" still go to cb through CsfCallback, and the return is
        /// always 0.
        /// </summary>
        public static int CsfSetUsbCallbackAsync(CallbackDelegate cb, bool bApps, WebsocketConnection.ReceiveDelegate AsyncCallback)
        {
            if (CsfCBList.ContainsKey("csfSetUsbCallback"))
            {
                CsfCBList.Remove("csfSetUsbCallback");
            }
            CsfCBList["csfSetUsbCallback"] = cb;

            init();
            CommandObject command = new CommandObject();
            command.SetModule("CSF");
            command.SetFunction("csfSetUsbCallback");

            WebsocketConnection.SendAsync(command.GetCommand(), AsyncCallback);
            return 0;
        }

        /// <summary>
        /// Removes the local "csfSetUsbCallback" entry after the init step, so events for that key
        /// are dropped from then on, even before the CSF side answers.
        /// </summary>
        public static int CsfUnsetUsbCallback(bool bApps)
        {
            if (bApps) {
                initForApps();
            } else {
                init();
            }

            if (CsfCBList.ContainsKey("csfSetUsbCallback"))
            {
                CsfCBList.Remove("csfSetUsbCallback");
            }

            /* call sync. without callback */
            CommandObject command = new CommandObject();
            command.SetModule("CSF");
            command.SetFunction("csfUnsetUsbCallback");
            var RetStr = WebsocketConnection.SendSync(command.GetCommand());
            SealLogger.D("SealCsf csfUnsetUsbCallback result =" + RetStr);

            // The unset reply is converted to an int with ParseToInt, like the non-app set path.
            return ParseToInt(RetStr);
        }

        /// <summary>
        /// Always uses the full init, unlike GetStorages, and converts the reply with ParseToJson.
        /// </summary>
        public static LitJson.JsonData CsfGetUsbList()
        {
            init();

            CommandObject command = new CommandObject();
            command.SetModule("CSF");
            command.SetFunction("csfGetUsbList");
            var RetStr = WebsocketConnection.SendSync(command.GetCommand());
            SealLogger.D("SealCsf CsfGetUsbList result =" + RetStr);

            return ParseToJson(RetStr);
        }

        /// <summary>
        /// Sends the same getStorages command as GetStorages, but after a full init. It reduces the
        /// reply to whether its "count" is above zero.
        /// </summary>
        public static bool BConnect()
        {
            init();

            /* call sync. without callback */
            CommandObject command = new CommandObject();
            command.SetModule("CSF");
            command.SetFunction("getStorages");
            var RetStr = WebsocketConnection.SendSync(command.GetCommand());
            LitJson.JsonData retJson = JsonHelper.ConvertJsonObject(RetStr);

            bool retValue;
            // For example, count "2" gives true and "0" gives false. int.Parse throws a
            // FormatException if count is not an integer string.
            if (int.Parse(retJson["count"].ToString()) > 0) {
                retValue = true;
            } else {
                retValue = false;
            }
            SealLogger.D("SealCsf BConnect result =" + retValue.ToString());
            return retValue;
        }

        /// <summary>
        /// Runs init, then stores cb under "connect" before sending, so the asynchronous result can
        /// be dispatched as soon as it arrives. A later Connect replaces the earlier cb.
        /// </summary>
        public static void Connect(CallbackDelegate cb)
        {
            init();

            if (CsfCBList.ContainsKey("connect"))
            {
                CsfCBList.Remove("connect");
            }
            CsfCBList["connect"] = cb;

            CommandObject command = new CommandObject();
            command.SetModule("CSF");
            command.SetFunction("connect");
            WebsocketConnection.SendAsync(command.GetCommand(), null);
            SealLogger.D("SealCsf set Connect callback");
        }

        /// <summary>
        /// Sends the "disconnect" function with a callback under "disconnect". This differs from
        /// CsfDisConnect, which sends "csfDisConnect" synchronously and registers nothing.
        /// </summary>
        public static void Disconnect(CallbackDelegate cb)
        {
            init();

            if (CsfCBList.ContainsKey("disconnect"))
            {
                CsfCBList.Remove("disconnect");
            }
            CsfCBList["disconnect"] = cb;

            CommandObject command = new CommandObject();
            command.SetModule("CSF");
            command.SetFunction("disconnect");
            WebsocketConnection.SendAsync(command.GetCommand(), null);
            SealLogger.D("SealCsf set disconnect callback");
        }

        /// <summary>
        /// Registers under "csfSetBDCallback" and sends asynchronously, so no result is returned
        /// here; BD events then reach cb through CsfCallback.
        /// </summary>
        public static void CsfSetBDCallback(CallbackDelegate cb)
        {
            init();

            if (CsfCBList.ContainsKey("csfSetBDCallback"))
            {
                 CsfCBList.Remove("csfSetBDCallback");
            }
            CsfCBList["csfSetBDCallback"] = cb;

            CommandObject command = new CommandObject();
            command.SetModule("CSF");
            command.SetFunction("csfSetBDCallback");
            WebsocketConnection.SendAsync(command.GetCommand(), null);
            SealLogger.D("SealCsf set csfSetBDCallback callback");
        }

        /// <summary>
        /// Removes the "csfSetBDCallback" entry before sending the unset command, so BD events are
        /// dropped locally even if the command is still in flight.
        /// </summary>
        public static void CsfUnsetBDCallback()
        {
            init();

            if (CsfCBList.ContainsKey("csfSetBDCallback"))
            {
                CsfCBList.Remove("csfSetBDCallback");
            }

            CommandObject command = new CommandObject();
            command.SetModule("CSF");
            command.SetFunction("csfUnsetBDCallback");
            WebsocketConnection.SendAsync(command.GetCommand(), null);
            SealLogger.D("SealCsf set csfUnsetBDCallback callback");
        }

        /// <summary>
        /// Returns the parsed BD list as JSON.
        /// </summary>
        public static LitJson.JsonData CsfGetBDList()
        {
            init();

            CommandObject command = new CommandObject();
            command.SetModule("CSF");
            command.SetFunction("csfGetBDList");
            var RetStr = WebsocketConnection.SendSync(command.GetCommand());
            SealLogger.D("SealCsf CsfGetBDList result =" + RetStr);

            /* json parsing error case - -1 or empty string return */
            if (RetStr == "-1" || RetStr == "") {
                LitJson.JsonData obj = new LitJson.JsonData();
                obj["count"] = 0;
                return obj;
            } else {
                return JsonHelper.ConvertJsonObject(RetStr);
            }
        }

        /// <summary>
        /// Same pattern as CsfGetBDList, with a different failure text checked below.
        /// </summary>
        public static LitJson.JsonData CsfGetPtpList()
        {
            init();

            CommandObject command = new CommandObject();
            command.SetModule("CSF");
            command.SetFunction("csfGetPtpList");
            var RetStr = WebsocketConnection.SendSync(command.GetCommand());
            SealLogger.D("SealCsf csfGetPtpList result =" + RetStr);

            /* json parsing error case - csf_fail or empty string return */
            if (RetStr == "csf_fail" || RetStr == "") {
                LitJson.JsonData obj = new LitJson.JsonData();
                obj["count"] = 0;
                return obj;
            } else {
                return JsonHelper.ConvertJsonObject(RetStr);
            }
        }

        /// <summary>
        /// Stores cb under "csfInitDlnaService" and then sends synchronously. The int from
        /// ParseToInt is the immediate reply, while later DLNA events come through the callback.
        /// </summary>
        public static int CsfInitDlnaService(CallbackDelegate cb)
        {
            init();

            if (CsfCBList.ContainsKey("csfInitDlnaService"))
            {
                CsfCBList.Remove("csfInitDlnaService");
            }
            CsfCBList["csfInitDlnaService"] = cb;

            CommandObject command = new CommandObject();
            command.SetModule("CSF");
            command.SetFunction("csfInitDlnaService");
            var RetStr = WebsocketConnection.SendSync(command.GetCommand());
            SealLogger.D("SealCsf CsfInitDlnaService ret = " + RetStr);

            return ParseToInt(RetStr);
        }

        /// <summary>
        /// Sends only the finalize command; the "csfInitDlnaService" entry stays in CsfCBList until
        /// it is replaced or Destroy clears the list.
        /// </summary>
        public static int CsfFinalizeDlnaService()
        {
            init();

            CommandObject command = new CommandObject();
            command.SetModule("CSF");
            command.SetFunction("csfFinalizeDlnaService");
            var RetStr = WebsocketConnection.SendSync(command.GetCommand());
            SealLogger.D("SealCsf CsfInitDlnaService ret = " + RetStr);

            return ParseToInt(RetStr);
        }

        /// <summary>
        /// Asynchronous registration under "csfSetDlnaCallback"; a repeated call replaces the
        /// stored delegate.
        /// </summary>
        public static void CsfSetDlnaCallback(CallbackDelegate cb)
        {
            init();

            if (CsfCBList.ContainsKey("csfSetDlnaCallback"))
            {
                CsfCBList.Remove("csfSetDlnaCallback");
            }
            CsfCBList["csfSetDlnaCallback"] = cb;

            CommandObject command = new CommandObject();
            command.SetModule("CSF");
            command.SetFunction("csfSetDlnaCallback");
            WebsocketConnection.SendAsync(command.GetCommand(), null);
            SealLogger.D("SealCsf set csfSetDlnaCallback end");
        }

        /// <summary>
        /// Removes the "csfSetDlnaCallback" key used by the set call and sends the separate
        /// "csfUnSetDlnaCallback" function asynchronously.
        /// </summary>
        public static void CsfUnSetDlnaCallback()
        {
            init();

            if (CsfCBList.ContainsKey("csfSetDlnaCallback"))
            {
                CsfCBList.Remove("csfSetDlnaCallback");
            }

            CommandObject command = new CommandObject();
            command.SetModule("CSF");
            command.SetFunction("csfUnSetDlnaCallback");
            WebsocketConnection.SendAsync(command.GetCommand(), null);
            SealLogger.D("SealCsf set csfUnSetDlnaCallback end");
        }

        /// <summary>
        /// Passes the reply straight to JsonHelper.ConvertJsonObject, without the {"count":0}
        /// substitute that CsfGetBDList and CsfGetPtpList use.
        /// </summary>
        public static LitJson.JsonData CsfGetDlnaList()
        {
            init();

            CommandObject command = new CommandObject();
            command.SetModule("CSF");
            command.SetFunction("csfGetDlnaList");
            var RetStr = WebsocketConnection.SendSync(command.GetCommand());
            SealLogger.D("SealCsf CsfGetDlnaList result =" + RetStr);

            return JsonHelper.ConvertJsonObject(RetStr);
        }

        /// <summary>
        /// Sends stParam as "input" without waiting. Results arrive under "thumbnailRequestAsync",
        /// and each call replaces the stored delegate, so overlapping requests all report to the
        /// most recent cb.
        /// </summary>
        public static void ThumbnailRequestAsync(CallbackDelegate cb, string stParam)
        {
            init();

            if (CsfCBList.ContainsKey("thumbnailRequestAsync"))
            {
                CsfCBList.Remove("thumbnailRequestAsync");
            }
            CsfCBList["thumbnailRequestAsync"] = cb;

            CommandObject command = new CommandObject();
            command.SetModule("CSF");
            command.SetFunction("thumbnailRequestAsync");
            command.AddParameters("input", stParam);
            WebsocketConnection.SendAsync(command.GetCommand(), null);
            SealLogger.D("SealCsf thumbnailRequestAsync end");
        }

        /// <summary>
        /// Sends stParam as "input" and returns the parsed reply. The "thumbnailRequestAsync"
        /// delegate stays registered.
        /// </summary>
        public static LitJson.JsonData ThumbnailRequestCancel(string stParam)
        {
            init();

            CommandObject command = new CommandObject();
            command.SetModule("CSF");
            command.SetFunction("thumbnailRequestCancel");
            command.AddParameters("input", stParam);
            var RetStr = WebsocketConnection.SendSync(command.GetCommand());
            SealLogger.D("SealCsf thumbnailRequestCancel ret = " + RetStr);

            return JsonHelper.ConvertJsonObject(RetStr);
        }

        /// <summary>
        /// Takes no input and, like the single cancel, leaves the stored thumbnail callback in
        /// place.
        /// </summary>
        public static LitJson.JsonData ThumbnailRequestCancelAll()
        {
            init();

            CommandObject command = new CommandObject();
            command.SetModule("CSF");
            command.SetFunction("thumbnailRequestCancelAll");
            var RetStr = WebsocketConnection.SendSync(command.GetCommand());
            SealLogger.D("SealCsf thumbnailRequestCancelAll ret = " + RetStr);

            return JsonHelper.ConvertJsonObject(RetStr);
        }

        /// <summary>
        /// Blocking call with no input; the reply is parsed with JsonHelper.ConvertJsonObject.
        /// </summary>
        public static LitJson.JsonData ThumbnailStopPtpDecodeSync()
        {
            init();

            CommandObject command = new CommandObject();
            command.SetModule("CSF");
            command.SetFunction("thumbnailStopPtpDecodeSync");
            var RetStr = WebsocketConnection.SendSync(command.GetCommand());
            SealLogger.D("SealCsf thumbnailStopPtpDecodeSync ret = " + RetStr);

            return JsonHelper.ConvertJsonObject(RetStr);
        }

        /// <summary>
        /// Blocking call with no input. The reply goes through ParseToJson, and the result is
        /// logged at error level rather than debug.
        /// </summary>
        public static LitJson.JsonData ThumbnailFlashCacheInit()
        {
            init();

            CommandObject command = new CommandObject();
            command.SetModule("CSF");
            command.SetFunction("thumbnailFlashCacheInit");
            var RetStr = WebsocketConnection.SendSync(command.GetCommand());
            SealLogger.E("SealCsf thumbnailFlashCacheInit ret = " + RetStr);

            return ParseToJson(RetStr);
        }

        /// <summary>
        /// Combines a blocking send, whose reply is returned, with a delegate under
        /// "csfRequestFolderThumb" for events that arrive later.
        /// </summary>
        public static LitJson.JsonData CsfRequestFolderThumb(CallbackDelegate cb, string stParam)
        {
            init();

            if (CsfCBList.ContainsKey("csfRequestFolderThumb"))
            {
                CsfCBList.Remove("csfRequestFolderThumb");
            }
            CsfCBList["csfRequestFolderThumb"] = cb;

            CommandObject command = new CommandObject();
            command.SetModule("CSF");
            command.SetFunction("csfRequestFolderThumb");
            command.AddParameters("input", stParam);
            var RetStr = WebsocketConnection.SendSync(command.GetCommand());
            SealLogger.D("SealCsf CsfRequestFolderThumb ret = " + RetStr);

            return JsonHelper.ConvertJsonObject(RetStr);
        }

        /// <summary>
        /// Sends stParam as "input" and returns the parsed reply; the folder thumb callback stays
        /// registered.
        /// </summary>
        public static LitJson.JsonData CsfCancelRequestFolderThumb(string stParam)
        {
            init();

            CommandObject command = new CommandObject();
            command.SetModule("CSF");
            command.SetFunction("csfCancelRequestFolderThumb");
            command.AddParameters("input", stParam);
            var RetStr = WebsocketConnection.SendSync(command.GetCommand());
            SealLogger.D("SealCsf csfCancelRequestFolderThumb ret = " + RetStr);

            return JsonHelper.ConvertJsonObject(RetStr);
        }

        /// <summary>
        /// No input is sent; the "csfRequestFolderThumb" entry remains in CsfCBList.
        /// </summary>
        public static LitJson.JsonData CsfCancelAllRequestFolderThumb()
        {
            init();

            CommandObject command = new CommandObject();
            command.SetModule("CSF");
            command.SetFunction("csfCancelAllRequestFolderThumb");
            var RetStr = WebsocketConnection.SendSync(command.GetCommand());
            SealLogger.D("SealCsf csfCancelAllRequestFolderThumb ret = " + RetStr);

            return JsonHelper.ConvertJsonObject(RetStr);
        }

        /// <summary>
        /// Stores cb under "csfRequestList", sends stParam synchronously and returns the immediate
        /// reply via ParseToJson; list results pushed later reach cb through CsfCallback.
        /// </summary>
        public static LitJson.JsonData CsfRequestList(CallbackDelegate cb, string stParam)
        {
            init();

            if (CsfCBList.ContainsKey("csfRequestList"))
            {
                CsfCBList.Remove("csfRequestList");
            }
            CsfCBList["csfRequestList"] = cb;

            CommandObject command = new CommandObject();
            command.SetModule("CSF");
            command.SetFunction("csfRequestList");
            command.AddParameters("input", stParam);
            var RetStr = WebsocketConnection.SendSync(command.GetCommand());
            SealLogger.E("SealCsf csfRequestList end ret = " + RetStr);

            return ParseToJson(RetStr);
        }

        /// <summary>
        /// Sends the same "csfRequestList" function as CsfRequestList, but stores cb under its own
        /// key "csfRequestListForMusic". Registering one therefore does not replace the other, and
        /// cb runs only for messages whose req equals that key.
        /// </summary>
        public static LitJson.JsonData CsfRequestListForMusic(CallbackDelegate cb, string stParam)
        {
            init();

            if (CsfCBList.ContainsKey("csfRequestListForMusic"))
            {
                CsfCBList.Remove("csfRequestListForMusic");
            }
            CsfCBList["csfRequestListForMusic"] = cb;

            CommandObject command = new CommandObject();
            command.SetModule("CSF");
            command.SetFunction("csfRequestList");
            command.AddParameters("input", stParam);
            var RetStr = WebsocketConnection.SendSync(command.GetCommand());
            SealLogger.D("SealCsf CsfRequestListForMusic end ret = " + RetStr);

            return ParseToJson(RetStr);
        }

        /// <summary>
        /// Stores cb under "csfBatchProcess" and returns the immediate reply parsed with
        /// JsonHelper.ConvertJsonObject. Later progress events go to cb.
        /// </summary>
        public static LitJson.JsonData CsfBatchProcess(CallbackDelegate cb, string stParam)
        {
            init();

            if (CsfCBList.ContainsKey("csfBatchProcess"))
            {
                CsfCBList.Remove("csfBatchProcess");
            }
            CsfCBList["csfBatchProcess"] = cb;

            CommandObject command = new CommandObject();
            command.SetModule("CSF");
            command.SetFunction("csfBatchProcess");
            command.AddParameters("input", stParam);
            var RetStr = WebsocketConnection.SendSync(command.GetCommand());
            SealLogger.D("SealCsf csfBatchProcess ret = " + RetStr);

            return JsonHelper.ConvertJsonObject(RetStr);
        }

        /// <summary>
        /// Forwards stParam unchanged as "input"; this code does not build or check its contents.
        /// </summary>
        public static LitJson.JsonData CsfSetPageStyle(string stParam)
        {
            SealLogger.D("SealCsf CsfSetPageStyle IN");
            init();

            CommandObject command = new CommandObject();
            command.SetModule("CSF");
            command.SetFunction("csfSetPageStyle");
            command.AddParameters("input", stParam);
            var RetStr = WebsocketConnection.SendSync(command.GetCommand());
            SealLogger.D("SealCsf csfSetPageStyle ret = " + RetStr);

            return JsonHelper.ConvertJsonObject(RetStr);
        }

        /// <summary>
        /// Blocking request that returns the parsed navigation reply; stParam is passed through as
        /// "input".
        /// </summary>
        public static LitJson.JsonData CsfGetNavigation(string stParam)
        {
            init();

            CommandObject command = new CommandObject();
            command.SetModule("CSF");
            command.SetFunction("csfGetNavigation");
            command.AddParameters("input", stParam);
            var RetStr = WebsocketConnection.SendSync(command.GetCommand());
            SealLogger.D("SealCsf csfGetNavigation ret = " + RetStr);

            return JsonHelper.ConvertJsonObject(RetStr);
        }

        /// <summary>
        /// Counterpart of CsfGetNavigation, sending stParam to "csfSetNavigation".
        /// </summary>
        public static LitJson.JsonData CsfSetNavigation(string stParam)
        {
            init();

            CommandObject command = new CommandObject();
            command.SetModule("CSF");
            command.SetFunction("csfSetNavigation");
            command.AddParameters("input", stParam);
            var RetStr = WebsocketConnection.SendSync(command.GetCommand());
            SealLogger.D("SealCsf csfSetNavigation ret = " + RetStr);

            return JsonHelper.ConvertJsonObject(RetStr);
        }

        /// <summary>
        /// Like the selection calls that follow, this sends stParam as "input", waits for the reply
        /// and returns it parsed with JsonHelper.ConvertJsonObject.
        /// </summary>
        public static LitJson.JsonData CsfSelectAll(string stParam)
        {
            init();

            CommandObject command = new CommandObject();
            command.SetModule("CSF");
            command.SetFunction("csfSelectAll");
            command.AddParameters("input", stParam);
            var RetStr = WebsocketConnection.SendSync(command.GetCommand());
            SealLogger.D("SealCsf csfSelectAll ret = " + RetStr);

            return JsonHelper.ConvertJsonObject(RetStr);
        }

        /// <summary>
        /// Sends stParam to "csfDeselectAll" and waits for the reply.
        /// </summary>
        public static LitJson.JsonData CsfDeselectAll(string stParam)
        {
            init();

            CommandObject command = new CommandObject();
            command.SetModule("CSF");
            command.SetFunction("csfDeselectAll");
            command.AddParameters("input", stParam);
            var RetStr = WebsocketConnection.SendSync(command.GetCommand());
            SealLogger.D("SealCsf csfDeselectAll ret = " + RetStr);

            return JsonHelper.ConvertJsonObject(RetStr);
        }

        /// <summary>
        /// Returns the selection state reply as parsed JSON.
        /// </summary>
        public static LitJson.JsonData CsfGetSelectState(string stParam)
        {
            init();

            CommandObject command = new CommandObject();
            command.SetModule("CSF");
            command.SetFunction("csfGetSelectState");
            command.AddParameters("input", stParam);
            var RetStr = WebsocketConnection.SendSync(command.GetCommand());
            SealLogger.D("SealCsf csfGetSelectState ret = " + RetStr);

            return JsonHelper.ConvertJsonObject(RetStr);
        }

        /// <summary>
        /// The count arrives inside the parsed JSON reply, not as a plain int.
        /// </summary>
        public static LitJson.JsonData CsfGetSelectCount(string stParam)
        {
            init();

            CommandObject command = new CommandObject();
            command.SetModule("CSF");
            command.SetFunction("csfGetSelectCount");
            command.AddParameters("input", stParam);
            var RetStr = WebsocketConnection.SendSync(command.GetCommand());
            SealLogger.D("SealCsf csfGetSelectCount ret = " + RetStr);

            return JsonHelper.ConvertJsonObject(RetStr);
        }

        /// <summary>
        /// Sends stParam to "csfToggleSelect" and returns the parsed reply.
        /// </summary>
        public static LitJson.JsonData CsfToggleSelect(string stParam)
        {
            init();

            CommandObject command = new CommandObject();
            command.SetModule("CSF");
            command.SetFunction("csfToggleSelect");
            command.AddParameters("input", stParam);
            var RetStr = WebsocketConnection.SendSync(command.GetCommand());
            SealLogger.D("SealCsf csfToggleSelect ret = " + RetStr);

            return JsonHelper.ConvertJsonObject(RetStr);
        }

        /// <summary>
        /// Returns the group count inside the parsed JSON reply.
        /// </summary>
        public static LitJson.JsonData CsfGetGroupCount(string  stParam)
        {
            init();

            CommandObject command = new CommandObject();
            command.SetModule("CSF");
            command.SetFunction("csfGetGroupCount");
            command.AddParameters("input", stParam);
            var RetStr = WebsocketConnection.SendSync(command.GetCommand());
            SealLogger.D("SealCsf csfGetGroupCount ret = " + RetStr);

            return JsonHelper.ConvertJsonObject(RetStr);
        }

        /// <summary>
        /// Logs on entry, then follows the same blocking send-and-parse pattern.
        /// </summary>
        public static LitJson.JsonData CsfGetItemCount(string stParam)
        {
            SealLogger.D("SealCsf CsfGetItemCount IN");
            init();

            CommandObject command = new CommandObject();
            command.SetModule("CSF");
            command.SetFunction("csfGetItemCount");
            command.AddParameters("input", stParam);
            var RetStr = WebsocketConnection.SendSync(command.GetCommand());
            SealLogger.D("SealCsf csfGetItemCount ret = " + RetStr);

            return JsonHelper.ConvertJsonObject(RetStr);
        }

        /// <summary>
        /// Sends stParam to "csfGetItem" and returns the parsed reply.
        /// </summary>
        public static LitJson.JsonData CsfGetItem(string stParam)
        {
            init();

            CommandObject command = new CommandObject();
            command.SetModule("CSF");
            command.SetFunction("csfGetItem");
            command.AddParameters("input", stParam);
            var RetStr = WebsocketConnection.SendSync(command.GetCommand());
            SealLogger.D("SealCsf csfGetItem ret = " + RetStr);

            return JsonHelper.ConvertJsonObject(RetStr);
        }

        /// <summary>
        /// The "Performance Test" log lines bracket the blocking round trip, so their timestamps
        /// show how long it took.
        /// </summary>
        public static LitJson.JsonData CsfGetItemList(string stParam)
        {
            SealLogger.D("Performance Test: CsfGetItemList IN");
            init();

            CommandObject command = new CommandObject();
            command.SetModule("CSF");
            command.SetFunction("csfGetItemList");
            command.AddParameters("input", stParam);
            var RetStr = WebsocketConnection.SendSync(command.GetCommand());
            SealLogger.D("SealCsf csfGetItemList ret = " + RetStr);
            SealLogger.D("Performance Test: CsfGetItemList End");

            return JsonHelper.ConvertJsonObject(RetStr);
        }

        /// <summary>
        /// Sends the distinct "csfGetItemListV2" function; otherwise it matches CsfGetItemList,
        /// including the timing logs.
        /// </summary>
        public static LitJson.JsonData CsfGetItemListV2(string stParam)
        {
            SealLogger.D("Performance Test: CsfGetItemListV2 IN");
            init();

            CommandObject command = new CommandObject();
            command.SetModule("CSF");
            command.SetFunction("csfGetItemListV2");
            command.AddParameters("input", stParam);
            var RetStr = WebsocketConnection.SendSync(command.GetCommand());
            SealLogger.D("SealCsf csfGetItemList ret = " + RetStr);
            SealLogger.D("Performance Test: CsfGetItemListV2 End");

            return JsonHelper.ConvertJsonObject(RetStr);
        }

        /// <summary>
        /// Sends stParam to "csfMoveToIndex" and returns the parsed reply.
        /// </summary>
        public static LitJson.JsonData CsfMoveToIndex(string stParam)
        {
            init();

            CommandObject command = new CommandObject();
            command.SetModule("CSF");
            command.SetFunction("csfMoveToIndex");
            command.AddParameters("input", stParam);
            var RetStr = WebsocketConnection.SendSync(command.GetCommand());
            SealLogger.D("SealCsf csfMoveToIndex ret = " + RetStr);

            return JsonHelper.ConvertJsonObject(RetStr);
        }

        /// <summary>
        /// Returns the page index inside the parsed JSON reply.
        /// </summary>
        public static LitJson.JsonData CsfGetPageIndex(string stParam)
        {
            init();

            CommandObject command = new CommandObject();
            command.SetModule("CSF");
            command.SetFunction("csfGetPageIndex");
            command.AddParameters("input", stParam);
            var RetStr = WebsocketConnection.SendSync(command.GetCommand());
            SealLogger.D("SealCsf csfGetPageIndex ret = " + RetStr);

            return JsonHelper.ConvertJsonObject(RetStr);
        }

        /// <summary>
        /// Sends stParam to "csfPreparePlayData" and returns the parsed reply.
        /// </summary>
        public static LitJson.JsonData CsfPreparePlayData(string stParam)
        {
            init();

            CommandObject command = new CommandObject();
            command.SetModule("CSF");
            command.SetFunction("csfPreparePlayData");
            command.AddParameters("input", stParam);
            var RetStr = WebsocketConnection.SendSync(command.GetCommand());
            SealLogger.D("SealCsf csfPreparePlayData ret = " + RetStr);

            return JsonHelper.ConvertJsonObject(RetStr);
        }

        /// <summary>
        /// Sends stParam to "csfDeSelectGroup" and returns the parsed reply.
        /// </summary>
        public static LitJson.JsonData CsfDeSelectGroup(string stParam)
        {
            init();

            CommandObject command = new CommandObject();
            command.SetModule("CSF");
            command.SetFunction("csfDeSelectGroup");
            command.AddParameters("input", stParam);
            var RetStr = WebsocketConnection.SendSync(command.GetCommand());
            SealLogger.D("SealCsf csfDeSelectGroup ret = " + RetStr);

            return JsonHelper.ConvertJsonObject(RetStr);
        }

        /// <summary>
        /// Sends stParam to "csfSelectGroup" and returns the parsed reply.
        /// </summary>
        public static LitJson.JsonData CsfSelectGroup(string stParam)
        {
            init();

            CommandObject command = new CommandObject();
            command.SetModule("CSF");
            command.SetFunction("csfSelectGroup");
            command.AddParameters("input", stParam);
            var RetStr = WebsocketConnection.SendSync(command.GetCommand());
            SealLogger.D("SealCsf csfSelectGroup ret = " + RetStr);

            return JsonHelper.ConvertJsonObject(RetStr);
        }

        /// <summary>
        /// Cancels through a blocking call and leaves both request-list callbacks registered; the
        /// reply is logged at error level.
        /// </summary>
        public static LitJson.JsonData CsfCancelRequestList(string stParam)
        {
            init();

            CommandObject command = new CommandObject();
            command.SetModule("CSF");
            command.SetFunction("csfCancelRequestList");
            command.AddParameters("input", stParam);
            var RetStr = WebsocketConnection.SendSync(command.GetCommand());
            SealLogger.E("SealCsf csfCancelRequestList ret = " + RetStr);

            return JsonHelper.ConvertJsonObject(RetStr);
        }

        /// <summary>
        /// Fire-and-forget stop: nothing waits for or returns the result.
        /// </summary>
        public static void CsfStopBatchProcess(string stParam)
        {
            init();

            CommandObject command = new CommandObject();
            command.SetModule("CSF");
            command.SetFunction("csfStopBatchProcess");
            command.AddParameters("input", stParam);
            WebsocketConnection.SendAsync(command.GetCommand(), null);
            SealLogger.D("SealCsf CsfStopBatchProcess end");
        }

        /// <summary>
        /// Sends "csfStopBatchProcessV3" without waiting; the Sync variant below sends the same
        /// function and waits for its reply.
        /// </summary>
        public static void CsfStopBatchProcessV3(string stParam)
        {
            init();

            CommandObject command = new CommandObject();
            command.SetModule("CSF");
            command.SetFunction("csfStopBatchProcessV3");
            command.AddParameters("input", stParam);
            WebsocketConnection.SendAsync(command.GetCommand(), null);
            SealLogger.D("SealCsf csfStopBatchProcessV3 end");
        }

        /// <summary>
        /// Same command as CsfStopBatchProcessV3, but blocking, and returns the parsed reply.
        /// </summary>
        public static LitJson.JsonData CsfStopBatchProcessV3Sync(string stParam)
        {
            init();

            CommandObject command = new CommandObject();
            command.SetModule("CSF");
            command.SetFunction("csfStopBatchProcessV3");
            command.AddParameters("input", stParam);
            var RetStr = WebsocketConnection.SendSync(command.GetCommand());
            SealLogger.D("SealCsf csfStopBatchProcessV3 ret = " + RetStr);

            return JsonHelper.ConvertJsonObject(RetStr);
        }

        /// <summary>
        /// Waits for the reply but discards it, so callers cannot tell whether the disconnect
        /// succeeded.
        /// </summary>
        public static void CsfDisConnect(string stParam)
        {
            init();

            CommandObject command = new CommandObject();
            command.SetModule("CSF");
            command.SetFunction("csfDisConnect");
            command.AddParameters("input", stParam);
            WebsocketConnection.SendSync(command.GetCommand());
            SealLogger.D("SealCsf csfDisConnect end");
        }

        /// <summary>
        /// Sends stParam to "csfSetItemValue" and returns the parsed reply.
        /// </summary>
        public static LitJson.JsonData CsfSetItemValue(string stParam)
        {
            init();

            CommandObject command = new CommandObject();
            command.SetModule("CSF");
            command.SetFunction("csfSetItemValue");
            command.AddParameters("input", stParam);
            var RetStr = WebsocketConnection.SendSync(command.GetCommand());
            SealLogger.D("SealCsf csfSetItemValue ret = " + RetStr);

            return JsonHelper.ConvertJsonObject(RetStr);
        }

        /// <summary>
        /// Sends stParam to "csfGetItemValue" and returns the parsed reply.
        /// </summary>
        public static LitJson.JsonData CsfGetItemValue(string stParam)
        {
            init();

            CommandObject command = new CommandObject();
            command.SetModule("CSF");
            command.SetFunction("csfGetItemValue");
            command.AddParameters("input", stParam);
            var RetStr = WebsocketConnection.SendSync(command.GetCommand());
            SealLogger.D("SealCsf csfGetItemValue ret = " + RetStr);

            return JsonHelper.ConvertJsonObject(RetStr);
        }

        /// <summary>
        /// Sends stParam to "csfGetRatingInfo" and returns the parsed reply.
        /// </summary>
        public static LitJson.JsonData CsfGetRatingInfo(string stParam)
        {
            init();

            CommandObject command = new CommandObject();
            command.SetModule("CSF");
            command.SetFunction("csfGetRatingInfo");
            command.AddParameters("input", stParam);
            var RetStr = WebsocketConnection.SendSync(command.GetCommand());
            SealLogger.D("SealCsf csfGetRatingInfo ret = " + RetStr);

            return JsonHelper.ConvertJsonObject(RetStr);
        }

        /// <summary>
        /// Returns the storage id inside the parsed JSON reply.
        /// </summary>
        public static LitJson.JsonData CsfGetStorageId(string stParam)
        {
            init();

            CommandObject command = new CommandObject();
            command.SetModule("CSF");
            command.SetFunction("csfGetStorageId");
            command.AddParameters("input", stParam);
            var RetStr = WebsocketConnection.SendSync(command.GetCommand());
            SealLogger.D("SealCsf csfGetStorageId ret = " + RetStr);

            return JsonHelper.ConvertJsonObject(RetStr);
        }
    };
}
