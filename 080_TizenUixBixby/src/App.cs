/*
 * Holds an app name that maps to the JSON key "appName", and logs it with each line starting with
 * a prefix the caller passes in.
 */
using Newtonsoft.Json;
using Tizen.Applications;

namespace Tizen.Uix.Bixby
{
    public class App : IData
    {
        [JsonProperty("appName")]
        public string AppName
        {
            get;
            set;
        }

        public void DescribeContents(string prefix = "")
        {
            Log.Info(Configuration.LogTag, prefix + "- App");
            Log.Info(Configuration.LogTag, prefix + "  . AppName :" + AppName);
        }
    }
}
