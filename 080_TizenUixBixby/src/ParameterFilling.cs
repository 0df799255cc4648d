using System.Collections.Generic;
using Newtonsoft.Json;

namespace Tizen.Uix.Bixby
{
    /// <summary>
    /// This class provides a parameterFilling feature.
    /// ParameterFilling is the callback that fills parameter to fill the state of application when requested by Bixby.
    /// </summary>
    public class ParameterFilling : IData
    {
         /// <summary>
        /// The last utterance of user.
        /// </summary>
        [JsonProperty("utterance")]
        public string Utterance { get; set; }
        /// <summary>
        /// Current CID.
        /// </summary>
        [JsonProperty("intent")]
        public string Intent { get; set; }
        /// <summary>
        /// Current app name.
        /// </summary>
        [JsonProperty("appName")]
        public string AppName { get; set; }
        /// <summary>
        /// Current state list.
        /// </summary>
        [JsonProperty("screenStates")]
        public List<string> ScreenStates { get; set; }
        /// <summary>
        /// Current screen parameters list.
        /// </summary>
        [JsonProperty("screenParameters")]
        public List<ScreenParameter> ScreenParameters { get; set; }


        /// <summary>
        /// This method gets the screen parameter by name.
        /// </summary>
        /// <param name="parameterName">The name of the screen parameter.</param>
        /// <returns>The screen parameter.</returns>
        public ScreenParameter GetScreenParameterByName(string parameterName)
        {
            // A missing "screenParameters" array leaves the list null. This is logged as an error
            // and reported as not found rather than throwing.
            if (ScreenParameters == null)
            {
                Log.Error(Configuration.LogTag, "ScreenParameter field is empty !");
                return null;
            }

            // The search is linear and the comparison is ordinal and case-sensitive. With
            // duplicate names, the first match in list order wins.
            foreach (var v in ScreenParameters)
            {
                if (v.ParameterName == parameterName)
                {
                    return v;
                }
            }

            // Returns null when no name matches. Callers must check for null before using the
            // result.
            Log.Warn(Configuration.LogTag, "Failed to find the parameter : " + parameterName);
            return null;
        }

    /// <summary>
    /// This method prints the information of the ParameterFilling.
    /// </summary>
    public void DescribeContents(string prefix="")
    {
        Log.Info(Configuration.LogTag, prefix + "- ParameterFilling");
        Log.Info(Configuration.LogTag, prefix + "  . Utterance    : " + Utterance);
        Log.Info(Configuration.LogTag, prefix + "  . Intent       : " + Intent);
        Log.Info(Configuration.LogTag, prefix + "  . AppName      : " + AppName);
        // A null state list logs as an empty value. Otherwise the states are joined with commas,
        // e.g. ["a","b"] logs as "a,b".
        Log.Info(Configuration.LogTag, prefix + "  . ScreenStates : " + (ScreenStates != null ? string.Join(",", ScreenStates.ToArray()) : ""));
        if (ScreenParameters != null)
        {
            foreach(var v in ScreenParameters)
            {
                v.DescribeContents(prefix + "  ");
            }
        }
    }

    }

}
