using System.Collections.Generic;
using Newtonsoft.Json;

namespace Tizen.Uix.Bixby
{
    /// <summary>
    /// This class can have ondevice's ScreenParameter.
    /// </summary>
    public class ScreenParameter : IData
    {
        /// <summary>
        /// Slot type of the ondevice screen parameter in CAPSULE.
        /// String / Number / Boolean only exists.
        /// </summary>
        [JsonProperty("slotType")]
        public string SlotType { get; internal set; }

        /// <summary>
        /// Slot name of the ondevice screen parameter in CAPSULE.
        /// </summary>
        [JsonProperty("slotName")]
        public string SlotName { get; internal set; }

        /// <summary>
        /// Slot value of the ondevice screen parameter in CAPSULE.
        /// </summary>
        [JsonProperty("slotValue")]
        public string SlotValue { get; internal set; }

        /// <summary>
        /// Type of the ondevice screen parameter in CAPSULE.
        /// </summary>
        [JsonProperty("CHObjectType")]
        public string CriteriaHandlerType { get; internal set; }

        /// <summary>
        /// Object that has information to negotiate with ondevice.
        /// </summary>
        [JsonProperty("CH_Objects")]
        public List<CriteriaHandler> CriteriaHandlers { get; internal set; }

        /// <summary>
        /// The name of the ondevice screen parameter in CAPSULE.
        /// </summary>
        [JsonProperty("parameterName")]
        public string ParameterName { get; internal set; }

        /// <summary>
        /// parameterType of the ondevice screen parameter in CAPSULE.
        /// </summary>
        [JsonProperty("parameterType")]
        public string ParameterType { get; internal set; }

        /// <summary>
        /// This method prints the information of the ScreenParameter.
        /// </summary>
        public void DescribeContents(string prefix="")
        {
            // CriteriaHandlerType is logged last among the scalars even though it is declared
            // earlier. The nested handlers follow it.
            Log.Info(Configuration.LogTag, prefix + "- ScreenParameter");
            Log.Info(Configuration.LogTag, prefix + "  . SlotType            : " + SlotType);
            Log.Info(Configuration.LogTag, prefix + "  . SlotName            : " + SlotName);
            Log.Info(Configuration.LogTag, prefix + "  . SlotValue           : " + SlotValue);
            Log.Info(Configuration.LogTag, prefix + "  . ParameterName       : " + ParameterName);
            Log.Info(Configuration.LogTag, prefix + "  . ParameterType       : " + ParameterType);
            Log.Info(Configuration.LogTag, prefix + "  . CriteriaHandlerType : " + CriteriaHandlerType);
            // The handler list is null when "CH_Objects" is absent from the received JSON.
            if (CriteriaHandlers != null)
            {
                foreach(var v in CriteriaHandlers)
                {
                    v.DescribeContents(prefix + "  ");
                }
            }
        }
    }
}
