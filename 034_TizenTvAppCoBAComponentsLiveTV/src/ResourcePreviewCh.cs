/*
 * Turns channel preview data into a JSON layout string. GeneratePreviewCh returns null for null
 * input and otherwise picks one of two layouts. A TV plus item with neither title nor subtitle is
 * sent to GenerateImagePreview, which shows its channel number as the title in an image preview
 * layout. Every other item becomes a recommended-channel preview whose title, subtitle, focused
 * icon and extension fields are copied from the input, using ExtPreviewCh as the extension type.
 */
using Tizen.TV.UIFW.UIConfig;

using Tizen.Tv.App.CoBA.Text.LiveTV;
using Tizen.TV.Service.CoBA.Common;

namespace Tizen.Tv.App.CoBA.Components.LiveTV
{
    public class ExtPreviewCh
    {
        public string display_from = null;
        public string display_until = null;
        public string display_current = null;
        public string is_progress = null;
        public string is_playable = null;
    }

    public class UIDataPreviewCh
    {
        /// <summary>
        /// Input-side extension; it may be left null, in which case every copied extension field
        /// ends up null.
        /// </summary>
        public class Extension
        {
            public string is_playable = null;
            public string is_progress = null;
            public string display_from = null;
            public string display_until = null;
            public string display_current = null;
        }

        public string title = null;
        public string subtitle = null;
        public string focused_icon = null;
        public string action_type = null;
        public string action_play_url = null;
        public Extension extension = null;
        public bool is_tvplus = false;
        /// <summary>
        /// Read only on the image preview path, where it becomes the displayed title.
        /// </summary>
        public string channel_number = null;

        public string extra_data = null;
    }

    public static class ResourcePreviewCh
    {
        public static string GeneratePreviewCh(UIDataPreviewCh previewChData)
        {
            if (null == previewChData)
            {
                FSLogger.Error($"previewChData is null");
                return null;
            }
            else
            {
                // All three conditions must hold; a TV plus item with a title or a subtitle still
                // gets the full recommended-channel layout.
                if (previewChData.is_tvplus == true && string.IsNullOrEmpty(previewChData.title) && string.IsNullOrEmpty(previewChData.subtitle))
                {
                    /* Display channelnumber for TVPlus OnNow */
                    return GenerateImagePreview(previewChData);
                }
                else
                {
                    UIJson<ExtPreviewCh> uiData = new UIJson<ExtPreviewCh>(LayoutType.LiveTVRecommendedChPreview);

                    uiData.title = previewChData.title;
                    uiData.subtitle = previewChData.subtitle;
                    uiData.focused_icon = previewChData.focused_icon;
                    // The null-conditional reads mean a missing input extension leaves these
                    // fields null instead of throwing.
                    uiData.extension.is_progress = previewChData.extension?.is_progress;
                    uiData.extension.is_playable = previewChData.extension?.is_playable;
                    uiData.extension.display_from = previewChData.extension?.display_from;
                    uiData.extension.display_until = previewChData.extension?.display_until;
                    uiData.extension.display_current = previewChData.extension?.display_current;
                    return uiData.ToJson();
                }
            }
        }

        /// <summary>
        /// Has no null check of its own, so callers must pass a non-null object; subtitle and
        /// extension are not carried over.
        /// </summary>
        public static string GenerateImagePreview(UIDataPreviewCh previewChData)
        {
            UIJsonNoExtension uiData = new UIJsonNoExtension(LayoutType.ImagePreview);
            uiData.title = previewChData.channel_number;
            uiData.focused_icon = previewChData.focused_icon;
            return uiData.ToJson();
        }
    }
}
