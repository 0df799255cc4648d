/*
 * Base class for the tab bars. The constructor builds only a centred root frame "1" with the
 * CC_BG210 background chip. Subclasses add their own layouts and call CreateList to create a
 * horizontal or vertical list under the key they choose. TextTilePreset names the tile preset for
 * the items and defaults to C_TextTileSingleLine_01. TabItemSize and the two resize-policy
 * properties are left for subclasses to set.
 */
using Tizen.NUI;
using Tizen.NUI.BaseComponents;
using RectSize = Tizen.NUI.RectSize;
using Tizen.TV.UIFW.UIConfig;
using Tizen.TV.UIFW;

namespace Tizen.TV.FLUX.Component
{
    /// <summary>
    /// A preset base for creating different horizontal and vertical tabbars.
    /// </summary>
    public class TabPresetBase : PresetBase
    {
        /// <summary>
        ///  Constructor
        /// @since_tizen 6.5
        /// </summary>
        public TabPresetBase() : base()
        {
            Initialize();
        }

        /// <summary>
        /// Subclasses overwrite this in their Initialize; the default applies only if they do not.
        /// </summary>
        public string TextTilePreset { get; set; } = "C_TextTileSingleLine_01";
        internal UnitSize TabItemSize { get; set; }
        internal ResizePolicyTypes WidthResizePolicy { get; set; }
        internal ResizePolicyTypes HeightResizePolicy { get; set; }

        /// <summary>
        /// Creates the tab list.
        /// </summary>
        /// <param name="name">Tab list name.</param>
        /// <param name="type">Tab list direction (Vertical or Horizontal).</param>
        protected void CreateList(string name, string type)
        {
            // Only the exact strings "Horizontal" and "Vertical" create a list. Any other value,
            // including null, matches no case, so nothing is created or stored under name.
            switch (type)
            {
                case "Horizontal":
                    {
                        // The horizontal list has no column gap or padding, and its clipping is
                        // widened to the UI area. Its clipping offsets are 10 units at the top and
                        // 16 at the bottom. Bounce-back, pushed-back, remind and long-press motion
                        // are all turned off.
                        var list = new ListH("P_ListH_01")
                        {
                            Name = name,
                            ColumnGap = 0,
                            Padding = new Tizen.NUI.Extents(0, 0, 0, 0),
                            ExpandClippingWidthToUIArea = true,
                            ClippingOffset = new Tizen.NUI.Extents(0, 0, 10, 16),
                            BounceBackEnabled = false,
                            PushedBackEnabled = false,
                            RemindEnabled = false,
                            LongPressMotionEnabled = false,
                            MaximumUnitSize = new UnitSize(1, 1)
                        };

                        // Hide
                        var scrollbar = list.GetElement("ScrollBar");
                        // The scrollbar is hidden only if the list returned a scrollbar element.
                        if (scrollbar != null) scrollbar.Hide();

                        // The horizontal list uses Reserved sizing on both axes, while the
                        // vertical list below matches its parent.
                        list.LayoutParam.WidthResizePolicy = ResizePolicyTypes.Reserved;
                        list.LayoutParam.HeightResizePolicy = ResizePolicyTypes.Reserved;
                        // The list is stored under the caller's key, which the subclasses also map
                        // to "List" in ElementName.
                        this.elements[name] = list;
                        break;
                    }
                case "Vertical":
                    {
                        // The vertical list has a 2-unit row gap and 3 units of padding at the top
                        // and bottom. Clipping is disabled, and bounce-back, pushed-back and
                        // long-press motion are turned off.
                        var list = new ListV("P_ListV_01")
                        {
                            Name = name,
                            RowGap = 2,
                            ClippingEnabled = false,
                            BounceBackEnabled = false,
                            PushedBackEnabled = false,
                            LongPressMotionEnabled = false,
                            Padding = new Tizen.NUI.Extents(0, 0, 3, 3)
                        };

                        // Hide
                        var scrollbar = list.GetElement("ScrollBar");
                        // As with the horizontal list, the scrollbar is hidden only when one is
                        // returned.
                        if (scrollbar != null) scrollbar.Hide();

                        list.LayoutParam.WidthResizePolicy = ResizePolicyTypes.MatchParent;
                        list.LayoutParam.HeightResizePolicy = ResizePolicyTypes.MatchParent;
                        this.elements[name] = list;
                        break;
                    }
            }
        }

        private void Initialize()
        {
            ElementName["RootLayout"] = "1";
            var RootLayout = CreateLayout("1", LayoutTypes.Frame);
            RootLayout.LayoutParam.Align = Aligns.Center;
            RootLayout.LayoutParam.Rearrange = RearrangeRules.Off;
            // The root frame carries the tab bar's background colour chip, and its content is
            // centred.
            RootLayout.ThemeBackgroundColorChip = "CC_BG210";
            return;
        }
    }
}
