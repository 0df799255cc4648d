/*
 * Groups Newtonsoft converters used when reading JSON. ObjectToString reads any token, including a
 * nested object or array, and returns its JSON text, so the target member receives a string
 * instead of a parsed structure.
 */
using System;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace Tizen.Uix.Bixby
{
    internal class JsonConverter
    {
        internal class ReadOnlyConverterBase : Newtonsoft.Json.JsonConverter
        {
            public override bool CanConvert(Type objectType)
            {
                throw new NotImplementedException();
            }

            public override object ReadJson(JsonReader reader, Type objectType, object existingValue, JsonSerializer serializer)
            {
                throw new NotImplementedException();
            }

            public override void WriteJson(JsonWriter writer, object value, JsonSerializer serializer)
            {
                throw new NotImplementedException();
            }
        }

        internal class ObjectToString : ReadOnlyConverterBase
        {
            public override object ReadJson(JsonReader reader, Type objectType, object existingValue, JsonSerializer serializer)
            {
                JToken token = JToken.Load(reader);
                // Formatting.None drops whitespace: { "a" : [1, 2] } becomes {"a":[1,2]}.
                return token.ToString(Formatting.None);
            }
        }
    }
}
