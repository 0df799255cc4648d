using System.Collections.Generic;
using Newtonsoft.Json;

namespace Tizen.Uix.Bixby
{
    /// <summary>
    /// This class can get the information of the PathRule.
    /// </summary>
    public class PathRuleInfo : IData
    {
        /// <summary>
        /// App List refers to application information received from Bixby.
        /// You can get this information by using Tizen.Uix.Bixby.PathRuleClient.PathRuleInfo.App class.
        /// </summary>
        [JsonProperty("apps")]
        public List<App> Apps;

        /// <summary>
        /// The intent of the path rule.
        /// </summary>
        [JsonProperty("intent")]
        public string Intent;

        /// <summary>
        /// This parameter is to confirm that the pathrule is called by callee.
        /// </summary>
        [JsonProperty("isCalleePathRule")]
        public bool IsCalleePathRule;

        /// <summary>
        /// Whether this Capsule came from Bixby-Simulator
        /// </summary>
        [JsonProperty("IsFromSimulator")]
        public bool IsFromSimulator;

        /// <summary>
        /// start-action or resume-Action when user say utterance.
        /// </summary>
        [JsonProperty("executionType")]
        public string ExecutionType;

        /// <summary>
        /// Root PathRule.
        /// </summary>
        [JsonProperty("isRoot")]
        public bool IsRoot;

        /// <summary>
        /// Id of the path rule.
        /// </summary>
        [JsonProperty("pathRuleId")]
        public string PathRuleId;

        /// <summary>
        /// Name of the path rule.
        /// </summary>
        [JsonProperty("pathRuleName")]
        public string PathRuleName;

        /// <summary>
        /// The sample utterance.
        /// </summary>
        [JsonProperty("sampleUtterance")]
        public string SampleUtterance;

        /// <summary>
        /// The last utterance of user.
        /// </summary>
        [JsonProperty("utterance")]
        public string Utterance;

        /// <summary>
        /// States list.
        /// </summary>
        [JsonProperty("states")]
        public List<State> States;

        /// <summary>
        /// This method prints the information of the path rule.
        /// </summary>
        public void DescribeContents(string prefix="")
        {
            // Apps are logged before the scalar fields and states after them, each nested two
            // spaces deeper than this object.
            Log.Info(Configuration.LogTag, prefix + "- PathRuleInfo");
            // Both lists stay null when the JSON omits "apps" or "states", so each is checked
            // before iterating.
            if (Apps != null)
            {
                foreach(var v in Apps)
                {
                    v.DescribeContents(prefix + "  ");
                }
            }

            Log.Info(Configuration.LogTag, prefix + "  . Intent           : " + Intent);
            // Boolean fields default to false when absent from the JSON, so false here can also
            // mean the key was missing.
            Log.Info(Configuration.LogTag, prefix + "  . IsCalleePathRule : " + IsCalleePathRule.ToString());
            Log.Info(Configuration.LogTag, prefix + "  . IsFromSimulator  : " + IsFromSimulator.ToString());
            Log.Info(Configuration.LogTag, prefix + "  . ExecutionType    : " + ExecutionType);
            Log.Info(Configuration.LogTag, prefix + "  . IsRoot           : " + IsRoot.ToString());
            Log.Info(Configuration.LogTag, prefix + "  . PathRuleId       : " + PathRuleId);
            Log.Info(Configuration.LogTag, prefix + "  . PathRuleName     : " + PathRuleName);
            Log.Info(Configuration.LogTag, prefix + "  . SampleUtterance  : " + SampleUtterance);
            Log.Info(Configuration.LogTag, prefix + "  . Utterance        : " + Utterance);
            if (States != null)
            {
                foreach(var v in States)
                {
                    v.DescribeContents(prefix + "  ");
                }
            }
        }
    }
}
