using System.Collections.Generic;
using Newtonsoft.Json;

namespace Tizen.Uix.Bixby
{
    /// <summary>
    /// This class can have state information.
    /// </summary>
    public class State : IData
    {
        /// <summary>
        /// The name of the application.
        /// </summary>
        [JsonProperty("appName")]
        public string AppName { get; internal set; }

        /// <summary>
        /// This parameter is to confirm that the state is executed or not.
        /// </summary>
        [JsonProperty("isExecuted")]
        public bool IsExecuted { get; internal set; }

        /// <summary>
        /// This parameter is to confirm that the state is Landing state or not.
        /// </summary>
        [JsonProperty("isLandingState")]
        public bool IsLandingState { get; internal set; }

        /// <summary>
        /// This parameter is to confirm that the state is Last state or not.
        /// </summary>
        [JsonProperty("isLastState")]
        public bool IsLastState { get; internal set; }

        /// <summary>
        /// Parameters.
        /// </summary>
        [JsonProperty("parameters")]
        public List<Parameter> Parameters { get; internal set; }

        /// <summary>
        /// Project revision specific ID.
        /// </summary>
        [JsonProperty("ruleId")]
        public string PathRuleId { get; internal set; }

        /// <summary>
        /// Index of state.
        /// </summary>
        [JsonProperty("seqNum")]
        public int SequenceNumber { get; internal set; }

        /// <summary>
        /// Version of the State information.
        /// </summary>
        [JsonProperty("specVer")]
        internal string SpecVersion { get; set; }

        /// <summary>
        /// ID of the state.
        /// </summary>
        [JsonProperty("stateId")]
        public string StateId { get; internal set; }

        /// <summary>
        /// SubIntent ID.
        /// </summary>
        [JsonProperty("subIntent")]
        public string SubIntent { get; internal set; }

        /// <summary>
        /// This method gets the parameter by name.
        /// </summary>
        /// <param name="parameterName">The name of the parameter.</param>
        /// <returns>The parameter.</returns>
        public Parameter GetParameterByName(string parameterName)
        {
            // A missing "parameters" array leaves the list null. This is logged as an error and
            // returns null.
            if (Parameters == null)
            {
                Log.Error(Configuration.LogTag, "Parameter field is empty !");
                return null;
            }

            // The first parameter with an exactly equal name is returned, and later duplicates are
            // never reached.
            foreach (var v in Parameters)
            {
                if (v.ParameterName == parameterName)
                {
                    return v;
                }
            }

            // Returns null when no name matches, so callers must handle a missing parameter.
            Log.Warn(Configuration.LogTag, "Failed to find the parameter : " + parameterName);
            return null;
        }

        /// <summary>
        /// This method prints the information of the state.
        /// </summary>
        public void DescribeContents(string prefix="")
        {
            // The label and padding are split into separate literals to keep the colons aligned
            // across lines.
            Log.Info(Configuration.LogTag, prefix + "- State");
            Log.Info(Configuration.LogTag, prefix + "  . AppName" + "        : " + AppName);
            Log.Info(Configuration.LogTag, prefix + "  . IsExecuted" + "     : " + IsExecuted.ToString());
            Log.Info(Configuration.LogTag, prefix + "  . IsLandingState" + " : " + IsLandingState.ToString());
            Log.Info(Configuration.LogTag, prefix + "  . IsLastState" + "    : " + IsLastState.ToString());
            Log.Info(Configuration.LogTag, prefix + "  . PathRuleId" + "     : " + PathRuleId);
            // SequenceNumber is an int, so it defaults to 0 when "seqNum" is absent from the JSON.
            Log.Info(Configuration.LogTag, prefix + "  . SequenceNumber" + " : " + SequenceNumber.ToString());
            Log.Info(Configuration.LogTag, prefix + "  . SpecVersion" + "    : " + SpecVersion);
            Log.Info(Configuration.LogTag, prefix + "  . StateId" + "        : " + StateId);
            Log.Info(Configuration.LogTag, prefix + "  . SubIntent" + "      : " + SubIntent);

            if (Parameters != null)
            {
                foreach (var v in Parameters)
                {
                    v.DescribeContents(prefix + "  ");
                }
            }
        }
    }
}
