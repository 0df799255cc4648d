using System.Collections.Generic;
using Newtonsoft.Json;
using Tizen.Applications;
using Tizen.System;

namespace Tizen.Uix.Bixby
{
    /// <summary>
    /// This class can have parameter.
    /// </summary>
    public class Parameter : IData
    {
        /// <summary>
        /// Object that has information to negotiate with ondevice.
        /// </summary>
        [JsonProperty("CH_Objects")]
        public List<CriteriaHandler> CriteriaHandlers { get; set; }

        /// <summary>
        /// Slot type of the parameter in CAPSULE.
        /// </summary>
        [JsonProperty("isMandatory")]
        public bool IsMandatory { get; set; }

        /// <summary>
        /// The name of the parameter in CAPSULE.
        /// </summary>
        [JsonProperty("parameterName")]
        public string ParameterName { get; set; }

        /// <summary>
        /// Parameter type of the parameter in CAPSULE.
        /// </summary>
        [JsonProperty("parameterType")]
        public string ParameterType { get; set; }

        /// <summary>
        /// Slot name of the parameter in CAPSULE.
        /// </summary>
        [JsonProperty("slotName")]
        public string SlotName { get; set; }

        /// <summary>
        /// Slot type of the parameter in CAPSULE.
        /// String / Number / Boolean only exists.
        /// </summary>
        [JsonProperty("slotType")]
        public string SlotType { get; set; }

        /// <summary>
        /// Slot value of the parameter in CAPSULE.
        /// </summary>
        [JsonProperty("slotValue")]
        public string SlotValue { get; set; }

        /// <summary>
        /// Slot value type of the parameter in CAPSULE.
        /// </summary>
        [JsonProperty("slotValueType")]
        public string SlotValueType { get; set; }

        /// <summary>
        /// This method prints the information of the parameter.
        /// </summary>
        public void DescribeContents(string prefix="")
        {
            // Fields are logged in a fixed order, and nested criteria handlers follow after them
            // with two more spaces of indent.
            Log.Info(Configuration.LogTag, prefix + "- Parameter");
            Log.Info(Configuration.LogTag, prefix + "  . IsMandatory   : " + IsMandatory.ToString());
            Log.Info(Configuration.LogTag, prefix + "  . ParameterName : " + ParameterName);
            Log.Info(Configuration.LogTag, prefix + "  . ParameterType : " + ParameterType);
            Log.Info(Configuration.LogTag, prefix + "  . SlotName      : " + SlotName);
            Log.Info(Configuration.LogTag, prefix + "  . SlotValue     : " + SlotValue);
            Log.Info(Configuration.LogTag, prefix + "  . SlotValueType : " + SlotValueType);

            // The criteria handler list is absent when the JSON omits "CH_Objects", so it is
            // checked before iterating.
            if (CriteriaHandlers != null)
            {
                foreach (var v in CriteriaHandlers)
                {
                    // Each nesting level adds two spaces, e.g. a prefix of "  " becomes "    " for
                    // the handlers beneath this parameter.
                    v.DescribeContents(prefix + "  ");
                }
            }
        }
    }
}
