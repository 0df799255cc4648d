namespace Tizen.TV.FLUX.Component
{
    /// <summary>
    /// A class representing the ia template for stack up3.
    /// </summary>
    public class StackUp3Preset : TemplatePresetBase
    {
        /// <summary>
        /// The tree node under the top area.
        /// </summary>
        private const string TopTreeNode = "1-1";

        /// <summary>
        /// The tree node under the neck area.
        /// </summary>
        private const string NeckTreeNode = "1-2";

        /// <summary>
        /// The tree node under the body area.
        /// </summary>
        private const string BodyTreeNode = "1-3";

        /// <summary>
        /// Initializes a new instance of the StackUp3Preset class.
        /// </summary>
        public StackUp3Preset()
        {
            // Initialize runs from the constructor, so all areas exist once construction returns.
            Initialize();
        }

        /// <summary>
        /// Initializes Layout corresponding to each UI area of the StackUp3.
        /// </summary>
        private void Initialize()
        {
            this.ElementName[TopName] = TopTreeNode;
            Layout top = CreateLayout(TopTreeNode, LayoutTypes.FlexV);
            top.LayoutParam.WidthResizePolicy = ResizePolicyTypes.MatchParent;
            top.LayoutParam.HeightResizePolicy = ResizePolicyTypes.Wrap;
            // Top starts hidden; neck and body stay visible.
            top.Hide();
            top.LayoutParam.Align = Aligns.Center;

            this.ElementName[NeckName] = NeckTreeNode;
            Layout neck = CreateLayout(NeckTreeNode, LayoutTypes.FlexV);
            neck.LayoutParam.WidthResizePolicy = ResizePolicyTypes.MatchParent;
            neck.LayoutParam.HeightResizePolicy = ResizePolicyTypes.Shared;
            // Weights 35 and 65 add up to 100, so they read directly as percentages of the
            // weighted total: neck 35%, body 65%.
            neck.LayoutParam.Weight = 35;
            // Neck height is capped at 60 units, lower than the 70 used in StackUp1.
            neck.MaximumUnitSize = new UnitSize(240, 60);
            neck.LayoutParam.Align = Aligns.Center;

            this.ElementName[BodyName] = BodyTreeNode;
            Layout body = CreateLayout(BodyTreeNode, LayoutTypes.FlexV);
            body.LayoutParam.WidthResizePolicy = ResizePolicyTypes.MatchParent;
            body.LayoutParam.HeightResizePolicy = ResizePolicyTypes.Shared;
            body.LayoutParam.Weight = 65;
            body.LayoutParam.Align = Aligns.Center;
        }
    }
}
