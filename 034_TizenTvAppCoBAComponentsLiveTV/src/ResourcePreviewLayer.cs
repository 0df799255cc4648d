/*
 * Supplies localized section titles for preview layers and builds the JSON for a Layer layout.
 * Text maps each TextType to a string id and resolves it through ResourceHelper.Text, so the
 * result follows the current menu language. GeneratePreviewLayer copies the title and separator
 * flag into the layout and returns null for null input.
 */
using Tizen.Tv.App.CoBA.Text.LiveTV;
using Tizen.TV.Service.CoBA.Common;
using Tizen.TV.UIFW.UIConfig;

namespace Tizen.Tv.App.CoBA.Components.LiveTV
{
    public class UIDataPreviewLayer
    {
        public string titleText = null;
        /// <summary>
        /// The separator is on unless the caller clears it.
        /// </summary>
        public bool useSeperator = true;
    }

    public static class ResourcePreviewLayer
    {
        public enum TextType
        {
            None,
            Recommended,
            MostWatched,
            Recent,
            OnNow,
            DataService
        }

        public static string Text(TextType type)
        {
            switch (type)
            {
                case TextType.Recommended:
                    return ResourceHelper.Text("COM_TV_SID_RECOMMENDED");
                case TextType.MostWatched:
                    return ResourceHelper.Text("TV_SID_FIRSTSCREEN_MOST_WATCHED");
                case TextType.Recent:
                    return ResourceHelper.Text("TV_SID_EDEN_RECENT_CHANNELS");
                case TextType.OnNow:
                    return ResourceHelper.Text("COM_TV_SID_ON_NOW");
                case TextType.DataService:
                    return ResourceHelper.Text("COM_SID_DATA_SERVICE");
                // None and any value outside the listed members return null without a resource
                // lookup.
                default:
                    return null;
            }
        }

        public static string GeneratePreviewLayer(UIDataPreviewLayer layerData)
        {
            if (null == layerData)
            {
                return null;
            }

            UIJsonNoExtension uiData = new UIJsonNoExtension(LayoutType.Layer);
            uiData.title = layerData.titleText;
            // Passed through unchanged, so the layout shows separators between items by default.
            uiData.item_separator = layerData.useSeperator;
            return uiData.ToJson();
        }
    }
}
