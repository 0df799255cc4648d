/*
 * Variant of the option list whose rows each carry a check icon. CreateListItem builds the same
 * row as the base class, then puts an InfoTray holding one check icon into the row's ComponentArea
 * and hides that area. DestroyListItem first destroys every child of that area, then disposes the
 * row.
 */
using System.Collections.Generic;
using Tizen.NUI;
using Tizen.NUI.BaseComponents;

namespace Tizen.TV.FLUX.Component
{
    /// <summary>
    /// The class to create the vertical list with the TextTileSingleLine, which has a InfoTray as an decorator.
    /// </summary>
    /// <since_tizen> 6 </since_tizen>
    public class PListOption02 : PListOption01
    {
        /// <since_tizen> 6 </since_tizen>
        public PListOption02()
        {
        }
        /// <summary>
        /// The function to create the each item of the list.
        /// </summary>
        /// <since_tizen> 6 </since_tizen>
        public override TextTileSingleLine CreateListItem()
        {
            var item = new TextTileSingleLine("C_TextTileSingleLine_02", true);
            (item.GetElement("SubText1") as View)?.Hide();

            // Sets the component area to G4 by G4, the same size as the tray placed inside it.
            item.ComponentAreaUnitSize = new UnitSize(Constant.G4, Constant.G4);
            var decoratorArea = (item.GetElement("ComponentArea") as Component);
            if (decoratorArea != null)
            {
                var infoTray = new InfoTray("C_InfoTray_01");
                infoTray.UnitSize = new UnitSize(Constant.G4, Constant.G4);
                // The tray is given a single icon, the common check resource.
                var addSelectedIconPath = new List<string>() { Tizen.TV.UIFW.UIConfig.ResourceUtility.GetCommonResourcePath("i_icon_info_check") } ;
                infoTray.ResourceUrlList = addSelectedIconPath;
                decoratorArea.Add(infoTray);
                // The area starts hidden, so the check icon is not visible when the row is first
                // created.
                decoratorArea.Hide();
            }
            return item;
        }
        internal override void DestroyListItem(Component itemView)
        {
            var textTileSingleLine = itemView as TextTileSingleLine;
            if (textTileSingleLine != null)
            {
                var decoratorArea = (textTileSingleLine.GetElement("ComponentArea") as Component);
                if (decoratorArea != null)
                {
                    // Always removes child 0. The loop ends only when ChildCount reaches zero, so
                    // each DestroyView call must detach its child from the area.
                    while(decoratorArea.ChildCount != 0)
                    {
                        View child = decoratorArea.GetChildAt(0);
                        DestroyUtility.DestroyView(ref child);
                    }
                }
            }
            (itemView as View)?.Dispose();
        }
    }
}
