using Newtonsoft.Json;

namespace Tizen.Uix.Bixby
{
    /// <summary>
    /// This class can have NLG(Natural Language Generation) screen parameter.
    /// </summary>
    internal class NlgScreenParameter : IData
    {
        /// <summary>
        /// The name of the ondevice screen parameter in CAPSULE.
        /// </summary>
        [JsonProperty("parameterName")]
        internal string ParameterName { get; set; }

        /// <summary>
        /// The attribute name of the ondevice screen parameter in CAPSULE.
        /// </summary>
        [JsonProperty("attributeName")]
        internal string AttributeName { get; set; }

        /// <summary>
        /// The attribute value of the ondevice screen parameter in CAPSULE.
        /// </summary>
        [JsonProperty("attributeValue")]
        internal string AttributeValue { get; set; }

        /// <summary>
        /// Writes one log line per field, each prefixed so nested objects indent under their
        /// parent. Null fields concatenate as nothing, so a missing value prints as an empty column
        /// rather than throwing.
        /// </summary>
        public void DescribeContents(string prefix="")
        {
            Log.Info(Configuration.LogTag, prefix + "- NlgScreenParameter");
            Log.Info(Configuration.LogTag, prefix + "  . ParameterName  : " + ParameterName);
            Log.Info(Configuration.LogTag, prefix + "  . AttributeName  : " + AttributeName);
            Log.Info(Configuration.LogTag, prefix + "  . AttributeValue : " + AttributeValue);
        }
    }

    /// <summary>
    /// This class can have NLG(Natural Language Generation) result parameter.
    /// </summary>
    internal class NlgResultParameter : IData
    {
        /// <summary>
        /// The name of the ondevice parameter in CAPSULE.
        /// </summary>
        [JsonProperty("name")]
        internal string Name { get; set; }

        /// <summary>
        /// The value of the ondevice parameter in CAPSULE.
        /// </summary>
        [JsonProperty("value")]
        internal string Value { get; set; }

        /// <summary>
        /// The prefix argument is accepted but not applied here, so these lines always print at the
        /// left margin whatever depth the caller passes.
        /// </summary>
        public void DescribeContents(string prefix="")
        {
            Log.Info(Configuration.LogTag, "- NlgResultParameter");
            Log.Info(Configuration.LogTag, "  . Name  : " + Name);
            Log.Info(Configuration.LogTag, "  . Value : " + Value);
        }
    }

}
