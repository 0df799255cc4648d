namespace Tizen.TV.FLUX.Component
{
    /// <summary>
    /// A class representing the IA template for StackUp2.
    /// </summary>
    public class StackUp2Preset : TemplatePresetBase
    {
        /// <summary>
        /// The IA tree node corresponding to Top UI area.
        /// </summary>
        private const string TopTreeNode = "1-1";

        /// <summary>
        /// The IA tree node corresponding to Body UI area.
        /// </summary>
        private const string BodyTreeNode = "1-2";

        /// <summary>
        /// Initializes a new instance of the StackUp2Preset class.
        /// </summary>
        public StackUp2Preset()
        {
            // Initialize runs from the constructor, so both areas exist once construction returns.
            Initialize();
        }

        /// <summary>
        /// Initializes Layout corresponding to each UI area of the StackUp2.
        /// </summary>
        private void Initialize()
        {
            // Only top and body are defined here; neither is hidden and no weight is set, so body
            // is the only area with the Shared height policy.
            this.ElementName[TopName] = TopTreeNode;
            Layout top = CreateLayout(TopTreeNode, LayoutTypes.FlexV);
            top.LayoutParam.WidthResizePolicy = ResizePolicyTypes.MatchParent;
            top.LayoutParam.HeightResizePolicy = ResizePolicyTypes.Wrap;
            top.LayoutParam.Align = Aligns.Center;

            this.ElementName[BodyName] = BodyTreeNode;
            Layout body = CreateLayout(BodyTreeNode, LayoutTypes.FlexV);
            body.LayoutParam.WidthResizePolicy = ResizePolicyTypes.MatchParent;
            body.LayoutParam.HeightResizePolicy = ResizePolicyTypes.Shared;
            body.LayoutParam.Align = Aligns.Center;
        }
    }
}
