using Tizen.NUI;

namespace Tizen.TV.NUI
{
    /// <summary>
    /// The Utility is supplied for using static method.
    /// </summary>
    public class Utility
    {
        /// <summary>
        /// State available on view that can be registered with Focus/Button/Toggle.
        /// </summary>
        public static readonly string Normal = "Normal";
        /// <summary>
        /// State available on view that can be registered with Focus/Button/Toggle. 
        /// If you selected this, Focus, Button, ToggeleButton is not work
        /// </summary>
        public static readonly string Disabled = "Disabled";
        /// <summary>
        /// State available on view that can be registered with ToggleButton. 
        /// If you used viaiews as ToggleButton this state should be used for indicating Toggle state.
        /// However, If you used customized view as ToggleButton, nothing will be changed on it
        /// because finally Selected state is available on it too.
        /// </summary>
        public static readonly string Selected = "Selected";
        /// <summary>
        /// State available on view that can be registered with Focus. 
        /// If you used customized view as Focusable, this state should be used for indicating focus state.
        /// </summary>
        public static readonly string Focused = "Focused";
        /// <summary>
        /// State available on view that can be registered with Focus. 
        /// It is changed when focus is located on disabled view. 
        /// If you used customized view as Focusable, this state should be used for indicating focus state.
        /// </summary>
        public static readonly string DisableFocused = "DisableFocused";

        /// <summary>
        /// Convert unsigned integer to color
        /// </summary>
        /// <param name="hex">unsigned integer which have hex color type</param>
        /// <param name="a">a value in a color</param>
        /// <returns>converted color value</returns>
        public static Color Hex2Color(uint hex, float a)
        {
            // Reads only the low 24 bits as 0xRRGGBB and ignores anything above them; alpha comes
            // from a. For example, 0xFF8000 gives r = 1, g = 128/255 ≈ 0.502 and b = 0.
            float b, g, r;
            b = (float)(hex & 0xff) / 255;
            g = (float)((hex >> 8) & 0xff) / 255;
            r = (float)((hex >> 16) & 0xff) / 255;
            return new Color(r, g, b, a);
        }

        /// <summary>
        /// To dump the tree of view from UIAPP(Only be used in UIAPP).
        /// </summary>
        public static void ObjectDump(Tizen.NUI.BaseComponents.View parent = null)
        {
            // A null parent dumps nothing.
            if (parent == null)
            {
                return;
            }
            int depth = 0;
            Dump(parent, depth);
        }

        /// <summary>
        /// Pre-order and depth-first: each view is logged before its children. Each level adds "- "
        /// to the indent, so a view at depth 2 is prefixed "- - ".
        /// </summary>
        private static void Dump(Tizen.NUI.BaseComponents.View parent, int depth = 0)
        {
            string indent = "";
            string log;

            for (int i = 0; i < depth; i++)
            {
                indent += "- ";
            }
            log = indent + "Name[" + parent.Name + "] Type[" + parent.GetTypeName()
                + "] Visible[" + parent.Visibility.ToString()
                + "] ParentOrigin[" + parent.ParentOrigin.X.ToString() +", " + parent.ParentOrigin.Y.ToString()
                + "] PivotPoint[ " + parent.PivotPoint.X.ToString() + ", " + parent.PivotPoint.Y.ToString()
                + "] PositionUsesPivotPoint[" + parent.PositionUsesPivotPoint.ToString()
                + "] Rect[" + parent.PositionX.ToString() + ", " + parent.PositionY.ToString() + ", " + parent.SizeWidth.ToString() + ", " + parent.SizeHeight.ToString() + "]";
            // Only ImageView and TextLabel add extra fields; every other type logs just the common
            // fields above.
            if (parent as Tizen.NUI.BaseComponents.ImageView != null)
            {
                Tizen.NUI.BaseComponents.ImageView view = parent as Tizen.NUI.BaseComponents.ImageView;
                log += " Uri[" + view.ResourceUrl + "]";
            }
            else if (parent as Tizen.NUI.BaseComponents.TextLabel != null)
            {
                Tizen.NUI.BaseComponents.TextLabel view = parent as Tizen.NUI.BaseComponents.TextLabel;
                log += " Text[" + view.Text + "] FontFamily[" + view.FontFamily
                    + "] PointSize[" + view.PointSize + "]";
            }

            // Each view is written as one line through TNLog.E.
            TNLog.E(log);

            for (uint i = 0; i < parent.ChildCount; i++)
            {
                Tizen.NUI.BaseComponents.View child = parent.GetChildAt(i);

                // Null children are skipped, so nothing under them is dumped.
                if (child != null)
                {
                    Dump(child, depth + 1);
                }
            }
        }
    }
}
