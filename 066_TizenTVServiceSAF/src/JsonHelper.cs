using LitJson;

namespace Tizen.TV.Service.SAF
{
    /// <summary>
    /// Thin wrappers over LitJson's JsonMapper. Serialization and parse errors are not caught here
    /// and reach the caller.
    /// </summary>
    public static class JsonHelper
    {
        public static string Convert2Json<T>(T t)
        {
            string jsonStr = string.Empty;
			jsonStr = LitJson.JsonMapper.ToJson(t);
			return jsonStr;
        }

        public static string Convert2Json(object t)
        {
            string jsonStr = string.Empty;
			jsonStr = LitJson.JsonMapper.ToJson(t);
			return jsonStr;
        }

        public static T ParseJson<T>(string jsonStr)
        {
            T t = LitJson.JsonMapper.ToObject<T>(jsonStr);
			return t;
        }


        /// <summary>
        /// Returns an untyped JsonData tree whose members are read by name, without a target type.
        /// </summary>
        public static JsonData ParseJson(string jsonStr)
        {
            JsonData jsonObj = LitJson.JsonMapper.ToObject(jsonStr);
			return jsonObj;
        }

		
	}
}
