using Tizen.TV.Service.CoBA.BPI;
using System;

namespace Tizen.Tv.App.CoBA.Components.LiveTV
{
    class PreviewChElement : Element
    {
        private UIDataPreviewCh PreviewChData = null;

        public PreviewChElement(Entity parent, UIDataPreviewCh data) : base(parent)
        {
            this.PreviewChData = data;
        }

        public override void Update()
        {
            // Only live TV preview tiles have a progress bar; other parents just regenerate JSON
            // from the data.
            if (this.Parent is CompPreviewChLiveTV)
            {
                CompPreviewChLiveTV comp = this.Parent as CompPreviewChLiveTV;

                if (comp.HasProgressBar())
                {
                    // The current position is clamped to display_until, so after the end the bar
                    // stays full. A missing or non-numeric display_until counts as 0.
                    int.TryParse(this.PreviewChData.extension.display_until, out int displayUntil);
                    this.PreviewChData.extension.display_current = Math.Min(LiveTVUtil.GetCurrentTimeStamp(), displayUntil).ToString();
                }
            }
            this.UIJson = ResourcePreviewCh.GeneratePreviewCh(this.PreviewChData);
        }
    }
}
