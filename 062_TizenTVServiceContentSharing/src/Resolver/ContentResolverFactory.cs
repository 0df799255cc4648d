/*
 * Chooses and builds the content resolver for a requested runtime mode. Test is mapped to Service,
 * while Standalone and Service pass through unchanged. Auto and any other value are settled at run
 * time: an existing flag file forces Service, and otherwise the configured DDR grade decides, with
 * grades 0 to 2 giving Standalone and any other grade giving Service. The Standalone path also
 * calls CoSS.Initialize before it builds its resolver.
 */
using Tizen.TV.Service.CoBA.Common;

namespace Tizen.TV.Service.ContentSharing.Resolver
{
    internal static class ContentResolverFactory
    {
        /// <summary>
        /// Only the existence of this path is checked. Its contents are never read.
        /// </summary>
        public static readonly string COSS_SERVICE_MODE_RUNNING_FLAG = "/home/owner/share/coss-service";

        /// <summary>
        /// Exclusive upper bound of the DDR grades that select Standalone. For example, grade 2
        /// gives Standalone, while grade 3 or -1 gives Service.
        /// </summary>
        private const int DDR_GRADE_MIDDLE_CLASS = 3;

        public static IContentResolver CreateContentResolver(IContentResolverListener listener, UserConfigurationInfo userConfigurationInfo, RuntimeMode mode)
        {
            RuntimeMode coordinated_mode = mode;

            switch (mode)
            {
                case RuntimeMode.Test:
                    coordinated_mode = RuntimeMode.Service;
                    break;
                case RuntimeMode.Standalone:
                case RuntimeMode.Service:
                    coordinated_mode = mode;
                    break;
                case RuntimeMode.Auto:
                default:
                    global::System.IO.FileInfo flagFile = new global::System.IO.FileInfo(COSS_SERVICE_MODE_RUNNING_FLAG);
                    if (flagFile.Exists)
                    {
                        FSLogger.Info($"[CoSS] Already running in Service Mode!");
                        coordinated_mode = RuntimeMode.Service;
                    }
                    else
                    {
                        // The call's return value is ignored, so the decision rests only on
                        // whatever the out parameter receives.
                        FSConfigAdapter.GetInstance().GetConfigInt(FSConfigAdapter.IntKey.SysInfoDdrGrade, out int value);
                        // The enum cast is used only for the log line. The comparison below uses
                        // the raw integer.
                        Tizen.TV.System.Config.SystemInfoDdrE systemInfoddrE = (Tizen.TV.System.Config.SystemInfoDdrE)value;

                        FSLogger.Info($"[CoSS] DDR Memory Size : {systemInfoddrE}");
                        if (value >= 0 && value < DDR_GRADE_MIDDLE_CLASS)
                        {
                            FSLogger.Info($"[CoSS] CoSS Service is not running on this model (DDR is less than 2.5G)");
                            coordinated_mode = RuntimeMode.Standalone;
                        }
                        else
                        {
                            coordinated_mode = RuntimeMode.Service;
                        }
                    }
                    break;
            }

            FSLogger.Info($"[CoSS] RuntimeMode:[Original:{mode}|Coordinated:{coordinated_mode}]");
            switch (coordinated_mode)
            {
                case RuntimeMode.Standalone:
                    CoSS.Initialize();
                    return new ContentResolverStandalone(listener, userConfigurationInfo);
                case RuntimeMode.Service:
                    return new ContentResolverService(listener, userConfigurationInfo);
                default:
                    // After the first switch, coordinated_mode is always Standalone or Service, so
                    // this branch is reached only if those mappings change.
                    throw new global::System.ArgumentException($"[CoSS] Invalid RuntimeMode:{mode}");
            }
        }
    }
}
