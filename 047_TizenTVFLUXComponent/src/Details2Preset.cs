/*
 * Defines Details2Preset, a variant of Details1Preset whose Hat + Top area takes a weighted share
 * of the height instead of a Reserved one. Initialize maps role names to tree node ids and
 * configures each created layout, and the constructor runs it at once.
 */
namespace Tizen.TV.FLUX.Component
{
    public class Details2Preset : TemplatePresetBase
    {
        // Nodes
        private const string HatTopAreaTreeNode = "1-1";
        private const string HatTreeNode = "1-1-1";
        private const string TopTreeNode = "1-1-2";
        private const string ButtonsTreeNode = "1-2";
        private const string BodyTreeNode = "1-3";

        public Details2Preset()
        {
            Initialize();
        }

        private void Initialize()
        {
            // Define Hat + Top Area
            ElementName[HatTopAreaName] = HatTopAreaTreeNode;

            Layout layout = CreateLayout(HatTopAreaTreeNode, LayoutTypes.FlexH);
            // Rearrange is turned off for this horizontal row. Its height is Shared with Body at
            // weights 3 and 7.
            layout.LayoutParam.Rearrange = RearrangeRules.Off;
            layout.LayoutParam.WidthResizePolicy = ResizePolicyTypes.MatchParent;
            layout.LayoutParam.HeightResizePolicy = ResizePolicyTypes.Shared;
            layout.LayoutParam.Weight = 3;
            layout.LayoutParam.Align = Aligns.Center;

            // Define Hat
            ElementName[HatName] = HatTreeNode;

            layout = CreateLayout(HatTreeNode, LayoutTypes.FlexV);
            // Hat has a Fixed width of 39 units, matches the row's height and has Omission turned
            // on. Top starts 179 units wide with a floor of 119, so the row begins at 39 + 179 =
            // 218 units, the same starting total as in Details1Preset.
            layout.UnitSizeWidth = 39;
            layout.LayoutParam.Omission = OmissionRules.On;
            layout.LayoutParam.WidthResizePolicy = ResizePolicyTypes.Fixed;
            layout.LayoutParam.HeightResizePolicy = ResizePolicyTypes.MatchParent;
            layout.LayoutParam.Align = Aligns.Center;

            // Define Top
            ElementName[TopName] = TopTreeNode;

            layout = CreateLayout(TopTreeNode, LayoutTypes.FlexV);
            layout.UnitSizeWidth = 179;
            layout.LayoutParam.WidthResizePolicy = ResizePolicyTypes.Reserved;
            layout.LayoutParam.HeightResizePolicy = ResizePolicyTypes.MatchParent;
            layout.MinimumUnitSize = new UnitSize(119, 1);
            layout.LayoutParam.Align = Aligns.Center;

            // Define Buttons
            ElementName[ButtonsName] = ButtonsTreeNode;

            // Buttons keeps the same Reserved height of 15 units as in Details1Preset and takes no
            // weight.
            layout = CreateLayout(ButtonsTreeNode, LayoutTypes.Linear);
            layout.LayoutParam.WidthResizePolicy = ResizePolicyTypes.MatchParent;
            layout.LayoutParam.HeightResizePolicy = ResizePolicyTypes.Reserved;
            layout.LayoutParam.Align = Aligns.Center;
            layout.UnitSizeHeight = 15;

            // Define Body
            ElementName[BodyName] = BodyTreeNode;

            layout = CreateLayout(BodyTreeNode, LayoutTypes.FlexV);
            layout.LayoutParam.WidthResizePolicy = ResizePolicyTypes.MatchParent;
            layout.LayoutParam.HeightResizePolicy = ResizePolicyTypes.Shared;
            layout.LayoutParam.Weight = 7;
            layout.LayoutParam.Align = Aligns.Center;
        }
    }
}
