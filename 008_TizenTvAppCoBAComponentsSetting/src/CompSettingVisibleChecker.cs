using Tizen.TV.Service.CoBA.Common;

namespace Tizen.Tv.App.CoBA.Components.Setting
{
    /// <summary>
    /// Which of the subtitle and caption tiles the region's broadcasts use: captions in the ATSC
    /// regions, both in the ISDB regions, subtitles elsewhere.
    /// </summary>
    public sealed class CompSettingVisibleChecker : Singleton<CompSettingVisibleChecker>
    {
        public enum SubtitleCaption
        {
            Subtitle,
            Caption,
            All,
        }

        private CompSettingVisibleChecker()
        {
        }

        public SubtitleCaption VisibilitySubtitleCaption()
        {
            if (CompSettingCommon.FlagATSC())
            {
                return SubtitleCaption.Caption;
            }
            if (CompSettingCommon.FlagIsdbRegion(CompSettingCommon.GetSystemRegion()))
            {
                return SubtitleCaption.All;
            }
            return SubtitleCaption.Subtitle;
        }
    }
}
