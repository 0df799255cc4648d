/*
 * Shows a source icon tile. It reuses its image-tile base unchanged, except that an extension
 * width from the entity's JSON can narrow the unfocused width before the base builds the view.
 */
using System.IO;
using Newtonsoft.Json.Linq;
using Tizen.TV.FLUX;
using Tizen.TV.FLUX.Component;
using Tizen.TV.Service.CoBA.BPI;
using Tizen.TV.Service.CoBA.Common;
using Tizen.TV.Service.CoBA.Core;
using Tizen.TV.Service.ViewPlugin;

namespace Tizen.TV.Service.ViewPlugin
{
    internal class VPSourceIconView : VPImageTileBottom06
    {
        public static readonly string CLASS_ID = "SourcePreview";
        public static readonly string DOXYGEN =
            "This ViewPlugin is used to display sourceIcon in EdenView. SourcePreview is the subclass of iconpreview.\n" +
            "@Required Item : focused_icon, unfocused_icon\n" +
            "@Optional Item : title, subtitle\n" +
            "@Extension : icon_downscale, current_source, power_state, check_icon, power_off_icon, bottom_badge_icon\n" +
            "@UpdateAttribute : title_bindstyle, subtitle_bindstyle";

        public VPSourceIconView(ViewPluginBase parent, string classId, string instanceId) : base(parent, classId, instanceId)
        {
            FSLogger.Debug("");
        }

        /// <summary>
        /// Static factory that hides the base class's Alloc and tags the new instance with this
        /// class's CLASS_ID.
        /// </summary>
        public static new ViewPluginBase Alloc(ViewPluginBase parent, string instanceId)
        {
            FSLogger.Debug("Alloc : " + instanceId + " " + CLASS_ID);

            return new VPSourceIconView(parent, CLASS_ID, instanceId);
        }

        public override void Create(FluxView myView, Entity entity)
        {
            var obj = JObject.Parse(entity?.CurrentElement?.UIJson);
            var extension = obj["extension"]?.ToObject<VPImageTileBottomExtension>();
            int width = extension?.width ?? 0;
            FSLogger.Debug(string.Format("{0} : width = {1}", obj["title"]?.ToString(), width));
            // The width is applied only if it is at least 12 and narrower than the current width.
            // With a current width of 200, a value of 150 is taken, while 8, 0 (no extension) or
            // anything 200 or above leaves the width unchanged.
            if (width >= 12 && width < unfocusedSize.Width)
            {
                unfocusedSize.Width = width;
            }
            // Runs after the width adjustment so that the base builds the view with the narrowed
            // size.
            base.Create(myView, entity);
        }

        public override string Doxygen()
        {
            return DOXYGEN;
        }
    };
}
