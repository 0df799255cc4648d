/*
 * Reads per-item display modes for the title and subtitle from an entity's UI JSON and passes them
 * to its image tile base class. Create and Update both refresh the two mode fields through
 * UpdateView before delegating to the base. The base implementation therefore runs with values
 * taken from the current element, and the two protected overrides return those fields.
 */
using Tizen.TV.FLUX;
using Tizen.TV.NUI;
using Tizen.NUI;
using Tizen.TV.Service.CoBA.Common;
using Tizen.TV.Service.CoBA.BPI;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace Tizen.TV.Service.ViewPlugin
{
    internal class VPWebAppImageView : VPImageTileOverlay03
    {
        public static readonly string CLASS_ID = "ImageTextPreview";
        public static readonly string DOXYGEN = "This ViewPlugin is used to display preview with image and text as in Netflix, Youtube. ImageTextPreview is the Subclass of VPAdvancedImageView.\n@Required Item : focused_icon, unfosuced_icon\n@Optional Item : title, subtitle\n@Extension : isLock, dim, is_playable, title_display_mode, subtitle_display_mode";

        /// <summary>
        /// Null until UpdateView runs, and set back to null whenever the current JSON lacks the
        /// extension object or its mode key.
        /// </summary>
        private string titleShowAttribute = null;
        private string subtitleShowAttribute = null;
        public VPWebAppImageView(ViewPluginBase parent, string classId, string instanceId)
            : base(parent, classId, instanceId)
        {
            FSLogger.Debug( "");
        }

        /// <summary>
        /// Factory that always tags the new instance with CLASS_ID rather than a class id supplied
        /// by the caller.
        /// </summary>
        public static ViewPluginBase Alloc(ViewPluginBase parent, string instanceId)
        {
            FSLogger.Debug( "Alloc : " + instanceId + " " + CLASS_ID);
            return new VPWebAppImageView(parent, CLASS_ID, instanceId);
        }

        /// <summary>
        /// Target type for deserializing the JSON "extension" object; property names match its
        /// keys, e.g. {"title_display_mode": "x"} fills title_display_mode with "x".
        /// </summary>
        internal class VPWebAppImageExtention
        {
            public string title_display_mode { get; set; }
            public string subtitle_display_mode { get; set; }
        }

        private void UpdateView(Entity entity)
        {
            var parsedJson = JObject.Parse(entity?.CurrentElement?.UIJson);
            // A missing "extension" key leaves listing null, which sets both fields below to null.
            var listing = parsedJson["extension"]?.ToObject<VPWebAppImageExtention>();

            titleShowAttribute = listing?.title_display_mode;
            subtitleShowAttribute = listing?.subtitle_display_mode;

            FSLogger.Debug("titleShowAttribute " + titleShowAttribute + ", subtitleShowAttribute " + subtitleShowAttribute);
        }

        public override void Create(FluxView myView, Entity entity)
        {
            FSLogger.Debug("Create: " + ClassID + " - " + InstanceID);
            // Runs before base.Create so the fields hold this element's modes when the base
            // implementation runs.
            UpdateView(entity);

            base.Create(myView, entity);
        }

        public override void OnFocused(bool notifyEvent = true)
        {
            FSLogger.Debug("OnFocused " + ClassID + " - " + InstanceID);
            base.OnFocused(notifyEvent);
        }

        public override string Doxygen()
        {
            return DOXYGEN;
        }

        public override void Update(Entity entity)
        {
            FSLogger.Debug("Update " + ClassID + " - " + InstanceID);
            // Same order as in Create, so an updated element's modes replace the previous ones
            // before the base update.
            UpdateView(entity);
            base.Update(entity);
        }

        protected override string TitleShowAttribute() { return titleShowAttribute; }
        protected override string SubtitleShowAttribute() { return subtitleShowAttribute; }
    }
}
