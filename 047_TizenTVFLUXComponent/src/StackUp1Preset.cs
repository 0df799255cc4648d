using Tizen.NUI.BaseComponents;

namespace Tizen.TV.FLUX.Component
{
    /// <summary>
    /// A class representing the IA template for StackUp1.
    /// </summary>
    public class StackUp1Preset : TemplatePresetBase
    {
        /// <summary>
        /// The IA tree node corresponding to Top UI area.
        /// </summary>
        private const string TopTreeNode = "1-1";

        /// <summary>
        /// The IA tree node corresponding to Neck UI area.
        /// </summary>
        private const string NeckTreeNode = "1-2";

        /// <summary>
        /// The IA tree node corresponding to Body UI area.
        /// </summary>
        private const string BodyTreeNode = "1-3";

        /// <summary>
        /// The IA tree node corresponding to Buttons UI area.
        /// </summary>
        private const string ButtonsTreeNode = "1-4";

        /// <summary>
        /// Initializes a new instance of the StackUp1Preset class.
        /// </summary>
        public StackUp1Preset()
        {
            // All areas are built during construction, so a new instance is ready without further
            // calls.
            Initialize();
        }

        /// <summary>
        /// Initializes Layout corresponding to each UI area of the StackUp1.
        /// </summary>
        private void Initialize()
        {
            // Each area first maps its role name to its tree key, then creates its layout under
            // that same key; keep the two in step.
            this.ElementName[TopName] = TopTreeNode;
            Layout top = CreateLayout(TopTreeNode, LayoutTypes.FlexV);
            top.LayoutParam.WidthResizePolicy = ResizePolicyTypes.MatchParent;
            top.LayoutParam.HeightResizePolicy = ResizePolicyTypes.Wrap;
            // Top starts hidden and wraps its content in height.
            top.Hide();
            top.LayoutParam.Align = Aligns.Center;

            this.ElementName[NeckName] = NeckTreeNode;
            Layout neck = CreateLayout(NeckTreeNode, LayoutTypes.FlexV);
            neck.LayoutParam.WidthResizePolicy = ResizePolicyTypes.MatchParent;
            neck.LayoutParam.HeightResizePolicy = ResizePolicyTypes.Shared;
            // Neck and body both share height, with weights 4 and 6 (40% and 60% of their combined
            // weight); neck is also capped at 70 units tall.
            neck.LayoutParam.Weight = 4;
            neck.MaximumUnitSize = new UnitSize(240, 70);
            neck.Hide();
            neck.LayoutParam.Align = Aligns.Center;

            this.ElementName[BodyName] = BodyTreeNode;
            Layout body = CreateLayout(BodyTreeNode, LayoutTypes.FlexV);
            body.LayoutParam.WidthResizePolicy = ResizePolicyTypes.MatchParent;
            body.LayoutParam.HeightResizePolicy = ResizePolicyTypes.Shared;
            body.LayoutParam.Weight = 6;
            body.LayoutParam.Align = Aligns.Center;

            this.ElementName[ButtonsName] = ButtonsTreeNode;
            Layout buttons = CreateLayout(ButtonsTreeNode, LayoutTypes.Linear);
            buttons.LayoutParam.WidthResizePolicy = ResizePolicyTypes.MatchParent;
            buttons.LayoutParam.HeightResizePolicy = ResizePolicyTypes.Reserved;
            buttons.LayoutParam.Align = Aligns.Center;
            // The buttons height is Reserved at 17 units.
            buttons.UnitSizeHeight = 17;
        }
    }
}
