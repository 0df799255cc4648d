/*
 * Wider bottom-button popup. Construction runs PopupPresetBase, then PPopupBasicBottom01 (the
 * shared utility setup plus its own Initialize), and only then this class's Initialize, which
 * resizes the finished tree. Each Initialize is private, so every constructor calls its own and
 * none replaces another. Each child width becomes 149, the 161-unit popup width minus 12 units of
 * column padding.
 */
using Tizen.NUI;
using Tizen.NUI.BaseComponents;
using Tizen.TV.UIFW;

namespace Tizen.TV.FLUX.Component
{
    /// <summary>
    /// PPopupLargeBottom01 Preset
    /// </summary>
    public class PPopupLargeBottom01 : PPopupBasicBottom01
    {
        /// <summary>
        /// Constructor
        /// </summary>
        public PPopupLargeBottom01()
        {
            this.Initialize();
        } // end PPopupLargeBottom01()

        // **************************************************
        // Private Methods
        // **************************************************

        private void Initialize()
        {
            // The preset itself ranges from 121×97 to 161×107, and the background below takes the
            // same bounds.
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
            }

            TextBox textBoxMessageParent = elements["1-2-2"] as TextBox;
            if (textBoxMessageParent != null)
            {
                textBoxMessageParent.UnitSize = new UnitSize(149, 18);
                textBoxMessageParent.MinimumUnitSize = new UnitSize(109, 18);
                textBoxMessageParent.MaximumUnitSize = new UnitSize(149, 36);
            }

            // The custom area starts at 41 units tall, shares height up to 73, and stays between
            // 109 and 149 wide like the text above it.
            Layout customLayout = elements["1-2-3"] as Layout;
            if (customLayout != null)
            {
                customLayout.UnitSizeHeight = 41;
                customLayout.MinimumUnitSize = new UnitSize(109, 0);
                customLayout.MaximumUnitSize = new UnitSize(149, 73);
                customLayout.LayoutParam.HeightResizePolicy = ResizePolicyTypes.Shared;
            }

            // These lookups throw if a name is missing; the base constructors create all five
            // names before this runs.
            Layout linearButtonParent = elements["1-2-4"] as Layout;
            if (linearButtonParent != null)
            {
                linearButtonParent.UnitSize = new UnitSize(149, 10);
            }
        } // end Initialize()
    } // end class PPopupLargeBottom01
} // end namespace
