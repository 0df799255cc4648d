using Tizen.TV.Broadcast.TVService;
using Tizen.TV.Broadcast.TVService.API.Interface;
using Tizen.TV.Service.CoBA.Common;

namespace Tizen.TV.Service.CoBA.Core.Manager
{
    /// <summary>
    /// Result of a tuner request.
    /// </summary>
    internal enum FSReturn
    {
        FS_OK = 0,
        FS_ERROR = -1,
    }

    internal static class FSTVDefine
    {
        /// <summary>
        /// A source as the TV service numbers it: the numbers SourceType uses for the same
        /// sources (the TV service's Source enum).
        /// </summary>
        public enum FSTVSourceType
        {
            Undefined = Tizen.TV.Broadcast.TVService.Types.Source.Undefined,
            TV = Tizen.TV.Broadcast.TVService.Types.Source.TV,
            HDMI1 = Tizen.TV.Broadcast.TVService.Types.Source.HDMI1,
            HDMI2 = Tizen.TV.Broadcast.TVService.Types.Source.HDMI2,
            HDMI3 = Tizen.TV.Broadcast.TVService.Types.Source.HDMI3,
            HDMI4 = Tizen.TV.Broadcast.TVService.Types.Source.HDMI4,
            HDMI5 = Tizen.TV.Broadcast.TVService.Types.Source.HDMI5,
            HDMI6 = Tizen.TV.Broadcast.TVService.Types.Source.HDMI6,
        }
    }

    /// <summary>
    /// The current source of the main screen, as the TV service's source control reports it.
    /// </summary>
    internal static class TunerAdapter
    {
        public static FSTVDefine.FSTVSourceType CurrentSourceType
        {
            get
            {
                return GetCurrentSource(out Tizen.TV.Broadcast.TVService.Types.Source source) == FSReturn.FS_OK
                    ? (FSTVDefine.FSTVSourceType)source : FSTVDefine.FSTVSourceType.Undefined;
            }
        }

        public static FSReturn GetCurrentSource(out SourceType source)
        {
            FSReturn ret = GetCurrentSource(out Tizen.TV.Broadcast.TVService.Types.Source tvsSource);
            source = ret == FSReturn.FS_OK ? (SourceType)tvsSource : SourceType.Undefined;
            return ret;
        }

        private static FSReturn GetCurrentSource(out Tizen.TV.Broadcast.TVService.Types.Source source)
        {
            source = Tizen.TV.Broadcast.TVService.Types.Source.Undefined;
            using (ISourceControl sourceControl = TVServiceAPI.Instance().CreateSourceControl())
            {
                if (sourceControl == null || sourceControl.GetCurrentSourceInfo(ref source) != 1)
                {
                    FSLogger.Error("GetCurrentSourceInfo failed");
                    return FSReturn.FS_ERROR;
                }
            }
            return FSReturn.FS_OK;
        }
    }
}

namespace Tizen.TV.Service.CoBA.Core.Manager
{
    public sealed partial class SourceManager
    {
        /// <summary>
        /// A TV service source number as a SourceType number: the same number where SourceType has
        /// that source, else Undefined.
        /// </summary>
        private static int SourceTypeConveter(int tvsSourceType)
        {
            return global::System.Enum.IsDefined(typeof(Manager.SourceType), tvsSourceType) ? tvsSourceType : (int)Manager.SourceType.Undefined;
        }

        /// <summary>
        /// Whether the source is one that the source manager knows.
        /// </summary>
        private static bool SourceTypeConveter(SourceType sourceType)
        {
            return sourceType != Manager.SourceType.Undefined && global::System.Enum.IsDefined(typeof(Manager.SourceType), sourceType);
        }
    }
}
