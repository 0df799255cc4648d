/*
 * Lays out a 13 by 13 card content area as a vertical stack centered on that axis: a 6 by 6 icon,
 * a 12 by 4 bold title, and a smaller 12 by 4 subtitle that starts hidden. The icon and both text
 * boxes are added under path keys that extend the key of the stack layout.
 */
using Tizen.NUI;
using Tizen.TV.FLUX;
using Tizen.TV.FLUX.Component;
using Tizen.NUI.BaseComponents;

namespace Tizen.Tv.App.CoBA.Edenview.NUI
{
    class IconTitleLauncherViewPreset : CardPresetBase
    {
        public IconTitleLauncherViewPreset()
        {
            Layout iconTextLayout = new Layout(LayoutTypes.LinearV)
            {
                UnitSize = new UnitSize(13, 13),
            };
            // Zero item gap and zero top padding leave the 6-unit icon and two 4-unit text rows
            // with the most room in the 13-unit height.
            iconTextLayout.LayoutParam.Align = Aligns.CenterV;
            iconTextLayout.LayoutParam.ItemGap = 0;
            iconTextLayout.LayoutParam.Padding.Top = 0;

            AddToElementTree("1-2", iconTextLayout, "iconTextLayout");

            ImageBox icon = new ImageBox()
            {
                UnitSize = new UnitSize(6, 6)
            };

            AddToElementTree("1-2-1", icon, "icon");
            
            TextBox title = new TextBox("C_TextBoxSingleLine_01")
            {
                UnitSize = new UnitSize(12, 4),
                ThemeTextColorChip = "CC_Basic1100",
                TextWeight = "QuavilorOneUI_700",
                PointSize = Constant.T20,
                HorizontalAlign = HorizontalAlignment.Center,
                VerticalAlign = VerticalAlignment.Center,
                OverflowOption = 4,
            };
            // The title is centered both ways at size T20. The subtitle below uses size T16 and
            // top vertical alignment.
            AddToElementTree("1-2-2", title, "title");

            TextBox subtitle = new TextBox("C_TextBoxSingleLine_01")
            {
                UnitSize = new UnitSize(12, 4),
                ThemeTextColorChip = "CC_Basic1100",
                TextWeight = "QuavilorOneUI_700",
                PointSize = Constant.T16,
                HorizontalAlign = HorizontalAlignment.Center,
                VerticalAlign = VerticalAlignment.Top,
                OverflowOption = 4,
            };
            // The subtitle starts hidden and has to be shown explicitly.
            subtitle.Hide();
            AddToElementTree("1-2-3", subtitle, "subtitle");
        }
    }
}
