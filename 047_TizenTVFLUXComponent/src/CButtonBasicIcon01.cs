/*
 * Builds a round, icon-only button on top of the base root. It stores a round UIPlate as element
 * "1-1", named Background, and creates an image under the key "Icon" that is centred inside that
 * plate. The button's own size is 9x9 units, with a minimum of 4x4.
 */
using Tizen.NUI;
using Tizen.NUI.BaseComponents;
using Tizen.TV.UIFW.UIConfig;

namespace Tizen.TV.FLUX.Component
{
    /// <summary>
    /// CButtonBasicIcon_01 preset class.
    /// </summary>
    public class CButtonBasicIcon01 : ButtonBasicPreset
    {

        /// <summary>
        /// Constructor of CButtonBasicIcon_01.
        /// </summary>
        public CButtonBasicIcon01()
        {
            Initialize();
        }

        private void Initialize()
        {
            // Component properties
            this.UnitSize = new UnitSize(9, 9);
            MinimumUnitSize = new UnitSize(4, 4);
            MaximumUnitSize = new UnitSize(0, 0);

            UIPlate Background = CreateUIPlate("1-1", "Round") as UIPlate;
            Background.ThemeBackgroundPlaneColorPreset = "CP_Plane230";
            AddToElementTree("1-1", Background, "Background");

            ElementName["Icon"] = "Icon";
            // Unlike the dashed keys, the icon's key is the plain name "Icon", and ElementName
            // maps "Icon" to itself. The icon is attached to the plate by Background.Add at the
            // end, not through AddToElementTree.
            ImageBox Icon = CreateImageBox("Icon");
            Icon.ScaleType = ImageBox.ScaleTypes.Fit;
            Icon.CellHorizontalAlignment = HorizontalAlignmentType.Center;
            Icon.CellVerticalAlignment = VerticalAlignmentType.Center;
            // The centre parent origin and centre pivot, with PositionUsesPivotPoint, keep the
            // 5x5-unit icon centred in the 9x9-unit plate, leaving (9 - 5) / 2 = 2 units on each
            // side.
            Icon.ParentOrigin = ParentOrigin.Center;
            Icon.PivotPoint = PivotPoint.Center;
            Icon.PositionUsesPivotPoint = true;
            Icon.UnitSize = new UnitSize(5, 5);
            Icon.BackgroundColor = Color.Transparent;
            Icon.ThemeOverlayColorPreset = "CP_Info1100";


            if (Background != null)
            {
                Background.Add(Icon);
            }

        }

    }
}
