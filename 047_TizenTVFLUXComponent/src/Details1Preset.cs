/*
 * Defines Details1Preset, a layout preset that puts Hat and Top side by side in a horizontal area
 * above Buttons and Body. Initialize maps each role name to a tree node id and sets size rules on
 * the layout that CreateLayout returns. The constructor calls Initialize, so the preset is ready
 * once it is built.
 */
namespace Tizen.TV.FLUX.Component
{
    public class Details1Preset : TemplatePresetBase
    {
        // Nodes
        private const string HatTopAreaTreeNode = "1-1";
        /// <summary>
        /// The Hat and Top ids extend the id of the Hat + Top area, "1-1", which matches the
        /// pairing of those two nodes inside the horizontal FlexH area.
        /// </summary>
        private const string HatTreeNode = "1-1-1";
        private const string TopTreeNode = "1-1-2";
        private const string ButtonsTreeNode = "1-2";
        private const string BodyTreeNode = "1-3";

        public Details1Preset()
        {
            Initialize();
        }

        private void Initialize()
        {
            // Define Hat + Top Area
            ElementName[HatTopAreaName] = HatTopAreaTreeNode;

            Layout layout = CreateLayout(HatTopAreaTreeNode, LayoutTypes.FlexH);
            // The area takes a Reserved height of 48 units. Hat and Top both use 48 as their
            // starting and maximum height, so the row height matches its children.
            layout.UnitSizeHeight = 48;
            layout.LayoutParam.WidthResizePolicy = ResizePolicyTypes.MatchParent;
            layout.LayoutParam.HeightResizePolicy = ResizePolicyTypes.Reserved;
            layout.LayoutParam.Align = Aligns.Center;

            // Define Hat
            ElementName[HatName] = HatTreeNode;

            layout = CreateLayout(HatTreeNode, LayoutTypes.FlexV);
            layout.LayoutParam.WidthResizePolicy = ResizePolicyTypes.Reserved;
            layout.LayoutParam.HeightResizePolicy = ResizePolicyTypes.Reserved;
            // Hat starts at 79 by 48 and may widen to 119, while Top starts at 139 by 48 and may
            // narrow to 49. Together they begin 79 + 139 = 218 units wide. Both minimums allow a
            // height of 1.
            layout.UnitSize = new UnitSize(79, 48);
            layout.MinimumUnitSize = new UnitSize(79, 1);
            layout.MaximumUnitSize = new UnitSize(119, 48);
            layout.LayoutParam.Align = Aligns.Center;

            // Define Top
            ElementName[TopName] = TopTreeNode;

            layout = CreateLayout(TopTreeNode, LayoutTypes.FlexV);
            layout.UnitSize = new UnitSize(139, 48);
            layout.LayoutParam.WidthResizePolicy = ResizePolicyTypes.Reserved;
            layout.LayoutParam.HeightResizePolicy = ResizePolicyTypes.Reserved;
            layout.MinimumUnitSize = new UnitSize(49, 1);
            layout.MaximumUnitSize = new UnitSize(139, 48);
            layout.LayoutParam.Align = Aligns.Center;

            // Define Buttons
            ElementName[ButtonsName] = ButtonsTreeNode;

            layout = CreateLayout(ButtonsTreeNode, LayoutTypes.Linear);
            layout.LayoutParam.WidthResizePolicy = ResizePolicyTypes.MatchParent;
            layout.LayoutParam.HeightResizePolicy = ResizePolicyTypes.Reserved;
            layout.LayoutParam.Align = Aligns.Center;
            layout.UnitSizeHeight = 15;

            // Define Body
            ElementName[BodyName] = BodyTreeNode;

            // Body takes Shared height with no weight set. It is the only Shared node in this
            // preset, while every other node here has a Reserved height.
            layout = CreateLayout(BodyTreeNode, LayoutTypes.FlexV);
            layout.LayoutParam.WidthResizePolicy = ResizePolicyTypes.MatchParent;
            layout.LayoutParam.HeightResizePolicy = ResizePolicyTypes.Shared;
            layout.LayoutParam.Align = Aligns.Center;
        }
    }
}
