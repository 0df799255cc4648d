/*
 * Defines the JSON shape of setting previews. The constructor tags each instance as
 * "SettingPreview", creates its extension, and turns off animation support when
 * FSSystemProperty.IsTizenLite is true.
 */
using Tizen.TV.Service.CoBA.Common;
using ServiceSystemProperty = Tizen.TV.Service.CoBA.Common.FSSystemProperty;

namespace Tizen.Tv.App.CoBA.Components.Setting
{
    public sealed class ResourcePreview : ResourceCommon
    {

        /// <summary>
        /// Newtonsoft serializes public fields under their own names, so renaming this or any
        /// extension field changes the JSON keys that consumers read.
        /// </summary>
        public ResourcePreview.PreviewExtention extension;


        public ResourcePreview()
        {
            extension = new ResourcePreview.PreviewExtention();

            if(FSSystemProperty.IsTizenLite)
            {
                extension.animation_support = false;
            }

            type = "SettingPreview";
        }
        
        public sealed class PreviewExtention
        {
            public bool   dim = false;
            public bool   animation_support = true;

            /// <summary>
            /// The defaults describe a 60-frame focused animation played from frame 1 to 60, with
            /// frame 0 used for the unfocused state.
            /// </summary>
            public int    focused_icon_animation_count = 60;
            public int    focused_icon_animation_start_index = 1;
            public int    focused_icon_animation_end_index = 60;
            public int    unfocused_icon_index = 0;

            public bool   flag_loading = false;
            public bool   current_source = false;

            public string loading_icon = null;
            public string check_icon = null;
            public int    loading_icon_animation_count = 36;
        }
    }
}
