/*
 * Turns reply strings from the websocket service into values, and builds the JSON command text
 * that the Seal wrappers send. JsonHelper and CommonFunc parse replies and log on failure, mapping
 * empty, sentinel or malformed text to null, false or 0. CommandObject builds a LitJson tree of
 * module, func and a params object, which GetCommand serializes. CommandObject2 builds the same
 * {"module","func","params"} shape by joining strings.
 */
using LitJson;
using System;
using System.Text.Encodings.Web;
using System.Text.Json;

namespace Tizen.TV.Service.Seal
{
    public class JsonHelper
    {
        /// <summary>
        /// Returns null for null or empty input and for text LitJson cannot parse, so callers must
        /// check for null. The reply "csf_fail" becomes the object {"return_ecode":1} instead of
        /// being parsed.
        /// </summary>
        public static JsonData ConvertJsonObject(string InJson)
        {
            if (string.IsNullOrEmpty(InJson))
            {
                SealLogger.E("InJson empty");
                return null;
            }
            try
            {
                if (InJson == "csf_fail")
                {
                    JsonData value = new JsonData();
                    value["return_ecode"] = 1;
                    return value;
                }
                else
                    return JsonMapper.ToObject(InJson);
            }
            catch (Exception e)
            {
                SealLogger.E("JsonHelper parse failed. \n" + e);
                return null;
            }
        }
    }

    public class CommonFunc
    {
        /// <summary>
        /// Null or unparsable input logs and gives 0, so a failed parse looks the same as a reply
        /// of "0": "12" gives 12 and "abc" gives 0.
        /// </summary>
        public static int ParseToInt(string ret)
        {
            int result = 0;
            bool isSuccess = int.TryParse(ret, out result);
            if (!isSuccess)
            {
                SealLogger.E("");
                return 0;
            }
            return result;
        }

        /// <summary>
        /// bool.TryParse accepts only "true" or "false" in any letter case, so a reply such as "1"
        /// or null gives false.
        /// </summary>
        public static bool ParseToBool(string ret)
        {
            bool result = false;
            bool isSuccess = bool.TryParse(ret, out result);
            if (!isSuccess)
            {
                SealLogger.E("");
                return false;
            }
            return result;
        }

        public static JsonData ParseToJson(string ret)
        {
            try
            {
                // These sentinel replies give null before any parsing, so ConvertJsonObject builds
                // its "csf_fail" object only when it is called directly.
                if (ret == "" || ret == null || ret == "csf_fail" || ret == "-1")
                {
                    SealLogger.E("");
                    return null;
                }
                return JsonHelper.ConvertJsonObject(ret);
            }
            catch (Exception e)
            {
                SealLogger.E("error : " + e);
                return null;
            }
        }
    }
    //JSON Command Object
    public class CommandObject
    {
        private JsonData Cmd;
        private JsonData Prms;
        public CommandObject()
        {
            Cmd = new JsonData();
            Prms = new JsonData();
            // Forcing the object type keeps params a JSON object even when no parameter is added.
            Prms.SetJsonType(JsonType.Object);
        }

        public void Clear()
        {
            Cmd.Clear();
            Prms.Clear();
        }

        public void SetModule(string InModule)
        {
            Cmd["module"] = InModule;
        }

        public void SetFunction(string InFunc)
        {
            Cmd["func"] = InFunc;
        }

        public void AddParameters(string InKey, string InValue)
        {
            Prms.Add(InKey, InValue);
        }

        public void AddParameters(string InKey, int InValue)
        {
            Prms.Add(InKey, InValue);
        }

        public void AddParameters(string InKey, bool InValue)
        {
            Prms.Add(InKey, InValue);
        }

        public void AddParameters(string InKey, JsonData InValue)
        {
            Prms.Add(InKey, InValue);
        }

        /// <summary>
        /// Replaces every parameter added so far with the parsed text; malformed JSON makes
        /// JsonMapper throw here.
        /// </summary>
        public void SetParameters(string InValue)
        {
            Prms = JsonMapper.ToObject(InValue);
        }

        public void SetParameters(JsonData InValue)
        {
            Prms = InValue;
        }

        public string GetCommand()
        {
            try
            {
                // Params are attached only here, so every parameter set before this call is
                // included.
                Cmd.Add("params", Prms);
                return Cmd.ToJson();
            }
            catch (Exception e)
            {
                SealLogger.E("JsonHelper GetCommand failed = " + e);
                return Cmd.ToJson();
            }
        }
    }
    /// <summary>
    /// Builds JSON by plain string concatenation; string parameter values are escaped, the names
    /// are written as given.
    /// </summary>
    public class CommandObject2
    {
        /// <summary>
        /// These fields are per instance, so each instance builds its own command.
        /// </summary>
        private string Module;
        private string Func;
        private string Prm;

        public CommandObject2()
        {
            Module = "";
            Func = "";
            Prm = "";
        }

        public void SetModule(string InModule)
        {
            Module = "\"module\":\"" + InModule + "\"";
        }

        public void SetFunction(string InFunc)
        {
            Func = "\"func\":\"" + InFunc + "\"";
        }

        public void AddParameters(string InKey, string InValue)
        {
            if (Prm.Length != 0) Prm += ",";
            // Relaxed escaping still escapes quotes and backslashes but leaves non-ASCII text as
            // it is; a null value is written as an empty string.
            Prm += "\"" + InKey + "\":\"" + JsonEncodedText.Encode(InValue ?? "", JavaScriptEncoder.UnsafeRelaxedJsonEscaping) + "\"";
        }

        public void AddParameters(string InKey, bool InValue)
        {
            if (Prm.Length != 0) Prm += ",";
            // bool.ToString gives "True" or "False" inside quotes, so true becomes "on":"True" and
            // not a JSON boolean.
            Prm += "\"" + InKey + "\":\"" + InValue.ToString() + "\"";
        }

        public void AddParameters(string InKey, int InValue)
        {
            SealLogger.D("AddParameters - " + InKey + ", " + InValue);
            if (Prm.Length != 0) Prm += ",";
            // Integers go in unquoted: AddParameters("n", 5) appends "n":5.
            Prm += "\"" + InKey + "\":" + InValue;
        }

        public void SetParameters(string InValue)
        {
            SealLogger.D("SetParameters - " + InValue);
            // The text becomes the inside of the params braces, so it must leave out the outer
            // braces, and it replaces all earlier parameters.
            Prm = InValue;
        }

        public string GetCommand()
        {
            // Module "A", func "f" and n=5 give {"module":"A","func":"f","params":{"n":5}}.
            return "{" + Module + "," + Func + ",\"params\":{" + Prm + "}}";
        }
    }
}
