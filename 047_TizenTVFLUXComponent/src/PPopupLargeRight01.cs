/*
 * Wider side-button popup built on PPopupBasicRight01. After the base constructors build the
 * 121-wide tree, Initialize resizes it to 161 wide, and the dictionary CreateButton overload
 * switches to the large button builder. The row widths still add up with the 6-unit gap: custom
 * 104 + 6 + buttons 39 = 149 at full size, and 69 + 6 + 34 = 109 at the minimum.
 */
using System.Collections.Generic;
using Tizen.NUI;
using Tizen.NUI.BaseComponents;
using Tizen.TV.UIFW;

namespace Tizen.TV.FLUX.Component
{
    /// <summary>
    /// PPopupLargeRight01 Preset
    /// </summary>
    public class PPopupLargeRight01 : PPopupBasicRight01
    {
        /// <summary>
        /// Constructor
        /// </summary>
        public PPopupLargeRight01()
        {
            this.Initialize();
        } // end PPopupLargeRight01()

        /// <summary>
        /// Only the dictionary overload is replaced. The public CreateButton(int) and DestroyButton
        /// still come from PPopupBasicRight01, which uses the same "1-2-3-2-n" names.
        /// </summary>
        internal override void CreateButton(Dictionary<string, ComponentBase> elements, Dictionary<string, string> ElementName, int index)
        {
            ButtonBasicText button = PPopupCommonUtility.CreatePopupLargeRightButtonByIndex(elements, ElementName, index);
        } // end CreateButton()

        // **************************************************
        // Private Methods
        // **************************************************

        private void Initialize()
        {
            UnitSize = new UnitSize(161, 97);
            MaximumUnitSize = new UnitSize(161, 107);
            MinimumUnitSize = new UnitSize(121, 97);

            Layout backgorundImage = elements["1"] as Layout;
            if (backgorundImage != null)
            {
                backgorundImage.MinimumUnitSize = new UnitSize(121, 97);
                backgorundImage.MaximumUnitSize = new UnitSize(161, 107);
                backgorundImage.LayoutParam.WidthResizePolicy = ResizePolicyTypes.MatchParent;
                backgorundImage.LayoutParam.HeightResizePolicy = ResizePolicyTypes.Reserved;
            }

            TextBox textBoxTitleParent = elements["1-2-1"] as TextBox;
            if (textBoxTitleParent != null)
            {
                textBoxTitleParent.UnitSize = new UnitSize(149, 9);
                textBoxTitleParent.UnitPadding = new Extents(0, 0, 0, 2);
            }

            TextBox textBoxMessageParent = elements["1-2-2"] as TextBox;
            if (textBoxMessageParent != null)
            {
                textBoxMessageParent.UnitSize = new UnitSize(149, 18);
                textBoxMessageParent.MinimumUnitSize = new UnitSize(109, 18);
                // The message may grow only to 28 units here, compared with 36 in the basic
                // preset.
                textBoxMessageParent.MaximumUnitSize = new UnitSize(149, 28);
            }

            Layout flexHParent = elements["1-2-3"] as Layout;
            if (flexHParent != null)
            {
                flexHParent.UnitSize = new UnitSize(149, 52);
                flexHParent.LayoutParam.WidthResizePolicy = ResizePolicyTypes.MatchParent;
                // The row shares height, and both of its children below are given the same 52-unit
                // start and 73-unit maximum.
                flexHParent.LayoutParam.HeightResizePolicy = ResizePolicyTypes.Shared;
            }

            Layout customLayout = elements["1-2-3-1"] as Layout;
            if (customLayout != null)
            {
                customLayout.UnitSize = new UnitSize(104, 52);
                customLayout.MinimumUnitSize = new UnitSize(69, 52);
                customLayout.MaximumUnitSize = new UnitSize(104, 73);
                // The custom area's width is shared between 69 and 104, while the button column
                // keeps its range of 34 to 39.
                customLayout.LayoutParam.WidthResizePolicy = ResizePolicyTypes.Shared;
            }

            Layout flexVParent = elements["1-2-3-2"] as Layout;
            if (flexVParent != null)
            {
                flexVParent.UnitSize = new UnitSize(39, 52);
                flexVParent.MinimumUnitSize = new UnitSize(34, 52);
                flexVParent.MaximumUnitSize = new UnitSize(39, 73);
            }
        } // end Initialize()
    } // end class PPopupLargeRight01
} // end namespace
