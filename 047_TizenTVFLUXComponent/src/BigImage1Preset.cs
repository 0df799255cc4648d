/*
 * Builds two layout presets for big-image templates. Each one maps inherited element names to tree
 * node ids and then shapes the layout that CreateLayout returns for each node. BigImage1Preset
 * stacks Top, Neck, Body and Buttons, and starts with Top and Buttons hidden. BigImage2Preset has
 * only Body and Foot. Each constructor does all of its work through Initialize, so every mapping
 * and layout is in place once the object exists.
 */
using Tizen.NUI;

namespace Tizen.TV.FLUX.Component
{
    public class BigImage1Preset : TemplatePresetBase
    {
        // Nodes
        private const string TopTreeNode = "1-1";
        private const string NeckTreeNode = "1-2";
        private const string BodyTreeNode = "1-3";
        private const string ButtonsTreeNode = "1-4";

        public BigImage1Preset()
        {
            Initialize();
        }

        private void Initialize()
        {
            // Define Top
            ElementName[TopName] = TopTreeNode;

            // The result of each CreateLayout is kept in one local and set up in place. The
            // variable is reassigned for every node, so each setting must come after the
            // CreateLayout call it belongs to and before the next one.
            Layout layout = CreateLayout(TopTreeNode, LayoutTypes.FlexV);
            layout.LayoutParam.WidthResizePolicy = ResizePolicyTypes.MatchParent;
            layout.LayoutParam.HeightResizePolicy = ResizePolicyTypes.Wrap;
            layout.LayoutParam.Align = Aligns.Center;

            layout.Hide();

            // Define Neck
            ElementName[NeckName] = NeckTreeNode;

            layout = CreateLayout(NeckTreeNode, LayoutTypes.FlexV);
            layout.LayoutParam.WidthResizePolicy = ResizePolicyTypes.MatchParent;
            layout.LayoutParam.HeightResizePolicy = ResizePolicyTypes.Shared;
            // Neck and Body are the two Shared-height nodes here, with weights 3 and 7. Neck is
            // also capped at a maximum unit size of 240 by 60.
            layout.LayoutParam.Weight = 3;
            layout.MaximumUnitSize = new UnitSize(240, 60);
            layout.LayoutParam.Align = Aligns.Center;

            // Define Body
            ElementName[BodyName] = BodyTreeNode;

            layout = CreateLayout(BodyTreeNode, LayoutTypes.FlexV);
            layout.LayoutParam.WidthResizePolicy = ResizePolicyTypes.MatchParent;
            layout.LayoutParam.HeightResizePolicy = ResizePolicyTypes.Shared;
            layout.LayoutParam.Weight = 7;
            layout.LayoutParam.Align = Aligns.Center;

            // Define Buttons
            ElementName[ButtonsName] = ButtonsTreeNode;

            layout = CreateLayout(ButtonsTreeNode, LayoutTypes.Linear);
            layout.LayoutParam.WidthResizePolicy = ResizePolicyTypes.MatchParent;
            layout.LayoutParam.HeightResizePolicy = ResizePolicyTypes.Reserved;
            // Buttons takes a Reserved height of 17 units rather than a weighted share, and it is
            // hidden like Top.
            layout.UnitSizeHeight = 17;
            layout.LayoutParam.Align = Aligns.Center;
            layout.Hide();
        }
    }

    public class BigImage2Preset : TemplatePresetBase
    {
        // Nodes
        private const string BodyTreeNode = "1-1";
        private const string FootTreeNode = "1-2";

        public BigImage2Preset()
        {
            Initialize();
        }

        private void Initialize()
        {
            // Define Body
            ElementName[BodyName] = BodyTreeNode;

            // Body and Foot both use Shared height with weights 7 and 3. This is the same pair
            // that Neck and Body use in BigImage1Preset, in the opposite order.
            Layout layout = CreateLayout(BodyTreeNode, LayoutTypes.FlexV);
            layout.LayoutParam.WidthResizePolicy = ResizePolicyTypes.MatchParent;
            layout.LayoutParam.HeightResizePolicy = ResizePolicyTypes.Shared;
            layout.LayoutParam.Weight = 7;
            layout.LayoutParam.Align = Aligns.Center;

            // Define Foot
            ElementName[FootName] = FootTreeNode;

            layout = CreateLayout(FootTreeNode, LayoutTypes.FlexV);
            layout.LayoutParam.WidthResizePolicy = ResizePolicyTypes.MatchParent;
            layout.LayoutParam.HeightResizePolicy = ResizePolicyTypes.Shared;
            layout.LayoutParam.Weight = 3;
            layout.LayoutParam.Align = Aligns.Center;
        }
    }
}
