/*
 * Reads, writes and watches configuration keys held by the remote "Vconf" module. Getters and
 * setters each build a CommandObject with a vconf function name and the key, then send it through
 * WebsocketConnection.SendSync; getters also turn the reply into the requested type. Change
 * watching has a local half and a remote half. setOnChangeHandler stores the delegate in
 * VconfCBList and asks the remote side to watch the key, and VconfCallback, registered once by
 * init, later fans each change event out to every delegate stored for that key.
 * UnsetOnChangeHandler drops all delegates for a key and cancels the remote watch.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using Tizen.TV.Service.Seal;
using Tizen.TV.Service;
using Tizen;

namespace Tizen.TV.Service.Seal
{
    /*--------------------VCONF--------------------*/

    public class SealVconf
    {
        private static bool bRegistered = false;
        /// <summary>
        /// Each watched key gets an array of this many slots, so at most 20 handlers can be held
        /// per key.
        /// </summary>
        private static int maxCount = 20;
        public delegate void CallbackDelegate(LitJson.JsonData InValue);
        /// <summary>
        /// For each key, delegates fill the array from slot 0 without gaps. Slots are never cleared
        /// one by one, because removal drops the whole key, and VconfCallback relies on this to
        /// stop at the first empty slot.
        /// </summary>
        static Dictionary<string, CallbackDelegate[]> VconfCBList = new Dictionary<string, CallbackDelegate[]>();

        private static void init()
        {

            if (!bRegistered)
            {
                SealLogger.D("SealVconf - register callback!\n");
                WebsocketConnection.SetCallback("VconfCallback", VconfCallback);
                bRegistered = true;
            }
        }

        /// <summary>
        /// Looks up the key from RetValue["rsp"]["key"] and calls each stored delegate in slot
        /// order with the whole RetValue, not just rsp. With handlers in slots 0 and 1, both run
        /// and the loop ends at the null in slot 2.
        /// </summary>
        private static string VconfCallback(LitJson.JsonData RetValue)
        {
            string strKey = RetValue["rsp"]["key"].ToString();
            SealLogger.E("SealVconf - VconfCallback key = " + strKey);
            if (VconfCBList.ContainsKey(strKey))
            {
                for (int i = 0; i < VconfCBList[strKey].Length; i++)
                {
                    if (VconfCBList[strKey][i] != null)
                    {
                        SealLogger.D("SealVconf - VconfCallback i = " + i);
                        VconfCBList[strKey][i](RetValue);
                    }
                    else
                    {
                        break;
                    }
                }
            }
            return "";
        }
        /// <summary>
        /// An existing key gets the delegate in its first free slot, and a new key gets a fresh
        /// array with the delegate in slot 0. If all slots are taken, the loop finds no null and
        /// the delegate is not stored, though the remote request is still sent. Registering the
        /// same delegate twice fills two slots, so it runs twice per change.
        /// </summary>
        public static void setOnChangeHandler(string key, CallbackDelegate CbFunc)
        {
            init();
            SealLogger.D("SealVconf - setOnChangeHandler\n");
            try
            {
                if (VconfCBList.ContainsKey(key))
                {
                    for (int i = 0; i < VconfCBList[key].Length; i++)
                    {
                        if (VconfCBList[key][i] == null)
                        {
                            VconfCBList[key].SetValue(CbFunc, i);
                            SealLogger.D("SealVconf - setOnChangeHandler i = " + i);
                            break;
                        }
                    }
                }
                else
                {
                    VconfCBList[key] = new CallbackDelegate[maxCount];
                    VconfCBList[key].SetValue(CbFunc, 0);
                    SealLogger.D("SealVconf - setOnChangeHandler i = 0\n");
                }
            }
            catch (Exception e)
            {
                SealLogger.E("setOnChangeHandler Exception = " + e);

            }

            // Runs even when storing the delegate failed in the block above, since that exception
            // is only logged.
            CommandObject command = new CommandObject();
            command.SetModule("Vconf");
            command.SetFunction("setOnChangeHandler");
            command.AddParameters("key", key);
            string result = WebsocketConnection.SendSync(command.GetCommand());
            SealLogger.D("SealVconf - setOnChangeHandler ret : " + result);
        }

        /// <summary>
        /// Removes every delegate for the key at once, not a single one, then asks the remote side
        /// to stop watching it. A key that was never watched still gets the remote request.
        /// </summary>
        public static void UnsetOnChangeHandler(string key)
        {
            init();
            SealLogger.D("SEAL_CS_TEST - UnsetOnChangeHandler\n");
            if (VconfCBList.ContainsKey(key))
            {
                VconfCBList.Remove(key);
                SealLogger.D("SealVconf - UnsetOnChangeHandler remove key = " + key);
            }

            CommandObject command = new CommandObject();
            command.SetModule("Vconf");
            command.SetFunction("unsetOnChangeHandler");
            command.AddParameters("key", key);
            string result = WebsocketConnection.SendSync(command.GetCommand());
            SealLogger.D("SealVconf - UnsetOnChangeHandler ret : " + result);
        }

        public static string GetVconfString(string key)
        {
            SealLogger.D("SealVconf - GetVconfString 111\n");
            init();

            CommandObject command = new CommandObject();
            SealLogger.D("SealVconf - GetVconfString 222\n");

            command.SetModule("Vconf");
            SealLogger.D("SealVconf - GetVconfString 333\n");

            command.SetFunction("vconf_get_str");
            command.AddParameters("key", key);
            string result = WebsocketConnection.SendSync(command.GetCommand());
            SealLogger.D("SealVconf - GetVconfString rsp : " + result);

            return result;
        }

        /// <summary>
        /// A reply of exactly "error" returns -1 without parsing; any other reply goes through
        /// CommonFunc.ParseToInt.
        /// </summary>
        public static int GetVconfInt(string key)
        {
            init();
            SealLogger.D("SealVconf - GetVconfInt\n");
            CommandObject command = new CommandObject();
            command.SetModule("Vconf");
            command.SetFunction("vconf_get_int");
            command.AddParameters("key", key);
            string result = WebsocketConnection.SendSync(command.GetCommand());

            if (result == "error")
            {
                SealLogger.E("SealVconf - GetVconfInt error,return directly!!");
                return -1;
            }
            else
            {
                int comVal = CommonFunc.ParseToInt(result);
                SealLogger.D("SealVconf - GetVconfInt rsp : " + comVal);
                return comVal;
            }
        }

        /// <summary>
        /// Works like GetVconfInt, but an "error" reply yields false.
        /// </summary>
        public static bool GetVconfBool(string key)
        {
            init();
            SealLogger.D("SealVconf - GetVconfBool\n");
            CommandObject command = new CommandObject();
            command.SetModule("Vconf");
            command.SetFunction("vconf_get_bool");
            command.AddParameters("key", key);
            string result = WebsocketConnection.SendSync(command.GetCommand());

            if (result == "error")
            {
                SealLogger.E("SealVconf - GetVconfInt error,return directly!!");
                return false;
            }
            else
            {
                bool comVal = CommonFunc.ParseToBool(result);
                SealLogger.D("SealVconf - GetVconfBool rsp : " + comVal);
                return comVal;
            }
        }

        /// <summary>
        /// A reply that is no number gives 0.
        /// </summary>
        public static double GetVconfDouble(string key)
        {
            init();
            SealLogger.D("SealVconf - GetVconfDouble\n");
            CommandObject command = new CommandObject();
            command.SetModule("Vconf");
            command.SetFunction("vconf_get_dbl");
            command.AddParameters("key", key);
            string result = WebsocketConnection.SendSync(command.GetCommand());

            // InvariantCulture makes '.' the decimal separator whatever the device locale, so
            // "2.5" reads as 2.5; this matches how SetVconfDouble formats the value.
            double.TryParse(result, NumberStyles.Float, CultureInfo.InvariantCulture, out double comVal);
            SealLogger.D("SealVconf - GetVconfDouble rsp : " + comVal);
            return comVal;
        }

        /// <summary>
        /// Setters send the key and value and discard the reply, so the caller gets no sign of
        /// whether the write succeeded.
        /// </summary>
        public static void SetVconfString(string key, string value)
        {
            init();
            SealLogger.D("SealVconf - SetVconfString\n");
            CommandObject command = new CommandObject();
            command.SetModule("Vconf");
            command.SetFunction("vconf_set_str");
            command.AddParameters("key", key);
            command.AddParameters("value", value);
            WebsocketConnection.SendSync(command.GetCommand());
            SealLogger.D("SealVconf - SetVconfString end");
        }

        public static void SetVconfInt(string key, int value)
        {
            init();
            SealLogger.D("SealVconf - SetVconfInt\n");
            CommandObject command = new CommandObject();
            command.SetModule("Vconf");
            command.SetFunction("vconf_set_int");
            command.AddParameters("key", key);
            command.AddParameters("value", value);
            WebsocketConnection.SendSync(command.GetCommand());
            SealLogger.D("SealVconf - SetVconfInt end");
        }

        public static void SetVconfBool(string key, bool value)
        {
            init();
            SealLogger.D("SealVconf - SetVconfBool\n");
            CommandObject command = new CommandObject();
            command.SetModule("Vconf");
            command.SetFunction("vconf_set_bool");
            command.AddParameters("key", key);
            command.AddParameters("value", value);
            WebsocketConnection.SendSync(command.GetCommand());
            SealLogger.D("SealVconf - SetVconfBool end");
        }

        /// <summary>
        /// The value is sent as an invariant-culture string, so 0.25 becomes "0.25", whereas
        /// SetVconfInt and SetVconfBool pass their values unformatted.
        /// </summary>
        public static void SetVconfDouble(string key, double value)
        {
            init();
            SealLogger.D("SealVconf - SetVconfDouble\n");
            CommandObject command = new CommandObject();
            command.SetModule("Vconf");
            command.SetFunction("vconf_set_dbl");
            command.AddParameters("key", key);
            command.AddParameters("value", value.ToString(CultureInfo.InvariantCulture));
            WebsocketConnection.SendSync(command.GetCommand());
            SealLogger.D("SealVconf - SetVconfDouble end");
        }
    }

}
