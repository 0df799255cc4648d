/*
 * Plain data holder with public fields that default to null or false.
 */
namespace Tizen.Tv.App.CoBA.Components.Setting
{
    public class ResourceCommon
    {
        public string title = null;
        public string subtitle = null;
        public string focused_icon = null;
        public string unfocused_icon = null;
        public string focused_bg_icon = null;
        public string unfocused_bg_icon = null;
        public string type = null;
        /// <summary>
        /// Both flags start false until a caller sets them.
        /// </summary>
        public bool item_separator = false;
        public bool default_focus = false;
    }
}
