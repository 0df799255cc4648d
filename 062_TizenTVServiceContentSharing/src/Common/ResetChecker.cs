/*
 * Detects whether a factory or service reset has happened since the last recorded check by
 * comparing two vconf counters with values stored in a two-line history file. CheckReset reads and
 * compares; UpdateHistory stores the current counters, so calling it after handling a reset makes
 * the next CheckReset report false until a counter grows again.
 */
using System;
using Tizen.TV.Service.CoBA.Common;
using Tizen.TV.System;

namespace Tizen.TV.Service.ContentSharing.Common {
    internal partial class ResetChecker {
        private static string HistoryFile = "/home/owner/share/.coss-reset";
        private static string FactoryResetVconf = "db/factory/factory_reset_count";
        private static string ServiceResetVconf = "db/factory/service_reset_count";
        /// <summary>
        /// When true, both public methods take the legacy branches instead of the history-file
        /// comparison.
        /// </summary>
        private bool LegacyMode = false;
        public ResetChecker()
        {
            // Reads the factory counter only to log it; the value is not kept.
            int ret = Vconf.GetInt(FactoryResetVconf, out int factoryResetCount);
            FSLogger.Info($"[CoSS] ret = {ret}, factoryResetCount = {factoryResetCount}");
        }

        public bool CheckReset()
        {
            FSLogger.Info($"[CoSS] CheckReset LegacyMode:{LegacyMode}");
            bool ret = false;

            if (LegacyMode) {
                ret = CheckLegacyReset();
            } else {
                // With no history file the previous state is unknown, so it is treated as a reset.
                if (!FSFile.Exists(HistoryFile)) {
                    FSLogger.Error("[CoSS] History File not exist. return true");
                    return true;
                }

                using (FSStreamReader sr = new FSStreamReader(HistoryFile)) {
                    try {
                        int fh = int.Parse(sr.ReadLine());
                        int sh = int.Parse(sr.ReadLine());
                        Vconf.GetInt(FactoryResetVconf, out int fv);
                        Vconf.GetInt(ServiceResetVconf, out int sv);
                        FSLogger.Info($"[CoSS] FactoryReset => History : {fh}, Vconf : {fv}");
                        FSLogger.Info($"[CoSS] ServiceReset => History : {sh}, Vconf : {sv}");
                        // A reset is any counter larger than its stored copy; history 3 and 1
                        // against vconf 4 and 1 gives true, while equal values give false.
                        if (fv > fh) ret = true;
                        else if (sv > sh) ret = true;
                    }
                    catch (Exception e) {
                        // A missing or non-numeric line lands here; the bad file is deleted, so
                        // this call returns false but the next CheckReset finds no file and
                        // reports a reset.
                        FSFile.Remove(HistoryFile);
                        FSLogger.Exception(e);
                    }
                }
            }

            return ret;
        }
        public void UpdateHistory()
        {
            FSLogger.Info($"[CoSS] IsReset UpdateHistory:{LegacyMode}");

            if (LegacyMode) {
                UpdateLegacyReset();
            } else {
                try {
                    Vconf.GetInt(FactoryResetVconf, out int fv);
                    Vconf.GetInt(ServiceResetVconf, out int sv);
                    using (FSStreamWriter sw = new FSStreamWriter(HistoryFile)) {
                        sw.WriteLine(fv.ToString());
                        sw.WriteLine(sv.ToString());
                    }
                }
                catch (Exception e) {
                    FSFile.Remove(HistoryFile);
                    FSLogger.Exception(e);
                }
            }
        }

        private void UpdateLegacyReset()
        {
            // Do nothing
        }

    }
}
