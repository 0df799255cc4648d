/*
 * Bridges PVR queries and PVR events over the shared WebsocketConnection. Init runs its body once
 * per process: it registers PVRCallback for "PVRCallback" messages and sends a synchronous PVR
 * Init command. Listeners are stored in PvrCBList by event type, and PVRCallback calls them with
 * the "rsp" object of each incoming message. Events are dispatched to listeners only after Init
 * has registered the callback, but listeners may be added before it. Each query builds a
 * CommandObject with module "PVR", a function name and one "param" value, sends it synchronously
 * and converts the reply text.
 */
using System;
using System.Collections.Generic;
using Tizen.TV.Service.Seal;

namespace Tizen.TV.Service.Seal
{
    /// <summary>
    /// Media playback , recordings and timeshift are supported by SAF.With the media playback features, the applications can playback ,pause , stop , rewind , fast forward and move the play to next or previous file.
    /// @ingroup SafService = Seal
    /// @{
    /// </summary>
    public class SealPvr
    {

        /// <summary>
        /// Set only after the Init command's SendSync returns, so if that call throws, the next
        /// Init call tries the registration again.
        /// </summary>
        static bool bRegistered = false;
        public const string EVENT_SVC_PVR_REGISTER_RESULT = "svc_pvr_register_result_pvr_cb";

        /// <summary>
        /// Handlers receive the "rsp" part of the event message, rebuilt from its JSON text.
        /// </summary>
        public delegate void CallbackDelegate(LitJson.JsonData InValue);
        /// <summary>
        /// Maps an event type to a multicast delegate; RemoveEventListener drops a key when its
        /// last handler goes.
        /// </summary>
        static Dictionary<string, SealPvr.CallbackDelegate> PvrCBList = new Dictionary<string, CallbackDelegate>();

        /// <summary>
        /// @brief Register Callback of PVR
        /// </summary>
        public static void Init()
        {
            if (!bRegistered)
            {
                SealLogger.D("SealPvr - register callback!\n");
                WebsocketConnection.SetCallback("PVRCallback", PVRCallback);
                Tizen.TV.Service.Seal.CommandObject oBJ = new Tizen.TV.Service.Seal.CommandObject();
                oBJ.SetModule("PVR");
                oBJ.SetFunction("Init");
                string strMessage = oBJ.GetCommand();
                string returnString = WebsocketConnection.SendSync(strMessage);
                bRegistered = true;
            }
        }

        private static string PVRCallback(LitJson.JsonData RetValue)
        {
            string eventNameString = RetValue["rsp"]["eventType"].ToString();
            SealLogger.E("SealWas - WasCallback eventType = " + eventNameString);
            // The rsp node is serialized and parsed again, so handlers get an object built from
            // its text rather than the node held in RetValue.
            LitJson.JsonData data = Tizen.TV.Service.Seal.JsonHelper.ConvertJsonObject(RetValue["rsp"].ToString());

            if (PvrCBList.ContainsKey(eventNameString))
            {
                // Each handler runs inside its own try/catch, so one that throws is logged and the
                // rest still run; a plain multicast call would stop at the first exception.
                Delegate[] invokeList = PvrCBList[eventNameString].GetInvocationList();
                foreach (CallbackDelegate handler in invokeList)
                {
                    try
                    {
                        handler(data);
                    }
                    catch (Exception e)
                    {
                        SealLogger.D("SealWas - WasCallback error = " + e);
                    }

                }

            }
            // The same empty reply is returned for every event, handled or not.
            return "";
        }

        /// <summary>
        /// @brief AddEventListener for Recording APIs
        /// </summary>
        /// <param name="eventType">Name of the event</param>
        /// <param name="CbFunc">Callback</param>
        public static void AddEventListener(string eventType, CallbackDelegate CbFunc)
        {
            SealLogger.D("SealWas - addEventListener eventType = " + eventType);
            // Delegate.Combine appends to the invocation list, so adding the same handler twice
            // makes it run twice per event.
            if (PvrCBList.ContainsKey(eventType))
            {
                PvrCBList[eventType] = (CallbackDelegate)Delegate.Combine(PvrCBList[eventType], CbFunc);
            }
            else
            {
                PvrCBList[eventType] = CbFunc;
            }
        }

        /// <summary>
        /// @brief RemoveEventListener for Recording APIs
        /// </summary>
        /// <param name="eventType">Name of the event</param>
        public static void RemoveEventListener(string eventType, CallbackDelegate CbFunc = null)
        {
            SealLogger.D("SealWas - addEventListener eventType = " + eventType);
            if (PvrCBList.ContainsKey(eventType))
            {
                // With no handler given, every listener for the event is dropped. Otherwise
                // Delegate.Remove takes out only the last occurrence of CbFunc, so a handler added
                // twice must be removed twice. An event type with no entry is ignored.
                if (CbFunc == null)
                {
                    PvrCBList.Remove(eventType);
                }
                else
                {
                    // Removing the last delegate drops the key, so PVRCallback never finds a null
                    // value for that event.
                    PvrCBList[eventType] = (CallbackDelegate)Delegate.Remove(PvrCBList[eventType], CbFunc);
                    if (PvrCBList[eventType] == null)
                    {
                        PvrCBList.Remove(eventType);
                    }
                }
            }
        }

        //////////////////////////
        // PVR
        //////////////////////////
        // QUERYs
        ///@brief check whether orRec file is in recording
        public static LitJson.JsonData IsRecordingFile(string param_input)
        {
            SealLogger.D("SealPvr - IsRecordingFile");
            // Each query follows the same pattern: set module and function, add param_input under
            // "param", send synchronously and return the reply parsed as JSON.
            Tizen.TV.Service.Seal.CommandObject oBJ = new Tizen.TV.Service.Seal.CommandObject();
            oBJ.SetModule("PVR");
            oBJ.SetFunction("isRecordingFile");
            oBJ.AddParameters("param", param_input);
            string strMessage = oBJ.GetCommand();
            string returnString = WebsocketConnection.SendSync(strMessage);
            SealLogger.D("SealPvr - isRecordingFile = " + returnString);
            return Tizen.TV.Service.Seal.JsonHelper.ConvertJsonObject(returnString);
        }
        ///@brief check cithumb type(user/tv/server)
        public static LitJson.JsonData GetCIThumbType(string param_input)
        {
            SealLogger.D("SealPvr - getCIThumbType");
            Tizen.TV.Service.Seal.CommandObject oBJ = new Tizen.TV.Service.Seal.CommandObject();
            oBJ.SetModule("PVR");
            oBJ.SetFunction("getCIThumbType");
            oBJ.AddParameters("param", param_input);
            string strMessage = oBJ.GetCommand();
            string returnString = WebsocketConnection.SendSync(strMessage);
            SealLogger.D("SealPvr - getCIThumbType = " + returnString);
            return Tizen.TV.Service.Seal.JsonHelper.ConvertJsonObject(returnString);
        }

        /// <summary>
        /// Same request pattern as the queries above, but the reply text goes through
        /// CommonFunc.ParseToBool instead of JSON parsing.
        /// </summary>
        public static bool IsFileExpired(string param_input)
        {
            SealLogger.D("SealPvr - getCIThumbType");
            Tizen.TV.Service.Seal.CommandObject oBJ = new Tizen.TV.Service.Seal.CommandObject();
            oBJ.SetModule("PVR");
            oBJ.SetFunction("IsFileExpired");
            oBJ.AddParameters("param", param_input);
            string strMessage = oBJ.GetCommand();
            string returnString = WebsocketConnection.SendSync(strMessage);
            SealLogger.D("SealPvr - IsFileExpired = " + returnString);
            return CommonFunc.ParseToBool(returnString);
        }
    }

}
