using System.Collections.Generic;
using Newtonsoft.Json;

namespace Tizen.Uix.Bixby
{
    /// <summary>
    /// This class provides a screen state feature.
    /// The details of the screen information is required to Bixby handle follow-up utterance from the user.
    /// </summary>
    public class ScreenStateInfo : IData
    {
        /// <summary>
        /// Current app name.
        /// </summary>
        [JsonProperty("appName")]
        internal string AppName { get; set; }

        /// <summary>
        /// Caller app name.
        /// </summary>
        [JsonProperty("callerAppName")]
        public string CallerAppName { internal get; set; }

        /// <summary>
        /// Current state identifier.
        /// </summary>
        [JsonProperty("stateIds")]
        internal List<string> StateIds { get; set; }

        /// <summary>
        /// Whether Chatty Mode is supported. If not set, Bixby checks whether the Chatty Mode feature has been enabled when the feature is called.
        /// </summary>
        [JsonProperty("isChattyModeSupported", DefaultValueHandling = DefaultValueHandling.Ignore)]
        internal bool IsChattyModeSupported { get; set; }

        /// <summary>
        /// The constructor of the ScreenStateInfo.
        /// </summary>
        /// <param name="currentStateId"></param> Current state identifier.
        public ScreenStateInfo(string currentStateId)
        {
            // A fresh single-element list is created, so this object owns its own list.
            StateIds = new List<string>();
            StateIds.Add(currentStateId);
        }

        /// <summary>
        /// Stores the caller's list without copying it. Later changes by the caller, or by
        /// AddStateId, affect both, and a null argument makes AddStateId throw.
        /// </summary>
        public ScreenStateInfo(List<string> currentStateIds)
        {
            StateIds = currentStateIds;
        }


        public void AddStateId(string currentStateId)
        {
            // Appends without any duplicate check, so the same id can appear more than once.
            StateIds.Add(currentStateId);
        }

        /// <summary>
        /// This method prints the information of the ScreenStateInfo.
        /// </summary>
        public void DescribeContents(string prefix="")
        {
            // The prefix is ignored, so these lines are never indented. A null StateIds is joined
            // as an empty value.
            Log.Info(Configuration.LogTag, "- ScreenStateInfo");
            Log.Info(Configuration.LogTag, "  . AppName               : " + AppName);
            Log.Info(Configuration.LogTag, "  . CallerAppName         : " + CallerAppName);
            Log.Info(Configuration.LogTag, "  . StateIds              : " + string.Join(",", StateIds));
            Log.Info(Configuration.LogTag, "  . IsChattyModeSupported : " + IsChattyModeSupported.ToString());
        }

        /// <summary>
        /// Newtonsoft looks only for a public ShouldSerialize method, so it does not call this one.
        /// DefaultValueHandling.Ignore on the property is what writes "isChattyModeSupported" only
        /// when true; otherwise Bixby falls back to its own feature check.
        /// </summary>
        internal bool ShouldSerializeIsChattyModeSupported()
        {
            return IsChattyModeSupported;
        }
    }
}
