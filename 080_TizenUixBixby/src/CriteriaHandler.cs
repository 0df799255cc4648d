/*
 * Carries a criteria handler's type, value and value type as strings, mapped to the JSON keys
 * "CH_Type", "CH_Value" and "CH_ValueType".
 */
using System;
using Newtonsoft.Json;

namespace Tizen.Uix.Bixby
{
    public class CriteriaHandler : IData
    {
        [JsonProperty("CH_Type")]
        public string Type
        {
            get;
            set;
        }

        [JsonProperty("CH_Value")]
        public string Value
        {
            get;
            set;
        }

        [JsonProperty("CH_ValueType")]
        public string ValueType
        {
            get;
            set;
        }

        /// <summary>
        /// Each logged line starts with the prefix, so a caller can indent nested items.
        /// </summary>
        public void DescribeContents(string prefix = "")
        {
            Log.Info(Configuration.LogTag, prefix + "- CriteriaHandler");
            Log.Info(Configuration.LogTag, prefix + "  . Type      : " + Type);
            Log.Info(Configuration.LogTag, prefix + "  . Value     : " + Value);
            Log.Info(Configuration.LogTag, prefix + "  . ValueType : " + ValueType);
        }
    }
}
