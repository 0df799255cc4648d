/*
 * Runs the background startup work that Initialize queues on FSLazyThread, plus helpers that read
 * settings and log assembly versions. m_Main hands five independent lambdas to FSParallelThread,
 * then on its own thread builds the PreviewManager and FSDownloadManager stored in the static pm
 * and dm fields. Two of the tasks block on Lwipc events, so they can wait a long time without
 * holding up m_Main. PrintVersion starts its own Task and returns without waiting for it.
 */
using System;
using System.Diagnostics;
using System.Reflection;
using Newtonsoft.Json;
using Tizen.TV.Service.CoBA.BPI;
using Tizen.TV.Service.CoBA.Common;
using Tizen.TV.Service.CoBA.Core.Util;
using Tizen.TV.System.Framework.Lwipc;

namespace Tizen.TV.Service.CoBA.Core
{
    public partial class CoBA
    {
        /// <summary>
        /// Target type for the deserialization attempt in m_Main; it exposes no public members.
        /// </summary>
        class Obj
        {
            private int value = 0;
        }

        /// <summary>
        /// The obj argument is not read; the signature matches the DelegateJob that Initialize
        /// registers with FSLazyThread, which passes null.
        /// </summary>
        static private void m_Main(object obj)
        {
            FSLogger.Debug(string.Format("IsEdenProfile : {0} / ChipSet : {1}", FSSystemProperty.IsEdenProfile, FSSystemProperty.Chipset));

            FSParallelThread.Task(o =>
            {
                FSLogger.Debug("trace01x");
                var instance = Singleton<WebAppCommon>.GetInstance();
                var disclaimer = Singleton<Disclaimer>.GetInstance();
                FSLogger.Debug("trace01x");

                return null;
            });
            
            FSParallelThread.Task(o =>
            {
                using (new CheckTime("Waiting tv-viewer_ready")) {
                    // A non-zero return logs and repeats the wait, so the loop exits only once
                    // WaitEvent returns 0; CheckTime covers the whole wait.
                    while (Lwipc.WaitEvent("/tmp/tv-viewer_ready", 10000) != 0) {
                        FSLogger.Debug("Waiting for tv-viewer");
                    }
                }

                return null;
            });

           FSParallelThread.Task(o =>
            {
                using (new CheckTime("Waiting cb_show")) {
                    while (Lwipc.WaitEvent("/tmp/cb_show", 10000) != 0) {
                        FSLogger.Debug("Waiting for tv-cb_show");
                    }
                }

                return null;
            });

            FSParallelThread.Task(o =>
            {
                // Json.NET throws on "{123}" because it is not a valid JSON object; the empty
                // catch keeps the task running into the JObject and string calls that follow.
                try {
                    var obj = JsonConvert.DeserializeObject<Obj>("{123}");
                } catch(Exception) {
                }

                var jobject = new Newtonsoft.Json.Linq.JObject() { { "mode", "ENTERTAINMENT" } };
                var str = jobject.ToString();

                FSLogger.Debug("trace01x - " + str);

                str.ToUpperInvariant();

                FSLogger.Debug("trace01x");
                string.Compare("asdf", "F", true);
                FSLogger.Debug("trace01x");

                return null;
            });

            FSParallelThread.Task(o =>
            {
                // Reads the config values on this worker thread instead of on m_Main's thread.
                UpdateVconfCache();

                var st = new StackTrace();

                return null;
            });

            FSLogger.Debug("trace01x");
            pm = new PreviewManager();
            FSLogger.Debug("trace01x");

            dm = new FSDownloadManager();
            FSLogger.Debug("trace01x");
        }

        /// <summary>
        /// Fetches one int and three string settings from the FSConfigAdapter singleton into
        /// locals, between start and end debug logs.
        /// </summary>
        static private void UpdateVconfCache()
        {
            FSLogger.Debug("Update Vconf Start");

            int enableValue = 0;
            FSConfigAdapter.GetInstance().GetConfigInt(FSConfigAdapter.IntKey.HCAST_DXA_ENABLE, out enableValue);

            string addrValue = "";
            FSConfigAdapter.GetInstance().GetConfigStr(FSConfigAdapter.StrKey.HCAST_DXA_SERVER_URL, out addrValue);

            string lastUrl = "";
            FSConfigAdapter.GetInstance().GetConfigStr(FSConfigAdapter.StrKey.BNR_SERVER_URL, out lastUrl);

            string s1 = "";
            FSConfigAdapter.GetInstance().GetConfigStr(FSConfigAdapter.StrKey.TIMESHIFT_PATH, out s1);

            FSLogger.Debug("Update Vconf End");
        }

        /// <summary>
        /// Scans the loaded assemblies on a thread-pool Task and logs, at Error level, one line
        /// naming every assembly whose name begins with Tizen.TV.Service.CoBA together with its
        /// file ProductVersion; any exception is logged as its message instead.
        /// </summary>
        static private void PrintVersion()
        {
            var task = global::System.Threading.Tasks.Task.Run(() => {
                try
                {
                    var commonInfoMsg = "==== CoBA Version Info";

                    AppDomain currentDomain = AppDomain.CurrentDomain;
                    Assembly[] assembliesSince = currentDomain.GetAssemblies();
                    string frameworkLibPath = null;

                    foreach (var assembly in assembliesSince)
                    {
                        if (assembly.GetName().Name.StartsWith("Tizen.TV.Service.CoBA"))
                        {
                            frameworkLibPath = assembly.Location;

                            FileVersionInfo fileVersionInfo = FileVersionInfo.GetVersionInfo(frameworkLibPath);
                            // Example: matching assemblies A at 1.0 and B at 2.0 give "==== CoBA
                            // Version Info, A:1.0, B:2.0".
                            commonInfoMsg += ", " + assembly.GetName().Name + ":" + fileVersionInfo.ProductVersion;
                        }
                    }

                    FSLogger.Error(commonInfoMsg);
                }
                catch (Exception e)
                {
                    FSLogger.Error("Message : " + e.Message);
                }
            });
        }
    }
}
