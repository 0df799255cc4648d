/*
 * Thin wrappers over LitJson's JsonMapper that turn objects into JSON text, and JSON text into a
 * typed object or a JsonData tree.
 */
using LitJson;

namespace Tizen.TV.Service.SAF
{
    public static class JsonHelper
    {
        public static string Convert2Json<T>(T t)
        {
			return LitJson.JsonMapper.ToJson(t);
        }

        public static string Convert2Json(object t)
        {
			return LitJson.JsonMapper.ToJson(t);
        }

        public static T ParseJson<T>(string jsonStr)
        {
			return LitJson.JsonMapper.ToObject<T>(jsonStr);
        }


        public static JsonData ParseJson(string jsonStr)
        {
			return LitJson.JsonMapper.ToObject(jsonStr);
        }

		
	}
}
