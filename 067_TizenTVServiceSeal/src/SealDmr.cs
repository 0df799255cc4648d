/*
 * Wraps a remote "DMR" module reached over the websocket connection, using synchronous commands
 * for setup and requests and one registered callback for events coming back. init registers
 * DmrCallback under "DMRCallback" and sends the Init command; Attach, Detach and Notify each call
 * init first, so the first request sets things up lazily. Incoming events are routed by their
 * "req" value through a static dictionary of listeners filled by Attach and SetCallback. Destroy
 * empties that dictionary and clears the registered flag, so the next request runs init again.
 */
using System.Collections.Generic;
using LitJson;

namespace Tizen.TV.Service.Seal
{
    // ******************************************************************************
    //                  S E A L D M R
    // ******************************************************************************
    public class SealDmr
    {
        public delegate void CallbackDelegate(JsonData InValue);

        /// <summary>
        /// Set from the parsed Init reply rather than simply to true, so if the reply does not
        /// parse as true, the next init call registers the callback and sends Init again.
        /// </summary>
        private static bool bRegistered = false;
        private static Dictionary<string, CallbackDelegate> DmrCBList = new Dictionary<string, CallbackDelegate>();

        public static void init()
        {
            if(bRegistered == false)
            {
                SealLogger.D("SealDmr - register callback!\n");
                WebsocketConnection.SetCallback("DMRCallback", DmrCallback);

                CommandObject commandObject = new CommandObject();

                commandObject.SetModule("DMR");
                commandObject.SetFunction("Init");
                string RetValue = WebsocketConnection.SendSync(commandObject.GetCommand());

                SealLogger.E("SealDmr init result =" + RetValue);
                bRegistered = CommonFunc.ParseToBool(RetValue);
            }
        }

        /// <summary>
        /// Reads the event name from "req" and passes the "rsp" part to the listener stored under
        /// that name; for example, a message with req "successCB" goes to the successCB from the
        /// latest Attach. Names with no listener are ignored, and the empty string is the reply
        /// handed back to the connection.
        /// </summary>
        private static string DmrCallback(JsonData RetValue)
        {
            string type = RetValue["req"].ToString();
            SealLogger.E("SealDmr - DmrCallback req = " + type);

            if (DmrCBList.ContainsKey(type))
            {
                JsonData data = RetValue["rsp"];
                DmrCBList[type](data);
            }

            return "";
        }

        private static void AddEventListener(string eventType, CallbackDelegate cb)
        {
            SealLogger.D("SealDmr - AddEventListener eventType = " + eventType);

            // if already in the list, remove and add it again.
            if (DmrCBList.ContainsKey(eventType))
            {
                DmrCBList.Remove(eventType);
            }
            // The indexer assignment would replace an existing entry on its own, so each event
            // name keeps exactly one listener, the most recent.
            DmrCBList[eventType] = cb;
        }

        public static bool Destroy()
        {
            SealLogger.D("SealDmr - Destroy,remove all the callback event£¡");
            DmrCBList.Clear();

            CommandObject commandObject = new CommandObject();

            commandObject.SetModule("DMR");
            commandObject.SetFunction("Destroy");
            string RetValue = WebsocketConnection.SendSync(commandObject.GetCommand());

            SealLogger.E("SealDmr Destroy result =" + RetValue);
            // Resetting the flag makes the next Attach, Detach or Notify call init, which
            // re-registers the callback and resends Init.
            bRegistered = false;

            return CommonFunc.ParseToBool(RetValue);
        }

        public static void SetCallback(CallbackDelegate cb)
        {
            SealLogger.D("SealDmr - setCallback");
            // Stores cb under the event name "setCallback", so it runs for incoming events whose
            // req is "setCallback".
            AddEventListener("setCallback", cb);
        }

        public static bool Attach(string param_input, CallbackDelegate successCB, CallbackDelegate failCB)
        {
            init();
            // Both listeners are replaced on every Attach, so results are delivered only to the
            // callbacks passed to the latest Attach.
            AddEventListener("successCB", successCB);
            AddEventListener("failCB", failCB);

            CommandObject commandObject = new CommandObject();

            commandObject.SetModule("DMR");
            commandObject.SetFunction("attach");
            commandObject.AddParameters("input", param_input);
            string RetValue = WebsocketConnection.SendSync(commandObject.GetCommand());

            SealLogger.D("SealDmr Attach result =" + RetValue);

            return CommonFunc.ParseToBool(RetValue);
        }

        public static bool Detach(string param_input)
        {
            init();

            CommandObject commandObject = new CommandObject();

            commandObject.SetModule("DMR");
            commandObject.SetFunction("detach");
            commandObject.AddParameters("input", param_input);
            string RetValue = WebsocketConnection.SendSync(commandObject.GetCommand());

            SealLogger.D("SealDmr detach result =" + RetValue);

            return CommonFunc.ParseToBool(RetValue);
        }

        public static bool Notify(string param_input)
        {
            init();

            CommandObject commandObject = new CommandObject();

            commandObject.SetModule("DMR");
            commandObject.SetFunction("notify");
            commandObject.AddParameters("input", param_input);
            string RetValue = WebsocketConnection.SendSync(commandObject.GetCommand());

            SealLogger.D("SealDmr notify result =" + RetValue);

            return CommonFunc.ParseToBool(RetValue);
        }
    }
}
