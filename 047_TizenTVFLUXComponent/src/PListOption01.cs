/*
 * Builds a vertical option list inside a panel: a Frame root (1), a Rect plate with both shadows
 * on (1-1), a layer inset by G1 on each side (1-2), and a ListV (1-2-1). Each element is created
 * directly and registered in two steps. Its Name is mapped to an id in ElementName, and that id is
 * mapped to the component in elements. CreateListItem and DestroyListItem are the row factory and
 * disposer that subclasses override.
 */
using System.Collections.Generic;
using Tizen.NUI;
using Tizen.NUI.BaseComponents;

namespace Tizen.TV.FLUX.Component
{
    /// <summary>
    /// The class to create the vertical list with the TextTileSingleLine.
    /// </summary>
    /// <since_tizen> 6 </since_tizen>
    public class PListOption01 : PresetBase
    {
        /// <summary>
        /// Constructor
        /// </summary>
        /// <since_tizen> 6 </since_tizen>
        public PListOption01()
        {
            Initialize();
        }
        /// <summary>
        /// The virtual function to create the each item of the list.
        /// </summary>
        /// <since_tizen> 6 </since_tizen>
        public virtual TextTileSingleLine CreateListItem()
        {
            // The row hides its SubText1 element, so only the main text line shows.
            var item = new TextTileSingleLine("C_TextTileSingleLine_02", true);
            (item.GetElement("SubText1") as View)?.Hide();
            return item;
        }
        /// <summary>
        /// Disposes the row if it is a View; otherwise it does nothing.
        /// </summary>
        internal virtual void DestroyListItem(Component itemView)
        {
            (itemView as View)?.Dispose();
        }
        private void Initialize()
        {
            // The default is G49 by G26. The minimum width can shrink to G19, but the minimum
            // height stays at G26.
            UnitSize = new UnitSize(Constant.G49, Constant.G26);
            MinimumUnitSize = new UnitSize(Constant.G19, Constant.G26);

            Layout rootLayout = new Layout(LayoutTypes.Frame);
            rootLayout.Name = "RootLayout";
            // The root sets NUI's ResizePolicyType on the view itself, not through LayoutParam as
            // the other elements do.
            rootLayout.WidthResizePolicy = ResizePolicyType.FillToParent;
            rootLayout.HeightResizePolicy = ResizePolicyType.FillToParent;
            rootLayout.LayoutParam.Rearrange = RearrangeRules.Off;
            rootLayout.LayoutParam.Align = Aligns.Center;
            ElementName[rootLayout.Name] = "1";
            // The id is read back from ElementName, so the two dictionaries stay consistent for
            // each element.
            elements[ElementName[rootLayout.Name]] = rootLayout;

            UIPlate uiPlate = new UIPlate();
            uiPlate.Name = "UIPlate";
            uiPlate.PlateType = "Rect";
            uiPlate.ThemeBackgroundPlaneColorChip = "CC_BG4100";
            // Both plate shadows are switched on in the Basic state.
            uiPlate.State.ChangeStatePropertyValue(StateUtility.Basic, "Shadow1Visible", true);
            uiPlate.State.ChangeStatePropertyValue(StateUtility.Basic, "Shadow2Visible", true);
            uiPlate.LayoutParam.WidthResizePolicy = ResizePolicyTypes.MatchParent;
            uiPlate.LayoutParam.HeightResizePolicy = ResizePolicyTypes.MatchParent;
            ElementName[uiPlate.Name] = "1-1";
            elements[ElementName[uiPlate.Name]] = uiPlate;

            var dummyLayer = new Layout();
            dummyLayer.Name = "Dummy";
            dummyLayer.LayoutParam.Rearrange = RearrangeRules.Off;
            dummyLayer.LayoutParam.Align = Aligns.Center;
            dummyLayer.LayoutParam.WidthResizePolicy = ResizePolicyTypes.MatchParent;
            dummyLayer.LayoutParam.HeightResizePolicy = ResizePolicyTypes.MatchParent;
            // The G1 padding on every side insets the list from the edge of the plate.
            dummyLayer.LayoutParam.Padding.Top = Constant.G1;
            dummyLayer.LayoutParam.Padding.Bottom = Constant.G1;
            dummyLayer.LayoutParam.Padding.Left = Constant.G1;
            dummyLayer.LayoutParam.Padding.Right = Constant.G1;
            ElementName[dummyLayer.Name] = "1-2";
            elements[ElementName[dummyLayer.Name]] = dummyLayer;

            ListV list = new ListV("P_ListV_01");
            list.Name = "ListV";
            // Turns off the list's push-back, bounce-back and remind behaviours.
            list.PushedBackEnabled = false;
            list.BounceBackEnabled = false;
            list.RemindEnabled = false;
            // Item and group dividers are turned off only if the inner List element is a
            // ScrollableBase.
            var scrollable = list.GetElement("List") as ScrollableBase;
            if (scrollable != null)
            {
                scrollable.ItemDividerEnabled = false;
                scrollable.GroupDividerEnabled = false;
            }
            list.LayoutParam.WidthResizePolicy = ResizePolicyTypes.MatchParent;
            list.LayoutParam.HeightResizePolicy = ResizePolicyTypes.MatchParent;
            ElementName[list.Name] = "1-2-1";
            elements[ElementName[list.Name]] = list;
        }
    }
}
